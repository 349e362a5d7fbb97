/*
 * Lets the player step through the sprites of one logo layer and shows the current choice from
 * "logos/<type>/<_layerName>/<_active>". ShowNext and ShowPrev wrap the 1-based index within
 * Logo.limits for the type and layer, then raise onValueChanged. SetActive wraps out-of-range
 * values the same way but raises no event. The title is filled in once the UI reports it is
 * initialized.
 */
using UnityEngine;
using scene.ui;
using mercApp.models;
using UnityEngine.UI;

namespace prefabs
{
    public class LogoLayerSelector : MonoBehaviour
    {
        public Text _textTitle;
        public Image _imgLogo;
        public string _layerName;
        public string type;
        /// <summary>
        /// 1-based, so the first sprite of the layer is shown initially.
        /// </summary>
        private int _active = 1;

        public delegate void ValueChanged();
        public ValueChanged onValueChanged;

        public int active
        {
            get { return _active; }
        }

        void OnEnable()
        {
            // Once the UI is initialized the event runs the handler at once and keeps none, so
            // each enable refreshes the title and sprite once.
            UiController.InitializedEvent += () =>
            {
                _textTitle.text = Models.i18n.Get("profile.logo." + _layerName);
                Refresh();
            };
        }

        private void Refresh()
        {
            _imgLogo.sprite = Resources.Load<Sprite>("logos/" + type + "/" + _layerName + "/" + _active);
        }

        public void SetActive(int activeLogo)
        {
            // Out-of-range values wrap instead of clamping: with the user background limit of 9,
            // 10 becomes 1 and 0 becomes 9.
            if (activeLogo > Logo.limits[type][_layerName])
            {
                activeLogo = 1;
            }
            else if (activeLogo < 1)
            {
                activeLogo = Logo.limits[type][_layerName];
            }
            _active = activeLogo;
            Refresh();
        }

        public void ShowNext()
        {
            _active++;
            if (_active > Logo.limits[type][_layerName])
            {
                _active = 1;
            }
            Refresh();

            // Called without a null check, so a handler must be assigned before ShowNext or
            // ShowPrev runs.
            onValueChanged();
        }

        public void ShowPrev()
        {
            _active--;
            if (_active < 1)
            {
                // Stepping back from 1 lands on the layer's highest index.
                _active = Logo.limits[type][_layerName];
            }
            Refresh();

            onValueChanged();
        }
    }
}
