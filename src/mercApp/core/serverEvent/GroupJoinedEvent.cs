/*
 * Server event naming a joined group, which groupText renders as "[tag] name".
 */
namespace mercApp.core.serverEvent {
	public class GroupJoinedEvent : ServerEvent<GroupJoinedEvent> {
		public string tag;
		public string name;

		public string groupText {
			get {
				return string.Format("[{0}] {1}", tag, name);
			}
		}
	}
}
