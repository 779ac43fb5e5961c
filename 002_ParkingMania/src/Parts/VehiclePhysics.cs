/*
 * Simulates one vehicle as a dynamic physics body whose polygon outline is split into convex
 * fixtures, with four virtual wheels placed from the car data. Each tick, PreUpdate samples the
 * wheel positions and velocities and applies a speed-capped impulse along the forward axis toward
 * the speed set by DesiredSpeedAmount. It then applies sideways wheel friction and updates
 * MovementState, raising StateChanged only when the state changes; PostUpdate copies the body pose
 * into the Placement. Pixel inputs are scaled by 0.05 into body units, and outputs by 20 back. A
 * vehicle can pull a trailer through a revolute joint, and an attached vehicle skips front-wheel
 * friction and state updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Render2D;
using FarseerPhysics;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;

namespace ParkingMania.Parts
{
    public class VehiclePhysics : PhysicsPartBase
    {
	    /// <summary>
	    /// Scales the sideways wheel friction force; it also sets the speed, 10 body units per
	    /// second, at which player steering starts to be reduced in PreUpdate.
	    /// </summary>
	    public const float FwdFrictionMul = 10.0f;

		private readonly Placement _placement;
		private readonly CarData _carData;
		private Body _vehicleBody;
		private RevoluteJoint _trailerJoint;
		private VehiclePhysics _attachedTrailer;
		/// <summary>
		/// Fixture density picked from the car type in CreatePhysics.
		/// </summary>
		private float _density;

		/// <summary>
		/// True while this vehicle hangs on another vehicle's trailer joint; it then gets no
		/// front-wheel friction and no state updates.
		/// </summary>
		private bool _isAttached;
		private float _maxEntitySpeedPxPerTick;
		/// <summary>
		/// Last state reported through StateChanged, compared against MovementState so the event
		/// fires only on a change.
		/// </summary>
		private MovementState _preMovementState;

		public VehiclePhysics() : base("vehiclePhysics")
		{
			// Braking is twice Acceleration, so 36 against 18 units of speed change per second.
			Acceleration = 18f;
			Braking = Acceleration * 2;
		}

		private void OnStateChanged()
		{
			StateChanged(MovementState);
		}

		/// <summary>
		/// Only reached through CreateAndAddTo; builds the body and fixtures, then starts with the
		/// engine off.
		/// </summary>
		private VehiclePhysics(Placement placement, CarData carData, LevelEntity entityData) : this()
		{
			_isAttached = false;
			_placement = placement;
			_carData = carData;
			CreatePhysics(entityData);
			MovementState = MovementState.EngineOff;
			_preMovementState = MovementState;
		}


		public float MaxFwdSpeed { get; private set; }
		/// <summary>
		/// Reverse is capped at half the forward speed, e.g. 15 forward gives 7.5 back.
		/// </summary>
		public float MaxBkwdSpeed { get { return MaxFwdSpeed * 0.5f; } }
		public float Acceleration { get; private set; }

		public float Braking { get; set; }

		public event Action<MovementState> StateChanged = _ => { };
		public MovementState MovementState { get; private set; }

		public List<Vector2> SimPoints { get; private set; }

		public override void Destroy()
		{
			DeletePhysics();
			base.Destroy();
		}

		private void CreatePhysics(LevelEntity entityData)
		{
			// The body starts disabled and is placed before its fixtures are attached.
			_vehicleBody = PhysicsService.Instance.CreateBody(BodyType.Dynamic);
			_vehicleBody.AngularDamping = 0.0f;
			_vehicleBody.LinearDamping = 0.0f;
			PhysicsService.Instance.SetBodyEnabled(_vehicleBody, false);

			ApplyEntityData(entityData);

			// Outline points are converted to simulation units and ear-clip partitioned into
			// convex pieces; pieces that are not convex or have no area are dropped before
			// fixtures are made.
			SimPoints = _carData.Points.Select(p=>ConvertUnits.ToSimUnits(p)).ToList();
			var triangles = Triangulate.ConvexPartition(new FarseerPhysics.Common.Vertices(SimPoints),
				TriangulationAlgorithm.Earclip, true, 0.001f);
			triangles = triangles.Where(v => v.IsConvex() && v.GetArea() > 0).ToList();


			 _density = 1f;

			// Density per car type: Moto, Tram and Train get 4, Util gets 3.5 and every other type
			// gets 1; a trailer then halves it, so a Util trailer gets 1.75.
			switch (_carData.Type)
			{
				case "Moto":
					_density = 4f;
					break;
				case "Util":
					_density = 3.5f;
					break;
				case "Tram":
					_density = 4f;
					break;
				case "Train":
					_density = 4f;
					break;
				default:
					_density = 1f;
					break;
			}

			if (_carData.IsTrailer)
			{
				_density *= 0.5f;
			}

			FixtureFactory.AttachCompoundPolygon(triangles, _density, _vehicleBody);

			// Setting this also derives MaxFwdSpeed.
			MaxEntitySpeedPxPerTick = _carData.Speed;

			_vehicleBody.Awake = false;
			_UpdateCollisionCategory();

		    // Wheel x offsets are the car data's pixel offsets times 0.05; a trailer mirrors its
		    // back axle to the front instead of using FrontOffset and FrontWidth. Widths below 10
		    // pixels are raised to 10, so a 40-pixel axle puts its wheels 1 unit either side of
		    // the centre of mass line.
		    var backOffset = _carData.BackOffset * 0.05f;
			var frontOffset = _carData.IsTrailer ? -backOffset : _carData.FrontOffset * 0.05f;
			var backWidth = Math.Max(_carData.BackWidth, 10);
			var frontWidth = Math.Max(_carData.IsTrailer ? _carData.BackWidth : _carData.FrontWidth, 10);

			var frontWheelsOffset = (frontWidth * 0.05f) / 2;
			var backWheelsOffset = (backWidth * 0.05f) / 2;
		
			var centerOfMassOffsetY = _vehicleBody.LocalCenter.Y;

			_wheelsModelPosInitial =
			    new []
			    {
					new Vector2(frontOffset, frontWheelsOffset + centerOfMassOffsetY),
                    new Vector2(frontOffset, -frontWheelsOffset + centerOfMassOffsetY),

                    new Vector2(backOffset, backWheelsOffset + centerOfMassOffsetY),
                    new Vector2(backOffset, -backWheelsOffset + centerOfMassOffsetY)
			    };

			// Distances from the centre of mass to a front and to a back wheel. Their ratio,
			// smaller over larger, is at most 1 and scales every friction force; distances 2 and 3
			// give 0.667.
			_distToFrontWheel = (_wheelsModelPosInitial[0] - _vehicleBody.LocalCenter).Length();
			_distToBackWheel = (_wheelsModelPosInitial[2] - _vehicleBody.LocalCenter).Length();
			_distToFrontAndBackWheelMinRatio = _distToFrontWheel <= _distToBackWheel
				? _distToFrontWheel / _distToBackWheel
				: _distToBackWheel / _distToFrontWheel;

			// Per-tick scratch arrays, refilled in PreUpdate for the four wheels in the order
			// front pair, then back pair.
			_wheelsWorldPosRotated = new Vector2[4];
			_calcedWheelSpeeds = new Vector2[4];
		}

		private Vector2[] _wheelsModelPosInitial;
		private Vector2[] _wheelsWorldPosRotated;
		private Vector2[] _calcedWheelSpeeds;
		private float _distToFrontWheel;
		private float _distToBackWheel;
		private float _distToFrontAndBackWheelMinRatio;

		/// <summary>
		/// Resets velocity and places the body from level data, with position in pixels and angle
		/// in degrees; visibility decides IsEnabled.
		/// </summary>
		public void ApplyEntityData(LevelEntity entityData)
		{
			if (entityData != null)
			{
				_vehicleBody.ResetDynamics();
				var pos = entityData.Position * 0.05f;
				_vehicleBody.SetTransformIgnoreContacts(ref pos, MathHelper.ToRadians(entityData.Angle));
				IsEnabled = entityData.IsVisible;
			}
			else
			{
				// With no data the part is disabled and the body is moved to a fixed position,
				// keeping its rotation.
				IsEnabled = false;
				Vector2 pos = new Vector2(54321000.0f);
				_vehicleBody.SetTransformIgnoreContacts(ref pos, _vehicleBody.Rotation);
			}
		}

		private void DeletePhysics()
		{
			PhysicsService.Instance.RemoveBody(_vehicleBody);
			RemoveTrailer();
		}

		public float MaxEntitySpeedPxPerTick
		{
			get { return _maxEntitySpeedPxPerTick; }
			set
			{
				_maxEntitySpeedPxPerTick = value;
				// Converts pixels per tick into body units per second at 60 ticks; 5 gives 5 * 60
				// * 0.05 = 15.
				MaxFwdSpeed = _maxEntitySpeedPxPerTick * 60 * 0.05f;
			}
		}

		public float WheelAngleInDegrees { get; set; }
		public float DesiredSpeedAmount { get; set; }

		public Vector2 FrontPosition
		{
			// Point FrontOffset pixels ahead of the body origin along its forward axis, in body
			// units.
			get { return _vehicleBody.Position + _vehicleBody.GetWorldVector(Vector2.UnitX) * (_carData.FrontOffset * 0.05f); }
		}

		public bool Attached
		{
			get { return _isAttached; }
			set
			{
				_isAttached = value;
			}
		}

		public bool IsPlayerCar
		{
			get { return _isPlayerCar; }
			set
			{
				if (_isPlayerCar == value)
				{
					return;
				}

				_isPlayerCar = value;
				// Player and traffic bodies may not sleep, so they keep being simulated while
				// still.
				_vehicleBody.SleepingAllowed = !value;
				_UpdateCollisionCategory();
			}
		}

		public bool IsTrafficCar
		{
			get { return _isTrafficCar; }
			set
			{
				if (_isTrafficCar == value)
				{
					return;
				}

				_isTrafficCar = value;

				_vehicleBody.SleepingAllowed = !value;

				_UpdateCollisionCategory();
			}
		}

		private void _UpdateCollisionCategory()
		{
			// Player takes precedence over traffic. Player bodies (Cat8) hit categories 9, 10, 11
			// and 13. Traffic bodies (Cat10) hit only Cat8. All others (Cat9) hit 8, 9 and 11, so
			// traffic bodies touch neither each other nor the other vehicles.
			if (_isPlayerCar)
			{
				_vehicleBody.CollisionCategories = Category.Cat8;
				_vehicleBody.CollidesWith = Category.Cat9 | Category.Cat10 | Category.Cat11 | Category.Cat13;
			}
			else if (_isTrafficCar)
			{
				_vehicleBody.CollisionCategories = Category.Cat10;
				_vehicleBody.CollidesWith = Category.Cat8;
			}
			else
			{
				_vehicleBody.CollisionCategories = Category.Cat9;
				_vehicleBody.CollidesWith = Category.Cat8 | Category.Cat9 | Category.Cat11;
			}
		}

		public CarData CarData { get { return _carData; } }

		public void SetTransformIgnoreContacts(Vector2 position, float angle)
		{
			_vehicleBody.SetTransformIgnoreContacts(ref position, angle);

			_placement.Position = position;
			_placement.RotationInRadians = angle;
		}

		public Vector2 Position { get { return _vehicleBody.Position; } }
		public float Rotation { get { return _vehicleBody.Rotation; } }

		/// <summary>
		/// Length and Width are the longer and the shorter image side in body units, whichever way
		/// the image is oriented.
		/// </summary>
		public float Length { get { return Math.Max(CarData.ImageRectangleWidth, CarData.ImageRectangleHeight)*0.05f; } }
		public float Width { get { return Math.Min(CarData.ImageRectangleWidth, CarData.ImageRectangleHeight)*0.05f; } }

		public bool EngineOn
		{
			get { return MovementState != MovementState.EngineOff; }
			set
			{
				// Switching off records the prior state, so the event fires only if the engine was
				// running; switching on always moves from EngineOff to Stop and fires.
				if (!value)
				{
					_preMovementState = MovementState;
					MovementState = MovementState.EngineOff;
				}
				else
				{
					_preMovementState = MovementState.EngineOff;
					MovementState = MovementState.Stop;
				}

				if (MovementState != _preMovementState)
				{
					OnStateChanged();
				}
			}
		}

		public static VehiclePhysics CreateAndAddTo(Bunch bunch, CarData carData, LevelEntity entityData, Placement placement)
		{
			// The bunch is stored in the body's UserData through Tag; any earlier VehiclePhysics
			// on the bunch is removed before this one is added.
			VehiclePhysics entity = new VehiclePhysics(placement, carData, entityData) { Tag = bunch };
			bunch.RemovePart<VehiclePhysics>();
			bunch.AddPart(entity);
			return entity;
		}

		public static void RemoveFrom(Bunch bunch)
		{
			// Deletes the body and any trailer joint before removing the part.
			VehiclePhysics part = bunch.GetPart<VehiclePhysics>();
			part.DeletePhysics();
			bunch.RemovePart<VehiclePhysics>();
		}

		public override void PreUpdate(GameTime time)
		{
			// Wheel points and their velocities are sampled once per tick from the current pose,
			// before any impulse or force is applied.
			for (int i = 0; i < 4; i++)
			{
				_wheelsWorldPosRotated[i] = _vehicleBody.GetWorldPoint(_wheelsModelPosInitial[i]);
			}

			for (int i = 0; i < 4; i++)
			{
				_calcedWheelSpeeds[i] = _vehicleBody.GetLinearVelocityFromLocalPoint(_wheelsModelPosInitial[i]);
			}

			var carDirection = _vehicleBody.GetWorldVector(Vector2.UnitX);
			float currentSpeed = Vector2.Dot(_vehicleBody.LinearVelocity, carDirection);
			// DesiredSpeedAmount is a signed fraction of the top speed for its direction: with
			// MaxFwdSpeed 15, 0.5 gives 7.5 forward and -1 gives -7.5.
			float desiredSpeed = (DesiredSpeedAmount >= 0 ? MaxFwdSpeed : MaxBkwdSpeed)*DesiredSpeedAmount;
		    // Drive impulses are skipped only for a body that is both the player car and a
		    // trailer.
		    var isTrailer = _isPlayerCar && _carData.IsTrailer;
            
            if (!isTrailer) 
			    _ApplyBrakeOrAcceleration(carDirection, currentSpeed, desiredSpeed);


			// Friction is skipped when the body is completely still.
			var isVelocity = _vehicleBody.AngularVelocity != 0 || _vehicleBody.LinearVelocity != Vector2.Zero;

		    if (isVelocity)
		    {
                if (!_isAttached)
                {
                    float wheelAngle = WheelAngleInDegrees;
                    if (IsPlayerCar)
                    {
                        // Steering shrinks with speed. The ratio 0.05 * speed - 0.5 is clamped to
                        // 0..1, so it is 0 up to speed 10 and 1 from 30. It is eased as 0.6 r² +
                        // 0.4 r and used to blend toward 40 percent of the angle: speed 20 gives r
                        // 0.5, blend 0.35 and 79 percent of the requested wheel angle.
                        var speed = _vehicleBody.LinearVelocity.Length();
                        float k1 = 0.05f;
                        float b1 = -k1 * FwdFrictionMul;
                        var maxWheelAngleRatio = k1 * speed + b1;
                        maxWheelAngleRatio = MathHelper.Clamp(maxWheelAngleRatio, 0, 1);

                        var coef = 0.6f;
                        var lerp = (float)(coef * maxWheelAngleRatio * maxWheelAngleRatio + (1 - coef) * maxWheelAngleRatio);

                        wheelAngle = MathHelper.Lerp(WheelAngleInDegrees, WheelAngleInDegrees*0.40f, lerp);
                    }

                    ApplyWheelOrthoFriction(_wheelsWorldPosRotated[0], _calcedWheelSpeeds[0], wheelAngle, _distToFrontWheel, false);
                    ApplyWheelOrthoFriction(_wheelsWorldPosRotated[1], _calcedWheelSpeeds[1], wheelAngle, _distToFrontWheel, true);
                }
                
                // Back wheels always resist sideways motion with zero steering angle, even on an
                // attached vehicle.
                ApplyWheelOrthoFriction(_wheelsWorldPosRotated[2], _calcedWheelSpeeds[2], 0, _distToBackWheel, false);
				ApplyWheelOrthoFriction(_wheelsWorldPosRotated[3], _calcedWheelSpeeds[3], 0, _distToBackWheel, true);
			}

			_UpdateMovementState(carDirection, currentSpeed, desiredSpeed);
		}

        public override void PostUpdate()
        {
            // Body units are scaled back by 20 into the placement.
            _placement.Position = _vehicleBody.Position * 20f;
            _placement.RotationInRadians = _vehicleBody.Rotation;
        }

	    public override Body MainBody { get { return _vehicleBody; } }

        private bool _isPlayerCar;
        private bool _isTrafficCar;

		public object Tag
		{
			get { return _vehicleBody.UserData; }
			set { _vehicleBody.UserData = value; }
		}

		public void RemoveTrailer()
		{
			// Clears the attached flag on this vehicle and on the trailer, but only when a joint
			// exists.
			if (_trailerJoint != null)
			{
				PhysicsService.Instance.RemoveJoint(_trailerJoint);
				_trailerJoint = null;
				Attached = false;
				if (_attachedTrailer != null)
				{
					_attachedTrailer.Attached = false;
					_attachedTrailer = null;
				}
			}
		}

		public void AttachTrailer(VehiclePhysics trailerPhysics, int trailerOffset)
		{
			// The joint anchor lies trailerOffset pixels along the trailer's forward axis from its
			// position. The limits allow 90 degrees either way around the current relative angle;
			// a relative angle of 0.2 gives -1.37 to 1.77 radians.
			var trailerPos = trailerPhysics.MainBody.Position;
			var trailerDirection = trailerPhysics.MainBody.GetWorldVector(Vector2.UnitX);
			var initialAngleOffset = _vehicleBody.Rotation - trailerPhysics.MainBody.Rotation;
			trailerPos += trailerDirection * trailerOffset * 0.05f;

			_trailerJoint = PhysicsService.Instance.CreateRevoluteJoint(_vehicleBody, trailerPhysics.MainBody, trailerPhysics.MainBody.GetLocalPoint(trailerPos));

			_trailerJoint.LowerLimit = -MathHelper.PiOver2 + initialAngleOffset;
			_trailerJoint.UpperLimit = MathHelper.PiOver2 + initialAngleOffset;
			_trailerJoint.LimitEnabled = true;

			trailerPhysics.Attached = true;
			_attachedTrailer = trailerPhysics;
		}

		private float MakeOneRoundAngle(float angle)
		{
			// Maps any angle into 0..2π; -π/2 becomes 3π/2.
			angle = MathHelper.WrapAngle(angle);

			if (angle < 0)
			{
				angle += MathHelper.TwoPi;
			}

			return angle;
		}

		private void _SetBodyRotationIgnoreContacts(Body body, float angle)
		{
			// Changes only the angle, keeping the position.
			var pos = body.Position;
			body.SetTransformIgnoreContacts(ref pos, angle);
		}

		/// <summary>
		/// Builds level data for a trailer hitched behind this vehicle. Both bodies are first
		/// turned to their normalised angle so that the difference wraps cleanly. The trailer angle
		/// is this rotation minus the wrapped difference, or this rotation when there is no old
		/// trailer. The position, in pixels, is this vehicle's position plus its own TrailerOffset
		/// along its axis, minus the trailer's TrailerOffset along the old trailer's axis.
		/// </summary>
		public LevelEntity MakeTrailerEntity(CarData trailerData, Body oldTrailerBody)
		{
			_SetBodyRotationIgnoreContacts(_vehicleBody, MakeOneRoundAngle(_vehicleBody.Rotation));

			var angle = _vehicleBody.Rotation;
			var xAxis = _vehicleBody.GetWorldVector(Vector2.UnitX);
			var oldTrXAxis = xAxis;

			if (oldTrailerBody != null)
			{
				oldTrXAxis = oldTrailerBody.GetWorldVector(Vector2.UnitX);

				_SetBodyRotationIgnoreContacts(oldTrailerBody, MakeOneRoundAngle(oldTrailerBody.Rotation));
				float diffAngle = _vehicleBody.Rotation - oldTrailerBody.Rotation;
				diffAngle = MathHelper.WrapAngle(diffAngle);

				angle = _vehicleBody.Rotation - diffAngle;
			}

			var entity = new LevelEntity()
			{
				Angle = MathHelper.ToDegrees(angle),
                Position = _vehicleBody.Position * 20f + xAxis * _carData.TrailerOffset - oldTrXAxis * trailerData.TrailerOffset,
				Scale = 1.0f,
				IsVisible = true,
				ObjectName = trailerData.Name,
				Type = LevelEntityType.Trailer
			};

			return entity;
		}

		private void _ApplyBrakeOrAcceleration(Vector2 direction, float currentSpeed, float desiredSpeed)
		{
			// Braking is used when the desired speed has the opposite sign, or a magnitude no
			// larger than the current speed; otherwise Acceleration is used. The change is capped
			// to that rate over one 1/60 s tick: current 10 and desired 15 give a step of 18 / 60
			// = 0.3, while desired 0 gives -36 / 60 = -0.6.
			var speedDiff = desiredSpeed - currentSpeed;
			float accOrBrake;

			if (desiredSpeed * currentSpeed < 0 || Math.Abs(desiredSpeed) <= Math.Abs(currentSpeed))
			{
				accOrBrake = Math.Sign(speedDiff) * Braking;
			}
			else
			{
				accOrBrake = Math.Sign(speedDiff) * Acceleration;
			}

			var maxChange = accOrBrake * (1f / 60f);

			float diff = speedDiff;
			if (Math.Abs(diff) > Math.Abs(maxChange))
			{
				diff = maxChange;
			}

			float mass;
		    // The impulse is the speed step times mass, so without a trailer it changes velocity
		    // by exactly that step; with a trailer the mass is the joint's BodyA mass plus half of
		    // BodyB's.
		    if (_trailerJoint == null)
		        mass = diff * _vehicleBody.Mass;
		    else
		        mass = diff * (_trailerJoint.BodyA.Mass + _trailerJoint.BodyB.Mass * 0.5f);

			_vehicleBody.ApplyLinearImpulse(direction * mass);
		}

		private void ApplyWheelOrthoFriction(Vector2 position, Vector2 speed, float angle, float distFromCenterOfMass, bool isLeft)
		{
			// Wheel heading is the body rotation plus the steering angle. isLeft picks the right
			// or left perpendicular, but the projection and the direction flip together, so the
			// force is the same either way.
			angle = _vehicleBody.Rotation + MathHelper.ToRadians(angle);

			Vector2 angleAsVector;

			if (isLeft)
			{
				angleAsVector = new Vector2((float)Math.Cos(angle - MathHelper.PiOver2), (float)Math.Sin(angle - MathHelper.PiOver2));
			}
			else
			{
				angleAsVector = new Vector2((float)Math.Cos(angle + MathHelper.PiOver2), (float)Math.Sin(angle + MathHelper.PiOver2));
			}

			// The force opposes the wheel's sideways velocity, scaled by body mass, FwdFrictionMul
			// and the wheel-distance ratio; applied at the wheel, it also turns the body.
			var dot = Vector2.Dot(speed, angleAsVector);
			var orthoSpeed = angleAsVector * (-dot * _vehicleBody.Mass * FwdFrictionMul);
			orthoSpeed *= _distToFrontAndBackWheelMinRatio;


		    _vehicleBody.ApplyForce(orthoSpeed, position);

        }

		private void _UpdateMovementState(Vector2 direction, float currentSpeed, float desiredSpeed)
		{
			// Runs only while not attached, and while the engine is on or input is nonzero. Order
			// matters: speed within 0.01 of zero is Stop, negative is Reverse, and catching up or
			// holding is Forward. Brake needs the desired speed at least 0.45 below the current
			// one, so current 10 with desired 9.7 stays Forward, while desired 9 is Brake.
			if (!_isAttached)
			{
				if (MovementState != MovementState.EngineOff || DesiredSpeedAmount != 0)
				{
					if (Math.Abs(currentSpeed) <= 0.01f)
					{
						MovementState = MovementState.Stop;
					}
					else if (currentSpeed < 0)
					{
						MovementState = MovementState.Reverse;
					}
					else if (desiredSpeed >= currentSpeed)
					{
						MovementState = MovementState.Forward;
					}
					else if (currentSpeed - desiredSpeed >= 0.45f)
					{
						MovementState = MovementState.Brake;
					}
					else
					{
						MovementState = MovementState.Forward;
					}

					if (_preMovementState != MovementState)
					{
						_preMovementState = MovementState;
						OnStateChanged();
					}
				}
			}
		}

		public bool IsPointBehind(Vector2 point)
		{
			// True when the point lies behind the front point, or less than 0.1 body units ahead
			// of it along the forward axis.
			var forvardDir = MainBody.GetWorldVector(Vector2.UnitX);
			var offsetPos = FrontPosition;
			var rVec = point - offsetPos;
			var dot = 0f;
			Vector2.Dot(ref forvardDir, ref rVec, out dot);
			return dot <= 0.1f;
		}

		public float CurrentSpeedAmount
		{
			get
			{
				// Signed fraction of the top speed for the current direction; -3.75 with
				// MaxBkwdSpeed 7.5 gives -0.5.
				var carDirection = _vehicleBody.GetWorldVector(Vector2.UnitX);
				float currentSpeed = Vector2.Dot(_vehicleBody.LinearVelocity, carDirection);
				var maxSpeed = currentSpeed >= 0 ? MaxFwdSpeed : MaxBkwdSpeed;
				return currentSpeed/maxSpeed;
			}
		}
	}
}
