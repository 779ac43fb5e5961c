/*
 * Records the player car's placement on every level-model update into a Replay and plays stored
 * replays back as a fading ghost car. Recording subscribes to the level model's Updated and
 * StateChanged events and stops when the level leaves the Active state or the replay fills; only a
 * finished level's recording is kept and written to a per-level file in RAM storage. Playback
 * loads that file or takes a downloaded replay, creates a ghost car and moves it one sample per
 * update. The constructor sets the static Instance and logger that the static helpers use.
 */
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using ParkingMania.Class;
using ParkingMania.Model;
using ParkingMania.Parts;
using ParkingMania.Services.Data;
using static Ixrivan.Engine.Tools.FileStorage;
using System;
using System.IO;

namespace ParkingMania.Services.Replays
{
	using Path = System.IO.Path;
	public sealed class ReplayService : GameComponent
	{
		/// <summary>
		/// Assigned in the constructor; the static upload and serialization helpers log through it,
		/// so a ReplayService must exist before they fail.
		/// </summary>
		private static ILogger _logger;
		private const string UPLOAD_REPLAY_FILENAME = "upload.rep";

		public static ReplayService Instance { get; private set; }
        public event Action PlayingReplayFinished = delegate { };

        #region Recording

        private LevelModel _recordingLevelModel;
		private Replay _currentRecording = new Replay();
		/// <summary>
		/// Last kept recording, from a finished level or loaded from file; RecordedReplay and local
		/// playback read from it.
		/// </summary>
		private Replay _savedLocalRecording = new Replay();

		public ReplayService(Game game) : base(game)
		{
			Instance = this;
			_logger = LoggingService.GetLogger<ReplayService> ();
		}

		// start recording level model updates
		public void StartRecording(int level, LevelModel levelModel)
		{
			// Stopping first unsubscribes from any previous level model and keeps its recording if
			// that level had finished.
			StopRecording ();
			_recordingLevelModel = levelModel;
			_recordingLevelModel.Updated += OnRecordingLevelModelUpdated;
			_recordingLevelModel.StateChanged += OnRecordingLevelModelStateChanged;
			string carName = levelModel.CurrentPlayerCar.CarData.Name;
			_currentRecording.Init (level, carName);
			_currentRecording.FacebookId = 0;
            _currentRecording.GameCenterId = "Game center id here";
            // The starting placement is the first sample, so playback begins where the car
            // spawned.
            _currentRecording.Add (_recordingLevelModel.CurrentPlayerCar.Placement);
		}

		// result recording, null if no
		public Replay RecordedReplay 
		{ 
			get 
			{
				return _savedLocalRecording.Length <= 0 ? null : _savedLocalRecording;
			} 
		}

		// stop recording and save current recording
		public void StopRecording()
		{
			if(_recordingLevelModel != null)
			{
				// save recording if level was finished 
				if (_recordingLevelModel.State == LevelState.Finished) {
					// The finished recording is handed over and a fresh Replay takes its place,
					// because the next Init would otherwise clear the saved samples.
					_savedLocalRecording = _currentRecording;
					// Save failures are logged inside SerializeReplay and otherwise ignored here.
					SerializeReplay (_savedLocalRecording, false);
					_currentRecording = new Replay ();
				}
				_recordingLevelModel.Updated -= OnRecordingLevelModelUpdated;
				_recordingLevelModel.StateChanged -= OnRecordingLevelModelStateChanged;
				_recordingLevelModel = null;
			}
		}

		// result: stream to read replay from, null if no replay for player or could not open a temp file
		public static Stream SerializeReplayForUpload(Replay replay)
		{
			// Writes the upload file, then reopens it for reading; if either step fails, the
			// partial file is removed and null is returned.
			if (SerializeReplay (replay, true)) {
				try {
					return RAMStorage.OpenFile (UPLOAD_REPLAY_FILENAME, FileMode.Open);
				} catch(Exception e) {
					_logger.Log (e);
				}
			}
			DeleteTempUploadFile ();
			return null;
		}

