using System.Threading.Tasks;

namespace ParkingMania.Services
{
	/// <summary>
	/// Platform sharing used by ShareService: posts a text with a link, optionally with a
	/// screenshot.
	/// </summary>
	public interface ISharer
	{
		void Init();

		Task ShareAsync(string text, string url, bool withImage);
	}
}
