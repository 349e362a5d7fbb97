/*
 * Shows one assigned unit's amount as a slider value and a count, along with its type icon, and
 * keeps both in step with later changes to that amount.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;

namespace battle.defense
{
  public class BattleDefenseUnitUi : AUnitUi
  {
    public Slider slider;

    public Text count;
    
    public Image icon;

    private BattleUnitModel _model;

    public void SetData(BattleUnitModel model, int maxUnits)
    {
      _model = model;

      slider.minValue = 0;
      // The slider range runs from 0 to the total given by the caller.
      slider.maxValue = maxUnits;
      slider.value = _model.amount;
      
      count.text = _model.amount.ToString();
      icon.sprite = Models.con.units[_model.type].typeIcon;

      // listens for death events
      model.AmountChanged += (sender, e) =>
      {
        slider.value = e.newAmount;
        count.text = e.newAmount.ToString();
      };
    }
  }
}
