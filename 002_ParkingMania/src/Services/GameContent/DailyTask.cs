/*
 * Models daily tasks as objects that each carry a reward, a completion test, display text and a
 * JSON round-trip. CreateDailyTask builds an empty task for a DailyTaskType, and SetData then
 * fills it from a JObject produced by GetData. Each subclass extends GetData and SetData by
 * calling the base first and then adding its own keys, so the keys written and read must stay in
 * step. Completion is either the stored IsDone flag or a computed override, such as a counter
 * compared with a target or state read from a GCS service. Accept hands the task to the visitor
 * overload for its concrete type.
 */
using System;
using Newtonsoft.Json.Linq;
using static Ixrivan.Engine.GE;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
  public abstract class DailyTask
  {
    /// <summary>
    /// Stored completion flag. Subclasses that override only the getter compute the value instead.
    /// The inherited setter still writes this backing field, which their getter ignores, so
    /// restoring isDone in SetData has no visible effect for them.
    /// </summary>
    public virtual bool IsDone { get; set; }

    public abstract void Accept(IDailyTaskVisitor visitor);

    /// <summary>
    /// Returns null unless a subclass supplies text.
    /// </summary>
    public virtual string Description
    {
      get { return null; }
    }

    /// <summary>
    /// Returns null unless the task tracks a count.
    /// </summary>
    public virtual string ProgressString
    {
      get { return null; }
    }

    /// <summary>
    /// Stays null after the single-argument constructor until SetData or a subclass assigns it.
    /// GetData and GiveReward both dereference it, so they need one of those to have run first.
    /// </summary>
    public Reward Reward { get; protected set; }

    public DailyTaskType Type { get; set; }

    /// <summary>
    /// Sets no reward; this is the form CreateDailyTask reaches through the parameterless subclass
    /// constructors.
    /// </summary>
    public DailyTask(DailyTaskType type)
    {
      this.Type = type;
    }

    /// <summary>
    /// The reward is always a ticket reward of rewardNum.
    /// </summary>
    public DailyTask(DailyTaskType type, int rewardNum)
    {
      Reward = new RewardTicket(rewardNum);
      this.Type = type;
    }

    public virtual void GiveReward()
    {
      Reward.Give();
    }

    /// <summary>
    /// Does nothing by default, and no class here overrides it.
    /// </summary>
    public virtual void WipeProgress()
    {
    }

    /// <summary>
    /// Writes the type as its enum name, the stored flag and Reward.Amount. Subclasses append their
    /// own keys to the returned object.
    /// </summary>
    public virtual JObject GetData()
    {
      var data = new JObject();
      data["type"] = Type.ToString();
      data["isDone"] = IsDone;
      data["rewardNum"] = Reward.Amount;
      return data;
    }

    /// <summary>
    /// The "type" key is not read here, because Type was already fixed by the constructor. The
    /// reward is always rebuilt as a ticket reward. A missing key makes the explicit JToken cast
    /// throw.
    /// </summary>
    public virtual void SetData(JObject data)
    {
      IsDone = (bool) data["isDone"];
      Reward = new RewardTicket((int) data["rewardNum"]);
    }

    /// <summary>
    /// Returns a task built with its parameterless constructor: no reward, and fields at their
    /// defaults until SetData runs. Any value not listed gives null.
    /// </summary>
    public static DailyTask CreateDailyTask(DailyTaskType type)
    {
      switch (type)
      {
        case DailyTaskType.BuyCarLives:
          return new DailyTaskBuyCarLives();
        case DailyTaskType.CollectCoins:
          return new DailyTaskCollectCoins();
        case DailyTaskType.CompleteLevel:
          return new DailyTaskCompleteLevel();
        case DailyTaskType.CompleteLevelUsingHandling:
          return new DailyTaskCompleteLevelUsingHandling();
        case DailyTaskType.CompleteNumLevels:
          return new DailyTaskCompleteNumLevels();
        case DailyTaskType.EarnMedal:
          return new DailyTaskEarnMedal();
        case DailyTaskType.ExchangeCoins:
          return new DailyTaskExchangeCoins();
        case DailyTaskType.CompleteLOTD:
          return new DailyTaskLOTD();
        case DailyTaskType.OpenBooster:
          return new DailyTaskOpenBooster();
        case DailyTaskType.ParkColor:
          return new DailyTaskParkColor();
        case DailyTaskType.ParkPlaneTrailer:
          return new DailyTaskParkPlaneTrailer();
        case DailyTaskType.ParkSubType:
          return new DailyTaskParkSubType();
        case DailyTaskType.ParkTrailers:
          return new DailyTaskParkTrailers();
        case DailyTaskType.CompleteAllDailies:
          return new DailyTaskCompleteAllDailies();
        default:
          return null;
      }
    }
  }

  public class DailyTaskCompleteAllDailies : DailyTask
  {
    public DailyTaskCompleteAllDailies() : base(DailyTaskType.CompleteAllDailies){}
    public DailyTaskCompleteAllDailies(int rewardNum) : base(DailyTaskType.CompleteAllDailies, rewardNum){}

    public override bool IsDone
    {
      // Counts as done only when GCS.DailyTasksService.DailyTasks holds exactly one entry. With
      // zero entries, or two or more, it is not done.
      get { return GCS.DailyTasksService.DailyTasks.Count == 1; }
    }

    public override string Description
    {
      get { return "Complete all daily tasks"; }
    }

    /// <summary>
    /// Empty, so visitors are never called for this task.
    /// </summary>
    public override void Accept(IDailyTaskVisitor visitor){}
  }

  public class DailyTaskLOTD : DailyTask
  {
    public DailyTaskLOTD() : base(DailyTaskType.CompleteLOTD){}
    public DailyTaskLOTD(int rewardNum) : base(DailyTaskType.CompleteLOTD, rewardNum){}

    public override bool IsDone
    {
      // Read live from GCS.LevelOfThDayService.IsFinished rather than stored.
      get { return GCS.LevelOfThDayService.IsFinished; }
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string Description
    {
      get { return "Complete a level of the day"; }
    }
  }

  public class DailyTaskCompleteLevel : DailyTask
  {
    public int LevelNum;

    public DailyTaskCompleteLevel() : base(DailyTaskType.CompleteLevel) {}

    public DailyTaskCompleteLevel(int levelNum, int rewardNum) : base(DailyTaskType.CompleteLevel, rewardNum)
    {
      LevelNum = levelNum;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string Description
    {
      get
      {
        // The English template is translated first and then formatted. For example, LevelNum 12
        // gives "Complete level 12" if the translation keeps {0}.
        return string.Format(LocalizationService.GetTranslation("Complete level {0}"), LevelNum);
      }
    }

    /// <summary>
    /// Adds levelNum after the base keys; SetData below reads the same key back.
    /// </summary>
    public override JObject GetData()
    {
      var data = base.GetData();
      data["levelNum"] = LevelNum;
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      LevelNum = (int) data["levelNum"];
    }
  }

  public class DailyTaskEarnMedal : DailyTask
  {
    public int LevelNum;

    public DailyTaskEarnMedal() : base(DailyTaskType.EarnMedal) {}

    public DailyTaskEarnMedal(int levelNum, int rewardNum) : base(DailyTaskType.EarnMedal, rewardNum)
    {
      LevelNum = levelNum;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string Description
    {
      get
      {
        return string.Format(LocalizationService.GetTranslation("Earn a medal on level {0}"), LevelNum);
      }
    }

    public override JObject GetData()
    {
      var data = base.GetData();
      data["levelNum"] = LevelNum;
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      LevelNum = (int) data["levelNum"];
    }
  }

  public class DailyTaskCompleteLevelUsingHandling : DailyTask
  {
    /// <summary>
    /// Member names are written to the saved data with ToString and parsed back by name in SetData,
    /// so renaming a member changes what saved data maps to.
    /// </summary>
    public enum eHandlingType
    {
      ManualTransmission,
      RotatingWheel,
      Accelerometer
    }

    public DailyTaskCompleteLevelUsingHandling() : base(DailyTaskType.CompleteLevelUsingHandling) {}

    public DailyTaskCompleteLevelUsingHandling(eHandlingType type, int rewardNum)
      : base(DailyTaskType.CompleteLevelUsingHandling, rewardNum)
    {
      HandlingType = type;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public eHandlingType HandlingType { get; private set; }

    public override string Description
    {
      get
      {
        // A value outside the three members yields a null description.
        switch (HandlingType)
        {
          case eHandlingType.Accelerometer:
            return LocalizationService.GetTranslation("Complete a level using an accelerometer");
          case eHandlingType.ManualTransmission:
            return LocalizationService.GetTranslation("Complete a level using the manual transmission");
          case eHandlingType.RotatingWheel:
            return LocalizationService.GetTranslation("Complete a level using a rotating wheel");
          default:
            return null;
        }
      }
    }

    public override JObject GetData()
    {
      var data = base.GetData();
      data["handlingType"] = HandlingType.ToString();
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      // DataService.GetEnumItem turns the stored name back into the enum value.
      HandlingType = DataService.GetEnumItem<eHandlingType>((string) data["handlingType"]);
    }
  }

  public class DailyTaskCompleteNumLevels : DailyTask
  {
    /// <summary>
    /// Target and running count. The parameterless constructor leaves both at 0 until SetData fills
    /// them.
    /// </summary>
    public int LevelsNumToComplete;
    public int LevelsNumCompleted;

    public DailyTaskCompleteNumLevels() : base(DailyTaskType.CompleteNumLevels) {}

    public DailyTaskCompleteNumLevels(int levelsNum, int rewardNum) : base(DailyTaskType.CompleteNumLevels, rewardNum)
    {
      LevelsNumCompleted = 0;
      LevelsNumToComplete = levelsNum;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string Description
    {
      get
      {
        return string.Format(LocalizationService.GetTranslation("Complete {0} levels"), LevelsNumToComplete);
      }
    }

    public override string ProgressString
    {
      // For example, 2 completed of 3 gives "2/3".
      get { return String.Format("{0}/{1}", LevelsNumCompleted, LevelsNumToComplete); }
    }

    public override bool IsDone
    {
      // Uses >=, so overshooting still counts. With the target at 0, as right after the
      // parameterless constructor, the task is already done.
      get { return LevelsNumCompleted >= LevelsNumToComplete; }
    }

    public override JObject GetData()
    {
      var data = base.GetData();
      data["levelsCompleted"] = LevelsNumCompleted;
      data["levelsToComplete"] = LevelsNumToComplete;
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      LevelsNumCompleted = (int) data["levelsCompleted"];
      LevelsNumToComplete = (int) data["levelsToComplete"];
    }
  }

  /// <summary>
  /// Shared base for counter tasks: progress text, the done test and persistence of the two
  /// counters live here, and subclasses add only their own keys.
  /// </summary>
  public abstract class DailyTaskPlaying : DailyTask
  {
    protected const int _defaultNumToComplete = 5;

    public int NumCompleted;
    /// <summary>
    /// Stays 5 unless a subclass constructor or SetData replaces it.
    /// </summary>
    public int NumToComplete = _defaultNumToComplete;

    public DailyTaskPlaying(DailyTaskType type) : base(type) {}
    public DailyTaskPlaying(DailyTaskType type, int rewardNum) : base(type, rewardNum) {}

    public override string ProgressString
    {
      get { return String.Format("{0}/{1}", NumCompleted, NumToComplete); }
    }

    public override bool IsDone
    {
      // Same rule as the level counter: the task is done once NumCompleted reaches or passes
      // NumToComplete.
      get { return NumCompleted >= NumToComplete; }
    }

    public override JObject GetData()
    {
      var data = base.GetData();
      data["numCompleted"] = NumCompleted;
      data["numToComplete"] = NumToComplete;
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      NumCompleted = (int) data["numCompleted"];
      NumToComplete = (int) data["numToComplete"];
    }
  }

  public class DailyTaskParkSubType : DailyTaskPlaying
  {
    public CarSubType CarSubType;

    public DailyTaskParkSubType() : base(DailyTaskType.ParkSubType) {}

    public DailyTaskParkSubType(CarSubType subType, int rewardNum) : base(DailyTaskType.ParkSubType, rewardNum)
    {
      CarSubType = subType;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string Description
    {
      get
      {
        // Picks an English template by subtype, translates it, then fills in NumToComplete; for
        // example, Truck with target 5 gives "Park 5 trucks". An unlisted subtype leaves the
        // template null.
        string type = null;
        switch (this.CarSubType)
        {
          case CarSubType.Bus:
            type = "Park {0} buses";
            break;
          case CarSubType.Mini:
            type = "Park {0} mini cars";
            break;
          case CarSubType.Offroad:
            type = "Park {0} offroad";
            break;
          case CarSubType.Racing:
            type = "Park {0} racing cars";
            break;
          case CarSubType.Truck:
            type = "Park {0} trucks";
            break;
          default:
            type = null;
            break;
        }
        // NumToComplete comes from DailyTaskPlaying, so it reads 5 unless it was replaced.
        return string.Format(LocalizationService.GetTranslation(type), NumToComplete);
      }
    }

    public override JObject GetData()
    {
      var data = base.GetData();
      data["subType"] = this.CarSubType.ToString();
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      CarSubType = DataService.GetEnumItem<CarSubType>((string) data["subType"]);
    }
  }

  public class DailyTaskParkColor : DailyTaskPlaying
  {
    public CarColor CarColor;

    public DailyTaskParkColor() : base(DailyTaskType.ParkColor) {}

    public DailyTaskParkColor(CarColor carColor, int rewardNum) : base(DailyTaskType.ParkColor, rewardNum)
    {
      CarColor = carColor;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string Description
    {
      get
      {
        // Same pattern as the subtype task: one template per color, translated and then formatted
        // with the target count.
        string type = null;
        switch (this.CarColor)
        {
          case CarColor.Black:
            type = "Park {0} black cars";
            break;
          case CarColor.Blue:
            type = "Park {0} blue cars";
            break;
          case CarColor.Brown:
            type = "Park {0} brown cars";
            break;
          case CarColor.Green:
            type = "Park {0} green cars";
            break;
          case CarColor.Orange:
            type = "Park {0} orange cars";
            break;
          case CarColor.Purple:
            type = "Park {0} purple cars";
            break;
          case CarColor.Red:
            type = "Park {0} red cars";
            break;
          case CarColor.White:
            type = "Park {0} white cars";
            break;
          case CarColor.Yellow:
            type = "Park {0} yellow cars";
            break;
          default:
            type = null;
            break;
        }
        return string.Format(LocalizationService.GetTranslation(type), NumToComplete);
      }
    }

    public override JObject GetData()
    {
      var data = base.GetData();
      // Stored by enum name and read back with DataService.GetEnumItem.
      data["carColor"] = CarColor.ToString();
      return data;
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
      CarColor = DataService.GetEnumItem<CarColor>((string) data["carColor"]);
    }
  }

  public class DailyTaskBuyCarLives : DailyTaskPlaying
  {
    public DailyTaskBuyCarLives() : base(DailyTaskType.BuyCarLives) {}

    public DailyTaskBuyCarLives(int livesNum, int rewardNum) : base(DailyTaskType.BuyCarLives, rewardNum)
    {
      // Replaces the default target of 5 with the requested number of lives.
      NumToComplete = livesNum;
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string ProgressString
    {
      get { return String.Format("{0}/{1}", NumCompleted, NumToComplete); }
    }

    public override string Description
    {
      // Formatted directly, without passing through LocalizationService.
      get { return String.Format("Buy {0} carlives", NumToComplete); }
    }

    /// <summary>
    /// Adds no keys beyond DailyTaskPlaying's.
    /// </summary>
    public override JObject GetData()
    {
      return base.GetData();
    }

    public override void SetData(JObject data)
    {
      base.SetData(data);
    }
  }

  public class DailyTaskParkTrailers : DailyTaskPlaying
  {
    public DailyTaskParkTrailers() : base(DailyTaskType.ParkTrailers) {}

    /// <summary>
    /// Calls the base without rewardNum, so the reward comes from _GenerateReward and not from a
    /// ticket amount.
    /// </summary>
    public DailyTaskParkTrailers(int trailersToPark, int rewardNum) : base(DailyTaskType.ParkTrailers)
    {
      NumToComplete = trailersToPark;
      _GenerateReward();
    }

    private void _GenerateReward()
    {
      // The reward depends only on the target. For example, target 3 gives one Truck booster, and
      // target 1 or less gives a ticket reward of 2.
      if (NumToComplete > 1)
        this.Reward = new RewardBooster(1, BoosterType.Truck);
      else
        this.Reward = new RewardTicket(2);
    }

    public override void Accept(IDailyTaskVisitor visitor)
    {
      visitor.Visit(this);
    }

    public override string ProgressString
    {
      get { return String.Format("{0}/{1}", NumCompleted, NumToComplete); }
    }

    public override string Description
    {
      get
      {
        if (NumToComplete > 1)
        {
          return string.Format(LocalizationService.GetTranslation("Park {0} trailers"), NumToComplete);
        }

        // The singular wording is returned untranslated.
        return "Park a trailer";
      }
    }

    public override JObject GetData()
    {
      return base.GetData();
    }

    /// <summary>
    /// The base sets a ticket reward from rewardNum, and _GenerateReward then replaces it using the
    /// loaded NumToComplete. It must run after base.SetData so the loaded target is in place.
    /// </summary>
    public override void SetData(JObject data)
    {
      base.SetData(data);
      _GenerateReward();
    }
  }
}
