using System;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// A loader that hands out the caller's defaults and records them in Defaults. Only items the
	/// inner loader has (the server items just saved) are recorded, so Defaults ends up as a fresh
	/// server profile: every server item at its default value.
	/// </summary>
	public class SaveGameDefaultsCollector : ILoader
	{
		private readonly SaveGameJsonLoader201 _inner;

		public SaveGameDefaultsCollector(SaveGameJsonLoader201 inner)
		{
			_inner = inner;
			Defaults = new JObject();
		}

		public JObject Defaults { get; private set; }

		public int LoaderVersion => SaveGameJsonLoader201.VERSION;

		public bool LoadItem(string itemName, out int value, int defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out int _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out DateTime value, DateTime defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out DateTime _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out TimeSpan value, TimeSpan defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out TimeSpan _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out float value, float defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out float _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out bool value, bool defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out bool _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out long value, long defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out long _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out ulong value, ulong defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out ulong _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out string value, string defaultValue)
		{
			value = defaultValue;
			return _Collect(itemName, _inner.LoadItem(itemName, out string _, defaultValue), new JValue(defaultValue));
		}

		public bool LoadItem(string itemName, out JObject value, JObject defaultValue)
		{
			value = defaultValue;
			JToken token = defaultValue != null ? (JToken) defaultValue.DeepClone() : JValue.CreateNull();
			return _Collect(itemName, _inner.LoadItem(itemName, out JObject _, defaultValue), token);
		}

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

		/// <summary>
		/// Returns whether the item is one the inner loader knows, i.e. whether it was found.
		/// </summary>
		private bool _Collect(string itemName, bool isKnown, JToken defaultToken)
		{
			if (isKnown)
			{
				Defaults[itemName] = defaultToken;
			}
			return isKnown;
		}
	}
}
