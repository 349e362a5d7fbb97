using System.Linq;
using mercApp;
using prefabs;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Unity's part for the game's two scenes: what a loaded scene would hold. The engine stand-in fills every
    // serialized reference left null with a blank placeholder; the builders set only what the code needs beyond that.
    // Each later area adds its pages and prefabs in its own file (Scenes.<Area>.cs) by filling its hook.
    public static partial class Scenes
    {
        static partial void AddTown();
        static partial void AddMap();
        static partial void AddBattle();
        static partial void AddClan();
        static partial void AddSocial();
        static partial void AddRanks();
        static partial void AddShop();
        static partial void AddSettings();

        public static void Register()
        {
            Commands.Listen();
            EngineLoop.RegisterScene("LoadingScreen", BuildLoadingScreen);
            EngineLoop.RegisterScene("Game", BuildGame);
        }

        static void BuildLoadingScreen()
        {
            new GameObject("App").AddComponent<App>();
            var root = new GameObject("LoadingScreen");
            Add<LoadingScreenController>(root, "loadingController", "loadingController");
            var error = Add<ErrorController>(root, "errorController", "errorController");
            error.networkNotReachable = Go(error.gameObject, "networkNotReachable", null, false);
            Add<Text>(error.networkNotReachable, "txtNetworkNotReachable").text = "Network is not reachable.";
        }

        // ---- helpers for the builders ----

        public static GameObject Go(GameObject parent, string name, string tag = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (tag != null) go.tag = tag;
            if (!active) go.SetActive(false);
            return go;
        }

        // A child GameObject carrying a new T.
        public static T Add<T>(GameObject parent, string name, string tag = null, bool active = true) where T : Component
        {
            return Go(parent, name, tag, active).AddComponent<T>();
        }

        // A page of the Window: an inactive child of contentPrefabs, keyed by its tag.
        public static T Page<T>(string tag) where T : Page
        {
            var page = Add<T>(window.contentPrefabs, tag, tag, false);
            Size(page.gameObject, 800, 600);
            return page;
        }

        // A fullscreen window: an inactive child of the FullscreenWindowController, keyed by its tag.
        public static T FullscreenPage<T>(string tag) where T : FullscreenWindow
        {
            return Add<T>(fullscreen.gameObject, tag, tag, false);
        }

        // A template under the inactive root "Prefabs"; its clones become active under an active container.
        public static GameObject Prefab(string name)
        {
            return Go(prefabRoot, name);
        }

        public static T Prefab<T>(string name) where T : Component
        {
            return Prefab(name).AddComponent<T>();
        }

        public static RectTransform Size(GameObject go, float width, float height)
        {
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(width, height);
            return rt;
        }

        // A tab page of a page collection: an inactive child keyed by its tag.
        public static T Tab<T>(GameObject collection, string tag, GameObject tabPrefab) where T : TabPage
        {
            var page = Add<T>(collection, tag, tag, false);
            page.tabPrefab = tabPrefab;
            Size(page.gameObject, 800, 600);
            return page;
        }

        // A logo of three layers, named as GroupMember looks them up.
        public static Logo LayeredLogo(GameObject parent, string name)
        {
            var logo = Add<Logo>(parent, name);
            logo._layer = logoLayers.Select(n => Add<Image>(logo.gameObject, n)).ToArray();
            return logo;
        }

        static readonly string[] logoLayers = { "background", "middle", "foreground" };

        // The inactive logo editor of a user or clan: a preview and a selector per layer.
        static GameObject LogoEditor(GameObject parent, string type)
        {
            var editor = Add<LogoBuilderPage>(parent, "logoEditor", null, false);
            editor._type = type;
            editor._preview = LayeredLogo(editor.gameObject, "preview");
            editor._layerSelectors = logoLayers.Select(n =>
            {
                var selector = Add<LogoLayerSelector>(editor.gameObject, n + "Selector");
                selector._layerName = n;
                return selector;
            }).ToArray();
            return editor.gameObject;
        }
    }
}
