/*
 * Builds a getRanking request from the ranking type's wire string and a month index, and declares
 * the result shape: a list of profiles, the caller's own entry and month labels.
 * ADDITIONAL_MAPPINGS is passed to the base so entries tagged userRank or groupRank can be read as
 * the rank subclasses that add position and score. RankingType is a closed set of named instances
 * whose strings round-trip through ToString and FromString.
 */
using mercApp.models.profiles;
using System;
using System.Collections.Generic;

namespace mercApp.core.actions {
	public sealed class GetRanking : AbstractUpdate<GetRanking.Result> {

		/// <summary>
		/// yearMonthIndex defaults to 0 and is sent unchanged, with no range check here.
		/// </summary>
		public GetRanking(RankingType type, int yearMonthIndex = 0)
			: base("getRanking", null, ADDITIONAL_MAPPINGS) {
			AddField("type", type.ToString());
			AddField("yearMonthIndex", yearMonthIndex);
		}

		public sealed class RankingType {
			private readonly string _type;
			private readonly bool _isHof;

			private RankingType(string type, bool isHof = false) {
				_type = type;
				_isHof = isHof;
			}

			public static readonly RankingType BATTLE = new RankingType("battle");
			public static readonly RankingType HOF = new RankingType("hof", true);
			public static readonly RankingType LIBERATION = new RankingType("liberation");
			public static readonly RankingType GROUP = new RankingType("group");
			public static readonly RankingType GROUP_HOF = new RankingType("groupHof", true);

			public bool IsHof() {
				return _isHof;
			}

			public override string ToString() {
				return _type;
			}

			/// <summary>
			/// Reverses ToString for the five known strings, and any other value, including null,
			/// throws ArgumentException. Example: "groupHof" returns GROUP_HOF, whose IsHof() is
			/// true.
			/// </summary>
			public static RankingType FromString(string type) {
				switch (type) {
					case "battle":
						return BATTLE;
					case "hof":
						return HOF;
					case "liberation":
						return LIBERATION;
					case "group":
						return GROUP;
					case "groupHof":
						return GROUP_HOF;
					default:
						throw new ArgumentException("type = " + type);
				}
			}
		}

		public sealed class GroupRankProfile : GroupProfile {
			public int position;
			public int score;
		}

		public sealed class UserRankProfile : UserProfile {
			public int position;
			public int score;
		}

		public sealed class Result : DefaultResult {
			public string type;
			public List<IProfile> ranking;
			public IProfile player;
			public int yearMonthIndex;
			public List<string> yearMonth;
		}

		private static readonly Dictionary<string, Type> ADDITIONAL_MAPPINGS = new Dictionary<string, Type>() {
			{ "userRank", typeof(UserRankProfile) },
			{ "groupRank", typeof(GroupRankProfile) }
		};
	}
}
