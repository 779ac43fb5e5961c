/*
 * Shows a run of pop-ups one after another: achievements, rank changes, unlocked level packs,
 * beaten friends and extra info images are collected first, then turned into windows on Show. Each
 * pop-up slides in from the right edge to the horizontal centre, waits until it raises Closed,
 * slides out past the left edge, and then the next one is dequeued. Input is switched off while
 * either slide runs. Once the queue is empty the whole queue window raises its own closed event.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Animation;
using ParkingMania.Services;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Store;
using ParkingMania.Services.Friends;


namespace ParkingMania.Menu.MenuWindows {
    public class InfoWindowsQueue : ClosableModalWindow {
        #region Success Animation Consts

        /// <summary>
        /// Duration of both slides; it is also passed to RankAdvancedWindow.
        /// </summary>
        private const int ANIM_TIME_MS = 200;

        #endregion
        #region Private Members

        private Queue<InfoImage> _windowsQueue;
        /// <summary>
        /// The pop-up the animation callbacks move; it must be set before either animation plays.
        /// </summary>
        private InfoImage _currentWindow;
        /// <summary>
        /// X where the slide-in ended, so the slide-out starts from the pop-up's actual resting
        /// place.
        /// </summary>
        private float _startXOnHiding;
        private List<Achievement> _achs;
        private List<Tuple<Rank, Rank>> _ranksAdvance;
        private List<LevelPack> _levelpacks;
        private List<FriendBeaten> _friendsBeaten;
        private List<InfoImage> _infoImages;

        #region Animation

        private AnimationPlayer<float> _animPlayerShow;
        private AnimationPlayer<float> _animPlayerHide;
        private bool _isAnimating;

        #endregion

        #endregion
        #region Constructors

        /// <summary>
        /// The lists start empty and the current pop-up is null until Show dequeues one.
        /// </summary>
        public InfoWindowsQueue(string name)
            : base(name) {
            _windowsQueue = new Queue<InfoImage>();
            _achs = new List<Achievement>();
            _ranksAdvance = new List<Tuple<Rank, Rank>>();
            _levelpacks = new List<LevelPack>();
            _friendsBeaten = new List<FriendBeaten>();
            _infoImages = new List<InfoImage>();
            _currentWindow = null;
        }

        #endregion
        #region Public Methods

        public void AddAchievement(Achievement ach) {
            _achs.Add(ach);
        }

        public void AddRankAdvance(Rank oldRank, Rank newRank) {
            _ranksAdvance.Add(new Tuple<Rank, Rank>(oldRank, newRank));
        }

        public void AddLevelPack(LevelPack lp) {
            _levelpacks.Add(lp);
        }

        public void AddFriendBeaten(Friend friend, int mePos, FriendBeatenReason reason) {
            _friendsBeaten.Add(new FriendBeaten(friend, mePos, reason));
        }

        public void AddInfoImage(InfoImage infoImage) {
            _infoImages.Add(infoImage);
        }

        /// <summary>
        /// The queue is built on every Show. A second Show enqueues the same items again; a pop-up
        /// already attached by an earlier Show is not subscribed or added again.
        /// </summary>
        public override void Show() {
            base.Show();

            _CreateQueue();
            Next();
        }

        /// <summary>
        /// Forgets every collected item and removes the pop-ups built by the last Show, so the
        /// same queue can be filled and shown again without repeating them.
        /// </summary>
        public void ClearQueue() {
            _windowsQueue.Clear();
            _achs.Clear();
            _ranksAdvance.Clear();
            _levelpacks.Clear();
            _friendsBeaten.Clear();
            _infoImages.Clear();
            _currentWindow = null;

            // A copy of Children is enumerated, so the loop is unaffected if setting Parent
            // changes Children.
            foreach (Window child in new List<Window>(Children)) {
                InfoImage infoImage = child as InfoImage;
                if (infoImage != null) {
                    // Unsubscribing here means a pop-up reused after clearing gets exactly one
                    // handler when the isNew check attaches it again.
                    infoImage.Closed -= _WindowClosed;
                    infoImage.Parent = null;
                }
            }
        }

        #endregion
        #region Private Methods
        #region Initiation Methods

        /// <summary>
        /// The queue order is fixed by type (achievements, rank advances, level packs, beaten
        /// friends, then info images), whatever order the Add methods were called in.
        /// </summary>
        private void _CreateQueue() {
            foreach (Achievement a in _achs) {
                _windowsQueue.Enqueue(new AchievementUnlockedWindow(a));
            }
            foreach (Tuple<Rank, Rank> r in _ranksAdvance) {
                _windowsQueue.Enqueue(new RankAdvancedWindow(r.Item1, r.Item2, ANIM_TIME_MS));
            }
            foreach (LevelPack lp in _levelpacks) {
                _windowsQueue.Enqueue(new LevelsUnlockedWindow(lp));
            }

            foreach (FriendBeaten fb in _friendsBeaten) {
                _windowsQueue.Enqueue(new FriendBeatingWindow(fb.Friend, fb.MePosition, fb.FriendBeatenReason));
            }


            foreach (InfoImage infoImage in _infoImages) {
                _windowsQueue.Enqueue(infoImage);
            }

            foreach (InfoImage infoImage in _windowsQueue) {
                // A pop-up whose Parent is already this queue got its handler and was added as a
                // child on an earlier Show, so only its position and visibility are reset.
                bool isNew = infoImage.Parent != this;
                if (isNew) {
                    infoImage.Closed += _WindowClosed;
                }
                // Parks each pop-up 100 units beyond the right edge and centres it vertically,
                // hidden until its turn.
                infoImage.SetPosition(PlatformPreferences.MenuWidth + 100, PlatformPreferences.MenuHeight / 2, WindowHAlign.None, WindowVAlign.Centered);
                infoImage.Hide();
                if (isNew) {
                    base.AddChild(infoImage);
                }

            }


            // Show Animation
            FloatLinearKeyFrame[] start =
            {
                new FloatLinearKeyFrame(1, KeyTime.FromPercent(100), InterpolationType.Logarithmic),
            };

            // Both animations end at a value of 1 after ANIM_TIME_MS and differ only in
            // interpolation; the callbacks map that value onto X.
            FloatLinearKeyFrame[] end =
            {
                new FloatLinearKeyFrame(1, KeyTime.FromPercent(100), InterpolationType.Exponential),
            };

            KeyFrameAnimation<float> animStart = new KeyFrameAnimation<float>(TimeSpan.FromMilliseconds(ANIM_TIME_MS), start);
            KeyFrameAnimation<float> animEnd = new KeyFrameAnimation<float>(TimeSpan.FromMilliseconds(ANIM_TIME_MS), end);

            // The players are rebuilt on every Show, and their callbacks always act on whatever
            // _currentWindow holds when they run.
            _animPlayerShow = new AnimationPlayer<float>(
                animStart,
                val => _AnimShow(val),
                () => _AnimShowFinished());

            _animPlayerHide = new AnimationPlayer<float>(
                animEnd,
                val => _AnimHide(val),
                () => _AnimHideFinished());
        }

        #endregion

        /// <summary>
        /// With nothing queued, this closes the queue at once, so a Show with no collected items
        /// closes straight away.
        /// </summary>
        private void Next() {
            if (_windowsQueue.Count == 0) {
                RaiseWindowClosed(this);
                return;
            }

            _currentWindow = _windowsQueue.Dequeue();

            _ShowWindow();
        }

        #region Event Handling Methods

        /// <summary>
        /// A pop-up closing does not hide it at once; it starts the slide-out, and the next pop-up
        /// only appears from _AnimHideFinished.
        /// </summary>
        private void _WindowClosed() {
            if (_isAnimating) {
                return;
            }

            _HideWindow();
        }

        #endregion
        #region Animation Methods
        #region Showing Animation

        /// <summary>
        /// Input stays off until _AnimShowFinished turns it back on.
        /// </summary>
        private void _ShowWindow() {
            SoundService.Instance.PlaySound("whip", false);
            _currentWindow.Show();
            GE.AnimationManager.Play(_animPlayerShow);
            GE.InputService.Enabled = false;
        }

        private void _AnimShow(float val) {
            // At 0 the pop-up's left edge sits at the menu's right edge; at 1 it is centred. For
            // example, with MenuWidth 800 and a 400-wide pop-up, X goes from 800 to 200.
            _currentWindow.X = MathHelper.Lerp(PlatformPreferences.MenuWidth, PlatformPreferences.MenuWidth/2 - _currentWindow.Width/2, val);
        }

        private void _AnimShowFinished() {
            // Saved before input returns, so any close that follows slides out from this X.
            _startXOnHiding = _currentWindow.X;
            GE.InputService.Enabled = true;
        }

        #endregion
        #region Hiding Animation

        private void _HideWindow() {
            GE.AnimationManager.Play(_animPlayerHide);
            GE.InputService.Enabled = false;
        }

        private void _AnimHide(float val) {
            // The end point -Width-100 puts the whole pop-up 100 units past the left edge; for a
            // 400-wide pop-up X ends at -500.
            _currentWindow.X = MathHelper.Lerp(_startXOnHiding, (-_currentWindow.Width - 100f), val);
        }

        /// <summary>
        /// Input is re-enabled before Next, because Next either disables it again for the next
        /// slide-in or closes the queue.
        /// </summary>
        private void _AnimHideFinished() {
            GE.InputService.Enabled = true;
            _currentWindow.Hide();
            Next();

        }

        #endregion
        #endregion

        #endregion

        #region Private Classes

        /// <summary>
        /// Holds the three arguments of AddFriendBeaten until _CreateQueue turns them into a
        /// FriendBeatingWindow.
        /// </summary>
        private class FriendBeaten {
            public FriendBeaten(Friend friend, int mePos, FriendBeatenReason reason) {
                this.Friend = friend;
                this.MePosition = mePos;
                this.FriendBeatenReason = reason;
            }

            public Friend Friend { get; set; }

            public int MePosition { get; set; }

            public FriendBeatenReason FriendBeatenReason { get; set; }
        }

        #endregion

    }

}
