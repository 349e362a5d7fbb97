/*
 * Adds the map's window pages and the attack set-up on the inactive battleStart view.
 * battleUnitTypes fixes the six attack types, and its index links each unit selector, damage
 * matrix icon and unit prefab. AddBattle reuses the same array for the defense page's damage
 * matrix. The start view's name plates, start button and booster go in the HUD's battleStart
 * panel.
 */
using System.Linq;
using battle;
using battle.defense;
using battle.start;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The map's pages (sector details, duel) and the attack set-up with its unit page and boosters.
    public static partial class Scenes
    {
        /// <summary>
        /// The order matters: index i names the i-th selector, icon and unit_ prefab.
        /// </summary>
        static readonly string[] battleUnitTypes = { "trooper", "engineer", "support", "assault", "recon", "specops" };

        static partial void AddMap()
        {
            // One unit image prefab, with an Image, serves both the sector page and the duel page.
            var unitIcon = Prefab<UnitImage>("unitImage");
            unitIcon.gameObject.AddComponent<Image>();

            var sector = Page<SectorDetailsPage>("sectorDetails");
            sector.battleController = battleController;
            sector._unitPrefab = unitIcon.gameObject;

            var pvp = Page<PvPDetailsPage>("pvpDetails");
            pvp.battleController = battleController;
            pvp._unitPrefab = unitIcon.gameObject;
            pvp._opponentLogo = LayeredLogo(pvp.gameObject, "_opponentLogo");

            // The unit page: one selector per battle unit type (its name is the type), amount typed or slid.
            var unitPage = Page<BattleStartUnitPage>("battleStartUnit");
            // Both arrays are sized from battleUnitTypes, six each, and filled in the loop below.
            unitPage.buttons = new UnitSelector[battleUnitTypes.Length];
            unitPage.damageMatrix = Add<DamageMatrix>(unitPage.gameObject, "damageMatrix");
            unitPage.damageMatrix.icons = new DamageMatrixIcon[battleUnitTypes.Length];
            for (var i = 0; i < battleUnitTypes.Length; i++)
            {
                unitPage.buttons[i] = Add<UnitSelector>(unitPage.gameObject, battleUnitTypes[i]);
                unitPage.damageMatrix.icons[i] = Add<DamageMatrixIcon>(unitPage.damageMatrix.gameObject, battleUnitTypes[i]);
                unitPage.damageMatrix.icons[i].unitType = battleUnitTypes[i];
            }
            unitPage.input = Add<InputField>(unitPage.gameObject, "input");
            unitPage.input.onValueChanged.AddListener(s => unitPage.OnInputChange());
            unitPage.slider = Add<Slider>(unitPage.gameObject, "slider");
            unitPage.slider.onValueChanged.AddListener(v => unitPage.OnSliderChange());

            // The attack set-up: start positions, own units on them, name plates, boosters and the start button in the HUD.
            var start = battleController.battleStart;
            // It is tagged MainCamera, like the other area cameras.
            start.worldCamera = Add<Camera>(start.gameObject, "worldCamera", "MainCamera");
            start.positionContainer = Go(start.gameObject, "positions");
            start.startPositionPrefab = Prefab<StartPositionController>("startPosition").gameObject;
            // Each start position gets a "Hexa" child, as defense positions do.
            Go(start.startPositionPrefab, "Hexa");
            start.unitPrefabs = new GameObject[battleUnitTypes.Length];
            for (var i = 0; i < battleUnitTypes.Length; i++)
            {
                // The names run from unit_trooper to unit_specops. Unlike AddBattle's
                // unit0..unit5, these also get an Animator.
                var unit = Prefab<UnitController>("unit_" + battleUnitTypes[i]);
                unit.animator = unit.gameObject.AddComponent<Animator>();
                unit.navMeshAgent = unit.gameObject.AddComponent<NavMeshAgent>();
                start.unitPrefabs[i] = unit.gameObject;
            }
            // The start view has its own BattleDefenseUnitUi prefab, named startUnitUi.
            start.unitUiPrefab = Prefab<BattleDefenseUnitUi>("startUnitUi");
            start.ownNamePlate = BattleNamePlate(hud.battleStart, "ownNamePlate");
            start.opponentNamePlate = BattleNamePlate(hud.battleStart, "opponentNamePlate");
            // The start button is itself active, so press accepts it once hud.battleStart is
            // shown.
            start.startButton = Add<Button>(hud.battleStart, "startButton");
            start.booster = Add<BoosterController>(hud.battleStart, "booster");
            // Three booster buttons, each with an Image and a Text child named "txtCharges", not
            // "charges" as on the defense booster.
            start.booster.buttons = new[] { "powerOffensive", "lootBonus", "medEvac" }.Select(type =>
            {
                var b = Add<Button>(start.booster.gameObject, type);
                b.gameObject.AddComponent<Image>();
                Add<Text>(b.gameObject, "txtCharges");
                return b;
            }).ToArray();
        }
    }
}
