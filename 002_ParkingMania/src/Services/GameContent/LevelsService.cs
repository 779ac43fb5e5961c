/*
 * Builds the fixed list of simple levels plus the level of the day and answers which levels are
 * open. Levels 1–60 start open for free, 61–100 cost 1000 to open, 101–200 cost 2000 and 201–300
 * cost 3000. The opened flags are the only saved state: OnSave writes the open level numbers as a
 * comma-separated string, and OnLoad opens each listed level again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;
using ParkingMania.Utils;

namespace ParkingMania.Services.GameContent
{
    public class LevelsService: ISaveable
    {
        private readonly List<LevelSimple> _levels = new List<LevelSimple>();
        private readonly LevelLOTD _levelLotd;
        /// <summary>
        /// The level of the day comes first, followed by levels 1 to 300 in order.
        /// </summary>
        public List<ALevel> Levels { get; } = new List<ALevel>();
        public int LevelFirst { get; }
        public int LevelLast { get; }
        public int LevelMax => LevelLast;
        /// <summary>
        /// Gives 0 while the level of the day is not completed, and otherwise the first unpassed
        /// simple level.
        /// </summary>
        public int FirstUnpassedLevelPlate => _levelLotd.IsCompleted ? FirstUnpassedLevel : 0;

        /// <summary>
        /// The first open, uncompleted level in number order, or 1 when every open level is
        /// completed.
        /// </summary>
        public int FirstUnpassedLevel =>
            _levels.FirstOrDefault(lev => lev.IsOpened && !lev.IsCompleted)?.Number ?? 1;

        public LevelsService()
        {
            _levelLotd = new LevelLOTD();
            _levels.AddRange(_GenerateLevels(1, 60, true, 0));
            _levels.AddRange(_GenerateLevels(61, 100, false, 1000));
            _levels.AddRange(_GenerateLevels(101, 200, false, 2000));
            _levels.AddRange(_GenerateLevels(201, 300, false, 3000));
            Levels.Add(_levelLotd);
            Levels.AddRange(_levels);
            LevelFirst = _levels[0].Number;
            LevelLast = _levels[_levels.Count - 1].Number;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Steps up from the current level past closed ones and wraps to 1 when it runs off the
        /// end. For example, with only 1–60 open and the current level at 60, levels 61 to 300 are
        /// all closed, 301 is not found, and the result is 1.
        /// </summary>
        public int FindNextLevel()
        {
            var levelToCheck = DataService.Instance.CurrentLevel;
            LevelSimple level;
            do
            {
                levelToCheck++;
                level = _levels.FirstOrDefault(lev => lev.Number == levelToCheck);
                if (level == null)
                {
                    return 1;
                }
            } while (!level.IsOpened);

            return level.Number;
        }

        public void OpenAllLevels()
        {
            foreach (var lev in _levels)
            {
                lev.IsOpened = true;
            }
        }

        public bool IsLevelOpened(int levelNum) => _levels.FirstOrDefault(lev => lev.Number == levelNum).IsOpened;

        public int GetRandomOpenLevelNum(int minLevel)
        {
            var openLevels = _levels
                .Where(lev => lev.IsOpened && lev.Number >= minLevel).ToList();

            return openLevels[Rand.Next(openLevels.Count - 1)].Number;
        }

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            var openedLevels = _levels.Where(lev => lev.IsOpened).Select(lev => lev.Number).ToArray();
            var openedLevelsStr = string.Join(",", openedLevels);
            saverServer.SaveItem("levelpacks.openedLevels", openedLevelsStr);
        }

        /// <summary>
        /// Loading only opens levels and never closes them. Empty input, entries that aren't
        /// integers, and numbers outside 1–300 are skipped.
        /// </summary>
        public void OnLoad(ILoader loader)
        {
            loader.LoadItem("levelpacks.openedLevels", out string openedLevelsStr, "");
            if (!string.IsNullOrEmpty(openedLevelsStr))
            {
                var openedLevels = openedLevelsStr.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
                foreach (var lev in openedLevels)
                {
                    if (int.TryParse(lev, out var levNum))
                    {
                        var levelObj = _levels.FirstOrDefault(obj => obj.Number == levNum);
                        if (levelObj != null)
                        {
                            levelObj.IsOpened = true;
                        }
                    }
                }
            }
        }

        private List<LevelSimple> _GenerateLevels(int first, int last, bool opened, int priceToOpen)
        {
            var levels = new List<LevelSimple>();
            for (int i = first; i <= last; i++)
            {
                levels.Add(new LevelSimple(i, opened, priceToOpen));
            }

            return levels;
        }
    }
}
