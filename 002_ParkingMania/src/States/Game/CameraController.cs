using System;

using Ixrivan.Engine;
using Ixrivan.Engine.Components;

using Microsoft.Xna.Framework;

using ParkingMania.Model;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Utils;

namespace ParkingMania.States.Game
{
	/// <summary>
	/// Moves the scene camera after the player's car each model update, and also while the level is
	/// paused, then keeps the view inside the level bounds.
	/// </summary>
	public class CameraController : IDisposable
	{
		#region Variables

		public delegate Vector2 CameraCallback(Vector2 currentCameraPos);

		LevelModel _levelModel;
		bool _isBackwards = false;

		public CameraCallback CustomCameraCallback { get; set; }

		/// <summary>
		/// While set, the camera stays where it is, whatever the car or a custom callback does.
		/// </summary>
		public bool IsFreezed { get; set; }

		#endregion

		#region Constructors

		public CameraController(LevelModel levelModel)
		{
			_levelModel = levelModel;
			// Both subscriptions must be removed in Dispose, or the controller stays alive through
			// the event lists.
			_levelModel.Updated += _OnLevelModelUpdated;

			UpdateService.Instance.Updated += _OnUpdated;

			// Positions the camera once at construction; this is also the first smooth, which
			// jumps straight to the target.
			_OnLevelModelUpdated(new GameTime());
		}

		#endregion

		#region IDisposable implemenntation
		#region Variables

		#endregion

		#region Public

		public void Dispose()
		{
			UpdateService.Instance.Updated -= _OnUpdated;
			_levelModel.Updated -= _OnLevelModelUpdated;
			_levelModel = null;
		}

		#endregion

		#region Callbacks

		void _OnLevelModelUpdated(GameTime time)
		{
			_Update();
		}

		void _OnUpdated (GameTime time)
		{
			// Model updates stop while paused, so this path still places the camera before the
			// first tick or when a custom callback drives it.
			if (_levelModel.IsPaused && (_levelModel.ModelTicksCount == 0 ||
			    CustomCameraCallback != null)) {
				_Update();
			}
		}

		#endregion

		#region Private

		void _Update()
		{
			// The camera stays frozen once the level is finished.
			if (_levelModel.State == LevelState.Finished) {
				return;
			}

			if (IsFreezed) {
				return;
			}

			var currentPos = _levelModel.GameScene.Camera.Position;

			var cameraCallback = CustomCameraCallback ?? _DefaultCameraCallback;
			var newPos = cameraCallback(currentPos);

			// Bounds are applied last, so even a custom callback cannot show space outside the
			// level.
			newPos = _FitCameraToLevelBounds(newPos, _levelModel);
			_levelModel.GameScene.Camera.Position = newPos;
		}

		#endregion
		#endregion

		#region Default camera behaviour

		Vector2 _DefaultCameraCallback(Vector2 currentCameraPos)
		{
			// With no current car the camera keeps its position, though bounds fitting still
			// applies.
			var bunch = _levelModel.CurrentPlayerCarBunch;
			if (bunch == null) {
				return currentCameraPos;
			}

			var placement = bunch.GetPart<Placement>();
			var vehicle = bunch.GetPart<Vehicle>();

			Vector2 pos = placement.Position;

			pos = _ApplyCarMovement (pos, vehicle);
			pos = _SmoothMovement (currentCameraPos, pos, vehicle);

			// Runs after smoothing so the whole car stays on screen even when the smoothed
			// position lags behind.
			pos = _FitCarToScreen(pos, vehicle);

			return pos;
		}

