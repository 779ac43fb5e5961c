/*
 * A no-op leaderboard backend, used when no real service is selected. It never reports itself as
 * authenticated, so LeaderboardService's guarded operations return early. Its two non-empty
 * members finish at once: AuthenticateWithUI returns an already-completed task, and
 * RequestFriendList reports an empty list synchronously.
 */
using System.Linq;
using System.Threading.Tasks;
using ParkingMania.Services.Friends;

namespace ParkingMania.Services.Leaderboards
{
    class StubLeaderboard : ILeaderboard
    {
        public StubLeaderboard()
        {
        }

        #region Common

        public override void Dispose()
        {
        }
        #endregion
        // ===============================================================
        #region Authentication

        public override Task AuthenticateWithUI()
        {
            // The task is already completed, so awaiting callers continue immediately; the int
            // result is never read, because only the untyped Task is exposed.
            var taskCompletionSource = new TaskCompletionSource<int>();
            taskCompletionSource.SetResult( 0 );
            return taskCompletionSource.Task;
        }

        public override void AuthenticateWithoutUI()
        {
        }

        public override void BeginUserInitiatedSignIn()
        {
        }
        
        public override bool InLoginFlow
        {
            get { return false; }
        }
        
        public override void SignOut()
        {
        }

        public override bool IsAuthenticated
        {
            get { return false; }
        }
        #endregion
        // ===============================================================
        #region Commands

        public override void ShowLeaderboardUI()
        {
        }

        public override void ShowAchievementsUI()
        {
        }

        public override void SubmitScore(string lbId, uint score)
        {
        }

        public override void SubmitAchievement(string id)
        {
        }

        public override void ResetAchievements()
        {
        }

        public override void SynchronizeAchievements()
        {
        }

        public override void RequestFriendList()
        {
            // The event is raised synchronously during this call, so a listener's loading flags
            // are reset before RequestFriendList returns.
            RaiseFriendListReceived( Enumerable.Empty<Friend>() );
        }
        #endregion
        // ===============================================================
    }
}
