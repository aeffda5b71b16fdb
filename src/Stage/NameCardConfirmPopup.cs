/*
 * Drives one confirmation dialog holding seven panel groups and shows one at a time, for name-card
 * editing, exchange requests, favorites and rewards. Init must run first, since SetPopupData and
 * SetRequestCardData read master static text through the cached MasterDataManager. SetPopupData
 * turns on the panel for the given type, fills its title and fixed texts, turns the other six off
 * and stores the dialog height that GetHeight returns. Texts that vary per use come from separate
 * setters: SetResultTextWithHeight for the result panel, SetFavoriteText and SetGetExplainText for
 * those panels, and SetRequestCardData for the requester's card, name and time.
 */
using UnityEngine;
using CardParameter = Stage.TempData.NameCardListTempData;

namespace Stage
{
	/// <summary>
	/// 名刺確認ポップアップ.
	/// </summary>
	public class NameCardConfirmPopup : MonoBehaviour
	{
		// 名刺編集時の確認ポップアップ項目
		[SerializeField] private GameObject	_editEndObj			= null;	// 名刺編集終了ポップアップオブジェクト
		[SerializeField] private UILabel	_editEndTitleLabel	= null;	// 名刺編集終了ポップアップ　タイトル
		[SerializeField] private UILabel	_editEndExplainLabel= null;	// 名刺編集終了ポップアップ　説明
		[SerializeField] private UILabel	_editEndCautionLabel= null;	// 名刺編集終了ポップアップ　注意事項

		// 名刺編集中の適用確認ポップアップ項目
		[SerializeField] private GameObject _applyObj			= null;	// 名刺適用確認オブジェクト
		[SerializeField] private UILabel	_applyTitleLabel	= null;	// 名刺適用確認ポップアップ　タイトル
		[SerializeField] private UILabel	_applyExplainLabel	= null;	// 名刺適用確認ポップアップ　説明文

		// 結果ポップアップ項目
		[SerializeField] private GameObject	_resultObj			= null;	// 結果ポップアップオブジェクト
		[SerializeField] private GameObject	_resultTitleObj		= null;	// 結果ポップアップ　タイトルオブジェクト
		[SerializeField] private UILabel	_resultTitleLabel	= null;	// 結果ポップアップ　タイトル
		[SerializeField] private UILabel	_resultLabel		= null;	// 結果ポップアップ　文章

		// 交換・断り確認・リクエストポップアップ項目
		[SerializeField] private GameObject	_requestObj			= null;	// 交換・断り確認ポップアップオブジェクト
		/// <summary>
		/// SetRequestCardData adds card icon prefab instances as children of this object.
		/// </summary>
		[SerializeField] private GameObject	_parentCardIcon		= null;	// 交換・断り確認ポップアップ　カードアイコンを子に持つオブジェクト
		[SerializeField] private GameObject _prefabCardIcon		= null;	// 交換・断り確認ポップアップ　カードアイコンのプレハブ
		[SerializeField] private UILabel	_requestTitleLabel	= null;	// 交換・断り確認ポップアップ　タイトル
		[SerializeField] private UILabel	_requestUserLabel	= null;	// 交換・断り確認ポップアップ　利用者
		[SerializeField] private UILabel	_requestTimeTitleLabel	= null;	// 交換・断り確認ポップアップ　日時タイトル
		[SerializeField] private UILabel	_requestTimeLabel	= null;	// 交換・断り確認ポップアップ　日時
		[SerializeField] private UILabel	_requestExplainLabel= null;	// 交換・断り確認ポップアップ　説明文

		// 一括交換・断りポップアップ項目
		[SerializeField] private GameObject _allExchangeOrDenyObj 	 = null;	// 交換・断りポップアップオブジェクト
		[SerializeField] private UILabel	_allExchangeOrDenyTitle   = null;	// 交換・断りポップアップ　タイトル
		[SerializeField] private UILabel	_allExchangeOrDenyExplain= null;	// 交換・断りポップアップ　説明文
		[SerializeField] private UILabel	_allExchangeOrDenyCaution= null;	// 交換・断りポップアップ　注意文
		
		// お気に入りポップアップ項目
		[SerializeField] private GameObject _favoriteObj		= null;	// お気に入りポップアップオブジェクト
		[SerializeField] private UILabel	_favoriteTitle		= null;	// お気に入りポップアップ　タイトル
		[SerializeField] private UILabel	_favoriteExplain	= null;	// お気に入りポップアップ　説明文		
		
