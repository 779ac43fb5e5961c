namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// Reads version 201 saves ("201.sav", and "200.sav" written in the same format). The format is
	/// the one SaveGameJsonLoader reads (gzipped JSON in a CryptStream); only the version differs.
	/// </summary>
	public class SaveGameJsonLoader201 : SaveGameJsonLoader, ILoader
	{
		public new const int VERSION = 201;

		public SaveGameJsonLoader201(string cryptedFileName = "201.sav")
			: base(cryptedFileName)
		{
		}

		public new int LoaderVersion => VERSION;
	}
}
