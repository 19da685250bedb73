/*
 * Keeps a game clock as a seconds timestamp string. The clock is built from a stored base stamp
 * plus device uptime plus Unity's realtimeSinceStartup. InitLocalTime sets the base from the local
 * clock, and SetServerTime later replaces it from a server stamp. GetTimeNow and the GetLeftTime
 * overloads read that clock through GetTimeNowStamp and GetTime. HadServerTime asks the server for
 * time until SetServerTime has run, and resuming the app re-reads device uptime.
 */
using UnityEngine;
using System;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex.UI;

namespace Garvibex { 
	public class TimeManager : Singleton<TimeManager>
	{	
        private ObscuredBool m_HadServerTime = false;

        private ObscuredDouble m_LocalTimeStamp = 0;

        private ObscuredFloat m_LocalTimeOffset = 0;

        private ObscuredDouble m_DeviceRunTime = 0;

        private ObscuredDouble m_DebugTime = 0;

        public ObscuredDouble DebugTime
        {
            get
            {
                return m_DebugTime;
            }
            set
            {
                m_DebugTime = value;
            }
        }

        /// <summary>
        /// On resume, but only once the game has finished init, the uptime and offset are
        /// refreshed. HadServerTime then sends another server time request if none has arrived yet.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if(!paused && Singleton<GameManager>.Instance.InitOk)
            {
                Singleton<TimeManager>.Instance.RefreshDeviceRunTime();
                HadServerTime();
            }
        }

        #region Time Tool
        public string GetTimeStamp(DateTime time,bool bflag = true)
		{
            // No time zone conversion is done, so a local DateTime yields a local-clock stamp. For
            // example, 1970-01-02 00:00 gives "86400" in seconds or "86400000" in milliseconds.
            TimeSpan timespan = (time - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            string timestamp = string.Empty;
            if (bflag)
            {
                timestamp = Convert.ToInt64(timespan.TotalSeconds).ToString();
            }
            else
            {
                timestamp = Convert.ToInt64(timespan.TotalMilliseconds).ToString();
            }
            return timestamp;
		}

		public DateTime GetTime(string timeStamp)
		{
            DateTime zeroTime = new System.DateTime(1970, 1, 1);
			try
			{
                // Appending seven zeros turns seconds into 100 ns ticks, so "60" becomes 600000000
                // ticks, which is 60 seconds. A fractional or non-numeric stamp throws, and the
                // error is logged and the epoch returned.
                long lTime = long.Parse(timeStamp + "0000000");
				TimeSpan toNow = new TimeSpan(lTime);
				zeroTime = zeroTime.Add(toNow);
			}
			catch (Exception e)
			{
				Debug.LogError(string.Format("TimeStamp:{0},GetTimeError:{1}",timeStamp,e));
			}
			return zeroTime;
		}

		public TimeSpan GetLeftTime(string timeStamp)
		{
            // The result is negative once the stamp lies in the past.
            TimeSpan timespan = GetTime(timeStamp) - GetTimeNow();
			return timespan;
		}

        public TimeSpan GetLeftTime(DateTime datatime)
        {
            // Going through a seconds stamp rounds the DateTime to whole seconds before
            // subtracting.
            TimeSpan timespan = GetTime(GetTimeStamp(datatime)) - GetTimeNow();
            return timespan;
        }

        public TimeSpan GetLeftTime(DateTime startDatatime,DateTime endDatatime)
        {
            TimeSpan timespan = endDatatime - startDatatime;
            return timespan;
        }
        #endregion

        #region Get Now Time
        /// <summary>
        /// Gets the now time stamp.
        /// </summary>
        public DateTime GetTimeNow()
		{
			DateTime timeNow = new DateTime();
            timeNow = GetTime(GetTimeNowStamp());
            return timeNow;
		}

		public string GetTimeNowStamp()
		{
			string timestamp = string.Empty;
			double time = 0;
			// For example, with a base of 1000, a stored uptime of 50, realtimeSinceStartup at 130
			// and an offset of 100, the sum is 1000+50+130−100 = 1080, which is truncated to
			// "1080".
			time = m_LocalTimeStamp + m_DeviceRunTime + Time.realtimeSinceStartup - m_LocalTimeOffset;
			timestamp = ((long)time).ToString();
			return timestamp;
		}
        #endregion

        #region Init

        public void SetServerTime(string TimeStamp)
		{
			// Adds 8*60*60 = 28800 seconds to the parsed server stamp, then subtracts the current
			// device uptime to get the base. double.Parse throws on a non-numeric stamp.
			double time = double.Parse(TimeStamp) + 8 * 60 * 60;
			double realTime = GetDeviceRunTime();
			double localTimeStamp = time - realTime;
            UserDataManager.Instance.UserInfoData.SetDeviceStartTime(localTimeStamp);



			m_LocalTimeStamp = localTimeStamp;
			m_LocalTimeOffset = Time.realtimeSinceStartup;
			// From here on, HadServerTime returns true and sends no more FetchServerTime requests.
			m_HadServerTime = true;
			GameUIManager.Instance.RefreshAllNewMask();
        }

		/// <summary>
		/// Every call made before SetServerTime returns false and sends a new request.
		/// </summary>
		public bool HadServerTime()
		{    
            bool bflag = false;
            if (m_HadServerTime)
			{
				bflag = true;
			}
			else
			{
				TryGetServerTime();
			}
			return bflag;
		}

		void TryGetServerTime()
		{
            FetchServerTime message = new FetchServerTime();
            NetworkManager.Instance.Send(message);
		}

		public void InitLocalTime()
		{
            string deviceStartTime = UserDataManager.Instance.UserInfoData.GetDeviceStartTime();

			double realTime = GetDeviceRunTime();
			double localTimeStamp = double.Parse(GetTimeStamp(DateTime.Now)) - realTime;
            double result = 0;
            if (string.IsNullOrEmpty(deviceStartTime))
			{
                result = localTimeStamp;
                UserDataManager.Instance.UserInfoData.SetDeviceStartTime(result);
			}
			else
			{
                double timestamp = double.Parse(deviceStartTime);
                // A stored start time is kept unless the new one is more than 60 s later. For
                // example, stored 1000 with computed 1030 keeps 1000, while computed 1070 replaces
                // it and saves it.
                if (localTimeStamp - timestamp > 60)
                {
                    result = localTimeStamp;
                    UserDataManager.Instance.UserInfoData.SetDeviceStartTime(result);
				}
				else
				{
					result = timestamp;
				}
			}

            m_LocalTimeStamp = result;
            m_DeviceRunTime = realTime;
            m_LocalTimeOffset = Time.realtimeSinceStartup;
        }

		/// <summary>
		/// The base stamp is left as it is, and only the uptime and the startup offset are
		/// re-captured.
		/// </summary>
		void RefreshDeviceRunTime()
		{
            m_DeviceRunTime = GetDeviceRunTime();
            m_LocalTimeOffset = Time.realtimeSinceStartup;
        }

		public double GetDeviceRunTime()
		{
			double realTime = 0;
            realTime = PlatFormManager.Instance.GetDeviceRunningSeconds();
			return realTime;
        }

        #endregion
    }
}
