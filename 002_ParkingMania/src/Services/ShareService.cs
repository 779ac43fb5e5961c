/*
 * Game component that shares text, optionally with an image, through an ISharer together with a
 * platform-specific address. It keeps itself as a static Instance and is disabled, so it gets no
 * updates. A missing sharer counts as not initialized, and sharing then silently does nothing.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;


namespace ParkingMania.Services
{
    public class ShareService : GameComponent
    {
        private ISharer _sharer;


        public static ShareService Instance { get; private set; }

        public bool IsInited
        {
            get { return _sharer != null; }
        }

        public bool CanShare
        {
            // Needs both a sharer and a non-empty address. Platforms other than Windows and iOS
            // always get an empty address, so CanShare is false there.
            get { return IsInited && !string.IsNullOrEmpty(GetShareUrl()); }
        }


        public ShareService(Game game)
            : base(game)
        {
            Enabled = false;
            Instance = this;
        }

        public override void Initialize()
        {
            if (!IsInited && _sharer != null)
            {
                Trace.WriteLine("ShareService Init");
                _sharer.Init();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sharer = null;
                Instance = null;
            }

            base.Dispose(disposing);
        }


        public async Task Share(string text, bool withImage)
        {
            // Only the sharer is checked here, not the address, so an empty address is passed on
            // if the caller skipped CanShare.
            if (!IsInited)
            {
                return;
            }

            string shareUrl = GetShareUrl();
            await _sharer.ShareAsync(text, shareUrl, withImage);
        }

        /// <summary>
        /// Windows gets one fixed address. On iOS one of four short links is picked by the HD and
        /// paid flags, and any other platform gets the empty string.
        /// </summary>
        private string GetShareUrl()
        {
            if (Ixrivan.Engine.Platform.IsWindows)
            {
                return "http://game.example";
            }
            else if (Ixrivan.Engine.Platform.IsIOS)
            {
                if (!Version.IsHD && !Version.IsPaid)
                {
                    return "http://bit.ly/1dXvZef";
                }
                else if (!Version.IsHD && Version.IsPaid)
                {
                    return "http://bit.ly/1ikQBKL";
                }
                else if (Version.IsHD && !Version.IsPaid)
                {
                    return "http://bit.ly/1efewJ8";
                }
                else if (Version.IsHD && Version.IsPaid)
                {
                    return "http://bit.ly/1mHBwpf";
                }
            }
            return "";
        }
    }
}
