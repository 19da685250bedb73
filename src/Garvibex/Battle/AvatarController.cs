using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Dresses a character model with its avatar parts (the AvatarItemData of its weapon and equipment).
    /// Each part is the prefab ItemObjectName, put under the model's child named after its body type
    /// (the model root when there is none); one part per body type, a new one replaces the old.
    /// </summary>
    public class AvatarController : MonoBehaviour
    {
        private Dictionary<AvatarBodyType, GameObject> m_Parts = new Dictionary<AvatarBodyType, GameObject>();
        private List<int> m_AvatarIds = new List<int>();

        public List<int> AvatarIds
        {
            get { return m_AvatarIds; }
        }

        /// <summary>
        /// Rebuilds from nothing: every current part is despawned first. A null list leaves the
        /// model bare. AvatarIds gets only the ids whose part was mounted, in input order; a
        /// repeated id is added again.
        /// </summary>
        public void InitAvatar(List<int> avatarIds)
        {
            ClearAvatar();
            if (avatarIds == null)
            {
                return;
            }
            for (int i = 0; i < avatarIds.Count; i++)
            {
                AvatarItemData data = AvatarItemDataManager.Instance.GetData(avatarIds[i]);
                if (data == null)
                {
                    GameDebug.LogWarning("AvatarController: no avatar item, id = " + avatarIds[i]);
                    continue;
                }
                // The id is recorded only once its part is loaded and mounted.
                if (AddPart(data))
                {
                    m_AvatarIds.Add(avatarIds[i]);
                }
            }
        }

        private bool AddPart(AvatarItemData data)
        {
            if (string.IsNullOrEmpty(data.ItemObjectName) || Singleton<AssetManager>.Instance == null)
            {
                return false;
            }
            GameObject part = Singleton<AssetManager>.Instance.LoadInstance(data.ItemObjectName);
            if (part == null)
            {
                GameDebug.LogWarning("AvatarController: cannot load avatar part " + data.ItemObjectName);
                return false;
            }
            GameObject old;
            // A second part for the same body type despawns the first, so the later id in the list
            // wins.
            if (m_Parts.TryGetValue(data.BodyType, out old) && old != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(old);
            }
            Transform mount = transform;
            // The mount is a child named like the body type. Without such a child the part goes
            // under this object.
            GameObject mountObj = GameUtility.FindAllChildByName(gameObject, data.BodyType.ToString());
            if (mountObj != null)
            {
                mount = mountObj.transform;
            }
            part.transform.SetParent(mount);
            // Resets the local pose so the part sits at the mount's origin with the mount's
            // orientation and scale.
            part.transform.localPosition = Vector3.zero;
            part.transform.localEulerAngles = Vector3.zero;
            part.transform.localScale = Vector3.one;
            part.SetActive(true);
            m_Parts[data.BodyType] = part;
            return true;
        }

        private void ClearAvatar()
        {
            foreach (KeyValuePair<AvatarBodyType, GameObject> pair in m_Parts)
            {
                // Parts are only despawned while AssetManager exists. The map and the id list are
                // cleared either way.
                if (pair.Value != null && Singleton<AssetManager>.Instance != null)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(pair.Value);
                }
            }
            m_Parts.Clear();
            m_AvatarIds.Clear();
        }
    }
}
