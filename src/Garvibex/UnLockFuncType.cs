/*
 * Kinds of unlockable function; None, value zero, is the default.
 */
namespace Garvibex {
    public enum UnLockFuncType {
        None,
        Equip,
        LvUp,
        CharStore,
        Store,
        Clothes,
        Divination,
        Wanted,
        WeekBattle,
    }
}
