/*
 * Raises Updated with each frame's GameTime; the empty default handler lets it raise without a
 * null check.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services
{
	public class UpdateService : GameComponent
	{
		public UpdateService(Game game) : base(game)
		{
		}

		public event Action<GameTime> Updated = gameTime => { };

		public override void Update(GameTime gameTime)
		{
			Updated(gameTime);
		}
	}
}
