/*
 * Shows the gacha results as animated icons, one per won card or item, and opens a detail popup
 * when one is tapped. Awake gathers the cards and then the items into one ordered list that every
 * later index refers to, and sizes the icon manager and button array from it. Setup must run next
 * to load each icon prefab, fill its image and frame and wire its button, leaving the icon hidden.
 * The RunStart coroutine then reveals and plays the icons, and the first in_end events chain the
 * new-card and item entrance animations. A tap disables every button until the opened popup
 * closes.
 */
using UnityEngine;

namespace Stage
{
	//ガチャ結果一覧のアイコン管理
	public class GachaResultCardIconManager : MonoBehaviour
	{
		//=============================
		//定数
		//=============================
		private const string _inStartStr = "in_start";

		//=============================
		//SerializeField
		//=============================
		[SerializeField]
		private FlashOperateStageManager _flashOperateStageManager = null;

		[SerializeField]
		private GachaResult _gachaResult = null;

		[SerializeField]
		private MemberCardDownloadManager _memberCardDownloadManager = null;

		//=============================
		//メソッド
		//=============================
		//初期化
		private void Awake()
		{
			// ソート一覧を作成しておく
			var tempData = SingletonMonoBehaviour <TempData>.instance.gachaTemp;
			// Cards are added before items, so card icons come first in every index-based loop
			// below; the constructor argument only sets the starting capacity.
			_gachaGetDataSortList = new System.Collections.Generic.List<GachaGetDataBase> ( tempData.gachaGetDataList.Count );
			for(int index = 0;index < tempData.gachaGetDataCardList.Count;++index)
			{
				_gachaGetDataSortList.Add ( tempData.gachaGetDataCardList[ index ] );
			}
			for(int index = 0;index < tempData.gachaGetDataItemList.Count;++index)
			{
				_gachaGetDataSortList.Add ( tempData.gachaGetDataItemList[ index ] );
			}
			// プレハブの作成
			int max = _gachaGetDataSortList.Count;
			_flashOperateStageManager.Init ( max );
			// ボタンデータの生成
			_buttonDatas = new ButtonData[ max ];

			//ポップアップ内の詳細を作成
			_gachaResult.popupIdolDetail.CreateDetailFrame(_memberCardDownloadManager, GameDefine.eLeaderSkillDisplay.Normal);
		}

