/*
 * Page that shows one building, picked by the type key, with its level, effect, unmet building
 * requirements, next-level costs and an upgrade button whose label and style follow the town's
 * state. Show and every town change call Refresh, which destroys the previous requirement rows and
 * rebuilds the view from Models.town. A click reads the same model again and picks one action:
 * finish a pending job with coins, upgrade with wares, or buy missing wares and start. Whenever
 * the user lacks the coins, the coin shop opens instead.
 */
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using static mercApp.models.Constants;
using mercApp.models.types;
using scene.audio;
using scene.ui;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class BuildingUpgradePage : Page 
	{
		public Image _imgType;
		public Text _textLevel, _textCostsTitle, _textDescription;
		public UpgradeButton _btnUpgrade;
		public Text _textPrimaryEffect, _textPrimaryEffectGain;
        public Image _imgPrimary;
		public GameObject _requirementContainer, _requirementPrefab, _infoBox, _costsContainer;
		public UpgradeResource _time, _food, _buildingMat, _fuel;
		public string type;

		/// <summary>
		/// Requirement rows created by the last Refresh, kept so ClearRequirements can destroy them
		/// before the next rebuild.
		/// </summary>
		private List<BuildingRequirement> _requirements = new List<BuildingRequirement>();

		void OnEnable()
		{
			Town.Changed += OnTownChanged;
			// Paired with the removal in OnDisable, so repeated enable cycles do not stack
			// duplicate click handlers.
			_btnUpgrade.onClick.AddListener(OnUpgradeButtonClick);
		}

		void OnDisable()
		{
			Town.Changed -= OnTownChanged;
			_btnUpgrade.onClick.RemoveListener(OnUpgradeButtonClick);
		}

		public override void Hide()
		{
            base.Hide();
		}

        /// <summary>
        /// A non-null GetNext is handled first, so a pending job is completed before anything else
        /// can be started.
        /// </summary>
        private void OnUpgradeButtonClick()
        {
            var building = Models.town.buildings[type];
            var next = building.GetNext();
            if( next != null  ) {
                if (Models.user.coin < next.GetCompletionCoins())
                {
                    UiController.overlay.shop.ShowPage("shop_coins");
                } else {
                    new FinishNext(next.nextID).Run();
                }
            } else if( Models.town.GetJobCoins() == 0 && Models.town.HasSufficientWaresToUpgrade(building) ) {
                new UpgradeBuilding(type).Run();
            }
            else
            {
                // Coins for missing wares plus job coins: for example 40 for wares and 10 for the
                // job make 50, so a user holding 30 is sent to the shop.
                var cost = BuyAndStart.GetCoinsNeeded(Models.town.wares, building.upgradeCosts) + Models.town.GetJobCoins();
                if (Models.user.coin < cost)
                {
                    UiController.overlay.shop.ShowPage("shop_coins");
                }
                else
                {
                    new BuyAndStartBuilding(type).Run();
                }
            }
        }

		public override void Show(string tag)
		{
			base.Show(tag);

			Refresh();
		}

        public override string GetTitle()
        {
            return Models.town.buildings[type].GetName();
        }

		private void Refresh()
		{
			// Old rows are destroyed first, so rows for a requirement that is now met do not
			// linger.
			ClearRequirements();

			var building = Models.town.buildings[type];
            var next = building.GetNext();

			_imgType.sprite = building.GetIcon();
            _textLevel.text = Models.i18n.Get("buildingUpgrade.level",new object[] {"level", building.level.ToString()});

			// The effect row shows when either the current or the next level has a positive
			// primary effect; otherwise it is hidden and its texts cleared.
			if( building.primaryEffect > 0 || building.nextPrimaryEffect > 0 ) {
				_textPrimaryEffect.text = building.GetPrimaryEffect();
				_textPrimaryEffectGain.text = building.GetPrimaryEffectGain();
				_imgPrimary.gameObject.SetActive(true);
				_imgPrimary.sprite = building.GetProductionIcon();
			} else {
				_imgPrimary.gameObject.SetActive(false);
				_textPrimaryEffect.text = string.Empty;
				_textPrimaryEffectGain.text = string.Empty;
			}

            // Only unmet requirements get a row, meaning those whose building's level is below the
            // required value.
            foreach (var br in building.buildingRequirements)
            {
				if( Models.town.buildings[br.Key].level < br.Value ) {
					var req = _requirementContainer.AddInstance<BuildingRequirement>(_requirementPrefab);
					req.SetData(br.Key,br.Value);
					_requirements.Add(req);
				}
            }
            _requirementContainer.SetActive(_requirements.Count>0);

            var sb = new StringBuilder();
            
            // Below max level the title names the next level: level 3 gives the "costs" and
            // "titleLevel" texts followed by 4.
            if (building.level < building.GetCon().maxLevel)
            {
                sb.Append(Models.i18n.Get("costs")).Append(" ").Append(Models.i18n.Get("titleLevel")).Append(" ").Append(building.level + 1);
                _textCostsTitle.text = sb.ToString();
                _costsContainer.SetActive(true);
                _textCostsTitle.gameObject.SetActive(true);
            }
            else
            {
                _costsContainer.SetActive(false);
                _textCostsTitle.gameObject.SetActive(false);
            }
            
            _textDescription.text = building.GetDescription();
            _time.SetTime(building.upgradeDuration);

            // With null costs the three ware rows are left as they were.
            if( building.upgradeCosts != null ) {
				_food.SetValues(building.upgradeCosts.food,Models.town.wares.food);
				_buildingMat.SetValues(building.upgradeCosts.buildingMat,Models.town.wares.buildingMat);
				_fuel.SetValues(building.upgradeCosts.fuel,Models.town.wares.fuel);
			}

            // Defaults that each branch below overrides only where it differs.
            _btnUpgrade.gameObject.SetActive(true);
            _btnUpgrade.SetLabel(Models.i18n.Get("upgrade"));
            _btnUpgrade.interactable = true;

			// MayUpgrade is checked before a pending job here. The button shows a coin price
			// whenever wares or a job must be paid for, is disabled at max level, and is hidden in
			// every other case.
			if( Models.town.MayUpgrade(building)) {
                var coins = Models.town.GetJobCoins();
                var needed = BuyAndStart.GetCoinsNeeded(Models.town.wares, building.upgradeCosts);
                if (coins == 0 && needed == 0)
                {
                    _btnUpgrade.SetStyle(UpgradeButton.Style.DEFAULT);
                }
                else
                {
                    _btnUpgrade.SetLabel(Models.i18n.Get("game.buyAndStart", new object[] {"price", (needed+coins)}));
                    _btnUpgrade.SetStyle(UpgradeButton.Style.COINS);
                }

			} else if( next != null ) {
                _btnUpgrade.SetLabel(Models.i18n.Get("completeForCoins",
                    new object[] { "price", next.GetCompletionCoins() }));
                _btnUpgrade.SetStyle(UpgradeButton.Style.COINS);
			} else if( building.level >= building.GetCon().maxLevel ) {
                _btnUpgrade.SetLabel(Models.i18n.Get("maxLevelReached"));
                _btnUpgrade.SetStyle(UpgradeButton.Style.DEFAULT);
                _btnUpgrade.interactable = false;
            }
			else {
                _btnUpgrade.gameObject.SetActive(false);
                _btnUpgrade.SetStyle(UpgradeButton.Style.DEFAULT);
                _btnUpgrade.interactable = false;
			}

		}

		private void ClearRequirements()
		{
			foreach(var req in _requirements) {
				Destroy(req.gameObject);
			}
			_requirements.Clear();
		}

        private void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            // Refresh looks up buildings by type, so events that arrive before a type is set are
            // ignored.
            if( type != null ) {
            	Refresh();
            }
        }

	}
}
