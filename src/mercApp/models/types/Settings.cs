/*
 * Defines the app's named on/off settings as static singletons, each registered by name in a
 * shared lookup table when constructed. Local settings persist in Unity PlayerPrefs. User settings
 * live in the current user's settings dictionary, are sent to the server when set, and re-check
 * their value whenever the user object changes. Both kinds raise Changed after a new value is
 * stored, and ToogleValue builds on IsEnabled and SetValue to flip a setting.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace mercApp.models.types
{
    public abstract class Settings
    {
        #region Static properties
        /// <summary>
        /// Declared before the settings below on purpose: static initializers run in textual order,
        /// and each constructor writes into this dictionary, so moving it after them would leave it
        /// null during their construction. A second setting with the same name replaces the first
        /// entry.
        /// </summary>
        public static readonly Dictionary<string, Settings> instance = new Dictionary<string, Settings>();

        public static readonly Settings MUSIC = new LocalSetting("music", true);
        public static readonly Settings SOUND = new LocalSetting("sound", true);
        public static readonly Settings BUILDING_LEVEL = new LocalSetting("buildingLevel", false);
        public static readonly Settings PUSH_MESSAGES = new UserSetting("pushMessages", true);

        #endregion

        #region Subclasses
        private class LocalSetting : Settings
        {
            private const string NAMESPACE = "setting";

            public LocalSetting(string name, bool defaultValue) : base(name, defaultValue) {}

            public override bool IsEnabled()
            {
                // There is no internal representation of this setting so we query PlayerPrefs
                if (!PlayerPrefs.HasKey(GetKey()))
                {
                    return defaultValue;
                }

                return Convert.ToBoolean(PlayerPrefs.GetInt(GetKey()));
            }

            public override void SetValue(bool value)
            {
                PlayerPrefs.SetInt(GetKey(), Convert.ToInt32(value));
                PlayerPrefs.Save();
                base.SetValue(value);
            }

            private string GetKey()
            {
                // Keys look like setting_music for MUSIC. The value is stored as 1 or 0 and read
                // back through Convert.ToBoolean, where any non-zero int counts as true.
                return string.Format("{0}_{1}", NAMESPACE, name);
            }
        }

        private class UserSetting : Settings
        {
            public UserSetting(string name, bool defaultValue) : base(name, defaultValue)
            {
                ChangeEventSource<User>.Changed += UserChanged;
            }

            /// <summary>
            /// Last value this setting reported. It starts false, so the first user change where
            /// IsEnabled returns true raises Changed even if nothing was set.
            /// </summary>
            private bool _value;

            private void UserChanged(object sender, ChangedArgs<User> e)
            {
                var now = this.IsEnabled();

                // Changed is raised only when the freshly read value differs from the cached one,
                // so user updates that leave this setting untouched stay silent.
                if (now != _value)
                {
                    _value = now;

                    if (Changed != null)
                    {
                        Changed(this, new SettingChangedEvent(this));
                    }
                }
            }

            public override bool IsEnabled()
            {
                // If the Setting isn't defined, return the default value
                if (!Models.user.settings.ContainsKey(name))
                {
                    return defaultValue;
                }

                return Models.user.settings[name];
            }

            public override void SetValue(bool value)
            {
                // Change the user's locally
                if (Models.user.settings.ContainsKey(name))
                {
                    Models.user.settings[name] = value;
                }
                else
                {
                    Models.user.settings.Add(name, value);
                }

                // Caching the new value here keeps the next user change event from raising Changed
                // a second time for the same edit.
                _value = value;

                // Change it on the server
                new core.actions.ModifyUser(name, value ? "1" : "0").Run();

                // Notify the change
                base.SetValue(value);
            }
        }

        public sealed class SettingChangedEvent : EventArgs
        {
            public SettingChangedEvent(Settings setting)
            {
                this.setting = setting;
            }

            public Settings setting { get; private set; } 
        }
        #endregion

        #region Fields and properties
        public override string ToString()
        {
            return name;
        }
        protected readonly string name;
        protected readonly bool defaultValue;
        #endregion
        #region Constructor
        public Settings(string name, bool defaultValue)
        {
            this.name = name;
            this.defaultValue = defaultValue;
            instance[name] = this;
        }

        #endregion
        #region Events
        public event EventHandler<SettingChangedEvent> Changed;
        #endregion

        #region Abstract methods
        public abstract bool IsEnabled();
        #endregion

        #region Concrete methods
        public virtual void SetValue(bool value)
        {
            if (Changed != null)
            {
                Changed(this, new SettingChangedEvent(this));
            }
        }

        // Switches the current setting and then returns its value. 
        public bool ToogleValue()
        {
            var value = !IsEnabled();
            SetValue(value);
            return value;
        }
        #endregion

    }
}
