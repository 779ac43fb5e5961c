/*
 * Flood control for ads. IsReady says whether more than the configured number of seconds has
 * passed since the last recorded time, which starts at construction and is moved by SetLastTime.
 */
using System;
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.Ads
{
    public class AdTimeCounter
    {
        private readonly int _interval;
        private readonly ILogger _logger;
        private DateTime _lastTime;
        
        public AdTimeCounter(int interval)
        {
            _interval = interval;
            _lastTime = DateTime.Now; 
            _logger = LoggingService.GetLogger<AdTimeCounter>();
        }

        public bool IsReady
        {
            get
            {
                var interval = (DateTime.Now - _lastTime).TotalSeconds;
                // The test is strictly greater than. With an interval of 60 and 45 s elapsed, it
                // returns false and logs 15 s left.
                var result = interval > _interval;
                if (!result)
                {
                    _logger.Log($"Too early for ad ({_interval-interval:0.#} s left)");
                }
                return result;
            }
        }

        public void SetLastTime(DateTime time)
        {
            _lastTime = time;
        }
    }
}
