/*
 * Research page listing one icon per configured research, with a detail form for the selected one.
 * Each town change rebuilds all icons and calls ChangeActive, which fills the form and sets a
 * FormState from the town's data. Each icon receives this page in SetData, and ChangeActive is
 * public so the selection can be switched. onSubmit acts on the stored state, so ChangeActive must
 * have run before a submit.
 */
using System.Collections.Generic;
using System.Linq;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using static mercApp.models.Constants;
using mercApp.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ResearchPage : Page
    {
        public GridLayoutGroup iconContainer;
        public GridLayoutGroup requirementContainer;
        public GameObject iconPrefab;
        public GameObject requirementBuildingPrefab;
        public GameObject requirementResearchPrefab;
        public Text title;
        public Image thumbnail;
        public Text info;
        public UpgradeResource food;
        public UpgradeResource ammo;
        public UpgradeResource fuel;
        public UpgradeResource duration;
        public UpgradeButton button;

        /// <summary>
        /// Icons keyed by research type, cleared and refilled on each Refresh.
        /// </summary>
        private IDictionary<string,ResearchIcon> _researchIcons = new Dictionary<string, ResearchIcon>();
        /// <summary>
        /// LOCKED: MayResearch refuses; BUYABLE: wares cover the cost; BUYANDSTART: missing wares
        /// are bought with coins; NEXT: a next entry exists that can be finished with coins; END:
        /// no further level is defined.
        /// </summary>
        private enum FormState { LOCKED, BUYABLE, BUYANDSTART, NEXT, END }
        private FormState _state;

        /// <summary>
        /// Requirement rows for the selected research, destroyed at the start of each ChangeActive.
        /// </summary>
        private IList<ARequirement> _requirements = new List<ARequirement>();
        private Research _current;

        public override string GetTitle()
        {
            return Models.i18n.Get("research");
        }

        void OnEnable()
        {
            Town.Changed += OnTownChanged;
        }

        void OnDisable()
        {
            Town.Changed -= OnTownChanged;
        }

        void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            Refresh();
        }

        void Refresh()
        {
            foreach (var icon in _researchIcons.Values)
            {
                Destroy(icon.gameObject);
            }
            _researchIcons.Clear();
            // The first research in enumeration order is selected only when nothing is selected
            // yet, so a chosen research stays selected across rebuilds.
            foreach (var research in Models.con.research.Values)
            {
                // town.research holds each type's current level, which later indexes the costs and
                // duration lists.
                var level = Models.town.research[research.type];
                var icon = iconContainer.AddInstance<ResearchIcon>(iconPrefab);
                icon.SetData(this,research,level);
                _researchIcons.Add(research.type,icon);
                if (_current == null) {
                    _current = research;
                }
            }
            ChangeActive(_current);
        }

        /// <summary>
        /// Costs and requirements are only shown when a next level can be started; in the NEXT and
        /// END states the costs are hidden.
        /// </summary>
        public void ChangeActive(Research research)
        {
            _current = research;
            ClearRequirements();
            _state = FormState.END;
            title.text = research.GetTitle();
            info.text = research.GetDescription();

            var level = Models.town.research[_current.type];
            var next = Models.town.GetNextResearch(_current.type);
            thumbnail.sprite = _current.GetThumbnail();
            // level indexes the entries for the next level. With level 2, costs[2] and duration[2]
            // must exist, so lists of count 2 mean no further level can be started.
            var startable = next == null && _current.costs.Count > level && _current.duration.Count > level;
            foreach (var cost in new[] { food, ammo, fuel, duration }) cost.gameObject.SetActive(startable);

            // A pending next entry takes precedence over starting, even when costs exist.
            if( next != null ) {
                _state = FormState.NEXT;
            } else if( _current.costs.Count > level && _current.duration.Count > level ) {
                var costs = _current.costs[level];
                food.SetValues(costs.food,Models.town.wares.food);
                ammo.SetValues(costs.ammo,Models.town.wares.ammo);
                fuel.SetValues(costs.fuel,Models.town.wares.fuel);
                duration.SetTime(_current.duration[level]);

                // Only unmet requirements get a row, meaning a building or research level below
                // the required value.
                var brs = _current.buildingRequirements.Where(e => Models.town.buildings[e.Key].level < e.Value);
                foreach (var br in brs) 
                {
                    var req = requirementContainer.AddInstance<BuildingRequirement>(requirementBuildingPrefab);
                    req.SetData(br.Key,br.Value);
                    _requirements.Add(req);
                }

                var rrs = _current.researchRequirements.Where(e => Models.town.research[e.Key] < e.Value);
                foreach (var rr in rrs) 
                {
                    var req = requirementContainer.AddInstance<ResearchRequirement>(requirementResearchPrefab);
                    req.SetData(rr.Key,rr.Value);
                    _requirements.Add(req);
                }
                // Container visibility is updated only in this branch.
                requirementContainer.gameObject.SetActive(_requirements.Count > 0);
            
                // LOCKED is checked before wares, so a research that MayResearch rejects stays
                // disabled even when it is affordable.
                if( !Models.town.MayResearch(_current) ) {
                    _state = FormState.LOCKED;
                } else if( Models.town.HasSufficientWaresToResearch(_current) ) {
                    _state = FormState.BUYABLE;
                } else {
                    _state = FormState.BUYANDSTART;
                } 
            } else {
                _state = FormState.END;
            }

            switch( _state ) {
                case FormState.END:
                    button.gameObject.SetActive(false);
                    button.interactable = false;
                    break;
                case FormState.NEXT:
                    button.gameObject.SetActive(true);
                    button.interactable = true;
                    button.SetLabel(Models.i18n.Get("completeForCoins",
                        new object[] {"price", next.GetCompletionCoins()}));
                    button.SetStyle(UpgradeButton.Style.COINS);
                    break;
                case FormState.BUYABLE:
                    button.gameObject.SetActive(true);
                    button.interactable = true;
                    button.SetLabel(Models.i18n.Get("startResearch"));
                    button.SetStyle(UpgradeButton.Style.DEFAULT);
                    break;
                case FormState.BUYANDSTART:
                    button.gameObject.SetActive(true);
                    button.interactable = true;
                    // The price is only the coins for missing wares, computed from the same
                    // costs[level] entry that onSubmit uses.
                    var coins = BuyAndStart.GetCoinsNeeded(Models.town.wares,_current.costs[level]);
                    button.SetLabel(Models.i18n.Get("game.buyAndStart",new object[] {"price", coins}));
                    button.SetStyle(UpgradeButton.Style.COINS);
                    break;
                case FormState.LOCKED:
                    button.gameObject.SetActive(true);
                    button.interactable = false;
                    button.SetLabel(Models.i18n.Get("startResearch"));
                    button.SetStyle(UpgradeButton.Style.DEFAULT);
                    break;
            }
        }

        private void ClearRequirements()
        {
            foreach(var req in _requirements) {
                Destroy(req.gameObject);
            }
            _requirements.Clear();
        }

        /// <summary>
        /// LOCKED and END match no case, so a submit in those states does nothing.
        /// </summary>
        public void onSubmit()
        {
            switch( _state )
            {
                case FormState.BUYABLE:
                    new StartResearch(_current.type).Run();
                    break;
                case FormState.BUYANDSTART:
                    // Level and costs are read again at click time, so wares gained since the last
                    // refresh lower the price checked here.
                    var level = Models.town.research[_current.type];
                    var coins = BuyAndStart.GetCoinsNeeded(Models.town.wares, _current.costs[level]);
                    if( Models.user.coin < coins ) {
                        scene.ui.UiController.overlay.shop.ShowPage("shop_coins");
                    } else {
                        new BuyAndStartResearch(_current.type).Run();
                    }
                    break;
                case FormState.NEXT:
                    var next = Models.town.GetNextResearch(_current.type);
                    // next is fetched again; if it has become null since the form was built, the
                    // click does nothing.
                    if( next != null && Models.user.coin < next.GetCompletionCoins() ) {
                        scene.ui.UiController.overlay.shop.ShowPage("shop_coins");
                    } else if( next != null ) {
                        new FinishNext(next.nextID).Run();
                    }
                    break;
            }
        }

    }
}
