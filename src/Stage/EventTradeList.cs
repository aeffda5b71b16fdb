using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// イベント交換所. Lists the exchange lineup of the event whose top screen opened it; a card or
	/// room item reward opens its detail when its icon is pressed, and a row's exchange button
	/// asks to exchange the count chosen on it and shows what was got.
	/// </summary>
	public class EventTradeList : ViewBase
	{
		private const string CARD_L_PATH = "Card/{0:000000}/card/card_{0:000000}_l";
		private const string CARD_PETIT_PATH = "Card/{0:000000}/petit/petit_{0:000000}";
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

		[SerializeField] private EventTradePopupManager _popupManager;
		[SerializeField] private WrapScrollManager _wrapScrollManager;
		/// <summary>The count list popup (EventExchangePopupListDialog) that the count text box opens.</summary>
		[SerializeField] private GameObject _prefabCountPopup;

		private WorkEventData.EventType _eventType;
		private List<MasterEventExchangeData.EventExchangeData> _exchangeList = new List<MasterEventExchangeData.EventExchangeData>();

		/// <summary>
		/// The count chosen on each row of the lineup, so a row keeps it while the list scrolls.
		/// </summary>
		private int[] _exchangeCountList = new int[0];

		/// <summary>
		/// Textures are cached by path, so each one is loaded only once per view.
		/// </summary>
		private Dictionary<string, Texture2D> _texturePool = new Dictionary<string, Texture2D>();

		/// <summary>
		/// The row, count and price of the exchange the open confirmation asks about.
		/// </summary>
		private int _tradeIndex;
		private int _tradeNum;
		private bool _tradeDiscountFlag;

		/// <summary>
		/// Cards whose detail assets were downloaded; they are unloaded when the view ends.
		/// </summary>
		private List<int> _idleDetailList = new List<int>();

		/// <summary>
		/// The lineup is that of the event the top screen set in TempData.eventExchangeData.
		/// </summary>
		private void Start()
		{
			MasterEventExchangeData masterExchange = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventExchangeData;
			int eventId = SingletonMonoBehaviour<TempData>.instance.eventExchangeData.eventId;
			WorkEventData.OpenEventInfo eventInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventId);
			if (eventInfo != null)
			{
				_eventType = (WorkEventData.EventType)eventInfo.eventType;
			}
			masterExchange.SetEventList(eventId);
			_exchangeList = new List<MasterEventExchangeData.EventExchangeData>(masterExchange.eventIdList);
			_exchangeCountList = new int[_exchangeList.Count];

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.AddLoadResource("atlas_eventcommon.unity3d");
			sceneManager.AddLoadResource("atlas_cardiconcommon.unity3d");
			sceneManager.AddLoadResource("atlas_detail.unity3d");
			sceneManager.AddLoadResource("atlas_member.unity3d");
			// The reward icons are loaded with the view, so GetTexture finds them.
			for (int i = 0; i < _exchangeList.Count; i++)
			{
				sceneManager.AddLoadResource(StageUtil.GetRewardIconAssetBundlePath(_exchangeList[i].getType, _exchangeList[i].getId));
			}
			sceneManager.StartLoad();
		}

		public override void FinishLoad()
		{
			_popupManager.CreatePopupIdleInfo(_wrapScrollManager);
			_popupManager.CreatePopupRoomItemInfo();
			_popupManager.CreatePopupConfirm(_eventType, new EventDelegate(this, "OnClickTradeYes"));
			_popupManager.CreatePopupResult();
			_wrapScrollManager.CreateList(_exchangeList.Count, new WrapScrollManager.InitPlate(this.InitPlate), new WrapScrollManager.PlateSetData(this.SetPlateData));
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
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.ChangeView(sceneManager.GetPrevViewId(), false);
			sceneManager.PlayTitleBarSceneOutAnimation();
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

		private void InitPlate(GameObject plate)
		{
			EventTradePlate tradePlate = plate.GetComponent<EventTradePlate>();
			tradePlate.Init(this, _eventType);
			tradePlate.CallbackTradeItemScript = OnTradeItem;
			tradePlate.CallbackPlusMinusScript = OnChangeCount;
			tradePlate.CallbackClickTextBox = OnClickCountTextBox;
		}

		private void SetPlateData(GameObject obj, int index)
		{
			obj.GetComponent<EventTradePlate>().SetDataTradeData(index, _exchangeList[index], 0, _exchangeCountList[index]);
		}

		/// <summary>
		/// The plus and minus buttons and the count popup of a row: its chosen count is kept.
		/// </summary>
		private void OnChangeCount(int index, int count)
		{
			_exchangeCountList[index] = count;
		}

		/// <summary>
		/// The count text box of a row: a list of the counts from 0 up to what can be exchanged
		/// opens, and the chosen one goes to the row.
		/// </summary>
		private void OnClickCountTextBox(int index, int num, EventTradePlate tradePlate)
		{
			GameObject popupObj = Instantiate(_prefabCountPopup);
			popupObj.transform.parent = transform.parent;
			popupObj.transform.localScale = Vector3.one;
			popupObj.transform.localPosition = Vector3.zero;
			popupObj.GetComponent<EventExchangePopupListDialog>().Init(num, tradePlate.CallbackSelectedNum, null);
		}

		/// <summary>
		/// The exchange button of a row: the confirmation of num of the lineup entry at index, at
		/// the discounted price while the discount holds, opens.
		/// </summary>
		private void OnTradeItem(int index, int num, bool discountFlag)
		{
			_tradeIndex = index;
			_tradeNum = num;
			_tradeDiscountFlag = discountFlag;
			MasterEventExchangeData.EventExchangeData exchangeData = _exchangeList[index];
			_popupManager.confirm.SetConfirmData(exchangeData, num, GetTexture(StageUtil.GetRewardIconTexturePath((int)exchangeData.getType, (int)exchangeData.getId)), discountFlag);
			_popupManager.Open(EventTradePopupManager.ePopupType.Confirm);
		}

		/// <summary>
		/// The confirmation's trade button: the exchange is sent for its cost. The reply sets the
		/// holdings and the exchange count; the row's count goes back to 0, the list is shown
		/// again and the result opens.
		/// </summary>
		private void OnClickTradeYes()
		{
			_popupManager.ClosePopup();
			int index = _tradeIndex;
			int num = _tradeNum;
			MasterEventExchangeData.EventExchangeData exchangeData = _exchangeList[index];
			int costValue = _tradeDiscountFlag ? (int)exchangeData.discountCostValue : (int)exchangeData.costValue;
			CaravanExchangeTask task = new CaravanExchangeTask();
			task.SetParameter((int)exchangeData.costId, (int)exchangeData.costType, costValue * num, (int)exchangeData.groupId, num);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, delegate {
				_exchangeCountList[index] = 0;
				_wrapScrollManager.ResetPlatePosition();
				_popupManager.result.SetResultData(exchangeData, num, GetTexture(StageUtil.GetRewardIconTexturePath((int)exchangeData.getType, (int)exchangeData.getId)));
				_popupManager.Open(EventTradePopupManager.ePopupType.Result);
			}));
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
		/// Opens the detail of the card got by the lineup entry at index. Its large image, petit
		/// image and voice are downloaded the first time.
		/// </summary>
		public void OnPressIdleIcon(int index)
		{
			int cardId = (int)_exchangeList[index].getId;
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);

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
				_popupManager.Open(EventTradePopupManager.ePopupType.IdleInfo);
			}, GetTexture(string.Format(CARD_L_PATH, cardData.id)), true, false, GetTexture(string.Format(CARD_PETIT_PATH, cardData.id)));
		}

		/// <summary>
		/// Opens the information of the room item got by the lineup entry at index, at level 1.
		/// </summary>
		public void OnPressRoomItemIcon(int index)
		{
			int roomItemId = (int)_exchangeList[index].getId;
			_popupManager.roomItemInfo.SetRoomItemData(new object[] { RoomUIManager.ePopupType.INFO_STOREHOUSE, roomItemId, 1 }, GetTexture(string.Format(ROOMITEM_ASSET_PATH, roomItemId)));
			_popupManager.Open(EventTradePopupManager.ePopupType.RoomItemInfo);
		}
	}
}
