namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// Something the player can be given: an amount and the act of giving it.
	/// </summary>
	public interface IReward
	{
		int Amount { get; }

		void Give();
	}
}
