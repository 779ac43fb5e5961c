using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Ixrivan.Engine.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Crypt;
using static Ixrivan.Engine.Tools.FileStorage;

namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// Collects the saved items in one JSON tree and writes it to "201.sav" as gzipped JSON in a
	/// CryptStream, the format SaveGameJsonLoader201 reads back. EnterSubtree and LeaveSubtree
	/// move a cursor in the tree, creating the objects and arrays they enter.
	/// </summary>
	public class SaveGameJsonSaver : ISaver
	{
		public const int VERSION = 201;

		/// <summary>
		/// Must be the key the loaders decrypt with.
		/// </summary>
		private const ulong CRYPT_KEY = 1843160619ul;

		private readonly string _cryptedFileName;
		private readonly Stack<JObject> _parents = new Stack<JObject>();
		private JObject _root;
		private JObject _current;
		private ILogger _logger;

		public SaveGameJsonSaver(string cryptedFileName = "201.sav")
		{
			_cryptedFileName = cryptedFileName;
			_logger = LoggingService.GetLogger<SaveGameJsonSaver>();
			_Reset();
		}

		public int SaverVersion => VERSION;

		/// <summary>
		/// The whole tree saved so far, from its root.
		/// </summary>
		public JObject JsonObject
		{
			get { return _root; }
		}

		public void SaveItem(string itemName, int value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, DateTime value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, TimeSpan value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, float value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, bool value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, long value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, ulong value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, string value)
		{
			_current[itemName] = new JValue(value);
		}

		public void SaveItem(string itemName, JObject value)
		{
			// A null object is kept as JSON null, which the loader reads back as missing.
			_current[itemName] = value != null ? (JToken) value : JValue.CreateNull();
		}

		/// <summary>
		/// Writes the tree, then starts an empty one for the next save. The order is the reverse of
		/// the loader's: JSON, then gzip, then encryption.
		/// </summary>
		public void SaveToStorage()
		{
			_logger.Log("SaveToStorage, ");

			try
			{
				using (var stream = RAMStorage.OpenFile(_cryptedFileName, FileMode.Create))
				using (var cryptStream = new CryptStream(stream, CryptMode.Crypt, CRYPT_KEY))
				using (var gzipStream = new GZipStream(cryptStream, CompressionMode.Compress, true))
				using (TextWriter tw = new StreamWriter(gzipStream))
				using (JsonWriter writer = new JsonTextWriter(tw))
				{
					_root.WriteTo(writer);
				}
				_logger.Log("save ok");
			}
			catch (Exception exc)
			{
				_logger.Log("FAILED to write crypted file {0}\n{1}", _cryptedFileName, exc);
			}

			_Reset();
		}

		/// <summary>
		/// Enters the child object itemName, or element arrayElement of the child array itemName,
		/// creating what is missing. A null name is ignored, as the loader ignores it.
		/// </summary>
		public void EnterSubtree(string itemName, int arrayElement = -1)
		{
			if (itemName == null)
				return;

			JObject child;
			if (arrayElement >= 0)
			{
				JArray array = _current[itemName] as JArray;
				if (array == null)
				{
					array = new JArray();
					_current[itemName] = array;
				}
				while (array.Count <= arrayElement)
				{
					array.Add(new JObject());
				}
				child = array[arrayElement] as JObject;
				if (child == null)
				{
					child = new JObject();
					array[arrayElement] = child;
				}
			}
			else
			{
				child = _current[itemName] as JObject;
				if (child == null)
				{
					child = new JObject();
					_current[itemName] = child;
				}
			}

			_parents.Push(_current);
			_current = child;
		}

		/// <summary>
		/// Each call must pair with an EnterSubtree; at the root there is nothing to leave and it
		/// throws.
		/// </summary>
		public void LeaveSubtree()
		{
			_current = _parents.Pop();
		}

		private void _Reset()
		{
			_root = new JObject();
			_current = _root;
			_parents.Clear();
		}
	}
}
