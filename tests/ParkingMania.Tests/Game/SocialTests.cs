using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Data;
using ParkingMania.Services.Leaderboards;
using ParkingMania.States;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using TouchState = Ixrivan.Engine.Services.Input.TouchState;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// Facebook, Google Play Games, the friends ranking, sharing and rating, from the menus to the
	/// SDK bindings on the Android stand-in, whose SDKs answer as a device where nobody signs in and
	/// whose user meets the age check's criteria.
	/// </summary>
	[Collection("Game")]
	public class SocialTests
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>Taps the shown button of that name inside <paramref name="parent"/>.</summary>
		static void Click(Window parent, string name)
		{
			var button = GameHost.All(parent).OfType<ButtonBase>().FirstOrDefault(b => b.Name == name && b.IsVisible);
			Assert.True(button != null, "a shown " + name + " in " + parent.Name);
			Assert.True(button.IsEnabled, name + " can be tapped");
			button.Click();
		}

		static Window Find(string name)
		{
			return GE.UiSystem.CurrentRoot.FindChild(name);
		}

		/// <summary>LeaderboardService's Google Play Games backend (the service is internal to the game).</summary>
		static GoogleGames GoogleGamesBackend()
		{
			var service = typeof(Terms).Assembly.GetType("ParkingMania.Services.Leaderboards.LeaderboardService");
			var instance = service.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
			return (GoogleGames)service.GetField("_leaderboard", Private).GetValue(instance);
		}

		static RenlaRex.Android.GoogleGames GoogleGamesSdk()
		{
			return (RenlaRex.Android.GoogleGames)typeof(GoogleGames).GetField("_native", Private).GetValue(GoogleGamesBackend());
		}

		/// <summary>What the game writes with Trace while it is alive.</summary>
		sealed class TraceLog : IDisposable
		{
			readonly StringWriter _text = new StringWriter();
			readonly TextWriter _writer;
			readonly TextWriterTraceListener _listener;

			public TraceLog()
			{
				// The synchronized writer locks itself on each write (the game writes from its own threads).
				_writer = TextWriter.Synchronized(_text);
				_listener = new TextWriterTraceListener(_writer);
				Trace.Listeners.Add(_listener);
			}

			public string Text
			{
				get {
					lock (_writer)
						return _text.ToString();
				}
			}

			public void Dispose()
			{
				Trace.Listeners.Remove(_listener);
			}
		}

		/// <summary>Level 1: through its help pages, then the throttle held until the car is in its spot.</summary>
		static void ParkInLevel1(GameHost host)
		{
			host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController && host.Level != null, "level 1 runs");
			host.WaitUntil(() => {
				var ok = GameHost.All(GE.UiSystem.CurrentRoot).OfType<ButtonBase>().FirstOrDefault(b => b.Name == "okBtn" && GameHost.Shown(b));
				if (ok != null && GE.InputService.Enabled)
					ok.Click();
				return GE.UiSystem.CurrentRoot.GetModalWindow() == null && !host.Level.IsPaused;
			}, "the help pages are closed");
			Vector2 idle = Vector2.Zero;
			host.Run(() => {
				var pedal = Find("StandardThrottle").FindChild("throttlePedal");
				var bar = Find("StandardThrottle").FindChild("throttleBar");
				idle = pedal.GetWorldPoint(pedal.Size / 2);
				var forward = bar.GetWorldPoint(new Vector2(bar.Width / 2, 0));
				GE.UiSystem.InjectTouch(1, TouchState.Pressed, new Vector2(forward.X, (forward.Y + idle.Y) / 2));
			});
			host.WaitUntil(() => host.Level.CurrentPlayerCar.Position.X * 20 > 1080, "the car reaches its spot");
			host.Run(() => {
				GE.UiSystem.InjectTouch(1, TouchState.Moved, idle);
				GE.UiSystem.InjectTouch(1, TouchState.Released, idle);
			});
			host.WaitUntil(() => host.Level.State == ParkingMania.Model.LevelState.Finished, "level 1 is finished");
		}

		[Fact]
		public void FacebookSignInFromTheSocialWindowAsksTheSdkAndShowsSignedOut()
		{
			using (var trace = new TraceLog())
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				host.Run(() => Click(Find("mainMenu"), "socialButton"));
				host.WaitUntil(() => Find("SocialWindow")?.IsVisible == true, "the social window shows");
				host.Run(() => Click(Find("SocialWindow").FindChild("FbLoginButton"), "loginButton"));
				host.WaitUntil(() => Find("FbLoginWindow")?.IsVisible == true, "Connect to Facebook? shows");
				// Connect: the button the window selects first.
				host.Tap(host.Run(() => (Window)((IGuiMenuBase)Find("FbLoginWindow")).GuiMenuItem));

				host.WaitUntil(() => Find("FbLoginWindow") == null
					&& GameHost.All(Find("SocialWindow").FindChild("FbLoginButton")).OfType<Button>().Any(b => b.IsVisible && b.Text == "Sign in"),
					"the Facebook button offers Sign in again");
				Assert.Contains("FacebookService._Login OpenActiveSession=True", trace.Text);
				host.Run(() => {
					Assert.False(FacebookService.Instance.IsSessionOpen);
					Assert.False(FbSync.Instance.IsAuthenticated);
				});
				// Nobody signed in: FbSync sends nothing to the sync server.
				Assert.DoesNotContain(FbSync.UrlPrefix + "/fb_", trace.Text);
				Assert.Equal(0, host.Stop());
			}
		}

		[Fact]
		public void GooglePlayGamesSignInPromptAtMenuStartAndTheSignInButtonGoToTheSdk()
		{
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				// The menu's first render starts the sign-in with its prompt: the SDK is set up, and
				// nobody is signed in.
				host.WaitUntil(() => GoogleGamesSdk() != null, "the Play Games SDK is set up");
				host.WaitUntil(() => GoogleGamesBackend().IsAuthenticated == false && typeof(GoogleGames).GetField("_tcsAuthenticateWithUI", Private).GetValue(GoogleGamesBackend()) == null, "the first sign-in has ended");

				host.Run(() => Click(Find("mainMenu"), "socialButton"));
				host.WaitUntil(() => Find("SocialWindow")?.IsVisible == true, "the social window shows");
				var button = host.Run(() => Find("SocialWindow").FindChild("GooglePlusLoginButton"));
				var signIn = host.Run(() => GameHost.All(button).OfType<Button>().Single(b => b.IsVisible));
				Assert.Equal("Sign in", signIn.Text);
				host.Tap(signIn);
				// Waiting for the SDK: dots instead of the buttons.
				host.Run(() => Assert.DoesNotContain(GameHost.All(button).OfType<Button>(), b => b.IsVisible));
				host.WaitUntil(() => GameHost.All(button).OfType<Button>().SingleOrDefault(b => b.IsVisible)?.Text == "Sign in", "the sign-in ends, not signed in");
				Assert.False(host.Run(() => GoogleGamesBackend().IsAuthenticated));
				Assert.Equal(0, host.Stop());
			}
		}

		[Fact]
		public void FriendsRankingShowsThePlayerAmongTheFakeRivals()
		{
			var home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "parkingmania-tests-" + Guid.NewGuid().ToString("N"));
			// The first Play of a new player goes straight into level 1; the next start's Play opens the levels menu.
			using (var host = new GameHost(home)) {
				host.WaitForMainMenu();
				host.Run(() => Click(Find("mainMenu"), "playBtn"));
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "level 1 runs");
				Assert.Equal(0, host.Stop());
			}
			using (var host = new GameHost(home)) {
				host.WaitForMainMenu();
				host.Run(() => Click(Find("mainMenu"), "playBtn"));
				host.WaitUntil(() => Find("levelsMenu")?.IsVisible == true, "the levels menu shows");
				var names = host.Run(() => GameHost.All(Find("levelsMenu")).OfType<FriendWithLevelsAndMedalsFragment>()
					.Where(p => p.IsVisible)
					.Select(p => ((Label)p.Children.First(c => c is Label)).Text).ToList());
				Assert.Equal(new[] { "1. Driver...", "2. Driver...", "3. Driver...", "4. Driver...", "5. Me" }, names.OrderBy(n => n));
				Assert.Equal(0, host.Stop());
			}
		}

		[Fact]
		public void LikeLinkOpensTheFacebookPageAndStatisticsOfferNoSharing()
		{
			var likeVisible = typeof(MainMenuWindow).GetField("_isFbLikeButtonVisible", BindingFlags.NonPublic | BindingFlags.Static);
			try {
				using (var host = new GameHost()) {
					host.WaitForMainMenu();
					host.Run(() => Click(Find("mainMenu"), "likeBtn"));
					Assert.Contains("START Intent { act=android.intent.action.VIEW dat=http://facebook.com/parkingmaniagame }", host.Output);
					host.Run(() => Assert.False(Find("mainMenu").FindChild("likeBtn").IsVisible));

					// The registered ShareService has no sharer on Android: no share button.
					host.Run(() => Click(Find("mainMenu"), "optionsBtn"));
					host.WaitUntil(() => Find("optionsMenu")?.IsVisible == true, "the options menu shows");
					host.Run(() => Click(Find("optionsMenu"), "statsBtn"));
					host.WaitUntil(() => Find("statsMenu")?.IsVisible == true, "statistics show");
					host.Run(() => Assert.Null(Find("statsMenu").FindChild("bragBtn")));
					Assert.Equal(0, host.Stop());
				}
			}
			finally {
				// The button stays hidden for the rest of the process; a later start in this test
				// process is a new launch of the app.
				likeVisible.SetValue(null, true);
			}
		}

		[Fact]
		public void RateWindowOnTheTenthCompletedLevelOpensTheStoreThroughPlatformCommands()
		{
			using (var trace = new TraceLog())
			using (var host = new GameHost()) {
				host.WaitForMainMenu();
				host.Run(() => Click(Find("mainMenu"), "playBtn"));
				// Nine levels completed before this one, as the end of each level counts them (set
				// after Play, which takes a new player with no completed level straight to level 1).
				host.Run(() => DataService.Instance.GameStats.LevelsCompleted = 9);
				ParkInLevel1(host);

				// The end-of-level queue (OK on each), then the rate window.
				host.WaitUntil(() => {
					if (Find("rateGameWnd")?.IsVisible == true)
						return true;
					var modal = GE.UiSystem.CurrentRoot.GetModalWindow();
					var ok = modal == null || !GE.InputService.Enabled ? null : GameHost.All(modal).OfType<ButtonBase>().FirstOrDefault(b => b.Name == "okBtn" && GameHost.Shown(b));
					if (ok != null)
						ok.Click();
					return false;
				}, "the rate window shows");
				host.Run(() => Assert.Equal(10, DataService.Instance.GameStats.LevelsCompleted));
				host.Run(() => GameHost.All(Find("rateGameWnd")).OfType<Button>().Single(b => b.Text == "Yes").Click());
				Assert.Contains("START Intent { act=android.intent.action.VIEW dat=market://details?id=com.zalrizo.parkingmania }", host.Output);
				host.Run(() => {
					Assert.Null(Find("rateGameWnd"));
					Assert.False(DataService.Instance.Preferences.IsNeedRateApp);
				});

				// Nobody signed in: the level's Facebook posts are dropped from the queue.
				Assert.Contains("FacebookService task PublishGraphAction completed: Failed", trace.Text);
				Assert.Equal(0, host.Stop());
			}
		}
	}
}
