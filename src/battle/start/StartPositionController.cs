/*
 * A slot on the attack set-up screen. While it is empty it shows its position's bonus, for example
 * "+15%" for an effectValue of 15. Once a unit stands on it, the bonus plate is hidden and model
 * holds that unit's data. A click hands the slot to the BattleStartController stored by SetData,
 * so SetData must run before OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;

namespace battle.start
{
  public class StartPositionController : PositionController
  {
    public GameObject bonusPlate;
    public Text bonusText;

    private BattleStartController _controller;

    public BattleUnitModel model { get; private set; }

    /// <summary>
    /// Custom Set function for the attack set-up
    /// </summary>
    public void SetData(BattleStartController controller, BattlePartyType type, Constants.BattlePosition position)
    {
      base.SetData(type, position);

      _controller = controller;

      bonusPlate.SetActive(true);
      bonusText.text = "+" + position.effectValue + "%";

      // The plate takes the world camera's rotation so its text faces the viewer.
      bonusPlate.transform.rotation = controller.worldCamera.transform.rotation;
    }

    public override UnitController SetUnit(GameObject unitPrefab, BattleUnitModel unitModel, bool runToPosition = false)
    {
      model = unitModel;

      var unit = base.SetUnit(unitPrefab, unitModel, runToPosition);

      bonusPlate.SetActive(false);

      return unit;
    }

    public override void RemoveUnit()
    {
      base.RemoveUnit();

      model = null;
      bonusPlate.SetActive(true);
    }

    public void OnClick()
    {
      _controller.OpenBattleStartUnitPage(this);
    }
  }
}
