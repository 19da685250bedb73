/*
 * Kinds of store coin gift; None, value zero, is the default.
 */
namespace Garvibex {
    public enum StoreCoinGiftType {
        None,
        Coin,
        UnLimitEnergyTime,
    }
}
