/*
 * Shows a short purchase confirmation: an icon and a count that fade out while drifting upward,
 * and optionally a burst of coin images that fly to a target position. InitPanel stops any earlier
 * fade, resets opacity and position, shows the panel and starts the tweens. DoCoinAnim creates the
 * coin copies next to the panel, staggers their appearance and destroys each coin when its flight
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class BuySuccessPanel : UIPanelBase
    {
        public CanvasGroup m_Group;
        public Image m_Image;
        public Text m_Count;
        public Image m_CoinImage;
        public RectTransform m_FlyPos;

        /// <summary>
        /// Duration of both the fade and the upward move in PanelAnim.
        /// </summary>
        public float m_DisapperTime = 1f;
        /// <summary>
        /// Range for the random horizontal offset of each coin; the vertical range is also scaled
        /// by 0.2 in DoCoinAnim.
        /// </summary>
        public int m_MaxRandomPosX = 1;
        public int m_MaxRandomPosY = 1;
        public float m_CoinFlyTime = 1f;

        public BuySuccessPanel()
        {
        } // constructor 

        public void InitPanel(string icon, int count,bool showcoinanim)
        {
            // Killing tweens on the group before the reset lets a repeated call start from full
            // opacity at y 100 instead of continuing an earlier fade.
            this.m_Group.DOKill(false);
            this.m_Image.sprite = SpriteUtility.GetSprite(icon);
            this.m_Count.text = count.ToString();
            this.m_Group.alpha = 1f;
            this.m_Group.transform.localPosition = new Vector3(0f, 100f, 0f);
            this.ShowPanelDirect(UIPanelType.None);
            PanelAnim();
            if (showcoinanim)
            {
                DoCoinAnim(count);
            }
        } // InitPanel ()

        private void PanelAnim()
        {
            // The fade to 0 and the move from y 100 to y 180 run for the same duration.
            m_Group.DOFade(0f, m_DisapperTime);
            m_Group.gameObject.transform.DOLocalMoveY(180f, m_DisapperTime);
        } // PanelAnim ()

        private void DoCoinAnim(int coincount)
        {
            // One coin per 50 counted units, capped at 20: a count of 500 gives 10 coins, 3000
            // gives 60 which is capped to 20, and 30 gives 0.6 which floors to 0, so no coins are
            // made.
            int coinfacecount = Mathf.Min(Mathf.FloorToInt(coincount * 0.02f), 20);
            List<Image> liststar = new List<Image>();
            for (int i = 0; i < coinfacecount; i++)
            {
                GameObject go = GameObject.Instantiate(this.m_CoinImage.gameObject);
                // Copies are parented to the panel's parent, not to the panel itself.
                go.transform.SetParent(this.transform.parent);
                go.transform.localScale = Vector3.one;
                Image image = go.GetComponent<Image>();
                float randomposx = MathUtility.GetFloatRandom(1, m_MaxRandomPosX, -m_MaxRandomPosX);
                float randomposy = MathUtility.GetFloatRandom(1, m_MaxRandomPosY, -m_MaxRandomPosY) * 0.2f;
                // Each copy starts disabled and fully transparent until its staggered start time.
                image.enabled = false;
                image.rectTransform.position = m_CoinImage.rectTransform.position + new Vector3(randomposx, randomposy, 0f);
                image.color = new Color(1f, 1f, 1f, 0f);
                liststar.Add(image);            
            }
            float deltatime = 0.1f;
            for (int i = 0; i < liststar.Count; i++)
            {
                // Star is declared inside the loop, so each delegate captures its own coin rather
                // than a shared variable.
                int index = i;
                Image Star = liststar[index];
                // Coin i becomes visible after i times 0.1 seconds, matching the delay on its
                // fade, spin and flight tweens.
                Singleton<UnityTimer>.Instance.StartTimer(i*deltatime, delegate
                {
                    Star.enabled = true;
                });
                Star.DOFade(1f, 0.3f).SetDelay(deltatime * i);
                // The spin loops forever in 180-degree steps; each coin is destroyed once its
                // flight tween completes.
                Star.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 180f), 0.3f).SetDelay(deltatime * i).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                Star.rectTransform.DOMove(m_FlyPos.position, m_CoinFlyTime).SetDelay(deltatime * i).SetEase(Ease.InBack).OnComplete(delegate
                {
                    GameObject.Destroy(Star.gameObject);
                });
            }
        }// DoCoinAnim();
    } // class BuySuccessPanel
}
