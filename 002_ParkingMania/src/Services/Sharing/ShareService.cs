/*
 * Picks a random share message, translates it and passes it to a sharer, relaying the sharer's
 * result through SharingFinished. Instance is set only in Initialize, so it is null before
 * initialization, and Initialize also turns off updates.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;

namespace ParkingMania.Services.Sharing
{
	public class ShareService : GameComponent
	{
		public static ShareService Instance { get; private set; }

		public ShareService(Game game) : base(game)
		{
			_logger = LoggingService.GetLogger<ShareService>();

			_sharer = new SharerAndroid();
			
			_shareStrings = new List<string>
			{
				"Just have a look http://share.example/game",
				"You playing that? http://share.example/game",
				"Addicted to this game http://share.example/game",
				"Promise, you wont play this! http://share.example/game"
			};
		}

		public override void Initialize()
		{
			_logger.Log("Init");
			Instance = this;
			
			Enabled = false;
		}
		
		public void Share()
		{
			_logger.Log("Start sharing");
			_sharer.Share(_ShareString, result =>
			{
				_logger.Log("Sharing finished with result: {0}", result);
				this.SharingFinished(result);
			} );
		}


		/// <summary>
		/// Starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public event Action<bool> SharingFinished = a => { };

	
		public bool IsSharingAvaliable()
		{
			return false;
		}

		/// <summary>
		/// Each read picks a new random message key and runs it through localization, so two reads
		/// can differ.
		/// </summary>
		private string _ShareString => GE.LocalizationService.GetTranslation(_shareStrings[Utils.Rand.Next(_shareStrings.Count)]);

		private readonly ILogger _logger;
		private readonly ISharer _sharer;
		private readonly List<string> _shareStrings;
	}
}
