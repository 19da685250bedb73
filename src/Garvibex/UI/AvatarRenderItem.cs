/******************************************************************
** 描  述:	　渲染小3D角色
*******************************************************************/


using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using Garvibex;
using Garvibex.Battle;

namespace Garvibex.UI
{
    /// <summary>
    /// 头像3d模型渲染.
    /// </summary>
    public class AvatarRenderItem : MonoBehaviour
    {
        /// <summary>
        /// 角色朝向的位置
        /// </summary>
        public Transform m_CharPos;

        /// <summary>
        /// Renders into the item's RenderTexture, which Init assigns as its target and Clear
        /// removes.
        /// </summary>
        public Camera m_Camera;
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public GameObject Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public CharacterFSM FSM
        {
            get
            {
                return m_FSM;
            }
        }

        public Texture AvatarTexture
        {
            get
            {
                return m_AvatarTexture;
            }
        }

        public GameCharacterData CharData
        {
            get
            {
                return m_CharData;
            }
        }

        public bool IsShow
        {
            get
            {
                return m_IsShow;
            }
        }

        /// <summary>
        /// 当前装备数据 用于对比坚持是否和当前角色的真实信息保持一直。
        /// </summary>
        List<int> m_CharEquipList = new List<int>();

        GameObject m_Instance;
        CharacterFSM m_FSM;
        Texture m_AvatarTexture;


        GameCharacterData m_CharData = null;
        /// <summary>
        /// Size the texture was created with; both IsRenderSame overloads compare it against the
        /// requested size.
        /// </summary>
        Vector2 m_TexRealSize;
        string m_ModelName;

        /// <summary>
        /// True while the item is in use. The character-data IsRenderSame refuses to reuse an item
        /// while this is set.
        /// </summary>
        bool m_IsShow = false;
        /// <summary>
        /// Init the specified data and size.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="size">Size.</param>
		public void Init(GameCharacterData data, Vector2 size)
        {
            // 如果现有数据不符合当前英雄模型和需要渲染的尺寸信息 那么需要重新进行初始化
            if (!IsRenderSame(data, size))
            {
                // A shown item always fails IsRenderSame, so an item that is still displayed is
                // rebuilt here rather than reused.
                m_IsShow = true;
                m_CharData = data;
                // The RenderTexture, with a 16-bit depth buffer, is only created when none exists.
                // Clear destroys it so the next Init builds a new one.
                if (m_AvatarTexture == null)
                {
                    m_TexRealSize = size;

                    RenderTexture tex = new RenderTexture((int)size.x,(int) size.y, 16);
                    m_AvatarTexture = tex;
                    m_Camera.targetTexture = (RenderTexture)m_AvatarTexture;
                }

                // ClearFSM despawns the instance when an FSM is attached; ClearInstance then
                // despawns any instance loaded without one, as the model-name Init does.
                ClearFSM();
                ClearInstance();
                CharModelData modelData = CharModelDataManager.Instance.GetSafeData(data.Data.ModelId);
                //一般角色
                string modelName = modelData.ModelName;


                //主角无武器
                if (data.Data.IsHero && data.GetWeaponData() == null)
                {
                    // A hero with no weapon loads the model name plus "_NW", so model "X" becomes
                    // "X_NW".
                    modelName += "_NW";
                }

                m_ModelName = modelName;

                m_Instance = AssetManager.Instance.LoadInstance(modelName);
                if (m_Instance != null)
                {
                    // A CharacterFSM is only added when the prefab lacks one, and only that newly
                    // added FSM is sent to idle here.
                    var fsm = m_Instance.GetComponent<CharacterFSM>();
                    if (fsm == null)
                    {
                        fsm = m_Instance.AddComponent<CharacterFSM>();
                        fsm.TriggerIdle();
                    }

                    //加载角色装备
					m_CharEquipList = data.EquipmentInfo();
					// The list is kept so that IsRenderSame can later detect equipment changes
					// through EquipmentInfoSame.
					fsm.AvatarCon.InitAvatar(m_CharEquipList);


                    m_FSM = fsm;
                    m_Instance.transform.SetParent(m_CharPos);
                    m_Instance.transform.localPosition = Vector3.zero;
                    m_Instance.transform.localEulerAngles = Vector3.zero;
                    // The model sits at the anchor with zero rotation, scaled by the model's
                    // ShowInUISize.
                    m_Instance.transform.localScale = Vector3.one * modelData.ShowInUISize;  //增加缩放值。


                }


            }
        }

