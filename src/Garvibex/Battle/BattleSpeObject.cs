/*
 * Base class for battle objects that wrap a loaded model. It holds the data record and the
 * instance, builds the model at most once per lifetime and despawns it on Destroy so that Build
 * can run again. Subclasses override Build, Destroy and UseageInLogic to add their own setup and
 * per-step behaviour.
 */
using Garvibex.Core;
using PelviRio;
using UnityEngine;
namespace Garvibex.Battle
{
    public abstract class BattleSpeObject
    {
        protected BattleSpeObjectData m_Data;
        protected GameObject m_GameObject;

        protected BattleSpeObject()
        {
        }

        public BattleSpeObjectData Data
        {
            get
            {
                return m_Data;
            }
        }

        public GameObject SpeObject
        {
            get
            {
                return m_GameObject;
            }
        }

        public BattleSpeObjType ObjectType
        {
            get
            {
                // Gives None when no data has been set.
                BattleSpeObjType type = BattleSpeObjType.None;
                if (m_Data != null)
                {
                    type = m_Data.Type;
                }
                return type;
            }
        }

        /// <summary>
        /// Builds nothing when a model already exists, when there is no data or when no position is
        /// given; in each of these cases it returns the current model, which may be null.
        /// </summary>
        public virtual GameObject Build(Transform buildPos)
        {
            if (m_GameObject == null && m_Data != null && buildPos != null)
            {
                m_GameObject = Singleton<AssetManager>.Instance.LoadInstance(m_Data.ModelName);
                if (m_GameObject != null)
                {
                    // Copies the world position and rotation of buildPos but does not parent the
                    // model to it.
                    m_GameObject.transform.position = buildPos.position;
                    m_GameObject.transform.rotation = buildPos.rotation;
                }
            }

            return m_GameObject;
        }

        public virtual void Destroy()
        {
            if (m_GameObject != null)
            {
                AssetManager.Instance.DeSpawn(m_GameObject);
                // Clearing the reference lets Build load a new instance later and makes a second
                // Destroy do nothing.
                m_GameObject = null;
            }
        }
        /// <summary>
        /// Hook run once per logic step; the base version does nothing.
        /// </summary>
        public virtual void UseageInLogic()
        {
        }
    }
}
