/*
 * Reads atlas XML descriptors from title storage and keeps a map from lowercase image names to
 * AtlasImage entries, each pairing a texture from the injected texture manager with a source
 * rectangle and a destination offset and size. LoadAtlas registers every "image" element of a
 * file. UnloadAtlas rereads the same file, drops the matching names, and then asks the texture
 * manager to remove each distinct texture the file referenced. Both paths normalize names and
 * texture paths the same way, so an entry is found again only when its name and src attributes
 * still match.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Managers
{
  public class AtlasManager : GameComponent
  {
    private ITextureManager _textureManager;
    private const string ATLASES_PATH = "atlases/";
    private readonly Dictionary<string, AtlasImage> _atlasImages = new Dictionary<string, AtlasImage>();

    public AtlasManager(Game game, ITextureManager textureManager)
      : base(game)
    {
      // The component has no per-frame work, so the game's Update calls to it are switched off.
      base.Enabled = false;
      this._textureManager = textureManager;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    public AtlasImage this[string name]
    {
      get
      {
        // Stored keys are lowercase with the extension cut off, so an image named "Hero.png" is
        // found as "Hero" or "hero" but not as "Hero.png". An unknown name returns null.
        name = name.ToLowerInvariant();
        AtlasImage atlasImage = null;
        _atlasImages.TryGetValue(name, out atlasImage);
        return atlasImage;
      }
    }

    #region Atlas loading-removal code
    public void LoadAtlas(string name)
    {
      Stream xmlStream = TitleContainer.OpenStream(name);
      XDocument atlasDocument = XDocument.Load(xmlStream);
      xmlStream.Close();

      if (atlasDocument.Root == null)
      {
        // A document without a root element registers nothing.
        return;
      }

      foreach (XElement imageNode in atlasDocument.Root.Elements(XName.Get("image")))
      {
        _AddAtlasImageNode(imageNode);
      }
    }
    

    public void UnloadAtlas(string name)
    {
      Stream xmlStream = TitleContainer.OpenStream(name);
      XDocument atlasDocument = XDocument.Load(xmlStream);
      xmlStream.Close();

      if (atlasDocument.Root == null)
      {
        return;
      }

      // A set, because many images usually share one texture, and each texture should be removed
      // only once.
      HashSet<string> _texturePathsToDelete = new HashSet<string>();
      foreach (XElement imageNode in atlasDocument.Root.Elements(XName.Get("image")))
      {
        string texturePath;
        _DeleteAtlasImageNode(imageNode, out texturePath);

        if (texturePath != null)
        {
          _texturePathsToDelete.Add(texturePath);
        }
      }

      // Textures are released only after every image referencing them has left the map.
      foreach (string texturePath in _texturePathsToDelete)
      {
        _textureManager.RemoveTexture(texturePath);
      }
    }

    private void _AddAtlasImageNode(XElement node)
    {
      string name, srcPath;
      int x, y, w, h;
      // If any required attribute is missing, or an integer attribute doesn't parse, the node is
      // skipped without notice.
      if (!_GetStringAttribute(node, "name", out name) ||
      !_GetStringAttribute(node, "src", out srcPath) ||
      !_GetIntAttribute(node, "x", out x) ||
      !_GetIntAttribute(node, "y", out y) ||
      !_GetIntAttribute(node, "w", out w) ||
      !_GetIntAttribute(node, "h", out h))
      {
        return;
      }
      
      srcPath = _AdjustSourcePath(srcPath);
      name = _AdjustImageName(name);

      // The destination attributes are optional: dx and dy default to 0, and dw and dh default to
      // the source size. A node with w="32" h="16" and no d* attributes gets a destination of
      // (0,0,32,16).
      int dx, dy, dw, dh;
      if (!_GetIntAttribute(node, "dx", out dx))
      {
        dx = 0;
      }
      if (!_GetIntAttribute(node, "dy", out dy))
      {
        dy = 0;
      }
      if (!_GetIntAttribute(node, "dw", out dw))
      {
        dw = w;
      }
      if (!_GetIntAttribute(node, "dh", out dh))
      {
        dh = h;
      }

      Texture2D texture = _textureManager[srcPath];
      Rectangle sourceRect = new Rectangle(x, y, w, h);
      Rectangle destRect = new Rectangle(dx, dy, dw, dh);

      AtlasImage newAtlasImg = new AtlasImage(texture, sourceRect, dx, dy, dw, dh);
      // Assigning through the indexer replaces any earlier image with the same name, so a later
      // atlas overrides an earlier one.
      _atlasImages[name] = newAtlasImg;
    }

    private void _DeleteAtlasImageNode(XElement node, out string textureName)
    {
      textureName = null;
      string name, srcPath;

      if (!_GetStringAttribute(node, "name", out name) ||
      !_GetStringAttribute(node, "src", out srcPath))
      {
        return;
      }

      textureName = _AdjustSourcePath(srcPath);
      name = _AdjustImageName(name);

      _atlasImages.Remove(name);
    }

    private string _AdjustSourcePath(string srcPath)
    {
      // Cuts the extension and prefixes the atlas folder, e.g. "ui.png" becomes "atlases/ui". A
      // src with no '.' makes LastIndexOf return -1, and Substring then throws.
      return ATLASES_PATH + srcPath.Substring(0, srcPath.LastIndexOf('.'));
    }

    private static string _AdjustImageName(string name)
    {
      // "Icons/Sword.png" becomes "icons/sword". As with source paths, a name without '.' throws.
      return name.Substring(0, name.LastIndexOf('.')).ToLowerInvariant();
    }

    private static bool _GetIntAttribute(XElement node, string attrName, out int attrValue)
    {
      XAttribute attribute = node.Attribute(XName.Get(attrName));
      if (attribute == null)
      {
        attrValue = 0;
        return false;
      }

      // On a parse failure TryParse leaves attrValue at 0, matching the missing-attribute case.
      if (int.TryParse(attribute.Value, out attrValue))
      {
        return true;
      }

      return false;
    }

    private static bool _GetStringAttribute(XElement node, string attrName, out string attrValue)
    {
      XAttribute attribute = node.Attribute(XName.Get(attrName));
      if (attribute == null)
      {
        attrValue = string.Empty;
        return false;
      }

      attrValue = attribute.Value;
      return true;
    }
    #endregion
  }
}
