/*
 * Shows and edits the name-card exchange settings popup: the request-type radio selection, the
 * distribution exchange-button toggle and two auto-request toggles. Init fills every label from
 * master static text and loads the saved exchange type and distribution state from TempData's
 * nameCardTempData. Open reloads those saved values, and also the two auto-request flags when
 * VER_250_ENABLE is set. Each toggle method sets its bool field and swaps which of its two buttons
 * is visible, so field and display change together. The public properties expose the current
 * choices to the caller. Init also shows or hides the auto-request block and moves the
 * distribution block to match NameCardDefine.DIST_LIVE_ENABLE.
 */
using UnityEngine;

namespace Stage
{
	public class NameCardSettingPopup : MonoBehaviour 
	{
		/// <summary>
		/// Values 0–3 line up with the radio-button option indexes that Init labels, so a saved
		/// exchange type cast to int selects the matching option.
		/// </summary>
		public enum eRequestType
		{
			Confirm = 0,		// 要確認
			AutoApproval,		// 自動承認
			FriendOnly,			// フレンドのみ
			AutoDenial,			// 自動拒否
		}

		[SerializeField] private UILabel				_titleLabel;
		[SerializeField] private UILabel				_requestSettingTitleLabel;			// 交換リクエスト設定
		[SerializeField] private UILabel				_requestSettingExplainLabel;		// 交換リクエスト設定について
		[SerializeField] private UILabel				_distributionTitleLabel;			// 配信の交換ボタン表示
		[SerializeField] private UILabel				_distributonExplainLabel;			// 配信の交換ボタン表示について
		[SerializeField] private UILabel				_distributionLabel;					// 交換ボタンを表示
		[SerializeField] private RadioButton			_radioButton;						// ラジオボタン
		[SerializeField] private StageButton2D			_distributionButtonOn;				// 配信交換　ON
		[SerializeField] private StageButton2D			_distributionButtonOff;				// 配信交換　OFF

		// 配信のみリクエストを表示するかどうか
		// 表示する場合は-250変更に関わる項目を反映させる
		#region -250 Enable
		[SerializeField] private GameObject				_autoRequestObj;					// 配信交換時の自動リクエストに関わる項目
		[SerializeField] private GameObject				_distributonObj;					// 配信の交換ボタン表示に関わる項目
		[SerializeField] private UIScrollView			_scrollView;						// スクロールビュー
		[SerializeField] private GameObject				_scrollContents;					// スクロールビュー内の中身
		
		[SerializeField] private UILabel				_autoRequestTitleLabel;				// 配信交換時の自動リクエスト
		[SerializeField] private UILabel				_autoRequestExplainLabel;			// 交換リクエスト設定についてで出す内容とは別物
		[SerializeField] private UILabel				_autoRequestGuestLabel;				// メイン交換希望ガスト
		[SerializeField] private UILabel				_autoRequestPartyLabel;				// 所持ガスト交換希望
		[SerializeField] private StageButton2D			_guestButtonOn;						// メイン交換ガスト配信交換　ON
		[SerializeField] private StageButton2D			_guestButtonOff;					// メイン交換ガスト配信交換　OFF
		[SerializeField] private StageButton2D			_partyButtonOn;						// 所持ガスト配信交換　ON
		[SerializeField] private StageButton2D			_partyButtonOff;					// 所持ガスト配信交換　OFF
		#endregion -250 Enable

		private bool									_isRequestGuest;					// 「配信交換」オン・オフ　false：オフ, true：オン
		private bool									_isRequestParty;					// 「所持ガスト配信交換」オン・オフ　false：オフ, true：オン
		private bool									_isDistribution;					// 「交換ボタンを表示」オン・オフ　false：オフ, true：オン

		private readonly Vector3 						DISTRIBUTON_POS_BEFORE 		= new Vector3(0.0f, -82.0f, 0.0f);		// 配信の交換ボタン表示についての一番下の位置
		private readonly Vector3 						DISTRIBUTON_POS_AFTER		= new Vector3(0.0f, -280.0f, 0.0f);		// 配信の交換ボタン表示についての一番下の位置
		private readonly Vector3 						SCROLL_CONTENTS_POS 		= new Vector3(0.0f, -16.0f, 0.0f);		// スクロールビュー内のコンテンツポジション

		#region property
		/// <summary>
		/// 「配信交換」オン・オフ
		/// false：オフ
		/// true :オン
		/// </summary>
		public bool isRequestGuest
		{
			get
			{
				return _isRequestGuest;
			}
			set
			{
				_isRequestGuest = value;
			}
		}
	
