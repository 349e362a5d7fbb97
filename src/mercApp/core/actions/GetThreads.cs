/*
 * Requests the message threads visible under the given readAs identity, returned in the result's
 * threads list.
 */
using System.Collections.Generic;
using mercApp.models.messaging;

namespace mercApp.core.actions {
	public sealed class GetThreads : AbstractUpdate<GetThreads.Result> {
		public GetThreads(string readAs)
			: base("getThreads") {
			AddField("readAs", readAs);
		}

		public class Result : DefaultResult {
			public List<Thread> threads;
		}
	}
}
