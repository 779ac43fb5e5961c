/*
 * Binds a placement, a physics model, a visual and optional smoke into one vehicle part of a
 * bunch. Placement events move and rotate the visual node, while driving inputs go to the physics.
 * Physics state changes drive the lights and smoke. It also owns the engine, start, beep, alarm
 * and traffic-beep sounds, invulnerability blinking, and an optional trailer bunch.
 * Invulnerability, player status, physics state and beep state are passed on to that trailer.
 * Build instances through CreateAndAddTo, and release them through RemoveFrom or Destroy so sound
 * and update subscriptions end.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Services.Schedule;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using ParkingMania.Class;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using Placement = ParkingMania.Parts.Placement;
using Ixrivan.Engine.Components;

namespace ParkingMania.Parts
{
	public class Vehicle : PartBase
	{
		public string CarName { get; set; }

		public Placement Placement { get { return _placement; }}
		public VehiclePhysics Physics
		{
			get { return _vehiclePhysics; }
		}
		public VehicleVisual Visual
		{
			get { return _visual; }
		}

		public CarData CarData { get { return _carData; } }

		public float Braking
		{
			get { return _vehiclePhysics.Braking; }
			set { _vehiclePhysics.Braking = value; }
		}

		public float Acceleration
		{
			get { return _vehiclePhysics.Acceleration; }
		}

		private const float EngineVolume = 0.6f;
		/// <summary>
		/// True while a beep is playing, or for 3 seconds after StopBeep recorded the time through
		/// the time function; for example, stopped at 10.0s and read at 12.5s gives 2.5 &lt; 3, so
		/// true. Without a recorded stop or a time function it is false.
		/// </summary>
		public bool DidBeepRecently
		{
			get
			{
				if (_isBeeping)
				{
					return true;
				}

				if (_lastBeepTime == TimeSpan.MinValue || _timeFunc == null)
				{
					return false;
				}

				return (_timeFunc() - _lastBeepTime).TotalSeconds < 3;
			}
		}

		/// <summary>
		/// The invulnerable animation is a flat one-second track holding 1; its duration also
		/// serves as the non-blinking invulnerability timer. The three animations are shared by all
		/// vehicles, and each instance plays them through its own players.
		/// </summary>
		static Vehicle()
		{
			var keyFrames = new List<FloatDiscreteKeyFrame>();
			var totalTime = TimeSpan.FromSeconds(1.0);
			float val = 1f;
			keyFrames.Add(new FloatDiscreteKeyFrame(val, KeyTime.FromPercent(0)));
			keyFrames.Add(new FloatDiscreteKeyFrame(val, KeyTime.FromPercent(100)));
			_vehicleInvulnerableAnimation = new KeyFrameAnimation<float>(totalTime, keyFrames);
			_vehicleLightsAnimation = GE.AnimationStorage.GetAnimation<float>("carLightsAnim");
			_vehicleSignallingLightsAnimation = GE.AnimationStorage.GetAnimation<float>("carLightsSignalAnim");
		}

		/// <summary>
		/// Left empty for car types other than Light, Middle, Heavy and Moto, which makes
		/// PlayTrafficBeepSound do nothing.
		/// </summary>
		private string _trafficBeepName = "";
		private readonly Placement _placement;
		private readonly VehiclePhysics _vehiclePhysics;
		private readonly VehicleVisual _visual;
		private VehicleSmoke _smoke;
		private readonly CarData _carData;

		private bool _isTrafficCar;
		private bool _isPlayerCar;
		private bool _isEnabled;
		private bool _isSignalling;

		private static AnimationBase<float> _vehicleInvulnerableAnimation;
		private static AnimationBase<float> _vehicleLightsAnimation;
		private static AnimationBase<float> _vehicleSignallingLightsAnimation;
		private AnimationPlayer<float> _invulnerableAnimPlayer;
		private AnimationPlayer<float> _lightsAnimPlayer;
		private AnimationPlayer<float> _signalAnimPlayer;

		private static readonly Random random = new Random();
		private TimeSpan _lastBeepTime = TimeSpan.MinValue;

		/// <summary>
		/// Private; CreateAndAddTo builds and attaches the part. Physics may be null here, which is
		/// why some members check it before use.
		/// </summary>
		private Vehicle(Placement placement, CarData carData, VehicleVisual visual, VehiclePhysics vehiclePhysics, VehicleSmoke vehicleSmoke, Func<TimeSpan> timeFunc) : base("vehicle")
		{
			_placement = placement;
			_carData = carData;
			_visual = visual;
			_vehiclePhysics = vehiclePhysics;
			_smoke = vehicleSmoke;
			_timeFunc = timeFunc;
			_trailerBunch = null;
			if (_vehiclePhysics != null)
			{
				_vehiclePhysics.StateChanged += OnPhysicsStateChange;
			}
			// Subscribing first and then applying the current placement once keeps the visual in
			// sync from the start, not only after the next move.
			RegisterCallbacks();
			PositionChanged(_placement);
			RotationChanged(_placement);

			_invulnerableAnimPlayer = new AnimationPlayer<float>(_vehicleInvulnerableAnimation, a =>
			{
				_visual.Alpha = a; 
			}, OnInvulnerableStop);
			
			_lightsAnimPlayer = new AnimationPlayer<float>(_vehicleLightsAnimation, a =>
			{
				_visual.LightsAlpha = a;
			});

			// Shares LightsAlpha with the lights player, so whichever animation runs last sets the
			// front lights.
			_signalAnimPlayer = new AnimationPlayer<float>(_vehicleSignallingLightsAnimation, a =>
			{
				_visual.LightsAlpha = a; 
			}, SignallingFinished);

			// Must run before any sound method, since they all use the names chosen here.
			SetSoundNames();
			// Setting the field to true first gets past the setter's equality check, so the
			// non-player path really runs: lights animation stopped, throttle zeroed, engine sound
			// stopped, engine off and no engine-sound update subscription.
			_isPlayerCar = true;
			IsPlayerCar = false;
		}

		public float WheelAngle
		{
			// The value is a fraction of MaxWheelAngle: setting 0.5 gives 22.5 degrees on physics
			// and visual, and the getter divides 22.5 back by 45 to 0.5.
			get { return _vehiclePhysics.WheelAngleInDegrees / MaxWheelAngle; }
			set
			{
				if (_vehiclePhysics != null)
				{
					_vehiclePhysics.WheelAngleInDegrees = value * MaxWheelAngle;
				}
				_visual.SetWheelRotation(value * MaxWheelAngle);
			}
		}

		public float Rotation { get { return _vehiclePhysics.MainBody.Rotation; } }
		public Vector2 Position { get { return _vehiclePhysics.MainBody.Position; } }
		public float Length { get { return _vehiclePhysics.Length; } }

		public bool IsEngineOn
		{
			get { return _vehiclePhysics.EngineOn; }
			set { _vehiclePhysics.EngineOn = value; }
		}

		public float Throttle
		{
			get { return _vehiclePhysics.DesiredSpeedAmount; }
			// A nonzero throttle starts a stopped engine; a zero throttle never turns it off.
			set
			{
				if (_vehiclePhysics == null)
				{
					return;
				}
				_vehiclePhysics.DesiredSpeedAmount = value;
				if (_vehiclePhysics.EngineOn == false && value != 0)
				{
					_vehiclePhysics.EngineOn = true;
				}
			}
		}

		public const float MaxWheelAngle = 45;
		public const float MaxWheelAngleRad = 0.7853982f;

		public bool IsInvulnerable { get; private set; }
		/// <summary>
		/// With blink, a 34 ms white flash and the invulnerable animation run, and the animation's
		/// stop callback clears the flag. Without blink, a timer of the same one-second duration
		/// clears it; any earlier timer is ended first, so repeated calls restart the countdown.
		/// </summary>
		public void MakeInvulnerable(bool blink)
		{
			IsInvulnerable = true;
			if (blink)
			{
				_visual.MakeWhite(TimeSpan.FromMilliseconds(34));
				GE.AnimationManager.Play(_invulnerableAnimPlayer);
			}
			else
			{
				if (_timerOnInvulnerableStop != null)
				{
					_timerOnInvulnerableStop.Terminate();
				}

				_timerOnInvulnerableStop = GE.SchedulerService.CallAfter(_invulnerableAnimPlayer.Animation.Duration, OnInvulnerableStop);
			}
			if (_trailerBunch != null)
			{
				_trailerBunch.GetPart<Vehicle>().MakeInvulnerable(blink);
			}
		}

		public void StopInvulnerable()
		{
			IsInvulnerable = false;
			_visual.Alpha = 1;
			_invulnerableAnimPlayer.Stop();

			if (_trailerBunch != null)
			{
				_trailerBunch.GetPart<Vehicle>().StopInvulnerable();
			}
		}

		public float RealSpeed { get { return _vehiclePhysics.MainBody.LinearVelocity.Length(); } }

		//negative is backwards, postive is forwards
		public float RealSpeedSigned
		{ 
			get
			{
				var dir = _vehiclePhysics.MainBody.GetWorldVector(Vector2.UnitX);
				return Vector2.Dot(dir, _vehiclePhysics.MainBody.LinearVelocity);
			}
			set
			{
				var dir = _vehiclePhysics.MainBody.GetWorldVector(Vector2.UnitX);
				_vehiclePhysics.MainBody.LinearVelocity = dir * value;
			}
		}

		public bool IsTrafficCar
		{
			get { return _isTrafficCar; }
			set
			{
				// Traffic and player status exclude each other; this equality guard stops the two
				// setters from calling each other endlessly.
				if (_isTrafficCar == value)
				{
					return;
				}
				_isTrafficCar = value;
				if (value)
				{
					IsPlayerCar = false;
				}
				_vehiclePhysics.IsTrafficCar = value;
			}
		}

		public bool IsPlayerCar
		{
			get { return _isPlayerCar; }
			// Becoming a player car starts the looping lights and subscribes the per-update engine
			// pitch. Leaving that role stops the lights, zeroes the throttle, disables the car and
			// turns the engine off. The equality guard keeps the update handler from being added
			// twice.
			set
			{
				if (_isPlayerCar == value)
				{
					return;
				}
				_isPlayerCar = value;
				if (value)
				{
					IsTrafficCar = false;
				}

				if (_vehiclePhysics != null)
				{
					_vehiclePhysics.IsPlayerCar = value;
				}


				if (value)
				{
					GE.AnimationManager.Play(_lightsAnimPlayer);
				}
				else
				{
					_lightsAnimPlayer.Stop();
					Throttle = 0;
				}

				// The trailer follows the same player status, so it runs the same lights and
				// engine-sound handling.
				if (_trailerBunch != null)
				{
					_trailerBunch.GetPart<Vehicle>().IsPlayerCar = value;
				}

				if (value == false)
				{
					IsEnabled = false;
					if (_vehiclePhysics != null)
					{
						_vehiclePhysics.EngineOn = false;
					}
					
				}

				if (value)
				{
					UpdateService.Instance.Updated += UpdateEngineSound;
				}
				else
				{
					UpdateService.Instance.Updated -= UpdateEngineSound;
				}
			}
		}

		/// <summary>
		/// Speed as a fraction of the maximum forward speed is tripled and wrapped into 0..1, so
		/// pitch climbs and drops back three times over the speed range. After the -0.5 shift the
		/// target lies in [-0.5, 0.5): at 0.4 of max speed, 1.2 wraps to 0.2 and gives -0.3. The
		/// pitch moves up by half the gap on each update but down by only 1%, and the volume rises
		/// with the pitch read before this update.
		/// </summary>
		private void UpdateEngineSound(GameTime gameTime)
		{
			var engineSoundPitch = SoundService.Instance.GetSoundPitch(_engineSoundName);
			var engineModPitch = (RealSpeed/_vehiclePhysics.MaxFwdSpeed);
			engineModPitch = (engineModPitch * 3) % 1;
			engineModPitch = MathHelper.Clamp(-0.5f + engineModPitch * 1, -1, 1);

			var deltaPitch = engineModPitch - engineSoundPitch;

			if (deltaPitch > 0)
			{
				SoundService.Instance.SetSoundPitch(_engineSoundName, engineSoundPitch + (deltaPitch)*0.5f);
			}
			else
			{
				SoundService.Instance.SetSoundPitch(_engineSoundName, engineSoundPitch + (deltaPitch) * 0.01f);
			}
			SoundService.Instance.SetSoundVolume(_engineSoundName, EngineVolume + engineSoundPitch / 5f);
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			// Enabling a player car starts the engine with its start sound if it was off, or just
			// the loop if it was already running; any other case only stops the engine sounds and
			// leaves the engine state alone.
			set
			{
				_isEnabled = value;
				if (_isEnabled && IsPlayerCar)
				{
					if (_vehiclePhysics.EngineOn == false)
					{
						_vehiclePhysics.EngineOn = true;
						PlayEngineSoundWithStart();
					}
					else
					{
						PlayEngineSound();	
					}
				}
				else
				{
					StopEngineSound();
				}
			}
		}

		public bool IsVisible
		{
			get { return _visual.IsVisible; }
			// Hiding the vehicle also disables its physics, so a hidden trailer no longer
			// simulates.
			set 
			{ 
				_visual.IsVisible = value;
				_vehiclePhysics.IsEnabled = value;
			}
		}

		public Bunch TrailerBunch { get { return _trailerBunch; } }

		private void RegisterCallbacks()
		{
			_placement.PositionChanged += PositionChanged;
			_placement.RotationChanged += RotationChanged;
		}

		private void UnregisterCallbacks()
		{
			_placement.PositionChanged -= PositionChanged;
			_placement.RotationChanged -= RotationChanged;
		}

		/// <summary>
		/// The placement is the source for the visual node's position and depth; the physics body
		/// is not read here.
		/// </summary>
		private void PositionChanged(Placement placement)
		{
			_visual.Node.Position = placement.Position;
			_visual.Node.Depth = placement.Depth;
		}

		private void RotationChanged(Placement placement)
		{
			_visual.Node.Rotation = placement.RotationInRadians;
		}

		/// <summary>
		/// Any Vehicle part already on the bunch is removed before the new one is added, so a bunch
		/// holds at most one.
		/// </summary>
		public static Vehicle CreateAndAddTo(Bunch bunch, Placement placement, CarData carData, VehicleVisual visual, VehiclePhysics vehiclePhysics, VehicleSmoke vehicleSmoke, Func<TimeSpan> timeFunc)
		{
			var vehicle = new Vehicle(placement, carData, visual, vehiclePhysics, vehicleSmoke, timeFunc);
			bunch.RemovePart<Vehicle>();
			bunch.AddPart(vehicle);
			return vehicle;
		}

		/// <summary>
		/// Expects the bunch to hold a Vehicle; callbacks and engine sounds are released before the
		/// part goes.
		/// </summary>
		public static void RemoveFrom(Bunch bunch)
		{
			var vehicle = bunch.GetPart<Vehicle>();
			vehicle.UnregisterCallbacks();
			vehicle.StopEngineSound();
			bunch.RemovePart<Vehicle>();
		}

		public override void Destroy()
		{
			StopEngineSound();
			UpdateService.Instance.Updated -= UpdateEngineSound;
		}

		/// <summary>
		/// Each state change first zeroes the front lights alpha and stops the idle lights
		/// animation, except for Stop. Brake turns the rear lights red and Reverse turns them
		/// white, while EngineOff hides the lights. Smoke is shown in every state but EngineOff,
		/// and the same state is passed to the trailer.
		/// </summary>
		public void OnPhysicsStateChange(MovementState state)
		{
			_visual.LightsAlpha = 0;
			if (state != MovementState.Stop)
			{
				_lightsAnimPlayer.Stop();
			}
			switch (state)
			{
				case MovementState.Brake:
					_visual.RearLightsColor = Color.Red;
					_visual.RearLightsAlpha = 1;
					break;
				case MovementState.Reverse:
					_visual.RearLightsColor = Color.White;
					_visual.RearLightsAlpha = 1;
					break;
				case MovementState.EngineOff:
					_visual.IsLightsVisible = false;
					break;
			}

			if (_smoke != null)
			{
				_smoke.Enabled = state != MovementState.EngineOff;
			}

			if (_trailerBunch != null)
			{
				_trailerBunch.GetPart<Vehicle>().OnPhysicsStateChange(state);
			}
		}

		/// <summary>
		/// Stop callback of the signal animation; the lights stay hidden afterwards if the engine
		/// is off.
		/// </summary>
		public void SignallingFinished()
		{
			_isSignalling = false;
			if (IsEngineOn == false)
			{
				_visual.IsLightsVisible = false;
			}
		}

		public void DoSignalling()
		{
			// Ignored while a signal is still running and for trailers; the flag is cleared again
			// in SignallingFinished.
			if (!_isSignalling && _carData.IsTrailer == false)
			{
				SoundService.Instance.PlaySound(_alarmSoundName, false);
				_visual.LightsColor = Color.Orange;
				GE.AnimationManager.Play(_signalAnimPlayer);
				_isSignalling = true;
			}
		}

		public LevelEntity GenerateCarEntity()
		{
			// The body's rotation is converted to degrees and its position multiplied by 20 for
			// the level entity.
			var levelEntity = new LevelEntity
			{
				Angle = MathHelper.ToDegrees(_vehiclePhysics.MainBody.Rotation),
				Position = _vehiclePhysics.MainBody.Position*20,
				Scale = 1,
				IsVisible = true,
				Name = CarName,
				ObjectName = CarName,
				Type = LevelEntityType.Car,
				Layer = LevelLayer.Backdrop
			};
			return levelEntity;
		}

		public void AddTrailer(string trailerName)
		{
			var data = DataService.Instance.Cars[trailerName];
			Body body = null;
			// If the name is not a car entry, it is treated as a named level object: that bunch
			// supplies the car data and the body to attach to.
			if (data == null)
			{
				var bunch = LevelNamedObjectsService.Instance.GetBunch(trailerName);
				var physics = bunch.GetPart<VehiclePhysics>();
				data = DataService.Instance.Cars[physics.CarData.Name];
				body = physics.MainBody;
			}
			
			// When a trailer is already attached, the new trailer entity is placed against that
			// trailer's body instead.
			var attachBody = _trailerBunch == null ? body : _trailerBunch.GetPart<VehiclePhysics>().MainBody;
			var entity = _vehiclePhysics.MakeTrailerEntity(data, attachBody);
			if (_trailerBunch != null)
			{
				_trailerBunch.GetPart<Vehicle>().IsVisible = false;
				RemoveTrailer();
			}
			entity.Layer = LevelLayer.Backdrop;
			entity.Name = "PlayerTrailer";
			// Drawn 10 depth units behind the tractor, and made a player car so it gets lights and
			// engine-state handling before the physics joint is made.
			_trailerBunch = CarClass.Create(data, entity, Placement.Depth + 10, _timeFunc);
			_trailerBunch.GetPart<Vehicle>().IsPlayerCar = true;
			_vehiclePhysics.AttachTrailer(_trailerBunch.GetPart<VehiclePhysics>(), data.TrailerOffset);
		}

		public void RemoveTrailer()
		{
			// Demoting the trailer stops its lights and engine, and ends its update subscription
			// before the physics link is removed.
			if (_trailerBunch != null)
			{
				_trailerBunch.GetPart<Vehicle>().IsVisible = false;
				_trailerBunch.GetPart<Vehicle>().IsPlayerCar = false;
				_vehiclePhysics.RemoveTrailer();
				_trailerBunch = null;
			}
		}

		private void OnInvulnerableStop()
		{
			IsInvulnerable = false;
			_visual.Alpha = 1;
		}

		private static Sounds.CarType GetCarType(string engineType)
		{
			switch (engineType)
			{
				case "LightCar":
					return Sounds.CarType.CarSedan;
				case "Jeep":
					return Sounds.CarType.Jeep;
				case "Moto":
					return Sounds.CarType.Motorcycle;
				case "GruzovikBenzin":
				case "FuraDiesel":
					return Sounds.CarType.Truck;
				case "Bus":
					return Sounds.CarType.Bus;
				case "Baggy":
					return Sounds.CarType.Buggy;
				case "Traktor":
					return Sounds.CarType.Tractor;
				default:
					// Engine types not listed use sedan sounds.
					return Sounds.CarType.CarSedan;
			}
		}

		private void SetSoundNames()
		{
			Sounds.CarType carType = GetCarType(_carData.EngineType);
			_engineSoundName = Sounds.Engine(carType);
			_engineStartSoundName = Sounds.EngineStart(carType);

			if (_carData.Type == "Middle")
			{
				_beepName = "beep/bus2";
			}
			else if (_carData.Type == "Baggy")
			{
				_beepName = "beep/car1";
			}
			else if (_carData.Type == "Moto")
			{
				_beepName = "beep/moto1";
			}
			else if (_carData.Type == "Heavy")
			{
				_beepName = "beep/truck1";
			}
			else if (_carData.Type == "Marine")
			{
				_beepName = "beep/truck2";
			}
			else
			{
				_beepName += "beep/car3";
			}

			// Light cars pick one of two traffic signals at random, and every vehicle picks one of
			// two alarms the same way.
			if (_carData.Type == "Light")
			{
				_trafficBeepName = random.Next(2) == 0 ? "signal1_1" : "signal1_2";
			}
			else if (_carData.Type == "Middle")
			{
				_trafficBeepName = "signal2_1";

			}
			else if (_carData.Type == "Heavy")
			{
				_trafficBeepName = "signal2_2";
			}
			else if (_carData.Type == "Moto")
			{
				_trafficBeepName = "signal3_1";
			}

			_alarmSoundName = random.Next(2) == 0 ? "alarm1" : "alarm2";
		}

		public void PlayEngineSoundWithStart()
		{
			var sound = SoundService.Instance;
			sound.PlaySound(_engineStartSoundName, false);
			// The entry is stored so StopEngineSound can cancel the loop if the car is stopped
			// during the start sound.
			_engineSoundStartSchedulerEntry = GE.SchedulerService.CallAfter(sound.GetSoundDuration(_engineStartSoundName), PlayEngineSound);
		}

		public void PlayEngineSound()
		{
			// The flag keeps the looping engine sound from being started twice.
			if (_isEngineSoundPlaying)
			{
				return;
			}
			_isEngineSoundPlaying = true;

			SoundService.Instance.PlaySound(_engineSoundName, true);
			SoundService.Instance.SetSoundVolume(_engineSoundName, EngineVolume);
		}

		public void StopEngineSound()
		{
			// The pending loop and the start sound are always cancelled; the loop is stopped only
			// if it was started.
			if (_engineSoundStartSchedulerEntry != null)
			{
				_engineSoundStartSchedulerEntry.Terminate();
			}

			SoundService.Instance.StopSound(_engineStartSoundName);

			if (_isEngineSoundPlaying == false)
			{
				return;
			}
			_isEngineSoundPlaying = false;

			SoundService.Instance.StopSound(_engineSoundName);
		}

		private string _engineSoundName;
		private string _engineStartSoundName;
		private Bunch _trailerBunch;
		private ScheduleEntry _engineSoundStartSchedulerEntry;
		private bool _isEngineSoundPlaying = false;

		public void PlayTrafficBeepSound()
		{
			if (_trafficBeepName.Length > 0)
			{
				SoundService.Instance.PlaySound(_trafficBeepName, false);
			}
		}

		/// <summary>
		/// The beep loops until StopBeep. The trailer only copies the flag so its DidBeepRecently
		/// agrees, and plays no sound of its own.
		/// </summary>
		public void PlayBeep()
		{
			_isBeeping = true;

			if (_trailerBunch != null)
			{
				var vehicle = _trailerBunch.GetPart<Vehicle>();
				vehicle._isBeeping = _isBeeping;
			}
			SoundService.Instance.PlaySound(_beepName, true);
		}

		/// <summary>
		/// Records the stop time that opens DidBeepRecently's 3-second window, and copies it to the
		/// trailer.
		/// </summary>
		public void StopBeep()
		{
			_isBeeping = false;
			if (_timeFunc != null)
			{
				_lastBeepTime = _timeFunc();
			}

			if (_trailerBunch != null)
			{
				var vehicle = _trailerBunch.GetPart<Vehicle>();
				vehicle._isBeeping = _isBeeping;
				vehicle._lastBeepTime = _lastBeepTime;
			}
			SoundService.Instance.StopSound(_beepName);
		}

		private string _beepName;
		private string _alarmSoundName;
		private Func<TimeSpan> _timeFunc;
		private bool _isBeeping;
		private ScheduleEntry _timerOnInvulnerableStop;
	}
}
