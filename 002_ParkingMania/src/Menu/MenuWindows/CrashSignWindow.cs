/*
 * Shows a full-screen crash sign whose scale and transparency follow the float animation
 * "showCrash" from the engine's animation storage, and raises WindowClosed when that animation
 * finishes. Animate starts the player prepared in the constructor and Stop halts it. The image
 * starts fully transparent, so nothing shows before Animate.
 */
using System;

using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

using Microsoft.Xna.Framework;

using ParkingMania;

namespace ParkingMania.Menu.MenuWindows
{
    class CrashSignWindow : Window
    {
        public event Action<Window> WindowClosed = (window) => {};

        /// <summary>
        /// Static, but every constructor reloads it from storage, so all instances share the most
        /// recently fetched animation.
        /// </summary>
        private static AnimationBase<float> _showCrashAnimation;

        private AnimationPlayer<float> _showCrashAnimPlayer;
        private Image _crashImage;

        public CrashSignWindow() : base("crashSignWnd")
        {
            Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);

            _showCrashAnimation = GE.AnimationStorage.GetAnimation<float>("showCrash");
            _showCrashAnimPlayer = new AnimationPlayer<float>(_showCrashAnimation,
                (a) => _AnimateCrash(a));

            _showCrashAnimPlayer.Finished += new AnimationPlayer<float>.AnimationPlayerEventHandler(_AnimateCrashFinished);

            _crashImage = new Image("game_common/crash", "_crashImage");
            AddChild(_crashImage);
            _crashImage.SetPosition(
                Width / 2f,
                Height / 2f,
                WindowHAlign.Center, WindowVAlign.Center);
            _crashImage.Alpha = 0f;
        }

        public void Animate()
        {
            GE.AnimationManager.Play(_showCrashAnimPlayer);
        }

        public void Stop()
        {
            _showCrashAnimPlayer.Stop();
        }

        /// <summary>
        /// Negative values shrink the image to 1 - a², positive ones enlarge it to 1 + 3a², and
        /// alpha is 1 - |a|: a = -0.5 gives scale 0.75 and alpha 0.5, while a = 0.5 gives scale
        /// 1.75 and alpha 0.5. At exactly 0 the scale is left as it was and the image is opaque.
        /// </summary>
        private void _AnimateCrash(float a) {

            if(a < 0)
            {
                _crashImage.RenderNode.Scale = 1f - a * a;
            }

            if (a > 0)
            {
                _crashImage.RenderNode.Scale = 1f + a * a * 3;
            }

            _crashImage.Alpha = 1 - Math.Abs(a);
        }

        private void _AnimateCrashFinished(AnimationPlayer<float> player)
        {
            WindowClosed.Invoke(this);
        }
    }
}
