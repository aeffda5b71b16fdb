/*
 * Drives the popup that confirms giving a present item to an idol card. SetPopupData stores the
 * card serial and item id, resets the count to 1, and fills the bonus frames, stock, item name and
 * both images. UseNumUpdate then recomputes everything that depends on the count: the affection
 * preview, explanation, skip checkbox, warning layout and plus/minus states. The plus and minus
 * handlers change _useNum and rerun UseNumUpdate, which re-reads card, item and present data from
 * the manager singletons each time. Callers read the chosen count through useNum, and
 * UnloadIdolIcon releases the card download that SetIdolIcon queued.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupGivePresentConfirm : MonoBehaviour
	{
		#region const
		/// <summary>
		/// The card id is zero-padded to five digits in both places, so card 123 resolves to
		/// Card/00123/card/card_00123_s.
		/// </summary>
		private const string IDOL_ICON_PATH = "Card/{0:00000}/card/card_{0:00000}_s";
		private const string CHECK_BUTTON_ON_SPRITE = "button_check_on";
		private const string CHECK_BUTTON_ON_BLACK_SPRITE = "button_check_on_black";
		private const string CHECK_BUTTON_OFF_SPRITE = "button_check_off";
		private const string CHECK_BUTTON_OFF_BLACK_SPRITE = "button_check_off_black";
		/// <summary>
		/// Filled with the bonus attribute value plus one, padded to two digits; the birthday frame
		/// uses its own fixed name.
		/// </summary>
		private const string TYPE_BONUS_SPRITE = "frame_room_{0:00}";
		private const string BIRTHDAY_BONUS_SPRITE = "frame_room_06";
		/// <summary>
		/// Returned by GetPopupHeight; the warning layout is 30 units taller to fit the warning
		/// line.
		/// </summary>
		private const float POPUP_HEIGHT_NORMAL = 580f;
		private const float POPUP_HEIGHT_WARNING = 610f;
		private const float DEFAULT_TITLE_POS_Y = 0f;
		private const float DEFAULT_CENTER_POS_Y = 0f;
		/// <summary>
		/// Offsets used by AdjustLayout when the warning shows, raising the title and center blocks
		/// by 15 from their default of 0.
		/// </summary>
		private const float ADJUST_TITLE_POS_Y = 15f;
		private const float ADJUST_CENTER_POS_Y = 15f;
		#endregion
		#region serialize
		[SerializeField]
		private UILabel _title;
		[SerializeField]
		private UILabel _itemName;
		[SerializeField]
		private UILabel _itemPossessionNum;
		[SerializeField]
		private UILabel _explain;
		[SerializeField]
		private UILabel _loveText;
		[SerializeField]
		private UILabel _beforeLoveText;
		[SerializeField]
		private UILabel _afterLoveText;
		[SerializeField]
		private UILabel _possessionNumText;
		[SerializeField]
		private UITexture _thumbnail;
		[SerializeField]
		private UITexture _idolIcon;
		[SerializeField]
		private UISprite _typeBonus;
		[SerializeField]
		private UISprite _BirthdayBonus;
		[SerializeField]
		private UILabel _skipText;
		[SerializeField]
		private StageButton2D _skipButton;
		[SerializeField]
		private GameObject _titleObj;
		[SerializeField]
		private GameObject _centerObj;
		[SerializeField]
		private GameObject _warningObj;
		[SerializeField]
		private UILabel _warningLabel;
		[SerializeField]
		private StageButton2D _buttonMinus;
		[SerializeField]
		private StageButton2D _buttonPlus;
		[SerializeField]
		private UILabel _useNumText;
		#endregion
		#region member
		/// <summary>
		/// Checkbox state for shortening the heart animation; SetPopupData resets it to off and
		/// OnTouchSkipButton mirrors it into RoomController.
		/// </summary>
		private bool _isSkipAnime = false;
		private int _idoleSerialID;
		private int _useItemID;
		/// <summary>
		/// Stock of the selected item, read when the popup is filled; it caps _useNum and decides
		/// whether the plus and minus buttons appear.
		/// </summary>
		private int _possessionNumber;
		/// <summary>
		/// Number of items to give; the click handlers keep it between 1 and _possessionNumber.
		/// </summary>
		private int _useNum = 1;
		public int useNum { get { return _useNum; } }
		#endregion

		/// <summary>
		/// Sets the fixed label texts; SetPopupData never writes these labels, so they keep what
		/// Init wrote.
		/// </summary>
		public void Init()
		{
			var masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			_title.text = masterData.GetStaticText(StaticText.TextId.Room0121);
			_loveText.text = masterData.GetStaticText(StaticText.TextId.Room0122);
			_possessionNumText.text = masterData.GetStaticText(StaticText.TextId.Room0123);
			_explain.pivot = UIWidget.Pivot.Center;
			_skipText.text = masterData.GetStaticText(StaticText.TextId.Room0126);
			_warningLabel.text = masterData.GetStaticText(StaticText.TextId.Room0128);
		}

		/// <summary>
		/// Both ids must resolve, because the item is read by dictionary index and the card and
		/// master entries are dereferenced without checks.
		/// </summary>
		public void SetPopupData(int serialId, int itemId)
		{
			_isSkipAnime = false;
			_skipButton.normalSprite = CHECK_BUTTON_OFF_SPRITE;
			_skipButton.pressedSprite = CHECK_BUTTON_OFF_BLACK_SPRITE;
			// Deactivating and reactivating the button right after the off sprites are assigned
			// reruns its disable and enable handling, so it is drawn with the reset sprites.
			_skipButton.gameObject.SetActive(false);
			_skipButton.gameObject.SetActive(true);
			_idoleSerialID = serialId;
			_useItemID = itemId;

			var workData = SingletonMonoBehaviour<WorkDataManager>.instance;
			var cardData = workData.cardData.GetCardDataWithSerial(_idoleSerialID);
			var itemData = workData.itemData.dictionary[_useItemID];
			var masterGivePresent = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemGivePresent.Get(_useItemID);
			_possessionNumber = (int)itemData.num;
			// Every opening starts from a single item, whatever count was left from the previous
			// use.
			_useNum = 1;

			//属性補正の設定
			SetTypeBonus((int)cardData.GetAttribute(), (int)masterGivePresent.typeEffect);
			//誕生日補正の設定
			SetBirthdayBonus(cardData.IsBirthDay());
			//アイテムの所持数の設定
			SetPossessionNum(_possessionNumber, (int)itemData.GetLimitNum());					// 所持数
			//アイコンの設定
			SetThumbnailForIdolGift(_useItemID);												// 選択中のアイテムの画像
			//アイドルアイコンの設定
			SetIdolIcon((int)cardData.GetCardId());
			//アイテム名の設定
			_itemName.text = itemData.GetName();

			// Plus and minus are hidden when fewer than two items are held, or when one item
			// already reaches the cap: love 95, gain 10 and cap 100 give 105, so no higher count
			// is offered.
			var isVisiblePossessionButton = true;
			//プレゼントを減らせるか
			if(_possessionNumber < 2) isVisiblePossessionButton = false;
			// 好感度が最大になるか
			else
			{
				var maxLove = (int)cardData.GetLoveMax();
				var newLove = (int)cardData.love + masterGivePresent.GetCharaAddLove((int)cardData.GetCharaId()) * 1;
				if(maxLove <= newLove) isVisiblePossessionButton = false;
			}
			_buttonMinus.gameObject.SetActive(isVisiblePossessionButton);
			_buttonPlus.gameObject.SetActive(isVisiblePossessionButton);
			
			// Runs once here so the preview, explanation and buttons match the count of 1.
			UseNumUpdate();
		}

		/// <summary>
		/// Receives whether the card is already at the cap; if so, the title and center blocks move
		/// up and the warning is shown.
		/// </summary>
		private void AdjustLayout(bool isMaxLove){
			if(isMaxLove){
				Vector3 v = Vector3.zero;
				v.y = ADJUST_TITLE_POS_Y;
				_titleObj.transform.localPosition = v;
				v.y = ADJUST_CENTER_POS_Y;
				_centerObj.transform.localPosition = v;
				_warningObj.SetActive(true);
			}else{
				Vector3 v = Vector3.zero;
				v.y = DEFAULT_TITLE_POS_Y;
				_titleObj.transform.localPosition = v;
				v.y = DEFAULT_CENTER_POS_Y;
				_centerObj.transform.localPosition = v;
				_warningObj.SetActive(false);
			}
		}

		//スキップボタンの有効/無効
		private void SetSkipObject(bool isAnime)
		{
			// Enabled only when the chosen count would play a heart animation; when disabled, the
			// button is greyed but _isSkipAnime keeps its value.
			if(isAnime)	{
				_skipButton.isEnabled = true;	//スキップボタン
				_skipButton.SetChildrenColors(Color.white);
			}else {
				_skipButton.isEnabled = false;	//スキップボタン
				_skipButton.SetChildrenColors(Color.gray);
			}
		}

		//属性ボーナスを表示するか
		private void SetTypeBonus(int idolType, int bonusType)
		{
			// The frame shows when the bonus attribute equals the card's or is All; a bonus value
			// outside the four cases falls to the hidden default. A bonus value of 2 gives
			// frame_room_03.
			if(idolType == bonusType || bonusType == (int)GameDefine.eAttributeType.All) {
				switch((GameDefine.eAttributeType)bonusType) {
				case GameDefine.eAttributeType.Cute:
				case GameDefine.eAttributeType.Cool:
				case GameDefine.eAttributeType.Passion:
				case GameDefine.eAttributeType.All:
					NGUISurpport.ChangeSprite(_typeBonus, string.Format(TYPE_BONUS_SPRITE, bonusType + 1), true);
					break;
				default:
					NGUISurpport.ChangeSprite(_typeBonus, "None", false);
					break;
				}
			}else {
				NGUISurpport.ChangeSprite(_typeBonus, "None", false);
			}
		}

		//誕生日ボーナスを表示するか
		private void SetBirthdayBonus(bool isBirthday)
		{
			if(isBirthday) {
				NGUISurpport.ChangeSprite(_BirthdayBonus, BIRTHDAY_BONUS_SPRITE, true);
			}else {
				NGUISurpport.ChangeSprite(_BirthdayBonus, "None", false);
			}
		}

		// アイテムのサムネイル
		private void SetThumbnailForIdolGift(int itemId)
		{
			var managerInstance = StageRoomLoadManager.GetInstance();
			var resourceLoader = RoomSingleton<StageRoomLoadObjectItemManager>.instance.AddItem(_thumbnail, itemId);
			if(resourceLoader != null)
			{
				managerInstance.Load(resourceLoader, StageRoomLoadManager.eRunPriority.Normal);
			}
		}

		// アイドルのアイコン
		private void SetIdolIcon(int cardId)
		{
			var roomResourceDownloadMgr = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;
			// The icon is built only in the LoadExec callback, after the download; its size is
			// snapped through calcTextureSize from the texture's own dimensions.
			roomResourceDownloadMgr.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD, cardId, -1);
			roomResourceDownloadMgr.LoadExec(() => {
				var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(IDOL_ICON_PATH, cardId), true);
				_idolIcon.mainTexture = texture;
				_idolIcon.MakePixelPerfect();
				_idolIcon.width = ResourcesManager.calcTextureSize(texture.width);
				_idolIcon.height = ResourcesManager.calcTextureSize(texture.height);
			});
		}

		/// <summary>
		/// Counterpart of SetIdolIcon: clears the texture, removes the same CARD entry, keyed by
		/// the card id found from the serial, and runs the unload.
		/// </summary>
		public void UnloadIdolIcon(int serialId)
		{
			_idolIcon.mainTexture = null;

			var cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
			var roomResourceDownloadMgr = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;
			roomResourceDownloadMgr.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD, (int)cardData.GetCardId(), -1);
			roomResourceDownloadMgr.UnLoadExec();
		}

		//アイテムの所持数を表示
		private void SetPossessionNum(int nowPossession, int limitNum)
		{
			// Common0080 gets the current stock as its first argument and the item's limit as its
			// second.
			_itemPossessionNum.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), nowPossession, limitNum);
		}

		//好感度を設定
		private void SetLove(int beforeLove, int afterLove, int maxLove)
		{
			// Before shows the max text only at exactly the cap, while after switches to it at or
			// above the cap, so an overshoot such as 105 against 100 never appears as a number.
			_beforeLoveText.text = beforeLove.ToString();
			if(beforeLove == maxLove) {
				_beforeLoveText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0124);
			}

			if(afterLove >= maxLove){
				_afterLoveText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0124);
			}
			else {
				_afterLoveText.text = afterLove.ToString();
			}
		}

		//説明文を設定
		private void SetExplain(string itemName, string charaName)
		{
			// Rebuilt on every count change because the text embeds _useNum between the item and
			// character names.
			_explain.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0125), itemName, _useNum.ToString(), charaName);
		}

		/// <summary>
		/// タッチ時間短縮チェックボックス
		/// </summary>
		public void OnTouchSkipButton()
		{
			// Each touch flips the flag and swaps both the normal and pressed sprites to the
			// matching on or off pair.
			_isSkipAnime = !_isSkipAnime;

			if(_isSkipAnime) {
				_skipButton.normalSprite = CHECK_BUTTON_ON_SPRITE;
				_skipButton.pressedSprite = CHECK_BUTTON_ON_BLACK_SPRITE;
			}else {
				_skipButton.normalSprite = CHECK_BUTTON_OFF_SPRITE;
				_skipButton.pressedSprite = CHECK_BUTTON_OFF_BLACK_SPRITE;
			}
			_skipButton.gameObject.SetActive(false);
			_skipButton.gameObject.SetActive(true);

			//アニメーション中は常時スキップフラグを変更
			var _roomController = RoomController.instance;
			// With no RoomController only the local flag changes; otherwise the controller gets
			// the flag at once, so the choice also applies while an animation runs.
			if(_roomController != null) {
				_roomController.isGivePrsentAnimeSkip = _isSkipAnime;
			}
		}

		// ポップアップの高さを取得
		public float GetPopupHeight(bool isWarning)
		{
			if(isWarning){
				return POPUP_HEIGHT_WARNING;
			}else{
				return POPUP_HEIGHT_NORMAL;
			}
		}

		// 好感度が限界値か
		public bool IsIdolLoveMax(int serialId)
		{
			var cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
			// The test is exact equality, so only a card sitting precisely at the cap counts as
			// maxed.
			return cardData.love == cardData.GetLoveMax();
		}

		/// <summary>
		/// Previews the current count: after-love is love plus the per-character gain times
		/// _useNum, so love 60, gain 10 and count 3 give 90.
		/// </summary>
		private void UseNumUpdate()
		{
			var workData = SingletonMonoBehaviour<WorkDataManager>.instance;
			var cardData = workData.cardData.GetCardDataWithSerial(_idoleSerialID);
			var itemData = workData.itemData.dictionary[_useItemID];
			var masterGivePresent = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemGivePresent.Get(_useItemID);

			//増加後好感度を計算
			var afterLove = (int)cardData.love + masterGivePresent.GetCharaAddLove((int)cardData.GetCharaId()) * _useNum;
			var maxLove = (int)cardData.GetLoveMax();
			//好感度を設定
			SetLove((int)cardData.love, afterLove, maxLove);
			//説明文を設定
			SetExplain(itemData.GetName(), cardData.GetName());
			// ハートアニメの有無を取得
			var anime = RoomGiveHeartAnimeManager.CheckGiveHeartAnimeWithUseNum(cardData, _useItemID, _useNum);
			//スキップの有効/無効
			SetSkipObject(anime != RoomGiveHeartAnimeManager.AnimeType.NONE);
			// 警告文の有無
			AdjustLayout(IsIdolLoveMax(_idoleSerialID));
			//＋/−ボタンのアクティブ
			if (1 < _possessionNumber) {
				// Plus stays on while the count is below the stock and the preview is under the
				// cap; once afterLove reaches maxLove the bound becomes _useNum itself and the
				// test fails. With stock 5, love 80, gain 10 and cap 100, count 1 previews 90 and
				// keeps plus on, while count 2 previews 100 and turns it off.
				_buttonPlus.isEnabled = ((_useNum < (afterLove < maxLove ? _possessionNumber : _useNum)) ? true : false);
				_buttonMinus.isEnabled = ((1 < _useNum) ? true : false);
			}
			//個数
			_useNumText.text = _useNum.ToString();
		}

		// 使用数を増やす
		public void OnClickPlusButton()
		{
			// Only the stock is checked here; the affection cap is held back only by the plus
			// button's enabled state from UseNumUpdate.
			if (_useNum < _possessionNumber) {
				_useNum += 1;
				UseNumUpdate();
			}
		}
		// 使用数を減らす
		public void OnClickMinusButton()
		{
			// The count never drops below one.
			if (1 < _useNum) {
				_useNum -= 1;
				UseNumUpdate();
			}
		}
	}
}
