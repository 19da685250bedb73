/*
 * Turns ranking entries into display rows. RankItemData wraps one entry with its portrait, a rank
 * and a flag for the current user's row. An entry can come from a friend's score, from the user's
 * own score or from a world-leaderboard UserScore. Entries order by descending numeric score, so a
 * plain List.Sort puts the best first. RankItem is the grid cell: InitItem hands it one
 * RankItemData, and it writes that data into its text and image fields.
 */
using PelviRio;
using PelviRio.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class RankItemData : System.IComparable,IDragItemData
    {
        private FriendInfo m_Info;
        private FriendScore m_Data;
        private Sprite m_Portrait;
        private int m_Rank;
        private bool m_IsMy;

        /// <summary>
        /// Builds a friend row; the friend's social portrait is used when set, otherwise the icon
        /// index picks a built-in portrait.
        /// </summary>
        public RankItemData(FriendInfo info,FriendScore data)
        {
            m_Info = info;
            m_Data = data;
            if (info.SocialPortrait != null)
            {
                m_Portrait = info.SocialPortrait;
            }
            else
            {
                m_Portrait = SpriteUtility.GetPortrait(info.IconIndex);
            }
        }

        /// <summary>
        /// Builds the user's own row from the signed-in user data. The score is passed in because
        /// its source depends on the level type. The row is always flagged as the user's own.
        /// </summary>
        public RankItemData(int myscore)
        {
            FriendInfo info = new FriendInfo();
            info.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
            info.Name = (string)(Singleton<UserDataManager>.Instance.UserInfoData.Name);
            m_Info = info;

            FriendScore data = new FriendScore();
            data.Score = myscore.ToString();
            data.UDID = (string)(Singleton<UserDataManager>.Instance.UserInfoData.UDID);
            m_Data = data;
            m_Portrait = Singleton<UserDataManager>.Instance.UserInfoData.GetMyPortrait();
            m_IsMy = true;
        }

        /// <summary>
        /// Builds a world-leaderboard row, flagged as the user's own only when its UDID equals the
        /// signed-in user's UDID, compared as ObscuredString.
        /// </summary>
        public RankItemData(UserScore score)
        {
            FriendInfo info = new FriendInfo();
            info.IconIndex = score.IconIndex;
            info.Name = score.Name;
            m_Info = info;

            FriendScore data = new FriendScore();
            data.Score = score.Score;
            data.UDID = score.UDID;
            m_Data = data;
            m_Portrait = Singleton<UserDataManager>.Instance.UserInfoData.GetUserPortrait(score.UDID,score.IconIndex);
            if ((ObscuredString)m_Data.UDID == Singleton<UserDataManager>.Instance.UserInfoData.UDID)
            {
                m_IsMy = true;
            }
            else
            {
                m_IsMy = false;
            }
        }

        public FriendInfo Info
        {
            get { return m_Info; }
        }

        public FriendScore Data
        {
            get { return m_Data; }
        }

        public Sprite Portrait
        {
            get { return m_Portrait; }
        }

        public int Rank
        {
            get { return m_Rank; }
        }

        public bool IsMy
        {
            get { return m_IsMy; }
        }

        /// <summary>
        /// Rank stays 0 until this is called; the panel passes the 1-based list position after
        /// sorting or insertion.
        /// </summary>
        public void SetRank(int rank)
        {
            m_Rank = rank;
        }

        /// <summary>
        /// Returns the other score minus this one, so higher scores sort first: with this at 300
        /// and the other at 800 the result is 500, and this entry goes after. Scores are strings,
        /// and int.Parse throws FormatException on any that is not an integer.
        /// </summary>
        public int CompareTo(object obj)
        {
            int temp = 0;
            RankItemData data = obj as RankItemData;
            temp = int.Parse(data.Data.Score) - int.Parse(Data.Score);

            return temp;
        }
    }

    public class RankItem : DragItem
    {
        public Text m_FriendRank;
        public Image m_RankImage;
        public GameObject m_RankObj;
        public Image m_FriendPortrait;
        public Image m_TargetIcon;
        public Text m_FriendName;
        public Text m_FriendScore;
        public Text m_ID;
        private RankItemData m_Data;

        public List<RewardItemSprite> m_WillChangeSprite = new List<RewardItemSprite>();
        public List<RewardItemText> m_WillChangeText = new List<RewardItemText>();

        /// <summary>
        /// Dropping the reference makes the next InitItem refresh even when it is given the same
        /// data object again.
        /// </summary>
        public override void ClearData()
        {
            m_Data = null;
        }

        /// <summary>
        /// Refresh runs only when a different object arrives, so changes to the object already
        /// shown do not reach the cell until ClearData or Refresh is called.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {

            RankItemData now = (RankItemData)data;
            if(now != m_Data)
            {
                m_Data = now;
                Refresh();
            } 
        }

        /// <summary>
        /// A null or empty icon name hides the target icon, and a non-empty one is looked up as a
        /// sprite. The cell may have no target icon at all.
        /// </summary>
        public override void InitItem(IDragItemData data, string targetIconName)
        {
            if (m_TargetIcon != null)
            {
                if (string.IsNullOrEmpty(targetIconName))
                {
                    m_TargetIcon.enabled = false;
                }
                else
                {
                    m_TargetIcon.enabled = true;
                    m_TargetIcon.sprite = SpriteUtility.GetSprite(targetIconName);
                }
            }
            InitItem(data);
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_FriendPortrait.sprite = m_Data.Portrait;
                m_FriendName.text = m_Data.Info.Name;
                if (m_ID != null)
                {
                    m_ID.text = string.Format("ID:{0}", m_Data.Data.UDID);
                }
                m_FriendRank.text = m_Data.Rank.ToString();
                m_FriendScore.text = m_Data.Data.Score;
                // Ranks below 4 show a sprite named after the rank, such as RankPanel_Rank2 for
                // rank 2, and hide the plain rank object. Rank 4 and above show only the number.
                bool isclassImage = m_Data.Rank < 4 ? true : false;
                m_RankImage.enabled = isclassImage;
                m_RankObj.SetActive(!isclassImage);
                if (isclassImage)
                {
                    string spritename = string.Format("RankPanel_Rank{0}", m_Data.Rank);
                    m_RankImage.sprite = SpriteUtility.GetSprite(spritename);
                }

                // The user's own row gets the purple title style and every other row the blue one,
                // applied to both listed sprites and texts.
                UIRewardType type = m_Data.IsMy ? UIRewardType.PurpleTitle : UIRewardType.BlueTitle;
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_WillChangeSprite, type);
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_WillChangeText, type);
            }
        }
    }
}
