/*
 * Static helpers that read typed values from attributes of an XML element. Each getter reports
 * through its return value whether the attribute was present, and fills the out value with a
 * default when it is not. The int, long, float and enum readers also return false on unparseable
 * text. The list, vector, colour and time-span readers throw on bad numbers instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Tools
{
    public class XmlTools
    {
        #region Convenient methods

        public static int GetIntsAttribute(XElement node, string attrName, out int[] attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = new int[0];
                return 0;
            }
            // Parts may be separated by ';' or ','; "10;20" gives [10, 20] and returns 2. An empty
            // part, as in "10;", makes int.Parse throw.
            attrValue = xmlAttr.Value.Split(new[] { ';', ',' }).Select(a => int.Parse(a)).ToArray();
            return attrValue.Length;
        }

        public static bool GetIntAttribute(XElement node, string attrName, out int attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = 0;
                return false;
            }
            // Unparseable text also returns false, with attrValue set to 0 by TryParse.
            if (int.TryParse(xmlAttr.Value, out attrValue))
                return true;
            return false;
        }

        public static bool GetLongAttribute(XElement node, string attrName, out long attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = 0;
                return false;
            }
            if (long.TryParse(xmlAttr.Value, out attrValue))
                return true;
            return false;
        }

        public static bool GetFloatAttribute(XElement node, string attrName, out float attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = 0;
                return false;
            }
            // Commas become dots and parsing uses the invariant culture, so "1,5" and "1.5" both
            // read as 1.5 under any system locale.
            if (float.TryParse(xmlAttr.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out attrValue))
                return true;
            return false;
        }

        public static bool GetStringAttribute(XElement node, string attrName, out string attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = String.Empty;
                return false;
            }
            // A present but empty attribute still returns true, with an empty string.
            attrValue = xmlAttr.Value;
            return true;
        }

        public static bool GetBoolAttribute(XElement node, string attrName, out bool attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = false;
                return false;
            }
            // Only 1 or true, in any letter case, count as true. Any other present value, such as
            // yes, yields false, but the call still returns true.
            var val = xmlAttr.Value.ToLowerInvariant();
            if (val == "1" || val == "true")
                attrValue = true;
            else
                attrValue = false;
            return true;
        }

        public static bool GetTimeSpanAttribute(XElement node, string attrName, out TimeSpan attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = new TimeSpan(0);
                return false;
            }
            // TimeSpan.Parse throws on text it cannot read; "00:00:01.5" gives one and a half
            // seconds.
            attrValue = TimeSpan.Parse(xmlAttr.Value);
            return true;
        }

        public static bool GetEnumAttribute<T>(XElement node, string attrName, out T attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = default(T);
                return false;
            }
            try
            {
                // Matching ignores case, and any parse failure is caught and reported as false
                // with the default value.
                attrValue = (T)Enum.Parse(typeof(T), xmlAttr.Value, true);
            }
            catch (Exception)
            {
                attrValue = default(T);
                return false;
            }
            return true;
        }

        public static bool GetVector2Attribute(XElement node, string attrName, out Vector2 attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = Vector2.Zero;
                return false;
            }
            // Components are split only on ';' because a comma may be the decimal separator:
            // "1,5;2" gives (1.5, 2). Fewer than two parts still return true, with Vector2.Zero.
            var array = xmlAttr.Value.Split(';').Select(a => float.Parse(a.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            attrValue = array.Length >= 2 ? new Vector2(array[0], array[1]) : Vector2.Zero;
            return true;
        }

        public static bool GetVector3Attribute(XElement node, string attrName, out Vector3 attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                attrValue = Vector3.Zero;
                return false;
            }
            var array = xmlAttr.Value.Split(';').Select(a => float.Parse(a.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            // Needs three parts; otherwise Vector3.Zero is returned, still with true.
            attrValue = array.Length >= 3 ? new Vector3(array[0], array[1], array[2]) : Vector3.Zero;
            return true;
        }

        public static bool GetColorAttribute(XElement node, string attrName, out Color attrValue)
        {
            var xmlAttr = node.Attribute(XName.Get(attrName));
            if (xmlAttr == null)
            {
                // A missing colour reads as White, not as transparent black.
                attrValue = Color.White;
                return false;
            }
            // Three parts give an opaque colour ("255,0,0" is red with alpha 255), and four parts
            // set alpha explicitly. Any other count falls back to White while still returning
            // true.
            var array = xmlAttr.Value.Split(new[] { ';', ',' }).Select(a => int.Parse(a)).ToArray();
            if (array.Length == 3)
                attrValue = new Color(array[0], array[1], array[2], 255);
            else if (array.Length == 4)
                attrValue = new Color(array[0], array[1], array[2], array[3]);
            else
                attrValue = Color.White;
            return true;
        }

        #endregion
    }
}
