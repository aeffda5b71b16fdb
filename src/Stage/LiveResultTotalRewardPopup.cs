// ライブリザルトのトータル報酬確認ポップアップ
//LiveResultTotalRewardPopup

using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Shows a scrolling list of achieved rewards, each with its condition, icon and amount. It
	/// keeps a fixed pool of row objects under a UIWrapContent and reuses them as the list scrolls.
	/// Call Init once first. AddData then collects the entries, and SetData fills the rows and
	/// switches scrolling on or off.
	/// </summary>
	public class LiveResultTotalRewardPopup : MonoBehaviour {
		/*******************************************************
		 * define
		 *******************************************************/
		private const int CREATE_ITEM_NUMBER = 5;		//!< スクロール内で動かして使うアイテム数
		/// <summary>
		/// If the list has this many entries or fewer, SetData turns scrolling off.
		/// GetVisibleItemNum never returns more than this.
		/// </summary>
		private const int SCROLL_VIEW_ITEM_NUM = 4;		//!< スクロールしてポップアップ内に表示させるアイテム数
		private const int ITEM_SPASE = 5;				//!< アイテムの隙間
		/// <summary>
		/// Added to ITEM_SPASE in Init to give the wrap-content row pitch: 88 + 5 = 93.
		/// </summary>
		private const int ITEM_SIZE_HIGHT = 88;			//!< アイテムの縦サイズ
		//条件テキストはDBに未対応だったので直書き
		private const string SCORE_CONDITION_TEXT 		= "[FFFFFF]スコア[-][D33D98]{0}[-][FFFFFF]以上[-]";	//!< スコア条件
		private const string COMBO_CONDITION_TEXT 		= "[D33D98]{0}[-][FFFFFF]COMBO達成[-]";				//!< コンボ条件
		private const string CLEAR_NUMEBR_CONDITION_TEXT= "[D33D98]{0}[-][FFFFFF]回以上CLEAR[-]";				//!< クリア条件
		private const string ITEM_TEXT 		= "[FFFFFF]{0}×[-][D33D98]{1}[-]";				//!< アイテム : 名前 : 所持数
		private const string FRIEND_POINT_TEXT = "[FFFFFF]友情pt×[-][D33D98]{0}[-]"; 			//!< 報酬 友情Pt : 値
		private const string MONEY_TEXT 		= "[D33D98]{0}[-][FFFFFF]マニー[-]";			//!< 報酬 金額
		private const string JEWEL_TEXT 		= "[FFFFFF]ジュエル×[-][D33D98]{0}[-]";		//!< 報酬 ジュエル
		private const StaticText.TextId STATIC_TEXT_TITLE = StaticText.TextId.LiveResult0010;
		private const StaticText.TextId STATIC_TEXT_SCORE_CONDITION = StaticText.TextId.LiveResult0036;
		private const StaticText.TextId STATIC_TEXT_COMBO_CONDITION = StaticText.TextId.LiveResult0037;
		private const StaticText.TextId STATIC_TEXT_CLEAR_NUMBER_CONDITION = StaticText.TextId.LiveResult0038;
		private const StaticText.TextId STATIC_TEXT_ITEM = StaticText.TextId.LiveResult0039;
		private const StaticText.TextId STATIC_TEXT_FRIEND_POINT = StaticText.TextId.LiveResult0040;	//!< 報酬 友情Pt
		private const StaticText.TextId STATIC_TEXT_MONEY = StaticText.TextId.LiveResult0041;			//!< 報酬 金額
		private const StaticText.TextId STATIC_TEXT_JEWEL = StaticText.TextId.LiveResult0042;			//!< 報酬 ジュエル

		/// <summary>
		/// Declared order matches rank - 1 (C=0 up to S=3). SetItemData uses only S, to index the
		/// per-rank combo conditions.
		/// </summary>
		private enum eRankToInt{
			C,
			B,
			A,
			S,
		}
		/*******************************************************
		 * local
		 *******************************************************/
		private int		_rewardItemNum;					//!< 報酬アイテム数
		/// <summary>
		/// Pairs a pooled row object with its LiveResultRewardItem component, so SetItemData can
		/// write text and icon without looking the component up again.
		/// </summary>
		private struct ItemInfo{
			private GameObject _itemObj;
			private LiveResultRewardItem _itemClass;
			public GameObject itemObj{ set{ _itemObj = value; } get{ return _itemObj; } }
			public LiveResultRewardItem itemClass{ set{ _itemClass = value; } get{ return _itemClass; } }
		}
		private List<ItemInfo> _itemInfoList;
		/// <summary>
		/// One reward entry. SetItemData reads type to pick the condition text (1 score, 2 combo, 3
		/// clear count). rank is 1-based, because rank - 1 indexes per-rank arrays.
		/// </summary>
		private struct ItemDataInfo{
			private int _type;	//!< 報酬の種類
			private int _rank;	//!< 達成ランク
			private MasterLiveAchievementReward.RewardInfo _rewardInfo;	//!< 報酬の情報
			public int type{ set{ _type = value; } get{ return _type; } }
			public int rank{ set{ _rank = value; } get{ return _rank; } }
			public MasterLiveAchievementReward.RewardInfo rewardInfo{ set{ _rewardInfo = value; } get{ return _rewardInfo; } }
		}
		private List<ItemDataInfo> _itemDataList;
		/// <summary>
		/// Captured in Init before any scrolling. ResetScrollPosition restores it together with
		/// _setScrollOffset.
		/// </summary>
		public Vector3 _setScrollPos;	//!< 途中で変更されそうな値はここでバックアップとる
		public Vector2 _setScrollOffset;	//クリップオフセット

		/*******************************************************
		 * parameter
		 *******************************************************/
		private SpringPanel		_springPanel;					//!< 最初に表示させる場所に戻すための設定
		[SerializeField]private UILabel			_titleText;
		[SerializeField]private GameObject 		_rewardItem;
		[SerializeField]private UIScrollView 	_scrollView;
		[SerializeField]private UIPanel			_scrollViewPanel;
		[SerializeField]private UIScrollBar 	_scrollBar;
		[SerializeField]private UIWrapContent 	_wrapContent;
		[SerializeField]private WrapScrollBar 	_wrapScrollBar;
		[SerializeField]private UIDragScrollView _scrollViewDraggable;		//!< ドラッグ可能な領域
		/*******************************************************
		 * method
		 *******************************************************/
		/**
		* @brief 初期化
		*/
		public void Init(){

			//----- テキスト設定 -----
			_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TITLE);

			//----- スクロールするのに必要なアイテムを作成 -----
			_itemInfoList = new List<ItemInfo>();
			_itemDataList = new List<ItemDataInfo>();
			GameObject createItem;
			// Builds the pool of CREATE_ITEM_NUMBER rows as children of the wrap content. These
			// rows are reused for every entry and never created again.
			for( int i=0; i<CREATE_ITEM_NUMBER; ++i ){
				createItem = GameObject.Instantiate( _rewardItem );
				createItem.SetActive( true );
				GameObjectUtility.SetTransformParent( createItem, _wrapContent.transform );
				ItemInfo info = new ItemInfo();
				info.itemObj = createItem;
				info.itemClass = createItem.GetComponent<LiveResultRewardItem>();
				_itemInfoList.Add( info );
			}

			_wrapContent.itemSize = ITEM_SIZE_HIGHT + ITEM_SPASE;
			// Position and clip offset are saved here as the scroll baseline.
			_setScrollPos = _scrollView.transform.localPosition;
			_setScrollOffset = _scrollViewPanel.clipOffset;

			_springPanel = _scrollView.gameObject.GetComponent<SpringPanel>();
			// Adds a SpringPanel if the scroll view has none, so _springPanel is non-null from
			// here on.
			if( _springPanel == null ){
				_springPanel = _scrollView.gameObject.AddComponent<SpringPanel>();
			}

			// Lays the rows out first. SortList then orders _itemInfoList top to bottom, so pool
			// index i is the i-th row on screen.
			_wrapContent.SortBasedOnScrollMovement();
			SortList();

			// The index range is maxIndex 0 and minIndex -(n-1), so realIndex runs 0, -1, -2…
			// going down the list. Negating it gives the entry index; for example, realIndex -6
			// shows entry 6.
			_wrapContent.onInitializeItem = ( obj, inIndex, realIndex ) => {
				SetItemData( inIndex, ( realIndex * -1 ) );
			};

			// With maxIndex 0, the wrap content never asks for an entry above the first one.
			_wrapContent.maxIndex = 0;	//データが無い場合に見えちゃうのを防ぐ
			// Init ends with no entries, so AddData calls after it start from an empty list.
			_rewardItemNum = 0;
			_itemDataList.Clear();
		}
		/**
		 * @brief データ追加
		 * @param int type 報酬の種類 eRANK_ 系 (Master上は何も達成してない場合は0,取れた報酬は1から始まっている)
		 * @param int rank 達成したランク 
		 */
		public void AddData( int type, int rank ){
			// Looks up the detail data of the current live by the id held in TempData.
			WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[ ( int )SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId ];

			// Adds one entry per reward slot for this type and rank. Slots of type NONE are
			// skipped, so only real rewards are counted.
			MasterLiveAchievementReward.RewardInfo[] rewardData = liveDetailData.GetMasterReward( type, rank );
			for( int i=0; i<rewardData.Length; ++i ){
				if( rewardData[i].type == MasterLiveAchievementReward.eTYPE.NONE ){
					continue;
				}
				ItemDataInfo info = new ItemDataInfo();
				info.rank = rank;
				info.type = type;
				info.rewardInfo = rewardData[i];
				_itemDataList.Add( info );
				// Kept in step with _itemDataList.Count, because both change only here and in
				// Init.
				_rewardItemNum++;
			}
		}
		/**
		 * @brief 見た目が替わったことを通知。
		 */
		public void SetData(){
			//表示アイテムがスクロール表示数を超えていない場合スクロール効果を消す
			if( _itemDataList.Count <= SCROLL_VIEW_ITEM_NUM ){
				_scrollBar.gameObject.SetActive( false );
				_wrapContent.enabled = false;
				_scrollViewDraggable.gameObject.SetActive( false );
			} else {
				_scrollBar.gameObject.SetActive( true );
				_wrapContent.enabled = true;
				_scrollViewDraggable.gameObject.SetActive( true );				
			}

			// Lets the wrap content go down to the last entry. For example, 7 entries give
			// minIndex -6, matching realIndex 0…-6 in the callback set in Init.
			_wrapContent.minIndex = ( -1 * ( _rewardItemNum - 1) );
			_wrapScrollBar.Init();

			// Sorts the rows again by their current height, so that assigning entry i to pool
			// index i puts entries in screen order.
			SortList();
			for( int i=0; i<CREATE_ITEM_NUMBER; ++i ){
				if( _itemDataList.Count <= i ){
					// Pool rows with no entry to show are hidden.
					_itemInfoList[i].itemObj.SetActive( false );
				} else {
					SetItemData( i, i );	//初期的にスクロールしている時かつ配置がInfo->Dataに対応してるのでこれで問題ない
				}
			}
		}
		/**
		 * @brief 表示数取得
		 * @retval int   表示数
		 */
		public int GetVisibleItemNum(){
			// Equals the entry count capped at SCROLL_VIEW_ITEM_NUM. For example, 7 entries give 4
			// and 2 entries give 2.
			int visibleItemNum	= _rewardItemNum;
			if( visibleItemNum > SCROLL_VIEW_ITEM_NUM ){
				visibleItemNum = SCROLL_VIEW_ITEM_NUM;
			}
			return visibleItemNum;
		}
		/**
		 * @brief 描画時のスクロール位置をリセット
		 */
		public void ResetScrollPosition(){
			_scrollView.UpdatePosition();
			// Pointing the spring at the saved position first keeps a running spring from pulling
			// the view elsewhere. The position and clip offset are then restored together before
			// ResetPosition.
			_springPanel.target = _setScrollPos;
			_scrollView.transform.localPosition = _setScrollPos;
			_scrollViewPanel.clipOffset = _setScrollOffset;
			_scrollView.ResetPosition();
		}
		/*******************************************************
		 * local method
		 *******************************************************/
		/**
		 * @brief 中身のデータをセットする
		 * @param int infoIndex 操作したいinfoデータのindex
		 * @param int dataIndex 操作したいデータのindex
		 */
		private void SetItemData( int infoIndex, int dataIndex ){

			// An entry index past the list leaves the row unchanged.
			if( _itemDataList.Count <= dataIndex ){
				return;
			}

			WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[ ( int )SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId ];
			//条件
			if( _itemDataList[dataIndex].type == 1 ){	//Sランクは他と条件が違うので注意
				// Score condition: the rank-S score condition times LIVE_SCORE_BORDER[rank - 1].
				_itemInfoList[infoIndex].itemClass.SetConditionText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_SCORE_CONDITION ), (int)liveDetailData.GetRankSCondition() * LiveDefine.LIVE_SCORE_BORDER[_itemDataList[dataIndex].rank-1] ) );
			} else if( _itemDataList[dataIndex].type == 2 ){
				//100％時のみlivedetailから引いて計算し、それ以外の時はlivedetailからの数値の10倍が条件になっていた。
				if( _itemDataList[dataIndex].rank-1 == (int)eRankToInt.S && ( int )liveDetailData.GetComboCondition()[(int)eRankToInt.S] == 100 ){
					_itemInfoList[infoIndex].itemClass.SetConditionText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_COMBO_CONDITION ), liveDetailData.notesNumber  ) );
				} else {
				// Otherwise the text shows condition / 1000 × notes, truncated, then × 10. For
				// example, condition 50 and 800 notes give 40, then 400.
				_itemInfoList[infoIndex].itemClass.SetConditionText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_COMBO_CONDITION ), ((int)((int)liveDetailData.GetComboCondition()[_itemDataList[dataIndex].rank-1] / 1000f * (int)liveDetailData.notesNumber)*10 ) ) );
				}
			} else if( _itemDataList[dataIndex].type == 3 ){
				// Clear-count condition: the per-rank clear count at rank - 1.
				_itemInfoList[infoIndex].itemClass.SetConditionText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_CLEAR_NUMBER_CONDITION ), liveDetailData.GetClearNumberCondition()[_itemDataList[dataIndex].rank-1] ) );
			}

			//アイコン
			_itemInfoList[infoIndex].itemClass.SetIcon( 
				StageUtil.GetRewardIconTexturePath(
				(int)_itemDataList[dataIndex].rewardInfo.type, 
				(int)_itemDataList[dataIndex].rewardInfo.id
				) );
		

			//説明
			if( _itemDataList[dataIndex].rewardInfo.type == MasterLiveAchievementReward.eTYPE.ITEM ){
				// Item rewards look up the item by reward id in the master item dictionary. The
				// text gets the item name, the reward count and the item's extra text.
				MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[ ( int )_itemDataList[dataIndex].rewardInfo.id ];
				_itemInfoList[infoIndex].itemClass.SetExplainText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ITEM ), itemData.name, _itemDataList[dataIndex].rewardInfo.num , SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)itemData.id) ) );
			} else if( _itemDataList[dataIndex].rewardInfo.type == MasterLiveAchievementReward.eTYPE.MANY ){
				_itemInfoList[infoIndex].itemClass.SetExplainText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_MONEY ), _itemDataList[dataIndex].rewardInfo.num ) );
			} else if( _itemDataList[dataIndex].rewardInfo.type == MasterLiveAchievementReward.eTYPE.FRIENDPT ){
				_itemInfoList[infoIndex].itemClass.SetExplainText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_FRIEND_POINT ), _itemDataList[dataIndex].rewardInfo.num ) );
			} else if( _itemDataList[dataIndex].rewardInfo.type == MasterLiveAchievementReward.eTYPE.JEWEL || _itemDataList[dataIndex].type == 3 ){	//報酬 クリアしたらジュエルとクリア条件共
				_itemInfoList[infoIndex].itemClass.SetExplainText( string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_JEWEL ), _itemDataList[dataIndex].rewardInfo.num ) );
			}
		}
		/*!
		 * @brief 報酬リストのソート
		 * 逆順にソートしないと00009の様に同じ報酬が出てくる
		 */
		private void SortList(){
			_itemInfoList.Sort(
				( ItemInfo x, ItemInfo y )=>{
					// Sorts by world y, highest first, so index 0 is the topmost row.
					if( x.itemObj.transform.position.y > y.itemObj.transform.position.y ){
						return -1;
					}
					return 1;
				} );
		}
	}
}
