/*
 * Nine-slice popup panel with a centred title, a close button in the top-right corner and a pop-in
 * animation. A full-size TapToContinuePanel is added first and marks released touches on the panel
 * as handled; its Tapped event is not subscribed here. Each time the panel is shown, input is
 * blocked while the show animation plays from 0.8 scale and is unblocked when the animation
 * finishes.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.Blockers;

namespace ParkingMania.Menu.MenuWindows
{
	public sealed class SlicedPanel : SlicedImage
	{
		public string Title
		{
			set
			{
				_titleLabel.Text = value;
			}
		}

		private readonly Label _titleLabel;

		private UIBlocker _uiBlocker;
		private AnimationSequence _showAnimationSequence;

		public event Action Closed = delegate { };

		public SlicedPanel(string title, Vector2 size) : base(MenuPresets.SlicedPanelImageName, size, MenuPresets.SlicedPanelOffset)
		{
            var tapToContinuePanel = new TapToContinuePanel
			{
				Size = Size
			};
            tapToContinuePanel.SetPosition(CenterX, CenterY, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(tapToContinuePanel);

			_uiBlocker = new UIBlocker();

			_titleLabel = new Label(MenuPresets.Font28, title);
			_titleLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			// The title is centred horizontally 40 px below the top edge.
			_titleLabel.SetPosition(Width / 2.0f, 40.0f, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_titleLabel);

			var closeButton = new Button
			{
				NormalImage = GE.AtlasManager[MenuPresets.CloseButtonName]
			};
			
			closeButton.SetPosition(Width - 16, 16, WindowHAlign.Right, WindowVAlign.Top);
			// The close button only raises Closed; the panel does not hide itself here.
			closeButton.Clicked += (b) => Closed();
			AddChild(closeButton);

			_showAnimationSequence = AnimationPresets.CreateShowAnimation();
			Shown += _OnShown;
		}

		private void _OnShown(Window window)
		{
			_uiBlocker.Block();
			// Resetting the scale before every run makes each show start from the same 0.8 size.
			Scale = 0.8f;
			_showAnimationSequence.Start(this, _uiBlocker.Unblock);
		}
	}
}
