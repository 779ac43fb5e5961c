/*
 * Builds a vertical, scrollable list of friend plates placed to the left of a given top-right
 * anchor, and rebuilds it each time FriendService raises FriendsChanged. While friends are
 * loading, only a loading label is shown. Otherwise the scroll holds an optional connect panel
 * followed by one numbered plate per friend. OnShown and OnHidden are forwarded to every plate,
 * and the _isShowing flag lets plates built during a later rebuild receive OnShown too. Menu
 * navigation is delegated to the scroll window, and Dispose must be called to leave the shared
 * FriendService event and release the plates.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using ParkingMania.Services;
using ParkingMania.Services.Friends;

using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class FriendListFragment : Window, IDisposable, INestedGuiMenu
	{
		/// <summary>
		/// Selects which plate subclass CreateFriendPlate builds.
		/// </summary>
		public enum PlateType
		{
			LevelsAndMedals
		}

		/// <summary>
		/// Width reserved for the scroll cursor; it is also used to offset the centre of the
		/// loading label.
		/// </summary>
		const float SCROLL_CURSOR_WINDOW_WIDTH = 50f;

		PlateType _plateType;
		ConnectButtonContainer _connectBtnContainer;
		/// <summary>
		/// Plates currently in the scroll; each one is disposed and the list emptied before every
		/// rebuild.
		/// </summary>
		List<FriendPlateFragment> _friendsPlates = new List<FriendPlateFragment>();
		ScrollWindow _friendsScroll;
		Label _friendsLoadingLabel;
		System.Threading.CancellationTokenSource _ctsFriendAvatars;
		Vector2 _topRightPosition;
		bool _isShowing;

		public FriendListFragment(float height, Vector2 topRightPosition, PlateType plateType)
		{
			_plateType = plateType;
			Height = height;
			_topRightPosition = topRightPosition;

			_ctsFriendAvatars = new System.Threading.CancellationTokenSource();
			_friendsScroll = new ScrollWindow("_friendsScroll");
			_friendsScroll.ScrollCursorPosition = CursorPosition.Top;
			_friendsScroll.Spacing = 4;
			_friendsScroll.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
			// The cursor track runs from the anchor's Y down to 20 px above the menu bottom. For
			// example, MenuHeight 720 and anchor Y 100 give a height of 600.
			_friendsScroll.SetScrollCursorWindowSize(SCROLL_CURSOR_WINDOW_WIDTH, PlatformPreferences.MenuHeight  - _topRightPosition.Y - 20);
			AddChild(_friendsScroll);

            _connectBtnContainer = new ConnectButtonContainer("connectBtnContainer");
            // The panel is added here, but the OnFriendsChanged call below clears the scroll at
            // once and re-adds the panel only when its buttons are needed.
            _friendsScroll.AddNode(_connectBtnContainer);

			// The label is a child of this window rather than the scroll, so it can stay visible
			// while the scroll is hidden during loading.
			_friendsLoadingLabel = new Label("supafont_23.fnt", "Loading...")
			{
				Parent = this,
				Color = Microsoft.Xna.Framework.Color.White,
				IsVisible = false
			};
			_friendsLoadingLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);

			FriendService.Instance.FriendsChanged += OnFriendsChanged;

			// Runs once immediately so the list matches the current friend state without waiting
			// for an event; this call also sets Size and Position.
			OnFriendsChanged();
		}

		public void Dispose()
		{
			// Detaches the fragment from its parent window before its children are torn down.
			Parent = null;
			_connectBtnContainer.Dispose();

			FriendService.Instance.FriendsChanged -= OnFriendsChanged;
			_friendsLoadingLabel = null;
			_ctsFriendAvatars.Cancel();
			_ctsFriendAvatars = null;
			// Plates are disposed, which cancels their avatar downloads, before the scroll drops
			// its nodes.
			_ClearPlates();
			_ClearScroll();
		}

		void _ClearPlates()
		{
			foreach (var plate in _friendsPlates)
			{
				plate.Dispose();
			}

			_friendsPlates.Clear();
		}

		void _ClearScroll()
		{
			_friendsScroll.ClearScroll();
		}

		public void OnShown()
		{
			// Remembered so that plates created by a later OnFriendsChanged also get OnShown while
			// the list is on screen.
			_isShowing = true;

			foreach (var plate in _friendsPlates)
			{
				plate.OnShown();
			}
		}

		public void OnHidden()
		{
			foreach (var plate in _friendsPlates)
			{
				plate.OnHidden();
			}

			_isShowing = false;
		}

		/// <summary>
		/// Discards all plates and scroll rows and rebuilds them from FriendService, so any state
		/// held by the old plates, such as a running avatar download, is lost.
		/// </summary>
		void OnFriendsChanged()
		{
			_ClearPlates();
			_ClearScroll();

			var loading = FriendService.Instance.IsLoadingFriends;

			_friendsLoadingLabel.IsVisible = loading;
			_friendsScroll.IsVisible = !loading;

			if (loading)
			{
				// While loading, the window takes the scroll's width and the same height as the
				// cursor track. The label is centred in it, shifted right by half the cursor
				// width: a width of 400 puts its centre at x = 225.
				Size = new Vector2(_friendsScroll.Width, PlatformPreferences.MenuHeight  - _topRightPosition.Y - 20f);
				_friendsLoadingLabel.SetPosition((Width + SCROLL_CURSOR_WINDOW_WIDTH) / 2f, Height / 2f, WindowHAlign.Center, WindowVAlign.Center);
			}
			else
			{
				// check connection buttons
				if (_connectBtnContainer.UpdateFacebookAndGPlusConnectButtons())
				{
					// Re-adds the panel as the first row only when every available service still
					// needs a login.
					_friendsScroll.AddNode(_connectBtnContainer);
				}

				var friends = FriendService.Instance.GetPlayersWithMedalsAndLevelsCompleted();

				// Numbering starts at 1 and follows the order returned by
				// GetPlayersWithMedalsAndLevelsCompleted.
				int friendListNumber = 1;

				foreach (var friend in friends)
				{
					CreateFriendPlate(_friendsScroll, friend, friendListNumber);

					friendListNumber++;
				}

				// New plates get OnShown here when the list is already on screen, since OnShown
				// itself will not be called again.
				if (_isShowing)
				{
					foreach (var plate in _friendsPlates)
					{
						plate.OnShown();
					}
				}

				// Taken after all rows are added, and replaces the Width set by each
				// CreateFriendPlate call.
				Size = _friendsScroll.Size;
			}

			// Puts the right edge 5 px left of the anchor's X: with X 1200 and a scroll width of
			// 400, the window starts at x = 795.
			Position = new Vector2(_topRightPosition.X - _friendsScroll.Width - 5, _topRightPosition.Y);
		}

		void CreateFriendPlate(ScrollWindow parent, Friend friend, int friendListNumber)
		{
			FriendPlateFragment friendWindow = null;

			// Only LevelsAndMedals is handled.
			switch (_plateType)
			{
				case PlateType.LevelsAndMedals:
					friendWindow = new FriendWithLevelsAndMedalsFragment(friend.IsCurrentUser, true, true);
					break;
			}

			// setup friend data
			friendWindow.Setup(friend, friendListNumber);

			_friendsPlates.Add(friendWindow);

			// add row
			parent.AddNode(friendWindow);

			// Width follows the most recently created plate; OnFriendsChanged later replaces the
			// whole Size with the scroll's.
			Width = friendWindow.Width;
		}

		public void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			// Forwards the frame to the scroll window only.
			_friendsScroll.Update(gameTime);
		}

#region INestedGuiMenu implementation

		bool INestedGuiMenu.MoveToDirection(Point direction, int repeatCount)
		{
			// Both navigation and the focused item come from the scroll window, so this fragment
			// adds no focus logic of its own.
			return ((INestedGuiMenu)_friendsScroll).MoveToDirection(direction, repeatCount);
		}

		Window IGuiMenuBase.GuiMenuItem { get { return ((IGuiMenuBase)_friendsScroll).GuiMenuItem; } }

#endregion

        /// <summary>
        /// Connect panel shown at the top of the list. Its Facebook and Google+ login buttons are
        /// stacked at the bottom, with a message filling the space above them. It acts as its own
        /// nested menu, moving focus between whichever buttons are visible.
        /// </summary>
        class ConnectButtonContainer : Image, INestedGuiMenu, IDisposable
        {
            FbLoginButton _fbLoginButton;
            GooglePlusLoginButton _gPlusLoginButton;
            Label _seeFriendsLabel;
			Window _currentGuiMenuItem;
			/// <summary>
			/// Reused buffer holding the visible buttons in focus order; it is rebuilt on each
			/// MoveToDirection call.
			/// </summary>
			List<Window> _guiItems = new List<Window>(2);

            public ConnectButtonContainer(string name) : base("menu/panel_connect_back", name)
            {
				_fbLoginButton = new FbLoginButton(false, FbLoginButton.ButtonShape.RectangleShort) { Parent = this };
                _gPlusLoginButton = new GooglePlusLoginButton(false, GooglePlusLoginButton.ButtonShape.RectangleShort) { Parent = this };
                // Starts with a single-space text and the panel's full size.
                // UpdateFacebookAndGPlusConnectButtons later sets the real text and shrinks the
                // height.
                _seeFriendsLabel = new Label("supafont_18.fnt", " ")
                {
                    Color = Color.Black,
                    IsMultiline = true,
                    Size = Size,
                    Parent = this,
                };
                _seeFriendsLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            }

            /// <summary>
            /// Returns true only when at least one service is available and every available one
            /// still needs a login. If both are available and only Google+ is signed out,
            /// neededLogins is 1 and totalNeeded is 2, so it returns false and the panel stays out
            /// of the list. If only Facebook is available and signed out, 1 equals 1, so it returns
            /// true. Button visibility is updated in either case.
            /// </summary>
            public bool UpdateFacebookAndGPlusConnectButtons()
            {
				// Focus is reset so that GuiMenuItem picks a button again from the visibility set
				// below.
				_currentGuiMenuItem = null;

				var totalNeeded = 0;
                var neededLogins = 0;
                var fbNeeded = false;
                var googlePlusNeeded = false;

                if (ServicesAvailability.IsFacebookAvailable)
                {
                    totalNeeded++;

                    if (!Services.Facebook.FacebookService.Instance.IsSessionOpen)
                    {
                        fbNeeded = true;
                        neededLogins++;
                    }
                }

                if (ServicesAvailability.IsGoogleGamesAvailable)
                {
                    totalNeeded++;

                    if(!Services.Leaderboards.LeaderboardService.Instance.IsAuthenticated)
                    {
                        googlePlusNeeded = true;
                        neededLogins++;
                    }
                }

                _fbLoginButton.IsVisible = fbNeeded;
                _gPlusLoginButton.IsVisible = googlePlusNeeded;

                if ((neededLogins == 0) || (neededLogins < totalNeeded))
                {
                    return false;
                }

                // Buttons stack upward from 14 px above the panel bottom. Facebook is lowest,
                // Google+ sits 10 px above it, and nextY ends at the top of the highest button.
                var nextY = Height - 14;

                if (fbNeeded)
                {
                    _fbLoginButton.SetPosition(Width / 2.0f, nextY, WindowHAlign.Center, WindowVAlign.Bottom);
                    nextY = _fbLoginButton.Y;
                }

                if (googlePlusNeeded)
                {
                    if (fbNeeded)
                    {
                        nextY -= 10;
                    }

                    _gPlusLoginButton.SetPosition(Width / 2.0f, nextY, WindowHAlign.Center, WindowVAlign.Bottom);
                    nextY = _gPlusLoginButton.Y;
                }

				var text = GE.LocalizationService.GetTranslation("See how your friends are doing!");

                // The Facebook hint is added only when Facebook is the sole missing login.
                if (fbNeeded && !googlePlusNeeded)
                {
                    text += '\n' + GE.LocalizationService.GetTranslation("Connect to Facebook!");
                }

                _seeFriendsLabel.Text = text;
                // The label fills the band from the panel top down to the top of the highest
                // button, so its text is centred there.
                _seeFriendsLabel.Size = new Vector2(Width, nextY);

                return true;
            }

#region INestedGuiMenu implementation

			bool INestedGuiMenu.MoveToDirection(Point direction, int repeatCount)
			{
				// Only vertical movement counts, clamped to a single step; purely horizontal input
				// returns false.
				var dirY = MathHelper.Clamp(direction.Y, -1, 1);

				if (dirY == 0)
				{
					return false;
				}

				_guiItems.Clear();

				// Google+ comes first, then Facebook, matching the top-to-bottom layout, so dirY
				// -1 moves up and +1 moves down.
				if (_gPlusLoginButton.IsVisible)
				{
					_guiItems.Add(_gPlusLoginButton);
				}

				if (_fbLoginButton.IsVisible)
				{
					_guiItems.Add(_fbLoginButton);
				}

				if (_guiItems.Count == 0)
				{
					return false;
				}

				// no current item yet, take first 
				if (_currentGuiMenuItem == null)
				{
					// With no focus yet, the first visible button becomes current and the move is
					// then applied from it. For example, with both buttons visible and dirY +1,
					// focus lands on Facebook.
					_currentGuiMenuItem = _guiItems[0];
				}

				var currentItemIndex = -1;

				for (var i = 0; i < _guiItems.Count; i++)
				{
					if (_guiItems[i] == _currentGuiMenuItem)
					{
						currentItemIndex = i;
						break;
					}
				}

				// The current item may be a button that has been hidden since it was chosen; in
				// that case nothing moves.
				if (currentItemIndex == -1)
				{
					return false;
				}

				var newCurrentItemIndex = currentItemIndex + dirY;

				if ((newCurrentItemIndex < 0) || (newCurrentItemIndex >= _guiItems.Count))
				{
					//moved out of visible buttons, keep current
					return false;
				}

				_currentGuiMenuItem = _guiItems[newCurrentItemIndex];

				return true;
			}

            Window IGuiMenuBase.GuiMenuItem
            {
                get
                {
					// Lazily picks Google+ when it is visible, and otherwise Facebook, whether or
					// not Facebook is visible.
					if (_currentGuiMenuItem == null)
					{
						if (_gPlusLoginButton.IsVisible)
						{
							_currentGuiMenuItem = _gPlusLoginButton;
						}
						else
						{
							_currentGuiMenuItem = _fbLoginButton;
						}
					}

					return _currentGuiMenuItem;
                }
            }

#endregion

            public void Dispose()
            {
                // The null checks make a second Dispose call harmless.
                if (_fbLoginButton != null)
                {
                    _fbLoginButton.Dispose();
                    _fbLoginButton = null;
                }

                if (_gPlusLoginButton != null)
                {
                    _gPlusLoginButton.Dispose();
                    _gPlusLoginButton = null;
                }
            }
        }
	}
}
