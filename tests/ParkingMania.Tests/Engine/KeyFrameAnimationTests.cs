/*
 * Checks KeyFrameAnimation<float> sampling through GetValueAt. It covers linear blending between
 * keys given as a percent of the duration or as absolute milliseconds, and how looped and
 * ping-pong animations map time past the end. It also checks how AnimationManager treats players
 * that restart themselves, or stop everything, from their own completion callbacks.
 */
using System;
using Ixrivan.Engine.Animation;
using Microsoft.Xna.Framework;
using Xunit;

namespace ParkingMania.Tests.Engine
{
    public class KeyFrameAnimationTests
    {
        /// <summary>
        /// Samples the animation at ms milliseconds; initial is the value it blends from before the
        /// first key.
        /// </summary>
        static float At(AnimationBase<float> anim, int ms, float initial = 0f) =>
            anim.GetValueAt(TimeSpan.FromMilliseconds(ms), initial);

        [Fact]
        public void Forward_InterpolatesBetweenKeys_FromInitialValueBeforeFirstKey_HoldsLastAfterEnd()
        {
            var anim = new KeyFrameAnimation<float>(TimeSpan.FromSeconds(1), new KeyFrame<float>[]
            {
                new FloatLinearKeyFrame(10f, KeyTime.FromPercent(50)),
                new FloatLinearKeyFrame(30f, KeyTime.FromTime(1000)),
            });

            Assert.Equal(4f, At(anim, 0, initial: 4f), 3);
            // Before the 50 % key at 500 ms the value blends from initial. At 250 ms, halfway,
            // that gives 4 + (10 − 4) × 0.5 = 7.
            Assert.Equal(7f, At(anim, 250, initial: 4f), 3);
            Assert.Equal(10f, At(anim, 500), 3);
            // 750 ms is halfway from the 500 ms key to the 1000 ms key, so the value is 10 + (30 −
            // 10) × 0.5 = 20.
            Assert.Equal(20f, At(anim, 750), 3);
            Assert.Equal(30f, At(anim, 1000), 3);
            Assert.Equal(30f, At(anim, 1600), 3);
        }

        [Fact]
        public void Looped_WrapsTime_PingPong_RunsOddPassesBackwards()
        {
            KeyFrame<float>[] Keys() => new KeyFrame<float>[]
            {
                new FloatLinearKeyFrame(0f, KeyTime.FromPercent(0)),
                new FloatLinearKeyFrame(10f, KeyTime.FromPercent(100)),
            };
            var looped = new KeyFrameAnimation<float>(TimeSpan.FromSeconds(1), Keys(), AnimationType.Looped);
            var pingPong = new KeyFrameAnimation<float>(TimeSpan.FromSeconds(1), Keys(), AnimationType.PingPong);

            // Looped wraps time by the 1 s duration, so 1250 and 3250 ms both sample 250 ms, a
            // quarter of 0→10.
            Assert.Equal(2.5f, At(looped, 1250), 3);
            Assert.Equal(2.5f, At(looped, 3250), 3);
            // Exactly 2000 ms gives the end value 10 instead of wrapping back to 0.
            Assert.Equal(10f, At(looped, 2000), 3);

            Assert.Equal(2.5f, At(pingPong, 250), 3);
            // The second pass (1000–2000 ms) runs backwards, so 1250 ms samples 750 ms and gives
            // 7.5. The third pass runs forwards again, so 2250 ms gives 2.5.
            Assert.Equal(7.5f, At(pingPong, 1250), 3);
            Assert.Equal(2.5f, At(pingPong, 2250), 3);
        }

        [Fact]
        public void Manager_PlayFromPostPlaybackActionRestarts_StopAllFromFinishedHandlerEndsTheFrame()
        {
            var manager = new AnimationManager(null);
            var frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(600));
            var anim = new KeyFrameAnimation<float>(TimeSpan.FromSeconds(1), new KeyFrame<float>[]
            {
                new FloatLinearKeyFrame(10f, KeyTime.FromPercent(100)),
            });
            float value = -1f;
            int finished = 0;
            AnimationPlayer<float> player = null;
            // The post-playback action replays the same player only on its first finish, so the
            // second finish ends it.
            player = new AnimationPlayer<float>(anim, v => value = v, () => { if (++finished == 1) manager.Play(player); });

            manager.Play(player);
            manager.Update(frame);
            manager.Update(frame); // 1200 ms: the first pass ends and its action plays it again
            manager.Update(frame);
            Assert.Equal(1, finished);
            // The replay carries no leftover time. After the third update it stands at 600 ms,
            // giving 10 × 0.6 = 6; with the 200 ms overshoot carried over it would read 8.
            Assert.Equal(6f, value, 3);
            manager.Update(frame);
            // The fourth update takes the replay to 1200 ms, which is its second finish.
            Assert.Equal(2, finished);

            int otherUpdates = 0;
            var stopper = new AnimationPlayer<float>(anim, v => { });
            var other = new AnimationPlayer<float>(anim, v => otherUpdates++);
            // stopper is played before other, so during the 2 s update it finishes first. Its
            // handler must then keep other from receiving values in the rest of that update and in
            // the next one.
            stopper.Finished += p => manager.StopAllAnimations();
            manager.Play(stopper);
            manager.Play(other);
            // Resetting after Play means only calls made by the Update calls are counted.
            otherUpdates = 0;
            manager.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(2)));
            manager.Update(frame);
            Assert.Equal(0, otherUpdates);
        }
    }
}
