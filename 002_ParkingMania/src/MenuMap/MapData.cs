using System.Collections.Generic;

namespace ParkingMania.MenuMap
{
	/// <summary>
	/// One stage map (content/json/stageN.json): a staggered grid of Width x Height tiles, its
	/// decorations and one button per level. Positions are in pixels on the map.
	/// </summary>
	public class MapData
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public int TileWidth { get; set; }
		public int TileHeight { get; set; }
		public List<MapObjectData> Objects { get; set; } = new List<MapObjectData>();
		public List<MapButtonData> Buttons { get; set; } = new List<MapButtonData>();
	}

	/// <summary>
	/// A decoration sprite on the map; SpriteName is a file name whose extension is dropped.
	/// </summary>
	public class MapObjectData
	{
		public string SpriteName { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
		public bool IsFlippedHorizontal { get; set; }
		public bool IsFlippedVertical { get; set; }
	}

	public class MapButtonData
	{
		public int LevelNumber { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
	}
}
