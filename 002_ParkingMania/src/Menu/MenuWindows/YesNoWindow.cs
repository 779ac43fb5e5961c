/*
 * Modal yes/no prompt: a translucent black layer covers the menu area, and a centred plate holds
 * the question and two buttons. Each button click becomes a YesClicked or NoClicked event carrying
 * this window. The back key and menu navigation reuse the same buttons, so every answer passes
 * through the click handlers.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
  public class YesNoWindow : Window, IGuiMenu, IGuiMenuBase, IBackKeyHandler
  {
    protected Image _plate;
    protected Button _yesButton;
    protected Button _noButton;
    
    /// <summary>
    /// Both events start with an empty handler, so raising them needs no null check even with no
    /// subscribers.
    /// </summary>
    public event Action<YesNoWindow> YesClicked = _ => { };
    public event Action<YesNoWindow> NoClicked = _ => { };

    public YesNoWindow(string name, string question) : base(name)
    {
      Size = PlatformPreferences.MenuSize;

      var background = new UiRectangle("bg");
      background.Color = Microsoft.Xna.Framework.Color.Black;
      background.Alpha = 0.8f;
      background.Size = Size;
      AddChild(background);

      _plate = new Image("common/bg_square_1", "plate");
      _plate.Position = new Microsoft.Xna.Framework.Vector2(
        PlatformPreferences.MenuWidth / 2 - _plate.Width / 2f,
        PlatformPreferences.MenuHeight / 2 - _plate.Height / 2f);
      AddChild(_plate);

      var questionText = new Label("supafont_32.fnt", question);
      questionText.IsMultiline = true;
      questionText.Width = _plate.Width - 20;
      questionText.SetTextAlignment(HorizontalAlignment.Centre, VerticalAlignment.Centre);
      questionText.Color = Microsoft.Xna.Framework.Color.Black;
      // Centres the label across the plate and on its upper third, leaving the lower part for the
      // buttons.
      questionText.Position = new Microsoft.Xna.Framework.Vector2(
        _plate.Width / 2 - questionText.Width / 2,
        _plate.Height / 3 - questionText.Height / 2);

      _plate.AddChild(questionText);

      _yesButton = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "Yes", "supafont_28.fnt", "yesBtn");
      // Yes is centred at three quarters of the plate width and No at one quarter; on a 400-wide
      // plate their centres fall at 300 and 100, both 15 units above the bottom edge.
      _yesButton.Position = new Microsoft.Xna.Framework.Vector2(
        _plate.Width * 3 / 4 - _yesButton.Width / 2,
        _plate.Height - _yesButton.Height - 15
        );
      _yesButton.Clicked += _YesButtonClicked;
      _plate.AddChild(_yesButton);

      _noButton = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "No", "supafont_28.fnt", "noBtn");
      _noButton.Position = new Microsoft.Xna.Framework.Vector2(
        _plate.Width / 4 - _noButton.Width / 2,
        _plate.Height - _noButton.Height - 15);
      _noButton.Clicked += _NoButtonClicked;
      _plate.AddChild(_noButton);

    }

    protected virtual void _YesButtonClicked(ButtonBase button)
    {
      YesClicked(this);
    }

    protected virtual void _NoButtonClicked(ButtonBase button)
    {
      NoClicked(this);
    }

    bool IBackKeyHandler.OnBackKeyPressed()
    {
      // Back counts as No by going through the button, so subscribers see the same event;
      // returning true reports the key as handled.
      _noButton.Click();
      return true;
    }

    Window[][] IGuiMenu.GuiMenuItems
    {
        get
      {
        // One row, No first then Yes, matching their left-to-right placement.
        return new Window[][] { new Button[] { _noButton, _yesButton } };
      }
    }

    Window IGuiMenuBase.GuiMenuItem
    {
      get
      {
        return _yesButton;
      }
    }
  }
}
