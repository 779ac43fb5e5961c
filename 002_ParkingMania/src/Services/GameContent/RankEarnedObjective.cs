/*
 * Objective for reaching a rank, with progress taken from the current rank number.
 */
namespace ParkingMania.Services.GameContent {
	public class RankEarnedObjective : Objective {
		public RankEarnedObjective(string id, int numToComplete, bool isDone)
			: base(id, numToComplete, isDone) {
			Type = ObjectiveType.RankEarned;
		}

		public override string DescriptionDone {
			get {
				return CreateDoneDescription("Earned rank {0}");
			}
		}

		public override string DescriptionUndone {
			get {
				// With target rank 7 and current rank 4, the text ends "(4/7)".
				return CreateUndoneDescription("Earn rank {0} ({1}/{2})", GCS.RankService.CurrentRank.RankNum);
			}
		}
	}
}
