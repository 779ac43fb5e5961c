/*
 * Counts fines per cause during a level by listening to LevelModel red-light and collision events,
 * and raises FineReceived each time a fine is counted. Init must run before Dispose, which
 * detaches the handlers and drops all listeners. Counts are read through GetFinesCount and can be
 * lowered by ForgiveFine or by a random ForgiveAnyFine.
 */
using ParkingMania.Model;
using System;
using System.Linq;

namespace ParkingMania.States.Game
{
	public class FinesManager : IDisposable
	{
		/// <summary>
		/// Starts with an empty handler so _OnFine can invoke the event without a null check.
		/// </summary>
		public event Action<FineCause> FineReceived = param0 =>
		{};

		private LevelModel _levelModel;

		/// <summary>
		/// One counter per FineCause, indexed by the enum's integer value; Init resets all three to
		/// zero.
		/// </summary>
		private int[] _finesCounts = new int[3];

		private Random _random = new Random();

		public FinesManager()
		{}

		public void Init(LevelModel levelModel)
		{
			_levelModel = levelModel;
			_levelModel.RanRedLight += OnRanRedLight;
			_levelModel.CarCollidedWithBounds += OnCarCollidedWithBounds;
			_levelModel.CarCollidedWithStationaryCar += OnCarCollidedWithStationaryCar;
			_levelModel.CarCollidedWithTrafficCar += OnCarCollidedWithTrafficCar;
			for (int i = 0; i < _finesCounts.Length; i++)
			{
				_finesCounts[i] = 0;
			}
		}

		public void Dispose()
		{
			// Assigning an empty handler drops every subscriber while keeping the event safe to
			// invoke.
			FineReceived = param0 =>
			{};
			_levelModel.RanRedLight -= OnRanRedLight;
			_levelModel.CarCollidedWithBounds -= OnCarCollidedWithBounds;
			_levelModel.CarCollidedWithStationaryCar -= OnCarCollidedWithStationaryCar;
			_levelModel.CarCollidedWithTrafficCar -= OnCarCollidedWithTrafficCar;
			_levelModel = null;
		}

		public int GetFinesCount(FineCause cause)
		{
			return _finesCounts[(int)cause];
		}

		private void OnRanRedLight()
		{
			(this)._OnFine(FineCause.RedLight);
		}

		private void OnCarCollidedWithBounds()
		{
			(this)._OnFine(FineCause.CarDamage);
		}

		private void OnCarCollidedWithStationaryCar()
		{
			(this)._OnFine(FineCause.CarDamage);
		}

		private void OnCarCollidedWithTrafficCar(Ixrivan.Engine.Components.Bunch trafficCar)
		{
			(this)._OnFine(FineCause.TrafficDamage);
		}

		private void _OnFine(FineCause cause)
		{
			_finesCounts[(int)cause]++;
			((Action<FineCause>)FineReceived)(cause);
		}

		internal void ForgiveFine(FineCause cause)
		{
			_finesCounts[(int)cause]--;
		}

		internal void ForgiveAnyFine()
		{
			if (!Enumerable.Any<int>(_finesCounts, c => {
				return c > 0;
			}))
			{
				System.Diagnostics.Trace.WriteLine("There is no fines to forgive");
				return;
			}

			// Picks evenly among causes with at least one fine, not weighted by count: with counts
			// {3,0,1} each of the two causes has a 1 in 2 chance.
			var finesWithCount = new System.Collections.Generic.List<FineCause>();
			for (int i = 0; i < _finesCounts.Length; i++)
			{
				if (_finesCounts[i] > 0)
				{
					finesWithCount.Add((FineCause)i);
				}
			}

			FineCause cause = finesWithCount[_random.Next(finesWithCount.Count)];
			(this).ForgiveFine(cause);
		}
	}
}
