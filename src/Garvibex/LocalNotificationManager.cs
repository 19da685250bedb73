using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// The device's local notifications. When the game pauses it schedules the reminder that the energy will be full
    /// (if pushes are on); when it resumes, what was scheduled is cancelled. There is no device here: the scheduled
    /// notifications are kept in a list and logged.
    /// </summary>
    public class LocalNotificationManager : Singleton<LocalNotificationManager>
    {
        private class LocalNotification
        {
            public string Text;
            public DateTime FireTime;
        }

        private List<LocalNotification> m_Scheduled = new List<LocalNotification>();

        public void OnGamePause()
        {
            // Clearing first keeps repeated pauses from stacking duplicate reminders, and drops
            // old ones even when pushes are now off.
            CancelAll();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            if (!user.UserInfoData.IsAppPushOpen)
            {
                return;
            }
            if ((int)user.UserCurrencyData.Energy < user.UserCurrencyData.GetMaxEnergy())
            {
                // LastAllEnergyTime is taken as the time left until full, not a clock time.
                Schedule(GameUtility.GetString(StringType.LocalNotification_EnergyRelay), EnergyManager.Instance.LastAllEnergyTime);
            }
        }

        public void OnGameResmue()
        {
            CancelAll();
        }

        private void Schedule(string text, TimeSpan delay)
        {
            LocalNotification notification = new LocalNotification();
            notification.Text = text;
            // Local clock time, so pausing at 10:00 with 30 minutes left fires at 10:30.
            notification.FireTime = DateTime.Now + delay;
            m_Scheduled.Add(notification);
            GameDebug.Log("LocalNotification scheduled at " + notification.FireTime + ": " + text);
        }

        private void CancelAll()
        {
            // An empty list is a no-op and logs nothing.
            if (m_Scheduled.Count > 0)
            {
                GameDebug.Log("LocalNotification cancel " + m_Scheduled.Count);
                m_Scheduled.Clear();
            }
        }
    }
}
