namespace Garvibex
{
    // A level's collect target while the battle runs: Count is what is left to collect,
    // or, for a target with no number (unlimited), what has been collected so far.
    public class BlockLimitData
    {
        private CollectType m_Type;
        private int m_Count;
        private bool m_IsUnlimited;
        private bool m_IsNoFace;

        public BlockLimitData(CollectType type, int count, bool noFace = false)
        {
            m_Type = type;
            // A count of zero or less makes the target unlimited, so Count starts at 0 and counts
            // up instead of down.
            m_IsUnlimited = count <= 0;
            m_Count = m_IsUnlimited ? 0 : count;
            m_IsNoFace = noFace;
        }

        public CollectType Type
        {
            get { return m_Type; }
        }

        public int Count
        {
            get { return m_Count; }
        }

        public bool IsUnlimited
        {
            get { return m_IsUnlimited; }
        }

        public bool IsNoFace
        {
            get { return m_IsNoFace; }
        }

        public void Collect(int count = 1)
        {
            if (m_IsUnlimited)
            {
                m_Count += count;
            }
            else
            {
                // Clamps at 0 instead of going negative: 3 left and 5 collected leaves 0.
                m_Count = m_Count > count ? m_Count - count : 0;
            }
        }

        public bool LimitComplete()
        {
            // An unlimited target never completes, whatever it has collected.
            return !m_IsUnlimited && m_Count <= 0;
        }
    }
}
