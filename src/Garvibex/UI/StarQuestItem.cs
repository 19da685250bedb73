/*
 * Grid cell for one star quest. It shows the scene image and name. Once the player's current level
 * scene has reached the quest's scene, it also shows star progress, a state marker (in progress,
 * claimable or claimed) and the reward icon until the reward is taken. All values come from
 * StarQuestItemData, whose UserStarQuestData holds the state set by RefreshType, and clicks go to
 * that data's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class StarQuestItem : PelviRio.UI.DragItem
    {
        public Image m_SceneImage;
        public Text m_SceneName;
        public Text m_StarValue;
        public Slider m_StarSliderValue;

        public Image m_RewardImage;
        public Text m_RewardCount;

        public GameObject m_RewardObj;
        public GameObject m_InProgressObj;
        public GameObject m_CanRewardObj;
        public GameObject m_HadGetObj;

        //奖励图片的sprite
        public List<RewardItemSprite> m_RewardItemSprites;

        public GameObject m_HadReachObj;
        public GameObject m_NotReachObj;

        private StarQuestItemData m_Data;

        public StarQuestItem()
        {
        }

        public override void ClearData()
        {
            m_Data = null;
        }

		//初始化itm
        public override void InitItem(PelviRio.UI.IDragItemData data)
        {
            // The cast throws on any other data type; the reference comparison skips redraws when
            // the same data object is rebound.
            StarQuestItemData newData = (StarQuestItemData)data;
            if(newData != m_Data)
            {
                m_Data = newData;
                Refresh();
            }
        }

		//刷新item
        public override void Refresh()
        {
            if(m_Data != null)
            {
				//有图标名则设置场景图片
                if (!string.IsNullOrEmpty(m_Data.Data.Data.IconName))
                {
                    // With no icon name, the image keeps whatever sprite it had before.
                    m_SceneImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.IconName);
                }

				//关卡场景的数据
                var slevel = LevelSceneDataManager.Instance.GetSceneData(m_Data.Data.Data.LevelScene);
                if(slevel != null)
                {
                    // Example: a scene with level 3 shows its localized name with "3" on the next
                    // line.
                    m_SceneName.text = string.Format("{0}\n{1}", GameUtility.GetString(slevel.SceneNameId),slevel.SceneLevel);
                }

				//当前关卡场景是否已到达
                bool isCanReward = UserDataManager.Instance.UserLevelData.CurrentLevelScene >= m_Data.Data.Data.LevelScene;


				//到达里面设置NotReach和hadreach的显示false与显示
                m_NotReachObj.SetActive(!isCanReward);
                // A quest counts as reached when the current level scene is at or past its scene;
                // an unreached quest shows only the not-reached object and skips everything below.
                m_HadReachObj.SetActive(isCanReward);

				//如果已到达则显示星星进度
                if (isCanReward)
                {
                    m_StarValue.text = string.Format("{0}/{1}", m_Data.Data.SceneStarCount, m_Data.Data.Data.NeedCount);
                    // RefreshType caps SceneStarCount at NeedCount, so 7 stars against a need of 5
                    // shows "5/5" and a full bar; a NeedCount of 0 makes the float division yield
                    // NaN or infinity instead of throwing.
                    m_StarSliderValue.value = (float)m_Data.Data.SceneStarCount / m_Data.Data.Data.NeedCount;
                    
				//隐藏进度，隐藏可领取奖励物体，隐藏已经领取的物体
                    m_InProgressObj.SetActive(false);
                    // All three markers are cleared first so only the state below shows; a type of
                    // None shows none of them.
                    m_CanRewardObj.SetActive(false);
                    m_HadGetObj.SetActive(false);

					//如果出现的物体为进度，进度的物体显示
                    switch (m_Data.Data.Type)
                    {
                        case UIRewardType.InProgress:
                            m_InProgressObj.SetActive(true);
                            break;
						//如果是可以领取奖励，显示可以领取的物体
                        case UIRewardType.CanReward:
                            m_CanRewardObj.SetActive(true);
                            break;
						//完成奖励显示进度和完成奖励
                        case UIRewardType.Complete:
                            // Complete shows the progress marker together with the claimed marker.
                            m_InProgressObj.SetActive(true);
                            m_HadGetObj.SetActive(true);
                            break;
                    }

					//未完成时显示奖励物体
                    bool cantretSo = m_Data.Data.Type != UIRewardType.Complete;
					//刷新奖励的Icon
                    m_RewardObj.SetActive(cantretSo);

                    if (cantretSo)
                    {
                        m_RewardImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.Reward.Data.ItemIcon);
                        m_RewardCount.text = string.Format("X{0}", m_Data.Data.Data.Reward.Count);
                    }

					//设置奖励的图片
                    PelviRio.Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_RewardItemSprites, m_Data.Data.Type);
                }
            }
        }

        public void OnClick()
        {
            if(m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }

}
