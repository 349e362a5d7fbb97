/*
 * Shows one achievement as an icon loaded from Resources "achievements/<id>" and, on click, opens
 * a dialog with the stage-specific title and description cached by Init.
 */
using mercApp.models;
using UnityEngine;

public class GroupAchievement : MonoBehaviour
{
	private string _title;
	private string _text;

	public void Init (int acvID, int currentStage = 0)
	{
		Constants.Achievement acv = Models.con.achievements[acvID];

		GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>( "achievements/" + acvID );
		_title = acv.GetTitle();
		_text = acv.GetDescription( currentStage );
	}

	public void OnClick ()
	{
		Dialog.Show(_title, _text, Models.i18n.Get("close"));
	}
}
