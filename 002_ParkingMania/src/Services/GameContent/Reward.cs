/*
 * Base for sign-in rewards. Each kind sets its amount, type and picture, and Give marks the reward
 * given before the subclass applies its effect. Clone asks the subclass for a blank instance and
 * copies the shared fields into it, with IsGiven reset to false.
 */
using System;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;

namespace ParkingMania.Services.GameContent
{
    public abstract class Reward: ICloneable
    {
        public int Amount { get; protected set; }

        public RewardType Type { get; protected set; }

        public string PictureName { get; protected set; }

        public bool IsGiven { get; set; }

        public virtual void Give()
        {
            IsGiven = true;
        }

        protected Reward()
        {
        }

        public Reward(int amount)
        {
            Amount = amount;
        }

        public object Clone()
        {
            var clone = _CreateClone();
            _CloneParamsTo(clone);
            return clone;
        }

        protected virtual void _CloneParamsTo(Reward clone)
        {
            clone.Amount = Amount;
            clone.Type = Type;
            clone.PictureName = PictureName;
            clone.IsGiven = false;
        }

        protected abstract Reward _CreateClone();
    }
}
