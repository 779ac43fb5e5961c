/*
 * Trigger actions that call a stored delegate, with zero, one or two arguments fixed at
 * construction, each time Do is called.
 */
using System;
using System.Diagnostics.Contracts;

namespace Ixrivan.Engine.Services.Trigger
{
	public class DelegateTriggerAction : ITriggerAction
	{
		private readonly Action _action;

		public DelegateTriggerAction(Action action)
		{
			_action = action;
		}

		public void Do()
		{
			_action();
		}
	}

	public class DelegateTriggerAction<T1> : ITriggerAction
	{
		private readonly Action<T1> _action;

		private readonly T1 _data1;

		/// <summary>
		/// Exposes the delegate and its bound argument for the one-argument variant.
		/// </summary>
		public Action<T1> Action { get { return _action; } }
		public T1 Data1 {  get { return _data1;  }}

		public DelegateTriggerAction(Action<T1> action, T1 data1)
		{
			_action = action;
			_data1 = data1;
		}

		public void Do()
		{
			// A value-type argument is the copy taken at construction; a reference-type argument
			// is read in its state at call time.
			_action(_data1);
		}
	}

	public class DelegateTriggerAction<T1, T2> : ITriggerAction
	{
		private readonly Action<T1, T2> _action;

		private readonly T1 _data1;
		private readonly T2 _data2;

		public DelegateTriggerAction(Action<T1, T2> action, T1 data1, T2 data2)
		{
			_action = action;
			_data1 = data1;
			_data2 = data2;
		}

		public void Do()
		{
			_action(_data1, _data2);
		}
	}
}
