/*
 * Modal tutorial card built from a TutorialWindowSettings value. It has a dimmed backdrop, a
 * rotating shine with the tutorial icon at its centre, a heading above the icon, a wrapped message
 * below it, an optional girl picture and an OK button. Three preset settings cover the controls,
 * coins and stars hints. Pressing OK raises the MenuWindow closed event through _RaiseClosed.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	public class TutorialWindowSettings
	{
		public static readonly TutorialWindowSettings ControlsSettings = new TutorialWindowSettings {ImageName = "common/icon_accelerate", TextUp = "Controls", TextDown = "Tilt phone to steer. Drag the pedal to move.", NeedGirl = false};
		public static readonly TutorialWindowSettings CoinsSettings = new TutorialWindowSettings {ImageName = "common/coin_sign", TextUp = "Gold Coins", TextDown = "Try to find all Gold Coins on level!", NeedGirl = true};
		public static readonly TutorialWindowSettings StarsSettings = new TutorialWindowSettings {ImageName = "common/icon_star_big_center", TextUp = "New levels!", TextDown = "Earn stars to unlock new stages!", NeedGirl = true};

		public string ImageName { get; set; }

		public string TextUp { get; set; }

		public string TextDown { get; set; }

		/// <summary>
		/// NeedGirl only sets the girl image's visibility; the image is still created and added.
		/// </summary>
		public bool NeedGirl { get; set; }
	}

	public class TutorialWindow : MenuWindow
	{
		private readonly Image _shine;
		private readonly Image _tutorialImage;
		private readonly Label _labelUp;
		private readonly Label _labelDown;

		public TutorialWindow(TutorialWindowSettings settings) : base("")
		{
			// The backdrop is not kept, and its Clicked is not subscribed, so tapping it does not
			// close this window.
			_AddChildToCenter(new BackPanel());

			_shine = new Image("common/shine_white", "") { Alpha = 0.5f };
			_shine.SetPosition(Width / 2.0f, Height / 2.0f - 32, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_shine);

			var girl = new Image("common/menu_background_girl", "") { IsVisible = settings.NeedGirl };
			// Anchored bottom-right, 32 px below the window's bottom edge.
			girl.SetPosition(Width, Height + 32, WindowHAlign.Right, WindowVAlign.Bottom);
			AddChild(girl);
			
			// The shine turns toward 360 degrees over 15 seconds; it is centred 32 px above the
			// window middle, and the icon takes its centre.
			var rotateToLeft = new RotateTo(TimeSpan.FromSeconds(15), 360f);
			_shine.RunAnimationAction(rotateToLeft);

			_tutorialImage = new Image(settings.ImageName, "");
			_tutorialImage.SetPosition(_shine.CenterX, _shine.CenterY, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_tutorialImage);

			_labelUp = new Label(MenuPresets.Font25, settings.TextUp) { Color = MenuPresets.YellowFontColor};
			// The heading sits 32 px inside the shine's top edge; the message below sits 32 px
			// inside its bottom edge.
			_labelUp.SetPosition(Width / 2.0f, _shine.CenterY - _shine.Height / 2.0f + 32, WindowHAlign.Center, WindowVAlign.Center);
			_labelUp.SetTextAlignment();
			AddChild(_labelUp);

			// A 400 px width with IsMultiline lets the message wrap.
			_labelDown = new Label(MenuPresets.Font25, settings.TextDown) { Size = new Vector2(400, 1), IsMultiline = true };
			_labelDown.SetPosition(Width / 2.0f, _shine.CenterY + _shine.Height / 2.0f - 32, WindowHAlign.Center, WindowVAlign.Center);
			_labelDown.SetTextAlignment();
			AddChild(_labelDown);


			var okButton = MenuPresets.CreateGreenButton("OK", MenuPresets.Font23, MenuPresets.SlicedButtonSize);
			// Anchored by its bottom edge, 58 px above the window's bottom.
			okButton.SetPosition(Width / 2.0f, Height - 58, WindowHAlign.Center, WindowVAlign.Bottom);
			okButton.Clicked += b => _RaiseClosed(this);
			AddChild(okButton);
		}

	}
}
