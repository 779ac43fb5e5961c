/*
 * Holds one engine-wide instance of each service and manager as static properties, so any code can
 * reach them through GE. Initialize creates each one for the given Game and registers it in
 * Game.Components, while Dispose only clears the static references. All properties are null before
 * Initialize and after Dispose, so code that reads them must run between those two calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;

using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Trigger;
using Ixrivan.Engine.Managers;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Tools;
using Ixrivan.Engine.Services.Schedule;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Localization;
using Ixrivan.Engine.Services.Controller;

namespace Ixrivan.Engine
{
	public static class GE
	{
		public static Game Game { get; private set; }
		
		public static RenderService2D RenderService { get; private set; }
		
		public static UiSystem UiSystem { get; private set; }
		
		public static ControllerService ControllerService { get; private set; }
		
		public static TextureManager TextureManager { get; private set; }
		
		public static ImageManager ImageManager { get; private set; }
		
		public static AtlasManager AtlasManager { get; private set; }
		
		public static FontManager FontManager { get; private set; }
		
		public static BitmapFontManager BitmapFontManager { get; private set; }
		
		public static UiXmlLoader UiXmlLoader { get; private set; }
		
		public static AnimationStorage AnimationStorage { get; private set; }
		
		public static AnimationManager AnimationManager { get; private set; }
		
		public static InputService InputService { get; private set; }
		
		public static TriggerService TriggerService { get; private set; }
		
        public static SchedulerService SchedulerService { get; private set; }
		
		public static LocalizationService LocalizationService { get; private set; }
		
		public static DebugService DebugService { get; private set; }
        
        public static BunchService BunchService { get; private set; }
		
		public static UpdateService UpdateService { get; private set; }

        public static InputManagerAndroid InputManagerAndroid { get; private set; }
		
        /// <summary>
        /// Must run before any GE property is read. Calling it again creates and adds a second set
        /// of components and overwrites the properties with the new ones.
        /// </summary>
        public static void Initialize(Game game)
        {
            // Stored first because every constructor below is passed this same Game.
            Game = game;
			
            // Creation order matters for the dependencies: TextureManager must exist before
            // ImageManager and AtlasManager, which take it in their constructors, and AtlasManager
            // must exist before UiXmlLoader. The other constructors receive only the Game.
            Game.Components.Add(TriggerService = new TriggerService(Game));
			Game.Components.Add(TextureManager = new TextureManager(Game));
			Game.Components.Add(FontManager = new FontManager(Game));
			Game.Components.Add(BitmapFontManager = new BitmapFontManager(Game));
			Game.Components.Add(ImageManager = new ImageManager(Game, TextureManager));
			Game.Components.Add(AtlasManager = new AtlasManager(Game, TextureManager));
			Game.Components.Add(UiXmlLoader = new UiXmlLoader(Game, AtlasManager));
			Game.Components.Add(AnimationStorage = new AnimationStorage(Game));
			Game.Components.Add(LocalizationService = new LocalizationService(Game));
            Game.Components.Add(BunchService = new BunchService(Game));
            Game.Components.Add(InputManagerAndroid = new InputManagerAndroid(Game));
            Game.Components.Add(SchedulerService = new SchedulerService(Game));
            Game.Components.Add(InputService = new InputService(Game));
            Game.Components.Add(ControllerService = new ControllerService(Game));
			Game.Components.Add(AnimationManager = new AnimationManager(Game));
			Game.Components.Add(UiSystem = new UiSystem(Game));
			Game.Components.Add(RenderService = new RenderService2D(Game));
			Game.Components.Add(DebugService = new DebugService(Game));
            Game.Components.Add(UpdateService = new UpdateService(Game));
        }
		
        /// <summary>
        /// Nothing is removed from Game.Components or disposed here. The components stay registered
        /// with the game and keep running, and only the static references become null.
        /// </summary>
        public static void Dispose()
        {
            // The order of these assignments has no effect, since nothing else runs between them.
            UpdateService = null;
			TriggerService = null;
			TextureManager = null;
			FontManager = null;
			BitmapFontManager = null;
			ImageManager = null;
			AtlasManager = null;
			UiXmlLoader = null;
			AnimationStorage = null;
			LocalizationService = null;
			DebugService = null;
            BunchService = null;
            InputManagerAndroid = null;
            SchedulerService = null;
            InputService = null;
            ControllerService = null;
			AnimationManager = null;
			UiSystem = null;
			RenderService = null;
			// Game is cleared last, after every service reference.
			Game = null;
        }
	}
}
