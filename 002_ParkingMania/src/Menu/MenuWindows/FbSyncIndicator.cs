/*
 * Shows a small status badge for the Facebook sync process, driven by the state-change event of
 * the shared FbSync.Instance. Each new state first hides every icon and stops the running
 * animation. It then either spins the sync icon endlessly, faster for the later stages, or shows
 * the success or failure icon, holds it fully opaque and fades the whole window out. Only one
 * animation runs at a time, and it is held in _currentAnim. Dispose must be called to detach from
 * the shared FbSync instance.
 */
using System;

using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

using Microsoft.Xna.Framework;

using ParkingMania.Services.Facebook;

namespace ParkingMania.Menu.MenuWindows
{
	public sealed class FbSyncIndicator : Window, IDisposable
	{
		#region Fields
		/// <summary>
		/// Milliseconds per full turn of the sync icon during login. _StartEndAnimation also uses
		/// it as the time the end icon stays fully opaque before fading.
		/// </summary>
		const float IN_PROGRESS_LOGIN_ANIM_MS = 2000;
		const float IN_PROGRESS_CHECK_ANIM_MS = 1000;
		const float IN_PROGRESS_SYNC_ANIM_MS = 500;
		const float WAIT_ANIM_DELAY = 2000;
		const float FADE_ANIM_MS = 1000;

		//------------------------------------------------------------------------------
		Image _syncImg;
		Image _syncFailImg;
		Image _syncSuccessImg;
		//------------------------------------------------------------------------------
		AnimationPlayerBase _currentAnim;
		//------------------------------------------------------------------------------
		FbSyncState _lastState;
		#endregion

		#region Initialization

		//------------------------------------------------------------------------------
		public
		FbSyncIndicator()
			:
			base("FbSyncIndicator")
		{
			var syncBkg = new Image("common/icon_sync_back", "syncBkg");
			AddChild(syncBkg);

			// Size must be set here, before the fail and success icons are placed, because those
			// are centred on the window's own Width and Height. The sync icon is centred on the
			// background directly, which gives the same result.
			Size = syncBkg.Size;

			_syncImg = new Image("common/icon_sync", "syncImg");
			_syncImg.Position = new Vector2(syncBkg.Width / 2.0f - _syncImg.Width / 2.0f,
					syncBkg.Height / 2.0f - _syncImg.Height / 2.0f);
			AddChild(_syncImg);

			_syncFailImg = new Image("common/icon_not", "syncFailImg");
			_syncFailImg.Position = new Vector2(Width / 2.0f - _syncFailImg.Width / 2.0f, 
					Height / 2.0f - _syncFailImg.Height / 2.0f);
			AddChild(_syncFailImg);

			_syncSuccessImg = new Image("common/icon_sync_complete", "syncSuccessImg");
			_syncSuccessImg.Position = new Vector2(Width / 2.0f - _syncSuccessImg.Width / 2.0f,
					Height / 2.0f - _syncSuccessImg.Height / 2.0f);
			AddChild(_syncSuccessImg);

			// Starts hidden; each state handler makes the window visible when it has something to
			// show.
			Hide();

			FbSync.Instance.FbSyncStateChanged += _OnFbSyncStateChanged;

			// hack if we set failed state before we created this indicator
			var initialState = FbSync.Instance.State;
			// Ok is skipped so that creating the indicator after a finished sync does not flash
			// the success icon. _lastState starts at the enum's default value, so a starting state
			// equal to that value is ignored by _OnFbSyncStateChanged.
			if (initialState != FbSyncState.Ok)
			{
				_OnFbSyncStateChanged(initialState);
			}
		}

		//------------------------------------------------------------------------------
		public void
		Dispose()
		{
			// FbSync.Instance is shared and outlives this window; while subscribed it keeps
			// calling into this indicator.
			FbSync.Instance.FbSyncStateChanged -= _OnFbSyncStateChanged;

			_StopAnimation();
		}

		#endregion

		void
		_StopAnimation()
		{
			if(_currentAnim != null)
			{
				_currentAnim.Stop();
			}
		}

