using System;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Text;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services;
using ParkingMania.Services.Crypt;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Profiles;
using Xunit;
using Path = System.IO.Path;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// The save: progress kept across a restart, older saves imported, a damaged save.
	/// </summary>
	[Collection("Game")]
	public class SaveTests
	{
		static readonly string[] SaveFiles = { "201.sav", "200.sav", "data/game.dat" };

		/// <summary>A data folder for the game, with no save in the storage the game reads.</summary>
		static string FreshHome()
		{
			string home = Guid.NewGuid().ToString("N");
			GameHost.UseDataHome(home);
			return home;
		}

		static IsolatedStorageFile Storage { get { return Ixrivan.Engine.Tools.FileStorage.RAMStorage; } }

		static void ClearSaves()
		{
			foreach (var file in SaveFiles)
				if (Storage.FileExists(file))
					Storage.DeleteFile(file);
		}

		static void WriteSave(string name, byte[] bytes)
		{
			if (Path.GetDirectoryName(name) != "")
				Storage.CreateDirectory(Path.GetDirectoryName(name));
			using (var stream = Storage.OpenFile(name, FileMode.Create))
				stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>The JSON save as the loaders read it: JSON, gzipped, then encrypted with the save key.</summary>
		static byte[] JsonSave(string json)
		{
			var file = new MemoryStream();
			using (var crypt = new CryptStream(file, CryptMode.Crypt, 1843160619ul))
			using (var gzip = new GZipStream(crypt, CompressionMode.Compress, true))
			using (var writer = new StreamWriter(gzip))
				writer.Write(json);
			return file.ToArray();
		}

		static void Click(GameHost host, string menu, string button)
		{
			host.Run(() => {
				var btn = GE.UiSystem.CurrentRoot.FindChild(menu).FindChild(button) as ButtonBase;
				Assert.True(btn != null && btn.IsVisible && btn.IsEnabled, button + " in " + menu + " can be tapped");
				btn.Click();
			});
		}

		[Fact]
		public void ProgressSurvivesARestart()
		{
			string home = FreshHome();
			try {
				using (var host = new GameHost(home)) {
					host.WaitForMainMenu();
					// As a finished level records itself and pays its award.
					host.Run(() => {
						DataService.Instance.Levels.AddOneLevel(new LevelData(1, 3, false));
						DataService.Instance.Levels.AddOneLevel(new LevelData(2, 5, true));
						MoneyService.Instance.IncMoney(1234);
					});
					Click(host, "mainMenu", "optionsBtn");
					host.WaitUntil(() => GE.UiSystem.CurrentRoot.FindChild("optionsMenu")?.IsVisible == true, "the options show");
					Click(host, "optionsMenu", "soundBtn");
					Assert.False(host.Run(() => DataService.Instance.Preferences.SoundsEnabled));
					Assert.Equal(0, host.Stop());
				}
				using (var host = new GameHost(home)) {
					host.WaitForMainMenu();
					host.Run(() => {
						Assert.Equal(1234, MoneyService.Instance.CurrentMoney);
						Assert.Equal(3, DataService.Instance.Levels[1].Stars);
						Assert.True(DataService.Instance.Levels[2].IsMedal);
						Assert.False(DataService.Instance.Preferences.SoundsEnabled);
						Assert.False(SoundService.Instance.IsEnabled);
					});
				}
			}
			finally {
				ClearSaves();
			}
		}

		[Fact]
		public void OlderSavesAreImported()
		{
			string home = FreshHome();
			try {
				// A version 200 save, read by the 201 loader; this one has no profiles, its items at the root.
				WriteSave("200.sav", JsonSave(@"{""saver.version"": 200, ""money.current_acc"": 5000,
					""levels.maxId"": 1, ""levels.1.stars"": 4, ""prefs.sound"": false}"));
				using (var host = new GameHost(home)) {
					host.WaitForMainMenu();
					host.Run(() => {
						Assert.Equal(200, ProfileManager.Instance.LoadedSaveGameVersion);
						Assert.Equal(5000, MoneyService.Instance.CurrentMoney);
						Assert.Equal(4, DataService.Instance.Levels[1].Stars);
						Assert.False(DataService.Instance.Preferences.SoundsEnabled);
					});
				}

				// The binary save of the first versions (data/game.dat, version "v197").
				ClearSaves();
				var bin = new MemoryStream();
				using (var w = new BinaryWriter(bin, Encoding.ASCII, true)) {
					w.Write("v197".ToCharArray());
					w.Write(2u);                            // levels: index, stars (6 = 5 and a medal), money
					w.Write(0u); w.Write(3u); w.Write(30000u);
					w.Write(1u); w.Write(6u); w.Write(40000u);
					w.Write(7u); w.Write(2u); w.Write(9u);  // coins, trailers parked, cars hit
					w.Write(true);                          // beep
					w.Write(false); w.Write(true); w.Write(false); w.Write(false); // golden car, packs 1-3
					w.Write(1);                             // extra lives bought
					w.Write(true);                          // ads removed
					w.Write(0); w.Write(0); w.Write(0u);    // ad intervals and time
				}
				WriteSave("data/game.dat", bin.ToArray());
				using (var host = new GameHost(home)) {
					host.WaitForMainMenu();
					host.Run(() => {
						var data = DataService.Instance;
						Assert.Equal(3, data.Levels[1].Stars);
						Assert.True(data.Levels[2].IsMedal);
						Assert.Equal(2, data.Levels.CompletedLevelsNumber);
						Assert.Equal(7, data.GameStats.CoinsCollected);
						Assert.Equal(1, data.Store.LivesBought);
						Assert.True(data.Store.RemoveAdsBought);
						Assert.True(GCS.LevelPackService.LevelPacks[GCS.LevelPackService.LevelPackIndex_IAP1].IsOpened);
						// The levels' money, less the first extra life's price.
						Assert.Equal(70000 - 50000, MoneyService.Instance.CurrentMoney);
					});
					Assert.Equal(0, host.Stop());
				}
				// From now on the progress is in the current save.
				Assert.True(Storage.FileExists("201.sav"));
			}
			finally {
				ClearSaves();
			}
		}

		[Fact]
		public void ADamagedSaveStartsAfresh()
		{
			string home = FreshHome();
			try {
				WriteSave("201.sav", Encoding.ASCII.GetBytes("not a save"));
				using (var host = new GameHost(home)) {
					host.WaitForMainMenu();
					host.Run(() => {
						Assert.Equal(0, MoneyService.Instance.CurrentMoney);
						Assert.Equal(0, DataService.Instance.Levels.CompletedLevelsNumber);
					});
					Assert.Equal(0, host.Stop());
				}
				// The exit save replaced it with one the game reads.
				var loader = new ParkingMania.Services.SaveGame.SaveGameJsonLoader201();
				Assert.True(loader.LoadFromStorage());
			}
			finally {
				ClearSaves();
			}
		}
	}
}
