/*
 * Shows one reward in an event popup: either the event's initial item reward or the next reward on
 * a point track. Init must run first, because it stores the texture and creates the CardIcon that
 * both SetData methods hide and reset before drawing. SetDataInitialReward saves the title label's
 * existing text before replacing it, and SetDataPointReward puts that saved title back. The stored
 * texture goes on the plain reward icon for most reward types, or on the card icon through
 * SetCardIcon for card rewards.
 */
using UnityEngine;

namespace Stage
{
	public class AtaponTopRewardPopup : MonoBehaviour
	{

		#region Constants

		//-----------------------------------------------.
		// 定数定義.											
		//-----------------------------------------------'
		private const int TITLE_TEXT_INDEX = 81;
		/// <summary>
		/// Row indices into the EventAtapon master-string category, used as format strings for the
		/// name label of each reward type.
		/// </summary>
		private const int INDEX_STR_ITEM = 49;
		private const int INDEX_STR_MONEY = 51;
		private const int INDEX_STR_JEWEL = 53;
		private const int INDEX_STR_FRIEND_POINT = 55;
		private const int INDEX_STR_LIVE = 75;


		#endregion Constants


		#region Fields

		[SerializeField] private UILabel _nextPointLabel = null;
		[SerializeField] private UITexture _rewardIcon = null;
		[SerializeField] private UILabel _nameLabel = null;
		[SerializeField] protected GameObject _prefabCardIcon = null;
		[SerializeField] private UILabel _nonTextLabel = null;
		[SerializeField] private UILabel _title = null;
		/// <summary>
		/// Stays null until Init runs, so calling either SetData method before Init throws a
		/// NullReferenceException.
		/// </summary>
		private CardIcon _cardIcon = null;
		private Texture2D _texture = null;
		/// <summary>
		/// Title text as it was before SetDataInitialReward replaced it; while null or empty,
		/// SetDataPointReward leaves the title as it is.
		/// </summary>
		private string _titleString = null;

		#endregion Fields


		#region Methods
		/// <summary>
		/// The card prefab is added as a child of the reward icon object, so hiding that object
		/// also hides the card, and the card starts fully hidden.
		/// </summary>
		public void Init(Texture2D texture)
		{
			_texture = texture;

			GameObject card = NGUITools.AddChild(_rewardIcon.gameObject, _prefabCardIcon);
			_cardIcon = card.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);
		}

		/// <summary>
		/// Only stores the texture; nothing changes on screen until the next SetData call.
		/// </summary>
		public void SetTexture(Texture2D texture)
		{
			_texture = texture;
		}

		public void SetDataInitialReward()
		{
			WorkAtaponUserData workAtaponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;

			_title.gameObject.SetActive(true);
			// The text is saved before the assignment below replaces it, so the point-reward view
			// can restore it later.
			_titleString = _title.text;

			_nextPointLabel.gameObject.SetActive(false);
			_rewardIcon.gameObject.SetActive(true);
			_nameLabel.gameObject.SetActive(true);
			_nonTextLabel.gameObject.SetActive(false);

			_title.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, AtaponTopRewardPopup.TITLE_TEXT_INDEX);


			_rewardIcon.mainTexture = null;
			_cardIcon.SetTexture(null);
			_cardIcon.SetActiveAll(false);

