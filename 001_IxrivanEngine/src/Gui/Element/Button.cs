/*
 * Draws a window as a push button. A frame sprite under the window's render node shows the normal,
 * pressed or disabled image, and an optional bitmap-font text sprite hangs below that sprite.
 * State changes from the touch handling in ButtonBase come back through OnButtonStateChanged,
 * which swaps the image and tint. Image, alignment, size and scale changes all lead to AdjustSize,
 * which grows the window to fit the image and offsets the sprite inside a larger window. The text
 * sprite is only created once a font or non-empty text is set.
 */
using System;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Tools;

namespace Ixrivan.Engine.Gui.Element
{
	public class Button : ButtonBase
	{
		/// <summary>
		/// Each constructor creates the frame sprite before anything else, because the image and
		/// text setters write to it; the base constructor has already made the RenderNode the
		/// sprite is parented to.
		/// </summary>
		public Button() {
			CreateImageRenderEntity();
		}

		public Button(string name) : base(name) {
			CreateImageRenderEntity();
		}

		/// <summary>
		/// Image names are looked up in GE.AtlasManager, and the window name defaults to an empty
		/// string.
		/// </summary>
		public Button(string normalImage, string pressedImage, string name = "") : base(name) {
			CreateImageRenderEntity();
			NormalImage = GE.AtlasManager[normalImage];
			PressedImage = GE.AtlasManager[pressedImage];
		}

		/// <summary>
		/// As above, plus a text sprite, which the Font setter creates and which then takes the
		/// translated text.
		/// </summary>
		public Button(string normalImage, string pressedImage, string text, string font, string name = "") : base(name) {
			CreateImageRenderEntity();
			NormalImage = GE.AtlasManager[normalImage];
			PressedImage = GE.AtlasManager[pressedImage];
			Font = font;
			Text = text;
		}

		/// <summary>
		/// Changing either alignment re-runs AdjustSize, so the sprite offset follows at once;
		/// alignment only has an effect on an axis where the window is larger than the image.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment{
			get => _horizontalAlignment;

			set {
				_horizontalAlignment = value;
				AdjustSize();
			}
		}

		public VerticalAlignment VerticalAlignment{
			get => _verticalAlignment;

			set {
				_verticalAlignment = value;
				AdjustSize();
			}
		}

		/// <summary>
		/// A null image hides the sprite and leaves the window size alone; a non-null image is
		/// shown, and AdjustSize may grow the window to the image bounds.
		/// </summary>
		public AtlasImage NormalImage {
			get { return _normalImage; }
			set {
				_normalImage = value;
				if (_normalImage == null)
					_buttonSprite.IsVisible = false;
				else {
					_buttonSprite.Image = _normalImage;
					_buttonSprite.IsVisible = true;
					AdjustSize();
				}
			}
		}

		/// <summary>
		/// Pressed and disabled images are only read in OnButtonStateChanged, so setting them
		/// changes nothing on screen until the next state or enabled change.
		/// </summary>
		public AtlasImage PressedImage { get; set; }
		public AtlasImage DisabledImage { get; set; }

		/// <summary>
		/// Null or empty font names are ignored, so the current font stays; the getter reads null
		/// while there is no text sprite.
		/// </summary>
		public string Font {
			get { return _textSprite == null ? null : _textSprite.Font; }
			set {
				if (String.IsNullOrEmpty(value))
					return;
				CreateTextSprite();
				_textSprite.Font = value;
			}
		}

		/// <summary>
		/// Text passes the value through the localization service, while TextDontLocalize stores it
		/// as given; empty or null text creates no text sprite, but it does clear one that already
		/// exists.
		/// </summary>
		public string Text{
			get { return _textSprite == null ? "" : _textSprite.Text; }
			set { TextDontLocalize = GE.LocalizationService.GetTranslation(value); }
		}

		public string TextDontLocalize{
			set{
				if (_textSprite == null && String.IsNullOrEmpty(value))
					return;
				CreateTextSprite();
				_textSprite.Text = value;
			}
		}

		public void SetTextAndFont(string text, string font) {
			Font = font;
			Text = text;
		}

