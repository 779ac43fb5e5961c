/*
 * Holds the player's settings and first-time flags and persists them only through the local saver,
 * under prefs.* keys. The constructor runs OnLoad with the default loader so the loaded fields
 * start at their defaults, and a real load later overwrites them. Loading also re-arms the
 * rate-the-app prompt when the stored app version differs from the running one.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.SaveGame;
using Ixrivan.Engine.Services.Localization;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Data
{
    public class GamePreferences : ISaveable
    {
		public RankType SavedRankType { get; set; }


		public GamePreferences()
        {
            SavedRankType = RankType.RankTypeNULL;
            this.OnLoad (SaveGameLoaders.Default);
        }


		public float AccelerometerPrecision
		{
			get { return _accelerometerPrecision; }
			// Kept within 0 to 1: 1.4 is stored as 1.
			set { _accelerometerPrecision = MathHelper.Clamp (value, 0f, 1f); }
		}

		private float _accelerometerPrecision;
		public bool IsRotWheel1080Degrees;

		public bool IsFirstLaunch;
		public bool IsFirstTimeLevelsMenu;
		public bool IsFirstLaunchLOTD;
		public bool IsFirstTimeLoosingLife;
		public bool IsFirstTimeDailyTasksMenu;
		public bool IsFirstTimeStickerbookMenu;
        
        public ControlsType ControlType;
        public ThrottleType ThrottleType;
        
        public bool MusicEnabled;
        public bool SoundsEnabled;
        public bool VibrationEnabled;
		public bool ControlsFlipped;
		public Locale Locale;
        
        public bool IsNeedRateApp
        {
        	// True only when the flag is set and the completed-level count is a multiple of ten:
        	// 20 gives true, 21 gives false, and 0 also counts.
        	get { return _isNeedRateApp && DataService.Instance.GameStats.LevelsCompleted % 10 == 0; }
        	set { _isNeedRateApp = value; }
        }
        
        private bool _isNeedRateApp;
        private string _appVersion;
        
		public bool IsWeatherAvailable;

        public void OnSave (ISaver saverLocal, ISaver saverServer)
        {
            saverLocal.SaveItem ("prefs.isFirstLaunch", IsFirstLaunch);
            saverLocal.SaveItem ("prefs.isFirstTimeLevelsMenu", IsFirstTimeLevelsMenu);
            saverLocal.SaveItem ("prefs.isFirstLaunchLOTD", IsFirstLaunchLOTD);
			saverLocal.SaveItem ("prefs.isFirstTimeLoosingLife", IsFirstTimeLoosingLife);
			saverLocal.SaveItem ("prefs.isFirstTimeDailyTasksMenu", IsFirstTimeDailyTasksMenu);
			saverLocal.SaveItem ("prefs.isFirstTimeStickerbookMenu", IsFirstTimeStickerbookMenu);

            saverLocal.SaveItem ("prefs.control", (int) ControlType);
            saverLocal.SaveItem ("prefs.throttle", (int) ThrottleType);

			saverLocal.SaveItem ("prefs.controlFlip", ControlsFlipped);
            saverLocal.SaveItem ("prefs.music", MusicEnabled);
            saverLocal.SaveItem ("prefs.sound", SoundsEnabled);
            saverLocal.SaveItem ("prefs.vibration", VibrationEnabled);

			saverLocal.SaveItem ("prefs.accelPrecision", AccelerometerPrecision);
			saverLocal.SaveItem ("prefs.isRotWheel1080Degrees", IsRotWheel1080Degrees);
            
            saverLocal.SaveItem ("prefs.locale", Locale.ToString());

            saverLocal.SaveItem ("prefs.isShowRateGameWindow", this._isNeedRateApp);
            
            saverLocal.SaveItem ("prefs.isWeatherAvailable", this.IsWeatherAvailable);
            saverLocal.SaveItem ("prefs.appVersion", this._appVersion);
        }

        public void OnLoad (ILoader loader)
        {
        	int controlType;
            loader.LoadItem ("prefs.control", out controlType, (int) ControlsType.DraggingWheel);
           	ControlType = (ControlsType) controlType;

        	int throttleType;
			loader.LoadItem ("prefs.throttle", out throttleType, (int) ThrottleType.Standard);
			this.ThrottleType = (ThrottleType) throttleType;            

			loader.LoadItem ("prefs.isFirstLaunch", out IsFirstLaunch, true);
			loader.LoadItem ("prefs.isFirstTimeLevelsMenu", out IsFirstTimeLevelsMenu, true);
			loader.LoadItem ("prefs.isFirstLaunchLOTD", out IsFirstLaunchLOTD, true);
			loader.LoadItem ("prefs.isFirstTimeLoosingLife", out IsFirstTimeLoosingLife, true);
			loader.LoadItem ("prefs.isFirstTimeDailyTasksMenu", out IsFirstTimeDailyTasksMenu, true);
			loader.LoadItem ("prefs.isFirstTimeStickerbookMenu", out IsFirstTimeStickerbookMenu, true);
			loader.LoadItem ("prefs.controlFlip", out ControlsFlipped, false);
			loader.LoadItem ("prefs.music", out MusicEnabled, DebugDefines.MUSIC_ENABLED);
			loader.LoadItem ("prefs.sound", out SoundsEnabled, DebugDefines.SOUND_ENABLED);
			loader.LoadItem ("prefs.vibration", out VibrationEnabled, true);
			loader.LoadItem ("prefs.accelPrecision", out this._accelerometerPrecision, 0.5f);
			// The load writes the field directly and bypasses the clamp, so a stored value above 1
			// is reset to 0.5.
			if (this._accelerometerPrecision > 1f) {
				this._accelerometerPrecision = 0.5f;
			}
			loader.LoadItem ("prefs.isRotWheel1080Degrees", out IsRotWheel1080Degrees, true);
            string localeString;
            // The locale is stored by name and parsed case-insensitively, and an unknown name
            // falls back to the default locale. When LoadItem returns false, the current value is
            // kept.
            if (loader.LoadItem ("prefs.locale", out localeString, default(Locale).ToString())) {
                if (!Enum.TryParse<Locale>(localeString, true, out this.Locale)) {
                    this.Locale = default(Locale);
                }
            }
            

            loader.LoadItem ("prefs.isShowRateGameWindow", out this._isNeedRateApp, true);
            loader.LoadItem ("prefs.isWeatherAvailable", out this.IsWeatherAvailable, true);

            // Rate app Logic
            loader.LoadItem ("prefs.appVersion", out this._appVersion, "0.0.0");
            // Skipped for the default loader, so the constructor's pass leaves the version alone.
            // A real load with a different stored version records the current version and re-arms
            // the rate prompt.
            if (this._appVersion != Version.AppVersion && loader != SaveGameLoaders.Default) {
            	this._appVersion = Version.AppVersion;
            	this._isNeedRateApp = true;
            }
        }
    }
}
