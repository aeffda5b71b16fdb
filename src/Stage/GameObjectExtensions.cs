using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// GameObject の拡張メソッド
	/// </summary>
	public static class GameObjectExtensions
	{
		/// <summary>
		/// 子孫の GameObject を全て取得する (the object itself excluded); inactive ones only with
		/// includeInactive.
		/// </summary>
		public static GameObject[] GetChildren(this GameObject self, bool includeInactive = false)
		{
			Transform[] transforms = self.GetComponentsInChildren<Transform>(includeInactive);
			List<GameObject> children = new List<GameObject>(transforms.Length);
			for (int i = 0; i < transforms.Length; i++)
			{
				if (transforms[i] != self.transform)
				{
					children.Add(transforms[i].gameObject);
				}
			}
			return children.ToArray();
		}

		public static GameObject[] GetChildren(this Component self, bool includeInactive = false)
		{
			return self.gameObject.GetChildren(includeInactive);
		}

		/// <summary>
		/// 親を設定する (as GameObjectUtility.SetTransformParent)
		/// </summary>
		public static void SetTransformParent(this GameObject self, Transform parent)
		{
			GameObjectUtility.SetTransformParent(self, parent);
		}
	}
}
