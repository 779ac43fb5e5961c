/*
 * A friend keyed by a Facebook id: it reads progress counters from a JSON record, fetches the
 * display name from the Graph API and gets the profile picture through FbPicCache. Name and the
 * owned picture act as caches, so later calls return them without network work. Equality and
 * hashing follow FbId, with object identity used when the id is 0.
 */
using Ixrivan.Engine.Gui;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Text;
using System.Threading.Tasks;

using ParkingMania.Network;
using ParkingMania.Services.Facebook;

namespace ParkingMania.Services.Friends
{
	public class FriendFacebook : Friend
	{
		public UInt64 FbId { get; private set; }

		public FriendFacebook(UInt64 id, bool isCurrentUser) : base(FriendType.Facebook, isCurrentUser)
		{
			FbId = id;
		}

		/// <summary>
		/// Only a friend holding an owned picture, which is stored only after a skipCache download,
		/// calls UnregisterCacheSkip before the base disposes that picture.
		/// </summary>
		protected override void DisposeManaged()
		{
            if (OwnedProfilePicture != null)
            {
                FbPicCache.Instance.UnregisterCacheSkip();
            }
			base.DisposeManaged();
		}

		/// <summary>
		/// Returns false unless facebook_id, levels.completed and levels.medals are all integers;
		/// facebook_id is only checked, and FbId keeps its constructor value. Fields are set in
		/// order, so a record with levels.completed but no medals updates LevelsCompleted yet
		/// returns false. The dotted keys are read as literal property names.
		/// </summary>
		public bool SetFromJsonObject(JObject fbUserObject)
		{
			JToken token = fbUserObject["facebook_id"];
			if (token == null || token.Type != JTokenType.Integer)
			{
				return false;
			}

			token = fbUserObject["levels.completed"];
			if (token != null && token.Type == JTokenType.Integer)
			{
				LevelsCompleted = (int)token;
			}
			else
			{
				return false;
			}

			token = fbUserObject["levels.medals"];
			if (token != null && token.Type == JTokenType.Integer)
			{
				Medals = (int)token;
			}
			else
			{
				return false;
			}

			return true;
		}

        public override async Task<string> GetUserNameAsync(CancellationToken ct)
        {
            Trace.WriteLine("FriendFacebook.GetUserNameAsync facebookId=" + FbId);

            // A non-empty Name is returned without a request, so after one successful lookup no
            // more requests are made.
            if (!string.IsNullOrEmpty(Name))
            {
                return Name;
            }

            HttpSendResult httpResult;

            using (var httpClient = new HttpClient())
            {
                var sb = new StringBuilder(FacebookService.GRAPH_BASE_URL);
                sb.Append(FbId);
                sb.Append("?fields=name");
                string accessToken = FacebookService.Instance.AccessToken;
                // Without a token the request is still sent, only without the access_token
                // parameter.
                if (!string.IsNullOrEmpty(accessToken))
                {
                    sb.Append("&access_token=" + accessToken);
                }

                httpResult = await HttpUtils.HttpSendAsync(httpClient, HttpMethod.Get, sb.ToString(), null, ct);
            }

            // A failed, non-200 or empty response returns Name unchanged, which is null or empty
            // at this point; a parse failure returns empty text.
            if (httpResult.IsSuccess && httpResult.ResponseCode == 200 && httpResult.DataSize > 0)
            {
                JObject jsonObj = null;
                try
                {
                    using (var stringReader = new StringReader(httpResult.UTF8String))
                    {
                        using (var reader = new JsonTextReader(stringReader))
                        {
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
                    Trace.WriteLine("FriendFacebook.GetUserNameAsync, error parsing json data");
                    return "";
                }
                JToken name = jsonObj["name"];
                if (name != null && name.Type == JTokenType.String)
                {
                    var nameStr = (string)name;
                    Trace.WriteLine(string.Format("FriendFacebook.GetUserNameAsync, got name for id {0} : '{1}'", FbId, nameStr));
                    Name = nameStr;
                }
            }

            return Name;
        }

        public override async Task DownloadPictureAsync(Action<AtlasImage> action, CancellationToken ct, bool skipCache = false)
        {
            // With id 0 the action is never called.
            if (FbId == 0)
            {
                return;
            }
            if (OwnedProfilePicture != null)
            {
                action(OwnedProfilePicture);
                return;
            }

            AtlasImage atlasImage = null;

            try
            {
                // Cancellation is swallowed below, which leaves atlasImage null, so the action is
                // skipped instead of the call throwing.
                atlasImage = await FbPicCache.Instance.DownloadPictureAsync(FbId, ct, skipCache);
            }

            catch (OperationCanceledException) { }

            if (atlasImage != null)
            {
                // Only skipCache images are kept, and later disposed, by this friend; cached
                // images go to the action without being stored.
                if (skipCache)
                {
                    OwnedProfilePicture = atlasImage;
                }
                action(atlasImage);
            }
        }

		public override bool Equals(object obj)
		{
			var rhs = obj as FriendFacebook;
			if (rhs == null)
			{
				return false;
			}

			UInt64 myId = FbId;
			UInt64 rhsId = rhs.FbId;
			// A zero id on either side falls back to reference equality; GetHashCode makes the
			// same split, so equal objects keep equal hashes.
			if (myId == 0 || rhsId == 0)
			{
				return object.ReferenceEquals(this, obj);
			}

			return myId == rhsId;
		}

		public override int GetHashCode()
		{
			if (FbId == 0)
			{
				return base.GetHashCode();
			}
			return FbId.GetHashCode();
		}
	}
}
