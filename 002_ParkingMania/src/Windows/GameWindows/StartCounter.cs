/*
 * Modal countdown before play: four pictures sit on a stack, so they pop as 3, 2, 1 and then the
 * park label. Each picture fades in while shrinking from scale 1.5 to 1, then fades out and
 * shrinks to nothing before the next one starts. After the last one fades, the window raises its
 * closed event. The same four animation objects are reused for every picture, one picture at a
 * time, and ForceClose stops them and closes at once.
 */
using System;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using System.Collections.Generic;
using static Ixrivan.Engine.GE;
using ParkingMania.Menu.MenuWindows;

namespace ParkingMania.Windows.GameWindows
{
    public class StartCounter : ClosableModalWindow
    {
        private Stack<Image> _countItems;
        
        private TimeSpan _duration = TimeSpan.FromSeconds(0.5f);
        private FadeTo _fade1;
        private ScaleTo _scale1;
        private FadeTo _fade2;
        private ScaleTo _scale2;

        #region constructor
        public StartCounter() : base("startCounter", 0)
        {
            _countItems = new Stack<Image>();

            _fade1 = new FadeTo(_duration, 1f, AnimationType.ONE_SHOT, _SecondSection);
            _scale1 = new ScaleTo(_duration, 1f);
            
            // Once the fade-out ends, the next picture is started through the scheduler with zero
            // delay.
            _fade2 = new FadeTo(_duration, 0f, AnimationType.ONE_SHOT, () => { SchedulerService.CallAfter(TimeSpan.FromMilliseconds(0), _NextCountItem); });
            _scale2 = new ScaleTo(_duration, 0f);

            // Pushed first, so it is popped last and shown after 3, 2 and 1.
            _CreateCountItem("game_common/hud/label_park");

            _CreateCountItem("game_common/hud/label_1");
            _CreateCountItem("game_common/hud/label_2");
            _CreateCountItem("game_common/hud/label_3");

            Shown += _OnShown;
        }
        #endregion

        private void _CreateCountItem(string imageName)
        {
            Image image = new Image(imageName, "");
            image.SetPosition(Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            image.IsVisible = false;
            image.Alpha = 0f;
            image.Scale = 1.5f;

            AddChild(image);
            _countItems.Push(image);
        }

        private void _OnShown(Window window)
        {
            _NextCountItem();
        }

        private void _NextCountItem()
        {
            if (_countItems.Count == 0)
            {
                RaiseWindowClosed(this);
                return;
            }

            // Peek, not Pop: the picture stays on the stack until its fade-in finishes and
            // _SecondSection pops it.
            Image item = _countItems.Peek();
            item.IsVisible = true;
            item.RunAnimationAction(_fade1);
            item.RunAnimationAction(_scale1);
        }

        private void _SecondSection()
        {
            var item = _countItems.Pop();
            if (_countItems.Count != 0)
            {
                item.RunAnimationAction(_fade2);
                item.RunAnimationAction(_scale2);
            }
            else
            {
                // The last picture stays on screen for one more duration and then only fades. When
                // that fade ends the stack is empty, so _NextCountItem closes the window.
                SchedulerService.CallAfter(_duration, (img) => { img.RunAnimationAction(_fade2); }, item);
            }
        }



        public void ForceClose()
        {
            _fade1.Stop();
            _fade2.Stop();
            _scale1.Stop();
            _scale2.Stop();

            RaiseWindowClosed(this);
        }
    }
}
