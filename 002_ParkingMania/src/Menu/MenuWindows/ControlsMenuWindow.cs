/*
 * Builds the controls settings menu and keeps it in step with DataService.Instance.Preferences,
 * the only state its handlers share. The menu has three control-type radio buttons, a sensitivity
 * slider, a 360/1080-degree switch, a handed toggle and a gearbox toggle. Each handler first
 * writes the preference, then calls a refresh method that reads the preference back and updates
 * the widgets, so the screen is always derived from the stored values. The sensitivity panel and
 * the degrees panel sit in the same slot, and _UpdateVisibility shows at most one of them,
 * depending on the control type. GuiMenuItems exposes the interactive widgets as rows with null
 * gaps.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    /// <summary>
    /// Menu window registered as "controlsMenu"; it starts hidden and refreshes panel visibility
    /// each time it is shown.
    /// </summary>
    class ControlsMenuWindow : MenuWindow
    {
        /// <summary>
        /// Control-type choices; each one's initial IsChecked comes from Preferences.ControlType.
        /// </summary>
        private ControlsRadioButton _dragBtn;
        private ControlsRadioButton _accelBtn;
        private ControlsRadioButton _steerBtn;

        /// <summary>
        /// Toggles Preferences.ControlsFlipped; _SetupHandedButton moves its icon and changes its
        /// label to match.
        /// </summary>
        private Button _handedBtn;
        private Image _handedBtnImage;
        private Label _handedBtnLabel;

        /// <summary>
        /// Sensitivity panel holding the label, the bar and the scroller; it is shown only for the
        /// accelerometer control type.
        /// </summary>
        private Window _sensWnd;
        private Button _sensBar;

        /// <summary>
        /// Panel with the 360/1080 switch, shown only for the rotating wheel; it has the same Y and
        /// height as _sensWnd so both fill the same slot.
        /// </summary>
        private Window _rotWheelDegreesWnd;
        private Image _sensScroll;
        private Image _degreesSliderImage;
        private Button _degreesBtn;
        private Label _label360Degrees;
        private Label _label1080Degrees;
        /// <summary>
        /// Drives _AnimateDegreesSwitch with a 0..1 progress value over 250 ms.
        /// </summary>
        private AnimationPlayer<float> _updateDegreesBtnPlayer;

        /// <summary>
        /// Gearbox icons; _SetupGearboxButton keeps at most one of them visible.
        /// </summary>
        private Image _manual;
        private Image _automatic;
        private Button _gearboxBtn;

        public ControlsMenuWindow()
            : base("controlsMenu")
        {
            // The child layout below is computed from MenuSize and MenuHeight.
            Size = PlatformPreferences.MenuSize;

            var background = new TileWindow("menu/menu_levels_bg", "");
            // Anchored bottom-left at MenuHeight, so the background hangs from the bottom of the
            // menu area.
            background.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);

            AddChild(background);

            var windowTile = new TileWindow("menu/menu_background_tile_up", "");
            AddChild(windowTile);

            var controlsWindow = new Window("controlsWnd");
            AddChild(controlsWindow);

            // draggingWheel button
            _dragBtn = new ControlsRadioButton("common/menu_button_icon_drag", "Dragging wheel");

            // handed button
            _handedBtn = new Button("menu/menu_selection_white_language_off", "menu/menu_selection_white_language_selected", "");

            // test new sensBar
            _sensBar = new Button("sensBar");
            // The bar is drawn from three sprites: left and right caps at the edges, and a centre
            // piece stretched horizontally to fill the gap. Offsets are taken from the button's
            // centre. For example, with 20-wide caps the centre must cover 880 - 40 = 840, so its
            // X scale is 840 divided by its own width.
            _sensBar.Size = new Vector2(880, 32);
            var leftPart = new FrameSprite(GE.AtlasManager["menu/panel_part_left"]);
            var middlePart = new FrameSprite(GE.AtlasManager["menu/panel_part_center"]);
            var rightPart = new FrameSprite(GE.AtlasManager["menu/panel_part_right"]);
            leftPart.SetPosition(-_sensBar.Width/2, 0, HorizontalAlignment.Left, VerticalAlignment.Center);
            rightPart.SetPosition(_sensBar.Width/2, 0, HorizontalAlignment.Right, VerticalAlignment.Center);
            middlePart.SetPosition(0, 0, HorizontalAlignment.Center, VerticalAlignment.Center);
            // The same cap-and-stretch construction is repeated below for _degreesBtn with a width
            // of 94.
            float middlePartWidth = _sensBar.Width - leftPart.Width - rightPart.Width;
            middlePart.SetScale(middlePartWidth/middlePart.Width, 1.0f);
            _sensBar.AddRenderNode(leftPart);
            _sensBar.AddRenderNode(middlePart);
            _sensBar.AddRenderNode(rightPart);

            _sensScroll = new Image("menu/but_sens", "sensScroll");

            // new sens wnd
            var sensLabel = new Label("supafont_23.fnt", "Sensitivity");
            _sensWnd = new Window("sensWnd");
            // The height is the label, a 5-pixel gap and the bar, matching the 5-pixel offset used
            // when the bar is positioned. The width equals the bar's width, so the centred bar's
            // left edge is at X 0 inside this window.
            _sensWnd.Size = new Vector2(_sensBar.Width, sensLabel.Height + 5 + _sensBar.Height);
            
            // controls wnd
            controlsWindow.Size = new Vector2(PlatformPreferences.MenuWidth, _dragBtn.Height + 15 + _handedBtn.Height + 15 + _sensWnd.Height);
            // Vertically centred slightly below the middle, pushed down by a quarter of the top
            // tile's height.
            controlsWindow.SetPosition(0, PlatformPreferences.MenuHeight / 2 + windowTile.Height / 4, WindowHAlign.Left, WindowVAlign.Center);


            _dragBtn.SetPosition(controlsWindow.Width / 2, 20, WindowHAlign.Center, WindowVAlign.Top);
            _dragBtn.IsChecked = DataService.Instance.Preferences.ControlType == ControlsType.DraggingWheel;
            _dragBtn.Checked += _DragButtonChecked;
            controlsWindow.AddChild(_dragBtn);

            // _dragBtn has to be positioned first, because its Bottom sets where the sensitivity
            // panel starts.
            _sensWnd.SetPosition(controlsWindow.Width / 2, _dragBtn.Bottom + 15, WindowHAlign.Center, WindowVAlign.Top);
            sensLabel.SetPosition(_sensWnd.Width/2, 0, WindowHAlign.Center, WindowVAlign.Top);
            _sensBar.SetPosition(_sensWnd.Width / 2, sensLabel.Bottom + 5, WindowHAlign.Center, WindowVAlign.Top);
            _sensBar.TouchEvent += _SensBarTouchEvent;
            // Starts the scroller at (barWidth - scrollerWidth) * AccelerometerPrecision, the
            // inverse of the mapping in _SensBarTouchEvent. With an 880 bar, an 80 scroller and a
            // precision of 0.5, X is 400. The scroller is a sibling of the bar, and the bar starts
            // at X 0, so X values in either coordinate space match.
            _sensScroll.SetPosition((_sensBar.Width-_sensScroll.Width) * DataService.Instance.Preferences.AccelerometerPrecision, _sensBar.Y, WindowHAlign.Left, WindowVAlign.Top);

            _sensWnd.AddChild(_sensBar);
            _sensWnd.AddChild(_sensScroll);
            _sensWnd.AddChild(sensLabel);

            controlsWindow.AddChild(_sensWnd);

            _rotWheelDegreesWnd = new Window("_rotWheelDegreesWnd");
            _rotWheelDegreesWnd.Size = new Vector2(controlsWindow.Width, _sensWnd.Height);
            // Placed at _sensWnd.Y and given _sensWnd's height so the two panels overlap exactly.
            _rotWheelDegreesWnd.SetPosition(controlsWindow.Width / 2, _sensWnd.Y, WindowHAlign.Center, WindowVAlign.Top);

            _degreesBtn = new Button("degreesButton");
            _degreesBtn.Size = new Vector2(94, _rotWheelDegreesWnd.Height);
            _degreesBtn.SetPosition(_rotWheelDegreesWnd.Size/2, WindowHAlign.Center, WindowVAlign.Center);
            _degreesBtn.Parent = _rotWheelDegreesWnd;

            var leftPart2 = new FrameSprite(GE.AtlasManager["menu/panel_part_left"]);
            var middlePart2 = new FrameSprite(GE.AtlasManager["menu/panel_part_center"]);
            var rightPart2 = new FrameSprite(GE.AtlasManager["menu/panel_part_right"]);
            leftPart2.SetPosition(-_degreesBtn.Width / 2, 0, HorizontalAlignment.Left, VerticalAlignment.Center);
            rightPart2.SetPosition(_degreesBtn.Width / 2, 0 , HorizontalAlignment.Right, VerticalAlignment.Center);
            middlePart2.SetPosition(0, 0, HorizontalAlignment.Center, VerticalAlignment.Center);
            float middlePartWidth2 = _degreesBtn.Width - leftPart2.Width - rightPart2.Width;
            middlePart2.SetScale(middlePartWidth2 / middlePart2.Width, 1.0f);
            _degreesBtn.AddRenderNode(leftPart2);
            _degreesBtn.AddRenderNode(middlePart2);
            _degreesBtn.AddRenderNode(rightPart2);

            _degreesSliderImage = new Image("menu/but_sens", "_degreesSliderImage");
            _degreesSliderImage.Parent = _degreesBtn;
            // Vertically centred in the switch; its X is set only by _AnimateDegreesSwitch.
            _degreesSliderImage.SetY(_degreesSliderImage.Parent.Height/2, WindowVAlign.Center);

            _label360Degrees = new Label("supafont_28.fnt", string.Format(GE.LocalizationService.GetTranslation("{0} Degrees"), 360));
            // The 360 label is right-aligned 50 pixels left of the switch, and the 1080 label is
            // left-aligned 50 pixels to its right.
            _label360Degrees.SetPosition(_degreesBtn.X - 50, _degreesBtn.CenterY, WindowHAlign.Right, WindowVAlign.Center);
            _label360Degrees.Parent = _rotWheelDegreesWnd;

            _label1080Degrees = new Label("supafont_28.fnt", string.Format(GE.LocalizationService.GetTranslation("{0} Degrees"), 1080));
            _label1080Degrees.SetPosition(_degreesBtn.Right + 50, _degreesBtn.CenterY, WindowHAlign.Left, WindowVAlign.Center);
            _label1080Degrees.Parent = _rotWheelDegreesWnd;
            
            _degreesBtn.Clicked += _OnDegreesBtnClicked;

            // Animation
            _updateDegreesBtnPlayer = new AnimationPlayer<float>(new KeyFrameAnimation<float>(TimeSpan.FromMilliseconds(250), new[] { new FloatLinearKeyFrame(0, KeyTime.FromPercent(0), InterpolationType.EaseOut), new FloatLinearKeyFrame(1.0f, KeyTime.FromPercent(100), InterpolationType.EaseInOut) }), value => _AnimateDegreesSwitch(value));
            // Sets the slider and label alphas to the stored preference without animating. It must
            // run after the slider image and both labels exist, because _AnimateDegreesSwitch
            // reads them.
            _UpdateDegreesBtn(false);

            
            controlsWindow.AddChild(_rotWheelDegreesWnd);


            _handedBtn.SetPosition(_sensWnd.X, _sensWnd.Bottom + 15, WindowHAlign.Left, WindowVAlign.Top);
            _handedBtn.Clicked += _HandButtonClicked;
            _handedBtnImage = new Image("menu/menu_button_icon_handed", "wheel");
            _handedBtn.AddChild(_handedBtnImage);
            _handedBtnLabel = new Label("supafont_23.fnt", " ");
            _handedBtnLabel.Color = Color.Black;
            _handedBtnLabel.SetPosition(_handedBtn.Width / 2, _handedBtn.Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            _handedBtnLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            _handedBtn.AddChild(_handedBtnLabel);
            // Must run after the image and label have been added, because it reads
            // _handedBtnImage.Parent for the icon position.
            _SetupHandedButton();
            controlsWindow.AddChild(_handedBtn);

            _gearboxBtn = new Button("menu/menu_selection_white_language_off", "menu/menu_selection_white_language_selected", "Automatic", "supafont_23.fnt", "");
            // Right-aligned to the sensitivity panel's right edge on the same row as _handedBtn,
            // which is left-aligned to its left edge.
            _gearboxBtn.SetPosition(_sensWnd.Right, _handedBtn.Y, WindowHAlign.Right, WindowVAlign.Top);
            _gearboxBtn.NormalTextColor = Color.Black;
            _manual = new Image("menu/icon_manual", "");
            _manual.SetPosition(15, _gearboxBtn.Height/2, WindowHAlign.Left, WindowVAlign.Center);
             _gearboxBtn.AddChild(_manual);
            _automatic = new Image("menu/icon_auto", "");
            _automatic.SetPosition(15, _gearboxBtn.Height / 2, WindowHAlign.Left, WindowVAlign.Center);
            _gearboxBtn.AddChild(_automatic);
            // Called once both icons exist, because it toggles both of them.
            _SetupGearboxButton();
            _gearboxBtn.Clicked += _GearboxButtonClicked;
            controlsWindow.AddChild(_gearboxBtn);

            // accelerometer button
            _accelBtn = new ControlsRadioButton("common/menu_button_icon_accel", "Accelerometer");
            // The accelerometer button takes the left of the top row and the steering button the
            // right, bracketing the centred drag button.
            _accelBtn.SetPosition(_sensWnd.X, _dragBtn.Y, WindowHAlign.Left, WindowVAlign.Top);
            _accelBtn.IsChecked = DataService.Instance.Preferences.ControlType == ControlsType.Accelerometer;
            _accelBtn.Checked += _AccelButtonChecked;
            controlsWindow.AddChild(_accelBtn);

            // steering wheel button
            _steerBtn = new ControlsRadioButton("common/menu_button_icon_steering", "Steering wheel");
            _steerBtn.SetPosition(_sensWnd.Right, _dragBtn.Y, WindowHAlign.Right, WindowVAlign.Top);
            _steerBtn.IsChecked = DataService.Instance.Preferences.ControlType == ControlsType.RotatingWheel;
            _steerBtn.Checked += _SteerButtonChecked;
            controlsWindow.AddChild(_steerBtn);

           

            // back button
            var backBtn = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
            // Offset so that a 960-wide strip is centred; a MenuWidth of 1280 gives X = 160.
            backBtn.Position = new Vector2((PlatformPreferences.MenuWidth - 960) / 2, 0);
            backBtn.Clicked += _BackButtonClicked;
            AddChild(backBtn);

            // title label
            var titleLabel = new Label("supafont_48.fnt", "Controls");
            titleLabel.Color = Color.Black;
            // Left-aligned 30 pixels right of the back button and vertically centred on it.
            titleLabel.SetPosition(new Vector2(backBtn.Right + 30, backBtn.Bottom - backBtn.Height / 2), WindowHAlign.Left, WindowVAlign.Center);
            AddChild(titleLabel);

            // hide
            IsVisible = false;

            // Visibility is recomputed on every show, not just once in the constructor.
            Shown += _OnShown;
        }

        public override bool OnLoad()
        {
            return true;
        }

        public override void OnUnload()
        {
            // Removes every child window that the constructor attached.
            ClearChildren();
        }
        
        private void _OnShown(Window window)
        {
            _UpdateVisibility();
        }

        /// <summary>
        /// Only one of the two panels can be true at a time; with DraggingWheel both are hidden.
        /// </summary>
        private void _UpdateVisibility()
        {
            _sensWnd.IsVisible = DataService.Instance.Preferences.ControlType == ControlsType.Accelerometer;
            _rotWheelDegreesWnd.IsVisible = DataService.Instance.Preferences.ControlType == ControlsType.RotatingWheel;
        }

        private void _BackButtonClicked(Window window)
        {
            RaiseBackMenuButtonClicked();
        }

        /// <summary>
        /// The three Checked handlers follow the same pattern: store the control type, then refresh
        /// which panel is visible.
        /// </summary>
        private void _DragButtonChecked(Window window)
        {
            DataService.Instance.Preferences.ControlType = ControlsType.DraggingWheel;
            _UpdateVisibility();
        }

        private void _SteerButtonChecked(Window window)
        {
            DataService.Instance.Preferences.ControlType = ControlsType.RotatingWheel;
            _UpdateVisibility();
        }

        private void _AccelButtonChecked(Window window)
        {
            DataService.Instance.Preferences.ControlType = ControlsType.Accelerometer;
            _UpdateVisibility();
        }

        /// <summary>
        /// Flips the stored value first, because _SetupHandedButton lays the button out from the
        /// preference rather than from a local flag.
        /// </summary>
        private void _HandButtonClicked(Window window)
        {
            DataService.Instance.Preferences.ControlsFlipped = !DataService.Instance.Preferences.ControlsFlipped;
            _SetupHandedButton();
        }

        /// <summary>
        /// When flipped, the icon sits 20 pixels from the right edge and the label reads "Wheel on
        /// right"; otherwise it sits 20 pixels from the left and reads "Wheel on left".
        /// </summary>
        private void _SetupHandedButton()
        {
            if (DataService.Instance.Preferences.ControlsFlipped)
            {
                _handedBtnImage.SetPosition(_handedBtnImage.Parent.Width - 20, _handedBtnImage.Parent.Height / 2, WindowHAlign.Right, WindowVAlign.Center);
                _handedBtnLabel.Text = "Wheel on right";
            }
            else
            {
                _handedBtnImage.SetPosition(20, _handedBtnImage.Parent.Height / 2, WindowHAlign.Left, WindowVAlign.Center);
                _handedBtnLabel.Text = "Wheel on left";
            }
        }

        /// <summary>
        /// Two-way toggle: Drag becomes Standard, and any other value becomes Drag.
        /// </summary>
        private void _GearboxButtonClicked(Window window)
        {
            if (DataService.Instance.Preferences.ThrottleType == ThrottleType.Drag)
                DataService.Instance.Preferences.ThrottleType = ThrottleType.Standard;
            else
                DataService.Instance.Preferences.ThrottleType = ThrottleType.Drag;
            _SetupGearboxButton();
        }

        /// <summary>
        /// Drag shows the automatic icon with "Automatic", and Standard shows the manual icon with
        /// "Manual". Any other value hides both icons and still shows "Manual".
        /// </summary>
        private void _SetupGearboxButton()
        {
            _manual.IsVisible = DataService.Instance.Preferences.ThrottleType == ThrottleType.Standard;
            _automatic.IsVisible = DataService.Instance.Preferences.ThrottleType == ThrottleType.Drag;
            if (DataService.Instance.Preferences.ThrottleType == ThrottleType.Drag)
                _gearboxBtn.Text = "Automatic";
            else
                _gearboxBtn.Text = "Manual";
        }

        /// <summary>
        /// The touch point is converted to bar-local X and clamped so that the scroller's centre
        /// stays between half its width and the bar width minus half its width. The scroller's left
        /// edge therefore stays in [0, barWidth - scrollerWidth], and precision is that edge
        /// divided by the range, always between 0 and 1. With an 880 bar and an 80 scroller, a
        /// touch at 480 gives X 440 and precision 0.55; a touch at 10 clamps to 40, giving X 0 and
        /// precision 0.
        /// </summary>
        private void _SensBarTouchEvent(Window sender, Touch touch)
        {
            float localScrollerX = sender.GetLocalPoint(touch.Position).X;
            localScrollerX = MathHelper.Clamp(localScrollerX, _sensScroll.Width/2, sender.Width - _sensScroll.Width/2);
            // Writing to the scroller's X in bar-local terms works because the bar starts at X 0
            // in the shared parent _sensWnd.
            _sensScroll.X = localScrollerX - _sensScroll.Width/2;
            float precision = _sensScroll.X/(sender.Width - _sensScroll.Width);
            DataService.Instance.Preferences.AccelerometerPrecision = precision;
        }

        /// <summary>
        /// The flag is toggled before animating, because each animation frame reads the new value
        /// to pick a direction.
        /// </summary>
        private void _OnDegreesBtnClicked(ButtonBase button)
        {
            DataService.Instance.Preferences.IsRotWheel1080Degrees = !DataService.Instance.Preferences.IsRotWheel1080Degrees;
            _UpdateDegreesBtn(true);
        }

        /// <summary>
        /// Stopping first means a click during a running animation restarts it from progress 0. The
        /// non-animated path jumps straight to the final state at progress 1.
        /// </summary>
        private void _UpdateDegreesBtn(bool animate)
        {
            // stop current animation
            _updateDegreesBtnPlayer.Stop();
            if (animate)
                GE.AnimationManager.Play(_updateDegreesBtnPlayer);
            else
                _AnimateDegreesSwitch(1.0f);
        }

        /// <summary>
        /// For 1080 degrees, progress moves the slider from the left edge (xMin 0) to the right
        /// edge (xMax). For 360 degrees the progress is inverted, so the slider travels right to
        /// left. At progress 1 the selected label has alpha 1 and the other 0.5; halfway, both are
        /// 0.75 and the slider is centred.
        /// </summary>
        private void _AnimateDegreesSwitch(float amount)
        {
            bool is1080Deg = DataService.Instance.Preferences.IsRotWheel1080Degrees;
            if (!is1080Deg)
                amount = 1.0f - amount;
            
            // update sliderimage
            var xMin = 0.0f;
            var xMax = _degreesSliderImage.Parent.Width - _degreesSliderImage.Width;
            var x = MathHelper.Lerp(xMin, xMax, amount);
            _degreesSliderImage.X = x;

            // update alpha's
            var alphaLow = 0.5f;
            var alphaHigh = 1.0f;
            var alpha1080Deg = MathHelper.Lerp(alphaLow, alphaHigh, amount);
            _label1080Degrees.Alpha = alpha1080Deg;

            var alpha360Deg = MathHelper.Lerp(alphaHigh, alphaLow, amount);
            _label360Degrees.Alpha = alpha360Deg;
        }

        /// <summary>
        /// Four rows, in screen order: the control-type buttons, the sensitivity bar, the degrees
        /// switch, then the handed and gearbox buttons. Nulls pad the rows so the middle items sit
        /// in column 2 and the gearbox button in column 4. A new array is built on every read.
        /// </summary>
        public override Window[][] GuiMenuItems
        {
            get
            {
                return new[]
                    {
                        new Window[]
                            {
                                null,
                                _accelBtn,
                                _dragBtn,
                                _steerBtn
                            },
                        new Window[]
                            {
                                null,
                                null,
                                _sensBar
                            },
                        new Window[]
                            {
                                null,
                                null,
                                _degreesBtn
                            },
                        new Window[]
                            {
                                _handedBtn,
                                null,
                                null,
                                null,
                                _gearboxBtn
                            }
                };
            }
        }

        /// <summary>
        /// The accelerometer button is the item exposed as the single default entry.
        /// </summary>
        public override Window GuiMenuItem
        {
            get
            {
                return _accelBtn;
            }
        }
    }
}
