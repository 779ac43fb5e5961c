/*
 * A named trigger whose CheckConditions returns true when every condition holds and at least one
 * exists. It counts each false-to-true change as an activation. A OneTime trigger stops firing
 * after its first activation until Reset. A Continuous trigger returns true on every check while
 * its conditions hold. Setting Type also resets the count and the active state.
 */
using Ixrivan.Engine.Services;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;


namespace Ixrivan.Engine.Services.Trigger
{
	public class Trigger
	{
		private readonly List<ITriggerAction> _actions = new List<ITriggerAction>();
		private readonly List<ITriggerCondition> _conditions = new List<ITriggerCondition>();
		private int _activateCount;
		private bool _active;

		private TriggerType _type;

		public Trigger(string name, bool oneShot)
		{
			Name = name;
			Type = oneShot ? TriggerType.OneTime : TriggerType.Continuous;
			_active = false;
		}

		public string Name { get; private set; }

		public TriggerType Type
		{
			get { return _type; }
			set
			{
				_type = value;
				Reset();
			}
		}

		public IEnumerable<ITriggerCondition> Conditions { get { return _conditions; } }
		public IEnumerable<ITriggerAction> Actions { get { return _actions; } }

        /// <summary>
        /// Adds the condition.
        /// Condition shoud be not null and must not be added before
        /// </summary>
        /// <param name="condition">Condition.</param>
        public void Add(ITriggerCondition condition)
        {
			_conditions.Add(condition);
			// Sorts by ascending Complexity, so CheckConditions can stop at the first false
			// condition before costlier ones run. The comparer never returns 0, so conditions of
			// equal complexity have no fixed order.
			_conditions.Sort((a, b) => a.Complexity < b.Complexity ? -1 : 1);
        }

		public void Add(ITriggerAction action)
		{
			_actions.Add(action);
		}

		public void RemoveAction(ITriggerAction action)
		{
			Trace.Assert(_actions.Remove(action));
		}

		public void Reset()
		{
			_activateCount = 0;
			_active = false;
		}

		internal bool CheckConditions()
		{
			// Example: a OneTime trigger fires once and sets the count to 1, after which every
			// check returns false without evaluating any condition.
			if(Type == TriggerType.OneTime && _activateCount > 0)
				return false;

			var isTrue = true;
			foreach(var cond in _conditions)
			{
				if(!cond.IsTrue)
				{
					isTrue = false;
					break;
				}
			}

			// A trigger with no conditions never fires.
			bool result = isTrue && _conditions.Count > 0;

			// The count grows only on the change from inactive to active; staying true doesn't add
			// to it.
			if(result && !_active)
			{
				_activateCount++;
			}

			_active = result;

			return result;
		}
	}
}
