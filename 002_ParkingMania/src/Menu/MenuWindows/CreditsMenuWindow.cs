/*
 * Builds the credits menu screen. A tall content window holds a logo and centered name blocks, and
 * it scrolls up one pixel per update between two background stripes. Once its bottom rises above
 * the upper stripe's bottom, it jumps back to the lower stripe. The constructor builds every child
 * and sizes the content to its stacked height, and the Shown handler resets the scroll on each
 * showing. Three link buttons open localized addresses through the platform service, and a version
 * label combines the app version with values read from a bundled build file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ixrivan.Engine;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.States;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
	
	/// <summary>
	/// Window with credits.
	/// </summary>
	class CreditsMenuWindow : MenuWindow
	{
		/// <summary>
		/// Pixels moved per OnUpdate call, so the on-screen speed follows the update rate.
		/// </summary>
		const int SCROLLING_SPEED_PX = 1;
		
		/// <summary>
		/// Its Y changes every update, and its height is the total stacked height set at the end of
		/// _CreateCreditsContent.
		/// </summary>
		Window _creditsContentWnd;
		/// <summary>
		/// Верхняя полоса-трафарет фона.
		/// </summary>
		Window _upStripe;
		/// <summary>
		/// Нижняя полоса-трафарет фона.
		/// </summary>
		Window _bottomStripe;
		/// <summary>
		/// These three buttons form the single row returned by GuiMenuItems, and _eulaBtn is also
		/// the default GuiMenuItem.
		/// </summary>
		Button _eulaBtn;
		Button _termsOfServiceBtn;
		Button _privacyPolicyBtn;
		
		public CreditsMenuWindow () : base("creditsMenu")
		{
			Window wnd = new Window();
			// Sets both the inner window and this window to the menu size, so the later layout
			// uses Width and Height equal to the menu dimensions.
			wnd.Size = this.Size = PlatformPreferences.MenuSize;
			this.AddChild(wnd);
			
			Window bg = new TileWindow("menu/menu_levels_bg", "");
				// Bottom-aligned at the menu height, so the background tile ends at the menu's
				// lower edge.
				bg.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
				wnd.AddChild(bg);
			_upStripe = new TileWindow("menu/menu_background_tile_up", "");
			
			// window, содержащее список авторов
			_creditsContentWnd = new Window("creditsContent");
			_creditsContentWnd.Size = PlatformPreferences.MenuSize;
			wnd.AddChild(_creditsContentWnd);
			_CreateCreditsContent();
			
			
			// The content window is added before both stripes, which puts the stripes later in the
			// child order than the scrolling credits.
			wnd.AddChild(_upStripe);
			
			_bottomStripe = new TileWindow("menu/menu_background_tile_up", "");
			// Sits flush with the menu's bottom edge. Its Y is both the scroll start line and the
			// baseline for the version label.
			_bottomStripe.Position = new Vector2(0, PlatformPreferences.MenuHeight - _bottomStripe.Height);
			wnd.AddChild(_bottomStripe);
			
			
			
			Button backBtn = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
				// The back button and the EULA button share the left offset (MenuWidth - 960) / 2,
				// so they line up in one column.
				backBtn.Position = new Vector2((PlatformPreferences.MenuWidth - 960) / 2, 0);
				backBtn.Clicked += _BackButtonClicked;
				wnd.AddChild(backBtn);
			
			
			Label caption = new Label("supafont_48.fnt", "Credits");
				caption.Color = Color.Black;
				caption.SetPosition(new Vector2(backBtn.Right + 30, backBtn.Bottom - backBtn.Height / 2f), WindowHAlign.Left, WindowVAlign.Middle);
				wnd.AddChild(caption);
			
			_eulaBtn = new Button("menu/menu_selection_white_language_selected", "menu/menu_selection_white_language_off", "End User License Agreement", "supafont_20.fnt", "");
				_eulaBtn.NormalTextColor = Color.Black;
				// base.Height equals the menu height here, so the button's bottom sits 5 px above
				// the menu's bottom. The next two buttons chain to its right with 3 px gaps,
				// top-aligned to its Y.
				_eulaBtn.SetPosition((PlatformPreferences.MenuWidth - 960) / 2 + 3, base.Height - 5, WindowHAlign.Left, WindowVAlign.Bottom);
				_eulaBtn.Clicked += _EulaButtonClicked;
				wnd.AddChild(_eulaBtn);
			
			_termsOfServiceBtn = new Button("menu/menu_selection_white_language_selected", "menu/menu_selection_white_language_off", "Terms of Service", "supafont_20.fnt", "");
				_termsOfServiceBtn.NormalTextColor = Color.Black;
				_termsOfServiceBtn.SetPosition(_eulaBtn.Right + 3, _eulaBtn.Y, WindowHAlign.Left, WindowVAlign.Top);
				_termsOfServiceBtn.Clicked += _TermsOfServiceButtonClicked;
				wnd.AddChild(_termsOfServiceBtn);
			
			_privacyPolicyBtn = new Button("menu/menu_selection_white_language_selected", "menu/menu_selection_white_language_off", "Privacy & Cookie Policy", "supafont_20.fnt", "");
				_privacyPolicyBtn.NormalTextColor = Color.Black;
				_privacyPolicyBtn.SetPosition(_termsOfServiceBtn.Right + 3, _eulaBtn.Y, WindowHAlign.Left, WindowVAlign.Top);
				_privacyPolicyBtn.Clicked += _PrivacyPolicyButtonClicked;
				wnd.AddChild(_privacyPolicyBtn);
			
			
			// Must run after _bottomStripe is positioned, because its Y is passed in.
			_PrintVersion(_bottomStripe.Y, wnd);


			
			// Hidden until shown. _OnShown then resets the scroll, so each showing starts from the
			// bottom stripe.
			this.IsVisible = false;
			Shown += _OnShown;
		}
		
		private void _CreateCreditsContent ()
		{
			// Running top of the next element. After the logo, a 30 px gap precedes the first
			// block, and each later block gets another 30 px.
			float curOffset = 0;
			Image logo = new Image("menu/credits_torralio_logo_2", "logo");
			logo.SetPosition(_creditsContentWnd.Width / 2, curOffset, WindowHAlign.Center, WindowVAlign.Top);
			_creditsContentWnd.AddChild(logo);
			curOffset += logo.Height + 30;
			
			string productionNameGroupName = "Production";
			List<string> productionNames = new List<string>();
			productionNames.Add("Victor Hale");
			
			_AddNamesBlock(productionNameGroupName, productionNames, ref curOffset);
			
			curOffset += 30;
			
			string programmingNameGroupName = "Programming";
			List<string> programmingNames = new List<string>();
			programmingNames.Add("Peter Lorne");
			programmingNames.Add("Daniel Marsh");
			programmingNames.Add("Oliver Stanton");
			programmingNames.Add("Martin Crowe");
			programmingNames.Add("Simon Reed");
			
			_AddNamesBlock(programmingNameGroupName, programmingNames, ref curOffset);
			
			curOffset += 30;
			
			string artAndDesigneGroupName = "Art and Level design";
			List<string> artAndDesigneNames = new List<string>();
			artAndDesigneNames.Add("Thomas Wade");
			artAndDesigneNames.Add("George Pratt");
			artAndDesigneNames.Add("Henry Cole");
			artAndDesigneNames.Add("Lucas Ford");
			artAndDesigneNames.Add("Felix Dunn");
			artAndDesigneNames.Add("Arthur Vance");
			artAndDesigneNames.Add("Ethan Price");
			artAndDesigneNames.Add("Clara Moss");
			artAndDesigneNames.Add("Nathan Grey");
			
			_AddNamesBlock(artAndDesigneGroupName, artAndDesigneNames, ref curOffset);
			
			curOffset += 30;
			
			string testingGroupName = "Testing";
			List<string> testingNames = new List<string>();
			testingNames.Add("Clara Moss");
			testingNames.Add("Thomas Wade");
			testingNames.Add("Lucas Ford");
			
			_AddNamesBlock(testingGroupName, testingNames, ref curOffset);
			
			curOffset += 30;
			
			string soundGroupName = "Sound and Music";
			List<string> soundNames = new List<string>();
			soundNames.Add("Simon Reed");
			soundNames.Add("Bluefield Audio Works");
			
			_AddNamesBlock(soundGroupName, soundNames, ref curOffset);
			
			
			// The final height is the logo, the gaps and all label heights, which OnUpdate relies
			// on through Bottom.
			_creditsContentWnd.Size = new Vector2(_creditsContentWnd.Width, curOffset);
			
			
		}
		
		/// <summary>
		/// Places the heading at y and adds 5, then stacks each name directly below the previous
		/// one. It advances y by reference so the caller continues from there. For example, with y
		/// = 100, a 32 px heading and two 28 px names, the names land at 137 and 165, and y ends at
		/// 193.
		/// </summary>
		void _AddNamesBlock (string blockName, List<string> names, ref float y)
		{
			Label blockNameLabel = new Label("supafont_32.fnt", blockName);
			blockNameLabel.SetPosition(_creditsContentWnd.Width / 2, y,  WindowHAlign.Center, WindowVAlign.Top);
			_creditsContentWnd.AddChild(blockNameLabel);
			
			y += blockNameLabel.Height + 5;
			
			foreach (var name in names)
			{
				Label curNameLabel = new Label("supafont_28.fnt", name);
				curNameLabel.SetPosition(_creditsContentWnd.Width / 2, y, WindowHAlign.Center, WindowVAlign.Top);
				_creditsContentWnd.AddChild(curNameLabel);
				
				y += curNameLabel.Height;
			}
		}
		
		public override bool OnLoad ()
		{
			return true;
		}
		
		public override void OnUnload ()
		{
			// Releases the content reference and every child window built in the constructor.
			_creditsContentWnd = null;
			this.ClearChildren();
		}
		
		public override void OnUpdate (GameTime gameTime)
		{
			if (!IsVisible)
				return;
			
			_creditsContentWnd.Position = new Vector2(_creditsContentWnd.X, _creditsContentWnd.Y - SCROLLING_SPEED_PX);
			// Wraps once the last line has scrolled up past the upper stripe's bottom edge.
			if (_creditsContentWnd.Bottom < _upStripe.Bottom)
				_SetCreditsStartPosition();
			
		}
		
		public override Window[][] GuiMenuItems
		{
			get
			{
				// Builds a new array on each read: one row holding the three link buttons.
				return new Window[][] { new Button [] { _eulaBtn, _termsOfServiceBtn, _privacyPolicyBtn }};
			}
		}
		
		public override Window GuiMenuItem
		{
			get
			{
				return _eulaBtn;
			}
		}
		
		void _BackButtonClicked (Window window)
		{
			RaiseBackMenuButtonClicked();
		}
		
		private void _OnShown (Window window)
		{
			_SetCreditsStartPosition();
		}
		
		private void _SetCreditsStartPosition ()
		{
			// Puts the content's top edge at the bottom stripe's top, so the credits enter from
			// behind that stripe.
			_creditsContentWnd.Y = _bottomStripe.Y;
		}
		
		void _EulaButtonClicked (Window window)
		{
			// The address is passed as a translation key, so the opened link is whatever
			// LocalizationService returns for it.
			PlatformCommandsService.Instance.OpenUrl(LocalizationService.GetTranslation("http://tos.ea.com/legalapp/mobileeula/US/en/GM/"));
		}
		
		void _TermsOfServiceButtonClicked (Window window)
		{
			PlatformCommandsService.Instance.OpenUrl(LocalizationService.GetTranslation("http://tos.ea.com/legalapp/WEBTERMS/US/en/PC/"));
		}
		
		void _PrivacyPolicyButtonClicked (Window window)
		{
			PlatformCommandsService.Instance.OpenUrl(LocalizationService.GetTranslation("http://tos.ea.com/legalapp/WEBPRIVACY/US/en/PC/"));
		}
		
		private void _PrintVersion(float lowStripeY, Window wnd)
		{
			Label label = new Label("supafont_23.fnt", "");
			label.IsMultiline = true;
			// Half the menu wide and a third tall, right- and bottom-aligned. An extra debug line
			// therefore grows upward.
			label.Size = new Vector2(Width / 2f, Height / 3f);
			label.SetTextAlignment(HorizontalAlignment.Right, VerticalAlignment.Bottom);
			
			string text = "v" + Version.AppVersion;
			
			List<string> buildSourceVersionData = new List<string>(2);
			// Skips empty lines and lines starting with '#'. For lines containing '=', it keeps
			// the text after the first '=' with every double quote and backslash removed, so
			// key="42" yields 42.
			using (Stream stream = TitleContainer.OpenStream("content/version/build-number.txt"))
			{
				using (TextReader reader = new StreamReader (stream))
				{
					string line;
					while ((line = reader.ReadLine ()) != null) 
					{
						if (line.Length == 0)
							continue;
						if (line [0] == '#')
							continue;
						int placeIdx = line.IndexOf ('=');
						if (placeIdx != -1) 
						{
							line = line.Substring (placeIdx + 1);
							line = line.Replace ("\"", "");
							line = line.Replace ("\\", "");
							buildSourceVersionData.Add (line);
						}
					}
				}
			}
			
			// Only the first two values are used. The first becomes the revision, as in "v" +
			// AppVersion + ".42". The second goes on a new line only when the debug menu is
			// enabled. With fewer than two values, only the app version is shown.
			if (buildSourceVersionData.Count >= 2)
			{
				string sourceRevision = buildSourceVersionData[0];
				string sourceDateAndAuthor = buildSourceVersionData[1];
				
				text += '.' + sourceRevision;
				if (DebugDefines.DEBUG_MENU_ENABLED)
					text += '\n' + sourceDateAndAuthor;
			}
			
			label.Text = text;
			// Right-bottom corner 3 px from the right edge and 2 px above the bottom stripe's top.
			label.SetPosition(Width - 3, lowStripeY - 2, WindowHAlign.Right, WindowVAlign.Bottom);
			label.Parent = wnd;
		}
	}
}
