/*
 * Boots the game in a host, waits until the menu controller runs and the main menu is visible,
 * then expects Stop to return 0.
 */
using Ixrivan.Engine;
using ParkingMania.Menu.MenuWindows;
using Xunit;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// The shared "Game" collection keeps xUnit from running these tests in parallel with the other
	/// tests in that collection.
	/// </summary>
	[Collection("Game")]
	public class StartTests
	{
		[Fact]
		public void StartsOnTheMainMenuAndExitsCleanly()
		{
			using (var host = new GameHost()) {
				host.WaitUntil(() => GE.ControllerService.CurrentController == host.Game.MenuController, "the menu controller runs");
				host.WaitUntil(() => GE.UiSystem.CurrentRoot.FindChild<MainMenuWindow>("mainMenu")?.IsVisible == true, "the main menu shows");
				Assert.Equal(0, host.Stop());
			}
		}
	}
}
