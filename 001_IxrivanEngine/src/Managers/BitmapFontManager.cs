/*
 * Loads BMFont descriptors on first request and caches each resulting bitmap font under its
 * lowercase name. The font file comes from a European or Asian folder, chosen by the localization
 * service's current language type. Its first page image is fetched through the engine texture
 * manager with the extension cut off. The cache key holds no language, so a font loaded before a
 * language switch stays in use until ClearFontsCache is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixrivan.Engine.Services.Localization;
using BmFontSerializer;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Managers
{
  using SFont = Gui.BitmapFont;

  public class BitmapFontManager : GameComponent, IBitmapFontManager
  {
    private const string EUROPEAN_PATH = "fonts/eu";
    private const string ASIAN_PATH = "fonts/as";

    private readonly Dictionary<string, SFont> _fonts = new Dictionary<string, SFont>();

    internal BitmapFontManager(Game game)
      : base(game)
    {
      // Pure lookup service with no per-frame work, so Update calls are switched off.
      base.Enabled = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ClearFontsCache();
      }
      base.Dispose(disposing);
    }

    public void ClearFontsCache()
    {
      _fonts.Clear();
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

      string langPath = "";
      if (GE.LocalizationService.CurrentLanguageType == LanguageType.Asian)
      {
        langPath = ASIAN_PATH;
      }
      else
      {
        langPath = EUROPEAN_PATH;
      }

      // The descriptor path is built from "content/", the language folder and the lowercased font
      // name.
      using (Stream fontStream = TitleContainer.OpenStream(Path.Combine("content/", langPath, fontName)))
      {
        FontFile file = FontLoader.Load(fontStream);
        // Only the first page is used, so the font must fit on a single texture.
        string fontTexturePath = Path.Combine(langPath, file.Pages[0].File);
        // Drops the last four characters, assuming a dot and a three-letter extension:
        // "arial_0.png" becomes "fonts/eu/arial_0".
        fontTexturePath = fontTexturePath.Substring(0, fontTexturePath.Length - 4);
        var fontTexture = GE.TextureManager[fontTexturePath];
        retValue = new SFont(file, fontTexture);
        fontStream.Close();
      }

      if (retValue != null)
      {
        _fonts[fontName] = retValue;
        return retValue;
      }
      return null;
    }
  }
}
