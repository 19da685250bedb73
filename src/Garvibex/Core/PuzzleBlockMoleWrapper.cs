/*
 * Drives a mole block's look through a small state value. The first Refresh after Init plays the
 * appear state, and callers then move it to idle, dizzy or dead; each state plays the animator
 * state whose name is the enum value's text. It can also spawn a short-lived eat effect over the
 * block's cell that shows a given sprite.
 */
using UnityEngine;
using PelviRio;
using DG.Tweening;

namespace Garvibex.Core
{
    public class PuzzleBlockMoleWrapper : PuzzleBlockWrapper
    {
        private MoleState m_moleState;

        protected override void Init(BlockWrapperInitArg arg)
        {
            base.Init(arg);
            m_moleState = MoleState.None;
        }

        public override void Refresh(bool isIgnoreAnim = false)
        {
            // Only the first refresh after Init finds state None, so the appear clip plays once
            // and later refreshes leave the current state alone.
            if (m_moleState == MoleState.None)
            {
                SetMoleState(MoleState.MoleNormal_Appear);
            }
        }

        public void Recover()
        {
            SetMoleState(MoleState.MoleNormal_Idle);
        }

        public void Eliminated()
        {
            // Life 0 means dead and life 1 means dizzy; any other life only logs an error and
            // plays nothing.
            if (m_block.Life == 0)
            {
                SetMoleState(MoleState.MoleNormal_Dead);
            }
            else if (m_block.Life == 1)
            {
                SetMoleState(MoleState.MoleNormal_Dizzy);
            }
            else
            {
                Debug.LogError("Error when playing mole action");
            }
        }

        public void SetMoleState(MoleState state)
        {
            m_moleState = state;
            PlayEmotion(m_moleState.ToString());
        }

        public void PlayEatenSpriteAction(Sprite eatenSprite)
        {
            Vector3 pos = m_panScene.CoordinateToWorldPosition(m_block.Coord);

            GameObject go = Singleton<AssetManager>.Instance.LoadInstance("Ani_MoleNormal_Eat", m_panScene.FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
            go.transform.position = pos;

            UnityEngine.UI.Image image = go.GetComponentInChildren<UnityEngine.UI.Image>();
            image.sprite = eatenSprite;

            // The eat effect goes back to the asset manager 1.2 seconds after it spawns.
            Singleton<AssetManager>.Instance.DeSpawn(go, 1.2f);
        }
    }
}
