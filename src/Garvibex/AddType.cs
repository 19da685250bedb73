namespace Garvibex
{
  public enum AddType
  {
    None,
    Move,
    Time,
  }
}
