/*
 * Requests the posts of one thread by ID, read as the given identity, and returns them in the
 * result's thread list.
 */
using System.Collections.Generic;
using mercApp.models.messaging;

namespace mercApp.core.actions {
	public sealed class GetThread : AbstractUpdate<GetThread.Result> {
		private prefabs.ViewThreadsPage _page;

		public GetThread(int threadID, string readAs)
			: base("getThread") {
			AddField("threadID", threadID);
			AddField("readAs", readAs);
		}

		public class Result : DefaultResult {
			public List<Post> thread;
		}
	}
}
