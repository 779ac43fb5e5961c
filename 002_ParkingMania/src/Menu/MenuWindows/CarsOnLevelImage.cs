/*
 * Row of car pictures for a level, built from pooled CarImage children. Setup returns the previous
 * images to the pool and hides them. It then takes one image per car name, places it in a 60 px
 * slot and grows Width as it goes.
 */
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Utils;

namespace ParkingMania.Menu.MenuWindows
{
	public class CarsOnLevelImage : Window, IObjectPoolCreator<CarImage>
	{
		private readonly List<CarImage> _carsImages;
		private readonly ObjectPool<CarImage> _imagesPool; 

		public CarsOnLevelImage() : base("carsOnLevelImage")
		{
			_carsImages = new List<CarImage>();
			_imagesPool = new ObjectPool<CarImage>(15, this);
		}

		public void Setup(List<string> carsNames)
		{
			Size = Vector2.Zero;
			var dx = 60;

			foreach (var carsImage in _carsImages)
			{
				_imagesPool.Release(carsImage);
				carsImage.IsVisible = false;
			}
			_carsImages.Clear();


			foreach (var car in carsNames)
			{
				var newCarImage = _imagesPool.Get();
				// Each car is centred in the next slot: for three cars the centres are x = 30, 90
				// and 150, the final Width is 180, and Height stays 0.
				newCarImage.SetPosition(Width + dx / 2.0f, Height / 2.0f, WindowHAlign.Center, WindowVAlign.Center);
				newCarImage.Setup(_GetCarAtlasImage(car));
				newCarImage.IsVisible = true;
				_carsImages.Add(newCarImage);
				Width += dx;
			}
		}

		private AtlasImage _GetCarAtlasImage(string carName)
		{
			var carData = DataService.Instance.Cars[carName];
			return new AtlasImage(GE.ImageManager[carData.Image].Texture, carData.GetImageRectangle());
		}

		/// <summary>
		/// Pool factory: new images are added as hidden children, so after Get they only need
		/// positioning and showing.
		/// </summary>
		public CarImage Create()
		{
			var image = new CarImage {IsVisible = false};
			AddChild(image);
			return image;
		}
	}
}