        /// <summary>
        /// Init the specified model name and size.
        /// </summary>
        /// <param name="modelName">Model name.</param>
        /// <param name="size">Size.</param>
		public void Init(string modelName, Vector2 size)
        {
            // 如果现有数据不符合当前英雄模型和需要渲染的尺寸信息 那么需要重新进行初始化
            if (!IsRenderSame(modelName, size))
            {
                // This path sets up no FSM, character data or equipment, and places the model at
                // unit scale.
                m_IsShow = true;
                if (m_AvatarTexture == null)
                {
                    m_TexRealSize = size;

                    RenderTexture tex = new RenderTexture((int)size.x, (int)size.y, 16);
                    m_AvatarTexture = tex;
                    m_Camera.targetTexture = (RenderTexture)m_AvatarTexture;
                }

                ClearFSM();
                ClearInstance();
                m_ModelName = modelName;

                m_Instance = AssetManager.Instance.LoadInstance(modelName);
                if (m_Instance != null)
                {
                    m_Instance.transform.SetParent(m_CharPos);
                    m_Instance.transform.localPosition = Vector3.zero;
                    m_Instance.transform.localEulerAngles = Vector3.zero;
                    m_Instance.transform.localScale = Vector3.one;
                }
            }
        }
        /// <summary>
        /// 当前的3D模型是否和需要目标3D模型一致
        /// </summary>
        /// <returns></returns>
        public bool IsRenderSame(GameCharacterData data, Vector2 size)
        {
            // A hidden item matches when ModelId and texture size are equal. For heroes, the
            // equipment must also match.
            bool isSame = true;
            ///角色正在显示 则不可复用
            if (m_IsShow)
			{
                isSame = false;
            }
            else
            { 
                if (m_CharData == null || m_CharData.Data.ModelId != data.Data.ModelId || m_TexRealSize.x != size.x || m_TexRealSize.y != size.y || (data.Data.IsHero && !EquipmentInfoSame(data)))
                {
                    isSame = false;
                }

                //若外形一致，但装备发生了变化 则重新穿装备
                if (isSame && !EquipmentInfoSame(data))
                {
                    // This is only reached for non-hero models, because a hero with different
                    // equipment already failed above. The equipment is refitted in place and the
                    // item is still reported as the same.
                    m_CharEquipList = data.EquipmentInfo();
                    m_FSM.AvatarCon.InitAvatar(m_CharEquipList);
                }
            }

            return isSame;
        }

        /// <summary>
        /// 当前的3D模型是否和需要目标3D模型一致
        /// </summary>
        /// <returns>如果是<c>true</c>, if render same was ised, <c>false</c> otherwise.</returns>
		public bool IsRenderSame(string modelName, Vector2 size)
        {
            // Compares the instance's GameObject name with the requested model name and ignores
            // m_IsShow, so an item that is already shown can still match.
            bool isSame = true;
            if (m_Instance == null ||
                 m_Instance.name != modelName || m_TexRealSize.x != size.x || m_TexRealSize.y != size.y)
            {
                isSame = false;
            }


            return isSame;
        }

        /// <summary>
        /// 隐藏角色时需要控制角色有待机动作
        /// </summary>
        public void Hide()
        {
            // Clearing m_IsShow makes the item reusable by the character-data lookup, and also
            // eligible for removal by AvatarRenderManager.ClearData.
            m_IsShow = false;

            if (m_FSM != null)
            {
                m_FSM.TriggerIdle();
            }

            this.gameObject.SetActive(false);

        }

        /// <summary>
        /// Shows the Render.
        /// </summary>
        public void Show()
        {
            m_IsShow = true;
            this.gameObject.SetActive(true);
        }


        /// <summary>
        /// Unlike Hide, this leaves m_IsShow set. The item stays marked as in use, so it is neither
        /// reused by the character-data lookup nor removed by ClearData.
        /// </summary>
        public void HideGameObject()
        {
            if (m_FSM != null)
            {
                m_FSM.TriggerIdle();
            }
            this.gameObject.SetActive(false);
        }


        //上次装备存储和此次不一致
        bool EquipmentInfoSame(GameCharacterData data)
        {
			// Counts must match and each new id must be in the stored list; order is ignored. For
			// example, [1,2,2] against stored [1,2,3] counts as the same.
			bool isSame = true;
			List<int> info = data.EquipmentInfo();
			if (info.Count == m_CharEquipList.Count)
			{
				for (int i = 0; i < info.Count; i++)
				{
					if (!m_CharEquipList.Contains(info[i]))
					{
						isSame = false;
						break;
					}
				}
			}
			else
			{
                isSame = false;
			}

            return isSame;
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public void Clear()
        {
            // Full teardown: the camera target is cleared before the texture is destroyed, and the
            // item itself is returned to the pool last.
            m_IsShow = false;
            ClearInstance();
            ClearFSM();
            m_CharData = null;
            m_Camera.targetTexture = null;
            GameObject.Destroy(m_AvatarTexture);
            m_AvatarTexture = null;
            m_CharEquipList.Clear();
            AssetManager.Instance.DeSpawn(gameObject);
        }

        /// <summary>
        /// Clears the instance.
        /// </summary>
        void ClearInstance()
        {
            // Returns the model to the pool and forgets it.
            if (m_Instance != null)
            {
                AssetManager.Instance.DeSpawn(m_Instance);
                m_Instance = null;
            }
        }

        /// <summary>
        /// Clears the FSM.
        /// </summary>
        void ClearFSM()
        {
            // Only acts when both an FSM and an instance are held; the FSM is a component on that
            // instance, so despawning the instance releases both.
            if (m_FSM != null && m_Instance != null)
            {
                AssetManager.Instance.DeSpawn(m_Instance);
                m_FSM = null;
                m_Instance = null;
            }
        }

        /// <summary>
        /// 重置角色的朝向，角色朝向会受到拖拽操作的影响所以当角色隐藏后需要重置朝向，继续正常显示
        /// </summary>
        public void ResetInstanceRot()
        {
            // Undoes rotation left over from dragging so the next showing faces forward again.
            if (m_Instance != null)
            {
                m_Instance.transform.localEulerAngles = Vector3.zero;
            }
        }


    }

}
