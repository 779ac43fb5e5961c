using System;

namespace ParkingMania.Menu.Blockers
{
	/// <summary>
	/// Base of the input blockers the store shows while a purchase runs (see StoreService.SetBlocker).
	/// BlockRemovedManually tells the owner that the player dismissed the blocker himself.
	/// </summary>
	public abstract class IBlocker
	{
		public event Action BlockRemovedManually;

		public abstract void Block();

		public abstract void Unblock();

		protected void RaiseBlockRemovedManually()
		{
			var handler = BlockRemovedManually;
			if (handler != null)
			{
				handler();
			}
		}
	}
}
