/*
 * Wraps Newtonsoft JSON with one shared default settings object. SerializeObject indents its
 * output, SerializeObjectRaw writes it on one line, and DeserializeObject parses text into T.
 */
using Newtonsoft.Json;

namespace ParkingMania.Utils.Converting
{
	public class ConverterJson : IConverter
	{
		public string SerializeObject(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.Indented, _settings);
		}

		public string SerializeObjectRaw(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.None, _settings);
		}

		public T DeserializeObject<T>(string value)
		{
			var res = JsonConvert.DeserializeObject<T>(value, _settings);
			return res;
		}

		private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings();
	}
}
