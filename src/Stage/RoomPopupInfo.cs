/*
 * Fills an item detail popup in one of two modes. SetRoomItemData describes a room item at a level
 * with plates for explanation, occupied area, effects, shop unlock condition, level-up cost and
 * sell price. SetGivePresentItemData shows only a present item's name, comment and thumbnail. Each
 * plate reports its line count, and the running total picks the _baseLines slot a plate is
 * reparented under, so visible plates stack in order. The final total indexes the height and
 * position tables, and Init must run first because both modes use the cached managers.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Stage
{
	public class RoomPopupInfo : MonoBehaviour
	{
		#region const
		private const string TEXT_NAME = "{0}";
		private const string THUMBNAIL_NAME = "{0:000000}_{1}";
		/// <summary>
		/// Characters taken to fit on one label line; SetEffectData uses it to estimate how many
		/// lines a long effect wraps to.
		/// </summary>
		private const int ONE_LINE_COUNT_OF_POPUP_LABEL = 28;
		#endregion

		#region Serialize
		[SerializeField]
		private UILabel _titleLabel;
		[SerializeField]
		private UILabel _warningLabel;
		[SerializeField]
		private UITexture _thumbnailTex;
		[SerializeField]
		private RoomItemInfoPlate _explane;
		[SerializeField]
		private RoomItemInfoPlate _area;
		[SerializeField]
		private RoomItemInfoPlate _effect;
		[SerializeField]
		private RoomItemInfoPlate _setCondition;
		[SerializeField]
		private RoomItemInfoPlate _levelupCondition;
		[SerializeField]
		private RoomItemInfoPlate _sellPrice;
		[SerializeField]
		private GameObject[] _baseLines;
		[SerializeField]
		private GameObject _warningParent;
		#endregion

		#region member
		private RoomUIManager.ePopupType _popupType;

		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		//ポップアップの高さ
		private float _popupHeight;
		//初期位置
		private float _contentsPosition;
		//ポップアップの高さ
		private float[] POPUP_HEIGHT = {400f,400f,400f,400f,420f,456f,492f,528f,564f,600f};
		//初期位置
		private float[] CONTENTS_POSITION = {-70f,-70f,-70f,-70f,-60f,-42f,-24f,-6f,12f,30f};
		#endregion

		/// <summary>
		/// Taken from POPUP_HEIGHT at index total minus one: totals 1 to 4 all give 400, and from 5
		/// up each line adds 36 (5 gives 420, 6 gives 456). The contents position rises alongside,
		/// 6 lines giving -42. Totals must stay between 1 and 10, the table length.
		/// </summary>
		public float popupHeight { get { return _popupHeight; } }
		public float constentsPosition { get { return _contentsPosition; } }

		#region *** Initialize ***
		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;	// マスター
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;		// ワーク
		}
		#endregion

		/// <summary>
		/// ルーム制作画面の詳細表示
		/// </summary>
		public void SetRoomItemData(object[] paramerters, Texture2D texture = null)
		{
			// The array holds the popup type, item id and level in that order, and the unboxing
			// casts need exactly those boxed types.
			_popupType = (RoomUIManager.ePopupType)paramerters[0];
			var itemId = (int)paramerters[1];
			var level = (int)paramerters[2];

			// 警告文を有効にしておく
			_warningParent.SetActive(true);

			// Every plate is switched on first, because the give-present mode hides them; later
			// steps hide the ones that do not apply.
			_area.gameObject.SetActive(true);
			_setCondition.gameObject.SetActive(true);
			_levelupCondition.gameObject.SetActive(true);
			_effect.gameObject.SetActive(true);
			_sellPrice.gameObject.SetActive(true);

			// The item is resolved through GetRoomItemConsiderationChangeItem, and the detail and
			// thumbnail lookups use its resolved id rather than the passed one.
			var masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemId);
			var masterRoomItemDetail = _masterDataManager.masterRoomItemDetail.GetDataFromIdLevel(masterRoomItem.id, level);
			var masterRoomEffectIds = new [] {masterRoomItem.effectID1, masterRoomItem.effectID2, masterRoomItem.effectID3};
			var masterRoomEffects = new MasterRoomEffect.RoomEffect[masterRoomEffectIds.Length];
			for (var i = 0; i < masterRoomEffectIds.Length; ++i) {
				// ID指定が0の場合はWebAPIと合わせるため、それ以降も処理しない
				var id = masterRoomEffectIds[i];
				if(id == 0) break;

				// Slots after the first zero id stay null; SetEffectData relies on this when it
				// tests the first slot and skips nulls.
				masterRoomEffects[i] = _masterDataManager.masterRoomEffect.Get(id);
			}

			SetPopupTitle(masterRoomItem, level);	// ポップアップ：タイトル
			SetThumbnail(masterRoomItem.id, level, texture);	// ポップアップ：サムネイル

			_explane.SetText(masterRoomItemDetail.name);	// 説明文
			SetAreaData(masterRoomItem);	// 占有マス
			SetEffectData(masterRoomItemDetail, masterRoomItem.id, level, masterRoomEffects);	// 効果
			if (_popupType == RoomUIManager.ePopupType.INFO_SHOP) {
				SetSetConditionData(masterRoomItem);	// 入手条件
			} else {
				_setCondition.gameObject.SetActive(false);
			}
			// Level-up cost shows only for items that can level and are not at their maximum; the
			// layout pass below repeats this test, and the two must match so a hidden plate takes
			// no lines.
			if (masterRoomItem.maxLevel != 1 && masterRoomItem.maxLevel != level) {
				SetLevelupConditionData(masterRoomItemDetail);	// 強化条件
			} else {
				_levelupCondition.gameObject.SetActive(false);
			}
			SetSellPrice(masterRoomItem);	// 売却価格

			// The total starts with the explanation's lines; each later plate goes in the slot
			// equal to the lines used so far, then adds its own. Explanation 2, area 1 and effect
			// 2 put the area at slot 2 and the effect at slot 3, leaving a total of 5.
			var lineCount = _explane.GetMaxLineCount();

			//占有マスの仮親を設定
			if (RoomUtil.IsTouchItem(masterRoomItem.type)) {
				SetParentDataForInfoPlate(_baseLines[lineCount], _area.gameObject);
				lineCount += _area.GetMaxLineCount();
			}
			//効果の仮親を設定
			SetParentDataForInfoPlate(_baseLines[lineCount], _effect.gameObject);
			lineCount += _effect.GetMaxLineCount();
			//入手条件の仮親を設定
			if (_popupType == RoomUIManager.ePopupType.INFO_SHOP) {
				//ショップでのみ表示有り
				SetParentDataForInfoPlate(_baseLines[lineCount], _setCondition.gameObject);
				lineCount += _setCondition.GetMaxLineCount();
			}
			//強化条件の仮親を設定
			if (masterRoomItem.maxLevel != 1 && masterRoomItem.maxLevel != level) {
				SetParentDataForInfoPlate(_baseLines[lineCount], _levelupCondition.gameObject);
				lineCount += _levelupCondition.GetMaxLineCount();
			}
			//売却価格の仮親を設定
			SetParentDataForInfoPlate(_baseLines[lineCount], _sellPrice.gameObject);

			// ポップアップの高さと初期位置を変更
			_popupHeight = POPUP_HEIGHT[lineCount - 1];
			_contentsPosition = CONTENTS_POSITION[lineCount - 1];
			var v = gameObject.transform.localPosition;
			v.y = _contentsPosition;
			gameObject.transform.localPosition = v;
		}

		/// <summary>
		/// ルーム制作画面の詳細表示（贈り物用）
		/// </summary>
		public void SetGivePresentItemData(int itemId)
		{
			// The item is read by dictionary index, so the id must exist in the work item data.
			var itemData = _workDataManager.itemData.dictionary[itemId];

			// 警告文を無効にしておく
			_warningParent.SetActive(false);

			// 贈り物使用では必要ない部分は先に非表示にしておく
			_area.gameObject.SetActive(false);
			// Only the explanation plate remains, so the height and position depend on the
			// comment's line count alone.
			_setCondition.gameObject.SetActive(false);
			_levelupCondition.gameObject.SetActive(false);
			_effect.gameObject.SetActive(false);
			_sellPrice.gameObject.SetActive(false);

			//アイテム名
			_titleLabel.text = itemData.GetName();
			//説明文
			_explane.SetText(itemData.GetComment());
			//説明文からラベルの行数を計算
			var lineCount = _explane.GetMaxLineCount();
			// アイテムサムネイル
			SetThumbnailForIdolGift(itemId);

			// ポップアップの高さと初期位置を変更
			_popupHeight = POPUP_HEIGHT[lineCount - 1];
			_contentsPosition = CONTENTS_POSITION[lineCount - 1];
			var v = gameObject.transform.localPosition;
			v.y = _contentsPosition;
			gameObject.transform.localPosition = v;
		}


		/// <summary>
		/// タイトル
		/// </summary>
		private void SetPopupTitle(MasterRoomItem.RoomItem masterRoomItem, int roomItemLevel)
		{
			//最大レベルが1であればレベル表記はなし
			if (masterRoomItem.maxLevel == 1) {
				// Items with one level show just the name; the rest use Room0052 with name and
				// level.
				_titleLabel.text = string.Format(TEXT_NAME, masterRoomItem.name);
			} else {
				_titleLabel.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0052), masterRoomItem.name, roomItemLevel);
			}
		}

		/// <summary>
		/// サムネイル
		/// </summary>
		private void SetThumbnail(int roomItemId, int roomItemLevel = 1, Texture2D texture = null)
		{
			// テクスチャーがあるなら、そっち渡して終わり。
			if (texture != null)
			{
				// A caller-supplied texture is used directly: MakePixelPerfect sets the native
				// size, then calcTextureSize snaps it. Otherwise a loader for the id and level is
				// queued, and a null loader queues nothing.
				_thumbnailTex.mainTexture = texture;
				_thumbnailTex.MakePixelPerfect();
				_thumbnailTex.width = ResourcesManager.calcTextureSize(_thumbnailTex.width);
				_thumbnailTex.height = ResourcesManager.calcTextureSize(_thumbnailTex.height);
			}
			else
			{
				var managerInstance = StageRoomLoadManager.GetInstance();
				var resourceLoader = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add(_thumbnailTex, roomItemId, roomItemLevel);
				if(resourceLoader != null)
				{
					managerInstance.Load(resourceLoader, StageRoomLoadManager.eRunPriority.Normal);
				}
			}
		}

		/// <summary>
		/// 占有マス
		/// </summary>
		private void SetAreaData(MasterRoomItem.RoomItem masterRoomItem)
		{
			// Floor items put Room0030 and wall or along-the-wall items put Room0029 into the
			// Room0053 format with grid width and height; any other type hides the plate.
			switch (masterRoomItem.type) {
				case RoomDefine.eItemType.Floor:
					_area.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0053), _masterDataManager.GetStaticText(StaticText.TextId.Room0030), masterRoomItem.gridWidth, masterRoomItem.gridHeight));
					break;
				case RoomDefine.eItemType.Wall:
				case RoomDefine.eItemType.AlongTheWall:
					_area.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0053), _masterDataManager.GetStaticText(StaticText.TextId.Room0029), masterRoomItem.gridWidth, masterRoomItem.gridHeight));
					break;
				default:
					_area.gameObject.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// 効果
		/// </summary>
		private void SetEffectData(MasterRoomItemDetail.RoomItemDetail masterRoomItemDetail, int roomItemId, int roomItemLevel, params MasterRoomEffect.RoomEffect[] masterRoomEffects)
		{
			// A null first slot means no effects, so the placeholder is shown; otherwise each
			// non-null effect that passes CheckDraw for its slot adds a line, numbered from 1 by
			// slot.
			if (masterRoomEffects[0] == null) {
				_effect.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Common0072));
			} else {
				string effectText = null;

				var totalLineCount = 0;	// ラベルの合計行数を格納
				for (var i = 0; i < masterRoomEffects.Length; ++i) {
					var masterRoomEffect = masterRoomEffects[i];

					if (masterRoomEffect == null) continue;

					if (!masterRoomEffect.CheckDraw(roomItemId, i)) continue;

					var effectValueNum = i + 1;
					var text = RoomUtil.GetTextRoomEffect(masterRoomEffect.id, roomItemId, roomItemLevel, effectValueNum, true);
					if (effectText == null) {
						effectText = text;
					} else {
						effectText = effectText + "\n" + text;
					}

					// ポップアップのラベルが1行以上になる文字数をオーバーしているか
					if(text.Length >= ONE_LINE_COUNT_OF_POPUP_LABEL) {
						//[ffffff]のタグがついている部分は実質配置がされている為、除外する
						var notTagText = text;
						// Tags are removed before dividing, though the raw length still gates this
						// step. A 60-character text without tags adds 60 / 28 = 2 plus the base
						// line, 3 in all; 56 characters containing Lv. add 55 / 28 = 1, giving 2.
						var reg = new Regex(@"\[.*?\]");
						if(reg.IsMatch(text)) {
							var m = reg.Matches(text);
							foreach(Match match in m) {
								notTagText = notTagText.Replace(match.Value, string.Empty);
							}
						}

						// 全角文字列がいるか
						if(notTagText.Contains("Lv.")) {
							// 全角は2バイト文字なので、1文字分引く
							totalLineCount += (notTagText.Length - 1) / ONE_LINE_COUNT_OF_POPUP_LABEL;
						} else {
							totalLineCount += notTagText.Length / ONE_LINE_COUNT_OF_POPUP_LABEL;
						}
					}

					// 最低でも1行は使う為、行数を追加
					++totalLineCount;
				}
				// If CheckDraw skipped every effect, the placeholder is shown and the estimated
				// count is dropped.
				if (effectText == null) {
					_effect.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Common0072));
				} else {
					_effect.SetText(effectText, totalLineCount);
				}
			}
		}

		/// <summary>
		/// 入手条件
		/// </summary>
		private void SetSetConditionData(MasterRoomItem.RoomItem masterRoomItem)
		{
			// None shows the placeholder, user level shows the required level, and live data shows
			// the song from shopOpenID and the difficulty label indexed by shopOpenValue; any
			// other type leaves the plate's text unchanged.
			if (masterRoomItem.shopOpenType == GameDefine.eRewardType.None) {
				_setCondition.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Common0072));
			} else if (masterRoomItem.shopOpenType == GameDefine.eRewardType.UserLevel) {
				_setCondition.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0076), masterRoomItem.shopOpenValue));
			} else if (masterRoomItem.shopOpenType == GameDefine.eRewardType.LiveData) {
				var workLiveData = _workDataManager.liveData;
				// The song comes from a dictionary index and the difficulty from an array index,
				// so both values must be valid.
				_setCondition.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0077), workLiveData.dicitionary[masterRoomItem.shopOpenID].GetMusicName(), 
				                                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LiveDefine.STATIC_STR_LIVE_DIFFICULTY[masterRoomItem.shopOpenValue])));
			}
		}

		/// <summary>
		/// 強化条件
		/// </summary>
		private void SetLevelupConditionData(MasterRoomItemDetail.RoomItemDetail masterRoomItemDetail)
		{
			// Only three pairs of levelUpType and levelUpItemType1 write text; any other pair
			// leaves the plate's previous text. The third case compares levelUpType as ushort.
			if (masterRoomItemDetail.levelUpType == 0 && masterRoomItemDetail.levelUpItemType1 == 0) {
				// アーケードコインがなく、アイテム1、・非正規通貨のアイテムが0ならハイフン表示
				//ex. levelUpType == 100 && levelUpMoneyType == 0(行動、行動アイテム)
				_levelupCondition.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Common0072));
			} else if (masterRoomItemDetail.levelUpType == 0 && masterRoomItemDetail.levelUpItemType1 == 1) {
				// アーケードコインがなく、アイテム1、・非正規通貨のアイテムが1の時
				// ex. levelUpType == 0 && levelUpMoneyType == 1(インセンティブ)
				_levelupCondition.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0062), masterRoomItemDetail.levelUpItemNum1));
			}else if ((ushort)masterRoomItemDetail.levelUpType == 101 && masterRoomItemDetail.levelUpItemType1 == 1) {
				//非正規通貨の必要数は、Insentiveと表記する
				//ex. levelUpType == 101 && levelUpMoneyType == 1(アーケードコインとインセンティブ)
				_levelupCondition.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0078), masterRoomItemDetail.levelUpValue, masterRoomItemDetail.levelUpItemNum1));
			}
		}

		/// <summary>
		/// 売却価格
		/// </summary>
		private void SetSellPrice(MasterRoomItem.RoomItem masterRoomItem)
		{
			// This runs after the warning was switched on, so the price sets its final state: a
			// positive price hides it, and zero or less shows Room0054 in both the plate and the
			// warning.
			if (masterRoomItem.sellPrice > 0) {
				_sellPrice.SetText(string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0073), masterRoomItem.sellPrice));

				// 警告文を無効化
				_warningParent.SetActive(false);
			} else {
				_sellPrice.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Room0054));

				// 警告文を表示
				_warningLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0054);
				_warningParent.SetActive(true);
			}
		}

		/// <summary>
		/// InfoPlateの親階層構造を設定
		/// </summary>
		private void SetParentDataForInfoPlate(GameObject parent, GameObject child)
		{
			// Reparents the plate under the line anchor, resets its scale to 1 and its x and y to
			// 0, and keeps z, so the plate sits on the anchor.
			child.gameObject.transform.SetParent(parent.transform);
			child.transform.localScale = Vector3.one;
			var pos = child.transform.localPosition;
			pos.x = 0f;
			pos.y = 0f;
			child.transform.localPosition = pos;
		}

		// アイテムのサムネイル
		private void SetThumbnailForIdolGift(int itemId)
		{
			var managerInstance = StageRoomLoadManager.GetInstance();
			// Same item-thumbnail loading as the give-present confirmation, aimed at this popup's
			// thumbnail texture.
			var resourceLoader = RoomSingleton<StageRoomLoadObjectItemManager>.instance.AddItem(_thumbnailTex, itemId);
			if(resourceLoader != null)
			{
				managerInstance.Load(resourceLoader, StageRoomLoadManager.eRunPriority.Normal);
			}
		}
	}
}
