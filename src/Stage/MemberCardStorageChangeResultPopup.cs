/*
 * Fills in the result popup after member cards have been moved between two places; an id of 0
 * means the main member list, and any other id is a card storage looked up in WorkDataManager.
 * SetData reads the Enter or Exit mode from TempData's card storage temp data to pick the title
 * and the count message. It then writes a line naming both places and fills a source panel and a
 * destination panel with icon, name and before/after counts. The counts it reads are treated as
 * already reflecting the move, so the before values are rebuilt by undoing moveCount.
 */
using UnityEngine;

namespace Stage
{
	public class MemberCardStorageChangeResultPopup : MonoBehaviour
	{
		/// <summary>
		/// The first sprite marks the member list (id 0) and the second marks a storage; the
		/// confirm dialog uses the same names with a different final suffix.
		/// </summary>
		private const string MEMBER_LIST_ICON_SPRITE_NAME = "icon_dormitory_02_01";
		private const string STORAGE_ICON_SPRITE_NAME = "icon_dormitory_01_01";

		[SerializeField] private UILabel _resultTitleLabel = null;
		[SerializeField] private UILabel _resultDescriptionLabel = null;
		[SerializeField] private UILabel _resultDescriptionLabel2 = null;
		[SerializeField] private UISprite _srcStorageIconSprite = null;
		[SerializeField] private UILabel _srcStorageNameLabel = null;
		[SerializeField] private UILabel _srcBeforeMemberCountLabel = null;
		[SerializeField] private UILabel _srcAfterMemberCountLabel = null;
		[SerializeField] private UISprite _dstStorageIconSprite = null;
		[SerializeField] private UILabel _dstStorageNameLabel = null;
		[SerializeField] private UILabel _dstBeforeMemberCountLabel = null;
		[SerializeField] private UILabel _dstAfterMemberCountLabel = null;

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

		public void SetData(int moveCount, int srcStorageId, int dstStorageId)
		{
			MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			WorkDataManager dataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			// Only the Enter and Exit modes set the title and the second description; any other
			// mode leaves whatever text those labels already held.
			switch(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType)
			{
			case TempData.CardStorageTempData.Type.Enter:
				_resultTitleLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0190);
				_resultDescriptionLabel2.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0191), moveCount);
				break;
			case TempData.CardStorageTempData.Type.Exit:
				_resultTitleLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0198);
				_resultDescriptionLabel2.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0199), moveCount);
				break;
			default:
				break;
			}
			// The format receives the source name first and the destination name second, both
			// resolved through GetStorageName.
			_resultDescriptionLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0208), GetStorageName(srcStorageId), GetStorageName(dstStorageId));
			
			// Src Storage
			if(srcStorageId == 0)
			{
				_srcStorageIconSprite.spriteName = MEMBER_LIST_ICON_SPRITE_NAME;
				_srcStorageNameLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0186);
				int memberCount = dataManager.cardData.GetMemberCount();
				// The source lost moveCount cards, so its before value is the current count plus
				// moveCount; for example, a member list now holding 47 after 3 left shows 50
				// before and formats 47 as after.
				_srcBeforeMemberCountLabel.text = string.Format("{0}", memberCount + moveCount);
				_srcAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0196), memberCount);
			}else{
				// This branch reads storage.name and storage.memberCount directly, so srcStorageId
				// must belong to an existing storage.
				WorkCardStorage.CardStorage storage = dataManager.cardStorage.GetCardStorage(srcStorageId);
				_srcStorageIconSprite.spriteName = STORAGE_ICON_SPRITE_NAME;
				_srcStorageNameLabel.text = storage.name;
				int memberCount = storage.memberCount;
				_srcBeforeMemberCountLabel.text = string.Format("{0}", memberCount + moveCount);
				_srcAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0196), memberCount);
			}

			// Des Storage
			if(dstStorageId == 0)
			{
				_dstStorageIconSprite.spriteName = MEMBER_LIST_ICON_SPRITE_NAME;
				_dstStorageNameLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0186);
				int memberCount = dataManager.cardData.GetMemberCount();
				// The destination gained moveCount cards, so its before value is the current count
				// minus moveCount; for example, a storage now holding 8 after receiving 3 shows 5
				// before and formats 8 as after.
				_dstBeforeMemberCountLabel.text = string.Format("{0}", memberCount - moveCount);
				_dstAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0197), memberCount);
			}else{
				// As on the source side, dstStorageId must name an existing storage here.
				WorkCardStorage.CardStorage storage = dataManager.cardStorage.GetCardStorage(dstStorageId);
				_dstStorageIconSprite.spriteName = STORAGE_ICON_SPRITE_NAME;
				_dstStorageNameLabel.text = storage.name;
				int memberCount = storage.memberCount;
				_dstBeforeMemberCountLabel.text = string.Format("{0}", memberCount - moveCount);
				_dstAfterMemberCountLabel.text = string.Format(masterManager.GetStaticText(StaticText.TextId.Idle0197), memberCount);
			}
		}
	}
}
