using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace ParkingMania.Network
{
	public static class SSLPolicyUtils
	{
		private static RemoteCertificateValidationCallback _defaultValidationCallback;

		public static void EnableTrustAllCertificates()
		{
			if( _defaultValidationCallback == null ) {
				_defaultValidationCallback = ServicePointManager.ServerCertificateValidationCallback;
				ServicePointManager.ServerCertificateValidationCallback =
					new RemoteCertificateValidationCallback(
                                    ( object sender,
                                      X509Certificate certificate,
                                      X509Chain chain,
                                      SslPolicyErrors sslPolicyErrors ) => {
					return true;
				} );
			}
		}

		public static void DisableTrustAllCertificates()
		{
			if( _defaultValidationCallback != null ) {
				ServicePointManager.ServerCertificateValidationCallback = _defaultValidationCallback;
				_defaultValidationCallback = null;
			}
		}
	}
}
