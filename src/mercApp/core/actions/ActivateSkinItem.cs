/*
 * Sends activateSkinItem for a skin type; a type missing from Models.con.skinItems throws
 * ArgumentException before any request is built.
 */
using System;
using mercApp.models;

namespace mercApp.core.actions {
	
	public sealed class ActivateSkinItem : AbstractUpdate<DefaultResult> {
		
		public ActivateSkinItem(String type) : base("activateSkinItem") {
			if(!Models.con.skinItems.ContainsKey(type)) {
				throw new ArgumentException("type = " + type);
			}
			AddField("type", type);
		}
		
	}
	
}
