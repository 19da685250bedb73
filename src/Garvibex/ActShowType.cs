namespace Garvibex
{
  public enum ActShowType
  {
    AlwaysShow,
    OnlyShowInOpen,
  }
}
