/*
 * A language choice in a radio group: a flag on the left, then either a text label or an image
 * naming the language. The Locale is stored in Tag. Instances come only from the two factory
 * methods.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Services.Localization;

namespace ParkingMania.Menu.MenuWindows
{
	public class LanguageButton : RadioButton
	{
		public Ixrivan.Engine.Gui.Element.Image FlagImage
		{
			get { return _flagImg; }
		}

		// Factory methods
		public static LanguageButton ButtonWithText(string flagImageName, string text, Locale locale)
		{
			LanguageButton btn = new LanguageButton();
			btn.Init(flagImageName, locale);
			btn.InitWithText(text);

			return btn;
		}

		public static LanguageButton ButtonWithImage(string flagImageName, string imageName, Locale locale)
		{
			LanguageButton btn = new LanguageButton();
			btn.Init(flagImageName, locale);
			btn.InitWithImage(imageName);

			return btn;
		}

		/// <summary>
		/// The constructor is private, so the factories are the only way to build a button, and
		/// Init always runs before the text or image is added.
		/// </summary>
		private LanguageButton(string name = null) : base("menu/menu_selection_white_language_off",
														  "menu/menu_selection_white_language_hover",
														  "menu/menu_selection_white_language_selected",
														  name)
		{
		}

		private void Init(string flagImageName, Locale locale)
		{
			_flagImg = new Ixrivan.Engine.Gui.Element.Image(flagImageName, "flagImg");
			_flagImg.SetPosition(20f, Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
			// Tag is the only place this class records the locale.
			Tag = locale;
			AddChild(_flagImg);
		}

		private void InitWithText(string text)
		{
			Label label = new Label("supafont_23.fnt", text);
			label.Color = Color.Black;
			// The label is placed 10 units right of the flag, which Init must already have
			// created. For example, a flag at x 20 that is 40 wide puts the text at 70.
			label.SetPosition(_flagImg.Right + 10f, Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(label);
		}

		private void InitWithImage(string imageName)
		{
			Image langImg = new Image(imageName, "langImg");
			langImg.SetPosition(_flagImg.Right + 10f, Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(langImg);
		}

		private Ixrivan.Engine.Gui.Element.Image _flagImg;
	}
}
