namespace Garvibex
{
  public enum BattleItemType
  {
    None,
    AddMove,
  }
}
