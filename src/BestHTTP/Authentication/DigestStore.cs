/*
 * Keeps one Digest per host in a process-wide dictionary, with every access under a single lock so
 * calls from different threads do not corrupt it. GetOrCreate adds an entry on first use. Get
 * looks an entry up but returns null when the stored digest does not cover the requested URI.
 * Remove drops the host's entry.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP.Authentication
{
    internal static class DigestStore
    {
        /// <summary>
        /// Keyed by Uri.Host alone, so different ports or paths on the same host share one entry.
        /// </summary>
        private static Dictionary<string, Digest> Digests = new Dictionary<string, Digest>();
        private static object Locker = new object();

        public static Digest Get(Uri uri)
        {
            lock (Locker)
            {
                Digest digest = null;
                if (DigestStore.Digests.TryGetValue(uri.Host, out digest))
                {
                    // According to http://tools.ietf.org/html/rfc2617#section-3.2.2 :
                    //  For each challenge value that has a matching realm value,
                    //      the userhash, user, and opaque values must also match.
                    if (!digest.IsUriProtected(uri))
                        return null;
                }

                return digest;
            }
        }

        public static Digest GetOrCreate(Uri uri)
        {
            lock(Locker)
            {
                Digest digest = null;
                if (!DigestStore.Digests.TryGetValue(uri.Host, out digest))
                    DigestStore.Digests.Add(uri.Host, digest = new Authentication.Digest(uri));

                return digest;
            }
        }

        public static void Remove(Uri uri)
        {
            lock(Locker)
            {
                DigestStore.Digests.Remove(uri.Host);
            }
        }
    }
}
