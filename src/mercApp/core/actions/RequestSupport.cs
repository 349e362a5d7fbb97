/*
 * Sends a support message with contact email, category and subcategory. On success it closes the
 * open window and shows a localized confirmation dialog.
 */
using UnityEngine;
using prefabs;
using mercApp.models;

namespace mercApp.core.actions {
	public sealed class RequestSupport : AbstractUpdate<DefaultResult> {
		public RequestSupport(string email, string category, string subcategory, string message)
			: base("requestSupport") {
			AddField("email", email);
			AddField("message", message);
			AddField("category", category);
			AddField("subcategory", subcategory);
		}

		protected override void OnSuccess(DefaultResult result) {
			// The window is hidden before the dialog is shown.
			Window.Hide(true);
			Dialog.Show(Models.i18n.Get("support.page.ticket.title"), Models.i18n.Get("support.page.ticket.sent"));
		}
	}
}
