/*
 * Runs the startup splash sequence and then opens the main menu. OnLoad builds two hidden
 * full-screen layers: a Zalrizo logo chosen for the device's pixel area, and a Torralio logo on
 * black. OnRender counts frames and notes when each layer has actually been drawn, and OnUpdate
 * advances the sequence from those flags and the elapsed time. After the first frame the Zalrizo
 * logo is shown. After PUBLISHER_SPLASH_TIME_MS the Torralio logo replaces it while game data
 * loads. After TORRALIO_SPLASH_TIME_MS, once any pending terms dialog is dealt with, control
 * changes to MenuController.
 */
using System;
using System.Collections.Generic;

using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Controller;

using Microsoft.Xna.Framework;

using ParkingMania.Services;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Data;
using ParkingMania.Services.Profiles;
using ParkingMania.Services.Store;
using ParkingMania.States.Game;

using ParkingMania.Menu.Blockers;

namespace ParkingMania.States
{
	public class LogoController : Controller
	{
		#region Variables

		const string TORRALIO_ATLAS = "content/atlases/logos_torralio.xml";
		const string TORRALIO_IMAGE = "logos/torralio/logo";
		/// <summary>
		/// Ordered by ascending screen area. GetZalrizoNeededSplash depends on this order, since it
		/// stops at the first entry that is too large.
		/// </summary>
		List<SplashInfo> _splashInfos;
		Window _torralioLogo;
		Window _zalrizoLogo;

		bool _isZalrizoLogoVisible = false;
		bool _isTorralioLogoVisible = false;
		bool _isDataLoaded = false;

		DateTime _startLoadingTime;
		DateTime _startZalrizoTime;

		/// <summary>
		/// Null until CreateLoadingLogos loads the device-specific atlas. OnUnload uses this stored
		/// path to release that atlas.
		/// </summary>
		string _zalrizoAtlasName = null;
		RootWindow _root;
		/// <summary>
		/// Frames drawn since OnLoad. OnUpdate waits for the first frame, and the Zalrizo timer
		/// starts only from the second.
		/// </summary>
		int _renderCount;
		bool _didApplyPlatformPreferences;

		#endregion

		#region Constructors

		public LogoController() : base("LogoController")
		{
			// init splash info
			_splashInfos = new List<SplashInfo>();
			// Keep the areas ascending when adding entries, because selection breaks at the first
			// area the device falls short of.
			_splashInfos.Add(new SplashInfo(153600,     "content/atlases/logos_480x320.xml",     "logos/zalrizo_480x320/logo"));
			_splashInfos.Add(new SplashInfo(445810,     "content/atlases/logos_960x640.xml",     "logos/zalrizo_960x640/logo"));
			_splashInfos.Add(new SplashInfo(786432,     "content/atlases/logos_1024x768.xml",    "logos/zalrizo_1024x768/logo"));
			_splashInfos.Add(new SplashInfo(921600,     "content/atlases/logos_1280x720.xml",    "logos/zalrizo_1280x720/logo"));
			_splashInfos.Add(new SplashInfo(2073600,    "content/atlases/logos_1920x1080.xml",   "logos/zalrizo_1920x1080/logo"));
			_splashInfos.Add(new SplashInfo(3145728,    "content/atlases/logos_2048x1536.xml",   "logos/zalrizo_2048x1536/logo"));
		}

		#endregion

		#region Controller implementation
		#region Variables

		#endregion

		#region Private

		#region Load

		protected override bool OnLoad()
		{
			System.Diagnostics.Trace.WriteLine ("[LOGOCONTROLLER] OnLoad");

			// Load Torralio logo atlas
			GE.AtlasManager.LoadAtlas (TORRALIO_ATLAS);

			// UI
			_root = new RootWindow ("logo");
			_root.Size = PlatformPreferences.MenuSize;
			GE.UiSystem.AddRoot (_root);
			
			CreateLoadingLogos ();

			// Data
			_renderCount = 0;
			_didApplyPlatformPreferences = false;

			System.Diagnostics.Trace.WriteLine ("[LOGOCONTROLLER] OnLoad finished");

			return true;
		}

		#endregion

		#region Unload

