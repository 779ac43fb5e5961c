/*
 * Keeps the player's Facebook identity, friend list, friends' leaderboard records and game profile
 * in step with a sync server, driven by Facebook session events, game activation and calls to
 * Synchronize. An opened session calls Synchronize, which fires unawaited tasks: a sync-server
 * login for a check number, the user's own Graph info, the friend list and the friends' records.
 * Completion handlers chain the next steps, so records wait for both friends and a check number,
 * and the profile check leads to a merge or a sync upload. Each request's CancellationTokenSource
 * field doubles as an in-flight flag, and a closed session cancels them all and resets the shared
 * state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Network;
using static Ixrivan.Engine.Tools.FileStorage;
using ParkingMania.Services.Friends;
using ParkingMania.Services.Profiles;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.Facebook
{
    /// <summary>
    /// Game component that is also saved and loaded through ISaveable, though only its two throttle
    /// intervals are persisted; its work runs from events and explicit calls rather than Update,
    /// since the constructor disables it.
    /// </summary>
    public sealed class FbSync : GameComponent, ISaveable
    {
        /// <summary>
        /// Set by the constructor and cleared in Dispose, so it is null before construction and
        /// after disposal; if several instances were built, the last one wins.
        /// </summary>
        public static FbSync Instance { get; private set; }

        // ----------------------------------------------- JSON DATA SCHEMA
        #region
        private static Lazy<JsonSchema> JSON_SCHEMA_PROFILE_MERGE = new Lazy<JsonSchema>(() => JsonSchema.Parse(
            @"{
    'title':'Profile merge schema',
    'type':'object',
    'required':true,
    'properties':{
        'profile':{
            'type':'object',
            'required':true,
            'properties':{
                'profile.lastSyncId':{'type':'integer', 'required':true}
            }
        }
    }
}"));

        /// <summary>
        /// Used in _ProfileSyncRequest; requires both dotted keys at the top level of the response,
        /// such as {"profile.lastSyncData":"...","profile.lastSyncId":17}, so the casts after
        /// validation find a string and an integer.
        /// </summary>
        private static Lazy<JsonSchema> JSON_SCHEMA_PROFILE_SYNC = new Lazy<JsonSchema>(() => JsonSchema.Parse(
            @"{
    'title':'Profile sync schema',
    'type':'object',
    'required':true,
    'properties':{
        'profile.lastSyncData':{'type':'string', 'required':true},
        'profile.lastSyncId':{'type':'integer', 'required':true}
    }
}"));
        #endregion
        // ----------------------------------------------- EVENTS
        public event Action FriendsChanged = delegate { };

        // ----------------------------------------------- PROPERTIES
        #region

        private readonly bool TEST_USERS;

        /// <summary>
        /// Reading this goes through the FbUserId getter, so even a plain check can start a
        /// user-info request; it stays false until that request has stored a non-zero id.
        /// </summary>
        public bool IsAuthenticated { get { return FbUserId != 0; } }

        /// <summary>
        /// The id stays 0 after _Reset and until _GetCurrentUserInfo parses a valid id from the
        /// Graph response.
        /// </summary>
        public ulong FbUserId
        {
            get
            {
                // The task is not awaited, so this returns the id known right now;
                // _GetCurrentUserInfo returns at once if an id is already known, a request is in
                // flight or there is no access token.
                _StartAsyncTask(_GetCurrentUserInfo);
                return _currentUser.FbId;
            }
        }

        /// <summary>
        /// Like FbUserId, reading the name may start the user-info request and returns whatever is
        /// known at that moment.
        /// </summary>
        public string FbUserName
        {
            get
            {
                _StartAsyncTask(_GetCurrentUserInfo);
                // Before the Graph reply arrives, or when it carried no name, a localized fallback
                // is shown instead of an empty string.
                if (String.IsNullOrEmpty(_currentUser.Name))
                    return GE.LocalizationService.GetTranslation("Me");
                return _currentUser.Name;
            }
        }

        /// <summary>
        /// Live view of the dictionary filled by _GetFriendList or the fake-user generator; it
        /// empties on every _Reset.
        /// </summary>
        public IEnumerable<FriendFacebook> FbUsers
        {
            get { return _fbFriends.Values; }
        }

        /// <summary>
        /// Builds a new friend object on each call; nothing here looks it up in or adds it to
        /// _fbFriends.
        /// </summary>
        public FriendFacebook CreateUser(ulong facebookId)
        {
            // While no user id is known FbUserId is 0, so passing 0 here also marks the new object
            // as myself.
            var isMyself = FbUserId == facebookId;
            var user = new FriendFacebook(facebookId, isMyself);
            if (isMyself)
                user.Name = this.FbUserName;

            return user;
        }

        /// <summary>
        /// Returns a fresh object each time, so changes made to it are not kept in this class.
        /// </summary>
        public Friend CurrentUser
        {
            get
            {
                var user = CreateUser(this.FbUserId);
                return user;
            }
        }

        /// <summary>
        /// The profile check is started before the throttle test, because it has its own shorter
        /// throttle (_checkInterval, 5 s by default) and should not wait for the sync interval.
        /// </summary>
        public void Synchronize()
        {
            _StartAsyncTask(_ProfileCheck);
            // With the default one-minute interval and a previous sync at 10:00:00, a call at
            // 10:00:30 is throttled and one at 10:01:00 goes ahead.
            if (_IsSyncPermittedByTime)
            {
                Trace.WriteLine("FbSync Synchronize");
                // Stamped before the requests start, so repeated calls during the next interval
                // are throttled even while these requests are still running.
                _lastSyncTime = DateTime.Now;
                FacebookPublish.PublishUnlockedAchievements();
                // These tasks run side by side; each one bails out on its own guards, and the
                // order of steps comes from the completion handlers, not from the order of these
                // calls.
                _StartAsyncTask(_LoginToSyncService);
                _StartAsyncTask(_GetCurrentUserInfo);
                _StartAsyncTask(_GetFriendList);
                _StartAsyncTask(_GetFbFriendsRecords);
            }
            else
            {
                Trace.WriteLine("FbSync Synchronize throttled");
            }
        }

        /// <summary>
        /// Reports loading only while the Facebook session is open and the records pass has not
        /// finished for an authenticated user.
        /// </summary>
        public bool IsLoadingFriends
        {
            get
            {
                if (AllFriendsRecordsLoaded)
                    return false;

                return FacebookService.Instance.IsSessionOpen;
            }
        }

        /// <summary>
        /// Also requires an authenticated user, so the flag reads false while no user id is known
        /// even after a records pass has run.
        /// </summary>
        public bool AllFriendsRecordsLoaded { get { return _allFriendsRecordsLoaded && IsAuthenticated; } }

        public bool ProfileResetWillSendHttpRequest
        {
            get
            {
                // A reset needs a user id and a check number from the sync login, and is refused
                // while an earlier reset is still pending.
                return IsAuthenticated && !string.IsNullOrEmpty(_checkNumber) && _ctsProfileReset == null;
            }
        }

        /// <summary>
        /// Posts a reset for the current Facebook id to the server behind a modal blocker, then
        /// logs out of Facebook on HTTP 200 or shows an alert with the response body otherwise.
        /// </summary>
        public async Task ProfileReset()
        {
            if (!ProfileResetWillSendHttpRequest)
            {
                return;
            }

            // Every pending request, including profile checks and merges, is cancelled first so
            // none of them can finish against a profile that is being deleted.
            _CancelHttpRequests();

            // The check number is cleared before the request, so ProfileResetWillSendHttpRequest
            // reads false and check, merge, sync and records requests bail out meanwhile; if the
            // reset fails, the number stays empty and the next Synchronize can log in again.
            var checkNumber = _checkNumber;
            _checkNumber = "";

            BlockerWnd.Text = " Deleting Facebook player from server";
            GE.UiSystem.ShowModal(BlockerWnd);

            HttpSendResult result;
            _ctsProfileReset = new CancellationTokenSource();
            using (var httpClient = new HttpClient())
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("facebook_id", FbUserId.ToString());
                parameters.Add("check_number", checkNumber);
                using (var httpContent = new FormUrlEncodedContent(parameters))
                    result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                        ProfileResetUrl, httpContent, _ctsProfileReset.Token);
            }
            // Cleared after the await, whatever the outcome, so a later reset is possible once a
            // new check number exists.
            _ctsProfileReset = null;

            Trace.WriteLine("FbSync: _OnProfileResetCompleted " + result);

            GE.UiSystem.HideModal(BlockerWnd);

            // Transport success alone is not enough; only an HTTP 200 counts as a completed reset.
            if (result.IsSuccess && result.ResponseCode == 200)
                FacebookService.Instance.Logout(userRequested: false);
            else
                PlatformCommandsService.Instance.
                    ShowAlert(" Failed to reset server progress " + result.UTF8String);
        }

        /// <summary>
        /// Delegates to the menu controller, so a profile check can finish without starting a merge
        /// or sync when the current menu forbids profile changes.
        /// </summary>
        public bool IsMergePermitted
        {
            get { return ParkingManiaGame.Instance.MenuController.CanChangeFacebookProfileData; }
        }

        /// <summary>
        /// Mirrors the value last passed to FbSyncStateChanged.
        /// </summary>
        public FbSyncState State
        {
            get { return _state; }
        }
        
        /// <summary>
        /// Raised on each state change with the new state; it starts with an empty handler, so it
        /// can be invoked without a null check until Dispose clears it.
        /// </summary>
        public event Action<FbSyncState> FbSyncStateChanged = delegate { };

        #endregion

        #region Server URL prefix

        /// <summary>
        /// The test server is chosen whenever the debug menu is enabled; every endpoint URL below
        /// is built on this prefix.
        /// </summary>
        public static string UrlPrefix
        {
            get
            {
                if (!DebugDefines.DEBUG_MENU_ENABLED)
                    return ServerSettings.SyncUrl;
                
                return ServerSettings.SyncTestUrl;
            }
        }

        private string LoginUrl { get { return UrlPrefix + "/fb_login"; } }

        private string LeaderboardGetUrl { get { return UrlPrefix + "/fb_leaderboard_get"; } }

        private string ProfileCheckUrl { get { return UrlPrefix + "/fb_profile_check"; } }

        private string ProfileMergeUrl { get { return UrlPrefix + "/fb_profile_merge"; } }

        private string ProfileSyncUrl { get { return UrlPrefix + "/fb_profile_sync"; } }

        private string ProfileResetUrl { get { return UrlPrefix + "/fb_profile_reset"; } }

        #endregion

        // ----------------------------------------------- PCO
        #region

        private readonly Dictionary<ulong, FriendFacebook> _fbFriends
            = new Dictionary<ulong, FriendFacebook>();

        /// <summary>
        /// How long after the last profile check another one may start; loaded in OnLoad with a
        /// 5-second default.
        /// </summary>
        private TimeSpan _checkInterval;

        /// <summary>
        /// How long after the last sync a new Synchronize pass or another sync may start; loaded in
        /// OnLoad with a one-minute default.
        /// </summary>
        private TimeSpan _syncInterval;

        /// <summary>
        /// Non-null while the Graph request for the current user is in flight; it serves as both
        /// the cancel handle and the guard against starting the request twice.
        /// </summary>
        private CancellationTokenSource _ctsGetCurrentUserInfo;

        /// <summary>
        /// Non-null during each login attempt; it is nulled between attempts so the retry check in
        /// _LoginToSyncService can pass.
        /// </summary>
        private CancellationTokenSource _ctsLoginSync;

        private CancellationTokenSource _ctsGetFbFriendsRecords;

        private CancellationTokenSource _ctsProfileCheck;

        private CancellationTokenSource _ctsProfileMergeSync;

        /// <summary>
        /// Non-null while a reset request is pending; checked by ProfileResetWillSendHttpRequest.
        /// </summary>
        private CancellationTokenSource _ctsProfileReset;

        /// <summary>
        /// Placeholder with id 0 after _Reset; replaced by a new object once the Graph reply yields
        /// a valid id.
        /// </summary>
        private FriendFacebook _currentUser;

        /// <summary>
        /// Token issued by the sync server login and sent with every check, merge, sync and reset;
        /// empty means not logged in to the sync server.
        /// </summary>
        private string _checkNumber;

        private CancellationTokenSource _ctsGetFriendList;

        /// <summary>
        /// Set only after a friend list with a data array arrived, or fake users were generated;
        /// while false, each Synchronize asks again.
        /// </summary>
        private bool _gotFriendList;

        private DateTime _lastCheckTime;

        private DateTime _lastSyncTime;

        private bool _allFriendsRecordsLoaded;

        /// <summary>
        /// Last seen session state, used to act only on closed-to-opened and opened-to-closed
        /// transitions.
        /// </summary>
        private bool _wasLastFbSessionStateOpen;

        /// <summary>
        /// Set after a successful profile check and cleared by a 412 or 401 response;
        /// _GameReadyToSync will not upload without it.
        /// </summary>
        private bool _isTorralioServerSyncActive;
        /// <summary>
        /// True when the last check reported "not synchronized", which picks a merge over a plain
        /// sync.
        /// </summary>
        private bool _isProfileMergeRequired;

        /// <summary>
        /// Created on first use and shared by ProfileReset and _ProfileMergeRequest.
        /// </summary>
        private readonly Lazy<BlockerWindow> _lazyBlockerWnd = new Lazy<BlockerWindow>(
            () => new BlockerWindow("", true) { Name = "FbSync_blockerWnd" });
        
        private FbSyncState _state;

        #endregion

        private BlockerWindow BlockerWnd { get { return _lazyBlockerWnd.Value; } }

        /// <summary>
        /// The component stays disabled so the game loop never calls its Update.
        /// </summary>
        public FbSync(Game game)
            : base(game)
        {
            Enabled = false;
            Instance = this;
        }

        /// <summary>
        /// Hooks session changes, clears state, then handles the current session once, so a session
        /// already open at start counts as a closed-to-opened transition and starts a Synchronize
        /// pass.
        /// </summary>
        public override void Initialize()
        {
            FacebookService.Instance.SessionStateChanged += _OnSessionStateChanged;
            _Reset();
            _OnSessionStateChanged();

            // The intervals are loaded after that first session handling, so a Synchronize started
            // there sees zero intervals; it passes the throttle anyway because _lastSyncTime is
            // still MinValue.
            OnLoad(SaveGameLoaders.Default);
            Game.Activated += _OnGameActivated;
        }

        /// <summary>
        /// Unhooks the game and session events, cancels all requests, and drops event handlers and
        /// the singleton reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // clear events
            if (disposing)
            {
                Game.Activated -= _OnGameActivated;
                if (FacebookService.Instance != null)
                    FacebookService.Instance.SessionStateChanged -= _OnSessionStateChanged;

                _CancelHttpRequests();
                FbSyncStateChanged = null;
                FriendsChanged = null;
                Instance = null;
            }

            base.Dispose(disposing);
        }

        #region events and SaveGame stuff

        /// <summary>
        /// Only the throttle intervals are stored, and only in the local save; nothing goes to the
        /// server saver.
        /// </summary>
        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            saverLocal.SaveItem("fbSync.checkInterval", _checkInterval);
            saverLocal.SaveItem("fbSync.syncInterval", _syncInterval);
        }

        /// <summary>
        /// Missing items fall back to 5 seconds between checks and one minute between syncs.
        /// </summary>
        public void OnLoad(ILoader loader)
        {
            loader.LoadItem("fbSync.checkInterval", out _checkInterval, TimeSpan.FromSeconds(5));
            loader.LoadItem("fbSync.syncInterval", out _syncInterval, TimeSpan.FromMinutes(1));
        }

        #endregion

        #region Private Helpers

        #region Helpers 1

        /// <summary>
        /// Returns the sync state to that of no login: throttles open, requests cancelled, user,
        /// check number and friends cleared, merge flags off and state Idle.
        /// </summary>
        private void _Reset()
        {
            // MinValue makes the next throttle test pass at once, since any real time is later
            // than MinValue plus the interval.
            _lastCheckTime = DateTime.MinValue;
            _lastSyncTime = DateTime.MinValue;

            _CancelHttpRequests();

            // Id 0 makes IsAuthenticated false until a new Graph reply arrives.
            _currentUser = new FriendFacebook(0, true);
            _checkNumber = "";
            _gotFriendList = false;
            _fbFriends.Clear();
            _allFriendsRecordsLoaded = false;
            _isTorralioServerSyncActive = false;
            _isProfileMergeRequired = false;

            FbSyncStateChanged(_state = FbSyncState.Idle);
        }
        
        /// <summary>
        /// Takes the field by ref so the field itself is nulled, which frees the in-flight guard at
        /// once; the cancelled request still resumes later and writes null to the same field.
        /// </summary>
        private void _CancelHttpRequest(ref CancellationTokenSource cts)
        {
            if (cts != null)
            {
                cts.Cancel();
                cts = null;
            }
        }

        private void _CancelHttpRequests()
        {
            _CancelHttpRequest(ref _ctsGetCurrentUserInfo);
            _CancelHttpRequest(ref _ctsLoginSync);
            _CancelHttpRequest(ref _ctsGetFbFriendsRecords);
            _CancelHttpRequest(ref _ctsProfileCheck);
            _CancelHttpRequest(ref _ctsProfileMergeSync);
            _CancelHttpRequest(ref _ctsProfileReset);
            _CancelHttpRequest(ref _ctsGetFriendList);
        }

        /// <summary>
        /// Shown after the session closes, with only a positive button.
        /// </summary>
        private void ShowAlertLogout()
        {
            var localizedString = GE.LocalizationService.GetTranslation("Your progress will still be synced if you connect to the same Facebook account again.");

            PlatformCommandsService.Instance.ShowAlert(
                localizedString, isNeedNegativeButton: false,
                positiveButtonCaption: "OK", negativeButtonCaption: "Cancel");
        }

        #endregion
        #region Helpers 2

        /// <summary>
        /// FbSync starts asynchronous tasks sometimes. These tasks are not
        /// awaited because we don't have to wait for them
        /// </summary>
        private void _StartAsyncTask(Func<Task> action)
        {
            // The returned Task is dropped: the method runs synchronously up to its first await,
            // then the caller continues, and the rest of the work runs as each request completes.
            action();
        }

        /// <summary>
        /// Every time the game is activated a profile check is attempted, still bound by the check
        /// interval and the other guards in _ProfileCheck.
        /// </summary>
        private void _OnGameActivated(object sender, EventArgs e)
        {
            _StartAsyncTask(_ProfileCheck);
        }
        
        /// <summary>
        /// Edge-triggered on _wasLastFbSessionStateOpen: a repeated open notification does nothing,
        /// while a closed one resets state every time but raises FriendsChanged and the alert only
        /// on the opened-to-closed transition.
        /// </summary>
        private void _OnSessionStateChanged()
        {
            var isSessionOpen = FacebookService.Instance.IsSessionOpen;

            if (isSessionOpen)
            {
                // Only the first open after a closed state logs in and starts syncing.
                if (!_wasLastFbSessionStateOpen)
                {
                    Trace.WriteLine("FbSync: _OnSessionStateChanged closed->opened");
                    _OnFbLoggedIn();
                    FriendsChanged();
                }
            }
            else
            {
                // Reset runs before the transition test, so a closed session always leaves the
                // state cleared even if it was never open.
                _Reset();
                if (_wasLastFbSessionStateOpen)
                {
                    Trace.WriteLine("FbSync: _OnSessionStateChanged opened->closed");
                    FriendsChanged();
                    ShowAlertLogout();
                }
            }
            // Stored last so both branches compare against the previous state.
            _wasLastFbSessionStateOpen = isSessionOpen;
        }

        #endregion

        #region Http requests

        /// <summary>
        /// Get current FB user info from Facebook Graph API.
        /// </summary>
        private async Task _GetCurrentUserInfo()
        {
            #region potentially exit

            // A user already known needs no second Graph request; only _Reset brings the id back
            // to 0.
            if (_currentUser.FbId != 0)
                return;

            if (_ctsGetCurrentUserInfo != null)
                return;

            var accessToken = FacebookService.Instance.AccessToken;

            // Without a Facebook access token there is nothing to query, so the user stays
            // unauthenticated.
            if (String.IsNullOrEmpty(accessToken))
                return; // no login at all

            #endregion

            Trace.WriteLine("FbSync: _GetCurrentUserInfo");
            _ctsGetCurrentUserInfo = new CancellationTokenSource();

            HttpSendResult result;
            using (var httpClient = new HttpClient())
            {
                // Builds a Graph "me" request asking for id, name and gender, with the access
                // token appended as a query parameter.
                var sb = new StringBuilder(FacebookService.GRAPH_BASE_URL).Append("me?");

                sb.Append("fields=id,name,gender");

                if (!String.IsNullOrEmpty(accessToken))
                    sb.Append("&access_token=" + accessToken);

                result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Get,
                                                                sb.ToString(), null,
                                                                _ctsGetCurrentUserInfo.Token);
            }
            // Cleared after the await, so later calls can retry if this one failed.
            _ctsGetCurrentUserInfo = null;

            Trace.WriteLine("FbSync: _OnGetCurrentUserInfoCompleted " + result);

            // A 200 reply with an empty body counts as no data and is silently ignored.
            if (result.IsSuccess && result.ResponseCode == 200 && result.DataSize > 0)
            {
                // The JObject cast sits inside the try, so a body that is not JSON, or is JSON but
                // not an object, ends up in the catch and leaves root null.
                JObject root = null;
                try
                {
                    using (var reader = new StringReader(result.UTF8String))
                    using (var jsonReader = new JsonTextReader(reader))
                        root = (JObject)JToken.ReadFrom(jsonReader);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }

                if (root == null)
                {
                    Trace.WriteLine("FbSync: _OnGetCurrentUserInfoCompleted, error parsing json data");
                    // once we may have 200 + no data, don't alert
                    return;
                }

                var valueID = root["id"];
                // Graph returns the id as a string; a non-string id or one that does not parse as
                // ulong leaves the current user at id 0.
                if (valueID != null && valueID.Type == JTokenType.String)
                {
                    ulong _id;
                    // A new user object replaces the placeholder, so only fields from this reply
                    // are set on it.
                    if (UInt64.TryParse((string)valueID, out _id))
                    {
                        _currentUser = new FriendFacebook(_id, true);

                        var valueName = root["name"];
                        if (valueName != null && valueName.Type == JTokenType.String)
                            _currentUser.Name = (string)valueName;

                        var valueGender = root["gender"];
                        // Only "male" and "female" are mapped; any other value leaves the gender
                        // as the object's default.
                        if (valueGender != null && valueGender.Type == JTokenType.String)
                        {
                            var jsonText = (string)valueGender;
                            var gender = FriendGender.Unknown;
                            if (jsonText == "male")
                                gender = FriendGender.Male;
                            else if (jsonText == "female")
                                gender = FriendGender.Female;

                            if (gender != FriendGender.Unknown)
                                _currentUser.Gender = gender;
                        }

                        // Runs only once a valid id is stored, so the profile activated next uses
                        // the real id.
                        _OnGotValidCurrentUserInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Get FB user friends from Facebook GRAPH API.
        /// </summary>
        private async Task _GetFriendList()
        {
            // Once a list has been received it is not fetched again until _Reset clears the flag.
            if (_gotFriendList)
                return;

            // With test users the Facebook call is skipped and a fixed set of fake friends with
            // random records is used instead.
            if (TEST_USERS)
            {
                _gotFriendList = true;
                _GenerateFakeUsers();
                return;
            }

            if (_ctsGetFriendList != null)
                return;

            Trace.WriteLine("FbSync: _GetFriendList");

            _ctsGetFriendList = new CancellationTokenSource();
            // The token source itself is passed, so _CancelHttpRequests can cancel this call
            // through the field.
            string dataValueStr = await FacebookService.Instance.GetFriendsAsync(_ctsGetFriendList);
            _ctsGetFriendList = null;

            // An empty reply leaves _gotFriendList false, so the next Synchronize pass asks again.
            if (String.IsNullOrEmpty(dataValueStr))
                return;

            int numUsersInResponse = 0;
            JObject rootObj = null;
            try
            {
                using (var reader = new StringReader(dataValueStr))
                using (var jsonReader = new JsonTextReader(reader))
                    rootObj = (JObject)JToken.ReadFrom(jsonReader);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            if (rootObj == null)
            {
                Trace.WriteLine("FbSync: _OnGetFriendListCompleted, error parsing json data: " + dataValueStr);
            }
            else
            {
                // The flag is set as soon as a data array exists, even if no entry in it is
                // usable, so an empty array still counts as a received list.
                var value = rootObj["data"];
                if (value != null && value.Type == JTokenType.Array)
                {
                    _gotFriendList = true;
                    JArray dataArray = (JArray)value;

                    foreach (var jsonData in dataArray)
                        if (jsonData.Type == JTokenType.Object)
                        {
                            JObject root = (JObject)jsonData;
                            JToken name = root["name"];
                            JToken id = root["id"];
                            // Entries need both a string name and a string id; the rest are
                            // skipped and not counted.
                            if (name != null && name.Type == JTokenType.String &&
                                id != null && id.Type == JTokenType.String)
                            {
                                ++numUsersInResponse;

                                UInt64 _id;
                                // The parse result is not checked, so an id that fails to parse
                                // becomes 0.
                                UInt64.TryParse((string)id, out _id);

                                var _name = (string)name;

                                FriendFacebook user;
                                // Known friends keep their object and records and only get the new
                                // name; friends missing from this reply stay in the dictionary.
                                if (!_fbFriends.TryGetValue(_id, out user))
                                {
                                    user = CreateUser(_id);
                                    _fbFriends[_id] = user;
                                }

                                user.Name = _name;
                            }
                    }
                }
            }

            Trace.WriteLine(String.Format("FbSync: _OnGetFriendListCompleted, {0} friends", numUsersInResponse));

            // Records are requested only after a real list arrived; a parse failure leaves nothing
            // to look up.
            if (_gotFriendList)
                _OnGotFriendList();
        }

        #endregion

        /// <summary>
        /// Platform code sent to the sync server with login, check, merge and sync requests: "0",
        /// "1" or "2" for the three named platforms and "100" for any other.
        /// </summary>
        private static string PlatformID
        {
            get
            {
                if (Platform.IsWindows)
                    return "0";

                if (Platform.IsIOS)
                    return "1";

                if (Platform.IsAndroid)
                    return "2";

                return "100";
            }
        }
        /// <summary>
        /// Login is skipped when a check number is already held, an attempt is in flight or there
        /// is no Facebook access token.
        /// </summary>
        private bool _CanTryLoginToSyncService()
        {
            if (!String.IsNullOrEmpty(_checkNumber) || _ctsLoginSync != null)
                return false;

            var accessToken = FacebookService.Instance.AccessToken;

            if (String.IsNullOrEmpty(accessToken))
            {
                Trace.WriteLine("FbSync _LoginToSyncService, no access token");
                return false; // no login at all
            }
            return true;
        }

        /// <summary>
        /// Trades the Facebook access token for a sync-server check number, retrying once on HTTP
        /// 500; on success it starts the profile check and records request, otherwise it sets the
        /// Fail state.
        /// </summary>
        private async Task _LoginToSyncService()
        {
            if (!_CanTryLoginToSyncService())
                return;

            Trace.WriteLine("FbSync _LoginToSyncService");

            _state = FbSyncState.InProgressLogin;
            FbSyncStateChanged(_state);

            HttpSendResult result;
            using (var httpClient = new HttpClient())
            {
                // Two attempts in all: a first 500 decrements numTries to 1 and retries, a second
                // 500 brings it to 0 and ends the loop.
                int numTries = 2;
                while (true)
                {
                    // Read again on every attempt, so a token that changed between tries is the
                    // one sent.
                    var accessToken = FacebookService.Instance.AccessToken;

                    // creating request content inside of the loop fixes bug that content stream is disposed after request
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("fb_token", accessToken);
                    parameters.Add("platform_id", PlatformID);
                    parameters.Add("platform_str", Platform.PlatformString);
                    using (var httpContent = new FormUrlEncodedContent(parameters))
                    {
                        _ctsLoginSync = new CancellationTokenSource();
                        result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                            LoginUrl, httpContent, _ctsLoginSync.Token);
                    }
                    // Nulling the guard here is what lets _CanTryLoginToSyncService pass for the
                    // retry.
                    _ctsLoginSync = null;

                    // Only a 500 is retried; any other failure ends the loop, and the retry is
                    // also dropped if a check number arrived meanwhile or the token disappeared.
                    if (result.ResponseCode == 500 &&
                        (--numTries) > 0 &&
                        _CanTryLoginToSyncService())
                    {
                        Trace.WriteLine("Login to sync service failed, retrying... " + result.ErrorMsg);
                        continue;
                    }

                    break;
                }
            }

            Trace.WriteLine("FbSync _OnLoginToSyncServiceCompleted " + result);

            // Only a reply that parses as a JSON object with a string check_number counts as a
            // successful login; an empty or malformed body falls through to the failure branch.
            var checkNumberReceived = false;
            string responseString = null;
            if (result.IsSuccess && result.ResponseCode == 200 && result.DataSize > 0)
            {
                JObject root = null;
                try
                {
                    responseString = result.UTF8String;
                    using (var reader = new StringReader(responseString))
                    using (var jsonReader = new JsonTextReader(reader))
                        root = (JObject)JToken.ReadFrom(jsonReader);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }

                if (root == null)
                {
                    Trace.WriteLine("FbSync: _OnLoginToSyncServiceCompleted, error parsing json data");
                }
                else
                {
                    var value = root["check_number"];
                    if (value != null && value.Type == JTokenType.String)
                    {
                        checkNumberReceived = true;
                        _checkNumber = (string)value;
                    }
                }
            }

            Trace.WriteLine("FbSync: " + (checkNumberReceived ? "Login successful" : "Login failed"));
            // The Idle state is raised before the follow-up requests start, so listeners see Idle
            // first and then whatever state those requests set.
            if (checkNumberReceived)
            {
                FbSyncStateChanged(_state = FbSyncState.Idle);
                _OnLoggedInToSyncService();
            }
            else
            {
                // all tries are failed, debug-assert
                var msg = " Failed to connect to synchronization server. " + (responseString ?? result.ErrorMsg);
                // The assert fires only when the sync debug flag is on; either way the state
                // becomes Fail and the check number stays empty, so a later Synchronize can try
                // again.
                if (DebugDefines.IS_FBSYNC_DEBUG)
                    Trace.Assert(false, msg);

                FbSyncStateChanged(_state = FbSyncState.Fail);
            }
        }

        /// <summary>
        /// Get the leaderboard data of the FB friends from the sync server.
        /// </summary>
        private async Task _GetFbFriendsRecords()
        {
            #region potentially exit

            // Requires friends to look up and a check number, so whichever of the friend list and
            // the login finishes second triggers the real request.
            if (_fbFriends.Count == 0 ||
                String.IsNullOrEmpty(_checkNumber) ||
                _ctsGetFbFriendsRecords != null)
            {
                return;
            }

            #endregion

            Trace.WriteLine("FbSync: _GetFbFriendsRecords");

            // The friend ids are sent as a JSON array of numbers, such as [42,7] for friends 42
            // and 7.
            var jsonStr = JsonConvert.SerializeObject(_fbFriends.Keys);

            HttpSendResult result;
            _ctsGetFbFriendsRecords = new CancellationTokenSource();
            using (var httpClient = new HttpClient())
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("facebook_id_json_array", jsonStr);
                using (var httpContent = new FormUrlEncodedContent(parameters))
                    result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                                                           LeaderboardGetUrl, httpContent,
                                                           _ctsGetFbFriendsRecords.Token);
            }
            _ctsGetFbFriendsRecords = null;

            Trace.WriteLine("FbSync _OnGetFbFriendsRecordsCompleted " + result);

            var numUsersInResponse = 0;

            // The reply must be a JSON array; a non-array body fails the JArray cast inside the
            // try and is only logged.
            if (result.IsSuccess && result.ResponseCode == 200 && result.DataSize > 0)
            {
                JArray array = null;
                try
                {
                    using (var reader = new StringReader(result.UTF8String))
                    using (var jsonReader = new JsonTextReader(reader))
                        array = (JArray)JToken.ReadFrom(jsonReader);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }

                if (array == null)
                {
                    Trace.WriteLine("FbSync: _OnGetFbFriendsRecordsCompleted, error parsing json data");
                }
                else
                {
                    // Non-object entries are skipped; objects are counted whether or not they
                    // match a friend.
                    foreach (var jsonData in array)
                        if (jsonData.Type == JTokenType.Object)
                    {
                        JObject root = (JObject)jsonData;
                        ++numUsersInResponse;

                        _SetUserDataForFriendList(_fbFriends, root);
                    }
                }

                Trace.WriteLine(String.Format("FbSync: _OnGetFbFriendsRecordsCompleted, {0} friends",
                                              numUsersInResponse));
            }

            // Runs even when the request or parsing failed, so the loaded flag becomes true after
            // any finished attempt.
            _OnGotFbFriendsRecords();
        }

        /// <summary>
        /// Asks the leaderboard endpoint for one user with the caller's token and no in-flight
        /// guard, returning true only when the reply holds exactly one object and SetFromJsonObject
        /// accepts it.
        /// </summary>
        public async Task<bool> FillFbUserInfoAsync(FriendFacebook user, CancellationToken ct)
        {
            Trace.WriteLine("FbSync.FillFbUserInfoAsync " + user.FbId);
            // For id 42 this yields the string [42], the same format as the friends request.
            var userIdJsonArray = new JArray(user.FbId);
            var jsonString = userIdJsonArray.ToString(Formatting.None);

            HttpSendResult result;
            using (var httpClient = new HttpClient())
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("facebook_id_json_array", jsonString);
                using (var httpContent = new FormUrlEncodedContent(parameters))
                    result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                        LeaderboardGetUrl, httpContent, ct);
            }

            if (result.IsSuccess && result.ResponseCode == 200 && result.DataSize > 0)
            {
                JArray array = null;
                try
                {
                    using (var reader = new StringReader(result.UTF8String))
                    using (var jsonReader = new JsonTextReader(reader))
                        array = (JArray)JToken.ReadFrom(jsonReader);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                // Replies with zero or several entries are treated as a failure rather than
                // picking one.
                if (array != null && array.Count == 1)
                {
                    var firstEntry = array[0];
                    if (firstEntry.Type == JTokenType.Object)
                    {
                        if (user.SetFromJsonObject((JObject)firstEntry))
                        {
                            Trace.WriteLine(String.Format("FbSync.FillFbUserInfoAsync, got user info for id {0}", user.FbId));
                            return true;
                        }
                    }
                }
            }
            Trace.WriteLine("FbSync.FillFbUserInfoAsync, failed to get user " + user.FbId);
            return false;
        }

        /// <summary>
        /// Copies one leaderboard record onto the matching friend; records for ids not in the
        /// friend list are dropped.
        /// </summary>
        static void _SetUserDataForFriendList(Dictionary<ulong, FriendFacebook> fbFriends, JObject obj)
        {
            var tokenId = obj["facebook_id"];

            // The server sends facebook_id as a JSON integer, unlike Graph's string ids; a string
            // value here makes the record be ignored.
            if (tokenId == null || tokenId.Type != JTokenType.Integer)
                return;

            var id = (ulong)tokenId;

            FriendFacebook user;
            if (!fbFriends.TryGetValue(id, out user))
                return;

            user.SetFromJsonObject(obj);
        }

        #region FB dummy users
        
        /// <summary>
        /// DEBUG ONLY METHOD
        /// </summary>
        private void _GenerateFakeUsers()
        {
            // Fake friends are added only to an empty list, so repeated calls do not duplicate
            // them.
            if (_fbFriends.Count == 0)
            {
                var users = new Dictionary<ulong, string>
                {
                    {100007704243459, "Carol Amggjdbdcdei Greenesky"},
                    {100007655139645, "Linda Amgfeeacifde Alisonsen"},
                    {100007684953305, "Bill Amgfhdieccje Vijayvergiyaberg"},
                    {100007706673330, "Dick Amggjffgcccj Laverdetescu"},
                    {100006350230265, "Open Graph Test User"},
                    {100006649542269, "Will Amffdiedbbfi Narayanansen"}
                };

                foreach (var user in users)
                {
                    var id = user.Key;
                    var name = user.Value;

                    var friend = CreateUser(id);
                    friend.Name = name;
                    _fbFriends[id] = friend;
                }

                _GenerateFakeRecords();
            }
        }

        /// <summary>
        /// DEBUG ONLY METHOD
        /// </summary>
        private void _GenerateFakeRecords()
        {
            // Gives random records to every other friend that has no levels yet, up to 15 friends.
            int realLevels = 0;
            bool toggle = true;
            var random = new Random();
            foreach (var kvp in _fbFriends)
            {
                var user = kvp.Value;

                // The cap is checked before each friend, so with more than 30 eligible friends the
                // loop stops after the 15th filled one.
                if (realLevels >= 15) // only 15 dummy players
                    break;

                // Friends that already have levels are skipped and do not flip the toggle.
                if (user.LevelsCompleted == 0)
                {
                    // The toggle starts true and flips before the test, so among zero-level
                    // friends A, B and C, A and C get records and B is skipped.
                    toggle = !toggle;
                    if (!toggle)
                    {
                        // Levels range 0..300, and medals 0..levels, so a friend never gets more
                        // medals than levels.
                        user.LevelsCompleted = random.Next(301);
                        user.Medals = random.Next(user.LevelsCompleted + 1);
                        realLevels++;
                    }
                }
            }
        }
        #endregion

        #region helpers 3

        /// <summary>
        /// True once the interval has passed since the last check, or when the clock reads earlier
        /// than the last check so a backward clock change cannot block checks.
        /// </summary>
        private bool _IsProfileCheckPermittedByTime
        {
            get
            {
                var time = DateTime.Now;
                if (time >= _lastCheckTime + _checkInterval ||
                    time < _lastCheckTime)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Same rule as the check throttle, applied to _lastSyncTime and _syncInterval.
        /// </summary>
        private bool _IsSyncPermittedByTime
        {
            get
            {
                var time = DateTime.Now;
                if (time >= _lastSyncTime + _syncInterval ||
                    time < _lastSyncTime)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Clearing the sync time makes the Synchronize call below bypass its throttle on a fresh
        /// login.
        /// </summary>
        private void _OnFbLoggedIn()
        {
            _lastSyncTime = DateTime.MinValue;
            Synchronize();
        }

        /// <summary>
        /// The profile for this Facebook id is activated before the check starts, so the check
        /// sends that profile's LastSyncId.
        /// </summary>
        private void _OnGotValidCurrentUserInfo()
        {
            ProfileManager.Instance.ActivateFacebookProfile(FbUserId);
            _StartAsyncTask(_ProfileCheck);

            FriendsChanged();
        }

        private void _OnGotFriendList()
        {
            _StartAsyncTask(_GetFbFriendsRecords);
        }

        /// <summary>
        /// The check number unblocks both steps that were waiting for it.
        /// </summary>
        private void _OnLoggedInToSyncService()
        {
            _StartAsyncTask(_ProfileCheck);
            _StartAsyncTask(_GetFbFriendsRecords);
        }

        /// <summary>
        /// commit both requests of _GetFriendList and _GetFbFriendsRecords here
        /// </summary>
        private void _OnGotFbFriendsRecords()
        {
            // With fake records on, random records are laid over the real ones before the list is
            // reported as loaded.
            if (DebugDefines.IS_FB_FAKE_RECORDS)
                _GenerateFakeRecords();

            _allFriendsRecordsLoaded = true;
            FriendsChanged();
        }

        #endregion
        #endregion

        #region Profile Merge

        /// <summary>
        /// Asks the server whether this device's profile is in sync, then marks server sync active
        /// and, if the menu allows it, goes on to a merge or a sync upload.
        /// </summary>
        private async Task _ProfileCheck()
        {
            #region potentially exit

            if (!IsAuthenticated)
                return;

            if (String.IsNullOrEmpty(_checkNumber))
                return;

            // The check also waits for the save game, since it sends the profile's LastSyncId.
            if (!SaveGameService.Instance.IsLoaded)
                return;

            // A running merge or sync also blocks the check, as their results would change the
            // answer.
            if (_ctsProfileCheck != null || _ctsProfileMergeSync != null)
                return;

            if (!_IsProfileCheckPermittedByTime)
            {
                Trace.WriteLine("FbSync _ProfileCheck throttled");
                return;
            }

            // Checked last, so the throttle time is not touched when the device id is unavailable.
            string deviceId;
            if (!GetDeviceId(out deviceId))
                return;

            #endregion

            Trace.WriteLine("FbSync _ProfileCheck");

            // Stamped before the request so a second trigger arriving during the request is
            // throttled.
            _lastCheckTime = DateTime.Now;
            _state = FbSyncState.InProgressCheck;
            FbSyncStateChanged(_state);

            HttpSendResult result;
            _ctsProfileCheck = new CancellationTokenSource();
            using (var httpClient = new HttpClient())
            {
                // Tells the server which sync this device last saw, so it can answer whether the
                // profile is in sync.
                var lastSyncId = ProfileManager.Instance.LastSyncId;

                var parameters = new Dictionary<string, string>();
                parameters.Add("facebook_id", FbUserId.ToString());
                parameters.Add("check_number", _checkNumber);
                parameters.Add("device_id", deviceId);
                parameters.Add("platform_id", PlatformID);
                parameters.Add("platform_str", Platform.PlatformString);
                parameters.Add("lastSyncId", lastSyncId.ToString());

                using (var httpContent = new FormUrlEncodedContent(parameters))
                    result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                        ProfileCheckUrl, httpContent, _ctsProfileCheck.Token);
            }
            // Nulled after the await, which also unblocks merge and sync requests.
            _ctsProfileCheck = null;

            // Stamped again so the interval counts from the end of the request: if it took 3 s,
            // the next check may start 5 s after it finished.
            _lastCheckTime = DateTime.Now;
            Trace.WriteLine("FbSync: _OnProfileCheckCompleted " + result);

            // A 200 with an empty body also lands here; the error handler then changes nothing
            // because it only acts on 412 and 401.
            if (!result.IsSuccess ||
                result.ResponseCode != 200 ||
                result.DataSize <= 0)
            {
                // Server status codes are handled only when a reply was received; transport
                // failures just set Fail.
                if (result.IsSuccess)
                {
                    _TorralioServerErrorResponseBehaviour(result.ResponseCode);
                }

                FbSyncStateChanged(_state = FbSyncState.Fail);
                return;
            }

            JObject root = null;
            try
            {
                using (var reader = new StringReader(result.UTF8String))
                using (var jsonReader = new JsonTextReader(reader))
                    root = (JObject)JToken.ReadFrom(jsonReader);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            if (root == null)
            {
                Trace.WriteLine("FbSync: _OnProfileCheckCompleted, error parsing json data");
                FbSyncStateChanged(_state = FbSyncState.Fail);
                return;
            }

            string profileState = null;
            JToken jToken = root["profile_state"];
            if (jToken != null && jToken.Type == JTokenType.String)
                profileState = (string)jToken;

            // A missing, non-string or empty profile_state counts as a failed check and leaves the
            // active and merge flags unchanged.
            if (String.IsNullOrEmpty(profileState))
            {
                Trace.WriteLine("FbSync: ProfileCheck failed");
                FbSyncStateChanged(_state = FbSyncState.Fail);
            }
            else
            {
                Trace.WriteLine("FbSync: ProfileCheck successful");
                FbSyncStateChanged(_state = FbSyncState.Idle);

                _isTorralioServerSyncActive = true;
                // Only the exact text "not synchronized" requests a merge; any other non-empty
                // state leads to a plain sync.
                _isProfileMergeRequired = (profileState == @"not synchronized");

                // When merging is not allowed right now the flags stay set, and a later check can
                // start the upload.
                if (IsMergePermitted)
                    _GameReadyToSync();
            }
        }

        /// <summary>
        /// Picks a merge or a plain sync according to the last check, but only after a check marked
        /// server sync active.
        /// </summary>
        private void _GameReadyToSync()
        {
            if (!_isTorralioServerSyncActive)
            {
                Trace.WriteLine("FbSync: ProfileSync, device profile sync with torralio server not active");
                return;
            }

            if (_isProfileMergeRequired)
                _StartAsyncTask(_ProfileMergeRequest);
            else
                _StartAsyncTask(_ProfileSyncRequest);
        }

        /// <summary>
        /// Uploads the local profile to the merge endpoint behind a modal blocker, then hands the
        /// merged profile and its sync id to the profile manager.
        /// </summary>
        private async Task _ProfileMergeRequest()
        {
            #region potentially exit

            if (!IsAuthenticated)
                return;

            if (string.IsNullOrEmpty(_checkNumber))
                return;

            // Merge and sync share one token source, so at most one of them runs at a time, and
            // neither starts during a check.
            if (_ctsProfileMergeSync != null)
                return;

            if (_ctsProfileCheck != null)
                return;

            string deviceId;
            if (!GetDeviceId(out deviceId))
                return;

            #endregion

            // A Parent means the blocker is already on screen, for example from a reset, so it is
            // not shown twice.
            if (BlockerWnd.Parent == null)
            {
                BlockerWnd.Text = "Please wait while we synchronize your progress";
                GE.UiSystem.ShowModal(BlockerWnd);
            }

            FbSyncStateChanged(_state = FbSyncState.InProgressSync);

            HttpSendResult result;
            _ctsProfileMergeSync = new CancellationTokenSource();
            using (var httpClient = new HttpClient())
            {
                var localJson = ProfileManager.Instance.GetJsonForCurrentFacebookProfile(FbUserId);

                var parameters = new Dictionary<string, string>();
                parameters.Add("facebook_id", FbUserId.ToString());
                parameters.Add("check_number", _checkNumber);
                parameters.Add("device_id", deviceId);
                parameters.Add("platform_id", PlatformID);
                parameters.Add("platform_str", Platform.PlatformString);
                parameters.Add("profile", localJson);

                using (var httpContent = new FormUrlEncodedContent(parameters))
                    result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                        ProfileMergeUrl, httpContent, _ctsProfileMergeSync.Token);
            }
            _ctsProfileMergeSync = null;

            Trace.WriteLine("FbSync: _OnProfileMergeCompleted " + result);

            // Stamped before the result is tested, so even a failed merge delays the next
            // Synchronize by the sync interval.
            _lastSyncTime = DateTime.Now;

            if (BlockerWnd.Parent != null)
            {
                GE.UiSystem.HideModal(BlockerWnd);
            }

            // Same failure handling as the check: a 412 or 401 reply also turns off server sync
            // before the state becomes Fail.
            if (!result.IsSuccess ||
                result.ResponseCode != 200 ||
                result.DataSize <= 0)
            {
                if (result.IsSuccess)
                {
                    _TorralioServerErrorResponseBehaviour(result.ResponseCode);
                }

                FbSyncStateChanged(_state = FbSyncState.Fail);
                return;
            }

            var responseString = result.UTF8String;
            JToken responseData = null;
            try
            {
                using (var reader = new StringReader(responseString))
                using (var jsonReader = new JsonTextReader(reader))
                    responseData = JToken.ReadFrom(jsonReader);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            IList<string> errors = new List<string>();
            // The parse keeps any JSON token, so non-object or incomplete bodies are rejected here
            // by the schema rather than by a cast.
            if (responseData == null
                || !responseData.IsValid(JSON_SCHEMA_PROFILE_MERGE.Value, out errors))
            {
                Trace.WriteLine("FbSync: _OnProfileMergeCompleted, error parsing json data: " + responseString);
                FbSyncStateChanged(_state = FbSyncState.Fail);
                return;
            }

            // These casts rely on the schema check above having guaranteed the object and its
            // integer sync id.
            JObject root = (JObject)responseData;
            _DebugMerge(root);
            _DebugMergeSync(root);

            JObject profileObj = (JObject)root["profile"];
            ulong lastSyncId = (ulong)profileObj["profile.lastSyncId"];

            // Applies the merged profile and the new sync id to this Facebook user's profile.
            ProfileManager.Instance.OnProfileMergeFinished(lastSyncId, FbUserId, profileObj);

            // Later checks set this flag again if the server still reports the profile as not
            // synchronized.
            _isProfileMergeRequired = false;

            FbSyncStateChanged(_state = FbSyncState.Ok);
        }

        /// <summary>
        /// Uploads the local profile to the sync endpoint without a blocker and passes the returned
        /// sync id and data to the profile manager.
        /// </summary>
        private async Task _ProfileSyncRequest()
        {
            #region potentially exit

            if (!IsAuthenticated)
                return;

            if (string.IsNullOrEmpty(_checkNumber))
                return;

            if (_ctsProfileMergeSync != null)
                return;

            if (_ctsProfileCheck != null)
                return;

            string deviceId;
            if (!GetDeviceId(out deviceId))
                return;

            #endregion

            FbSyncStateChanged(_state = FbSyncState.InProgressSync);

            HttpSendResult result;
            _ctsProfileMergeSync = new CancellationTokenSource();
            using (var httpClient = new HttpClient())
            {
                var localJson = ProfileManager.Instance.GetJsonForCurrentFacebookProfile(FbUserId);

                var parameters = new Dictionary<string, string>();
                parameters.Add("facebook_id", FbUserId.ToString());
                parameters.Add("check_number", _checkNumber);
                parameters.Add("device_id", deviceId);
                parameters.Add("platform_id", PlatformID);
                parameters.Add("platform_str", Platform.PlatformString);
                parameters.Add("profile", localJson);

                using (var httpContent = new FormUrlEncodedContent(parameters))
                    result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Post,
                        ProfileSyncUrl, httpContent, _ctsProfileMergeSync.Token);
            }

            _ctsProfileMergeSync = null;

            Trace.WriteLine("FbSync: _OnProfileSyncCompleted " + result);

            // Stamped before the result is tested, as in the merge path.
            _lastSyncTime = DateTime.Now;

            if (!result.IsSuccess ||
                result.ResponseCode != 200 ||
                result.DataSize <= 0)
            {
                if (result.IsSuccess)
                {
                    _TorralioServerErrorResponseBehaviour(result.ResponseCode);
                }

                FbSyncStateChanged(_state = FbSyncState.Fail);
                return;
            }

            var responseString = result.UTF8String;
            JToken responseData = null;
            try
            {
                using (var reader = new StringReader(responseString))
                using (var jsonReader = new JsonTextReader(reader))
                    responseData = JToken.ReadFrom(jsonReader);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            IList<string> errors = new List<string>();
            // Unlike the merge reply, the sync reply keeps its two values at the top level, which
            // is what this schema checks.
            if (responseData == null
                || !responseData.IsValid(JSON_SCHEMA_PROFILE_SYNC.Value, out errors))
            {
                Trace.WriteLine("FbSync: _OnProfileSyncCompleted, error parsing json data: " + responseString);
                FbSyncStateChanged(_state = FbSyncState.Fail);
                return;
            }

            JObject root = (JObject)responseData;

            _DebugMergeSync(root);

            ulong lastSyncId = (ulong)root["profile.lastSyncId"];
            string lastSyncData = (string)root["profile.lastSyncData"];
            
            // Passes the new sync id and the returned data string to the profile manager for this
            // Facebook user.
            ProfileManager.Instance.OnProfileSyncFinished(lastSyncId, FbUserId, lastSyncData);

            FbSyncStateChanged(_state = FbSyncState.Ok);
        }

        /// <summary>
        /// Reacts to non-200 replies from check, merge and sync; status codes other than 412 and
        /// 401 leave the state unchanged.
        /// </summary>
        private void _TorralioServerErrorResponseBehaviour(int responseCode)
        {
            // Only server sync is turned off; the next successful check turns it on again.
            if (responseCode == 412) // conflict
            {
                _isTorralioServerSyncActive = false;
            }
            if (responseCode == 401) // unauthorized
            {
                // Clearing the check number also blocks check, merge, sync and records requests
                // and lets the next Synchronize log in again for a fresh number.
                _checkNumber = "";
                _isTorralioServerSyncActive = false;
            }
        }

        /// <summary>
        /// With the sync debug flag on, writes the server's profile before and after the merge to
        /// storage files named by the new sync id.
        /// </summary>
        private void _DebugMerge(JObject root)
        {
            // write to files for debug
            if (!DebugDefines.IS_FBSYNC_DEBUG)
                return;

            // Safe to cast only because the merge schema has already been checked for this root.
            ulong syncId = (ulong)root["profile"]["profile.lastSyncId"];
            // For sync id 17 the files are named 17_server_profile_before.json and
            // 17_server_profile_after.json.
            var fileNameBefore = syncId + "_server_profile_before.json";
            // If the reply has no such member, the write below fails inside the try and is only
            // logged, leaving a file with just its label line.
            var profileBefore = root["profile.before.sync"];
            try
            {
                using (var fileStream = RAMStorage.CreateFile(fileNameBefore))
                using (var writerStream = new StreamWriter(fileStream))
                using (var writer = new JsonTextWriter(writerStream) { Formatting = Formatting.Indented })
                {
                    writerStream.WriteLine("server_profile_before:");
                    profileBefore.WriteTo(writer);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            JToken json = root["profile"];
            if (json != null)
            {
                var fileName = syncId + "_server_profile_after.json";
                try
                {
                    using (var fileStream = RAMStorage.CreateFile(fileName))
                    using (var writerStream = new StreamWriter(fileStream))
                    using (var writer = new JsonTextWriter(writerStream) { Formatting = Formatting.Indented })
                    {
                        writerStream.WriteLine("server_profile_after:");
                        json.WriteTo(writer);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// With the sync debug flag on, shows an alert for each of two diagnostic members that
        /// holds values.
        /// </summary>
        private void _DebugMergeSync(JObject root)
        {
            // write to files for debug
            if (!DebugDefines.IS_FBSYNC_DEBUG)
                return;

            // Shown only when the member exists and has child values, so an empty array or object
            // raises no alert.
            JToken json = root["profile.unknown.keys"];
            if (json != null && json.HasValues)
            {
                var message = "Sync: profile.unknown.keys = " + json;
                PlatformCommandsService.Instance.ShowAlert(message);
            }
            json = root["profile.last.sync.not.exist"];
            if (json != null && json.HasValues)
            {
                var message = "Sync: profile.last.sync.not.exist = " + json;
                PlatformCommandsService.Instance.ShowAlert(message);
            }
        }

        /// <summary>
        /// Used to build device ids on platforms that are not iOS or Android.
        /// </summary>
        private string UserId
        {
            get { return ProfileManager.Instance.UserId.ToString(); }
        }
        #endregion

        #region device id

        /// <summary>
        /// Every branch returns true, so callers' failure paths never trigger here; the id sent
        /// differs per platform.
        /// </summary>
        public bool GetDeviceId(out string deviceId)
        {
            // On iOS the device id is an empty string.
            if (Platform.IsIOS)
            {
                deviceId = "";
                return true;
            }
            else if (Platform.IsAndroid)
            {
                deviceId = "";

                string model = global::Android.OS.Build.Model;
                string serial = global::Android.OS.Build.Serial;
                string android_id = global::Android.Provider.Settings.Secure.GetString(
                    ((global::Android.Content.Context)Game.Activity).ContentResolver, "android_id");

                // Joins build model, serial and the secure android_id with underscores.
                deviceId = model + "_" + serial + "_" + android_id;

                return true;
            }
            else if (Platform.IsWindows)
            {
                // UserId 123 gives "Windows123".
                deviceId = "Windows" + UserId;
                return true;
            }
            else
            {
                // Other platforms send the profile user id as it is.
                deviceId = UserId;
                return true;
            }
        }
        #endregion
    }
}
