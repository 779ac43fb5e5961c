using System;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// The loader used when there is no save: every item comes back as the default the caller
	/// passes, and reports that it was not found.
	/// </summary>
	public class SaveGameDefaultLoader : ILoader
	{
		public int LoaderVersion => SaveGameJsonSaver.VERSION;

		public bool LoadItem(string itemName, out int value, int defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out DateTime value, DateTime defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out TimeSpan value, TimeSpan defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out float value, float defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out bool value, bool defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out long value, long defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out ulong value, ulong defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out string value, string defaultValue)
		{
			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out JObject value, JObject defaultValue)
		{
			value = defaultValue;
			return false;
		}

		/// <summary>
		/// There is no storage behind the defaults, so nothing is ever read.
		/// </summary>
		public bool LoadFromStorage()
		{
			return false;
		}

		public void OnLoadCompleted()
		{
		}

		public void EnterSubtree(string itemName, int arrayElement = -1)
		{
		}

		public void LeaveSubtree()
		{
		}
	}
}