		protected override void OnUnload()
		{
			System.Diagnostics.Trace.WriteLine ("[LOGOCONTROLLER] OnUnload started");

			// The Zalrizo atlas depends on the device, so it is unloaded by the path stored at
			// load time and not by a constant.
			if (_zalrizoAtlasName != null) {
				GE.AtlasManager.UnloadAtlas (_zalrizoAtlasName);
			}

			GE.AtlasManager.UnloadAtlas (TORRALIO_ATLAS);

			_root.ClearChildren();
			GE.UiSystem.RemoveRoot(_root);
			_root = null;

			_torralioLogo = null;
			_zalrizoLogo = null;

			_splashInfos.Clear ();
			_splashInfos = null;

			System.Diagnostics.Trace.WriteLine ("[LOGOCONTROLLER] OnUnload finished");
		}

		#endregion

		#region Lifecycle

		protected override void OnEnter ()
		{
		}
	
		protected override void OnLeave ()
		{
		}

		#endregion

		#region Update

		protected override void OnUpdate(GameTime gameTime)
		{
			// Until at least one frame has been drawn, updates do nothing. The first update after
			// that applies Android platform preferences once and then reveals the Zalrizo logo.
			if (!_didApplyPlatformPreferences) {
				if (_renderCount > 0) {
					_didApplyPlatformPreferences = true;
					if (Platform.IsAndroid) {
						ParkingManiaGame.Instance.RecalcAndApplyPlatformPreferences();
					}
					ShowZalrizoLogo();
				}
				return;
			}

			// Each stage waits for OnRender to confirm its logo was drawn before its timer counts.
			if (_isZalrizoLogoVisible) {
				// show zalrizo logo
				var diff = DateTime.Now - _startZalrizoTime;
				if (diff.TotalMilliseconds > DebugDefines.PUBLISHER_SPLASH_TIME_MS) {
					ShowTorralioLogo();
				}
			} else if (_isTorralioLogoVisible) {
				// show torralio logo
				
				if (!_isDataLoaded) {
					// The timer starts before LoadResources, so time spent loading counts toward
					// TORRALIO_SPLASH_TIME_MS and does not add to it.
					_startLoadingTime = DateTime.Now;
					
					LoadResources();
					_isDataLoaded = true;
				} else if ((DateTime.Now - _startLoadingTime).TotalMilliseconds > DebugDefines.TORRALIO_SPLASH_TIME_MS) {

					// While the terms UI is open, the switch waits. A pending terms dialog is
					// shown first, and the switch is retried on later updates.
					if (Terms.Instance.IsUIVisible) {
						return;
					}
					
					if (Terms.Instance.IsPendingDialogDisplay) {
						Terms.Instance.ShowUI();
						return;
					}
										

					System.Diagnostics.Trace.WriteLine("LogoController: changing state");
					GE.ControllerService.Change(ParkingManiaGame.Instance.MenuController);
				}
			}
		}

		#endregion

		#region Render

		protected override void OnRender (GameTime gameTime)
		{
			_renderCount++;
			
			// ShowZalrizoLogo runs only after one frame, so the count first reaches 2 on the first
			// frame drawn with the Zalrizo logo visible; that frame starts its timer. The Torralio
			// flag is set on the first frame in which that layer is visible.
			if (!_isZalrizoLogoVisible && _zalrizoLogo.IsVisible) {
				// zalrizo logo renders more than 1 time
				if (_renderCount >= 2) {
					_isZalrizoLogoVisible = true;
					_startZalrizoTime = DateTime.Now;
				}
			} else if (!_isTorralioLogoVisible && _torralioLogo.IsVisible) {
				_isTorralioLogoVisible = true;
			}
		}

		#endregion

		#region Logos

		void CreateLoadingLogos ()
		{
			// prepare zalrizo logo to show later
			_zalrizoLogo = new UiRectangle ("zalrizoBkg");
			_zalrizoLogo.Size = new Vector2 (
				PlatformPreferences.RealDeviceWidth,
				PlatformPreferences.RealDeviceHeight);
			_zalrizoLogo.IsVisible = false;
			_root.AddChild (_zalrizoLogo);
			
			// Load zalrizo logo
			var zalrizoSplash = GetZalrizoNeededSplash ();
			var zalrizoImage = new Image ();
			_zalrizoLogo.AddChild (zalrizoImage);
			GE.AtlasManager.LoadAtlas (zalrizoSplash.AtlasPath);
			zalrizoImage.Picture = GE.AtlasManager [zalrizoSplash.ImageName];
			_zalrizoAtlasName = zalrizoSplash.AtlasPath;
			// Centred in a rectangle sized to the real device pixels, which matches the
			// device-pixel camera that GetZalrizoNeededSplash sets.
			zalrizoImage.SetPosition (zalrizoImage.Parent.Size / 2, WindowHAlign.Center, WindowVAlign.Center);

			// prepare torralio logo to show later
			_torralioLogo = new UiRectangle("torralioBkg");
			// The Torralio layer uses menu coordinates, which is why ShowTorralioLogo restores the
			// menu camera scale and position.
			_torralioLogo.Size = PlatformPreferences.MenuSize;
			_torralioLogo.Color = Color.Black;
			_torralioLogo.IsVisible = false;

			// Load Torralio logo
			var torralioImage = new Image (TORRALIO_IMAGE, "torralioLogo");
			torralioImage.SetPosition(_torralioLogo.Size / 2, WindowHAlign.Center, WindowVAlign.Center);
			_torralioLogo.AddChild(torralioImage);

			_root.AddChild (_torralioLogo);
		}

