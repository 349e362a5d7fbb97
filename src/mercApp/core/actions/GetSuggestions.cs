/*
 * Sends a name search for suggestions that excludes chosen recipients. The excluded recipients are
 * split by type into user and group ID arrays and sent as one JSON string.
 */
using System.Collections.Generic;
using mercApp.models.messaging;
using mercApp.models.profiles;
using Newtonsoft.Json;

namespace mercApp.core.actions {
	public sealed class GetSuggestions : AbstractUpdate<GetSuggestions.Result> {
		public GetSuggestions(string searchTerm, IEnumerable<Recipient> excludedParticipants)
			: base("getSuggestions") {
			var userList = new List<int>();
			var groupList = new List<int>();
			foreach (var excludedRecipient in excludedParticipants) {
				// Any type other than "user" counts as a group, so an unexpected type ends up in
				// the group list.
				if (excludedRecipient.type == "user") userList.Add(excludedRecipient.id);
				else groupList.Add(excludedRecipient.id);
			}
			var exclude = new Exclude(userList, groupList);
			AddField("name", searchTerm);
			// Serialized as {"user":[...],"group":[...]}, so empty input gives two empty arrays.
			AddField("excluded", JsonConvert.SerializeObject(exclude));
		}

		private class Exclude {
			public int[] user;
			public int[] group;

			public Exclude(List<int> userList, List<int> groupList) {
				user = userList.ToArray();
				group = groupList.ToArray();
			}
		}

		public class Result : DefaultResult {
			public List<IProfile> suggestions;
		}
	}
}
