using System.Collections.Generic;

namespace ParkingMania.Services.Data
{
    using Path = System.IO.Path;

    /// <summary>
    /// Cars the player drives on each level, keyed by the level id to play (the number of its
    /// json_levels file). A level's JSON is read the first time it is asked for and kept: the
    /// cars are the ones its triggers move the player to (moveplayertocar names a car entity,
    /// changeplayercar a cars.xml name), in trigger order; a trailer entity or an
    /// addtrailer/changetrailer action puts a trailer on the level.
    /// </summary>
    public class CarsOnLevels
    {
        private readonly Dictionary<int, CarsOnLevelData> _levels = new Dictionary<int, CarsOnLevelData>();

        public CarsOnLevelData this[int levelId]
        {
            get
            {
                CarsOnLevelData data;
                if (!_levels.TryGetValue(levelId, out data))
                {
                    data = _Load(levelId);
                    _levels[levelId] = data;
                }
                return data;
            }
        }

        public void Clear()
        {
            _levels.Clear();
        }

        private static CarsOnLevelData _Load(int levelId)
        {
            LevelContent content = new LevelContentLoader().Load(Path.Combine("json_levels", levelId + ".json"));

            var carNames = new List<string>();
            bool isTrailer = content.Entities.Exists(entity => entity.Type == LevelEntityType.Trailer);

            foreach (TriggerEntity trigger in content.Triggers)
            {
                foreach (TriggerActionData action in trigger.Actions)
                {
                    switch (action.Action.ToLowerInvariant())
                    {
                        case "moveplayertocar":
                            LevelEntity car = content.GetEntity(action.ActionOp1);
                            if (car != null)
                            {
                                carNames.Add(car.ObjectName);
                            }
                            break;

                        case "changeplayercar":
                            carNames.Add(action.ActionOp1);
                            break;

                        case "addtrailer":
                        case "changetrailer":
                            isTrailer = true;
                            break;
                    }
                }
            }

            return new CarsOnLevelData(carNames, isTrailer);
        }
    }
}
