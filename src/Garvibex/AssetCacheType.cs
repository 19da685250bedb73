namespace Garvibex
{
  public enum AssetCacheType
  {
    NotCache,
    CacheInScene,
    CacheAll,
  }
}
