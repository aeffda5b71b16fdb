/*
 * Fills the exchange result panel that tells the player what a completed batch of trades granted.
 * Init must run first: it creates a hidden card icon under the reward texture and sets the fixed
 * title. SetResultData then resets the optional widgets, shows the item layout or the card layout
 * by reward type together with the total granted, and picks matching explanation and caution
 * texts. Last, it lays out the caution sprite and caution label from their widths, even when no
 * exchange entry was given.
 */
using UnityEngine;

namespace Stage
{
	public class EventExchangeResultPopup : MonoBehaviour 
	{
		/// <summary>
		/// {0:00} pads to two digits, e.g. attribute 4 gives icon_type_04.
		/// </summary>
		private const string RARITY_ICON = "icon_rarity_{0:00}";
		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";
		/// <summary>
		/// EventCommon string-table indices; ITEM_NAME and IDOL_NUM are used as format strings.
		/// </summary>
		private const int STRING_INDEX_ITEM_NAME = 6;
		private const int STRING_INDEX_IDOL_NUM = 18;
		private const int STRING_INDEX_RESULT_TITLE = 19;
		private const int STRING_INDEX_RESULT_ITEM_EXPLAIN = 20;
		private const int STRING_INDEX_RESULT_IDOL_EXPLAIN = 21;
		private const int STRING_INDEX_RESULT_ITEM_CAUTION = 22;
		private const int STRING_INDEX_RESULT_IDOL_CAUTION = 23;
		private const int STRING_STAR_RANK = 1;

		private const float HALF_SIZE = 0.5f;
		private const int TITLE_TEXT_INDEX = 81;	//タイトル表示用の文字索引

		[SerializeField]
		private UILabel _nextResultExplain;

		[SerializeField]
		private UITexture _rewardIcon;
		//アイテム名表示用ラベル
		[SerializeField]
		private UILabel _nameLabel;
		//カード名称
		[SerializeField]
		private UILabel _nameCardLabel;
		//カードの枚数
		[SerializeField]
		private UILabel _cardCountLabel;
		//個性アイコン
		[SerializeField]
		private UISprite _attributeSprite;
		//カードレアリティ
		[SerializeField]
		private UISprite _raritySprite;
		//星ランクアイコン
		[SerializeField]
		private UISprite _starSprite;
		[SerializeField]
		protected GameObject _prefabCardIcon;
		//タイトル表示用ラベル
		[SerializeField]
		private UILabel _title;

		[SerializeField]
		private UILabel _cautionLabel;

		[SerializeField]
		private UISprite _cautionSprite;
		//アイテム用オブジェクト
		[SerializeField]
		private GameObject _itemObject;
		//カード用オブジェクト
		[SerializeField]
		private GameObject _cardObject;


		private CardIcon _cardIcon;
		private Texture2D _texture;

		/**初期化
		 */
		public void Init()
		{
			//アイコンの親を決定
			GameObject cardIconObject = NGUITools.AddChild( _rewardIcon.gameObject, _prefabCardIcon );
			_cardIcon	= cardIconObject.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);

