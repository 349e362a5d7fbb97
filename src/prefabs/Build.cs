using System;
using System.Collections.Generic;
using System.Linq;
using mercApp.core;
using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// Overlay holding its pages as children, each keyed by its tag; one is shown at a time.
    /// </summary>
    public class Build : MonoBehaviour
    {
        protected Dictionary<string, GameObject> _pages;

        public void ShowPage(string pageTag)
        {
            if (_pages == null)
                _pages = gameObject.Children().ToDictionary(go => go.tag);

            if (!_pages.ContainsKey(pageTag))
                throw new InvalidOperationException("page tag not found (tag = " + pageTag + ")");

            foreach (var p in _pages.Values)
                p.SetActive(false);

            gameObject.SetActive(true);
            _pages[pageTag].SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