		public static void DeleteTempUploadFile()
		{
			try {
				RAMStorage.DeleteFile (UPLOAD_REPLAY_FILENAME);
			} catch(Exception e) {
				_logger.Log (e);
			}
		}

		/// <summary>
		/// Builds the path for a level, e.g. level 7 gives replayes_mp/duels/7.rep, creating the
		/// directory on each call.
		/// </summary>
		private static string GetFileNameForLevel(int level)
		{
			string dir = "replayes_mp/duels";
			RAMStorage.CreateDirectory (dir);
			return Path.Combine (dir, level.ToString () + ".rep");
		}

		// true = ok, false = failed to open file
		private static bool SerializeReplay(Replay replay, bool forUpload)
		{
			try {
				string fileName;
				if (forUpload) {
					fileName = UPLOAD_REPLAY_FILENAME;
				} else {
					fileName = GetFileNameForLevel (replay.Level);
				}
				using (Stream stream = RAMStorage.OpenFile (fileName, FileMode.Create))
					replay.Serialize (stream);
			} catch (Exception e) {
				_logger.Log (e.ToString ());
				return false;
			}
			return true;
		}

        // result: replay read from local file for this level/replay, null if no
        private Replay DeserializeReplay(int level)
		{
			string fileName = GetFileNameForLevel (level);
			if (!RAMStorage.FileExists (fileName))
				return null;
			try {
				using (Stream stream = RAMStorage.OpenFile (fileName, FileMode.Open)) {
					if (stream.Length > 0) {
						Replay replay = new Replay ();
						if (replay.Deserialize (stream)) {
							return replay;
						}
					}
				}
			} catch (Exception e) {
				_logger.Log (e.ToString ());
				return null;
			}
			return null;
		}

		private void OnRecordingLevelModelUpdated(Microsoft.Xna.Framework.GameTime modelTime)
		{
			// Ends recording as soon as the level stops being Active or the sample cap is hit,
			// whichever comes first.
			if(_recordingLevelModel.State != LevelState.Active || _currentRecording.IsFull())
			{
				// level is not updating anymore, or replay is full
				StopRecording ();
				return;
			}
			_currentRecording.Add (_recordingLevelModel.CurrentPlayerCar.Placement);
		}

		private void OnRecordingLevelModelStateChanged(LevelState oldState, LevelState newState)
		{
			if (newState != LevelState.Active)
				StopRecording ();
		}

        #endregion


        #region Playing
        /// <summary>
        /// Playback state; _playingLevelModel being non-null marks that a ghost is active.
        /// </summary>
        private Replay _playingReplay;
		private LevelModel _playingLevelModel;
		private Bunch _ghost;
		private int _playingTick;
		private float _prevWheelAngle;

		public Bunch Ghost { get { return _ghost; } }

        // Returns false if no replay for level
		public bool TryOpenLocalReplay(int level)
		{
			// Reuses the cached recording when it is for this level; otherwise it is cleared
			// first, so a failed load leaves RecordedReplay returning null.
			if (_savedLocalRecording.Length > 0 && _savedLocalRecording.Level == level)
				return true;
			_savedLocalRecording.Init (0, "");
			Replay replay = DeserializeReplay (level);
			if (replay != null && replay.Length > 0 && replay.Level == level) {
				_savedLocalRecording = replay;
                return true;
            }
            return false;
        }
   
    
		public void StartPlayingLocalReplay(int level, LevelModel levelModel)
		{
			// Any ghost from earlier playback is destroyed and unsubscribed before a new one
			// starts.
			StopPlaying ();
			if (TryOpenLocalReplay (level))
				StartPlaying (_savedLocalRecording, levelModel);
		}

		public void StartPlayingDownloadedReplay(Replay replay, LevelModel levelModel)
		{
			StopPlaying ();
			StartPlaying (replay, levelModel);
		}

