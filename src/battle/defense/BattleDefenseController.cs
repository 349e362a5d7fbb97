/*
 * Lets the player assign defense unit types and amounts to the own side's positions, tallies the
 * assigned units against the total, and saves the layout to the town. _assignments, keyed by
 * position number, is the shared state: SetUnitToPosition fills it, RemoveAssignment drops
 * entries, UpdateUiComponents sums it, and OnSaveButtonClicked sends it. When the UI initializes,
 * the positions are built from config and saved assignments are restored. A tap in Update raycasts
 * to a position, which opens the unit page, and that page submits back through OnUnitPageSubmit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using scene.audio;
using mercApp.core;
using prefabs;

namespace battle.defense
{
  public class BattleDefenseController : MonoBehaviour
  {
    /// <summary>
    /// This is the maximum length of the tap ray, in world units.
    /// </summary>
    private const float MAX_RAYCAST_DISTANCE = 100f;

    // assigend inside the editor
    public BattlePartyOverlayController ownNamePlate;

    public Button saveButton;
    public GameObject saveStateImage;

    public BoosterController booster;

    public Camera worldCamera;

    public GameObject positionContainer;
    public GameObject defencePositionPrefab;
    public GameObject[] unitPrefabs;

    public AUnitUi unitUiPrefab;

    private Vector2 _touchStartPos;
    /// <summary>
    /// These instances are kept so that InitPositions can destroy them before building the
    /// positions again.
    /// </summary>
    private List<DefensePositionController> _defencePositions =
      new List<DefensePositionController>();

    // position and unit model
    private Dictionary<int, PositionUnitModel> _assignments;

    private void OnEnable()
    {
      // A new dictionary is created on every enable, so assignments from an earlier activation are
      // dropped here.
      _assignments = new Dictionary<int, PositionUnitModel>();

      // screen change event
      UiController.InitializedEvent += () =>
      {
        UiController.headUpDisplay.Show(HeadUpDisplayController.View.DEFENCE);
        // The save button stays hidden until UpdateUiComponents finds at least one assigned unit.
        saveButton.gameObject.SetActive(false);
        saveStateImage.SetActive(false);
        InitPositions();
        UpdateUiComponents();
        
        SoundController.PlaySound(Sound.VOICE_INSTRUCTIONS);
      };
    }

    private void OnDisable()
    {
      UiController.headUpDisplay.Hide(HeadUpDisplayController.View.DEFENCE);
    }

    /// <summary>
    /// Initializes 6 defensive possitions and ownName plate
    /// </summary>
    private void InitPositions()
    {
      // clear
      if (_defencePositions.Count > 0)
      {
        // Earlier instances are destroyed so that repeated initialization does not stack duplicate
        // positions.
        foreach (var position in _defencePositions)
        {
          Destroy(position.gameObject);
        }
        _defencePositions.Clear();
      }

      ownNamePlate.SetData(Models.user, (int)BattlePartyType.OWN);

      // One position controller is created for each configured battle position.
      foreach (var position in Models.con.battlePositions)
      {
        var positionInstance = positionContainer.AddInstance<DefensePositionController>(defencePositionPrefab);

        positionInstance.SetData(this, BattlePartyType.OWN, position);
        _defencePositions.Add(positionInstance);

        // Restore a saved assignment for this position
        var savedAssignment = Models.town.defensePositions
          .FirstOrDefault(e => e.Value == positionInstance.con.position);
        
        // FirstOrDefault returns the default pair, with a null key and a value of 0, when nothing
        // matches, and comparing against it detects that case. The saved type must also still
        // exist in the town units; its full town count is then restored.
        if (!savedAssignment.Equals(default(KeyValuePair<string, int>)) &&
            (Models.town.units.ContainsKey(savedAssignment.Key)))
        {
          SetUnitToPosition(positionInstance, savedAssignment.Key, 
            Models.town.units[savedAssignment.Key]);
        }
      }
    }

    private void UpdateUiComponents()
    {
      // How many units are assigned + To be assigned
      var assignedUnits = _assignments.Sum(e => e.Value.unit.amount);
      // Worked example: with 50 defense units in total and 30 assigned, the plate shows a start of
      // 50, losses of 30 and a current of 20.
      var totalUnits = UnitClass.DEFENSE.GetUnitCount();

      ownNamePlate.start.text = totalUnits.ToString();
      ownNamePlate.losses.text = assignedUnits.ToString();
      ownNamePlate.current.text = (totalUnits - assignedUnits).ToString();

      // Once shown, the button is never hidden here, even if the assignments drop back to zero;
      // OnSaveButtonClicked guards against an empty save.
      if (assignedUnits > 0)
      {
        saveButton.gameObject.SetActive(true);
      }
    }

    public void OpenBattleDefenceUnitPage(DefensePositionController position)
    {
      // this user don't have any units, in his arsenal
      if (UnitClass.DEFENSE.GetUnitCount() <= 0)
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNoDefenseUnits"));
        return;
      }
      
      // some open boolean, whether this user has something for free or not
      bool freeUnitsMaybeAvailable = (position.model != null);
      // The page opens only if this position already holds a unit, so it can be edited, or if some
      // researched type is still unassigned. Otherwise the click does nothing.
      foreach (var unit in Models.con.defenseUnits)
      {
        if (!isTypeAssigned(unit.type) && unit.IsResearched())
        {
          freeUnitsMaybeAvailable = true;
        }
      }

      if (!freeUnitsMaybeAvailable)
      {
        return;
      }

      var assignedUnits = _assignments.Sum(e => e.Value.unit.amount);
      // maxUnits is the number of units still free; for example, 50 total minus 30 assigned gives
      // 20. An occupied position still opens the page when this value is 0.
      var maxUnits = (UnitClass.DEFENSE.GetUnitCount() - assignedUnits);

      if (maxUnits <= 0 && position.model == null)
      {
        // this user don't have any units, in his arsenal
        return;        
      }
      
      Window.Show<BattleDefenseUnitPage>("battleDefenseUnit", page =>
      {
        page.SetData(this, position, maxUnits);
      });
    }

    /// <summary>
    /// Removes previous unit from provided position if any was
    /// </summary>
    private void RemoveAssignment(DefensePositionController position)
    {
      // The unit is removed first, which clears the position's model, and then the entry is
      // dropped and the tally refreshed.
      position.RemoveUnit();
      _assignments.Remove(position.con.position);
      UpdateUiComponents();
    }
    
    /// <summary>
    /// Event coming from defence page, show submit the unit amount for selected type to position
    /// </summary>
    public void OnUnitPageSubmit(DefensePositionController position, string unitType, int value)
    {
      SetUnitToPosition(position, unitType, value);
      UpdateUiComponents();
    }

    /// <summary>
    /// A value of 0 removes an existing assignment. The same type only updates the amount in place,
    /// without respawning the unit. A different type removes the old unit and falls through so a
    /// new one is created. On an empty position, a value of 0 still creates a unit with an amount
    /// of 0.
    /// </summary>
    private void SetUnitToPosition(DefensePositionController position, string unitType, int value)
    {
      saveStateImage.SetActive(false);
      
      var positionValue = position.con.position;
      if (_assignments.ContainsKey(positionValue))
      {
        var assignment = _assignments[positionValue];
        
        if (value == 0)
        {
          RemoveAssignment(position);
          return;
        }
        
        if (assignment.unit.type == unitType)
        {
          // simple change of number
          assignment.unit.amount = value;
        }
        else
        {
          RemoveAssignment(position);
        }
      }

      // This is checked again because the branch above may just have removed the entry.
      if (!_assignments.ContainsKey(positionValue))
      {
        var battleUnit = new BattleUnitModel(BattlePartyType.OWN, unitType, value);
        _assignments.Add(positionValue, (new PositionUnitModel(positionValue, battleUnit)));
        
        // The prefab index follows the order of the defenseUnits config, so unitPrefabs must be
        // listed in that same order.
        var unitPrefabIndex = Models.con.defenseUnits.FindIndex(e => e.type == unitType);
        var unitController = position.SetUnit(unitPrefabs[unitPrefabIndex], battleUnit, true);
        unitController.RotateUiToCamera(worldCamera);
        unitController.SetSkin(Models.user.currentSkin);
        // The as-cast yields null when the prefab's component is a different AUnitUi subtype.
        var ui = unitController.SetDisplayUi(unitUiPrefab) as BattleDefenseUnitUi;

        if (ui == null)
        {
          Debug.LogError("unit ui is not type of BattleDefenseUnitUi");
          return;
        }

        ui.SetData(battleUnit, UnitClass.DEFENSE.GetUnitCount());
      }
    }

    /// <summary>
    /// On save button from the scene clicked
    /// </summary>
    public void OnSaveButtonClicked()
    {
      // There is nothing to save while no position is assigned.
      if (_assignments.Count() == 0)
      {
        return;
      }
      
      var activeBooster = booster.GetActiveBooster();

      // Both dictionaries are keyed by unit type, one mapping type to amount and the other mapping
      // type to position number. ToDictionary throws ArgumentException if a type appears at two
      // positions.
      new SetTownDefense(_assignments.ToDictionary(e => e.Value.unit.type, e => e.Value.unit.amount),
        _assignments.ToDictionary(e => e.Value.unit.type, e => e.Key), activeBooster).Run(e =>
        {
          // The saved indicator shows only on success, and SetUnitToPosition hides it again at the
          // next change.
          saveStateImage.SetActive(true);
          SoundController.PlaySound(Sound.VOICE_READY);
        });
    }

    /// <summary>
    /// Tracks touches and handles clicks on position colliders
    /// </summary>
    private void Update()
    {
      // The start point is recorded when the touch begins; later frames measure distance from it.
      if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
      {
        _touchStartPos = Input.GetTouch(0).position;
      }
      else if (Utilities.IsNonUIClick() &&
          Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100)
      {
        // The touch counts as a tap only if it ends within 100 pixels of its start point; for
        // example, a drag of 150 pixels is ignored.
        ProcessTouch(Input.GetTouch(0).position);
      }
    }
    
    // Casts a ray from the touch point and opens the unit page of a hit position
    private void ProcessTouch(Vector2 pos)
    {
      Ray ray = Camera.main.ScreenPointToRay(pos);
      RaycastHit hit;
      if (Physics.Raycast(ray, out hit, MAX_RAYCAST_DISTANCE))
      {
        // Only a collider named "Hexa" counts as a hit, and a DefensePositionController must exist
        // on it or one of its parents.
        if (hit.transform.name == "Hexa")
        {
          hit.transform.GetComponentInParent<DefensePositionController>().OnClick();
        }
      }
    }

    public bool isTypeAssigned(string unitType)
    {
      return _assignments.Any(e => e.Value.unit.type == unitType);
    }
  }
}
