/*
 * Drives one row of an event exchange list: it shows the reward offered for a cost item, lets the
 * player pick how many to trade, and reports the choice to its owner through delegates. Init must
 * run once first, because it stores the owning EventTradeList and creates the card icon that
 * SetDataTradeData and SetTradeInfo use later. SetDataTradeData then fills the row from master and
 * user data, and it can be called again when the row is reused. The plus, minus and text-box
 * handlers all route through AddExchange or DecreaseExchange, which keep _exchangeNum,
 * _useMedalCount and the button states consistent and raise CallbackPlusMinusScript.
 * OnPushExchange only reports the row index, the count and the discount flag, so the trade itself
 * happens in the receiver.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	///		交換所のプレートスクリプト
	/// </summary>
	public class EventTradePlate : MonoBehaviour {

		/// <summary>
		/// Receives the row index, the chosen count and whether the discounted price applied, as
		/// passed by OnPushExchange.
		/// </summary>
		public delegate void CallbackTradeItem(int index, int num, bool flag);
		/// <summary>
		/// Receives the row index and the new count after every change made through AddExchange or
		/// DecreaseExchange.
		/// </summary>
		public delegate void CallbackPlusMinus(int index, int count);
		/// <summary>
		/// Receives the row index, the largest count CalcExchangeCanCount allows, and this plate so
		/// the receiver can call CallbackSelectedNum back.
		/// </summary>
		public delegate void CallbackTextBoxFunc(int itemId, int num, EventTradePlate tradePlate);

		/// <summary>交換ボタン押下時にループで処理を実行させるためのコールバック.</summary>
		public CallbackTradeItem CallbackTradeItemScript;
		/// <summary>＋ー時にループで処理を実行させるためのコールバック.</summary>
		public CallbackPlusMinus CallbackPlusMinusScript;
		/// <summary>個数入力テキストボックス押下.</summary>
		public CallbackTextBoxFunc CallbackClickTextBox;

		/// <summary>報酬アイテムアセット指定パス</summary>
		private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
		/// <summary>ルームアイテムアセット指定パス</summary>
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";
		/// <summary>マニーのアイコンスプライトパス</summary>
		private const string MONEY_ICON_S_PATH = "Item/item_90001_s";
		/// <summary>ジュエルのアイコンスプライトパス</summary>
		private const string JEWEL_ICON_S_PATH = "Item/item_90021_s";
		/// <summary>仲間ポイントのアイコンスプライトパス</summary>
		private const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";
		/// <summary>報酬カードのアセット指定パス</summary>
		private const string CARD_S_ASSET_PATH = "Card/{0:D6}/card/card_{0:D6}_s";
		/// <summary>レアリティアイコンのスプライトパス</summary>
		private const string RARITY_ICON = "icon_rarity_{0:00}";
		/// <summary>属性アイコンのスプライトパス</summary>
		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";

		/// <summary>カード対象レンジのStringIndex</summary>
		protected const int STRING_INDEX_RANKRANGE = 35;
		/// <summary>MasterStringテーブルのみのStringIndex アイテムの文字列追加表示</summary>
		private const int MASTER_STRING_INDEX_STAR_RANK_STR = 70;
		/// <summary>MasterStringテーブルのみのStringIndex アイテムの文字列追加表示</summary>
		private const int MASTER_STRING_INDEX_ITEM_STR = 71;

		/// <summary>消費数量のテキストのstaticIndex</summary>
		private const int STRING_INDEX_COST_NUM = 4;

		/// <summary>「初めて XX XXできます」</summary>
		private const int STRING_INDEX_FIRST = 5;
		/// <summary>「残り XX XXできます」</summary>
		private const int STRING_INDEX_REST_ITEM = 8;
		/// <summary>「あと X回 XXできます」</summary>
		private const int STRING_INDEX_REST_IDOL = 9;
		/// <summary>交換ボタンラベルテキストのアイテムStaticIndex</summary>
		private const int STRING_INDEX_CHANGE_ITEM = 10;
		/// <summary>交換ボタンラベルテキストのカードStaticIndex</summary>
		private const int STRING_INDEX_CHANGE_IDOL = 11;
		/// <summary>割引、消費アイテムテキストのStaticIndex</summary>
		private const int STRING_INDEX_COST_NUM_COLOR = 25;

		/// <summary>交換制限テキスト「全て交換済み」</summary>
		private const int STRING_INDEX_ALREADY_ITEM = 29;
		/// <summary>交換制限テキスト「XX全て交換済み」</summary>
		private const int STRING_INDEX_ALREADY_IDOL = 30;
		/// <summary>交換制限テキスト「交換回数無制限」</summary>
		private const int STRING_INDEX_NO_LIMIT_ITEM = 31;
		/// <summary>交換制限テキスト「XX交換可能」</summary>
		private const int STRING_INDEX_NO_LIMIT_IDOL = 32;
		/// <summary>キャラバン　交換アイテムのアトラススプライトID</summary>
		private const string ATLAS_STRING_CARAVAN_MONEY_SPRITE = "ev_200_text_plate_002";

		/// <summary>+ラベルのスプライトオブジェクト</summary>
		[SerializeField] private GameObject _pointLabelParent;
		[SerializeField] private GameObject _itemObject;
		[SerializeField] private GameObject _charaObject;
		[SerializeField] private UISprite _pointFrameSprite;
		[SerializeField] private UISprite _pointLabelSprite;
		[SerializeField] private UILabel _pointLabel;
		[SerializeField] private UILabel _discountPointLabel;
		[SerializeField] private GameObject _arrowSpriteObject;
		[SerializeField] private UILabel _discountLabel;
		[SerializeField] private UISprite _attributeSprite;
		[SerializeField] private UISprite _rankSprite;
		[SerializeField] private UISprite _starRankSprite;
		[SerializeField] private UILabel _starRankLabel;
		[SerializeField] private UITexture _thumbIcon;
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _itemNameLabel;
		[SerializeField] private GameObject _prefabCardIcon;
		[SerializeField] protected UISprite _cautionSprite;
		[SerializeField] private UILabel _cautionLabel;
		[SerializeField] private UILabel _countLabel;
		[SerializeField] private StageButton2D _plusButton;
		[SerializeField] private UILabel _plusButtonLabel;
		[SerializeField] private StageButton2D _minusButton;
		[SerializeField] private StageButton2D _changeButton;
		[SerializeField] protected UILabel _changeButtonLabel;
		/// <summary>
		/// Created in Init as a child of _thumbIcon; it is null until Init runs, and SetTradeInfo
		/// uses it for every reward type.
		/// </summary>
		private CardIcon _cardIcon;
		[SerializeField] private UISprite _mainFrameSprite;
		[SerializeField] private GameObject _textBox;

		// Uiコール用情報
		private EventTradeList _eventTradeList;
		/// <summary>
		/// Row position, used in every callback and as the card icon serialId so icon presses can
		/// be mapped back to this row.
		/// </summary>
		private int _index = 0;
		/// <summary>
		/// Count currently selected; SetDataTradeData seeds it from its count argument and the
		/// handlers keep it between 0 and LIMIT_NUM_PER_EXCHANGE.
		/// </summary>
		private int _exchangeNum = 0;
		/// <summary>
		/// Total cost of the current selection, recomputed whenever the count changes.
		/// </summary>
		private int _useMedalCount = 0; // 消費メダル
		/// <summary>
		/// Amount of the cost item the user holds, read in SetDataTradeData; 0 when the user has
		/// none.
		/// </summary>
		private int _itemCount = 0;
		private MasterEventExchangeData.EventExchangeData _exchangeData;
		/// <summary>
		/// Null when the user has never traded in this exchange group, which every check treats as
		/// zero trades so far.
		/// </summary>
		private WorkEventExchangeData.ExchangeUserData _exchangeUserData;
		/// <summary>
		/// Set only in SetDataTradeData, when a discount threshold exists and the user has not yet
		/// reached it.
		/// </summary>
		private bool _discountFlag = false; // 割引フラグ
		/// <summary>
		/// Updated only when the master item table has the reward id, so otherwise it keeps the
		/// value from an earlier row.
		/// </summary>
		private MasterItemData.ItemData _itemData = null;
		/// <summary>
		/// Chosen in SetTradeInfo and read by CallBackOnPressIcon to decide where an icon press is
		/// forwarded.
		/// </summary>
		private GameDefine.eRewardType _rewardType;
		private WorkEventData.EventType _eventType;

		/// <summary>個数入力テキストボックスへのスクリプト.</summary>
		private TradeTextBox _textBoxScript;

		/// <summary>＋ラベル位置補正する間隔のサイズ</summary>
		private const float ARROW_WIDTH = 32f;

		/// <summary>１回に交換できる最大個数</summary>
		private const int LIMIT_NUM_PER_EXCHANGE = 20;

		/// <summary>
		///		交換所の情報を表示
		/// </summary>
		public void Init(EventTradeList eventTradeList, WorkEventData.EventType eventType) {
			// These must be set before SetDataTradeData, because SetTradeInfo loads textures
			// through _eventTradeList.
			_eventTradeList = eventTradeList;
			_eventType = eventType;
			// カードアイコンセットアップ
			var cardIconObject = NGUITools.AddChild(_thumbIcon.gameObject, _prefabCardIcon);
			// Presses on the new icon come back to CallBackOnPressIcon, which uses the serialId
			// that SetTradeInfo assigns.
			_cardIcon = cardIconObject.GetComponent<CardIcon>();
			_cardIcon.CallbackOnPress = CallBackOnPressIcon;
			_cardIcon.SetActiveAll(false);

			// 割引固定テキスト反映
			_discountLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_FIRST);

			var changeButtonFontColor = TextDefine.eFontColor.White;

			// テキストフォーマットを適用
			NGUISurpport.SetTextFormat(_changeButtonLabel, TextDefine.eFontSize.Size_28, changeButtonFontColor, TextDefine.eTextType.Pink_Button);

			var plusMinusFontColor = TextDefine.eFontColor.White;

			// テキストフォーマットを適用
			NGUISurpport.SetTextFormat(_plusButtonLabel, TextDefine.eFontSize.Size_20, plusMinusFontColor, TextDefine.eTextType.Pink_Button);

			// 交換ボタンが押下できないように変更
			// 消費アイテムが足りないので交換できないから
			_changeButton.isEnabled = false;

			// 個数入力テキストボックス
			_textBoxScript = _textBox.GetComponent<TradeTextBox>();
			// Clicking the count box ends up in CallbackTextBox, which works out the allowed
			// maximum before notifying the owner.
			_textBoxScript.CallbackClick = this.CallbackTextBox;

			// キャラバンの場合は、Pointスプライトを上書きする
			UIAtlas uiAtlas = null;
			// For the caravan event the point sprite is swapped; if the atlas cannot be loaded,
			// the default sprite stays.
			if (_eventType == WorkEventData.EventType.Caravan)
			{
				// キャラバンで使用するアトラスを取得する
				uiAtlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Caravan/CaravanCommon");
				if (uiAtlas != null)
				{
					_pointLabelSprite.atlas = uiAtlas;
					_pointLabelSprite.spriteName = ATLAS_STRING_CARAVAN_MONEY_SPRITE;
				}
			}

		}

		/// <summary>
		///		交換所の情報を表示
		/// </summary>
		public void SetDataTradeData(int index, MasterEventExchangeData.EventExchangeData exchangeData, int eventPoint, int count) {
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// Every control is reset here, because a reused row may still carry the disabled
			// buttons or the gray tint that SetTradeInfo applied for an earlier entry.
			_index = index;
			_exchangeData = exchangeData;
			MasterString masterString = masterDataManager.masterString;
			_plusButton.isEnabled = true;
			_minusButton.isEnabled = false;
			_changeButton.isEnabled = false;
			_discountFlag = false;
			this._mainFrameSprite.color = Color.white;
			this._thumbIcon.color = Color.white;
			this._attributeSprite.color = Color.white;
			this._rankSprite.color = Color.white;
			this._starRankSprite.color = Color.white;
			this._starRankLabel.color = Color.white;
			this._pointFrameSprite.color = Color.white;
			this._pointLabelSprite.color = Color.white;
			this._cautionSprite.color = Color.white;
			this._cautionLabel.color = Color.white;

			// 所持銅メダル数
			int costId = masterDataManager.masterEventExchangeData.costId;
			// Reset to 0 so that a user without the cost item is treated as holding none, instead
			// of keeping an earlier row's amount.
			_itemCount = 0;
			if (workDataManager.itemData.dictionary.ContainsKey(costId)) {
				WorkItemData.ItemData costitem =
					workDataManager.itemData.dictionary[costId];
				_itemCount = (int)costitem.num;
			}

			// 交換アイテムのマスタデータ
			if (masterDataManager.masterItemData.dictionary.ContainsKey((int)_exchangeData.getId)) {
				// Kept for AddExchange, which caps the selection by the item's own limitNum.
				_itemData = masterDataManager.masterItemData.dictionary[(int)_exchangeData.getId];
			}

			// Lifetime trades in this exchange group; it stays 0 when there is no user record.
			int exchangeCount = 0;
			_exchangeUserData = null;
			if (workDataManager.exchangeUserData.dictionary.ContainsKey((int)exchangeData.groupId)) {
				_exchangeUserData = workDataManager.exchangeUserData.dictionary[(int)exchangeData.groupId];
				exchangeCount = (int)_exchangeUserData.changeCount;
			}

			// 注意文
			string cautionText = string.Empty;

			string buttonText = string.Empty;
			// Type 1 selects the card texts and type 2 the item texts; any other type leaves both
			// texts empty.
			switch ((int)exchangeData.type) {
				case 1: // アイドル交換時
					buttonText = masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CHANGE_IDOL);
					cautionText = masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_REST_IDOL);
					break;
				case 2: // アイテム交換時
					buttonText = masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_CHANGE_ITEM);
					cautionText = masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_REST_ITEM);
					break;
			}

			// 減算ボタン押下不可
			_minusButton.isEnabled = false;

			// 初期值を取得
			_exchangeNum = count;
			_countLabel.text = _exchangeNum.ToString();    // 交換数
			_changeButtonLabel.text = buttonText;

			// 必要フレーク数。 以下の場合は割引なし.
			// ・割引回数指定がそもそもない.
			// ・交換ユーザ情報が存在しない = 現在まで交換を行っていない.

			_pointLabelParent.SetActive(true);
			// The full price is always shown; the discount block below adds an arrow and the
			// reduced price next to it when a discount applies.
			_pointLabel.text = string.Format(
				masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_COST_NUM), exchangeData.costValue);

			// A discount applies only when discountCount is positive and the user's past trades
			// are below it. For example, discountCount 1 with no user record, or with changeCount
			// 0, shows the discount and sets _discountFlag.
			if (exchangeData.discountCount > 0) {
				if (_exchangeUserData != null) {
					if (_exchangeUserData.changeCount >= exchangeData.discountCount) {
						// 矢印と割引後の値を非表示にして、表示パターンAと同じ状態にする
						_arrowSpriteObject.SetActive(false);
						_discountPointLabel.gameObject.SetActive(false);
						_discountLabel.gameObject.SetActive(false);

					} else {
						// しきい値より交換数が小さいので（≒初回）割引.
						// 矢印と割引後の値を表示
						_arrowSpriteObject.SetActive(true);
						_discountPointLabel.gameObject.SetActive(true);
						_discountLabel.gameObject.SetActive(true);
						_discountPointLabel.text = string.Format(
							masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_COST_NUM_COLOR), exchangeData.discountCostValue);
						SetModifiedPosition();

						// This flag is what makes the later button checks use discountCostValue
						// and the discountCount threshold instead of costValue and limitNum.
						_discountFlag = true;
					}
				} else {
					// 交換アイテムが空なので、初交換とみなし
					// 矢印と割引後の値を表示
					_arrowSpriteObject.SetActive(true);
					_discountPointLabel.gameObject.SetActive(true);
					_discountLabel.gameObject.SetActive(true);
					_discountPointLabel.text = string.Format(
						masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_COST_NUM_COLOR), exchangeData.discountCostValue);
					SetModifiedPosition();

					_discountFlag = true;
				}
			} else { // 割引フラグ設定なし
				// 矢印と割引後の値を非表示にして、通常表示と同様の配置にする
				_arrowSpriteObject.SetActive(false);
				_discountPointLabel.gameObject.SetActive(false);
				_discountLabel.gameObject.SetActive(false);
			}

			// 注意表記
			_cautionSprite.gameObject.SetActive(true);
			_cautionLabel.gameObject.SetActive(true);
			// Cleared first so that the empty check after the branches can hide the caution when
			// no text was produced.
			_cautionLabel.text = string.Empty;

			// With limitNum 5 and changeCount 2, the remaining count is 3 and goes into the
			// remaining-trades text; at 0 or below, the all-traded text is formatted with limitNum
			// instead.
			if (exchangeData.limitNum > 0) {
				// 交換可能回数をしきい値から引く
				int remainCount = (int)exchangeData.limitNum;
				if (_exchangeUserData != null) {
					remainCount -= (int)_exchangeUserData.changeCount;
				}

				if (remainCount > 0) {
					// まだ交換可のテキスト
					_cautionSprite.gameObject.SetActive(true);
					_cautionLabel.gameObject.SetActive(true);
					_cautionLabel.text = string.Format(cautionText, remainCount);
				} else {
					// 交換不能テキスト差し替え.
					switch ((int)exchangeData.type) {
						case 1: // アイドル交換時
							cautionText
								= masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_ALREADY_IDOL);
							if ( cautionText != null && cautionText != string.Empty ) {
								_cautionLabel.text = string.Format(cautionText, exchangeData.limitNum);
							}
							break;
						case 2: // アイテム交換時
							cautionText
								= masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_ALREADY_ITEM);
							if (cautionText != null && cautionText != string.Empty) {
								_cautionLabel.text = string.Format(cautionText, exchangeData.limitNum);
							}
							break;
					}
				}
			} else { // 交換回数制限なしの場合
				switch ((int)exchangeData.type) {
					case 1: // アイドル交換時
						cautionText = masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_NO_LIMIT_IDOL);
						if (cautionText != null && cautionText != string.Empty) {
							_cautionLabel.text = cautionText;
						}
						break;
					case 2: // アイテム交換時
						cautionText = masterString.GetText(MasterString.eCategory.EventCommon, STRING_INDEX_NO_LIMIT_ITEM);
						if (cautionText != null && cautionText != string.Empty) {
							_cautionLabel.text = cautionText;
						}
						break;
				}
			}

			// Hides the caution sprite and label whenever no branch produced text, for example for
			// a type other than 1 or 2.
			if ( _cautionLabel.text == string.Empty ) {
				_cautionSprite.gameObject.SetActive(false);
				_cautionLabel.gameObject.SetActive(false);
			}
			
			// The seeded count decides the initial buttons: with a positive count the trade and
			// minus buttons turn on, and plus turns off if one more unit would cost more than the
			// user holds.
			_useMedalCount = 0;
			int nextUseMedalCount = 0;

			if (_discountFlag) {
				// ここから割引時の計算
				if (_exchangeNum > 0) {
					// Example: discountCostValue 10, count 2 and 25 held gives 20 used; the next
					// step would need 30, which is more than 25, so plus is disabled.
					_useMedalCount = (int)_exchangeData.discountCostValue * _exchangeNum;
					_changeButton.isEnabled = true;
					_minusButton.isEnabled = true;
				}
				nextUseMedalCount = _useMedalCount + (int)_exchangeData.discountCostValue;
				if (nextUseMedalCount > _itemCount) {
					_plusButton.isEnabled = false;
				}
				// In discount mode the selection cannot push lifetime trades past discountCount,
				// so at most the discounted units can be picked at once.
				if (_exchangeNum + exchangeCount >= (int)_exchangeData.discountCount) {
					_plusButton.isEnabled = false;
				}
			} else {
				// 割引なしの時
				if (_exchangeNum > 0) {
					_useMedalCount = (int)_exchangeData.costValue * _exchangeNum;
					_changeButton.isEnabled = true;
					_minusButton.isEnabled = true;
				}
				// Without a discount, the full price and the optional lifetime limitNum cap the
				// plus button instead.
				nextUseMedalCount = _useMedalCount + (int)_exchangeData.costValue;
				if (nextUseMedalCount > _itemCount) {
					_plusButton.isEnabled = false;
				}
				if (_exchangeData.limitNum > 0) {
					if (_exchangeNum + exchangeCount >= (int)_exchangeData.limitNum) {
						_plusButton.isEnabled = false;
					}
				}
			}

			// ★交換できるアイテムを選択したとき詳細表示用
			int type = (int)exchangeData.getType;
			int id = (int)exchangeData.getId;
			int value = (int)exchangeData.getValue;
			int rarity = 0;          // レアリティ
			int charaFrameType = 0;  // カードフレームタイプ
			// Rarity and frame type are passed as 0, so SetStarIcon always receives 0 for
			// addValue2 on this path.
			SetTradeInfo(index, type, id, value, rarity, charaFrameType);

		}

		/// <summary>
		/// ラベル幅に応じて右寄せになるように数字の表示位置を微調整する
		/// </summary>
		private void SetModifiedPosition() {
			// Lays the items out left to right: the arrow starts at the right edge of the
			// full-price label, and the discounted label sits ARROW_WIDTH further on. For example,
			// a label at x 10 with width 60 puts the arrow at 70 and the discount label at 102.
			var arrowSpriteObjectLocalPosition = _arrowSpriteObject.transform.localPosition;
			arrowSpriteObjectLocalPosition.x = _pointLabel.transform.localPosition.x + _pointLabel.width;
			_arrowSpriteObject.transform.localPosition = arrowSpriteObjectLocalPosition;

			var point2LabelLocalPosition = _discountPointLabel.transform.localPosition;
			point2LabelLocalPosition.x = _arrowSpriteObject.transform.localPosition.x + ARROW_WIDTH;
			_discountPointLabel.transform.localPosition = point2LabelLocalPosition;
		}

		/// <summary>
		///     報酬の表示
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="type">Reward type.</param>
		/// <param name="id">Reward identifier.</param>
		/// <param name="value">Reward value.</param>
		protected void SetTradeInfo(int index, int type, int id, int value, int addValue1, int addValue2) {

			// プールを使っているのでデフォルトで非表示、カードの時だけ表示するように変更
			_thumbIcon.mainTexture = null;
			// Clears every reward visual first, so only the branch for the current type turns its
			// own objects back on.
			_cardIcon.SetTexture(null);
			_cardIcon.gameObject.SetActive(false);
			_itemObject.SetActive(false);
			_charaObject.SetActive(false);

			// 報酬タイプのセット
			_rewardType = (GameDefine.eRewardType)type;

			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// Each case sets the name text and icon for one reward type; the Card and RoomItem
			// cases use the card icon and make it pressable, while the other types use the plain
			// thumbnail.
			switch (_rewardType) {
				case GameDefine.eRewardType.Money:
					_itemObject.SetActive(true);
					string moneyText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
					_itemNameLabel.text = string.Format(moneyText, value);
					_thumbIcon.mainTexture = _eventTradeList.GetTexture(MONEY_ICON_S_PATH);
					_cardIcon.SetPushEnable(false);
					// For money rewards, the trade button and the plus button also depend on the
					// headroom that IsEnableToChangeMoney computes, for the current count and for
					// one more.
					if ( !IsEnableToChangeMoney((int)this._exchangeData.getValue, _exchangeNum) ) {
						_changeButton.isEnabled = false;
					}
					if ( !IsEnableToChangeMoney((int)this._exchangeData.getValue, _exchangeNum + 1) ) {
						_plusButton.isEnabled = false;
					}
					break;
				case GameDefine.eRewardType.FriendPoint:
					_itemObject.SetActive(true);
					string friendPointText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
					_itemNameLabel.text = string.Format(friendPointText, value);
					_thumbIcon.mainTexture = _eventTradeList.GetTexture(FRIEND_POINT_S_ICON_PATH);
					_cardIcon.SetPushEnable(false);
					break;
				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
					_itemObject.SetActive(true);
					string jewelText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
					_itemNameLabel.text = string.Format(jewelText, value);
					_thumbIcon.mainTexture = _eventTradeList.GetTexture(JEWEL_ICON_S_PATH);
					_cardIcon.SetPushEnable(false);
					break;
				case GameDefine.eRewardType.Item:
					_itemObject.SetActive(true);
					MasterItemData masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
					string itemText = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_ITEM_STR);
					// The text is formatted with the item name, the amount and the item's extra
					// text from GetAddTextData.
					_itemNameLabel.text = string.Format(itemText, masterItemData.dictionary[id].name, value, masterItemData.GetAddTextData(id));
					_thumbIcon.mainTexture = _eventTradeList.GetTexture(string.Format(ITEM_ASSET_PATH, id));
					_cardIcon.SetPushEnable(false);
					break;
				case GameDefine.eRewardType.Card:
					_charaObject.SetActive(true);
					_nameLabel.gameObject.SetActive(true);
					_cardIcon.gameObject.SetActive(true);
					MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;

					// カードをセットアップ
					var cardData = masterCardData.GetData(id);
					_nameLabel.text = cardData.name;
					_attributeSprite.spriteName = string.Format(ATTRIBUTE_ICON, cardData.attribute);
					_rankSprite.spriteName = string.Format(RARITY_ICON, cardData.rarity);

					// カードの星型レアリティ情報を取得
					MasterStarLessonType.StarLessonType starLessonTypeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStarLessonType.dictionary[cardData.starLessonType];
					// The star display comes from the card's rarity, the addValue2 argument and
					// the maxRank of its star lesson type.
					StageUtil.SetStarIcon(cardData.rarity, addValue2, (int)starLessonTypeData.maxRank, _starRankSprite, _starRankLabel);

					_cardIcon.SetTexture(_eventTradeList.GetTexture(string.Format(CARD_S_ASSET_PATH, id)));
					_cardIcon.SetPushEnableZeroPermit(true);
					// The row index becomes the icon serialId, which CallBackOnPressIcon hands on
					// to the owning list.
					_cardIcon.serialId = index;
					_cardIcon.SetActiveAll(false);
					break;
				case GameDefine.eRewardType.RoomItem:
					_itemObject.SetActive(true);
					_cardIcon.gameObject.SetActive(true);
					// ルームアイテムデータ取得.
					MasterRoomItem.RoomItem roomItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(id);

					_itemNameLabel.text = roomItemData.name;
					_cardIcon.SetTexture(_eventTradeList.GetTexture(string.Format(ROOMITEM_ASSET_PATH, id)));
					_cardIcon.SetPushEnableZeroPermit(true);
					_cardIcon.serialId = index;
					_cardIcon.SetActiveAll(false);
					break;
				case GameDefine.eRewardType.LiveData:
					_itemObject.SetActive(true);
					// The card name label is hidden for songs, and the card case turns it back on
					// when the row is reused.
					_nameLabel.gameObject.SetActive(false);

					// ライブデータマスタ
					MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[id];

					// 曲名マスタ
					MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];

					_itemNameLabel.gameObject.SetActive(true);
					_itemNameLabel.text = musicData.GetMusicName();

					_cardIcon.gameObject.SetActive(false);
					// Song rewards get their thumbnail path from StageUtil instead of from a path
					// constant in this class.
					_thumbIcon.mainTexture = _eventTradeList.GetTexture(StageUtil.GetRewardIconTexturePath((int)_rewardType, id, 0, false));
					_cardIcon.SetPushEnable(false);
					break;
				default:
					break;
			}

			// The name label is sized to its line count. For example, text with one newline has 2
			// lines, which at font size 24 gives a height of 48.
			int lineCount = _nameLabel.text.Split(new char[] { '\n' }).Length;
			_nameLabel.height = _nameLabel.fontSize * lineCount;

			// 交換回数制限がある場合はグレーアウト
			if (_exchangeData.limitNum > 0) {
				// When the lifetime limit has been reached, the row is tinted gray and plus is
				// disabled; SetDataTradeData resets these colors to white on its next call.
				int tmpExchangeCount = 0;
				if (_exchangeUserData != null) {
					tmpExchangeCount = (int)_exchangeUserData.changeCount;
				}
				if (tmpExchangeCount >= _exchangeData.limitNum) {
					this._plusButton.isEnabled = false;
					this._mainFrameSprite.color = Color.gray;
					this._thumbIcon.color = Color.gray;
					this._attributeSprite.color = Color.gray;
					this._rankSprite.color = Color.gray;
					this._starRankSprite.color = Color.gray;
					this._starRankLabel.color = Color.gray;
					this._pointFrameSprite.color = Color.gray;
					this._pointLabelSprite.color = Color.gray;
					this._cautionSprite.color = Color.gray;
					this._cautionLabel.color = Color.gray;
					if (_rewardType == GameDefine.eRewardType.Card) {
						_cardIcon.SetCardIconGray();
					}
				}
			}
		}

		/// <summary>
		/// Returns true when value times count is no more than 9999999 minus the user's current
		/// money. For example, with money 9999000 and value 500, a count of 1 passes (500 ≤ 999)
		/// but a count of 2 fails (1000 &gt; 999).
		/// </summary>
		private bool IsEnableToChangeMoney(int value, int count) {
			int canCount = 9999999 - (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money;
			return value * count <= canCount;
		}

		/// <summary>
		/// Only card and room item rewards react to a press; serialId carries the row index that
		/// SetTradeInfo assigned.
		/// </summary>
		private void CallBackOnPressIcon(int cardIndex, int serialId) {
			switch (_rewardType) {
				case GameDefine.eRewardType.Money:
				case GameDefine.eRewardType.FriendPoint:
				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
				case GameDefine.eRewardType.Item:
				case GameDefine.eRewardType.LiveData:
					// なにもしない
					break;
				case GameDefine.eRewardType.Card:
					_eventTradeList.OnPressIdleIcon(serialId);
					break;
				case GameDefine.eRewardType.RoomItem:
					_eventTradeList.OnPressRoomItemIcon(serialId);
					break;
				default:
					break;
			}
		}

		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep) {
			_cardIcon.cardId = (int)cardData.id;
			_cardIcon.SetActiveAll(false);
			_cardIcon.SetProtectFlag(false);
			_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
			_cardIcon.SetRibbonType(0);
			_cardIcon.SetCardFrame(1);
			_cardIcon.SetCardStatus(0);
			_cardIcon.SetCircleClear();
			_cardIcon.SetStatusLabel(cardLevel);
			_cardIcon.SetStarRank(cardStep, CardIcon.eCardFrameSize.SIZE_XS);
		}

		/// <summary>
		///     加算アイテムボタンの処理
		/// </summary>
		public void OnPlusButton() {
			// 一度に交換できる上限を超えてるので加算しない.
			if (_exchangeNum >= LIMIT_NUM_PER_EXCHANGE) {
				return;
			}

			// Stops at the per-trade cap of 20, or once the selection already uses everything the
			// user holds, even if the button is still enabled.
			if (_useMedalCount >= _itemCount) {
				return;
			}
			// The count is raised here before AddExchange, which recalculates the cost and the
			// button states for the new value.
			_exchangeNum++;

			AddExchange(_exchangeNum);
		}

		/// <summary>
		///     減算アイテムボタンの処理
		/// </summary>
		public void OnMinusButton() {
			// The result can drop below zero here; DecreaseExchange clamps it back to 0.
			_exchangeNum--;
			DecreaseExchange(_exchangeNum);
		}

		/// <summary>
		/// Called by the text box with the number the user picked; a larger value goes through
		/// AddExchange, a smaller one through DecreaseExchange, and an equal one changes nothing.
		/// </summary>
		public void CallbackSelectedNum(int exchangeNum) {
			if (exchangeNum > _exchangeNum) {
				AddExchange(exchangeNum);
			} else if (exchangeNum < _exchangeNum) {
				DecreaseExchange(exchangeNum);
			}
		}

		/// <summary>
		/// + ボタンを押した時
		/// </summary>
		/// <param name="exchangeNum"></param>
		private void AddExchange(int exchangeNum) {
			// 加算してOK
			_exchangeNum = exchangeNum;
			// The cost here is recomputed from costValue and the current count, and the next-step
			// cost is compared with the amount held.
			_useMedalCount = (int)this._exchangeData.costValue * _exchangeNum;
			int nextUseMedalCount = _useMedalCount + (int)_exchangeData.costValue;

			_countLabel.text = _exchangeNum.ToString();
			if (_exchangeNum > 0) {
				_changeButton.isEnabled = true;
			}

			if (nextUseMedalCount > _itemCount) {
				_plusButton.isEnabled = false;
			}

			// 交換可能数以上にならないように、ボタンを非アクティブにする
			if (_exchangeNum >= LIMIT_NUM_PER_EXCHANGE) {
				// Each check below can only disable plus, never enable it again, so the strictest
				// cap wins.
				_plusButton.isEnabled = false;
			}

			// 上限チェック
			GameDefine.eRewardType type = (GameDefine.eRewardType)(int)this._exchangeData.getType;
			// Reward-side caps: money uses the headroom check, friend points compare getValue
			// times the next count with USER_FRIEND_POINT_MAX, and items with a positive limitNum
			// compare that same product with the item's limitNum.
			int value = 0;
			switch (type) {
				case GameDefine.eRewardType.Money:
					if ( !IsEnableToChangeMoney((int)this._exchangeData.getValue, _exchangeNum + 1) ) {
						_plusButton.isEnabled = false;
					}
					if ( !IsEnableToChangeMoney((int)this._exchangeData.getValue, _exchangeNum) ) {
						this._changeButton.isEnabled = false;
					}
					break;
				case GameDefine.eRewardType.FriendPoint:
					// Example: getValue 500 at count 3 gives 2000 for the next step, which is
					// checked against the friend point maximum.
					value = (int)this._exchangeData.getValue * (_exchangeNum + 1);
					if (value > GameDefine.USER_FRIEND_POINT_MAX) {
						_plusButton.isEnabled = false;
					}
					break;
				case GameDefine.eRewardType.Item:
					if (_itemData != null && _itemData.limitNum > 0) {
						value = (int)_exchangeData.getValue * (_exchangeNum + 1);

						if (value > _itemData.limitNum) {
							_plusButton.isEnabled = false;
						}
					}
					break;
				default:
					break;
			}

			// 交換回数上限チェック
			if (_exchangeData.limitNum > 0) {
				// Past trades plus the current selection may not reach beyond the exchange's
				// lifetime limitNum.
				int tmpExchangeCount = 0;
				if (_exchangeUserData != null) {
					tmpExchangeCount = (int)_exchangeUserData.changeCount;
				}
				if ((_exchangeNum + tmpExchangeCount) >= _exchangeData.limitNum) {
					_plusButton.isEnabled = false;
				}
			}

			// 割引交換のチェック
			if (_plusButton.isEnabled && _discountFlag) {
				// This only runs while plus is still enabled; in discount mode the selection stops
				// when past trades plus the count reach discountCount.
				int tmpExchangeCount = 0;
				if (_exchangeUserData != null) {
					tmpExchangeCount = (int)_exchangeUserData.changeCount;
				}
				if ((_exchangeNum + tmpExchangeCount) >= _exchangeData.discountCount) {
					_plusButton.isEnabled = false;
				}
			}

			// ＋ーコールバックがあればコール
			if (CallbackPlusMinusScript != null) {
				CallbackPlusMinusScript(_index, _exchangeNum);
			}

			// After any increase there is at least one unit to remove, so minus is always enabled
			// here.
			_minusButton.isEnabled = true;
		}

		/// <summary>
		/// - ボタンを押した時
		/// </summary>
		/// <param name="exchangeNum"></param>
		private void DecreaseExchange(int exchangeNum) {
			// Clamping to 0 covers OnMinusButton, which can be pressed at 0 and passes -1.
			_exchangeNum = exchangeNum;
			if (_exchangeNum < 0) {
				_exchangeNum = 0;
			}

			if (_exchangeNum <= 0) {
				_changeButton.isEnabled = false;
				_minusButton.isEnabled = false;
			}

			// For money rewards, the trade button is switched back on once the smaller total fits
			// in the money headroom again.
			if ((int)_exchangeData.getType == (int)GameDefine.eRewardType.Money && _exchangeNum > 0 && IsEnableToChangeMoney((int)this._exchangeData.getValue, this._exchangeNum)) {
				_changeButton.isEnabled = true;
			}

			// Plus is enabled again whenever the new total cost is below the amount held.
			_useMedalCount = (int)this._exchangeData.costValue * _exchangeNum;
			if (_useMedalCount < _itemCount) {
				_plusButton.isEnabled = true;
			}
			_countLabel.text = _exchangeNum.ToString();

			// ＋ーコールバックがあればコール
			if (CallbackPlusMinusScript != null) {
				CallbackPlusMinusScript(_index, _exchangeNum);
			}
		}

		/// <summary>
		/// 交換ボタンを押したとき
		/// </summary>
		public void OnPushExchange() {
			// Only the index, the count and the discount flag are reported; nothing is traded or
			// deducted in this class.
			if (CallbackTradeItemScript != null) {
				CallbackTradeItemScript(_index, _exchangeNum, _discountFlag);
			}
		}

		/// <summary>
		/// 個数のテキストボックスを押された時.
		/// </summary>
		public void CallbackTextBox() {
			if (CallbackClickTextBox != null) {
				// 交換可能数を計算.
				int exchangeCountInt = 0;
				// The maximum offered to the text box depends on the discount: the units left
				// before discountCount at the discounted price, or otherwise the lower of the
				// remaining lifetime limit and LIMIT_NUM_PER_EXCHANGE at the full price.
				int changeCount = _exchangeUserData != null ? (int)_exchangeUserData.changeCount : 0;

				// 割引が存在し、割引回数がしきい値を上回っていない場合
				if (_discountFlag
					&& _exchangeData.discountCount > 0
					&& (int)_exchangeData.discountCount - changeCount > 0) {

					exchangeCountInt = CalcExchangeCanCount(
						(int)_exchangeData.discountCount - changeCount,
						(int)_exchangeData.discountCostValue,
						_itemCount);

				} else {
					// 交換制限回数を取得
					int limitCount = LIMIT_NUM_PER_EXCHANGE;
					// Example: limitNum 5 and changeCount 2 give min(3, 20) = 3; with no limit the
					// cap is 20.
					if (_exchangeData.limitNum > 0) {
						limitCount = Math.Min((int)_exchangeData.limitNum - changeCount, LIMIT_NUM_PER_EXCHANGE);
					}

					if (limitCount > 0) {
						exchangeCountInt = CalcExchangeCanCount(
							limitCount,
							(int)_exchangeData.costValue,
							_itemCount);
					}
				}

				// The owner is not notified when nothing can be traded, so the text box does not
				// open with a maximum of 0.
				if (exchangeCountInt > 0) {
					CallbackClickTextBox(_index, exchangeCountInt, this);
				}
			}
		}

		/// <summary>
		///     交換可能な最大数を求める。
		/// </summary>
		/// <param name="limitCount">交換回数制限値.</param>
		/// <param name="costPerCount">必要フレーク数.</param>
		/// <param name="itemCount">所持フレーク数.</param>
		/// <returns>交換可能最大数</returns>
		private int CalcExchangeCanCount(int limitCount, int costPerCount, int itemCount) {
			// Returns limitCount when the holding covers all of them; otherwise it counts up the
			// units that fit. For example, limit 20, cost 30 and 100 held: 600 is more than 100,
			// so the loop accepts 30, 60 and 90, stops at 120 and returns 3.
			int limitExchangeCount = 0;

			// 最大最小の値から決まる場合
			if (itemCount >= limitCount * costPerCount) {
				// When costPerCount is 0, this branch is always taken as long as itemCount is not
				// negative, so the loop cannot run forever.
				limitExchangeCount = limitCount;
			} else {
				for ( int i = 0; i < limitCount; i++ ) {
					if ( ( i + 1 ) * costPerCount <= itemCount ) {
						limitExchangeCount = i + 1;
					} else {
						break;
					}
				}
			}
			return limitExchangeCount;
		}
	}
}