		/// <summary>
		/// TextPosition and TextSize reach straight into the text sprite, so Font or non-empty text
		/// must be set first.
		/// </summary>
		public Vector2 TextPosition {
			get { return _textSprite.Position; }
			set { _textSprite.Position = value; }
		}

		public Vector2 TextSize {
			get { return _textSprite.TextRegion; }
			set { _textSprite.SetMultiline(value); }
		}

		public Color NormalTextColor {
			get { return _normalTextColor; }
			set {
				_normalTextColor = value;
				_UpdateTextColor();
			}
		}

		public Color DisabledTextColor {
			get { return _disabledTextColor; }
			set {
				_disabledTextColor = value;
				_UpdateTextColor();
			}
		}

		/// <summary>
		/// The disabled colour applies whenever IsEnabled is false, which includes the case of a
		/// disabled ancestor.
		/// </summary>
		void _UpdateTextColor() {
			if (_textSprite != null)
				_textSprite.Color = (IsEnabled ? _normalTextColor : _disabledTextColor);
		}

		/// <summary>
		/// Fits the window to the image on each axis. Where Size is not larger than the sprite
		/// bounds, that Size component becomes the sprite's. Where it is larger, the sprite is
		/// offset from the window center by half the spare room. For Size.X 200 and sprite width
		/// 120 the spare room is 80, so Left gives -40 (the sprite spans -100..20 of the -100..100
		/// window), Right gives +40 and Center gives 0.
		/// </summary>
		protected void AdjustSize() {
			if (_normalImage == null || _buttonSprite == null)
				return;
			Vector2 alignSize = new Vector2(Size.X - _buttonSprite.WorldBounds.Width, Size.Y - _buttonSprite.WorldBounds.Height);
			var resultSize = Size;
			if (alignSize.X <= 0)
			{
				resultSize.X = _buttonSprite.WorldBounds.Width;
				_spriteAlignOffset.X = 0;
			}
			else
			{
				switch (_horizontalAlignment)
				{
					case HorizontalAlignment.Left:
						_spriteAlignOffset.X = -alignSize.X / 2;
						break;
					case HorizontalAlignment.Center:
						_spriteAlignOffset.X = 0;
						break;
					case HorizontalAlignment.Right:
						_spriteAlignOffset.X = alignSize.X / 2;
						break;
				}
			}

			if (alignSize.Y <= 0)
			{
				resultSize.Y = _buttonSprite.WorldBounds.Height;
				_spriteAlignOffset.Y = 0;
			}
			else
			{
				switch (_verticalAlignment)
				{
					case VerticalAlignment.Top:
						_spriteAlignOffset.Y = -alignSize.Y / 2;
						break;
					case VerticalAlignment.Center:
						_spriteAlignOffset.Y = 0;
						break;
					case VerticalAlignment.Bottom:
						_spriteAlignOffset.Y = alignSize.Y / 2;
						break;
				}
			}

			// The offset is rounded to whole units. Assigning Size afterwards calls AdjustSize
			// again through OnSizeChanged, which computes the same result and stops there, because
			// the Size setter ignores an equal value.
			_buttonSprite.Position = MathTools.RoundVector(_spriteAlignOffset);
			if (_textSprite != null)
				_textSprite.TextRegion = resultSize;
			Size = resultSize;
		}

		/// <summary>
		/// Scale is read from the frame sprite, and Size is multiplied by the ratio of new to old
		/// scale: going from 1 to 2 doubles Size, which in turn runs AdjustSize.
		/// </summary>
		public override float Scale {
			get { return _buttonSprite.Scale; }
			set {
				var prevScale = Scale;
				_buttonSprite.Scale = value;
				if (_textSprite != null)
					_textSprite.Scale = value;
				Size *= value / prevScale;
			}
		}

