
/*
 * Spawns a configured particle effect by id. Each CreatParticle overload looks up ParticleData and
 * loads an instance by its ParticleName through AssetManager. It then places the instance in the
 * parent's local space. Unless RunTime is -1 or autoDeSpawn is false, it passes the instance to
 * AssetManager.DeSpawn with RunTime as the delay. The short overload uses zero position and
 * rotation, and the two long overloads differ only in a scale of one versus a given Scale. Null is
 * returned when the id has no data or the load fails.
 */
using UnityEngine;
using PelviRio;


namespace Garvibex
{
    public class ParticleFactory
    {
        public ParticleFactory()
        {

        }

        public static GameObject CreatParticle(int effectId, Transform parent, Vector3 Pos, Vector3 eulerAngle, bool autoDeSpawn = true)
        {
            GameObject returnObj = null;

            ParticleData data = ParticleDataManager.Instance.GetData(effectId);

            if (data != null)
            {
                string name = data.ParticleName;
                float releaseTime = data.RunTime;

                returnObj = Singleton<AssetManager>.Instance.LoadInstance(name);

                if (returnObj != null)
                {
                    if (parent != null)
                    {
                        returnObj.transform.SetParent(parent);
                    }
                    // The local values are set after SetParent, so Pos and eulerAngle are relative
                    // to the parent; with no parent they act as world values.
                    returnObj.transform.localPosition = Pos;
                    returnObj.transform.localEulerAngles = eulerAngle;
                    returnObj.transform.localScale = Vector3.one;
                    // With RunTime -1 nothing here despawns the instance, and it stays until other
                    // code removes it.
                    if (releaseTime != -1 && autoDeSpawn)
                    {
                        Singleton<AssetManager>.Instance.DeSpawn(returnObj, releaseTime);
                    }
                }
            }
            return returnObj;
        }
        public static GameObject CreatParticle(int effectId, Transform parent)
        {
            return CreatParticle(effectId, parent, Vector3.zero, Vector3.zero, true);
        }

        public static GameObject CreatParticle(int effectId, Transform parent, Vector3 Pos, Vector3 eulerAngle, Vector3 Scale, bool autoDeSpawn = true)
        {
            GameObject returnObj = null;

            ParticleData data = ParticleDataManager.Instance.GetData(effectId);

            if (data != null)
            {
                string name = data.ParticleName;
                float releaseTime = data.RunTime;

                returnObj = Singleton<AssetManager>.Instance.LoadInstance(name);

                if (returnObj != null)
                {
                    if (parent != null)
                    {
                        returnObj.transform.SetParent(parent);
                    }
                    returnObj.transform.localPosition = Pos;
                    returnObj.transform.localEulerAngles = eulerAngle;
                    returnObj.transform.localScale = Scale;

                    if (releaseTime != -1 && autoDeSpawn)
                    {
                        Singleton<AssetManager>.Instance.DeSpawn(returnObj, releaseTime);
                    }
                }
            }
            return returnObj;
        }
    }
}
