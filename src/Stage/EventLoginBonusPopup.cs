/*
 * Shows one event login bonus in a popup: a title from master strings, a reward name and
 * description, a reward icon and, for card rewards, a card icon. Awake sets the title and creates
 * a hidden card icon under the reward texture, so it must run before either Init overload. Init
 * resets the texts, the asset list and the card icon, then picks one Add method by reward type.
 * That method fills the labels and records at most one asset bundle name in bonusAssetPathList.
 * LoadTexture is called separately; it builds a resource path for the same reward type and puts
 * the loaded texture on the reward texture.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/**
	* class EventLoginBonusPopup
	* note イベントログインボーナスのポップアップ
	**/
	public class EventLoginBonusPopup : MonoBehaviour
	{
		/// <summary>
		/// Asset name patterns for the bonus asset list; for example id 90001 gives
		/// "item_90001_s.unity3d" and room item id 123 gives "room_icon_000123.unity3d".
		/// </summary>
		private const string ITEM_ASSET_NAME = "item_{0:00000}_s.unity3d";
		private const string ROOM_ITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";
		private const string CARD_ASSET_S_NAME = "card_{0:00000}_s.unity3d";
		/// <summary>
		/// Fixed item ids for money, friend point and jewel rewards, whose reward_id is ignored;
		/// they feed both the asset names and the LoadTexture paths.
		/// </summary>
		private const int MONEY_ICON_ID = 90001;
		private const int FRIENDPOINT_ICON_ID = 99999;
		private const int JEWEL_ICON_ID = 90021;
		/// <summary>
		/// Index of the popup title within the EventCommon category of master strings.
		/// </summary>
		private const int TITLE_TEXT_INDEX = 51;

		/* public ---------------------------------------------------------------------*/

		public List<string> bonusAssetPathList { get { return _bonusAssetPathList; } }

		/* private --------------------------------------------------------------------*/

		[SerializeField]
		private UILabel			_titleText;				// タイトルテキスト
		[SerializeField]
		private UILabel 		_bonusNameText;			// ボーナス報酬名テキスト
		[SerializeField]
		private UILabel 		_bonusDescriptionText;	// ボーナス報酬説明テキスト
		[SerializeField]
		private UITexture 		_rewardTexture;			// ボーナス報酬画像
		[SerializeField]
		private GameObject		_prefabCardIcon;		// カードアイコンPrefab
		
		
		private CardIcon		_cardIcon;				// カードアイコン
		/// <summary>
		/// Filled by the Add methods and cleared by Init, so it holds names for the latest reward
		/// only; it stays empty when the reward type is unmatched or the master lookup returns
		/// null.
		/// </summary>
		private List<string>	_bonusAssetPathList	= new List<string>();
		
		/* ---------------------------------------------------------------------------*/
		private void Awake()
		{
			// タイトルテキストセットアップ
			SetTitleText();

			// カードアイコン生成、とりあえず無し状態にしておく
			GameObject cardIconObj = NGUITools.AddChild(_rewardTexture.gameObject, _prefabCardIcon);
			_cardIcon = cardIconObj.GetComponent<CardIcon>();
			// The icon starts hidden with frame 1, so no card shows until AddCardBonus activates
			// it.
			_cardIcon.SetActiveAll(false);
			_cardIcon.SetCardFrame(1);
		}

		/** 
		* イベントユーザーから直接取得しての初期化
		**/ 
		public void Init()
		{
			// Reads the pending event login bonus and its master detail row; when no row matches
			// detailId, nothing on the popup is reset or set.
			TempData.EventLoginBonusData eventLoginBonusData = SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData;
			MasterEventLoginDetail.EventLoginDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventLoginDetail.Get((int)eventLoginBonusData.detailId);
			if (detailData == null) {
				return;
			}

			// The count comes from the user's bonus data, while the type and id come from the
			// master row.
			Init((int)detailData.rewardType, (int)detailData.rewardId, (int)eventLoginBonusData.getNum);
		}

		/**
		* ログインボーナス情報からの初期化
		*/
		public void Init(int reward_type, int reward_id, int reward_num)
		{
			// Reset everything first, so a reused popup keeps no text, asset name or card icon
			// from the previous reward.
			_bonusAssetPathList.Clear();
			SetBonusNameText(string.Empty);
			SetBonusDescriptionText(string.Empty);
			_cardIcon.gameObject.SetActive(false);
			// Reward types not listed fall through, leaving blank texts and an empty asset list;
			// charge and free jewels share one text and icon.
			switch((GameDefine.eRewardType)reward_type)
			{
			case GameDefine.eRewardType.Money:			AddMonyBonus(reward_num);							break;
			case GameDefine.eRewardType.FriendPoint:	AddFriendPointBonus(reward_num);					break;
			case GameDefine.eRewardType.ChargeJewel:
			case GameDefine.eRewardType.FreeJewel:		AddJewelBonus(reward_num);							break;
			case GameDefine.eRewardType.Item:			AddItemBonus(reward_id, reward_num);				break;
			case GameDefine.eRewardType.Card:			AddCardBonus(reward_id, reward_num);				break;
			case GameDefine.eRewardType.RoomItem:		AddRoomItemBonus(reward_id, reward_num);			break;
			case GameDefine.eRewardType.Emblem:			AddEmblemBonus(reward_id);							break;
			}
		}

		/** 
		* イベントユーザーから直接取得してのテクスチャロード
		**/ 
		public void LoadTexture()
		{
			TempData.EventLoginBonusData eventLoginBonusData = SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData;
			MasterEventLoginDetail.EventLoginDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventLoginDetail.Get((int)eventLoginBonusData.detailId);
			if (detailData == null) {
				return;
			}
			LoadTexture((int)detailData.rewardType, (int)detailData.rewardId);
		}

		/// <summary>
		/// Builds the small icon path per reward type and shows the loaded texture; card paths use
		/// six digits, so card 123 loads "Card/000123/card/card_000123_s".
		/// </summary>
		public void LoadTexture(int reward_type, int reward_id)
		{
			string path = string.Empty;
			switch((GameDefine.eRewardType)reward_type)
			{
			case GameDefine.eRewardType.Money:			path = string.Format("Item/item_{0:00000}_s",MONEY_ICON_ID);		break;
			case GameDefine.eRewardType.FriendPoint:	path = string.Format("Item/item_{0:00000}_s",FRIENDPOINT_ICON_ID);	break;
			case GameDefine.eRewardType.ChargeJewel:
			case GameDefine.eRewardType.FreeJewel:		path = string.Format("Item/item_{0:00000}_s",JEWEL_ICON_ID);		break;
			case GameDefine.eRewardType.Item:			path = string.Format("Item/item_{0:00000}_s",reward_id);				break;
			case GameDefine.eRewardType.Card:			path = string.Format("Card/{0:000000}/card/card_{0:000000}_s",reward_id);break;
			case GameDefine.eRewardType.RoomItem:		path = string.Format( "Room/Icon/{0:D6}/room_item_{0:D6}_s", reward_id );break;
			case GameDefine.eRewardType.Emblem:			path = string.Format("Item/item_{0:00000}_s",7);break;
			}

			Texture2D icon_tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
			
			SetBonusIconTexture(icon_tex);
			
		}

		public void SetTitleText(string text)
		{
			// Each setter checks its serialized widget for null, so a prefab may leave any of them
			// unassigned.
			if (_titleText == null) {
				return;
			}

			_titleText.text = text;
		}
		/**
		* ボーナス報酬名テキスト設定
		*/
		public void SetBonusNameText(string text)
		{
			if (_bonusNameText == null) {
				return;
			}
			
			_bonusNameText.text = text;
			
			// The style is reapplied on every call, including the empty reset in Init.
			NGUISurpport.SetTextFormat(_bonusNameText, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Black_Frame_Explain);
		}
		
		/**
		* ボーナス報酬説明テキスト設定
		*/
		public void SetBonusDescriptionText(string text)
		{
			if (_bonusDescriptionText == null) {
				return;
			}
			
			// Line breaks in master text go through StageUtil.ReplaceNewLine before display.
			_bonusDescriptionText.text = StageUtil.ReplaceNewLine(text);
			
			NGUISurpport.SetTextFormat(_bonusDescriptionText, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Black_Frame_Explain);
		}

		public void SetBonusIconTexture(Texture2D texture)
		{
			if (_rewardTexture == null) {
				return;
			}
			
			_rewardTexture.mainTexture = texture;
		}

		private void SetTitleText()
		{
			// タイトルテキスト設定
			string	title	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventCommon, TITLE_TEXT_INDEX);
			SetTitleText(title);
		}
		
		/// <summary>
		/// お金ボーナス情報追加
		/// </summary>
		private void AddMonyBonus(int reward_num)
		{
			// Money's static text takes the amount as {0}; 500 fills that slot and adds
			// "item_90001_s.unity3d" to the asset list.
			AddGeneralBonus( MONEY_ICON_ID, reward_num, StaticText.TextId.Present0036, ITEM_ASSET_NAME );
		}
		/// <summary>
		/// フレンドポイントボーナス情報追加
		/// </summary>
		private void AddFriendPointBonus(int reward_num)
		{
			AddGeneralBonus( FRIENDPOINT_ICON_ID, reward_num, StaticText.TextId.Present0037, ITEM_ASSET_NAME );
		}
		/// <summary>
		/// Jewelボーナス情報追加
		/// </summary>
		private void AddJewelBonus(int reward_num)
		{
			AddGeneralBonus( JEWEL_ICON_ID, reward_num, StaticText.TextId.Present0038, ITEM_ASSET_NAME );
		}
		
		/// <summary>
		/// アイテムボーナス情報追加
		/// </summary>
		private void AddItemBonus(int reward_id, int reward_num)
		{
			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterItemData.ItemData itemData = master.masterItemData.Get(reward_id);
			if (itemData == null) {
				return;
			}
			// The item's extra text is appended to the static format; {0} takes the item name and
			// {1} the count.
			string format	= master.GetStaticText(StaticText.TextId.Present0039) + master.masterItemData.GetAddTextData(reward_id);
			string name	= string.Format(format, itemData.name, reward_num);
			SetBonusNameText(name);
			SetBonusDescriptionText(itemData.comment2);
			// The name uses the master row's id padded to five digits.
			string asset_name = string.Format(ITEM_ASSET_NAME, itemData.id);
			_bonusAssetPathList.Add(asset_name);
		}
		/// <summary>
		/// カードボーナス情報追加
		/// </summary>
		private void AddCardBonus(int reward_id, int reward_num)
		{
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(reward_id);
			if (cardData == null) {
				return;
			}
			
			SetBonusNameText(cardData.name);
			// The bundle name pads to five digits (card 123 gives "card_00123_s.unity3d"), while
			// the LoadTexture card path pads to six.
			string asset_name = string.Format(CARD_ASSET_S_NAME, cardData.id);
            _bonusAssetPathList.Add(asset_name);
            
            // CardIcon表示
            _cardIcon.gameObject.SetActive(true);
            _cardIcon.cardId = reward_id;
            // reward_num is passed as the card's star rank in the extra-small frame size, not
            // shown as a quantity.
            _cardIcon.SetStarRank(reward_num, CardIcon.eCardFrameSize.SIZE_XS);
		}

		/// <summary>
		/// ルーム家具ボーナス情報追加
		/// </summary>
		private void AddRoomItemBonus(int reward_id, int reward_num)
		{
			MasterDataManager	mdm				= SingletonMonoBehaviour<MasterDataManager>.instance;		
			
			MasterRoomItem.RoomItem data		= mdm.masterRoomItem.GetDataFromId( reward_id );
			// The detail is read at level 1; name and description are set independently, so either
			// may appear without the other.
			MasterRoomItemDetail.RoomItemDetail	detail_data	= mdm.masterRoomItemDetail.GetDataFromIdLevel( reward_id, 1 );
			
			if( data != null )
			{
				SetBonusNameText( data.name );
				
				string asset_name = string.Format( ROOM_ITEM_ASSET_NAME, data.id );
				_bonusAssetPathList.Add( asset_name );
			}
			
			if( detail_data != null )
			{
				// The level 1 detail's name fills the description label.
				SetBonusDescriptionText( detail_data.name );
			}
		}

		// エンブレム
		private void AddEmblemBonus(int rewardId)
		{
			MasterEmblem.Emblem data = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem.Get(rewardId);
			if (data == null) {
				return;
			}

			SetBonusNameText(data.name);
			SetBonusDescriptionText(data.description);

			// Emblems use item icon 7 rather than the emblem id, the same icon LoadTexture loads
			// for this type.
			string assetName = string.Format(ITEM_ASSET_NAME, 7);
			_bonusAssetPathList.Add(assetName);
		}

		/// <summary>
		/// Shared by money, friend point and jewel: the static text is formatted with the count as
		/// {0}, and the asset pattern with the fixed icon id.
		/// </summary>
		private void AddGeneralBonus(int reward_id, int reward_num, StaticText.TextId name_text_id, string asset_name)
		{
			 string format	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(name_text_id);
			 string name	= string.Format(format, reward_num);
			 SetBonusNameText(name);
			 string item_asset_name = string.Format(asset_name, reward_id);
			 _bonusAssetPathList.Add(item_asset_name);
		}
	}
}
