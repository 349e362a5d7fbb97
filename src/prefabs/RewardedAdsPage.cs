/*
 * Page offering rewarded video ads. It draws three ad buttons, enables as many as the user has
 * video tokens, and rebuilds them on every User change. A click plays an ad; a finished ad redeems
 * the user's next token through GetVideoCoins, and a skipped ad shows an error dialog.
 */
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using scene.audio;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace prefabs
{
    public class RewardedAdsPage : Page
    {
        public GameObject _content;
        public GameObject _adButtonPrefab;
        public Text _txtDescription;
        public Text _txtInfo;

        /// <summary>
        /// Fixed number of ad buttons drawn, whatever number of tokens the user holds.
        /// </summary>
        private readonly int _maxTokenNum = 3;

        void OnEnable()
        {
            User.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            User.Changed -= OnUserChanged;
        }

        void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            RefreshDisplay();
        }

        void RefreshDisplay()
        {
            Clear();

            var remainingAdNum = Models.user.videoTokens.Count;

            // Buttons are numbered from 1: with 2 tokens buttons 1 and 2 are enabled and button 3
            // is dimmed, and with 0 tokens all three are dimmed.
            for (int i = 1; i <= _maxTokenNum; i++)
            {
                var btn = _content.AddInstance<AdButton>(_adButtonPrefab);

                btn.onClick.AddListener(ShowAd);
                btn.interactable = (remainingAdNum >= i);
            }

            _txtInfo.text = Models.i18n.Get("rewardedAds.info", new object[] { "num", remainingAdNum });
            _txtDescription.text = Models.i18n.Get("rewardedAds.description", new object[] { "num", Models.con.game.videoCoins });
        }

        void Clear()
        {
            var children = _content.Children().ToList();

            foreach (var child in children)
            {
                // Removes the listener added in RefreshDisplay before the button object is
                // destroyed.
                child.GetComponent<Button>().onClick.RemoveListener(ShowAd);
                Destroy(child);
            }
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("rewardedAds");
        }


        public void ShowAd()
        {
            SoundController.PlaySound(Sound.BUTTON);

            // Without a next token no ad is shown, and an error dialog appears instead.
            if (Models.user.nextVideoToken != null)
            {
                try
                {
                    Advertisement.Show("rewardedVideoZone", new ShowOptions
                    {
                        resultCallback = result => {
                            // Any other result, such as Failed, is ignored without feedback.
                            switch (result)
                            {
                                case ShowResult.Finished:
                                    OnAdFinished();
                                    break;
                                case ShowResult.Skipped:
                                    OnAdSkipped();
                                    break;
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Exceptions from starting the ad are only logged; the user sees no dialog.
                    Debug.Log(ex.Message);
                }
            }
            else
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("rewardedAds.noTokens"));
            }
        }

        void OnAdFinished()
        {
            // The token is read again when the ad ends rather than captured when it started.
            string nextToken = Models.user.nextVideoToken;
            if (nextToken != null)
            {
                new GetVideoCoins(nextToken).Run();
            }
        }

        void OnAdSkipped()
        {
            Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("rewardedAds.errorSkip"));
        }
    }
}
