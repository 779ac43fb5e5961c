using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Ixrivan.Engine;

using Microsoft.Xna.Framework;

using ParkingMania.Network;

namespace ParkingMania.Services.Facebook
{
	/// <summary>
	/// The Facebook session and everything done with it: login with read then publish
	/// permissions, logout, the friend list, and Open Graph posts (achievements, scores,
	/// actions). The session itself is the platform's (FacebookAndroid); the rest goes through
	/// TaskFacebook tasks, run one at a time in queue order. Login and permission tasks wait for
	/// the session callback: each session change starts the current task again so it can finish.
	/// </summary>
	public class FacebookService : GameComponent
	{
		#region Variables

		/// <summary>
		/// Base of the Graph API requests; read from ServerSettings (a closed port of this machine unless set).
		/// </summary>
		public static string GRAPH_BASE_URL { get { return ServerSettings.FacebookGraphUrl; } }

		public static FacebookService Instance { get; private set; }

		private readonly string _appId;
		/// <summary>
		/// The web login page, for platforms that log in through a browser. The Android session
		/// logs in through the SDK and does not use it.
		/// </summary>
		private readonly string _loginPageUrl;

		private IFacebook _facebook;
		private readonly Queue<TaskFacebook> _tasks = new Queue<TaskFacebook>();

		#endregion

		#region Events

		/// <summary>
		/// The session opened, closed, or changed its permissions.
		/// </summary>
		public event Action SessionStateChanged = () => { };

		/// <summary>
		/// A LoginWithReadThenPublishPermissions has ended, whether or not the session opened.
		/// </summary>
		public event Action LoginCompleted = () => { };

		#endregion

		#region Constructors

		public FacebookService(Game game, string appId, string loginPageUrl)
			: base(game)
		{
			// The component needs no per-frame update.
			Enabled = false;
			Instance = this;
			_appId = appId;
			_loginPageUrl = loginPageUrl;
		}

		#endregion

		#region GameComponent

