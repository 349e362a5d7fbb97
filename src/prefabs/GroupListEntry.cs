/*
 * Displays one search result row (tag, name, boss, member count against the group maximum, score
 * and logo) and keeps the group id, so that a click opens that group's profile through
 * GroupHelpers.
 */
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using UnityEngine.UI;
using Logo = prefabs.Logo;

namespace prefabs
{
	public class GroupListEntry : UnityEngine.MonoBehaviour
	{
		public Logo logo;
		public Text groupTag;
		public Text groupName;
		public Text groupBoss;
		public Text groupMembers;
		public Text groupScore;

		private int _groupID;

		public void SetData (SearchGroup.GroupInfo group)
		{
			// Kept for ShowGroup, which runs later on click.
			_groupID = group.groupID;

			groupTag.text = group.tag;
			groupName.text = group.name;
			groupBoss.text = Models.i18n.Get("groupListBoss", "boss", group.bossName );
			groupMembers.text = Models.i18n.Get("groupListMembers", "members", group.numMembers, "maxMembers", mercApp.models.Group.MAX_MEMBERS );
			groupScore.text = group.score.ToString();

			logo.SetData("group", group.image);
		}

		public void ShowGroup ()
		{
			GroupHelpers.DisplayProfile(_groupID);
		}
	}
}
