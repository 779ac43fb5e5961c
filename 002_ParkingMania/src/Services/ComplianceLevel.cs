namespace ParkingMania.Services
{
	/// <summary>
	/// Compliance level handed to the native terms session (TermsAndroid.Init), which takes it as
	/// its integer value.
	/// </summary>
	public enum ComplianceLevel
	{
		Default = 0,
	}
}
