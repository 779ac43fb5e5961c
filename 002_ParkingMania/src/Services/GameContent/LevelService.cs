/*
 * Keeps the progress of levels 1 to 300 and the list of level packs, and saves and loads both.
 * Level numbers are one-based and map directly to positions in the level list. SetupLevelsIds must
 * run after the maps are available and before car data is requested, because GetCarsOnLevel looks
 * cars up by the play id it assigns. CompleteLevel turns a finished run into stars and keeps only
 * the best result per level.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using ParkingMania.MenuMap;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;
using ParkingMania.States.Game;

namespace ParkingMania.Services.GameContent
{
    public class LevelService : GameComponent, ISaveable
    {
        /// <summary>
        /// Only levels 1 to this value exist; any other number makes the list indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static readonly int _MaxLevel = 300;

        private static LevelService _instance;
        private readonly List<LevelInfo> _levels;
        private readonly ILogger _logger;

        public static LevelService Instance => _instance;

        public List<LevelPack> LevelPacks { get; }

        public LevelService(Game game) : base(game)
        {
            _logger = LoggingService.GetLogger<LevelService>();

            _instance = this;

            _levels = new List<LevelInfo>();

            for (int i = 1; i <= _MaxLevel; i++)
            {
                _levels.Add(new LevelInfo(i));
            }

            LevelPacks = new List<LevelPack>
            {
                new LevelPack(1, 1, 20, 0, 0, 3),
                new LevelPack(2, 21, 40, 60, 0, 3),
                new LevelPack(3, 41, 60, 120, 0, 3),
                new LevelPack(4, 61, 80, 180, 0, 3),
            };

            Enabled = false;
        }

        public override void Initialize()
        {
            _logger.Log("Init");

            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            _logger.Log("Dispose");

            if (disposing)
            {
                // Clearing the static reference stops later callers from reaching a disposed
                // service.
                _instance = null;
            }

            base.Dispose(disposing);
        }

        public void SetupLevelsIds()
        {
            var mapping = new LevelsMapping();

            foreach (MapData map in MapService.Instance.Maps)
            {
                map.Buttons.ForEach(b =>
                {
                    // Levels that are not placed on any map button keep play id 0.
                    GetLevel(b.LevelNumber).LevelIdToPlay = mapping.GetLevelId(b.LevelNumber);
                });
            }
        }

        public LevelInfo CompleteLevel(LevelCompleteInfo info)
        {
            // The first unopened pack is captured before the stars change, so the check below can
            // tell whether this completion opened it.
            LevelPack unopenedStage = LevelPacks.FirstOrDefault(lp => !lp.IsOpened);

            _logger.Log("Level completed");

            LevelInfo levelInfo = GetLevel(info.LevelNum);

            // Stars for this run: 1 for finishing, 2 with at least one coin and 3 when all coins
            // are collected. For example, 2 of 5 coins gives 2.
            int starsCount = 1;

            if (info.CoinsCollected >= 1)
            {
                starsCount = 2;
            }

            if (info.IsAllCoinsCollected)
            {
                starsCount = 3;
            }

            // Only an improvement is stored: replaying a 3-star level for 1 star leaves 3 saved.
            if (levelInfo.StarsCount < starsCount)
            {
                levelInfo.StarsCount = starsCount;
            }

            if (unopenedStage != null && unopenedStage.IsOpened)
            {
                CurrentStage.Instance.IsNewStageAvaliable = true;
            }

            // The returned copy carries this run's stars, not the saved best.
            return new LevelInfo(levelInfo.Number, starsCount);
        }

        public void IncSharesCount(int levelPackIndex)
        {
            LevelPacks[levelPackIndex].SharesCount += 1;
        }

        public LevelInfo GetLevel(int number)
        {
            return _levels[_LevelIndex(number)];
        }

        public bool IsLevelOpened(int number)
        {
            return true;
        }

        public bool IsTrailerOnLevel(int number)
        {
            return GetCarsOnLevel(number).IsTrailerOnLevel;
        }

        public bool IsTutorialLevel(int number)
        {
            return number == 1;
        }

        public bool IsLevelPassed(int number)
        {
            return GetLevel(number).HasAnyStar();
        }

        public CarsOnLevelData GetCarsOnLevel(int number)
        {
            return DataService.Instance.CarsOnLevels[GetLevel(number).LevelIdToPlay];
        }

        public int GetTotalStars()
        {
            return _levels.Sum(l => l.StarsCount);
        }

        public void SetAllLevelsOpen(bool open)
        {
            int starsCount = open ? 1 : 0;
            // Opening gives every level one star. Closing resets all levels to zero and then gives
            // level 1 its star back.
            _levels.ForEach(level => level.StarsCount = starsCount);

            if (!open)
            {
                GetLevel(1).StarsCount = 1;
            }
        }

        private int _LevelIndex(int number)
        {
            // Converts the one-based level number to a list index, so level 1 is index 0.
            return number - 1;
        }

        public void OnLoad(ILoader loader)
        {
            foreach (LevelInfo level in _levels)
            {
                int starsCount;
                // These keys must match the ones written in OnSave, level by level and pack by
                // pack.
                loader.LoadItem($"level.{level.Number}.starsCount", out starsCount);
                level.StarsCount = starsCount;
            }

            foreach (LevelPack levelPack in LevelPacks)
            {
                int sharesCount;
                loader.LoadItem($"levelPack.{levelPack.Number}.sharesCount", out sharesCount);
                levelPack.SharesCount = sharesCount;
            }
        }

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            foreach (LevelInfo level in _levels)
            {
                saverLocal.SaveItem($"level.{level.Number}.starsCount", level.StarsCount);
            }

            foreach (LevelPack levelPack in LevelPacks)
            {
                saverLocal.SaveItem($"levelPack.{levelPack.Number}.sharesCount", levelPack.SharesCount);
            }
        }
    }
}
