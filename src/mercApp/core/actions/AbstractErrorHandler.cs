/*
 * Base for objects that only receive a request's error callbacks; AbstractUpdate forwards HTTP,
 * JSON and server errors to one of these. Its binder, form and success members throw
 * NotSupportedException, so a handler cannot itself be sent or succeed.
 */
using System;
using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;
using Newtonsoft.Json;

namespace mercApp.core.actions {

	public abstract class AbstractErrorHandler<T> : RequestAction<T> where T : Result {
		
		public abstract void OnHttpError(HTTPResponse response);

		public abstract void OnJsonError(JsonReaderException jsonException);

		public abstract void OnError(Response<T> response);

		#region RequestAction implementation
		
		public SerializationBinder GetBinder() {
			throw new NotSupportedException();
		}

		public HTTPFormBase GetForm() {
			throw new NotSupportedException();
		}
		
		public void OnSuccess(Response<T> response) {
			throw new NotSupportedException();
		}

		public void OnComplete() {}

		#endregion

	}

}
