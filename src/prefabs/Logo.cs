/*
 * Shows a profile logo built from three stacked sprites loaded from Resources under
 * "logos/<type>/<layer>/<index>". SetData with a profile clears the button's listeners, records
 * whether a link is wanted and hands this view to profile.Accept, so the Visit overload for the
 * profile's kind runs. Each overload sets the type and parses the dotted image string into three
 * indices before loading the sprites. The user and group overloads also wire the button to open
 * the profile. The static limits table gives the highest index per layer for user and group logos.
 */
using UnityEngine;
using System.Collections.Generic;
using mercApp.core;
using mercApp.models;
using UnityEngine.UI;
using mercApp.models.profiles;

namespace prefabs
{
    public class Logo : MonoBehaviour, IProfileView
    {
        /// <summary>
        /// Indices 0, 1 and 2 receive the background, middle and foreground sprites; the array and
        /// string overloads accept input only when its count equals this array's length.
        /// </summary>
        public Image[] _layer;
        /// <summary>
        /// Used as a path segment when loading sprites and overwritten by the string overload, so
        /// it reflects the kind of the last profile shown.
        /// </summary>
        public string type;
        public Button button;

        /// <summary>
        /// Set on every SetData(IProfile) call before Accept, so the Visit overloads know whether
        /// to add a click listener.
        /// </summary>
        private bool _profileLink = true;
        
        /// <summary>
        /// Upper bounds of the 1-based sprite index for each layer, keyed by logo type; for example
        /// a group middle layer runs 1 to 39. There is no entry for "npc" or "admin", so indexing
        /// limits with those types throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, LayerLimits> limits  = new Dictionary<string, LayerLimits> { { "user", new LayerLimits(9, 9, 18) }, { "group", new LayerLimits(9, 39, 15) } };
        
        public void SetData(int background, int middle, int foreground)
        {
            // Example: type "user" with background 4 loads "logos/user/background/4".
            _layer[0].sprite = Resources.Load<Sprite>("logos/" + type + "/background/" + background);
            _layer[1].sprite = Resources.Load<Sprite>("logos/" + type + "/middle/" + middle);
            _layer[2].sprite = Resources.Load<Sprite>("logos/" + type + "/foreground/" + foreground);
        }

        void SetData(int[] values)
        {
            if (values.Length == _layer.Length)
            {
                SetData(values[0], values[1], values[2]);
            }
            else
            {
                throw new System.ArgumentException("Logo.SetData: Invalid data length = " + values.Length);
            }
        }

        public void SetData(string type, string valueString)
        {
            this.type = type;
            // Example: "3.12.7" splits into three parts and gives background 3, middle 12 and
            // foreground 7; a part that is not an integer makes int.Parse throw FormatException.
            string[] values = valueString.Split('.');
            if (values.Length == _layer.Length)
            {
                SetData(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
            }
            else
            {
                throw new System.ArgumentException("Logo.SetData: Invalid data length = " + values.Length);
            }
        }

        public void SetData(IProfile profile, bool profileLink = true)
        {
            // Clearing first stops a reused logo from keeping a previous profile's click handler;
            // with profileLink false the button ends up with no listeners at all.
            button.onClick.RemoveAllListeners();
            _profileLink = profileLink;
            profile.Accept(this);
        }

        public void Visit(IUserProfile profile)
        {
            SetData("user", profile.image);
            if (_profileLink)
            {
                // The lambda captures this profile, so a click opens the profile the logo was last
                // set with.
                button.onClick.AddListener(() => profile.DisplayProfile());
            }
        }

        public void Visit(INpcProfile profile)
        {
            // NPC and admin logos never get a click listener, whatever _profileLink holds.
            SetData("npc", profile.image);
        }

        public void Visit(IGroupProfile profile)
        {
            SetData("group", profile.image);
            if (_profileLink)
            {
                button.onClick.AddListener(() => profile.DisplayProfile());
            }
        }

        public void Visit(IAdminProfile profile)
        {
            SetData("admin", profile.image);
        }

        /// <summary>
        /// Holds the maximum sprite index of each layer, read by layer name.
        /// </summary>
        public sealed class LayerLimits
        {
            private int background;
            private int middle;
            private int foreground;

            public LayerLimits(int background, int middle, int foreground)
            {
                this.background = background;
                this.middle = middle;
                this.foreground = foreground;
            }

            /// <summary>
            /// Accepts the same layer names used in the sprite paths; any other name throws
            /// ArgumentException.
            /// </summary>
            public int this[string memberName]
            {
                get
                {
                    switch (memberName)
                    {
                        case "background":
                            return background;
                        case "middle":
                            return middle;
                        case "foreground":
                            return foreground;
                        default:
                            throw new System.ArgumentException("LayerLimits: memberName = " + memberName);
                    }
                }
            }
        }
    }
}
