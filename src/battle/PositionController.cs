/*
 * Moves its GameObject to one of six fixed local offsets chosen by party side and position index,
 * then spawns units as its children. A spawned unit is either placed on the spot directly or sent
 * running there from a staging point. SetData must run before SetUnit, because SetUnit reads the
 * stored party type and the transform that SetData placed.
 */
using UnityEngine;
using mercApp.core;
using mercApp.models;

namespace battle
{
  /// <summary>
  /// Assigns units to position on gameObject on which this component is attached.
  /// </summary>
  public class PositionController : MonoBehaviour
  {
    private BattlePartyType _type;
    private Constants.BattlePosition _position;

    // World X, Z coordinates for default from SetData method
    // 6 positions
    public static Vector3[] ownPosition = new []
    {
      new Vector3(-0.4098047f, 0, 8.075332f),
      new Vector3(0.7771953f, 0, 8.774332f),
      new Vector3(-1.601405f, 0, 8.791332f),
      new Vector3(1.969695f, 0, 9.455332f),
      new Vector3(-2.784405f, 0, 9.499533f),
      new Vector3(3.174795f, 0, 10.10533f),
    };

    /// <summary>
    /// The X values match ownPosition, while the Z values sit near zero instead of near 8 to 10, so
    /// the two sides face each other across the field.
    /// </summary>
    public static Vector3[] opponentPosition = new []
    {
      new Vector3(-0.4098047f, 0, 0.34f),
      new Vector3(0.7771953f, 0, 1.04f),
      new Vector3(-1.601405f, 0, -0.35f),
      new Vector3(1.969695f, 0, 1.74f),
      new Vector3(-2.784405f, 0, 0.35f),
      new Vector3(3.174795f, 0, 1.04f),
    };

    public Constants.BattlePosition con
    {
      get { return _position; }
    }

    /// <summary>
    /// Sets position for this PositionController instance
    /// </summary>
    public virtual void SetData(BattlePartyType type, Constants.BattlePosition position)
    {
      _type = type;
      _position = position;

      if (_type == BattlePartyType.OWN)
      {
        // The position index is used directly as the array index, so it must be in 0..5. The value
        // is assigned as a local position, relative to the parent.
        transform.localPosition = ownPosition[_position.position];
      }
      else
      {
        transform.localPosition = opponentPosition[_position.position];
      }
    }

    /// <summary>
    /// Places a unit to this position
    /// </summary>
    public virtual UnitController SetUnit(GameObject unitPrefab, BattleUnitModel unitModel, bool runToPosition = true)
    {
      var unit = gameObject.AddInstance<UnitController>(unitPrefab);
      unit.SetData(unitModel);

      if (runToPosition)
      {
        if (_type == BattlePartyType.OWN)
        {
          // This staging point spreads units along X by their type's index in the config list; for
          // example, index 2 gives X 0.8 at Z 15. A type that is not found gives index -1, which
          // puts X at -0.4.
          var index = Models.con.battleUnits.FindIndex(e => e.type == unit.model.type);
          unit.SetWorldPosition(new Vector3(index * 0.4f, 0, 15));
        }
        else
        {
          var index = Models.con.defenseUnits.FindIndex(e => e.type == unit.model.type);
          unit.SetWorldPosition(new Vector3(index * 0.4f, 0, -8));
        }

        // The unit runs to this object's world position, which is the local offset plus the parent
        // transform.
        unit.RunToPosition(this.transform.position);
      }
      else
      {
        unit.SetWorldPosition(this.transform.position);
      }

      return unit;
    }

    /// <summary>
    /// Removes unit from this position
    /// </summary>
    public virtual void RemoveUnit()
    {
      // A UnitController must already be attached below this object; only the first one found is
      // destroyed.
      Destroy(this.gameObject.GetComponentInChildren<UnitController>().gameObject);
    }
  }
}
