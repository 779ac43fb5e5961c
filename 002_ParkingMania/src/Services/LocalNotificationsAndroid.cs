/*
 * Schedules local notifications as AlarmManager broadcasts and shows them from the nested
 * AlarmReceiver. Schedule puts the text and event data into an intent aimed at the receiver, using
 * a running request code capped at MAX_NOTIFICATIONS. When an alarm fires, the receiver raises the
 * received event on the live service and, unless the activity is visible, posts a notification
 * whose tap opens MainActivity with the same event data. Init picks that data back up from the
 * launch intent and tracks visibility through the activity's Resumed and Paused events; Destroy
 * stops that tracking.
 */
using System;
using Android.App;
using Microsoft.Xna.Framework;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Support.V4.App;
using ParkingManiaAndroid;
using ParkingMania.Android;
using TaskStackBuilder = Android.Support.V4.App.TaskStackBuilder;

namespace ParkingMania.Services
{
    class LocalNotificationsAndroid : ILocalNotifications
    {
        /// <summary>
        /// These extra keys are shared by the alarm intent, the notification's tap intent and
        /// Init's read of the launch intent.
        /// </summary>
        const string INTENT_EXTRA_NOTIFTEXT = "com.zalrizo.parkingmania.notifications.text";
        const string INTENT_EXTRA_NOTIFEVENTDATA = "com.zalrizo.parkingmania.notifications.eventData";

        /// <summary>
        /// Request codes 0 to MAX_NOTIFICATIONS - 1 are used, so at most three alarms can be
        /// scheduled between calls to EraseAll.
        /// </summary>
        int MAX_NOTIFICATIONS = 3;

        /// <summary>
        /// Registered as a receiver so AlarmManager can deliver to it. Being nested, it reads the
        /// outer constants and the static visibility flag directly.
        /// </summary>
        [BroadcastReceiver]
        private class AlarmReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                Log.Debug(GetType().Name, "OnReceive " + intent);

                string notifText = intent.GetStringExtra(INTENT_EXTRA_NOTIFTEXT);
                string notifEventData = intent.GetStringExtra(INTENT_EXTRA_NOTIFEVENTDATA);
                // Both extras are required; an intent missing either is logged and ignored.
                if(notifText == null || notifEventData == null)
                {
                    Log.Debug(GetType().Name, "invalid extras");
                    return;
                }

                // hack around our difficulties in finding the local notifications instance nicely...
                if(LocalNotifications.Instance != null && 
                   LocalNotifications.Instance.Impl != null)
                {
                    ((LocalNotificationsAndroid)LocalNotifications.Instance.Impl).RaiseLocalNotificationReceived(notifEventData);
                }

                // don't show if the app is already been seen to the user
                if (_isActivityVisible)
                    return;

