using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// A run of levels that opens as a whole. Two kinds are built from it: the numbered stages of
	/// LevelService (opened by the stars earned so far, or by shares), and the packs of
	/// LevelPackService (named by an id, opened by a purchase or a condition, saved by id).
	/// </summary>
	public class LevelPack
	{
		private readonly bool _isStage;
		private readonly bool _isOpenedByDefault;
		private readonly int _maxStarsPerLevel;
		private bool _isOpened;

		#region Stage (LevelService)

		/// <summary>
		/// Stage numbers start at 1.
		/// </summary>
		public int Number { get; private set; }

		public int Index
		{
			get { return Number - 1; }
		}

		public int First
		{
			get { return LevelFirst; }
		}

		public int Last
		{
			get { return LevelLast; }
		}

		/// <summary>
		/// Stars needed over all levels to open the stage.
		/// </summary>
		public int TotalStarsToOpen { get; private set; }

		/// <summary>
		/// Shares that open the stage without the stars; 0 means sharing does not open it.
		/// </summary>
		public int SharesToOpen { get; private set; }

		public int SharesCount { get; set; }

		/// <summary>
		/// The most stars the stage's levels can give together.
		/// </summary>
		public int MaxStars
		{
			get { return (LevelLast - LevelFirst + 1) * _maxStarsPerLevel; }
		}

		/// <summary>
		/// A stage is completed when every one of its levels is passed.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				for (int i = LevelFirst; i <= LevelLast; i++)
				{
					if (!LevelService.Instance.IsLevelPassed(i))
						return false;
				}
				return true;
			}
		}

		public LevelPack(int number, int first, int last, int starsToOpen, int sharesToOpen, int maxStars)
		{
			_isStage = true;
			Number = number;
			LevelFirst = first;
			LevelLast = last;
			TotalStarsToOpen = starsToOpen;
			SharesToOpen = sharesToOpen;
			_maxStarsPerLevel = maxStars;
		}

		public int GetStarsCount()
		{
			int stars = 0;
			for (int i = LevelFirst; i <= LevelLast; i++)
			{
				stars += LevelService.Instance.GetLevel(i).StarsCount;
			}
			return stars;
		}

		#endregion

		#region Pack (LevelPackService)

		public string Id { get; private set; }

		public string Name
		{
			get { return Id; }
		}

		public string BadgeImageName { get; private set; }

		protected LevelPack(string id, int first, int last, bool isOpened, string badgeImageName)
		{
			Id = id;
			LevelFirst = first;
			LevelLast = last;
			_isOpenedByDefault = isOpened;
			_isOpened = isOpened;
			BadgeImageName = badgeImageName;
		}

		/// <summary>
		/// Saved under "levelpack." + Id; a pack missing from the save keeps the state it was built
		/// with.
		/// </summary>
		public virtual void OnLoad(ILoader loader)
		{
			bool isOpened;
			loader.LoadItem("levelpack." + Id, out isOpened, _isOpenedByDefault);
			IsOpened = isOpened;
		}

		public virtual void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			saverServer.SaveItem("levelpack." + Id, IsOpened);
		}

		#endregion

		public int LevelFirst { get; private set; }

		public int LevelLast { get; private set; }

		/// <summary>
		/// A stage is open once the stars, or the shares, reach what it asks for. A pack is open
		/// once opened.
		/// </summary>
		public virtual bool IsOpened
		{
			get
			{
				if (_isStage)
				{
					return LevelService.Instance.GetTotalStars() >= TotalStarsToOpen
						|| (SharesToOpen > 0 && SharesCount >= SharesToOpen);
				}
				return _isOpened;
			}
			set { _isOpened = value; }
		}
	}
}