		void _Hide()
		{
			IsVisible = false;
			_syncImg.IsVisible = false;
			_syncFailImg.IsVisible = false;
			_syncSuccessImg.IsVisible = false;
			_StopAnimation();
		}

		void
		_StartAnimation(AnimationBase<float> animation, Action<float> setFunction)
		{
			_StopAnimation();

			_currentAnim = GE.AnimationManager.Play(animation, setFunction);
		}

		void
		_StartSyncAnimation(float animTime)
		{
			IsVisible = true;
			_syncImg.IsVisible = true;
			// The spin starts from the current angle, so moving between in-progress states (login,
			// check, sync) keeps the rotation continuous instead of snapping back to zero.
			var curRotation = _syncImg.RenderNode.Rotation;
			// Alpha is reset because an earlier end animation may have faded the window to 0.
			Alpha = 1.0f;

			var syncAnim = new KeyFrame<float>[2]
			{
				new FloatLinearKeyFrame(curRotation, KeyTime.FromPercent(0)),
				new FloatLinearKeyFrame(curRotation + MathHelper.TwoPi, KeyTime.FromPercent(100)),
			};

			// Repeats one full turn (2π) per animTime: 2000 ms for login, 1000 ms for check, 500
			// ms for sync.
			var syncRotationAnimation = new KeyFrameAnimation<float>(
																	TimeSpan.FromMilliseconds(animTime),
																	syncAnim,
																	AnimationType.Repeat);
			_StartAnimation(syncRotationAnimation, val => { _syncImg.RenderNode.Rotation = val; });
		}

		void
		_StartEndAnimation(Image image, float animTime)
		{
			image.IsVisible = true;
			IsVisible = true;

			// Alpha is 1 at the start, still 1 at IN_PROGRESS_LOGIN_ANIM_MS, then fades linearly
			// to 0 at the end. With animTime = FADE_ANIM_MS the total is 3000 ms: 2000 ms fully
			// visible, then 1000 ms fading.
			var failAnim = new KeyFrame<float>[3]
			{
				new FloatLinearKeyFrame(1.0f, KeyTime.FromTime(0)),
				new FloatLinearKeyFrame(1.0f, KeyTime.FromTime(TimeSpan.FromMilliseconds(IN_PROGRESS_LOGIN_ANIM_MS))),
				new FloatLinearKeyFrame(0.0f, KeyTime.FromPercent(100)),
			};

			// No animation type is given here, unlike the Repeat passed for the spin.
			var failRotationAnimation = new KeyFrameAnimation<float>(
				TimeSpan.FromMilliseconds(IN_PROGRESS_LOGIN_ANIM_MS + animTime),
				failAnim);

			_StartAnimation(failRotationAnimation, val => { Alpha = val; });
		}

		void _OnFbSyncStateChanged(FbSyncState newState)
		{
			// A repeated notification of the same state is ignored, so a running spin or fade is
			// not restarted.
			if (_lastState == newState)
			{
				return;
			}

			_lastState = newState;

			// Clears all icons and stops the previous animation before the new state picks what to
			// show.
			_Hide();

			switch (newState)
			{
				case FbSyncState.InProgressLogin:
					_StartSyncAnimation(IN_PROGRESS_LOGIN_ANIM_MS);
					break;
				case FbSyncState.InProgressCheck:
					_StartSyncAnimation(IN_PROGRESS_CHECK_ANIM_MS);
					break;
				case FbSyncState.InProgressSync:
					_StartSyncAnimation(IN_PROGRESS_SYNC_ANIM_MS);
					break;
				case FbSyncState.Ok:
					_StartEndAnimation(_syncSuccessImg, FADE_ANIM_MS);
					break;
				case FbSyncState.Fail:
					_StartEndAnimation(_syncFailImg, FADE_ANIM_MS);
					break;
				// Idle leaves the indicator hidden after _Hide.
				case FbSyncState.Idle:
					// do nothing
					break;
				default:
					// Any state not handled above triggers an assertion.
					System.Diagnostics.Trace.Assert(false);
					break;
			}
		}
	}
}
