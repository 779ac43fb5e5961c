/*
 * Caches AtlasImage wrappers by lower-cased name over textures from TextureManager, and builds new
 * images from streams, raw pixel arrays or regions of atlas images. New textures are padded to
 * power-of-two sizes with the pixels placed at the top-left. Images larger than maxSize are shrunk
 * through a render target. Images built from pixel arrays are registered with their pixels in the
 * custom content manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TextureManager = Ixrivan.Engine.Managers.TextureManager;
using Ixrivan.Engine.Services;

namespace Ixrivan.Engine.Managers
{
	public class ImageManager : GameComponent
	{
		/// <summary>
		/// Keys are always lower-cased.
		/// </summary>
		private Dictionary<string, AtlasImage> _images = new Dictionary<string, AtlasImage>();
		private TextureManager _textureManager;
		/// <summary>
		/// Static so the static helpers can log; each constructor call replaces it.
		/// </summary>
		private static ILogger _logger;

		public ImageManager(Game game, TextureManager textureManager) : base(game)
		{
			Enabled = false;
			_textureManager = textureManager;
			_logger = LoggingService.GetLogger<ImageManager>();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnloadAll();
			}
			base.Dispose(disposing);
		}

		// gets a specific image, faster than pulling it from the AtlasManager
		public AtlasImage this[string name]
		{
			get
			{
				// Lower-casing makes lookups case-insensitive and matches the names TextureManager
				// uses.
				name = name.ToLowerInvariant();
				AtlasImage image;
				if (_images.TryGetValue(name, out image))
					return image;
				// Wraps the whole texture without owning it, so disposing the image leaves the
				// texture alone; the texture is released through RemoveTexture instead.
				image = new AtlasImage(_textureManager[name]);
				_images[name] = image;
				return image;
			}
		}

		/// <summary>
		/// The name is lower-cased here, so a mixed-case name finds the cached entry, matching
		/// TextureManager.
		/// </summary>
		public void UnloadImage(string name)
		{
			name = name.ToLowerInvariant();
			_textureManager.RemoveTexture(name);
			_images.Remove(name);
		}

		public void UnloadAll()
		{
			// Releases the textures of cached names only; the cached images themselves are not
			// disposed, just dropped.
			foreach (var kv in _images)
			{
				var name = kv.Key;
				_textureManager.RemoveTexture(name);
			}
			_images.Clear();
		}

		public AtlasImage FromStream(GraphicsDevice graphicsDevice, Stream stream)
		{
			return FromStream(graphicsDevice, stream, int.MaxValue);
		}

		public AtlasImage FromStream(GraphicsDevice graphicsDevice, Stream stream, int maxSize)
		{
			int width;
			int height;
			var bytes = _GetImageData(graphicsDevice, stream, out width, out height);
			return FromBytes(graphicsDevice, bytes, width, height, maxSize);
		}

		public AtlasImage FromAtlasImage(GraphicsDevice graphicsDevice, string imageName)
		{
			var atlasImage = GE.AtlasManager[imageName];
			var texture = atlasImage.Texture;
			// For example, a 100x60 region gets a 128x64 texture, and only its top-left 100x60 is
			// written.
			var width = _RoundUpToHighestPowerOf2(atlasImage.Rectangle.Width);
			var height = _RoundUpToHighestPowerOf2(atlasImage.Rectangle.Height);

			// The entire source texture is read back, even though only the region is then copied
			// out of it.
			var textureBytes = new uint[texture.Width * texture.Height];
			texture.GetData(textureBytes);

			var newTexture = new Texture2D(graphicsDevice, width, height);

			var subtextureBytes = _GetImageData(textureBytes, texture.Width, atlasImage.Rectangle);
			var textureRectangle = new Rectangle(0, 0, atlasImage.Rectangle.Width, atlasImage.Rectangle.Height);
			newTexture.SetData(0, textureRectangle, subtextureBytes, 0, subtextureBytes.Length);

			// Owned, so disposing the image frees the texture; unlike FromBytes, it is not
			// registered with the content manager.
			var newImage = new AtlasImage(newTexture, textureRectangle) { IsTextureOwned = true };
			return newImage;
		}

		public AtlasImage FromBytes(GraphicsDevice graphicsDevice, uint[] bytes, int width, int height)
		{
			return FromBytes(graphicsDevice, bytes, width, height, int.MaxValue);
		}

		public AtlasImage FromBytes(GraphicsDevice graphicsDevice, uint[] bytes, int width, int height, int maxSize)
		{
			// Bad input trips an assert and yields null rather than throwing.
			if (bytes == null || width == 0 || height == 0)
			{
				System.Diagnostics.Trace.Assert(false, "wrong argument");
				return null;
			}
			// The array must hold exactly width*height pixels, e.g. 6 for 3x2.
			if (bytes.Length != width * height)
			{
				System.Diagnostics.Trace.Assert(false, "wrong image size");
				return null;
			}
			var newWidth = _RoundUpToHighestPowerOf2(width);
			var newHeight = _RoundUpToHighestPowerOf2(height);
			var texture = new Texture2D(graphicsDevice, newWidth, newHeight);
			var rectangle = new Rectangle(0, 0, width, height);
			// When padding was added, only the top-left rectangle is written; otherwise the array
			// fills the whole texture.
			if (width != newWidth || height != newHeight)
				texture.SetData(0, rectangle, bytes, 0, bytes.Length);
			else
				texture.SetData(bytes);
			var srcTexture = texture;

			// If the image was shrunk, the original texture has been disposed and replaced by a
			// render target. The pixels are then reread from it, so width and height become the
			// padded render-target size.
			texture = _ResizeTexture(texture, rectangle, maxSize, out rectangle);
			if (!ReferenceEquals(srcTexture, texture))
			{
				width = texture.Width;
				height = texture.Height;
				bytes = new uint[width * height];
				try
				{
					texture.GetData(bytes);
				}
				catch (Exception e)
				{
					_logger.Log("FromBytes texture.GetData exception " + e);
					return null;
				}
			}
			var image = new AtlasImage(texture, rectangle);
			image.IsTextureOwned = true;

			// Registers the texture together with its pixel array and size.
			_textureManager.CustomContentManager.AddTextureWithBytes(texture, bytes, width, height);
			return image;
		}

		private static int _RoundUpToHighestPowerOf2(int v)
		{
			// Smears the highest set bit downward: 100 becomes 99, then 127, then 128, while 64
			// stays 64 and 0 stays 0.
			v--;
			v |= v >> 1;
			v |= v >> 2;
			v |= v >> 4;
			v |= v >> 8;
			v |= v >> 16;
			v++;
			return v;
		}

		private uint[] _GetImageData(uint[] data, int width, Rectangle rectangle)
		{
			// Copies a sub-rectangle out of a row-major array whose row stride is width; a
			// rectangle at (2,1) in a 10-wide array reads index x+2+(y+1)*10.
			var bytes = new uint[rectangle.Width * rectangle.Height];
			for (var x = 0; x < rectangle.Width; ++x)
			{
				for (var y = 0; y < rectangle.Height; ++y)
				{
					bytes[x + y * rectangle.Width] = data[x + rectangle.X + (y + rectangle.Y) * width];
				}
			}
			return bytes;
		}

		static uint[] _GetImageData(GraphicsDevice graphicsDevice, Stream stream, out int width, out int height)
		{
			bool isBitmapDecodingSucceeded = false;
			width = 0;
			height = 0;
			uint[] bytes = null;
			// Decoding with Android's BitmapFactory is tried first, asking for 32-bit ARGB pixels.
			var options = new Android.Graphics.BitmapFactory.Options();
			options.InPreferredConfig = Android.Graphics.Bitmap.Config.Argb8888;
			var bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream, null, options);
			if (bitmap != null)
			{
				width = bitmap.Width;
				height = bitmap.Height;
				// Bytes per pixel is estimated as RowBytes/width, rounded; any result other than 4
				// aborts with null.
				int bytesPerPixel = (int)Math.Round(((float)bitmap.RowBytes) / width);
				if (bytesPerPixel != 4)
				{
					_logger.Log("AtlasImage._GetImageData unexpected bytesPerPixel: " + bytesPerPixel);
					return null;
				}
				bytes = new uint[bitmap.RowBytes / 4 * bitmap.Height];
				// The locked pixel memory is copied straight into the uint array by viewing it as
				// int[].
				System.Runtime.InteropServices.Marshal.Copy(bitmap.LockPixels(), (int[])(object)bytes, 0, bytes.Length);
				bitmap.UnlockPixels();
				isBitmapDecodingSucceeded = true;
			}
			// Only if the bitmap decode returned null does it fall back to Texture2D.FromStream on
			// the same stream.
			if (isBitmapDecodingSucceeded)
				return bytes;

			try
			{
				using (Texture2D originalTexture = Texture2D.FromStream(graphicsDevice, stream))
				{
					width = originalTexture.Width;
					height = originalTexture.Height;
					bytes = new uint[width * height];
					originalTexture.GetData(bytes);
				}
			}
			catch (Exception e)
			{
				// On failure the exception is logged and null is returned, which FromBytes then
				// rejects.
				_logger.Log(e);
			}
			return bytes;
		}

		static Texture2D _ResizeTexture(Texture2D texture, Rectangle sourceRect, int maxSize, out Rectangle resizedRect)
		{
			// Images within maxSize on both sides pass through unchanged; the int.MaxValue default
			// never resizes.
			if (sourceRect.Width <= maxSize && sourceRect.Height <= maxSize)
			{
				resizedRect = sourceRect;
				return texture;
			}

			// The longer side is scaled to maxSize: 2048x1024 with maxSize 512 gives scale 4 and a
			// 512x256 result.
			var scale = (float)Math.Max(sourceRect.Width, sourceRect.Height) / maxSize;
			var resizedRectangle = new Rectangle(0, 0, (int)Math.Round(sourceRect.Width / scale), (int)Math.Round(sourceRect.Height / scale));

			var graphicsDevice = texture.GraphicsDevice;
			// The render target is padded to power-of-two sizes and cleared to transparent, so the
			// padding stays transparent.
			var renderTarget = new RenderTarget2D(graphicsDevice, _RoundUpToHighestPowerOf2(resizedRectangle.Width), _RoundUpToHighestPowerOf2(resizedRectangle.Height));
			graphicsDevice.SetRenderTarget(renderTarget);
			graphicsDevice.Clear(Color.Transparent);

			using (var spriteBatch = new SpriteBatch(graphicsDevice))
			{
				spriteBatch.Begin();
				spriteBatch.Draw(texture, resizedRectangle, sourceRect, Color.White);
				spriteBatch.End();
			}

			graphicsDevice.SetRenderTarget(null);
			// The source texture is disposed here, so callers must use only the returned texture.
			texture.Dispose();

			resizedRect = resizedRectangle;
			return renderTarget;
		}
	}
}
