/*
 * Central game-data singleton. It holds the car and object tables, the parsed content of the
 * current level, store, stats and preferences, and it runs saving and loading of the saveable
 * services. Level files are read through OpenLevelContentStream, which serves either a loose file
 * or an entry of levels.zip and allows one open stream at a time. Each loader here therefore reads
 * its whole document, closes the stream, and only then parses it. _LoadLevelContent builds
 * LevelContent from the JSON through the _Parse methods, entities first so lights can be picked
 * from them. Once Initialize has subscribed to the game's deactivation and exit events, those
 * events trigger a save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Profiles;
using ICSharpCode.SharpZipLib.Zip;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Facebook;
using Ixrivan.Engine.Services.Localization;

namespace ParkingMania.Services.Data
{
    using Path = System.IO.Path;
    /// <summary>
    /// The constructor publishes itself as Instance, so constructing a second one replaces the
    /// reference.
    /// </summary>
    public class DataService : GameComponent, ISaveable
    {
        /// <summary>
        /// Where the magnifying glass comes from on the current level; GetMagGlassType picks one by
        /// a fixed priority.
        /// </summary>
        public enum MagGlassType
        {
            InAppBought,
            LOTD,
            Free,
            NeedToBuy
        }

        #region Static

        /// <summary>
        /// Set by the constructor and cleared by Dispose; GetMagGlassType and GetRankProgressString
        /// read through it rather than through this.
        /// </summary>
        public static DataService Instance { get; private set; }

        #endregion


        #region Instance

        public DataService (Game game) : base (game)
        {
        	Instance = this;
            // Disabled, so the component gets no Update calls and serves only as a data holder.
            this.Enabled = false;

       		// A static setting of the zip library, applied before OpenLevelContentStream opens any
       		// archive.
       		ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 0;

            // Gives earned money, free magnifying glasses and free lives their starting values
            // through the default loader before any real save data is loaded.
            this.OnLoad (SaveGameLoaders.Default);


			// Filled once here; RandomTip draws from this list.
			_tips = new List<string>()
			{
				"You can switch Transmission between manual and auto in the Settings",
				"Collecting enough medals will increase your rank",
				"Collect all the coins and complete a level with no damage to earn a medal!",
				"Weather effects can be turned off in the Settings",
				"Level of the Day reward increases each consecutive day you complete one",
				"Connect to Facebook and compete with your friends",
				"Use your horn to ask other cars to move out of the way!",
				"The Magnifying Glass highlights where coins are on the level",
				"You may have to explore a level to find all the coins",
				"More damage to your car means a lower completion reward",
				"Always pay attention to red traffic lights!",
				"Some levels are unlocked when you reach certain ranks",
				"Game progress info can be found in Settings, under Statistics",
				"The amount of wheel rotation can be changed in Settings",
				"The Golden Car will mean you cannot fail a level...but you still must be a careful driver!",
				"Fast cars are harder to handle",
				"One person learned to reverse park in real life from playing the game!",
				"The Magnifying Glass is free to use in the Level of the Day",
				"The Golden Car effect is always in use on the Level of the Day",
				"Around two thirds of players use the accelerometer options to steer",
				"Around one third of players use the rotating wheel option to steer",
				"Each day approximately half a million cars are parked in the game!",
				"Minor collisions do not remove a car life"
			};
        }


        /// <summary>
        /// Lock-free subscription. Each accessor reads the current delegate and builds the longer
        /// or shorter chain. It publishes the chain only if sv still holds the value it read, and
        /// retries otherwise, so concurrent subscribers don't overwrite each other.
        /// </summary>
        public event Action DataChanged
        {
			add 
			{
				Action oldEvent, newEvent;
				do {
					oldEvent = sv;
					newEvent = (Action) Delegate.Combine(oldEvent, value);
				} while (System.Threading.Interlocked.CompareExchange<Action>(ref sv, newEvent, oldEvent) != oldEvent);
			}
			remove
			{
				Action oldEvent, newEvent;
				do {
					oldEvent = sv;
					newEvent = (Action) Delegate.Remove(oldEvent, value);
				} while (System.Threading.Interlocked.CompareExchange<Action>(ref sv, newEvent, oldEvent) != oldEvent);
			}
        }

        /// <summary>
        /// Invokes listeners directly; sv starts as an empty delegate, so the call works with no
        /// subscribers.
        /// </summary>
        public void RaiseDataChanged()
        {
            sv();
        }

		private Action sv = delegate {};

        public GamePreferences Preferences { get { return _gamePreferences; } }
        private GamePreferences _gamePreferences = new GamePreferences();

        public LevelsData Levels { get { return _levelsData; } }
        private LevelsData _levelsData = new LevelsData();

        public CarsData Cars { get { return _carsData; } }
        private CarsData _carsData = new CarsData();

        public ObjectsData Objects { get { return _objectsData; } }
        private ObjectsData _objectsData = new ObjectsData();

        public CarsOnLevels CarsOnLevels { get { return _carsOnLevels; } }
        private CarsOnLevels _carsOnLevels = new CarsOnLevels();

        public LevelContent LevelContent { get { return _levelContent; } }
        private LevelContent _levelContent = new LevelContent();

        public StoreData Store { get { return _storeData; } }
        private StoreData _storeData = new StoreData();

        public GameStatsData GameStats { get { return _gameStatsData; } }
        private GameStatsData _gameStatsData = new GameStatsData();
	

		public int NotEnoughMoneyCount;

		/// <summary>
		/// Every assignment reports the new total to the achievement service; OnLoad writes
		/// _earnedMoney directly and so skips that check.
		/// </summary>
		public int EarnedMoney
		{
			get { return _earnedMoney; }
			set 
			{ 
				_earnedMoney = value;
				GCS.AchievementService.CheckAchievement(AchievementType.MoneyEarned, value);
			}
		}

		/// <summary>
		/// Uses comma thousand separators whatever the device culture: 1234567 becomes "1,234,567"
		/// and 0 becomes "0".
		/// </summary>
		public static string GetSeparatedString(int number)
		{
			return number.ToString ("#,#0", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Same format for floats, with the fraction rounded away: 1234.6f gives "1,235".
		/// </summary>
		public static string GetSeparatedString(float number)
		{
			return number.ToString ("#,#0", System.Globalization.CultureInfo.InvariantCulture);
		}


		private int _earnedMoney;    

        /// <summary>
        /// The path last given to _LoadLevelContent, relative to LevelContentPrefix.
        /// </summary>
        public string LoadedLevelPath { get; private set; }


        public int CurrentMedals
        {
            // Recomputed on each read by summing medals over all levels.
            get { return Levels.TotalMedalsForAllLevels(); }
        }
        
        public int CurrentLevel
        {
            get { return _currentLevel; }
            set {
                // Changing the level drops the previous level's parsed content; assigning the same
                // number keeps what is loaded.
                if (_currentLevel != value) {
                    _currentLevel = value;
                    this.LevelContent.Clear ();
                }
            }
        }

        private int _currentLevel;
    
        public int DefaultCarLives {
            get { return 5; }
        }
    
        public int MaximumCarLives {
            // The default five plus lives bought in the store: 3 bought gives 8.
            get { return this.DefaultCarLives + this.Store.LivesBought; }
        }
    
        public const int TotalCarLives = 8;

        public const int TrialLevelCount = 16;

        public const int DESIRABLE_WIDTH = 960;


        public List<ISaveable> Saveables
        {
            // Built lazily on first read because it captures other services' singleton instances,
            // which must exist by then. The list is cached, so instances replaced later are not
            // seen. SaveUserData and LoadUserData hand this list to the save-game service.
            get {
                if (_saveables == null) {
                    _saveables = new List<ISaveable>() {
                        ProfileManager.Instance,
                        this,
                        FbSync.Instance,
                        GCS.AchievementService,
                        GCS.LevelPackService,
                        _levelsData,
                        GCS.LevelOfThDayService,
                        LocalNotifications.Instance,
                        MoneyService.Instance,
                        _gamePreferences,
                        _gameStatsData,
                        _storeData,
                        Fuse.Instance
                    };
                }
                return _saveables;
            }
        }

        private List<ISaveable> _saveables;

        public void SaveUserData (string reason)
        {
            SaveGameService.Instance.Save (Saveables, reason);
        }

        public void LoadUserData()
        {
            SaveGameService.Instance.Load (Saveables);
            // Notifies DataChanged listeners once every saveable has been loaded.
            sv();
        }

        public override void Initialize ()
        {
            base.Initialize ();

            _storeData.Init ();

            // Data is saved whenever the game loses focus or exits; Dispose removes these
            // handlers.
            Game.Deactivated += _OnGameDeactivated;
            Game.Exiting += _OnGameExiting;
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing) {
                Game.Deactivated -= _OnGameDeactivated;
                Game.Exiting -= _OnGameExiting;

                // After this the listener chain, the data objects and Instance are all null.
                sv = null;
                _gamePreferences = null;
                _levelsData = null;
                _carsData = null;
                _objectsData = null;
                _carsOnLevels = null;
                _levelContent = null;
                _storeData = null;
                _gameStatsData = null;
                _saveables = null;
                Instance = null;
            }

            base.Dispose (disposing);
        }

        private void _OnGameDeactivated (object sender, EventArgs e)
        {
            this.SaveUserData ("Game.Deactivated");
        }

        private void _OnGameExiting (object sender, EventArgs e)
        {
            this.SaveUserData ("Game.Exiting");
        }



        public void OnSave (ISaver saverLocal, ISaver saverServer)
        {
            // Writes only through the server saver, under the same keys OnLoad reads.
            saverServer.SaveItem ("money.earned_acc", _earnedMoney);
            saverServer.SaveItem ("magglass.freecount_acc", MagGlassFreeCount);
            saverServer.SaveItem ("lives.freecount_acc", FreeLivesCount);
        }

        public void OnLoad (ILoader loader)
        {
            // Defaults when a key is absent: no earned money, ten free magnifying glasses and no
            // free lives.
            loader.LoadItem ("money.earned_acc", out _earnedMoney, 0);
            loader.LoadItem ("magglass.freecount_acc", out MagGlassFreeCount, 10);
            loader.LoadItem ("lives.freecount_acc", out FreeLivesCount, 0);
        }



        /// <summary>
        /// Free uses left; GetMagGlassType reports Free while this is above zero.
        /// </summary>
        public int MagGlassFreeCount;

        /// <summary>
        /// Free car lives won as rewards, spent before any are bought.
        /// </summary>
        public int FreeLivesCount;

        /// <summary>
        /// God mode from the debug menu: the car loses no lives.
        /// </summary>
        public bool IsCarInvulnerable
        {
            get { return DebugDefines.IsCarInvulnerable; }
            set { DebugDefines.IsCarInvulnerable = value; }
        }

        /// <summary>
        /// Parses an enum member by its name, as stored in save data; an unknown name throws.
        /// </summary>
        public static T GetEnumItem<T>(string name)
        {
            // Enum.Parse is case-sensitive here and also accepts a numeric string.
            return (T) Enum.Parse (typeof (T), name);
        }

        public void LoadObjectsData()
        {
            this.Objects.Clear ();

            // Resolved under LevelContentPrefix, either as a loose file or as an entry of
            // levels.zip.
            string path = Path.Combine ("xml_game", "objects.xml");
            Stream stream = OpenLevelContentStream (path);
            // The whole document is loaded before the stream is closed, because only one content
            // stream may be open at a time.
            XDocument doc = XDocument.Load (stream);
            CloseLevelContentStream (stream);

            this.Objects.AddRange (ParseXml.ParseObjectsDataXml (doc.Root));
        }

        /// <summary>
        /// Same read, close, parse order as LoadObjectsData, and it replaces the car table.
        /// </summary>
        public void LoadCarsData()
        {
            this.Cars.Clear ();

            string path = Path.Combine ("xml_game", "cars.xml");
            Stream stream = OpenLevelContentStream (path);
            XDocument doc = XDocument.Load (stream);
            CloseLevelContentStream (stream);

            this.Cars.AddRange (ParseXml.ParseCarsDataXml (doc.Root));
        }


        public void LoadLevelContent()
        {
        	// Level 12, for example, maps to json_levels/12.json, which OpenLevelContentStream
        	// then looks up under content/parkingmanialevels.
        	LoadedLevelPath = Path.Combine("json_levels", CurrentLevel.ToString() + ".json");
			_LoadLevelContent( LoadedLevelPath );
        }


        /// <summary>
        /// Takes a path relative to the content prefix instead of deriving it from CurrentLevel,
        /// and records it in LoadedLevelPath.
        /// </summary>
        public void LoadLevelContentMultiplayer(string jsonPath)
        {
        	LoadedLevelPath = jsonPath;
			_LoadLevelContent(LoadedLevelPath);
		}

        private void _LoadLevelContent(string jsonPath)
        {
        	System.Diagnostics.Trace.WriteLine("DataService._LoadLevelContent()");

            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // Cleared first because the parse methods only append to LevelContent's lists.
            LevelContent.Clear();


			JObject root;

			Stream stream = OpenLevelContentStream(jsonPath);
			using (TextReader textReader = new StreamReader(stream))
			using (JsonTextReader jsonReader = new JsonTextReader(textReader))
			{
				// The JSON is read fully into a JObject so the stream can be closed before
				// parsing.
				root = (JObject) JToken.ReadFrom(jsonReader);
			}
			CloseLevelContentStream(stream);


			_ParseLevelContent(root);


            stopwatch.Stop();
            // Timing output only; it does not affect the loaded content.
            System.Diagnostics.Trace.WriteLine(
                string.Format("DataService._LoadLevelContent() took {0} ms", stopwatch.ElapsedMilliseconds));
        }

        
		/// <summary>
		/// Opens stream for reading
		/// </summary>
		public Stream OpenLevelContentStream (string path)
		{
			// Each successful open must be paired with CloseLevelContentStream before the next
			// open.
			System.Diagnostics.Trace.Assert(_levelContentStream == null); // stream, it seems, can not be opened twice

			string fullPath = Path.Combine(LevelContentPrefix, path);
		    Stream stream;
            // A loose file takes precedence over the archive.
            if (Ixrivan.Engine.Tools.FileStorage.ROMFileExists(fullPath)) {
                stream = TitleContainer.OpenStream(fullPath);
                return _levelContentStream = stream;
            }
            else {
    			// Fallback: look the same relative path up inside levels.zip in the prefix folder.
    			string zipPath = Path.Combine(LevelContentPrefix, "levels.zip");
                Stream stream1 = Ixrivan.Engine.Tools.FileStorage.ROMOpenForSeeking(zipPath);

                if (stream1 != null) {
        			ZipFile zipFile = new ZipFile(stream1);
        			// CleanName puts the relative path into zip-entry form (forward slashes, no
        			// leading slash) so it can match the archive's entry names.
        			ZipEntry entry = zipFile.GetEntry(ZipEntry.CleanName(path));
        			if (entry != null) {
        				_levelContentStream = zipFile.GetInputStream(entry);
        				// The ZipFile stays open because the entry stream reads from it;
        				// CloseLevelContentStream closes both.
        				_levelContentZipFile = zipFile;
        				return _levelContentStream;
        			}
                }
            }

			// Returned when there is neither a loose file nor a matching archive entry.
			return null;
		}

		private Stream _levelContentStream;
		private ZipFile _levelContentZipFile;

		/// <summary>
		/// Closes previously opened stream
		/// </summary>
        public void CloseLevelContentStream (Stream stream)
		{
			// The caller must hand back the exact stream it was given by OpenLevelContentStream.
			System.Diagnostics.Trace.Assert(stream == _levelContentStream);

			_levelContentStream.Dispose();
			_levelContentStream = null;

			// Only set when the stream came from levels.zip.
			if (_levelContentZipFile != null) {
				_levelContentZipFile.Close();
				_levelContentZipFile = null;
			}
        }
        
        
        /// <summary>
        /// Required keys are name, backdrop and bounds; night is optional and defaults to false.
        /// </summary>
        private void _ParseLevelContent(JObject root)
        {
			string levelName;
			string backdropTexture;
			bool isNightLevel = false;

			levelName = (string)root["name"];
			backdropTexture = (string)root["backdrop"];
			
			var nightToken = root["night"];
			if (nightToken != null) {
				isNightLevel = (bool) nightToken;
			}

			// Normalizes the backdrop to a slash-separated path without extension:
			// "Backdrops\city.png" becomes "Backdrops/city". A name with no dot makes Substring
			// throw.
			backdropTexture = backdropTexture.Replace ('\\', '/');
			backdropTexture = backdropTexture.Substring (0, backdropTexture.LastIndexOf ('.'));

			JArray bounds = (JArray) root["bounds"];

			LevelContent.Name = levelName;
			LevelContent.IsNightLevel = isNightLevel;
			LevelContent.BackdropTexture = backdropTexture;
			// bounds is read as [x, y, width, height], in the order of the Rectangle constructor.
			LevelContent.Bounds = new Rectangle ((int) bounds[0], (int) bounds[1], (int) bounds[2], (int) bounds[3]);
        
        
			// Entities must be parsed before the lights are picked out below.
			_ParseEntities  (root);
			_ParseTriggers  (root);
			_ParsePolygons  (root);
			_ParsePaths     (root);
			_ParseObjectives(root);
			
			
            List<string> lightNames = new List<string> {"Light1", "Light2"};

            // Light entities stay in Entities and are also referenced from Lights.
            var lights = LevelContent.Entities.FindAll (entity => lightNames.Contains (entity.ObjectName));
            LevelContent.Lights.AddRange (lights);
        }
		

	

		
        /// <summary>
        /// entities is an object keyed by layer name, each key holding an array of entity objects.
        /// Each key must name a LevelLayer member, or Enum.Parse throws.
        /// </summary>
        private void _ParseEntities (JObject root)
        {
            JObject entities = (JObject) root["entities"];

            foreach (var layer in entities) {
                string layerName = layer.Key;
                JArray data = (JArray) layer.Value;

                foreach (var item in data) {
					JObject entity = (JObject) item;
					string typeString = (string) entity["type"];
					string name = (string) entity["name"];			
					var objNameToken = entity["objname"];
					// objname falls back to the entity's name.
					string objName = (objNameToken != null) ? (string) objNameToken : name;
					float x = (float) item["x"];
					float y = (float) item["y"];

					// Missing optional keys default to angle 0, scale 1, visible true and
					// animation 0.
					var angleToken = entity["angle"];
					int angle = (angleToken != null) ? (int) angleToken : 0;

					var scaleToken = entity["scale"];
					float scale = (scaleToken != null) ? (float) scaleToken : 1f;

					var visibleToken = entity["visible"];
					bool isVisible = (visibleToken != null) ? (bool) visibleToken : true;

					var animationToken = entity["animation"];
					int animationType = (animationToken != null) ? (int) animationToken : 0;

					var type = LevelEntity.GetTypeFromString (typeString);

					var le = new LevelEntity
					{
						Type = type,
						Name = name,
						ObjectName = objName,
						Layer = (LevelLayer) Enum.Parse (typeof (LevelLayer), layerName),
						Position = new Vector2 (x, y),
						AnimationType = animationType,
						Angle = angle,
						Scale = scale,
						IsVisible = isVisible
					};

					LevelContent.Entities.Add (le);
                }
            }
        }


		/// <summary>
		/// triggers is an object keyed by trigger name. Its conditions and actions arrays are
		/// required, and each op1 and op2 defaults to an empty string.
		/// </summary>
		private void _ParseTriggers (JObject root)
		{
		    JObject triggers = (JObject) root["triggers"];

		    foreach (var trigger in triggers) {
		            string name = (string) trigger.Key;
		            JObject triggerData = (JObject) trigger.Value;
		            var oneShotToken = triggerData["oneshot"];
		            // oneshot counts only when it is a JSON boolean; a missing key or any other
		            // type gives true.
		            bool oneShot = (oneShotToken != null && oneShotToken.Type == JTokenType.Boolean)
		                ? (bool) oneShotToken
		                : true;

		            var triggerEntity = new TriggerEntity (name, oneShot);

		            var conditions = (JArray) triggerData["conditions"];
		            foreach (var c in conditions) {
		                    JObject condition = (JObject) c;
		
		                    string conditionType = (string) condition["type"];
		                    string conditionOp1 = string.Empty;
		                    var conditionOp1Token = condition["op1"];
		                    if (conditionOp1Token != null) {
		                            conditionOp1 = (string) conditionOp1Token;
		                    }
		                    string conditionOp2 = string.Empty;
		                    var conditionOp2Token = condition["op2"];
		                    if (conditionOp2Token != null) {
		                            conditionOp2 = (string) conditionOp2Token;
		                    }
		
		                    var conditionData = new TriggerConditionData {
		                            Condition = conditionType,
		                            ConditionOp1 = conditionOp1,
		                            ConditionOp2 = conditionOp2
		                    };
		
		                    triggerEntity.Conditions.Add (conditionData);
		            }

		            var actions = (JArray) triggerData["actions"];
		            foreach (var a in actions) {
		                    JObject action = (JObject) a;
		
		                    string actionType = (string) action["type"];
		                    string actionOp1 = string.Empty;
		                    var actionOp1Token = action["op1"];
		                    if (actionOp1Token != null) {
		                            actionOp1 = (string) actionOp1Token;
		                    }
		                    string actionOp2 = string.Empty;
		                    var actionOp2Token = action["op2"];
		                    if (actionOp2Token != null) {
		                            actionOp2 = (string) actionOp2Token;
		                    }
		
							var triggerAction = new TriggerActionData {
								Action = actionType,
								ActionOp1 = actionOp1,
								ActionOp2 = actionOp2
							};
		
		                    triggerEntity.Actions.Add (triggerAction);
		            }

		            LevelContent.Triggers.Add (triggerEntity);
		    }
		}

    
        /// <summary>
        /// Each polygon has a name, a type, and points given as [x, y] pairs.
        /// </summary>
        private void _ParsePolygons (JObject root)
        {
            JArray polygons = (JArray) root["polygons"];
        
            foreach (var item in polygons) {
                JObject polygonData = (JObject) item;

		        var polygon = new PolygonEntity();

		        polygon.Name = (string) polygonData["name"];
                polygon.Type = (string) polygonData["type"];
            
                var p = new List<Vector2>();
                var pts = (JArray) polygonData["points"];
                foreach (var pt in pts) {
                    var pt2 = (JArray) pt;
                    // Coordinates pass through int, so they are stored as whole numbers.
                    p.Add (new Vector2 ((int) pt2[0], (int) pt2[1]));
                }                
                polygon.Points = p;

				LevelContent.Polygons.Add (polygon);
            }
        }
        
        
        /// <summary>
        /// Moving cars come from the dynamics array; each item names a path polygon and gives a
        /// speed and a car type.
        /// </summary>
        private void _ParsePaths (JObject root)
        {
            JArray dynamics = (JArray) root["dynamics"];
            
            foreach (var item in dynamics) {
                JObject path = (JObject) item;
				
				LevelContent.Paths.Add( new PathEntity
				{
					PathPolygonName = (string) path["path"],
					Speed = (int) path["speed"], 
					Cartype = (string) path["cartype"]
				});
            }
        }

    
		private void _ParseObjectives (JObject root)
		{
            JArray objectives = (JArray) root["objectives"];

            foreach (var item in objectives) {
                    JObject objective = (JObject) item;

                    string txt = (string) objective["text"];
                    // The objective's score is stored as its Money reward.
                    int score = (int) objective["score"];

                    LevelContent.Objectives.Add (new ObjectiveEntity {
                            Text = txt,
                            Money = score
                    });
            }
		}

		#endregion
		

        #region Utility
        /// <summary>
        /// Gives "medals / medals needed for next rank", for example "12 / 20".
        /// </summary>
        public string GetRankProgressString()
        {
        	int curScore = Instance.CurrentMedals;
            return curScore.ToString() + " / " + GCS.RankService.MedalsNeededForNextRankTotal().ToString();
        }
        
        /// <summary>
        /// Gives "completed levels / highest level", for example "7 / 48".
        /// </summary>
        public string GetLevelsProgressString()
        {
            return _levelsData.CompletedLevelsNumber + " / " + GCS.LevelPackService.MaxLevel.ToString();
        }
		#endregion

		#region Helper methods

		/// <summary>
		/// Root folder for both loose level files and levels.zip.
		/// </summary>
		private static readonly string LevelContentPrefix = Path.Combine ("content", "parkingmanialevels");

		#endregion
		
		public bool IsNeedToShowLevelsMenu { get; set; }

		public bool IsGoldenCarOnLevel
		{
			// The golden car is active when it was bought or the level is a Level of the Day.
			get {return _storeData.GoldenCarBought || IsLOTDLevel;}
		}

		public bool IsLOTDLevel { get; set; }


		/// <summary>
		/// Checked in priority order: purchase, Level of the Day, free uses left, otherwise a
		/// purchase is needed. For example, not bought, not a LOTD level and MagGlassFreeCount 3
		/// gives Free. It does not spend a free use.
		/// </summary>
		public MagGlassType GetMagGlassType()
		{
			if (Instance.Store.MagnifyingGlassBought) {
				return MagGlassType.InAppBought;
			} else if (Instance.IsLOTDLevel) {
				return MagGlassType.LOTD;
			} else if (this.MagGlassFreeCount > 0) {
				return MagGlassType.Free;
			} else {
				return MagGlassType.NeedToBuy;
			}
		}


		public List<string> Tips
		{
			get {return _tips;}
		}

		private List<string> _tips;


		public string RandomTip
		{
			// Picks an index from Utils.Rand bounded by the tip count.
			get { return _tips[Utils.Rand.Next (_tips.Count)]; }
		}
	}
}
