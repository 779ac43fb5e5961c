/*
 * Objective counting finished levels of the day, with progress text taken from the
 * level-of-the-day service's finished count.
 */
namespace ParkingMania.Services.GameContent {
	public class LevelOfTheDayPassedObjective : Objective {	
		public LevelOfTheDayPassedObjective(string id, int numToComplete, bool isDone)
			: base(id, numToComplete, isDone) {
			Type = ObjectiveType.LevelOfTheDayPassed;
		}

		public override string DescriptionDone {
			get {
				return CreateDoneDescription("Completed {0} levels of the day");
			}
		}

		public override string DescriptionUndone {
			get {
				// NumToComplete fills both {0} and {2}, and the finished count fills {1}.
				return CreateUndoneDescription("Complete {0} levels of the day ({1}/{2})", GCS.LevelOfThDayService.LevelsFinishedNum); 
			}
		}
	}
}
