/*
 * Caches SpriteFonts loaded through the game's content manager under their lowercase names, so
 * repeated lookups reuse one instance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SFont = Microsoft.Xna.Framework.Graphics.SpriteFont;

namespace Ixrivan.Engine.Managers
{
  public class FontManager : GameComponent, IFontManager
  {
    private Dictionary<string, SFont> _fonts = new Dictionary<string, SFont>();

    internal FontManager(Game game)
      : base(game)
    {
      base.Enabled = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // After disposal the map is null, and any further lookup throws NullReferenceException.
        _fonts = null;
      }
      base.Dispose(disposing);
    }

    public SFont this[string fontName]
    {
      get
      {
        return GetFont(fontName);
      }
    }

    private SFont GetFont(string fontName)
    {
      fontName = fontName.ToLowerInvariant();
      SFont retValue;
      if (_fonts.TryGetValue(fontName, out retValue))
      {
        return retValue;
      }
      // The lowercased name is also the asset name given to the content manager.
      retValue = Game.Content.Load<SFont>(fontName);

      if (retValue != null)
      {
        _fonts[fontName] = retValue;
        return retValue;
      }
      return null;
    }
  }
}
