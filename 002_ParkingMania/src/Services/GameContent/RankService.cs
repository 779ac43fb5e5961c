/*
 * Keeps a fixed ladder of eighteen ranks, each unlocked at a medal threshold, and tracks which
 * rank the player holds. The constructor builds the ladder in ascending order of medals needed and
 * starts at the first rank. When DebugDefines.FAST_RANKS is set, it uses a compressed ladder with
 * one medal per step. After Init subscribes to MedalsChanged on the levels data, each medal change
 * re-picks the rank from DataService.Instance.CurrentMedals. If the new rank differs, it is
 * published through FacebookPublish and RankChanged is raised. The query methods read CurrentRank
 * and the ladder to report how many medals are still needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingMania.Services.Data;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Leaderboards;

namespace ParkingMania.Services.GameContent
{
    public class RankService
    {
        // ===============================================================
        #region Data Members
        private List<Rank> _ranks;
        #endregion

        // ===============================================================
        #region Properties

        public event Action RankChanged = delegate { };

        /// <summary>
        /// Returns the live list, not a copy, so any caller that changes it also changes the ladder
        /// that AdvanceRank and the medal queries read.
        /// </summary>
        public List<Rank> Ranks
        {
            get { return _ranks; }
        }

        /// <summary>
        /// The constructor sets this to the first rank, and only AdvanceRank changes it. It
        /// therefore stays on the first rank until the first MedalsChanged after Init, whatever
        /// medal count is stored.
        /// </summary>
        public Rank CurrentRank { get; private set; }

        #endregion
        // ===============================================================
        #region Construction
        public RankService()
        {
            _ranks = new List<Rank>();

            // Both ladders hold the same ranks in the same order; only the thresholds differ, 0 to
            // 320 in the normal ladder and 0 to 17 in the fast one. Both must stay ascending,
            // because AdvanceRank keeps the last threshold it meets.
            if (!DebugDefines.FAST_RANKS)
            {
            // Positions are numbered from 1, so the first rank gets 1 and the last gets 18.
            int index = 1;
            _ranks.Add(new Rank(RankType.RankType01ReservedParker, "Reserved Parker", 0, index++));
            _ranks.Add(new Rank(RankType.RankType02CarefulParker, "Careful Parker", 1, index++));
            _ranks.Add(new Rank(RankType.RankType03PrivateParker, "Private Parker", 4, index++));
            _ranks.Add(new Rank(RankType.RankType04SmoothParking, "Smooth Parking", 8, index++));
            _ranks.Add(new Rank(RankType.RankType05UndergroundParker, "Underground Parker", 16, index++));
            _ranks.Add(new Rank(RankType.RankType06MasterParker, "Master Parker", 26, index++));
            _ranks.Add(new Rank(RankType.RankType07FreeParking, "Free Parking", 38, index++));
            _ranks.Add(new Rank(RankType.RankType08ReverseParker, "Reverse Parker", 51, index++));
            _ranks.Add(new Rank(RankType.RankType09PrecisionParker, "Precision Parker", 65, index++));
            _ranks.Add(new Rank(RankType.RankType10CentralPark, "Central Park", 80, index++));
            _ranks.Add(new Rank(RankType.RankType11MultiStoreyParker, "Multi-Storey Parker", 101, index++));
            _ranks.Add(new Rank(RankType.RankType12ValetParker, "Valet Parker", 128, index++));
            _ranks.Add(new Rank(RankType.RankType13Speedster, "Speedster", 155, index++));
            _ranks.Add(new Rank(RankType.RankType14ParkingOfficer, "Parking Officer", 185, index++));
            _ranks.Add(new Rank(RankType.RankType15PowerParker, "Power Parker", 216, index++));
            _ranks.Add(new Rank(RankType.RankType16ParkingChampion, "Parking Champion", 249, index++));
            _ranks.Add(new Rank(RankType.RankType17PerfectParker, "Perfect Parker", 283, index++));
            _ranks.Add(new Rank(RankType.RankType18ParkingAttendant, "Parking Attendant", 320, index++));
            }
            else
            {
            int index = 1;
            _ranks.Add(new Rank(RankType.RankType01ReservedParker, "Reserved Parker", 0, index++));
            _ranks.Add(new Rank(RankType.RankType02CarefulParker, "Careful Parker", 1, index++));
            _ranks.Add(new Rank(RankType.RankType03PrivateParker, "Private Parker", 2, index++));
            _ranks.Add(new Rank(RankType.RankType04SmoothParking, "Smooth Parking", 3, index++));
            _ranks.Add(new Rank(RankType.RankType05UndergroundParker, "Underground Parker", 4, index++));
            _ranks.Add(new Rank(RankType.RankType06MasterParker, "Master Parker", 5, index++));
            _ranks.Add(new Rank(RankType.RankType07FreeParking, "Free Parking", 6, index++));
            _ranks.Add(new Rank(RankType.RankType08ReverseParker, "Reverse Parker", 7, index++));
            _ranks.Add(new Rank(RankType.RankType09PrecisionParker, "Precision Parker", 8, index++));
            _ranks.Add(new Rank(RankType.RankType10CentralPark, "Central Park", 9, index++));
            _ranks.Add(new Rank(RankType.RankType11MultiStoreyParker, "Multi-Storey Parker", 10, index++));
            _ranks.Add(new Rank(RankType.RankType12ValetParker, "Valet Parker", 11, index++));
            _ranks.Add(new Rank(RankType.RankType13Speedster, "Speedster", 12, index++));
            _ranks.Add(new Rank(RankType.RankType14ParkingOfficer, "Parking Officer", 13, index++));
            _ranks.Add(new Rank(RankType.RankType15PowerParker, "Power Parker", 14, index++));
            _ranks.Add(new Rank(RankType.RankType16ParkingChampion, "Parking Champion", 15, index++));
            _ranks.Add(new Rank(RankType.RankType17PerfectParker, "Perfect Parker", 16, index++));
            _ranks.Add(new Rank(RankType.RankType18ParkingAttendant, "Parking Attendant", 17, index++));
            }

            // RankWithRankType falls back to the first entry for an unknown type, so this always
            // yields a rank.
            CurrentRank = RankWithRankType(RankType.RankType01ReservedParker);
        }

        /// <summary>
        /// Without this call the rank never moves. Calling it twice subscribes the handler twice,
        /// so each medal change would run OnMedalsChanged twice.
        /// </summary>
        public void Init()
        {
            DataService.Instance.Levels.MedalsChanged += OnMedalsChanged;
        }
        #endregion
        // ===============================================================
        #region Callbacks
        private void OnMedalsChanged()
        {
            // AdvanceRank returns true only when the re-picked rank differs from the current one,
            // so RankChanged is not raised for medal changes that stay within a rank.
            if (AdvanceRank())
            {
                RankChanged();
            }
        }
        #endregion
        // ===============================================================
        #region Logic
        private bool AdvanceRank()
        {
            // The loop scans the whole ascending ladder and keeps the last rank whose threshold is
            // met. For example, with 30 medals the thresholds 0, 1, 4, 8, 16 and 26 match and 38
            // does not, so Master Parker wins. The result is not limited to higher ranks, so a
            // lower medal count moves the rank down as well.
            Rank nextRank = null;
            
            foreach (Rank rank in _ranks)
            {
                if (DataService.Instance.CurrentMedals >= rank.MedalsNeeded)
                {
                    nextRank = rank;
                }                
            }

            if (nextRank == null)
            {
                nextRank = _ranks.ElementAt(_ranks.Count - 1);
            }

            // The new rank is published before the method returns true, so publishing always
            // happens before RankChanged subscribers run.
            if ((nextRank != null) && (nextRank.Type != CurrentRank.Type))
            {
                CurrentRank = nextRank;
                FacebookPublish.PublishRank( nextRank );
                return true;
            }

            return false;
        }
        #endregion
        // ===============================================================
        #region Common

        public int MedalsNeededForNextRankLast()
        {
            // Returns the medals remaining to the next rank. For example, holding Private Parker
            // (threshold 4) with 6 medals, the next threshold is 8, so 2 is returned. At the top
            // rank the result is 0.
            int medalsNeeded = 0;
            // CurrentRank is always an element of _ranks, so this lookup finds its position.
            int index = _ranks.IndexOf(CurrentRank);
            if (index != (_ranks.Count - 1))
            {
                medalsNeeded = _ranks[index + 1].MedalsNeeded  - DataService.Instance.CurrentMedals;
            }
            return medalsNeeded;
        }

        public int MedalsNeededForNextRankTotal()
        {
            int medalsNeeded = 0;
            // Uses the same position lookup as the method above, but returns the next rank's full
            // threshold rather than the difference; the result is 0 at the top rank.
            int index = _ranks.IndexOf(CurrentRank);
            if (index != (_ranks.Count - 1))
            {
                medalsNeeded = _ranks[index + 1].MedalsNeeded;
            }
            return medalsNeeded;
        }

        public Rank RankWithRankType(RankType type)
        {
            // Linear search by type; a type that is not in the ladder returns the first rank
            // instead of null.
            foreach (Rank rank in _ranks)
            {
                if (rank.Type == type)
                {
                    return rank;
                }
            }

            return _ranks[0];
        }
        #endregion
    }
}
