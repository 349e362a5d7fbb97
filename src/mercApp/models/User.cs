/*
 * Holds the local player's state: owned items, settings, achievements, quests, unread counters and
 * currency, and exposes it through the profile interfaces. Group fields read the shared
 * Models.group instead of being stored, and their setters discard assigned values. Derived values
 * such as the latest achievements, the active skin and the rank progress are recomputed on every
 * read. Accept passes the user to a profile view, so the view picks its own handling for this
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mercApp.models.profiles;
using UnityEngine;

// Model des eigenen SSpielers.
namespace mercApp.models
{
    public sealed class User : ChangeEventSource<User>, IProfile, IUserProfile, IUserProfileable
    {
        #region Constants

        /// <summary>
        /// Length limits for user names; this class does not check them itself.
        /// </summary>
        public const int USERNAME_MIN_LENGTH = 3;
        public const int USERNAME_MAX_LENGTH = 32;

        #endregion Constants
                
        #region Fields
        /// <summary>
        /// Freunde des Spielers
        /// </summary>
        public List<Friend> friendList;
        /// <summary>
        /// Item keys mapped to a date, a flag and a count respectively; currentSkin reads
        /// skinItems.
        /// </summary>
        public Dictionary<string, DateTime> premiumItems = new Dictionary<string, DateTime>();
        public Dictionary<string, bool> skinItems = new Dictionary<string, bool>();
        public Dictionary<string, int> boosterItems = new Dictionary<string, int>();
        public Dictionary<string, bool> settings = new Dictionary<string, bool>();
        public Dictionary<int, UserAchievement> achievements;
        public Dictionary<int, UserQuest> quests;
        public int rankPoints;
        public int version;
        public string email;
        public int coin;
        public bool showAds;

        public bool hasEmail;                           // ob eine email Adresse hinterlegt ist
        public bool hasFacebook;                        // ob eine Facebook Id hinterlegt ist

        public int numUnreadMessages;
        public int numUnreadAchievements;
        public int numUnreadQuests;
        public int numUnreadNews;
        public int numUnreadBattles;

        /// <summary>
        /// Only the first token is read, through nextVideoToken, which leaves the list unchanged.
        /// </summary>
        public List<string> videoTokens;                // Liste der generierten video-tokens
        #endregion Fields

        // constructor
        public User() : base()
        {
        }

        #region Implementation of IProfile
        public void Accept(IProfileView view)
        {
            view.Visit(this);
        }
        #endregion

        #region Implementation of IUserProfile

        public int userID { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public int rank { get; set; }
        public GroupProfile group { get; set; }
        public int groupID
        {
            // These group values come from the player's current group in Models.group, not from
            // the group property, and fall back to 0, empty or false when there is none.
            get { return Models.group == null ? 0 : Models.group.groupID; }
            set { }
        }
        public string groupImage
        {
            get { return Models.group == null ? string.Empty : Models.group.image; }
            set { }
        }
        public bool groupBoss
        {
            get { return Models.group == null ? false : Models.group.GetBossID() == userID; }
            set { }
        }
        public string profileText { get; set; }
        public List<types.Achievement> latestAchievements
        {
            get
            {
                // Only achievements with a stage above zero count; the newest five by completion
                // date come first, and those with no date sort last. A new list is built on each
                // read.
                var achs = achievements.Values.Where(x => x.stage > 0).OrderByDescending(x => x.dtDone).Take(5);
                var result = new List<types.Achievement>();
                foreach (var ach in achs)
                    result.Add(ach);
                return result;
            }
            set { }
        }
        public string friendStatus
        {
            // A player has no friend status with themself, so this is fixed.
            get { return "none"; }
            set { }
        }
        public bool isGroupBoss
        {
            // IsBoss also requires this group to be the player's own group in Models.group.
            get { return group != null && group.IsBoss(); }
            set { }
        }

        public int iteration { get; set; }
        /// <summary>
        /// Returns null when the list is null or empty.
        /// </summary>
        public string nextVideoToken { get { return videoTokens != null && videoTokens.Count > 0 ? videoTokens[0] : null; } }
        #endregion

        public string currentSkin
        {
            get
            {
                // The first true entry in dictionary enumeration order wins; with none true, the
                // default skin key is returned.
                foreach (var entry in skinItems)
                {
                    if (entry.Value)
                        return entry.Key;
                }
                return "LPH";// default
            }
        }

        public int rankProgress
        {
            get
            {
                // Zero points skip the lookup and report no progress.
                if (rankPoints == 0)
                    return 0;

                var ranks = Models.con.ranks;
                // Scans the configured rank thresholds from highest to lowest, so the first match
                // is the highest threshold reached.
                for (int i = ranks.Count - 1; i >= 0; i--)
                {
                    if (rankPoints >= ranks[i])
                    {
                        if (i + 1 >= ranks.Count)
                            return 100;
                        // Example: thresholds 0, 100 and 300 with 150 points match 100, giving
                        // (150-100)/(300-100)*100 = 25.
                        return (int)Math.Floor((rankPoints - ranks[i]) / (double)(ranks[i + 1] - ranks[i]) * 100);
                    }
                }

                // Also reached when the points are below every threshold.
                return 100;
            }
        }

        public int GetOpenFriendRequests()
        {
            // Counts friends whose status is "pending".
            return friendList.Sum(f => f.status == "pending" ? 1 : 0);
        }

        public bool CanJoinGroup()
        {
            return rank >= Group.MIN_RANK_TO_JOIN;
        }

        public bool CanCreateGroup()
        {
            return rank >= Group.MIN_RANK_TO_CREATE;
        }

        public bool CanChangePvEOpponent()
        {
            // Compares the coins with the configured cost of changing sectors.
            return coin >= Models.con.game.sectorChangeCoins;
        }

        #region Model Classes

        public sealed class Friend : UserProfile
        {
            public bool online;
            public string status;
            public int iteration;
        };

        public sealed class UserAchievement : types.Achievement
        {
            public int progress;
            public int offset;
            public int required;
            public DateTime? dtDone;
        }

        public sealed class UserQuest : types.Quest
        {
            public int progress;
            public int required;
        }

        #endregion Model Classes
    }
}
