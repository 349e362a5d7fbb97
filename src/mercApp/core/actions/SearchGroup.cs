/*
 * Searches groups by name and passes the returned groups, each with a score, to the page given at
 * construction.
 */
using System.Collections.Generic;
using mercApp.models.profiles;
using prefabs;

namespace mercApp.core.actions {
	public sealed class SearchGroup : AbstractUpdate<SearchGroup.Result> {
		private GroupListPage _groupList;

		public SearchGroup(string searchTerm, GroupListPage groupList)
			: base("searchGroups") {
			// Kept so the success callback can fill this page, so the page must still be usable
			// when the response arrives.
			_groupList = groupList;
			AddField("name", searchTerm);
		}

		protected override void OnSuccess(Result result) {
			_groupList.CreateList(result.groups);
		}

		public class GroupInfo : mercApp.models.profiles.GroupProfile {
			public int score;
		}

		public class Result : DefaultResult {
			public List<GroupInfo> groups;
		}
	}
}
