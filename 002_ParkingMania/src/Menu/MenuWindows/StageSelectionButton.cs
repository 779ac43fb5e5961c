/*
 * Stage-selection button with a red "!" badge in its top-right corner; IsNotifyVisible shows or
 * hides the badge. A scheduler entry restarts one notify animation on the badge every second for
 * as long as the entry lives. Dispose terminates that entry.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Schedule;

namespace ParkingMania.Menu.MenuWindows
{
	public class StageSelectionButton : Button, IDisposable
	{
		private readonly Image _notifyImage;

		private ScheduleEntry _animationScheduleEntry;

		public bool IsNotifyVisible
		{
			get
			{
				return _notifyImage.IsVisible;
			}
			set
			{
				_notifyImage.IsVisible = value;
			}

		}

		public StageSelectionButton()
		{
			NormalImage = GE.AtlasManager["menu/but_stages"];

			_notifyImage = new Image("menu/label_red", "");
			_notifyImage.SetPosition(Width, 0, WindowHAlign.Right, WindowVAlign.Top); 
			AddChild(_notifyImage);

			var text = new Label(MenuPresets.Font18, "!");
			// The "!" is nudged 2 px right and 2 px up from the badge centre.
			text.SetPosition(_notifyImage.Width / 2 + 2, _notifyImage.Height / 2 - 2, WindowHAlign.Center, WindowVAlign.Center);
			text.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			_notifyImage.AddChild(text);

			var seq = AnimationPresets.CreateNotifySignAnimation();


			// The callback runs whether the badge is visible or not, reusing the same animation
			// sequence each time.
			_animationScheduleEntry = GE.SchedulerService.CallEachForever(TimeSpan.FromSeconds(1), () =>
			{
				seq.Start(_notifyImage);
			});
		}

		public void Dispose()
		{
			// Because the field is cleared, later Dispose calls skip Terminate.
			_animationScheduleEntry?.Terminate();
			_animationScheduleEntry = null;
		}
	}
}
