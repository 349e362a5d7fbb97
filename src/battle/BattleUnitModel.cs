/*
 * Tracks the head count of one unit group in battle and notifies listeners when it is set. The
 * amount setter raises AmountChanged with the old and new values even when they are equal, and
 * ApplyDamage goes through that setter, so losses reach subscribers the same way. The static
 * tables hold six attacker and six defender position vectors.
 */
using mercApp.models;
using System;
using UnityEngine;

namespace battle {
	public class BattleUnitModel {
		private int _amount;
		
		//Direct child attackers.
		public static Vector3[] attackerPosition = new Vector3[] {
			new Vector3(0.25f, 0f, 11.50f),
			new Vector3(3.40f, 0f, 9.98f),
			new Vector3(1.75f, 0f, 10.60f),
			new Vector3(3.25f, 0f, 10.85f),
			new Vector3(4.45f, 0f, 5.34f),
			new Vector3(-5.35f, 0f, 5.34f)
		};

		//Direct child defenders.
		public static Vector3[] defenderPosition = new Vector3[] {
			new Vector3(0f   , 0f, -4.35f),
			new Vector3(-3.87f, 0f, -2.83f),
			new Vector3(3.29f, 0f, -2.49f),
			new Vector3(1.55f, 0f, -4.63f),
			new Vector3(-1.35f, 0f, -7.43f),
			new Vector3(-0.2f, 0f, -0.54f)
		};
		
		public BattleUnitModel(BattlePartyType partyType, string type, int amount) {
			this.partyType   = partyType;
			this.type        = type;
			this.amount      = amount;
			this.startAmount = amount;
		}
		
		public BattlePartyType partyType { get; private set; }
		
		public string type { get; private set; }
		
		public int amount {
			get { return _amount; }
			set {
				int old = _amount;
				_amount = value;
				
				if (AmountChanged != null) {
					AmountChanged(this, new BattleUnitModelAmountEvent(old, _amount));
				}
			}
		}
		
		public int startAmount { get; private set; }
		
		public event EventHandler<BattleUnitModelAmountEvent> AmountChanged;
		
		public void ApplyDamage(int damage) {
			// Clamped at zero, so damage larger than amount kills the group and the event delta
			// reports only the units lost.
			amount = Math.Max(0, amount - damage);
		}
		
		public class BattleUnitModelAmountEvent : EventArgs {
			public BattleUnitModelAmountEvent(int oldAmount, int newAmount) {
				this.oldAmount = oldAmount;
				this.newAmount = newAmount;
			}
			
			public int oldAmount { get; private set; }
			public int newAmount { get; private set; }
			
			/// <summary>
			/// Positive for losses: old 40 and new 25 give 15. A rising amount gives a negative
			/// delta.
			/// </summary>
			public int GetDelta() { return oldAmount - newAmount; }
		}
	}
	

}
