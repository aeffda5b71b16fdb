using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// アタポンイベント 報酬リスト. Lists the event's point rewards, point rank rewards or score
	/// rank rewards; a card or room item reward opens its detail when its icon is pressed.
	/// </summary>
	public class AtaponRewardList : ViewBase
	{
		public enum eRewardListType
		{
			PointReward,
			PointRankReward,
			ScoreRankReward,
		}

		private const string CARD_L_PATH = "Card/{0:000000}/card/card_{0:000000}_l";
		private const string CARD_PETIT_PATH = "Card/{0:000000}/petit/petit_{0:000000}";
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

		[SerializeField] private AtaponRewardPopupManager _popupManager;
		[SerializeField] private WrapScrollManager _wrapScrollManager;
		/// <summary>The tabs that switch the list, one a list type in eRewardListType order.</summary>
		[SerializeField] private UIToggle[] _listTabs;

		private eRewardListType _listType = eRewardListType.PointReward;
		private int _eventPoint;

		private List<MasterAtaponPointReward.AtaponPointReward> _pointRewardList = new List<MasterAtaponPointReward.AtaponPointReward>();
		private List<MasterAtaponPointRankReward.AtaponPointRankReward> _pointRankRewardList = new List<MasterAtaponPointRankReward.AtaponPointRankReward>();
		private List<MasterAtaponScoreRankReward.AtaponScoreRankReward> _scoreRankRewardList = new List<MasterAtaponScoreRankReward.AtaponScoreRankReward>();

		/// <summary>
		/// Textures are cached by path, so each one is loaded only once per view.
		/// </summary>
		private Dictionary<string, Texture2D> _texturePool = new Dictionary<string, Texture2D>();

		/// <summary>
		/// Cards whose detail assets were downloaded; they are unloaded when the view ends.
		/// </summary>
		private List<int> _idleDetailList = new List<int>();

		private void Start()
		{
			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			WorkDataManager work = SingletonMonoBehaviour<WorkDataManager>.instance;
			int eventId = (int)work.ataponUserData.ataponUserData.eventId;
			_eventPoint = (int)work.ataponUserData.ataponUserData.userEventPoint;

			_pointRewardList = master.masterAtaponPointReward.GetListWithEventIdOrderByIdAsc(eventId);
			_pointRankRewardList = master.masterAtaponPointRankReward.GetListWithEventIdOrderByIdAsc(eventId);
			_scoreRankRewardList = master.masterAtaponScoreRankReward.GetListWithEventIdOrderByIdAsc(eventId);

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.AddLoadResource("atlas_ataponcommon.unity3d");
			sceneManager.AddLoadResource("atlas_eventcommon.unity3d");
			sceneManager.AddLoadResource("atlas_cardiconcommon.unity3d");
			sceneManager.AddLoadResource("atlas_detail.unity3d");
			sceneManager.AddLoadResource("atlas_member.unity3d");
			// The reward icons are loaded with the view, so GetTexture finds them.
			for (int i = 0; i < _pointRewardList.Count; i++)
			{
				sceneManager.AddLoadResource(StageUtil.GetRewardIconAssetBundlePath(_pointRewardList[i].rewardType, _pointRewardList[i].rewardId));
			}
			for (int i = 0; i < _pointRankRewardList.Count; i++)
			{
				sceneManager.AddLoadResource(StageUtil.GetRewardIconAssetBundlePath(_pointRankRewardList[i].rewardType, _pointRankRewardList[i].rewardId));
			}
			for (int i = 0; i < _scoreRankRewardList.Count; i++)
			{
				sceneManager.AddLoadResource(StageUtil.GetRewardIconAssetBundlePath(_scoreRankRewardList[i].rewardType, _scoreRankRewardList[i].rewardId));
			}
			sceneManager.StartLoad();
		}

		public override void FinishLoad()
		{
			_popupManager.CreatePopupIdleInfo();
			_popupManager.CreatePopupRoomItemInfo();
			_wrapScrollManager.CreateList(GetListCount(), new WrapScrollManager.InitPlate(this.InitPlate), new WrapScrollManager.PlateSetData(this.SetPlateData));
			for (int i = 0; i < _listTabs.Length; i++)
			{
				EventDelegate onChange = new EventDelegate(this, "OnChangeListTab");
				onChange.parameters[0].value = i;
				_listTabs[i].onChange.Add(onChange);
			}
			base.FinishLoad();
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
		}

		public override void FinishLoadFadeIn()
		{
			List<string> cardPathList = new List<string>();
			for (int i = 0; i < _idleDetailList.Count; i++)
			{
				int cardId = _idleDetailList[i];
				cardPathList.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
				cardPathList.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
				cardPathList.Add(string.Format("v/card_{0}.acb", cardId));
			}
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(cardPathList);
			base.FinishLoadFadeIn();
		}

		public override void OnClickBackButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Top, false);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			base.OnClickBackButton();
		}

		public override void OnPushOsBackKey()
		{
			if (_popupManager.IsPopupOpen())
			{
				_popupManager.ClosePopup();
				return;
			}
			OnClickBackButton();
		}

		/// <summary>
		/// A list tab turned on shows its list; the tab turned off by it does nothing.
		/// </summary>
		private void OnChangeListTab(int listType)
		{
			if (UIToggle.current.value)
			{
				ChangeListType(listType);
			}
		}

		/// <summary>
		/// Shows another of the three lists; the same list again does nothing.
		/// </summary>
		public void ChangeListType(int listType)
		{
			if ((eRewardListType)listType == _listType)
			{
				return;
			}
			_listType = (eRewardListType)listType;
			_wrapScrollManager.RecreateScrollView(GetListCount());
		}

		private int GetListCount()
		{
			switch (_listType)
			{
				case eRewardListType.PointRankReward:
					return _pointRankRewardList.Count;
				case eRewardListType.ScoreRankReward:
					return _scoreRankRewardList.Count;
				default:
					return _pointRewardList.Count;
			}
		}

		private void InitPlate(GameObject plate)
		{
			plate.GetComponent<AtaponRewardPlate>().Init(this);
		}

		private void SetPlateData(GameObject obj, int index)
		{
			AtaponRewardPlate plate = obj.GetComponent<AtaponRewardPlate>();
			switch (_listType)
			{
				case eRewardListType.PointRankReward:
					plate.SetDataPointRankReward(index, _pointRankRewardList[index]);
					break;
				case eRewardListType.ScoreRankReward:
					plate.SetDataScoreRankReward(index, _scoreRankRewardList[index]);
					break;
				default:
					plate.SetDataPointReward(index, _pointRewardList[index], _eventPoint);
					break;
			}
		}

		private void GetReward(int index, out int rewardType, out int rewardId)
		{
			switch (_listType)
			{
				case eRewardListType.PointRankReward:
					rewardType = _pointRankRewardList[index].rewardType;
					rewardId = _pointRankRewardList[index].rewardId;
					break;
				case eRewardListType.ScoreRankReward:
					rewardType = _scoreRankRewardList[index].rewardType;
					rewardId = _scoreRankRewardList[index].rewardId;
					break;
				default:
					rewardType = _pointRewardList[index].rewardType;
					rewardId = _pointRewardList[index].rewardId;
					break;
			}
		}

		public Texture2D GetTexture(string path)
		{
			if (!_texturePool.ContainsKey(path))
			{
				Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
				_texturePool.Add(path, texture);
			}
			return _texturePool[path];
		}

		/// <summary>
		/// Opens the detail of the card reward at index of the shown list. Its large image, petit
		/// image and voice are downloaded the first time.
		/// </summary>
		public void OnPressIdleIcon(int index)
		{
			int rewardType;
			int cardId;
			GetReward(index, out rewardType, out cardId);
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);

			bool beforeEnable = _wrapScrollManager.enabledScrollView;
			if (beforeEnable)
			{
				_wrapScrollManager.enabledScrollView = false;
			}
			_popupManager.scrollViewEnableData.defaultEnable = beforeEnable;
			_popupManager.scrollViewEnableData.scrollView = _wrapScrollManager.GetScrollView();

			if (!_idleDetailList.Contains(cardId))
			{
				_idleDetailList.Add(cardId);
				List<string> idlePathList = new List<string>();
				idlePathList.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
				idlePathList.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
				idlePathList.Add(string.Format("v/card_{0}.acb", cardId));
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(idlePathList, delegate {
					OpenIdleInfo(cardData);
				}, true, false));
			}
			else
			{
				OpenIdleInfo(cardData);
			}
		}

		private void OpenIdleInfo(MasterCardData.CardData cardData)
		{
			_popupManager.idleInfo.SetMasterCardData(cardData, delegate {
				_popupManager.Open(AtaponRewardPopupManager.ePopupType.IdleInfo);
			}, GetTexture(string.Format(CARD_L_PATH, cardData.id)), true, false, GetTexture(string.Format(CARD_PETIT_PATH, cardData.id)));
		}

		/// <summary>
		/// Opens the information of the room item reward at index of the shown list, at level 1.
		/// </summary>
		public void OnPressRoomItemIcon(int index)
		{
			int rewardType;
			int roomItemId;
			GetReward(index, out rewardType, out roomItemId);
			_popupManager.roomItemInfo.SetRoomItemData(new object[] { RoomUIManager.ePopupType.INFO_STOREHOUSE, roomItemId, 1 }, GetTexture(string.Format(ROOMITEM_ASSET_PATH, roomItemId)));
			_popupManager.Open(AtaponRewardPopupManager.ePopupType.RoomItemInfo);
		}
	}
}
