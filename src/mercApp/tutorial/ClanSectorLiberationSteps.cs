/*
 * Two mutually exclusive tutorial steps for clan sector liberation. Init accepts the grouped step
 * only when the player has a group, and the solo step only when there is none. Each step's text is
 * read from localization once, in its constructor.
 */
using mercApp.models;

namespace mercApp.tutorial
{
    public class ClanSectorGrouped : ATutorialStep
    {
        public static string stepName = "clanSector.grouped";

        public ClanSectorGrouped()
        {
            _name = stepName;
            _text = Models.i18n.Get("tutorial.step.clanSector.grouped");
        }

        public override bool Init()
        {
            if (mercApp.models.Models.group == null)
            {
                return false;
            }
            return true;
        }
    }

    public class ClanSectorSolo : ATutorialStep
    {
        public static string stepName = "clanSector.solo";

        public ClanSectorSolo()
        {
            _name = stepName;
            _text = Models.i18n.Get("tutorial.step.clanSector.solo");
        }

        public override bool Init()
        {
            if (mercApp.models.Models.group != null)
            {
                return false;
            }
            return true;
        }
    }
}
