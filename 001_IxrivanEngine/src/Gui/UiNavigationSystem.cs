/*
 * Drives keyboard and gamepad navigation through on-screen menus by moving a highlight over a grid
 * of windows and clicking the selected button. Initialize registers key handlers and a gamepad
 * listener, and Dispose removes them. Back and Escape are passed depth-first through the window
 * tree to IBackKeyHandler windows. Arrow keys and the D-pad move the selection through a stack of
 * menus, either inside a nested menu or across the outer menu's Window[][] grid. The active menu
 * is searched for again whenever a window is shown or hidden or the gamepad connects or
 * disconnects, and a white ColorSprite is moved onto the selected item each Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Ixrivan.Engine.Gui
{
	internal class UiNavigationSystem : IDisposable
	{
		private UiSystem _uiSystem;

		private InputHandler _keyHandlerEscape;
		private InputHandler _keyHandlerBack;
		private InputHandler _keyHandlerLeft;
		private InputHandler _keyHandlerRight;
		private InputHandler _keyHandlerUp;
		private InputHandler _keyHandlerDown;
		private InputHandler _keyHandlerEnter;
		/// <summary>
		/// Last reported gamepad state; together with Platform.IsWindows it decides whether
		/// _FindGuiMenu activates any menu.
		/// </summary>
		private bool _isGamepadConnected;

		/// <summary>
		/// Item grid of the bottom menu, indexed [Y][X]; rows may differ in length and may hold
		/// null cells.
		/// </summary>
		private Window[][] _guiMenuItems;
		/// <summary>
		/// Menu stack: index 0 is the IGuiMenu found in the window tree, entries above it are
		/// INestedGuiMenu items entered from it, and the last entry is the active menu.
		/// </summary>
		private readonly List<IGuiMenuBase> _nestedGuiMenus = new List<IGuiMenuBase>(4);
		private IGuiMenuBase GuiMenu => _nestedGuiMenus.Count != 0 ? _nestedGuiMenus[_nestedGuiMenus.Count - 1] : null;
		
		private Window _guiMenuItem;
		/// <summary>
		/// Setting the same value does nothing; a non-null item shows the highlight, sizes it to
		/// the item and positions it, while null hides it.
		/// </summary>
		private Window GuiMenuItem
		{
			get { return _guiMenuItem; }
			set
			{
				if (_guiMenuItem == value)
					return;
				_guiMenuItem = value;
				if (_guiMenuItem != null)
				{
					_currentGuiItemSprite.IsVisible = true;
					_currentGuiItemSprite.Size = _guiMenuItem.Size;
					_UpdateGuiMenuItemPosition();
				}
				else
					_currentGuiItemSprite.IsVisible = false;
			}
		}

		private ColorSprite _currentGuiItemSprite;

		internal UiNavigationSystem(UiSystem uiSystem)
		{
			_uiSystem = uiSystem;

			// Highlight drawn at maximum depth under the UI render root, hidden until an item is
			// selected.
			_currentGuiItemSprite = new ColorSprite(Microsoft.Xna.Framework.Color.White, 6)
			{
				Size = new Vector2(50, 50),
				Alpha = .9f,
				Depth = float.MaxValue,
				Parent = uiSystem.RenderRootNode,
				IsVisible = false
			};
		}

		public void Initialize()
		{
			// Escape and Back act on key release; the press is reported as unhandled.
			_keyHandlerEscape = GE.InputService.AddHandler("UiSystem escape", Keys.Escape, _OnEscapeKeyChanged);
			_keyHandlerBack = GE.InputService.AddHandler("UiSystem back", Keys.Back, _OnBackKeyChanged);

			_keyHandlerLeft = GE.InputService.AddHandler("GuiMenuLeft", Keys.Left, _OnDirectionalKeyChanged);
			_keyHandlerRight = GE.InputService.AddHandler("GuiMenuRight", Keys.Right, _OnDirectionalKeyChanged);
			_keyHandlerUp = GE.InputService.AddHandler("GuiMenuUp", Keys.Up, _OnDirectionalKeyChanged);
			_keyHandlerDown = GE.InputService.AddHandler("GuiMenuDown", Keys.Down, _OnDirectionalKeyChanged);

			_keyHandlerEnter = GE.InputService.AddHandler("GuiMenuEnter", Keys.Enter, _OnConfirmSelectionKeyChanged);

			GE.InputService.GamepadStateChanged += _OnGamepadStateChanged;
			// Applies the current gamepad state right away so a menu is looked up at start-up
			// without waiting for an event.
			_OnGamepadStateChanged(GE.InputService.IsGamepadConnected);
		}

		public void Dispose()
		{
			GE.InputService.RemoveHandler(_keyHandlerEscape);
			GE.InputService.RemoveHandler(_keyHandlerBack);
			GE.InputService.RemoveHandler(_keyHandlerLeft);
			GE.InputService.RemoveHandler(_keyHandlerRight);
			GE.InputService.RemoveHandler(_keyHandlerUp);
			GE.InputService.RemoveHandler(_keyHandlerDown);
			GE.InputService.RemoveHandler(_keyHandlerEnter);

			GE.InputService.GamepadStateChanged -= _OnGamepadStateChanged;
		}

		private bool _OnEscapeKeyChanged(Keys key, bool isPressed)
		{
			return !isPressed && _OnBackKeyPressed();
		}

		private bool _OnBackKeyChanged(Keys key, bool isPressed)
		{
			return !isPressed && _OnBackKeyPressed();
		}

		/// <summary>
		/// Returns the current root's modal window when GetModalWindow gives one, otherwise the
		/// root itself, or null when there is no root.
		/// </summary>
		private Window _FindRootOrModal()
		{
			Window rootWindow = _uiSystem.CurrentRoot;
			if (rootWindow == null)
				return null;

			Window modalWindow = _uiSystem.CurrentRoot.GetModalWindow(true);
			if (modalWindow != null)
				rootWindow = modalWindow;

			return rootWindow;
		}

		private bool _OnBackKeyPressed()
		{
			Window window = _FindRootOrModal();
			if (window == null)
				return false;

			// Reports the key as handled whenever a root exists, even if no window consumed it.
			_HandleBackKeyPressed(window);
			return true;
		}

		/// <summary>
		/// Children are tried before their parent, so the most deeply nested visible, enabled
		/// handler wins; a hidden or disabled window cuts off its whole subtree.
		/// </summary>
		private bool _HandleBackKeyPressed(Window window)
		{
			if (!window.IsVisible || !window.IsEnabled)
				return false;

			foreach (Window child in window.Children)
			{
				if (_HandleBackKeyPressed(child))
					return true;
			}

			IBackKeyHandler handler = window as IBackKeyHandler;
			if (handler != null && handler.OnBackKeyPressed())
				return true;

			return false;
		}

		/// <summary>
		/// Windows implementing IGamepadButtonHandler get the first chance, but only on the initial
		/// event (repeatCount 0); after that A confirms, B goes back and the D-pad maps onto the
		/// arrow-key logic.
		/// </summary>
		internal bool OnGamepadButton(GamepadButton button, bool isPressed, Int32 repeatCount)
		{
			Window window = _FindRootOrModal();
			if (window == null)
				return false;

			if (repeatCount == 0)
			{
				if (_HandleGamepadButton(window, button, isPressed))
					return true;
			}

			if (button == GamepadButton.A)
			{
				// Repeated A events are left unhandled so holding the button clicks only once.
				if (GuiMenu == null || repeatCount != 0)
					return false;
				return _OnConfirmSelectionKeyChanged(Keys.Enter, isPressed);
			}
			else if (button == GamepadButton.B)
			{
				// B triggers back handling only on the first press, yet release and repeats are
				// still swallowed.
				if (isPressed && repeatCount == 0)
					_HandleBackKeyPressed(window);

				return true;
			}
			else if (button == GamepadButton.DpadLeft)
			{
				return _OnDirectionalKeyChanged(Keys.Left, isPressed, repeatCount);
			}
			else if (button == GamepadButton.DpadRight)
			{
				return _OnDirectionalKeyChanged(Keys.Right, isPressed, repeatCount);
			}
			else if (button == GamepadButton.DpadUp)
			{
				return _OnDirectionalKeyChanged(Keys.Up, isPressed, repeatCount);
			}
			else if (button == GamepadButton.DpadDown)
			{
				return _OnDirectionalKeyChanged(Keys.Down, isPressed, repeatCount);
			}
			return false;
		}

		private bool _HandleGamepadButton(Window window, GamepadButton button, bool isPressed)
		{
			if (!window.IsVisible || !window.IsEnabled)
				return false;

			foreach (Window child in window.Children)
			{
				if (_HandleGamepadButton(child, button, isPressed))
					return true;
			}

			IGamepadButtonHandler handler = window as IGamepadButtonHandler;
			if (handler != null && handler.OnGamepadButton(button, isPressed))
				return true;

			return false;
		}

		/// <summary>
		/// Returns false with no active menu or a non-arrow key; a release is consumed without
		/// moving. Up is Y -1, so grid rows grow downward.
		/// </summary>
		private bool _OnDirectionalKeyChanged(Keys key, bool isPressed, Int32 repeatCount)
		{
			if (GuiMenu == null)
				return false;

			Point direction;
			if (key == Keys.Left)
				direction = new Point(-1, 0);
			else if (key == Keys.Right)
				direction = new Point(1, 0);
			else if (key == Keys.Up)
				direction = new Point(0, -1);
			else if (key == Keys.Down)
				direction = new Point(0, 1);
			else
				return false;

			if (!isPressed)
				return true;

			_MoveToDirection(GuiMenu, direction, repeatCount);
			return true;
		}

		/// <summary>
		/// Walks the stack from the top: each nested menu tries to move inside itself, and if it
		/// can't, it is counted for removal and the one below is tried. Example: stack [main, A, B]
		/// where B and A both fail gives a count of 2 and a grid search from A's cell.
		/// </summary>
		private void _MoveToDirection(IGuiMenuBase menu, Point direction, Int32 repeatCount)
		{
			int index = _nestedGuiMenus.Count - 1;
			int nestedMenusRemoveCount = 0;
			Window next = null;

			do
			{
				if (index > 0)
				{
					// Every entry above index 0 was pushed through an INestedGuiMenu cast, so this
					// cast holds.
					INestedGuiMenu nestedMenu = (INestedGuiMenu)_nestedGuiMenus[index];
					if (nestedMenu.MoveToDirection(direction, repeatCount))
					{
						next = nestedMenu.GuiMenuItem;
						break;
					}
					nestedMenusRemoveCount++;
					index--;
				}
				else
				{
					// The grid search starts from the cell that opened the nesting, not from the
					// selected leaf item inside it.
					Window element;
					if (_nestedGuiMenus.Count > 1)
						element = (Window)_nestedGuiMenus[1];
					else
						element = _guiMenuItem;
					next = _GetNextGuiMenuItem(_guiMenuItems, element, direction);
					break;
				}
			} while (true);

			if (next != null)
			{
				// Nested menus are popped only once a target is found, so a failed move at an edge
				// leaves the stack and selection as they were.
				if (nestedMenusRemoveCount > 0)
					_nestedGuiMenus.RemoveRange(_nestedGuiMenus.Count - nestedMenusRemoveCount, nestedMenusRemoveCount);

				// A nested-menu target is pushed and descended into, rather than highlighted
				// itself.
				if (next is INestedGuiMenu)
				{
					_EnterGuiMenu((INestedGuiMenu)next);
				}
				else
				{
					GuiMenuItem = next;
				}
			}
		}

		/// <summary>
		/// Enter and A act on press. The selected item is clicked if it is a ButtonBase, otherwise
		/// its first visible, enabled direct child ButtonBase is clicked; without a selected item
		/// the key is still consumed.
		/// </summary>
		private bool _OnConfirmSelectionKeyChanged(Keys key, bool isPressed)
		{
			if (GuiMenu == null)
				return false;

			if (!isPressed)
				return true;

			if (GuiMenuItem == null)
				return true;

			ButtonBase button = GuiMenuItem as ButtonBase;
			if (button == null)
			{
				foreach (var child in GuiMenuItem.Children)
				{
					if (!child.IsVisible || !child.IsEnabled)
						continue;
					button = child as ButtonBase;
					if (button != null)
						break;
				}
			}

			if (button != null)
				button.Click();

			return true;
		}

		private void _OnGamepadStateChanged(bool isConnected)
		{
			_isGamepadConnected = isConnected;

			_FindGuiMenu();
		}

		/// <summary>
		/// First scans straight along the direction, skipping empty cells until it leaves the grid;
		/// then, step by step along the direction, it fans out sideways, alternating left and right
		/// at growing distance. Example: rows [a,b,c] and [d], b at (1,0) moving down: (1,1) is
		/// empty and (1,2) is out of bounds, so the fan-out checks (2,1), which is empty, then
		/// (0,1) and returns d.
		/// </summary>
		private static Window _GetNextGuiMenuItem(Window[][] guiMenuItems, Window guiMenuItem, Point direction)
		{
			Point position = _GetCurrentGuiMenuItemPosition(guiMenuItems, guiMenuItem);

			// Straight line

			for (int i = 1; ; i++)
			{
				Point position2 = new Point(position.X + direction.X * i, position.Y + direction.Y * i);
				if (!_IsValidGuiMenuItemPosition(guiMenuItems, position2))
					break;
				Window guiMenuItem2 = _GetGuiMenuItem(guiMenuItems, position2);
				if (guiMenuItem2 != null)
					return guiMenuItem2;
			}

			// Diagonal

			Point directionLeft = new Point(direction.Y, -direction.X);
			Point directionRight = new Point(-direction.Y, direction.X);

			for (int i = 1; ; i++)
			{
				Point position2 = new Point(position.X + direction.X * i, position.Y + direction.Y * i);
				if (!_IsValidGuiMenuItemPosition(guiMenuItems, position2))
					break;
				bool valid1 = true;
				bool valid2 = true;
				for (int j = 1; valid1 | valid2; j++)
				{
					if (valid1)
					{
						Point position3 = new Point(position2.X + directionLeft.X * j, position2.Y + directionLeft.Y * j);
						if (_IsValidGuiMenuItemPosition(guiMenuItems, position3))
						{
							Window guiMenuItem2 = _GetGuiMenuItem(guiMenuItems, position3);
							if (guiMenuItem2 != null)
								return guiMenuItem2;
						}
						else
							valid1 = false;
					}
					if (valid2)
					{
						Point position3 = new Point(position2.X + directionRight.X * j, position2.Y + directionRight.Y * j);
						if (_IsValidGuiMenuItemPosition(guiMenuItems, position3))
						{
							Window guiMenuItem2 = _GetGuiMenuItem(guiMenuItems, position3);
							if (guiMenuItem2 != null)
								return guiMenuItem2;
						}
						else
							valid2 = false;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// An item missing from the grid yields (0,0), so the search then starts from the top-left
		/// cell.
		/// </summary>
		private static Point _GetCurrentGuiMenuItemPosition(Window[][] guiMenuItems, Window guiMenuItem)
		{
			for (int y = 0; y < guiMenuItems.Length; y++)
			{
				var row = guiMenuItems[y];
				for (int x = 0; x < row.Length; x++)
				{
					if (row[x] == guiMenuItem)
						return new Point(x, y);
				}
			}
			return Point.Zero;
		}

		private static Boolean _IsValidGuiMenuItemPosition(Window[][] guiMenuItems, Point position)
		{
			if (position.X < 0 || position.Y < 0)
				return false;
			if (position.Y >= guiMenuItems.Length)
				return false;
			// Bounds use the widest row, so cells past a short row's end count as valid here and
			// are treated as empty by _GetGuiMenuItem.
			int maxWidth = guiMenuItems.Max(arr => arr.Length);
			if (position.X >= maxWidth)
				return false;
			return true;
		}

		/// <summary>
		/// Expects a position already checked by _IsValidGuiMenuItemPosition; columns past the
		/// row's end, null cells and hidden or disabled items all count as empty.
		/// </summary>
		private static Window _GetGuiMenuItem(Window[][] guiMenuItems, Point position)
		{
			var row = guiMenuItems[position.Y];
			if (position.X >= row.Length)
				return null;
			var guiMenuItem = guiMenuItems[position.Y][position.X];
			if (guiMenuItem == null)
				return null;
			if (guiMenuItem.IsVisible && guiMenuItem.IsEnabled)
				return guiMenuItem;
			return null;
		}

		internal void OnWindowShown(Window window)
		{
			_FindGuiMenu();
		}

		internal void OnWindowHidden(Window window)
		{
			// Clearing the stack first makes sure that a menu found again is entered afresh
			// instead of being skipped as unchanged.
			if (GuiMenu == window)
				_SetMainGuiMenu(null);

			_FindGuiMenu();
		}

		/// <summary>
		/// Returns early when the menu is already at the bottom of the stack, which keeps the
		/// current selection across repeated lookups.
		/// </summary>
		private void _SetMainGuiMenu(IGuiMenuBase menu)
		{
			if ((_nestedGuiMenus.Count != 0 ? _nestedGuiMenus[0] : null) == menu)
				return;

			_nestedGuiMenus.Clear();

			if (menu == null)
			{
				_guiMenuItems = null;
				GuiMenuItem = null;
				return;
			}

			_EnterGuiMenu(menu);
		}

		private void _EnterGuiMenu(IGuiMenuBase menu)
		{
			// The grid comes only from the first menu pushed, which must be an IGuiMenu; nested
			// menus move through their own MoveToDirection.
			if (_nestedGuiMenus.Count == 0)
				_guiMenuItems = ((IGuiMenu)menu).GuiMenuItems;

			_nestedGuiMenus.Add(menu);

			Window guiMenuItem = menu.GuiMenuItem;
			// Descends while the selected item is itself a nested menu, so the highlight ends on a
			// non-menu item.
			if (guiMenuItem is INestedGuiMenu)
			{
				_EnterGuiMenu((INestedGuiMenu)guiMenuItem);
			}
			else
			{
				GuiMenuItem = guiMenuItem;
			}
		}

		private void _FindGuiMenu()
		{
			// Menu navigation is active only on Windows or with a gamepad connected; otherwise any
			// menu is cleared.
			if (Platform.IsWindows || _isGamepadConnected)
			{
				Window rootWindow = _FindRootOrModal();
				if (rootWindow != null)
				{
					IGuiMenu menu = _FindGuiMenu(rootWindow);
					_SetMainGuiMenu(menu);
					return;
				}
			}

			_SetMainGuiMenu(null);
		}

		/// <summary>
		/// Children come first, so a menu deeper in the tree takes priority over one of its
		/// ancestors.
		/// </summary>
		private IGuiMenu _FindGuiMenu(Window window)
		{
			if (!window.IsVisible || !window.IsEnabled)
				return null;

			foreach (Window child in window.Children)
			{
				var childResult = _FindGuiMenu(child);
				if (childResult != null)
					return childResult;
			}

			return window as IGuiMenu;
		}

		internal void Update(GameTime gameTime)
		{
			// Runs every frame so the highlight follows items that move.
			_UpdateGuiMenuItemPosition();
		}

		private void _UpdateGuiMenuItemPosition()
		{
			if (_guiMenuItem == null)
				return;
			// A detached item (no Parent) is replaced by the active menu's current item before
			// positioning.
			if (_guiMenuItem.Parent == null)
			{
				_ResetGuiMenuItem();
				if (_guiMenuItem == null)
					return;
			}
			// Centers the highlight on the item by converting the item's center into world
			// coordinates through its parent.
			_currentGuiItemSprite.Position = _guiMenuItem.Parent.GetWorldPoint(_guiMenuItem.Position + _guiMenuItem.Size / 2);
			_currentGuiItemSprite.IsVisible = _guiMenuItem.IsVisible;
		}

		/// <summary>
		/// Falls back to whatever item the active menu reports, which may be null and then hides
		/// the highlight.
		/// </summary>
		private void _ResetGuiMenuItem()
		{
			if (GuiMenu == null)
			{
				GuiMenuItem = null;
				return;
			}
			GuiMenuItem = GuiMenu.GuiMenuItem;
		}
	}
}
