using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.Blockers;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Store
{
	/// <summary>
	/// The game's shop. Real-money products (the InAppFactory catalogue) are bought through the
	/// platform store chosen as Version says: Google Play gives StoreAndroid, Samsung gives
	/// StoreSamsung. Local products (lives, the magnifying glass use, extra cars) are paid with
	/// coins from MoneyService. Nothing is granted unless the store reports the item as purchased,
	/// or the coins were paid.
	/// </summary>
	public class StoreService : GameComponent
	{
		// Placeholders in the style of the other keys of the project; the real values come with a
		// store build.
		const string GPLAY_APP_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		const string GPLAY_DEVELOPER_PAYLOAD_PREFIX = "parkingmania";
		const string SAMSUNG_ITEM_GROUP_ID = "YOUR_SAMSUNG_ITEM_GROUP_ID";

		public static StoreService Instance { get; private set; }

		/// <summary>
		/// A product was bought (or restored) and its InApp has granted it.
		/// </summary>
		public event Action<ProductId> PurchaseReceived = id => { };

		/// <summary>
		/// The store sent the local price of a product.
		/// </summary>
		public event Action<ProductInfo> ProductInfoReceived = info => { };

		public event Action<StoreError> OnTransactionFailed = error => { };

		private IStore _store;
		private IBlocker _blocker;
		private readonly List<InApp> _inApps;
		private readonly List<InApp> _localInApps = new List<InApp>();
		private InApp3Lifes _threeLives;
		private InAppMagGlassLocal _magGlassLocal;
		/// <summary>
		/// Shop product ids of the payments started and not finished yet.
		/// </summary>
		private readonly List<string> _pendingPayments = new List<string>();
		/// <summary>
		/// Shop product ids that the store reported as purchased during a pending payment.
		/// </summary>
		private readonly List<string> _purchasedPayments = new List<string>();
		private bool _isRestoring;

		public StoreService(Game game) : base(game)
		{
			// The component needs no per-frame update.
			Enabled = false;
			Instance = this;

			// The catalogue is ready from the start, because other services look products up
			// while they initialize (StoreData checks the Alt coin packs).
			_inApps = InAppFactory.InApps();
		}

		public override void Initialize()
		{
			base.Initialize();

			// The coin-priced products read the game config, which Fuse has by now.
			_localInApps.Add(new InAppLife(ProductId.Life, ""));
			_threeLives = new InApp3Lifes(ProductId.ThreeLives, "", 0);
			_localInApps.Add(_threeLives);
			_magGlassLocal = new InAppMagGlassLocal(ProductId.MagnifyingGlassLocal, "", 0);
			_localInApps.Add(_magGlassLocal);
			_localInApps.Add(new InAppExtraCar(ProductId.ExtraCar, ""));

			Fuse.Instance.GameConfigChanged += _OnGameConfigChanged;
			_OnGameConfigChanged(Fuse.Instance.GameConfig);

			_SetStore(_CreateStore());
			RequestPrices();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (Fuse.Instance != null)
				{
					Fuse.Instance.GameConfigChanged -= _OnGameConfigChanged;
				}
				_SetStore(null);
				SetBlocker(null);
				foreach (var inApp in _inApps.Concat(_localInApps))
				{
					inApp.Dispose();
				}
				Instance = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The store as the build says. StoreFake is never chosen here: only a test sets it,
		/// through SetStore.
		/// </summary>
		private IStore _CreateStore()
		{
			if (Platform.IsAndroid)
			{
				switch (Version.AndroidStore)
				{
					case AndroidStore.GPlay:
						// The payload check of the billing library stays on.
						return new StoreAndroid(GPLAY_APP_PUBLIC_KEY, GPLAY_DEVELOPER_PAYLOAD_PREFIX, false);
					case AndroidStore.Samsung:
						return new StoreSamsung(SAMSUNG_ITEM_GROUP_ID);
				}
			}
			// No store for this platform: nothing can be bought with money.
			return null;
		}

		/// <summary>
		/// For tests only (e.g. a StoreFake); the game never calls it. Replaces the platform store.
		/// </summary>
		internal void SetStore(IStore store)
		{
			_SetStore(store);
		}

		private void _SetStore(IStore store)
		{
			if (_store != null)
			{
				_store.ItemPurchased -= _OnItemPurchased;
				_store.PaymentFinished -= _OnPaymentFinished;
				_store.ProductInfoReceived -= _OnProductInfoReceived;
				_store.RestorePurchasesFinished -= _OnRestorePurchasesFinished;
				_store.CancelRequestPrices();
				_store.Dispose();
			}

			_store = store;
			// Payments and restores of the old store will not be answered any more.
			if (_pendingPayments.Count > 0 || _isRestoring)
			{
				_Unblock();
			}
			_pendingPayments.Clear();
			_purchasedPayments.Clear();
			_isRestoring = false;

			if (_store != null)
			{
				_store.ItemPurchased += _OnItemPurchased;
				_store.PaymentFinished += _OnPaymentFinished;
				_store.ProductInfoReceived += _OnProductInfoReceived;
				_store.RestorePurchasesFinished += _OnRestorePurchasesFinished;
			}
		}

		/// <summary>
		/// The blocker is shown while a payment or a restore runs. The player may remove it after
		/// its waiting time; the payment is then taken as cancelled, and a purchase the store
		/// reports later is still granted.
		/// </summary>
		public void SetBlocker(IBlocker blocker)
		{
			if (_blocker != null)
			{
				_blocker.BlockRemovedManually -= _OnBlockRemovedManually;
				_blocker.Unblock();
			}

			_blocker = blocker;

			if (_blocker != null)
			{
				_blocker.BlockRemovedManually += _OnBlockRemovedManually;
			}
		}

		#region Products

		public InApp GetInAppById(ProductId id)
		{
			return _inApps.FirstOrDefault(inApp => inApp.ProductId == id);
		}

		public InApp GetLocalInAppById(ProductId id)
		{
			return _localInApps.FirstOrDefault(inApp => inApp.ProductId == id);
		}

		/// <summary>
		/// The store's formatted price for a shop product ("Buy" until it arrives), or the coin
		/// price of a local product. Empty for a product this build does not sell.
		/// </summary>
		public string GetPriceString(ProductId id)
		{
			var inApp = GetInAppById(id);
			if (inApp != null)
			{
				return inApp.PriceString;
			}

			var localInApp = GetLocalInAppById(id);
			if (localInApp != null)
			{
				return DataService.GetSeparatedString(localInApp.Price);
			}

			return "";
		}

		private InApp _GetInAppByShopProductId(string shopProductId)
		{
			return _inApps.FirstOrDefault(inApp => inApp.ShopProductId == shopProductId);
		}

		private void _OnGameConfigChanged(IDictionary<Fuse.GameConfigParam, string> config)
		{
			// Three lives are the "continue after fail" offer.
			float threeLivesPrice = Fuse.Instance.GetFloat(Fuse.GameConfigParam.purchase_cost_continue_after_fail);
			_threeLives.Price = threeLivesPrice;
			_threeLives.PriceString = DataService.GetSeparatedString(threeLivesPrice);

			float magGlassPrice = Fuse.Instance.GetFloat(Fuse.GameConfigParam.purchase_cost_mglass_base);
			_magGlassLocal.Price = magGlassPrice;
			_magGlassLocal.PriceString = DataService.GetSeparatedString(magGlassPrice);
		}

		#endregion

		#region Prices

		public void RequestPrices()
		{
			if (_store == null)
			{
				return;
			}

			var ids = _inApps.Select(inApp => inApp.ShopProductId).ToArray();
			var consumableTypes = _inApps.Select(inApp => inApp.IsConsumable).ToArray();
			_store.RequestPrices(ids, consumableTypes);
		}

		private void _OnProductInfoReceived(string shopProductId, string price)
		{
			var inApp = _GetInAppByShopProductId(shopProductId);
			if (inApp == null)
			{
				Trace.WriteLine("[STORE] price for an unknown product " + shopProductId);
				return;
			}

			inApp.PriceString = price;
			ProductInfoReceived(new ProductInfo
			{
				ProductId = inApp.ProductId,
				ShopProductId = inApp.ShopProductId,
				Price = inApp.Price,
				FormattedPriceString = price,
			});
		}

		#endregion

		#region Payments

		/// <summary>
		/// Buys a real-money product through the store. The result comes as PurchaseReceived or
		/// OnTransactionFailed.
		/// </summary>
		public void RequestPayment(ProductId id)
		{
			var inApp = GetInAppById(id);
			if (inApp == null || _store == null)
			{
				Trace.WriteLine("[STORE] RequestPayment: product not available " + id);
				OnTransactionFailed(StoreError.ProductNotAvailable);
				return;
			}

			if (!_store.CanMakePayments())
			{
				Trace.WriteLine("[STORE] RequestPayment: payments not allowed");
				OnTransactionFailed(StoreError.PaymentNotAllowed);
				return;
			}

			Trace.WriteLine("[STORE] RequestPayment " + inApp);
			_pendingPayments.Add(inApp.ShopProductId);
			_Block();
			_store.RequestPayment(inApp.ShopProductId);
		}

		/// <summary>
		/// Buys a local product with coins: the price is taken from the player's money, then the
		/// product is granted.
		/// </summary>
		public void RequestLocalPayment(ProductId id)
		{
			var inApp = GetLocalInAppById(id);
			if (inApp == null)
			{
				Trace.WriteLine("[STORE] RequestLocalPayment: product not available " + id);
				OnTransactionFailed(StoreError.ProductNotAvailable);
				return;
			}

			int price = (int)inApp.Price;
			if (MoneyService.Instance.CurrentMoney < price)
			{
				Trace.WriteLine("[STORE] RequestLocalPayment: not enough coins for " + id);
				OnTransactionFailed(StoreError.NotEnoughInGameCurrency);
				return;
			}

			MoneyService.Instance.DecMoney(price);
			_GrantPurchase(inApp);
		}

		/// <summary>
		/// Grants a shop product that the game gives away (the Samsung free coin pack) without a
		/// store payment.
		/// </summary>
		public void RequestPaymentForFree(ProductId id)
		{
			var inApp = GetInAppById(id);
			if (inApp == null)
			{
				Trace.WriteLine("[STORE] RequestPaymentForFree: product not available " + id);
				OnTransactionFailed(StoreError.ProductNotAvailable);
				return;
			}

			_GrantPurchase(inApp);
		}

		public bool CanRestorePurchases()
		{
			return _store != null && _store.CanRestorePurchases();
		}

		public void RestorePurchases()
		{
			if (!CanRestorePurchases())
			{
				return;
			}

			_isRestoring = true;
			_Block();
			_store.RestorePurchases();
		}

		private void _OnItemPurchased(string shopProductId)
		{
			var inApp = _GetInAppByShopProductId(shopProductId);
			if (inApp == null)
			{
				Trace.WriteLine("[STORE] purchase of an unknown product " + shopProductId);
				return;
			}

			if (_pendingPayments.Contains(shopProductId))
			{
				_purchasedPayments.Add(shopProductId);
			}
			_GrantPurchase(inApp);
		}

		/// <summary>
		/// Ends one pending payment; without an ItemPurchased before it, the payment did not go
		/// through.
		/// </summary>
		private void _OnPaymentFinished(string shopProductId)
		{
			if (!_pendingPayments.Remove(shopProductId))
			{
				return;
			}

			if (_pendingPayments.Count == 0 && !_isRestoring)
			{
				_Unblock();
			}

			if (!_purchasedPayments.Remove(shopProductId))
			{
				Trace.WriteLine("[STORE] payment finished without a purchase " + shopProductId);
				OnTransactionFailed(StoreError.PaymentCancelled);
			}
		}

		private void _OnRestorePurchasesFinished()
		{
			_isRestoring = false;
			if (_pendingPayments.Count == 0)
			{
				_Unblock();
			}
		}

		private void _GrantPurchase(InApp inApp)
		{
			Trace.WriteLine("[STORE] purchase received " + inApp);
			inApp.PurchaseSuccessful();
			DataService.Instance.SaveUserData("Purchase " + inApp.ProductId);
			DataService.Instance.RaiseDataChanged();
			PurchaseReceived(inApp.ProductId);
		}

		#endregion

		#region Blocker

		private void _Block()
		{
			if (_blocker != null)
			{
				_blocker.Block();
			}
		}

		private void _Unblock()
		{
			if (_blocker != null)
			{
				_blocker.Unblock();
			}
		}

		/// <summary>
		/// The player stopped waiting: every pending payment counts as cancelled from here on.
		/// </summary>
		private void _OnBlockRemovedManually()
		{
			_Unblock();
			bool hadPayments = _pendingPayments.Count > 0;
			_pendingPayments.Clear();
			_purchasedPayments.Clear();
			_isRestoring = false;
			if (hadPayments)
			{
				OnTransactionFailed(StoreError.PaymentCancelled);
			}
		}

		#endregion
	}
}
