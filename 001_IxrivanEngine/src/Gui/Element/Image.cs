using System;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Gui.Element
{
	public class Image : Window
	{
		private AtlasImage _picture;
		private FrameSprite _sprite;
		private bool _isFixedSize;

		public Color DisabledColor { get; set; }

		public void Flip(bool isHorizontal, bool isVertical)
		{
			_sprite.FlipHorizontally = isHorizontal;
			_sprite.FlipVertically = isVertical;
		}

		/// <summary>
		/// Uniform scale that fits the whole picture inside the size. Example: 200x100 picture into
		/// 100x100 gives scale 0.5.
		/// </summary>
		public Vector2 FixedSize 
		{
			set
			{
				_isFixedSize = true;
				Size = value;

				if(_picture != null)
				{
					Vector2 textureSize = new Vector2(_picture.Width, _picture.Height);
					float scale = Math.Min(value.X/textureSize.X, value.Y/textureSize.Y);
					_sprite.Scale = scale;
				}
			}
		}

		/// <summary>
		/// Stretches each axis on its own, so the picture's proportions may change.
		/// </summary>
		public Vector2 FreeFixedSize
		{
			set
			{
				_isFixedSize = true;
				Size = value;

				if(_picture != null)
				{
					Vector2 textureSize = new Vector2(_picture.Width, _picture.Height);
					float scaleX = value.X/textureSize.X;
					float scaleY = value.Y/textureSize.Y;
					_sprite.SetScale(scaleX, scaleY);
				}
			}
		}

		/// <summary>
		/// If image has FixedSize mode it always has the same size regardless of Image Width and Height. Can be set via FixedSize property.
		/// </summary>
		public bool IsFixedSize 
		{
			get { return _isFixedSize; }
			set
			{
				if(!value || _isFixedSize) // We can go from free mode to FixedSize mode, but can't do other way
					return;

				_isFixedSize = true;
				
				if(_picture != null)
				{
					// Freezes the current drawn size as the fixed size.
					FixedSize = new Vector2(_picture.Width, _picture.Height)*_sprite.Scale;
				}
			}
		}

		public Image()
			: this(null)
		{
		}

		public Image(string atlasImage, string name = "")
			: base(name)
		{
			DisabledColor = Color.Gray;

			CreateImage();

			if(!string.IsNullOrEmpty(atlasImage))
				Picture = GE.AtlasManager[atlasImage];
		}

		private void CreateImage()
		{
			_sprite = new FrameSprite
			{
				Parent = RenderNode,
				IsVisible = true,
				Tag = this
			};
		}

		protected override Window CreateCopy()
		{
			return new Image();
		}

		protected override void CloneParamsTo(Window clone)
		{
			base.CloneParamsTo(clone);
			var copy = clone as Image;
			if(copy == null)
				return;

			copy.Picture = Picture;
		}

		public AtlasImage Picture
		{
			get { return _picture; }
			set
			{
				AtlasImage oldPicture = _picture;
				_picture = value;
				if(_picture == null)
				{
					_sprite.IsVisible = false;
					_sprite.Image = null;
					return;
				}

				bool sizeCorrected = false;

				// An empty size takes the picture's size. A non-empty free size is resized only when
				// replacing an earlier picture; a fixed size always rescales the picture to fit.
				if(Size == Vector2.Zero)
				{
					sizeCorrected = true;
				}
				else
				{
					if(oldPicture != null || IsFixedSize)
						if(!IsFixedSize)
							sizeCorrected = true;
						else
						{
							Vector2 textureSize = new Vector2(_picture.Width, _picture.Height);
							float scale = Math.Min(Width/textureSize.X, Height/textureSize.Y);
							_sprite.Scale = scale;
						}
				}

				if(sizeCorrected)
				{
					Size = new Vector2(_picture.Width, _picture.Height);
				}

				_sprite.IsVisible = true;
				_sprite.Image = _picture;
				_sprite.Color = Color;
				_sprite.Alpha = EffectiveAlpha;
			}
		}

		protected override void OnAlphaChanged()
		{
			base.OnAlphaChanged();
			_sprite.Alpha = EffectiveAlpha;
		}

		protected override void OnColorChanged()
		{
			base.OnColorChanged();
			_sprite.Color = Color;
		}

		protected override void OnIsEnabledChanged()
		{
			base.OnIsEnabledChanged();
			// Enabling restores White, not Color.
			_sprite.Color = IsEnabled ? Color.White : DisabledColor;
		}
	}
}
