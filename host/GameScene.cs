/*
 * Builds the "Game" scene's object tree in a fixed order and keeps its main parts in static
 * fields, which the other Scenes files and the commands read. BuildGame creates the root, then the
 * UI (HUD, overlay, content), the town, map and battle, the sound and EventSystem. It then runs
 * the Add* methods, which fill in pages, prefabs and HUD parts on the objects made before them.
 * GameController comes last and gets its town, map, battle, feedback and pvp button from these
 * fields. Parts created with a last argument of false start inactive, as the comments on the queue
 * container and battle views say.
 */
using System.Collections.Generic;
using System.Linq;
using mercApp.map;
using mercApp.models;
using mercApp.town;
using prefabs;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // The "Game" scene: UI first (HUD, overlay, content), then town, map and battle, the areas' additions, and last
    // the GameController. The fields give the area files and the tests the scene's parts.
    public static partial class Scenes
    {
        // Map regions (sort 1..REGIONS, plus one clan region) and sectors per region: the server stand-in's map has SECTORS.
        public const int REGIONS = 25, SECTORS = 8;
        /// <summary>
        /// These are the resource buildings that get a WaresIcon in BuildTown: each of the four
        /// wares has a plain and a "_bonus" building. A type not in this list gets no icon.
        /// </summary>
        public static readonly string[] productionBuildings = { "fuel", "fuel_bonus", "food", "food_bonus", "ammo", "ammo_bonus", "buildingMat", "buildingMat_bonus" };

        /// <summary>
        /// game is the scene root. prefabRoot is made as a separate, inactive root, not under game.
        /// pvpButton is made in BuildHud and handed to the GameController.
        /// </summary>
        public static GameObject game, prefabRoot, pvpButton;
        public static UiController ui;
        public static HeadUpDisplayController hud;
        public static OverlayController overlay;
        public static Window window;
        public static FullscreenWindowController fullscreen;
        public static FeedbackController feedback;
        public static TownController town;
        public static MapController map;
        public static battle.BattleController battleController;
        public static SoundController sound;
        public static GameController gameController;

        /// <summary>
        /// The order matters. BuildMap reads hud and feedback, which BuildHud and BuildOverlay set.
        /// AddBattle and AddMap reach into hud's panels and battleController's views. Moving a
        /// Build call after one of its users leaves that field null when it is read.
        /// </summary>
        static void BuildGame()
        {
            game = new GameObject("Game");
            prefabRoot = Go(null, "Prefabs", null, false);
            // UI is a child of the root; the HUD, Overlay and Content are each built under
            // ui.gameObject.
            ui = Add<UiController>(game, "UI");
            BuildHud();
            BuildOverlay();
            BuildContent();
            BuildTown();
            BuildMap();
            BuildBattle();
            sound = Add<SoundController>(game, "sound");
            Add<EventSystem>(game, "EventSystem");
            // These run after every Build method, since the battle and map additions attach to the
            // hud panels and battle views made above.
            AddTown(); AddMap(); AddBattle(); AddClan(); AddSocial(); AddRanks(); AddShop(); AddSettings();
            // It is added last so that every object handed to it below already exists; the five
            // references are set after Add returns.
            gameController = Add<GameController>(game, "GameController", "GameController");
            gameController.town = town.gameObject;
            gameController.map = map.gameObject;
            gameController.battle = battleController.gameObject;
            gameController.feedback = feedback;
            gameController.pvpButton = pvpButton;
        }

        static void BuildHud()
        {
            // The chained assignment stores the same HUD controller in UiController's
            // _headUpDisplay and in the static hud that the map and battle files use.
            hud = ui._headUpDisplay = Add<HeadUpDisplayController>(ui.gameObject, "HUD");
            hud.main = Go(hud.gameObject, "main");
            // Only main starts active; the map and battle panels and the building menu start
            // hidden. Until the game shows them, screen lists none of their texts, because it only
            // walks active objects.
            hud.map = Go(hud.gameObject, "map", null, false);
            hud.battlePlay = Go(hud.gameObject, "battlePlay", null, false);
            hud.battleStart = Go(hud.gameObject, "battleStart", null, false);
            hud.battleDefence = Go(hud.gameObject, "battleDefence", null, false);
            hud.buildingMenu = Add<BuildingMenu>(hud.gameObject, "buildingMenu", null, false);
            var bar = Add<ResourceBar>(hud.main, "ResourceBar");
            // There is one Text per resource plus energy and coin. Coin has a flyer but energy has
            // none.
            bar._food = Add<Text>(bar.gameObject, "txtFood");
            bar._buildingMat = Add<Text>(bar.gameObject, "txtBuildingMat");
            bar._fuel = Add<Text>(bar.gameObject, "txtFuel");
            bar._ammo = Add<Text>(bar.gameObject, "txtAmmo");
            bar._energy = Add<Text>(bar.gameObject, "txtEnergy");
            bar._coin = Add<Text>(bar.gameObject, "txtCoin");
            bar.foodFlyer = Flyer(bar.gameObject, "foodFlyer");
            bar.buildingMatFlyer = Flyer(bar.gameObject, "buildingMatFlyer");
            bar.fuelFlyer = Flyer(bar.gameObject, "fuelFlyer");
            bar.ammoFlyer = Flyer(bar.gameObject, "ammoFlyer");
            bar.coinFlyer = Flyer(bar.gameObject, "coinFlyer");
            // Collected wares fly to their text; the animation needs distinct, non-zero target positions.
            var ani = bar.transferWares = Add<TransferWaresAni>(bar.gameObject, "transferWares");
            ani.gameObject.AddComponent<CanvasGroup>();
            // Only the four wares take part; energy and coin get no target.
            var targets = new[] { bar._food, bar._buildingMat, bar._fuel, bar._ammo }.Select(t => (RectTransform)t.transform).ToArray();
            // i runs 0..3, giving x = 100, 200, 300, 400 at y = 1000. So food sits at (100, 1000,
            // 0) and ammo at (400, 1000, 0): all distinct, none at the origin.
            for (var i = 0; i < targets.Length; i++) targets[i].localPosition = new Vector3(100 * (i + 1), 1000, 0);
            ani.foodTarget = targets[0];
            ani.buildingMatTarget = targets[1];
            ani.fuelTarget = targets[2];
            ani.ammoTarget = targets[3];
            // The RankBar is kept in no field here.
            Add<RankBar>(hud.main, "RankBar");
            // The pvp button starts hidden under main and is handed to GameController in
            // BuildGame.
            pvpButton = Go(hud.main, "pvpButton", null, false);
        }

        // A flyer pops up the change of one resource in its child "flyerText".
        static GameObject Flyer(GameObject parent, string name)
        {
            // It returns the GameObject, not the component, since the bar's flyer fields hold
            // GameObjects.
            var flyer = Add<ResourceFlyer>(parent, name).gameObject;
            Add<Text>(flyer, "flyerText");
            return flyer;
        }

        static void BuildOverlay()
        {
            overlay = ui._overlay = Add<OverlayController>(ui.gameObject, "Overlay");
            overlay.loadingIndicator = Add<LoadingIndicator>(overlay.gameObject, "loadingIndicator");
            overlay.dialog = Add<Dialog>(overlay.gameObject, "dialog", null, false);
            overlay.shop = Add<Shop>(overlay.gameObject, "shop", null, false);
            overlay.build = Add<Build>(overlay.gameObject, "build", null, false);
            // The same controller goes into the overlay's field and the static fullscreen, and it
            // starts inactive.
            fullscreen = overlay.fullscreenWindow = Add<FullscreenWindowController>(overlay.gameObject, "fullscreenWindow", null, false);
            var pin = FullscreenPage<EnterPin>("enterPin");
            // The pin field also gets an Image. Each change of its value calls
            // EnterPin.OnPinValueChanged and drops the typed string, so a command setting its text
            // reaches the page.
            pin.pinInput = Add<InputField>(pin.gameObject, "pinInput");
            pin.pinInput.gameObject.AddComponent<Image>();
            pin.pinInput.onValueChanged.AddListener(s => pin.OnPinValueChanged());
            var name = FullscreenPage<NameOrLogin>("nameOrLogin");
            name.nameInput = Add<InputField>(name.gameObject, "nameInput");
            overlay.sectorLiberation = FullscreenPage<SectorLiberation>("sectorLiberation");
            // Its close is FeedbackController.Next (the feedback is inactive while the window shows).
            Add<Button>(overlay.sectorLiberation.gameObject, "closeButton").onClick.AddListener(() => feedback.Next());
            overlay.clanSectorLiberation = FullscreenPage<ClanSectorLiberation>("clanSectorLiberation");
            // Victory and defeat are two objects of the same controller type, each in its own
            // overlay field.
            overlay.battleVictory = FullscreenPage<BattleResultController>("battleVictory");
            overlay.battleDefeat = FullscreenPage<BattleResultController>("battleDefeat");

            // Notices wait in the inactive queueContainer and show under showContainer.
            feedback = overlay.feedback = Add<FeedbackController>(overlay.gameObject, "feedback", null, false);
            feedback.showContainer = Go(feedback.gameObject, "showContainer");
            feedback.queueContainer = Go(feedback.gameObject, "queueContainer", null, false);
            // Each feedback kind gets its own prefab; the controller stores their GameObjects, not
            // the components.
            feedback.underAttackFeedbackPrefab = Prefab<UnderAttackFeedback>("underAttackFeedback").gameObject;
            feedback.messageFeedbackPrefab = Prefab<MessageFeedback>("messageFeedback").gameObject;
            feedback.questFeedbackPrefab = Prefab<QuestFeedback>("questFeedback").gameObject;
            feedback.achievementFeedbackPrefab = Prefab<AchievementFeedback>("achievementFeedback").gameObject;
            feedback.rankUpFeedbackPrefab = Prefab<RankUpFeedback>("rankUpFeedback").gameObject;
            feedback.unlockResearchFeedbackPrefab = Prefab<UnlockResearchFeedback>("unlockResearchFeedback").gameObject;
            feedback.tutorialFeedbackPrefab = Prefab<TutorialFeedback>("tutorialFeedback").gameObject;
        }

        // The Window starts active: its Start registers the pages and hides it.
        static void BuildContent()
        {
            var content = ui._content = Add<ContentController>(ui.gameObject, "Content");
            window = content.window = Add<Window>(content.gameObject, "Window");
            window.title = Go(window.gameObject, "title");
            // Size gives the title strip 800 by 60 and, below, the content area 800 by 600.
            Size(window.title, 800, 60);
            Add<Text>(window.title, "txtTitle");
            // content is the GameObject of an Image; tabs and contentPrefabs are plain containers.
            window.content = Add<Image>(window.gameObject, "content").gameObject;
            Size(window.content, 800, 600);
            window.tabs = Go(window.gameObject, "tabs");
            window.contentPrefabs = Go(window.gameObject, "contentPrefabs");
        }

        // One building per type, tagged with it, with the Renderer a selection tints; production buildings carry the wares icon "icon".
        static void BuildTown()
        {
            town = Add<TownController>(game, "town");
            var buildings = new List<BuildingController>();
            // The three Constants lists, in this order, give the order of _buildingList. Each type
            // string is both the object's name and its tag, so a command path such as "town/food"
            // reaches one building.
            foreach (var type in Constants.buildingStrategic.Concat(Constants.buildingResource).Concat(Constants.buildingStorage))
            {
                var b = Add<BuildingController>(town.gameObject, type, type);
                b.gameObject.AddComponent<Renderer>();
                // The icon starts inactive, knows its building's type and gets a MeshFilter beside
                // it.
                if (productionBuildings.Contains(type))
                {
                    var icon = Add<WaresIcon>(b.gameObject, "icon", null, false);
                    icon.buildingType = type;
                    icon.gameObject.AddComponent<MeshFilter>();
                }
                buildings.Add(b);
            }
            town._buildingList = buildings.ToArray();
            // The video ad icon and its controller share one object. "rewardedAds" is an empty
            // object carrying that tag.
            Add<VideoAdIcon>(town.gameObject, "videoAdIcon").gameObject.AddComponent<VideoAdController>();
            Go(town.gameObject, "rewardedAds", "rewardedAds");
            // The camera stands back from the buildings, so that each has a point on the screen (a tap's).
            Add<Camera>(town.gameObject, "camera", "MainCamera").gameObject.AddComponent<mercApp.town.CameraController>().transform.position = new Vector3(0, 0, -10);
        }

        // Sector children are in Models.map.sectors order; each sector's Renderer has two materials.
        static void BuildMap()
        {
            // The whole map starts inactive, like the battle below, while the town is active.
            map = Add<MapController>(game, "map", null, false);
            map.regionContainer = Go(map.gameObject, "regions");
            // sort runs 1..26. region1..region25 get sort 1..25 and 8 sectors each, 200 in all.
            // region26 gets sort -1 and, since the inner loop needs sort > 0, no sectors.
            for (var sort = 1; sort <= REGIONS + 1; sort++)
            {
                var region = Add<RegionController>(map.regionContainer, "region" + sort);
                region.sort = sort <= REGIONS ? sort : -1;
                region.region = Go(region.gameObject, "region", "region");
                region.region.AddComponent<Renderer>();
                region.sectorContainer = Go(region.gameObject, "sectors");
                for (var i = 0; region.sort > 0 && i < SECTORS; i++)
                    Add<Renderer>(region.sectorContainer, "sector" + i, "sector").materials = new[] { new Material(), new Material() };
            }
            // This camera is tagged MainCamera too. Camera.main, which a tap uses, picks an
            // enabled camera with that tag, so it follows whichever area is active.
            map.camera = Add<mercApp.map.CameraController>(map.gameObject, "camera", "MainCamera");
            map.camera.gameObject.AddComponent<Camera>();
            // The region marker lives in the HUD's map panel, not under the map; sectorDetails
            // starts hidden.
            map.regionMarker = Add<RegionDetails>(hud.map, "regionDetails");
            map.sectorDetails = Add<SectorDetails>(hud.map, "sectorDetails", null, false);
            // The map gets the same FeedbackController as the overlay.
            map.feedback = feedback;
        }

        // The battle views stay inactive until BattleController shows one.
        static void BuildBattle()
        {
            // The view object is named "battleDefense" while its HUD panel is "battleDefence";
            // command paths must use each spelling as it stands.
            battleController = Add<battle.BattleController>(game, "battle", null, false);
            battleController.battlePlay = Add<battle.play.BattlePlayController>(battleController.gameObject, "battlePlay", null, false);
            battleController.battleStart = Add<battle.start.BattleStartController>(battleController.gameObject, "battleStart", null, false);
            battleController.battleDefense = Add<battle.defense.BattleDefenseController>(battleController.gameObject, "battleDefense", null, false);
        }
    }
}
