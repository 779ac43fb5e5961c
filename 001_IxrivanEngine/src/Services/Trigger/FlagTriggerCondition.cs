using System.Diagnostics.Contracts;

namespace Ixrivan.Engine.Services.Trigger
{
	/// <summary>
	/// A condition whose result is set directly by code instead of being computed, useful for
	/// marking events that happened.
	/// </summary>
	public class FlagTriggerCondition : ITriggerCondition
	{
		/// <summary>
		/// Starts false so a trigger holding it cannot fire until IsTrue is set.
		/// </summary>
		public FlagTriggerCondition() : this(false, 1)
		{
		}

		public FlagTriggerCondition(bool isTrue) : this(isTrue, 1)
		{
		}

		/// <summary>
		/// Complexity - number that sets the order of the calculated conditions. Conditions with the lesser complexity should
		/// be check first - because of the condition checking goes in the forward order and at the first false it breaks. 
		/// The more complxe condition - the more time needed to check it.
		/// </summary>
		/// <param name="isTrue"></param>
		/// <param name="complexity"></param>
		private FlagTriggerCondition(bool isTrue, int complexity)
		{
			IsTrue = isTrue;
			Complexity = complexity;
		}

		public bool IsTrue { get; set; }
		public int Complexity { get; private set; }
	}
}
