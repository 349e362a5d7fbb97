/*
 * Shows one page at a time in a shared window, whose instance the static methods fetch from
 * UiController. Start collects the children of contentPrefabs as pages keyed by GameObject tag,
 * registers each one and hides the window without sound. ShowContent picks a page by the part of
 * the tag before the first dot and closes the window when the same full tag is requested twice.
 * Otherwise it shows the page with the full tag and an optional init delegate. UpdateWindow then
 * sizes the background, title bar and content area to the current page.
 */
using System.Collections.Generic;
using mercApp.core;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using scene.audio;

namespace prefabs
{
    public class Window : MonoBehaviour
    {
        public GameObject title;
        public GameObject content;
        public GameObject tabs;
        public GameObject contentPrefabs;
        private Image _background;
        private Text _titleText;
        private Dictionary<string, Page> _pages;
        private Page _current;

        /// <summary>
        /// Static calls act on the window that UiController holds.
        /// </summary>
        private static Window GetInstance()
        {
            return UiController.content.window;
        }

        public static bool IsVisible()
        {
            return GetInstance().gameObject.activeSelf;
        }

        public static void Show(string contentTag)
        {
            GetInstance().ShowContent<Page>(contentTag, null);
        }

        public static void Show<T>(string contentTag, Page.InitDelegate<T> pageInitDelegate)
            where T : Page
        {
            GetInstance().ShowContent<T>(contentTag, pageInitDelegate);
        }

        public static void Hide(bool withSound = true)
        {
            GetInstance().HideWindow(withSound);
        }

        //---------------------

        public void Start()
        {
            _background = content.GetComponent<Image>();
            _titleText = title.GetComponentInChildren<Text>();
            // Every child needs a Page component, and two children with the same tag make
            // ToDictionary throw.
            _pages = contentPrefabs.Children().ToDictionary(go => go.tag, go => go.GetComponent<Page>());

            foreach (var page in _pages.Values)
            {
                page.Register(this);
            }

            // The window starts hidden, without the close sound.
            Hide(false);
        }

        public void HideWindow(bool withSound = true)
        {
            if (withSound)
            {
                SoundController.PlaySound(Sound.WINDOW_CLOSE);
            }

            gameObject.SetActive(false);

            // Unity's object bool test is false for a null or destroyed page.
            if (_current)
            {
                HideCurrent(false);
            }
        }

        private void HideCurrent(bool withSound = true)
        {
            if (withSound)
            {
                SoundController.PlaySound(Sound.WINDOW_CLOSE);
            }
            _current.Hide();
            _current = null;
        }

        private void ShowContent<T>(string tag, Page.InitDelegate<T> windowContentInit)
            where T : Page
        {
            // The open sound plays only when the window was hidden.
            if (!gameObject.activeSelf)
            {
                SoundController.PlaySound(Sound.WINDOW_OPEN);
            }

            // The window is deactivated while switching; paths that close or hide a page leave it
            // deactivated.
            gameObject.SetActive(false);
            // Only the part before the first dot selects the page, e.g. tag "a.b" selects page
            // "a", which still receives "a.b".
            var pageTag = tag.Split('.')[0];

            if (_current)
            {
                if (_current.tag == tag) // der content ist derselbe - schließen
                {
                    HideCurrent();
                    return;
                }
                // Switching to other content hides the old page without a second sound.
                HideCurrent(false);
            }

            if (!_pages.ContainsKey(pageTag))
            {
                throw new System.InvalidOperationException("window tag not found (tag = " + pageTag + ")");
            }


            var page = _pages[pageTag];

            // A page that is already active is hidden instead, and the window stays closed.
            if (page.gameObject.activeSelf)
            {
                page.Hide();
                return;
            }

            Show(page, tag, windowContentInit);
        }

        private void Show<T>(Page page, string tag, Page.InitDelegate<T> pageInitDelegate)
            where T : Page
        {
            gameObject.SetActive(true);
            // Show is virtual, so a PageCollection picks its tab from the full tag here.
            page.Show(tag, pageInitDelegate);
            // _current must be set before UpdateWindow, which reads it.
            _current = page;
            UpdateWindow();
        }

        public void UpdateWindow()
        {
            _titleText.text = _current.GetTitle();
            var dimensions = _current.GetDimensions();
            var width = dimensions.width;
            var height = dimensions.height;
            _background.rectTransform.sizeDelta = new Vector2(width, height);
            var titleRT = title.transform as RectTransform;
            titleRT.sizeDelta = new Vector2(width, titleRT.rect.height);
            var contentRT = content.transform as RectTransform;
            contentRT.sizeDelta = new Vector2(width, height);
            // The content's centre sits half its height plus the title height below the anchor,
            // e.g. a height of 400 and a title of 60 give -260.
            contentRT.anchoredPosition = new Vector2(0f, -height * 0.5f - titleRT.rect.height);
        }
    }
}