		// return new desired camera position
		Vector2 _ApplyCarMovement(Vector2 cameraPos, Vehicle vehicle)
		{
			var physics = vehicle.Physics;

			// direction of ride on forward
			Vector2 dirardly = physics.MainBody.GetWorldVector(Vector2.UnitX);
			
			// the projection of the velocity on the previous direction
			// positive if the car is moving forward
			// negative if the car is moving backward
			float speed = Vector2.Dot(dirardly, physics.MainBody.LinearVelocity);
			float speedSigned;
			
			// Any forward throttle clears reverse mode; with no or negative throttle the previous
			// direction is kept unless the rule below sets it.
			if (vehicle.Throttle > 0) {
				_isBackwards = false;
			} else {
				speedSigned = vehicle.RealSpeedSigned;
				// little negative speed is possible due to collisions with trailer
				if (speedSigned < -0.01f || (speedSigned <= 0.0f && vehicle.Throttle < 0.0f)) {
					_isBackwards = true;
				}
			}
			
			// ride direction
			if (_isBackwards) {
				// Look ahead points behind the car while reversing.
				dirardly = -dirardly;
			}
			
			// absolute value of speed
			speed = Math.Abs (speed);
			
			// make small normalized value based on speed
			float lookAheadLerpValue = MathHelper.Clamp (speed / 40.0f, 0.0f, 1.0f);
			
			float minLookAheadDistance;
			float maxLookAheadDistance;
			
			// select minimum and maximum look ahead distances
			if (_isBackwards && vehicle.TrailerBunch != null) {
				// Looks like it gives more comfortable vision
				var trailerVehicle = vehicle.TrailerBunch.GetPart<Vehicle> ();
				// With a trailer in reverse the base distance uses the two trailer offsets instead
				// of the car width.
				minLookAheadDistance = -vehicle.CarData.TrailerOffset +
					trailerVehicle.CarData.TrailerOffset;
			} else {
				minLookAheadDistance = vehicle.CarData.ImageRectangleWidth * 0.25f;
			}
			// At speed 40 or more look ahead reaches min + 450; for example speed 20 gives min +
			// 225.
			maxLookAheadDistance = minLookAheadDistance + 450.0f;
			
			// lerp look ahead distance and move position in current ride direction
			cameraPos += MathHelper.Lerp(minLookAheadDistance, maxLookAheadDistance, lookAheadLerpValue) * dirardly;

			return cameraPos;
		}

		Vector2 _FitCarToScreen (Vector2 cameraPos, Vehicle vehicle)
		{
			// fit camera to fit whole car on screen
			float halfSize = vehicle.CarData.ImageRectangleWidth / 2;
			var carPos = vehicle.Placement.Position;
			var movement = new Vector2(); // nessesary camera movement to fit the car on screen
			var min = cameraPos - PlatformPreferences.ScreenSize / 2f; // upper left corner of visible rect
			var max = min + PlatformPreferences.ScreenSize; // bottom right corner of visible rect
			float left = carPos.X - halfSize;
			float right = carPos.X + halfSize;
			float top = carPos.Y - halfSize;
			float bottom = carPos.Y + halfSize;
			
			// Only one side per axis is corrected; if the car is wider than the screen the left or
			// top edge wins.
			if (left < min.X) { // left side of car doesn't fit to screen
				movement.X = left - min.X;
			}
			else if (right > max.X) { // right side of car doesn't fit to screen
				movement.X = right - max.X;
			}
			if (top < min.Y) { // upper side doesn't fit too
				movement.Y = top - min.Y;
			}
			else if (bottom > max.Y) {
				movement.Y = bottom - max.Y;
			}
			
			cameraPos += movement;

			return cameraPos;
		}

		bool _isFirstSmooth = true;
		// return new smoothed camera position
		Vector2 _SmoothMovement (Vector2 currentCameraPos, Vector2 targetCameraPos, Vehicle vehicle)
		{
			// for the first smoothing we jump straight to the target position
			if (_isFirstSmooth) {
				_isFirstSmooth = false;
				return targetCameraPos;
			}
			
			// it's better when we smooth car movement faster than acceleration due to better look ahead predicting
			// so we need to recalculate smooth speed based on car speed
			float minSmoothSpeed = 0.03f;
			float maxSmoothSpeed = 0.09f;
			float maxCarSpeed = 40.0f; // car speed when smooth speed is max
			
			// Example: speed 20 gives factor 0.5 and a lerp step of 0.06 per call, so faster cars
			// are tracked more tightly.
			float carSpeed = vehicle.Physics.MainBody.LinearVelocity.Length();
			carSpeed = MathHelper.Clamp (carSpeed / maxCarSpeed, 0.0f, 1.0f);
			
			float speed = MathHelper.Lerp (minSmoothSpeed, maxSmoothSpeed, carSpeed);

			return Vector2.Lerp(currentCameraPos, targetCameraPos, speed);
		}

		// fit camera to bounds that it'll not show a part form outside
		Vector2 _FitCameraToLevelBounds (Vector2 cameraPos, LevelModel levelModel)
		{
			// set some variables for frequent using
			var min = cameraPos - PlatformPreferences.ScreenSize / 2f;
			var max = min + PlatformPreferences.ScreenSize;
			var bounds = levelModel.LevelBoundsRect;
			
			float moveX = 0.0f;
			float moveY = 0.0f;
			
			// fit visible rect inside bounds rect
			if (min.X < bounds.Left) {
				moveX = bounds.Left - min.X;
			} else if (max.X > bounds.Right) {
				moveX = bounds.Right - max.X;
			}

			if (min.Y < bounds.Top) {
				moveY = bounds.Top - min.Y;
			} else if (max.Y > bounds.Bottom) {
				moveY = bounds.Bottom - max.Y;
			}
			
			cameraPos += new Vector2 (moveX, moveY);
			
			return cameraPos;
		}

		#endregion
	}
}
