/*
 * Models the player's group: profile fields, members and applicants, a group battle sector, battle
 * statistics and the current user's rights bitmask. One shared instance is swapped by SetData, and
 * the returned old value goes to MaybeFireChanged so subscribers see both. After Json.NET
 * deserialization, each member's stats are given their Member by user ID, and GroupMapStats works
 * out kill and operation shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using mercApp.models.profiles;
using mercApp.models.types;

using UnityEngine;

using Newtonsoft.Json;

namespace mercApp.models
{
	public class Group
		: ChangeEventSource<Group>,
		IGroupProfile, IGroupProfileable
	{
		/// <summary>
		/// ToSector uses this as the sector ID of the group map.
		/// </summary>
		public static readonly int SECTOR_ID = 100;
		public static readonly int MAX_MEMBERS = 20;
		public static readonly int MIN_RANK_TO_JOIN = 2;
		public static readonly int MIN_RANK_TO_CREATE = 5;
		public static readonly int NAME_MIN_LENGTH = 3;
		public static readonly int NAME_MAX_LENGTH = 32;
		public static readonly int TAG_MIN_LENGTH = 2;
		public static readonly int TAG_MAX_LENGTH = 4;


		/// <summary>
		/// Flags combine with bitwise OR; for example, EDIT_RANKS | EDIT_GROUP is 10.
		/// </summary>
		[Flags]
		public enum Rights : int
		{
			NONE = 0,
			DELETE_GROUP = 1,
			EDIT_RANKS = 2,
			EDIT_MEMBER = 4,
			EDIT_GROUP = 8,
			MASS_MAIL = 64,
		}


		public sealed class GroupMap
		{
			const float LOOT_FACTOR = 0.4f;

			public Dictionary<string, int> units;

			public DateTime? dtBattleEnd;

			/// <summary>
			/// Loot is the first battle unit's cost per resource × total defending units × 0.4,
			/// rounded; for example, a food cost of 10 with units {a: 3, b: 2} gives 10 × 5 × 0.4 =
			/// 20 food.
			/// </summary>
			public Ware GetLoot() {
				Ware ware = new Ware(0, 0, 0, 0);
				Constants.Unit unit = Models.con.battleUnits[0];
				int defenderTotal = units.Sum(u => u.Value);
				ware.food = Mathf.RoundToInt(unit.costs.food * defenderTotal * LOOT_FACTOR);
				ware.fuel = Mathf.RoundToInt(unit.costs.fuel * defenderTotal * LOOT_FACTOR);
				ware.ammo = Mathf.RoundToInt((unit.costs.ammo * defenderTotal * LOOT_FACTOR));
				ware.buildingMat = Mathf.RoundToInt(((float)unit.costs.buildingMat * defenderTotal * LOOT_FACTOR));
				return ware;
			}

			public Map.Sector ToSector() {
				return new Map.Sector {
					sectorID = SECTOR_ID,
					units = units,
					dtBattleEnd = dtBattleEnd
				};
			}
		}


		public sealed class GroupMapStats
		{
			public class MemberStats
			{
				public int userID;
				public int ops;
				public int killed;
				public int lost;
				public float killRatio;
				public float opsRatio;

				public Member member;
			}


			public string faction;

			public int total;

			public DateTime start;

			public List<MemberStats> members;

			[System.Runtime.Serialization.OnDeserialized]
			void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx) {
				if (members == null) return;
				foreach (MemberStats m in members) {
					// The kill share is this member's kills over all kills; for example, 3 of 12
					// gives 0.25. The totals are summed again on each read.
					m.killRatio = (float)m.killed / (float)totalKilled;
					m.opsRatio = (float)m.ops / (float)totalOps;
				}
			}

			public int totalKilled {
				get {
					int value = 0;
					foreach (MemberStats e in members) { value += e.killed; }
					return value;
				}
			}

			public int totalLost {
				get {
					int value = 0;
					foreach (MemberStats e in members) { value += e.lost; }
					return value;
				}
			}

			public float totalKilledRatio {
				get { return (float)totalKilled / (float)total; }
			}

			public int totalOps {
				get {
					int value = 0;
					foreach (MemberStats e in members) { value += e.ops; }
					return value;
				}
			}

			public int totalMembers {
				get { return members.Count; }
			}

			/// <summary>
			/// Orders by killRatio, highest first; with fewer than three members it returns them
			/// all.
			/// </summary>
			public List<MemberStats> FirstThree() {
				return members
					.OrderByDescending(e => e.killRatio)
					.Take(3)
					.ToList();
			}
		}


		public class Member : UserProfile
		{
			public bool boss;

			public bool online;

			public bool applicant;
		}

		public sealed class Applicant : UserProfile
		{
			public string message;
		}


		public int version;

		public int level;

		public int numUnreadMessages;

		public GroupMap groupMap;

		public GroupMapStats groupMapStats;

		public Rights userRights;


		public int groupID { get; set; }

		public string image { get; set; }

		public string name { get; set; }

		public string tag { get; set; }

		public string bossName { get; set; }

		public int numMembers { get; set; }

		public int rankPoints { get; set; }

		public Dictionary<int, Member> members { get; set; }

		public List<Applicant> applicants;

		public int numUnreadApplications;

		public string profileText { get; set; }

		public bool applying { get; set; }

		public bool searching { get; set; }

		public List<types.Achievement> achievements { get; set; }


		/// <summary>
		/// Each stats entry's userID must be a key in members, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx) {
			if (groupMapStats == null) return;
			foreach (GroupMapStats.MemberStats m in groupMapStats.members)
				m.member = members[m.userID];
		}

		/// <summary>
		/// Double dispatch: the view chooses its Visit overload for a group.
		/// </summary>
		public void Accept(IProfileView view) {
			view.Visit(this);
		}

		/// <summary>
		/// Returns the replaced instance so the caller can pass old and new to MaybeFireChanged.
		/// </summary>
		public static Group SetData(Group now) {
			Group old = instance;
			instance = now;
			return old;
		}

		public static void MaybeFireChanged(Group old, Group now) {
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot cause a null call; the sender is null.
			EventHandler<ChangedArgs<Group>> handler = _changed;
			if (handler == null) {
				return;
			}
			handler(null, new ChangedArgs<Group>(old, instance));
		}

		/// <summary>
		/// Every bit of right must be set; for example, with rights 10, EDIT_GROUP is true and
		/// DELETE_GROUP is false, and NONE is always true.
		/// </summary>
		public bool HasUserRight(Rights right) {
			return (this.userRights & right) == right;
		}

	}

}
