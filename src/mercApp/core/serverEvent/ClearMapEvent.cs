/*
 * Server event that carries town map stats: iteration, kills, losses, ops, duration and reward
 * counts keyed by name.
 */
using mercApp.models;
using System.Collections.Generic;

namespace mercApp.core.serverEvent {
	public class ClearMapEvent : ServerEvent<ClearMapEvent> {
		public TownMapStats townMapStats;

		public sealed class TownMapStats {
			public int iteration;
			public int killed;
			public int lost;
			public int ops;
			public int duration;
			public Dictionary<string, int> rewards;
		}
	}
}
