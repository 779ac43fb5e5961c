using Ixrivan.Engine;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// A pack that opens once the player has completed NumToOpen levels (Levels) or reached rank
	/// NumToOpen (Ranks). LevelPackService checks the condition.
	/// </summary>
	public class LevelPackCondition : LevelPack
	{
		public enum ConditionType
		{
			Levels,
			Ranks,
		}

		public ConditionType Type { get; private set; }

		public int NumToOpen { get; private set; }

		/// <summary>
		/// What the player has to do to open the pack, e.g. "Complete 10 levels".
		/// </summary>
		public string LockedDescription
		{
			get
			{
				string format = Type == ConditionType.Levels ? "Complete {0} levels" : "Reach rank {0}";
				return string.Format(GE.LocalizationService.GetTranslation(format), NumToOpen);
			}
		}

		public LevelPackCondition(string id, ConditionType type, int numToOpen, int first, int last, bool isOpened, string badgeImageName)
			: base(id, first, last, isOpened, badgeImageName)
		{
			Type = type;
			NumToOpen = numToOpen;
		}
	}
}
