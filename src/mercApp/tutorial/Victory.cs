using mercApp.models;

namespace mercApp.tutorial
{
    public class Victory : ATutorialStep
    {
        public static string stepName = "victory";

        public Victory()
        {
            _name = stepName;
            // Text is fixed at construction, unlike the steps that rebuild it on user changes.
            _text = Models.i18n.Get("tutorial.step.victory");
        }
			
        public override bool Init()
        {
            // If user has already won a fight, tutorial step has been completed!
            if (Models.user.rankPoints > 0)
                Complete();

            // Returns true only at exactly one rank point; zero or more than one returns false.
            if (Models.user.rankPoints != 1)
                return false;

            return true;
        }
    }
}
