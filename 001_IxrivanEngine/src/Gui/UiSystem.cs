/*
 * Keeps a stack of named root windows, passes injected touches and gestures through the current
 * root's window tree, runs modal windows and numbers window draw depths each frame. The last entry
 * in the root list is the current root, and only that root receives input. A touch first gets a
 * preview pass from the outermost window inward and then bubbles back out from the deepest window,
 * unless a capture source owns it; while a modal is up, dispatch starts at the modal instead of
 * the root. Gestures follow a similar preview-then-bubble path, but a window set through
 * SetAllGestureCapture takes every gesture first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Scenes;
using Microsoft.Xna.Framework;
using System.Diagnostics;
using Ixrivan.Engine.Gui.Element;

namespace Ixrivan.Engine.Gui
{
    public class UiSystem : DrawableGameComponent, IWindowFactory
    {
        #region Properties

        /// <summary>
        /// Refreshed from the game clock on every Update call, so it reads the default value until
        /// the first update.
        /// </summary>
        public TimeSpan TotalGameTime { get; private set; }

        public BasicRenderScene2D RenderScene { get; private set; }
        /// <summary>
        /// Parent of every root's render node; it joins the scene graph only in Initialize, so
        /// roots added before then are attached to the scene at that point.
        /// </summary>
        internal RenderNode2D RenderRootNode { get; private set; }

        internal UiNavigationSystem NavigationSystem { get; private set; }

        #endregion

        #region Fields

        private readonly Gesture _gesture = new Gesture();
        /// <summary>
        /// Order matters: the last element is the current root, and BuildWindowDepths walks the
        /// list front to back.
        /// </summary>
        private readonly List<RootWindow> _roots = new List<RootWindow>();
        /// <summary>
        /// Scratch list reused by every touch and gesture dispatch; the gesture capture-source
        /// branch reads whatever this list still holds from the previous dispatch.
        /// </summary>
        private readonly List<Window> _touchPreviewChain = new List<Window>();
        /// <summary>
        /// Pool of Touch objects: released touches are cleared and later reused by InjectTouch
        /// rather than removed.
        /// </summary>
        private readonly List<Touch> _touches = new List<Touch>(8);
        /// <summary>
        /// Set to -1 when no injection is running; it lets _ReleaseAllTouches skip the touch
        /// currently being dispatched, for example when a touch handler opens a modal.
        /// </summary>
        private int _touchIdBeingInjected = -1;
        /// <summary>
        /// When non-null, SendGestureEvent hands every gesture straight to this window, before the
        /// capture source or the hit chain is checked.
        /// </summary>
        private Window _allGestureCaptureWindow;
        private ILogger _logger;

        #endregion

        #region Ctor

        public UiSystem(Game game)
            : base(game)
        {
            RenderRootNode = new RenderNode2D
            {
                LocalBounds = BoundingBox2D.MaxValue
            };
            NavigationSystem = new UiNavigationSystem(this);
            _logger = LoggingService.GetLogger<UiSystem>();
        }

        #endregion

        #region Init, Dispose

        public override void Initialize()
        {
            base.Initialize();

            // Needs GraphicsDevice, so the scene is created here after base.Initialize rather than
            // in the constructor.
            RenderScene = new BasicRenderScene2D("ui", GraphicsDevice);
            RenderRootNode.Parent = RenderScene.RootNode;
            GE.RenderService.AddScene(RenderScene);

            NavigationSystem.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            // The navigation system is disposed only on an explicit Dispose, not when finalizing.
            if (disposing)
                NavigationSystem.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Roots

        #region Properties

        /// <summary>
        /// The getter returns the last root, or null when there are none. The setter moves the
        /// value to the end of the list, adding it if it was absent, and then shows it. It does not
        /// hide the root that was current before.
        /// </summary>
        public RootWindow CurrentRoot
        {
            get
            {
                if (_roots.Count == 0)
                    return null;
                return _roots.Last();
            }
            set
            {
                Trace.Assert(value != null);
                _roots.Remove(value);
                _roots.Add(value);
                value.Show();
            }
        }

        /// <summary>
        /// Returns an empty string when there is no root; the setter looks the name up with GetRoot
        /// and passes the result to the CurrentRoot setter, which asserts it is non-null.
        /// </summary>
        public string CurrentRootName {
            get {
                if (CurrentRoot == null)
                    return string.Empty;
                return CurrentRoot.Name;
            }
            set {
                CurrentRoot = GetRoot(value);
            }
        }

        #endregion

        #region Methods

        #region Factory

        /// <summary>
        /// Matching ignores case and several names have aliases, so "CheckButton", "check" and
        /// "checkbutton" all give a CheckButton. A root window is sized from the platform menu
        /// size. Unknown names fire an assertion and return null.
        /// </summary>
        public Window CreateWindow(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "image":
                    return new Ixrivan.Engine.Gui.Element.Image();
                case "button":
                    return new Ixrivan.Engine.Gui.Element.Button();
                case "window":
                    return new Window();
                case "rootwindow":
                    return new RootWindow()
                    {
                        Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight)
                    };
                case "label":
                    return new Ixrivan.Engine.Gui.Element.Label();
                case "check":
                case "checkbutton":
                    return new Ixrivan.Engine.Gui.Element.CheckButton();
                case "radio":
                case "radiobutton":
                    return new Ixrivan.Engine.Gui.Element.RadioButton();
                case "rect":
                case "rectangle":
                    return new Ixrivan.Engine.Gui.Element.UiRectangle();
                case "scrollwindow":
                    return new Ixrivan.Engine.Gui.Element.ScrollWindow();
                case "stepscrollwindow":
                    return new Ixrivan.Engine.Gui.Element.StepScrollWindow();
                default:
                    Trace.Assert(false);
                    return null;
            }
        }

        #endregion

        /// <summary>
        /// Names must be unique across roots. Because the root is appended, it becomes CurrentRoot
        /// at once, but unlike the other overload it is not shown here.
        /// </summary>
        public RootWindow AddRoot(string name)
        {
            if (GetRoot(name) != null)
                throw new InvalidOperationException(string.Format("Root '{0}' already exists.", name));
            RootWindow root = new RootWindow(name);
            _roots.Add(root);
            root.RenderNode.Parent = RenderRootNode;
            return root;
        }

        /// <summary>
        /// A null argument returns null without changes; otherwise the window is appended, so it
        /// becomes the current root, and it is shown.
        /// </summary>
        public RootWindow AddRoot(RootWindow rootWindow)
        {
            if (rootWindow == null)
                return null;

            if (GetRoot(rootWindow.Name) != null)
                throw new InvalidOperationException(string.Format("Root '{0}' already exists.", rootWindow.Name));

            _roots.Add(rootWindow);
            rootWindow.RenderNode.Parent = RenderRootNode;
            rootWindow.Show();
            return rootWindow;
        }

        public RootWindow GetRoot(string name)
        {
            // Exact string comparison; returns the first match or null.
            return _roots.FirstOrDefault(wnd => wnd.Name == name);
        }

        public bool RemoveRoot(string rootName)
        {
            RootWindow root = GetRoot(rootName);
            return RemoveRoot(root);
        }

        /// <summary>
        /// Detaches the render node before removing the root from the list. Returns false if the
        /// root was not in the list. If it was the last root, the one before it becomes current.
        /// </summary>
        public bool RemoveRoot(RootWindow root)
        {
            Trace.Assert(root != null);
            // remove from RenderTree
            root.RenderNode.Parent = null;
            // remove root
            return _roots.Remove(root);
        }

        #endregion
        #endregion
    
        #region Gesture && Touch

        #region Methods

        public void SetAllGestureCapture(Window wnd)
        {
            _allGestureCaptureWindow = wnd;
        }

        public void RemoveAllGestureCapture()
        {
            SetAllGestureCapture(null);
        }

        /// <summary>
        /// Looks for a live touch with this ID and updates it. Otherwise it reuses a dead pooled
        /// touch or grows the pool. Example: press id 3 allocates or reuses a slot; move id 3
        /// updates that slot; release id 3 is dispatched with state Released and then cleared, so
        /// the slot is free for the next press.
        /// </summary>
        public void InjectTouch(int id, TouchState state, Vector2 location)
        {
            Touch touch = null;
            foreach (Touch t in _touches)
            {
                if (t.IsAlive && t.ID == id)
                    touch = t;
            }
            if (touch != null)
            {
                touch.State = state;
                touch.Position = location;
            }
            else
            {
                // find touch to reuse
                touch = null;
                foreach (Touch t in _touches)
                {
                    if (!t.IsAlive)
                        touch = t;
                }
                if (touch == null)
                {
                    touch = new Touch();
                    _touches.Add(touch);
                }
                touch.Init(id, state, location);
            }

            // send event and clear released touch
            _touchIdBeingInjected = id;
            SendTouchEvent(touch);
            _touchIdBeingInjected = -1;
            // Cleared only after dispatch, so handlers still see the Released state and the
            // capture source.
            if (touch.State == TouchState.Released)
            {
                touch.Clear();
            }
        }

        private void SendTouchEvent(Touch touch)
        {
            Window window = CurrentRoot;
            if (window == null)
                return;
            // preview chain is used to preview/bubble events
            touch.IsHandled = false;
            _touchPreviewChain.Clear();
            // With a modal up, the modal replaces the root as the start of dispatch.
            Window modalWindow = CurrentRoot.GetModalWindow(true);
            if (modalWindow != null)
            {
                // While a modal is up, uncaptured touches outside it are dropped entirely instead of
                // reaching windows behind it.
                if (touch.CaptureSource == null && !modalWindow.HitTest(touch.Position))
                    return;
                window = modalWindow;
            }
            // A true result means dispatch has already ended: the touch was handled during
            // preview, or its capture source was rejected.
            bool useChainBecauseOfError;
            if (touch.CaptureSource != null)
            {
                useChainBecauseOfError = _BuildTouchChainWithCaptureSource(touch, window, modalWindow != null, _touchPreviewChain);
            }
            else
            {
                useChainBecauseOfError = _BuildTouchChainWithoutCaptureSource(touch, window, _touchPreviewChain);
            }
            if (useChainBecauseOfError)
                return;

            // A captured touch is previewed along the path down to its capture source, but only
            // the capture source gets the real event; its ancestors get no bubbled call.
            if (touch.CaptureSource != null)
            {
                //capture source received preview event, send real event
                touch.CaptureSource.OnTouchEvent(touch);
                _touchPreviewChain.Clear();
                return;
            }

            // preview finished, nobody was captured, bubble from deepest window
            foreach (Window touchedWindow in _touchPreviewChain.AsEnumerable().Reverse())
            {
                touchedWindow.OnTouchEvent(touch);
                if (touch.IsHandled)
                {
                    _touchPreviewChain.Clear();
                    return;
                }
            }
            _touchPreviewChain.Clear();
        }

        /// <summary>
        /// Builds the ancestry of the capture source by walking Parent and reversing, so the chain
        /// runs from the top ancestor to the source. Without a modal, the top ancestor must be the
        /// start window. With a modal, the second entry must be the modal, which ShowModal parents
        /// to the root: for root R, modal M and button B the chain is [R, M, B] and chain[1] == M
        /// passes. An invalid source is logged and the touch is marked handled.
        /// </summary>
        private bool _BuildTouchChainWithCaptureSource(Touch touch, Window rootOrModal, bool isModal, List<Window> chain)
        {
            Window temp = touch.CaptureSource;
            do
            {
                chain.Add(temp);
                temp = temp.Parent;
            } while (temp != null);
            chain.Reverse();
            bool validSource;
            if (isModal)
                validSource = chain.Count > 1 && chain[1] == rootOrModal;
            else
                validSource = chain[0] == rootOrModal;
            if (!validSource)
            {
                _logger.Log("UiSystem: Cannot send event to capture source '" + touch.CaptureSource.Name + "'");
                touch.IsHandled = true;
                chain.Clear();
                return true;
            }
            foreach (Window wnd in chain)
            {
                // Preview stops at the first hidden or disabled window and returns false, and the
                // caller still delivers the real event to the capture source.
                if (!wnd.IsVisible || !wnd.IsEnabled)
                    return false;
                wnd.OnPreviewTouchEvent(touch);
                if (touch.IsHandled)
                {
                    chain.Clear();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first recursion over the tree that skips hidden, disabled or missed windows
        /// together with their subtrees. Each hit window is previewed and then added, and the
        /// search carries on into every child in turn. Overlapping siblings can therefore both end
        /// up in the chain, in pre-order rather than as a single path. It returns true only when
        /// some preview marks the touch handled.
        /// </summary>
        private bool _BuildTouchChainWithoutCaptureSource(Touch touch, Window window, List<Window> chain)
        {
            if (!window.IsVisible || !window.IsEnabled)
                return false;
            // if wnd is root's child and multi-touch is disabled, check if wnd or any of it's children hold captured touch 
            if (window.Parent == CurrentRoot && !window.IsMultiTouchEnabled && _WindowOrChildrenHasTouch(window, touch.ID))
                return false;
            if (!window.HitTest(touch.Position))
                return false;
            window.OnPreviewTouchEvent(touch);
            if (touch.IsHandled)
            {
                chain.Clear();
                return true;
            }
            // touch not handled, send wnd to preview chain
            chain.Add(window);
            foreach (Window child in window.Children)
            {
                if (_BuildTouchChainWithoutCaptureSource(touch, child, chain))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For each other touch with a capture source, walks up that source's parents; true if the
        /// given window is on the path, meaning it or one of its descendants holds the capture.
        /// </summary>
        private bool _WindowOrChildrenHasTouch(Window window, int excludeTouchID)
        {
            foreach (Touch touchEvent in _touches)
            {
                Window temp = touchEvent.CaptureSource;
                if (touchEvent.CaptureSource != null && touchEvent.ID != excludeTouchID)
                {
                    do
                    {
                        if (temp == window)
                            return true;
                        temp = temp.Parent;
                    } while (temp != null);
                }
            }
            return false;
        }

        public Window GetWindowAtLocation(Vector2 location)
        {
            if (CurrentRoot == null)
                return null;
            // Returns null when there is no root.
            return CurrentRoot.GetChildAtLocation(location);
        }

        /// <summary>
        /// One Gesture instance is reused for every call; only these fields are overwritten, so its
        /// CaptureSource keeps whatever value it already had.
        /// </summary>
        public void InjectGesture(GestureType gestureType, Vector2 pos, Vector2 pos2, Vector2 delta, Vector2 delta2)
        {
            _gesture.Type = gestureType;
            _gesture.Position = pos;
            _gesture.Position2 = pos2;
            _gesture.Delta = delta;
            _gesture.Delta2 = delta2;
            SendGestureEvent(_gesture);
        }

        /// <summary>
        /// Order of precedence: the all-gesture capture window, then the gesture's capture source
        /// with a preview then real event, then a hit-tested chain.
        /// </summary>
        private void SendGestureEvent(Gesture gesture)
        {
            if (CurrentRoot == null)
                return;
            if (_allGestureCaptureWindow != null)
            {
                GestureEventArgs args = new GestureEventArgs(gesture, _allGestureCaptureWindow);
                _allGestureCaptureWindow.OnGestureEvent(args);
                return;
            }
            if (gesture.CaptureSource != null)
            {
                // Uses the deepest window left in the chain by the last touch or gesture dispatch;
                // if that chain is empty, the capture source itself is used.
                GestureEventArgs args = new GestureEventArgs(gesture, _touchPreviewChain.Count > 0 ? _touchPreviewChain.Last() : gesture.CaptureSource);
                gesture.CaptureSource.OnPreviewGestureEvent(args);
                if (!args.Handled)
                    gesture.CaptureSource.OnGestureEvent(args);
                return;
            }
            _touchPreviewChain.Clear();
            //build preview chain
            for (Window window = CurrentRoot, child; window != null; window = child)
            {
                child = window.GetVisibleChildAtLocation(gesture.Position);
                if (child != null)
                    _touchPreviewChain.Add(child);
            }
            if (_touchPreviewChain.Count == 0)
                return;
            // The event args target the deepest window, which is previewed last and then notified
            // first when the event bubbles.
            GestureEventArgs args2 = new GestureEventArgs(gesture, _touchPreviewChain.Last());
            foreach (Window window in _touchPreviewChain)
            {
                window.OnPreviewGestureEvent(args2);
                if (args2.Handled)
                    break;
            }
            if (args2.Handled)
                return;
            // This reverses the shared list in place, so it stays deepest-first afterwards, and a
            // later capture-source gesture reading Last() gets the outermost window of this chain.
            _touchPreviewChain.Reverse();
            foreach (Window window in _touchPreviewChain)
            {
                window.OnGestureEvent(args2);
                if (args2.Handled)
                    return;
            }
        }

        #endregion
        #endregion

        #region Modals

        /// <summary>
        /// The window must be unparented, or be a hidden child of the current root; any other state
        /// fires an assertion and returns false. Touches captured elsewhere, apart from the one
        /// being injected, are released first. The window is then enabled, parented to the root,
        /// brought to the front, registered as a modal and shown.
        /// </summary>
        public bool ShowModal(Window window, bool isHighPriority = false)
        {
            string errorPrefix = "UiSystem::ShowModalWindow, can't show modal window '" + (window != null ? window.Name : "null") + "': ";
            if (CurrentRoot == null)
            {
                Trace.Assert(false, errorPrefix + "CurrentRoot == null");
                return false;
            }
            if (window == null)
            {
                Trace.Assert(false, errorPrefix + "window == null");
                return false;
            }

            if (window.Parent != null)
            {
                if (window.Parent != CurrentRoot)
                {
                    Trace.Assert(false, errorPrefix + "window.Parent != CurrentRoot");
                    return false;
                }

                if (window.IsVisible)
                {
                    Trace.Assert(false, errorPrefix + "(window.Parent != null) && window.IsVisible");
                    return false;
                }
            }
            _logger.Log("ShowModalWindow " + window.Name);
            _ReleaseAllTouches();

            window.IsEnabled = true;
            window.Parent = CurrentRoot;
            window.BringToFront();
            CurrentRoot.AddModalWindow(window, isHighPriority);
            window.Show();
            return true;
        }

        /// <summary>
        /// Acts only on a window the current root lists as modal: it unregisters it, hides it and
        /// detaches it from the root. Otherwise it logs and asserts, naming the current top modal.
        /// </summary>
        public void HideModal(Window window)
        {
            if (CurrentRoot != null && CurrentRoot.IsModalWindow(window))
            {
                _logger.Log("HideModal " + window.Name);
                CurrentRoot.RemoveModalWindow(window);
                window.Hide();
                window.Parent = null;
            }
            else
            {
                _logger.Log("HideModal, can't hide modal window " + window.Name);
                if (CurrentRoot == null)
                {
                    Trace.Assert(false, "CurrentRoot is null");
                    return;
                }
                Window topModalWindow = CurrentRoot.GetModalWindow(false);
                Trace.Assert(false, "window is not top modal, top is " + (topModalWindow != null ? topModalWindow.Name : "null"));
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Releases every captured touch except the one in the middle of injection, so a touch
        /// handler that opens a modal does not lose its own touch.
        /// </summary>
        private void _ReleaseAllTouches()
        {
            foreach (Touch touch in _touches)
            {
                if (touch.CaptureSource != null && touch.ID != _touchIdBeingInjected)
                {
                    touch.CaptureSource.ReleaseTouch(touch, false);
                }
            }
        }

        #endregion

        #region Update, Render

        /// <summary>
        /// Only records the time and updates navigation; base.Update is not called.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            TotalGameTime = gameTime.TotalGameTime;
            NavigationSystem.Update(gameTime);
        }

        /// <summary>
        /// Draw only recomputes depths; the rendering goes through RenderScene, which Initialize
        /// registers with the render service.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            BuildWindowDepths();
        }
        
        #region Helpers

        /// <summary>
        /// One depth counter is threaded through the visible roots in list order, with each root
        /// returning the next free value; hidden roots are skipped and do not use up any values.
        /// </summary>
        private void BuildWindowDepths()
        {
            float d = 0.0f;
            foreach (RootWindow rootWindow in _roots)
            {
                if (rootWindow.IsVisible)
                {
                    d = rootWindow.BuildWindowDepths(d);
                }
            }
        }
        #endregion
        #endregion
    }
}
