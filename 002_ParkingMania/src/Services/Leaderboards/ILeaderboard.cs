/*
 * Defines the contract that every leaderboard backend implements: authentication, score and
 * achievement submission, and friend and achievement loading, plus the events that report their
 * results. Subclasses cannot invoke the events directly, so they report through the protected
 * Raise helpers. LBError carries the error type passed with an authentication change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ParkingMania.Services.Friends;

namespace ParkingMania.Services.Leaderboards
{
    public abstract class ILeaderboard : IDisposable
    {
        // ===============================================================
        #region Events
        public event Action<LBError> AuthenticationChanged       = delegate { };
        /// <summary>
        /// Each event starts with an empty handler, so raising it when nothing has subscribed does
        /// not throw.
        /// </summary>
        public event Action<IEnumerable<Friend>> FriendListReceived = delegate { };
        public event Action<IEnumerable<string>> AchievementsLoaded = delegate { };
        #endregion
        // ===============================================================
        #region Construction    
        #endregion
        // ===============================================================
        #region General
        public abstract void Dispose();
        #endregion
        // ===============================================================
        #region Authentication
        public abstract Task AuthenticateWithUI();
        
        public abstract void AuthenticateWithoutUI();
        
        public abstract void BeginUserInitiatedSignIn();
        
        public abstract bool InLoginFlow { get; }
        
        public abstract void SignOut();
        
        public abstract bool IsAuthenticated { get; }
        #endregion
        // ===============================================================
        #region Commands

        public abstract void ShowLeaderboardUI();

        public abstract void ShowAchievementsUI();

        public abstract void SubmitScore(string lbId, uint score);

        public abstract void SubmitAchievement(string id);

        public abstract void ResetAchievements();

        public abstract void RequestFriendList();
                            
        public abstract void SynchronizeAchievements();        
        #endregion
        // ===============================================================
        #region Helpers
        protected void RaiseAuthenticationChanged(LBError error)
        {
            // These helpers exist because a C# event can only be invoked inside the class that
            // declares it; subclasses call them to reach subscribers.
            AuthenticationChanged(error);
        }

        protected void RaiseFriendListReceived(IEnumerable<Friend> friends)
        {
            FriendListReceived(friends);
        }

        protected void RaiseAchievementsLoaded(IEnumerable<string> ids)
        {
            AchievementsLoaded(ids);
        }
        #endregion
    }


    /// <summary>
    /// Wraps the error type handed to AuthenticationChanged; the type is settable after
    /// construction.
    /// </summary>
    public class LBError
    {
        public LBErrorType ErrorType { get; set; }
        public LBError(LBErrorType type)
        {
            ErrorType = type;
        }
    }
}
