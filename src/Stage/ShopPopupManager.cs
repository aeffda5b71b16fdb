/*
 * Builds and shows the shop's modal popups. Start clones three frame templates (small with title,
 * small without title, large with title) under the shop base panel. Open picks one frame for the
 * requested ePopupType, replaces its content with a new copy of a content template, and fills that
 * content's labels by child path from live user data and master text. It then binds the caller's
 * EventDelegates to the frame's buttons, each receiving the popup, and opens it. The storehouse
 * types instead keep one content component per frame and reactivate it on later openings. Result
 * popups read the before-values that callers store through beforeStamina and beforeJewelNum.
 */
using UnityEngine;

namespace Stage
{
	public class ShopPopupManager : MonoBehaviour
	{
		/// <summary>
		/// The values rise from NONE = 0 in declaration order. EXTEND_STOREHOUSE and
		/// EXTEND_STOREHOUSE_RESULT are cast to int and used as child keys on the frames. Open has
		/// no case for NONE or USE_ITEM_FOR_HEAL_STAMINA, so those two values return null and open
		/// nothing.
		/// </summary>
		public enum ePopupType
		{
			NONE = 0,
			EXTEND_IDOL_NUMBER,
			EXTEND_IDOL_NUMBER_RESULT,
			EXTEND_IDOL_NUMBER_NO_JEWEL,
			EXTEND_IDOL_NUMBER_MAX,
			EXTEND_STOREHOUSE,
			EXTEND_STOREHOUSE_RESULT,
			EXTEND_STOREHOUSE_NO_JEWEL,
			EXTEND_STOREHOUSE_MAX,
			SELECT_ITEM_OR_JEWEL_FOR_HEAL_STAMINA,
			USE_JEWEL_FOR_HEAL_STAMINA,
			BUY_JEWEL_FOR_HEAL_STAMINA,
			RESULT_HEAL_STAMINA_BY_JEWEL,
			USE_ITEM_FOR_HEAL_STAMINA,
			RESULT_HEAL_STAMINA_BY_ITEM,
			RESULT_HEAL_STAMINA_BY_ITEM_MAX,
			NOTIFICATION_STAMINA_MAX,
			CONFIRM_JEWEL,
			BUY_JEWEL,
			CANCEL_BUY_JEWEL,
			CONFIRM_EXTEND_CARD_STORAGE,
			SHORTAGE_JEWEL_CARD_STORAGE,
			CARD_STORAGE_MAX,
			RESULT_EXTEND_CARD_STORAGE,
		}
		
		/// <summary>
		/// Resources paths for the card storage contents. Each of the four card storage cases loads
		/// its path again on every opening instead of holding a serialized reference.
		/// </summary>
		private const string PREFAB_NAME_SHOP_EXTEND_CARD_STORAGE_POPUP = "Prefabs/View/Menu/ShopPopupUseJewelCardStorage";
		private const string PREFAB_NAME_SHOP_SHORTAGE_JEWEL_CARD_STORAGE_POPUP = "Prefabs/View/Menu/ShopPopupShotageJewelCardStorage";
		private const string PREFAB_NAME_SHOP_RESULT_EXTEND_CARD_STORAGE_POPUP = "Prefabs/View/Menu/ShopPopupResultExtendCardStorage";
		private const string PREFAB_NAME_SHOP_CARD_STORAGE_MAX_POPUP = "Prefabs/View/Menu/ShopPopupCardStorageMax";
		
		//ショップ内で使うポップアップの元になるポップアップ
		//元になるので、このシーンには存在しない。存在するとおかしな挙動を起こす

		[SerializeField]
		private GameObject _shopBasePanel;
		
		/// <summary>
		/// Runtime clone of _basePopupTitleS made in Start. Most types share this one frame, so
		/// each opening replaces the content and buttons left by the previous one.
		/// </summary>
		private GameObject _popupTitleS; //アイドル増やす、石が足りないときの: popupManager.openPopup(E_POPUP.YES_NO)

		/// <summary>
		/// Runtime clone of _basePopupNoTitleS, with its UIPanel sortingOrder raised to 12000 in
		/// CreatePopupNoTitleS. It is also handed to the BUY_JEWEL content as a second frame.
		/// </summary>
		private GameObject _popupNoTitleS;
		
		/// <summary>
		/// Runtime clone of _basePopupTitleL. BUY_JEWEL is the only type that opens it.
		/// </summary>
		private GameObject _popupTitleL; //プレゼント系、収納増やすは: popupManager.openPopup(E_POPUP.B)

		/// <summary>
		/// Templates for the three frames. If one is left empty, its Create method returns early
		/// and the frame field stays null. Any Open type on that frame, and Close, then fail at
		/// GetComponent.
		/// </summary>
		[SerializeField]
		private GameObject _basePopupTitleS;
		
		[SerializeField]
		private GameObject _basePopupNoTitleS;
		
		[SerializeField]
		private GameObject _basePopupTitleL;

