/*
 * Four named block kinds, each pinned to an explicit integer value.
 */
namespace Garvibex
{
  public enum BlockHeadType
  {
    Cube = 14,
    PanBlock = 16,
    SpecialBlock = 20,
    BuffBlock = 70,
  }
}
