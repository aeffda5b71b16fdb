/*
 * Fills one rank block of the reward list: an icon and a name line for each row up to the number
 * of slots, plus the rank icon and a lot count. SetData takes the rows, a texture cache keyed by
 * texture name, and the scroll view that drags on this block should move; a texture missing from
 * the cache leaves its icon empty. The name format depends on lotNum: a value of 1 uses the
 * single-winner format, and any other value uses a format that also takes lotNum. With two rows or
 * fewer, the block shrinks by one row height and its divider moves up. GetHeight reports the
 * resulting height, and SetFinishData hides the divider.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// LotteryRewardアイテムブロック
	/// </summary>
	public class LotteryRewardItem : MonoBehaviour
	{
		/// <summary>RANK用アイコン名フォーマット</summary>
		private const string RANK_ICON_NAME = "cam_101_icon_{0:00}";
		/// <summary>アイテム1行の高さ</summary>
		private const int ITEM_HEIGHT = 97;	
		/// <summary>1行ごとのアイテム数</summary>
		private const int ONE_ROW_ITEM_NUM = 2;


		/// <summary>ジュエル系文言インデックス</summary>
		private const int INDEX_STR_JEWEL = 17;
		/// <summary>アイテム系文言インデックス</summary>
		private const int INDEX_STR_ITEM = 18;
		/// <summary>好感度系文言インデックス</summary>
		private const int INDEX_STR_FRIEND_POINT = 19;
		/// <summary>所持金系文言インデックス</summary>
		private const int INDEX_STR_MONEY = 20;
		/// <summary>カード・カードルーム系文言インデックス</summary>
		private const int INDEX_STR_CARD_ROOM_EMBLEM = 21;
		/// <summary>当選口数文言インデックス</summary>
		private const int INDEX_STR_LOT_NUM = 22;
		/// <summary>Jewel1個報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_JEWEL = 25;
		/// <summary>アイテム1個報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_ITEM = 26;
		/// <summary>好感度1個報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_FRIEND_POINT = 27;
		/// <summary>所持金1個報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_MONEY = 28;
		/// <summary>カード・カードルーム1個報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_CARD_ROOM_EMBLEM = 29;

		/// <summary>ランクのアイコン</summary>
		[SerializeField]
		private UISprite _rankIcon;
		/// <summary>ランクの当選口数</summary>
		[SerializeField]
		private UILabel _rankLotNumText;
	






		/// <summary>アイテムのObject</summary>
		[SerializeField]
		private GameObject[] _itemObjArray;

		/// <summary>アイテムアイコン</summary>
		[SerializeField]
		private UITexture[] _itemIconArray;

		/// <summary>アイテム名</summary>
		[SerializeField]
		private UILabel[] _itemTextArray;

		/// <summary>コライダーウィジェット</summary>
		[SerializeField]
		private UIWidget _colliderWidget;

		/// <summary>区切り線</summary>
		[SerializeField]
		private GameObject _lineSprite;

		/// <summary>
		/// Receives the caller's scroll view in SetData, so drags that start on this block scroll
		/// the list.
		/// </summary>
		[SerializeField]
		private UIDragScrollView _scrollViewDraggable;

		/// <summary>アイテムデータの数</summary>
		private int _itemDataNum = 0;

		/// <summary>
		/// データ作成
		/// </summary>
		public void SetData( int rank, System.Collections.Generic.List<LotteryRewardPopup.ItemDataInfo> itemDataList, System.Collections.Generic.Dictionary<string, Texture2D> textureDic, UIScrollView scrollView )
		{
			// Row count, used below to hide slots and to choose the one-row layout; it counts
			// rows, not filled slots.
			_itemDataNum = itemDataList.Count;

			_scrollViewDraggable.scrollView = scrollView;

			// データの要素数だけアイテム枠を確保する
			int lotNum =0;
			MasterDataManager dataMana = SingletonMonoBehaviour<MasterDataManager>.instance;

			for( int i = 0 ; i < itemDataList.Count ; i++ )
			{
				int numCnt = i;

				Texture2D texture = null;
				// A texture name that is not in the cache leaves texture null, so that slot shows
				// no icon.
				if( textureDic.ContainsKey( itemDataList[i].textureName ) )
				{
					texture = textureDic[itemDataList[i].textureName];
				}

				int type = itemDataList[i].rewardType;
				int id = itemDataList[i].id;
				int num = itemDataList[i].num;
				// Assigned before the slot check, so the last row read sets the value, even when
				// it is the first row beyond the available slots; that value drives the rank's lot
				// count label.
				lotNum = itemDataList[i].lotNum;

				if( numCnt >= _itemIconArray.Length )
				{ // UI枠数を超えたな、処理を抜ける
					// Leaves only the loop, so the hiding, layout, rank icon and lot count
					// steps still run when there are more rows than slots.
					break;
				}

				UITexture rewItem = _itemIconArray[numCnt];
				UILabel rewText = _itemTextArray[numCnt];
				string itemName = string.Empty;

				rewItem.mainTexture = texture;

				// 報酬タイプ取得
				switch( (GameDefine.eRewardType)type )
				{
					case GameDefine.eRewardType.Card:
						{ //カード

							string replaceText =string.Empty;
							MasterCardData.CardData cardData = dataMana.masterCardData.dictionary[ id ];
							// A lotNum of 1 uses the single format with the name only; for
							// example, a lotNum of 3 uses INDEX_STR_CARD_ROOM_EMBLEM with the
							// arguments name and 3.
							if(lotNum==1)
							{
							    replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_CARD_ROOM_EMBLEM );
								
								itemName = string.Format( replaceText, cardData.GetNameWithTitleSeparate() );
							}
							else
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_CARD_ROOM_EMBLEM );
						
								itemName = string.Format( replaceText, cardData.GetNameWithTitleSeparate(), lotNum );
							}
						}
						break;

					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
						{ //ジュエル

							string replaceText = string.Empty;
							if( lotNum == 1 )
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_JEWEL );
								
								itemName = string.Format( replaceText, num );
							}
							else
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_JEWEL );

								// The multi-winner format takes argument 0 as the amount and
								// argument 1 as lotNum.
								itemName = string.Format( replaceText, num, lotNum );
							}
						}
						break;

					case GameDefine.eRewardType.Money:
						{ // 所持金

							string replaceText = string.Empty;

							if( lotNum == 1 )
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_MONEY );
								
								itemName = string.Format( replaceText, num );
							}
							else
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_MONEY );

								itemName = string.Format( replaceText, num, lotNum );
							}
						}
						break;

					case GameDefine.eRewardType.FriendPoint:
						{ //好感度
							string replaceText = string.Empty;

							if( lotNum == 1 )
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_FRIEND_POINT );
								
								itemName = string.Format( replaceText, num );
							}
							else
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_FRIEND_POINT );


								itemName = string.Format( replaceText, num, lotNum );
							}

						}
						break;

					case GameDefine.eRewardType.RoomItem:
						{ // グッズ

							string replaceText = string.Empty;

							if( lotNum == 1 )
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_CARD_ROOM_EMBLEM );
								
								itemName = string.Format( replaceText, dataMana.masterRoomItemExtension.GetSubLiveItemName( id ) );
							}
							else
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_CARD_ROOM_EMBLEM );
						
								itemName = string.Format( replaceText, dataMana.masterRoomItemExtension.GetSubLiveItemName( id ), lotNum );
							}

						}
						break;

					case GameDefine.eRewardType.Item:
						{ // マジックスカウトアイテム 
							MasterItemData.ItemData itemData = dataMana.masterItemData.dictionary[ id ];
						
							string replaceText = string.Empty;

							string addText = dataMana.masterItemData.GetAddTextData((int)itemData.id );

							if( lotNum == 1 )
							{
								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_ITEM );

								itemName = string.Format( replaceText, itemData.name, num, addText );
							}
							else
							{

								replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ITEM );

								// Argument 3 is lotNum, coming after the name, the amount and the
								// extra text.
								itemName = string.Format( replaceText, itemData.name, num, addText, lotNum );
							}
						}
						break;

                    case GameDefine.eRewardType.Emblem:
                        // エンブレム
						MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
						MasterEmblem.Emblem emblem = masterEmblem.Get(id);
						// An emblem id that isn't found falls back to the fixed id 1000001, which
						// is looked up again before its name is formatted.
						if (emblem == null)
						{
							id = 1000001;
							emblem = masterEmblem.Get(id);
						}
						string emblemNameFormat = string.Empty;
						if (lotNum == 1)
						{
							emblemNameFormat = dataMana.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_ONE_CARD_ROOM_EMBLEM);
							itemName = string.Format(emblemNameFormat, emblem.name);
						}
						else
						{

							emblemNameFormat = dataMana.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_CARD_ROOM_EMBLEM);

							itemName = string.Format(emblemNameFormat, emblem.name, lotNum);
						}

						break;

					default:
						
						break;
				}

				rewText.text = itemName;
				// Turning the icon off and on fires its OnDisable and OnEnable again with the new
				// texture and text.
				_itemIconArray[numCnt].gameObject.SetActive( false );
				_itemIconArray[numCnt].gameObject.SetActive( true );
			}



			// データ数以上の枠は非表示にする
			for( int i = _itemDataNum ; i < _itemObjArray.Length ; i++ )
			{
				// Starts at the row count; for example, 3 rows and 4 slots hide only slot 3.
				_itemObjArray[i].SetActive( false );
			}

			// データ数が2以下なら区切り線を調整する
			if( _itemDataNum <= ONE_ROW_ITEM_NUM )
			{
				// 枠表の段数を再計算する
				_colliderWidget.height -= ITEM_HEIGHT;
				// 区切り線を一行分移動
				Vector3 lpos = _lineSprite.transform.localPosition;
				// The line moves up by ITEM_HEIGHT (97), matching the collider losing one row; a
				// collider 194 high, for example, becomes 97.
				lpos.y += ITEM_HEIGHT;
				_lineSprite.transform.localPosition = lpos;
			}

			// RANKアイコンを取得する
			NGUISurpport.ChangeSprite( _rankIcon, string.Format( RANK_ICON_NAME, rank ), isPixelPerfect: true );
			_rankIcon.gameObject.SetActive( false );
			_rankIcon.gameObject.SetActive( true );

			string lotNumText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_LOT_NUM );
			// The count label appears only when lotNum is above 1, so a value of 1, or 0 from an
			// empty list, hides it.
			if( lotNum > 1 )
			{
				_rankLotNumText.text=string.Format( lotNumText, lotNum );
				_rankLotNumText.gameObject.SetActive( true );
			}
			else
			{
				_rankLotNumText.gameObject.SetActive( false );
			}

		}

		/// <summary>
		/// Returns the collider height after any one-row shrink in SetData, so the caller can lay
		/// out the blocks.
		/// </summary>
		public int GetHeight()
		{
			return _colliderWidget.height;
		}

		/// <summary>
		/// Hides the divider line; nothing else in this class hides it.
		/// </summary>
		public void SetFinishData()
		{
			_lineSprite.SetActive( false );

		}
	}
}
