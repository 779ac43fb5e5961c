using System;

namespace ParkingMania.Services
{
	/// <summary>
	/// A terms and age check. TermsAndroid runs the native age-verification session (Init,
	/// ShowUI, Close) and reports through the events; TermsTorralio shows the in-game privacy
	/// window through Show. Each overrides the members it has; the others do nothing.
	/// </summary>
	public abstract class ITerms
	{
		public event Action CriteriaMet = () => { };
		public event Action CriteriaNotMet = () => { };

		/// <summary>
		/// The session has a dialog to show; the owner decides when, by calling ShowUI.
		/// </summary>
		public event Action PendingDialogDisplay = () => { };

		public virtual void Init(bool preCoppa, ComplianceLevel level)
		{
		}

		public virtual void Close()
		{
		}

		public virtual void ShowUI()
		{
		}

		/// <summary>
		/// Shows the terms and calls criteriaMet once with the answer. By default this shows the
		/// session's UI and answers from the next CriteriaMet or CriteriaNotMet.
		/// </summary>
		public virtual void Show(Action<bool> criteriaMet)
		{
			Action onMet = null;
			Action onNotMet = null;
			onMet = () =>
			{
				CriteriaMet -= onMet;
				CriteriaNotMet -= onNotMet;
				criteriaMet(true);
			};
			onNotMet = () =>
			{
				CriteriaMet -= onMet;
				CriteriaNotMet -= onNotMet;
				criteriaMet(false);
			};
			CriteriaMet += onMet;
			CriteriaNotMet += onNotMet;
			ShowUI();
		}

		protected void RaiseCriteriaMet()
		{
			CriteriaMet();
		}

		protected void RaiseCriteriaNotMet()
		{
			CriteriaNotMet();
		}

		protected void RaisePendingDialogDisplay()
		{
			PendingDialogDisplay();
		}
	}
}
