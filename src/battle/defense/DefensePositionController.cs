using UnityEngine;
using UnityEngine.UI;
using mercApp.models;

namespace battle.defense
{
  public class DefensePositionController : PositionController
  {
    public GameObject bonusPlate;
    public Text bonusText;

    private BattleDefenseController _controller;

    public BattleUnitModel model { get; private set; }

    /// <summary>
    /// Custom Set function for defense
    /// </summary>
    public void SetData(BattleDefenseController controller, BattlePartyType type, Constants.BattlePosition position)
    {
      // The base call has to run first, since it places the transform and stores the position that
      // con returns.
      base.SetData(type, position);
      
      _controller = controller;

      bonusPlate.SetActive(true);
      bonusText.text = "+" + position.effectValue + "%";

      // Copying the camera rotation makes the bonus plate face the screen.
      bonusPlate.transform.rotation = controller.worldCamera.transform.rotation;
    }

    /// <summary>
    /// Sets unit for this defence position
    /// </summary>
    public override UnitController SetUnit(GameObject unitPrefab, BattleUnitModel unitModel, bool runToPosition = false)
    {
      // The model is stored before placement so it is set even while the unit is still running in.
      model = unitModel;

      var unit = base.SetUnit(unitPrefab, unitModel, runToPosition);

      bonusPlate.SetActive(false);

      return unit;
    }

    /// <summary>
    /// Removes unit from this defence position 
    /// </summary>
    public override void RemoveUnit()
    {
      base.RemoveUnit();

      model = null;
      // The bonus plate shows only while the position is empty.
      bonusPlate.SetActive(true);
    }

    /// <summary>
    /// When this position is clicked
    /// </summary>
    public void OnClick()
    {
      _controller.OpenBattleDefenceUnitPage(this);
    }
  }
}
