/*
 * Tab page for the current group, with edit tools for users who may edit it. The shown group lives
 * in a static field set by the static SetGroup, which replaces any group that IsMyGroup reports
 * with Models.group. While enabled, the page listens for Group change events and rebuilds itself
 * through Refresh, which clears the rows and refills the edit buttons, base info, members,
 * applicants and achievements. Edits to the profile text, logo and recruiting state, and deletion,
 * go through server actions.
 */
using System;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.models.types;
using UnityEngine;
using UnityEngine.UI;
using Logo = prefabs.Logo;

namespace prefabs
{
	public class GroupViewPage : TabPage
	{
		/// <summary>
		/// Static, so it is shared by every instance and read by GetTitle, Refresh and the edit
		/// handlers.
		/// </summary>
		public static IGroupProfileable _group;
		public Button editLogo;
		public Button editProfileText;
		public Button deleteGroup;
		
		public Logo groupIcon;
		
		public Text points;
		public Text memberCount;
		public Text maxMembers;
		public Text profileText;

		public InputField profileEdit;

		public GameObject memberPrefab;
		public GameObject membersLeftCol;
		public GameObject membersRightCol;
		public GameObject searching;
		public GameObject logoEditor;

		public GameObject acvPrefab;
		public GameObject acvContainer;
		
		public override string GetTitle ()
		{
			return _group.name;
		}

		public override bool IsEnabled ()
		{
			return Models.group != null;
		}

		void OnEnable() {
			// Subscribing here and unsubscribing in OnDisable keeps the handler attached only
			// while the page is active.
			ChangeEventSource<Group>.Changed += OnGroupChanged;
		}

		void OnDisable () {
			ChangeEventSource<Group>.Changed -= OnGroupChanged;
		}

		public void OnGroupChanged(object sender, ChangedArgs<Group> args)
		{
			// A change to no group leaves the page as it is.
			if ( args.Now == null ) {
				return;
			}

			// Any unread applications are marked read whenever a new group state arrives while the
			// page is open.
			if ( Models.group.numUnreadApplications > 0 ) {
				new MarkApplicationsRead().Run();
			}

			// Changes for another group are ignored unless no group is shown yet.
			if (_group == null || _group.groupID == args.Now.groupID)
			{
				SetGroup(args.Now);
				Refresh();
			}
		}

		public void Refresh ()
		{
			if (_group == null) {
				// Refresh needs SetGroup to have run first.
				throw new ArgumentException ("group not set!");
			}
			
			ClearMemberDisplay ();
			ClearAcvDisplay ();
			PrepareEditOptions ();
			PrepareBaseInfo ();
			PrepareMembersAndApplicants ();
			PrepareAchievements ();
		}

		public bool ContainsUserGroup ()
		{
			return _group.groupID == Models.group.groupID;
		}

		private void PrepareEditOptions ()
		{
			bool canEdit = _group.CanEditGroup();
			editLogo.gameObject.SetActive( canEdit );
			editProfileText.gameObject.SetActive( canEdit );
			deleteGroup.gameObject.SetActive( canEdit );
		}

		private void PrepareBaseInfo ()
		{
			points.text = Models.i18n.Get( "group.points", "points", _group.rankPoints);
			memberCount.text = _group.members.Count.ToString();
			maxMembers.text = Group.MAX_MEMBERS.ToString();

			if (_group.profileText.Trim() != string.Empty) {
				// The edit field is loaded with the same text; with no profile text it starts empty.
				profileText.text = profileEdit.text = _group.profileText;
				profileText.alignment = TextAnchor.MiddleLeft;
			} else {
				profileEdit.text = string.Empty;
				profileText.text = "<i>" + Models.i18n.Get("group.noProfileText") + "</i>";
				profileText.alignment = TextAnchor.MiddleCenter;
			}

			// The searching toggle button is for editors only; the yes and no labels show the
			// current recruiting state.
			searching.transform.Find("button").gameObject.SetActive( _group.CanEditGroup() );
			searching.transform.Find("yes").gameObject.SetActive( _group.searching );
			searching.transform.Find("no").gameObject.SetActive( !_group.searching );

			SetLogo(_group.image);
		}

