using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixrivan.Engine.Services.Trigger
{
	/// <summary>
	/// Disabled as a component: triggers are evaluated only when Tick is called.
	/// </summary>
	public class TriggerService : GameComponent
	{
		private readonly List<Trigger> _triggers = new List<Trigger>();

		internal TriggerService(Game game) : base(game)
		{
			Enabled = false;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Clear();
			}
			base.Dispose(disposing);
		}

		public IEnumerable<Trigger> Triggers { get { return _triggers; } }

		/// <summary>
		/// Создает триггер с заданным именем. Если триггер с таким именем уже существует, выбрасывается AlreadyExistsException
		/// </summary>
		/// <param name="triggerName"></param>
		/// <param name="oneShot"></param>
		/// <returns></returns>
		public Trigger CreateTrigger(string triggerName, bool oneShot)
		{
			// Names are unique; a duplicate name throws AlreadyExistsException.
			if(GetTrigger(triggerName) != null)
				throw new AlreadyExistsException(triggerName);

			var result = new Trigger(triggerName, oneShot);
			_triggers.Add(result);
			return result;
		}

		public void RemoveTrigger(Trigger trigger)
		{
			_triggers.Remove(trigger);
		}

		public void RemoveTrigger(string triggerName)
		{
			RemoveTrigger(GetTrigger(triggerName));
		}

		/// <summary>
		/// Возвращает триггер с заданным именем или NULL
		/// </summary>
		/// <param name="triggerName"></param>
		/// <returns></returns>
		public Trigger GetTrigger(string triggerName)
		{
			// Linear search by exact name; null when absent.
			return _triggers.FirstOrDefault(trig => trig.Name == triggerName);
		}

		/// <summary>
		/// Быстрый способ доступа к триггеру
		/// </summary>
		/// <param name="triggerName"></param>
		/// <returns></returns>
		public Trigger this[string triggerName]
		{
			get { return GetTrigger(triggerName); }
		}

		public void Clear()
		{
			_triggers.Clear();
		}

		/// <summary>
		/// Обновление состояния всех триггеров
		/// </summary>
		public void Tick()
		{
			// Actions run while a copy of the trigger list is enumerated, so an action may create or
			// remove a trigger.
			foreach(var trigger in _triggers.ToList())
			{
				if(trigger.CheckConditions())
				{
					foreach(var condition in trigger.Actions)
					{
						condition.Do();
					}
				}
			}
		}
	}
}