		/// <summary>
		/// The car is looked up by the replay's car name, and TickGhost runs once so the ghost sits
		/// at the first sample before the next model update.
		/// </summary>
		private void StartPlaying(Replay replay, LevelModel levelModel)
		{
			_playingReplay = replay;
			_playingLevelModel = levelModel;
			_playingTick = 0;
			var car = DataService.Instance.Cars [replay.CarName];
			string driver = "Unknown driver";
			_ghost = CarClass.CreateGhost (car, driver);
			TickGhost ();
			_playingLevelModel.Updated += OnPlayingLevelModelUpdated;
			_playingLevelModel.StateChanged += OnPlayingLevelModelStateChanged;
		}

		public void StopPlaying()
		{
			if(_playingLevelModel != null)
			{
				_ghost.Destroy ();
				_ghost = null;
				_playingLevelModel.Updated -= OnPlayingLevelModelUpdated;
				_playingLevelModel.StateChanged -= OnPlayingLevelModelStateChanged;
				_playingLevelModel = null;
				_playingReplay = null;
			}
		}

		private void OnPlayingLevelModelUpdated(Microsoft.Xna.Framework.GameTime modelTime)
		{
			TickGhost ();
		}

		private void OnPlayingLevelModelStateChanged(LevelState oldState, LevelState newState)
		{
			
		}

        /// <summary>
        /// Reads the tutorial replay from title content into a new Replay on every access.
        /// </summary>
        public Replay TutorialReplay {
            get {
                Replay replay = new Replay();
                using (System.IO.Stream file = Microsoft.Xna.Framework.TitleContainer.OpenStream("content/xml/tutorial.rep")) {
                    replay.Deserialize(file);
                }
                return replay;
            }
        }

        private void TickGhost()
		{
			var placement = _ghost.GetPart<Placement> ();
			var playerPlacement = _playingLevelModel.CurrentPlayerCar.Placement;
			// After the last sample the method returns early, so the ghost stays put and its alpha
			// is left to the fade animation.
			if (_playingTick < _playingReplay.Length) {
				// position
				placement.Position = _playingReplay.Positions [_playingTick];

				// rotation
                float rot = _playingReplay.Rotations[_playingTick];
				placement.RotationInRadians = rot;

				// steer wheel: sum rotation changes over the next 3 ticks and apply smoothly

				float deltaRot = 0f;
				// Sums rotation differences to up to three later samples, e.g. 0.50 followed by
				// 0.52, 0.54 and 0.56 gives 0.12.
				for (int i = _playingTick + 1; i <= _playingTick + 3; i++)
				{
					if (i >= _playingReplay.Length)
						break;
					deltaRot += _playingReplay.Rotations [i] - rot;
				}

				// Scaled by 8 and clamped to [-1, 1], so 0.12 becomes 0.96; each tick moves only
				// 30% of the way from the previous angle, giving 0.288 when starting from 0.
				float wheelAngle = MathHelper.Clamp (deltaRot * 8, -1, 1);
				float wheelDelta = wheelAngle - _prevWheelAngle;
				wheelDelta *= 0.3f;
				wheelAngle = _prevWheelAngle + wheelDelta;
				_ghost.GetPart<Vehicle> ().WheelAngle = wheelAngle;
				_prevWheelAngle = wheelAngle;

				// When the last sample is shown, the finished event fires and the ghost fades out
				// over 1250 ms.
				if (++_playingTick == _playingReplay.Length)
				{
					PlayingReplayFinished();
					var car = _ghost.GetPart<VehicleVisual> ();
					float startAlpha = car.Alpha;
					var action = new AnimationAction(TimeSpan.FromMilliseconds(1250), AnimationType.Exec, null, InterpolationType.Linear, x =>
						{
							// Scales alpha down by the factor x from its value when the fade
							// began, so x = 1 leaves it at zero.
							car.Alpha = startAlpha - startAlpha * x;
						});
					action.Start ();
				}
			} else {
				return;
			}
			// transparency
			float dist = MathHelper.Clamp (Vector2.Distance (placement.Position, playerPlacement.Position) / 150, 0.0f, 1.0f);
			float alpha = MathHelper.Lerp (0.05f, 0.9f, dist);
			_ghost.GetPart<VehicleVisual> ().Alpha = alpha;
		}

		#endregion
	}
}
