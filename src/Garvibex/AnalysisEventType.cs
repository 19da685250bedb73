namespace Garvibex
{
  public enum AnalysisEventType
  {
    Base,
    Normal,
    Purchase,
    Reward,
  }
}
