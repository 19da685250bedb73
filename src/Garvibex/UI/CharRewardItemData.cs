/*
 * Pairs a UserCharRewardData with the callback to run when its row is clicked, so a grid row can
 * report which reward was chosen without knowing who handles it.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using PelviRio.UI;

    public class CharRewardItemData : IDragItemData
    {
        private UserCharRewardData m_Data;
        private PelviRio.Callback<UserCharRewardData> m_Callback;

        public CharRewardItemData(UserCharRewardData data, PelviRio.Callback<UserCharRewardData> callback)
        {
            this.m_Data = data;
            this.m_Callback = callback;
        }

        public UserCharRewardData Data
        {
            get
            {
                return this.m_Data;
            }
        }

        /// <summary>
        /// Passes the wrapped reward, not this wrapper, to the callback; with no callback the click
        /// is dropped.
        /// </summary>
        public void OnClick()
        {
            if (this.m_Callback != null)
            {
                this.m_Callback.Invoke(this.m_Data);
            }
        }
    }
}
