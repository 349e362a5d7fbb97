/*
 * Requests num units of one class. A negative count throws ArgumentException, while zero is
 * allowed and sent.
 */
using System;
using mercApp.models;

namespace mercApp.core.actions {
	public class RecruitUnits : AbstractUpdate<DefaultResult> {
		public RecruitUnits(UnitClass clazz, int num)
			: base("recruitUnits") {
			if (num < 0) {
				throw new ArgumentException("num = " + num);
			}
			AddField("class", clazz.ToString());
			AddField("num", num);
		}
	}
}
