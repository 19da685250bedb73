using PelviRio;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// UI元件类型
    /// </summary>
    public enum UIItemType : byte
    {
        /// <summary>
        /// 地图元件
        /// </summary>
        Cell,
        /// <summary>
        /// 棋盘
        /// </summary>
        Board,

        /// <summary>
        /// 能量颜色设置
        /// </summary>
        EnergyColorSet
    }

    /// <summary>
    /// Equality and hash both use the enum's integer value.
    /// </summary>
    public class NewMaskTypeCompare : IEqualityComparer<NewMaskType>
    {
        public bool Equals(NewMaskType x, NewMaskType y)
        {
            return x == y;
        }

        public int GetHashCode(NewMaskType obj)
        {
            return (int)obj;
        }
    }

    /// <summary>
    ///  记录启用跟隐藏的UI关系
    /// </summary>
    public class UIRelation
    {
        /// <summary>
        /// A pair of panels: the one to close and the one to open.
        /// </summary>
        public UIPanelType CloseUI;
        public UIPanelType OpenUI;
    }

    /// <summary>
    /// 完成任务的奖励物品, 如果是获得碎片太多, 还会填充一个数量 >1 的碎片数据
    /// </summary>
    public class GetRewardItem
    { 
        public UserItemData data;
        public UserItemData pieceData;  // pieceData 是一个name相同 count > 1 的碎片数据
        public bool isDoubleDrop = false;  // 如果是doubleDrop
    }
}
