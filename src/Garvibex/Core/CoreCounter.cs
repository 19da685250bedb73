using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Score rules of the board: the score of a match shape, of a triggered block,
    /// and the colours whose score is reversed (a skill turns the gain of a colour into a loss).
    /// </summary>
    public class CoreCounter
    {
        public const int MATCH_THREE_SCORE = 60;
        public const int MATCH_FOUR_SCORE = 120;
        public const int MATCH_TL_SCORE = 150;
        public const int MATCH_FIVE_SCORE = 200;
        public const int TRIGGER_SCORE = 80;

        private CoreBlockPan m_pan;
        /// <summary>
        /// Holds a count per colour, not a flag. A colour is reversed while its count is above
        /// zero, so overlapping reversals stack and each removal undoes one.
        /// </summary>
        private Dictionary<MatchType, int> m_reverseStates = new Dictionary<MatchType, int>();
        private int m_roundTriggerCount;

        public CoreCounter(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {
            m_reverseStates.Clear();
            m_roundTriggerCount = 0;
        }

        /// <summary>
        /// Only the trigger count restarts each round. Score reversals last until Reset.
        /// </summary>
        public void RoundEnd()
        {
            m_roundTriggerCount = 0;
        }

        public bool NeedReverseScore(MatchType type)
        {
            int count;
            return m_reverseStates.TryGetValue(type, out count) && count > 0;
        }

        public void ChangeScoreState(MatchType type, ScoreChangeType change)
        {
            int count;
            // A colour with no entry starts from zero.
            m_reverseStates.TryGetValue(type, out count);
            if (change == ScoreChangeType.Add)
            {
                count++;
            }
            else if (count > 0)
            {
                count--;
            }
            m_reverseStates[type] = count;
        }

        public int GetMatchScore(MatchMethod method)
        {
            switch (method)
            {
                case MatchMethod.MatchThree:
                    return MATCH_THREE_SCORE;
                case MatchMethod.MatchFourH:
                case MatchMethod.MatchFourV:
                    return MATCH_FOUR_SCORE;
                case MatchMethod.MatchT:
                case MatchMethod.MatchL:
                    return MATCH_TL_SCORE;
                case MatchMethod.MatchFive:
                    return MATCH_FIVE_SCORE;
                case MatchMethod.Trigger:
                case MatchMethod.SecondaryExpolde:
                case MatchMethod.LastBonus:
                    return TRIGGER_SCORE;
                // Methods not listed score nothing.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Score of a triggered (exploded) block: its own score, more for each trigger already in this round.
        /// </summary>
        public int FetchTriggerScore(int id)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            // Uses TRIGGER_SCORE when the block has no data or a score of zero or less.
            int score = (data != null && data.Score > 0) ? data.Score : TRIGGER_SCORE;
            // The count rises before the multiply, so the first trigger counts once. With a score
            // of 80, the first three triggers of a round give 80, 160 and 240.
            m_roundTriggerCount++;
            return score * m_roundTriggerCount;
        }
    }
}
