/*
 * Holds named trigger variables as strings in one static dictionary, shared by every caller until
 * Clear. A missing name reads as an empty string. A missing or non-integer value counts as 0 for
 * increment and decrement, so incrementing "abc" stores "1".
 */
using System;
using System.Collections.Generic;

namespace ParkingMania.Triggers
{
	public class Variables
	{
		#region Variables

		static readonly Dictionary <string, string> Vars = new Dictionary<string, string> ();

		#endregion

		#region API

		static string _GetStringVariable(string name)
		{
			string value;
			if(Vars.TryGetValue(name, out value)) {
				return value;
			}

			return "";
		}

		static int _GetIntVariable(string name)
		{
			var value = _GetStringVariable(name);
			if(string.IsNullOrEmpty(value)) {
				return 0;
			}

			int result;
			if(int.TryParse(value, out result)) {
				return result;
			}

			return 0;
		}
		#endregion

		#region Public

		public static void SetVariable(string name, string value)
		{
			Vars[name] = value.ToString();
		}

		public static void IncrementVariable(string name)
		{
			var value = _GetIntVariable(name);
			Vars[name] = (value + 1).ToString();
		}

		public static void DecrementVariable(string name)
		{
			var value = _GetIntVariable(name);
			Vars[name] = (value - 1).ToString();
		}

		public static bool VariableEqual(string name, string value)
		{
			// Uses an ordinal comparison, so a missing name matches only the empty string.
			return _GetStringVariable(name).Equals(value, StringComparison.Ordinal);
		}

		public static void Clear()
		{
			Vars.Clear ();
		}

		#endregion
	}
}
