using UnityEngine;

/// <summary>
/// GameObject の汎用処理
/// </summary>
public static class GameObjectUtility
{
	/// <summary>
	/// 親を設定し、ローカルの位置・回転・スケールを初期化する
	/// </summary>
	public static void SetTransformParent(GameObject child, Transform parent)
	{
		Transform transform = child.transform;
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 名前で子孫を探す (depth first, the root itself excluded); null when none has the name.
	/// </summary>
	public static Transform FindChild(string name, Transform root)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChild(name, child);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
