using System.Diagnostics;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Leaderboards;

namespace ParkingMania.Services.Synchronization
{
	/// <summary>
	/// Brings the social services up to date in one call (MenuController, on each menu load):
	/// the Facebook progress sync and friend records (FbSync), and the Google Play Games scores,
	/// achievements and friends (LeaderboardService). Each one does nothing while its player is
	/// not signed in, and keeps its own throttle.
	/// </summary>
	public class SyncService : GameComponent
	{
		public static SyncService Instance { get; private set; }

		public SyncService(Game game) : base(game)
		{
			// The component needs no per-frame update.
			Enabled = false;
			Instance = this;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Instance = null;
			}

			base.Dispose(disposing);
		}

		public void SyncAll()
		{
			Trace.WriteLine("SyncService.SyncAll");
			FbSync.Instance.Synchronize();
			LeaderboardService.Instance.Synchronize();
		}
	}
}
