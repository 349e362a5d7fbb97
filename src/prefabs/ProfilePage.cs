/*
 * Draws the profile of the user held by the parent ProfilePages and handles its edits and actions.
 * RefreshUser rebuilds every section and closes all editors, and RefreshGroup redraws the group
 * box; the parent drives both. Edits, friend actions and mail are sent as server actions, and the
 * friend actions redraw by asking the profile to display itself again. Editing controls appear
 * only when IsMyUser is true, while the mail and friend actions appear only for other users.
 */
using UnityEngine;
using UnityEngine.UI;

using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.models.types;

namespace prefabs
{
	public class ProfilePage : TabPage
	{
		public Logo userIcon;
		public Button editLogoButton;
		public GameObject usernameBox;
		public GameObject editUsernameBox;
		public Image rankIcon;
		public Text rankname;
		public GameObject groupBox;
		public Logo groupIcon;
		public Text groupName;
		public Text groupStatus;
		public GameObject actionSettingMail;
		public GameObject actionSettingFriend;
		public GameObject actionSendMail;
		public GameObject addFriend;
		public GameObject removeFriend;
		public Text profileText;
		public InputField editProfileText;
		public Button editProfileTextButton;
		public GameObject acvContainer;
		public GameObject acvPrefab;
		public GameObject sendMailBox;
		public GameObject logoEditor;

		public ProfilePages _parent;

		public override string GetTitle() {
			return Models.i18n.Get("profile.title", "name", _parent.user.name);
		}

		public void RefreshUser() {
			// Old achievement entries are removed first because RefreshAchievements only adds.
			// Unity destroys them at the end of the frame.
			ClearAcvDisplay();
			RefreshLogo();
			RefreshName();
			RefreshRank();
			RefreshProfileText();
			RefreshAchievements();
			PrepareActions();
			HideNameEditor();
			HideProfileTextEditor();
			HideSendMailBox();
		}
		public void RefreshGroup() {
			// groupName still gets the no-group text while the box is hidden.
			groupBox.SetActive(_parent.user.group != null);
			if (_parent.user.group == null) {
				groupName.text = Models.i18n.Get("profile.noGroup");
			} else {
				groupIcon.SetData(_parent.user.group, true);
				groupName.text = _parent.user.GroupText();
				groupStatus.text = _parent.user.isGroupBoss ? Models.i18n.Get("group.boss") : Models.i18n.Get("group.member");
			}
		}

		public void SetUser(IUserProfileable user) {
			_parent.SetUser(user);
		}


		private void RefreshName() {
			usernameBox.transform.Find("caption").GetComponent<Text>().text = _parent.user.name;
			usernameBox.transform.Find("edit").gameObject.SetActive(_parent.user.IsMyUser());
		}
		private void RefreshLogo() {
			editLogoButton.gameObject.SetActive(_parent.user.IsMyUser());
			userIcon.SetData (_parent.user, false);
			logoEditor.GetComponent<LogoBuilderPage>().SetLogo("user", _parent.user.image);
		}
		private void RefreshRank() {
			rankIcon.sprite = Models.con.GetRankSprite(_parent.user.rank);
			rankname.text = Models.i18n.Get("rank_"+_parent.user.rank);
		}
		private void RefreshProfileText() {
			if (string.IsNullOrEmpty (_parent.user.profileText)) {
				profileText.alignment = TextAnchor.MiddleCenter;
				profileText.text = Models.i18n.Get("profile.noProfileText");
			} else {
				profileText.alignment = TextAnchor.UpperLeft;
				profileText.text = _parent.user.profileText.Trim();
			}
			editProfileTextButton.gameObject.SetActive(_parent.user.IsMyUser());
		}
		private void RefreshAchievements() {
			foreach (Achievement a in _parent.user.latestAchievements) {
				ProfileAchievement newAcv = acvContainer.AddInstance<ProfileAchievement>(acvPrefab);
				newAcv.Init (a.acvID, a.stage);
			}
		}
		private void ClearAcvDisplay() {
			foreach (Transform t in acvContainer.transform) {
				Destroy (t.gameObject);
			}
		}

