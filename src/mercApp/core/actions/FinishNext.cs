/*
 * Sends finishNext for a queue entry and, on success, reports its class, type and completion price
 * to analytics.
 */
using mercApp.models;
using Analytics = UnityEngine.Analytics.Analytics;

namespace mercApp.core.actions {
	public sealed class FinishNext : AbstractUpdate<DefaultResult> {

		private Town.NextEntry _next;

		/// <summary>
		/// The entry is captured when the action is built, before the reply replaces the town, so
		/// the analytics event describes the entry that was finished.
		/// </summary>
		public FinishNext(int nextID) : base("finishNext") {
			//Get the queue entry
			_next = Models.town.next[nextID];
			AddField("nextID", nextID.ToString());
		}

		protected override void OnSuccess(DefaultResult result) {
			Analytics.CustomEvent(
                "finishNext",
                new System.Collections.Generic.Dictionary<string, object> {
                    { "userID", Models.user.userID },
                    { "class", _next.clazz },
                    { "type", _next.type },
                    { "price", _next.GetCompletionCoins() }
                }
            );
		}
		
	}

}
