/*
 * A tab page listing the message threads of one type. Each enable registers a refresh that runs
 * once the UI is initialized. Refresh hides the open thread view and requests this type's threads,
 * and Init rebuilds the list with one ThreadItem per thread, each given the shared thread view.
 * The group tab is enabled only when the user has a group granting the mass-mail right.
 */
using UnityEngine;
using System.Collections.Generic;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.messaging;
using mercApp.core;
using scene.ui;

namespace prefabs
{
    public class ViewThreadsPage : TabPage
    {
        /// <summary>
        /// Used both in the title key and in the GetThreads request.
        /// </summary>
        public string type;
        public GameObject threadsContainer;
        public GameObject threadItemPrefab;
        public GameObject threadList;
        public ViewThreadPage threadDisplay;

        public override string GetTitle()
        {
            return Models.i18n.Get("messages.threads." + type + ".title");
        }

        public override bool IsEnabled()
        {
            // Since && binds tighter than ||, every type other than "group" is always enabled,
            // while "group" needs a group with the mass-mail right.
            return (type != "group" || Models.group != null && Models.group.HasUserRight(Group.Rights.MASS_MAIL));
        }

        void OnEnable()
        {
            // As in the layer selector, the handler runs once per enable after initialization, so
            // each enable reloads the list.
            UiController.InitializedEvent += () => Refresh();
        }

        public void Init(List<Thread> threads)
        {
            ClearThreads();
            // The list is hidden when there are no threads, though old rows are still cleared.
            threadList.SetActive(threads.Count > 0);

            foreach (Thread thread in threads)
            {
                var item = threadsContainer.AddInstance<ThreadItem>(threadItemPrefab);
                item.Init(thread, type, threadDisplay);
            }
        }

        private void ClearThreads()
        {
            foreach (Transform thread in threadsContainer.transform)
            {
                Destroy(thread.gameObject);
            }
        }

        public void CloseThreadViewPage()
        {
            // Closing reuses Refresh, which hides the thread view and reloads the list.
            Refresh();
        }

        private void Refresh()
        {
            threadDisplay.gameObject.SetActive(false);
            new GetThreads(type).Run(result => Init(result.threads));
        }
    }
}
