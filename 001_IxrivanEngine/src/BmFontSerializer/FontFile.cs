/*
 * Maps a bitmap-font XML document (info, common, pages, chars, kernings) onto objects through
 * XmlSerializer attributes, and answers kerning queries between two glyphs. GetKerning builds a
 * lookup from the Kernings list on first use and keeps it, adding Info's horizontal spacing to
 * every result.
 */
namespace BmFontSerializer
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("font")]
    public class FontFile
    {
        [XmlElement("info")]
        public FontInfo Info { get; set; }

        [XmlElement("common")]
        public FontCommon Common { get; set; }

        [XmlArray("pages")]
        [XmlArrayItem("page")]
        public List<FontPage> Pages { get; set; }

        [XmlArray("chars")]
        [XmlArrayItem("char")]
        public List<FontChar> Chars { get; set; }

        [XmlArray("kernings")]
        [XmlArrayItem("kerning")]
        public List<FontKerning> Kernings { get; set; }

        /// <summary>
        /// Kerning cache keyed by (first &lt;&lt; 16) + second. It stays null until the first
        /// GetKerning call and is never rebuilt, so later edits to Kernings are not seen.
        /// </summary>
        Dictionary<int, int> _kernings;

        public int GetKerning(FontChar firstChar, FontChar secondChar)
        {
            if (_kernings == null)
            {
                _kernings = new Dictionary<int, int>(Kernings != null ? Kernings.Count : 0);

                if (Kernings != null)
                {
                    foreach (var kerning in Kernings)
                    {
                        // Example: first 65 and second 86 give the key 65 * 65536 + 86 = 4259926.
                        var index = (kerning.First << 16) + kerning.Second;
                        // A repeated pair overwrites the earlier entry, so the last one in the
                        // list wins.
                        _kernings[index] = kerning.Amount + Info._Spacing.X;
                    }
                }
            }

            var i = (firstChar.ID << 16) + secondChar.ID;
            var ret = 0;
            // On a miss TryGetValue sets ret to 0, so an unlisted pair yields just the spacing.
            // For example, with spacing 1 a listed pair with amount -2 gives -1, and an unlisted
            // pair gives 1.
            if (!_kernings.TryGetValue(i, out ret))
            {
                ret += Info._Spacing.X;
            }

            return ret;
        }
    }
	
	[Serializable]
	public class FontPage
	{
		[XmlAttribute("id")]
		public int ID { get; set; }
		
		[XmlAttribute("file")]
		public string File { get; set; }
    }
	
	[Serializable]
	public class FontChar
	{
		[XmlAttribute("id")]
		public int ID { get; set; }
		
		[XmlAttribute("x")]
		public int X { get; set; }
		
		[XmlAttribute("y")]
		public int Y { get; set; }
		
		[XmlAttribute("width")]
		public int Width { get; set; }

        [XmlAttribute("height")]
        public int Height { get; set; }
		
		[XmlAttribute("xoffset")]
		public int XOffset { get; set; }
		
		[XmlAttribute("yoffset")]
		public int YOffset { get; set; }
		
		[XmlAttribute("xadvance")]
		public int XAdvance { get; set; }
		
		[XmlAttribute("page")]
		public int Page { get; set; }
		
		[XmlAttribute("chnl")]
		public int Channel { get; set; }
    }
	
	[Serializable]
	public class FontKerning
	{
		[XmlAttribute("first")]
		public int First { get; set; }
		
		[XmlAttribute("second")]
		public int Second { get; set; }
		
		[XmlAttribute("amount")]
		public int Amount { get; set; }
    }
}
