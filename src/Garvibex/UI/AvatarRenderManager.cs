/******************************************************************
** 描  述:	　渲染小3D角色管理器
*******************************************************************/


using PelviRio;
using UnityEngine;
using System.Collections.Generic;


namespace Garvibex.UI
{

    /// <summary>
    /// 头像渲染管理.
    /// </summary>
    public class AvatarRenderManager : PelviRio.Singleton<AvatarRenderManager>
    {

        /// <summary>
        /// 记录当前渲染的累计数量
        /// </summary>
        private int m_Index;


        /// <summary>
        /// 正在渲染的3D人物列表
        /// </summary>
		List<AvatarRenderItem> m_RenderList = new List<AvatarRenderItem>();

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearData()
        {
            // Clears and removes every item that is null or not shown; shown items are kept.
            // Removal happens in a second loop so m_RenderList is not changed while it is being
            // indexed.
            List<AvatarRenderItem> removeList = null;
            for (int i = 0; i < m_RenderList.Count; i++)
            {
                // Evaluates as (not null and not shown) or null, because && binds tighter than ||.
                if (m_RenderList[i] != null && !m_RenderList[i].IsShow || m_RenderList[i] == null)
                {

                    if (removeList == null)
                        removeList = new List<AvatarRenderItem>();

                    removeList.Add(m_RenderList[i]);
                    //清除数据
                    if (m_RenderList[i] != null)
                        m_RenderList[i].Clear();
                }
            }

            if (removeList != null)
            {

                for (int i = 0; i < removeList.Count; i++)
                {
                    m_RenderList.Remove(removeList[i]);
                }
            }
        }

        /// <summary>
        /// Inits the Render manager.
        /// </summary>
        public void Init()
        {

        }

        /// <summary>
        /// Creats the Render.
        /// </summary>
        /// <returns>The Render.</returns>
        /// <param name="data">Data.</param>
		public AvatarRenderItem CreatRender(GameCharacterData data, Vector2 size)
        {

            ///检查是否已经包含了
            var titem = FindAvatarRenderHad(data, size);

            // A found item has already been shown by FindAvatarRenderHad, and the else branch
            // shows it again.
            if (titem == null)
            {
                // If the loaded prefab has no AvatarRenderItem, null is returned and the instance
                // is not tracked.
                GameObject instance = AssetManager.Instance.LoadInstance("AvatarRender");
                //减少反射消耗
                titem = instance.GetComponent<AvatarRenderItem>();

                if (titem != null)
                {
                    titem.transform.SetParent(this.transform);
                    // m_Index only increases and ClearData does not reset it, so new items sit at
                    // x = 0, 5, 10 and so on under the manager.
                    titem.transform.localPosition = new Vector3(m_Index++ * 5, 0, 0);


                    // Parenting and positioning happen before Init loads the model under the
                    // item's anchor.
                    titem.Init(data, size);
                    m_RenderList.Add(titem);
                }
            }
            else
            {
                titem.Show();
            }

            return titem;

        }

        /// <summary>
        /// Finds the avatar Render had.
        /// </summary>
        /// <returns>The avatar Render had.</returns>
        /// <param name="data">Data.</param>
        /// <param name="size">Size.</param>
        AvatarRenderItem FindAvatarRenderHad(GameCharacterData data, Vector2 size)
        {
            // The first match wins and is shown at once. Show sets m_IsShow, so that item fails
            // IsRenderSame for the next request and is not handed out twice.
            AvatarRenderItem retItem = null;
            for (int i = 0; i < m_RenderList.Count; i++)
            {
                if (m_RenderList[i].IsRenderSame(data, size))
                {
                    retItem = m_RenderList[i];
                    m_RenderList[i].Show();
                    break;
                }
            }
            return retItem;
        }



        /// <summary>
        /// Creats the Render.
        /// </summary>
        /// <returns>The Render.</returns>
        /// <param name="modelName">Model name.</param>
		public AvatarRenderItem CreatRender(string modelName, Vector2 size)
        {
            ///检查是否已经包含了
            var titem = FindAvatarRenderHad(modelName, size);

            if (titem == null)
            {
                GameObject instance = AssetManager.Instance.LoadInstance("AvatarRender");
                //减少反射消耗
                titem = instance.GetComponent<AvatarRenderItem>();

                if (titem != null)
                {
                    titem.transform.SetParent(this.transform);
                    titem.transform.localPosition = new Vector3(m_Index++ * 5, 0, 0);


                    titem.Init(modelName, size);
                    m_RenderList.Add(titem);
                }
            }


            // There is no else branch, because FindAvatarRenderHad already shows a matched item.
            return titem;

        }

        /// <summary>
        /// Finds the avatar Render had.
        /// </summary>
        /// <returns>The avatar Render had.</returns>
        /// <param name="modelName">Model name.</param>
        /// <param name="size">Size.</param>
        AvatarRenderItem FindAvatarRenderHad(string modelName, Vector2 size)
        {
            // The loop does not stop at a match, so every matching item is shown and the last one
            // is returned.
            AvatarRenderItem retItem = null;
            for (int i = 0; i < m_RenderList.Count; i++)
            {
                if (m_RenderList[i].IsRenderSame(modelName, size))
                {
                    retItem = m_RenderList[i];
                    m_RenderList[i].Show();
                }
            }
            return retItem;
        }



    }

}
