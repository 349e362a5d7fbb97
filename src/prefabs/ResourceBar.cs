/*
 * Shows the town's wares, its energy level and the user's coins in a bar, redrawing on Town and
 * User change events received while the component is enabled. The first event of each kind, with
 * no previous value, draws the fields, and later events redraw only what changed. When both old
 * and new values exist, the differences go to flyer objects that show a signed amount in a gain or
 * loss colour.
 */
using mercApp.core;
using mercApp.models;
using mercApp.models.types;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ResourceBar : MonoBehaviour
    {
        public Text _food;
        public Text _buildingMat;
        public Text _fuel;
        public Text _ammo;
        public Text _energy;
        public Text _coin;

        public GameObject foodFlyer;
        public GameObject buildingMatFlyer;
        public GameObject fuelFlyer;
        public GameObject ammoFlyer;
        public GameObject coinFlyer;
        public TransferWaresAni transferWares;

        /// <summary>
        /// Text colours for positive and negative flyer amounts.
        /// </summary>
        public static readonly Color32 _resourceColorGain = new Color32(93, 255, 45, 255);
        public static readonly Color32 _resourceColorLoss = new Color32(255, 0, 0, 255);

        //---------------------------------------------------
        private void OnEnable()
        {
            ChangeEventSource<Town>.Changed += OnTownChanged;
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }
        //---------------------------------------------------

        private void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            // Old is null on the first event, so every field is drawn then.
            if (args.Old == null || args.Old.energyLevel != args.Now.energyLevel)
            {
                // P0 shows the fraction as a whole percentage, e.g. 0.85 gives 85%; any value at
                // or below 0.9 is shown in red.
                _energy.text = args.Now.energyLevel.ToString("P0");
                _energy.color = (args.Now.energyLevel > 0.9f) ? Color.white : Color.red;
            }

            if (args.Old == null || args.Old.wares != args.Now.wares || args.Old.maxWares != args.Now.maxWares)
            {
                // wares
                _food.text = Utilities.ShortNum(args.Now.wares.food);
                // A ware turns red once its stock reaches its cap.
                _food.color = (args.Now.wares.food < args.Now.maxWares.food) ? Color.white : Color.red;
                _buildingMat.text = Utilities.ShortNum(args.Now.wares.buildingMat);
                _buildingMat.color = (args.Now.wares.buildingMat < args.Now.maxWares.buildingMat) ? Color.white : Color.red;
                _fuel.text = Utilities.ShortNum(args.Now.wares.fuel);
                _fuel.color = (args.Now.wares.fuel < args.Now.maxWares.fuel) ? Color.white : Color.red;
                _ammo.text = Utilities.ShortNum(args.Now.wares.ammo);
                _ammo.color = (args.Now.wares.ammo < args.Now.maxWares.ammo) ? Color.white : Color.red;

                if (args.Old != null && args.Now != null)
                {
                    // The per-ware difference feeds the flyers, e.g. food going from 500 to 420
                    // gives -80.
                    AnimateWares(args.Now.wares - args.Old.wares);
                }
            }
        }

        private void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            // When a previous value exists, an unchanged coin count skips both the text and the
            // animation.
            if (args.Old != null && args.Now.coin == args.Old.coin)
            {
                return;
            }

            // N0 adds group separators and drops decimals.
            _coin.text = args.Now.coin.ToString("N0");

            if (args.Old != null && args.Now != null)
            {
                AnimateCoins(args.Now.coin - args.Old.coin);
            }
        }


        /// <summary>
        /// Only zero or negative ware deltas pass these checks, and AnimateResourceFlyer drops
        /// zero, so ware flyers show only losses.
        /// </summary>
        private void AnimateWares(Ware ware)
        {
            if (ware.food <= 0)
                AnimateResourceFlyer(foodFlyer, ware.food);
            if (ware.buildingMat <= 0)
                AnimateResourceFlyer(buildingMatFlyer, ware.buildingMat);
            if (ware.fuel <= 0)
                AnimateResourceFlyer(fuelFlyer, ware.fuel);
            if (ware.ammo <= 0)
                AnimateResourceFlyer(ammoFlyer, ware.ammo);
        }

        private void AnimateResourceFlyer(GameObject go, int value)
        {
            if (value == 0)
                return;
            // The flyer needs a child named flyerText that has a Text component.
            var text = go.transform.Find("flyerText").GetComponent<Text>();
            // Deactivating and then reactivating the flyer fires OnDisable and OnEnable on its
            // components, so whatever they start runs again for each change.
            go.SetActive(false);
            text.text = Utilities.ShortNum(value, true);
            text.color = (value > 0) ? _resourceColorGain : _resourceColorLoss;
            go.SetActive(true);
        }



        private void AnimateCoins(int amount)
        {
            // Coin flyers show both gains and losses.
            AnimateResourceFlyer(coinFlyer, amount);
        }

    }
}
