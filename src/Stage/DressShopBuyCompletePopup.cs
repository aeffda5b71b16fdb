/*
 * Fills the purchase-complete popup for one dress. SetDressData stores the dress, loads its icon
 * from a path built from its ID padded to seven digits, and sets the title, message and name
 * labels. The manager references are taken in Start but also fetched in SetDressData when still
 * null, so the popup can be filled before Start has run.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using UnityEngine;

	public class DressShopBuyCompletePopup : MonoBehaviour
	{
		//--------------------------------------------------
		// member
		//--------------------------------------------------

		[SerializeField]
		private UILabel _labelTitle;               //!< タイトルラベル
		[SerializeField]
		private UILabel _labelMessage;             //!< メッセージラベル
		[SerializeField]
		private UILabel _labelDressName;           //!< ドレス名称ラベル
		[SerializeField]
		private UITexture _texDress;               //!< ドレスのテクスチャー

		private WorkDressData.DressData _dressData;
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		//--------------------------------------------------
		// property
		//--------------------------------------------------
		public WorkDressData.DressData dressData
		{
			// Returns the dress last passed to SetDressData; null before the first call.
			get { return _dressData; }
		}

		//--------------------------------------------------
		// public method
		//--------------------------------------------------

		private void Start()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
		}

		public void SetDressData(WorkDressData.DressData dressData)
		{
			// Start may not have run yet if the popup is filled right after it is created or
			// activated.
			if (_workDataManager == null)
			{
				_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			}
			if (_masterDataManager == null)
			{
				_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			}

			_dressData = dressData;
			SetDressTexture((int)_dressData.GetDressId());
			SetLabel((string)_dressData.GetDressName());
		}

		private void SetDressTexture(int dressId)
		{
			// The ID is zero-padded to seven digits, e.g. 123 gives
			// "DressSelect/Icon/icon_0000123", the same layout as
			// DressShopDefine.DRESS_ASSET_ICON_PATH.
			string assetPath = string.Format("DressSelect/Icon/icon_{0:0000000}", dressId);
			_texDress.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetPath);

		}
		private void SetLabel(string dressName)
		{
			// Title and message are fixed static texts; only the name label depends on the dress.
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop018);
			_labelMessage.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop019);
			_labelDressName.text = dressName;
		}
	}
}
