/*
 * Reads a saved JSON document and serves typed values by key to saveable components.
 * LoadFromStorage reads either plain "data.json" when the debug flag is set, or the named file,
 * decrypted and then gunzipped; LoadFromJsonObject takes a document already in memory. One of them
 * must run first, or every lookup hits a null cursor. _loadedData is a cursor into the document:
 * LoadItem reads keys of the current object, and EnterSubtree and LeaveSubtree move the cursor
 * down and back up, so those calls must pair up.
 */
using System;
using System.IO;
using System.IO.Compression;
using Ixrivan.Engine.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Crypt;
using static Ixrivan.Engine.Tools.FileStorage;

namespace ParkingMania.Services.SaveGame
{
	public class SaveGameJsonLoader250 : ILoader
	{
		/// <summary>
		/// Reported through LoaderVersion.
		/// </summary>
		public const int VERSION = 250;
		private string _cryptedFileName;
		/// <summary>
		/// _loadedDataRoot keeps the whole document while _loadedData moves with EnterSubtree and
		/// LeaveSubtree.
		/// </summary>
		private JObject _loadedDataRoot;
		private JObject _loadedData;
		private ILogger _logger;

		public SaveGameJsonLoader250 (string cryptedFileName = "250.sav")
		{
			_cryptedFileName = cryptedFileName;
			_logger = LoggingService.GetLogger<SaveGameJsonLoader250> ();
		}

		public int LoaderVersion
		{
			get { return VERSION; }
		}

		/// <summary>
		/// Every LoadItem overload works the same way: a missing key, or a token the explicit
		/// Json.NET cast cannot turn into the target type, yields defaultValue and false. An object
		/// token read as int throws inside the cast, is caught, and returns the default.
		/// </summary>
		public bool LoadItem (string itemName, out int value, int defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (int)item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}


