/*
 * Main menu page: the "profile" tag opens the user's own profile, any other tag goes to
 * Window.Show, and logout is sent to the GameController-tagged object if one exists.
 */
using mercApp.models;
using mercApp.models.profiles;
using scene.ui;
using UnityEngine;

namespace prefabs
{
	public class MenuPage : Page
	{
		public override string GetTitle ()
		{
			return Models.i18n.Get("game.menu");
		}

		public void OnContentButtonClick(string contentTag)
		{
			switch (contentTag) {
			case "profile":
				Models.user.DisplayProfile();
				break;
			default:
				Window.Show(contentTag);
				break;
			}
		}

		public void OnLogoutButtonClick() 
		{
			GameObject gameController = GameObject.FindWithTag("GameController");
			if ( gameController != null ) {
				gameController.SendMessage("Logout");
			}
		}
	}
}
