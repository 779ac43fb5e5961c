/*
 * Drives a whole game through GameHost to check ads, the offer overlay, reminder alarms and
 * vibration. The results are read from the static lists of the Android types:
 * AlarmManager.Pending, NotificationManager.Posted and Vibrator.Vibrations. Each test starts its
 * own host and waits for the main menu. Every read or click on game objects goes through host.Run,
 * so it happens on the game thread between updates. Frames and WaitUntil let updates pass between
 * steps. The Game collection keeps these tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Data;
using Xunit;
using Activity = global::Android.App.Activity;
using AlarmManager = global::Android.App.AlarmManager;
using Instrumentation = global::Android.App.Instrumentation;
using NotificationManager = global::Android.App.NotificationManager;
using SystemClock = global::Android.OS.SystemClock;
using DeviceVibrator = global::Android.OS.Vibrator;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// Ads, the offer overlay, level-of-the-day reminders and vibration, from the menus and the level
	/// to the Android stand-in (which has no ad, no offer and no age-gate answer to give).
	/// </summary>
	[Collection("Game")]
	public class AdsTests
	{
		/// <summary>
		/// Looks up the main menu under the current UI root; callers use it inside host.Run.
		/// </summary>
		static MainMenuWindow MainMenu()
		{
			return GE.UiSystem.CurrentRoot.FindChild<MainMenuWindow>("mainMenu");
		}

		/// <summary>The reminders the game has set, with how far ahead each is due, in minutes.</summary>
		static double[] PendingReminderMinutes()
		{
			// Only alarms aimed at the game's reminder receiver count. Each delay is rounded to
			// whole minutes so that time spent in the test drops out: for example, 97,200,000 ms
			// ahead gives 97,200,000 / 60,000 = 1620.
			var now = SystemClock.ElapsedRealtime();
			return AlarmManager.Pending
				.Where(a => a.Operation.Intent.Component.FullName == "ParkingMania.Services.LocalNotificationsAndroid+AlarmReceiver")
				.Select(a => Math.Round((a.TriggerAtMillis - now) / 60000.0))
				.ToArray();
		}

		[Fact]
		public void LeavingTheShopAndEnteringALevelGoOnWhenNoAdIsCachedAndTheOfferShowsOnTheMainMenuOnly()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				var adControllerEntered = 0;
				var adsShown = 0;
				host.Run(() => {
					// The counters are hooked on the game thread, where the events are raised, and
					// they are read at the end of the test.
					host.Game.AdController.Entered += c => adControllerEntered++;
					AdService.Instance.OnAdShown += () => adsShown++;
					// A player past the code's first-ad limits (sessions before first ad 0, levels 5).
					DataService.Instance.Levels.AddMultipleLevels(Enumerable.Range(1, 6).Select(id => new LevelData(id, 3, false)).ToList());
				});
				// The six completed levels are added in the step before, so ads are on and the
				// offer shows at start.
				Assert.True(host.Run(() => AdService.Instance.HasAdsEnabled && PopTheOffer.Instance.IsVisible));

				host.Run(() => MainMenu().FindChild<Button>("storeBtn").Click());
				host.WaitUntil(() => GE.UiSystem.CurrentRoot.FindChild("storeMenu").IsVisible, "the shop shows");
				// The offer hides while the shop shows.
				Assert.False(host.Run(() => PopTheOffer.Instance.IsVisible));
				host.Run(() => GE.UiSystem.CurrentRoot.FindChild("storeMenu").FindChild<ButtonBase>("storeBackBtn").Click());
				host.WaitUntil(() => MainMenu().IsVisible, "the main menu shows again");
				// After ten updates back on the main menu, the menu controller must be current and
				// the offer must show again.
				host.Frames(10);
				Assert.Same(host.Game.MenuController, host.Run(() => GE.ControllerService.CurrentController));
				Assert.True(host.Run(() => PopTheOffer.Instance.IsVisible));

				host.Run(() => MainMenu().FindChild<Button>("playBtn").Click());
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "level 1 runs");
				Assert.False(host.Run(() => PopTheOffer.Instance.IsVisible));
				// Starting the level must neither enter the ad controller nor show an ad.
				Assert.Equal(0, adControllerEntered);
				Assert.Equal(0, adsShown);
			}
		}

		[Fact]
		public void RemindersArePendingAndANotificationShowsOnlyWhileTheGameIsPaused()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				// Two updates pass before the alarms the game set at start are read.
				host.Frames(2);
				// Set at start, at the code's default timers (localReengageTimer1..3, in minutes).
				Assert.Equal(new double[] { 1620, 4500, 10800 }, host.Run(PendingReminderMinutes));

				var activity = host.Run(() => (Activity)Microsoft.Xna.Framework.Game.Activity);
				var lifecycle = new Instrumentation();
				// Pause and resume are called from the test thread, outside host.Run; only the
				// activity lookup runs on the game thread.
				lifecycle.CallActivityOnPause(activity);
				// Sending the first pending alarm's operation delivers the alarm. While the game
				// is paused, this posts the reminder notification.
				host.Run(() => AlarmManager.Pending[0].Operation.Send());
				var notification = NotificationManager.Posted[0];
				Assert.Equal("Parking Mania", notification.ContentTitle);
				Assert.Equal("A new level-of-the-day is now available. Complete it before it goes away!", notification.ContentText);

				lifecycle.CallActivityOnResume(activity);
				// Once resumed, sending the alarm again must leave the first posted notification
				// as the same object.
				host.Run(() => AlarmManager.Pending[0].Operation.Send());
				Assert.Same(notification, NotificationManager.Posted[0]);
				// A reminder that reached the game sets the three again, from now.
				host.Frames(2);
				Assert.Equal(new double[] { 1620, 4500, 10800 }, host.Run(PendingReminderMinutes));
			}
		}

		[Fact]
		public void OptionsSwitchesTurnTheRemindersAndVibrationOff()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				host.Run(() => MainMenu().FindChild<ButtonBase>("optionsBtn").Click());
				var options = host.Run(() => GE.UiSystem.CurrentRoot.FindChild("optionsMenu"));
				host.WaitUntil(() => options.IsVisible, "the options show");

				// The first click on the reminders switch clears every pending reminder; the
				// second click sets all three again.
				host.Run(() => options.FindChild<ButtonBase>("notifBtn").Click());
				host.Frames(2);
				Assert.Empty(host.Run(PendingReminderMinutes));
				host.Run(() => options.FindChild<ButtonBase>("notifBtn").Click());
				host.Frames(2);
				Assert.Equal(3, host.Run(PendingReminderMinutes).Length);

				// The device can vibrate, so the switch is listed; the call a lost life makes vibrates
				// while it is on, and not once it is off.
				var vibrations = DeviceVibrator.Vibrations.Count;
				host.Run(() => Vibrator.Instance.Vibrate());
				Assert.Equal(vibrations + 1, DeviceVibrator.Vibrations.Count);
				// With the vibration switch off, the next Vibrate call adds no entry.
				host.Run(() => options.FindChild<ButtonBase>("vibrationsBtn").Click());
				host.Run(() => Vibrator.Instance.Vibrate());
				Assert.Equal(vibrations + 1, DeviceVibrator.Vibrations.Count);
			}
		}

		[Fact]
		public void LosingALifeVibrates()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				host.Run(() => MainMenu().FindChild<Button>("playBtn").Click());
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "level 1 runs");
				// The first level's help pages (one OK each), then the car drives on into the wall ahead.
				Func<ButtonBase> ok = () => GameHost.All(GE.UiSystem.CurrentRoot).FirstOrDefault(w => w.Name == "okBtn" && GameHost.Shown(w)) as ButtonBase;
				// Returns the throttle bar only when no modal window is open and the bar and its
				// parents are visible.
				Func<Window> throttleBar = () => {
					var bar = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle")?.FindChild("throttleBar");
					return GE.UiSystem.CurrentRoot.GetModalWindow(true) == null && bar != null && GameHost.Shown(bar) ? bar : null;
				};
				// Clicks through help pages until no OK button is left and the controls show. The
				// 20 updates after each click give the next page time to arrive.
				while (true) {
					host.WaitUntil(() => GE.InputService.Enabled && (ok() != null || throttleBar() != null), "a help page or the car's controls");
					// The step returns whether an OK button was found and clicked; when none was,
					// the loop ends.
					if (!host.Run(() => { var b = ok(); b?.Click(); return b != null; }))
						break;
					host.Frames(20);
				}
				var vibrations = DeviceVibrator.Vibrations.Count;
				host.Run(() => {
					var bar = throttleBar();
					// Presses at the top centre of the bar, turning the bar's local point into a
					// UI point by subtracting GetLocalPoint(Vector2.Zero).
					GE.UiSystem.InjectTouch(1, TouchState.Pressed, new Vector2(bar.Width / 2, 0) - bar.GetLocalPoint(Vector2.Zero));
				});
				host.WaitUntil(() => DeviceVibrator.Vibrations.Count > vibrations, "a life is lost");
				// The first vibration recorded after the baseline must have the value 100.
				Assert.Equal(100, DeviceVibrator.Vibrations[vibrations]);
			}
		}
	}
}
