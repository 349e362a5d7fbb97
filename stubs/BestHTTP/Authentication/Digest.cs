// Stands in for BestHTTP's Digest authentication, only as far as DigestStore needs it: no challenge is
// ever parsed here, so a digest protects every URI of its host.
using System;

namespace BestHTTP.Authentication {
	public sealed class Digest {
		public Uri Uri { get; private set; }

		internal Digest(Uri uri) {
			Uri = uri;
		}

		public bool IsUriProtected(Uri uri) {
			return string.CompareOrdinal(uri.Host, Uri.Host) == 0;
		}
	}
}
