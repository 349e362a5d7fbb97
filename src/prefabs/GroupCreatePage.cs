/*
 * Tab for founding a group. It is offered only to a player without a group whose rank reaches the
 * creation minimum. It keeps its captions in the current language and checks the entered name and
 * tag before sending the create request.
 */
using UnityEngine.UI;
using mercApp.core.actions;
using mercApp.models;

namespace prefabs {
    public class GroupCreatePage : TabPage {

        public Text nameCaption;
        public Text tagCaption;
        public Text profileTextCaption;
        public Text submitCaption;

        public Text nameInput;
        public Text tagInput;
        public Text profileTextInput;

        public override string GetTitle() {
            return Models.i18n.Get("groupCreate");
        }

        public override bool IsEnabled() {
            // The rank test reads as "rank at least MIN_RANK_TO_CREATE".
            return Models.user != null && Models.group == null && !(Models.user.rank < Group.MIN_RANK_TO_CREATE);
        }

#region Events
        void OnEnable() {
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
        }

        void OnDisable() {
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
        }

        /// <summary>
        /// Captions are refreshed only when a Localization change event arrives while the tab is
        /// enabled.
        /// </summary>
        void OnLocalizationChanged(object sender, ChangedArgs<Localization> e) {
            nameCaption.text = Models.i18n.Get("group.create.name");
            tagCaption.text = Models.i18n.Get("group.create.tag");
            profileTextCaption.text = Models.i18n.Get("group.create.profileText");
            submitCaption.text = Models.i18n.Get("group.create.submit");
        }

        public void OnSubmit() {
            if (!Models.user.CanCreateGroup()) {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.rankError"));
                return;
            }

            // Name and tag are trimmed before the length checks, and both bounds are inclusive;
            // the profile text is sent as entered, unchecked.
            string groupName = nameInput.text.Trim();
            string tag = tagInput.text.Trim();

            if (groupName.Length < Group.NAME_MIN_LENGTH || groupName.Length > Group.NAME_MAX_LENGTH) {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.nameLengthError"));
                return;
            }

            if (tag.Length < Group.TAG_MIN_LENGTH || tag.Length > Group.TAG_MAX_LENGTH) {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.tagLengthError"));
                return;
            }

            // When the request's callback runs, the group view window is opened.
            new CreateGroup(groupName, tag, profileTextInput.text).Run(_ => Window.Show("group.view"));
        }
#endregion
    }
}
