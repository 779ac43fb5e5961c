/*
 * Runs a daily sign-in calendar: a list of rewards for the days of the month, the index of today's
 * reward, and the midnight of the last day a reward was generated. Generate acts at most once per
 * calendar day. It moves to the next reward once the current one was given, and starts over with a
 * fresh list when the month changes. The index, its given flag and the date are packed into one
 * long for saving, and the constructor loads them straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingMania.Services.Analytics;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Store;
using ParkingMania.Utils;

namespace ParkingMania.Services.GameContent
{
    public class SignInRewardsService: ISaveable
    {
        private DateTime _lastGenerationTime;
        private int _currentRewardIndex;

        public Reward CurrentReward => Rewards[_currentRewardIndex];

        public int GivenRewardsNum => Rewards.Where(r => r.IsGiven).Count();

        public bool IsCurrentRewardGiven => CurrentReward.IsGiven;

        public event Action SignInRewardsGenerated = () => {};
        /// <summary>
        /// Entries before the current index are treated as given. GetRewardsAfterCurrent hands out
        /// clones, not these objects.
        /// </summary>
        public List<Reward> Rewards = new List<Reward>();

        public SignInRewardsService()
        {
            _InitRewards();
            OnLoad(SaveGameLoaders.Default);
        }

        public void Init()
        {
        }

        private void _InitRewards()
        {
            Rewards.Clear();
            Rewards.Add(new RewardBooster(1));
            Rewards.Add(new RewardTicket(1));
            Rewards.Add(new RewardMoney(3000));
            Rewards.Add(new RewardMagGlass(3));
            Rewards.Add(new RewardLives(3));
            Rewards.Add(new RewardBooster(1));
            Rewards.Add(new RewardTicket(2));
            Rewards.Add(new RewardMoney(6000));
            Rewards.Add(new RewardMagGlass(6));
            Rewards.Add(new RewardLives(6));
            Rewards.Add(new RewardBooster(2));
            Rewards.Add(new RewardTicket(3));
            Rewards.Add(new RewardMoney(9000));
            Rewards.Add(new RewardMagGlass(9));
            Rewards.Add(new RewardLives(9));
            Rewards.Add(new RewardBooster(2));
            Rewards.Add(new RewardTicket(4));
            Rewards.Add(new RewardMoney(12000));
            Rewards.Add(new RewardMagGlass(12));
            Rewards.Add(new RewardLives(12));
            Rewards.Add(new RewardBooster(3));
            Rewards.Add(new RewardTicket(6));
            Rewards.Add(new RewardMoney(15000));
            Rewards.Add(new RewardMagGlass(15));
            Rewards.Add(new RewardLives(15));
            Rewards.Add(new RewardBooster(4));
            Rewards.Add(new RewardTicket(10));
            Rewards.Add(new RewardMoney(20000));
            Rewards.Add(new RewardMagGlass(20));
            Rewards.Add(new RewardLives(20));
            Rewards.Add(new RewardBooster(5));
            var now = DateTime.Now;
            var daysNumInMonth = DateTime.DaysInMonth(now.Year, now.Month);
            // The list holds 31 rewards and is cut to the number of days in the current month. In
            // a 28-day month, indices 28 to 30 are removed, leaving 28.
            if (daysNumInMonth < Rewards.Count)
            {
                var firstRemoveIndex = daysNumInMonth;
                var count = Rewards.Count - daysNumInMonth;
                Rewards.RemoveRange(firstRemoveIndex, count);
            }
        }

        public void Generate()
        {
            var now = DateTime.Now;
            // _lastGenerationTime is a midnight. A call at 08:00 the next day sees one whole day
            // and goes on; a second call that day sees zero and returns.
            if ((now - _lastGenerationTime).Days <= 0)
            {
                return;
            }

            var isMonthChanged = _lastGenerationTime.Month != now.Month;
            if (isMonthChanged)
            {
                _WipeProgress();
                _InitRewards();
            }
            else
            {
                // The index moves by one however many days have passed, and only if today's reward
                // was claimed. At the end of the list it stays on the last reward.
                if (IsCurrentRewardGiven)
                {
                    _currentRewardIndex++;
                }

                if (_currentRewardIndex >= Rewards.Count)
                {
                    _currentRewardIndex = Rewards.Count - 1;
                }
            }

            _lastGenerationTime = new DateTime(now.Year, now.Month, now.Day);
            SignInRewardsGenerated.Invoke();
        }

        public void GiveReward(Reward r)
        {
            r.Give();
        }

        public bool IsCurrentReward(Reward r)
        {
            return CurrentReward == r;
        }

        private void _WipeProgress()
        {
            _currentRewardIndex = 0;
            foreach (var reward in Rewards)
            {
                reward.IsGiven = false;
            }
        }

        public void OnLoad(ILoader loader)
        {
            loader.LoadItem("signinRewards.lastTime", out long rtime, 0);
            // In the saved long, bit 0 is the given flag, bits 1 to 5 (mask 62) hold the index,
            // and bits 6 and up hold the date's ticks. For example, index 3 with the reward given
            // makes 3 << 1 | 1 = 7 in the low bits.
            var rindex = (int) ((rtime & 62L) >> 1);
            _currentRewardIndex = rindex;
            if (_currentRewardIndex >= Rewards.Count)
            {
                _currentRewardIndex = Rewards.Count - 1;
            }

            for (var i = 0; i < _currentRewardIndex; i++)
            {
                Rewards[i].IsGiven = true;
            }

            var risgiven = rtime & 1L;
            CurrentReward.IsGiven = risgiven == 1L;

            // A day has 864,000,000,000 ticks, which is divisible by 64, so a saved midnight comes
            // back unchanged after the low six bits are cleared. A stored 0 gives index 0, not
            // given, and a tick-0 date, so the first Generate passes its day check.
            var rdaydate = rtime & 0x7FFFFFFFFFFFFFC0L;
            _lastGenerationTime = new DateTime(rdaydate);
        }

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            long risgiven = IsCurrentRewardGiven ? 1 : 0;
            // Five bits hold the values 0 to 31, which covers indices 0 to 30 for at most 31
            // rewards.
            long rindex = _currentRewardIndex << 1;
            long rdaydate = _lastGenerationTime.Ticks;

            long rtime = rdaydate | risgiven | rindex;
            saverServer.SaveItem("signinRewards.lastTime", rtime);
        }

        /// <summary>
        /// Returns num clones of the rewards after the current one, wrapping to the start. With 28
        /// rewards, index 26 and num 3, it yields indices 27, 0 and 1.
        /// </summary>
        public List<Reward> GetRewardsAfterCurrent(int num)
        {
            var rewads = new List<Reward>();
            var count = 0;
            var currentIndex = _currentRewardIndex + 1;
            while (count < num)
            {
                if (currentIndex >= Rewards.Count)
                {
                    currentIndex = 0;
                }

                rewads.Add(Rewards[currentIndex].Clone() as Reward);
                count++;
                currentIndex++;
            }

            return rewads;
        }
    }
}
