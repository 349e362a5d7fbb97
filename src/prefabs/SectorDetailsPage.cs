/*
 * Shows one map sector's defenders and loot, and lets the player start a battle or pay to switch
 * opponents. Awake builds one UnitImage per configured defense unit type, keyed by type. SetData
 * picks the sector, and OnEnable subscribes to group changes for the group sector ID or to map
 * changes otherwise. So SetData must run before the page is enabled and must not change while it
 * is, or OnDisable unsubscribes the wrong event. Each change event reloads the sector and loot and
 * redraws the page.
 */
using System.Linq;
using System.Collections.Generic;
using scene.ui;
using mercApp.core.actions;
using mercApp.core;
using mercApp.models.profiles;
using battle;
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;
using static mercApp.models.Constants;
using static mercApp.models.Map;
using mercApp.models.types;


namespace prefabs
{
  public class SectorDetailsPage : Page
  {
    public ResourceEntity _food;
    public ResourceEntity _buildingMat;
    public ResourceEntity _fuel;
    public ResourceEntity _ammo;

    public Button _btnStartBattle;
    public Button _btnChangeOpponent;
    public GameObject _btnChangeOpponentDisabled;

    public Text _txtUnitNum;
    public GameObject _unitContainer;
    public GameObject _unitPrefab;

    public BattleController battleController;

    private int _sectorID;
    private Sector _sector;
    private Ware _loot;

    /// <summary>
    /// Keyed by unit type; Dictionary.Add throws if the configuration lists a type twice.
    /// </summary>
    private Dictionary<string, UnitImage> _units = new Dictionary<string, UnitImage>();

    private void Awake()
    {
      _btnStartBattle.onClick.AddListener(OnStartBattle);
      _btnChangeOpponent.onClick.AddListener(OnChangeOpponent);

      foreach (Unit conUnit in Models.con.defenseUnits)
      {
        UnitImage unit = _unitContainer.AddInstance<UnitImage>(_unitPrefab);
        unit.sprite = conUnit.typeIcon;
        _units.Add(conUnit.type, unit);
      }
    }

    public void SetData(int sectorID)
    {
      _sectorID = sectorID;
    }

    void OnEnable()
    {
      // Nothing is loaded here, so the page shows data only after the first change event arrives.
      if (_sectorID == Group.SECTOR_ID)
      {
        ChangeEventSource<Group>.Changed += OnGroupChanged;
      }
      else
      {
        ChangeEventSource<Map>.Changed += OnMapChanged;
      }
    }

    void OnDisable()
    {
      if (_sectorID == Group.SECTOR_ID)
      {
        ChangeEventSource<Group>.Changed -= OnGroupChanged;
      }
      else
      {
        ChangeEventSource<Map>.Changed -= OnMapChanged;
      }
    }

    public void OnGroupChanged(object sender, ChangedArgs<Group> args)
    {
      // A null new group is ignored, and the last drawn values stay on screen.
      if (args.Now == null)
      {
        return;
      }
      UpdateGroupData();
    }

    public void OnMapChanged(object sender, ChangedArgs<Map> args)
    {
      UpdateMapData();
    }

    private void UpdateGroupData()
    {
      // The group sector's data comes from the group's own map rather than from Models.map.
      _sector = Models.group.groupMap.ToSector();
      _loot = Models.group.groupMap.GetLoot();
      UpdateView();
    }

    private void UpdateMapData()
    {
      _sector = Models.map.sectors[_sectorID];
      _loot = Models.map.GetSectorLoot(_sectorID);
      UpdateView();
    }
      
    /// <summary>
    /// Either part may be null, and that part is then skipped, keeping what was shown before.
    /// </summary>
    private void UpdateView()
    {
      if (_sector != null)
      {
        // Update units
        int unitNum = _sector.units.Sum(u => u.Value);
        _txtUnitNum.text = unitNum.ToString();

        // Update Change opponent state
        bool mayChange = _sector.MaySwitchOpponent();
        _btnChangeOpponent.interactable = mayChange;
        _btnChangeOpponentDisabled.SetActive(!mayChange);

        // Update available units
        foreach (Unit conUnit in Models.con.defenseUnits)
        {
          // A type missing from the sector, or with a count of 0, is dimmed; _units holds every
          // configured type because Awake added each one.
          if (_sector.units.ContainsKey(conUnit.type) && _sector.units[conUnit.type] > 0)
          {
            _units[conUnit.type].SetAvailability(true);
          }
          else
          {
            _units[conUnit.type].SetAvailability(false);
          }
        }
      }

      if (_loot != null)
      {
        _food.SetValue(_loot.food);
        _fuel.SetValue(_loot.fuel);
        _ammo.SetValue(_loot.ammo);
        _buildingMat.SetValue(_loot.buildingMat);
      }
    }

    public void OnStartBattle()
    {
      // Closes this page right after handing the sector ID and unit counts to the battle
      // controller.
      battleController.ShowBattleStart(new BattleTargetModel(_sector.sectorID, new mercApp.models.profiles.NpcProfile(), _sector.units, "LPH"));
      Close();
    }

    public void OnChangeOpponent()
    {
      // Coins are checked twice: first through the user's own check, then inside the confirm
      // callback, where a balance below the cost opens the coin shop instead of sending a request.
      if (!Models.user.CanChangePvEOpponent())
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("map.changeOpponentNoFunds", "num", Models.con.game.sectorChangeCoins));
        return;
      }

      Dialog.Show(
        Models.i18n.Get("map.change.title"),
        Models.i18n.Get("map.change.text", "coins", Models.con.game.sectorChangeCoins),
        Models.i18n.Get("yes"),
        delegate(Dialog dialog) {
          dialog.SlideOut();
          if (Models.user.coin < Models.con.game.sectorChangeCoins)
          {
            UiController.overlay.shop.ShowPage("shop_coins");
          }
          else
          {
            // The group sector uses its own request with no ID; other sectors pass _sectorID.
            if (_sector.sectorID == Group.SECTOR_ID)
            {
              new ChangeGroupOpponent().Run(null);
            }
            else
            {
              new ChangeOpponent(_sectorID).Run(null);
            }
          }
        },
        Models.i18n.Get("no")
      );
    }

    public override string GetTitle()
    {
      return _sectorID == Group.SECTOR_ID ? Models.i18n.Get("groupSectorTitle") : Models.i18n.Get("liberateSectorTitle");
    }

  }
}
