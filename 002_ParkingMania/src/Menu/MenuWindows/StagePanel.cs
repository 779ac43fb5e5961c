/*
 * Draws one stage card on the level map for a level pack, green when the pack is completed. An
 * opened pack shows its star progress, its level range on a shield and an Enter button that raises
 * Clicked with the pack index. A locked pack is dimmed and shows the stars needed to open it, plus
 * a share button when sharing is available. A finished share is routed back through the static
 * _currentSharingLevelPack, so only the card that started it reacts. On success that card rebuilds
 * its children to reflect the new share count.
 */
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using static Ixrivan.Engine.GE;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Sharing;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Services.Schedule;
using ParkingMania.Services.Analytics;

namespace ParkingMania.Menu.MenuWindows
{
	class StagePanel : SlicedImage
	{
		public event System.Action<int> Clicked = (a) => { };

		private readonly LevelPack _levelPack;

		private SlicedButton _shareButton;
		/// <summary>
		/// Static so the one SharingFinished notification can be matched to the card whose button
		/// started the share.
		/// </summary>
		private static LevelPack _currentSharingLevelPack;

		/// <summary>
		/// The green or normal frame is chosen here once; later rebuilds replace only the children.
		/// </summary>
		public StagePanel(LevelPack levelPack) : base(levelPack.IsCompleted ? MenuPresets.SlicedPanelImageNameGreen : MenuPresets.SlicedPanelImageName, MenuPresets.StagePanelSize, MenuPresets.SlicedPanelOffset, Color.White, "")
		{
			_levelPack = levelPack;
			_InitStagePanel();
		}

		private void _InitStagePanel()
		{
			// Clearing first lets _OnShared call this again without stacking duplicate children.
			ClearChildren();

			_CreateBackground();
			if (_levelPack.IsOpened)
			{
				_CreateStarsPanel();
				_CreateShieldPanel();
				_CreateEnterButton();
			}
			else
			{
				_CreateLockedPanel();
			}
		}

