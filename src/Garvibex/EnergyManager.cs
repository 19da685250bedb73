/*
 * Regenerates energy one point every ReplyEnergyTime seconds while the player is below maximum
 * energy. Update drives a countdown in m_LastTimer, and each time it reaches zero TimerEnd adds a
 * point. CheckSavedTime runs from Init and OnGameResume. It credits the whole points owed for the
 * time since the saved reply timestamp and seeds the countdown with the seconds left in the
 * current period. CheckNeedStartTimer is shared by Update and the LastTimer getter: it starts a
 * full period when energy is below maximum and zeroes the timer at maximum. Nothing counts down
 * until Init has set m_Init.
 */
using System;
using PelviRio;
using UnityEngine;
using Garvibex;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Garvibex.Battle;


namespace Garvibex
{
    /// <summary>
    /// 体力管理
    /// </summary>
	public class EnergyManager : PelviRio.Singleton<EnergyManager>
    {

    
        /// <summary>
        /// 计时器是否开启
        /// </summary>
        /// <value><c>true</c> if this instance is start timer; otherwise, <c>false</c>.</value>
        public bool IsStartTimer
        {
            get
            {
                return m_StartTimer;
            }
        }

        /// <summary>
        /// 计时器是否开启
        /// </summary>
        bool m_StartTimer;

        /// <summary>
        /// 当前计时器剩余的秒数
        /// </summary>
        public float LastTimer
        {
            get
            {
                if (m_Init)
                {
                    CheckNeedStartTimer();
                }
                return m_LastTimer;
            }
        }


        /// <summary>
        /// 最后的计时器时间
        /// </summary>
        float m_LastTimer;

        /// <summary>
        /// The m init.
        /// </summary>
		bool m_Init;

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Init()
        {
            m_Init = true;
			m_StartTimer = false;
            CheckSavedTime();

        }

        void Update()
        {
            if (m_Init)
            {
                CheckNeedStartTimer();

                if (m_StartTimer)
                {
                    m_LastTimer -= Time.deltaTime;
                    if (m_LastTimer <= 0)
                    {
                        m_LastTimer = 0;
                        m_StartTimer = false;
                        TimerEnd();
                    }

                }
            }
        }

        /// <summary>
        /// The game resume.
        /// </summary>
        public void OnGameResume()
        {
            //确认玩家数据已经初始化的前提下进行判断
            if (UserDataManager.Instance.InitOk && UserDataManager.Instance.UserInfoData!=null)
            {
                CheckSavedTime(); 
            }
        }


        /// <summary>
        /// 当离开游戏再回来，如果离开秒数超过体力回复时间 则自动增加相应体力，如果在回复中，且已恢复完成 则设置离开游戏之前剩余回复时间
        /// </summary>
        void CheckSavedTime()
        {
            if (!string.IsNullOrEmpty(UserDataManager.Instance.UserInfoData.OnEnergyReplyTime)&&!EnergyMax())
            {
                
                //根据离开游戏的时间  自动增加 体力。
                TimeSpan difftime = TimeManager.Instance.GetLeftTime(UserDataManager.Instance.UserInfoData.OnEnergyReplyTime);
                GameDebug.Log("checksavetime:" + difftime + "replysec:" + UserDataManager.Instance.UserInfoData.OnEnergyLastReplySec);
                double diffTimerSec = difftime.TotalSeconds;

                int circlssec = GameConfigDataManager.Instance.ReplyEnergyTime;
                if (diffTimerSec < 0)
                {
                    //取反 
                    diffTimerSec *= -1;

                    //总共计算出来的时间加上已修养的时间
                    diffTimerSec = diffTimerSec + (circlssec - UserDataManager.Instance.UserInfoData.OnEnergyLastReplySec);

                    bool addflag = false;

                    //当前体力
                    int curenergy = (int)(UserDataManager.Instance.UserCurrencyData.Energy);
                    int maxenergy = UserDataManager.Instance.UserCurrencyData.GetMaxEnergy();

                    //如果相差的秒数大于体力补全的总体力秒数 则恢复 所有体力
                    if (diffTimerSec >= (double)(maxenergy - curenergy) * circlssec)
                    {
                        UserDataManager.Instance.AddEnergy(maxenergy - curenergy, true,true);
                        addflag = true;
						m_StartTimer = false;
                    }
                    else
                    {
                        //先取出来整点数据
                        long sec = (long)diffTimerSec / GameConfigDataManager.Instance.ReplyEnergyTime;
                        if (sec > 0)
                        {
                            UserDataManager.Instance.AddEnergy((int)sec,true,true);
                            addflag = true;

                        }

						//计算一下出来剩余的秒数
						m_LastTimer = (int)(circlssec - diffTimerSec % circlssec);

						m_StartTimer=true;
                    }


                    if (addflag)
                        UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                }

            }
        }



        /// <summary>
        /// Starts the timer.
        /// </summary>
        void StartTimer()
        {
            m_LastTimer = GameConfigDataManager.Instance.ReplyEnergyTime;
			m_StartTimer = true;
        }

        /// <summary>
        /// 计时结束时回复一点体力
        /// </summary>
        void TimerEnd()
        {
            UserDataManager.Instance.AddEnergy(1, true, true);
        }


        void CheckNeedStartTimer()
        {
            if (!EnergyMax())
            {
                if (!m_StartTimer)
                    StartTimer();
            }
            else
            {
                m_StartTimer = false;
                m_LastTimer = 0;
            }
        }

        /// <summary>
        /// 检查体力是否已经最大
        /// </summary>
        /// <returns><c>true</c>, if energy max was eced, <c>false</c> otherwise.</returns>
        bool EnergyMax()
        {
            return (int)UserDataManager.Instance.UserCurrencyData.Energy >= UserDataManager.Instance.UserCurrencyData.GetMaxEnergy();
        }


        /// <summary>
        /// Gets the last one energy time.
        /// </summary>
        /// <value>The last one energy time.</value>
        public TimeSpan LastOneEnergyTime
        {
            get
            {
                return new TimeSpan(0, 0, (int)(this.m_LastTimer));
            }
        }

        /// <summary>
        /// Gets the last all energy time.
        /// </summary>
        /// <value>The last all energy time.</value>
        public TimeSpan LastAllEnergyTime
        {
            get
            {
                int curenergy =(int)(UserDataManager.Instance.UserCurrencyData.Energy);
                int maxenergy = UserDataManager.Instance.UserCurrencyData.GetMaxEnergy();
                int allsec = (int)m_LastTimer + (maxenergy - curenergy - 1) * GameConfigDataManager.Instance.ReplyEnergyTime;

                return new TimeSpan(0, 0, allsec);
            }
        }

    }

}
