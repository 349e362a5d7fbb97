/*
 * Declares the callback signatures for upload progress, download progress, request completion and
 * redirection, plus the enums for HTTP methods, request states, connection states and supported
 * protocols.
 */
using System;

namespace BestHTTP
{
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
    /// <summary>
    /// Download progress reports int counts, while upload progress uses long.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    /// <summary>
    /// Returns a bool, so the handler gives an answer for each redirect to redirectUri.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    public enum HTTPMethods
    {
        /// <summary>
        /// Get is explicitly 0, so a default-initialized HTTPMethods value is Get.
        /// </summary>
        Get = 0,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        WaitForRecycle,
        Free,
        AbortRequested,
        TimedOut,
        Closed
    }

    enum SupportedProtocols
    {
        HTTP,
        WebSocket,
    }
}
