using Xunit;

namespace ParkingMania.Tests.Game
{
	/// <summary>One game runs at a time in the test process.</summary>
	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection
	{
	}
}
