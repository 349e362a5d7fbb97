/*
 * A tab page that rebuilds a grid of 25 region medals for the user held by the parent
 * ProfilePages. RefreshUser removes the current medals and adds one per region number from 1 to
 * 25. A medal counts as unlocked when its region number is below the user's iteration. The title
 * is built from the same parent user.
 */
using UnityEngine;
using System.Collections.Generic;
using scene.ui;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.core;
using System.Linq;

namespace prefabs
{
    public class MedalsPage : TabPage
    {
        public const int NUM_MEDALS = 25;

        public GameObject _medalPrefab;
        public ProfilePages _parent;

        public void SetUser(IUserProfileable user)
        {
            _parent.SetUser(user);
        }

        public void RefreshUser()
        {
            Clear();
            GameObject content = this.transform.Find("content").gameObject;
            for (int i = 1; i <= NUM_MEDALS; i++)
            {
                Medal medal = content.AddInstance<Medal>(_medalPrefab);
                // Example: with iteration 4, regions 1 to 3 are unlocked and regions 4 to 25 are
                // locked.
                medal.SetData(i, i < _parent.user.iteration);
            }
        }

        private void Clear()
        {
            GameObject content = this.transform.Find("content").gameObject;
            // Unity's Destroy takes effect at the end of the frame, so the old medals still exist
            // while RefreshUser adds the new ones.
            List<GameObject> children = content.Children().ToList();
            foreach(GameObject child in children)
            {
                Destroy(child);
            }
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("profile.medals", "name", _parent.user.name);
        }
    }
}
