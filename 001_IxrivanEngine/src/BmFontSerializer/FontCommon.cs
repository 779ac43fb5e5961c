namespace BmFontSerializer
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The font's common element. Only the line height is read; the other attributes are skipped
    /// by XmlSerializer.
    /// </summary>
    [Serializable]
    public class FontCommon
    {
        /// <summary>
        /// Distance in pixels between the tops of two text lines.
        /// </summary>
        [XmlAttribute("lineHeight")]
        public int LineHeight { get; set; }
    }
}
