/*
 * Shows one unit's remaining amount and damage popups during the battle replay. SetData binds a
 * BattleUnitModel, sets the type icon and its colour, sets the slider range from startAmount, and
 * subscribes to AmountChanged. Each change redraws the slider, removes popups that have faded out,
 * adds a new popup showing the change, and plays a wiggle animation.
 */
using mercApp.core;
using mercApp.models;
using static mercApp.models.Constants;
using UnityEngine;
using UnityEngine.UI;

namespace battle.play
{
  public class BattlePlayUnitUi : AUnitUi
  {
    public Color opponentIconColor;
    public Color ownIconColor;

    public Slider slider;
    public Image  sliderFill;
    public Image  typeIcon;

    public Animator uiAnimator;

    public GameObject damageContainer;
    public GameObject damagePrefab;

    private BattleUnitModel _model;

    public void SetData(BattleUnitModel model, bool showTypeIcon = true)
    {
      _model = model;

      var unit = Models.con.units[model.type];
      typeIcon.sprite = unit.typeIcon;
      typeIcon.gameObject.SetActive(showTypeIcon);

      typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;

      slider.minValue = 0f;
      // The slider runs from zero to the starting amount, so its value is the number of units
      // left.
      slider.maxValue = model.startAmount;
      UpdateAmountValue();

      _model.AmountChanged += OnModelAmountChanged;
    }

    private void OnModelAmountChanged(object sender, BattleUnitModel.BattleUnitModelAmountEvent e)
    {
      UpdateAmountValue();

      // Only popups whose text alpha has reached zero are removed; popups that are still fading
      // stay.
      foreach (var trash in damageContainer.Children())
        if (trash.GetComponent<Text>().color.a == 0)
          Destroy(trash);

      var damageText = damageContainer.AddInstance<Text>(damagePrefab);
      damageText.text = e.GetDelta().ToString();
      damageText.GetComponent<Animator>().SetTrigger("DamageFadeOut");

      uiAnimator.SetTrigger("WiggleAmount");
    }

    private void UpdateAmountValue()
    {
      // At zero the slider is hidden rather than set to an empty bar.
      if (_model.amount == 0)
        slider.gameObject.SetActive(false);
      else
        slider.value = _model.amount;

      // The fill colour shows the share of units left; for example, 30 of 60 gives 0.5, halfway
      // between red and green.
      sliderFill.color = Color.Lerp(Color.red, Color.green, _model.amount / (float) _model.startAmount);
    }
  }
}
