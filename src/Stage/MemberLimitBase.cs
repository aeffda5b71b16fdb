/*
 * Builds the long member card list for the limit-break screen. CreateBaseCardList instantiates the
 * list prefab under the frame, resets the shared MemberListManager sort state, and passes the
 * download manager to the list before the list builds its card data. The other methods only expose
 * the created list and the right-side view animation, so the list getters return null until
 * CreateBaseCardList has run.
 */
using UnityEngine;

namespace Stage
{	
	/// <summary>
	/// メンバー限界突破 アクセスポイント描画クラス.
	/// </summary>
	public class MemberLimitBase : ViewBase
	{
		/// <summary>リスト.</summary>
		public GameObject CardList;
		/// <summary>X Num (Test用変数).</summary>
		[SerializeField] private int _xNum;
		/// <summary>フレームのリストの挿入箇所.</summary>
		[SerializeField] private GameObject _frameList = null;
		/// <summary>View Right In.</summary>
		[SerializeField] private ViewInOutAnime _viewRightIn = null;

		#region 非公開メンバ変数
		/// <summary>メンバーカードリスト.</summary>
		private MemberCardListLong _memberCardList;
		/// <summary>カードリスト.</summary>
		private GameObject _cardList;
		#endregion 非公開メンバ変数

		#region プロパティ
		/// <summary>メンバーカードリストのプロパティ.</summary>
		public MemberCardListLong memberCardList { get { return _memberCardList; } }
		#endregion プロパティ

		#region メソッド
		/// <summary>
		/// カードリスト初期化.
		/// </summary>
		/// <param name="manager">カードダウンロードマネージャー.</param>
		public void CreateBaseCardList(MemberCardDownloadManager manager)
		{
			// カードリスト生成
			this._cardList = Instantiate(this.CardList);
			// Assigning transform.parent keeps the world transform, so the local position and
			// scale are reset afterwards to place the list at the frame's origin at unit scale.
			this._cardList.transform.parent = this._frameList.transform;
			this._cardList.transform.localPosition = Vector3.zero;
			this._cardList.transform.localScale = Vector3.one;
			// カードリストのスクリプト取得
			this._memberCardList = this._cardList.GetComponent<MemberCardListLong>();
			// ソートマネージャー初期化
			MemberSingleton<MemberListManager>.instance.listType = 5;
			// The list type is set before SetResetSetting so that the reset applies to that type,
			// and the card data is built only after this reset.
			MemberSingleton<MemberListManager>.instance.SetResetSetting();
			// カードリストスクリプト初期設定
			this._memberCardList.SetCardDownLoadManager(manager);
			this._memberCardList.CreateCardDataList(this._xNum, 0);
			// メッセージ表示 : (現在、カードを所持していません。)
			this._memberCardList.SetNonIdolText(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0076)
			);
			this._memberCardList.ResetScrollViewPosition();
		}

		/// <summary>
		/// ビュー右アニメーション取得.
		/// </summary>
		/// <returns>ビュー右アニメーション.</returns>
		public ViewInOutAnime GetViewRightAnime()
		{
			return this._viewRightIn;
		}

		/// <summary>
		/// フレームのスクリプト取得.
		/// </summary>
		/// <returns>フレームスクリプト.</returns>
		public MemberCardListLong FrameScript()
		{
			return this._memberCardList;
		}
		#endregion メソッド
	}

}
