/*
 * Declares enums and interfaces shared across the game's namespaces: store and region choices,
 * level, movement and gearbox states, ad, save-game, store, leaderboard and social contracts. It
 * holds no logic. Except in RankType, values are positional, so inserting or reordering members
 * changes the numbers of all members after them.
 */
using System;

namespace ParkingMania
{
	public enum AndroidStore
	{
		GPlay,
		Samsung,
	}
	public enum GPlayRegion
	{
		AJA,
		ROW,
	}
}

namespace ParkingMania.Menu.MenuWindows
{
	public enum FriendBeatenReason
	{
		Medals,
		Levels,
	}
}

namespace ParkingMania.Model
{
	/// <summary>
	/// None is 0, so a default-initialised LevelState is None.
	/// </summary>
	public enum LevelState
	{
		None,
		Active,
		Crash,
		Finished,
	}
}

namespace ParkingMania.Parts
{
	/// <summary>
	/// Shares member names with GearBoxState but not their numbers: Brake is 0 here and 2 there.
	/// Converting between the two must go by name, not by a numeric cast.
	/// </summary>
	public enum MovementState
	{
		Brake,
		Reverse,
		Forward,
		Stop,
		EngineOff,
	}
}

namespace ParkingMania.Services
{
	/// <summary>
	/// AndroidCommands implements this. ShowAlert takes caption keys that the implementation
	/// translates, and it reports button taps through events rather than a return value.
	/// </summary>
	public interface IPlatformCommands
	{
        void OpenUrl(string url);
        void ShowAlert(string msg, bool isNeedNegativeButton, string positiveButtonCaption, string negativeButtonCaption);
    }
}

namespace ParkingMania.Services.Ads
{
	public enum AdShowReason
	{
		EnterToLevel,
		ExitToMenu,
		GameStart,
		NextLevel,
		RestartLevel,
		CancelledPurchase,
	}
	/// <summary>
	/// Internal, so only this assembly implements it; every ad call is keyed by a zone string.
	/// </summary>
	interface IAd
	{
		string Name { get; }
		void ShowAd(string zone);
		void CacheAd(string zone);
		bool IsAdCached(string zone);
	}
	public interface IAdListener
	{
		void AdShown();
		void AdHidden();
	}
}

namespace ParkingMania.Services.Controls
{
	public enum GearBoxState
	{
		Drive,
		Reverse,
		Brake,
		Neutral,
	}
}

namespace ParkingMania.Services.Crypt
{
	public enum CryptMode
	{
	  Decrypt,
	  Crypt,
	}
}

namespace ParkingMania.Services.Data
{
	public enum ControlsType
	{
		DraggingWheel,
		RotatingWheel,
		Accelerometer,
	}
	public enum LevelEntityType
	{
		Decor,
		Car,
		Trailer,
		Bonus,
		Unknown,
	}
	public enum LevelLayer
	{
		Backdrop,
		Background0,
		Main0,
		Foreground0,
		Background,
		Main,
		Foreground,
		Background2,
		Main2,
		Foreground2,
		Fullscreen,
		Top,
		/// <summary>
		/// Not a layer: its value, 12, equals the number of members before it.
		/// </summary>
		Count,
	}
	public enum ThrottleType
	{
		Drag,
		Standard,
	}
}

namespace ParkingMania.Services.Facebook
{
	public enum FbSyncState
	{
		Idle,
		InProgressLogin,
		InProgressCheck,
		InProgressSync,
		Ok,
		Fail,
	}
	// Summary:
	//     Delegate for receiving task status updates.
	//
	// Parameters:
	//   task:
	//     The Task that has completed.
	public delegate void TaskCompletedCallback(TaskFacebook task);
	public enum TaskFacebookResult
	{
		Success,
		Failed,
	}
}

namespace ParkingMania.Services.Friends
{
	public enum FriendGender
	{
		Unknown,
		Male,
		Female,
	}
	public enum FriendType
	{
		Facebook,
		GameCenter,
		GoogleGames,
		Fake,
	}
}

namespace ParkingMania.Services.GameContent
{
	public enum AchievementType
	{
		CoinsCollected,
		LevelsCompleted,
		FiveStarLevelsCompleted,
		MoneyEarned,
		HardLevelCompleted,
		TrailersParked,
		ExtraLifeBought,
		CollideWithNonMovingCars,
		NightLevelsFinished,
		RankEarned,
		LevelOfTheDayCompleted,
		BigStickersCollected,
	}
	public interface IObjectiveReceiver
	{
		void ObjectiveDone(Objective objective);
		void AddObjective(Objective objective);
	}
	public enum ObjectiveType
	{
		RankEarned,
		LevelPassed,
		LevelOfTheDayPassed,
		CupWins,
		BronzeLeagueMatchWins,
		SilverLeagueMatchWins,
		GoldLeagueMatchWins,
	}
	/// <summary>
	/// Values are explicit. Ranks run from 1 to 18, RankTypeNULL is -1 and no member is 0, so
	/// default(RankType) names no member.
	/// </summary>
	public enum RankType
	{
		RankTypeNULL = -1,
		RankType01ReservedParker = 1,
		RankType02CarefulParker = 2,
		RankType03PrivateParker = 3,
		RankType04SmoothParking = 4,
		RankType05UndergroundParker = 5,
		RankType06MasterParker = 6,
		RankType07FreeParking = 7,
		RankType08ReverseParker = 8,
		RankType09PrecisionParker = 9,
		RankType10CentralPark = 10,
		RankType11MultiStoreyParker = 11,
		RankType12ValetParker = 12,
		RankType13Speedster = 13,
		RankType14ParkingOfficer = 14,
		RankType15PowerParker = 15,
		RankType16ParkingChampion = 16,
		RankType17PerfectParker = 17,
		RankType18ParkingAttendant = 18,
		/// <summary>
		/// Follows 18 implicitly, so it is 19, one more than the highest rank rather than the
		/// number of ranks.
		/// </summary>
		RankTypeCount
	}
}

