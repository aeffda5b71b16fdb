/*
 * Defines the room screen's button and popup type enums and the entry points that open room
 * popups. Most methods just pass a popup type and their arguments to OpenPopup. The rest tally
 * bulk-receive rewards, open simple message popups, toggle popup buttons and run the loading
 * animation. Bulk-receive counts go into two dictionaries keyed by item id, one for items and one
 * for room items. ClearAllReceiveData should run before a new series of AddAllReceiveData calls,
 * or counts from the last run carry over. The loading animation object is built on first use and
 * reused after that.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	//==============================================================================
	// 部屋のUIマネージャー
	//==============================================================================
	public partial class RoomUIManager : SingletonMonoBehaviour<RoomUIManager>
	{
		//==============================================================================
		// enum型定義
		//==============================================================================
		public enum eButtonType
		{
			/// <summary>
			/// NONE is -1, so FULL_DISP starts at 0 and MAX comes out as 18, the number of real
			/// buttons.
			/// </summary>
			NONE = -1,			// なし
			FULL_DISP,			// 全画面表示ボタン
			VIEW_MODE_SWITCH,	// サイドバー/フルビュー切り替えボタン
			STOREHOUSE,			// 倉庫ボタン
			SHOP,				// 購入ボタン
			LIKE_LOG,			// いいね履歴ボタン
			ROOM_EFFECT,		// 部屋エフェクトボタン
			ALL_RECEIPT,		// 一括受け取りボタン
			MY_SET,				// マイセットボタン
			VISIT_FRIEND,		// 友達の部屋に遊びに行くボタン
			VISIT_RANDOM,		// ランダムで他人の部屋に遊びに行くボタン
			ROOM_CHANGE,		// 他人の部屋から戻ってくるボタン
			LIKE,				// いいねボタン
			MY_ROOM,			// マイルームに戻るボタン
			GIVE_PRESENT_WARE_HOUSE,	// ギフトボタン
			SIDE_BAR_TAB,				// サイドバータブボタン
			ROOM_RENAME,				// 部屋名前変更
			ALL_RECEIVE,				// まとめて受け取りボタン
			LIKE_SEPARATE,				// いいね分離
			MAX
		}
		
		//ポップアップクラスの種別
		public enum ePopup
		{
			TITLE_L,
			TITLE_S,
			TITLE_S_SUB,
			NO_TITLE_L,
			NO_TITLE_S,
		}

		//========================
		// ポップアップタイプ
		//========================
		public enum ePopupType
		{
			/// <summary>
			/// Values are implicit from NONE = 0, so inserting a member shifts the numeric value of
			/// every later popup type. A default-initialised ePopupType is NONE.
			/// </summary>
			NONE = 0,			//なし
			STOREHOUSE,			//倉庫ポップアップ
			SHOP,				//購入ポップアップ
			LIKE_LOG,			//いいね履歴ポップアップ
			ROOM_EFFECT,		//部屋エフェクトポップアップ
			VISIT_FRIEND,		//友達の部屋に遊びに行く
			VISIT_RANDOM,		//ランダムで他人の部屋に遊びに行く
			ROOM_CHANGE,		//他人の部屋から戻ってくる
			ROOM_CHANGE_IMPOSSIBLE,	//他人の部屋から戻ってくるのに失敗
			BUY_SET_CONFIRM,	//アイテムをセットに購入確認
			BUY_STORE_CONFIRM_OLD,	//アイテムを倉庫に購入確認（非推奨）
			BUY_STORE_CONFIRM,	//アイテムを倉庫に購入確認
			BUY_SET_CONCLUDE,	//アイテムをセットに購入終結
			BUY_SET_REPEAT_CONCLUDE,	//アイテムをセットに追加購入終結
			BUY_STORE_CONCLUDE,	//アイテムを倉庫に購入終結
			SELL_CONFIRM,		//アイテムを売却確認
			SELL_WARNING,		//アイテムを売却警告
			SELL_CONCLUDE,		//アイテムを売却終結
			STORE_CONFIRM,		//アイテムを倉庫に片付け確認
			STORE_CONCLUDE,		//アイテムを倉庫に片付け終結
			LEVELUP_CONFIRM,	//アイテムのレベルアップ確認
			LEVELUP_CANCEL_CONFIRM,	//アイテムのレベルアップキャンセル確認
			LEVELUP_CANCEL_CONCLUDE,//アイテムのレベルアップキャンセル終結
			LEVELUP_ERROR,		//アイテムのレベルアップエラー
			LEVELUP_SHORTENING,	//待ち時間短縮ポップ
			LEVELUP_SHORTENING_EX,	//待ち時間短縮ポップ、上限確認
			STOREHOUSE_EXPAND,	//倉庫拡張
			STOREHOUSE_MAX,		//倉庫拡張、上限
			STOREHOUSE_NO_JEWEL,//倉庫拡張、ジュエル不足
			STOREHOUSE_CONCLUDE,//倉庫拡張、結果
			INFO_SHOP,			// インフォメーション：お店
			INFO_STOREHOUSE,	// インフォメーション：倉庫
			INFO_EFFECT,		// インフォメーション：部屋効果
			INFO_ROOM_ITEM_BUTTON,	// インフォメーション：部屋アイテムボタン全般
			INFO_GIVE_PRESENT,	// インフォメーション：ギフト
			PRODUCER_LEVEL_WARNING,	// プロデューサーランク制限警告
			LIKE_REWARD,			//いいね時報酬
			LIKED_REWARD,			//いいね応援時報酬
			SOUND_BOOTH_TOP,			// サウンドブースポップアップ
			SOUND_BOOTH_DETAIL,		// サウンドブース店内詳細
			SOUND_BOOTH_MUSIC_DOWNLOAD,	// サウンドブース誰でも使える音楽ダウンロードポップアップ
			SOUND_BOOTH_BUY_MUSIC,		// サウンドブース音楽購入ポップアップ
			SOUND_BOOTH_BUY_MUSIC_CONCLUDE,	// サウンドブース音楽購入終結ポップアップ
			SOUND_BOOTH_BUY_MUSIC_CONCLUDE_LIVE,// サウンドブース音楽購入終結ポップアップ（差し替え）
			GIVE_PRESENT,		// ギフトトップ
			GIVE_PRESENT_CONF,	// アイテム選択確認ポップ
			GIVE_HEART,			// 往復ビンタ
			ROOM_RENAME,					//部屋名前変更
			ALL_RECEIVE,					//まとめて受け取り
			LIKE_SEPARATE,					//いいね分離    
			LIKE_SEPARATE_OTHER,			//いいね分離    特定の部屋でしか使わない
			LVUP_OTHER_ROOM_COMPLETE,		//他特定の部屋でアプデ完了したアイテムがあるかもしれない案内    特定の部屋でしか使わない
			CHANGE_ROOM_NAME_CONFIRM,		// 部屋名変更を促すポップアップ room_name_02
			CHANGE_ROOM_MAIN_SET_CONFIRM,   // メインルームにするポップアップ room_name_03
			CHANGE_ROOM_NAME_MAIN_CONFIRM,  // メインルーム化と名前変更同時にするポップアップ room_name_04
			WARNING_OVERFLOW_STORE_HOUSE,	// 倉庫がいっぱいだお><
			ITEM_RECEIVE,					// その場で部屋アイテム受け取り
			ALL_RECEIPT,		// 一括受け取り
			ALL_RECEIPT_RESULT,	// 一括受け取り-結果

			MYSET_LIST,			// マイセットリスト
			MYSET_CONFIRM_CLEAR,// マイセットから外す確認
			MYSET_CONFIRM_SAVE,	// 現在の配置を記録確認
			MYSET_CONFIRM_OVER_WRITE,// 現在の記録に上書き確認
			MYSET_CONFIRM_LOAD,	// この配置を再現リスト確認
			MYSET_CONFIRM_STORE_OVERFLOW,	// この配置を再現リスト確認(倉庫が埋まるが)
			MYSET_RENAME,						// マイセット名前変更
			MYSET_RESULT_LOAD,					// マイセット再現   結果
			MYSET_RESULT_LOAD_WARNING,			// マイセット再現   結果 注意
			MYSET_RESULT_SAVE,					// マイセット記録   結果
			MYSET_RESULT_DELETE,				// マイセット削除   結果
			MYSET_RESULT_CANT_REPLACE,			// 配置できない警告  些細な不一致の場合
			MYSET_RESULT_CANT_REPLACE_ITEM_MAX,	// 配置できない警告  部屋の上限に達している場合
			MYSET_CHANGE_NAME_CONFIRM,			// 記録名変更の確認
		}

		//==============================================================================
		/**
		 *	@brief 部屋名をインプットから設定する.
		 */
		public void SetRoomNameByInput()
		{
			// Nothing changes when no input is stored, and that includes the main-room flag, which
			// stays set. An empty string is not null and is applied.
			if( _inputRename != null )
			{
				_roomRenameLabel.text	= _inputRename;
				_roomDataManager.SetRoomName( _inputRename );

				// The pending main-room request is used up here: the current room becomes the main
				// room, its label is shown, and the flag is cleared so a later rename does not set
				// it again.
				if( _mainRoomFlag )
				{
					_roomDataManager.SetMainRoomId( RoomDataManager.instance.roomId );
					_mainRoomLabel.gameObject.SetActive( true );
					_mainRoomFlag			= false;
				}
			}
		}

		//==============================================================================
		/**
		 * @brief SimplePopupに強制で閉じられるときのコールバック
		 */	
		public void	CallbackOnOffButton( bool flag )
		{
			// Turns the small title popup's SECOND button on or off as the callback's flag says.
			_popupTitleS.SetEnabledButton( Popup.eButtonIndex.SECOND, flag );
		}

		//==============================================================================
		/**
		 * @brief PopupSTitleLに強制で閉じられるときのコールバック
		 */	
		public void	CallbackOnOffButtonForTitleL( bool flag )
		{
			// Same as CallbackOnOffButton, but acts on the large title popup.
			_popupTitleL.SetEnabledButton( Popup.eButtonIndex.SECOND, flag );
		}

		//================================================================================
		//まとめて受け取り
		//================================================================================
		public void	CreateAllReceivePopup( bool isOverflow )
		{
			// The overflow flag is set only after the popup is opened. If _popupAllReceive is
			// still null at that point, the flag is dropped.
			OpenPopup( ePopupType.ALL_RECEIVE );

			if( _popupAllReceive != null )
			{
				_popupAllReceive.isReceiveItemOverflow	= isOverflow;
			}
		}


		//================================================================================
		// データのクリア
		//================================================================================
		public void ClearAllReceiveData()
		{
			// Resets both tallies, for items and for room items, so the next run of
			// AddAllReceiveData starts from zero.
			allReceiveData.Clear();
			allReceiveDataForRoomItem.Clear();
		}


		//================================================================================
		//アイテムデータ追加( 個数集計 )
		//================================================================================
		public void AddAllReceiveData( int rewardType, int itemId, int itemNum )
		{
			AllReciveData	data		= null;

			Dictionary< int, AllReciveData > dictionary	= null;
			// Only Item and RoomItem choose a dictionary. Any other reward type leaves it null and
			// the call does nothing. The same itemId under the two types gives two separate
			// entries.
			switch(( GameDefine.eRewardType )rewardType )
			{
				case GameDefine.eRewardType.Item:		dictionary	= allReceiveData;			break;	// 備品
				case GameDefine.eRewardType.RoomItem:	dictionary	= allReceiveDataForRoomItem;break;	// 部屋アイテム
			}

			if( dictionary != null )
			{
				// Entries are merged by itemId. For example, (Item, 5, 3) then (Item, 5, 2) leaves
				// one entry for id 5 with itemNum 5.
				if( dictionary.ContainsKey( itemId ))
				{
					// 既に加算しているならそこに加算
					data	= dictionary[itemId];
					// Only the count grows. The name and count text set by the first SetData stay
					// as they were.
					data.AddDataNumOnly( itemNum );
				}
				else
				{
					// 新規ならアイテムデータとして追加
					data	= new AllReciveData();
					data.SetData( itemId, rewardType, itemNum );
					dictionary.Add( itemId, data );
				}
			}
		}

		/**
		 * @brief 一括受け取り時の倉庫の限界数オーバーした時の、シンプルポップアップ
		 */
		public void CreateAllReceiveOverflowSimplePopup()
		{
			// Shows the storehouse-limit message with a single OK button and no callbacks.
			string title	= MasterDataManager.instance.GetStaticText( StaticText.TextId.Room0160 );
			string message	= MasterDataManager.instance.GetStaticText( StaticText.TextId.Room0161 );

			Stage.SceneManager.instance.OpenSimplePopup(
						title,
						message,
						Popup.eButtonType.OK,
						ROOOM_SIMPLE_POPUP_DEPTH,
						13000,
						null,
						null,
						true
						);
		}

		/**
		 * @brief 下限突破アプデ済みの他特定部屋から戻って来た時のシンプルポップアップ
		 */
		public void CreateOtherRoomLvUpCompleteSimplePopup()
		{
			string title		= MasterDataManager.instance.GetStaticText( StaticText.TextId.Room0156 );
			// The name of the item levelled up in the other room is inserted into the Room0157
			// text template.
			string message	= string.Format( MasterDataManager.instance.GetStaticText( StaticText.TextId.Room0157 ), RoomItemManager.instance.nowLvupItemNameOtherRoom );

			Stage.SceneManager.instance.OpenSimplePopup(
						title,
						message,
						Popup.eButtonType.CLOSE,
						ROOOM_SIMPLE_POPUP_DEPTH,
						13000,
						null,
						null,
						true
						);
		}


		//================================================================================
		//警告：倉庫オーバーフロー
		//================================================================================
		public void	CreateWarningPopup()
		{
			// After the overflow warning opens, the all-receive popup's overflow flag is cleared,
			// if that popup exists.
			OpenPopup( ePopupType.WARNING_OVERFLOW_STORE_HOUSE );

			if( _popupAllReceive != null )
			{
				_popupAllReceive.isReceiveItemOverflow	= false;
			}
		}

		
		/**
		 * @brief いいね分離
		 */	
		public void	CreateLikeSeparatePopup()
		{
			OpenPopup( ePopupType.LIKE_SEPARATE );
		}

		
		/**
		 * @brief いいね分離（特定の部屋）
		 */	
		public void	CreateLikeSeparateOtherPopup()
		{
			OpenPopup( ePopupType.LIKE_SEPARATE_OTHER );
		}

		//================================================================================
		// 部屋名付け替え
		//================================================================================
		public void CreateChangeRoomNamePopup()
		{
			// These three openers differ only in popup type: rename only, set as main room only,
			// or both together.
			OpenPopup( ePopupType.CHANGE_ROOM_NAME_CONFIRM );
		}
		public void CreateChangeMainRoomPopup()
		{
			OpenPopup( ePopupType.CHANGE_ROOM_MAIN_SET_CONFIRM );
		}
		public void CreateChangeRoomNameWithMainPopup()
		{
			OpenPopup( ePopupType.CHANGE_ROOM_NAME_MAIN_CONFIRM) ;
		}


		//================================================================================
		//一括受け取り
		//================================================================================
		public void	CreateAllReceiptPopup()
		{
			OpenPopup( ePopupType.ALL_RECEIPT );
		}

		//================================================================================
		//一括受け取り
		//================================================================================
		public void	CreateAllReceiptResultPopup( int result, int receiptNum = 0 )
		{
			// Passes result and receiptNum on to OpenPopup. receiptNum is 0 when left out.
			OpenPopup( ePopupType.ALL_RECEIPT_RESULT, result, receiptNum );
		}

		// 一括受け取りで床アイテムを選択しているか
		public bool IsChoiceFloorItem()
		{
			// With no bulk-receive popup, each of the three IsChoice queries returns false.
			if( _popupAllReceipt == null )
			{
				return false;
			}
			return _popupAllReceipt.IsChoiceFloorItem();
		}

		// 一括受け取りで壁アイテムを選択しているか
		public bool IsChoiceWallItem()
		{
			if( _popupAllReceipt == null )
			{
				return false;
			}
			return _popupAllReceipt.IsChoiceWallItem();
		}

		// 一括受け取りでエフェクトアイテムを選択しているか
		public bool IsChoiceEffectItem()
		{
			if( _popupAllReceipt == null )
			{
				return false;
			}
			return _popupAllReceipt.IsChoiceEffectItem();
		}

		// 一括受取結果データ
		public class AllReciveData
		{
			/// <summary>
			/// Fields are set by SetData. After that, only _itemNum changes, through
			/// AddDataNumOnly.
			/// </summary>
			private int		_itemId;
			private int		_rewardType;
			private string	_itemName;
			private string	_itemNumName;
			private int		_itemNum;

			public int		itemId		{ get{ return _itemId; }}
			public int		rewardType	{ get{ return _rewardType; }}
			public string	itemName	{ get{ return _itemName; }}
			public string	itemNumName	{ get{ return _itemNumName; }}
			public int		itemNum		{ get{ return _itemNum; }}

			// アイテム名などを取得してセット
			public void			SetData( int id, int reward, int num )
			{
				_itemId		= id;
				_rewardType	= reward;
				_itemNum	= num;

				// Names are filled in only for Item and RoomItem. For other types, or when the
				// master lookup yields null, _itemName and _itemNumName stay null.
				switch(( GameDefine.eRewardType )_rewardType )
				{
					case GameDefine.eRewardType.Item:
						MasterItemData.ItemData	itemData	= MasterDataManager.instance.masterItemData.dictionary[id];
						if( itemData != null )
						{
							_itemName	= itemData.name;
							// Item count text comes from the master item data for this id.
							_itemNumName	= MasterDataManager.instance.masterItemData.GetAddTextData( id );	// 履歴の個数テキストで使えるのはこれ
						}
						break;
					case GameDefine.eRewardType.RoomItem:
						MasterRoomItem.RoomItem	roomItmeData	= MasterDataManager.instance.masterRoomItem.GetDataFromId( id );
						if( roomItmeData != null )
						{
							_itemName	= roomItmeData.name;
							// All room items share the Common0135 static text as their count
							// label.
							_itemNumName	= MasterDataManager.instance.GetStaticText( StaticText.TextId.Common0135 );	// 部屋アイテムで使えるとこないので新規で持っとく
						}
						break;
				}
			}

			// 履歴に使われている数のみ参考に足し込む
			public void			AddDataNumOnly( int num )
			{
				// Adds to the stored count without any range check.
				_itemNum	+= num;
			}
		}

		// マイセットリスト
		public void CreateMysetListPopup( bool isReset = false )
		{
			// isReset is passed to the list popup unchanged.
			OpenPopup( ePopupType.MYSET_LIST, isReset );
		}

		// マイセットから外す確認
		public void CreateMysetConfirmClearPopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_CONFIRM_CLEAR, layoutID );
		}

		// この配置を記録する
		public void CreateMysetConfirmSavePopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_CONFIRM_SAVE, layoutID );
		}

		// この記録に上書き確認
		public void CreateMysetConfirmOverWritePopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_CONFIRM_OVER_WRITE, layoutID );
		}

		// この配置を再現する
		public void CreateMysetConfirmLoadPopup( int layoutID, int beforeStore, int afterStore, bool isStoreLimit )
		{
			// The confirm-load and store-overflow openers take the same arguments and differ only
			// in popup type, so the caller picks which one fits.
			OpenPopup( ePopupType.MYSET_CONFIRM_LOAD, layoutID, beforeStore, afterStore, isStoreLimit );
		}
		
		// この配置を再現する倉庫限界値を超える場合
		public void CreateMysetConfirmStoreOverflowPopup( int layoutID, int beforeStore, int afterStore, bool isStoreLimit )
		{
			OpenPopup( ePopupType.MYSET_CONFIRM_STORE_OVERFLOW, layoutID, beforeStore, afterStore, isStoreLimit );
		}

		// 配置できない警告  些細な不一致の場合
		public void CreateMysetResultCantReplacePopup()
		{
			// Passes a fixed 0 as the popup argument. The item-max variant below does the same.
			OpenPopup( ePopupType.MYSET_RESULT_CANT_REPLACE, 0);
		}
		// 配置できない警告  部屋に配置できる数いっぱいの場合
		public void CreateMysetResultCantReplaceForItemMaxPopup()
		{
			OpenPopup( ePopupType.MYSET_RESULT_CANT_REPLACE_ITEM_MAX, 0);
		}

		// マイセットリネーム
		public string GetMysetRename()
		{
			// Returns the typed name only when it differs from the stored name of the selected
			// my-set. Otherwise it returns string.Empty. For example, stored "A" with input "A"
			// gives an empty string, and input "B" gives "B".
			if( _popupRename.renameInput )
			{
				RoomControllerBaseSingleton	controller	= RoomControllerBaseSingleton.instance;
				RoomController	roomController	= controller as RoomController;

				string	inputStr	= _popupRename.renameInput.label.text;
				// The current name is read from mySetData at the RoomController's mysetSeledctId,
				// so this depends on the active controller being a RoomController.
				string	currentStr	= RoomDataManager.instance.mySetData[roomController.mysetSeledctId].mysetName;

				if( inputStr != currentStr )
				{
					return inputStr;
				}
			}
			return string.Empty;
		}
		public void CreateMysetRenamePopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_RENAME, layoutID);
		}
		// マイセット変更名前変更を促すポップアップ
		public void CreateChangeMysetNamePopup( )
		{
			OpenPopup( ePopupType.MYSET_CHANGE_NAME_CONFIRM);
		}

		// マイセット　再現した結果
		public void CreateMysetResultLoadPopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_RESULT_LOAD, layoutID );
		}

		// マイセット　再現　警告付き
		public void CreateMysetResultLoadWarningPopup( int layoutID, int warningID )
		{
			OpenPopup( ePopupType.MYSET_RESULT_LOAD_WARNING, layoutID, warningID );
		}

		// マイセット　記録
		public void CreateMysetResultSavePopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_RESULT_SAVE, layoutID );
		}


		// マイセット　削除
		public void CreateMysetResultDeletePopup( int layoutID )
		{
			OpenPopup( ePopupType.MYSET_RESULT_DELETE, layoutID );
		}

		// EXTENDゲームルーム（購買）で使用している所持数を増やす
		public void	AddPossessionNumShop( int addNum, int itemID)
		{
			if( _popupShop != null )
			{
				// Does nothing when no shop popup exists. itemID and the fixed -1 are passed on
				// with addNum.
				_popupShop.UpdatePossessionNum( addNum, itemID, -1 );
			}
		}

		// EXTENDゲームルーム（倉庫）で使用している所持数を減らす
		public void	DecPossessionNumStorehouse( int itemID, int itemLv )
		{
			if( _popupStorehouse != null )
			{
				// Does nothing when no storehouse popup exists.
				_popupStorehouse.UpdatePossessionNumDec( itemID, itemLv );
			}
		}

		/**
		 * ロード中アニメーション再生開始.
		 */
		public void	StartLoadingAnim()
		{
			// The animation is built only on the first call: the prefab is loaded and
			// instantiated, sortOffset is set to 32000, and it is parented under
			// _objectNowLoadingAnim at unit scale and left inactive. Later calls reuse it.
			if( _loadingFlashAnimeLoading == null )
			{
				//ロード中アクティブ
				var	loadingPrefab				= SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( "Anime/NowLoading/pf_fl_ui_nowloading_00" );
				_loadingFlashAnimeLoading		= (Instantiate( loadingPrefab ) as GameObject).GetComponent< MelvefenPlayer >();
				_loadingFlashAnimeLoading.sortOffset	= 32000;
				GameObjectUtility.SetTransformParent( _loadingFlashAnimeLoading.gameObject, _objectNowLoadingAnim.transform );
				_loadingFlashAnimeLoading.SetScale( Vector3.one );
				_loadingFlashAnimeLoading.gameObject.SetActive( false );
			}
			// The colour is reset to white before every "in" playback, whatever colour a previous
			// run left.
			_loadingFlashAnimeLoading.SetColor( Color.white );
			_loadingFlashAnimeLoading.Play( "in" );
		}

		/**
		 * ロード中アニメーション再生終了.
		 */
		public void	EndLoadingAnim()
		{
			// Only deactivates the object. The instance is kept, so the next StartLoadingAnim
			// reuses it.
			_loadingFlashAnimeLoading.gameObject.SetActive( false );
		}
	}
}
