/*
 * Tracks the car's remaining lives for a level and raises LivesChanged after each update. Init
 * must run first, because it sets both the count and the cap; until then the cap is 0 and AddLives
 * clamps to 0.
 */
using System;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.States.Game
{
	public class LivesCounter
	{
		public int Lives { get; private set; }

		/// <summary>
		/// Call when enter state
		/// </summary>
		public void Init()
		{
			Lives = DataService.Instance.DefaultCarLives;
			_maxLives = Lives;

			LivesChanged(Lives);
		}

		public void AddLives(int amount)
		{
			Lives += amount;
			// With a cap of 3 and 2 lives, adding 5 gives 3 and adding -5 gives 0.
			Lives = MathHelper.Clamp(Lives, 0, _maxLives);
			LivesChanged(Lives);
		}

		public void TryRemoveLife()
		{
			//check for cheats
			if (DebugDefines.IsCarInvulnerable)
				return;

			if (Lives <= 0)
				return;
			var l = --Lives;
			LivesChanged(l);
		}

		public void RestoreLives()
		{
			Lives = _maxLives;
			LivesChanged(Lives);
		}

		public event Action<int> LivesChanged = a => { };
		private int _maxLives = 0;
	}
}
