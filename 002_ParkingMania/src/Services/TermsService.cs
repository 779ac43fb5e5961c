/*
 * Tracks whether the player accepted the terms, stores that flag in the local save, and shows the
 * privacy window through an ITerms implementation. Initialize must run before Show, since _terms
 * is created only there. TermsTorralio builds the window lazily, shows it modally, hides it when
 * it closes, and builds a new one after a locale change.
 */
using System;
using Microsoft.Xna.Framework;
using ParkingMania.Menu;
using Ixrivan.Engine.Services;
using Ixrivan.Engine;
using ParkingMania.Services.SaveGame;
using ParkingMania.Menu.MenuWindows;

namespace ParkingMania.Services
{
    public class TermsService : GameComponent, ISaveable
    {
        public static TermsService Instance { get; private set; }
        /// <summary>
        /// Loaded from the save and then replaced by each result that Show reports.
        /// </summary>
        public bool IsCriteriaMet { get; private set; }
        /// <summary>
        /// True from Show until the window reports a result.
        /// </summary>
        public bool IsUIVisible { get; private set; }

        private ITerms _terms = null;
        private readonly ILogger _logger;

        public TermsService(Game game) : base(game)
        {
            Instance = this;
            Enabled = false;
            _logger = LoggingService.GetLogger<TermsService>();
        }

        public override void Initialize()
        {
            _logger.Log("Init");
            // A second Initialize keeps the existing instance.
            if (_terms == null)
            {
                _terms = new TermsTorralio();
            }
        }

        /// <summary>
        /// The callback that TermsTorralio receives sets IsUIVisible and IsCriteriaMet before the
        /// caller's callback runs, so the caller already sees the updated state.
        /// </summary>
        public void Show(Action<bool> criteriaMet)
        {
            _logger.Log("Show privacy window");
            IsUIVisible = true;
            _terms.Show((bool met) =>
            {
                IsUIVisible = false;
                IsCriteriaMet = met;
                criteriaMet(met);
            });
        }

        #region ISaveable

        public void OnLoad(ILoader loader)
        {
            bool criteriaMet;
            // An absent key means the terms were not accepted.
            loader.LoadItem("terms.criteriaMet", out criteriaMet, false);
            IsCriteriaMet = criteriaMet;
        }

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            // Saved only locally, unlike values sent to saverServer.
            saverLocal.SaveItem("terms.criteriaMet", IsCriteriaMet);
        }

        #endregion
    }

    /// <summary>
    /// Owns the privacy window and keeps it matched to the current locale through the
    /// OnLocaleChanged subscription, which Dispose removes.
    /// </summary>
    class TermsTorralio : ITerms, IDisposable
    {
        private PrivacyWindow _privacyWindow;

        public TermsTorralio()
        {
            _privacyWindow = null;
            GE.LocalizationService.OnLocaleChanged += _OnLocaleChanged;
        }

        public void Init()
        {
            // The window and its close handler are created once and reused for later Show calls.
            if (_privacyWindow == null)
            {
                _privacyWindow = new PrivacyWindow();
                _privacyWindow.WindowClosed += _OnWindowClosed;
            }
        }

        public override void Show(Action<bool> criteriaMet)
        {
            Init();

            // Setup receives the new callback on every Show, so the latest caller gets the result.
            _privacyWindow.Setup(criteriaMet);
            GE.UiSystem.ShowModal(_privacyWindow);
        }

        public void Dispose()
        {
            GE.LocalizationService.OnLocaleChanged -= _OnLocaleChanged;
        }

        void _OnWindowClosed(Ixrivan.Engine.Gui.Window window)
        {
            GE.UiSystem.HideModal(_privacyWindow);
        }

        private void _OnLocaleChanged()
        {
            if (_privacyWindow != null)
            {
                // The old window loses its close handler before a fresh one is built for the new
                // locale.
                _privacyWindow.WindowClosed -= _OnWindowClosed;
                _privacyWindow = null;
            }
            Init();
        }
    }
}
