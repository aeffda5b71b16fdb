/*
 * Creates a new copy of the gacha select popup template as a child of this object through
 * NGUITools.AddChild.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ作成クラス
	/// </summary>
	public class GachaSelectPopupCreater : MonoBehaviour
	{
		#region SerializeField

		/// <summary>
		/// 作成するオブジェクトのオリジン
		/// </summary>
		[SerializeField]
		private GameObject _gachaSelectPopupOrign = null;

		#endregion

		/// <summary>ガチャを作るかガチャ結果を併せて作るか</summary>
		public enum Type
		{
			GahaaSelect,
			GachaResult,
		}


		/// <summary>
		/// ガチャ選択ポップアップ作成
		/// </summary>
		public void Create(Type type)
		{
			// Each call adds another copy under this object; nothing here removes copies made
			// earlier.
			NGUITools.AddChild(base.gameObject, _gachaSelectPopupOrign);
		}
	}
}
