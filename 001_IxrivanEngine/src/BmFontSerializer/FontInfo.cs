namespace BmFontSerializer
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// The font's info element. Only the glyph spacing is read; the other attributes are skipped
    /// by XmlSerializer.
    /// </summary>
    [Serializable]
    public class FontInfo
    {
        /// <summary>
        /// The "x,y" text of the spacing attribute, e.g. "2,1". A missing attribute leaves the
        /// spacing at zero.
        /// </summary>
        [XmlAttribute("spacing")]
        public string Spacing
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0},{1}", _Spacing.X, _Spacing.Y); }
            set
            {
                var parts = value.Split(',');
                _Spacing = new Point(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
            }
        }

        [XmlIgnore]
        public Point _Spacing;
    }
}
