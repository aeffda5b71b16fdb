/*
 * Drives the guest (support idol) section of a profile screen. Init stores the managers and builds
 * a ProfileGuestSettingData for the player's own or a friend's profile. ViewInit, run once,
 * creates four ProfileGuestCardIcon objects, one per attribute value 1–4, and wires a tap to
 * OnPushIdolIcon and a long tap to SetDetailPopup. _state holds the selected attribute, which
 * decides whose name, stats, potentials, center effect, attribute icon and rarity icon are shown.
 * Every per-attribute array is indexed by attribute value minus one. Pressing the guest setting
 * button runs a callback and records in the data which support slot is being changed.
 */
using UnityEngine;
using System;

namespace Stage {
	public class ProfileGuestSetting : MonoBehaviour {

		private const StaticText.TextId SUBTITLE = StaticText.TextId.Profile0033;
		private const StaticText.TextId GUEST_IDOL = StaticText.TextId.Profile0035;
		private const string TEXT_CENTER_EFFECT_MARGIN = "　　　　　　　　";
		/// <summary>
		/// {0:00} pads to two digits, so an attribute value of 2 gives "icon_type_02"; RARITY_ICON
		/// works the same way.
		/// </summary>
		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";
		private const string RARITY_ICON = "icon_rarity_{0:00}";

		/// <summary>
		/// アイドルカードに配置するアイコン画像のファイル名フォーマット
		/// </summary>
		const string CARD_S_SIZE = "Card/{0:000000}/card/card_{0:000000}_s";
		
		public enum GuestSettingState
		{
			Cute,
			Cool,
			Passion,
			All,
		}

		#region properties
		[SerializeField]
		private StageButton2D _buttonGuestSetting = null;
		[SerializeField]
		private UILabel _labelSubTitle = null;
		[SerializeField]
		private UILabel _labelIdolName = null;
		//カードのステータスを格納
		[SerializeField]
		private UILabel[] _labelStatus = new UILabel[4];
		//カードのポテンシャルを格納
		[SerializeField]
		private UILabel[] _labelPotential = new UILabel[4];
		//中央ポイントを格納
		[SerializeField]
		private GameObject[] _pointCardIcon = new GameObject[4];
		[SerializeField]
		private UILabel _labelCenterEffect = null;
		[SerializeField]
		private UILabel _labelGuestIdol = null;
		//属性を表示するためのアローを格納
		[SerializeField]
		private GameObject[] _arrowAttribute = new GameObject[4];
		[SerializeField]
		private UISprite _spriteIconAttribute = null;
		[SerializeField]
		private UISprite _spriteIconRarity = null;

		//属性別プロフィール
		[SerializeField]
		private GameObject _prefabProfieGuestCardIcon = null;

		//初期化時の有効無効の状態を格納
		private bool _isFinishViewInit = false;

		// アイドル切り替えで用いるサポーターを表示する状態
		private GameDefine.eAttributeType _state = GameDefine.eAttributeType.Cute;

		//属性別プロフィールインスタンス
		private ProfileGuestCardIcon[] _guestCardIcon = new ProfileGuestCardIcon[4];

		#endregion
		#region properties getter
		public ProfileGuestSettingData		guestSettingData		{ get { return this._guestSettingData; } }
		#endregion


		#region private field
		private ProfileGuestSettingData _guestSettingData = null;
		#endregion

		#region public field
		public	Action		callbackPushGuestSettingButton
		{
			set { this._callbackPushGuestSettingButton = value; }
		}
		#endregion

		#region private field
		private MemberCardDownloadManager _memberCardDownloadManager = null;
		private ProfilePopupManager _popupManager = null;
		private Profile _profileTop = null;
		private Action _callbackPushGuestSettingButton = null;
		#endregion


