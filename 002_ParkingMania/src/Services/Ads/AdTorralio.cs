/*
 * Fetches one image ad at a time from the ad server and shows it as a modal window. Caching takes
 * two requests, "request/" for the ad id and then "get/" for the image, moving _state from Idle
 * through Caching to Cached; any failure returns it to Idle. Showing opens the prepared window,
 * and closing or clicking it disposes the window, notifies the listener and starts the next cache.
 * The zone passed in does not select which ad is fetched.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using ParkingMania.Network;


namespace ParkingMania.Services.Ads
{
    internal class AdTorralio : IAd
    {
        enum State
        {
            Idle,
            Caching,
            Cached,
        }

        private static readonly string TORRALIO_AD_URL = ServerSettings.AdsUrl;

        private IAdListener _listener;
        private string _adId;
        private ParkingMania.Menu.MenuWindows.AdTorralioWindow _adWindow;
        private string _link;
        private State _state;
        /// <summary>
        /// Chosen by the test flag first, then by platform and Android store; any other platform or
        /// store throws InvalidOperationException.
        /// </summary>
        private string AppId
        {
            get
            {
                if (AdService.TestTorralioAds)
                {
                    return "ads.test2";
                }

                if (Platform.IsIOS || Platform.IsWindows)
                {
                    return "pm.ios";
                }
                else if (Platform.IsAndroid)
                {
                    switch (Version.AndroidStore)
                    {
                    case AndroidStore.GPlay:
						return "parkingmania.android.ww";
                    case AndroidStore.Samsung:
						return "parkingmania.android.samsung.ww";
                    default: throw new InvalidOperationException(); // never happens, will crash
                    }
                }

                throw new InvalidOperationException(); // never happens, will crash   
            }
        }

        public string Name { get { return "Torralio"; } }

        /// <summary>
        /// The zone is ignored: one cached ad serves every zone.
        /// </summary>
        public bool IsAdCached(string zone)
        {
            return _state == State.Cached;
        }

        private string _showingZone = "";

        public AdTorralio(IAdListener listener)
        {
            _listener = listener;
            _adId = string.Empty;
        }

        /// <summary>
        /// AdService calls this only after IsAdCached returned true, so _adWindow has been built.
        /// </summary>
        public void ShowAd(string zone)
        {
            _showingZone = zone;
            GE.UiSystem.ShowModal(_adWindow, false);
            _listener.AdShown();
        }

        /// <summary>
        /// The window is hidden and disposed before the listener resumes audio, and _state must be
        /// Idle before CacheAd, which otherwise returns early.
        /// </summary>
        private void _HideAd()
        {
            GE.UiSystem.HideModal(_adWindow);
            _adWindow.Dispose();
            _adWindow = null;
            _listener.AdHidden();
            _state = State.Idle;
            CacheAd(_showingZone);
        }

        public void CacheAd(string zone)
        {
            // Prevents overlapping downloads while Caching, and replacing an ad that is Cached but
            // not yet shown.
            if (_state != State.Idle)
            {
                return;
            }

            _CacheAd();
        }

        private async Task<bool> _CheckAd()
        {
            using (var httpClient = new HttpClient())
            {
                var url = TORRALIO_AD_URL + "request/" + AppId;
                var result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Get, url, null);
                // On failure _adId keeps its previous value; the UTF-8 body of a 200 response
                // becomes the id used in the later URLs.
                if (result.ResponseCode != 200)
                {
                    return false;
                }

                _adId = Encoding.UTF8.GetString(result.Data);
            }

            return true;
        }

        private async Task _CacheAd()
        {
            // Set before the first await so a second CacheAd during the download returns early.
            _state = State.Caching;

            var has = await _CheckAd();
            if (!has)
            {
                _state = State.Idle;
                return;
            }

            using (var httpClient = new HttpClient())
            {
                var url = TORRALIO_AD_URL + "get/" + AppId + "/" + _adId;
                var result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Get, url, null);
                if (result.ResponseCode != 200)
                {
                    _state = State.Idle;
                    return;
                }

                AtlasImage image = null;
                using (var imageStream = new MemoryStream(result.Data))
                {
                    image = GE.ImageManager.FromStream(ParkingManiaGame.Instance.GraphicsDevice, imageStream);
                }

                if (image == null)
                {
                    _state = State.Idle;
                    return;
                }

                _adWindow = new ParkingMania.Menu.MenuWindows.AdTorralioWindow(image);
                _adWindow.AdClicked += _AdClicked;
                _adWindow.AdClosed += _HideAd;

                _link = TORRALIO_AD_URL + "go/" + AppId + "/" + _adId;
            }

            // Set only after the window and link exist, so IsAdCached does not report an ad that
            // cannot be shown.
            _state = State.Cached;
        }

        private void _AdClicked()
        {
            _HideAd();
            PlatformCommandsService.Instance.OpenUrl(_link);
        }
    }
}
