/*
 * Runs a confirmation popup that lets the player pick a quantity of one room item, with a sell
 * layout and a store-buy layout. Init caches the master data manager, and SetRoomItemData then
 * unpacks the parameters, switches the title, sprites and money labels for the mode, and fills in
 * the name, thumbnail, price and owned count. The chosen count lives in _sellNumber. The plus and
 * minus handlers keep it between 1 and the owned count, and each change runs through
 * SetSellNumber, which recomputes the total and the button states.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ルーム売却/購入確認ポップアップのコンポーネント
	/// </summary>
	public class RoomPopupSellConfirm : MonoBehaviour
	{
		#region 定数

		/// <summary>
		/// Both format strings print the number unchanged; price, total and count labels are all
		/// written through them with string.Format.
		/// </summary>
		private const string TEXT_ROOM_ITEM_PRICE				= "{0}";			// 価格テキスト
		private const string TEXT_SELL_NUMBER					= "{0}";			// 売却数テキスト

		private const string SPRITE_TEXT_SALE					= "text_plate_039";	// 売却テキストスプライト
		private const string SPRITE_TEXT_HAVE					= "text_plate_040";	// 所持テキストスプライト
		private const string SPRITE_TEXT_SELL_NUM				= "text_plate_077";	// 売却数テキストスプライト
		private const string SPRITE_TEXT_BUY_NUM				= "text_plate_143";	// 購入数テキストスプライト

		#endregion

		#region メンバ変数

		private int _roomItemId;                 // ルームアイテムID
		/// <summary>
		/// Count chosen with the plus and minus buttons, reset to 1 by SetRoomItemData and kept
		/// between 1 and _possessionNumber by the click handlers.
		/// </summary>
		private int _sellNumber;                 // 売却数
		/// <summary>
		/// Unit amount times the current count, recomputed by SetSellNumber on every count change.
		/// </summary>
		private int _allSellPrice;               // 売却金額
		/// <summary>
		/// Unit amount for totals: the item's sellPrice in sell mode, its costItemNum in buy mode;
		/// set by SetPrice.
		/// </summary>
		private int _sellPrice;                  // 売却価格
		private int _possessionNumber;           // 所持数
		/// <summary>
		/// Selects the branch in each mode switch below; any other value matches no case, so those
		/// switches change nothing.
		/// </summary>
		private RoomUIManager.ePopupType _popupType;

		private MasterDataManager _masterDataManager;

		[SerializeField]
		private UITexture _thumbnailTex;         // サムネイル
		[SerializeField]
		private UILabel _labelMoney;             // 価格
		[SerializeField]
		private UILabel _labelPossessionNum;     // 所持数テキスト
		[SerializeField]
		private UILabel _labelRoomItemName;      // 家具名テキスト
		[SerializeField]
		private UILabel _labelSellNum;	         // 売却数テキスト
		[SerializeField]
		private UILabel _labelGetMoney;          // 売却金額テキスト
		[SerializeField]
		private UILabel _labelHaveMoney;		 // 持ち金ラベル
		[SerializeField]
		private UILabel _labelPaymenty;		     // 支払い後持ち金ラベル

		[SerializeField]
		private UISprite _spriteMoneyType;       // 売却テキストor持ち金テキストスプライト
		[SerializeField]
		private UILabel _labelSubText;           // サブテキスト
		[SerializeField]
		private UILabel _labelTitle;             // タイトルテキスト
		[SerializeField]
		private StageButton2D _buttonMinus;      // マイナスボタン
		[SerializeField]
		private StageButton2D _buttonPlus;       // プラスボタン
		[SerializeField]
		private UISprite _spriteTransactionType; // 売却数テキストor購入数テキストスプライト

		#endregion

		#region プロパティ

		/// <summary>

		/// ルームアイテムIDのアクセサメソッド

		/// </summary>

		public int roomItemId
		{
			get { return _roomItemId; }
			set { _roomItemId = value; }
		}

		public int sellNumber // 売却数
		{
			get { return _sellNumber; }
		}

		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// SetRoomItemData reads this cached field, so Init has to be called before it.
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0035); // 確認
			_labelSubText.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0036); // ここに表示するテキスト
		}

		/// <summary>
		/// ポップアップの詳細情報を設定
		/// </summary>
		public void SetRoomItemData(object[] paramerters)
		{
			// Parameters are read as boxed ints: [0] room item ID, [1] owned count, [2] popup type
			// value cast to the enum.
			_sellNumber = 1;
			_roomItemId = (int)paramerters[0];
			_possessionNumber = (int)paramerters[1];
			_popupType = (RoomUIManager.ePopupType)(int)paramerters[2];

			MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);

			switch (_popupType)
			{
			case RoomUIManager.ePopupType.SELL_CONFIRM:
				// 売却モードの場合
				_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0035); // 確認
				_labelSubText.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0036); // ここに表示するテキスト

				_spriteMoneyType.spriteName = SPRITE_TEXT_SALE; // 売却テキスト
				_spriteTransactionType.spriteName = SPRITE_TEXT_SELL_NUM; // 売却数テキスト

				_labelGetMoney.gameObject.SetActive(true);
				_labelHaveMoney.gameObject.SetActive(false);

				break;
			case RoomUIManager.ePopupType.BUY_STORE_CONFIRM:
				// 購入モードの場合
				_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0042); // 購入の確認
				_labelSubText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0043), masterRoomItem.name); // {0}を購入しますか？

				_spriteMoneyType.spriteName = SPRITE_TEXT_HAVE; // 持ち金
				_spriteTransactionType.spriteName = SPRITE_TEXT_BUY_NUM; // 購入数

				_labelGetMoney.gameObject.SetActive(false);
				_labelHaveMoney.gameObject.SetActive(true);

				// The after-payment label set on the next line is written again by SetSellNumber
				// at the end of this method, after SetPrice has filled _sellPrice.
				_labelHaveMoney.text = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money.ToString();
				_labelPaymenty.text = (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money - _sellPrice).ToString();
				_labelPaymenty.color = Define.red;
		        
				break;
			}

			// Order matters here: SetPrice must set _sellPrice before SetSellNumber multiplies it
			// into the total and the after-payment amount.
			SetRoomItemName(masterRoomItem);
			SetThumbnail(masterRoomItem.id);
			SetPrice(masterRoomItem);
			SetPossessionNumber();
			SetSellNumber(_sellNumber);
		}

		/// <summary>
		/// ルームアイテム名を設定
		/// </summary>
		/// <param name="masterRoomItem">ルームアイテムのマスターデータ</param>
		private void SetRoomItemName(MasterRoomItem.RoomItem masterRoomItem)
		{
			_labelRoomItemName.text = masterRoomItem.name;
		}

		/// <summary>
		/// サムネイルを設定
		/// </summary>
		/// <param name="roomItemId">ルームアイテムID</param>
		private void SetThumbnail(int roomItemId)
		{
			StageRoomLoadManager stageRoomLoadManager = StageRoomLoadManager.GetInstance();

			// The thumbnail is queued for loading at normal priority only when the manager returns
			// an entry; on null nothing is loaded.
			StageRoomLoadObjectThumbnail thumbnail = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add(_thumbnailTex, roomItemId, 1);

			if (thumbnail != null)
			{
				stageRoomLoadManager.Load(thumbnail, StageRoomLoadManager.eRunPriority.Normal);
			}
		}

		/// <summary>
		/// 値段を設定
		/// </summary>
		/// <param name="masterRoomItem">ルームアイテムのマスターデータ</param>
		private void SetPrice(MasterRoomItem.RoomItem masterRoomItem)
		{
			// The price label shows costItemNum in both modes; only the unit amount stored in
			// _sellPrice depends on the mode.
			_labelMoney.text = string.Format(TEXT_ROOM_ITEM_PRICE, masterRoomItem.costItemNum);

			switch (_popupType)
			{
			case RoomUIManager.ePopupType.SELL_CONFIRM:
				_sellPrice = masterRoomItem.sellPrice;
				break;
			case RoomUIManager.ePopupType.BUY_STORE_CONFIRM:
				_sellPrice = masterRoomItem.costItemNum;
				break;
			}
		}

		/// <summary>
		/// 所持数・売却数を設定
		/// </summary>
		private void SetPossessionNumber()
		{
			switch (_popupType)
			{
			case RoomUIManager.ePopupType.SELL_CONFIRM:
				_labelPossessionNum.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0034), _possessionNumber); // 持ち数:{0}
				break;
			case RoomUIManager.ePopupType.BUY_STORE_CONFIRM:
				// In buy mode the same format text shows the chosen count rather than the owned
				// count; SetSellNumber refreshes it on each change.
				_labelPossessionNum.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0034), _sellNumber); // {0}
				break;
			}

			// With one or none owned, both buttons are hidden and the count stays at 1; they
			// appear only when more than one is owned.
			if (_possessionNumber > 1 )
			{
				_buttonMinus.gameObject.SetActive(true);
				_buttonPlus.gameObject.SetActive(true);
			}
			else
			{
				_buttonMinus.gameObject.SetActive(false);
				_buttonPlus.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 売却数を設定
		/// </summary>
		/// <param name="num"> 売却数</param>
		private void SetSellNumber(int num)
		{
			_labelSellNum.text = string.Format(TEXT_SELL_NUMBER, num);

			// Example: unit amount 200 and count 3 give 600, shown as the sell proceeds or
			// subtracted from current money in buy mode.
			_allSellPrice = _sellPrice * num;

			switch (_popupType)
			{
			case RoomUIManager.ePopupType.SELL_CONFIRM:
				_labelGetMoney.text = string.Format(TEXT_ROOM_ITEM_PRICE, _allSellPrice);
				break;
			case RoomUIManager.ePopupType.BUY_STORE_CONFIRM:
				_labelPossessionNum.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0034), _sellNumber); // {0}
				_labelPaymenty.text = (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money - _allSellPrice).ToString();
				_labelPaymenty.color = Define.red;
				break;
			}

			// Example with 3 owned: at count 1 minus is disabled, at 3 plus is disabled, at 2 both
			// are enabled. With 0 or fewer owned, the enabled states are left unchanged.
			if (_possessionNumber > 0)
			{
				if (num == 1)
				{
					_buttonMinus.isEnabled = false;
				}
				else
				{
					_buttonMinus.isEnabled = true;
				}
				
				if (num == _possessionNumber)
				{
					_buttonPlus.isEnabled = false;
				}
				else
				{
					_buttonPlus.isEnabled = true;
				}
	        }
		}

		/// <summary>
		/// プラスボタンが押された際の処理
		/// </summary>
		public void OnClickPlusButton()
		{
			// Upper bound of the count is the owned number, so plus does nothing once the count
			// reaches it.
			if (_sellNumber < _possessionNumber )
			{
				_sellNumber++;
				SetSellNumber(_sellNumber);
			}
		}

		/// <summary>
		/// マイナスボタンが押された際の処理
		/// </summary>
		public void OnClickMinusButton()
		{
			// Lower bound of the count is 1, so minus does nothing at 1.
			if (1 < _sellNumber)
			{
				_sellNumber--;
				SetSellNumber(_sellNumber);
			}
		}
	}
}
