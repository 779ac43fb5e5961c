/*
 * Holds the content names of the game's sounds and builds per-vehicle engine sound names from a
 * car type. PreloadGameSounds loads only the fixed game list through SoundService. AllSounds adds
 * the engine loop and engine start of every CarType, so engine sounds are left out of preloading.
 */
using System.Collections.Generic;

namespace ParkingMania.Services.Data
{
	public static class Sounds
	{
		public enum CarType
		{
			Buggy,
			Bus,
			CarSedan,
			Jeep,
			Motorcycle,
			Tractor,
			Truck,
			Waggon
		}

		private const string EngineDir = "engine/";

		private const string EngineStartDir = "enginestart/";

		public const string BeepBus2 = "beep/bus2";

		public const string BeepCar1 = "beep/car1";

		public const string BeepCar3 = "beep/car3";

		public const string BeepMoto1 = "beep/moto1";

		public const string BeepTruck1 = "beep/truck1";

		public const string BeepTruck2 = "beep/truck2";

		public const string Alarm1 = "alarm1";

		public const string Alarm2 = "alarm2";

		public const string Signal1_1 = "signal1_1";

		public const string Signal1_2 = "signal1_2";

		public const string Signal2_1 = "signal2_1";

		public const string Signal2_2 = "signal2_2";

		public const string Signal3_1 = "signal3_1";

		public const string BoundsHit = "hit1";

		public const string CarHit = "collision_1";

		public const string TrafficHit = "collision_2";

		public const string LooseLife = "reslose";

		public const string BonusGain = "resgain";

		public const string ObjectiveDone = "objdone";

		public const string Checkpoint = "checkpoint";

		public const string Whip = "whip";

		public const string Stamp = "stamp";

		public const string MagicBells = "magic_bells";

		public const string LevelWin3 = "levelwin3";

		public const string LevelWin4 = "levelwin4";

		public const string LevelWin5 = "levelwin5";

		public const string LevelMedalWin = "gamewin";

		public const string RedLightWhistle = "moto2";

		/// <summary>
		/// Holds the same names as the public constants above, in the same order. A sound added as
		/// a constant is preloaded only if it is also added here.
		/// </summary>
		private static readonly List<string> sGameSoundsForPreload = new List<string>
		{
			"beep/bus2", "beep/car1", "beep/car3", "beep/moto1", "beep/truck1", "beep/truck2", "alarm1", "alarm2", "signal1_1", "signal1_2",
			"signal2_1", "signal2_2", "signal3_1", "hit1", "collision_1", "collision_2", "reslose", "resgain", "objdone", "checkpoint",
			"whip", "stamp", "magic_bells", "levelwin3", "levelwin4", "levelwin5", "gamewin", "moto2"
		};

		/// <summary>
		/// Maps each car type to the word used in its sound file names. A value outside the enum
		/// gives null, which string concatenation in Engine and EngineStart treats as empty.
		/// </summary>
		private static string _GetCarTypeString(CarType type)
		{
			switch (type)
			{
			case CarType.Buggy:
				return "buggy";
			case CarType.Bus:
				return "bus";
			case CarType.CarSedan:
				return "car_sedan";
			case CarType.Jeep:
				return "jeep";
			case CarType.Motorcycle:
				return "motorcycle";
			case CarType.Tractor:
				return "tractor";
			case CarType.Truck:
				return "truck";
			case CarType.Waggon:
				return "waggon";
			default:
				return null;
			}
		}

		/// <summary>
		/// For example, CarType.CarSedan gives "engine/car_sedan_slow_speed_loop"; EngineStart
		/// follows the same pattern with its own folder and suffix.
		/// </summary>
		public static string Engine(CarType type)
		{
			return "engine/" + _GetCarTypeString(type) + "_slow_speed_loop";
		}

		public static string EngineStart(CarType type)
		{
			return "enginestart/" + _GetCarTypeString(type) + "_start";
		}

		/// <summary>
		/// Every sound the game plays: the game sounds, then the engine loop and engine start of
		/// each car type.
		/// </summary>
		public static List<string> AllSounds
		{
			get
			{
				// Builds a new list on each call, so callers may change it without touching the
				// preload list. With 28 game sounds and 8 car types, it holds 44 names.
				var sounds = new List<string>(sGameSoundsForPreload);
				foreach (CarType type in System.Enum.GetValues(typeof(CarType)))
				{
					sounds.Add(Engine(type));
					sounds.Add(EngineStart(type));
				}
				return sounds;
			}
		}

		public static void PreloadGameSounds()
		{
			// With sound disabled nothing is loaded, and a later enable does not trigger loading
			// from here.
			if (!SoundService.Instance.IsEnabled)
			{
				return;
			}
			using (List<string>.Enumerator enumerator = sGameSoundsForPreload.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					SoundService.Instance.LoadSound(current);
				}
			}
		}
	}
}
