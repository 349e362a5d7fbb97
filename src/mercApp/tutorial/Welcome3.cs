/*
 * Last welcome step; continuing from it completes the welcome name.
 */
namespace mercApp.tutorial
{
	public class Welcome3 : ATutorialStep 
	{
        public Welcome3()
		{
            _name = Welcome.stepName;
            _text = models.Models.i18n.Get("tutorial.step.welcome3");
		}
	}
}
