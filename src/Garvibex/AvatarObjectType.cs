namespace Garvibex
{
  /// <summary>
  /// With no members declared, only the default value 0 exists for this type.
  /// </summary>
  public enum AvatarObjectType
  {
  }
}