		//生成＆実行データ準備
		public void Setup()
		{
			// 生成とデータ設定
			for(int index = 0;index < _flashOperateStageManager.max;++index)
			{
				// Index i of the sorted list, flash object i and button slot i always describe the
				// same reward.
				var getData = _gachaGetDataSortList[ index ];

				switch (getData.getRewardType)
				{
				case GameDefine.eRewardType.Card:
					{
						var cardData = getData as GachaGetCardData;
						int cardNo = cardData.cardNo;
						// The card number is zero-padded to six digits, so card 123 loads
						// Card/000123/card/card_000123_m.
						var tex_icon = SingletonMonoBehaviour <ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( "Card/{0:000000}/card/card_{0:000000}_m",cardNo) );
						// フラッシュ読み込み
						_flashOperateStageManager.LoadPrefab(index, "Anime/Gacha/pf_fl_gch_gachaResultIcon_00", "CardObj" + index, true);
						var operate = _flashOperateStageManager.GetFlashOperate(index);
						// 各データセット
						operate.CreateMotion(2);
						// MOT_all
						operate.SearchMotion(0,"MOT_all");
						operate.GetMotion(0).SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
						//アイコン
						operate.SearchMotion(1,"OBJ_icon/MOT_mc_icon_set");
						operate.GetMotion(1).SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
						//アイコン枠
						var gachaRareType = cardData.rareType ;
						// Any rare type whose enum value is above SSR is drawn with the SSR frame;
						// the clamp changes only this local copy, and the card data keeps its own
						// type.
						if((int)gachaRareType > (int)GachaSelectDefine.eGachaRareType.SSR)
						{
							gachaRareType = GachaSelectDefine.eGachaRareType.SSR;
						}
						// The frame motion name is icon_ plus the rare type's value padded to two
						// digits, so a value of 3 plays icon_03.
						operate.GetMotion(1).SetMotionPlay( "icon_"+((int)gachaRareType).ToString("00") );
						//アイコン画像
						operate.CreatePlane(1);
						operate.SearchPlane(0,"OBJ_icon/MOT_mc_icon_set/PLN_dum_icon_00");
						operate.GetPlane(0).SetOuterResizeTexture(tex_icon);
						// ボタンデータ作成
						operate.CreateObj(1);
						operate.SearchObj(0,"MOT_btn_toCharadetails");
						// ボタンの作成
						_buttonDatas[ index ] = new ButtonData();
						_buttonDatas[ index ].button = new MELVEFEN.Main.Utility.FlButton(
							operate.flRoot
							, operate.flRoot.gameObject
							, SingletonMonoBehaviour<SceneManager>.instance.mainCamera
							, "MOT_btn_toCharadetails"
							, "OBJ_hit_area00"
							, MELVEFEN.Main.Utility.FlButton.ButtonTypes.OutOn );
						// データ作成
						_buttonDatas[ index ].CreateWorckData ( cardData );
						// データ格納
						var buttonData = _buttonDatas[ index ];
						// ボタンが押された時の処理を追加
						_buttonDatas[ index ].button.ActionDownOutStartOn = () =>
						{
							CardButtonRun ( buttonData );
						};
						_buttonDatas[ index ].button.ActionLongDownLoopStart = () =>
						{
							CardButtonRun ( buttonData );
						};
						_buttonDatas[ index ].button.ActionDownOutStartOff = () =>
						{
							buttonData.button.Reset ();
						};
						// さらにまだ作成しない
						operate.gameObject.SetActive ( false );
					}
					break;
				case GameDefine.eRewardType.Item:
					{
						var itemData = getData as GachaGetItemData;
						int itemNo = itemData.itemNo;
						// Item numbers are padded to five digits, so item 42 loads
						// Item/item_00042_s.
						var itemTex = SingletonMonoBehaviour <ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( "Item/item_{0:00000}_s",itemNo) );
						// フラッシュ読み込み
						_flashOperateStageManager.LoadPrefab(index, "Anime/Gacha/pf_fl_gch_gachaResultItem_00", "ItemObj" + index, true);
						var operate = _flashOperateStageManager.GetFlashOperate(index);
						operate.CreateMotion(2);
						operate.SearchMotion(0,"MOT_all");
						operate.GetMotion(0).SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
						//NEWアイコン
						operate.CreateObj(2);
						operate.SearchObj(0,"OBJ_icon_new_00/OBJ_object1");
						operate.SearchObj(1,"OBJ_icon_new_01/OBJ_object1");
						//アイテム画像
						operate.CreatePlane(1);
						operate.SearchPlane(0,"PLN_dum_item_00");
						operate.GetPlane(0).SetOuterResizeTexture(itemTex);
						// ボタンデータ作成
						_buttonDatas[ index ] = new ButtonData();
						// Item buttons react on MOT_btn_toItemdetails; the handlers below match
						// the card branch, and CardButtonRun tells the two apart by which data is
						// non-null.
						_buttonDatas[ index ].button = new MELVEFEN.Main.Utility.FlButton(
							operate.flRoot
							, operate.flRoot.gameObject
							, SingletonMonoBehaviour<SceneManager>.instance.mainCamera
							, "MOT_btn_toItemdetails"
							, "OBJ_hit_area00"
							, MELVEFEN.Main.Utility.FlButton.ButtonTypes.OutOn );
						// データ作成
						_buttonDatas[ index ].CreateWorkItemData ( itemData );
						// データ格納
						var buttonData = _buttonDatas[ index ];
						// ボタンが押された時の処理を追加
						_buttonDatas[ index ].button.ActionDownOutStartOn = () =>
						{
							CardButtonRun ( buttonData );
						};
						_buttonDatas[ index ].button.ActionLongDownLoopStart = () =>
						{
							CardButtonRun ( buttonData );
						};
						_buttonDatas[ index ].button.ActionDownOutStartOff = () =>
						{
							buttonData.button.Reset ();
						};
						// さらにまだ作成しない
						operate.gameObject.SetActive ( false );
					}
					break;
				}
			}
		}

		//位置をソート
		public void SetGridIcon()
		{
			UIGrid grid = GetComponent<UIGrid>();
			grid.enabled = true;
			grid.ConstrainWithinPanel ();
		}

		//終了
		public void Release()
		{
			_memberCardDownloadManager.UnloadDeleteList ();
			_memberCardDownloadManager.UnloadInstansDeleteLest ();
		}

		//アイコン演出
		public System.Collections.IEnumerator RunStart()
		{
			yield return new WaitForSeconds ( 0.5f );
			// Only the first icon played triggers a sound effect, and because cards sort first,
			// the new-card sound plays whenever any card was won and the item sound only when
			// every reward is an item.
			bool alreadyPlaySe = false;
			for(int index = 0;index < _flashOperateStageManager.max;++index)
			{
				var operate = _flashOperateStageManager.GetFlashOperate ( index );
				if (operate == null)
				{
					continue;
				}
				// 表示させてスタートさせる
				operate.gameObject.SetActive ( true );
				var getData = _gachaGetDataSortList[ index ];

				switch (getData.getRewardType)
				{
				case GameDefine.eRewardType.Card:
					{
						var cardData = getData as GachaGetCardData;
						var motion = operate.GetMotion(0);
						// 新規の終わりイベント設定
						if (!newStartSettingCard && cardData.isNew)
						{
							// Only the first new card gets the in_end event; RunNewStartCard then
							// plays new_in on every new card at once. With no new card, no card
							// handler is registered.
							motion.SetAction ( "in_end", RunNewStartCard, MELVEFEN.Main.FlMotionActionTypes.Start );
							newStartSettingCard = true;
						}
						// 再生
						motion.SetMotionPlay ( _inStartStr );
					}
					if(!alreadyPlaySe)
					{
						SingletonMonoBehaviour < AudioManager>.instance.PlaySeFromId ( SoundDefine.eSeId.Gacha_Result_New );
						alreadyPlaySe = true;
					}
					break;
				case GameDefine.eRewardType.Item:
					{
						var motion = operate.GetMotion(0);
						// 新規の終わりイベント設定
						if (!newStartSettingItem)
						{
							// The first item's motion gets the in_end event whether or not that
							// item is new, so the item entrance chain starts whenever any item
							// icon has played its entry.
							motion.SetAction ( "in_end", RunNewStartItem, MELVEFEN.Main.FlMotionActionTypes.Start );
							newStartSettingItem = true;
						}
						// 再生
						motion.SetMotionPlay ( _inStartStr );
					}
					if(!alreadyPlaySe)
					{
						SingletonMonoBehaviour < AudioManager>.instance.PlaySeFromId ( SoundDefine.eSeId.Gacha_Result_Item );
						alreadyPlaySe = true;
					}
					break;
				}
			}
		}

		//カードSE
		private void RunNewStartCard()
		{
			// 1回だけ
			if (newStartCard)
			{
				return;
			}
			// スタートしたらもう呼ばせない
			newStartCard = true;
			for(int index = 0;index < _flashOperateStageManager.max;++index)
			{
				var operate = _flashOperateStageManager.GetFlashOperate ( index );
				var getData = _gachaGetDataSortList[ index ];
				switch (getData.getRewardType)
				{
				case GameDefine.eRewardType.Card:
					{
						var cardData = getData as GachaGetCardData;
						var motion = operate.GetMotion(0);
						if (cardData.isNew)
						{
							motion.SetMotionPlay ( "new_in" );
						}
					}
					break;
				}
			}
		}

		//アイテムSE
		private void RunNewStartItem()
		{
			// 1回だけ
			if (newStartItem)
			{
				return;
			}
			// スタートしたらもう呼ばせない
			newStartItem = true;
			// Item indices are collected once, in sorted-list order, so the item icons animate top
			// to bottom.
			for(int index = 0;index < _flashOperateStageManager.max;++index)
			{
				var getData = _gachaGetDataSortList[ index ];
				switch (getData.getRewardType)
				{
				case GameDefine.eRewardType.Item:
					{
						// 何かしてあげる
						_gachaItemIndexList.Add ( index );
					}
					break;
				}
			}
			// 再生
			PlayCardItemIn(0);
		}
		private void PlayCardItemIn(int listIdx)
		{
			// Each call animates one item and schedules the next, so items at list indices 3, 4
			// and 5 start at 0, 0.1 and 0.2 seconds.
			int dataIdx = _gachaItemIndexList[ listIdx ];
			var operate = _flashOperateStageManager.GetFlashOperate ( dataIdx );
			var motion = operate.GetMotion(0);
			int no = 0;
			// no is always 0 here, so every item plays item_in_00.
			string playMotion = "item_in_"+no.ToString("00");
			// 次も再生させておく
			int nextListIdx = listIdx + 1;
			if (nextListIdx < _gachaItemIndexList.Count)
			{
				StartCoroutine ( PlayNextActionWait ( nextListIdx ) );
			}
			motion.SetMotionPlay( playMotion );
			//文字列でアクセスしているため、念のためチェック
			if (SingletonMonoBehaviour<AudioManager>.instance.IsAvailableCueSheet("se_gacha"))
			{
				// The item sound plays once for each item in the chain, and only while the
				// se_gacha cue sheet is available.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Gacha_Result_Item );
			}
		}
		private System.Collections.IEnumerator PlayNextActionWait(int nextListIdx)
		{
			yield return new WaitForSeconds ( 0.1f );
			// 次を演出
			PlayCardItemIn ( nextListIdx );
		}

		//もう一回ボタン（ボタンが押せなくなるため）
		public void PushOneMoreButton()
		{
			// Disables every created button and hides its hit area; slots Setup never filled stay
			// null and are skipped. PopupEndCallback and the item popup's close callback turn them
			// back on the same way.
			for(int index = 0;index < _buttonDatas.Length;++index)
			{
				var buttonData = _buttonDatas[ index ];
				if (buttonData == null)
				{
					continue;
				}
				buttonData.button.SetEnable ( false );
				buttonData.button.HitAreaObject.GameObject.SetActive ( false );
			}
		}

		//ポップアップ終了時に戻す
		private void PopupEndCallback()
		{
			for(int index = 0;index < _buttonDatas.Length;++index)
			{
				var buttonData = _buttonDatas[ index ];
				if (buttonData == null)
				{
					continue;
				}
				buttonData.button.SetEnable ( true );
				buttonData.button.HitAreaObject.GameObject.SetActive ( true );
			}
		}

		//カードボタン処理
		private void CardButtonRun(ButtonData buttonData)
		{
			// A tap is ignored while a result popup is active, while the jewel shop sequence runs,
			// or when this button is disabled.
			if (_gachaResult.IsActivePopup () == true)
			{
				return;
			}
			if(ShopBuyJewelSeqence.IsActive ())
			{
				return;
			}
			if (buttonData.button.Enable == false)
			{
				return;
			}
			// All buttons are disabled before the detail loads, so further taps and long presses
			// do nothing until a popup's close callback re-enables them.
			for(int index = 0;index < _buttonDatas.Length;++index)
			{
				var tmpData = _buttonDatas[ index ];
				if (tmpData == null)
				{
					continue;
				}
				tmpData.button.SetEnable ( false );
				tmpData.button.HitAreaObject.GameObject.SetActive ( false );
			}

			if (buttonData.cardData != null)
			{
				LoadStartOpenDetail(buttonData);
			}
			else if (buttonData.itemData != null)
			{
				OpenDetailItem ( buttonData );
			}
		}

		//詳細を開く前にテクスチャなどをロード
		private void LoadStartOpenDetail(ButtonData buttonData)
		{
			//ユーザ情報がhomeシーン戻るをトリガーとして破棄されるので、それ以降ならもう回数をまたずに終わってる扱いにする
			if(_gachaResult.isEnd)
			{
				return;
			}
			// The invalid panel stays active through the downloads and is turned off by OpenDetail
			// after the popup opens.
			_gachaResult.invalidPanel.SetActive ( true );
			// 一枚絵取得
			int cardNo = buttonData.cardData.cardNo;
			// The three loads run one after another: the IMAGE_B texture, then the EVOLUTION_IMAGE
			// texture, then the voice data, and only the last callback opens the detail.
			_memberCardDownloadManager.SetDownloadAndLoadTexture ( cardNo, () =>
			{ 
				// 用途で待っている間に読んでおく
				_memberCardDownloadManager.SetDownloadAndLoadTexture ( cardNo, () =>
				{
					// ボイスAssetBundleを非同期ロード
					_memberCardDownloadManager.DownloadVoiceData(cardNo, () =>
					{
						OpenDetail(buttonData);
					});
				} ,MemberCardDownloadCreater.EMemberCardDownloadType.EVOLUTION_IMAGE);
			}, MemberCardDownloadCreater.EMemberCardDownloadType.IMAGE_B);
		}

		//両方読み込み終わったら処理
		private void OpenDetail(ButtonData buttonData)
		{
			// Reached only from the voice download callback, so all three requested loads have
			// reported completion before the popup shows.
			_gachaResult.popupIdolDetail.SetCardData ( buttonData.workCardData );
			//ボタン管理を戻す
			_gachaResult.popup.SetCallbackFuncForButton ( Popup.eButtonIndex.FIRST, new EventDelegate ( this, "PopupCancelCallback" ) );
			_gachaResult.popup.SetCallbackFuncAfterOpningPopup ( () =>
			{
				_gachaResult.popupIdolDetail.VisibleRightPanel(true);
			} );
			// Closing re-enables every button that CardButtonRun disabled and stops any voice
			// still playing.
			_gachaResult.popup.SetCallbackFuncAfterClosingPopup ( () =>
			{
				PopupEndCallback ();
				//ボイスストップ処理追加
				if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
				{
					SingletonMonoBehaviour < AudioManager>.instance.StopVoice();
				}
			} );
			_gachaResult.popupIdolDetail.VisibleRightPanel(false);//SetCardDataの情報取得でアニメーションが予約されているので、隠蔽命令は最後にするしかない
			//反応を戻す
			_gachaResult.popup.Open ();
			_gachaResult.invalidPanel.SetActive ( false );
		}
		private void PopupCancelCallback()
		{
			// Stops a playing voice before closing, so the card's voice does not continue after
			// the popup.
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour < AudioManager>.instance.StopVoice();
			}
			_gachaResult.popup.Close ();
		}


		//アイテムポップアップ
		private void PopupItemCancelCallback()
		{
			_gachaResult.popupItem.Close ();
		}
		private void OpenDetailItem(ButtonData buttonData)
		{
			// The dictionary indexer throws if the item number has no master entry.
			var itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[ buttonData.itemData.itemNo ];
			_gachaResult.popuplItemDetail.Init ( itemData , _memberCardDownloadManager);
			//ボタン管理を戻す
			_gachaResult.popupItem.SetCallbackFuncForButton ( Popup.eButtonIndex.FIRST, new EventDelegate ( this, "PopupItemCancelCallback" ) );
			// Re-enables the buttons just as PopupEndCallback does for cards, but stops no voice;
			// PopupItemCancelCallback is also bound by its name string.
			_gachaResult.popupItem.SetCallbackFuncAfterClosingPopup ( () =>
			{
				//ボタンを再起
				for(int index = 0;index < _buttonDatas.Length;++index)
				{
					var tmpData = _buttonDatas[ index ];
					if (tmpData == null)
					{
						continue;
					}
					tmpData.button.SetEnable ( true );
					tmpData.button.HitAreaObject.GameObject.SetActive ( true );
				}
			} );
			_gachaResult.popupItem.Open ();
			// Item details need no download, so the invalid panel is turned off right after
			// opening; CardButtonRun never turns it on for items.
			_gachaResult.invalidPanel.SetActive ( false );
		}

		//=============================
		//クラス
		//=============================
		//カードデータ
		public class ButtonData
		{
			//ガチャの情報
			private GachaGetCardData _cardData;
			private GachaGetItemData _itemData;
			//ボタン情報
			private MELVEFEN.Main.Utility.FlButton _button;
			//追加データ
			private WorkCardData.CardData _workCardData;
			private WorkItemData.ItemData _workItemData;

			// 小さいほうのデータ
			public void CreateWorckData(GachaGetCardData cardData)
			{
				_cardData = cardData;
				//カードデータ作成
				_workCardData = new WorkCardData.CardData ();
				// The work card copies exp, live skill level and step from the gacha result rather
				// than computing them.
				_workCardData.SetCardId ( _cardData.cardNo );
				// 取得はガチャデータのまま
				_workCardData.exp = _cardData.exp;
				_workCardData.SetLiveSkillLevel(cardData.skillLevel);
				_workCardData.step = _cardData.step;
			}
			public void CreateWorkItemData(GachaGetItemData itemdData)
			{
				_itemData = itemdData;
				//アイテムデータ作成
				_workItemData = new WorkItemData.ItemData ();
				_workItemData.SetId ( _itemData.itemNo );
			}
			public GachaGetCardData cardData
			{
				get
				{
					return _cardData;
				}
			}
			public MELVEFEN.Main.Utility.FlButton button
			{
				get
				{
					return _button;
				}
				set
				{
					_button = value;
				}
			}
			public WorkCardData.CardData workCardData
			{
				get
				{
					return _workCardData;
				}
			}
			public GachaGetItemData itemData
			{
				get
				{
					return _itemData;
				}
			}
			public WorkItemData.ItemData workItemData
			{
				get
				{
					return _workItemData;
				}
			}
		}

		//=============================
		//メンバー変数
		//=============================
		private bool newStartSettingCard = false; //新規入手カードのイベント設定済みか 1回だけ設定するようする
		private bool newStartSettingItem = false;//新規入手アイテムのイベント設定済みか 1回だけ設定するようする

		private bool newStartCard = false; //新規入手カードの演出が始まったか 1回だけ発生するようにする
		private bool newStartItem = false; //新規入手アイテムの演出が始まったか 1回だけ発生するようにする
		/// <summary>
		/// One slot per sorted-list entry; a slot stays null if its reward type matched no case in
		/// Setup.
		/// </summary>
		private ButtonData[] _buttonDatas = null;

		private System.Collections.Generic.List<GachaGetDataBase> _gachaGetDataSortList = null;
		/// <summary>
		/// Filled once by RunNewStartItem with the sorted-list indices of the items, and read in
		/// order by PlayCardItemIn.
		/// </summary>
		private System.Collections.Generic.List<int> _gachaItemIndexList = new System.Collections.Generic.List<int>();// 上から順に入っているデータ
	}
}
