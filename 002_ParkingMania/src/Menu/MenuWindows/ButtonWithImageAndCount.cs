/*
 * Image button with a red count badge centred 9 px in from its top-right corner; the count label
 * is a child of the badge, so it moves with it.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class ButtonWithImageAndCount : ButtonWithImage
	{
		private const int Offset = 9;

		private readonly Image _countIcon;
		private readonly Label _count;

		public ButtonWithImageAndCount(string image, string normalImage, string pressedImage, string name = "") : base(image, normalImage, pressedImage, name)
		{
			_countIcon = new Image("menu/label_red", "");
			_countIcon.SetPosition(Width - Offset, Offset, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_countIcon);

			_count = new Label
			{
				Font = MenuPresets.Font18
			};
			_count.SetTextAlignment();
			_countIcon.AddChild(_count);
		}

		/// <summary>
		/// The label stays empty until this is first called; it is re-centred in the badge after
		/// every text change.
		/// </summary>
		public void SetCount(int cnt)
		{
			_count.Text = cnt.ToString();
			_count.SetPosition(_countIcon.Size / 2.0f, WindowHAlign.Center, WindowVAlign.Center);
		}
	}
}
