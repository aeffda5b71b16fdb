/*
 * Fills the purchase-confirmation popup: dress icon, name, required jewel cost, the balance before
 * buying and the balance afterwards. The cost type of the dress's exchange-shop item picks which
 * balance is shown (paid, free or the total count) and which texts are used. The paid and free
 * cases shift the jewel icon and message 20 units left of the positions captured in Awake. Awake
 * has to run before any shift, because both positioning methods start from those captured
 * positions.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using UnityEngine;

	public class DressShopBuyConfirmPopup : MonoBehaviour
	{
		//--------------------------------------------------
		// member
		//--------------------------------------------------

		private readonly Vector3 POSITION_OFFSET = new Vector3(-20f, 0f, 0f);

		[SerializeField]
		private UILabel _labelTitle;               //!< タイトルラベル
		[SerializeField]
		private UILabel _labelMessage;             //!< メッセージラベル
		[SerializeField]
		private UILabel _labelDressName;           //!< ドレス名称ラベル
		[SerializeField]
		private UILabel _labelBeforeJewel;         //!< 保有宝石ラベル
		[SerializeField]
		private UILabel _labelAfterJewel;          //!< 獲得後ラベル
		[SerializeField]
		private UITexture _texDress;               //!< ドレスのテクスチャー
		[SerializeField]
		private GameObject _jewelIconObj;          //!< 宝石アイコンオブジェクト
		[SerializeField]
		private UILabel _labelUserJewel;           //!< ユーザ宝石表記ラベル
		private WorkDressData.DressData _dressData;
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		/// <summary>
		/// Captured once in Awake; every later placement is computed from these, so showing the
		/// popup again never adds a second shift.
		/// </summary>
		private Vector3 _jewelIconDefaultPosition = Vector3.zero;          //!< 宝石アイコンオブジェクトのデフォルト位置
		private Vector3 _labelMessageDefaultPosition = Vector3.zero;       //!< メッセージラベルのデフォルト位置

		//--------------------------------------------------
		// property
		//--------------------------------------------------
		public WorkDressData.DressData dressData
		{
			get { return _dressData; }
		}


		//--------------------------------------------------
		// public method
		//--------------------------------------------------
		void Awake()
		{
			// Recorded before any shift is applied, so these are the layout's own positions.
			_jewelIconDefaultPosition = _jewelIconObj.transform.localPosition;
			_labelMessageDefaultPosition = _labelMessage.transform.localPosition;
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
			// The one cost figure used both in the message and in the after-purchase subtraction.
			int nessesoryJewel = DressShopUtil.GetNecessaryJewel((int)_dressData.GetDressId());
			int beforeConsume = 0;
			// Only cost types 3 and 14 get their own balance and texts; every other value falls to
			// the default case and the total jewel count.
			switch ((int)dressItemData.costType)
			{
				//デフォルト
				default:
					beforeConsume = (int)userData.GetJewelCount();
					_labelMessage.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop016), nessesoryJewel);
					_labelUserJewel.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop031);
					// Restores the unshifted layout, since the popup may have been shifted for a
					// paid or free dress shown earlier.
					SetDefaultPoisitonOffset();
					break;
				//有償石
				case 3:
					beforeConsume = (int)userData.jewelPurchase;
					_labelMessage.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop027), nessesoryJewel);
					_labelUserJewel.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop032);
					// Paid and free cases share the same left shift of the icon and message.
					SetPoisitonOffset();
					break;
				//無償石
				case 14:
					beforeConsume = (int)userData.jewelFree;
					_labelMessage.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop028), nessesoryJewel);
					_labelUserJewel.text = _masterDataManager.GetStaticText(StaticText.TextId.DressShop033);
					SetPoisitonOffset();
					break;
			}

			// Holding 500 with a cost of 300 gives 200. Nothing clamps it, so 100 held against 300
			// gives -200.
			int afterJewel = beforeConsume - nessesoryJewel;

			_labelBeforeJewel.text = beforeConsume.ToString();
			// The after value is inserted into a static text format rather than shown as a bare
			// number.
			_labelAfterJewel.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.DressShop013), afterJewel);
			// ドレス名称
			_labelDressName.text = (string)_dressData.GetDressName();
		}
		
		private void SetDefaultPoisitonOffset()
		{
			_jewelIconObj.transform.localPosition = _jewelIconDefaultPosition;
			_labelMessage.transform.localPosition = _labelMessageDefaultPosition;
		}

		private void SetPoisitonOffset()
		{
			// Example: a default position of (100, 50, 0) becomes (80, 50, 0).
			_jewelIconObj.transform.localPosition = _jewelIconDefaultPosition + POSITION_OFFSET;
			_labelMessage.transform.localPosition = _labelMessageDefaultPosition + POSITION_OFFSET;
		}
	}

}
