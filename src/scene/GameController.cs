/*
 * Unity component that keeps one of the town, map and battle root objects active, deactivating the
 * other two before enabling the requested one. Awake publishes the component through the static
 * instance field, adds an App component when none exists yet, and starts in-app purchasing.
 * Completed purchases are forwarded to the server action for the current billing platform. While
 * enabled it listens for user changes to prompt for a name and to show or hide the PvP button, and
 * it exposes helpers for logout, quitting and fetching each scene's controller.
 */
using mercApp;
using mercApp.core.actions;
using mercApp.map;
using mercApp.models;
using mercApp.models.payment;
using mercApp.models.types;
using mercApp.town;
using prefabs;
using scene.ui;
using Newtonsoft.Json;
using System;
using Unibill;
using Unibill.Impl;
using UnityEngine;
using UnityEngine.UI;

namespace scene
{
    /**
     * Class that controls the switching between the town, the map and the battle.
     */
    public class GameController : MonoBehaviour
    {
        public static GameController instance;

        public GameObject town;
        public GameObject map;
        public GameObject battle;
        public FeedbackController feedback;

        public GameObject pvpButton;

        #region Initialization

        void Awake() 
        {
            instance = this;

            // Initialize the app component in order to start the communication with the server
            if(App.instance == null) {
                this.gameObject.AddComponent<App>();
            }

            // Start wiring the IAP stuff
            InitIAP();
        }

        void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable so the static event source never
            // calls a disabled or destroyed controller.
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            // If the user has no name yet, show the Name and Login selection control.
            if (string.IsNullOrEmpty(e.Now.name))
            {
                // Each user change with an empty name adds another handler to
                // UiController.InitializedEvent.
                UiController.InitializedEvent += () =>
                {
                    UiController.overlay.ShowFullscreen("nameOrLogin");
                };
            }

            // With rankPoints 5 the button is shown, and with 0 it is hidden; a negative value
            // matches neither branch and leaves it as it is.
            if (!pvpButton.activeSelf && e.Now.rankPoints > 0)
            {
                pvpButton.SetActive(true);
            }
            else if (e.Now.rankPoints == 0)
            {
                pvpButton.SetActive(false);
            }
        }

        public void ToggleMap()
        {
            UiController.InitializedEvent += () =>
            {
                UiController.HandleAdvertising();

                // Only the town's state decides the direction, so toggling while the battle or map
                // is active returns to the town.
                if (town.activeSelf)
                {
                    UiController.headUpDisplay.HideBuildingMenu();
                    ShowMap();
                }
                else
                {
                    ShowTown();
                }
            };
        }

        public void ShowTown() 
        {
            map.SetActive(false);
            battle.SetActive(false);
            town.SetActive(true);
        }

        public void ShowMap() {
            feedback.AddTutorialStep(mercApp.tutorial.Tutorial.MapStep());
            feedback.AddTutorialStep(mercApp.tutorial.Tutorial.VictoryStep()).Show();

            battle.SetActive(false);
            town.SetActive(false);
            map.SetActive(true);
           
        }

        public void ShowBattle()
        {
            map.SetActive(false);
            town.SetActive(false);
            battle.SetActive(true);
        }

        public void ShowPvPDetails()
        {
            Action<GetDuelOpponent.Result> showDuelDetails = (result) =>
            {
                //If we are in interval for battle
                if (result.duel.dtBattleEnd != null && result.duel.dtBattleEnd > App.ServerNow)
                {
                    Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("map.battleInProgress"));

                    return;
                }

                Window.Show<PvPDetailsPage>("pvpDetails", (wc) =>
                {
                    wc.UpdateData(result.duel);
                });

            };

            // showDuelDetails runs only as the success callback of GetDuelOpponent; no failure
            // handler is passed.
            new GetDuelOpponent().Run(new GetDuelOpponent.OnSuccessDelegate(showDuelDetails));
        }

        

        #endregion

        #region IAP management
        private void InitIAP()
        {
            Unibiller.onPurchaseCompleteEvent += OnIAPComplete;
            Unibiller.Initialise();
        }

        private void OnIAPComplete(PurchaseEvent e)
        {
            // Google Play receipts are JSON wrapping the purchase data and signature, which are
            // sent as two parts. Apple receipts are sent unchanged, and any other platform throws
            // from this handler.
            switch (Unibiller.BillingPlatform)
            {
                case BillingPlatform.GooglePlay:
                    var rec = JsonConvert.DeserializeObject<GooglePlayReceipt>(e.Receipt);
                    new PayGooglePayment(rec.json, rec.signature).Run();
                    break;

                case BillingPlatform.AppleAppStore:
                    new PayApplePayment(e.Receipt).Run();
                    break;

                default:
                    throw new ArgumentException("BillingPlatform not implemented:" + Unibiller.BillingPlatform);
            }
        }
        #endregion

        #region Helper methods
        public void Logout()
        {
            new LogoutUser().Run();
        }

        public void Quit()
        {
            Application.Quit();
        }

        public TownController GetTownController()
        {
            return town.GetComponent<TownController>();
        }

        public MapController GetMapController()
        {
            return map.GetComponent<MapController>();
        }

        public battle.BattleController GetBattleController()
        {
            return battle.GetComponent<battle.BattleController>();
        }

        public void ResetTutorial()
        {
            mercApp.tutorial.Tutorial.Reset();
            Dialog.Show("Tutorial","Tutorial has been reset.");
        }
        #endregion
    }
}
