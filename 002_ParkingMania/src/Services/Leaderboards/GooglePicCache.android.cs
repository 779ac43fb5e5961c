/*
 * Serves Google Play Games player pictures as atlas images, keeping a per-player cache and loading
 * one photo at a time. DownloadPictureAsync answers from the cache or queues a Request.
 * _ProcessNextRequest takes the head of the queue, asks for its photo and awaits that request's
 * task. The PlayerPhotoLoaded event, hooked in Initialize, arrives in _OnPlayerPhotoLoaded, which
 * scales and converts the bitmap and completes the matching requests; that completion resumes the
 * loop. Skip-cache requests bypass the cache, jump the queue and are limited to MAX_CACHE_SKIPS
 * outstanding at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android.Graphics;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using RenlaRex.Android;
using GooglePlayer = RenlaRex.Android.GoogleGames.GooglePlayer;

namespace ParkingMania.Services.Leaderboards
{
    public class GooglePicCache : IDisposable
    {
        /// <summary>
        /// Longest side, in pixels, that a loaded photo is scaled down to; smaller photos keep
        /// their size.
        /// </summary>
        public const int PIC_SIZE = 64;
        /// <summary>
        /// With 1, a second skip-cache call made while one is still pending gets an immediate null.
        /// </summary>
        const int MAX_CACHE_SKIPS = 1;

        /// <summary>
        /// A pending picture request. Whichever of cancellation or result comes first completes the
        /// task; a skip-cache request gives its skip slot back when it ends.
        /// </summary>
        private class Request
        {
            /// <summary>
            /// Completed only once: both completion paths check IsCompleted first, so whichever of
            /// cancellation and result comes later is ignored.
            /// </summary>
            TaskCompletionSource<AtlasImage> _tcs = new TaskCompletionSource<AtlasImage>();

            public Request(GooglePlayer player, System.Threading.CancellationToken ct, bool skipCache)
            {
                Player = player;
                SkipCache = skipCache;
                // SkipCache is set just above so the callback sees it. An already-cancelled token
                // runs this callback at once inside Register, releasing the skip slot taken in
                // DownloadPictureAsync before the request is even queued.
                ct.Register(() =>
                {
                    if (!_tcs.Task.IsCompleted)
                    {
                        if (SkipCache)
                            LeaderboardService.Instance.GooglePicCache.UnregisterCacheSkip();

                        _tcs.SetCanceled();
                    }
                });
            }

            public GooglePlayer Player { get; private set; }
            public bool SkipCache { get; private set; }
            public Task<AtlasImage> Task { get { return _tcs.Task; } }

            public void SetResult(AtlasImage image)
            {
                if (!_tcs.Task.IsCompleted)
                {
                    // A skip-cache request releases its skip on any result, as on cancellation.
                    if (SkipCache)
                        LeaderboardService.Instance.GooglePicCache.UnregisterCacheSkip();

                    _tcs.SetResult(image);
                }
            }
        }

        /// <summary>
        /// Keyed by player ID. A null value records that the player has no picture, and a lookup
        /// that hits it returns null without a download.
        /// </summary>
        Dictionary<string, AtlasImage> _pictures = new Dictionary<string, AtlasImage>();
        /// <summary>
        /// Pending requests in service order. Completed ones are pruned at the start of each
        /// processing pass and by the notify methods.
        /// </summary>
        List<Request> _requests = new List<Request>();
        /// <summary>
        /// Raised in DownloadPictureAsync before a skip-cache Request is built and lowered by that
        /// Request when it completes, so each skip is counted exactly once.
        /// </summary>
        int _cacheSkipsCount = 0;
        /// <summary>
        /// Non-null while a photo load is in flight; this blocks another download from starting.
        /// </summary>
        Request _currentRequest = null;

        public GooglePicCache()
        {
        }

        /// <summary>
        /// Results for queued requests arrive only through this event, so without it they complete
        /// only on cancellation.
        /// </summary>
        public void Initialize()
        {
            if (LeaderboardService.Instance.IsGoogleGames)
                LeaderboardService.Instance.GoogleGames.PlayerPhotoLoaded += _OnPlayerPhotoLoaded;
        }

        public void Dispose()
        {
            if (LeaderboardService.Instance.IsGoogleGames)
                LeaderboardService.Instance.GoogleGames.PlayerPhotoLoaded -= _OnPlayerPhotoLoaded;
        }

        /// <summary>
        /// Example: two calls for the same uncached player queue two requests; the first starts the
        /// download, and its image completes both. The task ends with null when there is no picture
        /// or no free skip slot, and as cancelled through ct.
        /// </summary>
        public Task<AtlasImage> DownloadPictureAsync(GooglePlayer player, System.Threading.CancellationToken ct, bool skipCache)
        {
            string playerName = LeaderboardService.Instance.GoogleGames.GetPlayerID(player);

            if (skipCache)
            {
                Trace.WriteLine(string.Format("GooglePicCache.DownloadPictureAsync playerName='{0}' skipCache", playerName));
                // Over the limit the caller gets an already-completed null task and no Request is
                // created, so the counter stays balanced.
                if (_cacheSkipsCount >= MAX_CACHE_SKIPS)
                {
                    Trace.Assert(false, "GooglePicCache, MAX_CACHE_SKIPS reached");
                    var tcs0 = new TaskCompletionSource<AtlasImage>();
                    tcs0.SetResult(null);
                    return tcs0.Task;
                }

                _RegisterCacheSkip();
            }

            var request = new Request(player, ct, skipCache);

            AtlasImage retImage;
            // Skip-cache requests always queue, even when an entry exists, which forces a fresh
            // load.
            if (!skipCache && _pictures.TryGetValue(playerName, out retImage))
            {
                request.SetResult(retImage);
            }
            else
            {
                _requests.Add(request);
                Trace.WriteLine(string.Format("GooglePicCache.DownloadPictureAsync playerName='{0}', queued, {1} requests total", playerName, _requests.Count));

                // Starts work only if nothing is in flight; otherwise this request waits for the
                // running loop to reach it.
                _ProcessNextRequest();
            }

            return request.Task;
        }

        /// <summary>
        /// async void, so callers never await it. It runs synchronously up to the await, which
        /// means DownloadPictureAsync returns after the photo load has been requested. After each
        /// download it calls itself again until the queue is empty.
        /// </summary>
        async void _ProcessNextRequest()
        {
            if (_currentRequest != null)
                return;

            // Drops requests that finished through cancellation, or through a result delivered for
            // another request of the same player.
            _requests.RemoveAll(r => r.Task.IsCompleted);

            if (_requests.Count == 0)
            {
                Trace.WriteLine("GooglePicCache._ProcessNextRequest, no more requests");
                return;
            }

            // if there's a request with SkipCache set, bring it to the front
            if (_requests.Count >= 2 && !_requests[0].SkipCache)
            {
                var ind = _requests.FindIndex(1, r => r.SkipCache);

                if (ind != -1)
                {
                    var r = _requests[ind];
                    _requests.RemoveAt(ind);
                    _requests.Insert(0, r);
                }
            }


            // The head stays in _requests while it downloads, so the notify methods find it among
            // the player's requests.
            _currentRequest = _requests[0];
            string playerName = LeaderboardService.Instance.GoogleGames.GetPlayerID(_currentRequest.Player);
            if (_currentRequest.SkipCache || !_pictures.ContainsKey(playerName))
            {
                try
                {
                    // Awaits the head's own task, which the photo handler completes. A cancelled
                    // task throws OperationCanceledException, which is swallowed so the loop goes
                    // on.
                    await _DownloadPictureAsync(_currentRequest.Player);
                }
                catch (OperationCanceledException)
                {
                }
            }
            else
                Trace.Assert(false);

            // Cleared before calling again so the in-flight guard does not stop the next pass.
            _currentRequest = null;
            _ProcessNextRequest();
        }

        Task _DownloadPictureAsync(GooglePlayer player)
        {
            Trace.Assert(_currentRequest != null);

            var playerID = LeaderboardService.Instance.GoogleGames.GetPlayerName(player);
            Trace.WriteLine(string.Format("GooglePicCache, downloading picture for user '{0}'", playerID));

            // The photo comes back through PlayerPhotoLoaded, not from this call; the returned
            // task completes when the handler or cancellation ends the current request.
            LeaderboardService.Instance.GoogleGames.LoadPhoto(player);

            return _currentRequest.Task;
        }

        private void _OnPlayerPhotoLoaded(string playerID, bool isError, Bitmap photo)
        {
            Trace.WriteLine(string.Format("GooglePicCache._OnPlayerPhotoLoaded playerID={0} isError={1} photo={2}", playerID, isError, photo));

            // A photo arriving after the loop has moved on to another player's request is dropped
            // by the ID check below.
            if (_currentRequest == null)
            {
                Trace.WriteLine("GooglePicCache._OnPlayerPhotoLoaded _currentRequest is null");
                return;
            }

            if (LeaderboardService.Instance.GoogleGames.GetPlayerID(_currentRequest.Player) != playerID)
            {
                Trace.WriteLine("GooglePicCache._OnPlayerPhotoLoaded playerID not matched");
                return;
            }

            bool gotProperImage = false;

            if (!isError)
            {
                // A successful load without a photo means the player has none; store=true caches
                // that as null so later calls skip the download.
                if (photo == null)
                {
                    _NotifyNoImage(_currentRequest.Player, true);
                    return;
                }

                int destW = photo.Width;
                int destH = photo.Height;

                // Keeps the aspect ratio: 128x96 gives scaleF 2 and becomes 64x48; 100x30 gives
                // scaleF 1.5625 and becomes 64x19.
                if (destW > PIC_SIZE || destH > PIC_SIZE)
                {
                    float scaleF = Math.Max(destW, destH) / (float)PIC_SIZE;
                    destW = (int)Math.Round((destW / scaleF));
                    destH = (int)Math.Round((destH / scaleF));
                    photo = Bitmap.CreateScaledBitmap(photo, destW, destH, true);
                }

                // Other configs are re-encoded as lossless PNG and decoded back as ARGB_8888, so
                // each pixel takes 4 bytes.
                if (photo.GetConfig() != Bitmap.Config.Argb8888)
                {
                    var memoryStream = new MemoryStream(destW * destH * 4);
                    photo.Compress(Bitmap.CompressFormat.Png, 100, memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    var options = new BitmapFactory.Options();
                    options.InPreferredConfig = Bitmap.Config.Argb8888;
                    photo = BitmapFactory.DecodeStream(memoryStream, null, options);
                }

                // Derived from the row stride, e.g. RowBytes 256 over width 64 gives 4. Any other
                // value ends the requests with null, uncached.
                int bytesPerPixel = (int)Math.Round((photo.RowBytes / (float)destW));
                if (bytesPerPixel != 4)
                {
                    Trace.WriteLine("GooglePicCache _OnPlayerPhotoLoaded unexpected bytesPerPixel: " + bytesPerPixel);
                    _NotifyNoImage(_currentRequest.Player, false);
                    return;
                }

                // Holds RowBytes / 4 pixels per row for destH rows, which covers the bitmap's
                // whole locked buffer.
                uint[] res = new uint[photo.RowBytes / 4 * destH];
                // Lock and unlock bracket the raw copy so the pixel buffer stays in place while it
                // is read.
                var ptr = photo.LockPixels();
                Marshal.Copy(ptr, (int[])(object)res, 0, res.Length);
                photo.UnlockPixels();

                var image = ImageManager.FromBytes(ParkingManiaGame.Instance.GraphicsDevice, res, destW, destH);
                if (image != null)
                {
                    _NotifyWithImage(_currentRequest.Player, image);
                    gotProperImage = true;
                }
            }

            // Covers a load error and a failed image creation. Neither is cached, so a later call
            // tries again.
            if (!gotProperImage)
                _NotifyNoImage(_currentRequest.Player, false);
        }

        /// <summary>
        /// With a skip-cache request pending, only that one and the request being downloaded get
        /// null and nothing is cached;
        /// otherwise every request for the player gets null, and the empty result is cached only
        /// when store is true.
        /// </summary>
        private void _NotifyNoImage(GooglePlayer player, bool store)
        {
            var playerId = LeaderboardService.Instance.GoogleGames.GetPlayerID(player);
            var playerName = LeaderboardService.Instance.GoogleGames.GetPlayerName(player);

            Predicate<Request> isPlayerNameMatched = request => LeaderboardService.Instance.GoogleGames.GetPlayerID(request.Player) == playerId;

            var reqs = _requests.FindAll(isPlayerNameMatched);
            var skippedCacheReq = reqs.FirstOrDefault(r => r.SkipCache);
            if (skippedCacheReq != null)
            {
                // Other queued non-skip requests for the player stay pending and are downloaded
                // later. If the current request is itself the skip-cache one, the second SetResult
                // does nothing because of the IsCompleted check.
                skippedCacheReq.SetResult(null);
                _requests.Remove(skippedCacheReq);
                _currentRequest.SetResult(null);
            }
            else
            {
                if (store)
                {
                    Trace.WriteLine(string.Format("GooglePicCache, picture for id '{0}', name '{1}' is empty", playerId, playerName));
                    _pictures[playerId] = null;
                }

                // The current request is among these, and completing it is what resumes the
                // awaiting loop.
                foreach (var req in reqs)
                    req.SetResult(null);
                _requests.RemoveAll(isPlayerNameMatched);
            }
        }

        /// <summary>
        /// Caches provided image and sets result for all pending tasks
        /// </summary>
        /// <param name="image">image</param>
        /// <returns>false if none of tasks can make use of this image</returns>
        private bool _NotifyWithImage(GooglePlayer player, AtlasImage image)
        {
            Trace.Assert(image != null);
            var playerId = LeaderboardService.Instance.GoogleGames.GetPlayerID(player);
            var playerName = LeaderboardService.Instance.GoogleGames.GetPlayerName(player);

            var w = image.Width;
            var h = image.Height;

            Predicate<Request> isPlayerNameMatched = request => LeaderboardService.Instance.GoogleGames.GetPlayerID(request.Player) == playerId;

            var reqs = _requests.FindAll(isPlayerNameMatched);
            var skippedCacheReq = reqs.FirstOrDefault(r => r.SkipCache);
            if (skippedCacheReq != null)
            {
                Trace.WriteLine(string.Format("GooglePicCache, got picture {0}x{1} for id '{2}', name '{3}', cache skipped", w, h, playerId, playerName));
                skippedCacheReq.SetResult(image);
                _requests.Remove(skippedCacheReq);
                // The fresh image goes only to the skip-cache caller and the in-flight request;
                // the cache keeps its old entry.
                _currentRequest.SetResult(image);

                return false;
            }

            Trace.WriteLine(string.Format("GooglePicCache, got picture {0}x{1} for id '{2}', name '{3}', stored in cache", w, h, playerId, playerName));

            // Overwrites any earlier entry, including a cached null.
            _pictures[playerId] = image;

            foreach (var req in reqs)
                req.SetResult(image);

            _requests.RemoveAll(isPlayerNameMatched);

            return true;
        }

        /// <summary>
        /// Paired with UnregisterCacheSkip, which Request calls on cancellation or a result.
        /// </summary>
        private void _RegisterCacheSkip()
        {
            Trace.Assert(_cacheSkipsCount < MAX_CACHE_SKIPS);
            _cacheSkipsCount++;
        }

        /// <summary>
        /// Internal so Request can release its slot. A Request completes only once, so this runs
        /// once per registered skip.
        /// </summary>
        internal void UnregisterCacheSkip()
        {
            Trace.Assert(_cacheSkipsCount > 0);
            _cacheSkipsCount--;
        }
    }
}
