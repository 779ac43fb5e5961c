using System;

namespace ParkingMania.Services.Sharing
{
	/// <summary>
	/// Platform sharing used by Sharing.ShareService. The callback gets true when the text was
	/// shared.
	/// </summary>
	public interface ISharer
	{
		void Share(string share, Action<bool> afterSharing);
	}
}
