// Stand-in for the AppLovin ads SDK (rewarded interstitials). No ad is shown: a loaded ad is ready at once, and
// showing it reports it watched to the end. Events reach the game as the SDK's do, as a message
// "onAppLovinEventReceived(event)" sent to the GameObject named by SetUnityAdListener, one frame later.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    private const string ListenerMethod = "onAppLovinEventReceived";

    private static string s_Listener;
    private static bool s_Ready;
    private static readonly Queue<string> s_Events = new Queue<string>();
    private static AppLovinDriver s_Driver;

    public static void InitializeSdk()
    {
        Debug.Log("[AppLovin] SDK initialised");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        s_Listener = gameObjectName;
    }

    public static void LoadRewardedInterstitial()
    {
        s_Ready = true;
        Post("LOADEDREWARDED");
    }

    public static bool IsIncentInterstitialReady()
    {
        return s_Ready;
    }

    public static void ShowRewardedInterstitial()
    {
        if (!s_Ready)
        {
            Debug.LogWarning("[AppLovin] no rewarded ad is loaded");
            return;
        }
        s_Ready = false;
        // Watched to the end: the reward (revenue 0, no currency named), then the ad closes.
        Post("REWARDAPPROVEDINFO|0|");
        Post("HIDDENREWARDED");
    }

    private static void Post(string ev)
    {
        if (s_Driver == null)
        {
            // No driver yet, or the host destroyed it with everything else: what was queued is for a world that is gone.
            s_Events.Clear();
            GameObject host = new GameObject("[AppLovin]");
            Object.DontDestroyOnLoad(host);
            s_Driver = host.AddComponent<AppLovinDriver>();
        }
        s_Events.Enqueue(ev);
    }

    // Sends the queued events to the listener (called by the driver each frame).
    internal static void Deliver()
    {
        int count = s_Events.Count;
        for (int i = 0; i < count; i++)
        {
            string ev = s_Events.Dequeue();
            GameObject listener = string.IsNullOrEmpty(s_Listener) ? null : GameObject.Find(s_Listener);
            if (listener == null)
            {
                Debug.LogWarning("[AppLovin] no listener object \"" + s_Listener + "\" for " + ev);
                continue;
            }
            listener.SendMessage(ListenerMethod, ev);
        }
    }
}

// The hidden component that hands AppLovin's events to the game on the frame after they happen.
internal class AppLovinDriver : MonoBehaviour
{
    private void Update()
    {
        AppLovin.Deliver();
    }
}
