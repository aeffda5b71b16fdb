/*
 * Sort popup with two radio groups, one for card attribute and one for card parameter. Init fills
 * every label from static text and picks starting indices from shared live state: the attribute
 * group follows the current live's type, and the parameter group follows the last remembered
 * parameter sort. GetAttributeType and GetParameterType read the live selections.
 * SetInitSelectIndex snapshots both groups and ResetSelectIndex restores them, so changes made
 * after the snapshot can be dropped.
 */
using UnityEngine;

namespace Stage
{
	//--------------------------------------------------------------------------------
	/*!
	 *	@brief ソート処理
	 */ 
	public class LiveSelectSortParts : MonoBehaviour
	{
		private const StaticText.TextId STATIC_TEXT_SORT_ATTRIBUTE_TITLE    = StaticText.TextId.LiveSelect0069;
		private const StaticText.TextId STATIC_TEXT_SORT_CUTE               = StaticText.TextId.Common0012;
		private const StaticText.TextId STATIC_TEXT_SORT_COOL               = StaticText.TextId.Common0013;
		private const StaticText.TextId STATIC_TEXT_SORT_PASSION            = StaticText.TextId.Common0014;
		private const StaticText.TextId STATIC_TEXT_SORT_NOT_SETTING        = StaticText.TextId.LiveSelect0017;
		private const StaticText.TextId STATIC_TEXT_SORT_PARAMETER          = StaticText.TextId.Common0032;
		private const StaticText.TextId STATIC_TEXT_SORT_LIFE               = StaticText.TextId.Common0015;
		private const StaticText.TextId STATIC_TEXT_SORT_APPEAL             = StaticText.TextId.Common0030;
		private const StaticText.TextId STATIC_TEXT_SORT_VOCAL              = StaticText.TextId.Common0016;
		private const StaticText.TextId STATIC_TEXT_SORT_DANCE              = StaticText.TextId.Common0018;
		private const StaticText.TextId STATIC_TEXT_SORT_VISUAL             = StaticText.TextId.Common0017;
		private const StaticText.TextId STATIC_TEXT_SORT_SWAP_TITLE         = StaticText.TextId.Common0041;
		private const StaticText.TextId STATIC_TEXT_SORT_STAR_RANK				 = StaticText.TextId.Common0090;

		[SerializeField] UILabel		_popupTitleText;                    // ソートタイトル
		[SerializeField]	UILabel		_attributeTitleText;                // 属性ソートタイトル
		[SerializeField]	UILabel		_attributeButton1Text;				// ソートボタン1(cute)
		[SerializeField]	UILabel		_attributeButton2Text;				// ソートボタン2(cool)
		[SerializeField]	UILabel		_attributeButton3Text;				// ソートボタン3(passion)
		[SerializeField]	UILabel		_attributeButton4Text;				// ソートボタン4(なし)
		[SerializeField]	UILabel		_typeTitleText;						// ソートタイトル
		[SerializeField]	UILabel		_typeButton1Text;					// ソートボタン1(アピール値)
		[SerializeField]	UILabel		_typeButton2Text;					// ソートボタン2(ボーカル)
		[SerializeField]	UILabel		_typeButton3Text;					// ソートボタン3(ダンス)
		[SerializeField]	UILabel		_typeButton4Text;					// ソートボタン4(ビジュアル)
		[SerializeField]	UILabel		_typeButton5Text;					// ソートボタン5(ライフ)

		[SerializeField] RadioButton _attributeRadioButton;		// ラジオボタン値取得用
		[SerializeField] RadioButton _typeRadioButton;				// ラジオボタン値取得用

		/// <summary>
		/// Snapshot taken by SetInitSelectIndex and written back by ResetSelectIndex.
		/// </summary>
		private int		_nowAttributeSelectIndex;		// 位置情報格納用
		private int		_nowTypeSelectIndex;				// 位置情報格納用

