/*
 * Game component that hands each Update tick to the static Updated event; the empty default
 * delegate lets it fire with no subscribers.
 */
using System;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
	public class UpdateService : GameComponent
	{
		public static UpdateService Instance { get; private set; }

		public event Action<GameTime> Updated = delegate { };

		public UpdateService(Game game) : base(game)
		{
			Instance = this;
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Instance = null;
			}

			base.Dispose(disposing);
		}

		public override void Update(GameTime gameTime)
		{
			Updated(gameTime);
		}
	}
}
