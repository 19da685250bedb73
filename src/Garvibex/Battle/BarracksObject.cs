/*
 * Spawns enemies out of a barracks model with a coroutine, one pet at a time. Each pet starts just
 * above the barracks, runs and turns to its target transform, and then every enemy is switched out
 * of pet form. The coroutine runs on AssetManager, stops early if the barracks model is despawned,
 * and calls the callback once the staggered animation has finished.
 */
using System.Collections.Generic;
using DG.Tweening;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle

{
    public class BarracksObject : BattleSpeObject
    {
        public BarracksObject(BattleSpeObjectData data)
        {
            m_Data = data;
        }

        /// <summary>
        /// Starts the spawn animation on AssetManager's coroutine runner; the callback fires only
        /// when the coroutine reaches its end.
        /// </summary>
        public void Useage(Dictionary<Transform, EnemyController> enemieslist, Callback callback)
        {
            AssetManager.Instance.StartCoroutine(BuildEnemy(enemieslist, callback));
        }

        public override void Destroy()
        {
            // Plays particle 40003 at the barracks' current position and rotation before the base
            // class despawns the model.
            if (m_GameObject != null)
            {
                ParticleFactory.CreatParticle(40003, null, m_GameObject.transform.position, m_GameObject.transform.eulerAngles, true);
            }
            base.Destroy();
        }

        private System.Collections.IEnumerator BuildEnemy(Dictionary<Transform, EnemyController> enemieslist, Callback callback)
        {
            float runduration = 0.5f;
            float appearduration = 0.3f;
            // The dictionary maps each target transform to the enemy that should run to it.
            foreach (KeyValuePair<Transform, EnemyController> item in enemieslist)
            {
                // Stops the whole sequence if the barracks model has been despawned in the
                // meantime; the callback is then never invoked.
                if(m_GameObject == null)
                {
                    yield break;
                }
                // Enemies for which CreatPetFSM returns false get no run animation and add no
                // stagger delay, but they are still switched in the second loop.
                if (item.Value.CreatPetFSM())
                {
                    AnimalFSM petFsm = item.Value.PetFSM;
                    petFsm.TriggerRun();
                    Transform petTran = petFsm.transform;
                    // Starts 0.1 units above the barracks and faces the target before the 0.5 s
                    // move and rotate tweens begin.
                    petTran.position = m_GameObject.transform.position + new Vector3(0, 0.1f, 0);
                    petTran.LookAt(item.Key.position);
                    petTran.gameObject.SetActive(true);
                    petTran.DOMove(item.Key.position, runduration);
                    petTran.DORotate(item.Key.eulerAngles, runduration);
                    item.Value.AnimalDelayIdle(runduration);
                    // Staggers the pets: with 0.5 s runs and 0.3 s gaps, pet two starts while pet
                    // one still has 0.2 s left to run.
                    yield return new WaitForSeconds(appearduration);
                }
            }
            // Waits the remaining 0.2 s so that the last pet's run has finished before any enemy
            // is switched out of pet form.
            yield return new WaitForSeconds(runduration - appearduration);
            foreach (KeyValuePair<Transform, EnemyController> item in enemieslist)
            {
                item.Value.ChangeToPet(false);
            }
            // Extra wait of 0.2 s for each enemy after the first; with 4 enemies that is 0.6 s
            // before the callback.
            yield return new WaitForSeconds((runduration - appearduration) * (enemieslist.Count - 1));
            if (callback != null)
            {
                callback();
            }
            yield break;
        }
    }
}
