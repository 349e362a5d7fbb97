using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;
using Newtonsoft.Json;

namespace mercApp.core.actions {

	/// <summary>
	/// What App.SendRequest drives: the form to post, the binder for the answer's type tags, and
	/// one call per outcome, then OnComplete.
	/// </summary>
	public interface RequestAction<T> where T : Result {
		SerializationBinder GetBinder();
		HTTPFormBase GetForm();
		void OnComplete();
		void OnHttpError(HTTPResponse response);
		void OnJsonError(JsonReaderException jsonException);
		void OnError(Response<T> response);
		void OnSuccess(Response<T> response);
	}

}
