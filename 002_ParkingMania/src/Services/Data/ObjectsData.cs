/*
 * Catalog of object definitions keyed by name, with a lookup that returns null for unknown names
 * and filtering by predicate. ObjectData builds an image source rectangle from its four coordinate
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Data
{
	public class ObjectsData
	{
		public void AddRange(IEnumerable<ObjectData> objectsData)
		{
			foreach (var data in objectsData)
			{
				// Dictionary.Add throws on a duplicate or null name, and items added earlier in
				// the same batch stay in the catalog.
				_objects.Add(data.Name, data);
			}
		}
		
		private readonly Dictionary<string, ObjectData> _objects = new Dictionary<string, ObjectData>();
		public ObjectData this[string name] 
		{ 
			get
			{
				ObjectData result = null;
				_objects.TryGetValue(name, out result);
				return result;
			}
		}
		
		public IEnumerable<ObjectData> GetObjects(Func<ObjectData, bool> filter)
		{
			// The result is lazy: the filter runs at enumeration time against the catalog's
			// contents at that moment.
			return _objects.Where(p => filter(p.Value)).Select(p => p.Value);
		}

		public void Clear()
		{
			_objects.Clear();
		}
	}

	public class ObjectData
	{
		public string Name;
		public string Image;
		public int ImageRectangleX;
		public int ImageRectangleY;
		public int ImageRectangleWidth;
		public int ImageRectangleHeight;
		public string Category;

		public Rectangle GetImageRectangle()
		{
			return new Rectangle(ImageRectangleX, ImageRectangleY, ImageRectangleWidth, ImageRectangleHeight);
		}
	}
}
