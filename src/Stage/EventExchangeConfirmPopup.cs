/*
 * Fills an exchange confirmation panel that shows what one batch of trades costs and what it
 * yields. Init must run first: it creates the card icon child under the reward texture, swaps in
 * the currency sprites and caption for Caravan events, and sets the title. SetConfirmData then
 * reads how many of the cost item the player owns, multiplies the per-trade cost and reward by the
 * trade count, and switches the panel between its item layout and its card layout by reward type.
 * Last, it positions the currency sprite and the first explanation label against each other from
 * their widths.
 */
using UnityEngine;

namespace Stage
{
	public class EventExchangeConfirmPopup : MonoBehaviour 
	{
		/// <summary>
		/// Sprite name patterns: {0:00} pads to two digits, so rarity 3 gives icon_rarity_03 and
		/// attribute 12 gives icon_type_12.
		/// </summary>
		private const string RARITY_ICON = "icon_rarity_{0:00}";
		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";
		private const string ATLAS_STRING_CARAVAN_MONEY_SPRITE = "ev_200_icon_item_01";
		private const string ATLAS_STRING_CARAVAN_MONEY = "ev_200_text_plate_001";

		/// <summary>
		/// Indices into the EventCommon category of the master string table; CONFIRM_TITLE,
		/// CHANGE_CONFIRM, AFTER_MEDAL, ITEM_NAME and IDOL_NUM are used as format strings.
		/// </summary>
		private const int STRING_INDEX_ITEM_NAME = 6;
		private const int STRING_INDEX_CARAVAN = 14;
		private const int STRING_INDEX_CONFIRM_TITLE = 15;
		private const int STRING_INDEX_CHANGE_CONFIRM = 16;
		private const int STRING_INDEX_CHANGE_ITEM_CONFIRM = 17;
		private const int STRING_INDEX_CHANGE_IDOL_CONFIRM = 26;
		private const int STRING_INDEX_IDOL_NUM = 18;
		private const int STRING_INDEX_AFTER_MEDAL = 27;

		private const float MODIFIED_POS = -17.0f;
		private const float HALF_SIZE = 0.5f;

		private const int TITLE_TEXT_INDEX = 81;	//タイトル表示用の文字索引

		[SerializeField]
		private UILabel _explain1;
		[SerializeField]
		private UILabel _explain2;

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
		[SerializeField]
		protected GameObject _prefabCardIcon;
		//タイトル表示用ラベル
		[SerializeField]
		private UILabel _title;
		//交換前勲章数
		[SerializeField]
		private UILabel _beforeMedal;
		//交換後勲章数
		[SerializeField]
		private UILabel _afterMedal;
		//勲章アイコン
		[SerializeField]
		private UISprite _medalSprite;
		//勲章文字アイコン
		[SerializeField]
		private UISprite _medalStringSprite;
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
		private UILabel _starRankLabel;
		//アイテム用オブジェクト
		[SerializeField]
		private GameObject _itemObject;
		//カード用オブジェクト
		[SerializeField]
		private GameObject _cardObject;

		private CardIcon _cardIcon;
		private Texture2D	_texture;
		private int			_itemId;
		/// <summary>
		/// Event caption, filled only for Caravan; for any other event type it stays empty, so the
		/// title and the first explanation are formatted with an empty string.
		/// </summary>
		private string		_eventString = string.Empty;

		/**初期化
		 */
		public void Init(WorkEventData.EventType eventType)
		{
			// Read once here; every SetConfirmData call uses it as the key into the player's owned
			// items.
			_itemId = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventExchangeData.costId;

			//アイコンの親を決定
			GameObject cardIconObject = NGUITools.AddChild( _rewardIcon.gameObject, _prefabCardIcon );
			_cardIcon	= cardIconObject.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);

