/*
 * Renders one row in the scrolling list used to pick the other end of a card move. SetStorageData
 * fills the row for an id, where 0 is the main member list. It shows the name and fill, chooses
 * the icon and count sprites, and decides whether the select button can be used.
 * OnPushSelectButton writes the chosen id into TempData's card storage temp data according to the
 * current mode and then notifies the parent popup, so parentPopup must be set before any press.
 */
using UnityEngine;

namespace Stage
{
	public class MemberCardStorageEnterExitListContainer : MonoBehaviour
	{
		private const string ICON_NAME_IDOL_LIST = "icon_dormitory_02_01";
		private const string ICON_NAME_STORAGE_LIST = "icon_dormitory_01_01";

		private const string IDOL_COUNT_SPRITE_NAME = "text_plate_139";
		private const string STORAGE_COUNT_SPRITE_NAME = "text_plate_140";

		[SerializeField] private UILabel _storageName = null;
		[SerializeField] private UILabel _memberCountLabel = null;
		[SerializeField] private UISprite _iconTexture = null;
		[SerializeField] private UISprite _countTextSprite = null;
		[SerializeField] private StageButton2D _selectButton = null;

		/// <summary>
		/// Assigned by MemberCardStorageEnterExitPopup.InitPlate; OnPushSelectButton calls back
		/// into it.
		/// </summary>
		private MemberCardStorageEnterExitPopup _parentPopup;

		// Properties
		public MemberCardStorageEnterExitPopup parentPopup {
			set {
				_parentPopup = value;
			}
		}

		private int _storageId;
		public int storageId { get { return _storageId; } }

		// Use this for initialization
		private void Start ()
		{
		}
		
		// Update is called once per frame
		private void Update ()
		{
		}

		public void SetStorageData(int id, string name, int memberCount, int maxCount)
		{
			_storageId = id;

			_storageName.text = name;

			_selectButton.isEnabled = true;

			MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			string memberCountText = string.Empty;
			// A full place gets a different count format than one with room; both formats receive
			// memberCount followed by maxCount.
			if(memberCount >= maxCount)
			{
				memberCountText = masterManager.GetStaticText(StaticText.TextId.Idle0210);
			}else{
				memberCountText = masterManager.GetStaticText(StaticText.TextId.Idle0211);
			}
			_memberCountLabel.text = string.Format(memberCountText, memberCount, maxCount);


			// In Exit mode this row is the destination, so a full place cannot be picked; Enter
			// mode leaves the button enabled at this point.
			switch(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType)
			{
			case TempData.CardStorageTempData.Type.Exit:
				if(memberCount >= maxCount)
				{
					_selectButton.isEnabled = false;
				}else{
					_selectButton.isEnabled = true;
				}
				break;
			default:
				break;
			}


			if (id == 0) {
				_iconTexture.spriteName = ICON_NAME_IDOL_LIST;
				_countTextSprite.spriteName = IDOL_COUNT_SPRITE_NAME;
			} else {
				_iconTexture.spriteName = ICON_NAME_STORAGE_LIST;
				_countTextSprite.spriteName = STORAGE_COUNT_SPRITE_NAME;

			}
			// Each sprite object is switched off and back on after its sprite changes, and the
			// count sprite is then resized to its sprite's own pixel size.
			_iconTexture.gameObject.SetActive (false);
			_iconTexture.gameObject.SetActive (true);
			_countTextSprite.gameObject.SetActive (false);
			_countTextSprite.gameObject.SetActive (true);
			_countTextSprite.MakePixelPerfect ();


			// If the button is still enabled, the row whose id equals selectedId is disabled.
			// selectedId is the storage the move was started from, so that storage cannot be
			// picked as its own counterpart.
			int cacheId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId;
			if(_selectButton.isEnabled)
			{
				if(cacheId == id)
				{
					_selectButton.isEnabled = false;
				}else{
					_selectButton.isEnabled = true;
				}
			}

		}

		public void OnPushSelectButton()
		{
			// The storage that opened the popup is already stored as the destination for Enter and
			// as the source for Exit, so the pick fills the opposite end. Any other mode stores
			// the pick as selectedId.
			switch(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType)
			{
			case TempData.CardStorageTempData.Type.Enter:
				SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId = _storageId;
				break;
			case TempData.CardStorageTempData.Type.Exit:
				SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.dstStorageId = _storageId;
				break;
			default:
				SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId = _storageId;
				break;
			}

			_parentPopup.CallbackSelectStorage();
		}
	}
}
