/*
 * A content manager that reads an asset from a secondary root when its .xnb is missing under the
 * primary one. It records disposable objects created while reading, so Unload can dispose them. On
 * Android it also keeps CPU-side pixel copies of textures registered through AddTextureWithBytes,
 * so they can be rewritten when the graphics device reloads its assets. The root directory is
 * swapped only for the length of one read and restored in a finally block. A texture leaves the
 * pixel map through its Disposing handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Managers
{
  public class CustomContentManager : ContentManager
  {
    #region TextureWithBytes struct
    /// <summary>
    /// Width and Height describe the stored pixel array, which may be smaller than the texture it
    /// is written back into.
    /// </summary>
    private struct TextureWithBytes
    {
      public Texture2D Texture;
      public uint[] Bytes;
      public int Width;
      public int Height;
    }
    #endregion

    private string _primaryRootDirectory;
    private ILogger _logger;
    public string SecondaryRootDirectory { get; set; }

    public CustomContentManager(Game game)
      : base(game.Content.ServiceProvider)
    {
      // Shares the root directory of the game's own content manager.
      _primaryRootDirectory = game.Content.RootDirectory;
      RootDirectory = _primaryRootDirectory;
      _logger = LoggingService.GetLogger<CustomContentManager>();
    }

    public int LoadedAssetsNum
    {
      get
      {
        return LoadedAssets.Count;
      }
    }

    private List<IDisposable> _disposableAssets = new List<IDisposable>();
    private Dictionary<Texture2D, TextureWithBytes> _texturesWithBytes = new Dictionary<Texture2D, TextureWithBytes>();

    public override T Load<T>(string assetName)
    {
      object asset;
      // A cached asset is cast to the requested type, so asking for a different type than the
      // first load throws InvalidCastException.
      if (LoadedAssets.TryGetValue(assetName, out asset))
      {
        return (T)asset;
      }

      if (!FileStorage.FileExists(Path.Combine(RootDirectory, assetName + ".xnb")))
      {
        // Falls back without checking the secondary root; if it also lacks the file, ReadAsset
        // fails.
        RootDirectory = SecondaryRootDirectory;
      }

      T loadedAsset;
      try
      {
        // ReadAsset passes each disposable object it creates to the callback, which adds it to
        // _disposableAssets.
        loadedAsset = ReadAsset<T>(assetName, _RecordDisposableAsset);
      }
      finally
      {
        // Restoring in finally keeps later loads on the primary root even when the read throws.
        RootDirectory = _primaryRootDirectory;
      }

      _logger.Log(string.Format("Loaded asset '{0}'", assetName));
      // Cached under the bare asset name, whichever root it came from.
      LoadedAssets[assetName] = loadedAsset;
      return loadedAsset;
    }

    public override void Unload()
    {
      // Look for disposable assets
      foreach (IDisposable disposable in _disposableAssets)
      {
        disposable.Dispose();
      }

      LoadedAssets.Clear();
      _disposableAssets.Clear();
      foreach (var texture in _texturesWithBytes.Keys)
      {
        // The handler is detached first: otherwise disposing would remove the texture from the
        // dictionary being enumerated, and the foreach would throw.
        texture.Disposing -= OnTextureDisposing;
        texture.Dispose();
      }
      _texturesWithBytes.Clear();
    }

    public bool Unload(string assetName)
    {
      object asset;
      LoadedAssets.TryGetValue(assetName, out asset);
      // Returns false for an unknown name. Only an asset that is itself IDisposable is disposed.
      if (asset != null)
      {
        // If the asset is disposable get rid of, otherwise just remove it
        var disposable = asset as IDisposable;
        if (disposable != null)
        {
          disposable.Dispose();
          _disposableAssets.Remove(disposable);
          _logger.Log(string.Format("Unloaded and disposed asset '{0}'", assetName));
        }
        else
        {
          _logger.Log(string.Format("Unloaded asset '{0}'", assetName));
        }
        LoadedAssets.Remove(assetName);
        return true;
      }
      return false;
    }

    private void _RecordDisposableAsset(IDisposable disposable)
    {
      _disposableAssets.Add(disposable);
    }

    internal void AddTextureWithBytes(Texture2D texture, uint[] bytes, int width, int height)
    {
      // On other platforms no pixel copies are kept, so these textures are not rewritten on device
      // reload.
      if (!Platform.IsAndroid)
      {
        return;
      }

      TextureWithBytes textureWithBytes = new TextureWithBytes { Texture = texture, Bytes = bytes, Width = width, Height = height };
      // Dictionary.Add throws ArgumentException if the same texture is registered twice.
      _texturesWithBytes.Add(texture, textureWithBytes);
      texture.Disposing += OnTextureDisposing;
    }

    private void OnTextureDisposing(object sender, EventArgs e)
    {
      Texture2D texture = sender as Texture2D;
      RemoveTextureWithBytes(texture);
    }

    private void RemoveTextureWithBytes(Texture2D texture)
    {
      _texturesWithBytes.Remove(texture);
    }

    protected override void ReloadGraphicsAssets()
    {
      base.ReloadGraphicsAssets();
      // Runs after the base reload, so the stored pixels go into the recreated textures.
      _ReloadTexturesWithBytes();
    }

    private void _ReloadTexturesWithBytes()
    {
      foreach (var item in _texturesWithBytes)
      {
        Texture2D texture = item.Key;
        TextureWithBytes textureWithBytes = item.Value;
        // On a size mismatch the whole texture is zeroed first, then the stored pixels fill only
        // the top-left rectangle. For example, 100x50 data on a 128x64 texture clears 8192 pixels
        // and writes 5000 into (0,0,100,50).
        if (textureWithBytes.Width != texture.Width || textureWithBytes.Height != texture.Height)
        {
          var data = new uint[texture.Width * texture.Height];
          texture.SetData(data);
          var rect = new Rectangle(0, 0, textureWithBytes.Width, textureWithBytes.Height);
          texture.SetData(0, rect, textureWithBytes.Bytes, 0, textureWithBytes.Bytes.Length);
        }
        else
        {
          texture.SetData(textureWithBytes.Bytes);
        }
      }
    }
  }
}
