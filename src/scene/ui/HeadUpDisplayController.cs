/*
 * Unity component that turns HUD panels on or off from a flag set. It keeps the current set in
 * _views, so Hide can clear bits relative to it. The building menu is separate: showing it first
 * hides the visible window.
 */
using UnityEngine;
using prefabs;
using mercApp.models.types;
using mercApp.core;

namespace scene.ui {
	public class HeadUpDisplayController : MonoBehaviour {
		/// <summary>
		/// Each view has its own bit, so views combine, e.g. MAIN | MAP is 17.
		/// </summary>
		[System.Flags]
		public enum View : int {
			NONE		= 0,
			MAIN		= 1 << 0,
			PLAY		= 1 << 1,
			START		= 1 << 2,
			DEFENCE		= 1 << 3,
			MAP			= 1 << 4,
		} //LESSON never use negative number for Enum

		public GameObject main;
		public BuildingMenu buildingMenu;
		public GameObject battlePlay;
		public GameObject battleStart;
		public GameObject battleDefence;
		public GameObject map;

		/// <summary>
		/// Starts as MAIN, but the panels' active state matches it only after the first Show.
		/// </summary>
		private View _views = View.MAIN;

		public void Show(View viewsToShow) {
			_views = viewsToShow;

			main.SetActive((viewsToShow & View.MAIN) == View.MAIN);
			battlePlay.SetActive((viewsToShow & View.PLAY) == View.PLAY);
			battleStart.SetActive((viewsToShow & View.START) == View.START);
			battleDefence.SetActive((viewsToShow & View.DEFENCE) == View.DEFENCE);
			map.SetActive((viewsToShow & View.MAP) == View.MAP);
		}

		public void Hide(View viewsToHide) {
			// Clears only the given bits, e.g. with _views MAIN | MAP, Hide(MAP) leaves MAIN.
			Show(_views & ~viewsToHide);
		}

		public void HideAll() {
			Show(View.NONE);
		}

		public void ShowBuildingMenu(string type) {
			Window.Hide(Window.IsVisible());
			buildingMenu.Show(type);
		}

		public void HideBuildingMenu() {
			buildingMenu.Hide();
		}
	}
}
