/*
 * Returns a batch of scene objects to the asset pool when the action runs; the list is copied at
 * construction and emptied after the run, so the action works on its own snapshot once.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Gives objects (e.g. the particles of cleared debuffs) back to the asset pool.
    /// </summary>
    public class DestroyGameObjectAction : BattleAction
    {
        private List<GameObject> m_Objects = new List<GameObject>();

        public DestroyGameObjectAction(List<GameObject> objects)
        {
            if (objects != null)
            {
                m_Objects.AddRange(objects);
            }
        }

        public override void Run()
        {
            for (int i = 0; i < m_Objects.Count; i++)
            {
                // Null entries are skipped, and so is everything when no AssetManager instance
                // exists.
                if (m_Objects[i] != null && Singleton<AssetManager>.Instance != null)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_Objects[i]);
                }
            }
            m_Objects.Clear();
        }
    }
}
