/*
 * Manages an offer window that is created once the paid flag or the ad settings allow it, and
 * closed when ads are off. Initialize subscribes to data changes and evaluates them once right
 * away. A show request made while the game is inactive is held until the game is activated.
 */
using System;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services
{
	public class PopTheOffer : GameComponent
	{
		#region Static
	
		public static PopTheOffer Instance
		{
			get;
			private set;
		}
	
		#endregion Static

		#region Data

		/// <summary>
		/// Being static, a show that was deferred while the game was inactive is remembered until
		/// the Activated handler consumes it.
		/// </summary>
		private static bool _isNeedShowOnGameActivated;

		#endregion

		#region Logic

		public bool IsInited
		{
			get { return _popTheOffer != null; }
		}

		#endregion

		private IPopTheOffer _popTheOffer;
		public PopTheOffer(Game game)
			: base(game)
		{
			Instance = this;
			Enabled = false;
		}
		public override void Initialize()
		{
			base.Initialize();
			DataService.Instance.DataChanged += _OnDataChanged;
			_OnDataChanged();
		}

		private void _Init()
		{
			if(IsInited)
				return;

			_popTheOffer = new PopTheOfferAndroid();
			if (_popTheOffer != null)
			{
				_popTheOffer.Init("universal");
				// This is the only place the handler is subscribed, and the IsInited guard keeps
				// it to one subscription per session.
				ParkingManiaGame.Instance.Activated += _OnGameActivated;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				CloseSession();
				Instance = null;
			}

			base.Dispose(disposing);
		}

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if(value)
					_Show();
				else
					_Hide();
			}
		}

		private bool _isVisible;
		private void _Show()
		{
			if(!IsInited)
				return;
			if (ParkingManiaGame.Instance.IsActive)
			{
				_isVisible = true;
				_popTheOffer.Show();
			}
			else
				_isNeedShowOnGameActivated = true;
		}

		private void _Hide()
		{
			if (IsInited)
				_popTheOffer.Hide();
			_isVisible = false;
		}

		public void CloseSession()
		{
			if(IsInited)
			{
				if (DataService.Instance != null) 
					DataService.Instance.DataChanged -= _OnDataChanged;
				ParkingManiaGame.Instance.Activated -= _OnGameActivated;
				_popTheOffer.CloseSession();
				_popTheOffer = null;
				_isVisible = false;
			}
		}

		private void _OnDataChanged()
		{
			// The paid version always initialises. Otherwise nothing happens until the save is
			// loaded, and then the ad setting chooses between initialising and closing.
			if (Version.IsPaid)
				_Init();
			else if(SaveGameService.Instance.IsLoaded)
			{
				if (AdService.Instance.HasAdsEnabled)
					_Init();
				else
					CloseSession();
			}
		}

		private void _OnGameActivated(object sender, EventArgs e)
		{
			// Если показ запросили, пока игра была неактивна, показываем окно после возвращения в игру.
			if(_isNeedShowOnGameActivated)
			{
				_Show();
				_isNeedShowOnGameActivated = false;
			}
		}
	}
}
