/*
 * Shows a loading screen with a black background, a logo and a random tip, then hands control to
 * NextController. OnRender only records that a frame was drawn. OnUpdate switches once that has
 * happened and at least one second has passed since OnLoad, so the screen is drawn at least once
 * and stays up for at least a second. NextController must be set before the update loop reaches
 * the switch.
 */
using System;

using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Controller;

using Microsoft.Xna.Framework;

using ParkingMania.Menu.Blockers;
using ParkingMania.Services;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Data;
using ParkingMania.Services.Profiles;
using ParkingMania.Services.Store;

namespace ParkingMania.States
{
	public class LoadingController : Controller
	{
		#region Variables

		bool _isAtlasLoaded;
		bool _loadingImageDrawn;
		RootWindow _root;
		DateTime _startTime;

		public Controller NextController { get; set; }

		#endregion

		#region Constructors

		public LoadingController ()
			: base("LoadingController")
		{
		}

		#endregion

		#region Controller implementation
		#region Variables

		#endregion

		#region Private

		#region Load

		protected override bool OnLoad()
		{
			System.Diagnostics.Trace.WriteLine ("[LOADINGCONTROLLER] OnLoad started");

			// The loading atlas is loaded only on this instance's first OnLoad, and later loads
			// reuse it. OnUnload does not unload it.
			if (!_isAtlasLoaded) {
				_isAtlasLoaded = true;

				GE.AtlasManager.LoadAtlas ("content/atlases/loading_atlas.xml");
			}

			// create UI
			_root = new RootWindow ("loading");
			_root.Size = PlatformPreferences.MenuSize;
			GE.UiSystem.AddRoot(_root);

			var bkg = new UiRectangle ("bkg");
			bkg.Size = _root.Size;
			bkg.Color = Color.Black;
			_root.AddChild (bkg);

			var logoImg = new Image ("loading/loading", "loadingLogo");
			logoImg.SetPosition (PlatformPreferences.MenuSize / 2, WindowHAlign.Center, WindowVAlign.Center);
			_root.AddChild (logoImg);

			// The label is half the menu width and multiline, so long tips wrap. It is centred
			// horizontally and pushed below the middle by half the logo's bottom edge.
			var tipLabel = new Label("supafont_28.fnt", DataService.Instance.RandomTip);
			tipLabel.IsMultiline = true;
			tipLabel.Size = new Vector2(PlatformPreferences.MenuWidth / 2, 0);
			tipLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			tipLabel.SetPosition (PlatformPreferences.MenuWidth / 2,
			                      PlatformPreferences.MenuHeight / 2 + logoImg.Bottom / 2,
			                      WindowHAlign.Center, WindowVAlign.Center);
			_root.AddChild (tipLabel);

			// Resetting the drawn flag and the timer here makes every load wait again for a fresh
			// frame and a full second.
			_loadingImageDrawn = false;
			_startTime = DateTime.Now;

			System.Diagnostics.Trace.WriteLine ("[LOADINGCONTROLLER] OnLoad finished");
			return true;
		}

		#endregion

		#region Unload

		protected override void OnUnload()
		{
			System.Diagnostics.Trace.WriteLine ("[LOADINGCONTROLLER] OnUnload started");

			_root.ClearChildren ();
			GE.UiSystem.RemoveRoot(_root);
			_root = null;

			System.Diagnostics.Trace.WriteLine ("[LOADINGCONTROLLER] OnUnload finished");
		}

		#endregion

		#region Lifecycle

		protected override void OnEnter ()
		{
		}
	
		protected override void OnLeave ()
		{
			// Cleared on leave so that re-entering cannot switch controllers before a new frame is
			// drawn.
			_loadingImageDrawn = false;
		}

		#endregion

		#region Update

		protected override void OnUpdate (GameTime gameTime)
		{
			if (!_loadingImageDrawn) {
				return;
			}
			
			if (DateTime.Now - _startTime < TimeSpan.FromSeconds(1.0)) {
				return;
			}

			ControllerService.Change (NextController);
		}

		#endregion

		#region Render

		protected override void OnRender (GameTime gameTime)
		{
			_loadingImageDrawn = true;
		}

		#endregion

		#endregion
		#endregion
	}
}
