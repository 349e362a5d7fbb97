/*
 * Fetches a group profile by ID into a GroupProfileModel.
 */
using prefabs;

namespace mercApp.core.actions {
	public sealed class GetGroup : AbstractUpdate<GetGroup.Result> {

		public class Result : DefaultResult {
			public GroupProfileModel group;
		}

		public GetGroup(int groupID) : base("getGroup") {
			AddField("groupID",groupID);
		}

	}

}
