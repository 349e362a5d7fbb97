/*
 * Holds its child windows in a map keyed by GameObject tag and shows one at a time, hiding all the
 * others. The map is filled when UiController raises its initialized event after the first enable.
 * Before then, Hide only deactivates the container.
 */
using System;
using mercApp.core;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using mercApp.models;
using scene.ui;

namespace prefabs
{
    public class FullscreenWindowController : MonoBehaviour
    {
        public delegate void FullscreenWindowInit<T>(T fw) where T : FullscreenWindow;

        public string activeTag { get; private set; }

        private Dictionary<string, FullscreenWindow> _pages;

        /// <summary>
        /// Pages are collected once UI initialisation finishes. Show must not run before then,
        /// because _pages is still null and its tag lookup would throw.
        /// </summary>
        private void OnEnable()
        {
            if (_pages == null)
                UiController.InitializedEvent += () =>
                {
                    // ToDictionary throws on duplicate keys, so every child needs a distinct tag
                    // and a FullscreenWindow component.
                    _pages = gameObject.Children().ToDictionary(go => go.tag, go => go.GetComponent<FullscreenWindow>());
                };
        }

        public void Hide()
        {
            // The container is deactivated before its pages so that the whole overlay disappears
            // first.
            gameObject.SetActive(false);

            if (_pages == null) return;
            foreach (var p in _pages.Values)
                p.gameObject.SetActive(false);
        }

        public void Show(string tag)
        {
            Show<FullscreenWindow>(tag, null);
        }

        public void Show<T>(string tag, FullscreenWindowInit<T> init) where T : FullscreenWindow
        {
            // Hide switches the container off, so it is switched back on next.
            if (_pages != null) Hide();

            gameObject.SetActive(true);

            if (!_pages.ContainsKey(tag))
                throw new InvalidOperationException("fullscreen window tag not found (tag = " + tag + ")");

            // as T gives null when the page's component is not a T, so the type argument must
            // match the page's component.
            var win = _pages[tag] as T;
            if (init != null) init(win);

            // FeedbackController.Next reads this to decide whether a sector liberation window
            // should be closed.
            activeTag = tag;

            win.gameObject.SetActive(true);
        }
    }
}