		#region method
		public void Init(bool isMyself, MemberCardDownloadManager dManager, ProfilePopupManager pManager, Profile profile)
		{
			MasterDataManager md = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._labelSubTitle.text = md.GetStaticText(SUBTITLE);
			NGUISurpport.SetTextFormat(this._labelGuestIdol, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
			this._labelGuestIdol.text = md.GetStaticText(GUEST_IDOL);
			NGUISurpport.SetTextFormat(this._labelGuestIdol, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			
			this._memberCardDownloadManager = dManager;
			this._popupManager = pManager;
			this._profileTop = profile;
			// Init must run before ViewInit, because ViewInit and the label setters read
			// _guestSettingData.
			this._guestSettingData = new ProfileGuestSettingData(isMyself);
		}

		public void ViewInit()
		{
			if (this._isFinishViewInit == true)
			{
				return;
			}
			this._isFinishViewInit = true;

			GameObject iconObj;
			GameDefine.eAttributeType attribute;
			// Loop index i maps to attribute value i + 1, so i = 0 gives 1 and i = 3 gives 4. This
			// matches the attribute-minus-one indexing used in SetGuestCardIcon.
			for (int i = 0; i < 4; i++)
			{
				iconObj = GameObject.Instantiate(this._prefabProfieGuestCardIcon);
				this._guestCardIcon[i] = iconObj.GetComponent<ProfileGuestCardIcon>();

				this._guestCardIcon[i].gameObject.transform.parent = this._pointCardIcon[i].transform;
				this._guestCardIcon[i].gameObject.transform.localScale = Vector3.one;
				this._guestCardIcon[i].gameObject.transform.localPosition = Vector3.zero;
				
				attribute = (GameDefine.eAttributeType) (i + 1);
				this._guestCardIcon[i].Init(attribute, this.OnPushIdolIcon, SetDetailPopup);
			}

			// SetAttributeArrow is not called here, so the arrows keep their scene state until the
			// first ChangeIdolInfo.
			this.SetGuestCardIconAll();
			this._state = GameDefine.eAttributeType.Cute;
			SetGuestData(this._state);
		}

		public void	SetActive( bool isTrue )
		{
			this.gameObject.SetActive( isTrue );
		}

		public void SetActiveGuestSettingButton(bool isActive)
		{
			this._buttonGuestSetting.gameObject.SetActive(isActive);
		}


		#region UIButton Callback 
		//属性アイコンが押された時
		public void OnPushIdolIcon(GameDefine.eAttributeType type)
		{
			// The sound plays even when the tapped icon is already selected; the method then
			// returns with nothing redrawn.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);

			if(this._state == type) {
				return;
			}
			this._state = type;

			ChangeIdolInfo();
		}

		//変更
		public void ChangeIdolInfo(bool isIconChange = false)
		{
			SetGuestData(this._state);
			SetAttributeArrow(this._state);
			if (isIconChange) {
				SetGuestCardIcon(this._state);
			}
		}

		//ゲスト設定
		public void OnPushGuestSetting()
		{
			// With no callback set, changeType is also left unchanged.
			if(this._callbackPushGuestSettingButton == null) {
				return;
			}
			this._callbackPushGuestSettingButton();

			//変更属性を替える
			switch (this._state)
			{
				case GameDefine.eAttributeType.Cute:
					this._guestSettingData.changeType = ProfileGuestSettingData.eChangeType.GuestCute;
					break;
				case GameDefine.eAttributeType.Cool:
					this._guestSettingData.changeType = ProfileGuestSettingData.eChangeType.GuestCool;
					break;
				case GameDefine.eAttributeType.Passion:
					this._guestSettingData.changeType = ProfileGuestSettingData.eChangeType.GuestPassion;
					break;
				case GameDefine.eAttributeType.All:
					this._guestSettingData.changeType = ProfileGuestSettingData.eChangeType.GuestAll;
					break;
				default:
					break;
			}

		}
		#endregion


		//カードアイコン全体の処理
		private void SetGuestCardIconAll()
		{
			// Covers attribute values 1 to 4 inclusive, one per icon.
			for(int i = 1 ; i < 5 ; i++)
			{
				SetGuestCardIcon((GameDefine.eAttributeType)i);
			}
		}

		//カードアイコン単体の処理
		private void SetGuestCardIcon(GameDefine.eAttributeType attribute)
		{
			WorkCardData.CardData cardData = this._guestSettingData.GetSupportIdolWorkCardData(attribute);
			this._guestCardIcon[(int)attribute-1].SetGuestCardIconData(cardData);
		}

		//ゲストのデータを設定
		private void SetGuestData(GameDefine.eAttributeType attribute)
		{

			this._labelIdolName.text = this._guestSettingData.GetSupportIdolName(attribute);

			//ステータスをセット
			for(int i = 0 ; i < 4 ; i++)
			{
				// Indexes 0–3 are cast to eCardParam, so _labelStatus[i] shows parameter i of the
				// selected support card.
				this._labelStatus[i].text = this._guestSettingData.GetSupportIdolStatus(attribute, (GameDefine.eCardParam)i).ToString();
			}

			//ポテンシャルをセット
			int potntialValue = 0;
			for (int i = 0; i < 4; i++)
			{
				potntialValue = this._guestSettingData.GetSupportIdolPotential(attribute, (GameDefine.ePotentialType)i);
				// A potential of 0 hides the label instead of showing "0". The data class also
				// returns 0 when character data is missing.
				if (potntialValue == 0) {
					this._labelPotential[i].gameObject.SetActive(false);
				} else {
					this._labelPotential[i].text = potntialValue.ToString();
					this._labelPotential[i].gameObject.SetActive(true);
				}
			}

			//センターエフェクトの設定
			this._labelCenterEffect.text = TEXT_CENTER_EFFECT_MARGIN + this._guestSettingData.GetSupportIdolCenterEffect(attribute);

			//属性ICONの設定
			this._spriteIconAttribute.spriteName = string.Format(ATTRIBUTE_ICON, this._guestSettingData.GetSupportIdolAttribute(attribute));

			//レアリティの設定
			this._spriteIconRarity.spriteName = string.Format(RARITY_ICON, this._guestSettingData.GetSupportIdolRarity(attribute));

		}

		//属性の矢印アイコンの設定
		private void SetAttributeArrow(GameDefine.eAttributeType attribute)
		{
			//最初に全部をOFFにする
			for (int i = 0; i < 4; i++)
			{
				this._arrowAttribute[i].SetActive(false);
			}

			//属性番目のアイコンをOnにする
			this._arrowAttribute[(int)attribute-1].SetActive(true);
		}

		//詳細情報ポップアップの処理
		// IdolDetailPopup[IdolDetail/idol_detail_root_panel[Popup root]/IdolDetailPopup]
		private void SetDetailPopup(GameDefine.eAttributeType type)
		{
			// The long-tap path chains three asynchronous steps. First it loads the card texture
			// (second argument 2), then loads it again (second argument 4), then downloads voice
			// data. Only after all three does it configure and open the detail popup.
			WorkCardData.CardData cardData = this._guestSettingData.GetSupportIdolWorkCardData(type);

			this._memberCardDownloadManager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), () =>
			{
				// ボイスがないカードでもBGローディングしている状態がちらつくため合わせて修正
				this._memberCardDownloadManager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), () =>
				{
					this._memberCardDownloadManager.DownloadVoiceData((int)cardData.GetCardId(), () =>
					{

					// ポップアップの設定を行う
					if (this._popupManager.idleDetailPopup == null)
					{
						// The detail popup is created once and reused. Its after-opening callback
						// is registered only at creation, whereas the closing and before-opening
						// callbacks are replaced on every call so they use the current cardData.
						this._popupManager.CreatePopupIdleDetail(new EventDelegate(() => { this._popupManager.ClosePopup(); }), this._memberCardDownloadManager);
						this._popupManager.popupIdolDetail.SetCallbackFuncAfterOpningPopup(() => this._popupManager.idleDetailPopup.VisibleRightPanel(true));
					}

					// ポップアップと一緒に閉じる処理
					this._popupManager.popupIdolDetail.SetCallbackFuncAfterClosingPopup(() =>
					{
						// Voice is stopped on close only if the popup reports it played voice.
						if (this._popupManager.idleDetailPopup.playVoiceFlag)
						{
							// サムネイルから音声再生されたら音声を停止する
							SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
						}
					});

					this._popupManager.popupIdolDetail.SetCallbackFuncBeforeOpningPopup(() =>
					{
						// 自分のプロフィールならわかる情報を合わせて表示する
						if (SingletonMonoBehaviour<TempData>.instance.profileTemp.IsMyself())
						{
							// On the player's own profile, the final SetCardData argument is true
							// and a protect callback is attached when a member-edit screen exists.
							// Friend profiles pass false and get no protect callback.
							this._popupManager.idleDetailPopup.SetCardData(cardData, null, null, true, true);
							if (this._profileTop.guestSettingMemberEdit != null)
							{
								this._popupManager.idleDetailPopup.CallbackProtect = this._profileTop.guestSettingMemberEdit.OnClickIdolDetailCardProtectButton;
							}
						}
						else
						{
							this._popupManager.idleDetailPopup.SetCardData(cardData, null, null, true, false);
						}
					});
					this._popupManager.Open(FriendListPopupManager.ePopupType.IDLE_DETAIL_PROFILE);
				});
				}
					, 4);
			}
				, 2);
		}

		#endregion
	}
}
