/*
 * A text panel whose optional callback runs every time it becomes enabled. FeedbackController uses
 * this for sounds and group-state changes at display time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class MessageFeedback : MonoBehaviour
    {
        public Text text;

        private FeedbackController.Callback _callback;

        private void OnEnable()
        {
            if (_callback != null)
                _callback();
        }

        public void SetData(string message, FeedbackController.Callback callback)
        {
            text.text = message;

            _callback = callback;
        }
    }
}
