/*
 * Base for objectives that keeps an id, a target count and a done flag. Check only ever sets the
 * flag and reports whether the target was met, while Refresh recomputes the flag both ways.
 * Subclasses set Type and build localized texts through the two helpers.
 */
using System;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Data;
using ParkingMania.Services;
using Ixrivan.Engine;
using System.Text;

namespace ParkingMania.Services.GameContent {
	public abstract class Objective {
		public string Id { get; set; }
		/// <summary>
		/// Set by each subclass constructor; ObjectiveService filters on it.
		/// </summary>
		public ObjectiveType Type;
		/// <summary>
		/// Subclasses override these with getters that build the text on each read.
		/// </summary>
		public virtual string DescriptionDone{ get; set;}
		public virtual string DescriptionUndone{ get; set;}
		public string Description{ get; set;}
		public int NumToComplete { get; set; }
		public bool IsDone { get; set; }

		public Objective(string id, int numToComplete, bool isDone) {
			Id = id;
			NumToComplete = numToComplete;
			IsDone = isDone;
		}

		/// <summary>
		/// Reaching the target exactly counts: with NumToComplete 10, a count of 10 returns true.
		/// </summary>
		public bool Check(int completedNum) {
			if (completedNum >= NumToComplete) {
				IsDone = true;
				return true;
			}
			return false;
		}
		public void Refresh(int completedNum) {
			if (completedNum >= NumToComplete) 
				IsDone = true;			
			else
				IsDone = false;
		}
		/// <summary>
		/// The English template is translated first, then {0} and {2} get NumToComplete and {1}
		/// gets currentNum; a target of 10 with 3 done gives "(3/10)".
		/// </summary>
		protected string CreateUndoneDescription(string description, int currentNum) {
			var sb = new StringBuilder();
			string transeledString = GE.LocalizationService.GetTranslation(description);
			sb.AppendFormat(transeledString, NumToComplete, currentNum, NumToComplete);			
			return sb.ToString();
		}
		protected string CreateDoneDescription(string description) {
			var sb = new StringBuilder();
			string transeledString = GE.LocalizationService.GetTranslation(description);
			sb.AppendFormat(transeledString, NumToComplete);
			return sb.ToString();
		}
	}
}
