/*
 * Page where the player picks how many of one battle booster to use. The slider and the text field
 * mirror each other, the coin cost is recomputed from the slider on every change, and the amount
 * goes to the booster controller on submit.
 */
using UnityEngine;
using UnityEngine.UI;
using static mercApp.models.Constants;

namespace prefabs {
    public class BattleBoosterPage : Page {

        public Text description;
        public Image boosterIcon;
        public Text coinAmount;

        public InputField input;
        public Slider slider;

        BoosterController _controller;
        BoosterItem _booster;

        void Awake() {
            input.keyboardType = TouchScreenKeyboardType.NumberPad;
            input.inputType = InputField.InputType.Standard;
            input.shouldHideMobileInput = true;
        }

        public void SetData(BoosterController controller, BoosterItem booster) {
            _controller = controller;
            _booster = booster;

            description.text = _booster.description;
            boosterIcon.sprite = booster.icon;
            slider.value = 1;
            // Setting the slider to a value it already holds raises no change event, so the
            // handler is called directly to fill the field and the cost.
            OnSliderChange();
        }

        public override string GetTitle() {
            return _booster.title;
        }

        public void OnInputChange() {
            // Empty or non-numeric text leaves the slider as it is. The value is clamped by the
            // slider range.
            float value;
            if (float.TryParse(input.text, out value))
                slider.value = value;
            UpdateCoins();
        }

        public void OnSliderChange() {
            input.text = slider.value.ToString();
            UpdateCoins();
        }

        void UpdateCoins() {
            // The slider value is truncated to an int, so a cost of 50 per booster with the slider
            // at 3 shows 150.
            coinAmount.text = (_booster.coin * (int)slider.value).ToString();
        }

        public void OnSubmit() {
            _controller.OnBoosterPageSubmit(_booster, (int)slider.value);
        }
    }
}
