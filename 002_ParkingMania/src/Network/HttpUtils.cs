/*
 * Sends one HTTP request through a caller-supplied HttpClient and packs the outcome into an
 * HttpSendResult instead of throwing. Cancellation and transport faults leave IsSuccess false with
 * text in ErrorMsg. Any response that arrives, whatever its status, sets IsSuccess, the status
 * code and the body bytes. The static constructor sets the process-wide allowed security protocols
 * once, before the first call runs.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.Net;

namespace ParkingMania.Network
{
	public static class HttpUtils
	{
		private const SecurityProtocolType SSL_VERSIONS = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

		static HttpUtils()
		{
			ServicePointManager.SecurityProtocol = SSL_VERSIONS;
		}

		public static async Task<HttpSendResult> HttpSendAsync(HttpClient client, HttpMethod method, string requestUri, HttpContent content = null, CancellationToken ct = default(CancellationToken))
		{
			var requestUriFixed = requestUri;
			var result = new HttpSendResult();
			var response = default(HttpResponseMessage);
			var aRequest = new HttpRequestMessage( method, requestUriFixed );
			aRequest.Content = content;

			if( DebugDefines.IS_HTTP_DEBUG ) {
				string requestData = "";
				if( content != null ) {
					requestData = await content.ReadAsStringAsync();
				}
				Trace.WriteLine( "HttpSendAsync " + requestUriFixed + " content:<" + requestData + ">" );
			}

			// The continuation handles the cancel and fault outcomes itself, so this await does
			// not throw for them. In those cases response stays null and the check below returns
			// the failed result.
			await client.SendAsync( aRequest, ct ).ContinueWith(t =>
			                                                    {
				if (t.IsCanceled)
				{
					result.ErrorMsg = "HttpClient.SendAsync cancelled for uri " + requestUriFixed;
					return;
				}
				else if (t.IsFaulted)
				{
					result.ErrorMsg = string.Format("HttpClient.SendAsync exception, uri {0}\n{1}", requestUriFixed, t.Exception);
					return;
				}

				response = t.Result;
			});

			if( response == null ) {
				Trace.WriteLine( result.ErrorMsg );
				return result;
			}

			// IsSuccess only means a response arrived: a 404 still reaches this line, giving
			// ResponseCode 404 and ErrorMsg "NotFound".
			result.IsSuccess = true;

			result.ResponseCode = (int)response.StatusCode;
			if( response.Content != null ) {
				result.Data = await response.Content.ReadAsByteArrayAsync();
			}
			if( response.StatusCode != HttpStatusCode.OK ) {
				result.ErrorMsg = response.StatusCode.ToString();
			}

			string debugData = "";
			if( result.DataSize > 0 ) {
				// The preview keeps the first 256 bytes, so a 1000-byte body logs their text
				// followed by "<+744 bytes>".
				if( result.DataSize > 256 ) {
					debugData = string.Format( "{0}<+{1} bytes>", Encoding.UTF8.GetString( result.Data, 0, 256 ), result.DataSize - 256 );
				}
				else {
					debugData = Encoding.UTF8.GetString( result.Data );
				}
			}
			if( DebugDefines.IS_HTTP_DEBUG ) {
				Trace.WriteLine( string.Format( "HttpClient.SendAsync code={0},{1} url={2} data=\n{3}", result.ResponseCode, response.StatusCode, requestUriFixed, debugData ) );
			}

			return result;
		}
	}
}
