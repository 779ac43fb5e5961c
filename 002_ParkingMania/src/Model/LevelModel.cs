using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ParkingMania.Class;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Controls;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;
using ParkingMania.Triggers;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Services.Render2D.Scenes;
using Ixrivan.Engine.Services.Trigger;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Model
{
	/// <summary>
	/// The model containing level objects and level logic.
	/// </summary>
	public class LevelModel : IDisposable
	{
		/// <summary>
		/// Length of one physics timestep.
		/// </summary>
		public static readonly TimeSpan TIMESTEP = TimeSpan.FromTicks(166666);
				/// <summary>
				/// Static, so it applies to every level model at once.
				/// </summary>
				public static bool IsDoubleTimestep = false;

		/// <summary>
		/// Force on car bounds collision for explosion.
		/// </summary>
		const float CrashForce = .5f;

		ParkingMania.Parts.Vehicle _currentPlayerCar;
		Bunch _currentPlayerCarBunch;

		BasicRenderScene2D _gameScene;
		Rectangle _levelBoundsRect;
		LevelState _state;

		//saves/loads
		bool _isMultiplayer;
		bool _isSaved;
		Vector2 _carSavedPosition;
		float _carSavedRotation;
		bool _carSavedEngineState;
		Vector2 _trailerSavedPosition;
		float _trailerSavedRotation;
		bool _trailerSavedEngineState;
		//

		TrafficLightPhysics _lastTrafficLight;

		Trigger _levelStartTrigger;


		/// <summary>
		/// Current model time (accumulated).
		/// </summary>
		GameTime _modelTime = new GameTime();

		/// <summary>
		/// Current model time frames count (number of logic cycles).
		/// </summary>
		int _modelTicksCount;

		// Level Local content.
		List<List<Bunch>> _bunchLists = new List<List<Bunch>>();

		CarInputController _carInputController;

		int _coinsLeftCount;

		TimeSpan _timeAccumulator = TimeSpan.Zero;


		#region Events

		/// <summary>
		/// Gets fired when level is paused or resumes.
		/// </summary>
		public event Action<LevelState, LevelState> StateChanged = delegate { };

		/// <summary>
		/// Gets fired when player is moved to other car.
		/// </summary>
		public event Action PlayerMovedToCar = delegate { };

		/// <summary>
		/// Gets fired when left coins count is changed.
		/// </summary>
		public event Action CoinsLeftChanged = delegate { };

		/// <summary>
		/// Gets fired when objective becomes completed.
		/// </summary>
		public event Action<int> ObjectiveComplete = delegate { };

		/// <summary>
		/// Gets fired when new objective found.
		/// </summary>
		public event Action<int> NewObjective = delegate { };

		/// <summary>
		/// Gets fired when player gain money bonus.
		/// </summary>
		public event Action BonusCollected = delegate { };

		/// <summary>
		/// Gets fired when player gain car bonus.
		/// </summary>
		public event Action BonusCarCollected = delegate { };

		/// <summary>
		/// Gets fired when player ran through red light.
		/// </summary>
		public event Action RanRedLight = delegate { };

		/// <summary>
		/// Gets fired immediately when player car hits bounds.
		/// </summary>
		public event Action CarCollidedWithBounds = delegate { };
		
		/// <summary>
		/// Gets fired when player hits stationary car.
		/// </summary>
		public event Action CarCollidedWithStationaryCar = delegate { };

		/// <summary>
		/// Gets fired when player hits traffic car.
		/// </summary>
		public event Action<Bunch> CarCollidedWithTrafficCar = delegate { };

		/// <summary>
		/// Gets fired when model is updated, update completes.
		/// </summary>
		public event Action<GameTime> Updated = delegate { };

		/// <summary>
		/// Gets fired when current player car changes.
		/// </summary>
		public event Action<ParkingMania.Parts.Vehicle> CurrentPlayerCarChanged = delegate { };

		/// <summary>
		/// Gets fired when a trigger fires with the player car stopped, before the car is counted
		/// as parked.
		/// </summary>
		public event Action<ParkingMania.Parts.Vehicle> BeforeCarParked = delegate { };

		/// <summary>
		/// Gets fired after the parked car is counted.
		/// </summary>
		public event Action AfterCarParked = delegate { };
		#endregion Events

		#region Properties

		/// <summary>
		/// Gets current model time.
		/// </summary>
		public TimeSpan ModelTime { get { return _modelTime.TotalGameTime; } }

		/// <summary>
		/// Gets current model time frames count (number of logic cycles).
		/// </summary>
		public int ModelTicksCount { get { return _modelTicksCount; } }

		/// <summary>
		/// Gets traffic lights from level.
		/// </summary>
		public List<Bunch> TrafficLights { get; private set; }

		/// <summary>
		/// Gets list of bonus coins in this level.
		/// </summary>
		public List<Bunch> Bonuses { get; private set; }

		/// <summary>
		/// Gets traffic service for this level.
		/// </summary>
		internal TrafficService TrafficService { get; private set; }

		/// <summary>
		/// Gets the game scene to work with.
		/// </summary>
		public BasicRenderScene2D GameScene
		{
			get { return _gameScene; }
		}

		/// <summary>
		/// Gets a value indicating if simulation is paused.
		/// </summary>
		public bool IsPaused { get; private set; }

		public int CoinsLeftCount
		{
			get
			{
				return _coinsLeftCount;
			}
			private set
			{
				// CoinsLeftChanged fires on every assignment, even when the value is unchanged.
				_coinsLeftCount = value;
				CoinsLeftChanged();
			}
		}

		/// <summary>
		/// Gets total count of coins in this level.
		/// </summary>
		public int CoinsTotalCount { get; private set; }

		/// <summary>
		/// Gets count of objectives in this level.
		/// </summary>
		public int ObjectivesTotalCount { get; private set; }

		/// <summary>
		/// Gets count of finished objectives in this level.
		/// </summary>
		public int ObjectivesFinishedCount { get; private set; }

		/// <summary>
		/// Gets the current player car.
		/// </summary>
		public ParkingMania.Parts.Vehicle CurrentPlayerCar
		{
			get { return _currentPlayerCar; }
			private set
			{
				// Reference comparison, so assigning the same vehicle fires nothing.
				if (_currentPlayerCar != value)
				{
					_currentPlayerCar = value;
					CurrentPlayerCarChanged(value);
				}
			}
		}

		public Bunch CurrentPlayerCarBunch
		{
			get { return _currentPlayerCarBunch; }
		}

		public Rectangle LevelBoundsRect
		{
			get
			{
				return _levelBoundsRect;
			}
		}

		public LevelState State
		{
			get
			{
				return _state;
			}
			private set
			{
				// Assigning the current state fires no event.
				if (_state == value)
				{
					return;
				}
				
				LevelState oldState = _state;
				LevelState newState = value;

				_state = newState;
				Console.WriteLine("LevelModel: state changed {0} -> {1}", oldState, newState);
				StateChanged(oldState, newState);
			}
		}

		#endregion Properties

		#region Construction

		public LevelModel()
		{
			// State starts at None so the first Init passes its state check.
			State = LevelState.None;
			// Registering these lists in _bunchLists lets level creation and deletion clear them
			// together.
			_bunchLists.Add(TrafficLights = new List<Bunch>());
			_bunchLists.Add(Bonuses = new List<Bunch>());
			Pause();
		}

		/// <summary>
		/// Initializes the level: creates the scene, level objects and triggers.
		/// </summary>
		/// <param name="carInputController">The car input controller.</param>
		public void Init(CarInputController carInputController)
		{
			_gameScene = new BasicRenderScene2D("game", ParkingManiaGame.Instance.GraphicsDevice);
			_gameScene.Camera.Scale = PlatformPreferences.ScreenScale;
			_gameScene.Order = 0;
			GE.RenderService.AddScene(_gameScene);
			_carInputController = carInputController;

			// Init leaves the level paused, so Update does nothing until Resume is called.
			Pause();
			_lastTrafficLight = null;

			// State must be None here, as the constructor and Dispose leave it. Otherwise Init
			// asserts and returns without building the level.
			if (State != LevelState.None)
			{
				Trace.Assert(false, "State is " + State);
				return;
			}

			_modelTime = new GameTime();
			_modelTicksCount = 0;

			// Handlers are subscribed before the state turns Active, and both ignore contacts in
			// any other state.
			PhysicsService.Instance.WorldContactManager.PostSolve += PhysicsPostSolve;
			PhysicsService.Instance.WorldContactManager.BeginContact += PhysicsBeginContact;

			State = LevelState.Active;
			_isSaved = false;
			// Goes through the setter, so CurrentPlayerCarChanged fires with null only if a car
			// was set.
			CurrentPlayerCar = null;
			_currentPlayerCarBunch = null;

			SetLevelBounds();
			// TrafficService must exist before CreateLevelData, which adds paths to it and passes
			// this model to traffic lights.
			TrafficService = new TrafficService(this);
			CreateLevelData();
			ResetParameters();
			// Triggers must exist before the level start trigger is armed below. Every level needs
			// a trigger whose first condition is levelstart, since _levelStartTrigger is
			// dereferenced and its first condition is cast to FlagTriggerCondition.
			CreateTriggers();

			// Fire level start events.
			(_levelStartTrigger.Conditions.First() as FlagTriggerCondition).IsTrue = true;
			GE.TriggerService.Tick();

			NewObjective(0);
			Updated(_modelTime);
		}

		/// <summary>
		/// Releases level objects and the scene.
		/// </summary>
		public void Dispose()
		{
			// Resume clears IsPaused and sets State to Active, firing StateChanged, before
			// teardown. State returns to None at the end so a later Init passes its check.
			Resume();
			TrafficService.Dispose();
			TrafficService = null;
			DeleteLevelData();
			GE.TriggerService.Clear();

			// Handlers are removed before the world is cleared.
			PhysicsService.Instance.WorldContactManager.PostSolve -= PhysicsPostSolve;
			PhysicsService.Instance.WorldContactManager.BeginContact -= PhysicsBeginContact;
			PhysicsService.Instance.WorldClear();

			// These are assigned directly, so CurrentPlayerCarChanged does not fire during
			// teardown.
			_currentPlayerCar = null;
			_currentPlayerCarBunch = null;
			State = LevelState.None;

			GE.RenderService.RemoveScene(_gameScene);
			_gameScene.Dispose();
			_gameScene = null;
			_carInputController = null;
		}

		#endregion Construction

		#region Public Interface

		/// <summary>
		/// Instantly sets the <see cref="State">level state</see> to <see cref="LevelState.Crash"/>.
		/// </summary>
		public void CrashLevel()
		{
			if (_state != LevelState.Crash)
			{
				State = LevelState.Crash;
			}
		}

		/// <summary>
		/// Pauses this level.
		/// </summary>
		public void Pause()
		{
			IsPaused = true;
		}

		/// <summary>
		/// Resumes this level.
		/// </summary>
		public void Resume()
		{
			IsPaused = false;
			// Resume always forces Active, replacing Crash or Finished.
			State = LevelState.Active;
		}

		/// <summary>
		/// Updates this level.
		/// </summary>
		/// <param name="gameTime">Current game time.</param>
		public void Update(GameTime gameTime)
		{
			if (IsPaused)
			{
				return;
			}

			if (State != LevelState.Active)
			{
				// controls is broken, do not update state
				return;
			}

			TimeSpan elapsedTime = gameTime.ElapsedGameTime;

			// TIMESTEP is 166666 ticks of 100 ns, about 16.67 ms or 1/60 s. With IsDoubleTimestep
			// each tick advances the model by about 33.33 ms instead.
			TimeSpan tpl = IsDoubleTimestep ? TIMESTEP+TIMESTEP : TIMESTEP;

			if (elapsedTime > tpl)
			{
				// experiencing slow down - minimize the ticks that account for this slow down
				elapsedTime = tpl;
			}

			_timeAccumulator += elapsedTime;

			// Elapsed time is capped at one step and the accumulator is below one step before the
			// add, so it is below two after it, and one subtraction brings it back under one step.
			// At most one tick runs per call. With 10 ms frames it goes 10, 20 (tick, 3.33 left),
			// 13.33, 23.33 (tick). A 50 ms frame counts as only 16.67 ms, so the model falls
			// behind real time instead of catching up. The distance step below dereferences
			// CurrentPlayerCar, so a player car must be assigned before the level is resumed.
			if (_timeAccumulator >= tpl)
			{
				_timeAccumulator -= tpl;
				_modelTime = new GameTime(_modelTime.TotalGameTime + tpl, tpl);
				_modelTicksCount++;

				// Accumulate distance.
				DataService.Instance.GameStats.TotalDistanceDriven = DataService.Instance.GameStats.TotalDistanceDriven + ((double)_modelTime.ElapsedGameTime.TotalSeconds * (double)CurrentPlayerCar.RealSpeed);

				// Both services get the camera position before they step. Triggers tick after
				// physics so their conditions read this step's positions, and the traffic light
				// latch is checked last.
				PhysicsService.Instance.SetCameraPosition(_gameScene.Camera.Position);
				TrafficService.SetCameraPosition(_gameScene.Camera.Position);

				PhysicsService.Instance.Update(_modelTime);
				TrafficService.Update(_modelTime);

				GE.TriggerService.Tick();

				CheckVehicleTrafficLightDistance();

				Updated(_modelTime);
			}


		}

		#endregion Public Interface

		#region Level Creation

		private void CreateLevelData()
		{
			Trace.WriteLine("LevelModel.CreateLevelData(), level " + DataService.Instance.CurrentLevel);
			Stopwatch timer = new Stopwatch();
			timer.Start();

			// Create layers.
			// Explicit order: main, front, sky.
			DataService.Instance.LevelContent.LevelLayers = new LevelLayers(_gameScene);

			// Create backdrop.
			BackdropClass.Create(DataService.Instance.LevelContent.BackdropTexture);

			foreach (var bunchList in _bunchLists)
			{
				bunchList.Clear();
			}

			// Create all defined classes.
			{
				// Create entities.
				float carOffset = 0f;
				foreach (LevelEntity entity in DataService.Instance.LevelContent.Entities)
				{
					switch (entity.Type)
					{
						case LevelEntityType.Decor:
							ObjectData dd = DataService.Instance.Objects[entity.ObjectName];
							DecorClass.Create(dd, entity);
							break;

						case LevelEntityType.Car:
							CarData cd = DataService.Instance.Cars[entity.ObjectName];
							
							// Prevent exact overlapping cars.
							carOffset += 0.01f;

							// carOffset grows by 0.01 per car or trailer in entity order, so the
							// third one is created with 0.03. Decor and bonuses leave it
							// unchanged.
							CarClass.Create(cd, entity, carOffset, () => this.ModelTime);
							break;

						case LevelEntityType.Trailer:
							CarData td = DataService.Instance.Cars[entity.ObjectName];
							
							// Prevent exact overlapping cars.
							carOffset += 0.01f;

							CarClass.Create(td, entity, carOffset, () => this.ModelTime);
							break;

						case LevelEntityType.Bonus:
							Bonuses.Add(BonusClass.Create(entity));
							break;
					}
				}

				// Runs after all entities are created, so the statics they added are included.
				DataService.Instance.LevelContent.LevelLayers.FlushStaticsToRTree();

				// polygons
				foreach (PolygonEntity polygon in DataService.Instance.LevelContent.Polygons)
				{
					// Polygon types are matched case-sensitively. Bounds and Objective both become
					// bounds bodies.
					if (polygon.Type == "Bounds" || polygon.Type == "Objective")
					{
						BoundsClass.Create(polygon);
					}

					if (polygon.Type == "Svetofor1" || polygon.Type == "Svetofor2")
					{
						TrafficLights.Add(TrafficLightClass.Create(polygon, this, _isMultiplayer));
					}
				}

				// Create paths.
				foreach (PathEntity path in DataService.Instance.LevelContent.Paths)
				{
					var traffPath = new Path()
					                	{
					                		Speed = path.Speed,
					                		Cartype = path.Cartype,
					                		PathPolygonName = path.PathPolygonName
					                	};

					string name = path.PathPolygonName;
					// A path takes its points from the single polygon with a matching name. With
					// zero or several matches it is only logged and never added.
					var pathPolygons = DataService.Instance.LevelContent.Polygons.Where(polygon =>
					                                                                     polygon.Name == name);
					// Check for error.
					if (pathPolygons.Count() == 1)
					{
						PolygonEntity polygon = pathPolygons.Single();
						traffPath.Points.AddRange(polygon.Points);

						TrafficService.AddPath(traffPath);
					}
					else
					{
						Trace.WriteLine("CreateLevelData, pathPolygons.Count is not 1");
					}
				}

				// Create lights for night levels.
				if (DataService.Instance.LevelContent.IsNightLevel)
				{
					foreach (LevelEntity light in DataService.Instance.LevelContent.Lights)
					{
					      
						var gameLight = new FrameSprite(GE.AtlasManager["game/street_light_mask"])
							                {
							                	Position = light.Position, 
												BlendState =  LevelLayers.NightMaskBlendState
							                };
						DataService.Instance.LevelContent.LevelLayers.AddStatic(gameLight,LevelLayer.Main);

					}
				}

				timer.Stop();
				Trace.WriteLine(string.Format("LevelModel.CreateLevelData() took {0} ms", timer.ElapsedMilliseconds));
			}
		}

		private void DeleteLevelData()
		{
			DataService.Instance.LevelContent.LevelLayers = null;

			GE.BunchService.Clear();
			LevelNamedObjectsService.Instance.Clear();

			foreach (var bunchList in _bunchLists)
			{
				bunchList.Clear();
			}
		}
		#endregion Level Creation

		#region Level Parameters

		private void ResetParameters()
		{
			// Initialize objectives count.
			ObjectivesTotalCount = DataService.Instance.LevelContent.Objectives.Count();
			ObjectivesFinishedCount = 0;

			// Initialize coins count
			CoinsTotalCount = DataService.Instance.LevelContent.Entities.Count(ent => ent.Type == LevelEntityType.Bonus && ent.ObjectName == "Bonus");
			// Only bonus entities whose ObjectName is exactly Bonus count as coins. Setting
			// CoinsLeftCount fires CoinsLeftChanged.
			CoinsLeftCount = CoinsTotalCount;

			// Current objective will be shown after handling all start events.
		}
		#endregion Level Parameters

		#region Level Events

		private void CreateTriggers()
		{
			// Variables are cleared so values from a previous level do not reach this level's
			// conditions.
			Variables.Clear();

			foreach (TriggerEntity entity in DataService.Instance.LevelContent.Triggers)
			{
				var trigger = GE.TriggerService.CreateTrigger(entity.Name, entity.OneShot);

				// Create conditions
				foreach (TriggerConditionData data in entity.Conditions)
				{
					CreateAndAddCondition(data, trigger);
				}

				// Every trigger gets TriggerDoneAction, added ahead of the entity's own actions.
				trigger.Add(new DelegateTriggerAction(TriggerDoneAction));

				// Create actions
				foreach (TriggerActionData data in entity.Actions)
				{
					CreateAndAddAction(data, trigger);
				}
			}
		}

		private void CreateAndAddCondition(TriggerConditionData triggerConditionData, Trigger trigger)
		{
			// Matching is case-insensitive. An unrecognized condition name adds nothing.
			switch (triggerConditionData.Condition.ToLowerInvariant())
			{
				case "levelstart":
					// levelstart always makes the trigger one-shot, whatever the entity's OneShot
					// says. A later levelstart trigger replaces the remembered one.
					_levelStartTrigger = trigger;
					trigger.Add(new FlagTriggerCondition(false));
					trigger.Type = TriggerType.OneShot;
					return;

				case "varequal":
					trigger.Add(new DelegateTriggerCondition<string, string>(VarEqualCondition, 1, triggerConditionData.ConditionOp1, triggerConditionData.ConditionOp2));
					return;

				case "varnotequal":
					trigger.Add(new DelegateTriggerCondition<string, string>(
					            	delegate(string s1, string s2) { return !VarEqualCondition(s1, s2); }, 1,
					            	triggerConditionData.ConditionOp1, triggerConditionData.ConditionOp2));
					return;

				case "carinsideobject":
					trigger.Add(new DelegateTriggerCondition<string, bool>(CarInsideObjectCondition, 10, triggerConditionData.ConditionOp1, false));
					return;

				case "trailerinsideobject":
					trigger.Add(new DelegateTriggerCondition<string, bool>(CarInsideObjectCondition, 10, triggerConditionData.ConditionOp1, true));
					return;

				case "carstoped":
					trigger.Add(new DelegateTriggerCondition(IsCarStopped));
					return;

				case "carangle":
					trigger.Add(new DelegateTriggerCondition<string>(CarAngleCondition, 1, triggerConditionData.ConditionOp1));
					return;
			}
		}

		bool IsCarStopped()
		{
			// With no player car, the car counts as stopped.
			if (_currentPlayerCar == null)
			{
				return true;
			}
			return _currentPlayerCar.Physics.MovementState == MovementState.Stop;
		}

		private void CreateAndAddAction(TriggerActionData triggerActionData, Trigger trigger)
		{
			// An unrecognized action name adds nothing.
			switch (triggerActionData.Action.ToLowerInvariant())
			{
				case "finishlevel":
					trigger.Add(new DelegateTriggerAction(() =>
					{
						State = LevelState.Finished;
						MusicService.Instance.StopMusic();
						if (CurrentPlayerCar != null) CurrentPlayerCar.IsPlayerCar = false; // otherwise menu controls don't work
					}));
					// finishlevel forces the trigger to one-shot.
					trigger.Type = TriggerType.OneShot;
					return;

				case "moveplayertocar":
					var action = new DelegateTriggerAction<string>(MovePlayerToCar, triggerActionData.ActionOp1);
					trigger.Add(action);
					return;

				case "setvariable":
					trigger.Add(new DelegateTriggerAction<string, string>(ParkingMania.Triggers.Variables.SetVariable, triggerActionData.ActionOp1, triggerActionData.ActionOp2));
					return;

				case "incrementvariable":
					trigger.Add(new DelegateTriggerAction<string>(ParkingMania.Triggers.Variables.IncrementVariable, triggerActionData.ActionOp1));
					return;

				case "decrementvariable":
					trigger.Add(new DelegateTriggerAction<string>(ParkingMania.Triggers.Variables.DecrementVariable, triggerActionData.ActionOp1));
					return;

				case "showobject":
					trigger.Add(new DelegateTriggerAction<string, bool>(ShowObjectAction, triggerActionData.ActionOp1, true));
					return;

				case "hideobject":
					trigger.Add(new DelegateTriggerAction<string, bool>(ShowObjectAction, triggerActionData.ActionOp1, false));
					return;

				case "showobjectbymask":
					trigger.Add(new DelegateTriggerAction<string, bool>(ShowObjectByMaskAction, triggerActionData.ActionOp1, true));
					return;

				case "hideobjectbymask":
					trigger.Add(new DelegateTriggerAction<string, bool>(ShowObjectByMaskAction, triggerActionData.ActionOp1, false));
					return;

				case "objectivedone":
					trigger.Add(new DelegateTriggerAction(ObjectiveDoneHandler));
					return;

				case "playsound":
					trigger.Add(new DelegateTriggerAction(PlaySoundAction));
					return;

				case "addtrailer":
					trigger.Add(new DelegateTriggerAction(()
									=>
									{
										_currentPlayerCar.AddTrailer(triggerActionData.ActionOp1);
										_carInputController.ResetStandardThrottle();
									}));
					return;

				case "changetrailer":
					// addtrailer and changetrailer run the same code: AddTrailer with the named
					// trailer, then a throttle reset.
					trigger.Add(new DelegateTriggerAction(()
									=>
									{
										_currentPlayerCar.AddTrailer(triggerActionData.ActionOp1);
										_carInputController.ResetStandardThrottle();
									}));
					return;

				case "changeplayercar":
					trigger.Add(new DelegateTriggerAction<string>(ChangePlayerCarAction, triggerActionData.ActionOp1));
					return;

				case "removetrailer":
					trigger.Add(new DelegateTriggerAction(() 
										=> 
										{
										 	_currentPlayerCar.RemoveTrailer();
											// TrailersParked is incremented before its new value
											// is passed to the achievement check.
											GCS.AchievementService.CheckAchievement(AchievementType.TrailersParked,
											                                        ++DataService.Instance.GameStats.
											                                        	TrailersParked);
										}));
					return;

				case "disablepolygon":
					trigger.Add(new DelegateTriggerAction<string, bool>(EnablePolyAction, triggerActionData.ActionOp1, false));
					return;

				case "enablepolygon":
					trigger.Add(new DelegateTriggerAction<string, bool>(EnablePolyAction, triggerActionData.ActionOp1, true));
					return;

				case "savestate":
					trigger.Add(new DelegateTriggerAction(SaveState));
					return;
			}
		}

		#region saveState
		/// <summary>
		///		Save car state.
		/// </summary>
		void SaveState()
		{
			// Requires a current player car bunch. Trailer fields are written only when a trailer
			// is attached; otherwise they keep their previous values.
			_isSaved = true;
			// car position
			VehiclePhysics vPhysics = CurrentPlayerCarBunch.GetPart<VehiclePhysics>();
			_carSavedPosition = vPhysics.Position;
			_carSavedRotation = vPhysics.Rotation;
			_carSavedEngineState = vPhysics.EngineOn;
			// trailer position
			if (CurrentPlayerCar.TrailerBunch != null)
			{
				VehiclePhysics trPhysics = CurrentPlayerCar.TrailerBunch.GetPart<VehiclePhysics>();
				_trailerSavedPosition = trPhysics.Position;
				_trailerSavedRotation = trPhysics.Rotation;
				_trailerSavedEngineState = trPhysics.EngineOn;
			}
		}

		/// <summary>
		///		Load car state.
		/// </summary>
		public bool LoadState()
		{
			// Returns false and changes nothing if SaveState never ran in this level.
			if (_isSaved)
			{
				// This is set on the field, so StateChanged does not fire and IsPaused is left as
				// it is.
				_state = LevelState.Active;
				CurrentPlayerCar.StopInvulnerable();
				// car position
				VehiclePhysics vPhysics = CurrentPlayerCarBunch.GetPart<VehiclePhysics>();
				vPhysics.SetTransformIgnoreContacts(_carSavedPosition, _carSavedRotation);
				vPhysics.EngineOn = _carSavedEngineState;
				// Clearing dynamics after the move keeps the car from carrying its old velocity
				// into the restored pose.
				vPhysics.MainBody.ResetDynamics();
				// trailer position
				if (CurrentPlayerCar.TrailerBunch != null)
				{
					// The trailer is restored only if the car has one now.
					VehiclePhysics trPhysics = CurrentPlayerCar.TrailerBunch.GetPart<VehiclePhysics>();
					trPhysics.SetTransformIgnoreContacts(_trailerSavedPosition, _trailerSavedRotation);
					trPhysics.EngineOn = _trailerSavedEngineState;
					trPhysics.MainBody.ResetDynamics();
				}
			}
			return _isSaved;
		}
		#endregion
		#region objectiveDone

		/// <summary>
		/// Occurs when objective done in this level.
		/// </summary>
		void ObjectiveDoneHandler()
		{
			// ObjectiveComplete receives the zero-based index of the objective just done, read
			// before the count increases. With 3 objectives, the first completion raises
			// ObjectiveComplete(0) then NewObjective(1). The third raises ObjectiveComplete(2) and
			// no NewObjective.
			ObjectiveComplete(ObjectivesFinishedCount);

			DataService.Instance.GameStats.ObjectivesCompleted += 1;

			ObjectivesFinishedCount += 1;

			// Fire event of new objective, when level not yet completed.
			if (ObjectivesFinishedCount < DataService.Instance.LevelContent.Objectives.Count)
			{
				NewObjective(ObjectivesFinishedCount);
			}

			SoundService.Instance.PlaySound(@"objdone", false);
		}
		#endregion
		#region carAngleCondition

		/// <summary>
		/// A carAngle condition.
		/// </summary>
		/// <param name="conditionAngle"></param>
		/// <returns></returns>
		bool CarAngleCondition(string conditionAngle)
		{
			if (_currentPlayerCar == null)
			{
				return false;
			}
			int angleType_ = -1;
			float rotation_ = _currentPlayerCar.Rotation;
			// The C# remainder keeps the sign, so negative rotations are shifted up into [0, 2π).
			// For example, -0.2 becomes about 6.08, which is within π/4 of 2π and gives 0.
			rotation_ = (float)(rotation_%(2*Math.PI));
			if (rotation_ < 0)
			{
				rotation_ = (float)(rotation_ + 2*Math.PI);
			}
			// The buckets are 0 around 0 or 2π, 1 around π/2, 2 around π, and 3 around 3π/2, each
			// open within π/4. A rotation exactly on a boundary such as π/4 matches none and stays
			// -1.
			if (Math.Abs(Math.PI/2 - rotation_) < MathHelper.PiOver4)
			{
				angleType_ = 1;
			}
			if (Math.Abs(Math.PI - rotation_) < MathHelper.PiOver4)
			{
				angleType_ = 2;
			}
			if (Math.Abs(Math.PI*(3/2.0) - rotation_) < MathHelper.PiOver4)
			{
				angleType_ = 3;
			}
			if (rotation_ < MathHelper.PiOver4 || Math.Abs(2.0*Math.PI - rotation_) < MathHelper.PiOver4)
			{
				angleType_ = 0;
			}
			// conditionAngle must parse as an integer, because Convert.ToInt32 throws on other
			// text.
			return angleType_ == Convert.ToInt32(conditionAngle);
		}
		#endregion
		#region carInsideObjectCondition

		/// <summary>
		/// A carInsideObject condition.
		/// </summary>
		/// <param name="polygonName"></param>
		/// <param name="checkTrailer"></param>
		/// <returns></returns>
		bool CarInsideObjectCondition(string polygonName, bool checkTrailer)
		{

			Bunch bunch = LevelNamedObjectsService.Instance.GetBunch(polygonName);
			if (bunch == null)
			{
				return false;
			}

			// Check that object is enabled.
			if (!bunch.GetPart<BoundsPhysics>().IsEnabled)
			{
				return false;
			}

			Body carBody;
			if (_currentPlayerCarBunch == null)
			{
				return false;
			}

			// checkTrailer tests the attached trailer instead of the car, and no trailer means
			// false.
			if (checkTrailer)
			{
				Bunch trailerBunch = _currentPlayerCarBunch.GetPart<Vehicle>().TrailerBunch;
				if (trailerBunch == null)
				{
					return false;
				}
				carBody = trailerBunch.GetPart<VehiclePhysics>().MainBody;
			}
			else
			{
				carBody = _currentPlayerCarBunch.GetPart<VehiclePhysics>().MainBody;
			}

			Body polygonBody = bunch.GetPart<BoundsPhysics>().MainBody;

			// for each car fixture
			foreach (Fixture carFixture in carBody.FixtureList)
			{
				// Only polygon fixtures are tested. Every vertex of each, in world space, must lie
				// inside at least one fixture of the named polygon.
				var carShape = carFixture.Shape as FarseerPhysics.Collision.Shapes.PolygonShape;
				if (carShape != null)
				{
					// and each car vertex
					foreach (Vector2 carLocalPoint in carShape.Vertices)
					{
						// find if this vertex is inside any polygon fixture
						bool inSomeBoundsFixture = false;

						Vector2 carWorldPoint = carBody.GetWorldPoint(carLocalPoint);
						foreach (Fixture boundsFixture in polygonBody.FixtureList)
						{
							if (boundsFixture.TestPoint(ref carWorldPoint))
							{
								inSomeBoundsFixture = true;
							}
						}

						// if there is a vertex not inside any bound fixture, than
						// set the condition result to false.
						if (!inSomeBoundsFixture)
						{
							return false;
						}
					}
				}
			}
			// Reached when no vertex was outside, including when the body has no polygon fixtures.
			return true;
		}
		#endregion
		#region varEqualCondition

		/// <summary>
		/// A varEqual condition.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="varValue"></param>
		/// <returns></returns>
		static bool VarEqualCondition(string name, string varValue)
		{
			return Variables.VariableEqual(name, varValue);
		}
		#endregion
		#region enablePolyAction

		/// <summary>
		/// A enablePoly action.
		/// </summary>
		/// <param name="objName"></param>
		/// <param name="enable"></param>
		void EnablePolyAction(string objName, bool enable)
		{
			//polygon obj
			Bunch bunch = LevelNamedObjectsService.Instance.GetBunch(objName);
			// A name is tried as a named object first and only then as a traffic path name. A
			// found object without BoundsPhysics is left unchanged.
			if (bunch != null)
			{
				BoundsPhysics bPhys = bunch.GetPart<BoundsPhysics>();
				if (bPhys != null)
				{
					bPhys.IsEnabled = enable;
				}
			}
			// path obj
			else
			{
				Services.Path path = TrafficService.GetPath(objName);
				path.Enabled = enable;
			}
		}
		#endregion
		#region changePlayerCarAction

		/// <summary>
		/// A changePlayerCar action.
		/// </summary>
		/// <param name="carName"></param>
		void ChangePlayerCarAction(string carName)
		{
			// remove old car and create new
			ShowObjectInternal(_currentPlayerCarBunch, false);
			_currentPlayerCar.IsPlayerCar = false;
			// new car data
			CarData data = DataService.Instance.Cars[carName];
			// The new car's entity is built from the old car's current state with only ObjectName
			// replaced, and it is created with offset 0.
			LevelEntity entity = _currentPlayerCar.GenerateCarEntity();
			entity.ObjectName = carName;
			// The old bunch is destroyed before the replacement is created.
			_currentPlayerCarBunch.Destroy();
			_currentPlayerCarBunch = CarClass.Create(data, entity, 0f, () => ModelTime);

			// make new player car
			var newVehicle = _currentPlayerCarBunch.GetPart<Vehicle>();
			newVehicle.IsPlayerCar = true;
			newVehicle.IsEnabled = true;
			newVehicle.IsEngineOn = true;
			// Assigned last, so CurrentPlayerCarChanged fires with the new car already enabled and
			// running.
			CurrentPlayerCar = newVehicle;
		}
		#endregion
		#region triggerDoneAction

		/// <summary>
		/// Runs on every trigger firing, and each firing while the player car is stopped adds one
		/// to CarsParked.
		/// </summary>
		void TriggerDoneAction()
		{
			if (_currentPlayerCar != null && IsCarStopped())
			{
				BeforeCarParked(_currentPlayerCar);
				// first set IsPlayerCar to false to force Vehicle.Engine.Off to change from false to true
				_currentPlayerCar.IsPlayerCar = false;
				_currentPlayerCar.IsPlayerCar = true;
				_currentPlayerCar.IsEngineOn = true;
				// otherwise level doesn't stop when car is parked while in temp snapshot
				if (State != LevelState.Finished)
				{
					_currentPlayerCar.IsEnabled = true;
				}
				DataService.Instance.GameStats.CarsParked++;
				AfterCarParked();
			}
		}
		#endregion
		#region showObjectAction

		/// <summary>
		/// A showObject action.
		/// </summary>
		/// <param name="objName"></param>
		/// <param name="show"></param>
		static void ShowObjectAction(string objName, bool show)
		{
			Bunch bunch = LevelNamedObjectsService.Instance.GetBunch(objName);
			if (bunch != null)
			{
				ShowObjectInternal(bunch, show);
			}
		}
		#endregion
		#region showObjectByMaskAction

		/// <summary>
		/// A showObjectByMask action.
		/// </summary>
		/// <param name="namePrefix"></param>
		/// <param name="show"></param>
		static void ShowObjectByMaskAction(string namePrefix, bool show)
		{
			IEnumerable<Bunch> bunches = LevelNamedObjectsService.Instance.GetBunchesByMask(namePrefix);
			foreach (Bunch bunch in bunches)
			{
				ShowObjectInternal(bunch, show);
			}
		}
		#endregion
		#region showObjectInternal

		/// <summary>
		/// Shows the object internal.
		/// </summary>
		/// <param name="bunch">The bunch.</param>
		/// <param name="show">if set to <c>true</c> [show].</param>
		static void ShowObjectInternal(Bunch bunch, bool show)
		{
			// Decor
			Decor decor = bunch.GetPart<Decor>();
			// Parts are checked in the order Decor, Vehicle, BonusVisual, and only the first one
			// found is changed. A bunch with none of them is left as it is.
			if (decor != null)
			{
				decor.IsVisible = show;
				return;
			}

			// Player car.
			Vehicle playerCar = bunch.GetPart<Vehicle>();
			if (playerCar != null)
			{
				playerCar.IsVisible = show;
				return;
			}

			// Bonus
			BonusVisual bonusVisual = bunch.GetPart<BonusVisual>();
			if (bonusVisual != null)
			{
				bonusVisual.IsVisible = show;
				// A hidden bonus also has its physics disabled, so it cannot be collected while
				// hidden.
				bunch.GetPart<BonusPhysics>().IsEnabled = show;
				return;
			}
		}
		#endregion
		#region setLevelBounds

		/// <summary>
		/// Sets the level bounds.
		/// </summary>
		void SetLevelBounds()
		{
			_levelBoundsRect = DataService.Instance.LevelContent.Bounds;
			// A dimension smaller than the screen is widened to the screen size, centered on the
			// original center. For example, X 100 and width 800 (center 500) on a 1280 wide screen
			// become X -140 and width 1280.
			if (_levelBoundsRect.Width < PlatformPreferences.ScreenWidth)
			{
				_levelBoundsRect = new Rectangle(_levelBoundsRect.Center.X - PlatformPreferences.ScreenWidth / 2,
					_levelBoundsRect.Y,
					PlatformPreferences.ScreenWidth,
					_levelBoundsRect.Height);
			}
			if (_levelBoundsRect.Height < PlatformPreferences.ScreenHeight)
			{
				_levelBoundsRect = new Rectangle(_levelBoundsRect.X,
					_levelBoundsRect.Center.Y - PlatformPreferences.ScreenHeight / 2,
					_levelBoundsRect.Width,
					PlatformPreferences.ScreenHeight);
			}
		}
		#endregion

		#region Play Sound Action

		/// <summary>
		/// Plays the sound action.
		/// </summary>
		void PlaySoundAction()
		{
			SoundService.Instance.PlaySound("checkpoint", false);
		}
		#endregion Play Sound Action

		#region Move Player To Car Action

		/// <summary>
		/// Moves player to specified car by unique car name in the model.
		/// </summary>
		/// <param name="name">Unique name of car to move player on to its keyword.</param>
		public void MovePlayerToCar(string name)
		{
			// make current player car not controlled by player.
			if (_currentPlayerCar != null)
			{
				_currentPlayerCar.IsPlayerCar = false;
			}

			// Get new car by name and move player to it.
			Bunch bunch = LevelNamedObjectsService.Instance.GetBunch(name);

			// When this throws, the previous car has already lost IsPlayerCar.
			if (bunch == null)
			{
				throw new InvalidOperationException("Car " + name + " not found.");
			}

			_currentPlayerCarBunch = bunch;
			ParkingMania.Parts.Vehicle vehicle = bunch.GetPart<ParkingMania.Parts.Vehicle>();

			// make new current player car controlled by player.
			vehicle.IsPlayerCar = true;
			// IsPlayerCar is set before CurrentPlayerCar so CurrentPlayerCarChanged handlers see
			// the car already under player control. PlayerMovedToCar fires even when the car was
			// already current.
			CurrentPlayerCar = vehicle;

			// Fire event.
			PlayerMovedToCar();
		}
		#endregion Move Player To Car Action

		#endregion Level Events

		#region Physics
		/// <summary>
		/// Bodies whose UserData is not a Bunch are ignored. Only vehicle-vehicle pairs are
		/// handled, after the solver has computed impulses.
		/// </summary>
		void PhysicsPostSolve(Contact contact, ContactVelocityConstraint impulse)
		{
			if (State != LevelState.Active)
			{
				// model is not running anymore, so collisions are disallowed.
				return;
			}

			Bunch a = contact.FixtureA.Body.UserData as Bunch;
			Bunch b = contact.FixtureB.Body.UserData as Bunch;

			if (a == null || b == null)
			{
				return;
			}

			VehiclePhysics pc = a.GetPart<VehiclePhysics>();
			VehiclePhysics ft = b.GetPart<VehiclePhysics>();

			if (pc != null && ft != null)
			{
				VehicleVehicleCollision(a, b, contact);
			}
		}


		/// <summary>
		/// Farseer treats a false return from a BeginContact handler as "disable this contact", so
		/// returning true lets the bodies collide normally. Outside the Active state every contact
		/// collides and no game handling runs. Pairs are tested in a fixed order (traffic light,
		/// then bounds, then bonus), so a bunch carrying several of these parts is handled by the
		/// first match only.
		/// </summary>
		bool PhysicsBeginContact(Contact contact)
		{
			if (State != LevelState.Active)
			{
				return true;
			}

			Bunch b1 = contact.FixtureA.Body.UserData as Bunch;
			Bunch b2 = contact.FixtureB.Body.UserData as Bunch;


			if (b1 == null || b2 == null)
			{
				return true;
			}

			// TYPE 1
			BoundsPhysics bd1 = b1.GetPart<BoundsPhysics>(); // bounds
			VehiclePhysics vh1 = b1.GetPart<VehiclePhysics>(); // car or trailer
			BonusPhysics bs1 = b1.GetPart<BonusPhysics>(); // bons
			TrafficLightPhysics tl1 = b1.GetPart<TrafficLightPhysics>();


			// TYPE 2
			BoundsPhysics bd2 = b2.GetPart<BoundsPhysics>(); // bounds
			VehiclePhysics vh2 = b2.GetPart<VehiclePhysics>(); // car or trailer
			BonusPhysics bs2 = b2.GetPart<BonusPhysics>(); // bons
			TrafficLightPhysics tl2 = b2.GetPart<TrafficLightPhysics>();


			// if collision is TRAFFICLIGHT-car
			if (tl1 != null && vh2 != null)
			{
				return VehicleTrafficLightCollision(b2, b1, contact);
			}

			// if collision is car-TRAFFICLIGHT
			if (tl2 != null && vh1 != null)
			{
				return VehicleTrafficLightCollision(b1, b2, contact);
			}

			// if collision is BOUNDS-car
			if (bd1 != null && vh2 != null)
			{
				return VehicleBoundsCollision(b2, b1, contact);
			}

			// if collision is car-BOUNDS
			if (bd2 != null && vh1 != null)
			{
				return VehicleBoundsCollision(b1, b2, contact);
			}

			// bonus-car collision
			if (vh1 != null && bs2 != null)
			{
				return VehicleBonusCollision(b1, b2, contact);
			}

			// bonus-car collision
			if (vh2 != null && bs1 != null)
			{
				return VehicleBonusCollision(b2, b1, contact);
			}
			return true;
		}

		bool VehicleBonusCollision(Bunch vehicleBunch, Bunch BonusBunch, Contact contact)
		{
			ParkingMania.Parts.Vehicle vehicle = vehicleBunch.GetPart<ParkingMania.Parts.Vehicle>();
			// Returning false disables the contact, so cars other than the player's pass through
			// bonuses and leave them in place.
			if (!vehicle.IsPlayerCar)
			{
				// not player - ignore bonuse
				return false;
			}

			BonusVisual bonusVisual = BonusBunch.GetPart<BonusVisual>();

			// quirk to allow picking up all money coins when only money count is changed.
			if (bonusVisual.IsBonusMoney)
			{
				CoinsLeftCount -= 1;
				BonusCollected();

			}
			// special bonus car collected.
			else
			{
				BonusCarCollected();
			}

			SoundService.Instance.PlaySound("resgain", false);
			BonusBunch.Destroy();
			return true;

		}

		bool VehicleVehicleCollision(Bunch vehicleABunch, Bunch vehicleBBunch, Contact contact)
		{
			// skip invulnerable cars.
			ParkingMania.Parts.Vehicle vehicleA = vehicleABunch.GetPart<ParkingMania.Parts.Vehicle>();
			ParkingMania.Parts.Vehicle vehicleB = vehicleBBunch.GetPart<ParkingMania.Parts.Vehicle>();

			// The strongest normal impulse over the manifold points is divided by the pair's
			// combined mass. For example, impulse 30 with masses 1000 and 2000 gives 0.01, which
			// does not exceed the threshold, so nothing happens.
			float mass = vehicleABunch.GetPart<VehiclePhysics>().MainBody.Mass;
			mass += vehicleBBunch.GetPart<VehiclePhysics>().MainBody.Mass;
			// normalize impulse for different mass problem.
			float normalImpulse = 0;

			for (int i = 0; i < contact.Manifold.PointCount; i++)
			{
				normalImpulse = Math.Max(normalImpulse, contact.Manifold.Points[i].NormalImpulse);
			}

			normalImpulse /= mass;
			if (normalImpulse > 0.01f)
			{
				// Parked cars signal on any hit above the threshold, even when a car is
				// invulnerable.
				if (!vehicleA.IsPlayerCar && !vehicleA.IsTrafficCar)
				{
					vehicleA.DoSignalling();
				}

				if (!vehicleB.IsPlayerCar && !vehicleB.IsTrafficCar)
				{
					vehicleB.DoSignalling();
				}

				if (!vehicleA.IsInvulnerable && !vehicleB.IsInvulnerable)
				{
					if (vehicleA.IsPlayerCar || vehicleB.IsPlayerCar)
					{
						if (vehicleA.IsTrafficCar || vehicleB.IsTrafficCar)
						{
							Bunch trafficBunch = vehicleA.IsTrafficCar ? vehicleABunch : vehicleBBunch;
							DataService.Instance.GameStats.TrafficCollisions++;
							CarCollidedWithTrafficCar(trafficBunch);
							// The current player car's speed is zeroed after hitting a traffic
							// car.
							_currentPlayerCar.RealSpeedSigned = 0f;
						}
						else
						{
							// Any vehicle that is not a traffic car counts as stationary here.
							DataService.Instance.GameStats.StaticCarCollisions++;
							CarCollidedWithStationaryCar();
						}
					}
				}
			}
			return true;
		}

		#region VehicleBoundsCollision

		bool VehicleBoundsCollision(Bunch vehicleBunch, Bunch boundsBunch, Contact contact)
		{
			// skip invulnerable cars.
			ParkingMania.Parts.Vehicle vehicle = vehicleBunch.GetPart<ParkingMania.Parts.Vehicle>();
			if (!vehicle.IsInvulnerable)
			{
				// only player's car triggers level stop, there could be unwanted other vehicles
				if (vehicle.IsPlayerCar)
				{
					DataService.Instance.GameStats.BoundariesHit++;
					CarCollidedWithBounds();
				}
			}

			return true;
		}
		#endregion
		#region VehicleTrafficLightCollision

		bool VehicleTrafficLightCollision(Bunch vehicleBunch, Bunch trafficLightBunch, Contact contact)
		{
			// Only the current player car can trigger the red light check.
			if (vehicleBunch.GetPart<ParkingMania.Parts.Vehicle>() != _currentPlayerCar)
			{
				return true;
			}

			// _lastTrafficLight latches the light just crossed, so later contacts during the same
			// crossing are not fined again. CheckVehicleTrafficLightDistance clears it.
			if (_lastTrafficLight != null)
			{
				return true;
			}

			var tl = trafficLightBunch.GetPart<ParkingMania.Parts.TrafficLight>();

			if (!IsTrafficLightCollision(_currentPlayerCar, tl))
			{
				return true;
			}

			// The latch is set for any crossing in the tested direction, whether or not the light
			// is currently a fine.
			_lastTrafficLight = trafficLightBunch.GetPart<TrafficLightPhysics>();

			if (tl.IsFine)
			{
				RanRedLight();

				DataService.Instance.GameStats.RedTrafficLightFines++;
			}

			return true;
		}

		void CheckVehicleTrafficLightDistance()
		{
			if (_lastTrafficLight == null)
			{
				return;
			}

			float distance = (_currentPlayerCar.Position - _lastTrafficLight.Position).LengthSquared();
			float lengths = _currentPlayerCar.Length*_currentPlayerCar.Length;

			// Both sides are squared, so the latch clears once the car is farther than length/√2
			// from the light. For length 4 the limit is 16/2 = 8, about 2.83 units.
			if (distance > lengths/2)
			{
				_lastTrafficLight = null;
			}
		}

		/// <summary>
		/// Traffic light collision test. 
		/// </summary>
		/// <param name="v">The vehicle.</param>
		/// <param name="tl">The traffic light.</param>
		/// <returns></returns>
		bool IsTrafficLightCollision(ParkingMania.Parts.Vehicle v, ParkingMania.Parts.TrafficLight tl)
		{
			// After wrapping to [-π, π], a car rotation minus light rotation of -π/2 gives 0 and
			// counts as facing. A difference of +π/2 gives π and does not.
			float vehicleTrafficLightRelativeAngle = v.Rotation - tl.Rotation + MathHelper.PiOver2;
			vehicleTrafficLightRelativeAngle = MathHelper.WrapAngle(vehicleTrafficLightRelativeAngle);

			bool trafficLightFaceDirection = Math.Abs(vehicleTrafficLightRelativeAngle) < MathHelper.PiOver2;

			// Reversing inverts the result, so the direction of travel decides, not the way the
			// car points.
			if (v.RealSpeedSigned < 0)
			{
				return !trafficLightFaceDirection;
			}
			else
			{
				return trafficLightFaceDirection;
			}
		}
		#endregion
		#endregion Physics
	}
}
