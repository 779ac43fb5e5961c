/*
 * Describes one image as a rectangle inside a possibly shared texture, along with the full size of
 * the image and where that rectangle sits within the full frame. GetRenderOffset turns the stored
 * offset into a draw offset, and mirrors it when the image is flipped. Dispose frees the texture
 * only when IsTextureOwned is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Gui
{
	public sealed class AtlasImage : IDisposable
	{
		private int _alphaXOffset;
		private int _alphaYOffset;

		public Texture2D Texture { get; private set; }
		public Rectangle Rectangle { get; private set; }

		public int Width { get; private set; }
		public int Height { get; private set; }

		internal bool				IsTextureOwned { get; set; }

		// created from texture, when all of the texture is used as an image
		public AtlasImage(Texture2D texture)
		: this(texture, new Rectangle(0, 0, texture.Width, texture.Height))
		{}
	
		// created from texture, when a rectagle part of texture is used as an image
		public AtlasImage(Texture2D texture, Rectangle rectangle)
		: this(texture, rectangle, 0, 0, rectangle.Width, rectangle.Height)
		{}

		public AtlasImage(Texture2D texture, Rectangle innerRectangle, int alphaXOffset, int alphaYOffset, int fullWidth, int fullHeight)
		{
			Texture = texture;
			Rectangle = innerRectangle;
			_alphaXOffset = alphaXOffset;
			_alphaYOffset = alphaYOffset;
			Width = fullWidth;
			Height = fullHeight;
		}

		public void Dispose()
		{
			if (IsTextureOwned && Texture != null)
				Texture.Dispose();
		}

		private int AlphaXOffsetFlipped
		{
			// The offset measured from the opposite edge: with Width 100, Rectangle.Width 60 and
			// offset 10, the flipped offset is 100 - 60 - 10 = 30.
			get { return Width - Rectangle.Width - _alphaXOffset; }
		}

		private int AlphaYOffsetFlipped
		{
			get { return Height - Rectangle.Height - _alphaYOffset; }
		}

		internal Vector2 GetRenderOffset(bool flipH, bool flipV)
		{
			var xOffset = flipH ? AlphaXOffsetFlipped : _alphaXOffset;
			var yOffset = flipV ? AlphaYOffsetFlipped : _alphaYOffset;
			// The offsets are negated.
			return new Vector2(-xOffset, -yOffset);
		}
	}
}
