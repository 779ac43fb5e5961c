namespace ParkingMania.Utils
{
	/// <summary>
	/// Builds the objects of an ObjectPool when plain new T() is not enough.
	/// </summary>
	public interface IObjectPoolCreator<T>
	{
		T Create();
	}
}
