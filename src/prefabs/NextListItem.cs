/*
 * One row in the town's list of running jobs such as buildings, research and units. SetData fills
 * the icon, labels, countdown and completion price from a Town.NextEntry and registers a timer
 * that refreshes the countdown; OnDisable deregisters it. Complete sends the player to the coin
 * shop when their coins fall short of the price, and otherwise runs FinishNext for the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp;
using mercApp.models;
using mercApp.core;
using scene.ui;
using mercApp.core.actions;
using System;

namespace prefabs
{
    public class NextListItem : MonoBehaviour
    {
        public Image _icon;
        public Text _textClass;
        public Text _textType;
        public Text _textValue;
        public Text _textCountdown;
        public Button _buttonComplete;
        public Text _textComplete;

        /// <summary>
        /// Kept so that Complete can read the price and id of the shown entry.
        /// </summary>
        Town.NextEntry _next;
        /// <summary>
        /// Non-null only while a timer is registered, and reset on disable so it is not
        /// deregistered twice.
        /// </summary>
        TimerController.Timer _duration = null;

        void OnDisable()
        {
            if(_duration != null)
            {
                TimerController.DeregisterTimer(_duration);
                _duration = null;
            }
        }

        public void SetData(Town.NextEntry next)
        {
            _next = next;
            
            // Each class has its own sprite sheet, such as "nextlist/building-100x100", and
            // GetSpriteIndex picks the slice.
            Sprite[] iconSprites = Resources.LoadAll<Sprite>("nextlist/" + _next.clazz + "-100x100");
            _icon.sprite = iconSprites[GetSpriteIndex(_next)];
            _textClass.text = Models.i18n.Get("nextListClass_" + _next.clazz);
            string value = next.num.ToString();
            // Only buildings and research have names specific to their type; both unit classes
            // share one label and any other class gets empty text.
            switch(next.clazz)
            {
                case "building":
                    _textType.text = Models.i18n.Get("building."+_next.type+".name");
                    break;
                case "research":
                    _textType.text = Models.i18n.Get("research_"+_next.type+"_name");
                    break;
                case "unitBattle":
                case "unitDefense":
                    _textType.text = Models.i18n.Get("units");
                    break;
                default:
                    _textType.text = "";
                    break;
            }
            _textValue.text = Models.i18n.Get("nextListValue_" + _next.clazz, "value", value);

            // Remaining time is measured against server time and rounded, so 90.6 seconds left
            // shows as 91; once the end has passed the value is negative.
            TimeSpan spanTillEnd = _next.dtEnd - App.ServerNow;            
            int totalSecondsTillEnd = (int)Math.Round(spanTillEnd.TotalSeconds);            
            _textCountdown.text = Utilities.FormatTime(totalSecondsTillEnd);

            _textComplete.text = Models.i18n.Get("nextListComplete", "price", _next.GetCompletionCoins());

            // From now on the timer callback receives the remaining seconds and rewrites the
            // countdown.
            _duration = TimerController.RegisterTimer(_next.dtEnd, OnSecondTick);
        }

        private void OnSecondTick(double totalSecondsTillEnd)
        {
            _textCountdown.text = Utilities.FormatTime((int)Math.Round(totalSecondsTillEnd));
        }

        public void Complete()
        {
            // A balance below the price opens the "shop_coins" page and sends no request.
            if (Models.user.coin < _next.GetCompletionCoins())
            {
                UiController.overlay.shop.ShowPage("shop_coins");
            }
            else
            {
                new FinishNext(_next.nextID).Run();
            }
        }

        /// <summary>
        /// Buildings map to slices 0 to 18 in a fixed order, and unknown building types fall back
        /// to 0. For research, each unit branch has a base slice that is shifted by 7 unless the
        /// type contains "base". Both unit classes and unknown classes use slice 0.
        /// </summary>
        public int GetSpriteIndex(Town.NextEntry next)
        {
            switch (next.clazz)
            {
                case "building":
                    switch (next.type)
                    {
                        case "main":
                            return 0;
                        case "barracks":
                            return 1;
                        case "lab":
                            return 2;
                        case "defense":
                            return 3;
                        case "energy":
                            return 4;
                        case "fuel":
                            return 5;
                        case "fuel_bonus":
                            return 6;
                        case "food":
                            return 7;
                        case "food_bonus":
                            return 8;
                        case "ammo":
                            return 9;
                        case "ammo_bonus":
                            return 10;
                        case "buildingMat":
                            return 11;
                        case "buildingMat_bonus":
                            return 12;
                        case "den":
                            return 13;
                        case "fuel_depot":
                            return 14;
                        case "food_depot":
                            return 15;
                        case "ammo_depot":
                            return 16;
                        case "buildingMat_depot":
                            return 17;
                        case "wall":
                            return 18;
                        default:
                            return 0;
                    }
                case "research":
                    int imageIndex = 0;
                    switch(next.type)
                    {
                        case "trooper":
                            imageIndex = 0;
                            break;
                        case "engineer":
                            imageIndex = 1;
                            break;
                        case "support":
                            imageIndex = 2;
                            break;
                        case "assault":
                            imageIndex = 3;
                            break;
                        case "recon":
                            imageIndex = 5;
                            break;
                        case "specops":
                            imageIndex = 6;
                            break;

                    }
                    // Example: "recon" gives 5 + 7 = 12. A type containing "base" matches none of
                    // the cases above, so it keeps imageIndex 0 and is returned unshifted.
                    return next.type.Contains("base") ? imageIndex : imageIndex + 7;
                case "unitBattle":
                case "unitDefense":
                    return 0;
            }
            return 0;
        }
    }
}
