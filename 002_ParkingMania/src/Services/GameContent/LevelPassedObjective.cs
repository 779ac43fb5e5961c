/*
 * Objective counting completed levels, with progress taken from the level data's completed count.
 */
using System;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent {
	public class LevelPassedObjective : Objective {
		public LevelPassedObjective(string id, int numToComplete, bool isDone)
			: base(id, numToComplete, isDone) {
			Type = ObjectiveType.LevelPassed;
		}

		public override string DescriptionDone {
			get {
				return CreateDoneDescription("Completed {0} levels");
			}
		}

		public override string DescriptionUndone {
			get {
				// With a target of 50 and 12 completed levels, the text ends "(12/50)".
				return CreateUndoneDescription("Complete {0} levels ({1}/{2})", DataService.Instance.Levels.CompletedLevelsNumber); 
			}
		}
	}
}
