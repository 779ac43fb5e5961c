/*
 * Shares one System.Random across the game, so every call draws from the same sequence. Each
 * method forwards to it, and maxValue is exclusive.
 */
using System;

namespace ParkingMania.Utils
{
	public static class Rand
	{
		#region Variables

		static Random _random = new Random();

		#endregion

		#region Public

		static public int Next()
		{
			return _random.Next();
		}

		static public int Next(int maxValue)
		{
			return _random.Next(maxValue);
		}

		static public int Next(int minValue, int maxValue)
		{
			return _random.Next(minValue, maxValue);
		}

		static public double NextDouble()
		{
			return _random.NextDouble();
		}

		#endregion
	}
}
