/*
 * A friend with no backing service: the current user gets the localized "Me" name, and both async
 * methods finish at once, with the picture download never calling its action.
 */
using Ixrivan.Engine.Gui;
using System;
using System.Threading;
using System.Threading.Tasks;

using static Ixrivan.Engine.GE;

namespace ParkingMania.Services.Friends
{
	public class FriendFake : Friend
	{
		public FriendFake(bool isCurrentUser) : base(FriendType.Fake, isCurrentUser)
		{
            if (isCurrentUser)
            {
                Name = LocalizationService.GetTranslation("Me");
            }
		}

        public override async Task<string> GetUserNameAsync(CancellationToken ct)
        {
            if (string.IsNullOrEmpty(Name))
            {
                // Awaiting an already completed task does no work; Name is returned whether or not
                // it is empty.
                var tcs = new TaskCompletionSource<int>();
                tcs.SetResult(0);
                await tcs.Task;
            }
            return Name;
        }

        public override Task DownloadPictureAsync(Action<AtlasImage> action, CancellationToken ct, bool skipCache = false)
        {
            var tcs = new TaskCompletionSource<int>();
            tcs.SetResult(0);
            return tcs.Task;
        }
	}
}
