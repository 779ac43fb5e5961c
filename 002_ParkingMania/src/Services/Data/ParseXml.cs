/*
 * Turns two XML data documents into lists of plain data records. One pass reads car and trailer
 * elements into CarData, and another reads object elements into ObjectData. Each method first
 * checks the root element name and returns null for any other root, so a caller must tell a wrong
 * document apart from an empty list. Attributes are read through XmlTools into locals, the image
 * path is normalised, and one initializer per element builds the record.
 */
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ParkingMania.Services.Data
{
	public static class ParseXml
	{
		public static List<CarData> ParseCarsDataXml(XElement root)
		{
			if (root.Name.LocalName != "cars")
			{
				return null;
			}
			List<CarData> result = new List<CarData>();
			// Union yields all car elements first and then all trailer elements, not document
			// order. Distinct XElement nodes never compare equal, so none are dropped.
			IEnumerable<XElement> items = from el in root.Elements(XName.Get("car")).Union(root.Elements(XName.Get("trailer")))
			select el;
			foreach (XElement el in items)
			{
				string name;
				string image;
				string layer;
				XmlTools.GetStringAttribute(el, "name", out name);
				XmlTools.GetStringAttribute(el, "img", out image);
				XmlTools.GetStringAttribute(el, "layer", out layer);
				// Backslashes become forward slashes and the extension is cut at the last dot, so
				// "cars\red.png" becomes "cars/red". The img value must contain a dot for
				// Substring to get a valid length.
				image = image.Replace('\\', '/');
				image = image.Substring(0, image.LastIndexOf('.'));
				int imgRectX;
				int imgRectY;
				int imgRectW;
				int imgRectH;
				XmlTools.GetIntAttribute(el, "x", out imgRectX);
				XmlTools.GetIntAttribute(el, "y", out imgRectY);
				XmlTools.GetIntAttribute(el, "w", out imgRectW);
				XmlTools.GetIntAttribute(el, "h", out imgRectH);
				// Each car or trailer is read as having a params child, whose attributes supply
				// the driving, wheel and trailer values.
				XElement p = el.Element(XName.Get("params"));
				int frontOffset, frontWidth, backOffset, backWidth, speed, wheelWidth, wheelHeight, trailerOffset;
				XmlTools.GetIntAttribute(p, "frontOffset", out frontOffset);
				XmlTools.GetIntAttribute(p, "frontWidth", out frontWidth);
				XmlTools.GetIntAttribute(p, "backOffset", out backOffset);
				XmlTools.GetIntAttribute(p, "backWidth", out backWidth);
				XmlTools.GetIntAttribute(p, "speed", out speed);
				XmlTools.GetIntAttribute(p, "wheelWidth", out wheelWidth);
				XmlTools.GetIntAttribute(p, "wheelHeight", out wheelHeight);
				XmlTools.GetIntAttribute(p, "trailerOffset", out trailerOffset);
				string type;
				string engineType;
				XmlTools.GetStringAttribute(p, "type", out type);
				XmlTools.GetStringAttribute(p, "engineType", out engineType);
				// Outline points keep the order of the point elements under the car.
				List<Vector2> points = new List<Vector2>();
				foreach (XElement point in el.Elements(XName.Get("point")))
				{
					int x;
					int y;
					XmlTools.GetIntAttribute(point, "x", out x);
					XmlTools.GetIntAttribute(point, "y", out y);
					points.Add(new Vector2(x, y));
				}
				Dictionary<string, Vector2> tags = new Dictionary<string, Vector2>();
				foreach (XElement tag in el.Elements(XName.Get("tag")))
				{
					string s;
					int x;
					int y;
					XmlTools.GetStringAttribute(tag, "name", out s);
					XmlTools.GetIntAttribute(tag, "x", out x);
					XmlTools.GetIntAttribute(tag, "y", out y);
					// The indexer assignment means a repeated tag name keeps its last coordinates
					// instead of throwing.
					tags[s] = new Vector2((float)x, (float)y);
				}
				// IsTrailer comes from the element name, because Union mixed both kinds into one
				// sequence.
				result.Add(new CarData
				{
					FrontOffset = frontOffset,
					FrontWidth = frontWidth,
					BackOffset = backOffset,
					BackWidth = backWidth,
					Speed = speed,
					WheelWidth = wheelWidth,
					WheelHeight = wheelHeight,
					Type = type,
					EngineType = engineType,
					DefaultLayer = layer,
					Image = image,
					Name = name,
					ImageRectangleX = imgRectX,
					ImageRectangleY = imgRectY,
					ImageRectangleWidth = imgRectW,
					ImageRectangleHeight = imgRectH,
					TrailerOffset = trailerOffset,
					Points = points,
					Tags = tags,
					IsTrailer = (el.Name.LocalName == "trailer")
				});
			}
			return result;
		}

		public static List<ObjectData> ParseObjectsDataXml(XElement root)
		{
			// Uses the same root check as for cars: any other root name yields null, not an empty
			// list.
			if (root.Name.LocalName != "objects")
			{
				return null;
			}
			List<ObjectData> result = new List<ObjectData>();
			IEnumerable<XElement> items = from el in root.Elements(XName.Get("object"))
			select el;
			foreach (XElement el in items)
			{
				string name;
				string image;
				string category;
				string layer;
				XmlTools.GetStringAttribute(el, "name", out name);
				XmlTools.GetStringAttribute(el, "img", out image);
				XmlTools.GetStringAttribute(el, "category", out category);
				XmlTools.GetStringAttribute(el, "layer", out layer);
				int imgRectX;
				int imgRectY;
				int imgRectW;
				int imgRectH;
				XmlTools.GetIntAttribute(el, "x", out imgRectX);
				XmlTools.GetIntAttribute(el, "y", out imgRectY);
				XmlTools.GetIntAttribute(el, "w", out imgRectW);
				XmlTools.GetIntAttribute(el, "h", out imgRectH);
				// Image paths follow the same rule as for cars, so img needs a dot here as well.
				image = image.Replace('\\', '/');
				image = image.Substring(0, image.LastIndexOf('.'));
				result.Add(new ObjectData
				{
					Name = name,
					Category = category,
					Image = image,
					ImageRectangleX = imgRectX,
					ImageRectangleY = imgRectY,
					ImageRectangleWidth = imgRectW,
					ImageRectangleHeight = imgRectH
				});
			}
			return result;
		}
	}
}
