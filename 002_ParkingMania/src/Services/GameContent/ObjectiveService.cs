/*
 * Keeps the registered objectives and the receivers linked to each. Progress reports by type mark
 * newly met objectives done. Each linked receiver is notified first, then OnObjectiveDone is
 * raised. Refresh recomputes states without notifying anyone.
 */
using System.Collections.Generic;
using System.Linq;

namespace ParkingMania.Services.GameContent {
	public class ObjectiveService {
		List<Objective> _objectives;
		Dictionary<Objective, List<IObjectiveReceiver>> _objectivesReceiversMap;

		public delegate void ObjectiveDoneHandler(Objective objective);
		public event ObjectiveDoneHandler OnObjectiveDone = delegate {};

		public ObjectiveService() {
			_objectives = new List <Objective>();
			_objectivesReceiversMap = new Dictionary<Objective, List<IObjectiveReceiver>>();
		}

		public void AddObjective(Objective objective) {
			_objectives.Add(objective);
		}

		/// <summary>
		/// The same receiver linked twice is stored twice and notified twice.
		/// </summary>
		public void LinkReceiverToObjective(IObjectiveReceiver receiver, Objective objective) {
			receiver.AddObjective(objective);
			List<IObjectiveReceiver> list;
			if (!_objectivesReceiversMap.TryGetValue(objective, out list)) {
				_objectivesReceiversMap.Add(objective, new List<IObjectiveReceiver>());
			}
			_objectivesReceiversMap[objective].Add(receiver);
		}

		public void CheckObjective(ObjectiveType type, int completedNum) {
			foreach (var objective in _objectives) {
				// Objectives already done are skipped, so each is reported once until a refresh
				// clears it.
				if (objective.Type == type && objective.IsDone == false) {
					if (objective.Check(completedNum)) {
						// An objective met here that was never linked to a receiver has no map
						// entry, and the indexer throws KeyNotFoundException.
						foreach (var receiver in _objectivesReceiversMap[objective]) {
							receiver.ObjectiveDone(objective);
						}
						OnObjectiveDone(objective);
					}
				}
			}
		}
		public void RefreshObjectives(ObjectiveType type, int completedNum) {
			foreach (var objective in _objectives) {
				if (objective.Type == type) {
					objective.Refresh(completedNum);
				}
			}
		}

		public Objective ObjectiveById(string id) {
			// First throws InvalidOperationException when no id matches; with duplicate ids, the
			// one added earliest wins.
			return _objectives.First(val => (val.Id == id));
		}
	}
}