		/// <summary>
		/// Content templates from here on are copied by setInnerDataOfPopup on every opening, and
		/// the copy is what gets its labels filled. _popupResultHealStaminaByItem serves both the
		/// RESULT_HEAL_STAMINA_BY_ITEM and RESULT_HEAL_STAMINA_BY_ITEM_MAX types.
		/// </summary>
		[SerializeField]
		private GameObject _popupExtendIdolNumber; //アイドルの最大数を増やす。よろしいですか(用)

		[SerializeField]
		private GameObject _popupExtendIdolNumberNoJewel; //アイドルの最大数を増やす。

		[SerializeField]
		private GameObject _popupExtendIdolNumberMax; //もう増やせないポップアップ

		[SerializeField]
		private GameObject _popupExtendIdolNumberResult; //増やした結果。

		[SerializeField]
		private GameObject _popupSelectItemOrJewelForHealStamina;

		[SerializeField]
		private GameObject _popupUseJewelForHealStamina;

		[SerializeField]
		private GameObject _popupBuyJewelForHealStamina;

		[SerializeField]
		private GameObject _popupResultHealStaminaByJewel;

		[SerializeField]
		private GameObject _popupResultHealStaminaByItem;

		[SerializeField]
		private GameObject _popupNotificationStaminaMax;

		[SerializeField]
		private GameObject _popupConfirmJewel;

		[SerializeField]
		private GameObject _popupBuyJewel; //プレゼント系の石を選ぶポップアップ

		[SerializeField]
		private GameObject _popupCancelBuyJewel; //石の購入をやめるポップアップ

		/// <summary>
		/// Copied at most once, the first time a confirm storehouse type opens while
		/// _popupExpandStoreHouseConfirm is still null.
		/// </summary>
		[SerializeField]
		private GameObject _popupExpandStoreHouse; //カードストレージ拡張ポップアップ

		[SerializeField]
		private GameObject _popupExpandStoreHouseResult; //カードストレージ拡張結果ポップアップ

		/// <summary>
		/// Content instance most recently placed by setInnerDataOfPopup. SetStringToTextLabel
		/// searches only under this object, so labels must be set after the content is placed.
		/// BUY_JEWEL does not update it.
		/// </summary>
		private GameObject _currentPopupInnerData;

		/// <summary>
		/// Cached component of the storehouse confirm content, placed on the titled small frame.
		/// EXTEND_STOREHOUSE and EXTEND_STOREHOUSE_NO_JEWEL share it. Once set, it is never
		/// rebuilt.
		/// </summary>
		private RoomPopupExpandStorehouseConfirm _popupExpandStoreHouseConfirm;

		/// <summary>
		/// Cached component of the storehouse result content, placed on the untitled small frame.
		/// EXTEND_STOREHOUSE_MAX and EXTEND_STOREHOUSE_RESULT share it.
		/// </summary>
		private RoomPopupExpandStoreHouseConclude _popupExpandStoreHouseConclude;
		
		/// <summary>
		/// Stamina snapshot written by the caller before a heal. It has a setter only. The three
		/// heal result types subtract it from the current stamina to show the gain. If no one sets
		/// it, it keeps 0 or the last value written.
		/// </summary>
		private int _beforeStamina = 0;
		public int beforeStamina
		{
			set { this._beforeStamina = value; }
		}

		/// <summary>
		/// Jewel count before a jewel heal. Only RESULT_HEAL_STAMINA_BY_JEWEL shows it, and it
		/// keeps its last value between uses.
		/// </summary>
		private int _beforeJewelNum = 0;
		public int beforeJewelNum{
			set { this._beforeJewelNum = value; }
		}

		//--------------------------------------------------------------------
		/**
		* 初期化関数
		*/
		void Start()
		{
			// Creates the three frames that Open and Close rely on, so Open must not be called
			// before Start has run. The three calls don't depend on one another.
			CreatePopupTitleS();
			CreatePopupNoTitleS();
			CreatePopupTitleL();
		}
		//--------------------------------------------------------------------

