/*
 * Shows the player's level progress text on a button. The text is read from DataService at
 * construction and changes only when Update is called, so callers must call Update after progress
 * changes.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
	public class LevelsProgressButton : Button
	{
		private Label _text;

		public LevelsProgressButton()
			: base("menu/progress_button", "menu/progress_button_press", "")
		{
			_text = new Label("supafont_32.fnt", DataService.Instance.GetLevelsProgressString());
			_text.Color = Color.Black;
			_text.SetPosition(100, Height / 2 , WindowHAlign.Left, WindowVAlign.Center);
			_text.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Center);
			AddChild(_text);
		}

		public void Update()
		{
			_text.Text = DataService.Instance.GetLevelsProgressString();
		}
	}
}
