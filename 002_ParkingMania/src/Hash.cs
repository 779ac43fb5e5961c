using System.Text;
using System.Security.Cryptography;

namespace ParkingMania
{
	public static class Hash
	{
		#region Public

		/// <summary>
		/// Returns the 32 uppercase hex characters of the MD5 digest.
		/// </summary>
		public static string CalculateMD5Hash(string input)
		{
			// step 1, calculate MD5 hash from input
			MD5 md5 = MD5.Create();
			// ASCII encoding turns non-ASCII characters into '?', so different inputs can hash
			// alike.
			byte[] inputBytes = Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			var sb = new StringBuilder();
			for (var i = 0; i < hash.Length; i++)
				sb.Append(hash[i].ToString("X2"));

			return sb.ToString();
		}

		#endregion
	}
}
