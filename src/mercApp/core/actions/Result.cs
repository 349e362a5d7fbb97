namespace mercApp.core.actions {

	/// <summary>
	/// The "result" part of every answer. serverIn and serverOut are seconds since 1970 UTC; error
	/// marks an answer the server refused, with msg as its text.
	/// </summary>
	public class Result {
		public double serverIn;
		public double serverOut;
		public bool error;
		public string msg;
	}

}
