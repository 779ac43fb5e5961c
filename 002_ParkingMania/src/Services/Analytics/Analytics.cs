/*
 * Sends gameplay events through the AppEventsLogger analytics library and echoes each one to the
 * game's own logger. The component makes itself the static Instance and builds its event logger
 * only in Initialize, so no Send method may be called before the game has initialized its
 * components. Each Send method packs its values into an Android Bundle under fixed parameter keys.
 * It then logs the Bundle under a name taken from the nested EventNames table.
 */
using Ixrivan.Engine.Services;
using Android.OS;
using Microsoft.Xna.Framework;
using Xamarin.Facebook.AppEvents;

namespace ParkingMania.Services.Analytics
{
    public class Analytics : GameComponent
    {
        private readonly ILogger _logger;
        private AppEventsLogger _eventLogger;

        public static Analytics Instance { get; private set; }

        public Analytics(Game game) : base(game)
        {
            _logger = LoggingService.GetLogger<Analytics>();
        }

        public override void Initialize()
        {
            _logger.Log("Initialize");

            base.Initialize();

            // There is no per-frame work, so Update is switched off and the component only answers
            // calls.
            Enabled = false;

            Instance = this;

            // Built from the running activity's Application. Until this line runs, every Send
            // method would dereference a null logger.
            _eventLogger = AppEventsLogger.NewLogger(Microsoft.Xna.Framework.Game.Activity.Application);
        }

        public void SendAdRewardedVideoWatched(int levelId)
        {
            _logger.Log("Sending ad rewarded video watched for level: {0}", levelId);

            string levelContentType = "lives";
            var condition = new Bundle();
            condition.PutString("fb_content_type", levelContentType);
            condition.PutInt("fb_level", levelId);

            _eventLogger.LogEvent(EventNames.RewardedAdWatched, condition);
        }

        public void SendLevelCompletedEvent(int levelId)
        {
            _logger.Log("Sending level completed for level: {0}", levelId);

            var condition = new Bundle();
            condition.PutInt("fb_level", levelId);

            _eventLogger.LogEvent(EventNames.LevelCompleted, condition);
        }

        public void SendSentFriendRequest(bool success)
        {
            _logger.Log("Sending friend request with result: {0}", success);

            var condition = new Bundle();
            // Booleans are sent as integers: true becomes 1 and false becomes 0.
            condition.PutInt("fb_success", success ? 1 : 0);

            _eventLogger.LogEvent(EventNames.SentFriendRequest, condition);
        }

        // Events names as constants for easy editing them in one place
        #region Event names

        private static class EventNames
        {
            public static readonly string SentFriendRequest = "sentFriendRequest";
            public static readonly string LevelCompleted = "levelCompleted";
            public static readonly string RewardedAdWatched = "rewardedAdWatched";
        }

        #endregion
    }
}
