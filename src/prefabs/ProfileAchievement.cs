/*
 * An achievement badge: Init loads the icon by achievement id onto this object's Image and caches
 * the title and stage description from the constants, and a click shows them in a dialog with a
 * close button.
 */
using mercApp.models;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace prefabs
{
    public class ProfileAchievement : MonoBehaviour
    {
        private String _title;
        private String _text;

        public void Init(int acvID, int currentStage = 0)
        {
            Constants.Achievement acv = Models.con.achievements[acvID];

            gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("achievements/" + acvID);

            _title = acv.GetTitle();
            // The description depends on the stage, which defaults to 0.
            _text = acv.GetDescription(currentStage);
        }

        public void OnClick()
        {
            Dialog.Show(_title ,_text, Models.i18n.Get("close"));
        }
    }
}
