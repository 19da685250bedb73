/*
 * Tracks one tagged check through Ready, InProgress and End, with a block-switched flag that stays
 * raised once set until SetEnd clears it; CheckFunc pairs a check delegate with a perform delegate
 * and an after-switch flag.
 */
using UnityEngine;

namespace Garvibex.Core
{
    public class CheckNode
    {
        public CheckTag Tag;

        CheckNodeStatus m_status;
        bool m_isBlockSwitched;

        public CheckNode(CheckTag tag)
        {
            Tag = tag;
            // Starting through SetEnd leaves a new node at End with the flag cleared.
            SetEnd();
        }

        public CheckNodeStatus Status
        {
            get { return m_status; }
        }

        public bool IsBlockSwitched
        {
            get { return m_isBlockSwitched; }
        }

        public void SetReady(bool isBlockSwitched)
        {
            // The flag is sticky: passing false never clears an earlier true, so repeated SetReady
            // calls keep it until SetEnd.
            if (!m_isBlockSwitched && isBlockSwitched)
            {
                m_isBlockSwitched = true;
            }
            m_status = CheckNodeStatus.Ready;
        }

        public void SetInProgress()
        {
            m_status = CheckNodeStatus.InProgress;
        }

        public void SetEnd()
        {
            //reset
            m_isBlockSwitched = false;
            m_status = CheckNodeStatus.End;
        }
    }

    public class CheckFunc
    {
        public CheckDelegate checkFunc;
        public PerformDelegate performFunc;
        public bool shouldCheckAfterSwitch;

        public CheckFunc(CheckDelegate c, PerformDelegate p, bool afterSwitch)
        {
            checkFunc = c;
            performFunc = p;
            shouldCheckAfterSwitch = afterSwitch;
        }
    }
}
