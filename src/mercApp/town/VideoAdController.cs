/*
 * Shows this game object only while the changed User has a next video token, listening to User
 * change events from Start until it is destroyed.
 */
using UnityEngine;
using mercApp.core;
using mercApp.models;

namespace mercApp.town
{
    public class VideoAdController : MonoBehaviour
    {
        void Start()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        void OnDestroy()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            gameObject.SetActive(args.Now.nextVideoToken != null);
        }
    }
}