		/// <summary>
		/// Pressed takes precedence even while disabled, and without a PressedImage the normal
		/// image is tinted gray instead. A return to Normal while enabled restores white. While
		/// disabled, a missing DisabledImage falls back to the untinted normal image.
		/// </summary>
		protected override void OnButtonStateChanged() {
			if (State == ButtonState.Pressed) {
				_buttonSprite.Image = PressedImage ?? NormalImage;
				if (PressedImage == null)
					_buttonSprite.Color = Color.Gray;
			} else if (State == ButtonState.Normal && IsEnabled) {
				_buttonSprite.Image = NormalImage;
				_buttonSprite.Color = Color.White;
			} else if (!IsEnabled) {
				_buttonSprite.Image = DisabledImage ?? NormalImage;
				if (DisabledImage == null)
					_buttonSprite.Color = Color.White;
			}
			_UpdateTextColor();
		}

		/// <summary>
		/// Does nothing if the sprite already exists. The sprite is a child of the window's render
		/// node, so it moves with the window center, and its Tag points back to this button.
		/// </summary>
		protected void CreateImageRenderEntity() {
			if (_buttonSprite != null)
				return;
			_buttonSprite = new FrameSprite();
			_buttonSprite.Parent = RenderNode;
			_buttonSprite.Tag = this;
		}

		/// <summary>
		/// Parented to the frame sprite with a small depth, so the text follows the sprite's
		/// alignment offset; it wraps to the button size at creation and later to the size
		/// AdjustSize sets.
		/// </summary>
		void CreateTextSprite() {
			if (_textSprite != null)
				return;
			_textSprite = new BitmapFontTextSprite {
				Depth = 0.01f,
				Parent = _buttonSprite,
				Tag = this
			};
			_textSprite.SetMultiline(Size);
		}

		protected override Window CreateCopy() {
			return new Button();
		}

		/// <summary>
		/// The base call copies Size first, so NormalImage sizes the clone against it. Text goes
		/// through TextDontLocalize because Text already holds translated text and would otherwise
		/// be translated twice. State is copied last; when it differs from the clone's state,
		/// OnButtonStateChanged picks the matching image.
		/// </summary>
		protected override void CloneParamsTo(Window clone) {
			base.CloneParamsTo(clone);
			var newButton = clone as Button;
			if (newButton == null)
				return;
			newButton.NormalImage = NormalImage;
			newButton.PressedImage = PressedImage;
			newButton.DisabledImage = DisabledImage;
			newButton.Font = Font;
			newButton.TextDontLocalize = Text;
			// Position and region are copied only when both buttons have text sprites, since these
			// properties read the sprite directly.
			if (_textSprite != null && newButton._textSprite != null) {
				newButton.TextPosition = TextPosition;
				newButton.TextSize = TextSize;
			}
			newButton.NormalTextColor = NormalTextColor;
			newButton.DisabledTextColor = DisabledTextColor;
			newButton.State = State;
		}

		/// <summary>
		/// Both sprites take EffectiveAlpha, the product of this window's alpha and every
		/// ancestor's.
		/// </summary>
		protected override void OnAlphaChanged() {
			base.OnAlphaChanged();
			_buttonSprite.Alpha = EffectiveAlpha;
			if (_textSprite != null)
				_textSprite.Alpha = EffectiveAlpha;
		}

		protected override void OnSizeChanged() {
			base.OnSizeChanged();
			AdjustSize();
		}

		/// <summary>
		/// Enabling or disabling, including through an ancestor, swaps the image and text colour
		/// without any change of State.
		/// </summary>
		protected override void OnIsEnabledChanged() {
			base.OnIsEnabledChanged();
			OnButtonStateChanged();
		}

		/// <summary>
		/// _buttonSprite exists from construction on; _textSprite stays null until a font or
		/// non-empty text is set.
		/// </summary>
		protected Services.Render2D.Nodes.FrameSprite _buttonSprite;
		protected Services.Render2D.Nodes.BitmapFontTextSprite _textSprite;
		protected AtlasImage _normalImage;
		protected HorizontalAlignment _horizontalAlignment;
		protected VerticalAlignment _verticalAlignment;
		private Color _normalTextColor = Color.White;
		private Color _disabledTextColor = Color.Gray;
		/// <summary>
		/// Offset of the frame sprite from the window center, recomputed by AdjustSize.
		/// </summary>
		protected Vector2 _spriteAlignOffset;
	}
}
