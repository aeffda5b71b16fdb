/*
 * Fills a popup that lists every reward of one rank in the current lottery campaign. Init must run
 * first, because it sets the title and creates the texture cache that SetData reads and fills.
 * SetData fetches the campaign's reward rows for the given rank and loads each icon texture once
 * per path into that cache. It then builds one name line per row from a format string chosen by
 * reward type, shows only as many item slots as there are rows, and swaps the rank sprite. If
 * there is no lottery work data, SetData returns without touching the UI.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// LotteryReward詳細ポップアップ
	/// </summary>
	public class LotteryAllRewardDetailPopup : MonoBehaviour
	{
		/// <summary>RANK用アイコン名フォーマット</summary>
		private const string RANK_ICON_NAME = "cam_101_icon_{0:00}";



		/// <summary>タイトル文言インデックス</summary>
		private const int INDEX_STR_TITLE = 31;
		/// <summary>Jewel報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_JEWEL = 25;
		/// <summary>アイテム報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_ITEM = 26;
		/// <summary>好感度報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_FRIEND_POINT = 27;
		/// <summary>所持金報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_MONEY = 28;
		/// <summary>カード・カードルーム報酬文言インデックス</summary>
		private const int INDEX_STR_ONE_CARD_ROOM_EMBLEM = 29;

		/// <summary>
		/// String index of the format that receives the lot count, which is written into
		/// _lotNumText after the reward loop.
		/// </summary>
		private const int INDEX_STR_LOT_NUM_TEXT = 32;


		/// <summary>タイトルテキスト</summary>
		[SerializeField]
		private UILabel _titleText;
		/// <summary>RANKアイコン</summary>
		[SerializeField]
		private UISprite _rankIcon;
		/// <summary>アイテムのObject</summary>
		[SerializeField]
		private GameObject[] _itemObjs;
		/// <summary>アイテムアイコン</summary>
		[SerializeField]
		private UITexture[] _itemIcons;
		/// <summary>アイテム名テキスト</summary>
		[SerializeField]
		private UILabel[] _itemLabels;
		/// <summary>
		/// Label for the rank's lot count; its format takes the count as argument 0.
		/// </summary>
		[SerializeField]
		private UILabel _lotNumText;


		/// <summary>
		/// Caches textures by icon path across SetData calls, so opening the popup again for
		/// another rank reuses textures that are already loaded. It stays null until Init runs, so
		/// Init must come before SetData.
		/// </summary>
		Dictionary<string, Texture2D> _textureDic;


		/// <summary>
		/// 初期化
		/// </summary>
		public void Init ()
		{
			// タイトルテキスト設定
			_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_TITLE );

			_textureDic = new Dictionary<string, Texture2D>();
		
		}


		/// <summary>
		/// データセット
		/// </summary>
		public void SetData( int rank )
		{

			// Without lottery work data there is no campaign id, so the slots, labels and rank
			// icon keep whatever the previous call left.
			if( SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData == null )
			{
				return;
			}

			WorkLotteryData.LotteryData inputLotteryData = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.lotteryData;
			int campaignId = (int)inputLotteryData.campaignId;
			MasterSpCampaignReward masterSpCampaignReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterSpCampaignReward;

			// キャンペーンIDと受賞順位からマスターデータのリスト取得
			List<MasterSpCampaignReward.SpCampaignReward> spCampaignRewardList = masterSpCampaignReward.GetListWithCampaignIdAndRankOrderByRankAsc( campaignId, rank );

		
			// データの要素数だけアイテム枠を確保する
			MasterDataManager dataMana = SingletonMonoBehaviour<MasterDataManager>.instance;
			// Each row overwrites this value, so the label shows the last row's lotNum. For
			// example, rows carrying 3, 3 and 3 show 3, and an empty list leaves it at 0.
			int lotNum =0;
			for( int i = 0 ; i < spCampaignRewardList.Count ; i++ )
			{
				// A null icon slot ends the loop early, and later rows get no icon or name. The
				// visibility loop below still goes by row count.
				if( _itemIcons[i] == null )
				{
					break;
				}

				int rewardType = (int)spCampaignRewardList[i].rewardType;
				int rewardId = (int)spCampaignRewardList[i].rewardId;
				int rewardValue = (int)spCampaignRewardList[i].rewardValue;
				lotNum = (int)spCampaignRewardList[i].lotNum;
				// The path depends on type, id and value, so rows with the same three values share
				// one cache entry.
				string path = StageUtil.GetRewardIconTexturePath( rewardType, rewardId, rewardValue );

				// The first row with a path loads the texture, and any later row with the same
				// path reads the cached texture.
				if( !_textureDic.ContainsKey( path ) )
				{
					_textureDic.Add( path, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( path ) );
				}

				// アイコンの画像取得
				_itemIcons[i].mainTexture = _textureDic[path];

				// 名前取得
				UILabel text = _itemLabels[i];
				// Stays empty for reward types the switch doesn't handle, which leaves that slot's
				// label blank.
				string itemName = string.Empty;

				// 報酬タイプ取得
				switch( (GameDefine.eRewardType)rewardType )
				{
					case GameDefine.eRewardType.Card:
						{ //カード

							string replaceText =string.Empty;
							// Indexer lookup, so the card id must be present in the master card
							// dictionary.
							MasterCardData.CardData cardData = dataMana.masterCardData.dictionary[ rewardId ];

							replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_CARD_ROOM_EMBLEM );
	
							// Cards, room items and emblems share one format, whose argument 0 is
							// the name.
							itemName = string.Format( replaceText, cardData.GetNameWithTitleSeparate() );
						}
						break;

					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
						{ //ジュエル

							string replaceText = string.Empty;

							replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_JEWEL );

							// The jewel, money and friend point formats each take the reward
							// amount as argument 0.
							itemName = string.Format( replaceText, rewardValue );
						}
						break;

					case GameDefine.eRewardType.Money:
						{ // 所持金

							string replaceText = string.Empty;

							replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_MONEY );

							itemName = string.Format( replaceText, rewardValue );
						}
						break;

					case GameDefine.eRewardType.FriendPoint:
						{ //好感度
							string replaceText = string.Empty;

							replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_FRIEND_POINT );

							itemName = string.Format( replaceText, rewardValue );
						}
						break;

					case GameDefine.eRewardType.RoomItem:
						{ // グッズ
							string replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_CARD_ROOM_EMBLEM );

							itemName = string.Format( replaceText, dataMana.masterRoomItemExtension.GetSubLiveItemName( rewardId ) );
						}
						break;

					case GameDefine.eRewardType.Item:
						{ // マジックスカウトアイテム 


							MasterItemData.ItemData itemData = dataMana.masterItemData.dictionary[ rewardId ];
						
							string replaceText = string.Empty;

							string addText = dataMana.masterItemData.GetAddTextData((int)itemData.id );
							
							replaceText = dataMana.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_ONE_ITEM );
							
							// Item format arguments: 0 is the item name, 1 the amount, 2 the extra
							// text from GetAddTextData.
							itemName = string.Format( replaceText, itemData.name, rewardValue, addText );
						}
						break;

					case GameDefine.eRewardType.Emblem:
                        // エンブレム
                        MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
						MasterEmblem.Emblem emblem = masterEmblem.Get(rewardId);
						// An emblem id that isn't found is replaced with the fixed id 1000001 and
						// looked up again, so the name line still has an emblem name to format.
						if (emblem == null)
						{
							rewardId = 1000001;
							emblem = masterEmblem.Get(rewardId);
						}
						string emblemNameFormat = string.Empty;
						emblemNameFormat = dataMana.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_ONE_CARD_ROOM_EMBLEM);
						itemName = string.Format(emblemNameFormat, emblem.name);
						break;

					default:
						
						break;
				}

				text.text = itemName;
				// Turning the icon object off and then on fires its OnDisable and OnEnable again,
				// so components on it rerun their enable-time setup with the new texture and
				// label.
				_itemIcons[i].gameObject.SetActive(false);
				_itemIcons[i].gameObject.SetActive(true);
			}

			string lotNumText =dataMana.masterString.GetText(MasterString.eCategory.Lottery, INDEX_STR_LOT_NUM_TEXT );
			_lotNumText.text=string.Format( lotNumText, lotNum );


			// データ数以上の枠は非表示にする
			for( int i = 0 ; i < _itemObjs.Length ; i++ )
			{
				// Slots with an index below the row count are shown and the rest are hidden; for
				// example, 3 rows and 5 slots show slots 0 to 2 and hide 3 and 4.
				if( i < spCampaignRewardList.Count )
				{
					_itemObjs[i].SetActive( true );
				}
				else
				{
					_itemObjs[i].SetActive( false );
				}
			}

			// RANKアイコンを取得する
			NGUISurpport.ChangeSprite( _rankIcon, string.Format( RANK_ICON_NAME, rank ), isPixelPerfect: true );
			// Same off/on toggle as the item icons, applied after the sprite name is built with
			// the rank padded to two digits (rank 1 gives cam_101_icon_01).
			_rankIcon.gameObject.SetActive( false );
			_rankIcon.gameObject.SetActive( true );


		}
	}
}
