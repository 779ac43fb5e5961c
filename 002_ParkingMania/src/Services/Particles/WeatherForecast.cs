/*
 * Decides a level's weather in two calls. Generate picks a builder from the backdrop texture name,
 * and GetWeather lets that builder roll configured chances to add downfall and clouds, then
 * returns the Weather it filled. Generate must run first, and each builder adds to the one Weather
 * object it keeps.
 */
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Utils;

namespace ParkingMania.Services.Particles
{
	using GameConfigParam = Fuse.GameConfigParam;

	public class WeatherForecast
	{
		private WeatherBuilder _builder;

		public void Generate()
		{
			// create builder
			var backdrop = DataService.Instance.LevelContent.BackdropTexture;

			// The first match wins, so a name containing both "dust" and "snow" gives sand; names
			// matching none of the three also get sand.
			if (backdrop.Contains("dust"))
				_builder = new WeatherBuilderSand();
			else if (backdrop.Contains("grass"))
				_builder = new WeatherBuilderRain();
			else if (backdrop.Contains("snow"))
				_builder = new WeatherBuilderSnow();
			else
				_builder = new WeatherBuilderSand();
		}

		public Weather GetWeather()
		{
			var preferences = DataService.Instance.Preferences;
			
			if (!preferences.IsWeatherAvailable)
				return Weather.SunnyWeather;
			
			// The downfall is created before the clouds. The rain chance is first rolled
			// inside CreateDownfall.
			_builder.CreateDownfall();
			// The rain builder colours its clouds gray when it is raining, so swapping these two
			// calls would leave the clouds white.
			_builder.CreateClouds();
			
			return _builder.GetWeather();
		}

		private abstract class WeatherBuilder
		{
			protected Weather _weather = new Weather();
			
			public abstract void CreateClouds();
			public abstract void CreateDownfall();
			
			public Weather GetWeather()
			{
				return _weather;
			}

			/// <summary>
			/// Adds one cloud system if the chance roll passes, with its min and max read from
			/// config.
			/// </summary>
			protected void _CreateClouds(GameConfigParam cloudsChance, GameConfigParam cloudsMin, GameConfigParam cloudsMax, Color color)
			{
				if (_IsNeedToCreate(cloudsChance))
				{
					var min = Fuse.Instance.GetFloat(cloudsMin);
					var max = Fuse.Instance.GetFloat(cloudsMax);
					
					_weather.AddWeatherSystem(new ParticlesClouds(color, min, max));
				}
			}

			protected bool _IsNeedToCreate(GameConfigParam chance)
			{
				// A roll counts when Rand.NextDouble is at most the configured chance, so a chance
				// of 0.3 passes on about 30% of rolls.
				return Rand.NextDouble() <= Fuse.Instance.GetFloat(chance);
			}
		}

		private class WeatherBuilderRain : WeatherBuilder
		{
			private bool _isRain = false;

			public override void CreateClouds()
			{
				var clouds_color = _isRain ? Color.Gray : Color.White;
				_CreateClouds(GameConfigParam.weather_grass_clouds, GameConfigParam.weather_grass_clouds_min, GameConfigParam.weather_grass_clouds_max, clouds_color);
			}

			public override void CreateDownfall()
			{
				_isRain = _IsNeedToCreate(GameConfigParam.weather_grass_rain);

				if (_isRain)
					_weather.AddWeatherSystem(new ParticlesRain());
			}
		}
		
		private class WeatherBuilderSnow : WeatherBuilder
		{
			public override void CreateClouds()
			{
				_CreateClouds(GameConfigParam.weather_winter_clouds, GameConfigParam.weather_winter_clouds_min, GameConfigParam.weather_winter_clouds_max, Color.White);
			}

			public override void CreateDownfall()
			{
				if (_IsNeedToCreate(GameConfigParam.weather_winter_snow))
					_weather.AddWeatherSystem(new ParticlesSnow());
			}
		}

		private class WeatherBuilderSand : WeatherBuilder
		{
			public override void CreateClouds()
			{
				_CreateClouds(GameConfigParam.weather_sand_clouds, GameConfigParam.weather_sand_clouds_min, GameConfigParam.weather_sand_clouds_max, Color.White);
			}

			/// <summary>
			/// Sand levels get no downfall, only a chance of clouds.
			/// </summary>
			public override void CreateDownfall()
			{
			}
		}

		/// <summary>
		/// Adds clouds with min and max of 1.0 plus rain, with no chance rolls.
		/// </summary>
		private class WeatherBuilderDebug : WeatherBuilder
		{
			public override void CreateClouds()
			{
				_weather.AddWeatherSystem(new ParticlesClouds(Color.White, 1.0f, 1.0f));
			}

			public override void CreateDownfall()
			{
				_weather.AddWeatherSystem(new ParticlesRain());
			}
		}
	}
}
