#if __ANDROID__
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Friends;
using Android.Graphics;
using Ixrivan.Engine;

namespace ParkingMania.Services.Leaderboards
{
    public class GoogleGames : ILeaderboard
    {
        #region Fields

        private RenlaRex.Android.GoogleGames _native;
        private Listener _listener;
        private RenlaRex.Android.GoogleGames.GooglePlayer _currentGooglePlayer;
        private bool _inLoginFlow;
        private bool _isSignedIn;

        private bool _didLoadAchievements;
        
        private TaskCompletionSource<object> _tcsAuthenticateWithUI;

        private List<string> _loadingLeaderboardIDs;
        private List<LoadScoreInfo> _loadScoreInfos;

        private List<FriendGoogle> _friends = new List<FriendGoogle>();

        #endregion


        #region Properties
        
        public string CurrentPlayerId { get; private set; }
        public string CurrentPlayerDisplayName { get; private set; }

        // set by BeginUserInitiatedSignIn, cleared when the sign-in finishes
        public override bool InLoginFlow { get { return _inLoginFlow; } }

        #endregion


        #region Constructors

        public GoogleGames()
        {
        }

        #endregion


        #region IDisposable

        public override void Dispose()
        {
        }

        #endregion


        #region ILeaderboard

        private void _Clear()
        {
            _didLoadAchievements = false;
            _loadingLeaderboardIDs = null;
            
            _friends.Clear();
        }
        
        private void _Setup()
        {
            if (_native == null)
            {
                _listener = new Listener(this);
                _native = new RenlaRex.Android.GoogleGames();
                _native.RenlaRex_setup((global::Android.Support.V4.App.FragmentActivity) Microsoft.Xna.Framework.Game.Activity, _listener);
            }
        }
        
        public override void AuthenticateWithoutUI()
        {
            // no silent sign-in in GoogleGames SDKs...
        }

        public override Task AuthenticateWithUI()
        {
            if (_native != null || _tcsAuthenticateWithUI != null || !ServicesAvailability.IsGoogleGamesAvailable)
            {
                var tcs = new TaskCompletionSource<object>();
                tcs.SetResult(null);
                return tcs.Task;
            }
            
            _tcsAuthenticateWithUI = new TaskCompletionSource<object>();
            _Setup();
            return _tcsAuthenticateWithUI.Task;
        }

        public override bool IsAuthenticated { get { return _isSignedIn; } }

        public override void BeginUserInitiatedSignIn()
        {
            _Setup();
            if (!InLoginFlow && !_isSignedIn)
            {
                _inLoginFlow = true;
                _native.RenlaRex_beginUserInitiatedSignIn();
            }
        }

        public override void SignOut()
        {
            if (_native == null)
                return;

            if (!InLoginFlow && _isSignedIn)
            {
                _native.RenlaRex_signOut();
                _isSignedIn = _native.RenlaRex_isSignedIn();
                _Clear();
                _UpdateCurrentPlayer();
                RaiseAuthenticationChanged(null);
            }
        }

        private void _OnSignInFinished(bool isSuccess)
        {
            _isSignedIn = _native.RenlaRex_isSignedIn();
            _inLoginFlow = false;
            if (isSuccess)
                _UpdateCurrentPlayer();
            else
                _Clear();

            if (_tcsAuthenticateWithUI != null)
            {
                _tcsAuthenticateWithUI.SetResult(null);
                _tcsAuthenticateWithUI = null;
            }
            
            RaiseAuthenticationChanged(null);
        }

        public override void ShowLeaderboardUI()
        {
            if (_native == null)
                return;
            _native.RenlaRex_displayAllLeaderboards();
        }

        public override void ShowAchievementsUI()
        {
            if (_native == null)
                return;
            _native.RenlaRex_displayAchievements();
        }

        public override void SubmitScore(string lbId, uint score)
        {
            if (_native == null)
                return;
            _native.RenlaRex_submitScore(lbId, score);
        }

        public override void SubmitAchievement(string id)
        {
            if (_native == null)
                return;
            _native.RenlaRex_unlockAchievement(id);
        }

        public override void ResetAchievements()
        {
            if (_native == null)
                return;
            _native.RenlaRex_resetAchievements();
        }

        public string GetPlayerID(RenlaRex.Android.GoogleGames.GooglePlayer player)
        {
            return _native.RenlaRex_playerGetId(player);
        }

        public string GetPlayerName(RenlaRex.Android.GoogleGames.GooglePlayer player)
        {
            return _native.RenlaRex_playerGetDisplayName(player);
        }
        
        public override void RequestFriendList()
        {
            if (_loadingLeaderboardIDs != null || !IsAuthenticated)
            {
                RaiseFriendListReceived(new List<Friend>());
                return;
            }

            _friends.Clear();
            _loadScoreInfos = new List<LoadScoreInfo>()
            {
                new LoadScoreInfo() { LbType = LeaderboardType.MedalsEarned, SetScoreAction = (f, score) => f.Medals = (int) score },
                new LoadScoreInfo() { LbType = LeaderboardType.LevelsPassed, SetScoreAction = (f, score) => f.LevelsCompleted = (int) score },
            };

            foreach (var info in _loadScoreInfos)
                info.LbID = LeaderboardService.GetLeaderboardId(info.LbType);
            _loadScoreInfos.RemoveAll(info => string.IsNullOrEmpty(info.LbID));

            _loadingLeaderboardIDs = _loadScoreInfos.Select(info => LeaderboardService.GetLeaderboardId(info.LbType)).Where(lbID => !string.IsNullOrEmpty(lbID)).ToList();
            if (_loadingLeaderboardIDs.Count == 0)
            {
                _loadingLeaderboardIDs = null;
                RaiseFriendListReceived(new List<Friend>());
                return;
            }
            _native.RenlaRex_loadTopScoresSocial(_loadingLeaderboardIDs[0]);
        }

