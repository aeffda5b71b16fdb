/*
 * Fills a mission detail popup: fixed captions, description text, progress gauge, an optional
 * live-show song row, and up to two reward slots built from master data. Init must run first: it
 * stores the panel used to load textures, gets the master data singleton and creates one card icon
 * per thumbnail slot. SetMissionDetailInfo then looks up every master row for the mission id and
 * calls SetRewardInfo once per row with the row index as slot number, then lays out the gauge and
 * reward block. SetRewardInfo shows or hides each slot's widgets by reward type, and for cards it
 * calls SetCardIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;

namespace Stage
{
public class MissionDetailPopup : MonoBehaviour {


	//========================================

	private const float POPUP_HEIGHT = 520f;

	private const float TOP_POS_Y_SINGLE = 102f;
	private const float CENTER_POS_Y_SINGLE = 100f;

	/// <summary>
	/// Y of the reward block. When a live song row is shown, REWARD_DIFF_Y moves it down, giving
	/// -76 + -15 = -91; otherwise it stays at -76.
	/// </summary>
	private const float REWARD_POS_Y = -76f;
	private const float REWARD_DIFF_Y = -15f;

	/// <summary>
	/// Gauge Y without a song row. GAUGE_POS_LIVE is used with one, leaving space for the song name
	/// above the gauge.
	/// </summary>
	private const float GAUGE_POS_NORMAL = -15f;
	private const float GAUGE_POS_LIVE = -50f;
	
	//========================================

	//--------------------
	//座標調整用
	//--------------------

	[SerializeField]	private UILabel		_labelTitle;
	[SerializeField]	private UILabel		_labelProgress;
	[SerializeField]	private UILabel		_labelMissionDetail;
	[SerializeField]	private UILabel		_labelAchievementRate;
	[SerializeField]	private UILabel		_labelReward;
	/// <summary>
	/// The per-slot arrays here and below are read with the same slot number in SetRewardInfo, so
	/// each needs at least as many entries as rewards are shown.
	/// </summary>
	[SerializeField]	private UILabel[]	_labelRewardName;
	[SerializeField]	private UILabel		_labelMusicName;

	[SerializeField]	private UILabel[]	_labelCardName;
	[SerializeField]	private UILabel[]	_labelMusicNameInfo;
	[SerializeField]	private UILabel[]	_labelStoryName;

	[SerializeField]	private UISprite	_gauge;

	/// <summary>
	/// Each entry gets its own card icon in Init. This length sets how many slots exist, and it may
	/// not exceed the two entries of _cardIcon.
	/// </summary>
	[SerializeField]	private UITexture[]	_thumbIcon;
	[SerializeField]	private UISprite	_spMusicIcon;

	[SerializeField]	private UISprite[]	_typeIcon;
	[SerializeField]	private UISprite[]	_rarityIcon;
	[SerializeField]	private UISprite[]	_musicTypeIcon;

	//TOP
	[SerializeField]	GameObject			_top;
	//CENTER
	[SerializeField]	GameObject			_center;
	//GAUGE
	[SerializeField]	GameObject			_objGauge;
	//REWARD
	[SerializeField]	GameObject			_objReward;

	[SerializeField]	GameObject[]		_objCardInfo;
	[SerializeField]	GameObject[]		_objMusicInfo;
	[SerializeField]	GameObject[]		_objStoryInfo;

	[SerializeField]	GameObject		_prefCardIcon;

	[SerializeField]	UIScrollView	_scrollView;
	[SerializeField]	UIDragScrollView	_dragScrollView;
	//-----------------------

	MasterDataManager		_masterDataManager;

	/// <summary>
	/// Slot 0 and slot 1 card icons, filled by Init. SetRewardInfo and SetCardIcon index this array
	/// by slot.
	/// </summary>
	CardIcon[]				_cardIcon = new CardIcon[2];

	//-----------------------

	MissionPanel	_missionPanel;

	/// <summary>
	/// Overwritten on every SetRewardInfo call, so after SetMissionDetailInfo it holds the type of
	/// the last reward row.
	/// </summary>
	GameDefine.eRewardType	_rewardType;

	/// <summary>
	/// Stays 0 until the first SetMissionDetailInfo call.
	/// </summary>
	float			_popupHeight;
	public float	popupHeight {get{return _popupHeight;}}

	

	//=============================
	//初期化
	//=============================
	public void Init(MissionPanel missionPanel)
	{
		// Kept for GetTexture, which every reward slot uses to load its icon.
		_missionPanel = missionPanel;

		//インスタンス
		_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

		//カードサムネ
		for(int ii=0; ii < _thumbIcon.Length; ii++){

			// Creates the card icon prefab as a child of the thumbnail, so the icon and the
			// thumbnail texture share the same slot position.
			GameObject resultObject = NGUITools.AddChild(_thumbIcon[ii].gameObject, _prefCardIcon);
			_cardIcon[ii] = resultObject.GetComponent<CardIcon>();
			//アクティブを切っておく
			_cardIcon[ii].SetActiveAll(false);
		}

		// Captions are set once here; only SetMissionDetailInfo changes the rest of the popup.
		SetDefaultData();
	}

	//=============================
	//データ基本設定
	//=============================
	private void SetDefaultData()
	{
		//固定テキスト
		_labelTitle.text		= _masterDataManager.GetStaticText(StaticText.TextId.Mission0010);
		// _labelTitle (above), _labelProgress and _labelReward are static texts fetched by id, so
		// they follow the master text table.
		_labelProgress.text		= _masterDataManager.GetStaticText(StaticText.TextId.Mission0011);
		_labelReward.text		= _masterDataManager.GetStaticText(StaticText.TextId.Mission0012);
	}

	//=============================
	//スクロールビューリセット
	//=============================
	public void ResetScrollPos()
	{
		// Scrolls the content back to its start, for example before the popup is shown again.
		_scrollView.ResetPosition();
	}

	//=============================
	//詳細情報設定
	//=============================
	public void SetMissionDetailInfo(WorkMissionData.MissionInfoData infoData, float rate, string musicName = "", string musicIcon = "")
	{
		// Keeps the empty string for an unhandled mission type, which then shows a blank
		// description and no rewards.
		string missionDetail	= string.Empty;
		// Number of master rows for the mission. Only whether it exceeds 1 is used later, to show
		// or hide the second slot.
		int rewardNum = 0;

		//報酬数
		switch(infoData.type){

		// The four mission types differ only in which master table is read. Each holds one row per
		// reward, and all rows share the mission id and description.
		case WorkMissionData.MissionInfoData.MissionType.Daily:
			MasterDailyMission masterDailyMission		= _masterDataManager.masterDailyMission;
			List<MasterDailyMission.DailyMission>		dailyMissionData = masterDailyMission.GetListWithDailyMissionId((int)infoData.id);

			// Row 0 supplies the description, so the list must have at least one row; indexing an
			// empty list throws.
			missionDetail = dailyMissionData[0].discriptionDetail;
			rewardNum = dailyMissionData.Count;

			for (int ii = 0; ii < dailyMissionData.Count; ii++){
				MasterDailyMission.DailyMission	missionData = dailyMissionData[ii];

				//報酬情報
				int rewardType		= (int)missionData.rewardType;
				int rewardId		= (int)missionData.rewardId;
				int rewardValue		= (int)missionData.rewardNum;
				int rewardAddValue1	= (int)missionData.addValue1;
				int rewardAddValue2	= (int)missionData.addValue2;
				int rewardAddValue3	= (int)missionData.addValue3;

				// The row index is passed both as index (which becomes the icon's serialId) and as
				// count (which picks the slot).
				SetRewardInfo (ii, rewardType, rewardId, rewardValue, rewardAddValue1, rewardAddValue2, rewardAddValue3, ii);

			}
			break;
		case WorkMissionData.MissionInfoData.MissionType.Weekly:
			MasterWeeklyMission masterWeeklyMission		= _masterDataManager.masterWeeklyMission;
			List<MasterWeeklyMission.WeeklyMission>		weeklyMissionData = masterWeeklyMission.GetListWithWeeklyMissionId((int)infoData.id);

			missionDetail = weeklyMissionData[0].discriptionDetail;
			rewardNum = weeklyMissionData.Count;

			for (int ii = 0; ii < weeklyMissionData.Count; ii++){
				MasterWeeklyMission.WeeklyMission	missionData = weeklyMissionData[ii];

				//報酬情報
				int rewardType		= (int)missionData.rewardType;
				int rewardId		= (int)missionData.rewardId;
				int rewardValue		= (int)missionData.rewardNum;
				int rewardAddValue1	= (int)missionData.addValue1;
				int rewardAddValue2	= (int)missionData.addValue2;
				int rewardAddValue3	= (int)missionData.addValue3;

				SetRewardInfo (ii, rewardType, rewardId, rewardValue, rewardAddValue1, rewardAddValue2, rewardAddValue3, ii);

			}
			break;

		case WorkMissionData.MissionInfoData.MissionType.Normal:
			MasterNormalMission masterNormalMission		= _masterDataManager.masterNormalMission;
			List<MasterNormalMission.NormalMission>		normalMissionData = masterNormalMission.GetListWithNormalMissionId((int)infoData.id);

			missionDetail = normalMissionData[0].discriptionDetail;
			rewardNum = normalMissionData.Count;

			for (int ii = 0; ii < normalMissionData.Count; ii++){
				MasterNormalMission.NormalMission	missionData = normalMissionData[ii];

				//報酬情報
				int rewardType		= (int)missionData.rewardType;
				int rewardId		= (int)missionData.rewardId;
				int rewardValue		= (int)missionData.rewardNum;
				int rewardAddValue1	= (int)missionData.addValue1;
				int rewardAddValue2	= (int)missionData.addValue2;
				int rewardAddValue3	= (int)missionData.addValue3;

				SetRewardInfo (ii, rewardType, rewardId, rewardValue, rewardAddValue1, rewardAddValue2, rewardAddValue3, ii);
			}
			break;


		case WorkMissionData.MissionInfoData.MissionType.Limited:
			MasterLimitedMission masterLimitedMission		= _masterDataManager.masterLimitedMission;
			List<MasterLimitedMission.LimitedMission>		limitedMissionData = masterLimitedMission.GetListWithLimitedMissionId((int)infoData.id);

			missionDetail = limitedMissionData[0].discriptionDetail;
			rewardNum = limitedMissionData.Count;

			for (int ii = 0; ii < limitedMissionData.Count; ii++){
				MasterLimitedMission.LimitedMission	missionData = limitedMissionData[ii];

				//報酬情報
				int rewardType		= (int)missionData.rewardType;
				int rewardId		= (int)missionData.rewardId;
				int rewardValue		= (int)missionData.rewardNum;
				int rewardAddValue1	= (int)missionData.addValue1;
				int rewardAddValue2	= (int)missionData.addValue2;
				int rewardAddValue3	= (int)missionData.addValue3;

				SetRewardInfo (ii, rewardType, rewardId, rewardValue, rewardAddValue1, rewardAddValue2, rewardAddValue3, ii);
			}
			break;

		default:
			break;
		}

		// Applied after the switch so an unhandled type clears any earlier description.
		_labelMissionDetail.text = missionDetail;

		//ゲージ
		_gauge.fillAmount	= rate;

		//達成数
		_labelAchievementRate.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0080), infoData.clearNum, infoData.conditionValue);

		//生ライブの設定
		float reward_diff_y = 0f;
		Vector3 objLocalPos = _objGauge.transform.localPosition;
		// Both song values are required. A name without an icon, or an icon without a name, is
		// treated as no song.
		if(!string.IsNullOrEmpty(musicName) && !string.IsNullOrEmpty(musicIcon)){
			_labelMusicName.gameObject.SetActive(true);
			_labelMusicName.text = musicName;
			_spMusicIcon.spriteName = musicIcon;

			objLocalPos.y = GAUGE_POS_LIVE;
			// Only this branch moves the reward block down. The else branch leaves reward_diff_y
			// at 0.
			reward_diff_y = REWARD_DIFF_Y;

		}else{
			_labelMusicName.gameObject.SetActive(false);
			objLocalPos.y = GAUGE_POS_NORMAL;
		}

		// The gauge position is copied, edited and written back because localPosition returns a
		// copy; editing y on the property itself would not compile.
		_objGauge.transform.localPosition = objLocalPos;

		//スクロールビュー有効
		_scrollView.enabled = true;
		_scrollView.ResetPosition();
		// Rebinds the drag handler to this scroll view so dragging the content scrolls it.
		_dragScrollView.scrollView = _scrollView;

		//座標
		Vector3 topLocalPos = Vector3.zero;
		Vector3 centerLocalPos = Vector3.zero;
		// Starts from the current position, so the block's x and z are kept and only y is replaced
		// below.
		Vector3 rewardLocalPos = _objReward.transform.localPosition;
			
		_popupHeight = POPUP_HEIGHT;

		//報酬アイコン
		topLocalPos.y = TOP_POS_Y_SINGLE;
		centerLocalPos.y = CENTER_POS_Y_SINGLE;

		// Top and center always receive the fixed single-layout Y values, with x and z at 0,
		// whatever the reward count.
		_top.transform.localPosition = topLocalPos;
		_center.transform.localPosition = centerLocalPos;

		// With two or more rows the second thumbnail is shown; with one it is hidden. The reward
		// block gets the same Y in both cases: -76, or -91 with a song row.
		if(rewardNum > 1){
			_thumbIcon[1].gameObject.SetActive(true);
			rewardLocalPos.y = (REWARD_POS_Y + reward_diff_y);
			_objReward.transform.localPosition = rewardLocalPos;
		}else{
			_thumbIcon[1].gameObject.SetActive(false);
			rewardLocalPos.y = (REWARD_POS_Y + reward_diff_y);
			_objReward.transform.localPosition = rewardLocalPos;
		}

	}



	//=============================
	//報酬情報設定
	//=============================
	public void SetRewardInfo(int index, int type, int id, int value, int addValue1, int addValue2, int addValue3, int count)
	{
		CardIcon		cardIcon			= _cardIcon[count];
		UILabel			labelRewardName		= _labelRewardName[count];
		UITexture		thumbIcon			= _thumbIcon[count];

		GameObject		objCardInfo			= _objCardInfo[count];
		UISprite		typeIcon			= _typeIcon[count];
		UISprite		rarityIcon			= _rarityIcon[count];
		UILabel			labelCardName		= _labelCardName[count];

		GameObject		objMusicInfo		= _objMusicInfo[count];
		UISprite		musicTypeIcon		= _musicTypeIcon[count];
		UILabel			labelMusicName		= _labelMusicNameInfo[count];

		GameObject		objStoryInfo		= _objStoryInfo[count];
		UILabel			labelStoryName		= _labelStoryName[count];

		// The raw int from the master row is cast without a range check. An unknown value falls to
		// the default case.
		_rewardType = (GameDefine.eRewardType)type;

		switch(_rewardType){

		case GameDefine.eRewardType.Money:
			//報酬名
			cardIcon.gameObject.SetActive(true);
			// Hides the icon's child parts so only the plain item texture set below is visible.
			cardIcon.SetActiveAll(false);

			objCardInfo.SetActive(false);
			objMusicInfo.SetActive(false);

			labelRewardName.gameObject.SetActive(true);
			objStoryInfo.SetActive(false);

			cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_90001_s"));
			cardIcon.SetPushEnable(false);

			//報酬名
			labelRewardName.text		= string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Present0036), value);

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			break;


		case GameDefine.eRewardType.FriendPoint:
			//報酬名
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetActiveAll(false);

			objCardInfo.SetActive(false);
			objMusicInfo.SetActive(false);

			labelRewardName.gameObject.SetActive(true);
			objStoryInfo.SetActive(false);

			cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_90011_s"));
			cardIcon.SetPushEnable(false);

			//報酬名
			labelRewardName.text		= string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Present0037), value);

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			break;


		// Both jewel kinds share one icon and one caption.
		case GameDefine.eRewardType.ChargeJewel:
		case GameDefine.eRewardType.FreeJewel:
			//報酬名
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetActiveAll(false);

			objCardInfo.SetActive(false);
			objMusicInfo.SetActive(false);

			labelRewardName.gameObject.SetActive(true);
			objStoryInfo.SetActive(false);

			cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_90021_s"));
			cardIcon.SetPushEnable(false);

			//報酬名
			labelRewardName.text		= string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Present0038), value);

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			break;

		case GameDefine.eRewardType.Item:
			//報酬名
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetActiveAll(false);

			objCardInfo.SetActive(false);
			objMusicInfo.SetActive(false);

			labelRewardName.gameObject.SetActive(true);
			objStoryInfo.SetActive(false);

			// Pads the id to five digits, for example id 12 gives "Item/item_00012_s".
			cardIcon.SetTexture(_missionPanel.GetTexture(string.Format("Item/item_{0:00000}_s",id)));
			cardIcon.SetPushEnable(false);

			//報酬名
			var master = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
			// Reading by key throws if the item id is missing from the item master.
			var data = master.dictionary[id];

			string addText = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)data.id);
			// The Mission0024 format receives item name, amount and extra text, in that order.
			labelRewardName.text		= string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0024), data.name, value, addText);

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			break;

		// Card rewards replace the name label with the card info block, and the card icon stays
		// tappable.
		case GameDefine.eRewardType.Card:

			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(id);

			//報酬名
			objCardInfo.SetActive(true);
			objMusicInfo.SetActive(false);

			labelRewardName.gameObject.SetActive(false);
			cardIcon.gameObject.SetActive(true);

			//報酬アイコン
			cardIcon.SetActiveAll(false);
			objStoryInfo.SetActive(false);
			// addValue1 and addValue2 from the master row are passed as card level and star step.
			SetCardIcon(cardData, addValue1, addValue2, count);
			cardIcon.SetPushEnable(true);
			// Stores the slot's row index so a tap can tell which reward was pressed.
			cardIcon.serialId = index;
			labelCardName.text			= cardData.name;

			// The attribute number is padded to two digits, for example 2 gives "icon_type_02".
			// Rarity uses the same pattern.
			typeIcon.spriteName			= string.Format("icon_type_{0:D2}", cardData.attribute);
			rarityIcon.spriteName		= string.Format("icon_rarity_{0:D2}", cardData.rarity);

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			break;

		case GameDefine.eRewardType.RoomItem:

			MasterRoomItem.RoomItem roomItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(id);

			//報酬名
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetActiveAll(false);

			objCardInfo.SetActive(false);
			objMusicInfo.SetActive(false);
			labelRewardName.gameObject.SetActive(true);
			objStoryInfo.SetActive(false);

			// The id is padded to six digits and used twice, for example 123 gives
			// "Room/Icon/000123/room_item_000123_s".
			cardIcon.SetTexture(_missionPanel.GetTexture(string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_s",id)));

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			// Room items stay tappable like cards and carry their row index as serialId.
			cardIcon.SetPushEnable(true);
			cardIcon.serialId = index;

			//報酬名
			labelRewardName.text		= roomItemData.name;

			break;

		// This is the only case that hides the card icon and shows the slot's thumbnail texture
		// instead.
		case GameDefine.eRewardType.LiveData:
			objCardInfo.SetActive(false);
			labelRewardName.gameObject.SetActive(false);
			objMusicInfo.SetActive(true);
			objStoryInfo.SetActive(false);

			MasterLiveData.LiveData	liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[id];
			// Both lookups read dictionaries by key, so a live id or song id that is missing
			// throws.
			MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];

			cardIcon.gameObject.SetActive(false);

			//サムネイル表示
			thumbIcon.mainTexture = _missionPanel.GetTexture(StageUtil.GetRewardIconTexturePath((int)_rewardType, id, 0, false));
			cardIcon.SetPushEnable(false);

			// The live type picks the type sprite, for example type 3 gives "icon_type_03".
			NGUISurpport.ChangeSprite(musicTypeIcon, string.Format("icon_type_{0:D2}", liveData.type), true);

			//楽曲名
			labelMusicName.text			= musicData.name;

			break;

		// Community rewards show the story block and hide the name label.
		case GameDefine.eRewardType.Community:
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetActiveAll(false);
			objCardInfo.SetActive(false);
			labelRewardName.gameObject.SetActive(false);
			objMusicInfo.SetActive(false);
			objStoryInfo.SetActive(true);

			MasterStoryDetail.StoryDetail storyDetail = _masterDataManager.masterStoryDetail.Get(id);

			//ストーリー名
			labelStoryName.text = string.Format("{0}の{1}",storyDetail.title, storyDetail.subTitle);

			cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_00008_s"));

			cardIcon.SetPushEnable(false);

			//サムネイル非表示
			thumbIcon.mainTexture = null;
			break;

		case GameDefine.eRewardType.Emblem:
			//報酬名
			cardIcon.gameObject.SetActive(true);
			cardIcon.SetActiveAll(false);

			objCardInfo.SetActive(false);
			objMusicInfo.SetActive(false);

			labelRewardName.gameObject.SetActive(true);
			objStoryInfo.SetActive(false);

			var masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
			var emblemData = masterEmblem.Get(id);
			// An emblem id not found in the master is replaced by a fixed id and looked up again.
			// That fixed id must exist, or emblemData.name throws.
			if( emblemData == null ){
				id = 1000001;
				emblemData = masterEmblem.Get(id);
			}

			labelRewardName.text = emblemData.name;

			cardIcon.SetTexture(_missionPanel.GetTexture("Item/item_00007_s"));
			cardIcon.SetPushEnable(false);

			//サムネイル非表示
			thumbIcon.mainTexture = null;

			break;

		default:
			break;

		}

	}

	/// <summary>
	/// Fills the slot's card icon with a non-protected card: ribbon 0, frame 1, status 0, the
	/// circle clear mark, a level label and extra-small stars. Callers pass the master row's
	/// addValue1 as cardLevel and addValue2 as cardStep.
	/// </summary>
	public void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep, int count)
	{
		CardIcon cardIcon = _cardIcon[count];

		// cardId is stored before the parts are reset, so the icon keeps the card's id for later
		// taps.
		cardIcon.cardId = (int)cardData.id;

		// Hides everything first, so parts left over from an earlier reward in this slot do not
		// remain.
		cardIcon.SetActiveAll(false);

		//プロテクトチェック
		cardIcon.SetProtectFlag(false);

		//cardData
		cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");

		//リボン
		cardIcon.SetRibbonType(0);

		//枠
		cardIcon.SetCardFrame(1);
		
		//カード右のステータスアイコン
		cardIcon.SetCardStatus(0);

		// 丸のクリアマークを付与
		cardIcon.SetCircleClear();

		//Lv
		cardIcon.SetStatusLabel(cardLevel);

		//星
		cardIcon.SetStarRank(cardStep, CardIcon.eCardFrameSize.SIZE_XS);

	}

}

}
