using System.Collections.Generic;
using System.Linq;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using static mercApp.models.Constants;

namespace prefabs
{
    /// <summary>
    /// The boosters of a battle screen. Each button's GameObject name is a booster type and its
    /// child Text shows the charges the user holds. A booster with charges is switched on and off
    /// by a click; one without opens the page that buys charges.
    /// </summary>
    public class BoosterController : MonoBehaviour
    {
        public Button[] buttons;
        public Color activeColor;
        public Color inactiveColor;
        public bool defenseScreen;

        private List<string> _active = new List<string>();

        /// <summary>
        /// The defense screen (defenseScreen set) starts from the boosters saved with the town defense;
        /// the other screens start with none active.
        /// </summary>
        private void OnEnable()
        {
            UiController.InitializedEvent += () =>
            {
                _active = defenseScreen ? Models.town.defenseBoosters.Where(type => buttons.Any(b => b.name == type)).ToList() : new List<string>();
                ChangeEventSource<User>.Changed += OnUserChanged;
            };
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            Refresh();
        }

        private int GetCharges(string type)
        {
            int charges;
            Models.user.boosterItems.TryGetValue(type, out charges);
            return charges;
        }

        private void Refresh()
        {
            // A booster whose charges are used up can't stay active.
            _active.RemoveAll(type => GetCharges(type) <= 0);

            foreach (var button in buttons)
            {
                button.GetComponentInChildren<Text>().text = GetCharges(button.name).ToString();
                button.GetComponent<Image>().color = _active.Contains(button.name) ? activeColor : inactiveColor;
            }
        }

        public void OnBoosterButton(string type)
        {
            if (GetCharges(type) <= 0)
            {
                Window.Show<BattleBoosterPage>("battleBooster", page => page.SetData(this, Models.con.boosterItems[type]));
                return;
            }

            if (!_active.Remove(type))
                _active.Add(type);
            Refresh();
        }

        /// <summary>
        /// Short of coins, the coin shop opens instead. The User change that follows the purchase
        /// shows the new charges.
        /// </summary>
        public void OnBoosterPageSubmit(BoosterItem booster, int num)
        {
            if (Models.user.coin < booster.coin * num)
            {
                UiController.overlay.shop.ShowPage("shop_coins");
                return;
            }

            new BuyBoosterItem(booster.type, num).Run(result => Window.Hide());
        }

        public List<string> GetActiveBooster()
        {
            return new List<string>(_active);
        }
    }
}