        private void _OnScoresLoaded(string lbID, IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, Java.Lang.Long> scores)
        {
            if (!IsAuthenticated)
            {
                global::Android.Util.Log.Warn("GoogleGames", "OnScoresLoaded: not authenticated");
                return;
            }
            if (_loadingLeaderboardIDs == null)
            {
                global::Android.Util.Log.Warn("GoogleGames", "OnScoresLoaded: unexpected response");
                return;
            }

            if (_loadingLeaderboardIDs[0] != lbID)
            {
                global::Android.Util.Log.Warn("GoogleGames", "OnScoresLoaded: unexpected leaderboard ID");
                return;
            }

            foreach (var kv in scores)
            {
                var player = kv.Key;
                var score = kv.Value.LongValue();
                
                var playerID = GetPlayerID(player);
                if (playerID == CurrentPlayerId)
                    continue;

                var friend = _friends.FirstOrDefault(f => f.PlayerId == playerID);
                if (friend == null)
                {
                    friend = new FriendGoogle(playerID, player, false);
                    _friends.Add(friend);
                }

                var setScoreAction = _loadScoreInfos.First(info => info.LbID == lbID).SetScoreAction;
                setScoreAction(friend, score);
                global::Android.Util.Log.Debug("GoogleGames", string.Format("OnScoresLoaded: loaded google player name='{0}' score={1}", friend.Name, score));
            }
            _loadingLeaderboardIDs.Remove(lbID);
            if (_loadingLeaderboardIDs.Count == 0)
            {
                global::Android.Util.Log.Debug("GoogleGames", "OnScoresLoaded: all scores loaded");
                _loadingLeaderboardIDs = null;
                RaiseFriendListReceived(_friends);
                _friends.Clear();
                return;
            }
            global::Android.Util.Log.Debug("GoogleGames", string.Format("OnScoresLoaded: {0} leaderboard scores left to load", _loadingLeaderboardIDs.Count));
            _native.RenlaRex_loadTopScoresSocial(_loadingLeaderboardIDs[0]);
        }

        public override void SynchronizeAchievements()
        {
            if (!IsAuthenticated)
                return;

            if (!_didLoadAchievements)
            {
                _didLoadAchievements = true;
                _native.RenlaRex_loadUnlockedAchievements();
            }
        }

        public ParkingMania.Services.Friends.Friend CurrentPlayer
        {
            get {
                return new ParkingMania.Services.Friends.FriendGoogle(CurrentPlayerId, _currentGooglePlayer, true);
            }
        }

        private void _UpdateCurrentPlayer()
        {
            if (IsAuthenticated)
            {
                _currentGooglePlayer = _native.RenlaRex_getCurrentPlayer();
                CurrentPlayerId = _native.RenlaRex_playerGetId(_currentGooglePlayer);
                CurrentPlayerDisplayName = _native.RenlaRex_playerGetDisplayName(_currentGooglePlayer);
            }
            else
            {
                _currentGooglePlayer = null;
                CurrentPlayerId = "";
                CurrentPlayerDisplayName = "";
            }
        }


        public delegate void OnPlayerPhotoLoadedCallback(string playerID, bool isError, Bitmap photo);
        public event OnPlayerPhotoLoadedCallback PlayerPhotoLoaded = delegate { };

        public void LoadPhoto(RenlaRex.Android.GoogleGames.GooglePlayer player)
        {
            if (!IsAuthenticated)
                return;

            _native.RenlaRex_playerLoadPhoto(player);
        }

        #endregion


        #region Private

        private class LoadScoreInfo
        {
            public LeaderboardType LbType;
            public string LbID;
            public Action<Friend, long> SetScoreAction;
        }

        private class Listener : Java.Lang.Object, RenlaRex.Android.GoogleGames.IListener
        {
            #region Fields

            private GoogleGames _googleGames;

            #endregion


            #region Constructors

            public Listener(GoogleGames googleGames)
            {
                _googleGames = googleGames;
            }

            #endregion


            #region IListener

            public void OnAchievementsLoaded(IList<string> ids)
            {
                global::Android.Util.Log.Debug("GoogleGames", "RenlaRex.Listener.OnAchievementsLoaded " + ids.Count);

                if (ids.Count == 0)
                    return;
                _googleGames.RaiseAchievementsLoaded(ids);
            }
            
            public void OnScoresLoaded(string lbID, IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, Java.Lang.Long> scores)
            {
                _googleGames._OnScoresLoaded(lbID, scores);
            }

            public void OnSignInSucceded()
            {
                _googleGames._OnSignInFinished(true);
            }

            public void OnSignInFailed()
            {
                _googleGames._OnSignInFinished(false);
            }

            public void OnPlayerPhotoLoaded(string playerID, bool isError, Bitmap photo)
            {
                _googleGames.PlayerPhotoLoaded(playerID, isError, photo);
            }

            #endregion
        }

        #endregion
    }
}
#endif
