/*
 * Shows a line or block of bitmap-font text. The text sprite is made on the first UpdateSprite
 * call, which text, font, alignment and multiline changes run, and text passes through the
 * localization service first. A zero width or height is filled from the rendered text region;
 * otherwise the text is fitted to the label's size and placed by its alignment. The colour depends
 * on IsEnabled, choosing between the normal and disabled text colours.
 */
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Gui.Element
{
	public class Label : Window
	{
		private BitmapFontTextSprite _textSprite;
		private string _fontName;
		private string _text = "";
		private HorizontalAlignment _textAlignH;
		private VerticalAlignment _textAlignV;
		private Color _normalTextColor = Color.White;
		private Color _disabledTextColor = Color.Gray;
		private bool _isMultiline;

		public Label() {}

		public Label(string fontName, string text)
		{
			_fontName = fontName;
			Text = text;
		}

		public void Clear()
		{
			// Resetting Size to zero lets the next text set the size again from its text region.
			_text = "";
			if(_textSprite != null)
			{
				_textSprite.Text = "";
				_textSprite.TextRegion = Vector2.Zero;
			}

			Size = Vector2.Zero;
		}

		public string Text
		{
			get { return _textSprite.Text; }
			set
			{
				// A null translation becomes an empty string, and setting the same translated text
				// again does nothing.
				string newText = GE.LocalizationService.GetTranslation(value) ?? "";

				if(_text == newText)
					return;

				_text = newText;

				UpdateSprite();
			}
		}

		public string Font
		{
			get { return _fontName; }
			set
			{
				if(_fontName == value)
					return;
				_fontName = value;
				UpdateSprite();
			}
		}

		public HorizontalAlignment TextAlignmentH
		{
			get { return _textAlignH; }
			set { SetTextAlignment(value, _textAlignV); }
		}

		public VerticalAlignment TextAlignmentV
		{
			get { return _textAlignV; }
			set { SetTextAlignment(_textAlignH, value);}
		}

		/// <summary>
		/// Without arguments the text is centred both ways inside the label.
		/// </summary>
		public void SetTextAlignment(HorizontalAlignment textAlignH = HorizontalAlignment.Center, VerticalAlignment textAlignV = VerticalAlignment.Center)
		{
			_textAlignH = textAlignH;
			_textAlignV = textAlignV;

			UpdateSprite();
		}

		public bool IsMultiline
		{
			get { return _isMultiline; }
			set
			{
				_isMultiline = value;
				UpdateSprite();
			}
		}

		public void EnableVerticalScrolling()
		{
			_textSprite.EnableVerticalScrolling();
		}

		public int LineSpacing 
		{
			get { return _textSprite.LineSpacing; }
			set
			{
				_textSprite.LineSpacing = value;
				UpdateSprite();
			}
		}

		public Color NormalTextColor
		{
			get { return _normalTextColor; }
			set
			{
				_normalTextColor = value;
				SetTextColor();
			}
		}

		public Color DisabledTextColor
		{
			get { return _disabledTextColor; }
			set
			{
				_disabledTextColor = value;
				SetTextColor();
			}
		}

		public override float Scale
		{
			get { return _textSprite.Scale; }
			set { _textSprite.Scale = value; }
		}

		private void UpdateSprite()
		{
			if(_textSprite == null)
			{
				_textSprite = new BitmapFontTextSprite(_fontName, "");
				AddRenderNode(_textSprite);
			}

			_textSprite.Text = _text;

			// Calculate size if needed.
			if((Size.X == 0 && _textSprite.TextRegion.X != 0) || (Size.Y == 0 && _textSprite.TextRegion.Y != 0))
			{
				Size = new Vector2(Size.X == 0 ? _textSprite.TextRegion.X : Size.X, Size.Y == 0 ? _textSprite.TextRegion.Y : Size.Y);
				return;
			}

			// Once a size is set, the text region takes the label's size and the text is anchored
			// at the matching edge: with Width 200, Left puts it at -100, Right at 100 and Center
			// at 0.
			_textSprite.TextRegion = Size;

			float offsetX = _textAlignH == HorizontalAlignment.Left ? -Width/2 : _textAlignH == HorizontalAlignment.Center ? 0 : Width/2;
			float offsetY = _textAlignV == VerticalAlignment.Top ? -Height/2 : _textAlignV == VerticalAlignment.Center ? 0 : Height/2;
			_textSprite.SetPosition(offsetX, offsetY, _textAlignH, _textAlignV);

			if(_isMultiline)
				_textSprite.SetMultiline(Size);

			_textSprite.SetTextAlignment(_textAlignH, _textAlignV);
		}

		protected override Window CreateCopy()
		{
			return new Label();
		}

		protected override void CloneParamsTo(Window clone)
		{
			base.CloneParamsTo(clone);
			var copy = clone as Label;
			if(copy == null)
				return;

			copy.Font = Font;
			// _text is copied raw, skipping translation; the SetTextAlignment call below pushes it
			// into the copy's sprite through UpdateSprite.
			copy._text = _text;
			copy.NormalTextColor = NormalTextColor;
			copy.SetTextAlignment(TextAlignmentH, TextAlignmentV);
			copy.IsMultiline = IsMultiline;
			// LineSpacing is read from the sprite, so it is copied only when this label has one.
			if(_textSprite != null)
				copy.LineSpacing = LineSpacing;
			copy.NormalTextColor = NormalTextColor;
			copy.DisabledTextColor = DisabledTextColor;
		}

		protected override void OnAlphaChanged()
		{
			base.OnAlphaChanged();
			if(_textSprite != null)
				_textSprite.Alpha = EffectiveAlpha;
		}

		protected override void OnColorChanged()
		{
			base.OnColorChanged();
			// The window colour becomes the normal text colour, which is shown only while the
			// label is enabled.
			NormalTextColor = Color;
		}

		protected override void OnIsEnabledChanged()
		{
			base.OnIsEnabledChanged();
			SetTextColor();
		}

		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();
			if(_textSprite != null)
				UpdateSprite();
		}

		private void SetTextColor()
		{
			if(_textSprite != null)
				_textSprite.Color = IsEnabled ? _normalTextColor : _disabledTextColor;
		}
	}
}
