/*
 * Fills the messages, friends and profile pages with the children and prefabs their code reaches.
 * One tab container and one tab button prefab serve both page collections, and the thread item and
 * post prefabs are built once for the user and group thread tabs. Input fields are wired so each
 * text change calls the owning page's handler, which gets no text. The thread display, the
 * recipient choice, the invitation popup and the username, mail and logo editors start inactive.
 */
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Messages, friends and profiles: the "messages" collection (tabs messages.user, messages.group, messages.compose),
    // the "friends" page, the "profile" collection (tabs profile.view, profile.medals) and their prefabs.
    public static partial class Scenes
    {
        static partial void AddSocial()
        {
            // Shared with the profile collection further down, so both collections clone the same
            // tab container.
            var tabContainer = Prefab("socialTabs");
            var tabButton = Prefab<TabButton>("socialTabButton").gameObject;

            var messages = Page<MessagingPages>("messages");
            messages.tabContainerPrefab = tabContainer;
            // One thread item serves both thread tabs; its CanvasGroup and writer logo come with
            // every clone.
            var threadItem = Prefab<ThreadItem>("threadItem");
            threadItem.gameObject.AddComponent<CanvasGroup>();
            threadItem.writerIcon = LayeredLogo(threadItem.gameObject, "writerIcon");
            var participants = Go(threadItem.gameObject, "participants");
            threadItem.participantCount = Add<Text>(participants, "participantCount");
            threadItem.participantList = Add<Text>(participants, "participantList");
            var post = Prefab<ThreadPost>("threadPost");
            post.writerIcon = LayeredLogo(post.gameObject, "writerIcon");
            // Each type yields a tab tagged "messages.user" or "messages.group" with its own
            // thread list, nested threads container and thread display.
            foreach (var type in new[] { "user", "group" })
            {
                var threads = Tab<ViewThreadsPage>(messages.gameObject, "messages." + type, tabButton);
                threads.type = type;
                threads.threadList = Go(threads.gameObject, "threadList");
                threads.threadsContainer = Go(threads.threadList, "threads");
                threads.threadItemPrefab = threadItem.gameObject;
                // Created inactive without a tag, and stored in threadDisplay and the local view
                // in one statement.
                var view = threads.threadDisplay = Add<ViewThreadPage>(threads.gameObject, "threadDisplay", null, false);
                view.userIcon = LayeredLogo(view.gameObject, "userIcon");
                // Own and other posts clone the same prefab.
                view.ownPostPrefab = view.otherPostPrefab = post.gameObject;
                view.replyField = Go(view.gameObject, "replyField");
                view.replyInput = Add<InputField>(view.replyField, "replyInput");
                // view is declared inside the loop body, so each tab's listener reaches its own
                // display, not the last one built.
                view.replyInput.onValueChanged.AddListener(s => view.OnReplyValueChanged());
            }
            var compose = Tab<ComposeMessagePage>(messages.gameObject, "messages.compose", tabButton);
            compose.message = Add<InputField>(compose.gameObject, "messageInput");
            compose.message.onValueChanged.AddListener(s => compose.OnMessageValueChanged());
            compose.submitButton = Add<Button>(compose.gameObject, "send");
            // Created inactive, so the recipient choice stays hidden until shown.
            compose.choiceContainer = Go(compose.gameObject, "choiceContainer", null, false);
            var recipient = Prefab<RecipientItem>("recipientItem");
            recipient.gameObject.AddComponent<Image>();
            recipient.gameObject.AddComponent<Button>();
            compose.participantPrefab = recipient.gameObject;

            var friends = Page<FriendlistPage>("friends");
            var friend = Prefab<FriendlistItem>("friendlistItem");
            friend.gameObject.AddComponent<Button>();
            friend._logo = LayeredLogo(friend.gameObject, "logo");
            friends.friendlistItemPrefab = friend.gameObject;
            friends.addFriendButtonPrefab = Prefab<Button>("addFriendButton").gameObject;
            friends.invitationPopup = Add<InvitationPopup>(friends.gameObject, "invitationPopup", null, false);

            var profiles = Page<ProfilePages>("profile");
            profiles.tabContainerPrefab = tabContainer;
            // The chained assignment stores the view tab on the collection and in profile; the
            // back reference follows, and the medals tab does the same.
            var profile = profiles._profile = Tab<ProfilePage>(profiles.gameObject, "profile.view", tabButton);
            profile._parent = profiles;
            profile.userIcon = LayeredLogo(profile.gameObject, "userIcon");
            profile.usernameBox = Go(profile.gameObject, "usernameBox");
            // These children get no field; they exist only as named objects under usernameBox.
            Add<Text>(profile.usernameBox, "caption");
            Go(profile.usernameBox, "edit");
            profile.editUsernameBox = Go(profile.gameObject, "editUsernameBox", null, false);
            Add<InputField>(profile.editUsernameBox, "newName");
            profile.groupBox = Go(profile.gameObject, "groupBox");
            profile.groupIcon = LayeredLogo(profile.groupBox, "groupIcon");
            profile.groupName = Add<Text>(profile.groupBox, "groupName");
            profile.groupStatus = Add<Text>(profile.groupBox, "groupStatus");
            profile.addFriend = Go(profile.gameObject, "addFriend");
            Add<Text>(profile.addFriend, "caption");
            profile.removeFriend = Go(profile.gameObject, "removeFriend");
            Add<Text>(profile.removeFriend, "caption");
            profile.acvPrefab = Prefab<ProfileAchievement>("profileAchievement").gameObject;
            profile.acvPrefab.AddComponent<Image>();
            profile.sendMailBox = Go(profile.gameObject, "sendMailBox", null, false);
            Add<InputField>(profile.sendMailBox, "message");
            // A user logo editor: inactive, with a preview logo and one selector per layer,
            // background, middle and foreground.
            profile.logoEditor = LogoEditor(profile.gameObject, "user");
            var medals = profiles._medals = Tab<MedalsPage>(profiles.gameObject, "profile.medals", tabButton);
            medals._parent = profiles;
            Go(medals.gameObject, "content");
            var medal = Prefab<Medal>("medal");
            medal._icon = Add<Image>(medal.gameObject, "icon");
            // The CanvasGroup sits on the icon child, not on the medal root.
            medal._icon.gameObject.AddComponent<CanvasGroup>();
            medals._medalPrefab = medal.gameObject;
        }
    }
}
