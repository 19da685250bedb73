namespace Garvibex
{
  /// <summary>
  /// Two modes, valued by declaration order: Awlays is 0 and NotHurt is 1.
  /// </summary>
  public enum AutoMoveType
  {
    Awlays,
    NotHurt,
  }
}
