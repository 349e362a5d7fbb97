/*
 * Transfers a building's wares and animates the gain. The resource and its current amount are
 * captured at construction, and on success the difference is shown starting from the origin.
 */
using mercApp.models;
using UnityEngine;

namespace mercApp.core.actions {
	public sealed class TransferWares : AbstractUpdate<DefaultResult> {
		private string _resource;
		private int _oldAmount;
		private Vector2 _origin;

		public TransferWares(string buildingType, Vector2 origin)
			: base("transferWares") {
			_resource = Models.con.buildings[buildingType].resource;
			// Example: with 40 stored here and 65 after success, 25 is animated.
			_oldAmount = Models.town.wares[_resource];
			_origin = origin;
			AddField("type", buildingType);
		}

		protected override void OnSuccess(DefaultResult result) {
			scene.audio.SoundController.PlaySound(scene.audio.Sound.TRANSFER_WARES);
			TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - _oldAmount, _origin);
		}
	}
}
