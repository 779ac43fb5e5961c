/*
 * Serves 64-pixel profile pictures by numeric id and keeps results in memory. Callers get a task
 * from DownloadPictureAsync. A cache hit completes that task at once; a miss joins a queue that
 * _ProcessNextRequest drains one request at a time. Each download first asks the Graph picture
 * endpoint for JSON holding the image URL and a silhouette flag, then fetches and decodes the
 * image. The notify methods then complete the waiting requests for that id and drop them from the
 * queue. Requests that skip the cache are limited in number, moved to the front of the queue and
 * answered without reading or writing the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using ParkingMania.Network;
using Newtonsoft.Json.Linq;

using Environment = System.Environment;

namespace ParkingMania.Services.Facebook
{
    public class FbPicCache
    {
        static readonly FbPicCache _instance = new FbPicCache();
        
        public const int PIC_SIZE = 64;
        
        /// <summary>
        /// Limit on outstanding cache-skipping requests. Request.SetResult lowers the count only
        /// for a null result, so after a skip request receives an image the count stays raised
        /// until UnregisterCacheSkip is called.
        /// </summary>
        const int MAX_CACHE_SKIPS = 1;
        int _cacheSkipsCount;

        public static FbPicCache Instance { get { return _instance; } }

        
        /// <summary>
        /// A null value marks an id whose picture is a silhouette. TryGetValue still succeeds for
        /// it, so later callers get a completed task with a null image.
        /// </summary>
        Dictionary<ulong, AtlasImage> _pictures = new Dictionary<ulong, AtlasImage>();
        
        List<Request> _requests = new List<Request>();
        /// <summary>
        /// Non-null while a download runs. It keeps _ProcessNextRequest to one download at a time
        /// and supplies the id that _DownloadPicture reports for.
        /// </summary>
        Request _currentRequest;
        
        FbPicCache()
        {
        }

        public Task<AtlasImage> DownloadPictureAsync(ulong facebookId, CancellationToken ct, bool skipCache)
        {
            if (skipCache)
            {
                Trace.WriteLine(string.Format("FbPicCache.DownloadPictureAsync fbId={0} skipCache", facebookId));
                // Once the limit is reached, the request is not queued. The caller gets an already
                // completed task holding null.
                if (_cacheSkipsCount >= MAX_CACHE_SKIPS)
                {
                    Trace.Assert(false, "FbPicCache, MAX_CACHE_SKIPS reached");
                    TaskCompletionSource<AtlasImage> tcs = new TaskCompletionSource<AtlasImage>();
                    tcs.SetResult(null);
                    return tcs.Task;
                }
                _RegisterCacheSkip();
            }
            
            Request request = new Request(facebookId, ct, skipCache);
            
            AtlasImage image;
            // A skip request never reads the dictionary, even when a picture for the id is stored.
            if (!skipCache && _pictures.TryGetValue(facebookId, out image))
            {
                request.SetResult(image);
            }
            else
            {
                _requests.Add(request);
                Trace.WriteLine(string.Format("FbPicCache.DownloadPictureAsync fbId={0}, queued, {1} requests total", facebookId, _requests.Count));
                // The call is not awaited, so it runs only until its first await. If a download is
                // already in progress it returns at once and the new request waits for the chain.
                _StartAsyncTask(_ProcessNextRequest);
            }
            
            return request.Task;
        }

        void _StartAsyncTask(Func<Task> action)
        {
            action();
        }

        async Task _ProcessNextRequest()
        {
            if (_currentRequest != null)
                return;
            
            // Drops requests that finished elsewhere, such as canceled ones, before choosing the
            // next.
            _requests.RemoveAll(r => r.Task.IsCompleted);
            if (_requests.Count == 0)
            {
                Trace.WriteLine("FbPicCache._ProcessNextRequest, no more requests");
                return;
            }
            
            // Moves the first cache-skipping request found after the head to the front. For
            // example, [A, B(skip), C] becomes [B, A, C].
            if (_requests.Count >= 2 && !_requests[0].SkipCache)
            {
                int index = _requests.FindIndex(1, r => r.SkipCache);
                if (index != -1)
                {
                    Request skipCacheRequest = _requests[index];
                    _requests.RemoveAt(index);
                    _requests.Insert(0, skipCacheRequest);
                }
            }
            
            _currentRequest = _requests[0];
            // A non-skip request for a stored id should not reach the head: storing a picture
            // completes and removes every queued request for that id, and later hits complete
            // before queuing.
            if (_currentRequest.SkipCache || !_pictures.ContainsKey(_currentRequest.FacebookId))
            {
                await _DownloadInfoAndFileAsync(_currentRequest.FacebookId);
            }
            else
            {
                Trace.Assert(false);
            }
            
            // Cleared before restarting so the next call is not turned away by the guard. Each
            // finished download starts the next, which keeps the queue draining.
            _currentRequest = null;
            _StartAsyncTask(_ProcessNextRequest);
        }

        async Task _DownloadInfoAndFileAsync(ulong facebookId)
        {
            HttpSendResult result;
            using(HttpClient client = new HttpClient())
            {
                // Builds base URL + id + "/picture?width=64&height=64&redirect=false". With
                // redirect=false the endpoint returns JSON describing the picture instead of the
                // image bytes.
                StringBuilder sb = new StringBuilder(FacebookService.GRAPH_BASE_URL);
                sb.Append(facebookId);
                sb.Append("/picture?");
                sb.AppendFormat("width={0}&height={0}", PIC_SIZE);
                sb.Append("&redirect=false");
                string token = FacebookService.Instance.AccessToken;
                if (!string.IsNullOrEmpty(token))
                    sb.Append("&access_token=" + token);

                result = await HttpUtils.HttpSendAsync(client, HttpMethod.Get, sb.ToString());
            }
                
            bool store = false;
            // Any failure here leads to _NotifyNoImage with store false. Requests get null and
            // nothing is cached, so a later request tries the network again.
            if (result.IsSuccess && result.ResponseCode == 200 && result.DataSize > 0)
            {
                JObject json = null;
                try
                {
                    using (var stringReader = new System.IO.StringReader(result.UTF8String))
                    using (Newtonsoft.Json.JsonReader jsonTextReader = new Newtonsoft.Json.JsonTextReader(stringReader))
                    {
                        // The cast throws if the root is not an object. The catch then leaves json
                        // null.
                        json = (JObject)JObject.ReadFrom(jsonTextReader);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                if (null == json) 
                {
                    Trace.WriteLine("FbPicCache._DownloadInfoAndFileAsync, error parsing json data");
                }
                else if (null != json["data"])
                {
                    JToken data = json["data"];
                    if (data.Type == JTokenType.Object)
                    {
                        JToken urlToken = data["url"];
                        JToken isSilhouetteToken = data["is_silhouette"];
                        // Both fields must exist and have the expected JSON types; otherwise the
                        // request ends with no image.
                        if (urlToken != null && urlToken.Type == JTokenType.String && isSilhouetteToken != null && isSilhouetteToken.Type == JTokenType.Boolean)
                        {
                            bool isSilhouette = (bool)isSilhouetteToken;
                            if (isSilhouette)
                            {
                                // Caching null for a silhouette lets later requests for this id
                                // finish without any network call.
                                _NotifyNoImage(facebookId, true);
                                store = true;
                            }
                            else
                            {
                                string picUrl = (string)urlToken;
                                await _DownloadPicture(picUrl);
                                // Returns early because _DownloadPicture reports success or
                                // failure itself.
                                return;
                            }
                        }
                    }
                }
            }
                
            if (!store)
                _NotifyNoImage(facebookId, false);
        }
        
        async Task _DownloadPicture(string url)
        {
            HttpSendResult result;
            using (HttpClient client = new HttpClient())
            {
                result = await HttpUtils.HttpSendAsync(client, HttpMethod.Get, url);
            }

            bool picReady = false;

            if (result.IsSuccess && result.ResponseCode == 200 && result.DataSize > 0)
            {
                using (var stream = new System.IO.MemoryStream(result.Data))
                {
                    AtlasImage image = ImageManager.FromStream(ParkingManiaGame.Instance.GraphicsDevice, stream, PIC_SIZE);
                    if (image != null)
                    {
                        // _currentRequest is still set here because _ProcessNextRequest clears it
                        // only after this awaited chain finishes.
                        _NotifyWithImage(_currentRequest.FacebookId, image);
                        picReady = true;
                    }
                }
            }

            if (!picReady)
                _NotifyNoImage(_currentRequest.FacebookId, false);
        }
        
        /// <summary>
        /// If a cache-skipping request for the id is queued, only it gets null and is removed.
        /// Other requests for the same id stay queued and are downloaded again later. Otherwise
        /// every request for the id gets null, and null is cached when store is true.
        /// </summary>
        void _NotifyNoImage(ulong facebookId, bool store)
        {
            Predicate<Request> p = (Request request) => { return request.FacebookId == facebookId; };
            List<Request> reqList = _requests.FindAll(p);
            
            Request cacheSkipReq = reqList.FirstOrDefault(r => r.SkipCache );
            if (cacheSkipReq != null)
            {
                cacheSkipReq.SetResult(null);
                _requests.Remove(cacheSkipReq);
            }
            else 
            {
                if (store)
                {
                    Trace.WriteLine(string.Format("FbPicCache, picture for id {0} is silhouette", facebookId));
                    _pictures[facebookId] = null;
                }
            
                foreach (Request r in reqList)
                {
                    r.SetResult(null);
                }
                
                _requests.RemoveAll(p);
            }
        }
        
        /// <summary>
        /// Returns false when the image went only to a cache-skipping request, and true when it was
        /// stored and handed to every queued request for the id.
        /// </summary>
        bool _NotifyWithImage(ulong facebookId, AtlasImage image)
        {
            Trace.Assert(image != null);
            float width = image.Width;
            float height = image.Height;
            Predicate<Request> p = (Request request) => { return request.FacebookId == facebookId; };
            List<Request> reqList = _requests.FindAll(p);

            Request cacheSkipReq = reqList.FirstOrDefault(r => r.SkipCache );
            if (cacheSkipReq != null)
            {
                Trace.WriteLine(string.Format("FbPicCache, got picture {0}x{1} for id {2}, cache skipped", width, height, facebookId));
                cacheSkipReq.SetResult(image);
                _requests.Remove(cacheSkipReq);
                return false;
            }
            else
            {
                Trace.WriteLine(string.Format("FbPicCache, got picture {0}x{1} for id {2}, stored in cache", width, height, facebookId));
                _pictures[facebookId] = image;
            
                foreach (Request r in reqList)
                {
                    r.SetResult(image);
                }
            
                _requests.RemoveAll(p);
                return true;
            }
        }

        void _RegisterCacheSkip()
        {
            Trace.Assert(_cacheSkipsCount < MAX_CACHE_SKIPS);
            ++_cacheSkipsCount;
        }
        
        internal void UnregisterCacheSkip()
        {
            Trace.Assert(_cacheSkipsCount > 0);
            --_cacheSkipsCount;
        }

        /// <summary>
        /// Wraps a TaskCompletionSource. Its task is what callers await and what the queue checks
        /// for completion.
        /// </summary>
        class Request
        {
            TaskCompletionSource<AtlasImage> _tcs = new TaskCompletionSource<AtlasImage>();
            
            public Request(ulong facebookId, CancellationToken ct, bool skipCache)
            {
                FacebookId = facebookId;
                SkipCache = skipCache;
                // On cancellation a still-pending task is canceled and any skip slot is released.
                // The request stays in the queue until the next pruning pass.
                ct.Register(() => 
                { 
                    if (!_tcs.Task.IsCompleted)
                    {
                        if (SkipCache)
                            FbPicCache.Instance.UnregisterCacheSkip();
                        _tcs.SetCanceled();
                    }
                });
            }
            
            public ulong FacebookId { get; private set; }
            public bool SkipCache { get; private set; }
            
            public Task<AtlasImage> Task { get { return _tcs.Task; } }

            public void SetResult(AtlasImage image)
            {
                // The first of result or cancellation wins; later calls do nothing.
                if (!_tcs.Task.IsCompleted)
                {
                    // The skip slot is released only for a null result. An image result leaves the
                    // count raised.
                    if (image == null && SkipCache)
                        FbPicCache.Instance.UnregisterCacheSkip();
                    _tcs.SetResult(image);
                }
            }
        }
    }
}
