/*
 * Shows a toggle button as two sprites. The button sprite hangs under the render node, and the
 * check sprite hangs under the button sprite at a small depth offset and is visible only while
 * checked. Pressing swaps in the pressed image, or tints the normal image gray when there is none.
 * AdjustSize keeps the control no smaller than the button image and places the image inside any
 * extra room by the alignment properties. Each constructor builds the sprites before setting
 * images, because the image setters write to them.
 */
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Gui.Element
{
	public class CheckButton : ToggleButton
	{
		private FrameSprite _buttonSprite;
		private AtlasImage _checkImage;
		private FrameSprite _checkSprite;
		private HorizontalAlignment _horizontalAlignment;
		private AtlasImage _normalImage;
		private Vector2 _spriteAlignOffset;
		private VerticalAlignment _verticalAlignment;

		public CheckButton()
		{
			CreateRenderEntities();
		}

		public CheckButton(string name)
			: base(name)
		{
			CreateRenderEntities();
		}

		public CheckButton(string normalImage, string pressedImage, string name)
			: base(name)
		{
			// The sprites must exist before the image setters run, since NormalImage and
			// CheckImage write straight to them.
			CreateRenderEntities();
			NormalImage = GE.AtlasManager[normalImage];
			PressedImage = GE.AtlasManager[pressedImage];
		}

		public CheckButton(string normalImage, string pressedImage, string checkedImage, string name)
			: base(name)
		{
			CreateRenderEntities();
			NormalImage = GE.AtlasManager[normalImage];
			PressedImage = GE.AtlasManager[pressedImage];
			CheckImage = GE.AtlasManager[checkedImage];
		}

		public AtlasImage NormalImage
		{
			get { return _normalImage; }
			set
			{
				_normalImage = value;

				// A null image hides the button sprite and skips resizing, so the control keeps
				// its last size.
				if(_normalImage == null)
				{
					_buttonSprite.IsVisible = false;
					return;
				}

				_buttonSprite.Image = _normalImage;
				_buttonSprite.IsVisible = true;
				AdjustSize();
			}
		}

		public AtlasImage PressedImage { get; set; }

		public AtlasImage CheckImage
		{
			get { return _checkImage; }
			set
			{
				_checkImage = value;
				// Only the image changes here; the check sprite's visibility still follows
				// IsChecked alone.
				_checkSprite.Image = _checkImage;
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set
			{
				_horizontalAlignment = value;
				AdjustSize();
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return _verticalAlignment; }
			set
			{
				_verticalAlignment = value;
				AdjustSize();
			}
		}

		private void CreateRenderEntities()
		{
			_buttonSprite = new FrameSprite
			{
				Parent = RenderNode,
				IsVisible = true,
				Tag = this
			};

			// The sprite starts shown or hidden by the current IsChecked, and OnCheckedChanged
			// keeps it in step afterwards.
			_checkSprite = new FrameSprite
			{
				Depth = 0.01f,
				Parent = _buttonSprite,
				IsVisible = IsChecked,
				Tag = this
			};
		}

		protected override Window CreateCopy()
		{
			return new CheckButton();
		}

		protected override void CloneParamsTo(Window clone)
		{
			base.CloneParamsTo(clone);
			var copy = clone as CheckButton;
			if(copy == null)
				return;

			copy.IsChecked = IsChecked;
			copy.NormalImage = NormalImage;
			copy.PressedImage = PressedImage;
			copy.CheckImage = CheckImage;
		}

		private void AdjustSize()
		{
			if(_normalImage == null || _buttonSprite == null)
				return;

			// Spacing is the room left once the button image fits; zero or less means the image
			// fills or overflows that axis. For example, Size 100x40 with a 60x40 image gives
			// spacing 40 and 0.
			Vector2 spacing = new Vector2(Size.X - _buttonSprite.WorldBounds.Width, Size.Y - _buttonSprite.WorldBounds.Height);

			Vector2 controlSize = Size;

			// With no spare room, the control takes the image's width and the image gets no
			// offset, so Size 40 with a 60-wide image becomes width 60.
			if(spacing.X <= 0)
			{
				controlSize.X = _buttonSprite.WorldBounds.Width;
				_spriteAlignOffset.X = 0;
			}
			else
			{
				// The image sits half the spare room away from the centre: with spacing 40, Left
				// gives -20 and Right gives 20.
				switch(_horizontalAlignment)
				{
					case HorizontalAlignment.Left:
						_spriteAlignOffset.X = -spacing.X/2;
						break;
					case HorizontalAlignment.Center:
						_spriteAlignOffset.X = 0;
						break;
					case HorizontalAlignment.Right:
						_spriteAlignOffset.X = spacing.X/2;
						break;
				}
			}

			if(spacing.Y <= 0)
			{
				controlSize.Y = _buttonSprite.WorldBounds.Height;
				_spriteAlignOffset.Y = 0;
			}
			else
			{
				switch(_verticalAlignment)
				{
					case VerticalAlignment.Top:
						_spriteAlignOffset.Y = -spacing.Y/2;
						break;
					case VerticalAlignment.Center:
						_spriteAlignOffset.Y = 0;
						break;
					case VerticalAlignment.Bottom:
						_spriteAlignOffset.Y = spacing.Y/2;
						break;
				}
			}

			_buttonSprite.Position = MathTools.RoundVector(_spriteAlignOffset);

			Size = controlSize; // We should set new size to the root in order not to spoil Bounds calculations
		}

		protected override void OnButtonStateChanged()
		{
			// Without a pressed image, the normal image is tinted gray; returning to Normal
			// restores the white tint. Any other state leaves the sprite as it is.
			if(State == ButtonState.Pressed)
			{
				_buttonSprite.Image = PressedImage ?? NormalImage;
				if(PressedImage == null)
					_buttonSprite.Color = Color.Gray;
			}
			else if(State == ButtonState.Normal)
			{
				_buttonSprite.Image = NormalImage;
				_buttonSprite.Color = Color.White;
			}
		}

		protected override void OnCheckedChanged()
		{
			_checkSprite.IsVisible = IsChecked;

			base.OnCheckedChanged();
		}

		protected override void OnAlphaChanged()
		{
			base.OnAlphaChanged();
			_buttonSprite.Alpha = EffectiveAlpha;
			_checkSprite.Alpha = EffectiveAlpha;
		}

		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();
			AdjustSize();
		}
	}
}
