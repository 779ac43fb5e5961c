/*
 * Keeps the last 256 frame durations and reports a frame rate averaged over their most recent half
 * second. The rate is recomputed at most once per 0.2 seconds of fed time; in between, the cached
 * value is returned.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixrivan.Engine.Services
{
    public class FrameCounter
    {
        private float _averageFPS;
        public float AverageFPS
        {
            get
            {
                if (_updateTimer >= UPDATE_INTERVAL_SEC)
                {
                    _updateTimer = 0.0f;
                    float totalSec = 0.0f;
                    int cnt = 0;
                    // Walks newest first until at least 0.5 s is summed. At 60 frames a second
                    // about 30 samples are taken, giving roughly 30 / 0.5 = 60.
                    foreach (var dt in _sampleBuffer.Reverse())
                    {
                        totalSec += dt;
                        ++cnt;
                        if (totalSec >= 0.5f)
                            break;
                    }
                    // With no samples the total stays zero and the rate reads 0.
                    _averageFPS = totalSec != 0.0f ? (cnt / totalSec) : 0.0f;
                }
                return _averageFPS;
            }
        }

        private const int MAXIMUM_SAMPLES = 256;
        private const float UPDATE_INTERVAL_SEC = 0.2f;

		private float _updateTimer;
        private Queue<float> _sampleBuffer = new Queue<float>(MAXIMUM_SAMPLES);

        public void Update(float deltaTime)
        {
            if (_sampleBuffer.Count >= MAXIMUM_SAMPLES)
            {
                _sampleBuffer.Dequeue();
            }
            _sampleBuffer.Enqueue(deltaTime);
            _updateTimer += deltaTime;
        }
    }
}
