using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Store;
using Xunit;

namespace ParkingMania.Tests.Game
{
	[Collection("Game")]
	public class StoreTests
	{
		/// <summary>Main menu → Store button.</summary>
		static StoreMenuWindow OpenStore(GameHost host)
		{
			host.WaitForMainMenu();
			host.Run(() => GE.UiSystem.CurrentRoot.FindChild<MainMenuWindow>("mainMenu").FindChild<Button>("storeBtn").Click());
			var store = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<StoreMenuWindow>("storeMenu"));
			host.WaitUntil(() => store.IsVisible, "the store shows");
			return store;
		}

		static void ClickStoreButton(GameHost host, StoreMenuWindow store, string name)
		{
			host.Run(() => store.FindChild<StoreButton>(name).Click());
		}

		/// <summary>The top modal window when it is the store's "please wait" blocker, else null (on the game thread).</summary>
		static Button ShownBlocker()
		{
			return GE.UiSystem.CurrentRoot.GetModalWindow(true) is Button b && b.Name == "InAppUIBlockerWindow" && b.IsVisible ? b : null;
		}

		static Button Blocker(GameHost host)
		{
			return host.Run(ShownBlocker);
		}

		/// <summary>
		/// Replaces the platform store with StoreFake, which answers as a paying store would, through
		/// StoreService's internal SetStore (for tests only).
		/// </summary>
		static void SetFakeStore(GameHost host, params ProductId[] products)
		{
			host.Run(() => {
				var fakeType = typeof(StoreService).Assembly.GetType("ParkingMania.Services.Store.StoreFake");
				var fake = Activator.CreateInstance(fakeType, products.Select(id => StoreService.Instance.GetInAppById(id)).ToList());
				typeof(StoreService).GetMethod("SetStore", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(StoreService.Instance, new[] { fake });
			});
		}

		/// <summary>
		/// Main menu → Play → levels menu → level 2, as a returning player (no first-launch
		/// shortcut to level 1). Level 2 has a coin and a red light on the way.
		/// </summary>
		static ParkingMania.Model.LevelModel StartLevel2(GameHost host, Action returningPlayer)
		{
			host.WaitForMainMenu();
			host.Run(() => {
				DataService.Instance.Preferences.IsFirstLaunch = false;
				returningPlayer();
			});
			host.Run(() => GE.UiSystem.CurrentRoot.FindChild<Button>("playBtn").Click());
			var levels = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<LevelsMenuWindow>("levelsMenu"));
			host.WaitUntil(() => levels.IsVisible, "the levels menu shows");
			host.Run(() => ((Button)GameHost.All(levels).First(w => w.Tag is int n && n == 2)).Click());
			host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "the level runs", TimeSpan.FromSeconds(30));
			host.Frames(10);
			return host.Level;
		}

		/// <summary>
		/// Drags the touch throttle lever from its idle point up by the given share of its bar, where
		/// it stays; 0 puts it back to idle. The idle point is taken at the first call, while the car
		/// still stands and the lever rests there.
		/// </summary>
		static void SetThrottle(GameHost host, ref Microsoft.Xna.Framework.Vector2? idle, float up)
		{
			var from = idle;
			idle = host.Run(() => {
				var pedal = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle").FindChild("throttlePedal");
				var bar = GE.UiSystem.CurrentRoot.FindChild("StandardThrottle").FindChild("throttleBar");
				var start = from ?? pedal.GetWorldPoint(new Microsoft.Xna.Framework.Vector2(pedal.Width / 2, pedal.Height / 2));
				var to = start - new Microsoft.Xna.Framework.Vector2(0, bar.Height * up);
				GE.UiSystem.InjectTouch(7, Ixrivan.Engine.Services.Input.TouchState.Pressed, start);
				GE.UiSystem.InjectTouch(7, Ixrivan.Engine.Services.Input.TouchState.Moved, to);
				GE.UiSystem.InjectTouch(7, Ixrivan.Engine.Services.Input.TouchState.Released, to);
				return start;
			});
		}

		[Fact]
		public void ExtraLifeIsBoughtWithCoinsInTheStoreAndKept()
		{
			string dataHome;
			using (var host = new GameHost()) {
				dataHome = host.DataHome;
				var store = OpenStore(host);

				// No coins: refused with the store's error alert, nothing taken or given.
				ClickStoreButton(host, store, "extraLifesBtn");
				host.Frames(2);
				Assert.Equal(0, host.Run(() => MoneyService.Instance.CurrentMoney));
				Assert.Equal(0, host.Run(() => DataService.Instance.Store.LivesBought));
				Assert.Contains("Purchase error", host.Output);

				// The first extra life costs purchase_cost_extralife_permanent1 (50 000) coins.
				host.Run(() => MoneyService.Instance.IncMoney(60000));
				ClickStoreButton(host, store, "extraLifesBtn");
				host.Frames(2);
				Assert.Equal(10000, host.Run(() => MoneyService.Instance.CurrentMoney));
				Assert.Equal(1, host.Run(() => DataService.Instance.Store.LivesBought));
				Assert.Equal(6, host.Run(() => DataService.Instance.MaximumCarLives));
				Assert.True(host.Run(() => store.FindChild<StoreButton>("extraLifesBtn").FindChild<Window>("extraCarPanel1").FindChild<Window>("extraCarBought").IsVisible));
				Assert.Null(Blocker(host));
			}

			using (var host = new GameHost(dataHome)) {
				host.WaitForMainMenu();
				Assert.Equal(10000, host.Run(() => MoneyService.Instance.CurrentMoney));
				Assert.Equal(1, host.Run(() => DataService.Instance.Store.LivesBought));
			}
		}

		[Fact]
		public void StorePurchasesOnTheAndroidStandInEndUnpaid()
		{
			using (var host = new GameHost()) {
				var store = OpenStore(host);
				host.Frames(10);
				// No prices arrive from the billing binding.
				Assert.Equal("Buy", host.Run(() => StoreService.Instance.GetPriceString(ProductId.GoldenCar)));
				// Google Play billing offers no restore.
				Assert.False(host.Run(() => store.FindChild("restoreBtn") != null));

				// Billing answers the purchase as one that did not go through: the wait ends by
				// itself and nothing is bought.
				Assert.NotNull(host.Run(() => {
					store.FindChild<StoreButton>("doubleCoinsBtn").Click();
					return ShownBlocker();
				}));
				host.WaitUntil(() => ShownBlocker() == null, "the purchase is answered", TimeSpan.FromSeconds(10));
				Assert.False(host.Run(() => DataService.Instance.Store.DoubleCoinsBought));
				Assert.False(host.Run(() => store.FindChild<StoreButton>("doubleCoinsBtn") is StoreBoughtButton));

				// Store → Bank: a coin pack gives no coins either.
				host.Run(() => store.FindChild<Button>("bankBtn").Click());
				var bank = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<BankMenuWindow>("bankMenu"));
				host.WaitUntil(() => bank.IsVisible, "the bank shows");
				host.Tap(host.Run(() => bank.FindChild<Button>("moneypack1Btn")));
				Assert.NotNull(Blocker(host));
				host.WaitUntil(() => ShownBlocker() == null, "the purchase is answered", TimeSpan.FromSeconds(10));
				Assert.Equal(0, host.Run(() => MoneyService.Instance.CurrentMoney));
			}
		}

		[Fact]
		public void BoughtLevelPackOpensItsLevels()
		{
			string dataHome;
			using (var host = new GameHost()) {
				var store = OpenStore(host);
				SetFakeStore(host, ProductId.LevelPack2);
				var levels = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<LevelsMenuWindow>("levelsMenu"));
				Func<int> packButtons = () => GameHost.All(levels).Count(w => w.Tag is ProductId id && id == ProductId.LevelPack2);
				Func<int> levelPlates = () => GameHost.All(levels).Count(w => w.Tag is int n && n >= 111 && n <= 160);
				Assert.Equal(1, host.Run(packButtons));
				Assert.Equal(0, host.Run(levelPlates));

				ClickStoreButton(host, store, "levelPack2Btn");
				host.Frames(2);
				Assert.NotNull(Blocker(host));
				// The store's answer removes the blocker.
				host.WaitUntil(() => ShownBlocker() == null, "the purchase is answered", TimeSpan.FromSeconds(10));

				Assert.True(host.Run(() => GCS.LevelPackService.IsLevelOpened(111) && GCS.LevelPackService.IsLevelOpened(160)));
				Assert.False(host.Run(() => GCS.LevelPackService.IsLevelOpened(171)));
				Assert.True(host.Run(() => store.FindChild<StoreButton>("levelPack2Btn") is StoreBoughtButton));
				Assert.Equal(0, host.Run(packButtons));
				Assert.Equal(50, host.Run(levelPlates));
				dataHome = host.DataHome;
			}

			// Kept: after a restart the pack is still open.
			using (var host = new GameHost(dataHome)) {
				host.WaitForMainMenu();
				Assert.True(host.Run(() => GCS.LevelPackService.IsLevelOpened(111)));
			}
		}

		[Fact]
		public void SpecialOfferBoughtGivesTheGoldenCarAndAllLevelPacks()
		{
			// The debug menu's "holiday" switch: the offer is shown on any day, not only at weekends.
			StoreData.IsForcedHoliday = true;
			try {
				using (var host = new GameHost()) {
					host.WaitForMainMenu();
					SetFakeStore(host, ProductId.All);
					var menu = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<MainMenuWindow>("mainMenu"));
					host.Run(() => menu.FindChild<Button>("specialOfferBtn").Click());
					var offer = host.Run(() => GE.UiSystem.CurrentRoot.GetModalWindow());
					Assert.Equal("specialOfferWnd", offer.Name);
					host.Run(() => GameHost.All(offer).OfType<Button>().Single(b => b.Text == "Buy").Click());
					host.Frames(2);
					Assert.NotNull(Blocker(host));
					host.WaitUntil(() => ShownBlocker() == null, "the purchase is answered", TimeSpan.FromSeconds(10));

					Assert.True(host.Run(() => DataService.Instance.Store.GoldenCarBought && DataService.Instance.Store.RemoveAdsBought));
					Assert.True(host.Run(() => GCS.LevelPackService.IsLevelOpened(61) && GCS.LevelPackService.IsLevelOpened(111) && GCS.LevelPackService.IsLevelOpened(171)));
					Assert.Null(host.Run(() => GE.UiSystem.CurrentRoot.GetModalWindow()));
					Assert.False(host.Run(() => menu.FindChild<Button>("specialOfferBtn").IsVisible));
				}
			}
			finally {
				StoreData.IsForcedHoliday = false;
			}
		}

		[Fact]
		public void MagnifyingGlassIsBoughtWithCoinsInALevel()
		{
			using (var host = new GameHost()) {
				// Who has used up the free magnifying glasses.
				var level = StartLevel2(host, () => DataService.Instance.MagGlassFreeCount = 0);
				var magGlassBtn = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<Button>("MagGlassBtn"));
				Func<Window> dialog = () => GE.UiSystem.CurrentRoot.GetModalWindow();
				Action buy = () => host.Run(() => ((Button)dialog().FindChild("priceLabel").Parent).Click());

				// 1 000 coins (purchase_cost_mglass_base) are needed; with none the purchase is refused
				// and the level goes on.
				host.Run(() => magGlassBtn.Click());
				Assert.Equal("magGlassDialog", host.Run(dialog).Name);
				buy();
				host.Frames(2);
				Assert.Null(host.Run(dialog));
				Assert.False(host.Run(() => level.IsPaused));
				Assert.Equal(0, host.Run(() => MoneyService.Instance.CurrentMoney));

				host.Run(() => MoneyService.Instance.IncMoney(1500));
				host.Run(() => magGlassBtn.Click());
				buy();
				host.Frames(2);
				Assert.Equal(500, host.Run(() => MoneyService.Instance.CurrentMoney));
				// The camera pans to the coin behind the game's input blocker.
				Assert.Equal("_blockerWnd", host.Run(dialog).Name);
			}
		}

		[Fact]
		public void LostLifeIsBoughtBackWithCoinsInALevel()
		{
			using (var host = new GameHost()) {
				// Who has seen the buy-life tutorial (its first lost life comes back free).
				var level = StartLevel2(host, () => DataService.Instance.Preferences.IsFirstTimeLoosingLife = false);
				var lives = typeof(ParkingMania.States.GameController).GetField("_carLivesCount", BindingFlags.NonPublic | BindingFlags.Instance);
				Func<int> livesCount = () => (int)lives.GetValue(host.Game.GameController);
				var buyLivesBtn = host.Run(() => GE.UiSystem.CurrentRoot.FindChild<Button>("buyLivesBtn"));
				Assert.False(host.Run(() => buyLivesBtn.IsVisible));

				// Running the red light costs a life; the HUD then offers to buy it back.
				Microsoft.Xna.Framework.Vector2? idle = null;
				SetThrottle(host, ref idle, 0.3f);
				host.WaitUntil(() => livesCount() == 4, "a life is lost", TimeSpan.FromSeconds(30));
				host.Run(() => MoneyService.Instance.IncMoney(4500));
				host.Run(() => buyLivesBtn.Click());
				var dialog = host.Run(() => GE.UiSystem.CurrentRoot.GetModalWindow());
				Assert.Equal("buyLifeDlg", dialog.Name);
				Assert.True(host.Run(() => level.IsPaused));
				// A life costs purchase_cost_extralife_base (4 000) coins.
				host.Run(() => ((Button)dialog.FindChild("priceLabel").Parent).Click());
				host.Frames(2);
				Assert.Equal(5, host.Run(livesCount));
				Assert.Equal(500, host.Run(() => MoneyService.Instance.CurrentMoney));
				Assert.Null(host.Run(() => GE.UiSystem.CurrentRoot.GetModalWindow()));
				Assert.False(host.Run(() => level.IsPaused));
			}
		}

		[Fact]
		public void DoubleCoinsBoughtInTheStoreDoubleTheLevelAward()
		{
			using (var host = new GameHost()) {
				var store = OpenStore(host);
				SetFakeStore(host, ProductId.DoubleCoins);
				ClickStoreButton(host, store, "doubleCoinsBtn");
				host.WaitUntil(() => DataService.Instance.Store.DoubleCoinsBought, "double coins are bought", TimeSpan.FromSeconds(10));
				host.Run(() => store.FindChild<Button>("storeBackBtn").Click());

				// First launch: Play starts level 1, whose help pages come first.
				host.Run(() => GE.UiSystem.CurrentRoot.FindChild<Button>("playBtn").Click());
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.GameController, "the level runs", TimeSpan.FromSeconds(30));
				var level = host.Level;
				while (host.Run(() => GE.UiSystem.CurrentRoot.GetModalWindow()) is Window help) {
					host.Run(() => GameHost.All(help).OfType<Button>().First(b => b.Name == "okBtn" && b.IsVisible).Click());
					host.Frames(20);
				}

				// Drive into the parking place (x 50..63) and stop there.
				Microsoft.Xna.Framework.Vector2? idle = null;
				SetThrottle(host, ref idle, 0.3f);
				host.WaitUntil(() => level.CurrentPlayerCar.Position.X >= 55.5f, "the car reaches the parking place");
				SetThrottle(host, ref idle, 0);
				host.WaitUntil(() => level.State == ParkingMania.Model.LevelState.Finished, "the level is finished");
				// The objective's 100 coins, doubled.
				host.WaitUntil(() => MoneyService.Instance.CurrentMoney == 200, "the award is paid");
			}
		}
	}
}
