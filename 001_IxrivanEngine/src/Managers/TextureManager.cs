/*
 * Loads and unloads textures through a CustomContentManager, lower-casing every name so lookups
 * ignore case and match ImageManager's keys. Loaded textures are stamped with their lower-cased
 * name. Disposing also disposes the content manager and clears the reference.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Managers
{
	public class TextureManager : GameComponent, ITextureManager
	{
		public CustomContentManager CustomContentManager { get; private set; }

		public string								SecondaryRootDirectory
		{
			set { CustomContentManager.SecondaryRootDirectory = value;}
		}

		internal TextureManager(Game game) : base(game)
		{
			Enabled = false;
			CustomContentManager = new CustomContentManager(game);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CustomContentManager.Dispose();
				CustomContentManager = null;
			}
			base.Dispose(disposing);
		}

		private Texture2D GetTexture(string name)
		{
			name = name.ToLowerInvariant();
			Texture2D texture = CustomContentManager.Load<Texture2D>(name);
			// A missing texture trips an assert.
			System.Diagnostics.Trace.Assert(texture != null, string.Format("Failed to load texture '{0}'", name));
			texture.Name = name;
			return texture;
		}

		public void RemoveTexture(string name)
		{
			// The content manager is null after disposal, so removal then does nothing.
			if (CustomContentManager != null)
			{
				name = name.ToLowerInvariant();
				// Unload reports false for a name that is not loaded, which trips an assert.
				if (!CustomContentManager.Unload(name))
					System.Diagnostics.Trace.Assert(false, string.Format("RemoveTexture: texture '{0}' not found", name));
			}
		}

		public Texture2D this[string textureName]
		{
			get { return GetTexture(textureName); }
		}

		public int LoadedTexturesNum
		{
			get { return CustomContentManager.LoadedAssetsNum; }
		}
	}
}
