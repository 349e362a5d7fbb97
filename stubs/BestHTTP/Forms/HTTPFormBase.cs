// Stands in for BestHTTP.Forms: a list of fields, sent url-encoded, or as multipart/form-data when it holds binary data.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BestHTTP.Forms {
	public class HTTPFieldData {
		public string Name { get; set; }
		public string Text { get; set; }
		public byte[] Binary { get; set; }
		public string FileName { get; set; }
		public string MimeType { get; set; }
	}

	public class HTTPFormBase {
		public List<HTTPFieldData> Fields { get; set; } = new List<HTTPFieldData>();
		public bool HasBinary { get; protected set; }

		public void AddField(string fieldName, string value) {
			Fields.Add(new HTTPFieldData { Name = fieldName, Text = value });
		}

		public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType) {
			Fields.Add(new HTTPFieldData { Name = fieldName, Binary = content, FileName = fileName, MimeType = mimeType });
			HasBinary = true;
		}

		public virtual void CopyFrom(HTTPFormBase fields) {
			Fields = new List<HTTPFieldData>(fields.Fields);
			HasBinary = fields.HasBinary;
		}

		internal virtual HttpContent GetContent() {
			return HasBinary ? MultiPart() : UrlEncoded();
		}

		private protected HttpContent UrlEncoded() {
			return new FormUrlEncodedContent(Fields.Where(f => f.Binary == null).Select(f => new KeyValuePair<string, string>(f.Name, f.Text)));
		}

		private protected HttpContent MultiPart() {
			var content = new MultipartFormDataContent();
			foreach (var f in Fields) {
				if (f.Binary == null) {
					content.Add(new StringContent(f.Text), f.Name);
					continue;
				}
				var part = new ByteArrayContent(f.Binary);
				part.Headers.ContentType = new MediaTypeHeaderValue(f.MimeType ?? "application/octet-stream");
				content.Add(part, f.Name, f.FileName ?? f.Name);
			}
			return content;
		}
	}

	public sealed class HTTPUrlEncodedForm : HTTPFormBase {
		internal override HttpContent GetContent() {
			return UrlEncoded();
		}
	}

	public sealed class HTTPMultiPartForm : HTTPFormBase {
		internal override HttpContent GetContent() {
			return MultiPart();
		}
	}
}
