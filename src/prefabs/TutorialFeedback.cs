/*
 * Shows a tutorial step's text. The step's Continue is called as soon as the data is set, not when
 * the panel appears.
 */
using mercApp.tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class TutorialFeedback : MonoBehaviour
    {
        public Text text;

        private ATutorialStep _step;

        public void SetData(ATutorialStep step)
        {
            _step = step;
            text.text = _step.text;
            _step.Continue();
            gameObject.SetActive(true);
        }
    }
}
