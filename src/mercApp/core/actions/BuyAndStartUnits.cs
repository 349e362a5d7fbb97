/*
 * Sends buyAndStartUnits with the enum name of the unit class and a count; negative counts throw,
 * and zero is allowed.
 */
using System;

namespace mercApp.core.actions {
	
	public class BuyAndStartUnits : AbstractUpdate<DefaultResult> {
		
		public BuyAndStartUnits(models.UnitClass clazz, int num) : base("buyAndStartUnits") {
			if(num < 0) {
				throw new ArgumentException("num = " + num);
			}
			AddField("class", clazz.ToString());
			AddField("num", num);
		}
		
	}
}