                // Instantiate a Builder object.
                NotificationCompat.Builder builder = new NotificationCompat.Builder(context);
                // Creates an Intent for the Activity.
                Intent notifyIntent = new Intent(context, typeof (MainActivity));
                // Extras from the running activity's launch intent are copied first, so the event
                // data put after them overrides any older value under the same key.
                if (Game.Activity != null && ((Activity)Game.Activity).Intent.Extras != null)
                {
                    notifyIntent.PutExtras(((Activity)Game.Activity).Intent.Extras);
                }
                notifyIntent.PutExtra(INTENT_EXTRA_NOTIFEVENTDATA, notifEventData);
                // Sets the Activity to start in a new, empty task.
                TaskStackBuilder stackBuilder = TaskStackBuilder.Create(context);
                // MainActivity's declared parent activities go on the back stack first, then the
                // notify intent on top.
                stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof (MainActivity)));
                stackBuilder.AddNextIntent(notifyIntent);

                // Set the contents of the Notification.
                builder.SetSmallIcon(Resource.Drawable.icon);
                builder.SetContentTitle(context.GetText(Resource.String.app_name));
                builder.SetContentText(notifText);
                builder.SetTicker(notifText);
                builder.SetAutoCancel(true);

                // Set up a pending intent.
                PendingIntent resultPendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);
                // Request code 0 with UpdateCurrent means a newer notification updates the extras
                // of the same pending intent instead of making a new one.
                builder.SetContentIntent(resultPendingIntent);

                // Gets an instance of the NotificationManager service.
                Notification notification = builder.Build();
                // Notifications are posted with id 0, so a new one replaces any still shown.
                NotificationManager notificationService = (NotificationManager) context.GetSystemService(Context.NotificationService);

                // Issue the notification.
                notificationService.Notify(0, notification);
            }
        }

        AlarmManager _alarmService;
        int _nextRequestCode;
        /// <summary>
        /// Static because Android creates AlarmReceiver itself, with no reference to this service.
        /// The flag is true between activity resume and pause.
        /// </summary>
        static bool _isActivityVisible;

        public LocalNotificationsAndroid()
        {
        }

        public override void Init()
        {
            // Requires Game.Activity to be set before Init runs.
            _alarmService = (AlarmManager)Game.Activity.GetSystemService(Context.AlarmService);
            _nextRequestCode = 0;

            // A launch from a tapped notification carries the event data, which is raised once
            // here.
            string notifEventData = ((Activity)Game.Activity).Intent.GetStringExtra(INTENT_EXTRA_NOTIFEVENTDATA);
            if(notifEventData != null)
            {
                RaiseLocalNotificationReceived(notifEventData);
            }

            AndroidGameActivity.Resumed += _OnActivityResumed;
            AndroidGameActivity.Paused += _OnActivityPaused;
            // Marks the activity visible at once rather than waiting for the next Resumed event.
            _OnActivityResumed(null, null);
        }

        public override void Destroy()
        {
            _alarmService = null;

            AndroidGameActivity.Resumed -= _OnActivityResumed;
            AndroidGameActivity.Paused -= _OnActivityPaused;
            // Clearing the flag lets the receiver show notifications again after Destroy.
            _OnActivityPaused(null, null);
        }

        private void _OnActivityResumed(object sender, EventArgs e)
        {
            _isActivityVisible = true;
        }

        private void _OnActivityPaused(object sender, EventArgs e)
        {
            _isActivityVisible = false;
        }

        public override bool HasPermission()
        {
            // Permission is always reported as granted, and RequestPermission does nothing.
            return true;
        }

        public override void RequestPermission()
        {
        }

        public override void Schedule(string text, int secondsSinceNow, string eventData)
        {
            // Once the counter reaches MAX_NOTIFICATIONS, further calls are dropped with a
            // warning; e.g. after three calls, the fourth returns here.
            if(_nextRequestCode == MAX_NOTIFICATIONS)
            {
                Log.Warn(GetType().Name, "Schedule, MAX_NOTIFICATIONS reached");
                return;
            }

            var alarmIntent = new Intent(Game.Activity, typeof(AlarmReceiver));
            if(((Activity)Game.Activity).Intent.Extras != null)
            {            
                alarmIntent.PutExtras(((Activity)Game.Activity).Intent.Extras);
            }
            alarmIntent.PutExtra(INTENT_EXTRA_NOTIFTEXT, text);
            alarmIntent.PutExtra(INTENT_EXTRA_NOTIFEVENTDATA, eventData);
            // Intents to the same component differ only by extras, which Android does not count
            // when matching pending intents. The distinct request code therefore keeps each
            // pending intent separate instead of UpdateCurrent merging them.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(Game.Activity, _nextRequestCode, alarmIntent, PendingIntentFlags.UpdateCurrent);
            _nextRequestCode++;

            // ElapsedRealtime counts from boot, including sleep, and this alarm type does not wake
            // the device. E.g. 3600 seconds fires 3 600 000 ms from now. The product is computed
            // in int, so inputs above 2 147 483 seconds overflow.
            _alarmService.Set(AlarmType.ElapsedRealtime,
                              SystemClock.ElapsedRealtime() + secondsSinceNow * 1000,
                              pendingIntent);
        }

        public override void EraseAll()
        {
            // One intent matches every scheduled alarm, since extras are ignored in the match and
            // only the request code varies.
            Intent alarmIntent = new Intent(Game.Activity, typeof (AlarmReceiver));
            for(int i = 0; i < MAX_NOTIFICATIONS; i++)
            {
                PendingIntent pendingIntent = PendingIntent.GetBroadcast(Game.Activity, i, alarmIntent, PendingIntentFlags.UpdateCurrent);
                // Cancels each slot from 0 to MAX_NOTIFICATIONS - 1, scheduled or not, so Schedule
                // can start again from 0.
                _alarmService.Cancel(pendingIntent);
            }
            _nextRequestCode = 0;
        }
    }
}
