/*
 * Raises CarTapped when a released touch lands on the player's car. The touch is scaled into scene
 * units, shifted by the camera, and tested against a square around the car.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using ParkingMania.Model;
using ParkingMania.Parts;

namespace ParkingMania.Menu.GameWindows
{
	public class MenuToGameTapper : Window
	{
		public event Action CarTapped = () => { };

		private readonly LevelModel _model;

		private readonly float _coeff;

		private readonly Vector2 _half;

		public MenuToGameTapper(LevelModel model)
		{
			_model = model;
			PreviewTouchEvent += _OnPreviewTouchEvent;

			Size = PlatformPreferences.MenuSize;
			_coeff = PlatformPreferences.MenuScale / PlatformPreferences.ScreenScale;
			_half = Size / 2 / _coeff;
		}

		private void _OnPreviewTouchEvent(Window sender, Touch touch)
		{
			var car = _model.CurrentPlayerCar;

			if (car == null || touch.State != TouchState.Released)
			{
				return;
			}

			var touchPos = touch.Position / _coeff;
			var touchWorldPosition = _model.GameScene.Camera.Position + touchPos - _half;
			// Position and length are both scaled by 20, and the box is a square whose side equals
			// the car length. A length of 4 gives an 80-unit square from X-40 to X+40.
			var carPosition = car.Position * 20f;
			var carLength = (int) (car.Length * 20f);
			var rect = new Rectangle((int)(carPosition.X - carLength / 2), (int)(carPosition.Y - carLength / 2), carLength, carLength);
			if (rect.Contains((int)touchWorldPosition.X, (int)touchWorldPosition.Y))
			{
				CarTapped();
			}
		}
	}
}