		void ShowZalrizoLogo()
		{
			_zalrizoLogo.IsVisible = true;
			_torralioLogo.IsVisible = false;
		}

		/// <summary>
		/// Restores the menu camera that GetZalrizoNeededSplash replaced for device pixel rendering.
		/// </summary>
		void ShowTorralioLogo()
		{
			//custom camera scale
			GE.UiSystem.RenderScene.Camera.Scale = PlatformPreferences.MenuScale;
			GE.UiSystem.RenderScene.Camera.Position = PlatformPreferences.MenuSize / 2;

			_isZalrizoLogoVisible = false;

			_zalrizoLogo.IsVisible = false;
			_torralioLogo.IsVisible = true;
		}

		#endregion

		#region Load Resources

		void LoadResources()
		{
			// Load graphics
			GE.AtlasManager.LoadAtlas("content/atlases/commonatlas.xml");

			// Load data
			DataService.Instance.LoadUserData();
			AdService.Instance.InitSupersonic(ProfileManager.Instance.UserId.ToString());	// warning!! this call must be stand after LoadUserData
			// The session counter, the locale and the sound setting all read data that
			// LoadUserData fills in, so these lines must stay after it.
			++DataService.Instance.GameStats.SessionsNum;
			
			GE.LocalizationService.Load("content/locales/localization.json", DataService.Instance.Preferences.Locale);

			DataService.Instance.LoadCarsData();
			DataService.Instance.LoadObjectsData();

			StoreService.Instance.SetBlocker(new InAppUIBlocker());

			SoundService.Instance.IsEnabled = DataService.Instance.Preferences.SoundsEnabled;
		}

		#endregion

		#region Zalrizo Logo

		SplashInfo GetZalrizoNeededSplash()
		{
			var device = PlatformPreferences.RealDeviceWidth*PlatformPreferences.RealDeviceHeight;
			int neededSplashIndex = 0;
			var maxSidePixelCount =Math.Max(PlatformPreferences.RealDeviceWidth, PlatformPreferences.RealDeviceHeight);
			// Switches the UI camera to device pixels, scaled up for screens whose longer side is
			// at least 2048. ShowTorralioLogo undoes this.
			var scale = maxSidePixelCount >= 2048 ? maxSidePixelCount / 2048 : 1;
			GE.UiSystem.RenderScene.Camera.Scale = scale;
			GE.UiSystem.RenderScene.Camera.Position = new Vector2 (PlatformPreferences.RealDeviceWidth / 2, PlatformPreferences.RealDeviceHeight / 2);

			// Example: a 1280 x 800 device gives 1024000. It passes every entry up to 921600
			// (792576 after the 0.86 factor), then breaks at 2073600 (1783296), which picks the
			// 1280x720 splash. A device below 0.86 of the first area breaks at once and keeps
			// index 0.
			for (int i = 0; i < _splashInfos.Count; ++i) {
				if (device < _splashInfos [i].Area * 0.86f) {
					break;
				}
				neededSplashIndex = i;
			}
			
			return _splashInfos[neededSplashIndex];
		}

		#endregion

		#region ChilLogo-class

		class SplashInfo
		{
		#region Variables
			public int Area { get; set; }	// area of screen in pixels
			public string AtlasPath { get; set; }	// atlas path
			public string ImageName { get; set; } // xml image name
		#endregion

		#region Constructors
			public SplashInfo(int area, string atlasPath, string imageName)
			{
				this.Area = area;
				this.AtlasPath = atlasPath;
				this.ImageName = imageName;
			}
		#endregion
		}

		#endregion

		#endregion
		#endregion
	}
}
