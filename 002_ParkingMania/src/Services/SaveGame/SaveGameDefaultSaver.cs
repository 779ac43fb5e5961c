using System;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// A saver that keeps nothing. It is passed where one half of a save (local or server) is not
	/// wanted.
	/// </summary>
	public class SaveGameDefaultSaver : ISaver
	{
		public int SaverVersion => SaveGameJsonSaver.VERSION;

		public void SaveItem(string itemName, int value)
		{
		}

		public void SaveItem(string itemName, DateTime value)
		{
		}

		public void SaveItem(string itemName, TimeSpan value)
		{
		}

		public void SaveItem(string itemName, float value)
		{
		}

		public void SaveItem(string itemName, bool value)
		{
		}

		public void SaveItem(string itemName, long value)
		{
		}

		public void SaveItem(string itemName, ulong value)
		{
		}

		public void SaveItem(string itemName, string value)
		{
		}

		public void SaveItem(string itemName, JObject value)
		{
		}

		public void SaveToStorage()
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
