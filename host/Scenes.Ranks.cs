/*
 * Fills the rankings, ranks, quests, achievements and news pages with the children and prefabs
 * their code reaches, then gives the sound controller its audio sources. Rankings become one tab
 * per entry of rankingTypes, all sharing one tab button and one row prefab. Under each audio
 * source sits one child AudioSource per sound, named by that sound's name.
 */
using System.Linq;
using System.Reflection;
using prefabs;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Rankings (a tab per type), ranks, quests, achievements and news pages; the sound sources named after their sounds.
    public static partial class Scenes
    {
        /// <summary>
        /// Each entry is both the tab's tag suffix, as in "rankings.hof", and that page's
        /// rankingType; adding a type here adds a tab.
        /// </summary>
        public static readonly string[] rankingTypes = { "battle", "hof", "liberation", "group", "groupHof" };

        static partial void AddRanks()
        {
            var rankings = Page<PageCollection>("rankings");
            rankings.tabContainerPrefab = Prefab("rankingsTabs");
            var tab = Prefab<TabButton>("rankingTab").gameObject;
            // Built once under the prefab root and handed to every tab, so all five pages clone
            // the same row.
            var entry = RankingRow(prefabRoot, "rankingEntry");
            foreach (var type in rankingTypes)
            {
                var page = Tab<RankingsPage>(rankings.gameObject, "rankings." + type, tab);
                page.rankingType = type;
                page._rankingPrefab = entry;
                page._scrollArea = Go(page.gameObject, "scrollArea");
                page._contentContainer = Go(page._scrollArea, "content");
                page._ddlMonth = Add<ListBox>(page.gameObject, "ddlMonth");
                // With this set, SetSelectedIndex writes the chosen option's title into txtTitle,
                // and index -1 puts back the title read in Awake.
                page._ddlMonth.changeTitleToSelectedOption = true;
                page._ddlMonth.txtTitle = Add<Text>(page._ddlMonth.gameObject, "txtTitle");
                // Unlike the shared entry, each tab gets its own myRank row under the page itself,
                // and the page keeps only its RankingEntry.
                page._myRank = RankingRow(page.gameObject, "myRank").GetComponent<RankingEntry>();
            }

            var ranks = Page<RanksPage>("ranks");
            ranks.rankPrefab = Prefab("rankItem");
            ranks.rankPrefab.AddComponent<Image>();
            ranks.rankPrefab.AddComponent<RankItem>();
            ranks.progress = Bar(ranks.gameObject, "progress", false);
            // Expects the HUD's main object to already hold a RankBar; only its slider is added
            // here.
            var bar = hud.main.GetComponentInChildren<RankBar>();
            bar.slider = Bar(bar.gameObject, "slider", false);

            var quests = Page<QuestsPage>("quests");
            var quest = Prefab<QuestEntity>("questEntity");
            quest._progress = Bar(quest.gameObject, "progress", true);
            quests.questPrefab = quest.gameObject;

            var acv = Page<AchievementsPage>("achievements");
            var acvEntry = Prefab<AchievementEntity>("achievementEntity");
            acvEntry.gameObject.AddComponent<CanvasGroup>();
            acvEntry._progress = Bar(acvEntry.gameObject, "progress", false);
            acv.achievementPrefab = acvEntry.gameObject;
            acv.progressAcv = Bar(acv.gameObject, "progressAcv", true);
            acv.progressStages = Bar(acv.gameObject, "progressStages", true);
            acv.progressScore = Bar(acv.gameObject, "progressScore", true);

            Page<NewsPage>("news");

            sound.soundSource = Add<AudioSource>(sound.gameObject, "soundSource");
            // Each public static field of Sound must hold a Sound, or the cast throws; a new sound
            // field gains its source child with no edit here.
            foreach (var f in typeof(Sound).GetFields(BindingFlags.Public | BindingFlags.Static))
                Add<AudioSource>(sound.soundSource.gameObject, ((Sound)f.GetValue(null)).name);
            sound.musicSource = Add<AudioSource>(sound.gameObject, "musicSource");
            // Music and ambient sources get one child each, named after their DEFAULT value.
            Add<AudioSource>(sound.musicSource.gameObject, MusicTrack.DEFAULT.name);
            sound.ambientSource = Add<AudioSource>(sound.gameObject, "ambientSource");
            Add<AudioSource>(sound.ambientSource.gameObject, AmbientSound.DEFAULT.name);
        }

        // A 0-100 slider, with a child Text if asked.
        static Slider Bar(GameObject parent, string name, bool text)
        {
            var slider = Add<Slider>(parent, name);
            slider.maxValue = 100;
            if (text) Add<Text>(slider.gameObject, "text");
            return slider;
        }

        // A ranking row: four position sprites (1-3 and the rest) and a three-layer logo.
        static GameObject RankingRow(GameObject parent, string name)
        {
            var row = Add<RankingEntry>(parent, name);
            // Range(0, 4) yields 0 to 3, so each row gets four separate blank sprites, none shared
            // with another row.
            row._positionSprites = Enumerable.Range(0, 4).Select(i => new Sprite()).ToArray();
            row._logo = LayeredLogo(row.gameObject, "logo");
            return row.gameObject;
        }
    }
}
