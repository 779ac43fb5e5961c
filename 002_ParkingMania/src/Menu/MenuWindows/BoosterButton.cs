/*
 * Booster toggle button that shows an icon and one of three corner badges, driven by the shared
 * Booster record fetched from BoosterService. Clicks flip the booster's IsActive flag while stock
 * remains and raise EmptyBoosterClicked otherwise. Change notifications for the same record from
 * the service refresh the badges. Dispose detaches the button from the service's BoosterChanged
 * event.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	public class BoosterButton : Button, IDisposable
	{
		private readonly Button _amount;
		private readonly Image _incImage;
		private readonly Image _activeImage;
		private readonly Booster _booster;
		private float _iconScaleFactor = 1.0f;

		public event Action EmptyBoosterClicked = () => { };


		public BoosterButton(BoosterType type)
		{
			NormalImage = GE.AtlasManager["menu/but_boost"];

			_booster = BoosterService.Instance.GetBooster(type);

			// All three badges share this spot, 8 px left of the right edge and 14 px down, so
			// _Setup must show only one of them at a time.
			var dx = -8.0f;
			var dy = 14.0f;

			_amount = new Button("menu/label_red", "menu/label_red", _booster.Amount.ToString(), MenuPresets.Font23, "");
			_amount.SetPosition(Width + dx, dy, WindowHAlign.Center, WindowVAlign.Center);

			_incImage = new Image("menu/label_blue", "");
			_incImage.SetPosition(Width + dx, dy, WindowHAlign.Center, WindowVAlign.Center);

			_activeImage = new Image("menu/label_use", "");
			_activeImage.SetPosition(Width + dx, dy, WindowHAlign.Center, WindowVAlign.Center);

			// _GetBoosterImageName may set _iconScaleFactor (0.7 for GoldenCar), so the scale is
			// read only after this call.
			var icon = new Image(_GetBoosterImageName(type), "");
			icon.Scale = _iconScaleFactor;
			icon.SetPosition(Size / 2.0f, WindowHAlign.Center, WindowVAlign.Center);

			AddChild(icon);
			AddChild(_amount);
			AddChild(_incImage);
			AddChild(_activeImage);

			_Setup();

			Clicked += _OnClicked;
			BoosterService.Instance.BoosterChanged += _OnBoosterChanged;
		}

		public void Dispose()
		{
			BoosterService.Instance.BoosterChanged -= _OnBoosterChanged;
		}

		public void SetActive(bool active)
		{
			_booster.IsActive = active;
			_Setup();
		}

		private void _OnClicked(ButtonBase b)
		{
			// With no stock the flag is left untouched and the owner decides what to offer through
			// EmptyBoosterClicked.
			if (_booster.Amount > 0)
			{
				_booster.IsActive = !_booster.IsActive;
				_Setup();
			}
			else
			{
				EmptyBoosterClicked();
			}
		}

		private void _OnBoosterChanged(Booster b)
		{
			if (_booster == b)
				_Setup();
		}

		/// <summary>
		/// Exactly one badge ends up visible: not usable shows the blue badge, usable and active
		/// shows the use badge, and usable but inactive shows the amount.
		/// </summary>
		private void _Setup()
		{
			_amount.Text = _booster.Amount.ToString();

			var hasAmount = _booster.CanUse;
			var isActive = _booster.IsActive;
			_amount.IsVisible = hasAmount && !isActive;
			_incImage.IsVisible = !hasAmount;
			_activeImage.IsVisible = hasAmount && isActive;
		}

		private string _GetBoosterImageName(BoosterType type)
		{
			switch (type)
			{
				case BoosterType.ExtraLives:
				case BoosterType.Repair:
					return "menu/booster_treelife";
				case BoosterType.GoldenCar:
					_iconScaleFactor = 0.7f;
					return "common/icon_goldcar";
				case BoosterType.MagGlass:
					return "menu/booster_glass";
				default:
					// Any other booster type has no icon, so construction fails.
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}
	}
}
