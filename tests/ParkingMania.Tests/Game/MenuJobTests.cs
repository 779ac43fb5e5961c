using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Localization;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Model;
using ParkingMania.Services;
using ParkingMania.Services.Controls;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.States;
using Xunit;
using AndroidActivity = global::Android.App.Activity;
using AlarmManager = global::Android.App.AlarmManager;
using KeyEvent = global::Android.Views.KeyEvent;
using KeyEventActions = global::Android.Views.KeyEventActions;
using Keycode = global::Android.Views.Keycode;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// The menus' jobs, each reached from the main menu as a user reaches it: options, controls,
	/// language, help, statistics, ranks, achievements, credits, the debug menu and the Back key's
	/// quit dialog.
	/// </summary>
	[Collection("Game")]
	public class MenuJobTests
	{
		[Fact]
		public void OptionsControlsAndLanguageTakeEffectAndAreKeptAcrossARestart()
		{
			string dataHome;
			float precision;
			// MonoGame's player is one for the process: a game started before in this test process
			// may have left it playing, where a device starts with it stopped.
			Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
			using (var host = new GameHost()) {
				dataHome = host.DataHome;
				host.WaitForMainMenu();
				host.WaitUntil(() => MusicService.Instance.IsPlaying, "the menu music plays");
				host.WaitUntil(() => AlarmManager.Pending.Count == 3, "the reminders are set");

				Click(host, "mainMenu", "optionsBtn");
				host.WaitUntil(() => Shows("optionsMenu"), "the options show");
				foreach (var option in new[] { "musicBtn", "soundBtn", "vibrationsBtn", "notifBtn", "weatherBtn" })
					Click(host, "optionsMenu", option);
				host.WaitUntil(() => AlarmManager.Pending.Count == 0, "the reminders are cancelled");
				host.Run(() => {
					Assert.False(MusicService.Instance.IsPlaying);
					Assert.False(SoundService.Instance.IsEnabled);
					var vibrations = global::Android.OS.Vibrator.Vibrations.Count;
					Vibrator.Instance.Vibrate();
					Assert.Equal(vibrations, global::Android.OS.Vibrator.Vibrations.Count);
					Assert.False(LocalNotifications.Instance.IsEnabled);
					Assert.False(DataService.Instance.Preferences.IsWeatherAvailable);
				});

				Click(host, "optionsMenu", "controlsBtn");
				host.WaitUntil(() => Shows("controlsMenu"), "the controls show");
				Tap(host, "controlsMenu", "Accelerometer");
				// A touch a quarter along the sensitivity bar sets the sensitivity.
				host.Run(() => {
					var bar = Visible(GE.UiSystem.CurrentRoot, "sensBar");
					var point = bar.GetWorldPoint(new Vector2(bar.Width / 4, bar.Height / 2));
					GE.UiSystem.InjectTouch(1, TouchState.Pressed, point);
					GE.UiSystem.InjectTouch(1, TouchState.Released, point);
				});
				precision = host.Run(() => DataService.Instance.Preferences.AccelerometerPrecision);
				Assert.InRange(precision, 0.1f, 0.4f);
				Tap(host, "controlsMenu", "Steering wheel");
				Click(host, "controlsMenu", "degreesButton");
				Tap(host, "controlsMenu", "Wheel on left");
				Tap(host, "controlsMenu", "Manual");
				host.Run(() => {
					var prefs = DataService.Instance.Preferences;
					Assert.Equal(ControlsType.RotatingWheel, prefs.ControlType);
					Assert.False(prefs.IsRotWheel1080Degrees);
					Assert.True(prefs.ControlsFlipped);
					Assert.Equal(ThrottleType.Drag, prefs.ThrottleType);
				});
				Assert.NotNull(host.Run(() => ButtonShowing(GE.UiSystem.CurrentRoot.FindChild("controlsMenu"), "Wheel on right")));
				Assert.NotNull(host.Run(() => ButtonShowing(GE.UiSystem.CurrentRoot.FindChild("controlsMenu"), "Automatic")));
				PressBack(host);
				host.WaitUntil(() => Shows("optionsMenu"), "back on the options");

				// Choosing French reloads the menus with the French strings.
				var menu = host.Run(() => GE.UiSystem.CurrentRoot);
				Click(host, "optionsMenu", "langBtn");
				host.WaitUntil(() => Shows("languageMenu"), "the languages show");
				Tap(host, "languageMenu", "Français");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.MenuController && GE.UiSystem.CurrentRoot != menu
					&& Shows("mainMenu"), "the menus are reloaded");
				Assert.Equal("Jouer", host.Run(() => ((Button)GE.UiSystem.CurrentRoot.FindChild("playBtn")).Text));

				// Every language the menu offers loads with strings of its own.
				host.Run(() => {
					var offered = ((MenuWindow)GE.UiSystem.CurrentRoot.FindChild("languageMenu")).GuiMenuItems.SelectMany(row => row).Select(button => (Locale)button.Tag).ToList();
					Assert.Equal(15, offered.Count);
					foreach (var locale in offered.Where(l => l != Locale.Auto && l != Locale.English)) {
						GE.LocalizationService.Load("content/locales/localization.json", locale);
						Assert.Equal(locale, GE.LocalizationService.EffectiveLocale);
						Assert.NotEqual("Play", GE.LocalizationService.GetTranslation("Play"));
						Assert.NotEqual("Quit the game?", GE.LocalizationService.GetTranslation("Quit the game?"));
					}
					// A phone set to Colombian Spanish gets the Colombian strings when the language is automatic.
					var culture = System.Globalization.CultureInfo.CurrentUICulture;
					System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("es-CO");
					GE.LocalizationService.Load("content/locales/localization.json", Locale.Auto);
					System.Globalization.CultureInfo.CurrentUICulture = culture;
					Assert.Equal(Locale.esCO, GE.LocalizationService.EffectiveLocale);
					GE.LocalizationService.Load("content/locales/localization.json", Locale.French);
				});
				Assert.Equal(0, host.Stop());
			}

			using (var host = new GameHost(dataHome)) {
				host.WaitForMainMenu();
				host.Frames(10);
				host.Run(() => {
					Assert.Equal(Locale.French, GE.LocalizationService.EffectiveLocale);
					Assert.Equal("Jouer", ((Button)GE.UiSystem.CurrentRoot.FindChild("playBtn")).Text);
					Assert.False(MusicService.Instance.IsPlaying);
					Assert.False(SoundService.Instance.IsEnabled);
					Assert.False(LocalNotifications.Instance.IsEnabled);
					Assert.Empty(AlarmManager.Pending);
					var vibrations = global::Android.OS.Vibrator.Vibrations.Count;
					Vibrator.Instance.Vibrate();
					Assert.Equal(vibrations, global::Android.OS.Vibrator.Vibrations.Count);
					var options = GE.UiSystem.CurrentRoot.FindChild("optionsMenu");
					foreach (var option in new[] { "musicBtn", "soundBtn", "vibrationsBtn", "notifBtn", "weatherBtn" })
						Assert.False(((CheckButton)options.FindChild(option)).IsChecked, option);
					var prefs = DataService.Instance.Preferences;
					Assert.False(prefs.IsWeatherAvailable);
					Assert.Equal(ControlsType.RotatingWheel, prefs.ControlType);
					Assert.False(prefs.IsRotWheel1080Degrees);
					Assert.True(prefs.ControlsFlipped);
					Assert.Equal(ThrottleType.Drag, prefs.ThrottleType);
					Assert.Equal(precision, prefs.AccelerometerPrecision);
				});

				// The first Play starts level 1, which opens with its help pages; its car controls are
				// built from the preferences.
				Click(host, "mainMenu", "playBtn");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "level 1 runs", TimeSpan.FromSeconds(30));
				Assert.Equal(new[] { "accelHelp", "alternativeSteerHelp", "medalsHelp" }, CloseHelpPages(host));
				host.Run(() => {
					var root = GE.UiSystem.CurrentRoot;
					var wheel = root.FindChild("rotatingWheelControl");
					Assert.True(wheel.IsVisible);
					Assert.True(wheel.X >= PlatformPreferences.MenuWidth / 2, "the wheel is on the right");
					Assert.False(root.FindChild("dragWheelControl").IsVisible);
					Assert.True(root.FindChild("DragThrottle").IsVisible);
					Assert.False(root.FindChild("StandardThrottle").IsVisible);
					var input = Field(host.Game.GameController, "_carInputController");
					Assert.Equal(MathHelper.Pi, (float)Field(Field(input, "_rotWheel"), "_maxAngle"));
					Assert.Equal(precision, ((AccelerometerWheel)Field(input, "_accelWheel")).Precision);
					Assert.False(MusicService.Instance.IsPlaying);
				});
				Assert.Equal(0, host.Stop());
			}
		}

		[Fact]
		public void PlayUnlocksAchievementsAndARankThatTheRankAndStatisticsMenusShow()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				Click(host, "mainMenu", "playBtn");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "level 1 runs", TimeSpan.FromSeconds(30));
				CloseHelpPages(host);

				// The pause menu of a debug build opens the debug menu too.
				Click(host, "game", "pauseBtn");
				Assert.Equal("GamePauseMenuWindow", host.Run(() => Modal()?.GetType().Name));
				Click(host, "game", "debugBtn");
				Assert.IsType<DebugMenuWindow>(host.Run(() => Modal()));
				Tap(host, null, "PHYSICS DEBUG VIEW: OFF");
				PressBack(host);
				Assert.Equal("GamePauseMenuWindow", host.Run(() => Modal()?.GetType().Name));
				Tap(host, null, "Resume");
				Assert.Null(host.Run(() => Modal()));
				Updates(host, 3);

				// Half throttle drives the car into its parking spot, where it stops.
				Vector2 idle = Vector2.Zero;
				host.Run(() => {
					var bar = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle").FindChild("throttleBar");
					var pedal = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle").FindChild("throttlePedal");
					idle = pedal.GetWorldPoint(pedal.Size / 2);
					var half = bar.GetWorldPoint(new Vector2(bar.Width / 2, 0));
					half.Y = (half.Y + idle.Y) / 2;
					GE.UiSystem.InjectTouch(1, TouchState.Pressed, half);
				});
				host.WaitUntil(() => host.Level.CurrentPlayerCar.Position.X * 20 > 1080, "the car is at its spot");
				host.Run(() => {
					GE.UiSystem.InjectTouch(1, TouchState.Moved, idle);
					GE.UiSystem.InjectTouch(1, TouchState.Released, idle);
				});

				// The level's end shows what the play unlocked, one window after another.
				var shown = new List<string>();
				host.WaitUntil(() => Modal() is InfoWindowsQueue, "the level's end shows what it unlocked");
				while (host.Run(() => Modal() is InfoWindowsQueue)) {
					host.WaitUntil(() => GE.InputService.Enabled, "the window has slid in");
					host.Run(() => {
						var ok = Visible(Modal(), "okBtn");
						if (ok != null) {
							shown.Add(ok.Parent.Name);
							((ButtonBase)ok).Click();
						}
					});
					Updates(host, 1);
				}
				var rank = host.Run(() => GCS.RankService.CurrentRank);
				Assert.True(rank.RankNum > 1, "a rank was earned");
				var unlocked = host.Run(() => GCS.AchievementService.Achievements.Where(a => a.IsUnlocked).Select(a => "achWnd" + a.Name).ToList());
				Assert.Contains("achWndlevelComplete1", unlocked);
				Assert.Equal(unlocked.Concat(new[] { "rankAdvencedWnd" + rank.Name }), shown);
				var achievements = host.Run(() => unlocked.Count + " / " + GCS.AchievementService.AchievementNum);

				// Back in the menus, the first visit to the levels menu walks through the rank help,
				// the rank menu and the statistics help to the statistics.
				Tap(host, null, "Menu");
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.MenuController && Modal() is RankHelpMenu, "the rank help shows", TimeSpan.FromSeconds(30));
				host.Run(() => ((ButtonBase)Visible(Modal(), "rankBtn")).Click());
				host.Run(() => {
					Assert.IsType<RankMenuWindow>(Modal());
					Assert.NotNull(Descendants(Modal()).OfType<Label>().FirstOrDefault(label => label.Text == rank.Name));
					((ButtonBase)Visible(Modal(), "okBtn")).Click();
				});
				// At the top rank the rank menu still builds.
				host.Run(() => {
					var currentRank = typeof(RankService).GetProperty("CurrentRank");
					currentRank.SetValue(GCS.RankService, GCS.RankService.Ranks.Last());
					var top = new RankMenuWindow();
					currentRank.SetValue(GCS.RankService, rank);
					Assert.NotNull(Descendants(top).OfType<Label>().FirstOrDefault(label => label.Text == GCS.RankService.Ranks.Last().Name));
				});
				host.Run(() => {
					Assert.IsType<StatsHelpWindow>(Modal());
					Descendants(Modal()).OfType<LevelsProgressButton>().Single().Click();
				});
				host.Run(() => {
					Assert.True(Shows("statsMenu"));
					Assert.Equal("1", StatisticsValue("Levels completed"));
					Assert.Equal(achievements, StatisticsValue("Achievements unlocked"));
				});

				// The statistics from the options show the same.
				PressBack(host);
				Assert.True(host.Run(() => Shows("levelsMenu")));
				PressBack(host);
				Click(host, "mainMenu", "optionsBtn");
				Click(host, "optionsMenu", "statsBtn");
				host.Run(() => {
					Assert.True(Shows("statsMenu"));
					Assert.Equal("1", StatisticsValue("Levels completed"));
					Assert.Equal(achievements, StatisticsValue("Achievements unlocked"));
				});
				Assert.Equal(0, host.Stop());
			}
		}

		[Fact]
		public void HelpCreditsDebugMenuAndTheBackKeysQuitDialog()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				Click(host, "mainMenu", "optionsBtn");
				host.WaitUntil(() => Shows("optionsMenu"), "the options show");

				// Help: the help pages one after another, each closed by its OK.
				Click(host, "optionsMenu", "helpBtn");
				Assert.Equal(new[] { "accelHelp", "alternativeSteerHelp", "medalsHelp", "magGlassInAppHelp" }, CloseHelpPages(host));
				Assert.True(host.Run(() => Shows("optionsMenu")));

				// A label with no text yet fades and is copied.
				host.Run(() => {
					var empty = new Label("supafont_18.fnt", "");
					empty.Alpha = 0.5f;
					Assert.Equal("", ((Label)empty.Clone()).Text);
				});

				// Credits: each link opens its page through the platform's VIEW intent.
				Click(host, "optionsMenu", "creditsBtn");
				host.WaitUntil(() => Shows("creditsMenu"), "the credits show");
				foreach (var link in new[] { "End User License Agreement", "Terms of Service", "Privacy & Cookie Policy" })
					Tap(host, "creditsMenu", link);
				Assert.Equal(3, host.Output.Split('\n').Count(line => line.Contains("START Intent { act=android.intent.action.VIEW dat=http://tos.ea.com/legalapp/")));
				PressBack(host);
				Assert.True(host.Run(() => Shows("optionsMenu")));
				PressBack(host);
				Assert.True(host.Run(() => Shows("mainMenu")));

				// The debug menu of a debug build and its screens, each left by its BACK.
				Click(host, "mainMenu", "debugBtn");
				var debugMenu = host.Run(() => Modal());
				Assert.IsType<DebugMenuWindow>(debugMenu);
				foreach (var screen in new[] { "achsBtn", "ranksBtn", "tipsBtn", "performanceBtn", "adsBtn", "labelsTestBtn" }) {
					host.Run(() => ((ButtonBase)debugMenu.FindChild(screen)).Click());
					host.Run(() => {
						Assert.NotSame(debugMenu, Modal());
						((ButtonBase)Visible(Modal(), "backBtn")).Click();
						Assert.Same(debugMenu, Modal());
					});
				}
				// The performance screen's FPS overlay draws with the debug font.
				host.Run(() => ((ButtonBase)debugMenu.FindChild("performanceBtn")).Click());
				host.Run(() => ((ButtonBase)Visible(Modal(), "toggleFpsBtn")).Click());
				Updates(host, 3);
				host.Run(() => ((ButtonBase)Visible(Modal(), "toggleFpsBtn")).Click());
				host.Run(() => ((ButtonBase)Visible(Modal(), "backBtn")).Click());
				PressBack(host);
				Assert.Null(host.Run(() => Modal()));

				// The Back key on the main menu asks to quit: No stays, Yes finishes the activity and
				// the program ends.
				PressBack(host);
				Assert.IsType<QuitGameWindow>(host.Run(() => Modal()));
				Tap(host, null, "No");
				Assert.Null(host.Run(() => Modal()));
				PressBack(host);
				host.Run(() => {
					Assert.IsType<QuitGameWindow>(Modal());
					ButtonShowing(Modal(), "Yes").Click();
					Assert.True(((AndroidActivity)Microsoft.Xna.Framework.Game.Activity).IsFinishing);
				});
				Assert.Equal(0, host.Stop());
				Assert.Contains("onDestroy begin, IsFinishing=True", host.Output);
			}
		}

		/// <summary>Closes the open help window's pages one after another by their OK; returns their names.</summary>
		static List<string> CloseHelpPages(GameHost host)
		{
			var pages = new List<string>();
			while (host.Run(() => Modal() is HelpWindow)) {
				host.WaitUntil(() => GE.InputService.Enabled, "the page has slid in");
				pages.Add(host.Run(() => {
					var ok = (ButtonBase)Visible(Modal(), "okBtn");
					ok.Click();
					return ok.Parent.Name;
				}));
				host.WaitUntil(() => GE.InputService.Enabled, "the page has slid out");
			}
			return pages;
		}

		/// <summary>The value the statistics menu shows beside <paramref name="name"/>.</summary>
		static string StatisticsValue(string name)
		{
			var label = Descendants(GE.UiSystem.CurrentRoot.FindChild("statsMenu")).OfType<Label>().First(l => l.Text == name);
			return label.Parent.Children.OfType<Label>().Last().Text;
		}

		static bool Shows(string menu)
		{
			return GE.UiSystem.CurrentRoot?.FindChild(menu)?.IsVisible == true;
		}

		static Window Modal()
		{
			return GE.UiSystem.CurrentRoot.GetModalWindow(true);
		}

		/// <summary>Taps the named button of the named menu (or of the root window of that name).</summary>
		static void Click(GameHost host, string menu, string button)
		{
			host.Run(() => {
				var root = GE.UiSystem.CurrentRoot;
				var btn = Visible(root.Name == menu ? root : root.FindChild(menu), button) as ButtonBase;
				Assert.True(btn != null && btn.IsVisible && btn.IsEnabled, button + " shows in " + menu);
				btn.Click();
			});
		}

		/// <summary>Taps the button that shows <paramref name="caption"/> in the named menu, or in the open modal window.</summary>
		static void Tap(GameHost host, string menu, string caption)
		{
			host.Run(() => {
				var btn = ButtonShowing(menu == null ? Modal() : GE.UiSystem.CurrentRoot.FindChild(menu), caption);
				Assert.True(btn != null && btn.IsEnabled, caption + " shows in " + menu);
				btn.Click();
			});
		}

		/// <summary>The visible button under <paramref name="window"/> whose text, or whose label, is <paramref name="caption"/>.</summary>
		static ButtonBase ButtonShowing(Window window, string caption)
		{
			foreach (var btn in Descendants(window).OfType<ButtonBase>()) {
				if (!btn.IsVisible)
					continue;
				if (btn is Button b && b.Text == caption)
					return btn;
				if (btn.Children.OfType<Label>().Any(label => label.Text == caption))
					return btn;
			}
			return null;
		}

		/// <summary>The visible window of that name under <paramref name="window"/>, nearest first.</summary>
		static Window Visible(Window window, string name)
		{
			return Descendants(window).FirstOrDefault(w => w.Name == name && w.IsVisible);
		}

		static IEnumerable<Window> Descendants(Window window)
		{
			var level = new List<Window>(window.Children);
			while (level.Count != 0) {
				foreach (var w in level)
					yield return w;
				level = level.SelectMany(w => w.Children).ToList();
			}
		}

		/// <summary>Presses and releases the device's Back key, as Android hands it to the activity.</summary>
		static void PressBack(GameHost host)
		{
			host.Run(() => Microsoft.Xna.Framework.Game.Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back)));
			Updates(host, 2);
			host.Run(() => Microsoft.Xna.Framework.Game.Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back)));
			Updates(host, 2);
		}

		/// <summary>Lets the game make <paramref name="count"/> more updates (test steps may run several to an update).</summary>
		static void Updates(GameHost host, int count)
		{
			var updates = 0;
			Action<GameTime> counter = gameTime => updates++;
			host.Run(() => UpdateService.Instance.Updated += counter);
			host.WaitUntil(() => updates >= count, count + " updates");
			host.Run(() => UpdateService.Instance.Updated -= counter);
		}

		static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}
	}
}
