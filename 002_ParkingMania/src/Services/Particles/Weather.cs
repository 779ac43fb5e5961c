/*
 * Groups the particle systems that make up one level's weather, starts them all in Init and
 * disposes them together. An empty group, which SunnyWeather builds fresh on each call, shows no
 * weather.
 */
using System;
using System.Collections.Generic;
using ParkingMania.Model;

namespace ParkingMania.Services.Particles
{
	public class Weather : IDisposable
	{
		private List<ParticlesSystem> _weatherSystems;

		public static Weather SunnyWeather
		{
			get { return new Weather(); }
		}

		public Weather()
		{
			_weatherSystems = new List<ParticlesSystem>();
		}

		public void Init(LevelModel levelModel)
		{
			foreach (var s in _weatherSystems)
				s.Init(levelModel);
		}

		public void AddWeatherSystem(ParticlesSystem system)
		{
			_weatherSystems.Add(system);
		}

		public void Dispose()
		{
			foreach (var s in _weatherSystems)
				s.Dispose();

			_weatherSystems.Clear();
			_weatherSystems = null;
		}
	}
}