		/// <summary>
		/// 「所持ガスト配信交換」オン・オフ
		/// false：オフ
		/// true :オン
		/// </summary>
		public bool isRequestParty
		{
			get
			{
				return _isRequestParty;
			}
			set
			{
				_isRequestParty = value;
			}
		}

		/// <summary>
		/// 「交換ボタンを表示」オン・オフ
		/// false：オフ
		/// true :オン
		/// </summary>
		public bool isDistribution
		{
			get
			{
				return _isDistribution;
			}
			set
			{
				_isDistribution = value;
			}
		}

		/// <summary>
		/// Exposes the radio button so its selectIndex can be read back as the chosen request type.
		/// </summary>
		public RadioButton requestButton
		{
			get
			{
				return _radioButton;
			}
			set
			{
				_radioButton = value;
			}

		}
		#endregion property

		// ------------------------------------------------------
		// method
		// ------------------------------------------------------
		// 初期化処理	
		public void Init()
		{
			// Both singletons are read directly, so MasterDataManager and TempData must exist
			// before Init runs.
			MasterDataManager masterDataMan		= SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.NameCardTempData nameCardData						= SingletonMonoBehaviour<TempData>.instance.nameCardTempData;

			// 交換リクエスト設定
			_radioButton.Init( 0 );		// 初期値0
			_titleLabel.text 					= masterDataMan.GetStaticText( StaticText.TextId.NameCard0006 );			// 交換リクエストのタイトル
			_requestSettingTitleLabel.text 		= masterDataMan.GetStaticText( StaticText.TextId.NameCard0009 );			// 交換リクエスト設定
			_requestSettingExplainLabel.text 	= masterDataMan.GetStaticText( StaticText.TextId.NameCard0010 );			// 交換リクエスト設定に関する説明
			_autoRequestTitleLabel.text			= masterDataMan.GetStaticText( StaticText.TextId.NameCard0159 );			// 配信交換時の自動リクエスト
			_autoRequestExplainLabel.text		= masterDataMan.GetStaticText( StaticText.TextId.NameCard0162 );			// 配信交換時の自動リクエストに関する説明
			_autoRequestGuestLabel.text			= masterDataMan.GetStaticText( StaticText.TextId.NameCard0160 );			// メイン交換ガスト
			_autoRequestPartyLabel.text			= masterDataMan.GetStaticText( StaticText.TextId.NameCard0161 );			// 所持ガスト配信交換
			// The four option texts go to indexes 0–3 in the same order as eRequestType: confirm,
			// auto-approve, friends only, deny.
			_radioButton.SetTextByIndex( 0, masterDataMan.GetStaticText( StaticText.TextId.NameCard0011 ) );				// ラジオボタン要確認
			_radioButton.SetTextByIndex( 1, masterDataMan.GetStaticText( StaticText.TextId.NameCard0012 ) );				// ラジオボタン自動承認
			_radioButton.SetTextByIndex( 2, masterDataMan.GetStaticText( StaticText.TextId.NameCard0013 ) );				// ラジオボタンフレンドのみ
			_radioButton.SetTextByIndex( 3, masterDataMan.GetStaticText( StaticText.TextId.NameCard0014 ) );				// ラジオボタン拒否

			// 配信の交換ボタン表示
			_distributionTitleLabel.text 		= masterDataMan.GetStaticText( StaticText.TextId.NameCard0015 );			// 配信の交換ボタン表示
			_distributonExplainLabel.text		= masterDataMan.GetStaticText( StaticText.TextId.NameCard0016 );			// 配信の交換ボタン表示に関する説明
			_distributionLabel.text 			= masterDataMan.GetStaticText( StaticText.TextId.NameCard0017 );			// 交換ボタンを表示

			// 交換リクエスト
			_radioButton.selectIndex 	= (int)nameCardData._exchangeType;
			
			// 交換ボタン表示イ
			_isDistribution				= nameCardData._distributionType == TempData.NameCardTempData.eDistributionType.DISTRIBUTION_ON;	// 交換ボタンを表示
			// The On/Off helpers are called instead of only keeping the bool, so the field and the
			// visible button pair are set together.
			if( _isDistribution )
			{
				// ON
				DistributonButtonOn();
			}
			else
			{
				// OFF
				DistributonButtonOff();
			}

			// With the flag on, the auto-request block is shown and the distribution block moves
			// from y -82 to y -280, 198 units lower. With it off, the block is hidden and the
			// distribution block goes back to -82.
			if( NameCardDefine.DIST_LIVE_ENABLE )
			{
				// 交換時の自動リクエスト表示
				_autoRequestObj.SetActive( true );

				// 配信の交換ボタン表示を下げる
				_distributonObj.transform.localPosition = DISTRIBUTON_POS_AFTER;
				
				// 配信交換
				if( _isRequestGuest )
				{
					// ON
					RequestGuestButtonOn();
				}
				else
				{
					// Init does not read _isRequestGuest or _isRequestParty from TempData, so
					// these branches use the fields' current values (false on a new component).
					// Open is where the saved flags are loaded.
					RequestGuestButtonOff();
				}

				// 所持ガスト配信交換
				if( _isRequestParty )
				{
					// ON
					RequestParyButtonOn();
				}
				else
				{
					RequestPartyButtonOff();
				}
			}
			else
			{
				// 交換時の自動リクエスト非表示
				_autoRequestObj.SetActive( false );

				// 配信の交換ボタン表示を上げる
				_distributonObj.transform.localPosition = DISTRIBUTON_POS_BEFORE;
			}
		}


