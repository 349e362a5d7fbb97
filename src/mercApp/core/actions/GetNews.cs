/*
 * Fetches one news item with a title, message and timestamp.
 */
using System;

namespace mercApp.core.actions {
	public class GetNews : AbstractUpdate<GetNews.Result> {

		public sealed class News {
			public string title;
			public string message;
			public DateTime dt;
		}

		public sealed class Result : DefaultResult {
			public News news;
		}

		public GetNews() : base("getNews") {}
	}
}
