/*
 * Server event with group map stats. GetDuration subtracts their start time from mapEnd.
 */
using System;
using Newtonsoft.Json;
using mercApp.models;

namespace mercApp.core.serverEvent {
	public class ClearClanEvent : ServerEvent<ClearClanEvent> {
		public Group.GroupMapStats groupMapStats;
		public DateTime mapEnd;

		public TimeSpan GetDuration() {
			return mapEnd - groupMapStats.start;
		}
	}
}
