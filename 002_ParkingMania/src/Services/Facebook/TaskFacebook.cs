/*
 * Runs Facebook Graph requests and a login step as task objects that report back through a
 * completion callback. Each request task's StartAsync reads the access token from
 * FacebookService.Instance and, if it is empty, fails at once through _OnRequestCompleted.
 * Otherwise it builds form-encoded POST content and sends it with _HttpSendAsync, which hands the
 * outcome to _OnRequestCompleted. That method sets CompletionResult from the status code and
 * passes the task to the callback. _httpClient is shared by StartAsync and Cancel, and TaskLogin
 * is a two-state machine whose StartAsync must be called once to begin and again after the session
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ParkingMania.Services.Facebook
{
    public abstract class TaskFacebook
    {
        public string Name { get; private set; }
        /// <summary>
        /// Starts as Failed, so a task that never finishes reports Failed.
        /// </summary>
        public TaskFacebookResult CompletionResult { get; protected set; }
        /// <summary>
        /// Invoked with the task itself by _OnRequestCompleted.
        /// </summary>
        protected TaskCompletedCallback _taskCmplCallback = null;
        /// <summary>
        /// Each request task's StartAsync creates this inside a using block; while it is non-null,
        /// StartAsync returns without sending.
        /// </summary>
        protected HttpClient _httpClient = null;

        public TaskFacebook(string name, TaskCompletedCallback callback)
        {
            Name = name;
            CompletionResult = TaskFacebookResult.Failed;
            _taskCmplCallback = callback;
        }

        /// <summary>
        /// isSuccess means only that a response arrived; a 404 still gives true, and the status
        /// check happens in _OnRequestCompleted.
        /// </summary>
        protected delegate void HttpRequestCallback(bool isSuccess, byte[] data, int responseCode);

        /// <summary>
        /// A thrown send is logged and treated as no response, giving cb(false, null, 0). Any
        /// response, even 500, gives isSuccessed true with its code and body. The callback runs
        /// before the body is returned.
        /// </summary>
        protected async Task<byte[]> _HttpSendAsync(HttpMethod method, string requestUri, HttpContent content, HttpRequestCallback cb)
        {
            HttpResponseMessage resp = null;
            bool isSuccessed = false;
            byte[] data = null;
            int responseCode = 0;

            HttpRequestMessage req = new HttpRequestMessage(method, requestUri);
            // The content is owned by the caller, which disposes it in a using block after this
            // method returns.
            req.Content = content;

            try
            {
                // Reads _httpClient at call time, so StartAsync must assign it before calling
                // here.
                resp = await _httpClient.SendAsync(req);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Http exception " + requestUri + "\n" + ex);
            }

            if (resp != null)
            {
                isSuccessed = true;
                responseCode = (int)resp.StatusCode;

                // The body is read only when the response carries content; otherwise data stays
                // null.
                if (resp.Content != null)
                {
                    data = await resp.Content.ReadAsByteArrayAsync();
                }
            }

            if (cb != null)
                cb(isSuccessed, data, responseCode);

            return data;
        }

        /// <summary>
        /// Cancelling makes a pending SendAsync throw, which _HttpSendAsync catches, so the task
        /// still completes as Failed through the callback. Clearing the field lets a later
        /// StartAsync create a new client.
        /// </summary>
        public void Cancel()
        {
            if (_httpClient != null)
            {
                _httpClient.CancelPendingRequests();
                _httpClient.Dispose();
                _httpClient = null;
            }
        }

        /// <summary>
        /// Each override either sends one request whose result reaches _OnRequestCompleted or, for
        /// TaskLogin, advances its login state.
        /// </summary>
        public abstract Task StartAsync();

        // What to do after Http call to server is finished
        protected void _OnRequestCompleted(bool isSuccess, byte[] data, int responseCode)
        {
            Trace.WriteLine(string.Format("_OnRequestCompleted isSuccess={0}, dataSize={1}, responseCode={2}", isSuccess, (data == null ? 0 : data.Length), responseCode), "Task");
            // Runs with no null check, so every task must be built with a non-null callback.
            // CompletionResult is Success only when a response arrived with a 2xx code.
            CompletionResult = (isSuccess && responseCode >= 200 && responseCode < 300) ?
                TaskFacebookResult.Success :
                TaskFacebookResult.Failed;
            _taskCmplCallback(this);
        }
    }

    /// <summary>
    /// Posts to the path joined onto GRAPH_BASE_URL with one caller-named form field plus the
    /// access token.
    /// </summary>
    public class TaskPublishGraphAction : TaskFacebook
    {
        string _graphPath;
        string _objectName;
        string _objectUrl;

        public TaskPublishGraphAction(string name, TaskCompletedCallback callback, string graphPath, string objectName, string objectUrl)
            : base(name, callback)
        {
            _graphPath = graphPath;
            _objectName = objectName;
            _objectUrl = objectUrl;
        }

        /// <summary>
        /// The token check runs before the _httpClient guard, so a task with no token reports
        /// failure even if it was started before.
        /// </summary>
        public async override Task StartAsync()
        {
            string accessToken = FacebookService.Instance.AccessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                _OnRequestCompleted(false, null, 0);
                return;
            }

            // Blocks a second start while a request is in flight or after one has finished.
            if (_httpClient != null)
                return;

            // The using disposes the client once the request completes but leaves the field
            // assigned, so this task cannot send again.
            using (_httpClient = new HttpClient())
            {
                string url = FacebookService.GRAPH_BASE_URL + _graphPath;

                Dictionary<string, string> lstParams = new Dictionary<string, string>();
                lstParams.Add("access_token", accessToken);
                // Dictionary.Add throws if _objectName is "access_token", because that key is
                // already present.
                lstParams.Add(_objectName, _objectUrl);

                using (var content = new FormUrlEncodedContent(lstParams))
                {
                    await _HttpSendAsync(HttpMethod.Post, url, content, new HttpRequestCallback(_OnRequestCompleted));
                }
            }
        }
    }

    /// <summary>
    /// Posts one achievement URL to me/achievements.
    /// </summary>
    public class TaskPublishAchievement : TaskFacebook
    {
        string _achUrl;

        public TaskPublishAchievement(string name, TaskCompletedCallback callback, string achUrl)
            : base(name, callback)
        {
            _achUrl = achUrl;
        }

        public async override Task StartAsync()
        {
            string accessToken = FacebookService.Instance.AccessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                _OnRequestCompleted(false, null, 0);
                return;
            }

            if (_httpClient != null)
                return;

            using (_httpClient = new HttpClient())
            {
                string url = FacebookService.GRAPH_BASE_URL + "me/achievements";

                Dictionary<string, string> lstParams = new Dictionary<string, string>();
                lstParams.Add("achievement", _achUrl);
                lstParams.Add("access_token", accessToken);

                using (var content = new FormUrlEncodedContent(lstParams))
                {
                    await _HttpSendAsync(HttpMethod.Post, url, content, new HttpRequestCallback(_OnRequestCompleted));
                }
            }
        }
    }

    /// <summary>
    /// Sends all achievement URLs as a single batch request. There is one callback and one status
    /// code for the whole batch, not one per achievement.
    /// </summary>
    public class TaskPublishAchievements : TaskFacebook
    {
        List<string> _achUrls;

        public TaskPublishAchievements(string name, TaskCompletedCallback callback, List<string> achUrls)
            : base(name, callback)
        {
            _achUrls = achUrls;
        }

        public async override Task StartAsync()
        {
            string accessToken = FacebookService.Instance.AccessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                _OnRequestCompleted(false, null, 0);
                return;
            }

            if (_httpClient != null)
                return;

            using (_httpClient = new HttpClient())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[");

                // For URLs a and b this builds
                // [{"method":"POST","relative_url":"me/achievements","body":"achievement=A"},{...B...}],
                // where A and B are the escaped URLs. An empty list yields [].
                for (int i = 0; i < _achUrls.Count; i++)
                {
                    string ach = _achUrls[i];

                    if (i > 0)
                        sb.Append(",");

                    sb.Append("{");
                    sb.Append("\"method\":\"POST\"");
                    sb.Append(",\"relative_url\":\"me/achievements\"");
                    sb.Append(",\"body\":\"");
                    sb.Append("achievement=");
                    // Escaping turns '&', '=', quotes and backslashes into percent codes, so they
                    // cannot split the inner form body or end the JSON string early.
                    sb.Append(Uri.EscapeDataString(ach));
                    sb.Append("\"");
                    sb.Append("}");
                }

                sb.Append("]");

                // The batch goes to the bare base URL, and each entry names its own relative_url.
                string url = FacebookService.GRAPH_BASE_URL;

                Dictionary<string, string> lstParams = new Dictionary<string, string>();
                // FormUrlEncodedContent encodes the whole JSON text again as the value of the
                // batch field.
                lstParams.Add("batch", sb.ToString());
                lstParams.Add("access_token", accessToken);

                using (var content = new FormUrlEncodedContent(lstParams))
                {
                    await _HttpSendAsync(HttpMethod.Post, url, content, new HttpRequestCallback(_OnRequestCompleted));
                }
            }
        }
    }

    /// <summary>
    /// Removes an achievement by sending a POST that carries method=delete, rather than an HTTP
    /// DELETE.
    /// </summary>
    public class TaskUnpublishAchievement : TaskFacebook
    {
        string _achUrl;

        public TaskUnpublishAchievement(string name, TaskCompletedCallback callback, string achUrl)
            : base(name, callback)
        {
            _achUrl = achUrl;
        }

        public async override Task StartAsync()
        {
            string accessToken = FacebookService.Instance.AccessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                _OnRequestCompleted(false, null, 0);
                return;
            }

            if (_httpClient != null)
                return;

            using (_httpClient = new HttpClient())
            {
                string url = FacebookService.GRAPH_BASE_URL + "me/achievements";

                Dictionary<string, string> lstParams = new Dictionary<string, string>();
                lstParams.Add("achievement", _achUrl);
                lstParams.Add("access_token", accessToken);
                lstParams.Add("method", "delete");

                using (var content = new FormUrlEncodedContent(lstParams))
                {
                    await _HttpSendAsync(HttpMethod.Post, url, content, new HttpRequestCallback(_OnRequestCompleted));
                }
            }
        }
    }

    /// <summary>
    /// Posts an integer score to me/scores.
    /// </summary>
    public class TaskPublishScore : TaskFacebook
    {
        int _score;

        public TaskPublishScore(string name, TaskCompletedCallback callback, int score)
            : base(name, callback)
        {
            _score = score;
        }

        public async override Task StartAsync()
        {
            string accessToken = FacebookService.Instance.AccessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                _OnRequestCompleted(false, null, 0);
                return;
            }

            if (_httpClient != null)
                return;

            using (_httpClient = new HttpClient())
            {
                string url = FacebookService.GRAPH_BASE_URL + "me/scores";

                Dictionary<string, string> lstParams = new Dictionary<string, string>();
                // Int32.ToString uses the current culture.
                lstParams.Add("score", _score.ToString());
                lstParams.Add("access_token", accessToken);

                using (var content = new FormUrlEncodedContent(lstParams))
                {
                    await _HttpSendAsync(HttpMethod.Post, url, content, new HttpRequestCallback(_OnRequestCompleted));
                }
            }
        }
    }

    /// <summary>
    /// Drives login through FacebookService instead of sending HTTP itself. The result comes from
    /// the session state read on a second StartAsync call.
    /// </summary>
    public class TaskLogin : TaskFacebook
    {
        /// <summary>
        /// WaitingForStart means login has not been requested yet. WaitingForSessionCallback means
        /// _Login was called and the next StartAsync reads the session outcome.
        /// </summary>
        enum TaskState
        {
            WaitingForStart,
            WaitingForSessionCallback
        }

        private bool _allowLoginUI;
        private string _readPermissions;
        private TaskState _state;

        public TaskLogin(string name, TaskCompletedCallback callback, bool allowLoginUI, string readPermissions)
            : base(name, callback)
        {
            _allowLoginUI = allowLoginUI;
            _readPermissions = readPermissions;

            _state = TaskState.WaitingForStart;
        }

        public override Task StartAsync()
        {
            // While a session is opening, the call returns a completed task and leaves _state
            // unchanged. The same step runs on the next call.
            if (FacebookService.Instance.IsSessionOpening)
            {
                Trace.WriteLine("FACEBOOK TaskLogin: session is opening, waiting");

                TaskCompletionSource<int> tcsDummy = new TaskCompletionSource<int>();
                tcsDummy.SetResult(0);
                return tcsDummy.Task;
            }

            switch (_state)
            {
                case TaskState.WaitingForStart:

                    Trace.WriteLine("FACEBOOK TaskLogin started");

                    // The state is set before _Login so that a later StartAsync reads the outcome
                    // instead of logging in again.
                    _state = TaskState.WaitingForSessionCallback;

                    FacebookService.Instance._Login(_allowLoginUI, _readPermissions, "");
                    break;

                case TaskState.WaitingForSessionCallback:

                    Trace.WriteLine("FACEBOOK TaskLogin finished after session callback");

                    // _OnRequestCompleted recomputes this from its arguments. Passing 200 keeps
                    // the code in the 2xx range, so the result depends only on IsSessionOpen.
                    CompletionResult = FacebookService.Instance.IsSessionOpen ?
                        TaskFacebookResult.Success :
                        TaskFacebookResult.Failed;

                    _OnRequestCompleted(CompletionResult == TaskFacebookResult.Success, null, 200);
                    break;
            }

            // The returned task is already complete because nothing here is awaited. The login
            // outcome arrives only through a later StartAsync call.
            TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
            tcs.SetResult(0);
            return tcs.Task;
        }
    }
}
