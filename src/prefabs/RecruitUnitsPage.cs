using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class RecruitUnitsPage : Page {

		public	Text				_textUnitsCurrent;
		public	UpgradeButton		_btnRecruit;
		public	InputField			_inputNum;

		public	Button				_btnShop;

		public UpgradeResource		_time;
		public UpgradeResource		_food;
		public UpgradeResource		_fuel;
		public UpgradeResource		_ammo;
		
		mercApp.models.UnitClass	_unitClass;
		int							_buyAndStartCoins;
		
		public override string GetTitle() {
			return _unitClass.GetTitle();
		}
		
		private void Awake() {
			// some fixes for this input field in browser (?)
			_inputNum.keyboardType = TouchScreenKeyboardType.NumberPad;
			_inputNum.inputType = InputField.InputType.Standard;
			#if UNITY_EDITOR
			_inputNum.shouldHideMobileInput = false;
			#else
			_inputNum.shouldHideMobileInput = true;
			#endif
		}
		
		void OnEnable() {
			if (_unitClass != null) {
				// Refesh input, numUnits might have changed in the meantime!
				// (e.g. if units were recruited)
				_inputNum.text = _unitClass.GetRecruitableUnitCount().ToString();
			}
			
			mercApp.models.ChangeEventSource<mercApp.models.Town>.Changed += OnTownChanged;
			mercApp.models.ChangeEventSource<mercApp.models.User>.Changed += OnUserChanged;
		}
		
		void OnDisable() {
			mercApp.models.ChangeEventSource<mercApp.models.Town>.Changed -= OnTownChanged;
			mercApp.models.ChangeEventSource<mercApp.models.User>.Changed -= OnUserChanged;
		}
		
		private void OnTownChanged(object sender, mercApp.models.ChangedArgs<mercApp.models.Town> e) {
			Refresh();
		}
		
		private void OnUserChanged(object sender, mercApp.models.ChangedArgs<mercApp.models.User> e) {
			if (e.Old == null || e.Old.currentSkin != e.Now.currentSkin) {
				SetSkin(e.Now.currentSkin);
			}
		}
		
		public void SetSkin(string skinName) {
			_btnShop.GetComponent<Image>().sprite = Resources.Load<Sprite>("skins/team_" + skinName);
		}
		
		private void Refresh() {
			_unitClass = mercApp.models.UnitClass.FromBuildingType(this.tag);
			_textUnitsCurrent.text = _unitClass.GetUnitCount().ToString();
			
			mercApp.models.Constants.Unit unit = _unitClass.GetFirstUnit();
			int maxNum  = _unitClass.GetRecruitableUnitCount();
			int num     = 0;
			if (maxNum == 0) {
				num     = 0;
			} else if (String.IsNullOrEmpty(_inputNum.text)) {
				num     = maxNum;
			} else {
				try {
					num = Int32.Parse(_inputNum.text);
				} catch (Exception) {
					num = maxNum;
				}
				if (num <= 0) {
					num = maxNum;
				}
			}
			
			int time                      = unit.duration * num;
			mercApp.models.types.Ware cost= unit.costs * num;
			
			_time.SetTime(time);
			_food.SetValues(cost.food, mercApp.models.Models.town.wares.food);
			_fuel.SetValues(cost.fuel, mercApp.models.Models.town.wares.fuel);
			_ammo.SetValues(cost.ammo, mercApp.models.Models.town.wares.ammo);
			
			_buyAndStartCoins = mercApp.core.BuyAndStart.GetCoinsNeeded(mercApp.models.Models.town.wares, cost);
			
			
			if (_unitClass.GetRecruitableUnitCount() == 0 && _unitClass.GetNextUnitCount() > 0) {
				_btnRecruit.SetLabel(mercApp.models.Models.i18n.Get("completeForCoins", "price", _unitClass.GetNext().GetCompletionCoins()));
				_btnRecruit.SetStyle(UpgradeButton.Style.COINS);
			} else if (_unitClass.GetRecruitableUnitCount() == 0) {
				_btnRecruit.SetLabel(mercApp.models.Models.i18n.Get("units.limitReached"));
				_btnRecruit.SetStyle(UpgradeButton.Style.DEFAULT);
			} else if (_buyAndStartCoins > 0) {
				_btnRecruit.SetLabel(mercApp.models.Models.i18n.Get("game.buyAndStart", "price", _buyAndStartCoins));
				_btnRecruit.SetStyle(UpgradeButton.Style.COINS);
			} else {
				_btnRecruit.SetLabel(mercApp.models.Models.i18n.Get("units.recruit"));
				_btnRecruit.SetStyle(UpgradeButton.Style.DEFAULT);
			}
			
			_inputNum.text = num.ToString();
			_inputNum.interactable = _unitClass.GetRecruitableUnitCount() > 0 && unit.IsResearched();
			_btnRecruit.interactable = unit.IsResearched() && (_unitClass.GetRecruitableUnitCount() > 0 || _unitClass.GetNextUnitCount() > 0);
		}
		
		public void OnInputValueChanged() {
			if (String.IsNullOrEmpty(_inputNum.text)) {
				return;
			}
			
			// Text that is no number leaves num at 0; Refresh then puts the recruitable maximum
			// in the field.
			int num;
			Int32.TryParse(_inputNum.text, out num);
			int max = _unitClass.GetRecruitableUnitCount();
			if (num > max) {
				num = max;
				_inputNum.text = max.ToString();
			}
			
			Refresh();
		}
		
		public void OnRecruitButtonClick() {
			// An empty field recruits nothing.
			int num;
			if (!Int32.TryParse(_inputNum.text, out num)) {
				return;
			}
			if (_buyAndStartCoins > 0) {
				if (mercApp.models.Models.user.coin < _buyAndStartCoins) {
				    scene.ui.UiController.overlay.shop.ShowPage("shop_coins");
				} else {
					new mercApp.core.actions.BuyAndStartUnits(_unitClass, num).Run();	
				}
			} else if (_unitClass.GetRecruitableUnitCount() == 0 && _unitClass.GetNext().GetCompletionCoins() > 0) {
				new mercApp.core.actions.FinishNext(_unitClass.GetNext().nextID).Run();
			} else {
				new mercApp.core.actions.RecruitUnits(_unitClass, num).Run();
			}
		}
	}
}
