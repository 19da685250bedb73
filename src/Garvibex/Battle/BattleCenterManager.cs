/*
 * Places the battle stage, maps our heroes' grid coordinates to their stand points, and keeps the
 * camera anchor. InitAllPosition must run first: it fills the coordinate map and creates the
 * camera anchor, and until then lookups return null. FixPos sets the stage on the ground under
 * m_BattleMoveObj. The other getters hand out stand points, effect anchors and the camera anchor
 * by side.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
	/// <summary>
	/// Class of Battle center
	/// </summary>
	public class BattleCenterManager : MonoBehaviour
	{
		public Transform m_BattleMoveObj;
		
		// 我方队伍中每个英雄的位置
		public List<Transform>                          m_MatePos = new List<Transform>();
		// 各位置对应的坐标和我方英雄位置
		private Dictionary<Coordinate,Transform>        m_MatesPosMap = new Dictionary<Coordinate,Transform>();
		
		// 横向领域幅面
		public int CoordinateCountX = 1;
		// 纵向领域幅面
		public int CoordinateCountY = 5;
		
		// 敌方英雄位置
		public Transform m_EnemyPos;

		// 产生在人物身上的物体位置 我方
		public Transform m_MatesSpeObjPos;
		// 产生在人物身上的物体位置 敌方
		public Transform m_EnemySpeObjPos;


        private Transform   m_CameraPos;
        private Transform   m_CameraClone;
        private float       m_CameraFieldOfView;
        public float BattleCameraFieldOfView { get { return m_CameraFieldOfView; } }
		
		/// <summary>
		/// 根据隐形的横向领域布局数据创建可视横向领域布局
		/// </summary>
		public void InitAllPosition()
		{
            // iPos counts every grid cell in row-major order. With the default 1 by 5 grid,
            // Coordinate(0,0) through (0,4) get m_MatePos[0] through [4]. When the list is
            // shorter, the extra cells stay unmapped, because iPos still advances.
            int iPos = 0;
			for(int iY = 0; iY < CoordinateCountX; ++iY)
			{
				for(int iX = 0; iX < CoordinateCountY; ++iX)
				{
					Coordinate temp = new Coordinate(iY,iX);
	
					if(iPos < m_MatePos.Count )
					{
						m_MatesPosMap[temp] = m_MatePos[iPos];
					}
                    iPos ++;
				}
	
			}

            // The loaded camera asset is only read for its local position, rotation and field of
            // view. A new empty child of this object copies that pose, so the anchor moves with
            // the stage.
            GameObject camera = AssetManager.Instance.Load<GameObject>("NormalCamera");
            
            GameObject HookTransform = new GameObject();
            HookTransform.name = "_CameraPos";
            HookTransform.transform.SetParent(transform);

            HookTransform.transform.localPosition = camera.transform.localPosition;
            HookTransform.transform.localRotation = camera.transform.localRotation;

            m_CameraFieldOfView = camera.GetComponent<Camera>().fieldOfView;
            
            m_CameraPos = HookTransform.transform;
            // The clone is a second child with the same world pose. Only m_CameraPos is returned
            // by GetCameraTransform.
            m_CameraClone = Instantiate(m_CameraPos.gameObject).transform;
            m_CameraClone.SetParent(transform);
            m_CameraClone.position = m_CameraPos.position;
            m_CameraClone.rotation = m_CameraPos.rotation;
		}

		/// <summary>
		/// 获取指定横向领域的WorldPos
		/// </summary>
		/// <returns></returns>
		public Transform GetCharacterWorldPosByCoordinate(Coordinate coordinate,CharacterGroup group)
		{
			Transform returnTrans = null;

			// Mates are looked up by coordinate, and an unmapped coordinate gives null. Every
			// enemy shares m_EnemyPos whatever the coordinate. Any other group gives null.
			if (group == CharacterGroup.Mate)
			{
				if(m_MatesPosMap.ContainsKey(coordinate))
				{
					returnTrans = m_MatesPosMap[coordinate];
				}
			}
			else if(group == CharacterGroup.Enemy)
			{
				returnTrans = m_EnemyPos;
			}

			return returnTrans;
		}

		public Transform GetCameraTransform()
		{
			return m_CameraPos;
		}

        public void FixPos()
        {
            float x_ = m_BattleMoveObj.position.x;
            float y_ = m_BattleMoveObj.position.y;
            float z_ = m_BattleMoveObj.position.z;
            RaycastHit hit;
            // The ray starts 3 units above the mover. If it hits, the stage ends 0.1 above the hit
            // point. For example, with the mover at y 0 and ground at y -0.5, the distance is 3.5
            // and the new y is -0.4. With no hit the position is kept, but the rotation is still
            // copied.
            if(Physics.Raycast(new Vector3(x_,y_ + 3,z_),-Vector3.up,out hit))
            {
                float distance_ = hit.distance;       
                transform.position = new Vector3(x_,y_ + 3.1f- distance_,z_);
            }
            transform.rotation = m_BattleMoveObj.rotation;
        }

		/// <summary>
		/// Returns the effect anchor of the opposite side: a mate gets the enemy anchor and an
		/// enemy gets the mate anchor.
		/// </summary>
		public Transform GetOppGroupSpeObjectPos(CharacterGroup group)
		{
			Transform returnTrans = null;
			
			if (group == CharacterGroup.Mate)
			{
				returnTrans = m_EnemySpeObjPos;
			}
			else if(group == CharacterGroup.Enemy)
			{
				returnTrans = m_MatesSpeObjPos;
			}
			
			return returnTrans;
		}


        public bool isPosHavePlace(Coordinate pos)
        {
            bool res_ = true;
            // Only the upper bounds are tested, against the same X and Y counts that
            // InitAllPosition uses.
            if(pos.x >= CoordinateCountX || pos.y >= CoordinateCountY)
            {
                res_ = false;
            }
            return res_;
        }
	}
}
