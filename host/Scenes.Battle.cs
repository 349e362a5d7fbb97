/*
 * Fills in the battle views that BuildGame made inactive. It adds six unit prefabs shared by play
 * and defense, the play view's positions, unit UI and name plates, and the defense view's camera,
 * save controls, booster and positions. It also adds three window pages. It needs hud's battle
 * panels and battleController's views to exist already. BattleNamePlate builds one side's plate
 * and is reused by the attack set-up in Scenes.Map.cs.
 */
using System.Linq;
using battle;
using battle.defense;
using battle.play;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The battle views' prefabs and HUD parts, and the pages "battleReports", "battleDefenseUnit", "battleBooster".
    public static partial class Scenes
    {
        static partial void AddBattle()
        {
            // These are the names of the six selectors on the defense unit page, in this order.
            // The damage matrix below uses the attack types instead.
            var defenseUnitTypes = new[] { "trooper2", "gunner", "support2", "assault2", "sniper", "response" };
            // One unit prefab per catalogue index (battleUnits for attackers, defenseUnits for defenders).
            var units = Enumerable.Range(0, 6).Select(i =>
            {
                // The prefabs are named unit0..unit5. The same array goes to both the play and the
                // defense view, so both share these six objects.
                var u = Prefab<UnitController>("unit" + i);
                u.navMeshAgent = u.gameObject.AddComponent<NavMeshAgent>();
                return u.gameObject;
            }).ToArray();

            var play = battleController.battlePlay;
            play.positionPrefab = Prefab<PositionController>("position").gameObject;
            play.unitPrefabs = units;
            var playUi = Prefab<BattlePlayUnitUi>("playUnitUi");
            // A damage number is a Text prefab with an Animator, hung on the unit UI prefab.
            playUi.damagePrefab = Prefab<Text>("damage").gameObject;
            playUi.damagePrefab.AddComponent<Animator>();
            play.unitUiPrefab = playUi;
            play.ownNamePlate = BattleNamePlate(hud.battlePlay, "ownNamePlate");
            play.opponentNamePlate = BattleNamePlate(hud.battlePlay, "opponentNamePlate");

            var def = battleController.battleDefense;
            // It is tagged MainCamera, like the town and map cameras.
            def.worldCamera = Add<Camera>(def.gameObject, "worldCamera", "MainCamera");
            def.ownNamePlate = BattleNamePlate(hud.battleDefence, "ownNamePlate");
            // The save button and the "saved" text start hidden. With its text set, screen shows
            // "saved" once that object is active.
            def.saveButton = Add<Button>(hud.battleDefence, "saveButton", null, false);
            def.saveStateImage = Add<Text>(hud.battleDefence, "saveStateImage", null, false).gameObject;
            def.saveStateImage.GetComponent<Text>().text = "saved";
            var booster = def.booster = Add<BoosterController>(hud.battleDefence, "booster");
            // Only this booster is marked as the defense screen. Its two buttons each carry an
            // Image and a Text child named "charges".
            booster.defenseScreen = true;
            booster.buttons = new[] { "healthDefensive", "medEvac" }.Select(type =>
            {
                var b = Add<Button>(booster.gameObject, type);
                b.gameObject.AddComponent<Image>();
                Add<Text>(b.gameObject, "charges");
                return b;
            }).ToArray();
            // A defense position has a bonus plate with its text and a plain "Hexa" child.
            var position = Prefab<DefensePositionController>("defensePosition");
            position.bonusPlate = Go(position.gameObject, "bonusPlate");
            position.bonusText = Add<Text>(position.bonusPlate, "bonusText");
            Go(position.gameObject, "Hexa");
            def.defencePositionPrefab = position.gameObject;
            def.unitPrefabs = units;
            def.unitUiPrefab = Prefab<BattleDefenseUnitUi>("defenseUnitUi");

            var reports = Page<BattleReportsPage>("battleReports");
            reports.layoutContainer = Go(reports.gameObject, "layoutContainer");
            var entry = Prefab<BattleEntry>("battleEntry");
            entry.opponentLogo = LayeredLogo(entry.gameObject, "opponentLogo");
            reports.battleEntryPrefab = entry.gameObject;

            var unitPage = Page<BattleDefenseUnitPage>("battleDefenseUnit");
            // One selector per defense type, named by it, in defenseUnitTypes order.
            unitPage.buttons = defenseUnitTypes.Select(type => Add<UnitSelector>(unitPage.gameObject, type)).ToArray();
            unitPage.slider = Add<Slider>(unitPage.gameObject, "slider");
            unitPage.input = Add<InputField>(unitPage.gameObject, "input");
            // Slider and input call the page's handlers on each change, without passing the new
            // value.
            unitPage.slider.onValueChanged.AddListener(v => unitPage.OnSliderChange());
            unitPage.input.onValueChanged.AddListener(s => unitPage.OnInputChange());
            unitPage.damageMatrix = Add<DamageMatrix>(unitPage.gameObject, "damageMatrix");
            // battleUnitTypes is declared in Scenes.Map.cs. The icons here are named by those six
            // attack types and set to them.
            unitPage.damageMatrix.icons = battleUnitTypes.Select(type =>
            {
                var icon = Add<DamageMatrixIcon>(unitPage.damageMatrix.gameObject, type);
                icon.unitType = type;
                return icon;
            }).ToArray();

            var boosterPage = Page<BattleBoosterPage>("battleBooster");
            boosterPage.slider = Add<Slider>(boosterPage.gameObject, "slider");
            // The booster amount slides from 1 to 10.
            boosterPage.slider.minValue = 1;
            boosterPage.slider.maxValue = 10;
            boosterPage.input = Add<InputField>(boosterPage.gameObject, "input");
            boosterPage.slider.onValueChanged.AddListener(v => boosterPage.OnSliderChange());
            boosterPage.input.onValueChanged.AddListener(s => boosterPage.OnInputChange());
        }

        // Name, logo, rank and the start / losses / current counts of one side.
        static BattlePartyOverlayController BattleNamePlate(GameObject parent, string name)
        {
            // The logo, name and rank all sit under userContainer.
            var plate = Add<BattlePartyOverlayController>(parent, name);
            plate.userContainer = Go(plate.gameObject, "userContainer");
            plate.logo = LayeredLogo(plate.userContainer, "logo");
            plate.username = Add<Text>(plate.userContainer, "username");
            plate.rankName = Add<Text>(plate.userContainer, "rankName");
            return plate;
        }
    }
}
