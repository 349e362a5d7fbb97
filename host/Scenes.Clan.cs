using System.Linq;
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
            groupPages.tabContainerPrefab = Prefab("groupTabs");
            var tab = Prefab<TabButton>("groupTab").gameObject;
            var member = Prefab<GroupMember>("groupMember");
            member.userIcon = LayeredLogo(member.gameObject, "userIcon");
            var acv = Prefab<GroupAchievement>("groupAchievement").gameObject;
            acv.AddComponent<Image>();

            var create = Tab<GroupCreatePage>(groupPages.gameObject, "group.create", tab);
            ClanInput(create.gameObject, "name", create.nameInput = Add<Text>(create.gameObject, "nameText"));
            ClanInput(create.gameObject, "tag", create.tagInput = Add<Text>(create.gameObject, "tagText"));
            ClanInput(create.gameObject, "profileText", create.profileTextInput = Add<Text>(create.gameObject, "profileText"));

            var list = Tab<GroupListPage>(groupPages.gameObject, "group.list", tab);
            var entry = Prefab<GroupListEntry>("groupListEntry");
            entry.logo = LayeredLogo(entry.gameObject, "logo");
            list.groupPrefab = entry.gameObject;
            var scroll = Add<ScrollRect>(list.gameObject, "scroll").gameObject;
            list.contentContainer = Add<GridLayoutGroup>(scroll, "content").gameObject;
            var view = list.viewArea = Add<GroupView>(list.gameObject, "viewArea", null, false);
            view.groupIcon = LayeredLogo(view.gameObject, "groupIcon");
            view.memberPrefab = member.gameObject;
            view.acvPrefab = acv;
            view.applicationStart = ClanButton(view.gameObject, "applicationStart");
            view.applicationStop = ClanButton(view.gameObject, "applicationStop");
            view.applicationSubmit = ClanButton(view.gameObject, "applicationSubmit");
            view.applicationCancel = ClanButton(view.gameObject, "applicationCancel");
            view.noApplication = Add<Text>(view.gameObject, "noApplication");
            view.noApplication.text = "not recruiting";

            var page = Tab<GroupViewPage>(groupPages.gameObject, "group.view", tab);
            page.groupIcon = LayeredLogo(page.gameObject, "groupIcon");
            page.memberPrefab = member.gameObject;
            page.acvPrefab = acv;
            page.editLogo = ClanButton(page.gameObject, "editLogo");
            page.editProfileText = ClanButton(page.gameObject, "editProfileText");
            page.deleteGroup = ClanButton(page.gameObject, "deleteGroup");
            page.profileEdit = Add<InputField>(page.gameObject, "profileEdit", null, false);
            page.searching = Go(page.gameObject, "searching");
            foreach (var n in new[] { "button", "yes", "no" }) Add<Text>(page.searching, n).text = n;
            var logo = Add<LogoBuilderPage>(page.gameObject, "logoEditor", null, false);
            page.logoEditor = logo.gameObject;
            logo._type = "group";
            logo._preview = LayeredLogo(logo.gameObject, "preview");
            logo._layerSelectors = new[] { "background", "middle", "foreground" }.Select(n =>
            {
                var s = Add<LogoLayerSelector>(logo.gameObject, n + "Selector");
                s._layerName = n;
                return s;
            }).ToArray();

            var mission = Tab<GroupMissionPage>(groupPages.gameObject, "group.mission", tab);
            var stats = Prefab<MemberStatsItem>("memberStats");
            stats.userIcon = LayeredLogo(stats.gameObject, "userIcon");
            mission.memberStatsPrefab = stats.gameObject;
            mission.memberStatsScroller = Add<Scrollbar>(mission.gameObject, "scroller").gameObject;
            mission.totalProgressBar = Add<Slider>(mission.gameObject, "totalProgressBar");
            mission.totalProgressBar.maxValue = 100;
        }

        // A button with its label, so that `screen` shows whether it is there.
        static Button ClanButton(GameObject parent, string name)
        {
            var button = Add<Button>(parent, name);
            Add<Text>(button.gameObject, "label").text = name;
            return button;
        }

        // An InputField that writes what is typed into its Text, as Unity's does.
        static InputField ClanInput(GameObject parent, string name, Text text)
        {
            var input = Add<InputField>(parent, name + "Input");
            input.onValueChanged.AddListener(s => text.text = s);
            return input;
        }
    }
}
