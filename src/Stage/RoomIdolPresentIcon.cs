/*
 * Shows a touchable idol-present icon on the Room layer. CreateObject builds a child with this
 * component and a 70 by 70 by 1 box collider. Init picks up that collider and attaches a
 * FlashOperateStage to the given flash object. SetDepth applies the sort offset and depth position
 * only after Init, and SetParam only reapplies the layer.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ルームキット配達箱のアイドルプレゼント用アイコン.
	/// </summary>
	public class RoomIdolPresentIcon : MonoBehaviour
    {
	    /// <summary>
	    /// タッチ処理用のブロックコライダー
	    /// </summary>
        private BoxCollider _boxCollider;

		/// <summary>
		/// フラッシュ操作管理クラス(FLASHの当たり判定を有効にするため専用のスクリプトをアタッチして使用する).
		/// </summary>
		private FlashOperateStage _flashOperate;

		public BoxCollider boxCollider
		{
			get
			{
				return _boxCollider;
			}
		}

		/// <summary>
		/// アクティブ有効時.
		/// </summary>
		private void OnEnable()
		{
			gameObject.layer = LayerMask.NameToLayer("Room");
		}

		public static GameObject CreateObject(GameObject parent)
		{
			var obj = NGUITools.AddChild(parent);
			obj.AddComponent<RoomIdolPresentIcon>();
			var collider = obj.AddComponent<BoxCollider>();
			collider.size = new Vector3(70.0f, 70.0f, 1.0f);

			return obj;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(GameObject flashObject)
		{
			// This finds the collider added by CreateObject. It is null if the object was built
			// without one.
			_boxCollider = GetComponent<BoxCollider>();

			_flashOperate = flashObject.AddComponent<FlashOperateStage>();

			// All registered flash callbacks run between attaching the operator and SetFlash.
			RoomSingleton<RoomFlashCallbackManager>.instance.Run();

			_flashOperate.SetFlash();
		}

		/// <summary>
		/// Depth幅のオフセット値をセット.
		/// </summary>
		public void SetDepth(int Depth)
		{
			if (_flashOperate != null)
			{
				_flashOperate.sortOffset = Depth;

				transform.localPosition = RoomUtil.DepthToPos(transform.localPosition, Depth);

			}
		}

		/// <summary>
		/// パラメータを設定.
		/// </summary>
		public void SetParam()
		{
			OnEnable();
		}
	}
}
