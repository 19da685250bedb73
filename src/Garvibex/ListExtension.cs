using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 泛型扩展
/// </summary>
namespace Garvibex
{
	public static class ListExtension
	{
		/// <summary>
		/// 列表交换
		/// </summary>
		/// <param name="list">List.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public static void Swap<T> (this List<T> list, int x, int y)
		{
			// Both indices must lie within the list; equal indices leave it unchanged.
			T temp = list [x];
			list [x] = list [y];
			list [y] = temp;
		}
		/// <summary>
		/// 泛型类的集合差集
		/// </summary>
		/// <param name="list">List.</param>
		/// <param name="l2">L2.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void SubstractList<T> (this List<T> list, List<T> l2)
		{
			foreach (var x in l2) {
				// List.Remove drops only the first match, so each item of l2 removes one copy: [1,
				// 1, 2] minus [1] leaves [1, 2].
				if (list.Contains (x))
					list.Remove (x);
			}
		}

		/// <summary>
		/// List 随机选取几个
		/// </summary>
		/// <param name="list">List.</param>
		/// <param name="maxNum">Max number.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static List<T> RandomSelectList<T> (this List<T> list, int maxNum)
		{
			List<T> selectList = null;
			// When the list already fits, the same list object is returned, not a copy.
			if (list.Count <= maxNum)
				selectList = list;
			else {
				selectList = new List<T> ();
				// The loop stops at the number of distinct items, so duplicates cannot keep it
				// running, and the result holds no duplicates. [4, 4, 5] with maxNum 2 gives 4 and
				// 5 in random order.
				int distinctCount = new HashSet<T> (list).Count;
				do {
					T selecttemp = list [UnityEngine.Random.Range(0, list.Count)];
					if (!selectList.Contains (selecttemp)) {
						selectList.Add (selecttemp);
					}
				} while (selectList.Count < maxNum && selectList.Count < distinctCount);
			}
			return selectList;
		}

		public static T RandomSelectList<T> (this List<T> list)
		{
			// Random.Range with ints excludes the upper bound. An empty list gives index 0, which
			// is out of range.
			int num = UnityEngine.Random.Range (0, list.Count);
			return list [num];
		}
	}
}
