namespace Garvibex
{
  /// <summary>
  /// Places an asset can be saved under. Members are used with their spelling as written.
  /// </summary>
  public enum AssetSaveFolder
  {
    resources,
    sandBox,
    streamingAssets,
    buildinconfig,
  }
}
