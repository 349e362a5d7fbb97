using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using battle.defense;
using mercApp.core.actions;
using mercApp.models;
using scene;
using scene.ui;
using scene.audio;
using mercApp.core;
using prefabs;

namespace battle.start
{
  /// <summary>
  /// The attack set-up: own battle units are placed on the start positions, boosters are chosen,
  /// and the start button sends the battle, whose result is then played.
  /// </summary>
  public class BattleStartController : MonoBehaviour
  {
    /// <summary>
    /// Touch rays further than this from the camera hit nothing.
    /// </summary>
    private const float MAX_RAYCAST_DISTANCE = 100f;

    // assigend inside the editor
    public BattlePartyOverlayController ownNamePlate;
    public BattlePartyOverlayController opponentNamePlate;

    public Button startButton;

    public BoosterController booster;

    public Camera worldCamera;

    public GameObject positionContainer;
    public GameObject startPositionPrefab;
    // in the order of Models.con.battleUnits
    public GameObject[] unitPrefabs;

    public AUnitUi unitUiPrefab;

    private Vector2 _touchStartPos;
    private List<StartPositionController> _startPositions = new List<StartPositionController>();

    // position and unit model
    private Dictionary<int, PositionUnitModel> _assignments = new Dictionary<int, PositionUnitModel>();

    private BattleTargetModel _target;

    private void OnEnable()
    {
      UiController.InitializedEvent += () => UiController.headUpDisplay.Show(HeadUpDisplayController.View.START);
    }

    private void OnDisable()
    {
      UiController.headUpDisplay.Hide(HeadUpDisplayController.View.START);
    }

    /// <summary>
    /// Starts a new set-up against the target; earlier placements are dropped.
    /// </summary>
    public void SetData(BattleTargetModel target)
    {
      _target = target;
      _assignments = new Dictionary<int, PositionUnitModel>();

      InitPositions();
      // The opponent's plate shows the target's unit total.
      opponentNamePlate.SetData(target.profile, target.units.Sum(e => e.Value));
      UpdateUiComponents();

      SoundController.PlaySound(Sound.VOICE_INSTRUCTIONS);
    }

    private void InitPositions()
    {
      foreach (var position in _startPositions)
      {
        Destroy(position.gameObject);
      }
      _startPositions.Clear();

      ownNamePlate.SetData(Models.user, UnitClass.BATTLE.GetUnitCount());

      foreach (var position in Models.con.battlePositions)
      {
        var positionInstance = positionContainer.AddInstance<StartPositionController>(startPositionPrefab);

        positionInstance.SetData(this, BattlePartyType.OWN, position);
        _startPositions.Add(positionInstance);
      }
    }

    private void UpdateUiComponents()
    {
      // Name plate reuses its start/losses/current fields for total, assigned and remaining units.
      var assignedUnits = _assignments.Sum(e => e.Value.unit.amount);
      var totalUnits = UnitClass.BATTLE.GetUnitCount();

      ownNamePlate.start.text = totalUnits.ToString();
      ownNamePlate.losses.text = assignedUnits.ToString();
      ownNamePlate.current.text = (totalUnits - assignedUnits).ToString();

      startButton.gameObject.SetActive(assignedUnits > 0);
    }

    public void OpenBattleStartUnitPage(StartPositionController position)
    {
      if (UnitClass.BATTLE.GetUnitCount() <= 0)
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNoBattleUnits"));
        return;
      }

      var assignedUnits = _assignments.Sum(e => e.Value.unit.amount);
      // The limit given to the page is the stock that no position holds yet.
      var maxUnits = UnitClass.BATTLE.GetUnitCount() - assignedUnits;

      if (maxUnits <= 0 && position.model == null)
      {
        return;
      }

      Window.Show<BattleStartUnitPage>("battleStartUnit", page =>
      {
        page.SetData(this, position, maxUnits);
      });
    }

    private void RemoveAssignment(StartPositionController position)
    {
      position.RemoveUnit();
      _assignments.Remove(position.con.position);
    }

    /// <summary>
    /// Event coming from the unit page: the amount of the type for the position, 0 clears it
    /// </summary>
    public void OnUnitPageSubmit(StartPositionController position, string unitType, int value)
    {
      var positionValue = position.con.position;
      if (_assignments.ContainsKey(positionValue))
      {
        var assignment = _assignments[positionValue];

        if (value > 0 && assignment.unit.type == unitType)
        {
          // simple change of number
          assignment.unit.amount = value;
        }
        else
        {
          RemoveAssignment(position);
        }
      }

      if (value > 0 && !_assignments.ContainsKey(positionValue))
      {
        var battleUnit = new BattleUnitModel(BattlePartyType.OWN, unitType, value);
        _assignments.Add(positionValue, new PositionUnitModel(positionValue, battleUnit));

        var unitPrefabIndex = Models.con.battleUnits.FindIndex(e => e.type == unitType);
        var unitController = position.SetUnit(unitPrefabs[unitPrefabIndex], battleUnit, true);
        unitController.RotateUiToCamera(worldCamera);
        unitController.SetSkin(Models.user.currentSkin);
        var ui = (BattleDefenseUnitUi) unitController.SetDisplayUi(unitUiPrefab);
        ui.SetData(battleUnit, UnitClass.BATTLE.GetUnitCount());
      }

      UpdateUiComponents();
    }

    /// <summary>
    /// On start button from the scene clicked
    /// </summary>
    public void OnStartButtonClicked()
    {
      if (_assignments.Count == 0)
      {
        return;
      }

      new StartBattle(_target.sectorID,
        _assignments.ToDictionary(e => e.Value.unit.type, e => e.Value.unit.amount),
        _assignments.ToDictionary(e => e.Value.unit.type, e => e.Key),
        booster.GetActiveBooster()).Run(result =>
        {
          SoundController.PlaySound(Sound.VOICE_YES);
          GameController.instance.GetBattleController().ShowBattlePlay(result, BattleReturnFlag.RETURN_TO_MAP);
        });
    }

    /// <summary>
    /// Tracks touches and handles clicks on position colliders
    /// </summary>
    private void Update()
    {
      if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
      {
        _touchStartPos = Input.GetTouch(0).position;
      }
      else if (Utilities.IsNonUIClick() &&
          Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100)
      {
        ProcessTouch(Input.GetTouch(0).position);
      }
    }

    private void ProcessTouch(Vector2 pos)
    {
      Ray ray = Camera.main.ScreenPointToRay(pos);
      RaycastHit hit;
      if (Physics.Raycast(ray, out hit, MAX_RAYCAST_DISTANCE))
      {
        if (hit.transform.name == "Hexa")
        {
          hit.transform.GetComponentInParent<StartPositionController>().OnClick();
        }
      }
    }

    public bool isTypeAssigned(string unitType)
    {
      return _assignments.Any(e => e.Value.unit.type == unitType);
    }
  }
}
