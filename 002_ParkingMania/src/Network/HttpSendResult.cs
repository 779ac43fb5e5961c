/*
 * Holds the outcome of one HTTP send: a success flag, status code, raw body bytes and error text,
 * with size and UTF-8 views of the body that return 0 or "" when there is no body.
 */
using System.Text;

namespace ParkingMania.Network
{
	public class HttpSendResult
	{
		public bool IsSuccess;
		public byte[] Data;
		public int ResponseCode;
		public string ErrorMsg = "";

		public int DataSize {
			get {
				if (Data == null) {
					return 0;
				}
				return Data.Length;
			}
		}

		public string UTF8String {
			get {
				if (Data == null) {
					return "";
				}
				return Encoding.UTF8.GetString(Data);
			}
		}

		public override string ToString ()
		{
			return string.Format( "IsSuccess={0}, DataSize={1}, ResponseCode={2}", IsSuccess, DataSize, ResponseCode );
		}
	}
}