		public bool LoadItem (string itemName, out DateTime value, DateTime defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (DateTime)item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		public bool LoadItem (string itemName, out TimeSpan value, TimeSpan defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (TimeSpan) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}
	
		public bool LoadItem (string itemName, out float value, float defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (float) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		public bool LoadItem (string itemName, out bool value, bool defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (bool) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		public bool LoadItem (string itemName, out long value, long defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (long) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		public bool LoadItem (string itemName, out ulong value, ulong defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (ulong) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		public bool LoadItem (string itemName, out string value, string defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (string) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		/// <summary>
		/// A token that is not an object, such as an array, fails the cast and returns the default.
		/// </summary>
		public bool LoadItem(string itemName, out JObject value, JObject defaultValue)
		{
			JToken item = _loadedData[itemName];
			if (item != null)
			{
				try
				{
					value = (JObject) item;
					return true;
				}
				catch (Exception)
				{
					// ignored
				}
			}
			value = defaultValue;
			return false;
		}

		/// <summary>
		/// Returns true only when a document was parsed; both branches log and return false on a
		/// missing file or on a read failure.
		/// </summary>
		public bool LoadFromStorage ()
		{
			_logger.Log ("LoadFromStorage, ");

			// The plain branch returns in every path, so it never falls through to the encrypted
			// file.
			if(DebugDefines.IS_LOADING_PLAIN_JSON)
			{
				// Plain
				var filename = "data.json";

				try
				{
					// If the existence check itself throws, the error is logged and opening is
					// still attempted.
					if (!RAMStorage.FileExists (filename))
					{
						_logger.Log (string.Format ("plain json file {0} not found", filename));
						return false;
					}
				}
				catch (Exception e)
				{
					_logger.Log (e);
				}

				try
				{
					using (var stream = RAMStorage.OpenFile (filename, FileMode.OpenOrCreate))
					{
						_logger.Log (string.Format ("opened plain json save file {0} ({1} bytes), ", filename, stream.Length));

						using (TextReader tr = new StreamReader (stream))
						using (JsonReader reader = new JsonTextReader (tr))
						{
							// A top level JSON array makes this cast throw, which the catch below
							// turns into false.
							_loadedDataRoot = (JObject) JObject.ReadFrom (reader);
							_loadedData = _loadedDataRoot;
							_logger.Log ("load ok");

							if (DebugDefines.IS_FBSYNC_DEBUG)
							{
								_logger.Log (_loadedDataRoot);
							}

							return true;
						}
					}
				}
				catch (Exception e)
				{
					_logger.Log (string.Format ("FAILED to read plain json file {0}\n{1}", filename, e));
					return false;
				}
			}

			// Crypted
			{
				var filename = _cryptedFileName;

				try
				{
					// Same as the plain branch: a failed existence check is logged and the open
					// still goes ahead.
					if (!RAMStorage.FileExists (filename))
					{
						_logger.Log (string.Format ("crypted file {0} not found", filename));
						return false;
					}
				}
				catch (Exception e)
				{
					_logger.Log (e);
				}
				try
				{
					using (var stream = RAMStorage.OpenFile (filename, FileMode.OpenOrCreate))
					{
						_logger.Log (string.Format ("opened crypted save file {0} ({1} bytes), ", filename, stream.Length));

                        // Order matters: bytes are decrypted first and the result is gunzipped, so
                        // the stored file is encrypted gzip of the JSON text. leaveOpen true keeps
                        // the gzip stream from closing cryptStream, which its own using disposes.
                        using (var cryptStream = new CryptStream(stream, CryptMode.Decrypt, 0x6DDC662BU))
                        using (var gzipStream = new GZipStream(cryptStream, CompressionMode.Decompress, true))
                        using(TextReader tr = new StreamReader(gzipStream))
                        using(JsonReader reader = new JsonTextReader(tr))
                        {
							_loadedDataRoot = (JObject) JObject.ReadFrom (reader);
							_loadedData = _loadedDataRoot;
							_logger.Log ("load ok");

							if (DebugDefines.IS_FBSYNC_DEBUG)
							{
								_logger.Log (_loadedDataRoot);
							}

							return true;
						}
					}
				}
				catch (Exception e)
				{
					// On failure control falls to the final return false.
					_logger.Log (string.Format ("FAILED to read crypted file {0}\n{1}", filename, e));
				}
			}


			return false;
		}

		public void OnLoadCompleted ()
		{
			return;
		}

		/// <summary>
		/// A null name is ignored. A missing key or a token of the wrong kind leaves the cursor
		/// where it is, so a following LeaveSubtree moves above the level the caller started from.
		/// For an array, an index out of range or an element that is not an object throws.
		/// </summary>
		public void EnterSubtree (string itemName, int arrayElement = -1)
		{
			if (itemName == null)
			{
				return;
			}
			if (arrayElement >= 0)
			{
				JToken item = _loadedData[itemName];
				if ((item != null) && (item.Type == JTokenType.Array))
				{
					JToken value = ((JArray) item)[arrayElement];
					_loadedData = (JObject) value;
				}
			}
			else
			{
				JToken item2 = _loadedData[itemName];
				if ((item2 != null) && (item2.Type == JTokenType.Object))
				{
					_loadedData = (JObject) item2;
				}
			}
		}

		/// <summary>
		/// Entered by key, the object's parent is a JProperty whose parent is the enclosing object:
		/// in {"a":{"b":1}}, after EnterSubtree("a") one step up reaches the root. Entered by array
		/// index, the parent is the JArray, then its JProperty, then the object; the first step is
		/// taken before the branch. At the root the parent is null and this throws.
		/// </summary>
		public void LeaveSubtree ()
		{
			JContainer node = _loadedData.Parent;
			if (node.Type == JTokenType.Property)
			{
				node = node.Parent;
				_loadedData = (JObject) node;
			}
			else
			{
				node = node.Parent;
				node = node.Parent;
				_loadedData = (JObject) node;
			}
		}

		public void LoadFromJsonObject (JObject obj)
		{
			// Both root and cursor point at the given object, so later lookups start at its top
			// level.
			_loadedDataRoot = obj;
			_loadedData = obj;
		}
	}
}
