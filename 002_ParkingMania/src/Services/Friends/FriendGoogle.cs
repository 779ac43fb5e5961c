#if __ANDROID__
using System;
using System.Threading;
using System.Threading.Tasks;
using IxrivanEngine = Ixrivan.Engine;
using ParkingMania.Services.Leaderboards;

namespace ParkingMania.Services.Friends
{
    public class FriendGoogle : Friend
    {
        #region Fields

        private const string DEFAULT_NAME = "Google user";
        private string _playerId;
        private RenlaRex.Android.GoogleGames.GooglePlayer _player;
        private string _realName;

        #endregion


        #region Properties

        public string PlayerId { get { return _playerId; } }

        #endregion


        #region Constructors

        public FriendGoogle(string playerId, RenlaRex.Android.GoogleGames.GooglePlayer player, bool isCurrentUser)
            : base(FriendType.GoogleGames, isCurrentUser)
        {
            _playerId = playerId;
            _player = player;

            if (player != null)
                Name = _realName = LeaderboardService.Instance.GoogleGames.GetPlayerName(player);
        }

        #endregion


        #region Friend

        protected override void DisposeManaged()
        {
            if (OwnedProfilePicture != null)
            {
                LeaderboardService.Instance.GooglePicCache.UnregisterCacheSkip();
            }
            base.DisposeManaged();
        }

        public async override Task<string> GetUserNameAsync(CancellationToken ct)
        {
            if (string.IsNullOrEmpty(_realName))
                await _LoadPlayerAndNameAsync();
            return Name;
        }

        private Task _LoadPlayerAndNameAsync()
        {
            if (LeaderboardService.Instance.IsAuthenticated)
            {
                if (_player == null)
                    Name = DEFAULT_NAME;
            }
            else if (string.IsNullOrEmpty(_realName))
            {
                Name = DEFAULT_NAME;
            }

            var tcs = new TaskCompletionSource<object>();
            tcs.SetResult(null);
            return tcs.Task;
        }

        public async override Task DownloadPictureAsync(Action<IxrivanEngine.Gui.AtlasImage> action, CancellationToken ct, bool skipCache)
        {
            await _LoadPlayerAndNameAsync();
            if (_player == null)
                return;

            if (OwnedProfilePicture != null)
            {
                action(OwnedProfilePicture);
                return;
            }
            
            IxrivanEngine.Gui.AtlasImage image = null;
            try
            {
                image = await LeaderboardService.Instance.GooglePicCache.DownloadPictureAsync(_player, ct, skipCache);
            }
            catch (OperationCanceledException)
            {
            }
            
            if (image != null)
            {
                if (skipCache)
                {
                    OwnedProfilePicture = image;
                }
                action(image);
            }
        }

        #endregion
    }
}
#endif
