using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
    /// <summary>
    /// The terms and age check at start-up, over the native session (TermsAndroid). The session
    /// says when it has a dialog to show (IsPendingDialogDisplay); LogoController then calls
    /// ShowUI and waits while IsUIVisible. IsCriteriaMet gates Facebook and Google Play Games
    /// (ServicesAvailability) and stays false until the session reports the criteria met.
    /// </summary>
    public class Terms : GameComponent
    {
        public static Terms Instance { get; private set; }

        private ITerms _terms;

        public bool IsCriteriaMet { get; private set; }
        public bool IsUIVisible { get; private set; }
        public bool IsPendingDialogDisplay { get; private set; }

        public Terms(Game game) : base(game)
        {
            // The component needs no per-frame update.
            Enabled = false;
            Instance = this;
        }

        public override void Initialize()
        {
            base.Initialize();

            if (_terms == null)
            {
                Trace.WriteLine("Terms Init");
                _terms = new TermsAndroid();
                _terms.CriteriaMet += _OnCriteriaMet;
                _terms.CriteriaNotMet += _OnCriteriaNotMet;
                _terms.PendingDialogDisplay += _OnPendingDialogDisplay;
                _terms.Init(false, ComplianceLevel.Default);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_terms != null)
                {
                    _terms.CriteriaMet -= _OnCriteriaMet;
                    _terms.CriteriaNotMet -= _OnCriteriaNotMet;
                    _terms.PendingDialogDisplay -= _OnPendingDialogDisplay;
                    _terms.Close();
                    _terms = null;
                }
                Instance = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the pending dialog; it stays visible until the session answers.
        /// </summary>
        public void ShowUI()
        {
            if (_terms == null)
            {
                return;
            }

            IsPendingDialogDisplay = false;
            IsUIVisible = true;
            _terms.ShowUI();
        }

        private void _OnCriteriaMet()
        {
            Trace.WriteLine("Terms criteria met");
            IsCriteriaMet = true;
            IsUIVisible = false;
        }

        private void _OnCriteriaNotMet()
        {
            Trace.WriteLine("Terms criteria not met");
            IsCriteriaMet = false;
            IsUIVisible = false;
        }

        private void _OnPendingDialogDisplay()
        {
            Trace.WriteLine("Terms pending dialog display");
            IsPendingDialogDisplay = true;
        }
    }
}
