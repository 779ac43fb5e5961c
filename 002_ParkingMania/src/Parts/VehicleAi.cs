/*
 * Drives a traffic vehicle along a path of waypoints: it steers toward the current point and sets
 * throttle from how close the nearest obstacle ahead is. Obstacle distance comes from one of two
 * sources. FindObstaclesByRaycasts fans rays out from the car's front. When
 * TrafficService.UseSensorsInsteadOfRaycasts is set, the nested SensorContext supplies it instead;
 * PlaceSensor positions that sensor and OnSensorCollision feeds it. Both sources write the shared
 * _distanceToObstacleFraction and _obstacleType, which Update reads on each call before it
 * advances the waypoint and turns the wheels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixrivan.Engine.Components;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ParkingMania.Services;
using ParkingMania.Services.Physics;

namespace ParkingMania.Parts
{
	class VehicleAi : PartBase
	{
		public Path Path
		{
			get; private set;
		}
		/// <summary>
		/// Length of each obstacle ray in the body-local units used by FindObstaclesByRaycasts.
		/// Because it is a public static field, changing it affects every instance.
		/// </summary>
		public static float MaximumDistance = 6f;
		private const int MaxWheelAngle = 40;
		private const float AvgSpeedPxPerTick = 2.5f;
		private const float WaypointRadius = 2f; // px
		/// <summary>
		/// Bounds for _reverseLength, the slack allowed past the closest approach to a waypoint
		/// before reversing stops or the car is flagged as past its last point.
		/// </summary>
		private const float MinReverseLength = 2.5f;
		private const float MaxReverseLength = 4f;
		public const float OuterRayAngle = MathHelper.Pi / 24; // 7.5 degrees
		/// <summary>
		/// Pulls the ray and sensor origins back from the front edge by this amount.
		/// </summary>
		private const float ShiftIn = 1f; // px
		private bool _isLastPoint;
		private readonly VehiclePhysics _vehiclePhysics;
		private readonly Vehicle _vehicle;
		private static Random _staticRandom = new Random();
		private Vector2 _point;
		ObstacleType _obstacleType;
		/// <summary>
		/// Hit fraction of the ray being cast. It is reset to 1 before each cast, so 1 means no
		/// relevant hit.
		/// </summary>
		private float _oneRayFraction;
		/// <summary>
		/// 0 means the obstacle is at the car and 1 means nothing is in range. The initial 0.75
		/// applies until the first scan or sensor reading.
		/// </summary>
		private float _distanceToObstacleFraction = 0.75f;
		/// <summary>
		/// Product of the hit fractions of the rays cast so far in one scan. It also shortens each
		/// later ray.
		/// </summary>
		private float _allRaysFraction;
		/// <summary>
		/// Closest distance to the current waypoint seen since it became current, used as the
		/// baseline for overshoot checks.
		/// </summary>
		private float _waypointDistance;
		private float _reverseLength;
		/// <summary>
		/// Armed when throttle exceeds 0.5. It is spent by a single beep when stopping for a calm
		/// player car.
		/// </summary>
		private bool _beepReady;

        private SensorContext _sensorContext;

		/// <summary>
		/// Caps speed at AvgSpeedPxPerTick, then adds jitter in [-0.5, 0.5), so a fast car ends up
		/// between 2.0 and 3.0. Reverse length is the image width times 0.05, clamped: width 60
		/// gives 3, and width 100 gives 5, which is clamped to 4.
		/// </summary>
		private VehicleAi(Vehicle vehicle) : base("vehicleai")
		{
			_vehicle = vehicle;
			_vehiclePhysics = vehicle.Physics;
			if (_vehiclePhysics.MaxEntitySpeedPxPerTick > AvgSpeedPxPerTick)
			{
				_vehiclePhysics.MaxEntitySpeedPxPerTick = AvgSpeedPxPerTick;
			}
			_reverseLength = _vehiclePhysics.CarData.ImageRectangleWidth * 0.05f;
			if (_reverseLength < MinReverseLength)
			{
				_reverseLength = MinReverseLength;
			}
			if (_reverseLength > MaxReverseLength)
			{
				_reverseLength = MaxReverseLength;
			}
			_vehiclePhysics.MaxEntitySpeedPxPerTick += (float) (_staticRandom.NextDouble() - 0.5);
			vehicle.IsTrafficCar = true;

            _sensorContext = new SensorContext(this);
		}

		public static VehicleAi CreateAndAddTo(Bunch bunch, Vehicle vehicle)
		{
			var part = new VehicleAi(vehicle);
			bunch.AddPart(part);
			return part;
		}

		
		/// <summary>
		/// With _waypointDistance at 0, UpdateWaypoint never lowers it, so the overshoot checks
		/// measure from the point itself until the next waypoint is taken.
		/// </summary>
		public void SetPathAndPoint(Path path, Vector2 point)
		{
			Path = path;
			_point = point;

			_isLastPoint = false;
			_waypointDistance = 0;
		}

		public static void RemoveFrom(Bunch bunch)
		{
			bunch.RemovePart<VehicleAi>();
		}

		public bool IsAtLastPoint
		{
			get { return _isLastPoint; }
		}

		/// <summary>
		/// Resets both fractions to 1, then casts rays from the front corners and centre along the
		/// wheel direction. Since each ray is shortened by earlier hits, the final fraction is the
		/// product of all hits.
		/// </summary>
		public void FindObstaclesByRaycasts()
		{
            _distanceToObstacleFraction = _allRaysFraction = 1f;

			// Image size is scaled by 0.05 into body-local units. A 60 by 30 image gives front
			// corners at (0.5, ±0.75), because 3/2 - ShiftIn = 0.5.
			var right = _vehiclePhysics.CarData.ImageRectangleWidth * 0.05f;
			var bottom = _vehiclePhysics.CarData.ImageRectangleHeight * 0.05f;

			var frontLeft = new Vector2(right / 2 - ShiftIn, -bottom / 2);
			var frontRight = new Vector2(right / 2 - ShiftIn, bottom / 2);
			var frontCenter = new Vector2(right / 2 - ShiftIn, 0);

			var wheelAngle = MathHelper.ToRadians(_vehiclePhysics.WheelAngleInDegrees);

			// Unit direction at the wheel angle in body space. GetWorldPoint in RayCast later
			// applies the body's own rotation.
			var vector = Vector2.One;
			vector.X = (float)Math.Cos(wheelAngle);
			vector.Y = (float)Math.Sin(wheelAngle);

			var leftRayTarget = frontLeft + vector * MaximumDistance;
			var rightRayTarget = frontRight + vector * MaximumDistance;
			var centerRayTarget = frontCenter + vector * MaximumDistance;

			vector.X = (float)Math.Cos(wheelAngle - OuterRayAngle);
			vector.Y = (float)Math.Sin(wheelAngle - OuterRayAngle);
			var outerLeftRayTarget = frontLeft + vector * MaximumDistance;

			vector.X = (float)Math.Cos(wheelAngle + MathHelper.Pi / 16);
			vector.Y = (float)Math.Sin(wheelAngle + MathHelper.Pi / 16);
			var outerRightRayTarget = frontRight + vector * MaximumDistance;

			var body = _vehiclePhysics.MainBody;
			RayCast(body, frontCenter, centerRayTarget);
			RayCast(body, frontLeft, leftRayTarget);
			RayCast(body, frontRight, rightRayTarget);

			// Trams and trains cast only the three straight rays. Other vehicles also cast
			// crossing rays toward the centre target and two outward-angled rays.
			if (_vehiclePhysics.CarData.Type != "Tram" && _vehiclePhysics.CarData.Type != "Train")
			{
				RayCast(body, frontLeft, centerRayTarget);
				RayCast(body, frontRight, centerRayTarget);
				RayCast(body, frontLeft, outerLeftRayTarget);
				RayCast(body, frontRight, outerRightRayTarget);
			}
		}


		/// <summary>
		/// The ray is cut to _allRaysFraction of its length, so its hit fraction is relative to the
		/// shortened ray. Multiplying keeps the total relative to the full length: hits at 0.5 on
		/// two rays give 0.25.
		/// </summary>
		private void RayCast(Body body, Vector2 localPointFrom, Vector2 localPointTo)
		{
			localPointFrom = body.GetWorldPoint(localPointFrom);
			localPointTo = body.GetWorldPoint(localPointTo);
			localPointTo = Vector2.Lerp(localPointFrom, localPointTo, _allRaysFraction);
			_oneRayFraction = 1;
			// The callback returns -1 to skip a fixture and the hit fraction to clip the ray
			// there. Later reports are then nearer, so _oneRayFraction ends as the nearest
			// relevant hit.
			PhysicsService.Instance.WorldRayCast(_OnRayCastCallback, localPointFrom, localPointTo);
			_allRaysFraction *= _oneRayFraction;
			_distanceToObstacleFraction = _allRaysFraction;
		}

		public void Update()
		{
            _ControlVehicle();
		}

		/// <summary>
		/// Sets the sensor at the front centre, converted to simulation units, facing body rotation
		/// plus wheel angle plus the shared right shift.
		/// </summary>
		internal void PlaceSensor(Body sensor)
		{
			var vehicle = _vehicle;

			var shift = new Vector2(
				ConvertUnits.ToSimUnits(vehicle.CarData.ImageRectangleWidth) / 2 - ShiftIn, 0);
			var location = _vehiclePhysics.MainBody.GetWorldPoint(shift);

			var angle = _vehiclePhysics.MainBody.Rotation + MathHelper.ToRadians(_vehiclePhysics.WheelAngleInDegrees)
					+ TrafficService.SensorAngleRightShift;
            
            _sensorContext.Init(sensor, location, angle);
		}

        internal void RemoveSensor()
        {
            _sensorContext.RemoveSensor();
        }

        /// <summary>
        /// KnownBodies makes each body count once per placement; Init pre-adds the car's own body
        /// so it is skipped. The other body's UserData is expected to be a Bunch. The method
        /// returns true in every path.
        /// </summary>
        internal bool OnSensorCollision(Body otherBody)
        {
            if (_sensorContext.KnownBodies.Contains(otherBody))
                return true;
            _sensorContext.KnownBodies.Add(otherBody);

            var otherBunch = (otherBody.UserData as Bunch);

            var otherVehicle = otherBunch.GetPart<Vehicle>();
            if (otherVehicle != null)
            {
                var type = _GetObstacleTypeForVehicle(otherVehicle);
                _sensorContext.OnCollision(otherBody, type);
                return true;
            }

            var trafficLight = otherBunch.GetPart<TrafficLight>();
            if (trafficLight != null && IsTrafficLightObstacle(trafficLight))
            {
                _sensorContext.OnCollision(otherBody, ObstacleType.TrafficLight);
                return true;
            }

            return true;
        }

		/// <summary>
		/// Ignores the car's own body, bodies without a Bunch, vehicles that are neither player nor
		/// traffic cars, and traffic lights that do not block this car.
		/// </summary>
		private float _OnRayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
		{
			if (fixture.Body == _vehiclePhysics.MainBody)
				return -1f;
			var otherBunchObject = fixture.Body.UserData as Bunch;
			if (otherBunchObject == null)
				return -1f;
			var otherVehicle = otherBunchObject.GetPart<Vehicle>();
			if (otherVehicle != null)
			{
				if (!otherVehicle.IsPlayerCar && !otherVehicle.IsTrafficCar)
					return -1f;
				_oneRayFraction = fraction;
				_obstacleType = _GetObstacleTypeForVehicle(otherVehicle);
				return fraction;
			}

			var trafficLight = otherBunchObject.GetPart<TrafficLight>();
			if (trafficLight != null)
			{
				if (IsTrafficLightObstacle(trafficLight))
				{
					_oneRayFraction = fraction;
					_obstacleType = ObstacleType.TrafficLight;
					return fraction;
				}
				return -1f;
			}
			return -1f;
		}

		/// <summary>
		/// Checks run in order, so the traffic flag wins over the trailer flag, and the trailer
		/// flag wins over a recent beep.
		/// </summary>
		private ObstacleType _GetObstacleTypeForVehicle(Vehicle vehicle)
		{
			ObstacleType type;
			if (vehicle.IsTrafficCar)
				type = ObstacleType.TrafficCar;
            else if (vehicle.CarData.IsTrailer)
                type = ObstacleType.PlayerTrailer;
			else if (vehicle.DidBeepRecently)
				type = ObstacleType.AngryPlayerCar;
			else
				type = ObstacleType.CalmPlayerCar;
			return type;
		}

		/// <summary>
		/// A light that is not green blocks only when the car heading is within 30 degrees of the
		/// light's rotation minus 90 degrees. With the light at 0 and the car at -π/2 the angle is
		/// 0, so the light blocks; with the car at 0 the angle is 90 degrees, so it does not.
		/// </summary>
		private bool IsTrafficLightObstacle(TrafficLight trafficLight)
		{
			if (trafficLight.IsGreen)
				return false;
			var angle = _vehicle.Rotation - trafficLight.Rotation + MathHelper.PiOver2;
			angle = MathHelper.WrapAngle(angle);
			return Math.Abs(angle) < MathHelper.ToRadians(30); // RedLightAngle
		}


		private void _ControlVehicle()
		{
            if (TrafficService.UseSensorsInsteadOfRaycasts)
            {
                const float MinSensorDist = 1f;
                const float MaxSensorDist = 5.6f;

                // Maps sensor distance 1 to 5.6 onto 0 to 1. For example, 3.3 gives (3.3 - 1) /
                // 4.6 = 0.5, so the car coasts. Before any hit the distance equals the sensor
                // range.
                _distanceToObstacleFraction = (_sensorContext.DistanceToObstacleBySensor - MinSensorDist) / (MaxSensorDist - MinSensorDist);
                _distanceToObstacleFraction = MathHelper.Clamp(_distanceToObstacleFraction, 0f, 1f);
            }
            
            var throttle = 0f;
		    // Throttle bands: 1 gives full throttle; 0.7 to 1 gives 0 to 0.3; 0.5 to 0.7 gives 0;
		    // below 0.5 the car reverses from -0.5 to 0 (0.2 gives -0.3). The exception is a calm
		    // player car, where the car stays at 0 and beeps once.
		    if (_distanceToObstacleFraction >= 1)
		    {
		        throttle = 1;
		    }
		    else if (_distanceToObstacleFraction >= 0.7)
		    {
		        throttle = _distanceToObstacleFraction - 0.7f;
		    }
		    else if (_distanceToObstacleFraction >= 0.5)
		    {
                throttle = 0.0f;
		    }
            else
            {
                var isCalmPlayerCar = _obstacleType == ObstacleType.CalmPlayerCar;
                if (!isCalmPlayerCar)
                {
                    throttle =-0.5f + _distanceToObstacleFraction;
                }
                else
                {
                    if (_beepReady)
                    {
                        _vehicle.PlayTrafficBeepSound();
                        _beepReady = false;
                    }
                    // full stop
                }
            }

		    _vehicle.Throttle = throttle;

			// Of the bands above, only full throttle exceeds 0.5, so the beep re-arms only after
			// the path is fully clear.
			if (_vehicle.Throttle > 0.5f)
			{
				_beepReady = true;
			}
			UpdateWaypoint();
			RotateWheels();

			var position = _vehiclePhysics.FrontPosition;
			var distanceToPoint = (_point - position).Length();
			// Stops reversing once the car is more than _reverseLength beyond its closest
			// approach. With a reverse length of 3 and a waypoint distance of 1, reversing stops
			// beyond 4.
			if (distanceToPoint > _waypointDistance + _reverseLength && _vehicle.Throttle < 0)
			{
				_vehicle.Throttle = 0;
			}

			// Moving forward more than twice the reverse length past the closest approach (beyond
			// 7 in the same example) marks the path as finished.
			if (distanceToPoint > _waypointDistance + _reverseLength * 2 && _vehicle.Throttle > 0)
			{
				_isLastPoint = true;
			}
		}

		/// <summary>
		/// Finds the heading error to the waypoint, wraps it and clamps it to ±45 degrees, then
		/// normalizes it to [-1, 1]. When moving backward it is halved and mirrored: π/6 gives
		/// 0.667 going forward and -0.333 in reverse.
		/// </summary>
		private void RotateWheels()
		{
			if (_isLastPoint)
			{
				_vehicle.WheelAngle = 0;
				return;
			}
			var from = _vehiclePhysics.FrontPosition;
			var diff = _point - @from;
			var angle = (float)Math.Atan2(diff.Y, diff.X) - _vehicle.Rotation;
			angle = MathHelper.WrapAngle(angle);
			angle = MathHelper.Clamp(angle, -MathHelper.Pi / 4, MathHelper.Pi / 4);
			var forwardSpeed =
				Vector2.Dot(_vehiclePhysics.MainBody.LinearVelocity, _vehiclePhysics.MainBody.GetWorldVector(Vector2.UnitX));
			if (forwardSpeed < 0)
			{
				angle = -angle / 2;
			}
			_vehicle.WheelAngle = angle / (MathHelper.Pi / 4);
		}


		/// <summary>
		/// Moves to the next point while the current one is within WaypointRadius and behind the
		/// car, so several points can be skipped in one call. _point must be an element of
		/// Path.Points for IndexOf to find it.
		/// </summary>
		private void UpdateWaypoint()
		{
			var from = _vehiclePhysics.FrontPosition;

			var diff = _point - from;
			float length = diff.Length();
			if (_waypointDistance > length)
			{
				_waypointDistance = length;
			}
			while (length < WaypointRadius && _vehiclePhysics.IsPointBehind(_point))
			{
				var count = Path.Points.Count();
				var index = Path.Points.IndexOf(_point);
				if (index == count - 1)
				{
					_isLastPoint = true;
					return;
				}
				_point = Path.Points[index + 1];
				length = (_point - from).Length();
				_waypointDistance = length;
			}
		}

        /// <summary>
        /// Holds one sensor placement's state, tracking the smallest angle-weighted squared
        /// distance to any obstacle point inside the sensor sector.
        /// </summary>
        class SensorContext
        {
            VehicleAi _ai;
            float _lookAngle;
            public Body Sensor;
            public Vector2 SensorWorldPos;
            /// <summary>
            /// Starts at the squared SensorRange in Init and only decreases, through _TryPoint.
            /// </summary>
            float _minDistSquared;

            public float DistanceToObstacleBySensor { get { return (float) Math.Sqrt(_minDistSquared); } }

            public List<Body> KnownBodies = new List<Body>(2);

            public SensorContext(VehicleAi ai)
            {
                _ai = ai;
            }

            /// <summary>
            /// Sets the sensor's UserData to the owning vehicle, resets the nearest distance to the
            /// full range, and seeds KnownBodies with the car's own body.
            /// </summary>
            public void Init(Body sensor, Vector2 sensorWorldPos, float sensorWorldAngle)
            {
                Sensor = sensor;
                sensor.UserData = _ai._vehicle;
                SensorWorldPos = sensorWorldPos;
                sensor.SetTransform(sensorWorldPos, sensorWorldAngle);
                _minDistSquared = TrafficService.SensorRange*TrafficService.SensorRange;
                _lookAngle = _ai._vehiclePhysics.Rotation + MathHelper.ToRadians(_ai._vehiclePhysics.WheelAngleInDegrees) + TrafficService.SensorAngleRightShift;
                KnownBodies.Clear();
                KnownBodies.Add(_ai._vehiclePhysics.MainBody);
            }

            public void RemoveSensor()
            {
                Sensor.UserData = null;
                Sensor = null;
            }

            List<Vector2> _worldPoints = new List<Vector2>();

            /// <summary>
            /// Transforms the other body's SimPoints into world space, finds the vertex nearest the
            /// sensor, and tests it, its two neighbours and the two edges between them. At least
            /// one point is required.
            /// </summary>
            internal void OnCollision(Body otherBody, ObstacleType obstacleType)
            {
                var otherBunch = otherBody.UserData as Bunch;

                List<Vector2> localPoints;
                
                if (obstacleType == ObstacleType.TrafficLight)
                {
                    var trafficPhysics = otherBunch.GetPart<TrafficLightPhysics>();
                    localPoints = trafficPhysics.SimPoints;
                } else
                {
                    var vehiclePhysics = otherBunch.GetPart<VehiclePhysics>();
                    localPoints = vehiclePhysics.SimPoints;
                }

                _worldPoints.Clear();
                for (int i = 0; i < localPoints.Count; i++)
                {
                    _worldPoints.Add(otherBody.GetWorldPoint(localPoints[i]));
                }

                var minPos = 0;
                float minDistSquared = (_worldPoints[0] - SensorWorldPos).LengthSquared();

                for (int i = 1; i < _worldPoints.Count; i++)
                {
                    var distSquared = (_worldPoints[i] - SensorWorldPos).LengthSquared();
                    if (distSquared < minDistSquared)
                    {
                        minPos = i;
                        minDistSquared = distSquared;
                    }
                }

                var nearestPoint = _worldPoints[minPos];
                var nextPos = (minPos + 1) % _worldPoints.Count;
                // Indices wrap around the outline: with 4 points and minPos 0, next is 1 and prev
                // is 3.
                var prevPos = (minPos - 1 + _worldPoints.Count) % _worldPoints.Count;
                var next = _worldPoints[nextPos];
                var prev = _worldPoints[prevPos];

                // The obstacle type changes only when this body produced a new nearest distance.
                if (_TryBody( otherBody, nearestPoint, prev, next ))
                {
                    _ai._obstacleType = obstacleType;
                }
            }

            private bool _TryBody(Body otherBody, Vector2 nearestPoint, Vector2 p1, Vector2 p2)
            {
                var isCollision = _TryPoint(nearestPoint);
                
                // _TryPoint is called before the `||`, so every candidate is tested and can lower
                // _minDistSquared.
                isCollision = _TryPoint(p1) || isCollision;
                isCollision = _TryPoint(p2) || isCollision;

                isCollision = _TrySegment(nearestPoint, p1) || isCollision;
                isCollision = _TrySegment(nearestPoint, p2) || isCollision;

                return isCollision;
            }

            /// <summary>
            /// Edges longer than the threshold are split into equal parts and only the interior
            /// points are tested, since the ends are already tried. Length 2.5 with threshold 1
            /// gives 3 parts and tests at 1/3 and 2/3.
            /// </summary>
            private bool _TrySegment(Vector2 start, Vector2 end)
            {
                var distSquared = (start - end).LengthSquared();
                if (distSquared <= TrafficService.SensorSegmentSplitThresholdSquared)
                    return false;

                var segmentCount = (int)(Math.Sqrt(distSquared) / TrafficService.SensorSegmentSplitThreshold) + 1;

                bool isCollision = false;

                for(int j=1; j < segmentCount; j++)
                {
                    var point = start + (end - start) * ((float)j / segmentCount);
                    isCollision = _TryPoint(point) || isCollision;
                }
                return isCollision;
            }

            /// <summary>
            /// Rejects points no nearer than the current best or outside the sector half-angle
            /// SensorAngle. Points in the outer half of the sector are weighted farther away.
            /// </summary>
            private bool _TryPoint(Vector2 point)
            {
                var diff = point - SensorWorldPos;

                var distSquared = diff.LengthSquared();

                // target is too far
                if (distSquared >= _minDistSquared)
                    return false;

                var targetAngle = (float)Math.Atan2(diff.Y, diff.X);

                var angleDelta = MathHelper.WrapAngle(targetAngle - _lookAngle);
                
                // absolute value
                var isLeftOfSensor = angleDelta < 0f;
                if (isLeftOfSensor)
                    angleDelta = -angleDelta;

                // target is probably behind us, not interested
                if (angleDelta >= TrafficService.SensorAngle)
                    return false;

                // percentage of sensor width
                var percentage = angleDelta/TrafficService.SensorAngle; // [0; 1)

                const float cofIfExpShape = 1f;

                var coefExp = 1f;
                if (percentage > 0.5f)
                    coefExp = 0.5f + (1f - percentage);

                distSquared /= (cofIfExpShape * coefExp); // points near the sector side count as further away

                if (distSquared >= _minDistSquared)
                    return false;

                _minDistSquared = distSquared;

                return true;
            }
        }

        /// <summary>
        /// Of these values, _ControlVehicle treats only CalmPlayerCar differently.
        /// </summary>
        enum ObstacleType
        {
            TrafficCar,
            CalmPlayerCar,
            AngryPlayerCar,
            PlayerTrailer,
            TrafficLight
        }
	}
}
