/*
 * Trigger conditions whose IsTrue calls a stored predicate on every read, with zero, one or two
 * bound arguments. Complexity defaults to 1; Trigger sorts its conditions by it so that cheaper
 * ones are checked first.
 */
using System;

namespace Ixrivan.Engine.Services.Trigger
{
	public class DelegateTriggerCondition : ITriggerCondition
	{
		private readonly Func<bool> _function;

		public int Complexity { get; private set;}
		public DelegateTriggerCondition(Func<bool> function) : this(function, 1)
		{
		}

		public DelegateTriggerCondition(Func<bool> function, int complexity)
		{
			_function = function;
			Complexity = complexity;
		}

		public bool IsTrue
		{
			get
			{
				// The predicate runs on every read; no result is cached between checks.
				return _function();
			}
		}
	}


	public class DelegateTriggerCondition<T1> : ITriggerCondition
	{
		private readonly Func<T1, bool> _function;

		private readonly T1 _data1;

		public DelegateTriggerCondition(Func<T1, bool> function, int complexity, T1 data1)
		{
			Complexity = complexity;
			_function = function;
			_data1 = data1;
		}

		public DelegateTriggerCondition(Func<T1, bool> function, T1 data1): this(function, 1, data1)
		{
		}


		public bool IsTrue
		{
			get
			{
				return _function(_data1);
			}
		}

		public int Complexity { get; private set;}
	}

	public class DelegateTriggerCondition<T1, T2> : ITriggerCondition
	{
		private readonly Func<T1, T2, bool> _function;

		private readonly T1 _data1;
		private readonly T2 _data2;

		public DelegateTriggerCondition(Func<T1, T2, bool> function, int complexity, T1 data1, T2 data2)
		{
			Complexity = complexity;
			_function = function;
			_data1 = data1;
			_data2 = data2;
		}

		public DelegateTriggerCondition(Func<T1, T2, bool> function, T1 data1, T2 data2) : this (function, 1, data1, data2)
		{
		}

		public bool IsTrue
		{
			get
			{
				return _function(_data1, _data2);
			}
		}

		/// <summary>
		/// Unlike the other variants, this Complexity has a public setter. Trigger sorts only when
		/// a condition is added, so a later change doesn't reorder conditions already attached.
		/// </summary>
		public int Complexity { get; set; }
	}
}
