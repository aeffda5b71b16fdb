/*
 * Builds and runs two popups for the live select screen: a sort popup holding LiveSelectSortParts
 * with decide and cancel buttons, and a card detail popup holding MemberPopupIdolDetail with one
 * close button. Init must run before any open call, because it instantiates both popup prefabs
 * under this object and fills them with their content. Opening the card popup first queues icon
 * textures, and voice data when the card has it, with LiveSelectDownloadManager, and shows the
 * popup only after loading ends. _openType records which popup was last requested and steers the
 * cancel, close and open-finished handling, while the shared close callback clears _isActive and
 * restores the list scroll view.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// スタートアップ - 一部ポップアップ画面
	/// </summary>
	public class LiveSelectGuestPopupManager : MonoBehaviour
	{
		/// <summary>
		/// ポップアップタイプ
		/// </summary>
		public enum ePopupType
		{
			/// <summary>
			/// 表示並び順
			/// </summary>
			Sort,
			/// <summary>
			/// カード詳細
			/// </summary>
			Card_Info
		}

		/// <summary>
		/// Heights for the two popup frames; the sort frame also gets decide and cancel buttons,
		/// the card frame a single close button.
		/// </summary>
		private const Int32 SORT_POPUP_HEIGHT				= 520;
		private const Int32 IDOL_DETAIL_POPUP_HEIGHT		= 600;
		private const Popup.eButtonType SORT_POPUP_BUTTON_TYPE	= Popup.eButtonType.DECIDE_CANCEL;
		private const Popup.eButtonType CARD_INFO_POPUP_BUTTON_TYPE = Popup.eButtonType.CLOSE;

		/// <summary>
		/// These guards make sure each content object is instantiated at most once, even if the
		/// Create methods are called again after Init.
		/// </summary>
		private Boolean _isExistSortPopup						= false;
		private Boolean _isExistCardInfoPopup					= false;
		private Boolean _isActive								= false;
		private Boolean _isInit									= false;
		/// <summary>
		/// Holds whether the list scroll view was enabled before the card popup turned it off. It
		/// starts true, so closing the sort popup re-enables a set scroll view even if no card
		/// popup has run yet.
		/// </summary>
		private Boolean _defaultEnabledScrollView				= true;

		/// <summary>
		/// Holds the last popup type requested. It is not cleared on close, so it keeps naming the
		/// last opened popup afterward.
		/// </summary>
		private ePopupType _openType							= ePopupType.Sort;
		private Popup _popupClass;
		private Popup _popupNoTitleLClass;
		private LiveSelectSortParts _sortPartsClass;
		private MemberPopupIdolDetail _memberPopupIdolDetailClass;
		private UIScrollView _scrollView;

		[SerializeField] private GameObject _popup;
		[SerializeField] private GameObject _popupNoTitleL;
		[SerializeField] private GameObject _sortParts;
		[SerializeField] private GameObject _memberPopupIdolDetail;

		/// <summary>
		/// ポップアップ初期化フラグ受け渡し用
		/// </summary>
		public Boolean isInit { get { return _isInit; } }

		/// <summary>
		/// リストのスクロールビュー渡し用
		/// </summary>
		public UIScrollView scrollView { set { _scrollView = value; } }

		/// <summary>
		/// 全ポップアップ初期化
		/// </summary>
		public void Init()
		{
			// Repeated calls return here, so the prefabs are never instantiated twice.
			if (_isInit == true)
			{
				return;
			}
			_isInit = true;

			// ポップアップ表示 初期化 ===========================
			GameObject popupObject = GameObject.Instantiate(_popup);
			popupObject.transform.SetParent(this.gameObject.transform);
			popupObject.transform.localScale = Vector3.one;

			_popupClass = popupObject.GetComponent<Popup>();
			_popupClass.height = SORT_POPUP_HEIGHT;
			_popupClass.buttonType = SORT_POPUP_BUTTON_TYPE;

			// The first button on both frames is bound to PushCancelButton by method name, so
			// renaming that method breaks the binding.
			EventDelegate buttonEventDelegate = new EventDelegate(this, "PushCancelButton");
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, buttonEventDelegate);
			// Both frames share OnFinishClose, which clears _isActive and restores the list scroll
			// view.
			_popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			// ポップアップ表示 初期化 ===========================

			// カード詳細ポップアップ表示 初期化 ===========================
			GameObject cardPopupObject = GameObject.Instantiate(_popupNoTitleL);
			cardPopupObject.transform.SetParent(this.gameObject.transform);
			cardPopupObject.transform.localScale = Vector3.one;
			
			_popupNoTitleLClass = cardPopupObject.GetComponent<Popup>();
			_popupNoTitleLClass.height	= IDOL_DETAIL_POPUP_HEIGHT;
			_popupNoTitleLClass.buttonType = CARD_INFO_POPUP_BUTTON_TYPE;
			_popupNoTitleLClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			
			EventDelegate cardButtonEventDelegate = new EventDelegate(this, "PushCancelButton");
			_popupNoTitleLClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cardButtonEventDelegate);
			// Only the card frame reports when opening ends, so OnFinishOpen runs only for the
			// card popup.
			_popupNoTitleLClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
			// カード詳細ポップアップ表示 初期化 ===========================

			_isExistSortPopup		= false;
			_isExistCardInfoPopup	= false;
			_isActive				= false;

			CreateSortPopup();
			CreateCardInfoPopup();
		}

		/// <summary>
		/// 並び順ポップアップの中身作成
		/// </summary>
		public void CreateSortPopup()
		{
			if (_isExistSortPopup == true)
			{
				return;
			}

			_isExistSortPopup = true;
			GameObject sortObject	= GameObject.Instantiate(_sortParts);
			sortObject.transform.localScale = Vector3.one;
			
			_sortPartsClass	= sortObject.GetComponent<LiveSelectSortParts>();
			// The sort parts are initialized before they are added to the popup frame.
			_sortPartsClass.Init();

			// ポップアップの中身追加
			_popupClass.AddChild(0, sortObject, 0, 0);
		}

		/// <summary>
		/// カード情報ポップアップの中身作成
		/// </summary>
		public void CreateCardInfoPopup()
		{
			if (_isExistCardInfoPopup == true)
			{
				return;
			}

			_isExistCardInfoPopup = true;
			GameObject idolDetailObject = GameObject.Instantiate(_memberPopupIdolDetail);

			_memberPopupIdolDetailClass	= idolDetailObject.GetComponent<MemberPopupIdolDetail>();
			// The detail frame is built with a null argument here; card data is supplied later in
			// FinishDownloadCardInfo.
			_memberPopupIdolDetailClass.CreateDetailFrame(null);
			_popupNoTitleLClass.AddChild(1, idolDetailObject, 0, 0);
		}

		/// <summary> 決定ボタンを押されたときのイベント </summary>
		public void SetCallBackDecideButton( EventDelegate eventDelegate)
		{
			// The caller supplies the decide action, which goes on the second button; the first
			// button keeps the cancel binding set in Init.
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, eventDelegate );
		}

		/// <summary> 並び順ポップアップ表示 </summary>
		public void OpenSortPopup()
		{
			_openType = ePopupType.Sort;
			// SetInitSelectIndex runs on every open, before the frame is shown.
			_sortPartsClass.SetInitSelectIndex();
			
			// _isActive becomes true as soon as opening is requested and stays true until
			// OnFinishClose runs.
			_isActive = true;
			_popupClass.Open();
		}

		/// <summary> カード情報ポップアップ表示 </summary>
		/// <param name="cardData">表示するカードのcardData</param>
		public void OpenCardInfoPopup(WorkCardData.CardData cardData )
		{
			// The type and active flag are set before the download starts, so a Close during
			// loading sees Card_Info, but Close returns early while loading.
			_openType = ePopupType.Card_Info;
			_isActive = true;

			LiveSelectDownloadManager downloadManager = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;
			
			// Large and petit icons are queued under the card id, and FinishDownloadCardInfo later
			// fetches them by the same type and id.
			downloadManager.AddLoadDataWithTextureCreate(LiveSelectDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId() );
			downloadManager.AddLoadDataWithTextureCreate(LiveSelectDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId() );

			// Voice data is queued only for cards that the master comment data marks as voiced.
			if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice((int)cardData.GetCardId()))
			{
				// ボイスデータの取得
				downloadManager.AddLoadData( "v/card_" + cardData.GetCardId() + ".acb", false );
			}
			
			// The popup opens only after this load finishes, through FinishDownloadCardInfo.
			downloadManager.LoadData( delegate()
			{
				FinishDownloadCardInfo( cardData );
			}, true);
		}

		/// <summary> ポップアップを閉じる </summary>
		public void Close( Boolean isBackKey = false )
		{
			// Close requests, including the back key and cancel, are ignored while the download
			// manager is loading.
			if( SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.IsLoading() )
			{
				return;
			}

			if( isBackKey == true)
			{
				// キャンセル音
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
			}
			
			// Voice playback is stopped only when the card popup was the last one opened.
			if (_openType == ePopupType.Card_Info)
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}

			// Both frames are closed whichever one is showing.
			_popupClass.Close();
			_popupNoTitleLClass.Close();
		}

		/// <summary> ポップアップが開いているか </summary>
		/// return true : オープン中 / false :	 閉じている or 開閉中
		public Boolean IsOpen()
		{
			return _isActive;
		}

		/// <summary>ポップアップのタイプ取得 </summary>
		public ePopupType GetOpenType()
		{
			return _openType;
		}

		/// <summary> ポップアップを開き終わったときのコールバック</summary>
		private void OnFinishOpen()
		{
			// The right panel of the detail view is hidden in FinishDownloadCardInfo before
			// opening, and it is shown here once the open finishes.
			if (_openType == ePopupType.Card_Info)
			{
				_memberPopupIdolDetailClass.VisibleRightPanel(true);
			}
		}

		/// <summary>選択している並び順の順番</summary>
		public int GetSelectAttribute()
		{
			return _sortPartsClass.GetAttributeType();
		}

		/// <summary>選択しているパラメーターの順番</summary>
		public int GetSelectParameter()
		{
			return _sortPartsClass.GetParameterType();
		}

		/// <summary> カード詳細の情報のダウンロード終了</summary>
		/// <param name="cardData">表示したいカードのcardData</param>
		private void FinishDownloadCardInfo(WorkCardData.CardData cardData)
		{
			// ポップアップ表示中はスクロールビューを無効にする
			if (_scrollView != null)
			{
				// The current enabled state is saved so that OnFinishClose only re-enables a
				// scroll view that was enabled before.
				_defaultEnabledScrollView = _scrollView.enabled;
				if (_defaultEnabledScrollView)
				{
					_scrollView.enabled = false;
				}
			}

			LiveSelectDownloadManager downloadManager	= SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;
			_memberPopupIdolDetailClass.VisibleRightPanel(false);
			// The card frame opens from SetCardData's callback, using the textures loaded under
			// this card's id.
			_memberPopupIdolDetailClass.SetCardData(cardData, delegate(){
				_popupNoTitleLClass.Open();
			}, downloadManager.GetTextureById(LiveSelectDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId() ), true, false, downloadManager.GetTextureById( LiveSelectDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId() ) );
		}

		/// <summary> キャンセルボタンを押したときのイベント </summary>
		public void PushCancelButton()
		{
			// Cancelling the sort popup resets the selection through the sort parts before
			// closing.
			if (_openType == ePopupType.Sort)
			{
				_sortPartsClass.ResetSelectIndex();
			}

			// Close may return early while loading, and then the popup stays open.
			Close();
		}

		/// <summary> ポップアップが閉じ終わった時 </summary>
		private void OnFinishClose()
		{
			_isActive = false;
			// The scroll view is re-enabled only if the last saved state was enabled, and then its
			// content is pulled back within bounds.
			if (_scrollView != null && _defaultEnabledScrollView) 
			{
				_scrollView.enabled = true;
				// スクロール先をこちらで補正する
				StageUtil.RestrictWithinBounds (_scrollView);
			}
		}

		/// <summary>
		/// ポップアップの種類 (of the type GetOpenType returns)
		/// </summary>
		public static class PopupType
		{
			/// <summary>
			/// A constant alias of ePopupType.Sort, for comparing against the result of
			/// GetOpenType.
			/// </summary>
			public const ePopupType SORT = ePopupType.Sort;
		}
	}
}
