/*
 * Read-only detail panel for any group. DisplayGroup clears earlier member and achievement rows,
 * then fills the base info, the application controls, the members and applicants, and the
 * achievements, and finally activates the panel. The application buttons form a small state
 * machine: Start opens the text field, Submit sends the text after a length check and switches to
 * Cancel on success, and Cancel returns to Start once the server call completes.
 */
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
	public class GroupView : MonoBehaviour
	{
		private IGroupProfileable _group;
		public static readonly int MIN_APPLICATION_LENGTH = 20;
		
		public Logo groupIcon;

		public Text groupName;
		public Text points;
		public Text memberCount;
		public Text maxMembers;
		public Text profileText;

		public GameObject memberPrefab;
		public GameObject membersLeftCol;
		public GameObject membersRightCol;

		public Button applicationStart;
		public Button applicationStop;
		public Button applicationSubmit;
		public Button applicationCancel;
		public InputField applicationText;
		public Text noApplication;

		public GameObject acvPrefab;
		public GameObject acvContainer;

		public void DisplayGroup ( IGroupProfileable group )
		{
			_group = group;
			
			// Rows from a previously shown group are destroyed before new ones are added; Unity's
			// Destroy takes effect at the end of the frame.
			ClearMemberDisplay();
			ClearAcvDisplay();
			PrepareBaseInfo();
			PrepareApplication();
			PrepareMembersAndApplicants();
			PrepareAchievements();

			gameObject.SetActive(true);
		}

		public bool ContainsUserGroup ()
		{
			return _group.groupID == Models.group.groupID;
		}

		private void PrepareBaseInfo ()
		{
			groupName.text = string.Format("[{0}] {1}", _group.tag, _group.name);
			points.text = Models.i18n.Get( "group.points", "points", _group.rankPoints);
			memberCount.text = _group.members.Count.ToString();
			maxMembers.text = Group.MAX_MEMBERS.ToString();

			// A blank or whitespace-only profile falls back to a centered italic placeholder.
			if (_group.profileText.Trim() != string.Empty) {
				profileText.text = _group.profileText;
				profileText.alignment = TextAnchor.MiddleLeft;
			} else {
				profileText.text = "<i>" + Models.i18n.Get("group.noProfileText") + "</i>";
				profileText.alignment = TextAnchor.MiddleCenter;
			}

			SetLogo(_group.image);
		}

		private void PrepareApplication () {
			// Joining needs the user to be in no group and to pass CanJoinGroup.
			bool canJoin = (Models.group == null && Models.user.CanJoinGroup());
			// At most one control shows: Start if the group is recruiting and the user has not
			// applied, Cancel if an application is pending, or the no-application note if the
			// group is not recruiting.
			applicationStart.gameObject.SetActive(canJoin && _group.searching && !_group.applying);
			applicationStop.gameObject.SetActive(false);
			applicationSubmit.gameObject.SetActive(false);
			applicationCancel.gameObject.SetActive(canJoin && _group.searching && _group.applying);
			applicationText.gameObject.SetActive(false);
			noApplication.gameObject.SetActive(canJoin && !_group.searching);
		}

		private void PrepareMembersAndApplicants ()
		{
			int counter = 0;
			GameObject col;
			foreach ( var member in _group.members ) {

				// Rows alternate between the columns by a counter that members and applicants
				// share, e.g. three members go left, right, left and the first applicant goes
				// right.
				col = ( counter % 2 == 0 ? membersLeftCol : membersRightCol );
				
				GroupMember entry = col.AddInstance<GroupMember>(memberPrefab);
				entry.Init(_group, member.Value);

				++counter;
			}

			// Applicants are read only when the group is a Group.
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
		
		public void StartApplication ()
		{
			applicationText.text = string.Empty;
			applicationStart.gameObject.SetActive (false);
			applicationStop.gameObject.SetActive (true);
			applicationSubmit.gameObject.SetActive (true);
			applicationText.gameObject.SetActive (true);
		}
		
		public void StopApplication ()
		{
			applicationStart.gameObject.SetActive (true);
			applicationStop.gameObject.SetActive (false);
			applicationSubmit.gameObject.SetActive (false);
			applicationText.gameObject.SetActive (false);
		}

		public void SubmitApplication ()
		{
			// The length counts the trimmed text, so with a minimum of 20 a message of 19
			// characters padded with spaces is refused.
			if (applicationText.text.Trim ().Length < MIN_APPLICATION_LENGTH) {
				Dialog.Show (Models.i18n.Get ("error"), Models.i18n.Get ("group.application.messageLength", "length", MIN_APPLICATION_LENGTH));
			} else {
				// The trimmed text is sent; the editor is hidden and Cancel shown only after the
				// call reports back.
				new AddApplication (_group.groupID, applicationText.text.Trim ()).Run (result => {
					applicationStop.gameObject.SetActive (false);
					applicationSubmit.gameObject.SetActive (false);
					applicationText.gameObject.SetActive (false);
					applicationCancel.gameObject.SetActive(true);
				});
			}
		}

		public void CancelApplication ()
		{
			// Start comes back only once the cancel call completes.
			new CancelApplication (_group.groupID).Run (result => {
				applicationStart.gameObject.SetActive (true);
				applicationCancel.gameObject.SetActive (false);
			});
		}

		private void ClearMemberDisplay ()
		{
			foreach (Transform child in membersLeftCol.transform)
			{
				Object.Destroy(child.gameObject);
			}

			foreach (Transform child in membersRightCol.transform)
			{
				Object.Destroy(child.gameObject);
			}
		}

		private void ClearAcvDisplay ()
		{
			foreach (Transform child in acvContainer.transform)
			{
				Object.Destroy(child.gameObject);
			}
		}

		public void SetGroup (IGroupProfileable group)
		{
			_group = group;
		}

		public void SetLogo ( string image ) {
			groupIcon.SetData("group", image);
		}
	}
}
