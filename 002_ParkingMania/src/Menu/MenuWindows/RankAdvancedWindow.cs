/*
 * Shows a rank-up window that cross-fades from the old rank plate to the new one. When the window
 * is shown, the OK and share buttons are hidden, and a scheduler call starts the fade after the
 * given delay. A 1250 ms float animation runs toward 1 and sets the two plates' alphas on every
 * step. When it finishes, the buttons are shown again. Sharing posts a message with the new rank's
 * number and name.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Xna.Framework;

using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	internal class RankAdvancedWindow : InfoImage
	{
		/// <summary>
		/// The value is in milliseconds and is passed to TimeSpan.FromMilliseconds.
		/// </summary>
		private const float RANK_ANIM_TIME = 1250;

		private class RankPlate : Image
		{
			/// <summary>
			/// Shows the rank picture, with the rank name centred at two thirds of its height.
			/// </summary>
			public RankPlate(Services.GameContent.Rank rank)
				: base(rank.PictureName, "rankPlate")
			{
				var nameLabel = new Label("supafont_28.fnt", rank.Name);
				nameLabel.Color = Color.Black;
				nameLabel.SetPosition(Width / 2, Height * 2 / 3, WindowHAlign.Center, WindowVAlign.Center);
				AddChild(nameLabel);
			}
		}

		private Services.GameContent.Rank _newRank;
			
		private RankPlate _oldPlate;
		private RankPlate _newPlate;
	
		private AnimationPlayer<float> _rankAnimPlayer;

		private float _delayAnimTimeMS;

		/// <summary>
		/// The window name ends with the new rank's name. The delay defaults to 0, which starts the
		/// fade as soon as the scheduler runs the call.
		/// </summary>
		public RankAdvancedWindow(Services.GameContent.Rank oldRank, Services.GameContent.Rank newRank, float delayAnimTimeMS = 0) 
			: base("rankAdvencedWnd" + newRank.Name)
		{
			WindowNameLabel.Text = "New Rank";
			_newRank = newRank;

			_oldPlate = new RankPlate(oldRank);
			_oldPlate.SetPosition(Width / 2, Height * 3 / 7, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_oldPlate);

			_newPlate = new RankPlate(newRank);
			// Both plates sit at the same spot, so the fade swaps one for the other. The new plate
			// starts fully transparent.
			_newPlate.SetPosition(Width / 2, Height * 3 / 7, WindowHAlign.Center, WindowVAlign.Center);
			_newPlate.Alpha = 0;
			AddChild(_newPlate);	

			Shown += _OnShown;

			ShareButtonAction = _OnShareButtonClicked;

			_delayAnimTimeMS = delayAnimTimeMS;
		}

		private void _OnShown(Window window)
		{
			GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(_delayAnimTimeMS), _StartRankAnim);

			OkButton.IsVisible = false;
			if(ShareButton != null)
			{
				ShareButton.IsVisible = false;
			}		
		}

		private void _StartRankAnim()
		{
			FloatLinearKeyFrame[] keyFrames = new FloatLinearKeyFrame[1];

			keyFrames [0] = new FloatLinearKeyFrame(1, KeyTime.FromPercent(100), InterpolationType.Linear);

			var anim = new KeyFrameAnimation<float>(TimeSpan.FromMilliseconds(RANK_ANIM_TIME), keyFrames);

			_rankAnimPlayer = new AnimationPlayer<float>(anim, val => _RankAnim(val), _RankAnimFinished);

			Services.SoundService.Instance.PlaySound("magic_bells", false);

			GE.AnimationManager.Play(_rankAnimPlayer);
		}

		private void _RankAnim(float val)
		{
			// The two alphas always add up to 1. For example, val 0.25 gives the old plate 0.75
			// and the new plate 0.25.
			_oldPlate.Alpha = (1 - val);
			_newPlate.Alpha = (val);
		}

		private void _RankAnimFinished()
		{
			OkButton.IsVisible = true;
			if(ShareButton != null)
			{
				ShareButton.IsVisible = true;
			}
		}

		async private void _OnShareButtonClicked()
		{
			await _ShareAsync();
		}

		async private Task _ShareAsync()
		{
			// The button stays hidden while Share is awaited, so it cannot be pressed again until
			// Share returns.
			ShareButton.IsVisible = false;

			var message = string.Format("I earned rank {0} ({1}) #parkingmania.", _newRank.RankNum, _newRank.Name);

			await Services.ShareService.Instance.Share(message, true);

			ShareButton.IsVisible = true;
		}
	}	
}
