/*
 * Base type for a friend-list entry, holding the name, gender and progress counters, while
 * subclasses supply the name lookup and the picture download. Type and IsCurrentUser are fixed at
 * construction. Dispose forwards to DisposeManaged, which subclasses override and chain to; it
 * releases OwnedProfilePicture only when one is held.
 */
using Ixrivan.Engine.Gui;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ParkingMania.Services.Friends
{
	public abstract class Friend : IDisposable
	{
		public FriendType Type { get; private set; }
		public bool IsCurrentUser { get; private set; }

		public string Name { get; set; }
		public FriendGender Gender { get; set; }
        public abstract Task<string> GetUserNameAsync(CancellationToken ct);
        public abstract Task DownloadPictureAsync(Action<AtlasImage> action, CancellationToken ct, bool skipCache = false);
        protected AtlasImage OwnedProfilePicture { get; set; }
        public static string StaticDefaultPictureName
        {
            get { return "common/profile_empty_pic"; }
        }
        /// <summary>
        /// Virtual so a subclass can pick another placeholder; the static form gives the same name
        /// without an instance.
        /// </summary>
        public virtual string DefaultPictureName
        {
            get { return StaticDefaultPictureName; }
        }
		public int LevelsCompleted { get; set; }
		public int Medals { get; set; }

		public Friend(FriendType friendType, bool isCurrentUser)
		{
			Type = friendType;
			IsCurrentUser = isCurrentUser;
			Gender = FriendGender.Unknown;
			Name = "";
            LevelsCompleted = 0;
            Medals = 0;
		}

		public void Dispose()
		{
			DisposeManaged();
		}

		protected virtual void DisposeManaged()
		{
			if (OwnedProfilePicture != null)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("Friend '{0}' disposed", Name));
				OwnedProfilePicture.Dispose();
				OwnedProfilePicture = null;
			}
		}
	}
}
