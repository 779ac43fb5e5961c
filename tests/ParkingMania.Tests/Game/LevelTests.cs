using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Model;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.States;
using Xunit;
using Path = System.IO.Path;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// Levels 1 and 2 and the level of the day (content/parkingmanialevels/json_levels) played from the main menu, driven
	/// with the default controls: the standard throttle lever, touched as a finger does.
	/// </summary>
	[Collection("Game")]
	public class LevelTests
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		static Button ShownButton(string textOrName)
		{
			return GameHost.All(GE.UiSystem.CurrentRoot).OfType<Button>().FirstOrDefault(b => (b.Text == textOrName || b.Name == textOrName) && GameHost.Shown(b));
		}

		/// <summary>
		/// Taps a shown button once input is on (help pages slide in with input off). The click runs
		/// from the scheduler, as a tap comes from the input pass, not from inside the update event
		/// that the host runs its steps in.
		/// </summary>
		static void Tap(GameHost host, string textOrName)
		{
			host.WaitUntil(() => GE.InputService.Enabled && ShownButton(textOrName) != null, "the " + textOrName + " button shows");
			host.Run(() => {
				var button = ShownButton(textOrName);
				GE.SchedulerService.CallAfter(TimeSpan.Zero, () => button.Click());
			});
			host.Frames(2);
		}

		static Vector2 WorldPoint(Window window, Vector2 local)
		{
			return local - window.GetLocalPoint(Vector2.Zero);
		}

		/// <summary>The throttle lever's neutral point (the lever rests there while the car stands) and its top end.</summary>
		static Tuple<Vector2, Vector2> ThrottlePoints(GameHost host)
		{
			return host.Run(() => {
				var pedal = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle").FindChild("throttlePedal");
				var bar = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle").FindChild("throttleBar");
				return Tuple.Create(WorldPoint(pedal, pedal.Size / 2), WorldPoint(bar, new Vector2(bar.Width / 2, 0)));
			});
		}

		static float CarX(GameHost host)
		{
			return host.Run(() => host.Level.CurrentPlayerCar.Position.X * 20);
		}

		static int HudLives()
		{
			var hud = GE.UiSystem.CurrentRoot.FindChild("GameHudBarWindow");
			return Enumerable.Range(1, 8).Count(i => GameHost.Shown(hud.FindChild("life" + i)));
		}

		/// <summary>
		/// Main menu Play (the first launch goes straight to level 1), the three help pages, then
		/// the car is driven forward into the parking place and stopped there.
		/// </summary>
		static void ParkOnLevelOne(GameHost host)
		{
			Tap(host, "playBtn");
			host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "level 1 loads");
			for (int i = 0; i < 3; i++)
				Tap(host, "okBtn");
			host.WaitUntil(() => !host.Level.IsPaused, "the help closes and the level runs");
			Assert.Equal(1, DataService.Instance.CurrentLevel);
			Park(host);
		}

		/// <summary>Drives the car forward into level 1's parking place (every placeholder level has it too) and stops it there.</summary>
		static void Park(GameHost host)
		{
			var throttle = ThrottlePoints(host);
			var halfway = new Vector2(throttle.Item1.X, (throttle.Item1.Y + throttle.Item2.Y) / 2);
			host.Run(() => GE.UiSystem.InjectTouch(1, TouchState.Pressed, halfway));
			host.WaitUntil(() => host.Level.CurrentPlayerCar.Position.X * 20 > 1080, "the car drives into the parking place");
			host.Run(() => {
				GE.UiSystem.InjectTouch(1, TouchState.Moved, throttle.Item1);
				GE.UiSystem.InjectTouch(1, TouchState.Released, throttle.Item1);
			});
			host.WaitUntil(() => host.Level.State == LevelState.Finished, "the car stops in the parking place and the level finishes");
		}

		/// <summary>Closes the end-of-level pop-ups (achievements, rank) until Next, Restart and Menu show.</summary>
		static void WaitForLevelCompleteButtons(GameHost host)
		{
			host.WaitUntil(() => {
				if (ShownButton("Next") != null)
					return true;
				var ok = ShownButton("okBtn");
				if (ok != null && GE.InputService.Enabled)
					GE.SchedulerService.CallAfter(TimeSpan.Zero, () => ok.Click());
				return false;
			}, "the level complete buttons show");
		}

		/// <summary>Taps the help overlay's one button once it takes taps.</summary>
		static void TapHelp(GameHost host, string name)
		{
			Func<Button> button = () => {
				var modal = GE.UiSystem.CurrentRoot.GetModalWindow();
				return modal?.Name == name && GE.InputService.Enabled ? GameHost.All(modal).OfType<Button>().FirstOrDefault(b => b.IsEnabled && GameHost.Shown(b)) : null;
			};
			host.WaitUntil(() => button() != null, "the " + name + " help takes taps");
			host.Run(() => {
				var b = button();
				GE.SchedulerService.CallAfter(TimeSpan.Zero, () => b.Click());
			});
		}

		[Fact]
		public void LevelOfTheDayPaysItsBonusOnce()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				ParkOnLevelOne(host);
				WaitForLevelCompleteButtons(host);
				Tap(host, "Menu");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.MenuController && GameHost.Shown(GE.UiSystem.CurrentRoot.FindChild("levelsMenu")), "the levels menu shows");
				int level = host.Run(() => {
					// The day's level is picked at random among the open ones; levels 1 and 2 have help pages and traffic of their own.
					var service = GCS.LevelOfThDayService;
					if (service.CurrentLevelOfTheDay <= 2)
						typeof(LevelOfThDayService).GetProperty("CurrentLevelOfTheDay").SetValue(service, 3);
					return service.CurrentLevelOfTheDay;
				});
				int money = host.Run(() => MoneyService.Instance.CurrentMoney);

				host.Run(() => {
					var plate = GameHost.All(GE.UiSystem.CurrentRoot).OfType<Button>().Single(b => b.GetType().Name == "LevelOfTheDayButton");
					GE.SchedulerService.CallAfter(TimeSpan.Zero, () => plate.Click());
				});
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController && DataService.Instance.CurrentLevel == level
					&& host.Level.State == LevelState.Active, "the level of the day runs");
				// The first level of the day shows the golden car, then the magnifying glass, which looks for coins.
				TapHelp(host, "goldenCarHelpWnd");
				TapHelp(host, "magGlassHelpWnd");
				host.WaitUntil(() => GE.UiSystem.CurrentRoot.GetModalWindow() == null && !host.Level.IsPaused, "the level runs");
				Park(host);
				WaitForLevelCompleteButtons(host);
				host.Run(() => {
					Assert.Equal(money + 100 + 1000, MoneyService.Instance.CurrentMoney);
					Assert.Equal(1, GCS.LevelOfThDayService.LevelsFinishedNum);
				});

				Tap(host, "Restart");
				host.WaitUntil(() => host.Level.State == LevelState.Active && !host.Level.IsPaused && GE.UiSystem.CurrentRoot.GetModalWindow() == null, "the level runs again");
				Park(host);
				WaitForLevelCompleteButtons(host);
				host.Run(() => {
					Assert.Equal(level, DataService.Instance.CurrentLevel);
					Assert.Equal(money + 100 + 1000 + 100, MoneyService.Instance.CurrentMoney);
					Assert.Equal(1, GCS.LevelOfThDayService.LevelsFinishedNum);
				});
			}
		}

		[Fact]
		public void LevelOneIsParkedAndItsResultIsSaved()
		{
			string home = Path.Combine(Path.GetTempPath(), "parkingmania-tests-" + Guid.NewGuid().ToString("N"));
			int money;
			using (var host = new GameHost(home)) {
				host.WaitForMainMenu();
				money = host.Run(() => MoneyService.Instance.CurrentMoney);
				ParkOnLevelOne(host);

				host.WaitUntil(() => GE.UiSystem.CurrentRoot.GetModalWindow() is ParkingMania.Menu.GameWindows.LevelCompleteWindow, "the level complete window shows");
				var complete = host.Run(() => GE.UiSystem.CurrentRoot.GetModalWindow());
				WaitForLevelCompleteButtons(host);
				host.Run(() => {
					// No life lost: five stars and the stamp; the objective's 100 coins as the total.
					Assert.Equal(5, DataService.Instance.Levels[1].Stars);
					Assert.True(DataService.Instance.Levels[1].IsCompleted);
					Assert.True(GameHost.Shown(complete.FindChild("_imageStamp")));
					Assert.Contains(GameHost.All(complete).OfType<Label>(), l => l.Text == "100" && GameHost.Shown(l));
					Assert.Equal(money + 100, MoneyService.Instance.CurrentMoney);
				});

				Tap(host, "Menu");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.MenuController && GameHost.Shown(GE.UiSystem.CurrentRoot.FindChild("levelsMenu")), "the levels menu shows");
				host.Run(() => Assert.Contains(GameHost.All(GE.UiSystem.CurrentRoot).OfType<Button>(), b => 1.Equals(b.Tag) && b.GetType().Name == "LevelPlayedButton"));
				Assert.Equal(0, host.Stop());
			}
			using (var host = new GameHost(home)) {
				host.WaitForMainMenu();
				host.Run(() => {
					Assert.Equal(5, DataService.Instance.Levels[1].Stars);
					Assert.True(DataService.Instance.Levels[1].IsCompleted);
					Assert.Equal(money + 100, MoneyService.Instance.CurrentMoney);
				});
			}
		}

		[Fact]
		public void LevelTwoFinesTheRedLightCrashesIntoTrafficAndCollectsTheCoin()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				ParkOnLevelOne(host);
				WaitForLevelCompleteButtons(host);
				Tap(host, "Next");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController && DataService.Instance.CurrentLevel == 2
					&& host.Level.State == LevelState.Active && !host.Level.IsPaused, "level 2 runs");
				var stats = DataService.Instance.GameStats;
				int redLights = stats.RedTrafficLightFines, trafficHits = stats.TrafficCollisions;

				// Full throttle over the coin and through the light, red for the level's first 4 s.
				var throttle = ThrottlePoints(host);
				host.Run(() => GE.UiSystem.InjectTouch(1, TouchState.Pressed, throttle.Item2));
				host.WaitUntil(() => stats.RedTrafficLightFines == redLights + 1, "the red light is run");
				host.Run(() => {
					var hud = GE.UiSystem.CurrentRoot.FindChild("GameHudBarWindow");
					Assert.Equal(0, host.Level.CoinsLeftCount);
					Assert.Contains(GameHost.All(hud).OfType<Label>(), l => l.Text == "1 / 1");
					Assert.True(GameHost.Shown(hud.FindChild("_redLightImage")));
					// The fine costs a life; the first life lost opens the buy-a-life help.
					Assert.Equal(4, HudLives());
					Assert.IsType<BuyLifeHelpWindow>(GE.UiSystem.CurrentRoot.GetModalWindow());
				});
				// BuyLifeHelpWindow goes by the name magGlassHelpWnd.
				TapHelp(host, "magGlassHelpWnd");
				// Closing that help gives the life back.
				host.WaitUntil(() => !host.Level.IsPaused && HudLives() == 5, "the help closes and the level runs");

				// A traffic car comes down the road towards the standing car and stops short of it.
				host.WaitUntil(() => {
					var m = host.Level;
					var trafficService = typeof(LevelModel).GetProperty("TrafficService", Private).GetValue(m);
					var cars = ((IEnumerable<Bunch>)trafficService.GetType().GetField("_trafficCars", Private).GetValue(trafficService)).Select(b => b.GetPart<Vehicle>());
					float x = m.CurrentPlayerCar.Position.X * 20;
					return cars.Any(c => c.Position.X * 20 > x && c.Position.X * 20 < x + 250 && Math.Abs(c.RealSpeedSigned) < 0.05f);
				}, "a traffic car stops in front of the car");

				host.Run(() => GE.UiSystem.InjectTouch(1, TouchState.Pressed, throttle.Item2));
				host.WaitUntil(() => stats.TrafficCollisions == trafficHits + 1, "the car hits the traffic car");
				host.Run(() => {
					Assert.True(GameHost.Shown(GE.UiSystem.CurrentRoot.FindChild("crashSignWnd")));
					Assert.Equal(4, HudLives());
					Assert.True(host.Level.IsPaused);
				});
				host.WaitUntil(() => GE.UiSystem.CurrentRoot.FindChild("crashSignWnd") == null && !host.Level.IsPaused, "the crash sign goes and the level runs again");
			}
		}
	}
}
