/*
 * WantedItem is the grid cell for one Wanted enemy, and WantedItemData is the data the grid passes
 * to it. InitItem redraws only when it receives a different data object. Refresh shows either a
 * locked placeholder with the unlock level, or the avatar, the beaten mark and the first or normal
 * reward. Clicks go through the data object to its callback, which may be null, and then a click
 * does nothing.
 */
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;
namespace Garvibex.UI
{
    public class WantedItem : DragItem
    {
        public Image m_HadBeatImage;

        public AvatarRenderImage m_AvatarImage;

        public Text m_RewardTitle;
        public Image m_RewardIcon;
        public Text m_RewardCount;

        public Image m_LockEnemyImage;
        public Text m_LockEnemyText;
        

        WantedItemData m_Data;

        

        public WantedItemData Data { get { return m_Data; } }

        public override void ClearData()
        {
            m_Data = null;
            m_AvatarImage.HideRender();
        }
        /// <summary>
        /// The reference comparison skips reloading the avatar render when the grid hands back the
        /// same data object.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            WantedItemData temp = (WantedItemData)data;
            if(temp != m_Data)
            {
                m_Data = (WantedItemData)data;
                Refresh();
            }
        }
        public override void Refresh()
        {
            if(m_Data != null)
            {
                bool islock = m_Data.Data.IsEnemyLock();

                m_AvatarImage.enabled = !islock;
                m_RewardIcon.enabled = !islock;
                m_RewardCount.enabled = !islock;

                m_LockEnemyText.enabled = islock;
                m_LockEnemyImage.enabled = islock;

                // A locked enemy hides the beaten mark whatever HadBeat says.
                if (islock)
                {
                    m_HadBeatImage.enabled = false;
                    m_RewardTitle.text = GameUtility.GetString(StringType.Wanted_LockEnemyName);
                    m_LockEnemyText.text = GameUtility.GetFormatString(StringType.Wanted_NewEnemyUnLockLevel, m_Data.Data.NeedLevel);
                }
                else
                {
                    m_HadBeatImage.enabled = m_Data.HadBeat;

                    m_AvatarImage.Init(new GameCharacterData(m_Data.Data.CharacterId));
                    m_RewardTitle.text = m_Data.FirstBeat ? GameUtility.GetString(StringType.Wanted_FirstReward): GameUtility.GetString(StringType.Wanted_NormalReward);
                    // A null reward leaves the icon sprite and count text from whatever this cell
                    // showed before.
                    UserItemData rewarddata = m_Data.FirstBeat ? m_Data.Data.FirstDrop : m_Data.Data.NormalDrop;
                    if (rewarddata != null)
                    {
                        m_RewardIcon.sprite = SpriteUtility.GetSprite(rewarddata.Data.ItemIcon);
                        m_RewardCount.text = rewarddata.Count.ToString();
                    }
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

    /// <summary>
    /// Holds fixed per-cell state: the enemy, whether it counts as beaten, whether its first reward
    /// applies, and an optional click callback.
    /// </summary>
    public class WantedItemData : IDragItemData
    {
        WantedData m_Data;

        bool m_HadBeat;

        bool m_FirstBeat;

        Callback<WantedData> m_Callback;

        public WantedItemData(WantedData data,bool hadbeat,bool firstbeat,Callback<WantedData> callback)
        {
            m_Data = data;
            m_HadBeat = hadbeat ;
            m_FirstBeat = firstbeat;
            m_Callback = callback;
           
        }

        public WantedData Data { get { return m_Data; } }

        public bool HadBeat { get { return m_HadBeat; } }

        public bool FirstBeat { get { return m_FirstBeat; } }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }


    }
}
