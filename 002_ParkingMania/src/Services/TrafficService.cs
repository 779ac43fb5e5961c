/*
 * Spawns and culls AI traffic cars along registered paths around the camera. SetCameraPosition
 * derives three nested rects from the screen size: visible, generation at twice that, and
 * existence at 2.5 times. Each Update checks at most one car for culling, returns queued removals
 * to their path pools, spawns on paths whose timer ran out, then runs the AI. Cars appear only at
 * path points inside the generation rect but outside the visible rect, so they spawn off-screen.
 * They are removed at the path end or once they leave the existence rect. Each frame one car,
 * chosen round-robin, looks for obstacles by raycasts or through one shared sensor body.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Geometry;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using ParkingMania.Class;
using ParkingMania.Model;
using ParkingMania.Parts;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;

namespace ParkingMania.Services
{
	class TrafficService : IDisposable
	{
		const float VisibleRectMultiplier = 1.0f;
		const float GenerationRectMultiplier = 2.0f;
		const float ExistenceRectMultiplier = 2.5f;
		/// <summary>
		/// Cap on live traffic cars across all paths; PlaceCars skips spawning while it is reached.
		/// </summary>
		const int MaximumCars = 8;
		const int PathTimeMultiplier = 10;
		const float StartSpeed = 5.0f;
		public const float SensorRadius = 7.0f;
		/// <summary>
		/// The debug sensor's reach, the radius of its pie. Obstacle edges longer than the split
		/// threshold are tested at interior points spaced at most that far apart.
		/// </summary>
		public const float SensorRange = SensorRadius;
		public const float SensorSegmentSplitThreshold = 1.0f;
		public const float SensorSegmentSplitThresholdSquared = SensorSegmentSplitThreshold * SensorSegmentSplitThreshold;


		/// <summary>
		/// Read at the start of Update; false stops culling, spawning and AI for every path.
		/// </summary>
		public static bool IsTrafficOn = true;
		/// <summary>
		/// Also read when the first path is added, so the sensor body exists only if this was true
		/// then.
		/// </summary>
		public static bool UseSensorsInsteadOfRaycasts = false;

		public LevelModel LevelModel {get; private set;}

		List<Path> _pathes = new List<Path>();

		List<Bunch> _trafficCars = new List<Bunch>();
		/// <summary>
		/// Removals are queued here and applied in RemovePendingCars, so cars leave _trafficCars
		/// only at that flush.
		/// </summary>
		List<Bunch> _trafficCarsToRemove = new List<Bunch>();

		/// <summary>
		/// Car data lists cached per car type string, filled by AddCarType and shared by paths of
		/// the same type.
		/// </summary>
		Dictionary<string, ICollection<CarData>> _carTypes = new Dictionary<string, ICollection<CarData>>();

		/// <summary>
		/// These rects are in physics units (screen size times 0.05) and centered on the camera by
		/// SetCameraPosition.
		/// </summary>
		BoundingBox2D _visibleRect;
		BoundingBox2D _generationRect;
		BoundingBox2D _existanceRect;

		/// <summary>
		/// One reusable entity, refilled by GenerateEntity for each placement attempt.
		/// </summary>
		LevelEntity _carEntity = new LevelEntity();


		public TrafficService(LevelModel levelModel)
		{
			LevelModel = levelModel;
		}

		public void Dispose()
		{
			LevelModel = null;

			// Queued cars go back to their pools before the pools are disposed, so they get
			// destroyed along with them.
			RemovePendingCars();

			foreach(var path in _pathes)
			{
				path.Dispose();
			}
			_pathes.Clear();

			_trafficCars.Clear();
		}

		public Path GetPath(string name)
		{
			// First throws InvalidOperationException if no path has this name.
			return _pathes.First(path => path.PathPolygonName == name);
		}

		public void Update(GameTime gameTime)
		{
			if (!IsTrafficOn)
			{
				return;
			}

			if (0 == _pathes.Count)
			{
				return;
			}

			DeleteOuterCars();

			RemovePendingCars();
			
			PlaceCars(gameTime);

			UpdateAi(gameTime);
		}

		int _lastAiNum;
		static Random _staticRandom = new Random();
		VehicleAi _chosenAi = null;
		/// <summary>
		/// One kinematic sensor shared by all cars; it is moved onto the chosen car at the end of
		/// each UpdateAi call.
		/// </summary>
		Body _aiSensorBody = null;

		public static readonly float SensorAngle = MathHelper.ToRadians(35);
		public static readonly float SensorAngleRightShift = MathHelper.ToRadians(10);

		void _CreateAiSensor()
		{
			if (!UseSensorsInsteadOfRaycasts)
			{
				return;
			}

			_aiSensorBody = PhysicsService.Instance.CreateBody(BodyType.Kinematic);
			_aiSensorBody.SleepingAllowed = false;
			// The sensor is a pie of radius SensorRadius spanning SensorAngle * 2, that is 70
			// degrees.
			var fixtures = PhysicsService.AttachSolidPie(0, SensorAngle * 2, 1, TrafficService.SensorRadius, Vector2.Zero, -MathHelper.PiOver2, _aiSensorBody);
			foreach(var fixture in fixtures)
			{
				fixture.IsSensor = true;
				fixture.CollisionCategories = PhysicsFactory.Ai;
				// XOR clears the Ai, Car and CarTrailer bits from All, so the sensor reports every
				// other category.
				fixture.CollidesWith = PhysicsFactory.All ^ PhysicsFactory.Ai ^ PhysicsFactory.Car ^ PhysicsFactory.CarTrailer;
			}
		}

		void UpdateAi(GameTime gameTime)
		{
			int numCars = _trafficCars.Count;

			if (UseSensorsInsteadOfRaycasts)
			{
				// Reads the contacts of the sensor placed in the previous call, so the chosen car
				// gets its obstacles one frame later.
				if (null != _chosenAi)
				{
					for (var edge = _aiSensorBody.ContactList; null != edge; edge = edge.Next)
					{
						Contact contact = edge.Contact;
						if (contact.IsTouching)
						{
							Body obstacle = edge.Other;
							
							_chosenAi.OnSensorCollision(obstacle);
						}
					}

					_chosenAi.RemoveSensor();

					_chosenAi = null;
				}

				if (null != _aiSensorBody && 0 == numCars)
				{
					// With no cars left, the sensor is moved far away so it is parked off the
					// level.
					_aiSensorBody.SetTransform(new Vector2(float.MaxValue), 0);
				}
			}

			if (0 == numCars)
			{
				return;
			}

			// With 3 cars the index runs 1, 2, 0, 1 and so on, so each car searches for obstacles
			// once every numCars frames.
			_lastAiNum = (_lastAiNum + 1) % numCars;
			_chosenAi = _trafficCars[_lastAiNum].GetPart<VehicleAi>();

			if (!UseSensorsInsteadOfRaycasts)
			{
				_chosenAi.FindObstaclesByRaycasts();
			}

			// Every car updates each frame; only the chosen one refreshes its obstacles.
			foreach (var car in _trafficCars)
			{
				var vehicleAi = car.GetPart<VehicleAi>();

				vehicleAi.Update();
			}

			if (UseSensorsInsteadOfRaycasts)
			{
				_chosenAi.PlaceSensor(_aiSensorBody);
			}
		}

		void PlaceCars(GameTime gameTime)
		{
			for (int pathIndex = 0; pathIndex < _pathes.Count; pathIndex++)
			{
				var path = _pathes[pathIndex];

				if (!path.Enabled)
				{
					continue;
				}

				// Time is in milliseconds. The remainder is kept, so with Speed 3000 and a total
				// of 3016, 16 carries into the next interval.
				path.CurrentTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
				if (path.CurrentTime > path.Speed)
				{
					path.CurrentTime %= path.Speed;

					// At the cap the timer is still reset, so this spawn is skipped rather than
					// delayed.
					if (_trafficCars.Count < MaximumCars)
					{
						PlaceCarToPath(pathIndex);
					}
				}
			}
		}

		void PlaceCarToPath(int pathIndex)
		{
			var path = _pathes[pathIndex];

			if(!path.CanCreateCar)
			{
				// An empty pool means every car of this path is already on the road.
				return;
			}

			// use last position as start position
			// try to place cars interatively until one of them succeeds

			float minimalLengthFromPrevious = (VehicleAi.MaximumDistance * VehicleAi.MaximumDistance) * (VehicleAi.MaximumDistance * VehicleAi.MaximumDistance);
			// Distance is counted from the path start and then from the last point that was in the
			// spawn band.
			var previousPosition = path.Points.First();
			Bunch carBunch = null;
			CarData carData = null;
			bool isPlaced = false;

			for (int pathPointIndex = 0; pathPointIndex < path.Points.Count; ++pathPointIndex)
			{
				var currentPosition = path.Points[pathPointIndex];

				// check if we need to go deeper in this path - do we intersect generation rect
				if (!_generationRect.ContainsPoint(currentPosition.X, currentPosition.Y) || _visibleRect.ContainsPoint(currentPosition.X, currentPosition.Y))
				{
					continue;
				}

				// create car if we need it now
				if (null == carBunch)
				{
					// A car is taken from the pool only once a band point exists; if no point
					// fits, it is returned at the end.
					carBunch = path.NewCar();
					carData = carBunch.GetPart<Vehicle>().CarData;
				}

				// check minimal length from previous cars. longer cars require longer minimal length
				minimalLengthFromPrevious += (currentPosition - previousPosition).LengthSquared();
				// Five percent of the image width, squared, is subtracted, so longer cars need
				// more accumulated length. A width of 200 gives 10, then 100.
				var minimalLengthFromPreviousCar = carData.ImageRectangleWidth * 0.05f;
				minimalLengthFromPreviousCar *= minimalLengthFromPreviousCar;
				previousPosition = currentPosition;
				if (minimalLengthFromPrevious - minimalLengthFromPreviousCar < VehicleAi.MaximumDistance * VehicleAi.MaximumDistance)
				{
					continue;
				}

				// generate data - position, angle
				GenerateEntity(_carEntity, carData, currentPosition, path.Directions[pathPointIndex], path.Angles[pathPointIndex]);

				// do test with aabb
				var carAABB = GetAABB(carData, _carEntity); 
				// The car's rotated box must still touch the generation rect, must not touch the
				// visible rect, and must not overlap a traffic car or the player's trailer.
				if (
					!_generationRect.IntersectsWith(carAABB) || 
					_visibleRect.IntersectsWith(carAABB) || 
					!IsPlaceFree(carData, _carEntity.Position, carAABB)
					)
				{
					continue;
				}
				
				// Reset for the next spawn on this path, since the loop stops here.
				minimalLengthFromPrevious = 0;
				isPlaced = true;

				// success
				PlaceCarToPoint(carBunch, _carEntity, path, currentPosition);

				break;
			}

			// return the car to the pool when failed
			if (null != carBunch && !isPlaced)
			{
				path.FreeCar(carBunch);
			}
		}

		static BoundingBox2D GetAABB(CarData carData, LevelEntity entity)
		{
			// Entity positions are in graphics units and degrees, so they are scaled by 0.05 and
			// converted to radians to match physics bodies.
			var position = entity.Position * 0.05f;
			var angle = MathHelper.ToRadians(entity.Angle);
			return GetAABB(carData, position, angle);
		}

		static BoundingBox2D GetAABB(CarData carData, Vector2 position, float angle)
		{
			// Half extents come from the image size times 0.05. The centered box is rotated by
			// angle and moved to position.
			var width = carData.ImageRectangleWidth / 2.0f * 0.05f;
			var height = carData.ImageRectangleHeight / 2.0f* 0.05f;

			var transform = Matrix.CreateRotationZ(angle);
			transform.Translation = new Vector3(position, 0);
			
			var originalAabb = new BoundingBox2D(-width, -height, width, height);
			var aabb = originalAabb.Transform(ref transform);

			return aabb;
		}

		bool IsPlaceFree(CarData carData, Vector2 carPosition, BoundingBox2D carAABB)
		{
			foreach (var trafficCar in _trafficCars)
			{
				if(!TestShapes(carData, carPosition, carAABB, trafficCar))
				{
					return false;
				}
			}

			if(null != LevelModel.CurrentPlayerCar && null != LevelModel.CurrentPlayerCar.TrailerBunch)
			{
				// Returns the trailer test result directly, once all traffic cars have passed.
				return TestShapes(carData, carPosition, carAABB, LevelModel.CurrentPlayerCar.TrailerBunch);
			}

			return true;
		}

		bool TestShapes(CarData carData, Vector2 carPosition, BoundingBox2D carAABB, Bunch trafficCar)
		{
			var trafficPhysics = trafficCar.GetPart<VehiclePhysics>().MainBody;
			var trafficCarData = trafficCar.GetPart<Vehicle>().CarData;
			// Physics bodies already use physics units and radians, so this uses the raw overload.
			var trafficCarAABB = GetAABB(trafficCarData, trafficPhysics.Position, trafficPhysics.Rotation);
			
			if(trafficCarAABB.IntersectsWith(carAABB))
			{
				return false;
			}

			return true;
		}

		static void GenerateEntity(LevelEntity carEntity, CarData carData, Vector2 point, Vector2 direction, float angle)
		{
			carEntity.IsVisible = true;
			carEntity.Scale = 1.0f;
			// Multiplying by 20 undoes AddPath's 0.05 scaling, and the position is shifted back
			// along the path direction by FrontOffset.
			carEntity.Position = (point * 20 - direction * carData.FrontOffset);
			carEntity.Layer = LevelLayer.Main;
			carEntity.Name = carData.Name;
			carEntity.ObjectName = carData.Name;
			carEntity.Type = LevelEntityType.Car;
			carEntity.Angle = MathHelper.ToDegrees(angle);
		}

		int _deleteOuterCarsIndex = 0;

		void DeleteOuterCars()
		{
			if (0 == _trafficCars.Count)
			{
				return;
			}
			
			// make sure checks not more then one per frame
			_deleteOuterCarsIndex++;
			// Checks one car per frame, round-robin, as with the AI index.
			_deleteOuterCarsIndex %= _trafficCars.Count;

			// cars remove then they go out of existence rect
			var bunch = _trafficCars[_deleteOuterCarsIndex];
			var ai = bunch.GetPart<VehicleAi>();

			// remove if raching last point
			if (ai.IsAtLastPoint)
			{
				// RemoveCar only queues the car; Update flushes the queue right after this call.
				RemoveCar(bunch);
				return;
			}

			// remove if completely goes out of rect
			var vehiclePhysics = bunch.GetPart<VehiclePhysics>();
			var carData = vehiclePhysics.CarData;
			var carAngle = vehiclePhysics.MainBody.Rotation;
			var carPosition = vehiclePhysics.MainBody.Position;
			var carAABB = GetAABB(carData, carPosition, carAngle);

			if (!carAABB.IntersectsWith(_existanceRect))
			{
				RemoveCar(bunch);
			}
		}

		void PlaceCarToPoint(Bunch carBunch, LevelEntity carEntity, Path path, Vector2 point)
		{
			CarClass.ApplyEntityData(carBunch, carEntity);
			
			var aiPart = carBunch.GetPart<VehicleAi>();
			// The AI starts following the path from the spawn point.
			aiPart.SetPathAndPoint(path, point);

			var vehiclePart = carBunch.GetPart<Vehicle>();
			vehiclePart.RealSpeedSigned = StartSpeed;

			_trafficCars.Add(carBunch);
		}

		static List<string> CommonCarTypes = new List<string>() {"Moto", "Light", "Middle", "Heavy", "Baggy", "Nascar"};

		public void AddPath(Path path)
		{
			// The sensor is created with the first path only.
			if (0 == _pathes.Count)
			{
				_CreateAiSensor();
			}

			// scale to match both physics and graphics
			for (int pathPointIndex = 0; pathPointIndex < path.Points.Count(); pathPointIndex++)
			{
				// Converts to physics units: 20 graphics units become 1.
				path.Points[pathPointIndex] *= 0.05f;
			}

			for (int pathPointIndex = 0; pathPointIndex < path.Points.Count() - 1; pathPointIndex++)
			{
				var direction = path.Points[pathPointIndex + 1] - path.Points[pathPointIndex];
				// Drops repeated points and steps the index back to recheck against the new next
				// point. So A, A, B becomes A, B.
				if (direction.LengthSquared() == 0.0f)
				{
					path.Points.RemoveAt(pathPointIndex + 1);
					pathPointIndex--;
					continue;
				}

				direction.Normalize();

				if (float.IsNaN(direction.X) || float.IsNaN(direction.Y))
				{
					throw new ArithmeticException();
				}

				path.Directions.Add(direction);
			}
			// The last point reuses the previous direction so Directions matches Points in count;
			// this needs at least two distinct points.
			path.Directions.Add(path.Directions.Last());

			foreach (var direction in path.Directions)
			{
				// Atan2 gives the heading in radians, in the range from -pi to pi.
				var angle = Math.Atan2(direction.Y, direction.X);
				path.Angles.Add((float)angle);
			}

			// Car type strings shorter than two characters fall back to Light.
			if (path.Cartype.Length < 2)
			{
				path.Cartype = "Light";
			}

			AddCarType(path.Cartype);

			// Speed 300 becomes 3000 + Next(60) - 30, which is 2970 to 3029 ms between spawns.
			path.Speed = path.Speed * PathTimeMultiplier + (_staticRandom.Next(path.Speed / 5) - path.Speed / PathTimeMultiplier);
			
			// An empty car list gives zero pool capacity, so the path never spawns.
			path.CreateCarsPool(_carTypes[path.Cartype]);

			_pathes.Add(path);
		}

		void AddCarType(string cartype)
		{
			if (_carTypes.ContainsKey(cartype))
			{
				return;
			}

			IList<CarData> carDatas;

            // "None" takes any non-trailer car whose type is in CommonCarTypes; any other value
            // must match the type exactly.
            if (cartype == "None")
            {
                carDatas = DataService.Instance.Cars.GetCars(carData => !carData.IsTrailer && CommonCarTypes.Contains(carData.Type)).ToList(); 
            }
            else
            {
                carDatas = DataService.Instance.Cars.GetCars(carData => !carData.IsTrailer && carData.Type == cartype).ToList();    
            }
			

			_carTypes.Add(cartype, carDatas);
		}

		public void RemoveCar(Bunch trafficCar)
		{
			if (_trafficCars.Contains(trafficCar))
			{
				// Repeated requests are ignored; a car not on the road fails the assertion.
				if (!_trafficCarsToRemove.Contains(trafficCar))
				{
					_trafficCarsToRemove.Add(trafficCar);
				}
			}
			else
			{
				Trace.Assert(false);
			}
		}

		void RemovePendingCars()
		{
			foreach (var trafficCar in _trafficCarsToRemove)
			{
				// Each car goes back to the pool of the path its AI follows.
				trafficCar.GetPart<VehicleAi>().Path.FreeCar(trafficCar);
				_trafficCars.Remove(trafficCar);
			}
			
			_trafficCarsToRemove.Clear();
		}

		public void SetCameraPosition(Microsoft.Xna.Framework.Vector2 position)
		{
			var cameraPos = position * 0.05f;

			// A screen of 800x480 gives 40x24, so the generation rect is 80x48 and the existence
			// rect is 100x60, all centered on the camera.
			var width = PlatformPreferences.ScreenWidth * 0.05f;
			var height = PlatformPreferences.ScreenHeight * 0.05f;

			var visibleRect = new Vector2(width * VisibleRectMultiplier, height * VisibleRectMultiplier);
			var generationRect = new Vector2(width * GenerationRectMultiplier, height * GenerationRectMultiplier);
			var existanceRect = new Vector2(width * ExistenceRectMultiplier, height * ExistenceRectMultiplier);

			_visibleRect = BoundingBox2D.FromRect(cameraPos.X - visibleRect.X / 2, cameraPos.Y - visibleRect.Y / 2, visibleRect.X, visibleRect.Y);
			_generationRect = BoundingBox2D.FromRect(cameraPos.X - generationRect.X / 2, cameraPos.Y - generationRect.Y / 2, generationRect.X, generationRect.Y);
			_existanceRect = BoundingBox2D.FromRect(cameraPos.X - existanceRect.X / 2, cameraPos.Y - existanceRect.Y / 2, existanceRect.X, existanceRect.Y);
		}
	}
}
