/*
 * Defines the pages that Window shows, plus a tabbed page built from child pages. Register parents
 * a Page under the window's content, Show activates it and Hide deactivates it; the generic Show
 * first hands the page to an init delegate. PageCollection makes one Tab per child TabPage, each
 * with a button in a tab container it adds to the window's tab area. It keeps one active tab,
 * whose page supplies the title and dimensions. Tab enabled states come from each TabPage's
 * IsEnabled and are first computed when UiController signals initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using mercApp.core;
using scene.audio;
using scene.ui;

namespace prefabs
{
    public abstract class Page : MonoBehaviour
    {
        protected Window _window;

        public abstract string GetTitle();
        
        /// <summary>
        /// Window calls this once per page at startup, and Close needs it to have run.
        /// </summary>
        public virtual void Register(Window window)
        {
            _window = window;
            transform.SetParent(window.content.transform);
        }

        public virtual Rect GetDimensions()
        {
            // Requires the page's transform to be a RectTransform.
            return (transform as RectTransform).rect;
        }

        public virtual void Show(string tag)
        {
            gameObject.SetActive(true);
        }

        public virtual void Show<T>(string tag, InitDelegate<T> initDelegate)
            where T : Page
        {
            // The delegate runs before activation and gets this page cast to T, which is null when
            // the page is not a T.
            if (initDelegate != null) initDelegate(this as T);
            Show(tag);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Close()
        {
            _window.HideWindow(true);
        }

        
        
        public delegate void InitDelegate<T>(T wc)
            where T : Page;
    }

    public class PageCollection : Page
    {
        public GameObject tabContainerPrefab;

        protected GameObject _tabContainer;
        protected List<Tab> _tabs = new List<Tab>();
        protected Tab _active;

        /// <summary>
        /// Each access wraps the live list in a new read-only view.
        /// </summary>
        protected System.Collections.ObjectModel.ReadOnlyCollection<Tab> tabs
        {
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<Tab>(_tabs);
            }
        }

        /// <summary>
        /// Selecting the current tab again does nothing; otherwise the old tab is hidden before the
        /// new one is shown, and UpdateWindow refits the window to the new page's title and size.
        /// </summary>
        private void SetTabActive(Tab tab)
        {
            if (tab == _active)
            {
                return;
            }

            HideTab();
            _active = tab;
            ShowTab();
            _window.UpdateWindow();
        }

        private void ShowTab()
        {
            // The tab page is shown with its own GameObject tag.
            _active.page.Show(_active.page.tag);
            _active.SetActive(true);
        }


        private void HideTab()
        {
            // Before any tab has been chosen there is nothing to hide.
            if (_active == null)
            {
                return;
            }

            _active.SetActive(false);
            _active.page.Hide();
        }

        public override string GetTitle()
        {
            // Needs an active tab, so it works only after Show or OnTabsChanged has picked one.
            return _active.page.GetTitle();
        }

        /// <summary>
        /// The tag is the full string Window received, so a tab page matches only when its own tag
        /// equals all of it; otherwise the first enabled tab is used, and with none enabled this
        /// throws.
        /// </summary>
        public override void Show<T>(string tag, InitDelegate<T> initDelegate)
        {
            base.Show(tag);
            HideTab();
            _active = _tabs.FirstOrDefault(e => e.enabled && e.page.tag == tag);
            if (_active == null)
                _active = _tabs.FirstOrDefault(e => e.enabled);
            if (_active == null)
                throw new InvalidOperationException("no active tab (tag = " + tag + ")");

            // The init delegate gets the active tab page, not the collection.
            if (initDelegate != null) initDelegate(_active.page as T);
            _tabContainer.SetActive(true);
            ShowTab();
        }

        public override void Register(Window window)
        {
            base.Register(window);

            // The tab container and tabs are built only on the first registration.
            if (_tabContainer != null)
            {
                return;
            }

            // The container must exist before the tabs, because each Tab constructor adds its
            // button to it.
            _tabContainer = _window.tabs.AddInstance(tabContainerPrefab);
            _tabContainer.name = name + "Tabs";

            _tabContainer.SetActive(false);

            // Each direct child must carry a TabPage; buttons are added in child order.
            foreach (Transform page in transform)
            {
                _tabs.Add(new Tab(this, page.GetComponent<TabPage>()));
            }

            // Until UiController raises InitializedEvent no tab is enabled, because enabled
            // defaults to false.
            UiController.InitializedEvent += delegate
            {
                UpdateTabs();
                OnTabsChanged();
            };


        }

        public override void Hide()
        {
            base.Hide();
            // Hiding keeps _active, so the title and dimensions stay available for the next Show.
            _tabContainer.SetActive(false);
            HideTab();
        }

        public override Rect GetDimensions()
        {
            return _active.page.GetDimensions();
        }

        public void OnTabsChanged()
        {
            if (_active != null && _active.enabled)
            {
                return;
            }

            // Keeps the current tab while it is enabled, otherwise picks the first enabled one
            // without showing it; First throws when no tab is enabled.
            _active = _tabs.Where(e => e.enabled).First();
        }

        protected void UpdateTabs()
        {
            foreach (var tab in _tabs)
            {
                tab.SetEnabled(tab.page.IsEnabled());
            }

            // A shown tab that the update disables gives way to the first enabled one.
            if (_tabContainer.activeSelf && !_active.enabled)
            {
                SetTabActive(_tabs.First(t => t.enabled));
            }
        }

        //---------------------

        public class Tab
        {
            private PageCollection _pageCollection;
            private TabPage _page;
            private TabButton _tabButton;

            public Tab(PageCollection pageCollection, TabPage page)
            {
                _pageCollection = pageCollection;
                _page = page;
                // Needs the collection's tab container to exist already.
                _tabButton = pageCollection._tabContainer.AddInstance<TabButton>(page.tabPrefab);
                _tabButton.icon.sprite = page.tabIcon;
                _tabButton.RegisterTarget(this);
                // Every tab starts deselected; the collection selects one later.
                SetActive(false);
            }

            public bool enabled { get; private set; }

            public TabPage page
            {
                get
                {
                    return _page;
                }
            }

            public void OnTabClick()
            {
                _pageCollection.SetTabActive(this);
                // The open sound plays even when the clicked tab was already active.
                SoundController.PlaySound(Sound.WINDOW_OPEN);
            }

            public void SetActive(bool active)
            {
                _tabButton.SetActive(active);
            }

            public void SetEnabled(bool enabled)
            {
                this.enabled = enabled;
                // A disabled tab's button is hidden entirely, not just deselected.
                _tabButton.gameObject.SetActive(enabled);
            }
        }
    }

    public abstract class TabPage : Page
    {
        public Sprite tabIcon;
        public GameObject tabPrefab;

        /// <summary>
        /// Tabs are enabled unless a subclass returns otherwise.
        /// </summary>
        public virtual bool IsEnabled()
        {
            return true;
        }
    }
}