		public void PrepareActions() {
			// For another user all three are switched on first, then SetFriendAction hides the
			// ones that don't fit. A status it doesn't match leaves both friend buttons visible
			// with their prefab captions.
			actionSendMail.SetActive (!_parent.user.IsMyUser());
			addFriend.SetActive (!_parent.user.IsMyUser());
			removeFriend.SetActive (!_parent.user.IsMyUser());
			if (!_parent.user.IsMyUser()) {
				SetFriendAction (_parent.user.friendStatus);
			}
		}
		private void SetFriendAction(string friendStatus) {
			Text addCaption = addFriend.transform.Find ("caption").GetComponent<Text>();
			Text removeCaption = removeFriend.transform.Find ("caption").GetComponent<Text>();
			switch (friendStatus) {
			case "none":
				// no friend relationship - add friend
				addFriend.SetActive (true);
				removeFriend.SetActive (false);
				addCaption.text = Models.i18n.Get("profile.addFriend");
				break;
			case "confirmed":
				// friend request sent, awaiting confirmation - cancel request
				addFriend.SetActive (false);
				removeFriend.SetActive (true);
				removeCaption.text = Models.i18n.Get("profile.cancelFriend");
				break;
			case "pending":
				// friend request for my account
				addFriend.SetActive (true);
				removeFriend.SetActive (true);
				addCaption.text = Models.i18n.Get("profile.acceptFriend");
				removeCaption.text = Models.i18n.Get("profile.rejectFriend");
				break;
			case "active":
				// active friend
				addFriend.SetActive (false);
				removeFriend.SetActive (true);
				removeCaption.text = Models.i18n.Get("profile.removeFriend");
				break;
			}
		}
		public void AddFriend() {
			// Once the server answers, the local status moves from none to confirmed (request
			// sent) or from pending to active (request accepted). Any other status throws inside
			// the callback, before the profile is redisplayed.
			new AddFriend(_parent.user).Run (delegate(DefaultResult r) {
				switch (_parent.user.friendStatus) {
				case "none":
					_parent.user.friendStatus = "confirmed";
					break;
				case "pending":
					_parent.user.friendStatus = "active";
					break;
				default:
					throw new System.ArgumentException("illegal friendshipState before adding: " + _parent.user.friendStatus);
				}
				_parent.user.DisplayProfile();
			});
		}
		public void RemoveFriend() {
			// Unlike AddFriend, this leaves friendStatus as it was and only redisplays the profile
			// after the server answers.
			new RemoveFriend(_parent.user).Run (delegate(DefaultResult r) {
				_parent.user.DisplayProfile();
			});
		}


		public void ShowNameEditor() {
			editUsernameBox.transform.Find ("newName").GetComponent<InputField>().text = _parent.user.name;
			usernameBox.SetActive(false);
			editUsernameBox.SetActive(true);
		}
		public void HideNameEditor() {
			usernameBox.SetActive(true);
			editUsernameBox.SetActive(false);
		}
		public void SaveUsername() {
			// The name is trimmed before the check, so surrounding spaces neither count toward the
			// length nor get saved. A length out of range shows an error and nothing is sent.
			string strNewName = editUsernameBox.transform.Find ("newName").GetComponent<InputField> ().text.Trim();
			if (strNewName.Length < User.USERNAME_MIN_LENGTH || strNewName.Length > User.USERNAME_MAX_LENGTH) {
				Dialog.Show (Models.i18n.Get("error"), Models.i18n.Get("username.minLengthError"));
				return;
			}
			// No callback is passed, so the editor stays open until RefreshUser runs again and
			// calls HideNameEditor.
			new ModifyUser("name", strNewName).Run (null);
		}

		public void ShowLogoEditor() {
			logoEditor.SetActive(true);
		}
		public void HideLogoEditor() {
			logoEditor.SetActive(false);
		}
		public void SaveImage() {
			Logo preview = logoEditor.GetComponent<LogoBuilderPage>()._preview;
			// The image is saved as the three layer sprite names joined by dots, for example
			// "a.b.c". RefreshLogo runs only after the server answers, while the editor closes at
			// once.
			string strNewImage = preview._layer [0].sprite.name + "." + preview._layer [1].sprite.name + "." + preview._layer [2].sprite.name;
			new ModifyUser("image", strNewImage).Run(delegate (DefaultResult r) {
				RefreshLogo();
			});
			HideLogoEditor();
		}




		/// <summary>
		/// The editor starts from the profile text; for an empty profile it starts empty.
		/// </summary>
		public void ShowProfileTextEditor() {
			// This copies the shown text, which RefreshProfileText has trimmed, rather than the
			// raw stored value.
			editProfileText.text = string.IsNullOrEmpty(_parent.user.profileText) ? string.Empty : profileText.text;
			profileText.gameObject.SetActive(false);
			editProfileText.gameObject.SetActive(true);
		}
		public void HideProfileTextEditor() {
			profileText.gameObject.SetActive(true);
			editProfileText.gameObject.SetActive(false);
		}
		public void SaveProfileText() {
			// Unlike the name and the mail text, this text is sent untrimmed and unchecked, and
			// the editor stays open until the next RefreshUser.
			string strNewText = editProfileText.text;
			new ModifyUser("profileText", strNewText).Run(null);
		}


		public void ShowSendMailBox() {
			// The message field is emptied on each opening, so a previous draft does not reappear.
			sendMailBox.transform.Find ("message").GetComponent<InputField> ().text = string.Empty;
			sendMailBox.SetActive (true);
		}
		public void HideSendMailBox() {
			sendMailBox.SetActive(false);
		}
		public void SendMail() {
			// Only a non-empty trimmed message is sent. The box closes only from the callback that
			// Run invokes with the result.
			string text = sendMailBox.transform.Find ("message").GetComponent<InputField> ().text.Trim();
			if (string.IsNullOrEmpty(text)) {
				Dialog.Show (Models.i18n.Get("error"), Models.i18n.Get("message.compose.noMessage"));
			} else {
				new SendMessage(_parent.user.userID, text, "user").Run(delegate(DefaultResult result) {
					HideSendMailBox();
				});
			}
		}
		
		public void SwitchToGroup() {
			// For the own user the group comes from Models.group rather than the user record; for
			// other users nothing happens when they have no group.
			if (_parent.user.IsMyUser()) {
				Models.group.DisplayProfile ();
			} else {
				if (_parent.user.group != null) {
					_parent.user.group.DisplayProfile();
				}
			}
		}
	}
}
