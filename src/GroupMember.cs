/*
 * Fills one row of a group's member list, for either a member or an applicant, and wires the row's
 * action button to a confirmation dialog. Both public Init overloads store the group and the
 * person and build a callback. They then pass the shared display data to the private Init, which
 * sets the texts, the rank sprite, a three-layer logo and a status icon.
 */
using System.Collections.Generic;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GroupMember : MonoBehaviour
{
	public Image rankIcon;
	public Logo userIcon;
	public Image memberStatus;
	public Text memberName;
	public Text memberRank;
	public Button memberAction;

	public Dictionary<string, Sprite> _statusIcons;

	private IGroupProfileable _group;
	private IUserProfile _model;
	
	public void Init (IGroupProfileable group, Group.Member member)
	{
		_group = group;
		_model = member;

		// On the user's own row the action is leaving the group, with a different text when the
		// user is boss; on any other row it is dismissing that member.
		UnityAction memberActionCallback = delegate {
			if (_model.IsMyUser()) {
				Dialog.Show(Models.i18n.Get("group.leave.title"), (member.boss ? Models.i18n.Get("group.leaveBoss.text") : Models.i18n.Get("group.leave.text")), Models.i18n.Get("yes"), dialog => {
					// Local group state is cleared only in the LeaveGroup result callback, while
					// the dialog slides out right away.
					new LeaveGroup().Run(result => {
						Group.SetData(null);
						Models.user.group = null;
						GroupViewPage.SetGroup(null);
						UiController.content.window.HideWindow(true);
					});
					
					dialog.SlideOut();
				}, Models.i18n.Get("no"));
			} else {
				Dialog.Show(Models.i18n.Get("group.dismissMember.title"), Models.i18n.Get("group.dismissMember.text", "name", member.name), Models.i18n.Get("yes"), dialog => {
					new RemoveMember(_model.userID).Run();
					dialog.SlideOut();
				}, Models.i18n.Get("no"));
			}
		};

		string memberText = Models.i18n.Get( member.boss ? "group.boss" : "group.member" );
		// Status index 1 marks an online member and 0 an offline one; applicants use 2.
		Init(_model.name, _model.image, _model.rank, memberText, (member.online ? 1 : 0), memberActionCallback);
	}
	
	public void Init (IGroupProfileable group, Group.Applicant applicant)
	{
		_group = group;
		_model = applicant;

		UnityAction applicationCallback = delegate {
			Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name), (applicant.message), Models.i18n.Get("group.applicant.accept"), dialog => {
				new AddMember(_model.userID).Run();
				dialog.SlideOut();
			}, Models.i18n.Get("group.applicant.reject"), dialog => {
				new RejectApplication(_model.userID).Run();
				dialog.SlideOut();
			});
		};

		string memberText = Models.i18n.Get( "group.applicant" );
		Init(_model.name, _model.image, _model.rank, memberText, 2, applicationCallback);
	}

	private void Init (string name, string image, int rank, string rankText, int status, UnityAction actionCallback)
	{
		memberName.text = name;
		memberRank.text = rankText;
		rankIcon.sprite = Models.con.GetRankSprite(rank);
		// The image string holds three dot-separated sprite names, e.g. "a.b.c" loads background
		// a, middle b and foreground c.
		string[] logoParts = image.Split('.');
		userIcon.transform.Find( "background" ).GetComponent<Image>().sprite = Resources.Load<Sprite>("logos/user/background/" + logoParts[0]);
		userIcon.transform.Find( "middle" ).GetComponent<Image>().sprite = Resources.Load<Sprite>("logos/user/middle/" + logoParts[1]);
		userIcon.transform.Find( "foreground" ).GetComponent<Image>().sprite = Resources.Load<Sprite>("logos/user/foreground/" + logoParts[2]);
		memberStatus.sprite = Models.con.groupMemberStatusIcons[status];
		
		// The button shows only on the user's own row or when the group can be edited, and only
		// when there is a callback.
		memberAction.gameObject.SetActive( (_model.IsMyUser() || _group.CanEditGroup()) && actionCallback != null );
		
		if (actionCallback != null) {
			memberAction.GetComponent<Button>().onClick.AddListener( actionCallback );
		}
	}

	public void ShowProfile ()
	{
		_model.DisplayProfile();
	}
}
