/*
 * Page that rebuilds the friend list whenever a User change event arrives while it is enabled,
 * followed by a button that opens the invitation popup.
 */
using mercApp.core;
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class FriendlistPage : Page
    {
        public GameObject friendlistItemPrefab;
        public GameObject addFriendButtonPrefab;
        public GameObject contentContainer;
        public InvitationPopup invitationPopup;

        void OnEnable()
        {
            // Because it subscribes only while enabled, a hidden page does not rebuild; the list
            // is built by the next User change, not by enabling the page.
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        public void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            Refresh();
        }

        private void Refresh()
        {
            foreach (GameObject go in contentContainer.Children())
            {
                Destroy(go);
            }

            foreach (User.Friend friend in Models.user.friendList)
            {
                var obj = contentContainer.AddInstance(friendlistItemPrefab);
                var friendItem = obj.GetComponent<FriendlistItem>();
                friendItem.SetData(friend);
            }

            // The invite button is added after the friend rows and gets a fresh listener on each
            // rebuild.
            var button = contentContainer.AddInstance<Button>(addFriendButtonPrefab);
            button.onClick.AddListener(ShowInvitationPopup);
        }

        private void ShowInvitationPopup() {
            invitationPopup.gameObject.SetActive(true);
        }

        public override string GetTitle() {
            return Models.i18n.Get("friends");
        }

    }
}
