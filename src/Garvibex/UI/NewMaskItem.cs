/*
 * Shows a "new" marker on its GameObject, either a point marker or a first-open effect. In UI_Only
 * mode it follows one NewMaskType; in Multi mode it combines several, and the effect outranks the
 * point. It reads the state from GameUIManager on Start and when the app resumes. After that it
 * follows the shared EventSystem's new-mask event until OnDestroy unsubscribes. SetNewMask acts
 * only when the result differs from the last stored state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    public class NewMaskItem : MonoBehaviour
    {
        public NewMaskItemType m_Type;
        public NewMaskType m_SignType;
        public List<NewMaskType> m_MultiType = new List<NewMaskType>(); 
        
        /// <summary>
        /// Last state applied by SetNewMask; the event handler reads it to decide between keeping
        /// the effect, rescanning, or doing nothing.
        /// </summary>
        private NewMaskShowType m_NowHadNewMask = NewMaskShowType.NoMask;

        void Start()
        {
            RefreshNewMask();
            RegistEvent();
        }
        void OnDestroy()
        {
            UnRegistEvent();
        }

        /// <summary>
        /// Acts only on resume (paused false), rereading the full state from GameUIManager.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                RefreshNewMask();
            }
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshNewMaskHandler += RefreshNewMaskEvent;
        }
        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
                Singleton<EventSystem>.Instance.RefreshNewMaskHandler -= RefreshNewMaskEvent;
        }

        private void RefreshNewMask()
        {
            NewMaskShowType showtype = NewMaskShowType.NoMask;
            if(m_Type == NewMaskItemType.UI_Only)
            {
                showtype = Singleton<GameUIManager>.Instance.GetNewMaskShowType(m_SignType);
            }
            else if (m_Type == NewMaskItemType.Multi)
            {
                // Each type that is not NoMask replaces the previous pick, and FxMask ends the
                // scan: PointMask then FxMask gives FxMask, PointMask alone gives PointMask. Item
                // types other than UI_Only and Multi keep NoMask.
                for (int i = 0; i < m_MultiType.Count; i++)
                {
                    var nowshow = Singleton<GameUIManager>.Instance.GetNewMaskShowType(m_MultiType[i]);
                    if(nowshow != NewMaskShowType.NoMask)
                    {
                        showtype = nowshow;
                        if(showtype == NewMaskShowType.FxMask)
                            break;
                    }
                }
            }
            SetNewMask(showtype);
        }

        private void RefreshNewMaskEvent(object obj,RefreshNewMaskArg arg)
        {
            if (m_Type == NewMaskItemType.UI_Only)
            {
                if (m_SignType == arg.type)
                {
                    SetNewMask(arg.showType);
                }
            }
            else if (m_Type == NewMaskItemType.Multi)
            {
                if (m_MultiType.Contains(arg.type))
                {
                    NewMaskShowType showtype = NewMaskShowType.NoMask;
                    // A new entry never downgrades a shown FxMask; otherwise the event's own
                    // showType is used.
                    if (arg.HadNew)
                    {
                        if (m_NowHadNewMask != NewMaskShowType.FxMask)
                        {
                            showtype = arg.showType;
                        }
                        else
                        {
                            showtype = m_NowHadNewMask;
                        }
                    }
                    else if(m_NowHadNewMask != NewMaskShowType.NoMask)
                    {
                        // When an entry is cleared while a marker is shown, the whole list is
                        // rescanned so another type that still has a marker keeps it; if nothing
                        // was shown, showtype stays NoMask and nothing changes.
                        for (int i = 0; i < m_MultiType.Count; i++)
                        {
                            var nowshow = Singleton<GameUIManager>.Instance.GetNewMaskShowType(m_MultiType[i]);
                            if (nowshow != NewMaskShowType.NoMask)
                            {
                                showtype = nowshow;
                                if (showtype == NewMaskShowType.FxMask)
                                    break;
                            }
                        }
                    }
                    SetNewMask(showtype);
                }
            }
        }

        /// <summary>
        /// NoMask removes both markers, PointMask adds only the new marker, and any other value
        /// adds only the first-open effect; a value equal to the stored one changes nothing.
        /// </summary>
        private void SetNewMask(NewMaskShowType showtype)
        {
            if (m_NowHadNewMask != showtype)
            {
                m_NowHadNewMask = showtype;
                if (showtype == NewMaskShowType.NoMask)
                {
                    GameUtility.AddNewMask(this.gameObject, false);
                    GameUtility.AddFirstOpenFx(this.gameObject, false);
                }
                else if (showtype == NewMaskShowType.PointMask)
                {
                    GameUtility.AddNewMask(this.gameObject, true);
                    GameUtility.AddFirstOpenFx(this.gameObject, false);
                }
                else
                {
                    GameUtility.AddNewMask(this.gameObject, false);
                    GameUtility.AddFirstOpenFx(this.gameObject, true);
                }
            }
        }
    }

    
}
