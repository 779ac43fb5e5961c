/*
 * An ISharer that logs when a share is requested.
 */
using System;
using System.Runtime;
using Ixrivan.Engine;
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.Sharing
{
	public class SharerAndroid : ISharer
	{
		public SharerAndroid()
		{
			_logger = LoggingService.GetLogger<SharerAndroid>();
		}

		public void Share(string share, Action<bool> afterSharing)
		{
			_logger.Log("Start sharing");
		}

		private readonly ILogger _logger;
	}
}
