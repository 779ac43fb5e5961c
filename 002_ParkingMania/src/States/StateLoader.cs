/*
 * Covers a controller switch with a black panel. Load stores the controller and fades the panel in
 * over 500 ms, and the fade-in's end schedules that controller. When the controller service raises
 * StateLoaded, the panel is shown fully opaque, fades out and is then hidden. Initialize must run
 * to subscribe to StateLoaded, and Dispose unsubscribes.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Controller;
using Microsoft.Xna.Framework;
using ParkingMania.Gui;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services.Data;

namespace ParkingMania.States
{
	/// <summary>
	/// Than there are a long time controller loading, there are ugly blink in state start. This FADE in/out is a beauty screen which clipping for window with loading controller
	/// </summary>
	public class StateLoader : GameComponent
	{
		public static StateLoader Instance { get; private set; }

		public StateLoader(Microsoft.Xna.Framework.Game game) : base(game)
		{
			Instance = this;
			Enabled = false;
			_logger = LoggingService.GetLogger<StateLoader>();

			_panel = new BackPanel(1);
			var dt = TimeSpan.FromMilliseconds(500);

			_fadeIn = new FadeTo(dt, 1.0f, AnimationType.Single, () =>
			{
				_logger.Log("FadeIn finished");
				GE.ControllerService.ScheduleChange(_nextController, true);
			});

			_fadeOut = new FadeTo(dt, 0, AnimationType.Single, () =>
			{
				_logger.Log("FadeOut finished");
				GE.UiSystem.HideModal(_panel);
			});
		}

		public override void Initialize()
		{
			_logger.Log("Init");
			GE.ControllerService.StateLoaded += _OnControllerLoaded;
		}

		protected override void Dispose(bool disposing)
		{
			_logger.Log("Dispose");
			base.Dispose(disposing);

			if (disposing)
			{
				if (GE.ControllerService != null) GE.ControllerService.StateLoaded -= _OnControllerLoaded;
			}
		}

		public void Load(Controller cont)
		{
			_logger.Log("Load controller: {0}", cont.Name);
			// The fade-in callback reads this field only when it finishes, so a second Load before
			// then changes which controller gets scheduled.
			_nextController = cont;

			

			_panel.Alpha = 0.0f;
			GE.UiSystem.ShowModal(_panel, false);

			//fade in black
			_panel.RunAnimationAction(_fadeIn);
		}

		private void _OnControllerLoaded(Controller cont)
		{
			_logger.Log("Controller loaded: {0}", cont.Name);
			
			// Opacity is set to 1 before fading out, so the fade always runs from fully black down
			// to 0.
			_panel.Alpha = 1;
			GE.UiSystem.ShowModal(_panel, true);

			//fade out black
			_panel.RunAnimationAction(_fadeOut);
		}

		private BackPanel _panel;
		private FadeTo _fadeOut;
		private FadeTo _fadeIn;
		private Controller _nextController;
		private ILogger _logger;
	}
}
