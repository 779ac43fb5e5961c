using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Data
{
	public class CarsData
	{
		public void AddRange(IEnumerable<CarData> carsData)
		{
			foreach (var data in carsData)
			{
				_cars.Add(data.Name, data);
			}
		}

		private readonly Dictionary<string, CarData> _cars = new Dictionary<string, CarData>();

		/// <summary>
		/// Returns null for an unknown name.
		/// </summary>
		public CarData this[string name]
		{
			get
			{
				CarData result = null;
				_cars.TryGetValue(name, out result);
				return result;
			}
		}

		public IEnumerable<CarData> GetCars(Func<CarData, bool> filter)
		{
			return _cars.Where(p => filter(p.Value)).Select(p => p.Value);
		}

		public void Clear()
		{
			_cars.Clear();
		}
	}

	/// <summary>
	/// One car or trailer of cars.xml. Offsets, widths and points are in pixels around the car
	/// origin; the image rectangle is the car's place in its texture.
	/// </summary>
	public class CarData
	{
		public string Name;
		public string Image;
		public string DefaultLayer;
		public int ImageRectangleX;
		public int ImageRectangleY;
		public int ImageRectangleWidth;
		public int ImageRectangleHeight;
		public int FrontOffset;
		public int FrontWidth;
		public int BackOffset;
		public int BackWidth;
		public int Speed;
		public int WheelWidth;
		public int WheelHeight;
		public int TrailerOffset;
		public string Type;
		public string EngineType;
		public bool IsTrailer;
		public List<Vector2> Points;
		public Dictionary<string, Vector2> Tags;
		/// <summary>
		/// cars.xml carries no colour or sub type, so a car counts for neither the colour nor the
		/// sub type daily tasks unless these are set.
		/// </summary>
		public CarColor CarColor = CarColor.None;
		public CarSubType SubType = CarSubType.None;

		public Rectangle GetImageRectangle()
		{
			return new Rectangle(ImageRectangleX, ImageRectangleY, ImageRectangleWidth, ImageRectangleHeight);
		}
	}
}
