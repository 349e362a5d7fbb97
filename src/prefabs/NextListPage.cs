/*
 * Lists the town's running jobs, one NextListItem per entry in Models.town.next. While enabled it
 * listens for Town change events and rebuilds the list on each one. A rebuild destroys the old
 * rows, adds new ones, then resizes the scrollable content to fit them.
 */
using UnityEngine;
using System.Collections.Generic;
using scene.ui;
using mercApp.models;
using mercApp.core;

namespace prefabs
{
    public class NextListPage : Page
    {
        public GameObject nextListItemPrefab;
        public GameObject contentContainer;

        /// <summary>
        /// The rows currently shown; Clear destroys exactly these rather than the container's
        /// children.
        /// </summary>
        List<NextListItem> _nextListItems = new List<NextListItem>();

        void OnEnable()
        {
            ChangeEventSource<Town>.Changed += OnTownChanged;
        }

        void OnDisable()
        {
            // Unsubscribing on disable stops a hidden page from rebuilding and keeps the static
            // event from holding a reference to it.
            ChangeEventSource<Town>.Changed -= OnTownChanged;
        }

        void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            Refresh();
        }

        private void Clear()
        {
            foreach (NextListItem item in _nextListItems)
            {
                Destroy(item.gameObject);
            }
            _nextListItems.Clear();
        }

        public void Refresh()
        {
            Clear();
            // Rows follow the dictionary's value order.
            foreach (Town.NextEntry next in Models.town.next.Values)
            {
                NextListItem item = contentContainer.AddInstance<NextListItem>(nextListItemPrefab);
                item.SetData(next);
                _nextListItems.Add(item);
            }
            // Runs after every row exists, so the height covers them all.
            Utilities.UpdateScrollableHeight(contentContainer, _nextListItems);
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("nextList");
        }
    }
}
