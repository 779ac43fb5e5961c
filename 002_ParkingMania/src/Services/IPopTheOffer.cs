namespace ParkingMania.Services
{
	/// <summary>
	/// Platform side of PopTheOffer, the offer overlay. PopTheOfferAndroid is the Android
	/// implementation.
	/// </summary>
	public abstract class IPopTheOffer
	{
		public abstract void Init(string theme);

		public abstract void Show();

		public abstract void Hide();

		public abstract void CloseSession();
	}
}
