using System;
using System.Collections.Generic;
using System.Linq;
using mercApp.core;
using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// Overlay holding the shop pages as children, each keyed by its tag; one is shown at a time.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        private Dictionary<string, AShopPage> _pages;

        /// <summary>
        /// The page builds its items each time it is shown, so they follow the current offer.
        /// </summary>
        public void ShowPage(string pageTag)
        {
            if (_pages == null)
                _pages = gameObject.Children().ToDictionary(go => go.tag, go => go.GetComponent<AShopPage>());

            if (!_pages.ContainsKey(pageTag))
                throw new InvalidOperationException("shop tag not found (tag = " + pageTag + ")");

            foreach (var p in _pages.Values)
                p.gameObject.SetActive(false);

            gameObject.SetActive(true);
            _pages[pageTag].gameObject.SetActive(true);
            _pages[pageTag].Init();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
