/*
 * A controller state that shows an ad and then switches to the controller given in Setup, which
 * must be called before entering. On enter it subscribes to ad events and asks AdService to show
 * an ad. It moves on when the ad is hidden, when the ad could not be shown, or when the user
 * releases a touch on its full-screen root window. The ad events are unsubscribed on leave.
 */
using System.Diagnostics;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Controller;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Ads;

namespace ParkingMania.States
{
	public class AdController : Controller
	{
		Controller _nextController = null;
		AdShowReason _adShowReason;
		RootWindow _uiRootWnd = null;

		public AdController() : base("ad")
		{
		}

		public void Setup(AdShowReason adShowReason, Controller nextController)
		{
			_adShowReason = adShowReason;
			_nextController = nextController;
		}

		protected override bool OnLoad()
		{
			_uiRootWnd = new RootWindow("root_ad");
			_uiRootWnd.Size = PlatformPreferences.MenuSize;
			// The touch handler is attached once per load; the root is added on each enter and
			// removed on each leave.
			_uiRootWnd.TouchEvent += _OnTouchEvent;

			return true;
		}

		protected override void OnUnload()
		{
			_uiRootWnd = null;
		}

		protected override void OnEnter()
		{
			Trace.WriteLine("AdController.OnEnter");

			GE.UiSystem.AddRoot(_uiRootWnd);

			// Handlers are attached before ShowAd so events raised during the call are not missed.
			AdService.Instance.OnAdShown += AdShown;
			AdService.Instance.OnAdHidden += AdHidden;
			var didShowAd = AdService.Instance.ShowAd(_adShowReason);

			if(didShowAd)
			{
				Trace.WriteLine("AdController.OnEnter did show ad");
			}
			else
			{
				Trace.WriteLine("AdController.OnEnter, ad did not show, changing state");
				// No ad means the state moves on at once, without waiting for AdHidden.
				GE.ControllerService.ScheduleChange(_nextController, false);
				Trace.WriteLine("AdController.OnEnter changed state");
			}

			Trace.WriteLine("AdController.OnEnter done");
		}

		protected override void OnLeave()
		{
			Trace.WriteLine("AdController.OnLeave");

			GE.UiSystem.RemoveRoot(_uiRootWnd.Name);

			AdService.Instance.OnAdShown -= AdShown;
			AdService.Instance.OnAdHidden -= AdHidden;
		}

		void AdShown()
		{
			Trace.WriteLine("AdController.AdShown");
		}

		void AdHidden()
		{
			Trace.WriteLine("AdController.AdHidden");
			GE.ControllerService.ScheduleChange(_nextController, false);
		}

		protected override void OnUpdate(GameTime gameTime)
		{
		}

		protected override void OnRender(GameTime gameTime)
		{
		}

        private void _OnTouchEvent(Window sender, Touch touch)
		{
			// Every touch is consumed, and only a release leaves the ad screen.
			touch.IsHandled = true;

			if (TouchState.Released == touch.State)
			{
				Trace.WriteLine("[ADCONTROLLER] _OnTouchEvent, changing state");
				GE.ControllerService.ScheduleChange(_nextController, false);
				Trace.WriteLine("[ADCONTROLLER] _OnTouchEvent, changed state");
			}
		}
	}
}
