/*
 * Shows one town building's state: a built or a ruined model picked by level, a level label, and
 * an upgrade progress percentage while an upgrade runs. SetData with a Town.Building switches the
 * models and then, through SetUpgradeInfo, starts or stops a per-second timer whose callback
 * writes the percentage. The level text is written only when no upgrade is running.
 * _upgradeTotalSeconds is shared by the settings handler, SetData and the tick callback, and a
 * positive value means an upgrade is in progress. Select and Unselect swap shaders on child
 * renderers that carry this object's tag.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.core;
using mercApp.models.types;
using mercApp.models;

namespace mercApp.town 
{
    public class BuildingController : MonoBehaviour
    {
        public GameObject _built;
        public GameObject _ruin;
        public GameObject _upgradingIcon;
        public Text infoText;

        /// <summary>
        /// Length of the running upgrade in seconds, or zero when there is none. While positive,
        /// the label stays visible even with the level setting off.
        /// </summary>
        private double _upgradeTotalSeconds;
        private TimerController.Timer _duration;

        private void Start()
        {
            // The label shows when the level setting is on or an upgrade is in progress. The same
            // rule is reapplied whenever the setting changes.
            infoText.gameObject.SetActive(Settings.BUILDING_LEVEL.IsEnabled() || _upgradeTotalSeconds > 0);

            Settings.BUILDING_LEVEL.Changed += OnBuildingLevelChanged;
        }

        private void OnBuildingLevelChanged(object sender, Settings.SettingChangedEvent e)
        {
            infoText.gameObject.SetActive(Settings.BUILDING_LEVEL.IsEnabled() || _upgradeTotalSeconds > 0);
        }

        private void OnDestroy()
        {
            Settings.BUILDING_LEVEL.Changed -= OnBuildingLevelChanged;
        }

        private void OnDisable()
        {
            // Clearing the reference after deregistering keeps a later disable from deregistering
            // the same timer again.
            if (_duration != null)
            {
                TimerController.DeregisterTimer(_duration);
                _duration = null;
            }                   
        }

        public void SetData(Town.Building building)
        {

            SetLevel(building.level);
            SetUpgradeInfo(building.GetNext());

            // During an upgrade the tick callback owns the label, so the level is written only
            // when no upgrade runs. Level 0 gives an empty label.
            if (_upgradeTotalSeconds <= 0)
            {
                infoText.text = (building.level == 0) ? string.Empty : building.level.ToString();
            }
        }

        /// <summary>
        /// Clears any upgrade and sets the label, empty for level 0. SetLevel is not called, so the
        /// built and ruin models keep their current state.
        /// </summary>
        public void SetData(int level)
        {            
            SetUpgradeInfo(null);

            infoText.text = (level == 0) ? string.Empty : level.ToString();
        }

        private void SetLevel(int level)
        {
            if (level > 0)
            {
                _built.SetActive(true);
                _ruin.SetActive(false);
            }
            else
            {
                _built.SetActive(false);
                _ruin.SetActive(true);
            }
        }

        private void SetUpgradeInfo(Town.NextEntry entry)
        {
            // The previous upgrade's timer stops first, so it cannot tick against the new total.
            TimerController.DeregisterTimer(_duration);
            if (entry != null)
            {
                SetUpgradingIconVisibility(true);

                infoText.gameObject.SetActive(true);
                // Example: a start at 10:00:00 and an end at 10:05:00 give 300 seconds.
                _upgradeTotalSeconds = (entry.dtEnd - entry.dtStart).TotalSeconds;
                _duration = TimerController.RegisterTimer(entry.dtEnd, OnSecondTick, 1);
            } else
            {
                _upgradeTotalSeconds = 0;

                SetUpgradingIconVisibility(false);
                infoText.gameObject.SetActive(Settings.BUILDING_LEVEL.IsEnabled());
            }           
        }

        private void OnSecondTick(double totalSecondsTillEnd)
        {
            if (_upgradeTotalSeconds > 0)
            {
                // Example: 300 seconds in total with 75 left gives (300 - 75) / 300 = 0.75, shown
                // as a whole-number percentage. The guard avoids dividing by zero after
                // SetUpgradeInfo(null).
                infoText.text = string.Format("{0:P0}", (_upgradeTotalSeconds - totalSecondsTillEnd) / _upgradeTotalSeconds);
            }
        }

        private void SetUpgradingIconVisibility(bool visible)
        {
            _upgradingIcon.SetActive(visible);
        }

        public void Select()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                foreach (Renderer renderer in renderers)
                {
                    // Children with a different tag keep their look, so only the building's own
                    // parts are tinted gray.
                    if (renderer.gameObject.tag == tag)
                    {
                        renderer.material.shader = Shader.Find("Standard");
                        renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 1.0f);
                    }
                }
            }
        }

        public void Unselect()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                foreach (Renderer renderer in renderers)
                {
                    if (renderer.gameObject.tag == tag)
                    {
                        renderer.material.shader = Shader.Find("Mobile/Diffuse");
                    }
                }
            }
        }

        /// <summary>
        /// Hides both models, leaving nothing shown until SetLevel runs through SetData.
        /// </summary>
        public void Hide()
        {
            _built.SetActive(false);
            _ruin.SetActive(false);
        }
    }
}