		private void _CreateBackground()
		{
			// A tap panel the size of the card is added first, so it lies underneath the other
			// elements.
			TapToContinuePanel tapToContinue = new TapToContinuePanel { Size = Size };
			tapToContinue.SetPosition(CenterX, CenterY, WindowHAlign.CENTER, WindowVAlign.CENTER);
			AddChild(tapToContinue);

			Image image = new Image("menu/map/stage" + _levelPack.Number, "");
			image.SetPosition(Width / 2f, Height - 10f, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
			AddChild(image);

			Label stageLabel = new Label(MenuPresets.Font28, _GetTitleString());
			stageLabel.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
			stageLabel.SetPosition(Width / 2f, 40f, WindowHAlign.CENTER, WindowVAlign.CENTER);
			AddChild(stageLabel);
		}

		private void _CreateShieldPanel()
		{
			Image shieldImage = new Image("menu/but_level_open", "");
			shieldImage.SetPosition(Width / 2f, Height / 2f + 32f, WindowHAlign.CENTER, WindowVAlign.CENTER);

			Label levelsLabel = new Label(MenuPresets.Font23, _GetLevelsString());
			levelsLabel.SetPosition(shieldImage.Width / 2f, shieldImage.Height / 2f, WindowHAlign.CENTER, WindowVAlign.CENTER);
			levelsLabel.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
			shieldImage.AddChild(levelsLabel);

			// Only completed packs get a spinning shine. It is added before the shield, so the
			// shield comes after it in child order.
			if (_levelPack.IsCompleted)
			{
				Image shine = new Image("common/shine_yellow", "");
				shine.SetPosition(shieldImage.CenterX, shieldImage.CenterY, WindowHAlign.CENTER, WindowVAlign.CENTER);
				AddChild(shine);
				RotateTo shineRotator = new RotateTo(System.TimeSpan.FromSeconds(15), 360f);
				shine.RunAnimationAction(shineRotator);
			}

			AddChild(shieldImage);
		}

		private void _CreateStarsPanel()
		{
			Image panelStarImage = new Image("menu/panel_star_small", "");
			panelStarImage.SetPosition(Width / 2f, 106f, WindowHAlign.CENTER, WindowVAlign.TOP);
			AddChild(panelStarImage);

			Image starImage = new Image("common/icon_star", "");
			starImage.SetPosition(8f, panelStarImage.Height / 2f, WindowHAlign.LEFT, WindowVAlign.CENTER);
			panelStarImage.AddChild(starImage);

			Label starsCountLabel = new Label(MenuPresets.Font23, _GetStarsString());
			starsCountLabel.SetPosition(panelStarImage.Width - 32f, panelStarImage.Height / 2f, WindowHAlign.RIGHT, WindowVAlign.CENTER);
			starsCountLabel.SetTextAlignment(HorizontalAlignment.RIGHT, VerticalAlignment.CENTER);
			panelStarImage.AddChild(starsCountLabel);
		}

		private void _CreateEnterButton()
		{
			SlicedButton enterButton = MenuPresets.CreateGreenButton("Enter", MenuPresets.Font23, MenuPresets.StageSelectionButtonSize, "");
			enterButton.SetPosition(Width / 2f, Height - 16f, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
			// Reports the pack's Index, not its display Number, to Clicked subscribers.
			enterButton.Clicked += (ButtonBase b) => { Clicked(_levelPack.Index); };
			AddChild(enterButton);
		}

		private void _CreateLockedPanel()
		{
			UiRectangle lockedRectangle = new UiRectangle();
			lockedRectangle.Color = Color.Black;
			lockedRectangle.Alpha = 0.5f;
			lockedRectangle.Size = new Vector2(MenuPresets.StagePanelSize.X, 346f);
			lockedRectangle.SetPosition(Width / 2f, Height, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
			AddChild(lockedRectangle);

			Image panelStarImage = new Image("menu/panel_star_small", "");
			panelStarImage.SetPosition(Width / 2f, 106f, WindowHAlign.CENTER, WindowVAlign.TOP);
			AddChild(panelStarImage);

			Image starImage = new Image("common/icon_star", "");
			starImage.SetPosition(8f, panelStarImage.Height / 2, WindowHAlign.LEFT, WindowVAlign.CENTER);
			panelStarImage.AddChild(starImage);

			Label totalStarsToOpen = new Label(MenuPresets.Font23, _levelPack.TotalStarsToOpen.ToString());
			totalStarsToOpen.SetPosition(panelStarImage.Width - 48f, panelStarImage.Height / 2f, WindowHAlign.RIGHT, WindowVAlign.CENTER);
			totalStarsToOpen.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
			panelStarImage.AddChild(totalStarsToOpen);

			Label text = new Label(MenuPresets.Font23, GetMainLabelText());
			text.Size = new Vector2(250f, 1f);
			text.IsMultiline = true;
			text.SetTextAlignment(HorizontalAlignment.CENTER, VerticalAlignment.CENTER);
			text.SetPosition(Width / 2f, 244f, WindowHAlign.CENTER, WindowVAlign.CENTER);
			AddChild(text);

			if (ShareService.Instance.IsSharingAvaliable())
			{
				_shareButton = MenuPresets.CreateShareButton(_GetShareButtonText(), MenuPresets.Font23, MenuPresets.StageSelectionButtonSize, "");
				_shareButton.SetPosition(Width / 2f, Height - 16f, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
				_shareButton.Clicked += _OnShareButtonClicked;
				AddChild(_shareButton);
			}
		}

		private void _OnShareButtonClicked(ButtonBase button)
		{
			// The card records itself as the one sharing, then subscribes. Every card subscribed
			// at the time receives the result; the check in _OnShared discards it in the others.
			_currentSharingLevelPack = _levelPack;
			ShareService.Instance.SharingFinished += _OnShared;
			ShareService.Instance.Share();
		}

		private void _OnShared(bool isShared)
		{
			// A reference comparison with the pack; cards for other packs return here and stay
			// subscribed.
			if (_currentSharingLevelPack != _levelPack)
			{
				return;
			}

			// Clearing the marker and unsubscribing happen before the result is handled, so one
			// share result is handled at most once by this card.
			_currentSharingLevelPack = null;
			ShareService.Instance.SharingFinished -= _OnShared;

			Analytics.Instance.SendSentFriendRequest(isShared);
			if (isShared)
			{
				// A successful share raises the stored share count and rebuilds the card, so the
				// button text shows the new "Share n/m".
				LevelService.Instance.IncSharesCount(_levelPack.Index);
				_InitStagePanel();
			}
		}

		private string _GetTitleString()
		{
			// Completed is checked before opened, so a completed pack shows "COMPLETED!" rather
			// than its stage number.
			if (_levelPack.IsCompleted)
			{
				return "COMPLETED!";
			}
			if (_levelPack.IsOpened)
			{
				return LocalizationService.GetTranslation("Stage {0}", _levelPack.Number);
			}
			return "LOCKED";
		}

		private string _GetLevelsString()
		{
			// Level range of the pack, for example First 21 and Last 40 give "21-40".
			return string.Format("{0}-{1}", _levelPack.First, _levelPack.Last);
		}

		private string _GetStarsString()
		{
			// Earned stars over the maximum, for example "12/60".
			return string.Format("{0}/{1}", _levelPack.GetStarsCount(), _levelPack.MaxStars);
		}

		private string _GetShareButtonText()
		{
			return LocalizationService.GetTranslation("Share {0}/{1}", _levelPack.SharesCount, _levelPack.SharesToOpen);
		}

		private string GetMainLabelText()
		{
			// The hint changes with share availability, matching whether _CreateLockedPanel adds
			// the share button.
			if (ShareService.Instance.IsSharingAvaliable())
				return "Earn more stars or share game with friends!";
			else
				return "Earn more stars to open stage!";
		}
    }
}
