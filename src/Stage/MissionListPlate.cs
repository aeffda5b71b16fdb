/*
 * Shows one mission as a plate in the mission list and routes its button press back to the owning
 * MissionPanel. Init must run first: it caches the master data and creates one CardIcon under each
 * reward thumbnail, which SetMissionData and SetRewardInfo then fill from the mission record and
 * its master rows. SetMissionData also writes into the shared MissionPanel: limit times, master
 * entry counts and the lists of new normal and limited mission ids. For limited missions, Update
 * refreshes the remaining-time label on a frame interval. OnClickMissionDetail either claims the
 * reward or opens the detail screen, depending on flags set by the last SetMissionData call.
 */
using UnityEngine;
using System.Collections.Generic;
using static Stage.TextDefine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	// ミッション一覧のプレート
	public class MissionListPlate : MonoBehaviour 
	{
		/// <summary>
		/// Update increments the counter before comparing it with a strict greater-than, so the
		/// label refreshes when the counter reaches 31, i.e. once every 31 frames.
		/// </summary>
		private const int UPDATE_FRAME = 30;

		// ミッションタイトル
		[SerializeField]
		private UILabel _labelMissionTitle = null;

		// 達成率ラベル
		[SerializeField]
		private UILabel _achievementRateLabel = null;
		// ボタンラベル
		[SerializeField]
		private UILabel _labelButton = null;
		// 報酬数ラベル
		[SerializeField]
		private UILabel[] _rewardNumLabel = null;
		// 期限ラベル
		[SerializeField]
		private UILabel _labelPeriod = null;

		// 楽曲系ミッションルート
		[SerializeField]
		private GameObject _rootMusicInfo = null;

		// 楽曲名ラベル
		[SerializeField]
		private UILabel _labelMusicTitle = null;
		// 楽曲名
		[SerializeField]
		private UILabel _labelMusicName = null;
		// 楽曲属性
		[SerializeField]
		private UISprite _musicIcon = null;
		// 報酬サムネイル
		[SerializeField]
		private UITexture[] _thumbIcon = null;
		// new表示
		[SerializeField]
		private UISprite _newIcon = null;
		// クリア表示
		[SerializeField]
		private UISprite _clearIcon = null;
		// ゲージ
		[SerializeField]
		private UISprite _gauge = null;
		// カードアイコンプレハブ
		[SerializeField]
		private GameObject _prefCardIcon = null;

		// 報酬が2つあるときに表示するオブジェクト
		[SerializeField]
		private GameObject _rewardObj2 = null;

		// 詳細ボタン
		[SerializeField]
		private StageButton2D _buttonDetail = null;

		/// <summary>
		/// Cached in Init; every later method reads master tables and static texts through this
		/// reference.
		/// </summary>
		private MasterDataManager _masterDataManager = null;

		// 個別ミッション情報
		private WorkMissionData.MissionInfoData _infoData = null;

		// ミッションタイプ
		private MissionDefine.eMissionType _missionType = MissionDefine.eMissionType.DAILY;

		// ミッションパネル
		private MissionPanel _missionPanel = null;

		// 報酬タイプ
		private GameDefine.eRewardType _rewardType;

		// カードアイコン
		private CardIcon[] _cardIcon = new CardIcon[2];

		// ミッションタブタイプ
		private MissionDefine.eMissionTabType _missionTabType;

		// クリア数
		private int _clearNum = 0;
		// ゲージレート
		private float _rate = 0;
		// 報酬を受け取れる状態か
		private bool _isGetReward = false;
		// 楽曲名
		private string _musicName = string.Empty;
		// 楽曲属性
		private string _musicIconName = string.Empty;

		/// <summary>
		/// Frame counter for the limited-mission refresh; only advanced while _isTypeLimit is true.
		/// </summary>
		private int _updateFrame = 0;
		// リミテッドミッションの終了時間
		private long _limitedLimitTime = 0;
		// リミテッドミッションか
		private bool _isTypeLimit = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(MissionPanel missionPanel)
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_missionPanel = missionPanel;

			for (int i = 0; i < _thumbIcon.Length; ++i)
			{
				// NGUITools.AddChild instantiates the card icon prefab as a child of the
				// thumbnail, so slot i of _cardIcon sits on thumbnail i.
				GameObject icon = NGUITools.AddChild(_thumbIcon[i].gameObject, _prefCardIcon);
				_cardIcon[i] = icon.GetComponent<CardIcon>();
				// Icons start fully hidden; SetRewardInfo and SetCardIcon turn on only the parts
				// each reward type needs.
				_cardIcon[i].SetActiveAll(false);
			}
		}

		void Update()
		{
			// _isTypeLimit is cleared at the start of every SetMissionData, so a reused plate
			// stops refreshing once it shows a non-limited mission.
			if (_isTypeLimit) {
				_updateFrame++;

				if (_updateFrame > UPDATE_FRAME) {
					UpdateLimitTime();

					_updateFrame = 0;
				}
			}
		}

		// 期限ラベルの残り時間表示を更新する
		private void UpdateLimitTime()
		{
			// A negative difference means the end time has passed; exactly zero still takes the
			// countdown branch.
			long time = _limitedLimitTime - TimeUtil.GetServerTimeStamp();

			if (time < 0) {
				string timeEnd = _masterDataManager.GetStaticText(StaticText.TextId.Mission0028);

				// The text is wrapped in NGUI color markup, where [2D2D2D] sets the color and [-]
				// restores the previous one.
				_labelPeriod.text = string.Format("[2D2D2D]{0}[-]", timeEnd);
			} else {
				_labelPeriod.text = TimeUtil.GetLimitTimeColorString(_limitedLimitTime);
			}
		}
		
		/// <summary>
		/// ミッションデータセット
		/// </summary>
		public void SetMissionData(int index, WorkMissionData.MissionInfoData infoData)
		{
			// 初期化
			_labelMusicName.text = string.Empty;
			// Cleared first because only music missions set these, and OnClickMissionDetail passes
			// both values on, so a reused plate would otherwise carry the previous mission's
			// music.
			_musicIcon.spriteName = string.Empty;

			_clearNum = infoData.clearNum;
			int isReward = infoData.isReward;
			int isClear = infoData.isClear;
			// flag decides whether the New badge shows; check records whether the mission id is
			// already in the panel's local id list.
			bool flag = false;
			bool check = false;
			_isTypeLimit = false;
			_rate = 0;
			_infoData = infoData;

			int conditionType = 0;
			string contents = string.Empty;
			// Each branch looks up the master rows for the mission id; the first row supplies the
			// condition type and description, and each row supplies one reward. The list must hold
			// at least one row, since index 0 is read unconditionally.
			switch (infoData.type) {
				case WorkMissionData.MissionInfoData.MissionType.Daily: {
						MasterDailyMission dailyMission = _masterDataManager.masterDailyMission;
						List<MasterDailyMission.DailyMission> udMissions = dailyMission.GetListWithDailyMissionId((int)infoData.id);

						conditionType = (int)udMissions[0].conditionType;
						contents = (string)udMissions[0].discription;

						for (int i = 0; i < udMissions.Count; i++) {
							MasterDailyMission.DailyMission item = udMissions[i];
							int rewardType = (int)item.rewardType;
							int rewardId = (int)item.rewardId;
							int rewardNum = (int)item.rewardNum;
							int addValue1 = (int)item.addValue1;
							int addValue2 = (int)item.addValue2;
							int addValue3 = (int)item.addValue3;

							// Row i fills reward slot i, and index + i becomes the serial id on
							// card and room item icons.
							SetRewardInfo(index + i, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, i);
						}

						// The second reward frame appears only when the mission has two or more
						// reward rows.
						_rewardObj2.SetActive(udMissions.Count >= 2);

						// A cleared or claimable mission never shows New; otherwise the locally
						// stored daily flag decides.
						if (isClear == 1 || isReward == 1) {
							flag = false;
						} else {
							flag = SingletonMonoBehaviour<LocalData>.instance.missionLocalUserData.isNewDailyFlag();
						}

						// Every daily plate writes the same panel field, so the last plate set
						// wins.
						_missionPanel.dailyLimitTime = infoData.limit;
						_missionTabType = MissionDefine.eMissionTabType.DAILY;

						_missionType = MissionDefine.eMissionType.DAILY;
					}
					break;
				case WorkMissionData.MissionInfoData.MissionType.Weekly: {
						MasterWeeklyMission dailyMission = _masterDataManager.masterWeeklyMission;
						List<MasterWeeklyMission.WeeklyMission> udMissions = dailyMission.GetListWithWeeklyMissionId((int)infoData.id);

						conditionType = (int)udMissions[0].conditionType;
						contents = (string)udMissions[0].discription;

						for (int i = 0; i < udMissions.Count; i++) {
							MasterWeeklyMission.WeeklyMission item = udMissions[i];
							int rewardType = (int)item.rewardType;
							int rewardId = (int)item.rewardId;
							int rewardNum = (int)item.rewardNum;
							int addValue1 = (int)item.addValue1;
							int addValue2 = (int)item.addValue2;
							int addValue3 = (int)item.addValue3;

							SetRewardInfo(index + i, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, i);
						}

						_rewardObj2.SetActive(udMissions.Count >= 2);

						if (isClear == 1 || isReward == 1) {
							flag = false;
						} else {
							flag = SingletonMonoBehaviour<LocalData>.instance.missionLocalUserData.isNewWeeklyFlag();
						}

						_missionPanel.weeklyLimitTime = infoData.limit;
						_missionTabType = MissionDefine.eMissionTabType.WEEKLY;

						_missionType = MissionDefine.eMissionType.WEEKLY;
					}
					break;
				case WorkMissionData.MissionInfoData.MissionType.Normal:
					{
						MasterNormalMission normalMission = _masterDataManager.masterNormalMission;

						// The panel receives the total number of normal mission master entries,
						// not the number of rows for this id.
						_missionPanel.normalDicCount = normalMission.dictionary.Count;

						List<MasterNormalMission.NormalMission> allMissions = normalMission.GetListWithNormalMissionId((int)infoData.id);

						conditionType = (int)allMissions[0].conditionType;
						contents = (string)allMissions[0].discription;

						for (int i = 0; i < allMissions.Count; i++) {
							MasterNormalMission.NormalMission item = allMissions[i];
							int rewardType = (int)item.rewardType;
							int rewardId = (int)item.rewardId;
							int rewardNum = (int)item.rewardNum;
							int addValue1 = (int)item.addValue1;
							int addValue2 = (int)item.addValue2;
							int addValue3 = (int)item.addValue3;

							SetRewardInfo(index + i, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, i);
						}

						_rewardObj2.SetActive(allMissions.Count >= 2);

						check = _missionPanel.localNormalIdList.Contains(allMissions[0].normalMissionId);

						// New shows when the server marks the mission new or its id is not yet in
						// the panel's local list, unless it is already cleared or claimable.
						if (infoData.isNew == true || check == false) {
							if (isClear == 1 || isReward == 1) {
								flag = false;
                            } else {
								flag = true;
                            }
						} else {
							flag = false;
                        }

						// Adds the id at most once, so setting the same plate again does not
						// duplicate it.
						if (_missionPanel.newNormalIdList.Contains(allMissions[0].normalMissionId) == false)
							{
								_missionPanel.newNormalIdList.Add(allMissions[0].normalMissionId);
							}

						_missionTabType = MissionDefine.eMissionTabType.NORMAL;

						_missionType = MissionDefine.eMissionType.NORMAL;
					}
					break;
				case WorkMissionData.MissionInfoData.MissionType.Limited:
					{
						_isTypeLimit = true;

						MasterLimitedMission limitMission = _masterDataManager.masterLimitedMission;

						_missionPanel.limitedDicCount = limitMission.dictionary.Count;

						List<MasterLimitedMission.LimitedMission> allMissions = limitMission.GetListWithLimitedMissionId((int)infoData.id);

						conditionType = (int)allMissions[0].conditionType;
						contents = (string)allMissions[0].discription;

						for (int i = 0; i < allMissions.Count; i++) {
							MasterLimitedMission.LimitedMission item = allMissions[i];
							int rewardType = (int)item.rewardType;
							int rewardId = (int)item.rewardId;
							int rewardNum = (int)item.rewardNum;
							int addValue1 = (int)item.addValue1;
							int addValue2 = (int)item.addValue2;
							int addValue3 = (int)item.addValue3;

							SetRewardInfo(index + i, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, i);
						}

						_rewardObj2.SetActive(allMissions.Count >= 2);

						// The label is filled right away so it does not wait for the first
						// throttled refresh in Update.
						_limitedLimitTime = TimeUtil.ToUnixTime(allMissions[0].endDate);
						_labelPeriod.text = TimeUtil.GetLimitTimeColorString(_limitedLimitTime);

						check = _missionPanel.localLimitedIdList.Contains(allMissions[0].limitedMissionId);

						if (infoData.isNew == true || check == false) {
							if (isClear == 1 || isReward == 1) {
								flag = false;
							} else {
								flag = true;
							}
						} else {
							flag = false;
						}

						if (_missionPanel.newLimitedIdList.Contains(allMissions[0].limitedMissionId) == false)
						{
							_missionPanel.newLimitedIdList.Add(allMissions[0].limitedMissionId);
						}

						_missionTabType = MissionDefine.eMissionTabType.LIMITED;

						_missionType = MissionDefine.eMissionType.LIMITED;
					}
					break;
			}

			// 楽曲に関するものか
			if (conditionType == 101) {
				// A detail id of 0 is replaced by 1 and written back into the record, which is the
				// same object later passed to the detail screen.
				if (infoData.detailId == 0) {
					infoData.detailId = 1;
				}

				// 楽曲名。リミックスは無いので第2引数はｆａｌｓｅ
				string musicName = MasterDataUtil.GetMusicNameFromLiveId(infoData.detailId, false);

				// 属性セット
				MasterLiveData dic = _masterDataManager.masterLiveData;

				// The attribute icon is set only when the live data exists; otherwise it stays
				// empty from the reset at the top.
				if (dic.dictionary.ContainsKey(infoData.detailId)) {
					MasterLiveData.LiveData liveData = dic.dictionary[infoData.detailId];

					// D2 pads the type to two digits, e.g. type 3 gives "icon_type_03".
					string iconName = string.Format("icon_type_{0:D2}", liveData.type);
					_musicIcon.spriteName = iconName;
				}

				// Music missions show the description in the music title label and hide the plain
				// title label.
				_rootMusicInfo.SetActive(true);

				_labelMissionTitle.gameObject.SetActive(false);

				_labelMusicTitle.text = contents;
				_labelMusicName.text = musicName;
			} else {
				_rootMusicInfo.SetActive(false);
				_labelMissionTitle.gameObject.SetActive(true);

				_labelMissionTitle.text = contents;
			}

			// Progress is clamped to the goal, e.g. 7 clears against a goal of 5 becomes 5, so the
			// gauge never exceeds 1.
			if (_clearNum >= (int)infoData.conditionValue) {
				_clearNum = (int)infoData.conditionValue;
			}

			// 達成率
			if (_clearNum >= 1 && (int)infoData.conditionValue >= 1) {
				// E.g. 3 of 5 gives 0.6; when either value is below 1 the rate stays at the 0 set
				// earlier, which also avoids dividing by zero.
				_rate = (float)_clearNum / (int)infoData.conditionValue;
			}

			// ゲージ
			_gauge.fillAmount = _rate;

			// クリア状況パーセンテージ
			_achievementRateLabel.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0080),_clearNum, infoData.conditionValue);

			// New表示
			_newIcon.gameObject.SetActive(flag);

			// A cleared mission shows the clear mark instead of the button.
			if (isClear == 1) {
				_clearIcon.gameObject.SetActive(true);

				_buttonDetail.gameObject.SetActive(false);
			} else {
				_clearIcon.gameObject.SetActive(false);

				_buttonDetail.gameObject.SetActive(true);
			}

			// 今だけは達成したら報酬受取とし、ボタン色を赤くする

			if (isReward == 1) {
				// 報酬追加
				_buttonDetail.normalSprite = "button_red_star_03";
				// A claimable reward turns the button red with the claim label and sets
				// _isGetReward, which OnClickMissionDetail checks first.
				_buttonDetail.pressedSprite = "button_red_star_03_black";

				_labelButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Present0006);
				NGUISurpport.SetTextFormat(_labelButton, eFontSize.Size_28, eFontColor.White, eTextType.Pink_Button);

				_isGetReward = true;
			} else {
				// Otherwise the button is white with the detail label and pressing it opens the
				// detail screen.
				_buttonDetail.normalSprite = "button_white_05";
				_buttonDetail.pressedSprite = "button_white_05_black";

				_labelButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0022);
				NGUISurpport.SetTextFormat(_labelButton, eFontSize.Size_28, eFontColor.Black, eTextType.White_button);

				_isGetReward = false;
			}
		}
		
		// 報酬情報をセット
		private void SetRewardInfo(int index, int type, int id, int value, int addValue1, int addValue2, int addValue3, int iconNum)
		{
			// iconNum selects which icon and count label this reward fills.
			CardIcon cardIcon = _cardIcon[iconNum];
			UILabel num = _rewardNumLabel[iconNum];

			// Stored in a field, so after several rewards it holds the type of the last one.
			_rewardType = (GameDefine.eRewardType)type;

			// Reward types not listed here leave the slot's icon and label as they were.
			switch (_rewardType) {
				case GameDefine.eRewardType.Money:	// 報酬がマネーの場合
					cardIcon.gameObject.SetActive(true);
					cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_90001_ss"));
					cardIcon.SetPushEnable(false);
					num.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0030), value);	// "{0}マネー"

					break;
				case GameDefine.eRewardType.FriendPoint:	// 報酬がフレンドポイントの場合
					cardIcon.gameObject.SetActive(true);
					cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_90011_ss"));
					cardIcon.SetPushEnable(false);
					num.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0031), value);	// "フレンドポイント{0}pt"
					break;
				case GameDefine.eRewardType.ChargeJewel:	// 報酬がジュエルの場合
				case GameDefine.eRewardType.FreeJewel:
					cardIcon.gameObject.SetActive(true);
					cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_90021_ss"));
					cardIcon.SetPushEnable(false);
					num.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0029), value);	// "×{0}"
					break;
				case GameDefine.eRewardType.Item:	// 報酬がアイテムの場合
					cardIcon.gameObject.SetActive(true);
					// The id is zero-padded to five digits, e.g. id 123 gives
					// "Item/item_00123_ss".
					cardIcon.SetTexture(_missionPanel.GetTexture(string.Format("Item/item_{0:00000}_ss", id)));
					cardIcon.SetPushEnable(false);

					// アイテムパック判別
					MasterItemData masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
					// The dictionary indexer throws if the item id is missing from master data.
					MasterItemData.ItemData itemData = masterItemData.dictionary[id];

					string addText = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData(itemData.id);
					
					num.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0023), value, addText);	//"アイテム×{0}{1}"
					break;
				case GameDefine.eRewardType.Card:		// 報酬がカードの場合
					cardIcon.gameObject.SetActive(true);

					MasterCardData.CardData cardData = _masterDataManager.masterCardData.GetData(id);

					SetCardIcon(cardData, addValue1, addValue2, iconNum);

					// Card and room item icons get the serial id index + i passed in from
					// SetMissionData.
					cardIcon.serialId = index;

					num.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0036);  //"カード"

					break;
				case GameDefine.eRewardType.RoomItem:	// 報酬がルームアイテムの場合
					cardIcon.gameObject.SetActive(true);
					// Both placeholders use the same id padded to six digits, e.g. id 42 gives
					// "Room/Icon/000042/room_item_000042_ss".
					cardIcon.SetTexture(_missionPanel.GetTexture(string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_ss", id)));
					cardIcon.serialId = index;

					num.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0029), value);	//"×{0}"

					break;
				case GameDefine.eRewardType.LiveData:
					// Music rewards hide the card icon and draw their texture directly on the
					// thumbnail.
					cardIcon.gameObject.SetActive(false);

					_thumbIcon[iconNum].mainTexture = _missionPanel.GetTexture(StageUtil.GetRewardIconTexturePath((int)_rewardType, id));
					cardIcon.SetPushEnable(false);

					num.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0033);	//”「楽曲」”

					break;
				case GameDefine.eRewardType.Community:
					cardIcon.gameObject.SetActive(true);
					cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_00008_ss"));
					cardIcon.SetPushEnable(false);
					num.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0034);
					break;
				case GameDefine.eRewardType.Emblem:
					cardIcon.gameObject.SetActive(true);
					cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_00007_ss"));
					cardIcon.SetPushEnable(false);
					num.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0035);
					break;
			}
		}

		/// <summary>
		///  プレートから詳細画面へ行くボタン
		/// </summary>
		public void OnClickMissionDetail()
		{
			// 報酬受け取りボタンを押すときは報酬受け取り関数へ
			if (_isGetReward) {
				// The claim path returns early, so the detail screen is not opened on the same
				// press.
				_missionPanel.OnPushGetRewardButton((int)_missionType, _infoData.id);

				return;
			}

			// Passes the rate and the music name and icon as SetMissionData left them; for
			// non-music missions these are empty.
			_missionPanel.OnPushDetailButtton(_missionTabType, _infoData, _rate, _labelMusicName.text, _musicIcon.spriteName);
		}
		/// <summary>
		/// Only cardLevel is used here, and it is shown as the icon's status label.
		/// </summary>
		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep, int iconNum)
		{
			CardIcon cardIcon = _cardIcon[iconNum];
			cardIcon.cardId = cardData.id;
			cardIcon.SetActiveAll(false);
			cardIcon.SetProtectFlag(false);
			// The format string is passed to the card icon, which uses it to build the card
			// texture path.
			cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_ss");
			cardIcon.SetRibbonType(0);
			cardIcon.SetCardStatus(0);
			cardIcon.SetCircleClear();
			cardIcon.SetStatusLabel(cardLevel);
		}
	}
}
