/*
 * Switches the battle screen between its play, start and defense views, keeping one of them
 * active, and returns to the map or the town when closed. Each Show method stores return flags,
 * hides all three views, asks the game controller to show the battle, then activates and fills one
 * view. Hide reads the flags stored by the last Show call to choose map or town and to decide
 * whether the battle reports window opens.
 */
using mercApp.core.actions;
using mercApp.models.profiles;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;

namespace battle {
	public class BattleController : MonoBehaviour {
		public play.BattlePlayController battlePlay;
		public start.BattleStartController battleStart;
		public defense.BattleDefenseController battleDefense;
		
		private BattleReturnFlag _returnFlags;
		
		private void HideViews() {
			battlePlay.gameObject.SetActive(false);
			battleStart.gameObject.SetActive(false);
			battleDefense.gameObject.SetActive(false);
		}
		
		public void ShowBattlePlay(int battleID, BattleReturnFlag returnFlags) {
			// The battle info is fetched asynchronously, and the views switch only when the result
			// reaches the overload below.
			new GetBattleInfo(battleID).Run(delegate (GetBattleInfo.Result result) {
				this.ShowBattlePlay(result, returnFlags);
			});
		}
		
		public void ShowBattlePlay(GetBattleInfo.Result battle, BattleReturnFlag returnFlags) {
			_returnFlags = returnFlags;
			
			HideViews();
			GameController.instance.ShowBattle();
			battlePlay.gameObject.SetActive(true);
			
			battlePlay.SetData(battle);
		}
		
		public void ShowBattleStart(BattleTargetModel target) {
			_returnFlags = BattleReturnFlag.Base;
			HideViews();
			GameController.instance.ShowBattle();
			battleStart.gameObject.SetActive(true);
			
			battleStart.SetData(target);
		}
		
		public void ShowBattleDefense() {
			_returnFlags = BattleReturnFlag.Base;
			HideViews();
			GameController.instance.ShowBattle();
			battleDefense.gameObject.SetActive(true);
		}
		
		public void Hide() {
			if ((_returnFlags & BattleReturnFlag.RETURN_TO_MAP) != 0) {
				GameController.instance.ShowMap();
			}
			else {
				GameController.instance.ShowTown();
			}
			
			if ((_returnFlags & BattleReturnFlag.OPEN_REPORTS) != 0) {
				Window.Show("battleReports");
			}
			
			UiController.overlay.HideFullscreen();
		}
	}
}
