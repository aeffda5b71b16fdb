/*
 * Shows one tour-live item as a plate with its picture, name, description and coin cost, plus a
 * button that sets or clears the item. SetItemData fills the plate, decides from the user's money
 * whether the button is usable and greys the widgets when it is not. Each button press reports the
 * plate's index through CallbackOnButton and then flips the local set flag. SetButtonFormat turns
 * that flag into the frame's visibility and the button's text. The owning popup can overwrite the
 * flag through SetButtonEnable to keep other plates in step.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 特訓ライブプレートクラス
	/// </summary>
	public class LiveTourLiveItemPlate : MonoBehaviour
	{
		/// <summary>マスターデータ文字列：コイン</summary>
		private const int MASTER_STRING_COST_MONEY = 34;

		/// <summary>マスターデータ文字列：設定</summary>
		private const int MASTER_STRING_BUTTON_OFF = 35;

		/// <summary>マスターデータ文字列：解除</summary>
		private const int MASTER_STRING_BUTTON_ON = 36;

		/// <summary>マスターデータ文字列：設定</summary>
		private const int MASTER_STRING_SETTING = 103;

		/// <summary>マスターデータ文字列：設定中</summary>
		private const int MASTER_STRING_OUT = 104;

		/// <summary>特訓ライブアイテム：パス</summary>
		private const string ITEM_PATH = "LiveItem/live_item_{0:D2}_s";

		/// <summary>特訓ライブアイテム：共通アルファ値</summary>
		private const float ALPHA_NORMAL = 1.0f;

		/// <summary>特訓ライブアイテム：共通アルファ値</summary>
		private const float ALPHA_NON = 0.2f;

		/// <summary>アイテムを使用時のコールバック</summary>
		public delegate void CallbackOnButtonFunc( int index );
		/// <summary>
		/// Must be assigned before pressing the button does anything; OnSettingButton ignores
		/// presses while it is null.
		/// </summary>
		public CallbackOnButtonFunc CallbackOnButton;

		//-----------------------------------<クラス変数>--------------------------------------

		[SerializeField]
		private UISprite			_baseSprite;
		[SerializeField]
		private UITexture			_texture;
		[SerializeField]
		private UILabel				_itemNameLabel;
		[SerializeField]
		private UILabel				_explainLabel;
		[SerializeField]
		private UILabel				_costMoneyLabel;
		[SerializeField]
		private StageButton2D		_settingButton;
		[SerializeField]
		private UILabel				_settingButtonLabel;
		[SerializeField]
		private UISprite			_coinSprite;
		[SerializeField]
		private GameObject			_setFrame;

		/// <summary>プレートID</summary>
		private int			_index;

		/// <summary>設定中フラグ</summary>
		private bool		_settingFlag = false;

		/// <summary>プレートID取得用</summary>
		public int index
		{
			get { return _index; }
		}

		/// <summary>
		/// デフォルトプロパティ
		/// </summary>
		private void Awake()
		{
		}

		/// <summary>
		/// クラス初期化
		/// </summary>
		public void Init()
		{
			///テキストの初期値設定
			NGUISurpport.SetTextFormat( _settingButtonLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab );
			NGUISurpport.SetTextFormat( _itemNameLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal );
			NGUISurpport.SetTextFormat( _explainLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Pink, TextDefine.eTextType.White_Frame_Explain );
			NGUISurpport.SetTextFormat( _costMoneyLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.White_Frame_Explain );
		}

		/// <summary>
		/// プレートの設置データを設定
		/// </summary>
		/// <param name="itemData"></param>
		public void SetItemData( MasterTourLiveItem.TourLiveItem itemData, int index, bool settingFlag )
		{
			_index = index;
			_settingFlag = settingFlag;
			MasterString masterString	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			WorkUserData.UserData		userData	= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			// The master string is used as a format pattern with the item's coin cost as its
			// argument.
			_costMoneyLabel.text = string.Format( masterString.GetText(MasterString.eCategory.EventTour,MASTER_STRING_COST_MONEY), itemData.needMoney );

			//コインでの購入が可能かを見る
			Color costColor = Color.white;
			// The item is unaffordable only when its cost is strictly greater than the money held;
			// equal money still allows it.
			if( itemData.needMoney > userData.money )
			{
				costColor = Color.gray;
				// An unaffordable item is always shown as not set, even when the caller passed
				// true.
				_settingFlag = false;
				_settingButton.isEnabled = false;

				//テキスト系のアルファ下げる
				Color effectColor = _explainLabel.effectColor;
				// Fades only the outline of the description text to 0.2 alpha while the button is
				// disabled.
				effectColor.a = ALPHA_NON;
				_explainLabel.effectColor = effectColor;
			}
			else
			{
				_settingButton.isEnabled = true;

				//テキスト系のアルファ上げる
				Color effectColor = _explainLabel.effectColor;
				effectColor.a = ALPHA_NORMAL;
				_explainLabel.effectColor = effectColor;
			}

			UIWidget _mathText = _baseSprite.GetComponent<UIWidget>();
			UIWidget _mathImage = _texture.GetComponent<UIWidget>();
			UIWidget _mathItemName = _itemNameLabel.GetComponent<UIWidget>();
			UIWidget _mathItemExplain = _explainLabel.GetComponent<UIWidget>();
			UIWidget _mathCost = _costMoneyLabel.GetComponent<UIWidget>();
			UIWidget _mathCoin = _coinSprite.GetComponent<UIWidget>();
			// Multiplying by white leaves each widget unchanged, while grey scales its RGB by half
			// and keeps alpha, because Color.gray has alpha 1. The widget's current color is the
			// base, so each call builds on the previous result.
			_mathText.color = _mathText.color * costColor;
			_mathImage.color = _mathImage.color * costColor;
			_mathItemName.color = _mathItemName.color * costColor;
			_mathItemExplain.color = _mathItemExplain.color * costColor;
			_mathCost.color = _mathCost.color * costColor;
			_mathCoin.color = _mathCoin.color * costColor;

			// Runs after the money check, so a forced-off flag is already reflected in the frame
			// and button text.
			SetButtonFormat();

			//アイテムの画像読み込み
			Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( ITEM_PATH, itemData.id ), true, false );
			_texture.mainTexture = texture;

			_itemNameLabel.text = itemData.name;
			_explainLabel.text = itemData.description;
		}

		//-----------------------------------<ボタン系>--------------------------------------
		/// <summary>
		/// 「設定」
		/// </summary>
		public void OnSettingButton()
		{
			if( CallbackOnButton != null )
			{
				// The callback runs before the flag flips, so it sees this plate's index while the
				// old state still holds; an owner that resets plates inside the callback still
				// sees this flip afterward.
				CallbackOnButton( _index );

				//フラグの反転
				if( _settingFlag == true )
				{
					_settingFlag = false;
				}
				else
				{
					_settingFlag = true;
				}

				SetButtonFormat();
			}
		}

		//-----------------------------------<その他関数>--------------------------------------
		/// <summary>
		/// プレートのボタン、フレームの色を指示よって変える
		/// </summary>
		/// <param name="flag"></param>
		public void SetButtonEnable( bool flag )
		{
			// Sets the state directly instead of toggling, so the owning popup can force plates on
			// or off.
			_settingFlag = flag;
			SetButtonFormat();
		}

		/// <summary>
		/// フラグによってボタンのフォーマットを変更する
		/// </summary>
		private void SetButtonFormat()
		{
			MasterString 		masterString	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			if( _settingFlag )
			{
				// A set item shows its frame and the "set" label text; an unset item hides the
				// frame and shows the setting text.
				_setFrame.gameObject.SetActive(true);
				_settingButtonLabel.text = masterString.GetText(MasterString.eCategory.EventTour,MASTER_STRING_OUT);
			}
			else
			{
				_setFrame.gameObject.SetActive(false);
				_settingButtonLabel.text = masterString.GetText(MasterString.eCategory.EventTour,MASTER_STRING_SETTING);
			}
		}
	}
}
