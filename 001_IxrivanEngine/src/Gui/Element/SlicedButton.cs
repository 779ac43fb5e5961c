/*
 * Draws a pressable nine-slice sprite with optional bitmap-font text. The sprite takes one tint
 * while pressed and another when released and enabled, and the text is tinted by enabled state.
 * The text sprite is created lazily and parented to the button sprite, so it moves with the
 * sprite's alignment offset. AdjustSize keeps Size at least as large as the sprite on each axis
 * and shifts the sprite within any extra room according to the alignment settings. It runs on
 * size, alignment and image changes.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Gui.Element
{
    public class SlicedButton : ButtonBase
    {
        protected SlicedSprite _buttonSprite;
        protected BitmapFontTextSprite _textSprite;
        protected AtlasImage _image;
        private Color _normalColor;
        private Color _pressedColor;

        protected HorizontalAlignment _horizontalAlignment;
        protected VerticalAlignment _verticalAlignment;

        /// <summary>
        /// Offset of the sprite from its default place inside Size, in pixels; it is rounded when
        /// applied.
        /// </summary>
        protected Vector2 _spriteAlignOffset;

        #region PROPERTIES

        /// <summary>
        /// Applies at once, whereas PressedColor takes effect only at the next press.
        /// </summary>
        public Color NormalColor
        {
            get => _normalColor;
            set
            {
                _normalColor = value;
                _buttonSprite.Color = _normalColor;
            }
        }

        public Color PressedColor
        {
            get => _pressedColor;
            set
            {
                _pressedColor = value;
            }
        }

        #endregion
        private Color _normalTextColor = Color.White;
        private Color _disabledTextColor = Color.Gray;

        /// <summary>
        /// Sprite without an image; CreateCopy uses it, and CloneParamsTo then fills it in.
        /// </summary>
        public SlicedButton()
        {
            CreateImageRenderEntity();
        }

        /// <summary>
        /// _image must be loaded before the sprite is built from it. The sprite must exist before
        /// Size is set, because the size change runs AdjustSize on it.
        /// </summary>
        public SlicedButton(string image, Color normalColor, Color pressedColor, Vector2 size, SliceOffset offset, string name = "")
            : base(name)
        {
            _normalColor = normalColor;
            _pressedColor = pressedColor;
            _image = GE.AtlasManager[image];
            CreateImageRenderEntity(size, offset);
            Size = size;
            _buttonSprite.Color = normalColor;
        }

        public SlicedButton(string image, Color normalColor, Color pressedColor, Vector2 size, SliceOffset offset, string text, string font, string name = "")
            : this(image, normalColor, pressedColor, size, offset, name)
        {
            Font = font;
            Text = text;
        }

        #region ALIGNMENT

        public HorizontalAlignment HorizontalAlignment
        {
            get => _horizontalAlignment;
            set
            {
                _horizontalAlignment = value;
                AdjustSize();
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get => _verticalAlignment;
            set
            {
                _verticalAlignment = value;
                AdjustSize();
            }
        }

        #endregion

        /// <summary>
        /// A null or empty font is ignored and does not create the text sprite.
        /// </summary>
        public string Font
        {
            get => _textSprite == null ? null : _textSprite.Font;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    CreateTextSprite();
                    _textSprite.Font = value;
                }
            }
        }

        /// <summary>
        /// Values are looked up through GE.LocalizationService before display. The getter returns
        /// the displayed string, or empty when there is no text sprite.
        /// </summary>
        public string Text
        {
            get => _textSprite == null ? "" : _textSprite.Text;
            set
            {
                TextDontLocalize = GE.LocalizationService.GetTranslation(value);
            }
        }

        /// <summary>
        /// Shows the value as given. An empty value with no text sprite is dropped, so a button
        /// without text never gains a text sprite.
        /// </summary>
        public string TextDontLocalize
        {
            set
            {
                if (_textSprite == null && string.IsNullOrEmpty(value))
                    return;

                CreateTextSprite();
                _textSprite.Text = value;
            }
        }

        public void SetTextAndFont(string text, string font)
        {
            Font = font;
            Text = text;
        }

        /// <summary>
        /// Reads and writes the text sprite, which exists only after a font or non-empty text has
        /// been set.
        /// </summary>
        public Vector2 TextPosition
        {
            get => _textSprite.Position;
            set => _textSprite.Position = value;
        }

        public Vector2 TextSize
        {
            get => _textSprite.TextRegion;
            set => _textSprite.SetMultiline(value);
        }

        public Color NormalTextColor
        {
            get => _normalTextColor;
            set
            {
                _normalTextColor = value;
                _UpdateTextColor();
            }
        }

        public Color DisabledTextColor
        {
            get => _disabledTextColor;
            set
            {
                _disabledTextColor = value;
                _UpdateTextColor();
            }
        }

        /// <summary>
        /// Null hides the sprite and leaves its previous image in place. Any other image is shown
        /// and the sizes are re-fitted.
        /// </summary>
        public AtlasImage Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (_image == null)
                {
                    _buttonSprite.IsVisible = false;
                    return;
                }

                _buttonSprite.Image = _image;
                _buttonSprite.IsVisible = true;
                AdjustSize();

            }
        }

        private void _UpdateTextColor()
        {
            if (_textSprite != null)
                _textSprite.Color = IsEnabled ? _normalTextColor : _disabledTextColor;
        }

        /// <summary>
        /// Size becomes the larger of Size and the sprite size on each axis, and that size is also
        /// the text region. Where Size exceeds the sprite, the sprite moves by half the surplus
        /// toward the chosen side. Example: Size 200x40 with sprite 150x50 gives an X surplus of
        /// 50, so the offset is -25 for Left, 0 for Center and 25 for Right. The Y surplus is -10,
        /// so the height becomes 50 with no offset and Size ends at 200x50.
        /// </summary>
        protected void AdjustSize()
        {
            if (_image == null || _buttonSprite == null)
                return;

            //size diff
            var sizeDiff = new Vector2(Size.X - _buttonSprite.Width, Size.Y - _buttonSprite.Height);
            var newTextRegion = Size;


            //X
            if (sizeDiff.X <= 0) //set width to width of sprite, sprite centered
            {
                newTextRegion.X = _buttonSprite.Width;
                _spriteAlignOffset.X = 0;
            }
            else //align inside Size
                switch (_horizontalAlignment)
                {
                    case HorizontalAlignment.Left: _spriteAlignOffset.X = -sizeDiff.X / 2; break;
                    case HorizontalAlignment.Center: _spriteAlignOffset.X = 0; break;
                    case HorizontalAlignment.Right: _spriteAlignOffset.X = sizeDiff.X / 2; break;
                }

            //Y
            if (sizeDiff.Y <= 0) //set height to height of sprite, sprite centered
            {
                newTextRegion.Y = _buttonSprite.Height;
                _spriteAlignOffset.Y = 0;
            }
            else //align inside Size
                switch (_verticalAlignment)
                {
                    case VerticalAlignment.Top: _spriteAlignOffset.Y = -sizeDiff.Y / 2; break;
                    case VerticalAlignment.Center: _spriteAlignOffset.Y = 0; break;
                    case VerticalAlignment.Bottom: _spriteAlignOffset.Y = sizeDiff.Y / 2; break;
                }

            _buttonSprite.Position = MathTools.RoundVector(_spriteAlignOffset);

            if (_textSprite != null)
                _textSprite.TextRegion = newTextRegion;

            Size = newTextRegion;
        }

        /// <summary>
        /// Other states, and release while disabled, leave the sprite tint unchanged; the text
        /// color is refreshed every time.
        /// </summary>
        protected override void OnButtonStateChanged()
        {
            if (State == ButtonState.Pressed)
                _buttonSprite.Color = _pressedColor;
            else if (State == ButtonState.Released && IsEnabled)
                _buttonSprite.Color = _normalColor;
            _UpdateTextColor();
        }


        #region CONSTRUCTION

        protected void CreateImageRenderEntity()
        {
            if (_buttonSprite == null)
            {
                _buttonSprite = new SlicedSprite();
                _buttonSprite.Parent = RenderNode;
                _buttonSprite.Tag = this;
            }
        }

        protected void CreateImageRenderEntity(Vector2 size, SliceOffset offset)
        {
            if (_buttonSprite == null)
            {
                _buttonSprite = new SlicedSprite(_image, size, offset);
                _buttonSprite.Parent = RenderNode;
                _buttonSprite.Tag = this;
            }
        }

        /// <summary>
        /// The text is a child of the button sprite, so it shares the sprite's alignment offset.
        /// Its wrap region starts at the current Size.
        /// </summary>
        private void CreateTextSprite()
        {
            if (_textSprite == null)
            {
                _textSprite = new BitmapFontTextSprite()
                {
                    Depth = 0.01f,
                    Parent = _buttonSprite,
                    Tag = this
                };
                _textSprite.SetMultiline(Size);
            }
        }

        #endregion

        #region CLONE

        protected override Window CreateCopy()
        {
            return new SlicedButton();
        }

        protected override void CloneParamsTo(Window clone)
        {
            base.CloneParamsTo(clone);
            var sB = clone as SlicedButton;
            if (sB == null)
                return;

            // The sprite fields are copied directly, then Image goes through its setter to run
            // visibility and AdjustSize. The text is copied as given from its current display
            // string.
            sB._buttonSprite.Size = Size;
            sB._buttonSprite.Offset = _buttonSprite.Offset;
            sB._buttonSprite.Color = _buttonSprite.Color;
            sB.Image = Image;
            sB._normalColor = _normalColor;
            sB._pressedColor = _pressedColor;

            // Font goes first so the clone's text sprite gets it. TextPosition and TextSize are
            // copied only when the clone ended up with a text sprite.
            sB.Font = Font;
            sB.TextDontLocalize = Text;
            if (sB._textSprite != null)
            {
                sB.TextPosition = TextPosition;
                sB.TextSize = TextSize;
            }
            sB.NormalTextColor = NormalTextColor;
            sB.DisabledTextColor = DisabledTextColor;

            sB.State = State;
        }

        #endregion

        #region BEHAVIOUR

        /// <summary>
        /// Both sprites follow EffectiveAlpha.
        /// </summary>
        protected override void OnAlphaChanged()
        {
            base.OnAlphaChanged();
            _buttonSprite.Alpha = EffectiveAlpha;
            if (_textSprite != null)
            {
                _textSprite.Alpha = EffectiveAlpha;
            }
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();
            AdjustSize();
        }

        /// <summary>
        /// Reruns the state handler so the disabled text color applies, and on re-enable a released
        /// button gets its normal tint back.
        /// </summary>
        protected override void OnIsEnabledChanged()
        {
            base.OnIsEnabledChanged();
            OnButtonStateChanged();
        }
        #endregion

    }
}
