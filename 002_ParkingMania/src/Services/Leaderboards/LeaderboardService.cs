/*
 * A game component that fronts the active leaderboard backend and keeps the friend list that
 * backend reports. Initialize picks the GoogleGames backend for Google Play builds and the stub
 * otherwise, hooks the backend's events, loads the identifier table from LeaderboardFactory and
 * starts a silent sign-in. A successful authentication triggers Synchronize, which requests
 * friends (one request at a time), pushes all four scores and asks the backend to sync
 * achievements. The backend's answers come back through the callbacks, which update the friend
 * list, merge achievements in both directions and raise this service's own events. Instance gives
 * shared access from construction until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Data;
using ParkingMania.Services.Friends;

namespace ParkingMania.Services.Leaderboards
{
    class LeaderboardService : GameComponent
    {
        // ===============================================================
        #region Properties

        public static LeaderboardService Instance { get; private set; }
        #endregion
        // ===============================================================
        #region Data Members

        private ILeaderboard _leaderboard;

        private GooglePicCache _googlePicCache;

        /// <summary>
        /// Static, and filled only in Initialize, so GetLeaderboardId needs Initialize to have run
        /// first.
        /// </summary>
        private static Dictionary<LeaderboardType, string> _lbIds;

        /// <summary>
        /// Set while a friend request is outstanding, so Synchronize does not issue a second
        /// request.
        /// </summary>
        private bool _isLoadingFriends;
        /// <summary>
        /// Stays true after the first list arrives, so later reloads do not raise the loading
        /// notification again; _Reset clears it on sign-out and disposal.
        /// </summary>
        private bool _allFriendsLoaded;

        private List<Friend> _friends = new List<Friend>();
        #endregion
        // ===============================================================
        #region Events

        public event Action AuthenticationChanged = delegate { };
        public event Action FriendsChanged = delegate { };
        #endregion

        // ===============================================================
        #region Properties

        public bool AllFriendsLoaded
        {
            get { return _allFriendsLoaded; }
        }

        public IEnumerable<Friend> Friends
        {
            get { return _friends; }
        }
        #endregion
        // ===============================================================
        #region Construction
        public LeaderboardService(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // With Enabled off, the game never calls Update on this component; all work is driven
            // by direct calls and backend events.
            this.Enabled = false;
            // Instance always points at the most recently constructed service and is cleared in
            // Dispose.
            Instance = this;
        }

        public override void Initialize()
        {
            // Only a Google Play build gets the real backend; every other build falls through to
            // StubLeaderboard below.
            if (Version.AndroidStore == AndroidStore.GPlay)
            {
                _leaderboard = new GoogleGames();
            }

            _googlePicCache = new GooglePicCache();
            _googlePicCache.Initialize();

            if ( _leaderboard == null )
            {
                _leaderboard = new StubLeaderboard();
            }

            // The handlers are attached before the silent sign-in starts, so an authentication
            // result raised during that call still reaches this service.
            _leaderboard.AuthenticationChanged += OnAuthenticationChanged;
            _leaderboard.FriendListReceived    += OnFriendListReceived;
            _leaderboard.AchievementsLoaded    += OnAchievementsLoaded;

            _lbIds = LeaderboardFactory.GetLeaderboardsIds();

            AuthenticateWithoutUI();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Friend state is cleared first, then the picture cache is released. The service
                // detaches from the backend before disposing it, so the backend can no longer call
                // back into this service.
                _Reset();
                
                if (_googlePicCache != null)
                {
                    _googlePicCache.Dispose();
                    _googlePicCache = null;
                }
                
                _leaderboard.AuthenticationChanged -= OnAuthenticationChanged;
                _leaderboard.FriendListReceived    -= OnFriendListReceived;
                _leaderboard.AchievementsLoaded    -= OnAchievementsLoaded;

                _leaderboard.Dispose();
                _leaderboard = null;

                Instance = null;
            }

            base.Dispose(disposing);
        }
        #endregion
        // ===============================================================
        #region Helper methods
        private void _Reset()
        {
            _isLoadingFriends = false;
            _allFriendsLoaded = false;
            _friends.Clear();
        }
        #endregion

        // ===============================================================
        #region Authentication manager
        #region Common

        public bool IsGameCenter
        {
            get { return Platform.IsIOS || Platform.IsWindows; }
        }

        public bool IsGoogleGames
        {
            get { return Platform.IsAndroid && Version.AndroidStore == AndroidStore.GPlay; }
        }

        public GoogleGames GoogleGames
        {
            // Only valid while the GoogleGames backend is in use; with the stub this cast throws
            // InvalidCastException.
            get { return (GoogleGames)_leaderboard; }
        }
        
        public GooglePicCache GooglePicCache
        {
            get { return _googlePicCache; }
        }

        #endregion
        // ===============================================================
        #region Authentication
        public bool IsAuthenticated
        {
            get { return _leaderboard.IsAuthenticated; }
        }

        public System.Threading.Tasks.Task AuthenticateWithUI()
        {
            return _leaderboard.AuthenticateWithUI();
        }

        public void AuthenticateWithoutUI()
        {
            _leaderboard.AuthenticateWithoutUI();
        }

        public void BeginUserInitiatedSignIn()
        {
            _leaderboard.BeginUserInitiatedSignIn();
        }
        
        public bool InLoginFlow
        {
            get { return _leaderboard.InLoginFlow; }
        }

        public void SignOut()
        {
            _leaderboard.SignOut();
        }

        #endregion
        // ===============================================================
        #region Common

        public Friend CreateGameCenterUser(string gameCenterId)
        {
            // Always builds a new placeholder friend named "Game Center user", with the given id
            // appended on Windows.
            Friend friend = null;
            if (friend == null)
            {
                friend = new FriendFake(false);
                friend.Name = "Game Center user";
                if (Platform.IsWindows)
                {
                    friend.Name = friend.Name + " " + gameCenterId;
                }
            }
            return friend;
        }

        public Friend CurrentUser
        {
            get 
            {
                // Falls back to a new placeholder friend when the backend is not GoogleGames or
                // has no current player, so the result is never null.
                Friend user = null;
                var googleGames = _leaderboard as GoogleGames;
                if (googleGames != null)
                {
                    user = googleGames.CurrentPlayer;
                }

                if (user == null)
                {
                    user = new FriendFake(true);
                }
                return user;
            }
        }

        public string GameCenterPlayerId
        {
            get 
            {
                // This always returns an empty string.
                string result = null;
                if (result == null)
                {
                    result = "";
                }

                return result;
            }
        }
        #endregion
        // ===============================================================
        #region Common operations

        public void ShowLeaderboard()
        {
            _leaderboard.ShowLeaderboardUI();
        }

        public void ShowAchievements()
        {
            _leaderboard.ShowAchievementsUI();
        }

        public void SubmitScore(LeaderboardType type, uint score)
        {
            // A type with no identifier for this build yields null, and the score is dropped
            // without error.
            string lbid = GetLeaderboardId(type);
            if (!string.IsNullOrEmpty(lbid))
            {
                _leaderboard.SubmitScore(lbid, score);
            }
        }

        public void SubmitAchievement(Achievement ach)
        {
            // An achievement with no leaderboard identifier is skipped the same way.
            string lbid = ach.LeaderboardId;
            if (!string.IsNullOrEmpty(lbid))
            {
                _leaderboard.SubmitAchievement(lbid);
            }
        }

        public void Synchronize()
        {
            // Nothing is sent while signed out; OnAuthenticationChanged calls this again after the
            // next successful sign-in.
            if (!_leaderboard.IsAuthenticated)
            {
                return;
            }

            if (!_isLoadingFriends)
            {
                Trace.WriteLine("LeaderboardsService, started loading friends");
                _isLoadingFriends = true;

                // FriendsChanged is raised here only before the first list has ever arrived. On
                // later reloads, listeners keep the previous list until the new one comes in.
                if (!_allFriendsLoaded)
                {
                    FriendsChanged(); // raise notification about friends load start
                }
                _leaderboard.RequestFriendList();
            }
            // Scores and achievements are sent on every call, even while an earlier friend request
            // is still pending.
            SubmitAllScores();
            _leaderboard.SynchronizeAchievements();
        }

        public void SubmitAllScores()
        {
            if (!_leaderboard.IsAuthenticated)
            {
                return;
            }

            // Scores are converted to uint for the backend; these four types match the rows of the
            // identifier tables.
            SubmitScore(LeaderboardType.CoinsEarned , (uint)DataService.Instance.EarnedMoney);
            SubmitScore(LeaderboardType.StarsEarned , (uint)DataService.Instance.Levels.TotalStarsForAllLevels());
            SubmitScore(LeaderboardType.LevelsPassed, (uint)DataService.Instance.Levels.CompletedLevelsNumber);
            SubmitScore(LeaderboardType.MedalsEarned, (uint)DataService.Instance.Levels.TotalMedalsForAllLevels());
        }

        public static string GetLeaderboardId(LeaderboardType type)
        {
            string lbid;
            // A type missing from the table returns null rather than throwing.
            if (_lbIds.TryGetValue(type, out lbid) )
            {
                return lbid;
            }
            else
            {
                return null;
            }
        }
        #endregion
        // ===============================================================
        #region Callbacks
        private void OnAuthenticationChanged(LBError error)
        {
            // On sign-in the full sync runs; on sign-out the friend state is cleared and
            // FriendsChanged tells listeners the list is empty. In both cases
            // AuthenticationChanged is raised last, after that state has been updated.
            if (_leaderboard.IsAuthenticated)
            {
                Synchronize();
            }
            else
            {
                _Reset();
                FriendsChanged();
            }
            AuthenticationChanged();
        }

        private void OnFriendListReceived(IEnumerable<Friend> friends)
        {
            // Replaces the whole list and ends the pending request, so the next Synchronize may
            // ask again.
            _isLoadingFriends = false;
            _allFriendsLoaded = true;
            _friends.Clear();
            _friends.AddRange(friends);
            FriendsChanged();
        }

        private void OnAchievementsLoaded(IEnumerable<string> ids)
        {
            // Achievement lists that arrive after sign-out are ignored.
            if (!IsAuthenticated)
            {
                return;
            }

            // The merge runs in both directions. For example, if achievement A is unlocked locally
            // but missing from ids, it is submitted; if B is in ids but locked locally, it is
            // unlocked here.
            var lbds = ids.ToList();
            foreach (var ach in GCS.AchievementService.Achievements)
            {
                if (ach.IsUnlocked)
                {
                    var lbid = ach.LeaderboardId;
                    if (!lbds.Contains(lbid))
                    {
                        SubmitAchievement(ach);
                    }
                }
            }

            foreach (var lbid in lbds )
            {
                // Every returned id is passed to the achievement service, including ids for
                // achievements that are already unlocked locally.
                Trace.WriteLine("OnAchievementsLoaded UnlockAchievementByLeaderboardId " + lbid);
                GCS.AchievementService.UnlockAchievementByLeaderboardId(lbid);
            }
        }
        #endregion
        #endregion
    }
}
