/*
 * A traffic path made of points, with per-point directions and angles that are filled in
 * elsewhere, a spawn timer, and a fixed pool of ready-made AI cars. CreateCarsPool must run before
 * NewCar or FreeCar. NewCar takes a car from the pool, FreeCar clears the car's entity data and
 * queues it again, and Dispose destroys only the cars still in the pool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixrivan.Engine.Components;
using Microsoft.Xna.Framework;
using ParkingMania.Class;
using ParkingMania.Services.Data;

namespace ParkingMania.Services
{
	public class Path : IDisposable
	{
		public string PathPolygonName;
		public List<Vector2> Points = new List<Vector2>();
		public bool Enabled = true;
		public int Speed = 0;
		public string Cartype = null;

		public List<Vector2> Directions = new List<Vector2>();
		public List<float> Angles = new List<float>();
		public float CurrentTime = 0.0f;

		int _poolCapacity;
		Queue<Bunch> _carsPool;

		public bool CanCreateCar {
			get
			{
				return _carsPool.Count > 0;
			}
		}

		static Random _staticRandom = new Random();

		public void CreateCarsPool(ICollection<CarData> carDatas)
		{
			// Two cars for each car data, with at most eight datas counted. So 3 datas give 6 cars
			// and 20 give 16. Picks are random, so the same data can repeat.
			_poolCapacity = Math.Min(carDatas.Count, 8) * 2;

			_carsPool = new Queue<Bunch>(_poolCapacity);

			for (int i = 0; i < _poolCapacity; ++i)
			{
				var carData = carDatas.ElementAt(_staticRandom.Next(carDatas.Count));

				var carAiBunch = CarClass.CreateAi(carData, null);

				_carsPool.Enqueue(carAiBunch);
			}
		}

		public Bunch NewCar()
		{
			Trace.Assert(CanCreateCar);

			var bunch = _carsPool.Dequeue();
			return bunch;
		}

		public void FreeCar(Bunch carBunch)
		{
			Trace.Assert(_carsPool.Count < _poolCapacity);

			CarClass.ApplyEntityData(carBunch, null);

			_carsPool.Enqueue(carBunch);
		}

		public void Dispose()
		{
			if(null != _carsPool)
			{
				while (0 != _carsPool.Count)
				{
					var carAiBunch = _carsPool.Dequeue();

					carAiBunch.Destroy();
				}
			}
		}
	}
}
