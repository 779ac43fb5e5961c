/*
 * Makes sure the open Facebook session holds a set of read or publish permissions, and asks for
 * more only when the Graph API reports them missing. StartAsync checks the session, fetches
 * me/permissions over HTTP and passes the response to _OnGetPermissionsRequestCompleted. That
 * method either finishes the task, asks FacebookService to reauthorize, or treats the session as
 * invalid. A state field lets StartAsync run more than once: the first run sends the query, and a
 * run after a reauthorization request only reports success. When relogin is allowed, _Relogin logs
 * out and queues fresh login and permission tasks that carry the caller's callback.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Diagnostics;

using Ixrivan.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.Facebook
{
	public class TaskRequestPermissions : TaskFacebook
	{
		/// <summary>
		/// When true, a closed or invalid session triggers logout and a queued relogin; when false
		/// the task fails, and it also logs out if the session is invalid.
		/// </summary>
		bool _doReloginOnError;
		enum TaskState
		{
			Idle,
			WaitingForStart,
			WaitingForReauthCallback	
		}
		/// <summary>
		/// Starts as WaitingForStart. It becomes Idle as soon as the query begins, so a repeated
		/// StartAsync does nothing, and WaitingForReauthCallback once reauthorization has been
		/// requested.
		/// </summary>
		TaskState _state = TaskState.WaitingForStart;

		/// <summary>
		/// Comma-separated permission names; a non-empty publish list takes priority over the read
		/// list in both the check and the reauthorization.
		/// </summary>
		string _readPermissions = "";
		string _publishPermissions = "";

		public TaskRequestPermissions(string name, TaskCompletedCallback callback, string readPermissions, string publishPermissions, bool doReloginOnError) :
			base(name, callback)
		{
			_readPermissions = readPermissions;
			_publishPermissions = publishPermissions;
			_doReloginOnError = doReloginOnError;
		}

		public async override Task StartAsync()
		{
			if (_state == TaskState.Idle)
			{
				Trace.WriteLine("Facebook TaskRequestPermissions is idle");
				return;
			}
			// Returns before touching _state, so the task keeps its state and a later StartAsync
			// can still run it once the session is open.
			if (FacebookService.Instance.IsSessionOpening)
			{
				Trace.WriteLine("Facebook TaskRequestPermissions: session is opening, waiting");
				return;
			}

			switch (_state)
			{
			case TaskState.WaitingForStart:
				// Set to Idle before the awaited request, so a StartAsync that arrives while the
				// request is in flight returns early instead of sending a second query.
				_state = TaskState.Idle;

				if (FacebookService.Instance.IsSessionOpen)
				{
					string accessToken = FacebookService.Instance.AccessToken;
					if (string.IsNullOrEmpty(accessToken))
					{
						_OnRequestCompleted(false, null, 0);
					}
					else
					{
						Trace.WriteLine(string.Format("Facebook TaskRequestPermissions started read={0} publish={1}",
													  _readPermissions, _publishPermissions));

						// Assigned to the inherited field that _HttpSendAsync works with; the
						// client lives only for the awaited send.
						using (_httpClient = new HttpClient())
						{
							var sb = new StringBuilder(FacebookService.GRAPH_BASE_URL);
							sb.Append("me/permissions?access_token=");
							sb.Append(accessToken);
							await _HttpSendAsync(HttpMethod.Get, sb.ToString(), null, _OnGetPermissionsRequestCompleted);
						}
					}
				}
				else
				{
					if (_doReloginOnError)
					{
						_Relogin();
					}
					else
					{
						Trace.WriteLine("Facebook TaskRequestPermissions will not start as there is no open session");
					}
					_OnRequestCompleted(false, null, 0);							
				}
				break;

			case TaskState.WaitingForReauthCallback:
				Trace.WriteLine("Facebook TaskRequestPermissions finished after reauthorization");
				// Reached on the StartAsync after reauthorization was requested; it reports
				// success with code 200 without checking again which permissions were granted.
				_OnRequestCompleted(true, null, 200);
				break;
			}
		}

		void _Relogin()
		{
			Trace.WriteLine("Facebook Logout and login");
			// The caller's callback moves onto the last queued task, and this task's own callback
			// becomes the service's handler, so the caller hears back from the end of the relogin
			// chain.
			var savedCallback = _taskCmplCallback;
			_taskCmplCallback = FacebookService.Instance._OnTaskCompleted;
			FacebookService.Instance.Logout(true);

			// With publish permissions, a login with the read list is queued first, then a new
			// task for the publish list alone. That task has relogin disabled, so a second failure
			// cannot queue another relogin.
			if (!string.IsNullOrEmpty(_publishPermissions))
			{
				var loginTask = new TaskLogin("Relogin.TaskLogin", FacebookService.Instance._OnTaskCompleted, true, _readPermissions);
				FacebookService.Instance._QueueTask(loginTask);

				var reqTask = new TaskRequestPermissions("Relogin.TaskRequestPermissions", savedCallback, "", _publishPermissions, false);
				FacebookService.Instance._QueueTask(reqTask);
			}
			else
			{
				var loginTask = new TaskLogin("Relogin.TaskLogin", savedCallback, true, _readPermissions);
				FacebookService.Instance._QueueTask(loginTask);
			}
		}

		void _OnGetPermissionsRequestCompleted(bool isSuccess, byte[] data, int responseCode)
		{
			Trace.WriteLine(string.Format("Facebook _OnGetPermissionsRequestCompleted isSuccess={0}, dataSize={1}, responseCode={2}",
										  isSuccess, 
			                             data != null ? data.Length : 0, 
			                             responseCode));
			if (!isSuccess)
			{
				Trace.WriteLine("Facebook: failed to get permissions");
				_OnRequestCompleted(false, null, responseCode);
				return;
			}

			JObject jsonObj = null;
			try
			{
				using (var stringReader = new StringReader(Encoding.UTF8.GetString(data)))
				{
					using (var reader = new JsonTextReader(stringReader))
					{
						// A body whose root is not a JSON object throws on the cast; the exception
						// is caught and jsonObj stays null, which fails the task below.
						jsonObj = (JObject)JToken.ReadFrom(reader);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}

			if (jsonObj == null)
			{
				Trace.WriteLine("Facebook: error parsing json data");
				_OnRequestCompleted(false, data, responseCode);
				return;
			}

			if (responseCode != 200)
			{
				string message = "failed to get permissions";
				int code = 0;
				int subcode = 0;
				// Missing or wrongly typed message, code or error_subcode fields keep the defaults
				// set above.
				JToken err = jsonObj["error"];
				if (err != null && err.Type == JTokenType.Object)
				{
					var json = (JObject)err;
					err = json["message"];
					if (err != null && err.Type == JTokenType.String)
					{
						message = (string)err;
					}
					err = json["code"];
					if (err != null && err.Type == JTokenType.Integer)
					{
						code = (int)err;
					}
					err = json["error_subcode"];
					if (err != null && err.Type == JTokenType.Integer)
					{
						subcode = (int)err;
					}
				}

				bool isSessionInvalid = false;
				// A 400 with code 190 marks the session invalid for every subcode except 459 and
				// 464, which only show an alert. A 400 with code 2500, or any 401, also marks it
				// invalid; 402, 403 and other codes only fail the task.
				switch (responseCode)
				{
				case 400:
					switch (code)
					{
					case 190:
						switch (subcode)
						{
						// User is checkpointed
						case 459:
						// User is disabled
						case 464:
							PlatformCommandsService.Instance.ShowAlert("Facebook error: " + message, false, "OK", "Cancel");
							break;
						// This includes case when STokenExpired AND case when user logged out manually and logged in with incorrect credentials
						// Not enough info from Facebook API to determine which case it is.
						// See http://stackoverflow.com/questions/13216132/how-to-differentiate-the-different-login-expire-causes-of-facebook-android-graph
						case 458:
						case 460:
						case 463:
						case 466: 
							isSessionInvalid = true;
							break;
						default: 
							isSessionInvalid = true;
							break;
						}

						break;

					// One of facebook doc examples
					case 2500:
						isSessionInvalid = true;
						break;						
					}
					break;

				case 401:
					isSessionInvalid = true;
					break;

				case 402:
					break;

				case 403:
					break;
				}

				if (isSessionInvalid)
				{
					if (_doReloginOnError)
					{
						_Relogin();
					}
					else
					{
						FacebookService.Instance.Logout(false);
					}
				}
				// Not logged when a relogin was started, because the queued tasks take over from
				// here.
				if (!isSessionInvalid || !_doReloginOnError)
				{
					Trace.WriteLine("Facebook: Failed to get permissions: " + message);
				}

				_OnRequestCompleted(false, data, responseCode);
				return;
			}

			bool isPublishPermissions = !string.IsNullOrEmpty(_publishPermissions);
			string permissions = isPublishPermissions ? _publishPermissions : _readPermissions;
			// Split on commas only, without trimming; for example, "email,user_friends" gives the
			// set {email, user_friends}.
			string[] permissionsSplitted = permissions.Split(',');
			var requiredPermissions = new HashSet<string>(permissionsSplitted);

			// Check granted permissions and remove them from requiredPermissions if they are granted
			JToken data2 = jsonObj["data"];
			if (data2 != null && data2.Type == JTokenType.Array)
			{
				JArray perms = (JArray)data2;
				foreach (JToken p in perms)
				{
					if (p.Type == JTokenType.Object)
					{
						jsonObj = (JObject)p;
						JToken permToken = jsonObj["permission"];
						if (permToken != null && permToken.Type == JTokenType.String)
						{
							string perm = (string)permToken;
							JToken statusToken = jsonObj["status"];
							if (statusToken != null && statusToken.Type == JTokenType.String)
							{
								string status = (string)statusToken;
								if (status == "granted" && requiredPermissions.Contains(perm))
								{
									// A permission counts as present only if the response lists it
									// as granted and FacebookService.HasPermission also reports
									// it; otherwise it stays required and forces reauthorization.
									if (FacebookService.Instance.HasPermission(perm))
									{
										requiredPermissions.Remove(perm);
									}
								}
							}
						}
					}
				}
			}

			// For example, if publish_actions is wanted and the response and the service both show
			// it granted, the set empties and the task succeeds without a prompt.
			if (requiredPermissions.Count == 0)
			{
				Trace.WriteLine("Facebook: TaskRequestPermissions finished, permissions already granted");
				FacebookService.Instance.RaiseSessionStateChangedEvent();
				_OnRequestCompleted(true, data, 200);
				return;
			}

			Trace.WriteLine("Facebook: TaskRequestPermissions calling ReauthorizeWithPermissions");
			// Set before the reauthorization call, so the next StartAsync takes the
			// WaitingForReauthCallback branch and completes the task.
			_state = TaskState.WaitingForReauthCallback;
			if (!string.IsNullOrEmpty(_publishPermissions))
			{
				FacebookService.Instance.ReauthorizeWithPublishPermissions(_publishPermissions);
			}
			else
			{
				FacebookService.Instance.ReauthorizeWithReadPermissions(_readPermissions);
			}
		}
	}
}