		public Popup Open(ePopupType type, params EventDelegate[] eventDelegate)
		{
			// Returns the configured and opened frame, or null for a type without a case. Each
			// case reads eventDelegate by fixed index and writes the popup into parameters[0]
			// (parameters[1] for CANCEL_BUY_JEWEL). The caller must therefore pass as many
			// delegates as that case binds, one to three, each with enough parameters, or an
			// IndexOutOfRangeException is thrown. All counts are read from the managers at call
			// time.
			Popup popup = null;
			
			// Declared once because every case of a switch shares one scope. Each case assigns
			// only the locals it uses before reading them.
			int jewelNum;
			int maxIdolNumber;
			int currentStamina;
			int maxStamina;
			int consumeNum;
			int storageCount;

			// Cached singletons used by the storehouse and card storage cases. The older cases go
			// through SingletonMonoBehaviour<...>.instance on each line instead.
			var workDataMan = WorkDataManager.instance;
			var masterDataMan = MasterDataManager.instance;

			switch (type)
			{
				//無課金ユーザがカードストレージからアイドルを外したときのポップアップ
				case ePopupType.EXTEND_IDOL_NUMBER:
					// Each case sets the frame height and button layout, then places new content,
					// so SetStringToTextLabel writes into this copy and not into the previous
					// content.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 348;
					popup.buttonType = Popup.eButtonType.OK_CANCEL;
					this.setInnerDataOfPopup(popup, _popupExtendIdolNumber, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					maxIdolNumber = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum;
					this.SetStringToTextLabel("VariableLabel1", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0026), Shop.EXTEND_IDOL_NUMBER_NUM));
					this.SetStringToTextLabel("VariableLabel2", string.Format("{0}", jewelNum));
					// Shows the balance after paying the fixed cost. With 50 jewels and a cost of
					// 10, the label gets 40. Nothing clamps it, so a balance below the cost gives
					// a negative number.
					this.SetStringToTextLabel("VariableLabel4", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), jewelNum - Shop.NEED_JEWEL_NUM_FOR_EXTEND_IDOL_NUMBER));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", maxIdolNumber));
					// Shows the capacity after the fixed increment, wrapped in a [3DA1FE]...[-]
					// colour tag so only that number is tinted.
					this.SetStringToTextLabel("VariableLabel5", string.Format("[3DA1FE]{0}[-]", maxIdolNumber + Shop.EXTEND_IDOL_NUMBER_NUM));
					this.SetStringToTextLabel("TitleLabel", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0048)); //ストレージ拡張
					this.SetStringToTextLabel("ConstLabel1", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0007), Shop.NEED_JEWEL_NUM_FOR_EXTEND_IDOL_NUMBER)); //収容数を
					popup.Open();
					break;
				// Same frame and labels as the confirm step. Because the values are read after the
				// extension, it shows the new capacity and the remaining jewels. Only one delegate
				// is bound, for the close button.
				case ePopupType.EXTEND_IDOL_NUMBER_RESULT:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 348;
					popup.buttonType = Popup.eButtonType.CLOSE;
					this.setInnerDataOfPopup(popup, _popupExtendIdolNumberResult, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					maxIdolNumber = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum;
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0077), jewelNum));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", maxIdolNumber));
					this.SetStringToTextLabel("TitleLabel", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0048)); //ストレージ拡張
					this.SetStringToTextLabel("ConstLabel1", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0049)); //収容数が増えました
					popup.Open();
					break;

				// Taller than the confirm popup (403) to fit the extra ConstLabel2 line. It binds
				// two delegates, in the order of the PURCHASE_CANCEL buttons.
				case ePopupType.EXTEND_IDOL_NUMBER_NO_JEWEL:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 403;
					popup.buttonType = Popup.eButtonType.PURCHASE_CANCEL;
					this.setInnerDataOfPopup(popup, _popupExtendIdolNumberNoJewel, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					maxIdolNumber = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum;
					this.SetStringToTextLabel("VariableLabel1", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0026), Shop.EXTEND_IDOL_NUMBER_NUM));
					// Unlike the confirm step, this shows the current balance through the
					// Common0143 format, with no cost subtracted.
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), jewelNum));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", maxIdolNumber));
					this.SetStringToTextLabel("TitleLabel", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0048)); //ストレージ拡張
					this.SetStringToTextLabel("ConstLabel1", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0007), Shop.NEED_JEWEL_NUM_FOR_EXTEND_IDOL_NUMBER)); //収容数を
					this.SetStringToTextLabel("ConstLabel2", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0010)); //不足しています_石を購入
					popup.Open();
					break;

				//収納数が最大になったよ
				case ePopupType.EXTEND_IDOL_NUMBER_MAX:
					// Needs one delegate. Only the jewel count, the capacity and the explanatory
					// ConstLabel2 are filled in.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 380;
					popup.buttonType = Popup.eButtonType.CLOSE;
					this.setInnerDataOfPopup(popup, _popupExtendIdolNumberMax, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					maxIdolNumber = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum;
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0077), jewelNum));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", maxIdolNumber));
					this.SetStringToTextLabel("TitleLabel", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0048)); //ストレージ拡張
					this.SetStringToTextLabel("ConstLabel2", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0050)); //収容数が最大になっていますので、現在デッキにセットされていないアイドルを1体最低1枠ストレージに移動してください。
					popup.Open();
					break;

				//体力回復を選ぶポップアップ
				case ePopupType.SELECT_ITEM_OR_JEWEL_FOR_HEAL_STAMINA:
					// Requires three delegates, one for each ITEM_JEWEL_CANCEL button. No labels
					// are written, so the content shows its template text unchanged.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 270;
					popup.buttonType = Popup.eButtonType.ITEM_JEWEL_CANCEL;
					this.setInnerDataOfPopup(popup, _popupSelectItemOrJewelForHealStamina, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					eventDelegate[2].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.THIRD, eventDelegate[2]);
					popup.Open();
					break;

				//石を使って体力を回復するポップアップ
				case ePopupType.USE_JEWEL_FOR_HEAL_STAMINA:
					// The same label recipe as BUY_JEWEL_FOR_HEAL_STAMINA, with a different
					// template, height and buttons.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 426;
					popup.buttonType = Popup.eButtonType.OK_CANCEL;
					this.setInnerDataOfPopup(popup, _popupUseJewelForHealStamina, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					currentStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();
					maxStamina = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax;
					this.SetStringToTextLabel("VariableLabel1", string.Format("{0}", jewelNum));
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), jewelNum - Shop.NEED_JEWEL_NUM_FOR_HEAL_STAMINA));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", currentStamina));
					// Common0078 gets (maxStamina + currentStamina, maxStamina). With 30 current
					// and 100 max, the arguments are 130 and 100.
					this.SetStringToTextLabel("VariableLabel4", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0078), maxStamina + currentStamina, maxStamina));
					popup.Open();
					break;

				//購入して体力を回復するポップアップ
				case ePopupType.BUY_JEWEL_FOR_HEAL_STAMINA:
					// Same label values as USE_JEWEL_FOR_HEAL_STAMINA. VariableLabel2 can go
					// negative here in the same way when the balance is below the heal cost.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 466;
					popup.buttonType = Popup.eButtonType.PURCHASE_CANCEL;
					this.setInnerDataOfPopup(popup, _popupBuyJewelForHealStamina, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					currentStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();
					maxStamina = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax;
					this.SetStringToTextLabel("VariableLabel1", string.Format("{0}", jewelNum));
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), jewelNum - Shop.NEED_JEWEL_NUM_FOR_HEAL_STAMINA));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", currentStamina));
					this.SetStringToTextLabel("VariableLabel4", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0078), maxStamina + currentStamina, maxStamina));
					popup.Open();
					break;

				//石を使って体力回復したポップアップ
				case ePopupType.RESULT_HEAL_STAMINA_BY_JEWEL:
					// Reads the state after the heal and pairs it with the snapshots in
					// _beforeJewelNum and _beforeStamina. Both setters must be called before the
					// heal is applied.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 348;
					popup.buttonType = Popup.eButtonType.CLOSE;
					this.setInnerDataOfPopup(popup, _popupResultHealStaminaByJewel, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					jewelNum = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
					currentStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();
					maxStamina = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax;
					this.SetStringToTextLabel("VariableLabel1", string.Format("{0}", this._beforeJewelNum));
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), jewelNum));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", this._beforeStamina));
					// Current stamina and the gain. A snapshot of 20 and a current value of 120
					// give 120 and 100.
					this.SetStringToTextLabel("VariableLabel4", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0078), currentStamina, (currentStamina - this._beforeStamina)));

					popup.Open();
					break;

				// consumeNum is fixed at 1, so VariableLabel1 always shows 2 and VariableLabel2
				// formats 1, whatever the inventory holds. USEREPEAT_CLOSE needs two delegates.
				case ePopupType.RESULT_HEAL_STAMINA_BY_ITEM:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 348;
					popup.buttonType = Popup.eButtonType.USEREPEAT_CLOSE;
					this.setInnerDataOfPopup(popup, _popupResultHealStaminaByItem, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					consumeNum = 1;
					currentStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();
					maxStamina = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax;
					this.SetStringToTextLabel("VariableLabel1", string.Format("{0}", consumeNum + 1));
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), consumeNum));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", _beforeStamina));
					this.SetStringToTextLabel("VariableLabel4", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0078), currentStamina, (currentStamina - this._beforeStamina)));
					popup.Open();
					break;

				// Same content and labels as RESULT_HEAL_STAMINA_BY_ITEM, but with only a close
				// button, so it needs one delegate.
				case ePopupType.RESULT_HEAL_STAMINA_BY_ITEM_MAX:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.height = 348;
					popup.buttonType = Popup.eButtonType.CLOSE;
					this.setInnerDataOfPopup(popup, _popupResultHealStaminaByItem, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					consumeNum = 1;
					currentStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();
					maxStamina = (int) SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax;
					this.SetStringToTextLabel("VariableLabel1", string.Format("{0}", consumeNum + 1));
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), consumeNum));
					this.SetStringToTextLabel("VariableLabel3", string.Format("{0}", this._beforeStamina));
					this.SetStringToTextLabel("VariableLabel4", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0078), currentStamina, (currentStamina - this._beforeStamina)));
					popup.Open();
					break;

				case ePopupType.NOTIFICATION_STAMINA_MAX:
					// Untitled frame with template text only. No labels are written.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.height = 282;
					popup.buttonType = Popup.eButtonType.CLOSE;
					this.setInnerDataOfPopup(popup, _popupNotificationStaminaMax, 0, 0);
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.Open();
					break;

				case ePopupType.CONFIRM_JEWEL:
					// The untitled frame shows its own TitleLabel. Each count passes through
					// Common0077 after ToString, so the format receives a string.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.height = 400;
					popup.buttonType = Popup.eButtonType.CLOSE;
					this.setInnerDataOfPopup(popup, _popupConfirmJewel, 0, 0);
					this.SetStringToTextLabel("VariableLabel1", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0077), SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount().ToString())); //所持中の石
					this.SetStringToTextLabel("VariableLabel2", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0077), SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelPurchase.ToString())); //購入石
					this.SetStringToTextLabel("VariableLabel3", string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0077), SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelFree.ToString())); //無料石
					this.SetStringToTextLabel("TitleLabel", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0044)); //内訳
					this.SetStringToTextLabel("ConstLabel", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0045)); //各石の所持数は以下の通りです
					// Transform.Find accepts slash-separated paths, so this reaches the caption
					// label nested under VariableLabel1's plate.
					this.SetStringToTextLabel("VariableLabel1/TextPlate/Label", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0047)); //所持中の石
					this.SetStringToTextLabel("VariableLabel2/TextPlate/Label", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0048)); //購入石
					this.SetStringToTextLabel("VariableLabel3/TextPlate/Label", SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0049)); //無料石
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.Open();
					break;

				case ePopupType.BUY_JEWEL:
					// The only case that skips setInnerDataOfPopup. It repeats the same steps
					// inline, so _currentPopupInnerData still points at older content and
					// SetStringToTextLabel must not be used here.
					popup = _popupTitleL.GetComponent<Popup>();
					popup.height = 590;
					popup.buttonType = Popup.eButtonType.CANCEL;
					popup.RemoveChild();
					GameObject popuppopup = MonoBehaviour.Instantiate(_popupBuyJewel);
					popuppopup.SetActive(true);
					// Copies the local position, zeroes x and y and keeps z before attaching, as
					// setInnerDataOfPopup does.
					Vector3 popupscale = popuppopup.transform.localPosition;
					popupscale.x = 0;
					popupscale.y = 0;
					popuppopup.transform.localPosition = popupscale;
					popup.AddChild(popuppopup, 0, 0);
					// Gives the new ShopPopupBuyJewel content the untitled small frame's Popup, so
					// that content holds a second frame besides the one it sits in.
					popuppopup.GetComponent<ShopPopupBuyJewel>().popupNoTitleS = _popupNoTitleS.GetComponent<Popup>();
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.Open();
					break;

				case ePopupType.CANCEL_BUY_JEWEL:
					// The popup goes into parameters[1], not [0], so this delegate must carry at
					// least two parameters.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.height = 280;
					popup.buttonType = Popup.eButtonType.OK;
					this.setInnerDataOfPopup(popup, _popupCancelBuyJewel, 0, 0);
					eventDelegate[0].parameters[1].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.Open();
					break;

				//カードストレージを増やすポップアップ
				case ePopupType.EXTEND_STOREHOUSE:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.OK_CANCEL;
					// setInnerDataOfPopup first calls RemoveChild on the frame, then AddChild
					// registers the content under a type key. Later openings only reactivate that
					// key. The two confirm types share one cached object and both register it under
					// the EXTEND_STOREHOUSE key, so either type can reactivate it.
					if (this._popupExpandStoreHouseConfirm == null)
					{
						this.setInnerDataOfPopup(popup, _popupExpandStoreHouse, 0, 0);
						this._popupExpandStoreHouseConfirm = this._currentPopupInnerData.GetComponent<RoomPopupExpandStorehouseConfirm>();
						popup.AddChild((int) ePopupType.EXTEND_STOREHOUSE, this._popupExpandStoreHouseConfirm.gameObject, 0, 0);
						this._popupExpandStoreHouseConfirm.Init();
					}
					else
					{
						popup.SetActiveChild((int) ePopupType.EXTEND_STOREHOUSE, true);
					}
					// Runs after Open: deactivating and reactivating the frame forces OnDisable
					// and OnEnable on it and its active children. The callback is registered again
					// on every opening.
					popup.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_OPEN,
														 () =>
														 {
															 popup.gameObject.SetActive(false);
															 popup.gameObject.SetActive(true);
														 });
					// Delegates are bound after the content is set up. SetCallbackFuncForButton
					// acts on the frame, so this order doesn't affect the content.
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					jewelNum = (int) workDataMan.userData.userData.GetJewelCount();
					storageCount = (int) workDataMan.userData.userData.roomStrageMaxNum;
					// Passes the current balance and the fixed GameDefine.ROOM_EXPAND_JEWEL cost
					// with the SHOP scene. Height is read on the next line, after SetData.
					this._popupExpandStoreHouseConfirm.SetData(jewelNum, GameDefine.ROOM_EXPAND_JEWEL,
															   RoomPopupExpandStorehouseConfirm.eScene.SHOP);
					// The content reports its own height after SetData, so this line must stay
					// after SetData and before Open.
					popup.height = this._popupExpandStoreHouseConfirm.popupHeight;
					popup.Open();
					break;

				case ePopupType.EXTEND_STOREHOUSE_MAX:
					// Uses the result content and its EXTEND_STOREHOUSE_RESULT key, with the
					// SHOP_CONFIRM scene. It builds the cache if this type is the first to need
					// it.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.CLOSE;
					if (this._popupExpandStoreHouseConclude == null)
					{
						this.setInnerDataOfPopup(popup, _popupExpandStoreHouseResult, 0, 0);
						this._popupExpandStoreHouseConclude = this._currentPopupInnerData.GetComponent<RoomPopupExpandStoreHouseConclude>();
						popup.AddChild((int) ePopupType.EXTEND_STOREHOUSE_RESULT, this._popupExpandStoreHouseConclude.gameObject, 0, 0);
						this._popupExpandStoreHouseConclude.Init();
					}
					else
					{
						popup.SetActiveChild((int) ePopupType.EXTEND_STOREHOUSE_RESULT, true);
					}
					popup.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_OPEN,
														 () =>
														 {
															 popup.gameObject.SetActive(false);
															 popup.gameObject.SetActive(true);
														 });
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					jewelNum = (int) workDataMan.userData.userData.GetJewelCount();
					storageCount = (int) workDataMan.userData.userData.roomStrageMaxNum;
					// Receives the jewel count and the current roomStrageMaxNum. Only the scene
					// argument differs from EXTEND_STOREHOUSE_RESULT.
					this._popupExpandStoreHouseConclude.SetData(jewelNum, storageCount,
																RoomPopupExpandStoreHouseConclude.eScene.SHOP_CONFIRM);
					popup.height = this._popupExpandStoreHouseConclude.popupHeight;
					popup.Open();
					break;

				case ePopupType.EXTEND_STOREHOUSE_NO_JEWEL:
					// Identical to EXTEND_STOREHOUSE, including the SetData arguments, except for
					// the PURCHASE_CANCEL button layout. Any difference in wording has to come
					// from the cached content itself.
					popup = _popupTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.PURCHASE_CANCEL;
					if (this._popupExpandStoreHouseConfirm == null)
					{
						this.setInnerDataOfPopup(popup, _popupExpandStoreHouse, 0, 0);
						this._popupExpandStoreHouseConfirm = this._currentPopupInnerData.GetComponent<RoomPopupExpandStorehouseConfirm>();
						popup.AddChild((int) ePopupType.EXTEND_STOREHOUSE, this._popupExpandStoreHouseConfirm.gameObject, 0, 0);
						this._popupExpandStoreHouseConfirm.Init();
					}
					else
					{
						popup.SetActiveChild((int) ePopupType.EXTEND_STOREHOUSE, true);
					}
					popup.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_OPEN,
														 () =>
														 {
															 popup.gameObject.SetActive(false);
															 popup.gameObject.SetActive(true);
														 });
					eventDelegate[0].parameters[0].value = popup; // 石を購入
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					eventDelegate[1].parameters[0].value = popup; // やめる
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					jewelNum = (int) workDataMan.userData.userData.GetJewelCount();
					storageCount = (int) workDataMan.userData.userData.roomStrageMaxNum;
					this._popupExpandStoreHouseConfirm.SetData(jewelNum, GameDefine.ROOM_EXPAND_JEWEL,
															   RoomPopupExpandStorehouseConfirm.eScene.SHOP);
					popup.height = this._popupExpandStoreHouseConfirm.popupHeight;
					popup.Open();
					break;

				case ePopupType.EXTEND_STOREHOUSE_RESULT:
					// Same cache as EXTEND_STOREHOUSE_MAX with the SHOP_CONCLUDE scene. Values
					// read after the extension show the new capacity.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.CLOSE;
					if (this._popupExpandStoreHouseConclude == null)
					{
						this.setInnerDataOfPopup(popup, _popupExpandStoreHouseResult, 0, 0);
						this._popupExpandStoreHouseConclude = this._currentPopupInnerData.GetComponent<RoomPopupExpandStoreHouseConclude>();
						popup.AddChild((int) ePopupType.EXTEND_STOREHOUSE_RESULT, this._popupExpandStoreHouseConclude.gameObject, 0, 0);
						this._popupExpandStoreHouseConclude.Init();
					}
					else
					{
						popup.SetActiveChild((int) ePopupType.EXTEND_STOREHOUSE_RESULT, true);
					}
					popup.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_OPEN,
														 () =>
														 {
															 popup.gameObject.SetActive(false);
															 popup.gameObject.SetActive(true);
														 });
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					jewelNum = (int) workDataMan.userData.userData.GetJewelCount();
					storageCount = (int) workDataMan.userData.userData.roomStrageMaxNum;
					this._popupExpandStoreHouseConclude.SetData(jewelNum, storageCount,
																RoomPopupExpandStoreHouseConclude.eScene.SHOP_CONCLUDE);
					popup.height = this._popupExpandStoreHouseConclude.popupHeight;
					popup.Open();
					break;
				
				case ePopupType.CONFIRM_EXTEND_CARD_STORAGE:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.OK_CANCEL;
					// The card storage cases set a fixed height and bind delegates before placing
					// content. That order works because the buttons belong to the frame, not to
					// the content.
					popup.height = 360f;
					eventDelegate[0].parameters[0].value = popup;
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					// Loaded on every opening. If the path finds nothing, the null template makes
					// Instantiate in setInnerDataOfPopup fail.
					var extendCardStoragePopup = Resources.Load(PREFAB_NAME_SHOP_EXTEND_CARD_STORAGE_POPUP) as GameObject;
					setInnerDataOfPopup(popup, extendCardStoragePopup, 0, 0);
					jewelNum = (int)workDataMan.userData.userData.GetJewelCount();
					// The next storage's cost comes from the master entry keyed by the current
					// count plus one. With 3 storages, entry 4 supplies useJewel, and
					// VariableLabel4 shows 4.
					var storageNum = workDataMan.cardStorage.cardStorageList.Count;
					var nextUseJewelNum = (int)masterDataMan.masterCardStorageData.Get(storageNum + 1).useJewel;
					SetStringToTextLabel("ConstLabel1", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0078), nextUseJewelNum));
					SetStringToTextLabel("ConstLabel2", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0085), 1));

					SetStringToTextLabel("VariableLabel1", jewelNum.ToString());
					// Balance after paying the next cost, formatted by Shop0082. With 120 jewels
					// and a cost of 50, it shows 70.
					SetStringToTextLabel("VariableLabel2", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0082), jewelNum - nextUseJewelNum));
					SetStringToTextLabel("VariableLabel3", storageNum.ToString());
					SetStringToTextLabel("VariableLabel4", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0086), storageNum + 1));
					popup.Open();
					break;
				
				case ePopupType.SHORTAGE_JEWEL_CARD_STORAGE:
					popup = _popupTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.BUYJEWEL_CANCEL;
					popup.height = 400f;
					eventDelegate[0].parameters[0].value = popup;
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					var shortageJewelCardStoragePopup = Resources.Load(PREFAB_NAME_SHOP_SHORTAGE_JEWEL_CARD_STORAGE_POPUP) as GameObject;
					setInnerDataOfPopup(popup, shortageJewelCardStoragePopup, 0, 0);
					jewelNum = (int)workDataMan.userData.userData.GetJewelCount();
					// storageNum and nextUseJewelNum were declared with var in
					// CONFIRM_EXTEND_CARD_STORAGE. Switch sections share scope, so they are
					// assigned here without a declaration.
					storageNum = workDataMan.cardStorage.cardStorageList.Count;
					nextUseJewelNum = (int)masterDataMan.masterCardStorageData.Get(storageNum + 1).useJewel;
					SetStringToTextLabel("ConstLabel1", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0078), nextUseJewelNum));
					// The same cost lines as the confirm step. This case adds a balance through
					// Shop0087 and the ConstLabel3 notice instead of an after-payment value.
					SetStringToTextLabel("ConstLabel2", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0085), 1));

					SetStringToTextLabel("VariableLabel1", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0087), jewelNum));
					SetStringToTextLabel("VariableLabel2", storageNum.ToString());
					SetStringToTextLabel("ConstLabel3", masterDataMan.GetStaticText(StaticText.TextId.Shop0079));
					popup.Open();
					break;
				
				case ePopupType.CARD_STORAGE_MAX:
					// Unlike the two cases above, this case does not look up a next master entry.
					// It shows only the balance, the current count and a fixed notice.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.CLOSE;
					popup.height = 340f;
					eventDelegate[0].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					var cardStorageMaxPopup = Resources.Load(PREFAB_NAME_SHOP_CARD_STORAGE_MAX_POPUP) as GameObject;
					setInnerDataOfPopup(popup, cardStorageMaxPopup, 0, 0);
					jewelNum = (int)workDataMan.userData.userData.GetJewelCount();
					storageNum = workDataMan.cardStorage.cardStorageList.Count;
					SetStringToTextLabel("VariableLabel1", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0087), jewelNum));
					SetStringToTextLabel("VariableLabel2", storageNum.ToString());
					SetStringToTextLabel("ConstLabel1", masterDataMan.GetStaticText(StaticText.TextId.Shop0081));
					popup.Open();
					break;
				
				case ePopupType.RESULT_EXTEND_CARD_STORAGE:
					// CARDSTORAGE_CLOSE binds two delegates. The count is read after the
					// extension, so it already includes the new storage.
					popup = _popupNoTitleS.GetComponent<Popup>();
					popup.buttonType = Popup.eButtonType.CARDSTORAGE_CLOSE;
					popup.height = 340f;
					eventDelegate[0].parameters[0].value = popup;
					eventDelegate[1].parameters[0].value = popup;
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);
					popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);
					var resultExtendCardStoragePopup = Resources.Load(PREFAB_NAME_SHOP_RESULT_EXTEND_CARD_STORAGE_POPUP) as GameObject;
					setInnerDataOfPopup(popup, resultExtendCardStoragePopup, 0, 0);
					jewelNum = (int)workDataMan.userData.userData.GetJewelCount();
					storageNum = workDataMan.cardStorage.cardStorageList.Count;
					SetStringToTextLabel("VariableLabel1", string.Format(masterDataMan.GetStaticText(StaticText.TextId.Shop0087), jewelNum));
					SetStringToTextLabel("VariableLabel2", storageNum.ToString());
					popup.Open();
					break;

			}

			// Frames are shared between types, so all three buttons are re-enabled on each
			// successful opening. This keeps a button disabled during an earlier use from staying
			// disabled. A null popup skips this step.
			if (popup != null)
			{
				popup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
				popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				popup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);
			}

			return popup;
		}

		//いろんな場所で、現在あるポップアップを閉じて開きたい
		public void Close()
		{
			// Closes all three frames whether or not they are open, so a caller doesn't need to
			// know which one is showing. All three must have been created in Start.
			this._popupNoTitleS.GetComponent<Popup>().Close();
			this._popupTitleS.GetComponent<Popup>().Close();
			this._popupTitleL.GetComponent<Popup>().Close();
		}

		//ポップアップのサイズを変更することが可能
		public void SetPopupTitleSHeight(int height)
		{
			// Acts only on the titled small frame. Closing and reopening it applies the new
			// height. Buttons and content stay as the last Open call left them.
			Popup popup = this._popupTitleS.GetComponent<Popup>();
			popup.height = height;
			popup.Close();
			popup.Open();
		}
		//--------------------------------------------------------------------
		/**
	 	* ポップアップを作る系
	 	*/
		private void CreatePopupTitleS()
		{
			// Leaves _popupTitleS null when no template is assigned. The clone starts inactive and
			// is shown only by Popup.Open.
			if(this._basePopupTitleS == null)
			{
				return;
			}
			
			GameObject popup = MonoBehaviour.Instantiate(_basePopupTitleS);
			popup.SetActive(false);
			// SetParent keeps the world transform by default, so the local scale is reset to one
			// afterwards to undo any scale picked up from _shopBasePanel.
			popup.transform.SetParent(_shopBasePanel.transform);
			popup.transform.localScale = Vector3.one;
			this._popupTitleS = popup;
		}

		/// <summary>
		/// Same steps as CreatePopupTitleS, plus a raised panel sortingOrder on this frame.
		/// </summary>
		private void CreatePopupNoTitleS()
		{
			if(this._basePopupNoTitleS == null)
			{
				return;
			}
			
			GameObject popup = MonoBehaviour.Instantiate(_basePopupNoTitleS);
			popup.SetActive(false);
			popup.transform.SetParent(_shopBasePanel.transform);
			popup.transform.localScale = Vector3.one;
			
			UIPanel panel = popup.GetComponent<UIPanel>();
			// A sortingOrder of 12000 draws this frame above UI panels that have a lower order.
			panel.sortingOrder = 12000;
			this._popupNoTitleS = popup;
		}
		
		/// <summary>
		/// Same steps as CreatePopupTitleS, for the large frame that only BUY_JEWEL uses.
		/// </summary>
		private void CreatePopupTitleL()
		{
			if(this._basePopupTitleL == null)
			{
				return;
			}
			
			GameObject popup = MonoBehaviour.Instantiate(_basePopupTitleL);
			popup.SetActive(false);
			popup.transform.SetParent(_shopBasePanel.transform);
			popup.transform.localScale = Vector3.one;
			this._popupTitleL = popup;
		}
		
		//--------------------------------------------------------------------
		private void setInnerDataOfPopup(Popup popup, GameObject instance, float posX, float posY)
		{
			// Clears the frame's current children first, so only the new content remains. It then
			// copies the template, leaving the template itself untouched, and records the copy in
			// _currentPopupInnerData for the label calls that follow.
			popup.RemoveChild();
			GameObject obj = MonoBehaviour.Instantiate(instance);
			obj.SetActive(true);
			// posX and posY replace only the local x and y, and z is kept. Every caller passes 0
			// and 0.
			Vector3 scale = obj.transform.localPosition;
			scale.x = posX;
			scale.y = posY;
			obj.transform.localPosition = scale;
			popup.AddChild(obj, 0, 0);
			this._currentPopupInnerData = obj;
		}
		
		private void SetStringToTextLabel(string labelId, string text)
		{
			// labelId is resolved under the latest content and may be a slash path. If no child
			// matches, Find returns null and .gameObject throws, so label names must match the
			// content template.
			GameObject labelObj = _currentPopupInnerData.transform.Find(labelId).gameObject;
			UILabel label = labelObj.GetComponent<UILabel>();
			label.text = text;
		}
	}
}
