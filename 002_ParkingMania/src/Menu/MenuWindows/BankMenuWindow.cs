/*
 * A bank screen with four coin-pack buttons. Each button's Tag indexes both the store's
 * CoinpackInAppsIds and _bankBuyButtons, and from left to right the tags run 0 to 3. A click
 * requests a store payment for that product. The exception is the pack at FreePackIndex: while the
 * free 500k offer is redeemable, clicking it redeems the offer instead. Price labels are refreshed
 * in the constructor, on every show, and on every product-info event from the store service. The
 * handler for that event is subscribed in OnLoad and removed in OnUnload, which also drops the
 * children and the button list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
	public class BankMenuWindow : MenuWindow, IDisposable
	{
		List<BankCoinpackButton> _bankBuyButtons;

		BankButton _bankBtn;
		const int FreePackIndex = 2;
		bool _isFree500k;

		public BankMenuWindow() : base("bankMenu")
		{
			_bankBuyButtons = new List<BankCoinpackButton>();

			var rootContainer = new Window();
			rootContainer.Size = Size = PlatformPreferences.MenuSize;
			AddChild(rootContainer);

			var levelsBg = new TileWindow("menu/menu_levels_bg");
			levelsBg.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
			levelsBg.RenderNode.IsVisibleInParentWindowRect = true;
			rootContainer.AddChild(levelsBg);

			var tilesUp = new TileWindow("menu/menu_background_tile_up");
			rootContainer.AddChild(tilesUp);

			var backButton = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
			// Centres a 960-wide column inside the menu. For example, a MenuWidth of 1280 puts the
			// back button at x = 160.
			backButton.Position = new Vector2((float)(PlatformPreferences.MenuWidth - 960) / 2, 0);
			backButton.Clicked += _BackButtonClicked;
			rootContainer.AddChild(backButton);

			var caption = new Label("supafont_48.fnt", "Bank");
			caption.SetPosition(new Vector2(
						backButton.Right + 30, backButton.Bottom - backButton.Height / 2),
						WindowHAlign.Left, WindowVAlign.Center);
			caption.Color = Color.Black;
			rootContainer.AddChild(caption);

			// Bank button
			_bankBtn = new BankButton(true);
			// Right-aligns the bank button 10 units inside that same 960 column, at 20 from the
			// top.
			_bankBtn.Position = new Vector2(PlatformPreferences.MenuWidth - (float)(PlatformPreferences.MenuWidth - 960) / 2 - _bankBtn.Size.X - 10, 20);
			rootContainer.AddChild(_bankBtn);
			
			var centerPack = new BankCoinpackButton("moneypack3Btn", "menu/moneypack3");
			// The centre pack starts 5 right of the middle. Its Y is (MenuHeight - bgHeight)/2 +
			// bgHeight - packHeight/2; for example, 640, 300 and 200 give 170 + 300 - 100 = 370.
			centerPack.Position = new Vector2(PlatformPreferences.HalfMenuWidth + 5,
			                                  (PlatformPreferences.MenuHeight - levelsBg.Height)/2 + levelsBg.Height - centerPack.Size.Y/2);
			centerPack.Tag = FreePackIndex;
			centerPack.Clicked += _OnMoneyPackClicked;
			rootContainer.AddChild(centerPack);
			
			var leftPack = new BankCoinpackButton("moneypack2Btn", "menu/moneypack2");
			leftPack.Position = new Vector2(centerPack.Position.X - leftPack.Size.X - 10, centerPack.Position.Y);
			leftPack.Tag = 1;
			leftPack.Clicked += _OnMoneyPackClicked;
			rootContainer.AddChild(leftPack);
			
			var rightPack = new BankCoinpackButton("moneypack4Btn", "menu/moneypack4");
			// The right pack steps by its own width plus a 10 gap, just as the left packs step by
			// theirs.
			rightPack.Position = new Vector2(centerPack.Position.X + rightPack.Size.X + 10, centerPack.Position.Y);
			rightPack.Tag = 3;
			rightPack.Clicked += _OnMoneyPackClicked;
			rootContainer.AddChild(rightPack);
			
			var leftLeftPack = new BankCoinpackButton("moneypack1Btn", "menu/moneypack1");
			leftLeftPack.Position = new Vector2(leftPack.Position.X - leftLeftPack.Size.X - 10, centerPack.Position.Y);
			leftLeftPack.Tag = 0;
			leftLeftPack.Clicked += _OnMoneyPackClicked;
			rootContainer.AddChild(leftLeftPack);

			// The buttons are added in Tag order, so _bankBuyButtons[i] pairs with the i-th
			// product id in _UpdatePrices.
			_bankBuyButtons.Add(leftLeftPack);
			_bankBuyButtons.Add(leftPack);
			_bankBuyButtons.Add(centerPack);
			_bankBuyButtons.Add(rightPack);
			
			// _isFree500k is still false at this point, so the constructor's pass shows the paid
			// price for the centre pack. The flag is first read in _OnShown.
			MoneyService.Instance.CheckFree500k();
			
			_UpdatePrices();
			
			// The window starts hidden, and the Shown handler re-reads the free-offer flag before
			// each display.
			IsVisible = false;
			Shown += _OnShown;
		}

		public void Dispose()
		{
			// Only the bank button is disposed here.
			_bankBtn.Dispose();
		}

		public override bool OnLoad()
		{
			StoreService.Instance.ProductInfoReceived += _ProductInfoReceived;
			
			return true;
		}

		public override void OnUnload()
		{
			StoreService.Instance.ProductInfoReceived -= _ProductInfoReceived;
			ClearChildren();
			_bankBuyButtons.Clear();
			_bankBuyButtons = null;
		}
		
		void _OnShown(Window window)
		{
			_isFree500k = MoneyService.Instance.CanRedeemFree500k;
			_UpdatePrices();
		}

		public override void OnUpdate(GameTime gameTime)
		{
		}

		void _BackButtonClicked(Window window)
		{
			RaiseBackMenuButtonClicked();
		}

		void _OnMoneyPackClicked(Window window)
		{
			int index = (int)window.Tag;
			// After redeeming, the flag is re-read and the prices redrawn, so the centre label
			// follows whatever the money service now reports instead of staying at "Free".
			if (index == FreePackIndex && _isFree500k)
			{
				MoneyService.Instance.RedeemFree500k();
				_isFree500k = MoneyService.Instance.CanRedeemFree500k;
				_UpdatePrices();
				return;
			}
			
			// Any other click maps the boxed int Tag to the product id at that position.
			var productId = DataService.Instance.Store.CoinpackInAppsIds.ElementAt(index);
			StoreService.Instance.RequestPayment(productId);
		}

		void _ProductInfoReceived(ProductInfo info)
		{
			_UpdatePrices();
		}

		void _UpdatePrices()
		{
			int i = 0;
			foreach (var coinPackId in DataService.Instance.Store.CoinpackInAppsIds)
			{
				var coinPack = (StoreService.Instance.GetInAppById(coinPackId) as InAppCoinPack);

				string priceString;
				// The centre slot shows "Free" while the offer is redeemable. Otherwise every slot
				// shows the store's price string, and each slot takes its coin amount from the
				// store either way.
				if (i == FreePackIndex && _isFree500k)
				{
					priceString = "Free";
				}
				else
				{
					priceString = coinPack.PriceString;
				}
				_bankBuyButtons[i].UpdateData(priceString, coinPack.CoinsAmount);
				
				i++;
			}
		}

		public override Window[][] GuiMenuItems
		{
			get
			{
				// Gamepad navigation gets one row holding the four packs in left-to-right order.
				return new[] {_bankBuyButtons.ToArray()};
			}
		}

		public override Window GuiMenuItem
		{
			get
			{
				// The leftmost pack is returned.
				return _bankBuyButtons[0];
			}
		}

	}
}