			//タイトル初期化
			_title.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_RESULT_TITLE);
		}

		/** 交換結果を表示する
		 */
		public void SetResultData(MasterEventExchangeData.EventExchangeData exchangeData, int tradeCount, Texture2D texture)
		{
			if (exchangeData != null)
			{
				_title.gameObject.SetActive(true);
				_rewardIcon.gameObject.SetActive(true);

				// Optional widgets start hidden and the switch turns back on those of the chosen
				// layout, so repeated calls show only the current reward's widgets.
				_attributeSprite.gameObject.SetActive(false);
				_raritySprite.gameObject.SetActive(false);
				_starSprite.gameObject.SetActive(false);
				_cardCountLabel.gameObject.SetActive(false);
				_cardObject.SetActive(false);
				_itemObject.SetActive(false);

				int type = (int)exchangeData.getType;
				int reward = (int)exchangeData.getId;
				// Total received equals per-trade amount times trades, e.g. a getValue of 10 with
				// tradeCount 4 gives 40.
				int rewardTotal = (int)exchangeData.getValue * tradeCount;
				// Both images are cleared first; each handled type then sets one of them, and a
				// type not listed ends with neither.
				_rewardIcon.mainTexture = null;
				_cardIcon.SetTexture(null);

				_cardIcon.SetActiveAll(false);

				MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

				// Item-oriented explanation and caution are the defaults; only the Card case
				// replaces them.
				_nextResultExplain.text = ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_RESULT_ITEM_EXPLAIN);
				_cautionLabel.text = ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_RESULT_ITEM_CAUTION);

				switch ((GameDefine.eRewardType)type)
				{
				// Money, friend points and either jewel type fill a static text format with the
				// total amount and use the passed texture as the icon.
				case GameDefine.eRewardType.Money:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//ポイント取得
					string moneyString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
					_nameLabel.text = string.Format(moneyString, rewardTotal);
					_rewardIcon.mainTexture = texture;
					break;

				case GameDefine.eRewardType.FriendPoint:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//ポイント取得
					string friendPointString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
					_nameLabel.text = string.Format(friendPointString, rewardTotal);
					_rewardIcon.mainTexture = texture;
					break;

				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//ポイント取得
					string jwelString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
					_nameLabel.text = string.Format(jwelString, rewardTotal);
					_rewardIcon.mainTexture = texture;
					break;

				// The reward id must be a key of the item master dictionary; the format also
				// receives the total and the item's extra text.
				case GameDefine.eRewardType.Item:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//アイテムデータ取得
					MasterItemData item = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
					//アイテム名＋追加データ反映
					_nameLabel.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_ITEM_NAME), item.dictionary[reward].name, rewardTotal, item.GetAddTextData(reward));
					_rewardIcon.mainTexture = texture;
					break;

				// Card rewards show the name, attribute and rarity sprites and a count, and draw
				// the texture on the card icon instead of the reward texture.
				case GameDefine.eRewardType.Card:
					_cardObject.SetActive(true);
					_nextResultExplain.text = ms.GetText( MasterString.eCategory.EventCommon, STRING_INDEX_RESULT_IDOL_EXPLAIN );
					_cautionLabel.text = ms.GetText( MasterString.eCategory.EventCommon, STRING_INDEX_RESULT_IDOL_CAUTION );
					_attributeSprite.gameObject.SetActive(true);
					_raritySprite.gameObject.SetActive(true);
					_starSprite.gameObject.SetActive(true);
					_cardObject.SetActive(true);
					_cardCountLabel.gameObject.SetActive(true);
					//カードデータ取得
					MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(reward);
					//アイドル名変更
					_nameCardLabel.text = cardData.name;
					//カード属性
					_attributeSprite.spriteName = string.Format(ATTRIBUTE_ICON, cardData.attribute);
					//レアリティ
					_raritySprite.spriteName = string.Format(RARITY_ICON, cardData.rarity);
					_cardIcon.SetTexture(texture);
					// Shows the number of trades, not rewardTotal.
					_cardCountLabel.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_IDOL_NUM), tradeCount);
					break;

				case GameDefine.eRewardType.RoomItem:
					_itemObject.SetActive(true);

					//アイテムデータ取得
					MasterRoomItem.RoomItem itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(reward);
					//アイテム名
					_nameLabel.text = itemData.name;
					_rewardIcon.mainTexture = texture;
					break;
				default:
					break;
				}
			}
			else
			{
				// Without an entry, only the icon and name are hidden; the title and caution keep
				// their state.
				_rewardIcon.gameObject.SetActive(false);
				_nameLabel.gameObject.SetActive(false);
			}

			//自動に文字サイズ調整されたので、調整
			Vector3 cautionSpritePosition = _cautionSprite.transform.localPosition;
			cautionSpritePosition.x = -(_cautionLabel.width * HALF_SIZE);
			_cautionSprite.transform.localPosition = cautionSpritePosition;
			
			Vector3 cautionLabelPosition = _cautionLabel.transform.localPosition;
			cautionLabelPosition.x = _cautionSprite.width * HALF_SIZE;
			_cautionLabel.transform.localPosition = cautionLabelPosition;
		}

		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep)
		{
			_cardIcon.cardId = (int)cardData.id;
			_cardIcon.SetActiveAll( false );
			_cardIcon.SetProtectFlag( false );
			_cardIcon.SetTexture( _texture );
			_cardIcon.SetRibbonType( 0 );
			_cardIcon.SetCardFrame( 1 );
			_cardIcon.SetCardStatus( 0 );
			_cardIcon.SetCircleClear();
			_cardIcon.SetStatusLabel( cardLevel );
			_cardIcon.SetStarRank( cardStep, CardIcon.eCardFrameSize.SIZE_XS );
		}
	}
}
