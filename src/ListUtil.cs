/*
 * Extension helpers picking or reordering list elements with Unity's random generator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ListUtil
{
	/// <summary>
	/// リストからランダムに一つ取得する拡張メソッド
	/// </summary>
	public static T GetRandom<T>(this IList<T> self)
	{
		return self[Random.Range (0, self.Count)];
	}

	public static List<T> Shuffle<T>(this List<T> list)
	{
		for(int i=0; i<list.Count; i++)
		{
			T tmp = list[i];
			// Integer Random.Range excludes the maximum, so indices 0 to Count-1, including i
			// itself, can be drawn.
			int randomIdx = Random.Range(0,list.Count);
			list[i] = list[randomIdx];
			list[randomIdx] = tmp;
		}
		return list;
	}
}