		// 新規報酬ポップアップ項目
		[SerializeField] private GameObject	_getObj				= null;	// 報酬ポップアップオブジェクト
		[SerializeField] private UILabel	_getTitle			= null;	// 報酬ポップアップ　タイトル
		[SerializeField] private UILabel	_getExplain			= null;	// 報酬ポップアップ　説明文

		private MasterDataManager 	_masterDataManager;		// MasterDataManager
		private CardIcon 			_cardIcon;				// カードアイコン
		/// <summary>
		/// Height for the current type; 0 until set, and left unchanged by ConfirmResult and
		/// unknown types, which depend on SetResultTextWithHeight or an earlier value.
		/// </summary>
		private int		 			_popupHeight;			// ポップアップ高さ

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// Caches the master data singleton; every static text lookup in this class goes
			// through this field.
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
		}

		/// <summary>
		/// ポップアップの設定.
		/// </summary>
		/// <param name="popupType">開くポップアップの種類.</param>
		public void SetPopupData(NameCardPopupManager.ePopupType popupType)
		{
			// Every listed case enables one panel and disables the other six, so a new panel
			// object must be switched off in every case here, or it stays visible beside the
			// chosen one.
			switch(popupType)
			{
				// 編集終了前の保存確認
				case NameCardPopupManager.ePopupType.ConfirmEditNotSave:
					{
						// タイトル登録
						this._editEndTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Common0160);

						// 説明文登録
						string explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0047);
						this._editEndExplainLabel.text = explain;

						// 注意文登録
						string caution = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0048);
						this._editEndCautionLabel.text = caution;