		private void PrepareMembersAndApplicants ()
		{
			ClearMemberDisplay();

			int counter = 0;
			GameObject col;
			foreach ( var member in _group.members ) {

				// Even counter values go to the left column and odd ones to the right, continuing
				// from members into applicants.
				col = ( counter % 2 == 0 ? membersLeftCol : membersRightCol );

				GroupMember entry = col.AddInstance<GroupMember>(memberPrefab);
				entry.Init(_group, member.Value);

				++counter;
			}

			if (_group is Group) {
				foreach (var applicant in (_group as Group).applicants) {
					col = ( counter % 2 == 0 ? membersLeftCol : membersRightCol );
					
					GroupMember entry = col.AddInstance<GroupMember>(memberPrefab);
					entry.Init(_group, applicant);
					
					++counter;
				}
			}
		}

		private void PrepareAchievements () {
			
			foreach (Achievement acv in _group.achievements)
			{
				GroupAchievement entry = acvContainer.AddInstance<GroupAchievement>(acvPrefab);
				entry.Init(acv.acvID, acv.stage);
			}
		}

		private void ClearMemberDisplay ()
		{
			foreach (Transform child in membersLeftCol.transform)
			{
				Destroy(child.gameObject);
			}

			foreach (Transform child in membersRightCol.transform)
			{
				Destroy(child.gameObject);
			}
		}

		private void ClearAcvDisplay ()
		{
			foreach (Transform child in acvContainer.transform)
			{
				Destroy(child.gameObject);
			}
		}

		public static void SetGroup (IGroupProfileable group)
		{
			//ensure that "group" is always the user's group
			if ( group.IsMyGroup() ) {
				group = Models.group;
			}

			_group = group;
		}

		public void SetLogo ( string image ) {
			groupIcon.SetData("group", image);
			// The logo editor is kept in step, so it opens on the current logo.
			logoEditor.GetComponent<LogoBuilderPage>().SetLogo("group", image);
		}
		
		public void ShowProfileEdit ()
		{
			profileEdit.gameObject.SetActive(true);
		}
		
		public void HideProfileEdit ()
		{
			profileEdit.gameObject.SetActive(false);
		}
		
		public void SaveProfileText ()
		{
			HideProfileEdit();
			// The displayed text is updated at once, without waiting for the server result.
			new ModifyGroup("profileText", profileEdit.text).Run();

			profileText.text = profileEdit.text;
		}

		public void ShowLogoEditor () {
			logoEditor.SetActive(true);
		}
		
		public void HideLogoEditor ()
		{
			logoEditor.SetActive(false);
		}

		public void SaveImage () {
			Image[] images = logoEditor.GetComponent<LogoBuilderPage>()._preview._layer;
			// Builds the dot-joined form background.middle.foreground from the three preview
			// layers, the form GroupMember splits back into three sprite names.
			string image = images[0].sprite.name + "." + images[1].sprite.name + "." + images[2].sprite.name;
			
			new ModifyGroup("image", image).Run();
			SetLogo( image );

			HideLogoEditor();
		}
		
		public void ShowSearchingOption ()
		{
			Dialog.Show (Models.i18n.Get("group.searching.title"), Models.i18n.Get("group.searching.text"), Models.i18n.Get("group.searching.yes"), dialog => {
				dialog.SlideOut();
				
				// Each choice sends a change only when it differs from the current recruiting
				// state.
				if (_group.searching)
				{
					return;
				}

				new ModifyGroup("searching", "1").Run();
			}, Models.i18n.Get("group.searching.no"), dialog => {
				dialog.SlideOut();
				
				if (!_group.searching)
				{
					return;
				}

				new ModifyGroup("searching", "0").Run();
			});
		}

		public void ShowDeleteOption ()
		{
			Dialog.Show (Models.i18n.Get("group.delete.title"), Models.i18n.Get("group.delete.text"), Models.i18n.Get("yes"), dialog => {
				// Local group state is cleared and the window hidden only once the delete
				// succeeds; the dialog closes right away.
				new DeleteGroup().Run(result => {
					Group.SetData(null);
					Models.user.group = null;
					_group = null;
					scene.ui.UiController.content.window.HideWindow(true);
				});
				
				scene.ui.UiController.overlay.dialog.SlideOut();
			}, Models.i18n.Get("no"));
		}
	}
}
