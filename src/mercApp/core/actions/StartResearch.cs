/*
 * Requests research of one type, and a type missing from Models.con.research throws
 * ArgumentException in the constructor.
 */
using System;
using mercApp.models;

namespace mercApp.core.actions {
	public sealed class StartResearch : AbstractUpdate<DefaultResult> {
		public StartResearch(string type)
			: base("startResearch") {
			if (!Models.con.research.ContainsKey(type))
				throw new ArgumentException("type = " + type);
			AddField("type", type);
		}
	}
}
