/*
 * Shows one message thread. Init stores the thread and reply identity, clears the old posts and
 * sets the header logo to the current user. It hides the reply field when an admin wrote the
 * thread and adds a row per post, choosing the own-post prefab for the current user's posts and
 * the other-post prefab otherwise. The reply button is usable only while the input is non-empty.
 * SendReply submits the text and rebuilds the page with the thread returned.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.messaging;
using mercApp.models.profiles;
using mercApp.core;

namespace prefabs
{
    public class ViewThreadPage : MonoBehaviour
    {        
        public Logo userIcon;
        public GameObject ownPostPrefab;
        public GameObject otherPostPrefab;
        public GameObject postList;

        public GameObject replyField;
        public InputField replyInput;
        public Button replyButton;
        public GameObject replyButtonDisable;

        private Thread _thread;
        /// <summary>
        /// The identity passed on to SendReply for every reply in this thread.
        /// </summary>
        private string _replyAs;

        public void Init(Thread thread, List<Post> posts, string replyAs)
        {
            _thread = thread;
            _replyAs = replyAs;

            ClearPosts();
            
            // The profile link defaults to true, so clicking the header logo opens the user's
            // profile.
            userIcon.SetData(Models.user);
            replyField.SetActive(!(thread.writer is IAdminProfile));
            
            // Maps each writer's profile kind to a post prefab; admin and group posts always use
            // the other-post layout.
            var postPrefabSelector = new ProfileSelector<GameObject>()
                .Admin(a => otherPostPrefab)
                .Group(g => otherPostPrefab)
                .User(u => u.IsMyUser() ? ownPostPrefab : otherPostPrefab);
            foreach (var post in posts)
            {
                postList.AddInstance<ThreadPost>(postPrefabSelector.Select(post.writer)).Init(post);
            }

            // Clearing the input and then updating the button state leaves the reply button
            // disabled for the freshly shown thread.
            replyInput.text = string.Empty;
            OnReplyValueChanged();
        }

        private void ClearPosts()
        {
            // Destroy is deferred to the end of the frame, so old posts remain in the hierarchy
            // during the rest of Init.
            foreach (Transform post in postList.transform)
            {
                Destroy(post.gameObject);
            }
        }

        public void OnReplyValueChanged()
        {
            bool valueSet = !string.IsNullOrEmpty(replyInput.text);
            replyButton.interactable = valueSet;
            replyButtonDisable.SetActive(!valueSet);
        }

        public void SendReply()
        {
            if (!string.IsNullOrEmpty(replyInput.text))
            {
                // On success the callback re-runs Init with result.thread as the post list, which
                // also clears the input.
                new SendReply(_thread, replyInput.text, _replyAs)
                    .Run(result => Init(_thread, result.thread, _replyAs));
            }
        }
    }
}
