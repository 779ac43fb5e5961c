/*
 * Keeps player profiles keyed by Facebook user id as a decimal string, where "0" is a profile not
 * yet linked to an account, and tracks which one is active. Loading reads the active id and the
 * stored profile objects, creates a default profile when there are none, and then moves the active
 * profile to the signed-in Facebook user. Saving writes the active id and every inactive profile
 * to the local saver, and the sync bookkeeping to the server saver. BeginSavingServerProfile and
 * the nested ServerProfileLoader both address the active profile's profiles/<id> subtree.
 * Switching accounts saves, changes the active id, reloads all user data and rebuilds the menu.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using static Ixrivan.Engine.GE;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Data;


namespace ParkingMania.Services.Profiles
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Kieruje zapisami i odczytami danych udostępnianych przez poszczególne moduły.
    /// </summary>
    //-----------------------------------------------------------------------------
    public sealed class ProfileManager : Microsoft.Xna.Framework.GameComponent, ISaveable
    {
        /// <summary>
        /// Set by the constructor and cleared on dispose, so it refers to the most recently
        /// constructed manager until that one is disposed.
        /// </summary>
        public static ProfileManager Instance { get; private set; }

        public ProfileManager(Game game)
            : base(game)
        {
            // With Enabled off the game loop skips Update for this component, so all of its work
            // runs through Initialize and explicit calls.
            Enabled = false;
            Instance = this;
        }

        public override void Initialize()
        {
            // Runs the full OnLoad path against the shared default loader, so an active profile id
            // and a user id exist as soon as the component initializes.
            OnLoad(SaveGameLoaders.Default);
        }
        //-------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The static reference is cleared only on managed disposal, so Instance cannot
                // point at a disposed manager.
                Instance = null;
            }
            base.Dispose(disposing);
        }
        //-------------------------------------------------------------------------

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            // ulong.MaxValue means there is no override. ActivateFacebookProfile sets the new id
            // just before its save, so that save records the new id as active while
            // _activeProfileId still holds the old one. The override is reset after one use, so
            // later saves fall back to _activeProfileId.
            if (_activeProfileIdOnSaveOverride != ulong.MaxValue)
            {
                saverLocal.SaveItem(kProfileActiveProfileIdItemName, _activeProfileIdOnSaveOverride);
                _activeProfileIdOnSaveOverride = ulong.MaxValue;
            }
            else
            {
                saverLocal.SaveItem(kProfileActiveProfileIdItemName, _activeProfileId);
            }

            // Each stored profile becomes a child of the "profiles" subtree, keyed by its id
            // string.
            saverLocal.EnterSubtree(kProfilesItemName, -1);
            foreach (KeyValuePair<string, JObject> pair in _playerProfiles)
            {
                string fbIdString = pair.Key;
                // The active profile's dictionary entry is skipped here, so only inactive profiles
                // are written from the dictionary. BeginSavingServerProfile opens the same
                // profiles/<id> path for the active one.
                if (fbIdString != _activeProfileId.ToString())
                {
                    JObject profile = pair.Value;

                    saverLocal.SaveItem(fbIdString, profile);
                }
                else
                {
                    // do nothing
                }
            }
            saverLocal.LeaveSubtree();

            // The saver version and the sync id and data go to the server saver, while the user id
            // stays local.
            saverServer.SaveItem(kSaverVersion, saverServer.SaverVersion);
            saverServer.SaveItem(kProfileLastSyncDataItemName, _lastSyncData);
            saverServer.SaveItem(kProfileLastSyncIdItemName, _lastSyncId);

            saverLocal.SaveItem(kProfileUserIdItemName, _userId);
        }
        //-------------------------------------------------------------------------

        public ILoader CreateServerProfileLoader(ILoader baseLoader)
        {
            // Returns null when there is no base loader, when reading the active id or the
            // profiles object fails, or when no usable profile is found.
            if (baseLoader == null)
            {
                return null;
            }

            ulong activeProfileId;
            if (!baseLoader.LoadItem(kProfileActiveProfileIdItemName, out activeProfileId, 0))
            {
                return null;
            }

            JObject playerProfiles;
            if (!baseLoader.LoadItem(kProfilesItemName, out playerProfiles, null))
            {
                Trace.WriteLine("ProfileManager.CreateServerProfileLoader cannot create loader");
                return null;
            }

            // Picks the profile to read. The saved active id is used when it is 0, when no
            // Facebook user is signed in (id 0), or when it equals the signed-in user. Otherwise
            // the signed-in user's id is used if an object-typed profile is stored under it.
            // Example: saved active 111, signed-in 222 and profiles {"111":{...},"222":{...}} give
            // a loader for 222; with only "111" stored the method returns null.
            ulong profileIdToUse = 0;
            ulong currentFbUserId = FbSync.Instance.FbUserId;
            bool foundProfileToUse = false;
            if (activeProfileId == 0 || currentFbUserId == 0 || activeProfileId == currentFbUserId)
            {
                foundProfileToUse = true;
                profileIdToUse = activeProfileId;
            }
            else
            {
                List<string> fbIds = new List<string>();
                foreach (var pair in playerProfiles)
                {
                    JToken profileObjectToken = pair.Value;
                    // Entries that are not JSON objects are ignored, so they can never be
                    // selected.
                    if (profileObjectToken.Type == JTokenType.Object)
                    {
                        fbIds.Add(pair.Key);
                    }
                }

                if (fbIds.Contains(currentFbUserId.ToString()))
                {
                    foundProfileToUse = true;
                    profileIdToUse = currentFbUserId;
                }
            }
            if (!foundProfileToUse)
            {
                return null;
            }

            return new ServerProfileLoader(baseLoader, profileIdToUse);
        }
        //-------------------------------------------------------------------------

        class ServerProfileLoader : ILoader
        {
            /// <summary>
            /// Wraps a base loader so that every item is read inside profiles/&lt;profileId&gt;.
            /// The id is kept as its decimal string to match the dictionary keys used when saving.
            /// </summary>
            public ServerProfileLoader(ILoader baseLoader, ulong profileId)
            {
                _baseLoader = baseLoader;
                _profileId = profileId.ToString();
                Trace.WriteLine("Created ServerProfileLoader profileId=" + _profileId);
            }
            /// <summary>
            /// Each read enters both levels and then leaves both, so the base loader is back at its
            /// starting position between calls. The Begin and End calls must stay paired.
            /// </summary>
            void _BeginLoadingServerProfile()
            {
                _baseLoader.EnterSubtree(kProfilesItemName, -1);
                _baseLoader.EnterSubtree(_profileId, -1);
            }
            void _EndLoadingServerProfile()
            {
                _baseLoader.LeaveSubtree();
                _baseLoader.LeaveSubtree();
            }

            public int LoaderVersion
            {
                get { return _baseLoader.LoaderVersion; }
            }
            public bool LoadItem(string itemName, out int i, int defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out i, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out DateTime t, DateTime defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out t, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out TimeSpan t, TimeSpan defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out t, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out float f, float defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out f, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out bool b, bool defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out b, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out long i64, long defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out i64, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out ulong u64, ulong defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out u64, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out string s, string defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out s, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            public bool LoadItem(string itemName, out JObject obj, JObject defaultValue)
            {
                _BeginLoadingServerProfile();
                bool ret = _baseLoader.LoadItem(itemName, out obj, defaultValue);
                _EndLoadingServerProfile();
                return ret;
            }
            /// <summary>
            /// Storage loading and completion are forwarded without entering the profile subtree.
            /// </summary>
            public bool LoadFromStorage()
            {
                return _baseLoader.LoadFromStorage();
            }
            public void OnLoadCompleted()
            {
                _baseLoader.OnLoadCompleted();
            }
            public void EnterSubtree(string itemName, int arrayElement = -1)
            {
                // Throws, so code reading through this wrapper cannot move into nested subtrees
                // and can only read item names directly under the profile.
                throw new InvalidOperationException();
            }
            public void LeaveSubtree()
            {
                throw new InvalidOperationException();
            }

            ILoader _baseLoader;
            string _profileId;
        }
        //-------------------------------------------------------------------------

        public void OnLoad(ILoader loader)
        {
            // Cleared first so that profiles from an earlier load are not kept alongside the new
            // ones.
            _playerProfiles.Clear();

            // With no saved active id there is no profile data. A default profile with id 0 is
            // created and, because the dictionary is empty, it becomes active. Only the manager's
            // own items are then read.
            if (!loader.LoadItem(kProfileActiveProfileIdItemName, out _activeProfileId, 0))
            {

                _CreateFacebookProfile(0);

                _LoadItems(loader);
                return;
            }

            JObject playerProfiles;
            if (loader.LoadItem(kProfilesItemName, out playerProfiles, null))
            {
                foreach (var pair in playerProfiles)
                {
                    string fbIdString = pair.Key;
                    JToken profileObjectToken = pair.Value;
                    // Only object-typed entries are kept. Any other value under "profiles" is
                    // dropped and will not be written by the next OnSave.
                    if (profileObjectToken.Type == JTokenType.Object)
                    {
                        JObject profile = (JObject)profileObjectToken;

                        _playerProfiles.Add(fbIdString, profile);
                    }
                }
            }

            // Saved data with no usable profile objects still gets a default profile. Since the
            // dictionary is empty, this also resets the active id to 0.
            if (_playerProfiles.Count == 0)
            {
                _CreateFacebookProfile(0);
            }

            ulong fbUserId = FbSync.Instance.FbUserId;
            // A zero Facebook id leaves the stored active profile unchanged.
            if (fbUserId != 0)
            {
                // An unlinked active profile is re-keyed to the signed-in user.
                // _LinkSingleProfileToFacebook asserts that "0" is the only profile.
                if (_activeProfileId == 0)
                {
                    _LinkSingleProfileToFacebook(fbUserId);
                }
                else
                {
                    // Example: stored active 111 and signed-in 222. A profile for "222" is created
                    // if it is absent, then 222 becomes active. Creation does not change the
                    // active id here because the dictionary is not empty.
                    if (fbUserId != _activeProfileId)
                    {
                        Trace.WriteLine(string.Format("ProfileManager.OnLoad, switching user {0} -> {1}", _activeProfileId, fbUserId));

                        string fbIdString = fbUserId.ToString();
                        if (!_playerProfiles.ContainsKey(fbIdString))
                        {
                            Trace.WriteLine("ProfileManager.OnLoad, creating new profile for fbId " + fbIdString);
                            _CreateFacebookProfile(fbUserId);
                        }

                        _activeProfileId = fbUserId;
                    }
                }
            }

            // Reached only after the active id is settled. The early-return branch above also
            // reads these items.
            _LoadItems(loader);
        }
        private void _LoadItems(ILoader loader)
        {
            _LoadLocalItems(loader);
            _LoadServerItems(loader);
        }
        private void _LoadLocalItems(ILoader loader)
        {
            // A missing user id defaults to the current DateTime.Now.Ticks, so a first load
            // produces a time-based id, which the next OnSave stores locally.
            loader.LoadItem(kProfileUserIdItemName, out _userId, DateTime.Now.Ticks);
        }
        private void _LoadServerItems(ILoader loader)
        {
            // Saves without a version key are treated as the current version, 201.
            loader.LoadItem(kSaverVersion, out _loadedSaveGameVersion, kCurrentSaverVersion);
            loader.LoadItem(kProfileLastSyncDataItemName, out _lastSyncData, "");
            loader.LoadItem(kProfileLastSyncIdItemName, out _lastSyncId, 0);
        }

        /// <summary>
        /// Must be followed by EndSavingServerProfile, which leaves both levels. The path uses
        /// _activeProfileId at call time, not the save override.
        /// </summary>
        internal void BeginSavingServerProfile(ISaver saver)
        {
            saver.EnterSubtree(kProfilesItemName, -1);
            saver.EnterSubtree(_activeProfileId.ToString(), -1);
        }
        internal void EndSavingServerProfile(ISaver saver)
        {
            saver.LeaveSubtree();
            saver.LeaveSubtree();
        }

        // called after saving onto server
        public void OnProfileSyncFinished(ulong serverSyncId, ulong facebookId, string lastSyncData)
        {
            // Keeps the server's sync id and data, then saves right away so the next load and the
            // next OnSave see them.
            _lastSyncData = lastSyncData;
            _lastSyncId = serverSyncId;

            DataService.Instance.SaveUserData("OnProfileSyncFinished");
        }
        //-------------------------------------------------------------------------

        public void OnProfileMergeFinished(ulong serverSyncId, ulong facebookId, JObject profile)
        {
            string syncFbIdString = facebookId.ToString();

            // Merges for any profile other than the active one are ignored.
            bool activeFbId = (facebookId == _activeProfileId);
            if (!activeFbId)
            {
                return;
            }

            // The current state is saved first. The merged profile is then loaded as the server
            // data of every saveable, listeners are notified, and the menu is rebuilt from the new
            // state.
            DataService.Instance.SaveUserData("OnProfileMergeFinished");

            SaveGameJsonLoader201 loader = new SaveGameJsonLoader201(kSaveFilename);
            loader.LoadFromJsonObject(profile);

            SaveGameService.Instance.LoadWithCustomServerLoader(DataService.Instance.Saveables, loader);


            DataService.Instance.RaiseDataChanged();

            ParkingManiaGame.Instance.ReloadMenuController();
        }
        //-------------------------------------------------------------------------

        public string GetJsonForCurrentFacebookProfile(ulong facebookId)
        {
            // Returns null for an id that is not active, "" when no profile is stored under it,
            // and otherwise JSON of a fresh server-side save.
            if (facebookId != _activeProfileId)
            {
                return null;
            }

            string jsonData = "";
            string fbIdString = facebookId.ToString();
            if (_playerProfiles.ContainsKey(fbIdString))
            {
                // make save action
                SaveGameJsonSaver saverServer = new SaveGameJsonSaver();
                // Local writes go to the shared default saver and are not included, so the result
                // holds only what the saveables write to the server saver.
                DataService.Instance.Saveables.ForEach(s => s.OnSave(SaveGameSavers.Default, saverServer));

                // fill save data
                var attachData = saverServer.JsonObject;
                // The debug flag both tags the object with debug_info and switches to indented
                // output.
                bool debug = DebugDefines.IS_FBSYNC_DEBUG;
                if (debug)
                {
                    attachData["debug_info"] = 1;
                }

                // convert to string
                jsonData = attachData.ToString(debug ? Formatting.Indented : Formatting.None);
            }
            else
            {
                // do nothing
            }

            return jsonData;
        }
        //-------------------------------------------------------------------------

        void _LinkSingleProfileToFacebook(ulong facebookId)
        {
            // Requires exactly one profile, keyed "0". Its JObject is moved to the new id and made
            // active, for example {"0": p} with active 0 becomes {"222": p} with active 222.
            Trace.Assert(_playerProfiles.Count == 1 && _playerProfiles.First().Key == "0");

            Trace.WriteLine("ProfileManager._LinkSingleProfileToFacebook, Facebook ID " + facebookId);

            _activeProfileId = facebookId;

            JObject profile = _playerProfiles.First().Value;
            _playerProfiles.Clear();

            _playerProfiles.Add(facebookId.ToString(), profile);

            ShowAlertNewAccount();
        }

        static void ShowAlertNewAccount()
        {
            // Both alerts are shown only when FbSync permits merging.
            if (!FbSync.Instance.IsMergePermitted)
            {
                return;
            }

            string text = LocalizationService.GetTranslation("Now you can play with your friends and your progress will be synchronised on all devices you connect with this Facebook account.");
            PlatformCommandsService.Instance.ShowAlert(text, false, "OK", "Cancel");
        }
        static void ShowAlertFbConnected()
        {
            if (!FbSync.Instance.IsMergePermitted)
            {
                return;
            }

            string text = LocalizationService.GetTranslation("Successfully connected to Facebook! All progress is now synchronized with your account.");
            PlatformCommandsService.Instance.ShowAlert(text, false, "OK", "Cancel");
        }

        public void ActivateFacebookProfile(ulong newFacebookId)
        {
            // Does nothing before the save game is loaded or when the requested profile is already
            // active.
            if (!SaveGameService.Instance.IsLoaded)
            {
                return;
            }

            if (_activeProfileId == newFacebookId)
            {
                return;
            }

            // A single unlinked profile is adopted by the new account instead of creating a second
            // profile.
            if (_playerProfiles.Count == 1)
            {
                // if there is only one previous profile, use this profile for new facebook account
                if (_playerProfiles.First().Key == "0")
                {
                    _LinkSingleProfileToFacebook(newFacebookId);
                    return;
                }
            }

            string fbIdString = newFacebookId.ToString();

            if (!_playerProfiles.ContainsKey(fbIdString))
            {
                Trace.WriteLine("ProfileManager.ActivateFacebookProfile, creating new profile for fbId " + fbIdString);
                _CreateFacebookProfile(newFacebookId);
            }

            // The order matters. The save runs while _activeProfileId is still the old id, so the
            // old profile stays on the subtree path and out of the dictionary writes, while the
            // override records the new id as active. The assert checks that the save consumed the
            // override.
            _activeProfileIdOnSaveOverride = newFacebookId;
            DataService.Instance.SaveUserData("ProfileManager.ActivateFacebookProfile");
            Trace.Assert(_activeProfileIdOnSaveOverride == ulong.MaxValue);
            
            // The id is switched only after the save, so LoadUserData runs with the new profile
            // active.
            _activeProfileId = newFacebookId;
            DataService.Instance.LoadUserData();

            ParkingManiaGame.Instance.ReloadMenuController();

            ShowAlertFbConnected();
        }
        /// <summary>
        /// Example with profiles {"0":a,"222":b} and active 222. Entry 222 is removed from the old
        /// dictionary, everything reloads from the default loader into an empty dictionary, and
        /// then the old dictionary is restored as {"0":a,"222":c}, where c is the first profile the
        /// reload produced. Active stays 222.
        /// </summary>
        public void ResetCurrentProfile()
        {
            ulong oldFbId = _activeProfileId;
            Dictionary<string, JObject> prev = _playerProfiles;

            // The count is taken before removal: at least two means other profiles survive and
            // must be restored.
            int count = _playerProfiles.Count;
            prev.Remove(oldFbId.ToString());

            _playerProfiles = new Dictionary<string, JObject>();
            var saveables = DataService.Instance.Saveables;
            _LoadItems(SaveGameLoaders.Default);
            foreach (ISaveable saveable in saveables)
            {
                saveable.OnLoad(SaveGameLoaders.Default);
            }

            if (count >= 2)
            {
                _activeProfileId = oldFbId;
                prev.Add(oldFbId.ToString(), _playerProfiles.First().Value);

                _playerProfiles = prev;
            }
            else
            {
                // With a single profile, the reload is expected to have left the unlinked profile
                // 0 active.
                Trace.Assert(_activeProfileId == 0);
            }

            DataService.Instance.RaiseDataChanged();
        }

        /// <summary>
        /// Builds a default profile. All saveables save into two fresh JSON savers, and those
        /// snapshots are replayed as loaders. The manager and every other saveable then load
        /// through a CombinedLoader that prefers the local snapshot and falls back to a
        /// SaveGameDefaultsCollector over the server snapshot. The collector's Defaults object
        /// becomes the stored profile.
        /// </summary>
        void _CreateFacebookProfile(ulong facebookId)
        {
            string fbIdString = facebookId.ToString();

            // Only the first profile becomes active automatically. Otherwise the active id is
            // unchanged.
            if (_playerProfiles.Count == 0)
            {
                _activeProfileId = facebookId;
            }

            SaveGameJsonSaver saverLocal = new SaveGameJsonSaver();
            SaveGameJsonSaver saverServer = new SaveGameJsonSaver();
            DataService.Instance.Saveables.ForEach(s => s.OnSave(saverLocal, saverServer));

            SaveGameJsonLoader201 loaderForLocal = new SaveGameJsonLoader201(kSaveFilename);
            loaderForLocal.LoadFromJsonObject(saverLocal.JsonObject);

            SaveGameJsonLoader201 loaderForServer = new SaveGameJsonLoader201(kSaveFilename);
            loaderForServer.LoadFromJsonObject(saverServer.JsonObject);

            SaveGameDefaultsCollector defaultsCollector = new SaveGameDefaultsCollector(loaderForServer);

            ILoader loader = new CombinedLoader(loaderForLocal, defaultsCollector);

            // The manager is excluded because its OnLoad clears the dictionary and can call back
            // into this method. Only its own items are read instead.
            var savableWithoutMe = DataService.Instance.Saveables.Where(saveable => saveable != this);

            _LoadItems(loader);
            foreach (ISaveable saveable in savableWithoutMe)
            {
                saveable.OnLoad(loader);
            }

            JObject profile = defaultsCollector.Defaults;
            // Indexer assignment, so an existing profile with the same id is replaced rather than
            // causing a duplicate-key error.
            _playerProfiles[fbIdString] = profile;
        }
        //-------------------------------------------------------------------------

        const string kProfileActiveProfileIdItemName = "profile.activeProfileId";
        const string kProfilesItemName = "profiles";
        const string kSaverVersion = "saver.version";
        const string kProfileLastSyncDataItemName = "profile.lastSyncData";
        const string kProfileLastSyncIdItemName = "profile.lastSyncId";
        const string kProfileUserIdItemName = "profile.userId";
        /// <summary>
        /// Default for the loaded version when a save has no saver.version item.
        /// </summary>
        const int kCurrentSaverVersion = 201;
        /// <summary>
        /// File name passed to every SaveGameJsonLoader201 created here.
        /// </summary>
        const string kSaveFilename = "201.sav";

        /// <summary>
        /// 0 means the unlinked profile. Any other value is the Facebook user id whose dictionary
        /// key is its decimal string.
        /// </summary>
        ulong _activeProfileId;
        Dictionary<string, JObject> _playerProfiles = new Dictionary<string, JObject>();

        private int _loadedSaveGameVersion = kCurrentSaverVersion;
        /// <summary>
        /// Sentinel ulong.MaxValue means no override. Set only by ActivateFacebookProfile and
        /// consumed by one OnSave.
        /// </summary>
        private ulong _activeProfileIdOnSaveOverride = ulong.MaxValue;

        private string _lastSyncData;
        /// <summary>
        /// The version read by the last load, or 201 if that save had none.
        /// </summary>
        public int LoadedSaveGameVersion { get { return _loadedSaveGameVersion; } }
        //-------------------------------------------------------------------------

        ulong _lastSyncId;
        /// <summary>
        /// The server sync id from the last load or the last finished sync.
        /// </summary>
        public ulong LastSyncId { get { return _lastSyncId; } }
        //-------------------------------------------------------------------------

        long _userId;
        /// <summary>
        /// Time-based id created on first load and kept locally afterwards.
        /// </summary>
        public long UserId { get { return _userId; } }
        //-------------------------------------------------------------------------
    }
}
