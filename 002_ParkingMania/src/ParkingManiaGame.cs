/*
 * Hosts the game. The constructor sets up graphics and screen metrics and registers the service
 * components and screen controllers. Initialize then points the UI camera and the input mapping at
 * menu space and schedules the logo controller. RecalcAndApplyPlatformPreferences turns the
 * device's pixel size and DPI into the shared PlatformPreferences values for screen, menu and back
 * buffer sizes. Update and Draw wrap the base loop with profiling. An exception in Update, or an
 * unobserved task exception that is not network-only, shows an alert whose OK rethrows it, and
 * updates and drawing stop.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Ixrivan.Engine;

using ParkingMania.Services;
using ParkingMania.Services.Logging;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Profiles;
using ParkingMania.Services.Leaderboards;
using ParkingMania.Services.Friends;
using ParkingMania.Services.Synchronization;
using ParkingMania.Services.Store;
using ParkingMania.Services.Ads;

using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Physics;

using Trace = System.Diagnostics.Trace;

using Color = Microsoft.Xna.Framework.Color;
using ParkingMania.States;
using Ixrivan.Engine.Services.Controller;

namespace ParkingMania
{
	public class ParkingManiaGame : Game
	{
		/// <summary>
		/// Device widths from 960 to 1280 get a menu at scale 1; wider or narrower devices are
		/// mapped to one of these two bounds.
		/// </summary>
		const int MaxNonScaleWidth = 1280;
		const int MaxNonScaleHeight = 800;

		public const int MinNonScaleWidth = 960;
		public const int MinNonScaleHeight = 640;

		/// <summary>
		/// Reference resolution and DPI that ScreenScale is measured against.
		/// </summary>
		const int GameBaseWidth = 1024;
		const int GameBaseHeight = 768;
		const int GameBaseDpi = 163;

		const bool IsLandscape = true;

		readonly GraphicsDeviceManager _graphics;

		MenuController _menuController;
		LogoController _logoController;
		LoadingController _loadingController;
		GameController _gameController;
		AdController _adController;

		/// <summary>
		/// Set in the constructor and cleared in Dispose, so it is null before construction and
		/// after disposal.
		/// </summary>
		public static ParkingManiaGame Instance { get; private set; }

		public GameTime GameTime { get; private set; }

		public MenuController MenuController {
			get { return _menuController; }
		}

		public LogoController LogoController {
			get { return _logoController; }
		}

		public LoadingController LoadingController {
			get { return _loadingController; }
		}

		public GameController GameController {
			get { return _gameController; }
		}

		public AdController AdController {
			get { return _adController; }
		}

		public ParkingManiaGame()
		{
			Trace.WriteLine( "ParkingManiaGame ctor begin" );

			Instance = this;
			Logger.StartLogging();

			IsMouseVisible = true;

			_graphics = new GraphicsDeviceManager( this );
			// Full screen is requested only on Windows Phone and Android; other platforms keep the
			// manager's default.
			if (Platform.IsWinPhone || Platform.IsAndroid ) {
				_graphics.IsFullScreen = true;
			}
			_graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

			_graphics.PreferMultiSampling = false;
			_graphics.SynchronizeWithVerticalRetrace = false;

			// Called here before Initialize, which is why the method checks InputService for null;
			// Initialize later sets the same input mapping itself.
			RecalcAndApplyPlatformPreferences();


			Content.RootDirectory = "content";

			GE.Initialize( this );



			Components.Add( new Terms( this ) );
			Components.Add( new PopTheOffer( this ) );
			Components.Add( new Fuse( this ) );
			Components.Add( new LeaderboardService( this ) );
			Components.Add( new DataService( this ) );
			Components.Add( new LevelNamedObjectsService( this ) );
			Components.Add( new UpdateService( this ) );			
			Components.Add( new GameContentService( this ) );
			Components.Add( new HolidayService( this ) );
			Components.Add( new FacebookService( this, "YOUR_FACEBOOK_APP_ID", "http://game.example/fb/login.php" ) );
			Components.Add( new FbSync( this ) );
			Components.Add( new FriendService( this ) );
			Components.Add( new SyncService( this ) );

			Components.Add( new ProfileManager( this ) );
			Components.Add( new AdService( this ) );
			Components.Add( new StoreService( this ) );

			// Each controller is stored in its field and registered in the same expression, so the
			// public properties return the registered instances.
			GE.ControllerService.Add( _menuController = new MenuController() );
			GE.ControllerService.Add( _logoController = new LogoController() );
			GE.ControllerService.Add( _loadingController = new LoadingController() );
			GE.ControllerService.Add( _gameController = new GameController() );
			GE.ControllerService.Add( _adController = new AdController() );

			Components.Add( new MusicService( this ) );
			Components.Add( new SoundService( this ) );
			Components.Add( new ShareService( this ) );
			Components.Add( new LocalNotifications( this ) );
			Components.Add( new PhysicsService( this ) );
			Components.Add( new Vibrator( this ) );
			Components.Add( new MoneyService( this ) );
			// Unsubscribed in Dispose; _OnTaskSchedulerUnobservedTaskException decides which
			// exceptions end the game.
			TaskScheduler.UnobservedTaskException += _OnTaskSchedulerUnobservedTaskException;

			Trace.WriteLine( "ParkingManiaGame ctor end" );
		}

		protected override void Dispose(bool disposing)
		{
			Trace.WriteLine( string.Format( "ParkingManiaGame.Dispose({0})", disposing ) );

			base.Dispose( disposing );

			// Clearing Instance, the forced collection and the handler removal happen only on
			// explicit disposal, not on the finalizer path.
			if( disposing ) {
				GE.Dispose();

				Instance = null;

				GC.Collect();
				GC.WaitForPendingFinalizers();

				TaskScheduler.UnobservedTaskException -= _OnTaskSchedulerUnobservedTaskException;
			}
		}

		public void RecalcAndApplyPlatformPreferences()
		{
			// Windows uses fixed constants for size and DPI. Other platforms measure the Android
			// view and fall back to the window bounds when the view is missing or reports a zero
			// side.
			if (Platform.IsWindows) {
				PlatformPreferences.RealDeviceWidth = Constants.GAME_W;
				PlatformPreferences.RealDeviceHeight = Constants.GAME_H;
				PlatformPreferences.RealDeviceDpi = Constants.GAME_DPI;
			}
			else {
                int realDeviceWidth = 0, realDeviceHeight = 0;
                var view = Services.GetService<global::Android.Views.View>();
                realDeviceWidth = view?.Width ?? 0;
                realDeviceHeight = view?.Height ?? 0;

				if( realDeviceWidth == 0 || realDeviceHeight == 0 ) {
					realDeviceWidth = Window.ClientBounds.Width;
					realDeviceHeight = Window.ClientBounds.Height;
				}
		
				// The larger side becomes the width, so a portrait report of 1080x1920 is stored
				// as 1920x1080.
				int min = Math.Min( realDeviceWidth, realDeviceHeight );
				int max = Math.Max( realDeviceWidth, realDeviceHeight );

				PlatformPreferences.RealDeviceWidth = max;
				PlatformPreferences.RealDeviceHeight = min;
			}

			// ScreenScale starts as the inverse of the larger base ratio and is then capped by the
			// DPI ratio. For example, 1920x1080 at 326 DPI gives max(1.875, 1.406) = 1.875, so
			// 0.533, then min(163/326 = 0.5, 0.533) = 0.5, making the screen 960x540.
			float hScale = PlatformPreferences.RealDeviceHeight / ( float )GameBaseHeight;
			float wScale = PlatformPreferences.RealDeviceWidth / ( float )GameBaseWidth;
			float scale = Math.Max( wScale, hScale );
			PlatformPreferences.ScreenScale = 1 / scale;

			int realDeviceDpi;
			// When the platform reports no DPI, RealDeviceDpi keeps its earlier value, which on
			// Windows is the constant set above.
			bool hasDPI = Platform.GetDPI( out realDeviceDpi );
			if(hasDPI)
			{
				PlatformPreferences.RealDeviceDpi = realDeviceDpi;
			}

			PlatformPreferences.ScreenScale = Math.Min( GameBaseDpi / ( float )PlatformPreferences.RealDeviceDpi, PlatformPreferences.ScreenScale );

			PlatformPreferences.ScreenWidth = ( int )( PlatformPreferences.RealDeviceWidth * PlatformPreferences.ScreenScale );
			PlatformPreferences.ScreenHeight = ( int )( PlatformPreferences.RealDeviceHeight * PlatformPreferences.ScreenScale );

			// Widths in range map 1:1 to menu space. Otherwise the menu width snaps to 1280 or 960
			// and the height keeps the device aspect ratio: 1920x1080 gives 1280x720 with
			// MenuScale 0.667, and 800x480 gives 960x576 with MenuScale 1.2.
			if( PlatformPreferences.RealDeviceWidth >= MinNonScaleWidth && PlatformPreferences.RealDeviceWidth <= MaxNonScaleWidth ) {
				PlatformPreferences.MenuScale = 1;
				PlatformPreferences.MenuWidth = PlatformPreferences.RealDeviceWidth;
				PlatformPreferences.MenuHeight = PlatformPreferences.RealDeviceHeight;
			}
			else {
				PlatformPreferences.MenuWidth= ( PlatformPreferences.RealDeviceWidth > MaxNonScaleWidth ) ? MaxNonScaleWidth : MinNonScaleWidth;
				PlatformPreferences.MenuHeight = ( int ) ( PlatformPreferences.MenuWidth / ( ( float )PlatformPreferences.RealDeviceWidth / PlatformPreferences.RealDeviceHeight ) );
            
				float mScale = ( float )PlatformPreferences.RealDeviceWidth / ( float )PlatformPreferences.MenuWidth;
				PlatformPreferences.MenuScale = 1 / mScale;
			}

			// Exactly 2048x1536 would otherwise give a 1280x960 menu at scale 0.625; this replaces
			// that with an exact half-size 1024x768 menu.
			if( PlatformPreferences.RealDeviceWidth == 2048 && PlatformPreferences.RealDeviceHeight == 1536 ) {
				PlatformPreferences.MenuWidth = 1024;
				PlatformPreferences.MenuHeight = 768;

				PlatformPreferences.MenuScale = 0.5f;
			}

			// The back buffer uses the unscaled device pixel size, not ScreenWidth or
			// ScreenHeight.
			_graphics.PreferredBackBufferWidth = PlatformPreferences.RealDeviceWidth;
			_graphics.PreferredBackBufferHeight = PlatformPreferences.RealDeviceHeight;

			_graphics.ApplyChanges();

			if( GE.InputService != null ) {
				// The offset is half of the device size minus the menu size converted back to
				// device pixels, which centres menu space. For 1920x1080 it is zero, since
				// 1280x720 / 0.667 = 1920x1080.
				GE.InputService.CoordinateSystemZeroPoint = ( PlatformPreferences.RealDeviceSize
					- PlatformPreferences.MenuSize / PlatformPreferences.MenuScale ) / 2;
				GE.InputService.CoordinateSystemScale = PlatformPreferences.MenuScale;
			}
		}

		protected override void Initialize()
		{
			// base.Initialize runs first, so the components added in the constructor are
			// initialised before the camera and input are set from PlatformPreferences.
			base.Initialize();

			// react to native device events like pause/resume
			( Window as AndroidGameWindow )?.SetResumer( new ParkingManiaAndroid.ResumeManager( this ) );

			// The camera is centred on the middle of menu space and scaled by MenuScale, matching
			// the input mapping set below.
			GE.UiSystem.RenderScene.Camera.Position = PlatformPreferences.MenuSize / 2;
			GE.UiSystem.RenderScene.Camera.Scale = PlatformPreferences.MenuScale;
			GE.UiSystem.RenderScene.Order = 4;

			GE.InputService.CoordinateSystemZeroPoint = ( PlatformPreferences.RealDeviceSize
                        - PlatformPreferences.MenuSize / PlatformPreferences.MenuScale ) / 2;
			GE.InputService.CoordinateSystemScale = PlatformPreferences.MenuScale;

			// The logo screen is the first controller shown.
			GE.ControllerService.ScheduleChange( LogoController, true );
		}

		public void ReloadMenuController() 
		{
			// Does nothing until the menu has loaded. Otherwise it goes through the loading
			// controller, setting NextController before the change is scheduled.
			if (_menuController.IsLoaded) {
				Trace.WriteLine("ReloadMenuController");
				LoadingController.NextController = MenuController;
				GE.ControllerService.ScheduleChange(LoadingController, true);
			}

		}

		/// <summary>
		/// _isInUpdate blocks re-entrant Update calls; _isExiting is set once a fatal alert has
		/// been shown.
		/// </summary>
		bool _isInUpdate;
		bool _isExiting;

        protected override void Update ( GameTime gameTime )
		{
			if( _isInUpdate ) {
				return;
			}
			_isInUpdate = true;

			// This return leaves _isInUpdate set, so once exiting starts, every later Update
			// returns at the first check.
			if( _isExiting ) {
				return;
			}

			GE.DebugService.ProfileReset();
			GE.DebugService.ProfileBegin( "Game.Update" );

			GameTime = gameTime;

			// Exceptions thrown by components during Update are caught here and turned into an
			// exit alert instead of leaving the game loop.
			try {
				base.Update( gameTime );
			}
			catch( Exception e ) {
				_ShowExceptionMessage( e, "Game Update() exception:", true );
			}

			_isInUpdate = false;
			GE.DebugService.ProfileEnd( "Game.Update" );
		}

		protected override void Draw ( GameTime gameTime )
		{
			GE.DebugService.ProfileBegin( "Game.Draw" );
			GE.DebugService.ResetBatches();

			base.Draw( gameTime );

			GE.DebugService.ProfileEnd( "Game.Draw" );
		}

		protected override void OnExiting( object sender, ExitingEventArgs args )
		{
			Logger.StopLogging();

			base.OnExiting( sender, args );
		}

		void _OnTaskSchedulerUnobservedTaskException( object sender, UnobservedTaskExceptionEventArgs e )
		{
			bool isNetworkEx = true;
			var aggregate = e.Exception;
			// The exception counts as network-only when every flattened inner exception is a
			// WebException or an ObjectDisposedException; such exceptions are marked observed and
			// ignored. Any other type, such as an InvalidOperationException alongside a
			// WebException, triggers the exit alert. An aggregate with no inner exceptions counts
			// as network-only.
			foreach( var inner in aggregate.Flatten().InnerExceptions ) {
				if( !( inner is WebException ) && !( inner is ObjectDisposedException ) ) {
					isNetworkEx = false;
					break;
				}
			}
			if( isNetworkEx ) {
				e.SetObserved();
			}
			else {
				_ShowExceptionMessage( e.Exception, "TaskScheduler.UnobservedTaskException", true );
			}
		}

		void _ShowExceptionMessage( Exception e, string message, bool willExit )
		{
			string msg = message + "\n" + e;
			Console.WriteLine( msg );

			// When exiting, drawing is suppressed, Update stops at its guard, and the alert's OK
			// handler rethrows the original exception once the button is pressed.
			if( willExit ) {
				SuppressDraw();

				_isExiting = true;

				PlatformCommandsService.Instance.AlertOKClicked += () => { throw e; };
			}

			// Both callers pass willExit as true, so the button reads "Exit".
			PlatformCommandsService.Instance.ShowAlert( msg, false, willExit ? "Exit" : "Continue", "Cancel" );
		}

		/// <summary>
		/// Forwards gamepad input and returns whether it was handled.
		/// </summary>
		internal bool OnGamepadButton(Ixrivan.Engine.Services.Input.GamepadButton button, bool isPressed, int repeatCount)
		{
			return GE.InputService.OnGamepadButton(button, isPressed, repeatCount);
		}

		internal bool DispatchGenericMotionEvent(global::Android.Views.MotionEvent e)
		{
			// Returns true only when the motion event was handled there, and false otherwise.
			if (GE.InputManagerAndroid.DispatchGenericMotionEvent(e))
			{
				return true;
			}
			return false;
		}
	}
}
