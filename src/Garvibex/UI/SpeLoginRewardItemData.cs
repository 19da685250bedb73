/*
 * A read-only holder that pairs one seven-day reward row with its display state and a click
 * callback for the grid. OnClick forwards the row to the callback, which SpeLoginRewardPanel
 * supplies as OnRewardClick. A null callback makes clicks do nothing.
 */
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class SpeLoginRewardItemData : IDragItemData
    {
        private SevenDayRewardData m_Data;
        private SignState m_State;
        private Callback<SevenDayRewardData> m_Callback;

        public SpeLoginRewardItemData(SevenDayRewardData data, SignState state, Callback<SevenDayRewardData> callback)
        {
            m_Data = data;
            m_State = state;
            m_Callback = callback;
        }

        public SevenDayRewardData Data
        {
            get
            {
                return m_Data;
            }
        }

        public SignState State
        {
            get
            {
                return m_State;
            }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback.Invoke(m_Data);
            }
        }
    }
}
