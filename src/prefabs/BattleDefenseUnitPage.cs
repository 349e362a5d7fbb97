/*
 * Page for filling one defense position: the player picks a researched unit type that is not
 * already used at another position and sets a count with a slider mirrored by a text field.
 * SetData sizes the slider from the position's current units plus the free ones and preselects a
 * type. ChangeUnit updates the image, the selector buttons and the damage matrix, and OnSubmit
 * hands the type and count to the defense controller and closes the page.
 */
using battle.defense;
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;
using mercApp.core;
using static mercApp.models.Constants;

namespace prefabs {

    public class BattleDefenseUnitPage : Page {

        public UnitSelector[] buttons;
        public Text positionEffectValue;
        public Text positionEffectInfo;
        public Image unitImage;
        public Slider slider;
        public InputField input;
        public DamageMatrix damageMatrix;

        BattleDefenseController _controller;
        DefensePositionController _position;
        Unit _selectedUnit;

        void Awake() {
            input.keyboardType = TouchScreenKeyboardType.NumberPad;
            input.inputType = InputField.InputType.Standard;
            input.shouldHideMobileInput = true;
        }

        public void SetData(BattleDefenseController controller, DefensePositionController position, int maxUnits) {
            _controller = controller;
            _position = position;
            positionEffectValue.text = "+" + _position.con.effectValue + "%";
            positionEffectInfo.text = Models.i18n.Get("coverInfo", "num", _position.con.effectValue);

            int amount = position.model != null ? position.model.amount : 0;
            // An occupied position can be lowered to zero, but an empty one needs at least one
            // unit. For example, 20 units already placed and 30 free give a range of 0 to 50
            // starting at 20, while an empty position with 30 free gives 1 to 30 starting at 1.
            slider.minValue = amount > 0 ? 0 : 1;
            slider.maxValue = amount + maxUnits;
            slider.value = amount > 0 ? amount : slider.minValue;

            // The field is written here because assigning an unchanged slider value raises no
            // change event.
            input.text = slider.value.ToString();

            if (position.model == null) {
                foreach (UnitSelector button in buttons) {
                    if (controller.isTypeAssigned(button.name)) continue;
                    if (!Models.con.units[button.name].IsResearched()) continue;
                    ChangeUnit(button.name);
                }
            } else {
                ChangeUnit(position.model.type);
            }
        }

        public override string GetTitle() {
            return $"{Models.i18n.Get("battlePosition")}: {_position.con.position + 1}";
        }

        public void OnUnitButton(string unitType) {
            if (_position.model == null || _position.model.type != unitType) {
                // A type already used elsewhere is refused, but the type this position already
                // holds may be picked again.
                if (_controller.isTypeAssigned(unitType)) return;
            }
            ChangeUnit(unitType);
        }

        private void ChangeUnit(string unitType) {
            Unit unit = Models.con.units[unitType];
            if ( ! unit.IsResearched() ) {
                return;
            }
            _selectedUnit = unit;

            Constants.SkinItem skin = Models.con.skinItems[Models.user.currentSkin];
            unitImage.sprite = _selectedUnit.GetSkinedImage(skin);

            foreach (UnitSelector button in buttons) {
                if (button.name == unitType) {
                    button.Select();
                } else {
                    button.Unselect();
                }
                // Disable runs after Select or Unselect because those reset the icon colour, which
                // would undo the fade.
                if (!Models.con.units[button.name].IsResearched()) {
                    button.Disable();
                }
            }

            damageMatrix.ShowWith(_selectedUnit);
        }

        public void OnInputChange() {
            // Empty or non-numeric text leaves the slider as it is. The slider clamps any number to
            // its range, and its change event writes the clamped value back into the field.
            float value;
            if (float.TryParse(input.text, out value))
                slider.value = value;
        }

        public void OnSliderChange() {
            input.text = slider.value.ToString();
        }

        public void OnSubmit() {
            _controller.OnUnitPageSubmit(_position, _selectedUnit.type, (int)slider.value);
            Close();
        }
    }
}
