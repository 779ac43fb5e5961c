/*
 * Reads BMFont-style XML from a stream into a FontFile with XmlSerializer.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BmFontSerializer
{
    public class FontLoader
    {
        public static FontFile Load(Stream stream)
        {
            var serializer = new XmlSerializer(typeof (FontFile));

            // DTDs are skipped and no resolver is set, so nothing external is fetched while
            // parsing.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };

            using (var reader = XmlReader.Create(stream, settings))
            {
                // The "as" cast gives null instead of throwing if the result is not a FontFile.
                return serializer.Deserialize(reader) as FontFile;
            }
        }
    }
}
