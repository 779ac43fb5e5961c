/*
 * Shows a list of child windows as a scrollable strip. The strip moves by touch drags with
 * coasting, by dragging a cursor track, or by directional menu navigation. Nodes are stacked
 * inside a content button whose X or Y, kept at zero or below, is the scroll offset. The Type
 * setter picks the axis-specific delegates for dragging, coasting and reading deltas. Preview
 * touches on the content build a velocity, and a per-frame step from GE.UpdateService or Update
 * applies and decays it. Each write to ScrollingNodesPosition re-places the cursor, pulls the
 * selection into the visible range and, when vertical, pulls the offset back inside bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Gui.Element
{
    /// <summary>
    /// Implements INestedGuiMenu so an outer menu can pass directional input in, and exposes the
    /// selected node as its GuiMenuItem.
    /// </summary>
    public class ScrollWindow : Window, INestedGuiMenu, IGuiMenuBase, IDisposable
    {
        /// <summary>
        /// Gates _ScrollCursorWindowTouchEvent: while false, touches on the cursor track do
        /// nothing. It is off after construction.
        /// </summary>
        public bool IsScrollingWithCursorEnabled { get; set; }

        /// <summary>
        /// Gap that AddNode puts between consecutive nodes; changing it later does not move nodes
        /// already added.
        /// </summary>
        public int Spacing { get; set; }
        /// <summary>
        /// Setting the type swaps the three axis delegates and re-lays out through _Reconstruct,
        /// which puts the content back at its start position.
        /// </summary>
        public ScrollWindowType Type
        {
            get => _type;
            set
            {
                _type = value;

                if (_type == ScrollWindowType.Horizontal)
                {
                    _MoveScrollingNodes = _HorizontalMoveScrollingNodes;
                    _UpdateMoving = _HorizontalUpdateMoving;
                    _GetDelta = _GetDeltaX;
                }
                else
                {
                    _MoveScrollingNodes = _VerticalMoveScrollingNodes;
                    _UpdateMoving = _VerticalUpdateMoving;
                    _GetDelta = _GetDeltaY;
                }
                _Reconstruct();
            }
        }

        /// <summary>
        /// Side of the content that the cursor track sits on in vertical layout; it also decides
        /// where the cursor sits across the track in _UpdateScrollPosition.
        /// </summary>
        public CursorPosition ScrollCursorPosition
        {
            get => _cursorPosition;
            set
            {
                _cursorPosition = value;
                _Reconstruct();
            }
        }

        /// <summary>
        /// Scroll offset on the active axis: 0 shows the first node and more negative values show
        /// later ones. The setter's steps run in order: cursor, then selection clamped to the
        /// visible nodes, then the vertical bounds check, which may re-enter this setter once with
        /// a clamped value.
        /// </summary>
        public float ScrollingNodesPosition
        {
            get
            {
                return Type == ScrollWindowType.Horizontal ? _scrollingNodes.X : _scrollingNodes.Y;
            }
            set
            {
                if (Type == ScrollWindowType.Horizontal)
                    _scrollingNodes.X = value;
                else
                    _scrollingNodes.Y = value;
                _UpdateScrollCursorPosition();

                _SelectNearestNode();
                _FitScroll();

            }
        }
        /// <summary>
        /// Deceleration taken off the velocity per millisecond of frame time in _OnUpdate.
        /// </summary>
        public float SlowingCoef { get; set; }

        /// <summary>
        /// -1 means no selection, and the getter then lazily picks _GetFirstVisibleNodeIndex, so it
        /// returns -1 only for an empty list. Out-of-range writes store -1 and fall back the same
        /// way on the next read.
        /// </summary>
        private int SelectedNodeIndex
        {
            get
            {
                if (_selectedNodeIndex == -1)
                    _selectedNodeIndex = _GetFirstVisibleNodeIndex();
                return _selectedNodeIndex;
            }
            set
            {
                if (value >= 0 && value < _scrollingNodesList.Count)
                    _selectedNodeIndex = value;
                else
                    _selectedNodeIndex = -1;
            }
        }

        /// <summary>
        /// Null only for an empty list, because of the getter fallback above.
        /// </summary>
        private Window SelectedNode
        {
            get
            {
                if (SelectedNodeIndex != -1)
                    return _scrollingNodesList[SelectedNodeIndex];
                return null;
            }
        }

        public ScrollWindow()
            : this(string.Empty)
        {

        }

        /// <summary>
        /// Width adds SCROLL_CURSOR_OFFSET on both sides of the cursor, and height is the cursor
        /// track's height. It reads _scrollCursor, so SetScrollCursor must have been called first.
        /// The setter discards its value.
        /// </summary>
        public Vector2 VisibleScollWindowSize { get => new Vector2(_scrollingNodes.Width + SCROLL_CURSOR_OFFSET + _scrollCursor.Width + SCROLL_CURSOR_OFFSET, _scrollCursorWindow.Height); private set { } }

        public ScrollWindow(string name)
            : base(name)
        {
            _scrollingNodes = new Button("_scrollingNodes");
            _scrollingNodes.HasToPlaySound = false;
            AddChild(_scrollingNodes);
            _scrollingNodesList = new List<Window>();

            // Touches over the content feed the drag and coasting handlers in the TOUCH EVENTS
            // region.
            _scrollingNodes.PreviewTouchEvent += _ScrollingNodesPreviewTouchEvent;

            _scrollCursorWindow = new Window("_scrollCursorWindow");
            AddChild(_scrollCursorWindow);

            Spacing = 0;
            // These setters run _Reconstruct, which lays out _scrollingNodes and
            // _scrollCursorWindow, so both must be created above first.
            Type = ScrollWindowType.Vertical;
            ScrollCursorPosition = CursorPosition.Right;
            _isScrolling = false;

            _scrollCursorWindow.TouchEvent += _ScrollCursorWindowTouchEvent;
            _velocity = 0;
            SlowingCoef = 0.0125f;

            IsScrollingWithCursorEnabled = false;

            // Stays subscribed for the window's lifetime; only Dispose removes it.
            GE.UpdateService.Updated += _OnUpdate;
        }

        /// <summary>
        /// Without this call the update service keeps referencing the window and stepping it.
        /// </summary>
        public void Dispose()
        {
            GE.UpdateService.Updated -= _OnUpdate;
        }

        /// <summary>
        /// Appends the node after the last one on the scroll axis, with no gap before the first
        /// node. Vertical example: content height 100, Spacing 10 and node height 50 put the node
        /// at Y 110 and grow the content to 160. The content's cross-axis size becomes this node's
        /// size. The closing _Reconstruct resets the scroll offset to the start.
        /// </summary>
        public virtual void AddNode(Window scrollNode)
        {
            var spacing = _scrollingNodesList.Count == 0 ? 0 : Spacing;

            if (Type == ScrollWindowType.Horizontal)
            {
                scrollNode.Position = new Vector2(_scrollingNodes.Width + spacing, 0);
                _scrollingNodes.Size = new Vector2(_scrollingNodes.Width + scrollNode.Width + spacing, scrollNode.Height);
            }
            else
            {
                scrollNode.Position = new Vector2(0, _scrollingNodes.Height + spacing);
                _scrollingNodes.Size = new Vector2(scrollNode.Width, _scrollingNodes.Height + scrollNode.Height + spacing);
            }
            _scrollingNodes.AddChild(scrollNode);
            _scrollingNodesList.Add(scrollNode);
            scrollNode.SendToBack();
            _Reconstruct();
        }

        /// <summary>
        /// Keeps the result of window.Clone() as the only child of the cursor track, not the
        /// caller's window.
        /// </summary>
        public void SetScrollCursor(Window window)
        {
            _scrollCursor = window.Clone();
            _scrollCursorWindow.ClearChildren();
            _scrollCursorWindow.AddChild(_scrollCursor);
            _Reconstruct();
        }

        /// <summary>
        /// In vertical layout the track height also becomes the window height. In horizontal layout
        /// the track width becomes the window width.
        /// </summary>
        public void SetScrollCursorWindowSize(float width, float height)
        {
            _scrollCursorWindow.Size = new Vector2(width, height);
            _Reconstruct();
        }

        /// <summary>
        /// Keeps the current height; a horizontal scroll takes only its visible width from this.
        /// </summary>
        public void SetScrollCursorWindowSize(float width)
        {
            SetScrollCursorWindowSize(width, _scrollCursorWindow.Height);
        }

        /// <summary>
        /// Centers the given node in the view, clamped so the view never passes either end; it uses
        /// CenterY and Height, so it works on the vertical axis. Example: node center 300, Height
        /// 200 and content 1000 give goal 200 within [0, 800], so the offset becomes -200. An
        /// out-of-range index centers on 0 and clears the selection. The selection is set before
        /// the offset so that the setter's _SelectNearestNode sees it.
        /// </summary>
        public void SetScrollToNodePosition(int nodeIndex)
        {
            var nodeCenter = 0f;
            if (nodeIndex >= 0 && nodeIndex < _scrollingNodesList.Count)
                nodeCenter = _scrollingNodesList[nodeIndex].CenterY;

            var minScroll = 0f;
            var maxScroll = _scrollingNodes.Height - Height;
            if (maxScroll < 0)
                maxScroll = 0;

            var goalScroll = nodeCenter - Height / 2;
            goalScroll = MathHelper.Clamp(goalScroll, minScroll, maxScroll);

            SelectedNodeIndex = nodeIndex;
            ScrollingNodesPosition = -goalScroll;
        }

        /// <summary>
        /// Returns the first node whose Y is at least the content's own Y, 0 when none qualifies,
        /// and -1 for an empty list.
        /// </summary>
        private int _GetFirstVisibleNodeIndex()
        {
            if (_scrollingNodesList.Count == 0)
                return -1;

            var visibleWindowY = _scrollingNodes.Y;
            for (var i = 0; i < _scrollingNodesList.Count; i++)
                if (_scrollingNodesList[i].Y >= visibleWindowY)
                    return i;

            return 0;
        }

        /// <summary>
        /// Scrolls by the least amount that brings the selected node fully into view. Its start is
        /// aligned with the view start when it lies before the view, or its end with the view end
        /// when it lies after. Example: view 200 and offset -100 (visible 100..300) with a node at
        /// 320..380 give offset -(380 - 200) = -180.
        /// </summary>
        private void _RevealSelectedNode()
        {
            var index = SelectedNodeIndex;
            if (index == -1)
                return;

            var horizontal = Type == ScrollWindowType.Horizontal;
            var viewSize = horizontal ? Width : Height;
            var visibleWindowTop = -ScrollingNodesPosition;
            var visibleWindowBottom = -ScrollingNodesPosition + viewSize;

            var node = _scrollingNodesList[index];
            var nodeStart = horizontal ? node.X : node.Y;
            var nodeEnd = horizontal ? node.X + node.Width : node.Bottom;
            //scroll up
            if (nodeStart < visibleWindowTop)
            {
                ScrollingNodesPosition = -nodeStart;
                return;
            }

            //scroll down
            if (nodeEnd > visibleWindowBottom)
                ScrollingNodesPosition = -(nodeEnd - viewSize);
        }

        /// <summary>
        /// Keeps the selection among the nodes that overlap the vertical view, moving it to the
        /// nearest edge node once it scrolls out. The first visible node is the first whose Bottom
        /// reaches the view top, and the last is the last that starts above the view bottom. A
        /// selection already in view is left alone.
        /// </summary>
        private void _SelectNearestNode()
        {
            if (_scrollingNodesList.Count == 0)
                return;

            var firstNodeIndex = SelectedNodeIndex;

            //Рассчитываем видимую область
            var firstVisibleNodeIndex = 0;
            var lastVisibleNodeIndex = _scrollingNodesList.Count - 1;
            var windowTop = -_scrollingNodes.Y;
            var windowBottom = -_scrollingNodes.Y + Height;

            for (var i = 0; i < _scrollingNodesList.Count; i++)
                if (_scrollingNodesList[i].Bottom >= windowTop)
                {
                    firstVisibleNodeIndex = i;
                    break;
                }

            for (var i = firstVisibleNodeIndex; i < _scrollingNodesList.Count; i++)
            {
                if (_scrollingNodesList[i].Y >= windowBottom)
                    break;
                lastVisibleNodeIndex = i;
            }

            var newNodeIndex = firstNodeIndex;
            // Example: with visible range 4..7, selection 2 moves to 4 and selection 9 moves to 7.
            if (firstNodeIndex > lastVisibleNodeIndex)
                newNodeIndex = lastVisibleNodeIndex;
            else if (firstNodeIndex < firstVisibleNodeIndex)
                newNodeIndex = firstVisibleNodeIndex;

            if (newNodeIndex != firstNodeIndex)
                SelectedNodeIndex = newNodeIndex;
        }

        /// <summary>
        /// Only vertical windows are bounded here; horizontal bounds come from the drag and
        /// coasting helpers.
        /// </summary>
        private void _FitScroll()
        {
            switch (Type)
            {
                case ScrollWindowType.Horizontal: { break; }
                case ScrollWindowType.Vertical:
                    {
                        // Assigning through the setter re-enters _FitScroll once. The clamped
                        // value then passes both checks, so the recursion ends.
                        if (_scrollingNodes.Position.Y > 0)
                        {
                            ScrollingNodesPosition = 0;
                            break;
                        }

                        // Smallest allowed Y is Height minus the content height. A node list
                        // shorter than the window is pinned at 0 by this check.
                        if (_scrollingNodes.Y < Math.Min(0, Height - _scrollingNodes.Height))
                            ScrollingNodesPosition = Math.Min(0, Height - _scrollingNodes.Height);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets only the cursor's X inside the track. Left places it SCROLL_CURSOR_OFFSET from the
        /// track's right edge, and Right places it SCROLL_CURSOR_OFFSET from the left edge. Y is
        /// left to _UpdateScrollCursorPosition.
        /// </summary>
        private void _UpdateScrollPosition()
        {
            if (_scrollCursor == null)
                return;

            switch (ScrollCursorPosition)
            {
                case CursorPosition.Left:
                    {
                        _scrollCursor.Position = new Vector2(_scrollCursorWindow.Size.X - _scrollCursor.Size.X - SCROLL_CURSOR_OFFSET, _scrollCursor.Position.Y);
                        break;
                    }
                case CursorPosition.Right:
                    {
                        _scrollCursor.Position = new Vector2(SCROLL_CURSOR_OFFSET, _scrollCursor.Position.Y);
                        break;
                    }
            }
        }

        /// <summary>
        /// Maps the scroll offset to the cursor's Y along the track. Example: content 1000 and view
        /// 200 give range 800, and offset -400 gives 0.5; with track 200 and cursor 20 the cursor Y
        /// is 90. A range of zero or less puts the cursor at the top rather than dividing by it.
        /// Horizontal windows also move the cursor on Y.
        /// </summary>
        private void _UpdateScrollCursorPosition()
        {
            if (_scrollCursor == null)
                return;

            var range = Type == ScrollWindowType.Horizontal ? _scrollingNodes.Width - Width : _scrollingNodes.Height - Height;
            var percent = range > 0 ? -ScrollingNodesPosition / range : 0f;
            _scrollCursor.Y = (_scrollCursorWindow.Height - _scrollCursor.Height) * percent;
        }

        /// <summary>
        /// Empties the content and resets offset and selection without calling _Reconstruct, so the
        /// window keeps its current Size until the next layout change.
        /// </summary>
        public void ClearScroll()
        {
            _scrollingNodes.ClearChildren();
            _scrollingNodes.Size = Vector2.Zero;
            _scrollingNodes.Position = Vector2.Zero;
            _scrollingNodesList.Clear();
            SelectedNodeIndex = -1;
        }

        /// <summary>
        /// Re-lays out cursor, content and window size after any change to type, cursor side,
        /// cursor, track size or nodes.
        /// </summary>
        private void _Reconstruct()
        {
            _UpdateScrollPosition();

            switch (Type)
            {
                case ScrollWindowType.Horizontal:
                    {
                        _UpdateHorizontalWindow();
                        break;
                    }
                case ScrollWindowType.Vertical:
                    {
                        _UpdateVerticalWindow();
                        break;
                    }
            }
        }

        /// <summary>
        /// The window takes the track width as its visible width and the content height as its
        /// height; the track itself is not moved here.
        /// </summary>
        private void _UpdateHorizontalWindow()
        {
            _scrollingNodes.Position = Vector2.Zero;
            Size = new Vector2(_scrollCursorWindow.Width, _scrollingNodes.Height);
        }

        /// <summary>
        /// Places the track beside the content on the chosen side. The window is sized to both
        /// widths by the track height, so the track height is the visible height. The cursor shows
        /// only when the content is taller than the track.
        /// </summary>
        private void _UpdateVerticalWindow()
        {
            if (ScrollCursorPosition == CursorPosition.Right)
            {
                _scrollingNodes.Position = Vector2.Zero;
                _scrollCursorWindow.Position = new Vector2(_scrollingNodes.Width, 0);
            }
            else
            {
                _scrollCursorWindow.Position = Vector2.Zero;
                _scrollingNodes.Position = new Vector2(_scrollCursorWindow.Width, 0);
            }

            Size = new Vector2(_scrollingNodes.Width + _scrollCursorWindow.Width, _scrollCursorWindow.Height);

            if (_scrollCursor != null)
                _scrollCursor.IsVisible = _scrollCursorWindow.Height < _scrollingNodes.Height;
        }

        /// <summary>
        /// A drag on the track sets the offset directly. The touch is captured on its first event
        /// and freed on release, so _ScrollingNodesPreviewMoved leaves it alone meanwhile. The
        /// cursor's center follows the touch, clamped to the track. Example: track 200 and cursor
        /// 20 give travel 180; a touch at local Y 100 gives 90, and with content 1000 the offset
        /// becomes (200 - 1000) * 90 / 180 = -400.
        /// </summary>
        private void _ScrollCursorWindowTouchEvent(Window window, Touch touch)
        {
            if (!IsScrollingWithCursorEnabled) return;
            if (_scrollingNodes.Height < Height) return;

            if (touch.CaptureSource == null)
                touch.CaptureSource = window;

            if (touch.State == TouchState.Released)
                touch.CaptureSource = null;

            var touchPos = _scrollCursorWindow.GetLocalPoint(touch.Position);
            touchPos.Y -= _scrollCursor.Height / 2;

            var height = _scrollCursorWindow.Height - _scrollCursor.Height;
            touchPos.Y = touchPos.Y < 0 ? 0 : touchPos.Y;
            touchPos.Y = touchPos.Y > height ? height : touchPos.Y;

            _scrollCursor.Position = new Vector2(_scrollCursor.X, touchPos.Y);
            ScrollingNodesPosition = (_scrollCursorWindow.Height - _scrollingNodes.Height) * touchPos.Y / height;
        }

        /// <summary>
        /// Steps coasting and the cursor for this frame. The window already steps itself from
        /// GE.UpdateService, so a frame that has been stepped is skipped: an owner may call this
        /// from its own update without doubling the speed.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            _OnUpdate(gameTime);
        }

        /// <summary>
        /// Comparing TotalGameTime stops a second run in the same frame when both the service and
        /// Update call this; the MinValue start lets the first frame through. There is work to do
        /// while coasting or while a drag is building velocity.
        /// </summary>
        private void _OnUpdate(GameTime gameTime)
        {
            if (gameTime.TotalGameTime == _lastUpdateTime)
                return;
            _lastUpdateTime = gameTime.TotalGameTime;

            if (!_isScrolling && _velocity == 0)
                return;

            // Velocity is in pixels per millisecond, so delta is this frame's distance. The
            // content moves here only while coasting, because drags move it directly.
            var deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            var delta = _velocity * deltaTime;

            if (_isScrolling)
                _UpdateMoving(delta);

            // While a touch is tracked, this files the frame's latest move delta, or 0 for a frame
            // without a move. Only the last TOUCH_HISTORY_SIZE entries are kept, for the release
            // test.
            if (_touchID.HasValue)
            {
                if (_touchDeltasHistory.Count == _touchDeltasHistory.Capacity)
                    _touchDeltasHistory.RemoveAt(0);

                _touchDeltasHistory.Add(_touchDeltaForHistory);

                _touchDeltaForHistory = 0;
            }

            //разгоним\замедлим
            if (_velocity != 0)
            {

                // Decays toward zero, and crossing zero ends coasting. Example: velocity 2 with
                // SlowingCoef 0.0125 and 16 ms frames loses 0.2 per frame, so it reaches zero
                // after about 10 frames.
                var v = Math.Sign(_velocity);
                _velocity -= v * SlowingCoef * deltaTime;
                if (_velocity * v < 0)
                {
                    _isScrolling = false;
                    _velocity = 0;
                }
            }

            _UpdateScrollCursorPosition();
        }

        /// <summary>
        /// Skipped when the content is shorter than the window. Content Y is kept within [Height -
        /// content height, 0], and going past either end zeroes velocity and ends coasting.
        /// </summary>
        private void _VerticalUpdateMoving(float delta)
        {
            if (_scrollingNodes.Height < Height)
                return;
            ScrollingNodesPosition = _scrollingNodes.Y + delta;
            if (_scrollingNodes.Y > 0)
            {
                _velocity = 0;
                ScrollingNodesPosition = 0;
                _isScrolling = false;
                return;
            }
            if (_scrollingNodes.Y < Height - _scrollingNodes.Height)
            {
                _velocity = 0;
                ScrollingNodesPosition = Height - _scrollingNodes.Height;
                _isScrolling = false;
            }
        }

        /// <summary>
        /// Applies the same rule along X using Width, but without a guard for short content.
        /// </summary>
        private void _HorizontalUpdateMoving(float delta)
        {
            ScrollingNodesPosition = _scrollingNodes.X + delta;
            if (_scrollingNodes.X > 0)
            {
                _velocity = 0;
                ScrollingNodesPosition = 0;
                _isScrolling = false;
                return;
            }

            if (_scrollingNodes.X < Width - _scrollingNodes.Width)
            {
                _velocity = 0;
                ScrollingNodesPosition = Width - _scrollingNodes.Width;
                _isScrolling = false;
            }
        }

        #region TOUCH EVENTS

        private void _ScrollingNodesPreviewTouchEvent(Window window, Touch touch)
        {
            switch (touch.State)
            {
                case TouchState.Pressed: _ScrollingNodesPreviewPressed(window, touch); break;
                case TouchState.Moved: _ScrollingNodesPreviewMoved(window, touch); break;
                case TouchState.Released: ScrollingNodesPreviewReleased(window, touch); break;
            }
        }

        /// <summary>
        /// A new press stops any coasting and restarts drag tracking from this point.
        /// </summary>
        private void _ScrollingNodesPreviewPressed(Window window, Touch touch)
        {
            _touchID = touch.ID;
            _startTouchPos = touch.Position;
            _currentTouchPos = touch.Position;
            _velocity = 0;
            _isScrolling = false;

            _touchDeltasHistory.Clear();
            _touchDeltaForHistory = 0;

        }

        /// <summary>
        /// Drags only a touch that something has captured, and a touch held by the cursor track is
        /// left to the track. A touch held elsewhere moves the content until it travels past
        /// TOUCH_DELTA on the scroll axis. The content then takes capture from a descendant, and if
        /// the holder is not a descendant the move is dropped.
        /// </summary>
        private void _ScrollingNodesPreviewMoved(Window window, Touch touch)
        {
            if (touch.CaptureSource == null)
                return;

            if (touch.CaptureSource != _scrollingNodes)
            {
                if (touch.CaptureSource == _scrollCursorWindow)
                    return;

                if (_CanTryCaptureTouch())
                    if (!_TryCaptureTouch(touch))
                        return;
            }

            _MoveScrollingNodes(_currentTouchPos, touch.Position);

            var delta = _GetDelta(_currentTouchPos, touch.Position);

            _touchDeltaForHistory = delta;

            // A change of direction drops the built-up speed so that a flick the other way starts
            // fresh; a zero delta counts as positive. Example: three moves of +10 px give velocity
            // 0.6.
            var sign = Math.Sign(delta);
            sign = sign == 0 ? 1 : sign;
            if (_lastVelocitySign != sign)
            {
                _lastVelocitySign = sign;
                _velocity = 0;
            }

            _velocity += delta * VELOCITY_COEF;
            _currentTouchPos = touch.Position;
        }

        /// <summary>
        /// Only a drag owned by the content is consumed here. The release coasts when the recent
        /// per-frame deltas add up to at least TOUCH_HISTORY_MIN_SUM_TO_SCROLL in size. Example:
        /// [12, 15, 10, 8, 9] sums to 54 and coasts, while a drag that ends after still frames
        /// stops dead.
        /// </summary>
        private void ScrollingNodesPreviewReleased(Window window, Touch touch)
        {
            if (touch.CaptureSource == _scrollingNodes)
            {
                touch.IsHandled = true;

                if (Math.Abs(_touchDeltasHistory.Sum()) < TOUCH_HISTORY_MIN_SUM_TO_SCROLL)
                {
                    _isScrolling = false;
                    _velocity = 0;
                }
                else
                {
                    _isScrolling = true;
                    _currentTouchPos = touch.Position;
                }

            }

            // Clearing the ID stops history recording in _OnUpdate.
            if (touch.ID == _touchID)
                _touchID = null;
        }

        #endregion

        #region IScrollWindow

        /// <summary>
        /// Signatures of the per-axis strategies chosen in the Type setter.
        /// </summary>
        private delegate float GetDeltaHandler(Vector2 start, Vector2 finish);
        private delegate void MoveSrollingNodesHandler(Vector2 start, Vector2 finish);
        private delegate void UpdateMovingHandler(float delta);

        #endregion

        #region HELPERS

        private float _GetDeltaX(Vector2 start, Vector2 finish)
        {
            return (finish - start).X;
        }

        private float _GetDeltaY(Vector2 start, Vector2 finish)
        {
            return (finish - start).Y;
        }

        /// <summary>
        /// True once the drag, from the press to the last handled position, exceeds TOUCH_DELTA on
        /// the scroll axis.
        /// </summary>
        private bool _CanTryCaptureTouch()
        {
            if (Type == ScrollWindowType.Horizontal)
                return Math.Abs(_currentTouchPos.X - _startTouchPos.X) > TOUCH_DELTA;
            return Math.Abs(_currentTouchPos.Y - _startTouchPos.Y) > TOUCH_DELTA;
        }

        /// <summary>
        /// Walks up from the current holder. The touch is taken only when the holder is the content
        /// or inside it, after the old holder gives it up through ReleaseTouch with false.
        /// </summary>
        private bool _TryCaptureTouch(Touch touch)
        {
            var parent = touch.CaptureSource;
            while (parent != null)
            {
                if (parent == _scrollingNodes)
                {
                    touch.CaptureSource.ReleaseTouch(touch, false);
                    touch.CaptureSource = _scrollingNodes;
                    return true;
                }

                parent = parent.Parent;
            }
            return false;
        }

        /// <summary>
        /// Moves the content by the pointer's X change, clamped to [Width - content width, 0].
        /// Example: with Width 300 and content 400, X -80 moved by -40 would be -120 and clamps to
        /// -100.
        /// </summary>
        private void _HorizontalMoveScrollingNodes(Vector2 start, Vector2 finish)
        {
            var newPos = _scrollingNodes.X + finish.X - start.X;

            if (newPos > 0)
                newPos = 0;
            else if (newPos < Width - _scrollingNodes.Width)
                newPos = Width - _scrollingNodes.Width;

            ScrollingNodesPosition = newPos;
            _UpdateScrollCursorPosition();
        }

        /// <summary>
        /// Vertical counterpart, ignored when the content is shorter than the window.
        /// </summary>
        private void _VerticalMoveScrollingNodes(Vector2 start, Vector2 finish)
        {
            if (_scrollingNodes.Height < Height)
                return;

            var newPos = _scrollingNodes.Y + finish.Y - start.Y;

            if (newPos > 0)
                newPos = 0;
            else if (newPos < Height - _scrollingNodes.Height)
                newPos = Height - _scrollingNodes.Height;

            ScrollingNodesPosition = newPos;
            _UpdateScrollCursorPosition();
        }

        #endregion

        #region INestedGuiMenu

        /// <summary>
        /// Moves the selection along the scroll axis and scrolls it into view. Held input speeds
        /// up: repeatCount 0-15 steps one node, 16-31 steps two, and so on, and the target is
        /// clamped to the list. It returns false at the first or last node, or with no nodes, so
        /// the outer menu can take the input. Example: index 3, direction +1 and repeatCount 20
        /// give index 5.
        /// </summary>
        bool INestedGuiMenu.MoveToDirection(Point direction, int repeatCount)
        {
            var d = Type == ScrollWindowType.Horizontal ? direction.X : direction.Y;
            if (d == 0)
                return false;

            var multiplier = 1 + (repeatCount / 16);
            d *= multiplier;

            var selectedNodeIndex = SelectedNodeIndex;
            if (selectedNodeIndex == -1)
                return false;

            if (d < 0)
            {
                if (selectedNodeIndex <= 0)
                    return false;
            }
            else
            {
                if (selectedNodeIndex >= _scrollingNodesList.Count - 1)
                    return false;
            }
            var newSelectedNodeIndex = selectedNodeIndex + d;
            newSelectedNodeIndex = MathHelper.Clamp(newSelectedNodeIndex, 0, _scrollingNodesList.Count - 1);

            SelectedNodeIndex = newSelectedNodeIndex;
            _RevealSelectedNode();

            return true;
        }

        /// <summary>
        /// The node the outer menu treats as focused; null only for an empty list.
        /// </summary>
        Window IGuiMenuBase.GuiMenuItem => SelectedNode;

        #endregion

        #region VARS

        private CursorPosition _cursorPosition;
        private ScrollWindowType _type;
        private Window _scrollCursorWindow;
        private Window _scrollCursor;
        private Button _scrollingNodes;
        private List<Window> _scrollingNodesList;
        private Vector2 _startTouchPos;
        private Vector2 _currentTouchPos;
        private bool _isScrolling;
        private float _velocity;
        /// <summary>
        /// Starts positive, to match zero deltas counting as positive.
        /// </summary>
        private int _lastVelocitySign = 1;
        /// <summary>
        /// Turns per-move pixel deltas into velocity in pixels per millisecond.
        /// </summary>
        private float VELOCITY_COEF = 0.02f;
        private int? _touchID;
        /// <summary>
        /// Pixels a drag must travel on the scroll axis before the content takes capture.
        /// </summary>
        private const float TOUCH_DELTA = 7f;

        private const float SCROLL_CURSOR_OFFSET = 5f;

        private ScrollWindow.MoveSrollingNodesHandler _MoveScrollingNodes;

        private ScrollWindow.UpdateMovingHandler _UpdateMoving;

        private ScrollWindow.GetDeltaHandler _GetDelta;

        private int _selectedNodeIndex = -1;

        private TimeSpan _lastUpdateTime = TimeSpan.MinValue;

        private const int TOUCH_HISTORY_SIZE = 5;
        private const int TOUCH_HISTORY_MIN_SUM_TO_SCROLL = 50;
        private List<float> _touchDeltasHistory = new List<float>(TOUCH_HISTORY_SIZE);
        /// <summary>
        /// Holds the latest move delta until _OnUpdate files it into the history.
        /// </summary>
        private float _touchDeltaForHistory;
        #endregion
    }
}