		public override void Initialize()
		{
			base.Initialize();

			if (_facebook == null && Platform.IsAndroid)
			{
				Trace.WriteLine("FacebookService Init");
				_facebook = new FacebookAndroid();
				_facebook.SessionStateChanged += _OnNativeSessionStateChanged;
				_facebook.Init(_appId);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (var task in _tasks)
				{
					task.Cancel();
				}
				_tasks.Clear();

				if (_facebook != null)
				{
					_facebook.SessionStateChanged -= _OnNativeSessionStateChanged;
					_facebook = null;
				}
				Instance = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Session

		public bool IsSessionOpen
		{
			get { return _facebook != null && _facebook.IsActiveSessionOpen; }
		}

		public bool IsSessionOpening
		{
			get { return _facebook != null && _facebook.IsActiveSessionOpening; }
		}

		public string AccessToken
		{
			get { return _facebook != null ? _facebook.AccessToken : null; }
		}

		public bool HasPermission(string permission)
		{
			return _facebook != null && _facebook.HasPermission(permission);
		}

		/// <summary>
		/// Logs in with the read permissions, then asks for the publish permissions that are not
		/// granted yet. LoginCompleted comes when both steps have ended.
		/// </summary>
		public void LoginWithReadThenPublishPermissions(string readPermissions, string publishPermissions)
		{
			Trace.WriteLine(string.Format("FacebookService.LoginWithReadThenPublishPermissions read={0} publish={1}", readPermissions, publishPermissions));
			_QueueTask(new TaskLogin("Login.TaskLogin", _OnTaskCompleted, true, readPermissions));
			_QueueTask(new TaskRequestPermissions("Login.TaskRequestPermissions", _OnLoginTaskCompleted, "", publishPermissions, false));
		}

		/// <summary>
		/// Closes the session and clears its token. userRequested is true when the logout is part
		/// of a new login (TaskRequestPermissions relogs in after an invalid session).
		/// </summary>
		public void Logout(bool userRequested)
		{
			Trace.WriteLine("FacebookService.Logout userRequested=" + userRequested);
			if (_facebook == null)
			{
				return;
			}
			_facebook.CloseActiveSessionAndClearTokenInformation();
		}

		public void ReauthorizeWithReadPermissions(string readPermissions)
		{
			if (_facebook != null)
			{
				_facebook.ReauthorizeWithPermissions(readPermissions, "");
			}
		}

		public void ReauthorizeWithPublishPermissions(string publishPermissions)
		{
			if (_facebook != null)
			{
				_facebook.ReauthorizeWithPermissions("", publishPermissions);
			}
		}

		public void RaiseSessionStateChangedEvent()
		{
			SessionStateChanged();
		}

		/// <summary>
		/// Opens the session (TaskLogin). The answer comes as a session change; a session that
		/// could not even start opening is answered the same way, so the waiting task finishes.
		/// </summary>
		internal void _Login(bool allowLoginUI, string readPermissions, string publishPermissions)
		{
			if (_facebook == null)
			{
				GE.SchedulerService.CallAfter(TimeSpan.Zero, _OnNativeSessionStateChanged);
				return;
			}

			bool isOpening = _facebook.OpenActiveSession(allowLoginUI, readPermissions, publishPermissions);
			Trace.WriteLine("FacebookService._Login OpenActiveSession=" + isOpening);
			if (!isOpening && !IsSessionOpening)
			{
				GE.SchedulerService.CallAfter(TimeSpan.Zero, _OnNativeSessionStateChanged);
			}
		}

		private void _OnNativeSessionStateChanged()
		{
			Trace.WriteLine(string.Format("FacebookService session state changed, open={0} opening={1}", IsSessionOpen, IsSessionOpening));
			SessionStateChanged();
			// Login and permission tasks finish on the call after the session callback.
			_StartCurrentTask();
		}

		#endregion

		#region Friends

		/// <summary>
		/// The Graph answer with the player's friends (JSON with a "data" array of id and name),
		/// or null when there is no session or the request failed.
		/// </summary>
		public async Task<string> GetFriendsAsync(CancellationTokenSource cts)
		{
			string accessToken = AccessToken;
			if (string.IsNullOrEmpty(accessToken))
			{
				return null;
			}

			HttpSendResult result;
			using (var httpClient = new HttpClient())
			{
				string url = GRAPH_BASE_URL + "me/friends?fields=id,name&access_token=" + accessToken;
				result = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Get, url, null, cts.Token);
			}

			if (!result.IsSuccess || result.ResponseCode != 200)
			{
				Trace.WriteLine("FacebookService.GetFriendsAsync failed " + result);
				return null;
			}
			return result.UTF8String;
		}

		#endregion

		#region Publishing

		public void PublishAchievement(string achievementUrl)
		{
			_QueueTask(new TaskPublishAchievement("PublishAchievement", _OnTaskCompleted, achievementUrl));
		}

		public void PublishAchievements(List<string> achievementUrls)
		{
			_QueueTask(new TaskPublishAchievements("PublishAchievements", _OnTaskCompleted, achievementUrls));
		}

		public void UnpublishAchievement(string achievementUrl)
		{
			_QueueTask(new TaskUnpublishAchievement("UnpublishAchievement", _OnTaskCompleted, achievementUrl));
		}

		public void PublishScore(int score)
		{
			_QueueTask(new TaskPublishScore("PublishScore", _OnTaskCompleted, score));
		}

		public void PublishGraphAction(string graphPath, string objectName, string objectUrl)
		{
			_QueueTask(new TaskPublishGraphAction("PublishGraphAction", _OnTaskCompleted, graphPath, objectName, objectUrl));
		}

		#endregion

		#region Tasks

		/// <summary>
		/// Adds a task; it starts at once when nothing else is running.
		/// </summary>
		internal void _QueueTask(TaskFacebook task)
		{
			Trace.WriteLine("FacebookService queued " + task.Name);
			_tasks.Enqueue(task);
			if (_tasks.Count == 1)
			{
				_StartCurrentTask();
			}
		}

		/// <summary>
		/// The completion callback of the queued tasks: drops the finished task and starts the
		/// next one.
		/// </summary>
		internal void _OnTaskCompleted(TaskFacebook task)
		{
			Trace.WriteLine(string.Format("FacebookService task {0} completed: {1}", task.Name, task.CompletionResult));
			if (_tasks.Count > 0 && _tasks.Peek() == task)
			{
				_tasks.Dequeue();
				_StartCurrentTask();
			}
		}

		private void _OnLoginTaskCompleted(TaskFacebook task)
		{
			_OnTaskCompleted(task);
			LoginCompleted();
		}

		private void _StartCurrentTask()
		{
			if (_tasks.Count == 0)
			{
				return;
			}

			var task = _tasks.Peek();
			Trace.WriteLine("FacebookService starting " + task.Name);
			task.StartAsync().ContinueWith(t =>
			{
				if (t.IsFaulted)
				{
					// A task that threw never calls back; it is dropped so the queue goes on.
					Trace.WriteLine("FacebookService task " + task.Name + " failed: " + t.Exception);
					_OnTaskCompleted(task);
				}
			});
		}

		#endregion
	}
}
