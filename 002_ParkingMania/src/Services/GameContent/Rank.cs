/*
 * Holds a rank's data and derives its picture path from the rank number.
 */
namespace ParkingMania.Services.GameContent {
	public class Rank {
		public RankType Type { get; set; }
		public string Name { get; set; }
		public int MedalsNeeded { get; set; }
		public int RankNum { get; set; }
		public string PictureName { get; set; }

		public Rank(RankType type, string name, int medalsNeeded, int rankNum) {
			Type = type;
			MedalsNeeded = medalsNeeded;
			RankNum = rankNum;
			Name = name;
			// The {0:00} format pads to two digits, so rank 5 gives "common/ranks/rank_05".
			PictureName = string.Format("common/ranks/rank_{0:00}", rankNum);
		}
	}
}
