/*
 * Swaps the process-wide server certificate validation callback for one that returns true for
 * every certificate. The callback that was in place at the swap is saved, and the disable method
 * restores it.
 */
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace ParkingMania.Network
{
	public static class SSLPolicyUtils
	{
		private static RemoteCertificateValidationCallback _defaultValidationCallback;
		/// <summary>
		/// Guards both methods: repeated enables keep the first saved callback, and a disable
		/// without an earlier enable changes nothing.
		/// </summary>
		private static bool _trustAllEnabled;

		public static void EnableTrustAllCertificates()
		{
			if( !_trustAllEnabled ) {
				_trustAllEnabled = true;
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
			if( _trustAllEnabled ) {
				ServicePointManager.ServerCertificateValidationCallback = _defaultValidationCallback;
				_defaultValidationCallback = null;
				_trustAllEnabled = false;
			}
		}
	}
}
