namespace ParkingMania.Services
{
	public class PlatformCommandsService
	{
		public delegate void AlertOKClickedHandler();
		public event AlertOKClickedHandler AlertOKClicked;

		public delegate void AlertCancelClickedHandler();
		public event AlertCancelClickedHandler AlertCancelClicked;

		IPlatformCommands _commands;

		private PlatformCommandsService() 
		{
			// This makes it impossible to use "new" to create an instance

#if __ANDROID__
			_commands = new AndroidCommands ();
#elif WINDOWS_PHONE
			_commands = new WindowsPhoneCommands();
#endif
		}

		private static PlatformCommandsService _instance = new PlatformCommandsService ();
		public static PlatformCommandsService Instance 
		{
			get { return _instance; }
		}

		public void OpenUrl(string url)
		{
			_commands.OpenUrl (url);
		}

		public void ShowAlert(string msg, bool isNeedNegativeButton = false, string positiveButtonCaption = "OK", string negativeButtonCaption = "Cancel")
		{
			_commands.ShowAlert (msg, isNeedNegativeButton, positiveButtonCaption, negativeButtonCaption);
		}

		public void RaiseAlertOKClicked()
		{
			if(AlertOKClicked != null)
				AlertOKClicked();
			AlertOKClicked = null;
			AlertCancelClicked = null;
		}

		public void RaiseAlertCancelClicked()
		{
			if(AlertCancelClicked != null)
				AlertCancelClicked();
			AlertOKClicked = null;
			AlertCancelClicked = null;
		}
	}
}
