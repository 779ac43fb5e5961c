/*
 * Describes a playable level by its number, its completion state and a `LevelType` tag.
 * `LevelLOTD` is the level-of-the-day variant: it reads its number, completion flag and reward
 * live from `GCS.LevelOfThDayService` on every get, so it holds no state of its own apart from
 * `Type`.
 */
using System;
using Ixrivan.Engine;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

// LEVEL FROM ABSTRACT FOR SIMPLIER INHERITANCE

namespace ParkingMania.Services.GameContent
{
    public abstract class ALevel
    {
        public abstract int Number { get; }
        public abstract bool IsCompleted { get; }

        public LevelType Type { get; protected set; }

        protected ALevel() { }
    }

    /// <summary>
    /// The constructor sets `Type` to `LOTD` because the base setter is protected and the base
    /// constructor leaves it unset.
    /// </summary>
    public class LevelLOTD : ALevel
    {
        public override int Number
        {
            get { return GCS.LevelOfThDayService.CurrentLevelOfTheDay; }
        }

        public override bool IsCompleted
        {
            get { return GCS.LevelOfThDayService.IsFinished; }
        }

        public int Reward
        {
            get { return GCS.LevelOfThDayService.Reward; }
        }

        public string BadgeImageName { get { return "menu/level_of_the_day_icon"; } }

        public LevelLOTD()
        {
            Type = LevelType.LOTD;
        }
    }
}
