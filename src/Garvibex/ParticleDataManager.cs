/*
 * Singleton table of ParticleData rows, with no lookups of its own beyond GameDataBase.
 */
using PelviRio;

namespace Garvibex
{
    public class ParticleDataManager : GameDataBase<ParticleData>
    {
        private ParticleDataManager() { }
        private static ParticleDataManager m_Instance = new ParticleDataManager();

        public static ParticleDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
