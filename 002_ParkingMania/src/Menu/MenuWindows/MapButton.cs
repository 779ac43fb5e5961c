/*
 * Level button for the map. Its background shows whether the level is not yet passed, passed, or
 * passed with two or three stars, and the level number is drawn on top. In the debug menu a second
 * label shows the level id that is actually played. Clicks are raised again as ButtonClicked with
 * the level number.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	public class MapButton : Button
	{
		private readonly int _levelNumber;

		public event Action<int> ButtonClicked = delegate { }; 


		public MapButton(int levelNumber)
		{
			_levelNumber = levelNumber;
			var level = LevelService.Instance.GetLevel(_levelNumber);
			
			if (LevelService.Instance.IsLevelPassed(_levelNumber))
			{
				var starsCount = level.StarsCount;
				NormalImage = GE.AtlasManager[_GetButtonImageByStarsCount(starsCount)];
			}
			else
			{
				NormalImage = GE.AtlasManager["menu/but_level_open"];
			}

			var numberText = new Label(MenuPresets.Font28, _levelNumber.ToString());
			numberText.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			// The number sits 4 px above the button's centre.
			numberText.SetPosition(CenterX, CenterY - 4, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(numberText);


			if (DebugDefines.DebugMenuEnabled)
			{
				var levelNumberText = new Label(MenuPresets.Font18, level.LevelIdToPlay.ToString());
				levelNumberText.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
				// Placed 5 px below the number label and anchored by its top edge.
				levelNumberText.SetPosition(CenterX, numberText.Bottom + 5, WindowHAlign.Center, WindowVAlign.Top);
				AddChild(levelNumberText);
			}

			Clicked += _OnClicked;
		}

		private void _OnClicked(ButtonBase bb)
		{
			ButtonClicked(_levelNumber);
		}

		/// <summary>
		/// A passed level with 0, 1 or any count other than 2 or 3 stars gets the plain completed
		/// image.
		/// </summary>
		private string _GetButtonImageByStarsCount(int count)
		{
			if (count == 3)
				return "menu/but_level_3_star";
			if (count == 2)
				return "menu/but_level_2_star";

			return "menu/but_level_complete";
		}
	}
}
