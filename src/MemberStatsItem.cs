/*
 * Fills one row of a group member statistics table from a single member's map stats.
 */
using mercApp;
using mercApp.core;
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

public class MemberStatsItem : MonoBehaviour {

	public prefabs.Logo userIcon;
	public Image rankIcon;
	public Text username;
	public Text rankname;
	public Text ops;
	public Text kills;
	public Text lost;
	public Text ratio;

	public void Init(Group.GroupMapStats.MemberStats memberStats) {
		userIcon.SetData(memberStats.member);
		rankIcon.sprite = Models.con.GetRankSprite(memberStats.member.rank);
		username.text = memberStats.member.name;
		rankname.text = Models.i18n.Get("rank_" + memberStats.member.rank);
		ops.text = Utilities.ShortNum(memberStats.ops);
		// N0 adds group separators and no decimals, while P1 turns a fraction such as 0.256 into a
		// percentage with one decimal, 25.6, in the current culture's format.
		kills.text = memberStats.killed.ToString("N0");
		lost.text = memberStats.lost.ToString("N0");
		ratio.text = memberStats.killRatio.ToString("P1");

	}
}
