/*
 * Shows one party's army counts in battle (starting size, losses and current size) along with the
 * profile's name, logo and rank. SetData either takes a fixed start count or sums the unit amounts
 * and subscribes to each unit's amount changes, so losses build up event by event. UpdateView
 * writes the counters and hands the profile to the matching Visit method: user and NPC profiles
 * fill the user container, while group and admin profiles hide it.
 */
using mercApp.models.profiles;
using mercApp.models.types;
using prefabs;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace battle {
	public class BattlePartyOverlayController : MonoBehaviour, IProfileView {
		public	GameObject	userContainer;
		public	Logo		logo;
		public	Text		username;
		public	Image		rankIcon;
		public	Text		rankName;
		
		// data
		public	Text		start;
		public	Text		losses;
		public	Text		current;
		
		private IProfile    _profile;
		
		private int         _start;
		private int         _losses;
		private int         _current;
		
		public void SetData(IProfile profile, int start) {
			this._profile = profile;
			
			this._start   = start;
			this._losses  = 0;
			this._current = start;
			
			UpdateView();
		}
		
		public void SetData(IProfile profile, List<UnitController> units) {
			this._profile = profile;
			
			//Calculate army size. Important: do this BEFORE subscribing to updates.
			int start = units.Sum(e => e.model.amount);
			
			this._start   = start;
			this._losses  = 0;
			this._current = start;
			
			UpdateView();
			
			foreach(UnitController unit in units) {
				// Each event adds old minus new amount to losses. With a start of 100, a unit
				// dropping from 40 to 25 raises losses by 15, and current becomes 85.
				unit.model.AmountChanged += delegate(object sender, BattleUnitModel.BattleUnitModelAmountEvent e) {
					this._losses  += e.GetDelta();
					this._current = _start - _losses;
					
					this.losses .text = _losses .ToString();
					this.current.text = _current.ToString();
				};
			}
		}
		
		private void UpdateView() {
			this.start.text = _start.ToString();
			this.losses.text = _losses.ToString();
			this.current.text = _current.ToString();
			
			// The profile calls back the Visit overload for its own type.
			_profile.Accept(this);
		}
		
		public void Visit(IUserProfile profile) {
			userContainer.SetActive(true);
			
			username.text = profile.name;
			logo    .SetData(profile, true);
			rankIcon.sprite = mercApp.models.profiles.UserHelpers.RankIcon(profile);
			rankName.text   = mercApp.models.profiles.UserHelpers.RankText(profile);
			
			rankIcon.gameObject.SetActive(true);
			rankName.gameObject.SetActive(true);
		}
		
		public void Visit(INpcProfile profile) {
			userContainer.SetActive(true);
			
			username.text = profile.name;
			logo    .SetData(profile, true);
			
			rankIcon.gameObject.SetActive(false);
			rankName.gameObject.SetActive(false);
		}
		
		public void Visit(IGroupProfile profile) {
			userContainer.SetActive(false);
			return;
		}
		
		public void Visit(IAdminProfile profile) {
			userContainer.SetActive(false);
			return;
		}
	}
}
