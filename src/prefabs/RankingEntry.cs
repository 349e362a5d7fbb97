/*
 * One ranking row that fills itself as a profile visitor. A user profile shows position, score,
 * name, logo, rank and group text; a group profile shows position, score, logo, founder and member
 * count. Clicking the row's button, when one is assigned, opens that profile. NPC and admin
 * profiles are not supported and throw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;

namespace prefabs
{
    public class RankingEntry : MonoBehaviour, IProfileView
    {
		public Text _textPosition;
		public Logo _logo;
		public Image _imgPosition;
		public Image _imgRank;
		public Text _textTop;
		public Text _textMiddle;
		public Text _textBottom;
		public Text _textScore;
		public Sprite[] _positionSprites;
		public Button _button;
		
		public void SetPosition(int position)
		{
			// Positions of 0 or below have no place and show "-".
			_textPosition.text = position <= 0 ? "-" : position.ToString();
			if (position >= 1 && position <= 3)
			{
				// Places 1–3 take the first three sprites and every other position takes the
				// fourth, so _positionSprites needs at least four entries.
				_imgPosition.sprite = _positionSprites[position - 1];
			}
			else
			{
				_imgPosition.sprite = _positionSprites[3];
			}
		}
		
		public void Visit(mercApp.models.profiles.IUserProfile profile)
		{
			// The profile is expected to be the ranking's own user type, which carries the
			// position and score.
			GetRanking.UserRankProfile user = profile as GetRanking.UserRankProfile;
			
			SetPosition(user.position);
			_textScore.text = user.score.ToString();
			_textTop.text = user.name;
			_logo.type = "user";
			_logo.SetData(user, true);
			_logo.gameObject.SetActive(true);
			_textMiddle.text = Models.i18n.Get("rank_" + user.rank);
			_imgRank.gameObject.SetActive(true);
			_imgRank.sprite = Models.con.GetRankSprite(user.rank);
			// The bottom text is optional and is filled only when assigned.
			if (_textBottom)
			{
				_textBottom.text = profile.GroupText();
			}
			if (_button != null)
			{
				_button.onClick.AddListener(() => profile.DisplayProfile());
			}
		}
		
		public void Visit(INpcProfile profile)
		{
			throw new NotSupportedException();
		}
		
		public void Visit(mercApp.models.profiles.IGroupProfile profile)
		{
			GetRanking.GroupRankProfile group = profile as GetRanking.GroupRankProfile;
			
			SetPosition(group.position);
			_textScore.text = group.score.ToString();
			_logo.type = "group";
			_logo.gameObject.SetActive(true);
			// groupID 0 marks users without a group: the row shows a fixed default logo, the
			// no-group caption and no founder line.
			if (group.groupID != 0)
			{
				_logo.SetData(group, true);
				_textTop.text = group.name;
				_textMiddle.text = String.Format("{0}: {1}", Models.i18n.Get("founder"), group.bossName);
			}
			else
			{
				_logo.SetData(1, 1, 1);
				_textTop.text = Models.i18n.Get("ranking.noGroup");
				_textMiddle.text = string.Empty;
			}
			// Groups carry no rank, so the rank icon is hidden.
			_imgRank.gameObject.SetActive(false);
			if (_textBottom != null)
			{
				// The member capacity is always shown as Group.MAX_MEMBERS.
				_textBottom.text = String.Format("{0}: {1}/{2}", Models.i18n.Get("groupMembers"), group.numMembers, Group.MAX_MEMBERS);
			}
			if (_button != null)
			{
				_button.onClick.AddListener(() => profile.DisplayProfile());
			}
		}
		
		public void Visit(IAdminProfile profile)
		{
			throw new NotSupportedException();
		}
    }
}
