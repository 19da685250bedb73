/******************************************************************
** 描  述:	角色3D模型显示在2DUI的控件
*******************************************************************/


using UnityEngine;
using UnityEngine.UI;
using Garvibex.Battle;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// 3d模型转2D图片
    /// </summary>
    public class AvatarRenderImage : MonoBehaviour
    {
        /// <summary>
        /// Render item.
        /// </summary>
        AvatarRenderItem m_RenderItem;

        /// <summary>
        /// Image 自身的矩形UI
        /// </summary>
        private RectTransform m_Rect;

        /// <summary>
        /// Image 自身的图片UI
        /// </summary>
        private RawImage m_Image;

        public UICharController m_UIController;

        /// <summary>
        /// Gets the render item.
        /// </summary>
        /// <value>The render item.</value>
        public AvatarRenderItem RenderItem
        {
            get
            {
                return m_RenderItem;
            }
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        public RawImage Image
        {
            get
            {
                return m_Image;
            }

        }

        /// <summary>
        /// 初始化目标UI控件，
        /// </summary>
        public void Init(GameCharacterData data)
        {
            // The RawImage and its RectTransform are fetched lazily on first use, so this
            // component must sit next to a RawImage.
            if (m_Image == null)
            {
                m_Image = GetComponent<RawImage>();
                m_Rect = m_Image.rectTransform;
            }

            ///渲染尺寸需要乘以画布缩放系数进行补偿。
			m_RenderItem = AvatarRenderManager.Instance.CreatRender(data, m_Rect.sizeDelta * GameUIManager.Instance.CanvasScaler);


            // The manager may return an existing render item, so the texture is reassigned on
            // every Init rather than only the first time.
            m_Image.enabled = true;
            m_Image.texture = m_RenderItem.AvatarTexture;
        }


        public void Init(string modelName)
        {
            if (m_Image == null)
            {
                m_Image = GetComponent<RawImage>();
                m_Rect = m_Image.rectTransform;
            }

            // Same flow as the character-data overload, keyed by model name instead.
            m_RenderItem = AvatarRenderManager.Instance.CreatRender(modelName, m_Rect.sizeDelta *GameUIManager.Instance.CanvasScaler);

            m_Image.enabled = true;
            m_Image.texture = m_RenderItem.AvatarTexture;
        }








        /// <summary>
        /// Hides the render.
        /// </summary>
        /// <param name="ClearRender">If set to <c>true</c> the render item is released.</param>
        public void HideRender(bool ClearRender = true)
        {
            // Hides the render item, which sets it inactive and marks it not shown. With
            // ClearRender true the reference is dropped, so Show and TriggerAction do nothing
            // until the next Init. The item itself stays with AvatarRenderManager until ClearData
            // clears it.
            if (m_RenderItem != null)
            {
                m_RenderItem.Hide();
                if (ClearRender)
                    m_RenderItem = null;

                m_Image.enabled = false;
            }

			//UI组件被隐藏之后需要 实例主体 兼容场合检查。
			if (m_Image == null)
			{
                // When no Init has run yet, the RawImage is still fetched so the image can be kept
                // disabled.
                m_Image = this.gameObject.GetComponent<RawImage>();
                m_Rect = m_Image.rectTransform;
                m_Image.enabled = false;
			}

        }

		/// <summary>
		/// Shows the render.
		/// </summary>
		public void Show()
		{
            // Does nothing after HideRender(true), because the item reference is gone.
            if (m_RenderItem != null)
            {
                m_RenderItem.Show();
                m_Image.enabled = true;


                //UI组件被隐藏之后需要 实例主体 兼容场合检查。
                if (m_Image == null)
                {
                    m_Image = this.gameObject.GetComponent<RawImage>();
                    m_Rect = m_Image.rectTransform;
                    m_Image.enabled = true;
                }
            }
		}

        /// <summary>
        /// 点击音效
        /// </summary>
		public void TriggerAction(CharActionType type = CharActionType.Attack)
		{
            // Without a render item there is no model to animate, so the call is ignored.
            if (m_RenderItem == null)
                return;

			switch (type)
            {

                case CharActionType.Attack:
                    {
                        m_RenderItem.FSM.TriggerAttack();
                        // Only Attack and Show play a character sound, through PlayCharSound.
                        // HeavyAttack, Victory and Fail only animate, and Idle does nothing.
                        AudioManager.Instance.PlayCharSound(m_RenderItem.CharData.Data.GetAttackSound());
                        break;
                    }
                case CharActionType.HeavyAttack:
                    {
                        m_RenderItem.FSM.TriggerHeavyAttack();

                        break;
                    }


                case CharActionType.Show:
                    {
                        m_RenderItem.FSM.TriggerShow();
                        AudioManager.Instance.PlayCharSound(m_RenderItem.CharData.Data.GetOnBattleSound());
                        break;
                    }


                case CharActionType.Victory:
                    {
                        m_RenderItem.FSM.TriggerVictory();
                        break;
                    }

                case CharActionType.Fail:
                    {
                        m_RenderItem.FSM.TriggerFail();
                        break;
                    }

                case CharActionType.Idle:
                    {
                        break;
                    }

            }
		}


        /// <summary>
        /// Scales the render item's root transform. This multiplies with the model's own scale that
        /// AvatarRenderItem.Init applies to its child instance.
        /// </summary>
        public void SetRenderItemScale(Vector3 scale)
        {
            if (m_RenderItem != null)
                m_RenderItem.transform.localScale = scale;
        }

        /// <summary>
        /// 角色选中时会有粒子特效， 当角色替换时需要清除之前角色身上的粒子特效
        /// </summary>
        public void HideParticle()
        {
            // m_Rect is only set once an Init or HideRender has run. GetComponentsInChildren with
            // false only finds active particle objects, and the ones switched off here stay off if
            // the item is reused.
            if (m_Rect != null && m_RenderItem != null)
            {
                var systList = m_RenderItem.transform.GetComponentsInChildren<ParticleSystem>(false);
                for (int i = 0; i < systList.Length; i++)
                {
                    systList[i].gameObject.SetActive(false);
                }
            }
        }






    }

}
