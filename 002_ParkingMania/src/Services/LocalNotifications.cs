/*
 * Keeps up to three Android local notifications scheduled for re-engagement, using timer minutes
 * from the remote game config, the saved user preference and the current OS permission. Every
 * change (load, config update, app activation, permission report, received notification or setting
 * IsEnabled) goes through _EnqueueUpdate, which sets a pending flag and queues a zero-delay
 * callback. The first callback that finds the flag set runs _UpdateNotifications once, which
 * erases all scheduled notifications and reschedules them only when saves are loaded, the
 * preference is on and permission is held. The preferences load in the constructor and save to the
 * local saver only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services
{
	public class LocalNotifications : GameComponent, ISaveable
	{
		public static LocalNotifications Instance { get; private set; }

		private ILocalNotifications _notifs;
        public ILocalNotifications Impl { get { return _notifs; } }
        public bool IsInited { get { return _notifs != null; } }

		/// <summary>
		/// Saved user preference. When the backend exists, the IsEnabled setter stores it already
		/// masked by the current permission.
		/// </summary>
		private bool _hasLocalNotificationsEnabled;
		private bool _didAskNotificationPermission;

		/// <summary>
		/// int.MaxValue until remote config supplies a value; a failed TryParse keeps the previous
		/// value.
		/// </summary>
		private int _timer1Minutes = int.MaxValue;
		private int _timer2Minutes = int.MaxValue;
		private int _timer3Minutes = int.MaxValue;

		/// <summary>
		/// Whether the app ever invoked RequestPermission to re-ask user for permission
		/// </summary>
		public bool DidAskNotificationPermission
		{
			get { return _didAskNotificationPermission; }
			set { _didAskNotificationPermission = value; }
		}

		public event Action<bool> PermissionChanged = delegate { };
		/// <summary>
		/// Collapses several enqueues into one rebuild: each queued callback checks and clears this
		/// flag, so only the first one does any work.
		/// </summary>
		private bool _isUpdatePending;
		/// <summary>
		/// Set only by RequestPermission, so that _OnPermissionChanged can tell the answer to our
		/// own request apart from reports raised on activation.
		/// </summary>
		private bool _isPermissionRequested;

		public LocalNotifications(Game game)
			: base(game)
		{
			base.Enabled = false;
			Instance = this;

			// Loads the preferences before Initialize runs. If the scheduler is not there yet, the
			// enqueued update just stays pending until a later enqueue.
			OnLoad(SaveGameLoaders.Default);
		}

        public override void Initialize()
        {
			Fuse.Instance.GameConfigChanged += _OnGameConfigChanged;
			// Runs the handler once with the current config so the timers get values without
			// waiting for a change event.
			_OnGameConfigChanged(Fuse.Instance.GameConfig);

			if (!IsInited)
			{
				_notifs = new LocalNotificationsAndroid();
				if (_notifs != null)
				{
					Trace.WriteLine("LocalNotifications Init");
					// These subscriptions are made only when the backend is created, and Dispose
					// removes them under the same IsInited check.
					Game.Activated += _OnGameActivated;
					_notifs.LocalNotificationReceived += _OnLocalNotificationReceived;
					_notifs.PermissionChanged += _OnPermissionChanged;
					// Init comes after the handlers are attached, so events raised during Init
					// reach them.
					_notifs.Init();
				}
			}
        }

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (Fuse.Instance != null)
				{
					Fuse.Instance.GameConfigChanged -= _OnGameConfigChanged;
                }

				if (IsInited)
				{
                    Game.Activated -= _OnGameActivated;

					_notifs.LocalNotificationReceived -= _OnLocalNotificationReceived;
					_notifs.PermissionChanged -= _OnPermissionChanged;
					_notifs.Destroy();
					_notifs = null;
				}

				Instance = null;
			}
			base.Dispose(disposing);
		}

		public bool HasPermission
		{
			get
			{
                if (!IsInited)
                    return false;
                else
                    return _notifs.HasPermission();
			}
		}

		public void RequestPermission()
		{
            if (IsInited)
            {
                _isPermissionRequested = true;
                _notifs.RequestPermission();
            }
		}

		/// <summary>
		/// Does not take effect imminently. To learn if user gave permission, use HasPermission
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				// Both the stored preference and the live OS permission must hold. For example,
				// the preference is true but the user revoked permission in Settings: this returns
				// false.
				if (IsInited)
					return (_hasLocalNotificationsEnabled) && (_notifs.HasPermission());
				else
					return _hasLocalNotificationsEnabled;
			}
			set
			{
                // Enabling without permission stores false. The true value is therefore not
                // persisted until permission exists.
                if (IsInited)
                    _hasLocalNotificationsEnabled = value && _notifs.HasPermission();
                else
                    _hasLocalNotificationsEnabled = value;

                _EnqueueUpdate();
			}
		}

		public void OnLoad(ILoader loader)
		{
			// When nothing is stored, notifications default to on only for builds where
			// Version.IsOnline is false.
			loader.LoadItem("prefs.notifs", out _hasLocalNotificationsEnabled, !Version.IsOnline);
			loader.LoadItem("prefs.notifsAskedPermission", out _didAskNotificationPermission, false);
            _EnqueueUpdate();
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			saverLocal.SaveItem("prefs.notifs", _hasLocalNotificationsEnabled);
			saverLocal.SaveItem("prefs.notifsAskedPermission", _didAskNotificationPermission);
		}

		private void _OnGameConfigChanged(IDictionary<Fuse.GameConfigParam, string> gameConfig)
		{
		    // Each key is read with the indexer, so all three timer entries must be present in the
		    // config dictionary.
		    string timer1Str = gameConfig[Fuse.GameConfigParam.localReengageTimer1];
            string timer2Str = gameConfig[Fuse.GameConfigParam.localReengageTimer2];
            string timer3Str = gameConfig[Fuse.GameConfigParam.localReengageTimer3];

            // An unparsable value keeps the previous timer value.
            int parsed;
            if (int.TryParse(timer1Str, out parsed)) _timer1Minutes = parsed;
            if (int.TryParse(timer2Str, out parsed)) _timer2Minutes = parsed;
            if (int.TryParse(timer3Str, out parsed)) _timer3Minutes = parsed;

			_EnqueueUpdate();
		}

        private void _OnGameActivated(object sender, EventArgs e)
        {
            // Reports the current permission on every return to the foreground, because the user
            // may have changed it outside the app. Subscribers to PermissionChanged also see it.
            _OnPermissionChanged(this.HasPermission);
            _EnqueueUpdate();
        }

		private void _EnqueueUpdate()
		{
			_isUpdatePending = true;

			// Without a scheduler the flag stays set, and the next enqueue made once the scheduler
			// exists performs the pending rebuild.
			if (GE.SchedulerService == null)
				return;
			GE.SchedulerService.CallAfter(TimeSpan.Zero, delegate()
			{
				if (_isUpdatePending)
				{
					_isUpdatePending = false;
					_UpdateNotifications();
				}
			});
		}

		private void _OnLocalNotificationReceived(string eventData)
		{
			Trace.WriteLine("LocalNotifications._OnLocalNotificationReceived eventData=" + eventData);
            _EnqueueUpdate();
		}

		private void _OnPermissionChanged(bool isGranted)
		{
			// Reacts only to the answer for a request this class made. Activation reports skip the
			// alert and keep the preference as it is.
			if (_isPermissionRequested)
			{
                Trace.WriteLine("LocalNotifications._OnPermissionChanged isGranted=" + isGranted);
                _isPermissionRequested = false;
				
				// Don't need to ask again
				_hasLocalNotificationsEnabled = true;

				if (!isGranted)
				{
					string text = GE.LocalizationService.GetTranslation("Please change the notification preferences using the Settings app");
					PlatformCommandsService.Instance.ShowAlert(text, false, "OK", "Cancel");
				}
			}

            // Raised for every report, whether requested or not.
            this.PermissionChanged(isGranted);

            _EnqueueUpdate();
		}

		private void _UpdateNotifications()
		{
			if (!SaveGameService.Instance.IsLoaded)
				return;

			if (_notifs == null)
				return;
			// Erasing comes first, so turning the preference off or losing permission leaves
			// nothing scheduled after the early returns below.
			_notifs.EraseAll();

			if (!_hasLocalNotificationsEnabled)
				return;

			if (!HasPermission)
				return;

			string message = GE.LocalizationService.GetTranslation("A new level-of-the-day is now available. Complete it before it goes away!");

			// Converts the config minutes to seconds. For example, 1440 minutes gives 86400
			// seconds. The ids "1" to "3" tell the three notifications apart.
			int timer1Secs = _timer1Minutes * 60;
			int timer2Secs = _timer2Minutes * 60;
			int timer3Secs = _timer3Minutes * 60;

			_notifs.Schedule(message, timer1Secs, "1");
			_notifs.Schedule(message, timer2Secs, "2");
			_notifs.Schedule(message, timer3Secs, "3");
		}
	}
}