			UIAtlas atlas = null;
			MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			switch(eventType)
			{
			case WorkEventData.EventType.Caravan:
				atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Caravan/CaravanCommon");
				// If the Caravan atlas is not found, both medal sprites keep the atlas and sprite
				// names from the prefab.
				if(atlas != null)
				{
					_medalStringSprite.atlas			= atlas;
					_medalStringSprite.spriteName	= ATLAS_STRING_CARAVAN_MONEY;
					_medalSprite.atlas	= atlas;
					_medalSprite.spriteName	= ATLAS_STRING_CARAVAN_MONEY_SPRITE;
				}
				break;
			}
			switch(eventType)
			{
			case WorkEventData.EventType.Caravan:
				_eventString = ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CARAVAN);
				break;
			}
			_title.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CONFIRM_TITLE), _eventString);
		}
		
		public void SetConfirmData(MasterEventExchangeData.EventExchangeData exchangeData, int tradeCount, Texture2D texture, bool discountFlag)
		{
			// A null exchange entry takes the else branch, which hides the reward widgets instead
			// of filling them.
			if (exchangeData != null)
			{
				MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_texture = texture;
				_title.gameObject.SetActive(true);
				_rewardIcon.gameObject.SetActive(true);
				_nameLabel.gameObject.SetActive(true);

				// Card-only widgets and both layout roots start hidden, and the reward-type switch
				// turns back on only those its layout needs, so a second call shows only the
				// widgets of its own layout.
				_attributeSprite.gameObject.SetActive(false);
				_raritySprite.gameObject.SetActive(false);
				_starSprite.gameObject.SetActive(false);
				_cardCountLabel.gameObject.SetActive(false);
				_cardObject.SetActive(false);
				_itemObject.SetActive(false);

				int type = (int)exchangeData.getType;
				int reward = (int)exchangeData.getId;
				// Total reward shown equals per-trade amount times trades, e.g. a getValue of 50
				// with tradeCount 3 gives 150.
				int rewardTotal = (int)exchangeData.getValue * tradeCount;
				
				//現在所持している勲章の数取得
				int beforeItemNum = 0;
				int useItemNum = 0;
				// A cost item the player has never held has no dictionary entry and counts as zero
				// owned.
				if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey(_itemId) == true)
				{
					beforeItemNum = (int)SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[_itemId].num;
				}

				//必要なアイテム数
				int afterItemNum = 0;
				// The discounted cost replaces the normal cost per trade, e.g. a discount cost of
				// 8 with tradeCount 5 uses 40.
				if (discountFlag == true)
				{
					useItemNum = (int)exchangeData.discountCostValue * tradeCount;
				}
				else
				{
					useItemNum = (int)exchangeData.costValue * tradeCount;
				}

				//交換にかかる勲章と所持している数から、
				//交換後の勲章数を計算
				afterItemNum = beforeItemNum - useItemNum;

				_beforeMedal.text = beforeItemNum.ToString();
				_afterMedal.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_AFTER_MEDAL), afterItemNum);
				_explain1.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CHANGE_CONFIRM), _eventString, useItemNum);
				_explain2.text = ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CHANGE_ITEM_CONFIRM);
				// Both images are cleared first. Card sets only the card icon's texture, the other
				// handled types set only the reward texture, and a reward type not listed leaves
				// both empty.
				_rewardIcon.mainTexture = null;
				_cardIcon.SetTexture(null);

				_cardIcon.SetActiveAll(false);

				switch ((GameDefine.eRewardType)type)
				{
				// Money, friend points and either jewel type share one shape: a static text format
				// filled with the total amount, with the passed texture as the icon.
				case GameDefine.eRewardType.Money:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//ポイント取得
					string moneyString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
					_nameLabel.text = string.Format(moneyString, rewardTotal);
					_rewardIcon.mainTexture = _texture;
					break;

				case GameDefine.eRewardType.FriendPoint:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//ポイント取得
					string friendPointString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
					_nameLabel.text = string.Format(friendPointString, rewardTotal);
					_rewardIcon.mainTexture = _texture;
					break;

				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//ポイント取得
					string jwelString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
					_nameLabel.text = string.Format(jwelString, rewardTotal);
					_rewardIcon.mainTexture = _texture;
					break;

				// The item name comes from the item master, so the reward id must be a key of its
				// dictionary; the total and the item's extra text are the further format
				// arguments.
				case GameDefine.eRewardType.Item:
					//アイテム欄表示
					_itemObject.SetActive(true);
					//アイテムデータ取得
					MasterItemData item = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
					//アイテム名＋追加データ反映
					_nameLabel.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_ITEM_NAME), item.dictionary[reward].name, rewardTotal, item.GetAddTextData(reward));
					_rewardIcon.mainTexture = _texture;
					break;

				// Card layout: name, attribute and rarity sprites, a star icon and a count label.
				// The texture is drawn by the card icon child, not by the reward texture.
				case GameDefine.eRewardType.Card:
					_attributeSprite.gameObject.SetActive(true);
					_raritySprite.gameObject.SetActive(true);
					_starSprite.gameObject.SetActive(true);
					_cardCountLabel.gameObject.SetActive(true);
					_cardObject.SetActive(true);

					//カードデータ取得
					MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(reward);
					//アイドル名変更
					_nameCardLabel.text = cardData.name;
					//カード属性
					_attributeSprite.spriteName = string.Format(ATTRIBUTE_ICON, cardData.attribute);
					//レアリティ
					_raritySprite.spriteName = string.Format(RARITY_ICON, cardData.rarity);
					//星ランク
					MasterStarLessonType.StarLessonType starLessonType = SingletonMonoBehaviour<MasterDataManager>.instance.masterStarLessonType.dictionary[(int)cardData.starLessonType];
					// The star display receives the card's rarity, a fixed 1, and the maximum rank
					// of the card's star lesson type, looked up in the star lesson master.
					StageUtil.SetStarIcon((int)cardData.rarity, 1, (int)starLessonType.maxRank, _starSprite, _starRankLabel);
					_cardIcon.SetTexture(texture);
					// Replaces the item-oriented second explanation set before the switch.
					_explain2.text = ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CHANGE_IDOL_CONFIRM);
					// For cards the raw trade count is shown, not rewardTotal.
					_cardCountLabel.text = string.Format(ms.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_IDOL_NUM), tradeCount);
					break;

				case GameDefine.eRewardType.RoomItem:
					_itemObject.SetActive(true);

					//アイテムデータ取得
					MasterRoomItem.RoomItem itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(reward);
					//アイテム名
					_nameLabel.text = itemData.name;
					_rewardIcon.mainTexture = _texture;
					break;
				}

				//中央に寄せなおし
				Vector3 medalPosition = _medalSprite.transform.localPosition;
				float textLength = _explain1.width * HALF_SIZE;
				float itemLength = _medalSprite.width * HALF_SIZE;
				medalPosition.x = -(textLength + itemLength);
				_medalSprite.transform.localPosition = medalPosition;

				Vector3 explainPosition = _explain1.transform.localPosition;
				explainPosition.x = itemLength;
				_explain1.transform.localPosition = explainPosition;
			}
			else
			{
				// With no exchange entry, the title, explanation and medal labels keep their
				// earlier text and positions; only the reward display is hidden.
				_rewardIcon.gameObject.SetActive(false);
				_nameLabel.gameObject.SetActive(false);
				_attributeSprite.gameObject.SetActive(false);
				_raritySprite.gameObject.SetActive(false);
				_starSprite.gameObject.SetActive(false);
				_cardCountLabel.gameObject.SetActive(false);
				_cardObject.SetActive(false);
				_itemObject.SetActive(false);
			}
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
