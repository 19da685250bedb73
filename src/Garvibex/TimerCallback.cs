/*
 * Void callback delegates that take zero to four typed arguments and share one name across generic
 * arities.
 */
namespace Garvibex {
    public delegate void TimerCallback();
    public delegate void TimerCallback<T>(T arg);
    public delegate void TimerCallback<T1, T2>(T1 arg1, T2 arg2);
    public delegate void TimerCallback<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void TimerCallback<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}
