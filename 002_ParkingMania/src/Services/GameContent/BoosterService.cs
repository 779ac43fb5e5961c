/*
 * Tracks four booster kinds, each with a stored amount and an active flag, and persists the
 * amounts. The boosters are built in Initialize, so any lookup before that fails on a null
 * dictionary. The level lifecycle drives them: LevelStarted spends one unit of each active
 * booster, and LevelFinished deactivates all of them. Purchases add amounts through
 * IncBoosterAmount, which is the only place here that raises BoosterChanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Store;

namespace ParkingMania.Services.GameContent
{
    public class BoosterService : GameComponent, ISaveable
    {
        private Dictionary<BoosterType, Booster> _boosters;

        public static BoosterService Instance { get; private set; }

        public bool IsGoldenCarActive => IsBoosterActive(BoosterType.GoldenCar);

        public bool IsExtraLivesActive => IsBoosterActive(BoosterType.ExtraLives);

        public bool IsMagGlassActive => IsBoosterActive(BoosterType.MagGlass);

        public bool IsRepairActive => IsBoosterActive(BoosterType.Repair);

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action<Booster> BoosterChanged = booster => { };

        public BoosterService(Game game) : base(game)
        {
            // Instance is set at construction, before Initialize has created the boosters.
            Instance = this;

            Enabled = false;
        }

        public override void Initialize()
        {
            base.Initialize();

            _boosters = new Dictionary<BoosterType, Booster>
            {
                { BoosterType.ExtraLives, new Booster(ProductId.BoosterExtraLives) },
                { BoosterType.GoldenCar, new Booster(ProductId.BoosterGoldenCar) },
                { BoosterType.MagGlass, new Booster(ProductId.BoosterMagGlass) },
                { BoosterType.Repair, new Booster(ProductId.BoosterRepair) }
            };
        }

        /// <summary>
        /// Call once per level start. Each call takes one unit from every booster that is currently
        /// active; for example, an active Repair with amount 3 drops to 2.
        /// </summary>
        public void LevelStarted()
        {
            foreach (Booster booster in _boosters.Values)
            {
                if (booster.IsActive)
                {
                    booster.Amount--;
                }
            }
        }

        /// <summary>
        /// Activation does not carry over: after this call, every booster must be activated again
        /// for the next level.
        /// </summary>
        public void LevelFinished()
        {
            foreach (Booster booster in _boosters.Values)
            {
                booster.IsActive = false;
            }
        }

        public Booster GetBooster(BoosterType type)
        {
            // Throws KeyNotFoundException for any type not registered in Initialize.
            return _boosters[type];
        }

        public bool IsBoosterActive(BoosterType type)
        {
            return GetBooster(type).IsActive;
        }

        public void IncBoosterAmount(BoosterType type, int amount)
        {
            Booster booster = GetBooster(type);
            booster.IncAmount(amount);

            BoosterChanged(booster);
        }

        public void OnLoad(ILoader loader)
        {
            // These item keys must stay identical to the ones written in OnSave.
            _LoadBooster(loader, "booster.magglass", BoosterType.MagGlass);
            _LoadBooster(loader, "booster.extralives", BoosterType.ExtraLives);
            _LoadBooster(loader, "booster.goldencar", BoosterType.GoldenCar);
            _LoadBooster(loader, "booster.repair", BoosterType.Repair);
        }

        private void _LoadBooster(ILoader loader, string itemName, BoosterType type)
        {
            int savedAmount;
            loader.LoadItem(itemName, out savedAmount);
            GetBooster(type).Amount = savedAmount;
        }

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            saverLocal.SaveItem("booster.magglass", GetBooster(BoosterType.MagGlass).Amount);
            saverLocal.SaveItem("booster.extralives", GetBooster(BoosterType.ExtraLives).Amount);
            saverLocal.SaveItem("booster.goldencar", GetBooster(BoosterType.GoldenCar).Amount);
            saverLocal.SaveItem("booster.repair", GetBooster(BoosterType.Repair).Amount);    
        }
    }

}
