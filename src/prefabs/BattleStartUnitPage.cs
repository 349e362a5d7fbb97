/*
 * Page for placing units on one start position. SetData sizes the slider from the units already
 * placed there plus those still settable and preselects a unit type, and the slider and text field
 * mirror each other. ChangeUnit redraws the unit image, the selector buttons and the damage
 * matrix. OnSubmit passes the type and the truncated count to the start controller before closing.
 */
using battle.start;
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;
using mercApp.core;
using static mercApp.models.Constants;

namespace prefabs {

    public class BattleStartUnitPage : Page {

        public UnitSelector[] buttons;
        public Text positionEffectValue;
        public Text positionEffectInfo;
        public Image unitImage;
        public Slider slider;
        public InputField input;
        public DamageMatrix damageMatrix;

        BattleStartController _controller;
        StartPositionController _position;
        Unit _selectedUnit;

        void Awake() {
            input.keyboardType = TouchScreenKeyboardType.NumberPad;
            input.inputType = InputField.InputType.Standard;
            input.shouldHideMobileInput = true;
        }

        public void SetData(BattleStartController controller, StartPositionController position, int maxSetableUnits) {
            _controller = controller;
            _position = position;
            positionEffectValue.text = "+" + _position.con.effectValue + "%";
            positionEffectInfo.text = Models.i18n.Get("coverInfo", "num", _position.con.effectValue);

            int amount = position.model != null ? position.model.amount : 0;
            // A position that already holds units may go down to zero, while an empty one starts
            // at one. With 12 placed and 8 still settable the range is 0 to 20, starting at 12; an
            // empty position with 8 settable gives 1 to 8, starting at 1.
            slider.minValue = amount > 0 ? 0 : 1;
            slider.maxValue = amount + maxSetableUnits;
            slider.value = amount > 0 ? amount : slider.minValue;

            // Written directly, since an unchanged slider value raises no change event to update
            // the field.
            input.text = slider.value.ToString();

            // The last free, researched type in button order ends up selected. With none,
            // _selectedUnit is null, not the type of the position opened before.
            _selectedUnit = null;
            if (position.model == null) {
                foreach (UnitSelector button in buttons) {
                    if (controller.isTypeAssigned(button.name)) continue;
                    if (!Models.con.units[button.name].IsResearched()) continue;
                    ChangeUnit(button.name);
                }
            } else {
                // An occupied position keeps its own type; ChangeUnit returns without selecting it
                // if that type is not researched.
                ChangeUnit(position.model.type);
            }
        }

        public override string GetTitle() {
            return $"{Models.i18n.Get("battlePosition")}: {_position.con.position + 1}";
        }

        public void OnUnitButton(string unitType) {
            // The position's own current type can always be picked; any other type already in use
            // at another position is ignored.
            if (_position.model == null || _position.model.type != unitType) {
                if (_controller.isTypeAssigned(unitType)) return;
            }
            ChangeUnit(unitType);
        }

        private void ChangeUnit(string unitType) {
            Unit unit = Models.con.units[unitType];
            // An unresearched type is ignored, and the previous selection and button states are
            // kept.
            if ( ! unit.IsResearched() ) {
                return;
            }
            _selectedUnit = unit;

            // The unit picture follows the player's current skin.
            Constants.SkinItem skin = Models.con.skinItems[Models.user.currentSkin];
            unitImage.sprite = _selectedUnit.GetSkinedImage(skin);

            foreach (UnitSelector button in buttons) {
                if (button.name == unitType) {
                    button.Select();
                } else {
                    button.Unselect();
                }
                // Unselect resets the icon colour, so the fade from Disable must come after it for
                // unresearched types.
                if (!Models.con.units[button.name].IsResearched()) {
                    button.Disable();
                }
            }

            damageMatrix.ShowWith(_selectedUnit);
        }

        public void OnInputChange() {
            // Empty or non-numeric text leaves the slider as it is. The slider clamps the value and
            // echoes it back through OnSliderChange.
            float value;
            if (float.TryParse(input.text, out value))
                slider.value = value;
        }

        public void OnSliderChange() {
            input.text = slider.value.ToString();
        }

        public void OnSubmit() {
            // With no unit selected there is nothing to place; the page just closes.
            if (_selectedUnit != null)
                _controller.OnUnitPageSubmit(_position, _selectedUnit.type, (int)slider.value);
            Close();
        }
    }
}
