/*
 * Plays a split-screen show of several players. It spawns one "MulitiPlayerUnit" for each player,
 * lets each one slide its camera in, and staggers the units. After the last unit plus a wait, it
 * hands the players to the callback and destroys its own GameObject. The coroutine runs on
 * GameManager rather than on this component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Battle
{
    public class MultiSkillManager : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of each unit's camera slide; it is passed to StartAnim.
        /// </summary>
        public float m_OnePlayerShowMoveTime = 0.5f;
        /// <summary>
        /// Gap in seconds between starting one unit and starting the next.
        /// </summary>
        public float m_MultiPlayerShowMoveDelay = 0.1f;
        public float m_CompleteWaitTime = 0.5f;     //展示完成后等待时间
        public MultiSkillManager()
        {

        }

        public void StartShow(List<BattleMovePlayer> players, Callback<List<BattleMovePlayer>> callback)
        {
            // Runs on GameManager, so the Destroy at the end of Show does not stop the coroutine.
            GameManager.Instance.StartCoroutine(Show(players, callback));
        }

        private System.Collections.IEnumerator Show(List<BattleMovePlayer> players, Callback<List<BattleMovePlayer>> callback)
        {
            int count = players.Count;
            int quit = 0;
            while (quit < count)
            {
                GameObject obj = AssetManager.Instance.LoadInstance("MulitiPlayerUnit");
                obj.transform.SetParent(this.transform);
                // Places each unit 5 units further along x under this object: 0, 5, 10 and so on.
                obj.transform.localPosition = new Vector3(5 * quit, 0, 0);
                obj.transform.localEulerAngles = Vector3.zero;
                MultiSkillPlayerManager script = obj.GetComponent<MultiSkillPlayerManager>();
                if (script != null)
                {
                    // Each unit gets its index and the total count, which decide its share of the
                    // screen width.
                    script.InitManager(players[quit], quit, count);
                    script.StartAnim(m_OnePlayerShowMoveTime);
                    // The stagger wait happens only when the unit has a MultiSkillPlayerManager.
                    yield return new WaitForSeconds(m_MultiPlayerShowMoveDelay);
                }
                quit++;
            }
            // Waits for the last slide to finish and then the complete wait, 0.5 + 0.5 = 1 s with
            // the defaults.
            yield return new WaitForSeconds(m_OnePlayerShowMoveTime + m_CompleteWaitTime);
            if (callback != null)
            {
                callback(players);
            }
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
