/*
 * Posts a reply to an existing thread, identified by its threadID, and gets the thread's posts
 * back.
 */
using System.Collections.Generic;
using mercApp.models.messaging;

namespace mercApp.core.actions {
	public sealed class SendReply : AbstractUpdate<SendReply.Result> {
		public SendReply(Thread thread, string message, string replyAs)
			: base("sendReply") {
			AddField("message", message);
			AddField("replyAs", replyAs);
			AddField("threadID", thread.threadID);
		}

		public class Result : DefaultResult {
			public List<Post> thread;
		}
	}
}
