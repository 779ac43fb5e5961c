/*
 * Draws one friend-list row as a button: a background chosen for the current user or a friend, a
 * bordered avatar, and a shortened, optionally numbered name. Setup binds a Friend and starts an
 * asynchronous avatar download guarded by a CancellationTokenSource. The download is cancelled
 * when the friend changes, on OnHidden and on Dispose. A spinning search icon can replace the
 * avatar, and it turns only while OnUpdate is being called.
 */
using System;
using System.Threading;

using Microsoft.Xna.Framework;

using ParkingMania.Services.Friends;

using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class FriendPlateFragment : Button, IDisposable
	{
		const string PLAYER_NAME_FONT = "supafont_20.fnt";
		/// <summary>
		/// Degrees added per OnUpdate call, giving one full turn every 72 calls.
		/// </summary>
		const int ROTATION_SPEED_DEGREES = 5;

		Friend _user;

		protected Label _userName;
		Image _avatar;
		CancellationTokenSource _cts;
		bool _isAnimating;
		int _animationTick;
		Image _searchIndicator;
		Image _searchIndicatorBack;

		public FriendPlateFragment(bool isCurrentUser) : base("UserWindow")
		{
			var back = new Image(isCurrentUser ? "common/bg_my" : "common/bg_friends", "bg");
			AddChild(back);

			Size = back.Size;
			var avatarBorder = new Image(isCurrentUser ? "common/border_ava_my" : "common/border_ava_friends", "border");
			// The left margin equals the vertical margin, so the border sits in a square area at
			// the left of the plate.
			avatarBorder.SetPosition((back.Height - avatarBorder.Height) / 2.0f, back.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Center);

			_avatar = new Image(Friend.StaticDefaultPictureName, "_avatar");
			// The avatar is 2 px smaller than the border and offset by 1 px, so it fills the
			// inside of a 1 px frame.
			_avatar.FixedSize = avatarBorder.Size - new Vector2(2, 2);
			_avatar.Position = avatarBorder.Position + new Vector2(1, 1);

			AddChild(_avatar);
			AddChild(avatarBorder);

			_searchIndicatorBack = new Image("common/icon_sync_back", "_searchIndicatorBack");
			_searchIndicatorBack.SetPosition(_avatar.X + _avatar.Width / 2.0f, _avatar.Y + _avatar.Height / 2.0f, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_searchIndicatorBack);
			_searchIndicator = new Image("common/icon_sync", "_searchIndicator");

			_searchIndicator.Position = new Vector2(10, 10);
			_searchIndicatorBack.AddChild(_searchIndicator);
			_searchIndicatorBack.IsVisible = false;

			// The name starts at x = back.Height, right of the square avatar area, and spans the
			// rest of the width.
			_userName = new Label(PLAYER_NAME_FONT, " ")
			{
				Width = back.Width - back.Height,
				Position = new Vector2(back.Height, 8),
				Color = Color.Black,
				Parent = this,
			};
		}

		public virtual void Setup(Friend user, int number = -1)
		{
			// Only a switch to a different friend cancels the running download and restores the
			// default picture; rebinding the same friend keeps both.
			if ((_user != null) && (!user.Equals(_user)))
			{
				_CancelDownload();

				if (_avatar.IsVisible)
				{
					_avatar.Picture = GE.AtlasManager[Friend.StaticDefaultPictureName];
				}
			}

			_user = user;

			// A download starts only when no token exists, so a repeated Setup does not start
			// another one. After a cancel, the next Setup starts a fresh download.
			if(_cts == null)
			{
				_cts = new CancellationTokenSource();
				_user.DownloadPictureAsync(delegate(AtlasImage image)
				{
					_avatar.Picture = image;
					StopSearchAnimation();
				}, _cts.Token, IsNeedSkipCache());
			}

			var name =  GE.LocalizationService.GetTranslation(user.Name);

			if (number >= 0)
			{
				name = string.Format("{0}. {1}", number, name);
			}

			// Names over 10 characters are cut. Number 3 with the name Playername gives "3.
			// Playername" (13 characters), shown as "3. Playern...". TrimEnd drops a space left at
			// the cut.
			if (name.Length > 10)
			{
				name = name.Substring(0, 10).TrimEnd() + "...";
			}

			_userName.Text = name;
		}

		/// <summary>
		/// An override can return true to pass the skip-cache flag to DownloadPictureAsync.
		/// </summary>
		protected virtual bool IsNeedSkipCache()
		{
			return false;
		}

		public void PlaySearchAnimation()
		{
			_avatar.IsVisible = false;
			_searchIndicatorBack.IsVisible = true;
			_isAnimating = true;
		}

		public void StopSearchAnimation()
		{
			_searchIndicatorBack.IsVisible = false;
			_isAnimating = false;
			_avatar.IsVisible = true;
		}

		public void SetDefaultAvatar()
		{
			// Acts only while the search indicator is showing, replacing it with the default
			// picture.
			if (_searchIndicatorBack.IsVisible)
			{
				_avatar.Picture = GE.AtlasManager[Friend.StaticDefaultPictureName];
				StopSearchAnimation();
			}
		}

		public void SetDisabledAvatar()
		{
			_avatar.IsVisible = false;
		}

		void _CancelDownload()
		{
			if (_cts != null)
			{
				_cts.Cancel();
				_cts = null;
			}
		}

		public virtual void OnShown()
		{
		}

		public virtual void OnHidden()
		{
			// Hiding cancels the download, and the next Setup starts a new one.
			_CancelDownload();
		}

		public virtual void OnUpdate()
		{
			_animationTick++;

			// Rotates only while animating and while the indicator is visible.
			if (_isAnimating && _searchIndicatorBack.IsVisible)			
			{
				_searchIndicator.RenderNode.RotationInDegrees += ROTATION_SPEED_DEGREES;
			}
		}

		public virtual void Dispose()
		{
			_user = null;
			Parent = null;
			_CancelDownload();
		}
	}
}
