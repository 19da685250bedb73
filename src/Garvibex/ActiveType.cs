namespace Garvibex
{
  public enum ActiveType
  {
    None,
    DailyTask,
    Sign,
    SevenDayReward,
    SpeLoginReward,
    OneRMBBuy,
    SixRMBBuy,
    Recharge,
    DisCount,
    CallDisCount,
    DoubleDrop,
    Slot,
    WeekBattle,
    RandomBoss,
  }
}
