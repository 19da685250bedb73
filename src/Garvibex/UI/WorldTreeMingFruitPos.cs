/*
 * Manages plant slot 0, the special fruit's place. If that slot has plant data, the fruit is
 * shown. Otherwise the slot shows the unplanted image and a tip with how many plantings remain.
 * Clicking the unplanted image picks a random fruit id and writes it into slot 0 after a short
 * delay, as long as the planting count is still below the configured limit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class WorldTreeMingFruitPos : MonoBehaviour
    {
        public WordlTreeMingFruit m_Fruit;

        public Text m_Tip;

        public Image m_UnPlantFruit;

        public GameObject m_CanPlant;

        public GameObject m_PlantAnim;

        WorldTreePanel m_Manager;

        /// <summary>
        /// Set only in InitMingFruit; it drives the can-plant marker in Update.
        /// </summary>
        bool m_ShowCanPlantAnim;

        public void InitMingFruit(WorldTreePanel manager)
        {
            // Index 0 is the special fruit's slot; the panel's ordinary spots use indexes from 1
            // upward.
            WorldTreePlantData data = Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlantData(0);

            m_Tip.enabled = false;
            m_UnPlantFruit.enabled = false;

            m_ShowCanPlantAnim = false;

            if(data != null)
            {
                m_Fruit.InitFruit(manager, data);
            }
            else
            {
                m_Tip.enabled = true;

                m_Fruit.HideFruit();

                m_UnPlantFruit.enabled = true;

                if(HadPlantTime())
                {
                    m_ShowCanPlantAnim = true;
                }

                // With a limit of 3 and 1 planting used, the tip shows 2 and 3; at 3 or more used,
                // the all-used tip is shown.
                int arleadyplant = Singleton<UserDataManager>.Instance.UserInfoData.GetMingFruitPlantTime();
                int maxvalue = GameConfigDataManager.Instance.MingFruitCanPlantTime;
                int today = maxvalue - arleadyplant;

                if(arleadyplant >= maxvalue)
                {
                    m_Tip.text = GameUtility.GetString(StringType.WorldTree_MingFruit_PlantAllTip);
                }
                else
                {
                    m_Tip.text = GameUtility.GetFormatString(StringType.WorldTree_MingFruit_PlantTip, today, maxvalue);
                }
            }
        }

        void Update()
        {
            // Like the fruit reward marker, this is hidden while the reward panel is open.
            if(m_ShowCanPlantAnim && !Singleton<GameUIManager>.Instance.IsRewardPanelShow())
            {
                m_CanPlant.SetActive(true);
            }
            else
            {
                m_CanPlant.SetActive(false);
            }
        }

        public void OnUnPlantFruitClick()
        {
            int arleadyplant = Singleton<UserDataManager>.Instance.UserInfoData.GetMingFruitPlantTime();

            if(arleadyplant < GameConfigDataManager.Instance.MingFruitCanPlantTime)
            {
                //随机获取一颗还没种植的果实
                int rewardid = MingFruitDataManager.Instance.RandomOne(arleadyplant);

                // A zero id from RandomOne means no fruit could be chosen, so nothing is planted.
                if(rewardid != 0)
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_FruitPlant);

                    GameUtility.PlayGameObjectAnim(m_PlantAnim, 1.0f, null);

                    // The record is inserted 0.1 s after the plant animation starts.
                    Singleton<UnityTimer>.Instance.StartTimer(0.1f, () =>{
                        Singleton<UserDataManager>.Instance.UserInfoData.InsertWorldTreePlant(0, rewardid);
                    });

                    Singleton<GameAnalysisManager>.Instance.SendWorldTreeMingFruitEvent(rewardid);
                }
                else
                {
                    Debug.LogError("get ming fruit data error!");
                }
            }
        }

        bool HadPlantTime()
        {
            bool canplanttime = false;
            int arleadyplant = Singleton<UserDataManager>.Instance.UserInfoData.GetMingFruitPlantTime();

            if(arleadyplant < GameConfigDataManager.Instance.MingFruitCanPlantTime)
            {
                canplanttime = true;
            }

            return canplanttime;
        }
    }
}
