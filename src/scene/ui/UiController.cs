/*
 * Scene singleton giving static access to the HUD, overlay and content controllers. It also offers
 * a one-shot initialized event that fires on the first Localization change. Handlers added before
 * then are queued, run once and removed, and handlers added later run at once. HandleAdvertising
 * counts calls down and shows an ad every 8 to 14 calls for users with ads enabled.
 */
using UnityEngine;

using prefabs;

using mercApp.models;
using scene.ui;
using UnityEngine.Advertisements;
using mercApp.core;

namespace scene.ui
{
    public class UiController : MonoBehaviour
    {
        private static UiController instance;
        private static bool _isInitialized = false;

        public HeadUpDisplayController _headUpDisplay;
        public OverlayController _overlay;
        public ContentController _content;

        public delegate void InitializedDelegate();
        private static InitializedDelegate _initialized;
        /// <summary>
        /// The custom add runs late subscribers at once instead of storing them, so remove affects
        /// only handlers still queued.
        /// </summary>
        public static event InitializedDelegate InitializedEvent
        {
            add
            {
                if (_isInitialized)
                {
                    value();
                }
                else
                {
                    _initialized += value;
                }
            }
            remove
            {
                _initialized -= value;
            }
        }

        public static HeadUpDisplayController headUpDisplay
        {
            // Unity's object test yields null when no instance exists or it has been destroyed.
            get { return instance ? instance._headUpDisplay : null; }
        }

        public static OverlayController overlay
        {
            get { return instance ? instance._overlay : null; }
        }

        public static ContentController content
        {
            get { return instance ? instance._content : null; }
        }

        private static readonly int AD_INTERVAL_MIN = 8;
        private static readonly int AD_INTERVAL_MAX = 15;
        /// <summary>
        /// Starts at 8, so the first ad comes on the eighth counted call.
        /// </summary>
        private int _adCountdown = AD_INTERVAL_MIN;

        private void Awake()
        {            
            instance = this;            
        }

        private void Start()
        {
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;            
        }

        private void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
        {
            // Unsubscribing here makes only the first Localization change initialize.
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
            _isInitialized = true;
            if (_initialized != null)
            {
                _initialized();
                // Every queued handler is removed after its single call, so none runs twice.
                foreach (InitializedDelegate handler in _initialized.GetInvocationList())
                {
                    _initialized -= handler;
                }
            }
        }

        private void OnDestroy()
        {
            // Drops the localization handler and the handlers still waiting, so none of them fire
            // after this controller is gone.
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
            if(_initialized != null)
            {
                foreach(InitializedDelegate handler in _initialized.GetInvocationList())
                {
                    _initialized -= handler;
                }
            }
        }

        public static void HandleAdvertising()
        {
            // Any exception, such as a missing user model or instance, is only logged.
            try {
                if (Models.user.showAds && !Advertisement.isShowing)
                {
                    instance._adCountdown--;
                    if (instance._adCountdown <= 0)
                    {
                        System.Random r = new System.Random();
                        // The upper bound of Random.Next is exclusive, so the next countdown is 8
                        // to 14 calls.
                        instance._adCountdown = r.Next(AD_INTERVAL_MIN, AD_INTERVAL_MAX);
                        Advertisement.Show();
                    }
                }
            } catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }
}
