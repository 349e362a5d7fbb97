// Stands in for BestHTTP's HTTPResponse: the status code and body of a finished request.
using System.Text;

namespace BestHTTP {
	public class HTTPResponse {
		public int StatusCode { get; protected set; }
		public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
		public byte[] Data { get; private set; }
		public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }

		internal HTTPResponse(int statusCode, byte[] data) {
			StatusCode = statusCode;
			Data = data;
		}
	}
}
