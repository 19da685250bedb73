/*
 * Plot step that spawns a particle effect under the manager's Root at Position and waits for it.
 * The step ends at once when the id has no data or its RunTime is -1. Otherwise it ends after
 * RunTime seconds, the same delay ParticleFactory uses to despawn the effect.
 */
using PelviRio;

using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Effect PlotUnit")]
    public class EffectPlotUnit : PlotUnitBase
    {
        public int EffectId;
        public Vector3 Position;

        public EffectPlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.Effect;
        }

        public override void RunPlot(int index)
        {
            var data = ParticleDataManager.Instance.GetData(EffectId);
            if (data != null && data.Id == EffectId)
            {
                ParticleFactory.CreatParticle(EffectId, m_Manager.Root, Position, Vector3.zero);
            }

            if (data == null || data.RunTime == -1)
            {
                PlotEnd();
            }
            else
            {
                Singleton<UnityTimer>.Instance.StartTimer(data.RunTime, delegate()
                    {
                        PlotEnd();
                    });
            }
        }
    }
}
