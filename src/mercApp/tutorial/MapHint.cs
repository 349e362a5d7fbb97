/*
 * A tutorial step named mapView whose text is rebuilt with the user's name on each User change,
 * and which marks itself completed as soon as Init runs.
 */
namespace mercApp.tutorial
{
    public class MapHint : ATutorialStep
    {
        public static string stepName = "mapView";

        public MapHint()
        {
            _name = stepName;

            models.ChangeEventSource<models.User>.Changed += OnUserChanged;
        }

        ~MapHint()
        {
            models.ChangeEventSource<models.User>.Changed -= OnUserChanged;
        }

        /// <summary>
        /// Text stays null until the first User change arrives.
        /// </summary>
        private void OnUserChanged(object sender, models.ChangedArgs<models.User> e)
        {
            _text = models.Models.i18n.Get("tutorial.step.mapView", "name", models.Models.user.name);
        }

        public override bool Init()
        {
            Complete();
            return true;
        }
    }
}
