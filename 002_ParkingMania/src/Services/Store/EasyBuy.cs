/*
 * Offers a coin pack when the player is short of coins: it picks the first listed coin pack that
 * covers the shortfall and shows a localized alert with the shortfall, the pack size and the price
 * if known. The chosen pack is kept in a static field, so the alert's OK or Cancel handler can
 * report it through EasyBuyAccepted after removing both handlers.
 */
using System.Text;
using static Ixrivan.Engine.GE;
using ParkingMania.Services.Data;
using static ParkingMania.Services.GameContent.GCS;

namespace ParkingMania.Services.Store
{
	class EasyBuy
	{
		static ProductId _iapToBuy = ProductId.CoinPack1;

		public delegate void EasyBuyAcceptionHandler(bool isAccepted, ProductId iapToBuy);

		public static event EasyBuyAcceptionHandler EasyBuyAccepted = delegate { };

		public static void RequestBuyClosestMoneyIap(int currentMoney, int targetMoney)
		{
			System.Console.WriteLine("EasyBuy.RequestBuyClosestMoneyIap currentMoney={0} targetMoney={1}", currentMoney, targetMoney);

			int needMoney = targetMoney - currentMoney;
			int iapMoneyAmount = 0;
			// Packs are scanned in stored order, and the loop stops at the first whose coins cover
			// the shortfall; if none does, the last pack scanned stays chosen. For example, a
			// shortfall of 150000 with packs of 100000 and 200000 selects the second.
			foreach (var iapId in DataService.Instance.Store.CoinpackInAppsIds)
			{
				var iap = StoreService.Instance.GetInAppById(iapId) as InAppCoinPack;
				_iapToBuy = iapId;
				iapMoneyAmount = iap.CoinsAmount;
				if (iapMoneyAmount >= needMoney) break;
			}

			var price = StoreService.Instance.GetPriceString(_iapToBuy);

			var strNeedMoney = DataService.GetSeparatedString(needMoney);
			var strIapMoneyAmount = DataService.GetSeparatedString(iapMoneyAmount);

			string text = "";
			// "Buy" is the PriceString an InApp holds until a real price arrives, so in that case
			// the alert leaves the price out.
			if (price != null && price != "Buy")
			{
				var final = new StringBuilder();
				var label = LocalizationService.GetTranslation("You need {0} more coins to purchase this. Earn more coins by completing levels or you can buy {1} coins for {2}?");
				text = final.AppendFormat(label, strNeedMoney, strIapMoneyAmount, price).ToString();
			}
			else
			{
				var final = new StringBuilder();
				var label = LocalizationService.GetTranslation("You need {0} more coins to purchase this. Earn more coins by completing levels or you can buy {1} coins?");
				text = final.AppendFormat(label, strNeedMoney, strIapMoneyAmount).ToString();
			}

			PlatformCommandsService.Instance.AlertOKClicked += AlertOKClicked;
			PlatformCommandsService.Instance.AlertCancelClicked += AlertCancelClicked;
			PlatformCommandsService.Instance.ShowAlert(text, true, "Buy", "Cancel");
		}

		static void AlertOKClicked()
		{
			PlatformCommandsService.Instance.AlertOKClicked -= AlertOKClicked;
			PlatformCommandsService.Instance.AlertCancelClicked -= AlertCancelClicked;
			EasyBuyAccepted(true, _iapToBuy);
		}

		static void AlertCancelClicked()
		{
			PlatformCommandsService.Instance.AlertOKClicked -= AlertOKClicked;
			PlatformCommandsService.Instance.AlertCancelClicked -= AlertCancelClicked;
			EasyBuyAccepted(false, _iapToBuy);
		}
	}
}
