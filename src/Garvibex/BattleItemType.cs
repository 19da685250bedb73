namespace Garvibex
{
  public enum BattleItemType
  {
    /// <summary>
    /// Zero, the default value, meaning no battle item.
    /// </summary>
    None,
    // The battle items are items: the value is the item's id (AddMovePanel counts and buys it by this id).
    AddMove = 90016,
  }
}
