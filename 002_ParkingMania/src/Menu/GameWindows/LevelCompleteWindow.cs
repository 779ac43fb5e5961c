/*
 * Builds and runs the end-of-level summary overlay: a dimmed backdrop, a tiled panel with a title,
 * award and fine rows, a total, a stamp image, a character image and three buttons. Construction
 * lays out the fixed parts and keeps every row hidden. Setup must run before the window is shown,
 * because it fills the rows, drops zero-valued ones, re-lays out the rest and creates the stamp
 * that _OnShown animates. When the window is shown, _OnShown reveals the rows one by one, then the
 * total, then the stamp, and raises AnimationsFinished at the end. Button clicks raise
 * WindowClosed first and then their own event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.States.Game;
using ParkingMania.Services;

namespace ParkingMania.Menu.GameWindows
{
    public class LevelCompleteWindow:Window, IGuiMenu, IBackKeyHandler
    {
        const int LABELS_X = 44;
        const int LABELS_SPACING = 50;
        const string LABELS_FONT = "supafont_25.fnt";

        /// <summary>
        /// Row count shared by the label, coin and number lists, and the bound used when Setup pads
        /// the layout.
        /// </summary>
        const int LINES_COUNT = 6;

        const int COINS_X = 449;

        const string NUMBERS_FONT = "supafont_25.fnt";

        const string TOTAL_FONT = "supafont_28.fnt";

        const string BUTTONS_FONT = "supafont_28.fnt";

        Window _backImage;

        Image _imageGirl;

        Label _labelLevelComplete;

        Button _menuButton;

        Image _totalCoin;

        Label _labelTotalText;
        Label _labelTotalNumber;

        Image _imageStamp;

        public event Action           AnimationsFinished  = () => {};
        public event Action<LevelCompleteWindow> MenuButtonClicked   = (p) => {};
        public event Action<LevelCompleteWindow> RestartButtonClicked = (p) => {};
        public event Action<LevelCompleteWindow> NextButtonClicked    = (p) => {};
        public event Action<LevelCompleteWindow> WindowClosed         = (p) => {};

        Microsoft.Xna.Framework.Color LABELS_COLOR = new Microsoft.Xna.Framework.Color(116, 120, 123);
        Microsoft.Xna.Framework.Color COLOR_GREEN  = new Microsoft.Xna.Framework.Color(58, 175, 38);
        Microsoft.Xna.Framework.Color COLOR_RED = new Microsoft.Xna.Framework.Color(236, 102, 111);

        /// <summary>
        /// These three lists stay index-aligned: row i is _labels[i], _coins[i] and _numbers[i].
        /// Setup removes entries from all three at the same index to keep that alignment.
        /// </summary>
        List<Label> _labels = new List<Label>(LINES_COUNT);
        List<Image> _coins = new List<Image>(LINES_COUNT);
        List<Label> _numbers = new List<Label>(LINES_COUNT);

        /// <summary>
        /// Holds the buttons in Menu, Restart, Next order once the constructor finishes, because
        /// Menu is inserted at index 0. Both gamepad menu properties depend on this order.
        /// </summary>
        List<Button> _buttons = new List<Button>(3);

        /// <summary>
        /// Copied from LevelCompleteInfo in Setup so that _OnShown can pick the win sound later.
        /// </summary>
        bool _isMedal;
        int  _starsCount;

        Random _random = new Random();

        public LevelCompleteWindow()
            :base("LevelCompleteWindow")
        {      
            Size = PlatformPreferences.MenuSize;

            //bg
            var bg = new UiRectangle("bg");
            bg.Color = new Color(0f, 0f, 0f, 0.7f);
            bg.Size = Size;
            AddChild(bg);

            //backImage
            _backImage = new Window("backImage");

            //создадим задник из 12 элементов
            var backLeft = GE.AtlasManager["game_common/level_complete/end_back_left"];
            var backCenter = GE.AtlasManager["game_common/level_complete/end_back_center"];            
            // The panel is twelve sprites: the left piece, ten center pieces, and the left piece
            // mirrored as the right end. For example, a left piece 60 wide and a center piece 40
            // wide give 2*60 + 10*40 = 520.
            int width = backLeft.Width * 2  + backCenter.Width * 10;
            int height = backLeft.Height;
            _backImage.Size = new Vector2(width, height);   
            _backImage.SetPosition(Width / 2f - 480 + 60, Height, 
                WindowHAlign.Left, WindowVAlign.Bottom);

            // Sprite offsets start at minus half the width and height, so the strip is laid out
            // symmetrically around the render-node origin of _backImage.
            float posX = -width / 2;
            float posY = -height / 2;
            var slBackLeft = new FrameSprite(backLeft);
            slBackLeft.SetPosition(posX, posY);
            _backImage.AddRenderNode(slBackLeft);
            posX += slBackLeft.Width;

            for(int i = 0; i < 10; i++)
            {
                var slBackCenter = new FrameSprite(backCenter);
                slBackCenter.SetPosition(posX, posY);
                posX += slBackCenter.Width;
                _backImage.AddRenderNode(slBackCenter);             
            }

            // The right end reuses the left texture, flipped, so no separate right-hand asset is
            // needed.
            var slBackRight = new FrameSprite(backLeft);
            slBackRight.FlipHorizontally = true;
            slBackRight.SetPosition(posX, posY);
            _backImage.AddRenderNode(slBackRight);
            posX += slBackRight.Width;

            AddChild(_backImage);

            //labelLevelComplete
            _labelLevelComplete = new Label(LABELS_FONT, "Level complete!");
            _labelLevelComplete.TextAlignmentH = HorizontalAlignment.Center;
            _labelLevelComplete.Color = Microsoft.Xna.Framework.Color.Black;
            _labelLevelComplete.Parent = _backImage;
            _labelLevelComplete.SetPosition(_backImage.Width/2, 64f,
                WindowHAlign.Center, WindowVAlign.Top);

            //imageGirl
            _imageGirl = new Image(HolidayService.Instance.GirlImage, "imageGirl");
            _imageGirl.SetPosition(Width/2 + 97, Height, 
                WindowHAlign.Left, WindowVAlign.Bottom);
            AddChild(_imageGirl);

            //lines
            _AddLabel("Objectives", _backImage);
            _AddNumber(true, _backImage);

            // Placeholder text with zeros. Setup overwrites _labels[1] with the real counts before
            // any row removal, so index 1 is still the coins row at that point.
            string sCoins = String.Format(GE.LocalizationService.GetTranslation("Coins {0} / {1}"), 0, 0);

            _AddLabel(sCoins, _backImage);
            _AddNumber(true, _backImage);

            _AddLabel("Level of the day", _backImage);
            _AddNumber(true, _backImage);

            _AddLabel("Red traffic lights", _backImage);
            _AddNumber(false, _backImage);

            _AddLabel("Car damage", _backImage);
            _AddNumber(false, _backImage);

            _AddLabel("Traffic damage", _backImage);
            _AddNumber(false, _backImage);

            //coins
            for (int i = 0; i < 6; i++)
            {
                var coin = new Image("common/coin00", "coin");
                _backImage.AddChild(coin);
                coin.IsVisible = false;
                _coins.Add(coin);
            }

            _totalCoin = new Image("common/coin00", "totalCoin");
            // This Y is provisional. Setup moves the total coin next to the total label once the
            // row count is known.
            _totalCoin.SetPosition(_backImage.Width / 2, _labels.Last().CenterY + 50,
                WindowHAlign.Center, WindowVAlign.Center);
            _totalCoin.IsVisible = false;
            _backImage.AddChild(_totalCoin);

            //total
            _labelTotalText = new Label(LABELS_FONT, "Total");
            _labelTotalText.Color = Microsoft.Xna.Framework.Color.Black;
            _labelTotalText.IsVisible = false;
            _labelTotalText.Parent = _backImage;
            // The total text is right-aligned 33 units left of the coin, and the total number is
            // right-aligned 124 units to its right, so the coin sits between them.
            _labelTotalText.SetPosition(_totalCoin.X - 33, 0, WindowHAlign.Right, WindowVAlign.Top);

            _labelTotalNumber = new Label(TOTAL_FONT, "0");
            _labelTotalNumber.TextAlignmentH = HorizontalAlignment.Right;
            _labelTotalNumber.Color = Microsoft.Xna.Framework.Color.Black;
            _labelTotalNumber.IsVisible = false;
            _labelTotalNumber.Parent = _backImage;
            _labelTotalNumber.SetPosition(_totalCoin.X + 124, _labelTotalText.CenterY - 2,
                WindowHAlign.Right, WindowVAlign.Center);
  
            //buttons
            //restart
            var restartButton = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "");
            restartButton.SetPosition(Width/2, Height - 11, WindowHAlign.Center, WindowVAlign.Bottom);
            restartButton.SetTextAndFont("Restart", BUTTONS_FONT);
            _buttons.Add(restartButton);
            // WindowClosed is raised before the specific event, so its listeners always run first.
            restartButton.Clicked += (b) =>
                {
                    WindowClosed(this);
                    RestartButtonClicked(this);
                };

            //menu
            _menuButton = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "");
            // The Menu button sits halfway between the left edge and Restart's X, and Next sits
            // halfway between Restart's right edge and the window width. Restart stays centered.
            _menuButton.SetPosition(restartButton.X/2, restartButton.Y,
                WindowHAlign.Center, WindowVAlign.Top);
            _menuButton.SetTextAndFont("Menu", BUTTONS_FONT);
            _buttons.Insert(0, _menuButton);
            _menuButton.Clicked += (b)=>
            {
                WindowClosed(this);
                MenuButtonClicked(this);
            };

            //next
            var nextButton = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "");
            nextButton.SetPosition((restartButton.Right + Width) / 2, restartButton.Y,
                WindowHAlign.Center, WindowVAlign.Top);
            nextButton.SetTextAndFont("Next", BUTTONS_FONT);
            _buttons.Add(nextButton);
            nextButton.Clicked += (b)=>
                {
                    WindowClosed(this);
                    NextButtonClicked(this);
                };

            // Buttons start hidden and only appear through ShowButtons.
            foreach (var button in _buttons)
            {
                AddChild(button);
                button.IsVisible = false;
            }

            // The reveal sequence starts on Shown. It reads _imageStamp, so Setup has to have run
            // by then.
            Shown += _OnShown;
        }

        public void Setup(LevelCompleteInfo info)
        {
            _isMedal = info.IsMedal;
            _starsCount = info.StarsCount;

            // Formats the real level number into the title and the real coin counts into row 1.
            _labelLevelComplete.Text = String.Format(GE.LocalizationService.GetTranslation("Level {0} complete!"), 
                DataService.Instance.CurrentLevel);
            _labels[1].Text =  String.Format(GE.LocalizationService.GetTranslation("Coins {0} / {1}"), 
                info.CoinsCollected, info.CoinsTotal);

            _numbers[0].Text = DataService.GetSeparatedString(info.AwardObjectives);
            _numbers[1].Text = DataService.GetSeparatedString(info.AwardCoins);
            _numbers[2].Text = DataService.GetSeparatedString(info.AwardLOTD);
            _numbers[3].Text = DataService.GetSeparatedString(info.FineRedLight);
            _numbers[4].Text = DataService.GetSeparatedString(info.FineCarDamage);
            _numbers[5].Text = DataService.GetSeparatedString(info.FineTrafficDamage);

            //если число == 0 - то удалить строку
            List<int> zeroNumbers = new List<int>(5);
            for (int i = 0; i < _labels.Count; i++)
                if (_numbers[i].Text == "0")
                    zeroNumbers.Add(i);

            // Removal runs from the highest index down, so earlier indices in zeroNumbers still
            // point at the right rows. For example, with zeros at 2 and 4, row 4 is removed first
            // and row 2 is still at index 2. Detaching Parent takes the removed controls off the
            // panel.
            for (int i = zeroNumbers.Count - 1; i >= 0; i--)
            {
                int noZeroIndex = zeroNumbers[i];
                _labels[noZeroIndex].Parent = null;
                _labels.RemoveAt(noZeroIndex);
                _coins[noZeroIndex].Parent = null;
                _coins.RemoveAt(noZeroIndex);
                _numbers[noZeroIndex].Parent = null;
                _numbers.RemoveAt(noZeroIndex);
            }

            //установить строки на свои места
            int posY = 124;
            for (int i = 0; i < _labels.Count; i++)
            {
                _labels[i].Position = new Vector2(LABELS_X, posY);
                _coins[i].SetPosition(COINS_X, _labels[i].CenterY, 
                    WindowHAlign.Left, WindowVAlign.Center);
                _numbers[i].SetPosition(573, posY,
                    WindowHAlign.Right, WindowVAlign.Top);
                posY += LABELS_SPACING;
            }

            // Pads the layout so the total row never sits higher than it would with four rows. The
            // total's Y works out to 124 + 50 * max(rowCount, 4): 3 rows give 324, and 6 rows give
            // 424.
            for(int i = _labels.Count; i < LINES_COUNT - 2; i++)
            {
                posY += LABELS_SPACING;
            }
            
            _labelTotalText.Y = posY;
            _totalCoin.Y = _labelTotalText.CenterY - _totalCoin.Height / 2;
            _labelTotalNumber.SetPosition(_labelTotalNumber.X, _labelTotalText.CenterY - 2,
                WindowHAlign.Left, WindowVAlign.Center);
          
            _labelTotalNumber.Text = DataService.GetSeparatedString(info.AwardTotal);

            _imageStamp = new Image(_GetStampImageName(info.StarsCount, info.IsMedal), "_imageStamp");
            _imageStamp.SetPosition(_backImage.Size / 2, WindowHAlign.Center, WindowVAlign.Center);
            // NextDouble is in [0, 1), so the rotation falls in [-π/10, π/10), about ±18 degrees.
            _imageStamp.RenderNode.Rotation = (float)((_random.NextDouble() * 2 - 1) * Math.PI / 10);
            // 1.25 is the resting scale that the drop-in animation in _OnShown ends at.
            _imageStamp.RenderNode.Scale = 1.25f;
            _imageStamp.IsVisible = false;
            // The stamp is created fresh on each Setup call and added to the panel hidden.
            _backImage.AddChild(_imageStamp);
        }

        /// <summary>
        /// Three stars and four stars each pick one of two stamps at random. Five stars with a
        /// medal picks between two, and five stars without a medal always gives the same one.
        /// </summary>
        private string _GetStampImageName(int starsCount, bool isMedal)
        {
            switch (starsCount)
            {
                case 3:
                    return _random.Next(2) != 0 ? "game/level_complete/yougotit" : "game/level_complete/nicetry";
                case 4:
                    return _random.Next(2) != 0 ? "game/level_complete/superb" : "game/level_complete/good";
                case 5:
                    if (isMedal)
                        return _random.Next(2) != 0 ? "game/level_complete/cool" : "common/level_complete/best";
                    else
                        return "game/level_complete/awesome";
            }
            // Any other star count fails the assertion, then falls back to the three-star result.
            System.Diagnostics.Trace.Assert(false);
            return _GetStampImageName(3, false);
        }

        /// <summary>
        /// The only place the buttons become visible. Nothing in this class calls it, so the owner
        /// decides when.
        /// </summary>
        public void ShowButtons()
        {
            foreach (var button in _buttons)
                button.IsVisible = true;
        }

        private void _OnShown(Window window)
        {
            //girl run
            var ani = new FloatLinearKeyFrame[]
                    {
                        new FloatLinearKeyFrame(_imageGirl.X, KeyTime.FromPercent(100), InterpolationType.EaseOut),
                    };
            // The girl's X is driven by the animation over 0.4 s. Its single keyframe holds her
            // constructor position at 100%, so she ends where she was laid out.
            GE.AnimationManager.Play(new KeyFrameAnimation<float>(TimeSpan.FromSeconds(0.4), ani), Width,
                (val) => _imageGirl.X = val);
    
            //coins and numbers and labels
            for (int i = 0; i < _labels.Count; i++)
            {
                // The loop variable is copied, so each delayed callback keeps its own row index.
                int index = i;
                // Rows appear every 0.3 s. With four rows they show at 0.3, 0.6, 0.9 and 1.2 s.
                GE.SchedulerService.CallAfter(TimeSpan.FromSeconds((i + 1) * 0.3), ()=>
                    {
                        _labels[index].IsVisible = true;
                        _coins[index].IsVisible = true;
                        _numbers[index].IsVisible = true;
                    });
            }
            // The total appears one step after the last row (1.5 s with four rows). The stamp
            // follows 0.1 s later.
            GE.SchedulerService.CallAfter(TimeSpan.FromSeconds((_labels.Count + 1) * 0.3), ()=>
            {
                _totalCoin.IsVisible = true;
                _labelTotalText.IsVisible = true;
                _labelTotalNumber.IsVisible = true;


                GE.SchedulerService.CallAfter(TimeSpan.FromSeconds(0.1), () =>
                {
                    _imageStamp.IsVisible = true;

                    //stamp
                    GE.AnimationManager.Play(new KeyFrameAnimation<float>(TimeSpan.FromSeconds(0.3),
                        new FloatLinearKeyFrame[] { new FloatLinearKeyFrame(_imageStamp.RenderNode.Scale, KeyTime.FromPercent(100), InterpolationType.EaseIn) }),
                        5f,
                        (val) => _imageStamp.RenderNode.Scale = val);
                    // The stamp's scale shrinks from 5 toward its resting 1.25 while its alpha
                    // animates alongside. Only the alpha animation's completion callback plays the
                    // stamp sound and raises AnimationsFinished.
                    GE.AnimationManager.Play(new KeyFrameAnimation<float>(TimeSpan.FromSeconds(0.3),
                        new FloatLinearKeyFrame[] { new FloatLinearKeyFrame(_imageStamp.Alpha, KeyTime.FromPercent(100), InterpolationType.EaseIn) }),
                        0f,
                        (val) => _imageStamp.Alpha = val,
                        () => 
                            {
                                SoundService.Instance.PlaySound("stamp", false);
                                AnimationsFinished();
                            });
                });
            });

            // This overrides the panel-center position from Setup, placing the stamp midway
            // between the title and the total coin. The total coin's Y is final by now.
            _imageStamp.SetPosition(_backImage.Width / 2, 
                (_labelLevelComplete.CenterY + _totalCoin.CenterY) / 2,
                WindowHAlign.Center, WindowVAlign.Center);
            
            // A medal takes priority over the star count. Any count other than 4 or 5 keeps the
            // three-star sound.
            string sound = "levelwin3";
            if (_isMedal)
                sound = "gamewin";
            else if (_starsCount == 4)
                sound = "levelwin4";
            else if (_starsCount == 5)
                sound = "levelwin5";
            SoundService.Instance.PlaySound(sound, false);
        }

        private void _AddLabel(string text, Window parent)
        {
            var label = new Label(LABELS_FONT, text);
            label.Color = LABELS_COLOR;
            label.IsVisible = false;
            label.Parent = parent;
            _labels.Add(label);
        }

        private void _AddNumber(bool isGreen, Window parent)
        {
            // "-1" is a placeholder until Setup writes the real value. Because it is not "0", a
            // number left unset is never dropped.
            var label = new Label(NUMBERS_FONT, "-1");
            label.TextAlignmentH = HorizontalAlignment.Right;
            label.Color = isGreen ? COLOR_GREEN : COLOR_RED;
            label.IsVisible = false;
            label.Parent = parent;
           _numbers.Add(label);
        }

        /// <summary>
        /// The back key follows the same path as clicking Menu, raising WindowClosed and then
        /// MenuButtonClicked.
        /// </summary>
        bool IBackKeyHandler.OnBackKeyPressed()
        {
            _menuButton.Click();
            return true;
        }

        Window[][] IGuiMenu.GuiMenuItems
        {
            get 
            { 
                // A single row holding Menu, Restart and Next in list order. A new array is built
                // on each read.
                return new Window[][]{ _buttons.ToArray()};
            }
        }

        Window IGuiMenuBase.GuiMenuItem
        {
            get 
            { 
                // The last entry in _buttons is the Next button, given the order the constructor
                // builds.
                return _buttons[_buttons.Count - 1];
            }
        }
    }
}
