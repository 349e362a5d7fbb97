/*
 * Middle welcome step with fixed localized text, continuing to Welcome3 under the welcome name.
 */
using UnityEngine;

namespace mercApp.tutorial
{
	public class Welcome2 : ATutorialStep 
	{
        public Welcome2()
		{
            _name = Welcome.stepName;
            _text = models.Models.i18n.Get("tutorial.step.welcome2");

			_successor = new Welcome3();
		}
	}
}