			MasterItemData masterItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
			// Static text plus the item's own suffix; the format below fills {0} with the item
			// name and {1} with the initial reward count.
			string unitString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0039) + masterItem.GetAddTextData(workAtaponUserData.ataponUserData.eventItemId);
			// The dictionary indexer throws KeyNotFoundException if the event item id is not in
			// the item master.
			_nameLabel.text = string.Format(unitString, masterItem.dictionary[workAtaponUserData.ataponUserData.eventItemId].name, workAtaponUserData.ataponUserData.eventInitialRewardItemNum);

			_rewardIcon.mainTexture = _texture;
		}

		public void SetDataPointReward(MasterAtaponPointReward.AtaponPointReward ataponPointReward, int nowPoint)
		{
			// A null reward hides the point, icon and name views and shows only the non-text
			// label.
			if (ataponPointReward != null)
			{
				_title.gameObject.SetActive(true);
				if (!string.IsNullOrEmpty(_titleString))
				{
					_title.text = _titleString;
				}

				_nextPointLabel.gameObject.SetActive(true);
				_rewardIcon.gameObject.SetActive(true);
				_nameLabel.gameObject.SetActive(true);
				_nonTextLabel.gameObject.SetActive(false);

				GameDefine.eRewardType rewardType = (GameDefine.eRewardType)(ushort)ataponPointReward.rewardType;
				int rewardId = ataponPointReward.rewardId;
				int rewardValue = ataponPointReward.rewardValue;
				int addValue1 = ataponPointReward.addValue1;
				int addValue2 = ataponPointReward.addValue2;

				string unitString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 41);

				// No clamp is applied: with needPoint 500 and nowPoint 320 the label gets 180, and
				// the value goes negative once nowPoint passes needPoint.
				int nextPointVal = ataponPointReward.needPoint - nowPoint;
				_nextPointLabel.text = string.Format(unitString, nextPointVal);

				// Both icons are cleared first, so a reward type with no case below leaves both
				// icons empty and the name label unchanged.
				_rewardIcon.mainTexture = null;
				_cardIcon.SetTexture(null);
				_cardIcon.SetActiveAll(false);

				switch (rewardType)
				{
					case GameDefine.eRewardType.Money:
					{
					unitString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, AtaponTopRewardPopup.INDEX_STR_MONEY);
					_nameLabel.text = string.Format(unitString, rewardValue);
					_rewardIcon.mainTexture = _texture;
					}
					break;

					case GameDefine.eRewardType.FriendPoint:
					{
					unitString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, AtaponTopRewardPopup.INDEX_STR_FRIEND_POINT);
					_nameLabel.text = string.Format(unitString, rewardValue);
					_rewardIcon.mainTexture = _texture;
					}
					break;

					case GameDefine.eRewardType.FreeJewel:
					case GameDefine.eRewardType.ChargeJewel:
					{
					unitString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, AtaponTopRewardPopup.INDEX_STR_JEWEL);
					_nameLabel.text = string.Format(unitString, rewardValue);
					_rewardIcon.mainTexture = _texture;
					}
					break;

					case GameDefine.eRewardType.Item:
					{
					MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[rewardId];
					unitString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, AtaponTopRewardPopup.INDEX_STR_ITEM);
					string ototext = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData(itemData.id);
					// Item format arguments: {0} item name, {1} count, {2} the item's suffix text.
					_nameLabel.text = string.Format(unitString, itemData.name, rewardValue, ototext);
					_rewardIcon.mainTexture = _texture;
					}
					break;

					// For cards the reward icon texture stays null; the texture is drawn by the
					// card icon, with addValue1 as level and addValue2 as star rank.
					case GameDefine.eRewardType.Card:
					{
					MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(rewardId);
					_nameLabel.text = cardData.name;
					SetCardIcon(cardData, addValue1, addValue2);
					}
					break;

					case GameDefine.eRewardType.RoomItem:
					{
					MasterRoomItem.RoomItem roomItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(rewardId);
					_nameLabel.text = roomItemData.name;
					_rewardIcon.mainTexture = _texture;
					}
					break;
				}
			}
			else
			{
				_nextPointLabel.gameObject.SetActive(false);
				_rewardIcon.gameObject.SetActive(false);
				_nameLabel.gameObject.SetActive(false);
				_nonTextLabel.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Hides every part of the card icon, then sets it up as an unprotected normal card with
		/// the normal ribbon and frame 1, showing cardLevel in the status label and cardStep as
		/// stars at extra-small size.
		/// </summary>
		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep)
		{
			_cardIcon.cardId = cardData.id;
			_cardIcon.SetActiveAll(false);
			_cardIcon.SetProtectFlag(false);

			_cardIcon.SetTexture(_texture);
			_cardIcon.SetRibbonType((int)CardIcon.eRibbonType.RIBBON_NORMAL);
			_cardIcon.SetCardFrame(1);
			_cardIcon.SetCardStatus(CardIcon.eCardStatus.NORMAL);
			_cardIcon.SetCircleClear();
			_cardIcon.SetStatusLabel(cardLevel);
			_cardIcon.SetStarRank(cardStep, CardIcon.eCardFrameSize.SIZE_XS);
		}
		#endregion Methods

	}
}
