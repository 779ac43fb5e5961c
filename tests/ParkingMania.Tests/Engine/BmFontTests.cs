/*
 * Parses a one-page BMFont XML description from memory with FontLoader, then checks the line
 * height, page file, per-glyph fields and the kerning lookups that FontFile exposes.
 */
using System.IO;
using System.Linq;
using System.Text;
using BmFontSerializer;
using Xunit;

namespace ParkingMania.Tests.Engine
{
    public class BmFontTests
    {
        /// <summary>
        /// Two glyphs, A (65) and V (86), and one kerning pair A→V of −3. The info spacing is 2,1,
        /// and its first value is what the kerning assertions add.
        /// </summary>
        const string Xml = @"<?xml version=""1.0""?>
<font>
  <info face=""Arial"" size=""32"" bold=""0"" spacing=""2,1"" padding=""0,0,0,0""/>
  <common lineHeight=""36"" base=""29"" scaleW=""256"" scaleH=""256"" pages=""1""/>
  <pages><page id=""0"" file=""arial_0.png""/></pages>
  <chars count=""2"">
    <char id=""65"" x=""1"" y=""2"" width=""20"" height=""24"" xoffset=""0"" yoffset=""5"" xadvance=""21"" page=""0"" chnl=""15""/>
    <char id=""86"" x=""22"" y=""2"" width=""19"" height=""24"" xoffset=""-1"" yoffset=""5"" xadvance=""20"" page=""0"" chnl=""15""/>
  </chars>
  <kernings count=""1""><kerning first=""65"" second=""86"" amount=""-3""/></kernings>
</font>";

        [Fact]
        public void Load_ReadsMetrics_AndKerningIsPairAmountPlusSpacing()
        {
            FontFile font;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Xml)))
                font = FontLoader.Load(stream);

            Assert.Equal(36, font.Common.LineHeight);
            Assert.Equal("arial_0.png", font.Pages.Single().File);
            var a = font.Chars.Single(c => c.ID == 65);
            var v = font.Chars.Single(c => c.ID == 86);
            // One tuple comparison checks A's advance, V's negative x offset and V's atlas x
            // together.
            Assert.Equal((21, -1, 22), (a.XAdvance, v.XOffset, v.X));

            Assert.Equal(-1, font.GetKerning(a, v)); // -3 + spacing 2
            Assert.Equal(2, font.GetKerning(v, a));  // pair order matters: only spacing
            // A glyph paired with itself has no kerning entry, so it also gets the spacing alone.
            Assert.Equal(2, font.GetKerning(a, a));
        }
    }
}