		public void		Init()
		{
			var masterDataManager = MasterDataManager.instance;
			_popupTitleText.text			= masterDataManager.GetStaticText( STATIC_TEXT_SORT_SWAP_TITLE );						// ソートタイトル
			_attributeTitleText.text		= masterDataManager.GetStaticText( STATIC_TEXT_SORT_ATTRIBUTE_TITLE );				// 属性ソート用タイトル
			_attributeButton1Text.text	= masterDataManager.GetStaticText( STATIC_TEXT_SORT_CUTE );									// cuteテキスト
			_attributeButton2Text.text	= masterDataManager.GetStaticText( STATIC_TEXT_SORT_COOL );									// coolテキスト
			_attributeButton3Text.text	= masterDataManager.GetStaticText( STATIC_TEXT_SORT_PASSION );							// passionテキスト
			_attributeButton4Text.text	= masterDataManager.GetStaticText( STATIC_TEXT_SORT_NOT_SETTING );					// なしテキスト

			_typeTitleText.text					= masterDataManager.GetStaticText( STATIC_TEXT_SORT_PARAMETER );					// ソートタイトル
			_typeButton1Text.text				= masterDataManager.GetStaticText( STATIC_TEXT_SORT_APPEAL );							// ソートボタン1(アピール値)
			_typeButton2Text.text				= masterDataManager.GetStaticText( STATIC_TEXT_SORT_VOCAL );							// ソートボタン2(ボーカル)
			_typeButton3Text.text				= masterDataManager.GetStaticText( STATIC_TEXT_SORT_DANCE  );							// ソートボタン3(ダンス)
			_typeButton4Text.text				= masterDataManager.GetStaticText( STATIC_TEXT_SORT_VISUAL );							// ソートボタン4(ビジュアル)
			_typeButton5Text.text				= masterDataManager.GetStaticText( STATIC_TEXT_SORT_LIFE );								// ソートボタン5(ライフ)

			// ソート初期化
			var liveState = SingletonMonoBehaviour<WorkDataManager>.instance.liveData;
			// Looks up the current live id from TempData in the work live data. The attribute
			// index is the live's type minus one, so a type of 1 selects index 0, the first
			// button.
			if( liveState.dicitionary.ContainsKey( (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId ) )
			{
				var liveData = liveState.dicitionary[ (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId ];
				_attributeRadioButton.Init( (int)liveData.GetType() - 1 );					// 属性ソート初期化
			}
			else
			{
				// A live that is not found starts on index 3, the fourth button, which Init labels
				// with the not-setting text.
				_attributeRadioButton.Init( 3 );					// 属性ソート初期化
			}
			// パラメータ保持用変数が使われていない場合は初期ソートIndexを０に、それ以外は保持している値を初期値にする。
			if( SingletonMonoBehaviour<TempData>.instance.liveTemp._lastParameterSortType == (int)PartyEditPartyData.eCardBaseParameter.NONE )
			{
				// An eCardBaseParameter value is used directly as the radio index in both
				// branches, so the enum's values must line up with the order of the parameter
				// buttons.
				_typeRadioButton.Init( (int)PartyEditPartyData.eCardBaseParameter.APPEAL );								// アピールソート初期化
			}
			else{
				_typeRadioButton.Init( (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._lastParameterSortType );	// 保持しているソートパラメータで初期化
			}

			// 値保存用変数初期化
			_nowAttributeSelectIndex = 0;
			// Both snapshots start at 0, so until SetInitSelectIndex runs, ResetSelectIndex would
			// move both groups to index 0.
			_nowTypeSelectIndex = 0;
		}

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief ソートの値を取得
		 *	@return Index
		 */ 
		public int GetAttributeType()
		{
			// Reads the group's current index, which may differ from the snapshot if the player
			// has changed it since SetInitSelectIndex.
			return  _attributeRadioButton.selectIndex;
		}

		/// <summary>
		/// Same for the parameter group; the index corresponds to an eCardBaseParameter value as
		/// set up in Init.
		/// </summary>
		public int GetParameterType()
		{
			return _typeRadioButton.selectIndex;
		}

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief 開始時のソート情報を保持
		 */ 
		public void SetInitSelectIndex()
		{
			// Must run before ResetSelectIndex for the restore to return to the state showing at
			// this moment.
			_nowAttributeSelectIndex		= _attributeRadioButton.selectIndex;
			_nowTypeSelectIndex					= _typeRadioButton.selectIndex;
		}

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief ソート情報を元に戻す
		 */ 
		public void ResetSelectIndex()
		{
			// Restores both groups together; any selections made since the last SetInitSelectIndex
			// are lost.
			_attributeRadioButton.selectIndex			= _nowAttributeSelectIndex;
			_typeRadioButton.selectIndex					= _nowTypeSelectIndex;
		}
	}
}
