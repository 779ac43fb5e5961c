/*
 * Reveals the level-complete stars one after another. Setup stores the star count, and on Shown
 * the scheduler reveals the centre star and shine, then the left and right stars according to that
 * count. Each reveal fires a visibility handler that shakes the parent and plays a sound, and
 * AnimationsFinished is scheduled for after the reveals.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Model;

namespace ParkingMania.Menu.GameWindows
{
	public class LevelCompleteStars : Window
	{
		public event Action AnimationsFinished = () => { };

		private readonly Image _leftStar;
		private readonly Image _rightStar;
		private readonly Image _shine;
		private readonly Image _centerStar;

		private int _starsCount;

		public LevelCompleteStars()
		{
			// A 1x1 size puts the centre at (0.5, 0.5), so the side stars sit 136 units to either
			// side and 32 below; the left star lands at (-135.5, 32.5).
			Size = Vector2.One;

			#region centerStar
			_centerStar = new Image("common/icon_star_big_center")
				{
					IsVisible = false
				};
			_centerStar.SetPosition(Size / 2f);
			_centerStar.IsVisibleChanged += _OnCenterStarVisibleChanged;
			AddChild(_centerStar);
			#endregion

			#region leftStar
			_leftStar = new Image("common/icon_star_big_left")
				{
					IsVisible = false
				};
			_leftStar.SetPosition(Width / 2f - 136f, Height / 2f + 32f);
			_leftStar.IsVisibleChanged += _OnLeftStarVisibleChanged;
			AddChild(_leftStar);
			#endregion

			#region rightStar
			_rightStar = new Image("common/icon_star_big_right")
				{
					IsVisible = false
				};
			_rightStar.SetPosition(Width / 2f + 136f, Height / 2f + 32f);
			_rightStar.IsVisibleChanged += _OnRightStarVisibleChanged;
			AddChild(_rightStar);
			#endregion

			#region shine
			_shine = new Image("common/shine_yellow")
				{
					IsVisible = false
				};

			_shine.SetPosition(_centerStar.CenterX, _centerStar.CenterY);
			AddChild(_shine);
			_shine.SendToBack();

			// The shine turns 360 degrees every 15 seconds without end, and being sent to the back
			// keeps it behind the stars.
			var rotate = new RotateTo(TimeSpan.FromSeconds(15), 360, AnimationType.Infinite);
			_shine.RunAnimationAction(rotate);
			#endregion

			Shown += _OnShown;
		}

		private void _OnShown(Window window)
		{
			GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(500), () => {
				_centerStar.IsVisible = true; 
				_shine.IsVisible = true;
			});

			if (_starsCount >= 2)
			{
				GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(1000), () => _leftStar.IsVisible = true);
			}

			if (_starsCount >= 3)
			{
				GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(1500), () => _rightStar.IsVisible = true);
			}

			// This fires after 500 ms per star: 3 stars gives 1500 ms, the same moment the right
			// star appears, and 0 stars fires at once. Setup must run before Shown for the count
			// to apply.
			GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(500 * _starsCount), AnimationsFinished);
		}

		public void Setup(int starsCount)
		{
			_starsCount = starsCount;
		}

		#region StarsVisibilityListener

		private void _OnCenterStarVisibleChanged(Window star)
		{
			_StartAnimIfVisible(star, AnimationPresets.AnimShakeCenter);
		}

		private void _OnLeftStarVisibleChanged(Window star)
		{
			_StartAnimIfVisible(star, AnimationPresets.AnimShakeLeft);
		}

		private void _OnRightStarVisibleChanged(Window star)
		{
			_StartAnimIfVisible(star, AnimationPresets.AnimShakeRight);
		}

		private void _StartAnimIfVisible(Window star, Ixrivan.Engine.Animation.AnimationSequence animation)
		{
			// Hiding a star also raises the event, so only a change to visible animates.
			if (!star.IsVisible)
			{
				return;
			}

			// The shake runs on the parent window, not on the star.
			animation.Start(Parent);

			if (star == _rightStar)
			{
				SoundService.Instance.PlaySound("third_star", false);
			}
			else
			{
				SoundService.Instance.PlaySound("star", false);
			}
		}

		#endregion
	}
}