		/// <summary>
		/// ポップアップ表示処理	
		/// </summary>
		public void Open()
		{
			// Runs on every Open, so toggles changed since the last Open but not stored back into
			// nameCardTempData are replaced by the stored values.
			TempData.NameCardTempData nameCardData	= SingletonMonoBehaviour<TempData>.instance.nameCardTempData;

			// 交換リクエスト
			_radioButton.selectIndex = (int)nameCardData._exchangeType;
			
			// 交換ボタン表示	
			_isDistribution = nameCardData._distributionType == TempData.NameCardTempData.eDistributionType.DISTRIBUTION_ON? true : false;
			if( _isDistribution )
			{
				// ON
				DistributonButtonOn();
			}
			else
			{
				// OFF
				DistributonButtonOff();
			}

			// Only the flags and their button pairs are refreshed here. Showing the auto-request
			// block and positioning it are done in Init.
			if( NameCardDefine.VER_250_ENABLE )
			{
				// 配信交換
				_isRequestGuest = nameCardData._isRequestGuest;
				if( _isRequestGuest )
				{
					// ON
					RequestGuestButtonOn();
				}
				else
				{
					RequestGuestButtonOff();
				}

				// 所持ガスト配信交換
				_isRequestParty = nameCardData._isRequestParty;
				if( _isRequestParty )
				{
					// ON
					RequestParyButtonOn();
				}
				else
				{
					RequestPartyButtonOff();
				}
			}
		}


		// 交換ボタン表示　ON
		public void DistributonButtonOn()
		{
			// In the on state the ON button object is hidden and the OFF button is shown. The Off
			// method does the reverse, so after either call exactly one button of the pair is
			// active.
			_isDistribution = true;

			_distributionButtonOn.gameObject.SetActive( false );
			_distributionButtonOff.gameObject.SetActive( true );
		}


		// 交換ボタン表示　OFF
		public void DistributonButtonOff()
		{
			_isDistribution = false;

			_distributionButtonOn.gameObject.SetActive( true );
			_distributionButtonOff.gameObject.SetActive( false );
		}

		// 配信交換　ON
		public void RequestGuestButtonOn()
		{
			// Same pairing as the distribution buttons: on hides the guest ON button and shows the
			// guest OFF button.
			_isRequestGuest = true;

			_guestButtonOn.gameObject.SetActive( false );
			_guestButtonOff.gameObject.SetActive( true );
		}

		// 配信交換　OFF
		public void RequestGuestButtonOff()
		{
			_isRequestGuest = false;

			_guestButtonOn.gameObject.SetActive( true );
			_guestButtonOff.gameObject.SetActive( false );
		}

		// 所持ガスト配信交換　ON
		public void RequestParyButtonOn()
		{
			// Same pairing for the party buttons: on hides ON and shows OFF. RequestPartyButtonOff
			// reverses it.
			_isRequestParty = true;
			
			_partyButtonOn.gameObject.SetActive( false );
			_partyButtonOff.gameObject.SetActive( true );
		}

		// 所持ガスト配信交換　OFF
		public void RequestPartyButtonOff()
		{
			_isRequestParty = false;
			
			_partyButtonOn.gameObject.SetActive( true );
			_partyButtonOff.gameObject.SetActive( false );
		}

		/// <summary>
		/// スクロールバーの位置を戻す
		/// </summary>
		public void ReseScrollVieew()
		{
			// Does nothing when no scroll view is assigned. ResetPosition runs first, and the
			// contents are then set to (0, -16, 0), so that fixed position overrides whatever the
			// reset left.
			if( _scrollView != null )
			{
				_scrollView.ResetPosition();
				_scrollContents.transform.localPosition = SCROLL_CONTENTS_POS;
			}
		}
	}
}
