using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The device's pause and resume, as the OS would deliver them: `Device.Pause true`.
    public class Device : MonoBehaviour
    {
        public void Pause(bool paused) { EngineLoop.Pause(paused); }
    }

    // Settings, menu and support pages; the account's fullscreen windows (login, PIN, credentials).
    public static partial class Scenes
    {
        public static SettingsPage settings;

        static partial void AddSettings()
        {
            Add<Device>(game, "device");
            settings = Page<SettingsPage>("settings");
            // pushMessages first: the host's `SettingsEntity.OnButtonClicked` reaches the first row.
            foreach (var name in new[] { "pushMessages", "music", "sound", "buildingLevel" })
                Add<SettingsEntity>(settings.gameObject, name).settingName = name;
            Add<WebAccountSettingEntity>(settings.gameObject, "webAccount");
            Add<FacebookSettingEntity>(settings.gameObject, "facebook");
            Add<ResetAccountSettingEntity>(settings.gameObject, "reset");
            Add<DeleteAccountSettingEntity>(settings.gameObject, "delete");
            Page<MenuPage>("menu");
            Page<SupportPage>("support");

            var login = FullscreenPage<LoginWithCredentials>("loginWithCredentials");
            login.usernameOrEmailInput = Field(login.gameObject, "usernameOrEmailInput", login.OnUsernameOrEmailValueChanged);
            var add = FullscreenPage<AddCredentials>("addCredentials");
            add.emailInput = Field(add.gameObject, "emailInput", add.OnEmailInputChanged);
        }

        // An input field whose Image the window colours, calling back on each change.
        static InputField Field(GameObject parent, string name, System.Action changed)
        {
            var field = Add<InputField>(parent, name);
            field.gameObject.AddComponent<Image>();
            field.onValueChanged.AddListener(s => changed());
            return field;
        }
    }
}
