/*
 * Passes a content tag to the static Window.Show to open a window.
 */
using UnityEngine;
using prefabs;

namespace scene.ui {
	public class ContentController : MonoBehaviour {
		public Window window;

		public void ShowWindow(string contentTag) {
			Window.Show(contentTag);
		}
	}
}
