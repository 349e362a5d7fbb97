/*
 * First step of the welcome chain: its text is filled with the user's name on each User change,
 * and it continues to Welcome2.
 */
using UnityEngine;

namespace mercApp.tutorial
{
    public class Welcome : ATutorialStep
    {
        public static string stepName = "welcome";

		public Welcome()
        {
            // Welcome2 and Welcome3 reuse this name, so finishing Welcome3 marks the whole chain
            // completed.
            _name = stepName;

            _successor = new Welcome2();

            models.ChangeEventSource<models.User>.Changed += OnUserChanged;
        }

        ~Welcome()
        {
            models.ChangeEventSource<models.User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, models.ChangedArgs<models.User> e)
        {
            _text = models.Models.i18n.Get("tutorial.step.welcome", "name", models.Models.user.name);
        }
    }
}
