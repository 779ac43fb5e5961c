/*
 * Computes the money earned at the end of a level from objectives, collected coins and a
 * level-of-the-day bonus. Fines are taken as percentages of the objectives-plus-coins award.
 * GiveAward pays the result once. Several values are cached on first read, using -1 to mean not
 * yet computed, so once AwardTotal has been read, later changes to fines or coins no longer alter
 * it.
 */
using ParkingMania.Model;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using static ParkingMania.Services.GameContent.GCS;
using System.Linq;

namespace ParkingMania.States.Game
{
	public class LevelCompleteInfo
	{
		public int AwardObjectives {
			get {
				if (_awardObjectives == -1)
				{
					// Sums each objective's Money and scales it by the store coin multiplier.
					_awardObjectives = Enumerable.Sum<ObjectiveEntity>(DataService.Instance.LevelContent.Objectives, o => o.Money) * DataService.Instance.Store.CoinsMultiplier;
				}
				return _awardObjectives;
			}
		}

		public int CoinsCollected {
			get {
				return CoinsTotal - _levelModel.CoinsLeftCount;
			}
		}

		public int CoinsTotal {
			get {
				return _levelModel.CoinsTotalCount;
			}
		}

		public int AwardCoins {
			get {
				// Not cached: for example, 3 coins with both multipliers at 1 give 3 * 500 = 1500.
				return CoinsCollected * AWARD_PER_COIN * DataService.Instance.Store.CoinsMultiplier * HolidayService.Instance.HolidayCoinMultiplier;
			}
		}

		private int AwardObjectivesAndCoins {
			get {
				return AwardObjectives + AwardCoins;
			}
		}

		public int AwardLOTD {
			get {
				if (_awardLOTD > 0)
				{
					return _awardLOTD;
				}
				int awardLOTD = 0;
				// FinishLevel is called only on the first read; a zero result is stored as 0, and
				// since the -1 check then fails, later reads return 0 without calling it again.
				if (_awardLOTD == -1 && LevelOfThDayService.FinishLevel(out awardLOTD))
				{
					_awardLOTD = awardLOTD;
				}
				else
				{
					_awardLOTD = 0;
				}
				return _awardLOTD;
			}
		}

		public int FineRedLight {
			get {
				// Each red light costs 10%: for example, an award of 1000 with 2 fines gives
				// 1000*2*10/100 = 200, with integer division truncating.
				return AwardObjectivesAndCoins * _finesManager.GetFinesCount(FineCause.RedLight) * 10 / 100;
			}
		}

		public int FineCarDamage {
			get {
				return AwardObjectivesAndCoins * _finesManager.GetFinesCount(FineCause.CarDamage) * 15 / 100;
			}
		}

		public int FineTrafficDamage {
			get {
				return AwardObjectivesAndCoins * _finesManager.GetFinesCount(FineCause.TrafficDamage) * 20 / 100;
			}
		}

		public int FineTotal {
			get {
				return FineRedLight + FineCarDamage + FineTrafficDamage;
			}
		}

		public int StarsCount {
			get;
			private set;
		}

		/// <summary>
		/// The level that was being played when this info was made.
		/// </summary>
		public int LevelNum {
			get;
			private set;
		}

		public bool IsAllCoinsCollected {
			get {
				return _levelModel.CoinsLeftCount == 0;
			}
		}

		public bool IsMedal {
			get;
			private set;
		}

		public int AwardTotal {
			get {
				if (_awardTotal == -1)
				{
					// Fines can exceed the award, so the result is clamped at zero.
					_awardTotal = AwardObjectivesAndCoins + AwardLOTD - FineRedLight - FineCarDamage - FineTrafficDamage;
					if (_awardTotal < 0)
					{
						_awardTotal = 0;
					}
				}
				return _awardTotal;
			}
		}

		private LevelModel _levelModel;

		private FinesManager _finesManager;

		private int _awardObjectives = -1;

		private int AWARD_PER_COIN = 500;

		private bool _isAwardGiven;

		private int _awardLOTD = -1;

		private int _awardTotal = -1;

		public LevelCompleteInfo(LevelModel levelModel, FinesManager finesManager, int starsCount, bool isMedal)
		{
			_levelModel = levelModel;
			_finesManager = finesManager;
			StarsCount = starsCount;
			IsMedal = isMedal;
			LevelNum = DataService.Instance.CurrentLevel;
		}

		public void GiveAward()
		{
			// A second call trips the assertion and pays nothing.
			if (_isAwardGiven)
			{
				System.Diagnostics.Trace.Assert(false);
				return;
			}
			_isAwardGiven = true;
			int awardTotal = AwardTotal;
			Services.GameContent.GCS.MoneyService.IncMoney(awardTotal);
			DataService.Instance.EarnedMoney += awardTotal;
		}
	}
}
