/*
 * Game component holding the coin balance, reachable through a static Instance. IncMoney and
 * DecMoney change the balance and raise events. On Android builds for the Samsung store, it asks a
 * server once per session whether the device can redeem a free coin pack. RedeemFree500k then
 * marks that offer used and requests a free payment. The constructor loads saved state at once.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using System.Diagnostics;
using ParkingMania.Services.SaveGame;
using System;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;
using Ixrivan.Engine;
using ParkingMania.Network;
using System.Net.Http;
using ParkingMania.Services.Facebook;
using System.Collections.Generic;

namespace ParkingMania.Services {
	public sealed class MoneyService : GameComponent, ISaveable {
		/// <summary>
		/// Set in the constructor and cleared on dispose.
		/// </summary>
		public static MoneyService Instance { get; private set; }

		int _currentMoney = 0;
		/// <summary>
		/// Stays Unknown until a load or a server answer sets it; only Unknown allows a server
		/// check.
		/// </summary>
		eFree500kStatus _free500kStatus = eFree500kStatus.Unknown;
		enum eFree500kStatus {
			Unknown,
			Available,
			Used
		}
		CancellationTokenSource _ctsFree500kCheck = null;
		/// <summary>
		/// Set before the request is sent, so a failed check is not retried in the same session.
		/// </summary>
		bool _didCheckFree500k = false;
		/// <summary>
		/// Lets CheckFree500k skip starting a new check while one is still running.
		/// </summary>
		Task _checkFree500kTask = null;


		public delegate void MoneyCallback(int newTotalAmount, int delta);
		public event MoneyCallback MoneyAdded = delegate { };
		public event MoneyCallback MoneyRemoved = delegate { };
		/// <summary>
		/// Raised after MoneyAdded or MoneyRemoved with the same amount; removals pass the amount
		/// as given, not negated.
		/// </summary>
		public event MoneyCallback MoneyChanged = delegate { };
		

		public int CurrentMoney {
			get {
				return _currentMoney;
			}
		}
		public string CurrentMoneyString {
			get {
				return DataService.GetSeparatedString(CurrentMoney);
			}
		}

		public MoneyService(Game game)
			: base(game) {

			Instance = this;

			// Disabled, so the component gets no Update calls.
			Enabled = false;
			OnLoad(SaveGameLoaders.Default);
		}

		public override void Initialize() {
			base.Initialize();
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				_CancelHttpRequests();

				Instance = null;
			}
			base.Dispose(disposing);
		}

		#region URL's

		/// <summary>
		/// Taken by ref so that the field itself is cleared after cancelling.
		/// </summary>
		void _CancelHttpRequest(ref CancellationTokenSource cts) {
			if(cts != null) {
				cts.Cancel();
				cts = null;
			}
		}
		void _CancelHttpRequests() {
			_CancelHttpRequest(ref _ctsFree500kCheck);
		}

		string UrlPrefix {
			get {
				return FbSync.UrlPrefix;
			}
		}
		string Free500kCheckUrl {
			get {
				return UrlPrefix + "/free500k";
			}
		}

		#endregion

		#region ISaveable implementation

		public void OnLoad(ILoader loader) {
			// Missing data starts the balance at 0.
			loader.LoadItem("money.current_acc", out _currentMoney, 0);

			int tmpFree500kStatus;
			loader.LoadItem("store.free500k_status", out tmpFree500kStatus, (int)eFree500kStatus.Unknown);
			// The status is stored as an int and cast back to the enum.
			_free500kStatus = (eFree500kStatus)tmpFree500kStatus;
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer) {
			// The balance goes to the server saver, while the offer status is kept only locally.
			saverServer.SaveItem("money.current_acc", _currentMoney);

			saverLocal.SaveItem("store.free500k_status", (int)_free500kStatus);
		}

		#endregion

		/// <summary>
		/// No range check is made; the amount is added as given.
		/// </summary>
		public void IncMoney(int amount) {
			_currentMoney += amount;
			MoneyAdded(CurrentMoney, amount);
			MoneyChanged(CurrentMoney, amount);
		}
		public void DecMoney(int amount) {
			_currentMoney -= amount;
			MoneyRemoved(CurrentMoney, amount);
			MoneyChanged(CurrentMoney, amount);
			// A decrease triggers a save of user data, but an increase does not.
			DataService.Instance.SaveUserData("DecMoney " + amount);
		}

		public void CheckFree500k() {
			if(_checkFree500kTask == null || _checkFree500kTask.IsCompleted) {
				_checkFree500kTask = _CheckFree500k();
			}
		}
		/// <summary>
		/// The while(true) only gives early exits through break; the body runs at most once per
		/// call.
		/// </summary>
		async Task _CheckFree500k() {
			while(true) {
				if (!SaveGameService.Instance.IsLoaded) {
					// wczytaj save gdy juz bedzie
					break;
				}
				if(_free500kStatus != eFree500kStatus.Unknown || _didCheckFree500k || !Platform.IsAndroid || Version.AndroidStore != AndroidStore.Samsung) {
					// nie dzialaj gdy juz wiemy, lub juz sprawdzalismy w tej sesji, lub nie jestesmy na Samsung Store
					break;
				}
				string deviceId;
				if(!FbSync.Instance.GetDeviceId(out deviceId)) {
					// wczytaj uid gdy bedzie
					break;
				}

				_didCheckFree500k = true;
				// Kept in a field so Dispose can cancel the request.
				_ctsFree500kCheck = new CancellationTokenSource();

				HttpSendResult httpResult;
				using(var httpClient = new HttpClient()) {
					string url = Free500kCheckUrl;
					var postContent = new Dictionary<string, string> {
						{ "uid", deviceId }
					};
					var reqContent = new FormUrlEncodedContent(postContent);
					httpResult = await HttpUtils.HttpSendAsync(
						httpClient, HttpMethod.Post,
						url, reqContent,
						_ctsFree500kCheck.Token
					);
				}

				_ctsFree500kCheck = null;
				Trace.WriteLine("MoneyService: CheckFree500k Completed: " + httpResult);

				// A 200 code means available and 201 means used. Any other code or a failed send
				// leaves the status Unknown.
				if(httpResult.IsSuccess) {
					if (httpResult.ResponseCode == 200) {
						_free500kStatus = eFree500kStatus.Available;
					}
					else if (httpResult.ResponseCode == 201) {
						_free500kStatus = eFree500kStatus.Used;
					}
				}

				break; // <- break naszego while(true)
			}
		}

		public bool CanRedeemFree500k {
			get {
				return _free500kStatus == eFree500kStatus.Available;
			}
		}
		public void RedeemFree500k() {
			// Does nothing unless the server reported the offer as available.
			if(_free500kStatus != eFree500kStatus.Available) {
				return;
			}

			Trace.WriteLine("MoneyService: RedeemFree500k");

			// Marked used before the payment request, so repeated calls request it only once.
			_free500kStatus = eFree500kStatus.Used;
			StoreService.Instance.RequestPaymentForFree(DataService.Instance.Store.CoinPack3);
		}
	}
}
