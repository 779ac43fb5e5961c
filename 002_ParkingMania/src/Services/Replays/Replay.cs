/*
 * Records a player car's path as parallel lists of rounded positions and rotations, one sample per
 * Add call, and round-trips it through gzip-compressed JSON. Init resets the lists before a new
 * recording, and Add stops taking samples once MAX_LENGTH is reached. Serialize writes through
 * WriteJSON; Deserialize reads through ReadJSON, which checks the schema and that the length field
 * matches all three arrays before replacing the lists. IsGoodForUpload then checks duration,
 * player id and idle time against fixed thresholds.
 */
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace ParkingMania.Services.Replays
{
	public class Replay
	{
		private const int VERSION = 2;
		/// <summary>
		/// Sample cap: 30 minutes is 1800 seconds, times 60 gives 108000 samples.
		/// </summary>
		private static readonly int MAX_LENGTH = (int)(TimeSpan.FromMinutes (30).TotalSeconds * 60);
		private static readonly bool USE_GZIP = true;
		/// <summary>
		/// Parsed once, on the first ReadJSON call; WriteJSON emits every required field, so a
		/// replay written here passes the schema unless its lists are empty.
		/// </summary>
		private static Lazy<JsonSchema> JSON_SCHEMA = new Lazy<JsonSchema> (() => JsonSchema.Parse (
@"{
    'title':'Replay schema',
    'type':'object',
    'properties':{
        'version':{'type':'integer', 'minimum':1, 'required':true},
        'difficulty':{'type':'integer', 'minimum':0, 'maximum':1000},
        'level':{'type':'integer', 'minimum':1, 'required':true},
        'length':{'type':'integer', 'minimum':1, 'required':true},
        'car':{'type':'string', 'minLength':1, 'required':true},
        'facebookId':{'type':'integer'},
        'gameCenterId':{'type':'string'},
        'x':{
            'type':'array', 'minItems':1, 'required':true,
            'items':{'type':'number'}
        },
        'y':{
            'type':'array', 'minItems':1, 'required':true,
            'items':{'type':'number'}
        },
        'rotations':{
            'type':'array', 'minItems':1, 'required':true,
            'items':{'type':'number'}
        }
    }
}"));
        /// <summary>
        /// Upload limits checked by IsGoodForUpload; durations are measured as sample count times
        /// LevelModel.TIMESTEP.
        /// </summary>
        private static readonly TimeSpan MIN_REPLAY_DURATION = TimeSpan.FromSeconds(4);
        private static readonly TimeSpan MAX_REPLAY_DURATION = TimeSpan.FromMinutes(4);
        private static readonly TimeSpan MAX_PLAYER_IDLE_TIME_AT_START = TimeSpan.FromSeconds(2);
        private static readonly TimeSpan MAX_PLAYER_IDLE_TIME_INGAME = TimeSpan.FromSeconds(6);

		private ILogger _logger;
        public int Version { get; private set; }
		public int Level { get; private set; }
		/// <summary>
		/// Derived from Positions alone; Add keeps Rotations the same length.
		/// </summary>
		public int Length { get { return Positions == null ? 0 : Positions.Count; } }
		public string CarName { get; set; }
        public ulong FacebookId { get; set; }
        public string GameCenterId { get; set; }
		public List<Vector2> Positions { get; private set; }
		public List<float> Rotations { get; private set; }

		public Replay ()
		{
			Level = 0;
            FacebookId = 0;
            GameCenterId = "";
            // Starts at a quarter of the cap, 27000 entries, so short recordings avoid repeated
            // list growth.
            Positions = new List<Vector2> (MAX_LENGTH / 4);
			Rotations = new List<float> (MAX_LENGTH / 4);
			_logger = LoggingService.GetLogger<Replay> ();
		}

		/// <summary>
		/// Must run before recording; it clears both lists, so any object still sharing this Replay
		/// loses its samples.
		/// </summary>
		public void Init(int level, string carName)
		{
            Version = VERSION;
			Level = level;
			CarName = carName;
			Positions.Clear ();
			Rotations.Clear ();
		}

		public override string ToString ()
		{
			return string.Format ("Replay Level:{0} Length:{1} Car:{2} FbId:{3} GcId:{4}", Level, Length, CarName, FacebookId, GameCenterId);
		}

		public bool IsFull()
		{
			return Length >= MAX_LENGTH;
		}

		/// <summary>
		/// Rounds position to 0.1 and rotation to 0.01 to shrink the JSON, e.g. X 12.347 becomes
		/// 12.3; once full, samples are dropped silently.
		/// </summary>
		public void Add(ParkingMania.Parts.Placement placement)
		{
			if(!IsFull())
			{
				float x = (float)Math.Round (placement.Position.X, 1);
				float y = (float)Math.Round (placement.Position.Y, 1);
				float rot = (float)Math.Round (placement.RotationInRadians, 2);
				Positions.Add (new Vector2 (x, y));
				Rotations.Add (rot);
			}
		}

		public void Serialize(Stream toStream)
		{
			DateTime time0 = DateTime.Now;
			if (USE_GZIP) {
				// leaveOpen is true, so disposing the gzip stream flushes the compressed data but
				// leaves the caller's stream open.
				using (Stream gzipStream = new GZipStream (toStream, CompressionMode.Compress, true))
				using (TextWriter writer = new StreamWriter (gzipStream))
					WriteJSON (writer);
			} else
				using (TextWriter writer = new StreamWriter (toStream))
					WriteJSON (writer);
			DateTime time1 = DateTime.Now;
			_logger.Log (string.Format ("{0} serialized in {1} ms", ToString (), (time1 - time0).TotalMilliseconds));
		}

		// true = good replay, false = bad replay or no replay
		public bool Deserialize(Stream fromStream)
		{
			DateTime time0 = DateTime.Now;
			bool result = false;
			if (USE_GZIP) {
				using (Stream gzipStream = new GZipStream (fromStream, CompressionMode.Decompress, true))
				using (TextReader reader = new StreamReader (gzipStream))
					result = ReadJSON (reader);
			} else
				using (TextReader reader = new StreamReader (fromStream))
					result = ReadJSON (reader);
			if(result)
			{
				DateTime time1 = DateTime.Now;
				_logger.Log (string.Format ("{0} deserialized in {1} ms", ToString (), (time1 - time0).TotalMilliseconds));
			}
			return result;
		}

		/// <summary>
		/// Stores positions as separate x and y arrays that line up by index with the rotations
		/// array.
		/// </summary>
		private void WriteJSON(TextWriter writer)
		{
            JObject json = new JObject ();
            json.Add ("version", Version);
			json.Add ("level", Level);
			json.Add ("length", Length);
			json.Add ("car", CarName);
			json.Add ("facebookId", FacebookId);
            json.Add ("gameCenterId", GameCenterId);
			json.Add ("x", new JArray (Positions.Select (pos => new JValue (pos.X))));
			json.Add ("y", new JArray (Positions.Select (pos => new JValue (pos.Y))));
			json.Add ("rotations", new JArray (Rotations));
			using (JsonWriter jsonWriter = new JsonTextWriter (writer) { Formatting = Newtonsoft.Json.Formatting.None })
				json.WriteTo (jsonWriter);
		}

		// true = ok, false = bad json
		private bool ReadJSON(TextReader reader)
		{
			JToken json;
			using (JsonReader jsonReader = new JsonTextReader (reader))
				json = JToken.ReadFrom (jsonReader);
			IList<string> messages = new List<string> ();
			// Schema failures are logged one message at a time and reported as a bad replay
			// without touching the current fields.
			if (!json.IsValid (JSON_SCHEMA.Value, out messages)) {
				foreach (string s in messages)
					_logger.Log (s);
				return false;
			}
            // Version, level and car are assigned before the array-length check, so a rejected
            // file can still leave them changed.
            Version = (int)json ["version"];
            Level = (int)json ["level"];
			int length = (int)json ["length"];
			CarName = (string)json ["car"];
			JToken item = json["facebookId"];
			if (item != null) {
				FacebookId = (ulong)item;
			}
			item = json["gameCenterId"];
			if (item != null) {
				GameCenterId = (string)item;
			}
			JArray x = (JArray)json ["x"];
			JArray y = (JArray)json ["y"];
			JArray rot = (JArray)json ["rotations"];
			// The stated length must equal all three array sizes, e.g. length 300 with 299
			// rotations is rejected.
			if (length != x.Count || length != y.Count || length != rot.Count) {
				return false;
			}

			// Replaces the lists instead of clearing them, so the capacity matches the stored
			// length.
			Positions = new List<Vector2> (length);
			for (int i = 0; i < length; i++)
				Positions.Add (new Vector2 ((float)x [i], (float)y [i]));
			Rotations = rot.ToObject<List<float>> ();
			return true;
		}

		// Checks if the replay is good
		public bool IsGoodForUpload {
			get {
				if(Length == 0)
					return false;
				
				// Check length
				TimeSpan duration = TimeSpan.FromTicks(Length * Model.LevelModel.TIMESTEP.Ticks);
				if(duration < MIN_REPLAY_DURATION)
				{
					_logger.Log ("Check: duration is too small");
					return false;
				}
                if (duration > MAX_REPLAY_DURATION)
				{
					_logger.Log ("Check: duration is too long");
					return false;
				}

				// Check player id
				if(FacebookId == 0 && string.IsNullOrEmpty (GameCenterId))
				{
					_logger.Log ("Check: not logged in");
					return false;
				}
					
				// Check that the player did not stand still for a suspiciously long time
				Vector2 prevPos = Positions[0];
				int stopTickCount = 0;
				int maxStopTicksAtStart = (int)(MAX_PLAYER_IDLE_TIME_AT_START.Ticks / Model.LevelModel.TIMESTEP.Ticks);
				int maxStopTicks = (int)(MAX_PLAYER_IDLE_TIME_INGAME.Ticks / Model.LevelModel.TIMESTEP.Ticks);
				for(int i = 1; i < Length; i++)
				{
					var curPos = Positions[i];
					if(curPos != prevPos)
					{
						stopTickCount = 0;
						prevPos = curPos;
					}
					else
					{
						stopTickCount += 1;
						// stopTickCount >= i holds only while the car has not moved since the
						// first sample, e.g. i = 3 with three repeats, so the shorter start limit
						// applies there and the in-game limit afterwards.
						int stopTicksLimit = (stopTickCount >= i) ? maxStopTicksAtStart : maxStopTicks;
						if(stopTickCount > stopTicksLimit)
						{
							_logger.Log ("Check: player was idle for too long");
							return false;
						}
					}
				}

                _logger.Log("Check: ok");
                return true;
            }
		}
	}
}
