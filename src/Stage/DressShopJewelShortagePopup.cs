/*
 * Fills the popup shown when jewels run short for a dress: its icon, name, the required cost, the
 * current balance and a warning note. As in the confirmation popup, the exchange-shop cost type
 * selects the balance (paid, free or total count) and the texts. The paid and free cases shift the
 * jewel icon, message and warning 20 units left of positions captured in Awake. No after-purchase
 * balance is computed here.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using UnityEngine;

	public class DressShopJewelShortagePopup : MonoBehaviour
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
		private UILabel _labelBeforeJewel;         //!< 保有宝石ラベル
		[SerializeField]
		private UILabel _labelWarning;             //!< 注釈ラベル
		[SerializeField]
		private UITexture _texDress;               //!< ドレスのテクスチャー
		[SerializeField]
		private UILabel _labelUserJewel;           //!< ユーザ宝石表記ラベル
		[SerializeField]
		private GameObject _jewelIconObj;          //!< 宝石アイコンオブジェクト
		private WorkDressData.DressData _dressData;
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		/// <summary>
		/// Captured once in Awake; every later placement starts from these, so repeated shifts
		/// never build up.
		/// </summary>
		private Vector3 _jewelIconDefaultPosition = Vector3.zero;          //!< 宝石アイコンオブジェクトのデフォルト位置
		private Vector3 _labelMessageDefaultPosition = Vector3.zero;       //!< メッセージラベルのデフォルト位置
		private Vector3 _labelCautionDefaultPosition = Vector3.zero;       //!< 注釈ラベルのデフォルト位置
		private readonly Vector3 POSITION_OFFSET = new Vector3(-20f, 0f, 0f);

		//--------------------------------------------------
		// public method
		//--------------------------------------------------
		void Awake()
		{
			// Recorded before any shift, so these are the layout's own positions, including the
			// warning label's.
			_jewelIconDefaultPosition = _jewelIconObj.transform.localPosition;
			_labelMessageDefaultPosition = _labelMessage.transform.localPosition;
			_labelCautionDefaultPosition = _labelWarning.transform.localPosition;
		}

		private void Start()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
		}

		public void SetDressData(WorkDressData.DressData dressData)
		{
			// Start may not have run yet when the popup is filled right away.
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
			SetLabel();
		}

		private void SetDressTexture(int dressId)
		{
			string assetPath = string.Format("DressSelect/Icon/icon_{0:0000000}", dressId);
			_texDress.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetPath);
		}

		private void SetLabel()
		{
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop015);

			// 選択したドレスのジュエルコスト
			MasterExchangeShopItem.ExchangeShopItem dressItemData = DressShopUtil.GetDressItemData((int)_dressData.GetDressId());
			WorkUserData.UserData userData = _workDataManager.userData.userData;
			// The required cost only appears inside the message text here; nothing is subtracted
			// from the balance.
			int nessesoryJewel = DressShopUtil.GetNecessaryJewel((int)_dressData.GetDressId());
			int beforeConsume = 0;
			// Cost types 3 and 14 get their own balance, message, warning and unit texts; any
			// other value uses the total jewel count.
			switch ((int)dressItemData.costType)
			{
				//デフォルト
				default:
					beforeConsume = (int)userData.GetJewelCount();
					_labelMessage.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop016), nessesoryJewel);
					_labelWarning.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop017);
					_labelUserJewel.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop031);
					// Restores all three unshifted positions, since a paid or free dress shown
					// earlier may have moved them.
					SetDefaultPoisitonOffset();
					break;
				//有償石
				case 3:
					beforeConsume = (int)userData.jewelPurchase;
					_labelMessage.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop027), nessesoryJewel);
					_labelWarning.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop029);
					_labelUserJewel.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop032);
					// Paid and free cases share the same left shift.
					SetPoisitonOffset();
					break;
				//無償石
				case 14:
					beforeConsume = (int)userData.jewelFree;
					_labelMessage.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop028), nessesoryJewel);
					_labelWarning.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop030);
					_labelUserJewel.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop033);
					SetPoisitonOffset();
					break;
			}

			// Only the current balance is shown: holding 100 against a cost of 300 shows 100,
			// while the 300 appears in the message.
			_labelBeforeJewel.text = beforeConsume.ToString();
			// ドレス名称
			_labelDressName.text = (string)_dressData.GetDressName();
		}

		private void SetDefaultPoisitonOffset()
		{
			_jewelIconObj.transform.localPosition = _jewelIconDefaultPosition;
			_labelMessage.transform.localPosition = _labelMessageDefaultPosition;
			_labelWarning.transform.localPosition = _labelCautionDefaultPosition;
		}

		private void SetPoisitonOffset()
		{
			// Example: a default position of (100, 50, 0) becomes (80, 50, 0); the message and
			// warning move the same way.
			_jewelIconObj.transform.localPosition = _jewelIconDefaultPosition + POSITION_OFFSET;
			_labelMessage.transform.localPosition = _labelMessageDefaultPosition + POSITION_OFFSET;
			_labelWarning.transform.localPosition = _labelCautionDefaultPosition + POSITION_OFFSET;
		}
	}
}
