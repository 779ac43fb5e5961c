/*
 * Converts objects to strings and strings back into objects of a requested type.
 */
namespace ParkingMania.Utils.Converting
{
	public interface IConverter
	{
		string SerializeObject(object obj);

		string SerializeObjectRaw(object obj);

		T DeserializeObject<T>(string value);
	}
}
