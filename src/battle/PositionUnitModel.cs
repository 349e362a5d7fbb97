namespace battle
{
  /// <summary>
  /// Stores a position and BattleUnit as pair
  /// </summary>
  public class PositionUnitModel
  {
    /// <summary>
    /// Pairs a battlefield position index with the unit group placed on it; both values are fixed
    /// after construction.
    /// </summary>
    public PositionUnitModel(int position, BattleUnitModel unit)
    {
      this.position = position;
      this.unit = unit;
    }
    
    public int position { get; private set; }
    public BattleUnitModel unit { get; private set; }
  }
}
