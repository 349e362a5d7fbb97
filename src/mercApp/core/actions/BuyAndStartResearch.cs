/*
 * Sends buyAndStartResearch for a research type, throwing ArgumentException if Models.con.research
 * lacks it.
 */
using System;

namespace mercApp.core.actions {
	
	public sealed class BuyAndStartResearch : AbstractUpdate<DefaultResult> {
		
		public BuyAndStartResearch(String type) : base("buyAndStartResearch") {
			if(!models.Models.con.research.ContainsKey(type)) {
				throw new ArgumentException("type = " + type);
			}
			AddField("type", type);
		}
		
	}
	
}
