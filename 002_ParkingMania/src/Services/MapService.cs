/*
 * Loads the stage maps from JSON content files into Maps, which stays null until LoadMaps is
 * called.
 */
using System.Collections.Generic;
using System.IO;
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using ParkingMania.MenuMap;
using ParkingMania.Utils.Converting;

namespace ParkingMania.Services
{
	class MapService : GameComponent
	{
		private static MapService _instance;
		public static MapService Instance => _instance;
		public List<MapData> Maps { get; private set; }
		
		private static readonly int _MaxMaps = 4;

		public MapService(Game game) : base(game)
		{
			_instance = this;
		}

		public void LoadMaps()
		{
			Maps = new List<MapData>();

			var converter = new ConverterJson();

			// Reads stage1.json through stage4.json in order, so Maps[0] is stage 1. A missing or
			// malformed file throws out of the loop and leaves Maps partly filled.
			for (var i = 1; i <= _MaxMaps; ++i)
			{
				using (var stream = TitleContainer.OpenStream(System.IO.Path.Combine("content", "json", $"stage{i}.json")))
				using (TextReader reader = new StreamReader(stream))
				{
					var data = converter.DeserializeObject<MapData>(reader.ReadToEnd());
					Maps.Add(data);
				}
			}
		}
	}
}
