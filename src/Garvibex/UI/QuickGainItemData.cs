/*
 * Data behind quick gain grid entries: each subclass sets Type, which QuickGainItem switches on,
 * and overrides OnClick to call the callback it was built with.
 */
using System;
using System.Collections.Generic;
using Garvibex.Battle;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class QuickGainItemData : PelviRio.UI.IDragItemData
    {
        public QuickGainType Type;
        /// <summary>
        /// Does nothing in the base class, so a plain QuickGainItemData has no click action.
        /// </summary>
        public virtual void OnClick()
        {
        }
    }

    public class Level_QuickGainItemData : QuickGainItemData
    {
        private Callback<List<int>> m_CallBack;
        private List<int> m_Level = new List<int>();

        public Level_QuickGainItemData(int levelid , Callback<List<int>> callback  )
        {
            // A High level expands to every high level in its pool, and a Normal level to its own
            // id. An unknown id or any other level type leaves m_Level empty, and QuickGainPanel
            // drops such entries.
            LevelData leveldata = LevelDataManager.Instance.GetData(levelid);
            if (leveldata != null)
            {
                if (leveldata.LevelType == LevelType.High)
                {
                    m_Level.AddRange(LevelDataManager.Instance.GetAllHighLevelByPool(leveldata.LevelPool));
                }
                else if (leveldata.LevelType == LevelType.Normal)
                {
                    m_Level.Add(levelid);
                }
            }
            m_CallBack = callback;
            Type = QuickGainType.Level;
        }

        public List<int> Level
        {
            get { return m_Level; }
        }
        /// <summary>
        /// The callback receives this list object itself, not a copy.
        /// </summary>
        public override void OnClick()
        {
            if (m_CallBack != null)
                m_CallBack(m_Level);
        }

    }

    public class CallStore_QuickGainItemData : QuickGainItemData
    {
        private Callback m_CallBack;


        public CallStore_QuickGainItemData(Callback callback)
        {
            m_CallBack = callback;
            Type = QuickGainType.CallStore;
        }
        /// <summary>
        /// Store and divination entries call their callback only when one was given.
        /// </summary>
        public override void OnClick()
        {
            if (m_CallBack != null)
                m_CallBack();
        }

    }
    public class Divination_QuickGainItemData : QuickGainItemData
    {
        private Callback m_CallBack;
        public Divination_QuickGainItemData(Callback callback)
        {
            m_CallBack = callback;
            Type = QuickGainType.Divination;
        }
        public override void OnClick()
        {
            if (m_CallBack != null)
                m_CallBack();
        }
    }
}
