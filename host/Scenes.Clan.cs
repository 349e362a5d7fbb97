/*
 * Builds the clan window "group" and its four tab pages on one shared tab button prefab. The
 * member and achievement prefabs are made once and given both to the list's view area and to the
 * group.view page. ClanButtons sets labelled buttons into fields by name through reflection.
 * ClanInput joins an InputField to a Text held in a page field, so a command can type and screen
 * can show the result.
 */
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The clan window "group": its tab pages "group.create", "group.list", "group.view", "group.mission", and their rows.
    public static partial class Scenes
    {
        static partial void AddClan()
        {
            var groupPages = Page<GroupPages>("group");
            // groupTabs is a bare prefab object. Each Tab call below gets the groupTab button
            // prefab.
            groupPages.tabContainerPrefab = Prefab("groupTabs");
            var tab = Prefab<TabButton>("groupTab").gameObject;
            var member = Prefab<GroupMember>("groupMember");
            member.userIcon = LayeredLogo(member.gameObject, "userIcon");
            var acv = Prefab<GroupAchievement>("groupAchievement").gameObject;
            // The achievement prefab gets an Image beside its component.
            acv.AddComponent<Image>();

            var create = Tab<GroupCreatePage>(groupPages.gameObject, "group.create", tab);
            // The page's nameInput field holds the Text "nameText". The InputField "nameInput" is
            // reached only by its path, and what is typed there lands in that Text.
            ClanInput(create.gameObject, "name", create.nameInput = Add<Text>(create.gameObject, "nameText"));
            ClanInput(create.gameObject, "tag", create.tagInput = Add<Text>(create.gameObject, "tagText"));
            ClanInput(create.gameObject, "profileText", create.profileTextInput = Add<Text>(create.gameObject, "profileText"));

            var list = Tab<GroupListPage>(groupPages.gameObject, "group.list", tab);
            var entry = Prefab<GroupListEntry>("groupListEntry");
            entry.logo = LayeredLogo(entry.gameObject, "logo");
            list.groupPrefab = entry.gameObject;
            var scroll = Add<ScrollRect>(list.gameObject, "scroll").gameObject;
            // The entries' container is a GridLayoutGroup under a ScrollRect.
            list.contentContainer = Add<GridLayoutGroup>(scroll, "content").gameObject;
            var view = list.viewArea = Add<GroupView>(list.gameObject, "viewArea", null, false);
            view.groupIcon = LayeredLogo(view.gameObject, "groupIcon");
            view.memberPrefab = member.gameObject;
            view.acvPrefab = acv;
            ClanButtons(view, "applicationStart", "applicationStop", "applicationSubmit", "applicationCancel");
            view.noApplication = Add<Text>(view.gameObject, "noApplication");
            // With this text, screen shows the notice whenever it is active.
            view.noApplication.text = "not recruiting";

            var page = Tab<GroupViewPage>(groupPages.gameObject, "group.view", tab);
            page.groupIcon = LayeredLogo(page.gameObject, "groupIcon");
            page.memberPrefab = member.gameObject;
            page.acvPrefab = acv;
            ClanButtons(page, "editLogo", "editProfileText", "deleteGroup");
            page.profileEdit = Add<InputField>(page.gameObject, "profileEdit", null, false);
            page.searching = Go(page.gameObject, "searching");
            // The three searching children are Texts whose text is their own name.
            foreach (var n in new[] { "button", "yes", "no" }) Add<Text>(page.searching, n).text = n;
            page.logoEditor = LogoEditor(page.gameObject, "group");

            var mission = Tab<GroupMissionPage>(groupPages.gameObject, "group.mission", tab);
            var stats = Prefab<MemberStatsItem>("memberStats");
            stats.userIcon = LayeredLogo(stats.gameObject, "userIcon");
            mission.memberStatsPrefab = stats.gameObject;
            mission.memberStatsScroller = Add<Scrollbar>(mission.gameObject, "scroller").gameObject;
            mission.totalProgressBar = Add<Slider>(mission.gameObject, "totalProgressBar");
            // The total progress runs from the slider's minimum up to 100.
            mission.totalProgressBar.maxValue = 100;
        }

        // Buttons with their labels, so that `screen` shows whether they are there, in the component's fields of those names.
        static void ClanButtons(Component component, params string[] names)
        {
            // Each name is the button's object name, its label's text and a public field of the
            // component's type. A name with no such field makes GetField return null, and the
            // SetValue call then throws.
            foreach (var name in names)
            {
                var button = Add<Button>(component.gameObject, name);
                Add<Text>(button.gameObject, "label").text = name;
                component.GetType().GetField(name).SetValue(component, button);
            }
        }

        // An InputField that writes what is typed into its Text, as Unity's does.
        static InputField ClanInput(GameObject parent, string name, Text text)
        {
            var input = Add<InputField>(parent, name + "Input");
            // Every change overwrites the Text with the whole current value.
            input.onValueChanged.AddListener(s => text.text = s);
            return input;
        }
    }
}