namespace ParkingMania.Services.Leaderboards
{
	public enum LBErrorType
	{
	  /// <summary>
	  /// None is 0, so default(LBErrorType) means no error.
	  /// </summary>
	  None,
	  AuthenticationInProgress,
	  Cancelled,
	  ChallengeInvalid,
	  CommunicationsFailure,
	  GameUnrecognized,
	  InvalidCredentials,
	  InvalidParameter,
	  InvalidPlayer,
	  InvitationsDisabled,
	  MatchRequestInvalid,
	  NotAuthenticated,
	  NotSupported,
	  ParentalControlsBlocked,
	  PlayerStatusExceedsMaximumLength,
	  PlayerStatusInvalid,
	  ScoreNotSet,
	  TurnBasedInvalidParticipant,
	  TurnBasedInvalidState,
	  TurnBasedInvalidTurn,
	  TurnBasedMatchDataTooLarge,
	  TurnBasedTooManySessions,
	  Underage,
	  UnexpectedConnection,
	  Unknown,
	  UserDenied,
	  Internal,
	}
	public enum LeaderboardType
	{
		CoinsEarned,
		StarsEarned,
		LevelsPassed,
		MedalsEarned,
	}
}

namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// Mirrors ISaver overload for overload: both have the same nine value types, JObject included,
	/// plus the same subtree pair, with arrayElement defaulting to -1.
	/// </summary>
	public interface ILoader
	{
	  int LoaderVersion { get; }
	  bool LoadItem(string itemName, out int value, int defaultValue);
	  bool LoadItem(string itemName, out DateTime value, DateTime defaultValue);
	  bool LoadItem(string itemName, out TimeSpan value, TimeSpan defaultValue);
	  bool LoadItem(string itemName, out float value, float defaultValue);
	  bool LoadItem(string itemName, out bool value, bool defaultValue);
	  bool LoadItem(string itemName, out long value, long defaultValue);
	  bool LoadItem(string itemName, out ulong value, ulong defaultValue);
	  bool LoadItem(string itemName, out string value, string defaultValue);
	  bool LoadItem(string itemName, out Newtonsoft.Json.Linq.JObject value, Newtonsoft.Json.Linq.JObject defaultValue);
	  bool LoadFromStorage();
	  void OnLoadCompleted();
	  void EnterSubtree(string itemName, int arrayElement = -1);
	  void LeaveSubtree();
	}
	public interface ISaveable
	{
	  /// <summary>
	  /// OnSave receives two savers, one local and one for a server, so an object can write
	  /// different data to each.
	  /// </summary>
	  void OnLoad(ILoader loader);
	  void OnSave(ISaver saverLocal, ISaver saverServer);
	}
	public interface ISaver
	{
	  int SaverVersion { get; }
	  void SaveItem(string itemName, int value);
	  void SaveItem(string itemName, DateTime value);
	  void SaveItem(string itemName, TimeSpan value);
	  void SaveItem(string itemName, float value);
	  void SaveItem(string itemName, bool value);
	  void SaveItem(string itemName, long value);
	  void SaveItem(string itemName, ulong value);
	  void SaveItem(string itemName, string value);
	  void SaveItem(string itemName, Newtonsoft.Json.Linq.JObject value);
	  void SaveToStorage();
	  void EnterSubtree(string itemName, int arrayElement = -1);
	  void LeaveSubtree();
	}
}

namespace ParkingMania.Services.Store
{
	public enum ProductId
	{
		All,
		AdsRemoval,
		GoldenCar,
		LevelPack1,
		LevelPack2,
		LevelPack3,
		CoinPack1,
		CoinPack2,
		CoinPack3,
		CoinPack4,
		CoinPack1Alt,
		CoinPack2Alt,
		CoinPack3Alt,
		CoinPack4Alt,
		DoubleCoins,
		MagnifyingGlass,
		MP_Car1,
		MP_Car2,
		MP_Car3,
		MP_Car4,
		MP_Car5,
		MP_Car6,
		MP_Car7,
		MP_Car8,
		MP_Car9,
		MP_Car10,
		ExtraCar,
		Life,
		ThreeLives,
		MagnifyingGlassLocal,
		BoosterGoldenCar,
		BoosterMagGlass,
		BoosterExtraLives,
		BoosterRepair,
		/// <summary>
		/// Its value, 34, equals the number of members before it, All included.
		/// </summary>
		ProductIdMax,
	}
	public enum StoreError
	{
		ClientInvalid,
		PaymentCancelled,
		PaymentInvalid,
		PaymentNotAllowed,
		ProductNotAvailable,
		Unknown,
		NotEnoughInGameCurrency,
		/// <summary>
		/// Last, with value 7, so default(StoreError) is ClientInvalid, not None.
		/// </summary>
		None,
	}
	public enum StorePriceType
	{
		Local,
		Shop,
	}
}

namespace ParkingMania.States.Game
{
	public enum FineCause
	{
		RedLight,
		CarDamage,
		TrafficDamage,
	}
}
