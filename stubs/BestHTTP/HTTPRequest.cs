// Stands in for BestHTTP's HTTPRequest and its HTTPUpdateDelegator: the form is posted for real with
// System.Net.Http.HttpClient, and the finished callback is queued for the game loop's thread.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP {
	public class HTTPRequest {
		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; private set; }
		public HTTPRequestStates State { get; internal set; }
		public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		private readonly OnRequestFinishedDelegate _callback;
		private HTTPFormBase _form;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) {
			Uri = uri;
			MethodType = methodType;
			_callback = callback;
		}

		public void SetForm(HTTPFormBase form) {
			_form = form;
		}

		public HTTPRequest Send() {
			HTTPUpdateDelegator.CheckInstance();
			State = HTTPRequestStates.Processing;
			Task.Run(Post);
			return this;
		}

		private async Task Post() {
			HTTPResponse response = null;
			HTTPRequestStates state;
			Exception error = null;
			using (var client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
			using (var cts = new CancellationTokenSource(Timeout)) {
				try {
					var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
					if (_form != null) message.Content = _form.GetContent();
					using (var answer = await client.SendAsync(message, cts.Token)) {
						response = new HTTPResponse((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync(cts.Token));
					}
					state = HTTPRequestStates.Finished;
				} catch (OperationCanceledException e) {
					// SocketsHttpHandler reports an elapsed ConnectTimeout as a cancellation of its own.
					state = cts.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
					error = e;
				} catch (Exception e) {
					state = HTTPRequestStates.Error;
					error = e;
				}
			}
			HTTPUpdateDelegator.Enqueue(() => {
				State = state;
				// The failure is only logged here. This stub has no Exception property, unlike
				// BestHTTP's HTTPRequest, which keeps the failure there for the callback to read.
				if (error != null) Debug.Log("request " + Uri + " failed: " + state + " - " + error.Message);
				_callback(this, response);
			});
		}
	}

	sealed class HTTPUpdateDelegator : MonoBehaviour {
		private static readonly ConcurrentQueue<Action> Finished = new ConcurrentQueue<Action>();
		private static HTTPUpdateDelegator _instance;

		internal static void CheckInstance() {
			if (_instance) return;
			var go = new GameObject("HTTP Update Delegator");
			_instance = go.AddComponent<HTTPUpdateDelegator>();
			DontDestroyOnLoad(go);
		}

		internal static void Enqueue(Action finished) {
			Finished.Enqueue(finished);
		}

		private void Update() {
			Action finished;
			while (Finished.TryDequeue(out finished)) finished();
		}
	}
}
