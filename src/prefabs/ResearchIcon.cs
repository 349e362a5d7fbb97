/*
 * Icon for one research in a ResearchPage. SetData shows the research's icon for the given level,
 * with a level badge above 0, and a click asks the controller to make this research active.
 * SetData must run before any click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static mercApp.models.Constants;

namespace prefabs
{
	public class ResearchIcon : MonoBehaviour {
		private ResearchPage _controller;
		private Research _research;
		public GameObject levelView;
		
		public void SetData(ResearchPage controller, Research research, int level) {
			_controller = controller;
			_research = research;
			this.gameObject.GetComponent<Image>().sprite = research.GetIcon(level);
			
			if (level > 0) {
				levelView.SetActive(true);
				Text level_txt = levelView.GetComponentInChildren<Text>();
				level_txt.text = level.ToString();
			} else {
				levelView.SetActive(false);
			}
		}
		
		public void OnClick() {
			_controller.ChangeActive(_research);
		}
	}
}
