/*
 * Runs a show sequence for players under a separate camera. SetPlayer moves the players and the
 * enemy under the show anchor and points their UI at the show camera. StartShow then runs each
 * player's matching action in turn, enlarging each one while it acts, and calls the callback at
 * the end. Players and actions are paired by index, so both lists must have the same length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;

namespace Garvibex.Battle
{
    public class ShowTimeManager : MonoBehaviour
    {
        public GameObject m_PlayerPos;  //用于放置角色模型的父结点
        public Camera m_ShowTimeCamera;
        public ShowTimeManager()
        {

        }

        public void StartShow(List<BattleMovePlayer> players, List<CharAction> actions, float duration, Callback callback)
        {
            // Runs the show only if each player has an action and the list is not empty; otherwise
            // the callback runs at once.
            if(players.Count == actions.Count && players.Count > 0)
            {
                StartCoroutine(ShowTime(players, actions, duration, callback));
            }else
            {
                callback();
            }
        }

        private System.Collections.IEnumerator ShowTime(List<BattleMovePlayer> players, List<CharAction> actions, float duration, Callback callback)
        {
            int index = 0;
            while (index < players.Count)
            {
                BattleCharController controller = players[index].Controller;
                // Keeps the local position under the new parent, so the controller's world
                // position changes to match the anchor's frame.
                Vector3 localpos = controller.transform.localPosition;
                controller.transform.SetParent(m_PlayerPos.transform);
                controller.transform.localPosition = localpos;
                actions[index].Run();
                // Each actor is shown at 1.5 times its size for the whole action and is then
                // scaled back to 1 over 0.3 s, while the next actor starts.
                controller.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                // The next actor waits for the full duration of this action, so actions run one
                // after another.
                yield return new WaitForSeconds(actions[index].Duration);
                controller.transform.DOScale(Vector3.one, 0.3f);
                index++;
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Moves the players and the enemy under the show anchor, keeping their local positions,
        /// and points their UI at the show camera; call it before StartShow.
        /// </summary>
        public void SetPlayer(List<BattleMovePlayer> players, EnemyController enemy)
        {
            for (int i = 0; i < players.Count; i++)
            {
                BattleCharController controller = players[i].Controller;
                Vector3 localpos = controller.transform.localPosition;
                controller.transform.SetParent(m_PlayerPos.transform);
                controller.transform.localPosition = localpos;
                controller.SetUIBattleCamera(m_ShowTimeCamera);
            }
                Vector3 enemyPos = enemy.transform.localPosition;
                enemy.transform.SetParent(m_PlayerPos.transform);
                enemy.transform.localPosition = enemyPos;
                enemy.SetUIBattleCamera(m_ShowTimeCamera);
        }
    }
}
