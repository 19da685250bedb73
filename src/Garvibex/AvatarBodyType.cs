namespace Garvibex
{
  /// <summary>
  /// AvatarController passes a value's name to a child lookup, so a value's name must match its
  /// mount child's name.
  /// </summary>
  public enum AvatarBodyType
  {
  }
}
