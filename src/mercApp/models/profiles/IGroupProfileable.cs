/*
 * The detailed group profile, adding members, rank points, text, two status flags and achievements
 * to IGroupProfile.
 */
using System.Collections.Generic;

namespace mercApp.models.profiles {
	public interface IGroupProfileable : IGroupProfile {
		int rankPoints { get; set; }
		Dictionary<int, Group.Member> members { get; set; }
		string profileText { get; set; }
		bool applying { get; set; }
		bool searching { get; set; }
		List<types.Achievement> achievements { get; set; }
	}
}
