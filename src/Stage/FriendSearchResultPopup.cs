/*
 * Shows one friend plate for a search result. CreatePlate instantiates the plate prefab under the
 * parent and runs its argument-less Init, so it must come before SetFriendData. SetFriendData
 * fills the plate with index 0 and last-login sorting, so it shows elapsed login time.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// フレンド検索結果ポップアップクラス
	/// </summary>
	public class FriendSearchResultPopup : MonoBehaviour
	{
		FriendPlate			_friendPlateClass;
		public FriendPlate	friendPlateClass		{ get { return _friendPlateClass; } }

		// フレンドデータプレート
		[SerializeField]
		GameObject			_prefabPlate;

		// フレンドデータプレートの親
		[SerializeField]
		GameObject			_plateParent;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{

		}

		// プレートを生成する
		public void CreatePlate()
		{
			GameObject instance	= NGUITools.AddChild( _plateParent.gameObject, _prefabPlate );
			_friendPlateClass = instance.GetComponent<FriendPlate>();
			_friendPlateClass.Init();
		}

		// データをセットする
		public void SetFriendData(TempData.FriendTempData friendData)
		{
			_friendPlateClass.SetData( friendData, FriendListBase.eSortType.LAST_LOGIN, 0 );
		}
	}
}
