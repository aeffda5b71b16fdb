/*
 * Fills the confirmation dialog shown before member cards are moved, with up to 20 selected cards
 * previewed in a grid. InitGrid must run first: it creates the 20 hidden card icons that
 * SetSelectionMemberData later fills by slot index. SetCountData reads the Enter or Exit mode from
 * TempData to choose the title and message, and it fills the source and destination panels. Those
 * panels show the current counts and the counts projected after the move, which is the reverse of
 * the result popup's arithmetic. Id 0 stands for the main member list and other ids for card
 * storages.
 */
using UnityEngine;

namespace Stage
{
	public class MemberCardStorageEnterExitConfirm : MonoBehaviour
	{
		private const string MEMBER_LIST_ICON_SPRITE_NAME = "icon_dormitory_02_02";
		private const string STORAGE_ICON_SPRITE_NAME = "icon_dormitory_01_02";

		[SerializeField] private UILabel _confirmTitleLabel = null;
		[SerializeField] private UILabel _confirmDescriptionLabel = null;
		[SerializeField] private UISprite _srcStorageIconSprite = null;
		[SerializeField] private UILabel _srcStorageNameLabel = null;
		[SerializeField] private UILabel _srcBeforeMemberCountLabel = null;
		[SerializeField] private UILabel _srcAfterMemberCountLabel = null;
		[SerializeField] private UISprite _dstStorageIconSprite = null;
		[SerializeField] private UILabel _dstStorageNameLabel = null;
		[SerializeField] private UILabel _dstBeforeMemberCountLabel = null;
		[SerializeField] private UILabel _dstAfterMemberCountLabel = null;
		[SerializeField] private UILabel _selectedCountLabel = null;
		[SerializeField] private GameObject _cardGrid = null;
		[SerializeField] private GameObject _cardIconPrefab = null;

		/// <summary>
		/// Holds exactly 20 slots; the literal 20 in InitGrid, SetCountData and
		/// SetSelectionMemberData must stay equal to this length.
		/// </summary>
		private GameObject[] _card = new GameObject[20];

		public void InitGrid()
		{
			for(int i = 0; i < 20; i++)
			{
				// Each clone is reparented under the grid and then given unit local scale, because
				// reparenting through transform.parent keeps the world scale. It is then hidden,
				// with all its CardIcon parts switched off, so an unused slot shows nothing.
				_card[i] = Instantiate(_cardIconPrefab);
				_card[i].transform.parent = _cardGrid.transform;
				_card[i].transform.localScale = Vector3.one;
				_card[i].SetActive(false);

				CardIcon icon = _card[i].GetComponent<CardIcon>();
				icon.SetActiveAll(false);
			}
		}

		/// <summary>
		/// Returns a fixed static text for id 0, otherwise the storage's name, or an empty string
		/// when no storage has that id.
		/// </summary>
		private string GetStorageName(int storageId)
		{
			if(storageId == 0)
			{
				return SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0186);
			}

			string ret = string.Empty;
			WorkCardStorage.CardStorage storage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(storageId);
			if(storage != null)
			{
				ret = storage.name;
			}
			return ret;
		}

		public void SetCountData(int moveCount, int srcStorageId, int dstStorageId)
		{
			MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			WorkDataManager dataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			// Formats the number of selected cards against the fixed maximum of 20, for example 5
			// and 20.
			_selectedCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0195), moveCount, 20);

			// Both modes name the destination in the description. Any other mode leaves the title
			// and description unchanged.
			switch(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType)
			{
			case TempData.CardStorageTempData.Type.Enter:
				_confirmTitleLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0205);
				_confirmDescriptionLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0206), GetStorageName(dstStorageId));
				break;
			case TempData.CardStorageTempData.Type.Exit:
				_confirmTitleLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0209);
				_confirmDescriptionLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0207), GetStorageName(dstStorageId));
				break;
			default:
				break;
			}
			
			// Src Storage
			if(srcStorageId == 0)
			{
				_srcStorageIconSprite.spriteName = MEMBER_LIST_ICON_SPRITE_NAME;
				_srcStorageNameLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0186);
				int memberCount = dataManager.cardData.GetMemberCount();
				_srcBeforeMemberCountLabel.text = string.Format("{0}", memberCount);
				// The source loses moveCount cards; for example, a member list holding 50 with 5
				// selected shows 50 before and formats 45 as after.
				_srcAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0196), memberCount - moveCount);
			}else{
				// storage.name is read directly, so srcStorageId must belong to an existing
				// storage.
				WorkCardStorage.CardStorage storage = dataManager.cardStorage.GetCardStorage(srcStorageId);
				_srcStorageIconSprite.spriteName = STORAGE_ICON_SPRITE_NAME;
				_srcStorageNameLabel.text = storage.name;
				int memberCount = storage.memberCount;
				_srcBeforeMemberCountLabel.text = string.Format("{0}", memberCount);
				_srcAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0196), memberCount - moveCount);
			}

			// Des Storage
			if(dstStorageId == 0)
			{
				_dstStorageIconSprite.spriteName = MEMBER_LIST_ICON_SPRITE_NAME;
				_dstStorageNameLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0186);
				int memberCount = dataManager.cardData.GetMemberCount();
				_dstBeforeMemberCountLabel.text = string.Format("{0}", memberCount);
				// The destination gains moveCount cards; for example, 8 in a storage plus 5
				// selected formats 13 as after.
				_dstAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0197), memberCount + moveCount);
			}else{
				// dstStorageId must name an existing storage, because its fields are read without
				// a check.
				WorkCardStorage.CardStorage storage = dataManager.cardStorage.GetCardStorage(dstStorageId);
				_dstStorageIconSprite.spriteName = STORAGE_ICON_SPRITE_NAME;
				_dstStorageNameLabel.text = storage.name;
				int memberCount = storage.memberCount;
				_dstBeforeMemberCountLabel.text = string.Format("{0}", memberCount);
				_dstAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0197), memberCount + moveCount);
			}
		}

		/// <summary>
		/// partnerList needs at least 20 entries and InitGrid must have filled _card first. Slot i
		/// shows the card whose serial is partnerList[i], and a serial of 0 hides that slot, so
		/// zeros in the middle of the list leave gaps in the grid.
		/// </summary>
		public void SetSelectionMemberData(int[] partnerList)
		{
			int selected = 0;
			for(int i=0;i < 20;i++)
			{
				if(partnerList[i] != 0)
				{
					WorkCardData.CardData card = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(partnerList[i]);
					CardIcon icon = _card[i].GetComponent<CardIcon>();
					// The path template is handed to CardIcon together with the card; its
					// {0:000000} fields zero-pad a number to six digits.
					icon.SetCardData(card, "Card/{0:000000}/card/card_{0:000000}_s");
					_card[i].SetActive(true);
					++selected;
				}else{
					_card[i].SetActive(false);
				}
			}
		}
	}
}
