/*
 * Duel preview page. UpdateData takes a duel from the server, stores the opponent, units, loot and
 * skin, and redraws the view. The first call also builds one unit icon per defense unit type and
 * hooks up the buttons. Start hands the stored data to the battle controller with the fixed PvP
 * sector id and closes the page. Change Opponent pays fuel for a new duel and feeds its result
 * back into UpdateData.
 */
using System.Collections.Generic;
using System.Linq;
using battle;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class PvPDetailsPage : Page
	{
		public ResourceEntity _food;
		public ResourceEntity _buildingMat;
		public ResourceEntity _fuel;
		public ResourceEntity _ammo;
		public Button _btnStartBattle;
		public Button _btnChangeOpponent;
		public Logo _opponentLogo;
		public Text _txtOpponentName;
		public Text _txtUnitNum;
		public GameObject _unitContainer;
		public GameObject _unitPrefab;
		public static readonly int PVP_SECTOR_ID = 500;
		
		public BattleController battleController;
		private IUserProfile _opponent;
		private Dictionary<string, UnitImage> _units = new Dictionary<string, UnitImage>();
		private Dictionary<string, int> _opponentUnits;
		private mercApp.models.types.Ware _loot;
		private string _skin;
		
		private void Init () {
			_btnStartBattle.onClick.AddListener(OnStartBattle);
			_btnChangeOpponent.onClick.AddListener(OnChangeOpponent);
			
			foreach (Constants.Unit unit in Models.con.defenseUnits)
			{
				UnitImage entry = _unitContainer.AddInstance<UnitImage>(_unitPrefab);
				entry.sprite = unit.typeIcon;
				_units.Add(unit.type, entry);
			}
		}
		
		public void UpdateData ( GetDuelOpponent.Duel data ) {
			// Init runs only while no unit icons exist, so the listeners and icons are added once.
			if (_units.Count == 0) {
				Init();
			}
		
			_opponent = data.opponent;
			_opponentUnits = data.units;
			_loot = data.wares;
			_skin = data.skin;
			UpdateView();
		}
		
		private void UpdateView () {
			// Total units across all types, e.g. {a: 3, b: 0} shows 3, with a marked available and
			// b not.
			int unitSum = _opponentUnits.Sum(u => u.Value);
			_txtUnitNum.text = unitSum.ToString();

			_txtOpponentName.text = _opponent.name;
			
			foreach (Constants.Unit unit in Models.con.defenseUnits)
			{
				if ( _opponentUnits.ContainsKey(unit.type) && _opponentUnits[unit.type] > 0 )
				{
					_units[unit.type].SetAvailability(true);
				}
				else
				{
					_units[unit.type].SetAvailability(false);
				}
			}

			// With no loot, the previous resource values stay on screen.
			if (_loot != null) {
				_food.SetValue( _loot.food );
				_fuel.SetValue( _loot.fuel );
				_ammo.SetValue( _loot.ammo );
				_buildingMat.SetValue( _loot.buildingMat );
			}

			_opponentLogo.SetData(_opponent, true);
		}
		
		public void OnStartBattle ()
		{
			battleController.ShowBattleStart( new BattleTargetModel ( PVP_SECTOR_ID, _opponent, _opponentUnits, _skin ) );
			Close();
		}

		public void OnChangeOpponent () {
			// The cost is a ware holding the town's fuel production figure; if the town lacks it,
			// an error names that amount and no dialog is shown.
			if ( !Models.town.HasSufficientWares( new mercApp.models.types.Ware(0, 0, Models.town.production.fuel, 0) ) ) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("pvp.changeOpponentNoFunds", "num", Models.town.production.fuel));
				return;
			}

			Dialog.Show(Models.i18n.Get("map.change.title"), Models.i18n.Get("pvp.change.text", "num", Models.town.production.fuel), Models.i18n.Get("yes"), dialog => {
				dialog.SlideOut();
				
				new ChangeDuelOpponent().Run( result => {
					UpdateData (result.duel);
				});
			}, Models.i18n.Get("no"));
		}

		public override string GetTitle ()
		{
			return Models.i18n.Get("duelTitle");
		}
	}
}
