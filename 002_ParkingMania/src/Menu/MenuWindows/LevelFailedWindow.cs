/*
 * Shows the screen after a failed level in one of two variants, chosen each time the window is
 * shown. If a rewarded ad is ready, a "Continue?" view offers to restore lives and runs a 9-to-0
 * countdown that exits on its own; otherwise a plain "Level failed" view waits for a tap. Exiting
 * in any way raises MenuClicked, and a fully watched ad raises LivesRestored instead. The two
 * scheduler entries started on show are cancelled when the window hides or the ad button is
 * pressed.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using ParkingMania.Services.Ads;
using Ixrivan.Engine.Services.Schedule;
using ParkingMania.Services.Data;
using ParkingMania.Services.Analytics;

namespace ParkingMania.Menu.MenuWindows
{
    using static Ixrivan.Engine.GE;

    class LevelFailedWindow : MenuWindow, IDisposable, IBackKeyHandler
    {
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event System.Action<LevelFailedWindow> MenuClicked = (LevelFailedWindow a) => { };
        public event System.Action LivesRestored = () => { };

        /// <summary>
        /// Digit images still to be shown in the countdown, in display order from 9 down to 0.
        /// </summary>
        private Queue<Image> _numbersQueue;
        private Image _currentNumImage;
        /// <summary>
        /// Kept so the countdown and the automatic exit can be cancelled before they fire.
        /// </summary>
        private ScheduleEntry _countdownEntry;
        private ScheduleEntry _menuReturnEntry;

        private Image _shine;
        private Window _withAdWindow;
        private Window _withoutAdWindow;

        public LevelFailedWindow() : base("LevelFailedWindow")
        {
            // The dimmed backdrop also exits on click, so tapping outside the content leaves in
            // both variants.
            BackPanel backPanel = new BackPanel(0.8f);
            backPanel.Clicked += _OnMenuClicked;
            _AddChildToCenter(backPanel);

            // Both variants are built once and stay hidden; _OnMenuShown makes exactly one of them
            // visible.
            _CreateLevelFailWithAd();
            _CreateLevelFailedWithoutAd();

            Shown += _OnMenuShown;
            Hidden += _OnMenuHidden;
        }

        public void Dispose()
        { }

        private void _CreateLevelFailWithAd()
        {
            Window window = new Window { Size = Size, IsVisible = false };

            float offset = -32f;
            _shine = new Image("common/shine_white", "") { Alpha = 0.5f };
            _shine.SetPosition(Width / 2f, Height / 2f + offset, WindowHAlign.CENTER, WindowVAlign.CENTER);
            window.AddChild(_shine);

            Image girl = new Image("common/menu_background_girl", "");
            girl.SetPosition(Width, Height + 32f, WindowHAlign.RIGHT, WindowVAlign.BOTTOM);
            window.AddChild(girl);

            RotateTo shineRotator = new RotateTo(System.TimeSpan.FromSeconds(15), 360f);
            _shine.RunAnimationAction(shineRotator);

            Label continueLabel = new Label(MenuPresets.Font25, "Continue?");
            // The question and the prompt sit 128 units above and below the spinning shine,
            // framing the countdown digits placed at its centre.
            continueLabel.SetPosition(Width / 2f, _shine.CenterY - 128f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            continueLabel.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
            continueLabel.Color = new Color(231, 252, 0);
            window.AddChild(continueLabel);

            Label restoreLabel = new Label(MenuPresets.Font23, "Do you want to restore all lives?");
            restoreLabel.Size = new Vector2(200f, 1f);
            restoreLabel.IsMultiline = true;
            restoreLabel.SetPosition(Width / 2f, _shine.CenterY + 128f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            restoreLabel.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
            window.AddChild(restoreLabel);

            SlicedButton withAdCancelButton = MenuPresets.CreateRedButton("No", MenuPresets.Font23, new Vector2(201f, 65f), "");
            withAdCancelButton.SetPosition(Width / 2f - 128f, Height - 90f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            withAdCancelButton.Clicked += (ButtonBase b) => _OnMenuClicked();
            window.AddChild(withAdCancelButton);

            SlicedButton withAdRestoreButton = MenuPresets.CreateYellowButton("Yes", MenuPresets.Font23, new Vector2(223f, 80f), "");
            withAdRestoreButton.SetPosition(Width / 2f + 128f, Height - 90f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            withAdRestoreButton.Clicked += OnWatchAdButtonClicked;
            window.AddChild(withAdRestoreButton);

            Image tv = new Image("game/tv", "");
            // The TV icon is a child of the Yes button, so it is positioned in the button's own
            // coordinates, centred on it and sticking out above its top.
            tv.SetPosition(withAdRestoreButton.Width / 2f, 32f, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
            withAdRestoreButton.AddChild(tv);

            AddChild(window);
            _withAdWindow = window;
        }

        private void _CreateLevelFailedWithoutAd()
        {
            Window window = new Window { Size = Size, IsVisible = false };

            Image failedCarImage = new Image("game/crash", "");
            failedCarImage.SetPosition(Width / 2f, Height / 2f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            window.AddChild(failedCarImage);

            Label failedLabel = new Label(MenuPresets.Font25, "Level failed");
            failedLabel.SetPosition(Width / 2f, failedCarImage.CenterY - failedCarImage.Height / 2f - 38f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            failedLabel.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
            failedLabel.Color = MenuPresets.YellowFontColor;
            window.AddChild(failedLabel);

            Label tapLabel = new Label(MenuPresets.Font23, "Tap to exit");
            tapLabel.SetPosition(Width / 2f, failedCarImage.CenterY + failedCarImage.Height / 2f + 64f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            tapLabel.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
            window.AddChild(tapLabel);

            AddChild(window);
            _withoutAdWindow = window;
        }

        private void _OnMenuShown(Window window)
        {
            // Ad readiness is checked on every show, not once at construction, so the variant can
            // change between failures.
            bool hasRewarded = AdService.Instance.IsAdRewardedReady(AdZoneRewarded.RewardedContinue);
            _withAdWindow.IsVisible = hasRewarded;
            _withoutAdWindow.IsVisible = !hasRewarded;

            if (hasRewarded)
            {
                // Timing with ten digits: 9 is dequeued and shown at once, leaving 9 images, so
                // CallEach is asked for 9 more calls, one per second, down to 0. The exit is
                // scheduled at 9 + 1 = 10 seconds, one second after the last scheduled step.
                _InitNumbersQueue();
                _ShowNextNum();
                _countdownEntry = SchedulerService.CallEach(System.TimeSpan.FromSeconds(1), _numbersQueue.Count, _ShowNextNum);
                _menuReturnEntry = SchedulerService.CallAfter(System.TimeSpan.FromSeconds(_numbersQueue.Count + 1), _OnMenuClicked);
            }
        }

        private void _OnMenuHidden(Window window)
        {
            // Without this the scheduled steps could still run, or raise MenuClicked again, after
            // the window has gone.
            if (_countdownEntry != null)
                _countdownEntry.Terminate();

            if (_menuReturnEntry != null)
                _menuReturnEntry.Terminate();
        }

        /// <summary>
        /// Stops the countdown first so the automatic exit cannot close the window while the ad is
        /// playing.
        /// </summary>
        private void OnWatchAdButtonClicked(ButtonBase obj)
        {
            if (_countdownEntry != null)
                _countdownEntry.Terminate();

            if (_menuReturnEntry != null)
                _menuReturnEntry.Terminate();

            AdHandler.ShowAdRewarded(
                AdZoneRewarded.RewardedContinue,
                (AdZoneRewarded zone, bool tillTheEnd) =>
                {
                    // Lives are restored only when the ad was watched to the end; a skipped or
                    // failed ad exits as if No had been pressed.
                    if (tillTheEnd)
                    {
                        Analytics.Instance.SendAdRewardedVideoWatched(DataService.Instance.CurrentLevel);
                        LivesRestored();
                    }
                    else
                    {
                        MenuClicked(this);
                    }
                });
        }

        private void _InitNumbersQueue()
        {
            // Any previous queue is emptied and replaced. Ten new digit images, 9 down to 0, are
            // added on every show, all hidden and stacked on the shine centre.
            if (_numbersQueue != null)
            {
                _numbersQueue.Clear();
            }

            _numbersQueue = new Queue<Image>();

            for (int i = 9; i >= 0; i--)
            {
                Image image = new Image("common/nums/" + i, "") { IsVisible = false };
                image.SetPosition(_shine.CenterX, _shine.CenterY, WindowHAlign.CENTER, WindowVAlign.CENTER);
                _withAdWindow.AddChild(image);
                _numbersQueue.Enqueue(image);
            }
        }

        private void _OnMenuClicked()
        {
            MenuClicked(this);
        }

        private void _ShowNextNum()
        {
            // The first call has no previous digit, so only later calls hide the one shown before.
            if (_currentNumImage != null)
            {
                _currentNumImage.IsVisible = false;
            }

            // Throws if the queue is empty. The call counts in _OnMenuShown allow exactly ten
            // dequeues: one at once and nine scheduled.
            _currentNumImage = _numbersQueue.Dequeue();
            _currentNumImage.IsVisible = true;
        }

        public bool OnBackKeyPressed()
        {
            // The back key exits like the No button and always returns true.
            MenuClicked(this);
            return true;
        }
    }
}
