/*
 * Pooled wrapper around one GameObject instance. Use activates it and counts the use. UnUse
 * deactivates it, parents it under AssetManager and resets its local transform. CompareTo sorts
 * idle instances before in-use ones, and among those in the same state it puts fewer uses first,
 * so the first item of a sorted list is the one to hand out next.
 */
using UnityEngine;
using System;
namespace Garvibex
{
    public class GameInstanceAsset : IComparable
    {
        private GameObject m_InstanceAsset;

        private bool m_IsUse;

        private int m_UseCount;

        public GameInstanceAsset(GameObject obj)
        {
            // With a null obj the wrapper holds no object.
            if (obj != null)
            {
                m_InstanceAsset = obj;    
                // A new instance starts idle and parked, like one that was handed back.
                UnUse();
            }
        }

        public GameObject InstanceAsset
        {
            get
            {
                return m_InstanceAsset;
            }
        }

        public bool IsUse
        {
            get
            {
                return m_IsUse;
            }
        }

        public int UseCount
        {
            get
            {
                return m_UseCount;
            }
        }

        public GameObject Use()
        {
            m_UseCount++;
            m_IsUse = true;
            m_InstanceAsset.SetActive(true);
            return m_InstanceAsset;
        }

        public void UnUse()
        {
            m_IsUse = false;
            // The parent is set before the reset so that the zero position, zero rotation and unit
            // scale are relative to AssetManager.
            m_InstanceAsset.transform.SetParent(AssetManager.Instance.transform);
            m_InstanceAsset.SetActive(false);
            m_InstanceAsset.transform.localPosition = Vector3.zero;
            m_InstanceAsset.transform.localEulerAngles = Vector3.zero;
            m_InstanceAsset.transform.localScale = Vector3.one;
        }

        public int CompareTo(object obj)
        {
            int compareResult = 0;
            // A cast failure throws if obj is not a GameInstanceAsset.
            GameInstanceAsset asset = (GameInstanceAsset)obj;

            if (m_IsUse != asset.IsUse)
            {
                // An idle instance compared with an in-use one returns -1, so the idle one sorts
                // first.
                compareResult = m_IsUse ? 1 : -1;
            }
            else
            {
                // Two idle instances with 3 and 5 uses give -2, so the one used 3 times sorts
                // first.
                compareResult = m_UseCount - asset.UseCount;
            }
            return compareResult;
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(m_InstanceAsset);
        }
    }
}
