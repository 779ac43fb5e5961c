/*
 * Reads a saved game into a JSON object tree and hands out typed values from it by key.
 * LoadFromStorage builds the tree from either a plain JSON file or an encrypted, gzip-compressed
 * one, and LoadFromJsonObject sets it directly; one of them must run before any LoadItem call.
 * EnterSubtree and LeaveSubtree move a current node down into nested objects or array elements and
 * back up, and each LoadItem reads keys relative to that node.
 */
using System;
using System.IO.Compression;
using Ixrivan.Engine;
using Ixrivan.Engine.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Crypt;
using static Ixrivan.Engine.Tools.FileStorage;

namespace ParkingMania.Services.SaveGame
{
	public class SaveGameJsonLoader : ILoader
	{
		public const int VERSION = 250;

		/// <summary>
		/// This name is used only on the encrypted path; the plain path always reads data.json.
		/// </summary>
		public SaveGameJsonLoader(string cryptedFileName = "250.sav")
		{
			_cryptedFileName = cryptedFileName;
			_logger = LoggingService.GetLogger<SaveGameJsonLoader>();
		}

		public int LoaderVersion => VERSION;

		#region Loaders

		/// <summary>
		/// Every LoadItem overload works the same way. A missing key yields null, so the default is
		/// returned with false. Otherwise the token is converted with an explicit cast, and if that
		/// cast throws, for example on the string "abc" read as int, the default is returned with
		/// false. The lookup sits outside the try, so calling before any tree is loaded throws
		/// NullReferenceException.
		/// </summary>
		public bool LoadItem(string itemName, out int value, int defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (int) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out DateTime value, DateTime defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (DateTime) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out TimeSpan value, TimeSpan defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (TimeSpan) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out float value, float defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (float) (float) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out bool value, bool defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (bool) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out long value, long defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (long) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out ulong value, ulong defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (ulong) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		public bool LoadItem(string itemName, out string value, string defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (string) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}
		
		public bool LoadItem(string itemName, out JObject value, JObject defaultValue)
		{
			var loaded = _loadedData[itemName];
			if (loaded != null)
			{
				try
				{
					value = (JObject) loaded;
					return true;
				}
				catch (Exception)
				{
				}
			}

			value = defaultValue;
			return false;
		}

		#endregion Loaders


		/// <summary>
		/// Returns true only when a tree was parsed. A missing file or any open, decrypt,
		/// decompress or parse failure is logged and gives false, as does a root that is not a JSON
		/// object. If the existence check itself throws, the error is logged and opening is still
		/// attempted.
		/// </summary>
		public bool LoadFromStorage()
		{
			_logger.Log("LoadFromStorage, ");

			// The debug switch reads the unencrypted data.json and skips the encrypted path.
			if (DebugDefines.IsLoadingPlainJson)
			{
				var path = "data.json";
				try
				{
					if (!RAMStorage.FileExists(path))
					{
						_logger.Log("plain json file {0} not found", path);
						return false;
					}
				}
				catch (Exception exc)
				{
					_logger.Log(exc);
				}

				try
				{
					using (var stream = RAMStorage.OpenFile(path, System.IO.FileMode.Open))
					{
						_logger.Log("opened plain json save file {0} ({1} bytes), ", path, stream.Length);

						using (System.IO.TextReader reader = new System.IO.StreamReader(stream))
						using (JsonReader jReader = new JsonTextReader(reader))
						{
							_loadedDataRoot = (JObject) JToken.ReadFrom(jReader);
							_loadedData = _loadedDataRoot;
						}

						_logger.Log("load ok");
						return true;
					}
				}
				catch (Exception exc)
				{
					_logger.Log("FAILED to read plain json file {0}\n{1}", path, exc);
					return false;
				}
			}

			var cryptPath = _cryptedFileName;
			try
			{
				if (!RAMStorage.FileExists(cryptPath))
				{
					_logger.Log("crypted file {0} not found", cryptPath);
					return false;
				}
			}
			catch (Exception exc)
			{
				_logger.Log(exc);
			}

			try
			{
				using (var strm = RAMStorage.OpenFile(cryptPath, System.IO.FileMode.Open))
				{
					_logger.Log("opened crypted save file {0} ({1} bytes), ", cryptPath, strm.Length);

					// The streams are layered so the bytes are decrypted first, then decompressed,
					// then parsed. GZipStream gets leaveOpen true, so the decrypting stream is
					// closed by its own using block.
					using (
						System.IO.Stream crypt = new CryptStream(strm,
							CryptMode.Decrypt, 1843160619ul)
					)
					using (System.IO.Stream gzip = new GZipStream(crypt, CompressionMode.Decompress, true))
					using (System.IO.TextReader reader = new System.IO.StreamReader(gzip))
					using (JsonReader jReader = new JsonTextReader(reader))
					{
						_loadedDataRoot = (JObject) JToken.ReadFrom(jReader);
						_loadedData = _loadedDataRoot;
					}

					_logger.Log("load ok");
					return true;
				}
			}
			catch (Exception exc)
			{
				_logger.Log("FAILED to read crypted file {0}\n{1}", cryptPath, exc);
			}

			return false;
		}

		public void OnLoadCompleted()
		{
		}

		/// <summary>
		/// With arrayElement 0 or above, moves to that index of the named array; the element must
		/// be an object or the cast throws, and an index past the end also throws. Otherwise it
		/// moves to the named child object. A null name, a missing key or a wrong token type leaves
		/// the current node unchanged.
		/// </summary>
		public void EnterSubtree(string itemName, int arrayElement = -1)
		{
			if (itemName == null)
				return;

			if (arrayElement >= 0)
			{
				var assignedTo = _loadedData[itemName];
				if (assignedTo != null)
				{
					if (assignedTo.Type == JTokenType.Array)
					{
						var element = ((JArray) assignedTo)[arrayElement];
						_loadedData = (JObject) element;
					}
				}
			}
			else
			{
				var assignedTo = _loadedData[itemName];
				if (assignedTo != null)
				{
					if (assignedTo.Type == JTokenType.Object)
					{
						_loadedData = (JObject) assignedTo;
					}
				}
			}
		}

		/// <summary>
		/// An object stored under a key sits inside a JProperty, so two steps up reach its owner.
		/// An array element's parent is the JArray, which itself sits in a property, so three steps
		/// are needed. At the root, Parent is null and this throws.
		/// </summary>
		public void LeaveSubtree()
		{
			//can't add, so have to walk ugly way up
			var parent = _loadedData.Parent;
			if (parent.Type == JTokenType.Property)
			{
				parent = parent.Parent;
				_loadedData = (JObject) parent;
			}
			else
			{
				//skip property
				parent = parent.Parent;
				parent = parent.Parent;
				_loadedData = (JObject) parent;
			}
		}

		public void LoadFromJsonObject(JObject obj)
		{
			_loadedDataRoot = _loadedData = obj;
		}


		private readonly string _cryptedFileName;
		private JObject _loadedDataRoot;

		/// <summary>
		/// The node that LoadItem reads from, moved by EnterSubtree and LeaveSubtree.
		/// </summary>
		private JObject _loadedData;

		private ILogger _logger;
	}
}