						// ポップアップ設定
						this._editEndObj.SetActive(true);
						
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				// 名刺適用前の確認
				case NameCardPopupManager.ePopupType.ConfirmApply:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0113);
						this._applyTitleLabel.text = title;

						// 説明文登録
						string explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0118);
						this._applyExplainLabel.text = explain;

						// ポップアップ設定
						this._applyObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._resultObj.SetActive(false);	
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				// 結果文
				case NameCardPopupManager.ePopupType.ConfirmResult:
					{
						// Only visibility changes here: the text, title and height come from
						// SetResultTextWithHeight, which is independent of this call and can run
						// before or after it.
						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(true);
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);
					}
					break;

				// 交換
				case NameCardPopupManager.ePopupType.ConfirmExchange:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0003);	// ◆名刺名の名称が入る
						// Exchange and turn-down share the request panel and the same title,
						// differ only in explain text, and use height 380 rather than the 300 used
						// by the other cases that set one.
						this._requestTitleLabel.text = title;

						// 説明文登録
						string explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0109);
						this._requestExplainLabel.text = explain;

						// ポップアップ設定
						this._requestObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 380;
					}
					break;

				// 断る
				case NameCardPopupManager.ePopupType.ConfirmTurnDown:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0003);	// ◆名刺名の名称が入る
						this._requestTitleLabel.text = title;

						// 説明文登録
						string explain = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0111);
						this._requestExplainLabel.text = explain;

						// ポップアップ設定
						this._requestObj.SetActive(true);
						
						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 380;
					}
					break;

				// 一括交換
				case NameCardPopupManager.ePopupType.ConfirmAllExchange:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0101);
						this._allExchangeOrDenyTitle.text = title;

						// 説明文登録
						// マスター未指定につき直接記入
						string explain = "名刺をまとめて20件交換します\nよろしいですか？";
						this._allExchangeOrDenyExplain.text = explain;

						// 注意文登録
						string caution = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0103);
						// Both bulk cases, exchange and deny, use this same caution text.
						this._allExchangeOrDenyCaution.text = caution;

						// ポップアップ設定
						this._allExchangeOrDenyObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				// 一括断る
				case NameCardPopupManager.ePopupType.ConfirmAllDeny:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0106);
						this._allExchangeOrDenyTitle.text = title;

						// 説明文登録
						// マスター未指定につき直接記入
						string explain = "名刺の交換依頼をまとめて20件断ります\nよろしいですか？";
						this._allExchangeOrDenyExplain.text = explain;

						// 注意文登録
						string caution = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0103);
						this._allExchangeOrDenyCaution.text = caution;

						// ポップアップ設定
						this._allExchangeOrDenyObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);					
						this._favoriteObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				// お気に入り登録
				case NameCardPopupManager.ePopupType.ConfirmFavorite:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0080);
						// Favorite, release and delete share this panel and differ only by title;
						// its explain text must be set through SetFavoriteText.
						this._favoriteTitle.text = title;

						// ポップアップ設定
						this._favoriteObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				// お気に入り解除
				case NameCardPopupManager.ePopupType.ConfirmRelease:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0083);
						this._favoriteTitle.text = title;

						// ポップアップ設定
						this._favoriteObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				// 削除
				case NameCardPopupManager.ePopupType.ConfirmDelete:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0086);
						this._favoriteTitle.text = title;

						// ポップアップ設定
						this._favoriteObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._getObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;

				case NameCardPopupManager.ePopupType.ConfirmGet:
					{
						// タイトル登録
						string title = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0120);
						// The explain line for this panel is set separately by SetGetExplainText.
						this._getTitle.text = title;

						// ポップアップ設定
						this._getObj.SetActive(true);

						this._editEndObj.SetActive(false);
						this._applyObj.SetActive(false);
						this._resultObj.SetActive(false);
						this._requestObj.SetActive(false);
						this._allExchangeOrDenyObj.SetActive(false);
						this._favoriteObj.SetActive(false);

						// ポップアップの高さ変更
						this._popupHeight = 300;
					}
					break;
				// Unknown types leave every panel and the stored height as they were.
				default:
					break;
			}
		}

		/// <summary>
		/// 結果文登録.
		/// </summary>
		public void SetResultTextWithHeight(string text, int height, bool visibleTitle = false, string titleText = "", int titleObjHeight = 0, float explainHeight = 33f)
		{
			// 文言のセット
			this._resultLabel.text = text;

			// Yを変更
			Vector3 pos = this._resultLabel.transform.localPosition;
			// explainHeight is the label's absolute local Y, not an offset; 33 applies when no
			// value is passed.
			pos.y = explainHeight;	// 税表記のあるなしで文言設置を微妙に調整する

			// Only Y changes; the label keeps its current X and Z.
			this._resultLabel.transform.localPosition = pos;

			// 高さ設定
			this._popupHeight = height;

			// タイトル表示設定
			if(visibleTitle)
			{
				// xの位置を考慮して設定する
				float posX = this._resultTitleObj.transform.localPosition.x;
				this._resultTitleObj.SetActive(true);
				// The title object keeps its X, moves to titleObjHeight on Y and has Z reset to 0.
				this._resultTitleObj.transform.localPosition = new Vector3(posX, titleObjHeight, 0f);	// Y位置セット
				this._resultTitleLabel.text = titleText;
			}
			else
			{
				// With the title hidden, titleText and titleObjHeight are ignored.
				this._resultTitleObj.SetActive(false);
			}
		}

		/// <summary>
		/// お気に入りの文言セット.
		/// </summary>
		/// <param name="text">テキスト.</param>
		public void SetFavoriteText(string text)
		{
			// Fills the explain line shared by favorite, release and delete; the text stays until
			// set again, even when the type changes.
			this._favoriteExplain.text = text;
		}

		/// <summary>
		/// 報酬の文言セット.
		/// </summary>
		/// <param name="text">テキスト.</param>
		public void SetGetExplainText(string text)
		{
			// Fills the reward panel's explain line, which SetPopupData does not touch.
			this._getExplain.text = text;
		}

		/// <summary>
		/// 交換・断り時のカードデータ登録.
		/// </summary>
		public void SetRequestCardData(CardParameter infoData)
		{
			// カードアイコン生成
			GameObject obj = NGUITools.AddChild(this._parentCardIcon, this._prefabCardIcon);
			// Each call adds another icon under _parentCardIcon; _cardIcon refers only to the
			// newest one.
			this._cardIcon = obj.GetComponent<CardIcon>();

			// アイコン形式の設定(ステージ名刺・服飾未実装)
			this._cardIcon.SetActiveAll(false);	// アイコン内オブジェクトの非表示

			// The card id is cast to int for the master lookup, and the result goes straight to
			// the icon together with a path template holding a six-digit {0:000000} field.
			MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get((int)infoData._cardId);
			this._cardIcon.SetMasterCardData(masterCardData, "Card/{0:000000}/card/card_{0:000000}_s");	// No8

			// 交換・断りポップアップ日時設定
			// 時間指定
			string requestTime = TimeUtil.ToUserTimeJapan((long)infoData._exchangeRequestTime);

			// The request time is cast to long and formatted for display by
			// TimeUtil.ToUserTimeJapan.
			this._requestTimeLabel.text = requestTime;

			// ID
			this._requestUserLabel.text = (string)infoData._name;

			// 依頼時期タイトル
			this._requestTimeTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0097);
		}

		/// <summary>
		/// 高さを取得.
		/// </summary>
		public int GetHeight()
		{
			// Returns the height from the last SetPopupData or SetResultTextWithHeight call that
			// set one.
			return this._popupHeight;
		}
	}
}
