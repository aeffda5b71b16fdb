/*
 * Manages the costume selection popup and the costume icon assets it shows, and rewrites costume
 * ids in the work unit data. Static helpers work out a slot's new costume id from its current one.
 * Other static helpers build candidate lists from common, per-character and per-attribute dress
 * lists, keeping only owned dresses for the latter two. Opening the popup runs a fixed sequence:
 * fill _visibleCostumeIdList, queue a bundle per costume with AddCostumeAsset, download the queue,
 * load icons into _iconTexturePool, then show the popup. A panel's decide button calls back into
 * ChangeCostume, which updates work data and notifies the registered callbacks, and _isParty picks
 * event unit data over normal unit data throughout.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
	public class CostumeSelectManager : SingletonMonoBehaviour<CostumeSelectManager>
	{
		/// <summary>
		/// Fired after a unit slot's costume changes, with the slot index and the costume id as
		/// requested, not the merged value that ChangeWorkCostume stores.
		/// </summary>
		public delegate void CallbackChangeCostume(int index, int costume_id);

		/// <summary>
		/// Fired instead of the index form when ChangeCostume has no unit (unit_id of 0 or less),
		/// as for popups opened through OpenCardCostumeSelect.
		/// </summary>
		public delegate void CallbackChangeCostumeId(int costume_id);

		public delegate void CallbackClosePopup();

		private const string ICON_TEXTURE_FORMAT = "DressSelect/Icon/icon_{0:D3}";

		private const int POPUP_HEIGHT = 590;

		[SerializeField]
		private GameObject _prefabPopup;

		[SerializeField]
		private GameObject _prefabCostumeSelectPopup;

		/// <summary>
		/// Bundle names queued for the next download; FinishDownload clears them once the download
		/// callback has used them.
		/// </summary>
		private List<string> _loadCostumeAssetList = new List<string>();

		/// <summary>
		/// Costume ids offered by the popup, rebuilt by CreateVisibleCostumeList and read by others
		/// through visibleCostumeIdList.
		/// </summary>
		private List<ObscuredInt> _visibleCostumeIdList = new List<ObscuredInt>();

		/// <summary>
		/// Icon textures keyed by costume id; only successful loads are stored, and UnloadAssets
		/// empties it.
		/// </summary>
		private Dictionary<int, Texture2D> _iconTexturePool = new Dictionary<int, Texture2D>();

		/// <summary>
		/// Costume ids queued in step with _loadCostumeAssetList; the download callback loads their
		/// icons before both queues are cleared.
		/// </summary>
		private List<int> _loadingTextureId = new List<int>();

		/// <summary>
		/// Bundle names whose download finished, kept so UnloadAssets can remove them later.
		/// </summary>
		private List<string> _loadedCostumeAssetList = new List<string>();

		private CallbackChangeCostume _callbackChangeCostume;

		private CallbackChangeCostumeId _callbackChangeCostumeId;

		private CallbackClosePopup _callbackClosePopup;

		/// <summary>
		/// Set as soon as an open is requested, before the download starts, and cleared only by
		/// OnAfterClosingPopup.
		/// </summary>
		private bool _isOpenCostumeSelect;

		/// <summary>
		/// Selects event unit data over normal unit data in the open, asset and write methods;
		/// Awake resets it to false.
		/// </summary>
		private bool _isParty;

		private Popup _popupTitleL;

		private CostumeSelectPopup _costumeSelectPopup;

		public CallbackChangeCostume callbackChangeCostume
		{
			set
			{
				_callbackChangeCostume = value;
			}
		}

		public CallbackChangeCostumeId callbackChangeCostumeId
		{
			set
			{
				_callbackChangeCostumeId = value;
			}
		}

		public CallbackClosePopup callbackClosePopup
		{
			set
			{
				_callbackClosePopup = value;
			}
		}

		public List<string> loadCostumeAssetList
		{
			get
			{
				return _loadCostumeAssetList;
			}
		}

		public bool isOpenCostumeSelect
		{
			get
			{
				return _isOpenCostumeSelect;
			}
		}

		public bool isParty
		{
			get
			{
				return _isParty;
			}
			set
			{
				_isParty = value;
			}
		}

		public List<ObscuredInt> visibleCostumeIdList
		{
			get
			{
				return _visibleCostumeIdList;
			}
		}

		/// <summary>
		/// Stores a new costume in a work unit slot, merged with the slot's current id: 100 goes
		/// through GetSSRCostumeId, a unit dress id keeps the last two digits of the current id,
		/// and any other id is stored as given.
		/// </summary>
		public static void ChangeWorkCostume(int unit_id, int position_index, int costume_id, bool is_party = false)
		{
			int workUnitCostumeId = GetWorkUnitCostumeId(unit_id, position_index, is_party);
			if (costume_id == 100)
			{
				costume_id = GetSSRCostumeId(workUnitCostumeId, costume_id);
			}
			else if (DressUtil.IsUnitDressId(costume_id))
			{
				costume_id = GetUnitCostumeId(workUnitCostumeId, costume_id);
			}
			SetWorkUnitCostumeId(unit_id, position_index, costume_id, is_party);
		}

		/// <summary>
		/// Keeps the last three digits of the current id; below 100 they are added to
		/// new_costume_id, otherwise they replace it. Example: current 1005 and new 100 give num 5
		/// and return 105; current 1203 gives num 203 and returns 203.
		/// </summary>
		public static int GetSSRCostumeId(int current_costume_id, int new_costume_id)
		{
			int num = current_costume_id % 1000;
			if (num < 100)
			{
				return new_costume_id + num;
			}
			return num;
		}

		/// <summary>
		/// Adds the last two digits of the current id to the new id, e.g. current 107 and new 300
		/// give 307.
		/// </summary>
		public static int GetUnitCostumeId(int current_costume_id, int new_costume_id)
		{
			int num = current_costume_id % 100;
			new_costume_id += num;
			return new_costume_id;
		}

		/// <summary>
		/// Recomputes and stores a slot's costume after its card changes, returning the stored id.
		/// If the serial has no card data, cardId stays 0 and the common-dress path runs. A card
		/// whose model dress is not a common dress id gets the SSR rule with 100; otherwise
		/// ChangeCommonDressCard decides.
		/// </summary>
		public static int ChangeCard(int unit_id, int position_index, int card_serial, bool is_party = false)
		{
			bool isCommonDress = true;
			int costumeId = GetWorkUnitCostumeId(unit_id, position_index, is_party);
			int cardId = 0;
			if (SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId(card_serial))
			{
				WorkCardData.CardData cardDataWithSerial = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(card_serial);
				cardId = cardDataWithSerial.GetCardId();
				int modelDressId = StageUtil.GetModelDressId(cardId);
				isCommonDress = StageUtil.IsModelCommonDressId(modelDressId);
			}
			if (isCommonDress)
			{
				costumeId = ChangeCommonDressCard(cardId, costumeId);
			}
			else
			{
				costumeId = GetSSRCostumeId(costumeId, 100);
			}
			SetWorkUnitCostumeId(unit_id, position_index, costumeId, is_party);
			return costumeId;
		}

		/// <summary>
		/// A costume id that is not a unit dress id shrinks to its last two digits. A unit dress id
		/// is kept only when the card exists and can equip it, giving the converted real id plus
		/// those two digits; otherwise the converted real id is subtracted from costume_id.
		/// </summary>
		public static int ChangeCommonDressCard(int card_id, int costume_id)
		{
			int commonDressId = costume_id % 100;
			if (!DressUtil.IsUnitDressId(costume_id))
			{
				return commonDressId;
			}
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(card_id);
			int realCostumeId = DressUtil.ConvertRealCostumeId(costume_id);
			if (cardData != null && DressUtil.IsEquipableDress(costume_id, (int)cardData.charaId, (GameDefine.eAttributeType)(int)cardData.attribute))
			{
				// commonDressId is already a remainder of 100, so GetUnitCostumeId adds it
				// unchanged to realCostumeId.
				costume_id = GetUnitCostumeId(commonDressId, realCostumeId);
			}
			else
			{
				costume_id -= realCostumeId;
			}
			return costume_id;
		}

		/// <summary>
		/// Appends every common dress, skipping the entry 100 only when the card's model dress is a
		/// common dress id. Nothing is checked for ownership and the list is not cleared first.
		/// </summary>
		public static void AddCommonCostume(List<ObscuredInt> costume_list, int card_id)
		{
			TempData.DressTempData dressTempData = SingletonMonoBehaviour<TempData>.instance.dressTempData;
			List<ObscuredInt> commonDressList = dressTempData.commonDressList;
			int modelDressId = StageUtil.GetModelDressId(card_id);
			bool flag = StageUtil.IsModelCommonDressId(modelDressId);
			for (int i = 0; i < commonDressList.Count; i++)
			{
				if (commonDressList[i] == 100 && flag)
				{
					continue;
				}
				costume_list.Add(commonDressList[i]);
			}
		}

		/// <summary>
		/// Appends the owned dresses from the character's dress list; a character without a list
		/// adds nothing.
		/// </summary>
		public static void AddCharaCostume(List<ObscuredInt> costume_list, int chara_id)
		{
			TempData.DressTempData dressTempData = SingletonMonoBehaviour<TempData>.instance.dressTempData;
			if (dressTempData.IsExistCharaDressList(chara_id))
			{
				List<ObscuredInt> charaDressList = dressTempData.GetCharaDressList(chara_id);
				for (int i = 0; i < charaDressList.Count; i++)
				{
					if (SingletonMonoBehaviour<WorkDataManager>.instance.dressData.IsOwnDress(charaDressList[i]))
					{
						costume_list.Add(charaDressList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Appends the owned dresses from the attribute's dress list; an attribute without a list
		/// adds nothing.
		/// </summary>
		public static void AddAttributeCostume(List<ObscuredInt> costume_list, GameDefine.eAttributeType attribute)
		{
			TempData.DressTempData dressTempData = SingletonMonoBehaviour<TempData>.instance.dressTempData;
			if (dressTempData.IsExistAttributeDressList(attribute))
			{
				List<ObscuredInt> attributeDressList = dressTempData.GetAttributeDressList(attribute);
				for (int i = 0; i < attributeDressList.Count; i++)
				{
					if (SingletonMonoBehaviour<WorkDataManager>.instance.dressData.IsOwnDress(attributeDressList[i]))
					{
						costume_list.Add(attributeDressList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Reads one slot's costume id from event unit data when is_party is set, otherwise from
		/// normal unit data; SetWorkUnitCostumeId makes the same choice when writing.
		/// </summary>
		private static int GetWorkUnitCostumeId(int unit_id, int position_index, bool is_party)
		{
			if (is_party)
			{
				WorkEventUnitData.EventUnitData eventUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[unit_id];
				return eventUnitData.GetCostumeId(position_index);
			}
			WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unit_id];
			return unitData.GetCostumeId(position_index);
		}

		private static void SetWorkUnitCostumeId(int unit_id, int position_index, int costume_id, bool is_party)
		{
			if (is_party)
			{
				SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[unit_id].SetCostumeId(position_index, costume_id);
			}
			else
			{
				SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unit_id].SetCostumeId(position_index, costume_id);
			}
		}

		/// <summary>
		/// Rebuilds the candidate list: common dresses always, then owned character and attribute
		/// dresses only when the dress shop is enabled and card_id is nonzero. A card missing from
		/// master data gets character id -1 and no attribute dresses.
		/// </summary>
		public void CreateVisibleCostumeList(int card_id)
		{
			_visibleCostumeIdList.Clear();
			AddCommonCostume(_visibleCostumeIdList, card_id);
			if (!GameDefine.DRESS_SHOP_ENABLE || card_id == 0)
			{
				return;
			}
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(card_id);
			ObscuredInt charaId = cardData?.charaId ?? (-1);
			AddCharaCostume(_visibleCostumeIdList, charaId);
			if (cardData != null)
			{
				GameDefine.eAttributeType attribute = (GameDefine.eAttributeType)(int)cardData.attribute;
				AddAttributeCostume(_visibleCostumeIdList, attribute);
			}
		}

		/// <summary>
		/// Queues a costume's bundle and icon id at most once: ids already pooled or already queued
		/// are skipped, so repeated calls add no duplicate downloads. The name pads the id to three
		/// digits, e.g. 7 gives dressselect_007.unity3d.
		/// </summary>
		public void AddCostumeAsset(int costume_id)
		{
			if (_iconTexturePool.ContainsKey(costume_id))
			{
				return;
			}
			if (_loadingTextureId.Contains(costume_id))
			{
				return;
			}
			string item = $"dressselect_{costume_id:D3}.unity3d";
			_loadCostumeAssetList.Add(item);
			_loadingTextureId.Add(costume_id);
		}

		/// <summary>
		/// Queues assets for the five slots of a normal unit; a serial with no card data gives card
		/// id 0 before conversion.
		/// </summary>
		public void CreateUnitAssetBundleList(WorkUnitData.UnitData unit_data)
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			for (int i = 0; i < 5; i++)
			{
				int unitSerial = unit_data.GetUnitSerial(i);
				WorkCardData.CardData cardDataWithSerial = instance.cardData.GetCardDataWithSerial(unitSerial);
				int card_id = cardDataWithSerial?.GetCardId() ?? 0;
				int costume_id = DressUtil.ConvertRealCostumeId(card_id, unit_data.GetCostumeId(i));
				AddCostumeAsset(costume_id);
			}
		}

		/// <summary>
		/// Event-unit counterpart of CreateUnitAssetBundleList, over the same five slots.
		/// </summary>
		public void CreateEventUnitAssetBundleList(WorkEventUnitData.EventUnitData unit_data)
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			for (int i = 0; i < 5; i++)
			{
				int unitSerial = unit_data.GetUnitSerial(i);
				WorkCardData.CardData cardDataWithSerial = instance.cardData.GetCardDataWithSerial(unitSerial);
				int card_id = cardDataWithSerial?.GetCardId() ?? 0;
				int costume_id = DressUtil.ConvertRealCostumeId(card_id, unit_data.GetCostumeId(i));
				AddCostumeAsset(costume_id);
			}
		}

		/// <summary>
		/// Covers event units keyed 1 through the event's unit count in party mode, otherwise
		/// normal units keyed 1 through 18.
		/// </summary>
		public void CreateAllUnitAssetBundleList()
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			if (_isParty)
			{
				WorkPartyUserData.PartyUserData partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
				int eventUnitCount = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.GetEventUnitCount((int)partyUserData.eventId);
				for (int i = 0; i < eventUnitCount; i++)
				{
					WorkEventUnitData.EventUnitData unit_data = instance.eventUnitData.dictionary[i + 1];
					CreateEventUnitAssetBundleList(unit_data);
				}
			}
			else
			{
				for (int j = 0; j < 18; j++)
				{
					WorkUnitData.UnitData unit_data2 = instance.unitData.dictionary[j + 1];
					CreateUnitAssetBundleList(unit_data2);
				}
			}
		}

		/// <summary>
		/// Downloads the queued bundles behind the scene mask. The completion order matters: names
		/// move to the loaded list for later unloading, icons load while _loadingTextureId still
		/// holds the ids, FinishDownload empties both queues, and only then does callback run, so
		/// it can already read icons from the pool; the mask drops last.
		/// </summary>
		public void DownloadAssetGroupWithLoadAsset(Action callback)
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_loadCostumeAssetList, delegate
			{
				_loadedCostumeAssetList.AddRange(_loadCostumeAssetList);
				for (int i = 0; i < _loadingTextureId.Count; i++)
				{
					LoadTexture(_iconTexturePool, _loadingTextureId[i], "DressSelect/Icon/icon_{0:D3}");
				}
				FinishDownload();
				callback?.Invoke();
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
			}, true));
		}

		/// <summary>
		/// Empties both queues; the download callback calls it only after loading their icons.
		/// </summary>
		public void FinishDownload()
		{
			_loadCostumeAssetList.Clear();
			_loadingTextureId.Clear();
		}

		/// <summary>
		/// Loads icons for a unit's five slots straight into the pool; the bundles are not queued
		/// or downloaded here.
		/// </summary>
		public void LoadUnitTextures(WorkUnitData.UnitData unit_data)
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			for (int i = 0; i < 5; i++)
			{
				int unitSerial = unit_data.GetUnitSerial(i);
				WorkCardData.CardData cardDataWithSerial = instance.cardData.GetCardDataWithSerial(unitSerial);
				int card_id = cardDataWithSerial?.GetCardId() ?? 0;
				int costume_id = DressUtil.ConvertRealCostumeId(card_id, unit_data.GetCostumeId(i));
				LoadTexture(_iconTexturePool, costume_id, "DressSelect/Icon/icon_{0:D3}");
			}
		}

		public void LoadEventUnitTextures(WorkEventUnitData.EventUnitData unit_data)
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			for (int i = 0; i < 5; i++)
			{
				int unitSerial = unit_data.GetUnitSerial(i);
				WorkCardData.CardData cardDataWithSerial = instance.cardData.GetCardDataWithSerial(unitSerial);
				int card_id = cardDataWithSerial?.GetCardId() ?? 0;
				int costume_id = DressUtil.ConvertRealCostumeId(card_id, unit_data.GetCostumeId(i));
				LoadTexture(_iconTexturePool, costume_id, "DressSelect/Icon/icon_{0:D3}");
			}
		}

		/// <summary>
		/// Walks the same unit ranges as CreateAllUnitAssetBundleList, loading icons instead of
		/// queuing bundles.
		/// </summary>
		public void LoadAllUnitTextures()
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			if (_isParty)
			{
				WorkPartyUserData.PartyUserData partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
				int eventUnitCount = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.GetEventUnitCount((int)partyUserData.eventId);
				for (int i = 0; i < eventUnitCount; i++)
				{
					WorkEventUnitData.EventUnitData unit_data = instance.eventUnitData.dictionary[i + 1];
					LoadEventUnitTextures(unit_data);
				}
			}
			else
			{
				for (int j = 0; j < 18; j++)
				{
					WorkUnitData.UnitData unit_data2 = instance.unitData.dictionary[j + 1];
					LoadUnitTextures(unit_data2);
				}
			}
		}

		/// <summary>
		/// Looks up the converted id and returns null when that icon was never loaded or its load
		/// failed.
		/// </summary>
		public Texture2D GetCostumeIcon(int costume_id)
		{
			costume_id = DressUtil.ConvertRealCostumeId(costume_id);
			if (_iconTexturePool.ContainsKey(costume_id))
			{
				return _iconTexturePool[costume_id];
			}
			return null;
		}

		/// <summary>
		/// Removes downloaded bundles only while a ResourcesManager instance exists; the lists and
		/// icon pool are cleared either way.
		/// </summary>
		public void UnloadAssets()
		{
			if (!SingletonMonoBehaviour<ResourcesManager>.IsInstanceEmpty())
			{
				ResourcesManager instance = SingletonMonoBehaviour<ResourcesManager>.instance;
				for (int i = 0; i < _loadedCostumeAssetList.Count; i++)
				{
					instance.RemoveAsset(_loadedCostumeAssetList[i]);
				}
			}
			_loadedCostumeAssetList.Clear();
			_iconTexturePool.Clear();
			_loadingTextureId.Clear();
		}

		/// <summary>
		/// Drops all three callbacks so a later open does not notify an earlier caller.
		/// </summary>
		public void Clear()
		{
			_callbackChangeCostume = null;
			_callbackChangeCostumeId = null;
			_callbackClosePopup = null;
		}

		/// <summary>
		/// Opens the popup for one slot of a unit, reading the slot's serial and current costume
		/// from event or normal unit data per _isParty. With create_visible_list false the list
		/// from an earlier call is reused. The popup is filled and shown only in the download
		/// callback, after the icons are pooled.
		/// </summary>
		public void OpenCostumeSelect(int unit_id, int index, bool is_play_se, bool create_visible_list)
		{
			_isOpenCostumeSelect = true;
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			int serial_id = 0;
			int select_costume_id = 0;
			if (_isParty)
			{
				WorkEventUnitData.EventUnitData eventUnitData = instance.eventUnitData.dictionary[unit_id];
				serial_id = eventUnitData.GetUnitSerial(index);
				select_costume_id = eventUnitData.GetCostumeId(index);
			}
			else
			{
				WorkUnitData.UnitData unitData = instance.unitData.dictionary[unit_id];
				serial_id = unitData.GetUnitSerial(index);
				select_costume_id = unitData.GetCostumeId(index);
			}
			if (create_visible_list)
			{
				WorkCardData.CardData cardDataWithSerial = instance.cardData.GetCardDataWithSerial(serial_id);
				ObscuredInt card_id = cardDataWithSerial?.GetCardId() ?? 0;
				CreateVisibleCostumeList(card_id);
			}
			CreateAssetBundleList(_visibleCostumeIdList);
			DownloadAssetGroupWithLoadAsset(delegate
			{
				_costumeSelectPopup.SetInfo(unit_id, index, select_costume_id);
				OpenPopup(is_play_se);
			});
		}

		/// <summary>
		/// Opens the popup for a card alone: SetInfo gets unit 0 and index 0, so a later
		/// ChangeCostume takes the costume-id callback path and leaves work data untouched.
		/// </summary>
		public void OpenCardCostumeSelect(int card_id, int select_costume_id, bool is_play_se, bool create_visible_list)
		{
			_isOpenCostumeSelect = true;
			if (create_visible_list)
			{
				CreateVisibleCostumeList(card_id);
			}
			CreateAssetBundleList(_visibleCostumeIdList);
			DownloadAssetGroupWithLoadAsset(delegate
			{
				_costumeSelectPopup.SetInfo(0, 0, select_costume_id);
				OpenPopup(is_play_se);
			});
		}

		/// <summary>
		/// Closes only when the popup exists and reports it can close; _isOpenCostumeSelect is
		/// reset afterwards by OnAfterClosingPopup, not here.
		/// </summary>
		public void CloseCostumeSelect(bool is_play_se)
		{
			if (!(_popupTitleL == null) && _popupTitleL.IsCanClose())
			{
				_popupTitleL.Close();
				if (is_play_se)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				}
				if (_callbackClosePopup != null)
				{
					_callbackClosePopup();
				}
			}
		}

		/// <summary>
		/// With a unit, writes the merged id to work data and passes the requested costume_id to
		/// the index callback; without one, only the costume-id callback fires. The popup's
		/// selection updates in both cases.
		/// </summary>
		public void ChangeCostume(int unit_id, int index, int costume_id)
		{
			if (unit_id > 0)
			{
				ChangeWorkCostume(unit_id, index, costume_id, _isParty);
				if (_callbackChangeCostume != null)
				{
					_callbackChangeCostume(index, costume_id);
				}
			}
			else if (_callbackChangeCostumeId != null)
			{
				_callbackChangeCostumeId(costume_id);
			}
			_costumeSelectPopup.SetCostumeId(costume_id);
		}

		/// <summary>
		/// Builds the dress lists tied to this game object, which OnDestroy releases, then creates
		/// the popup once.
		/// </summary>
		private void Awake()
		{
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.DressTempData dressTempData = SingletonMonoBehaviour<TempData>.instance.dressTempData;
			dressTempData.CheckDressShopEnable();
			dressTempData.CreateDressLists(base.gameObject, instance.masterDressData, instance.masterDressTarget);
			CreatePopup();
			_isParty = false;
		}

		/// <summary>
		/// Unloads bundles first, then releases the dress data if a TempData instance still exists.
		/// </summary>
		private void OnDestroy()
		{
			UnloadAssets();
			if (!SingletonMonoBehaviour<TempData>.IsInstanceEmpty())
			{
				SingletonMonoBehaviour<TempData>.instance.dressTempData.DestroyDressData(base.gameObject);
			}
		}

		/// <summary>
		/// Formats the path with the costume id, e.g. 7 gives DressSelect/Icon/icon_007; a failed
		/// load is not pooled, so a later call tries again.
		/// </summary>
		private void LoadTexture(Dictionary<int, Texture2D> texture_pool, int costume_id, string path_format)
		{
			if (!texture_pool.ContainsKey(costume_id))
			{
				string path = string.Format(path_format, costume_id);
				Texture2D texture2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
				if (!(texture2D == null))
				{
					texture_pool.Add(costume_id, texture2D);
				}
			}
		}

		private void CreateAssetBundleList(List<ObscuredInt> costume_list)
		{
			for (int i = 0; i < costume_list.Count; i++)
			{
				AddCostumeAsset(costume_list[i]);
			}
		}

		/// <summary>
		/// Creates the titled popup once, inactive and parented to this object, wires its close
		/// button and after-close hook, and adds the costume select popup as its child. The button
		/// handler is bound by method name, so renaming OnClickCloseButton breaks it.
		/// </summary>
		private void CreatePopup()
		{
			if (!(_prefabPopup == null))
			{
				if (!(_popupTitleL != null))
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(_prefabPopup);
					gameObject.transform.SetParent(base.transform);
					gameObject.transform.localScale = Vector3.one;
					gameObject.SetActive(false);
					_popupTitleL = gameObject.GetComponent<Popup>();
					EventDelegate callback = new EventDelegate(this, "OnClickCloseButton");
					_popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
					_popupTitleL.SetCallbackFuncAfterClosingPopup(OnAfterClosingPopup);
					CreateCostumeSelectPopup();
					_popupTitleL.AddChild(_costumeSelectPopup.gameObject);
				}
			}
		}

		/// <summary>
		/// Instantiates and initializes the inner popup only when its prefab is set and none exists
		/// yet.
		/// </summary>
		private void CreateCostumeSelectPopup()
		{
			if (!(_prefabCostumeSelectPopup == null) && !(_costumeSelectPopup != null))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(_prefabCostumeSelectPopup);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
				_costumeSelectPopup = gameObject.GetComponent<CostumeSelectPopup>();
				_costumeSelectPopup.Init();
			}
		}

		/// <summary>
		/// Sets height and button type before Open and rebuilds the scroll view after it; 590 is
		/// the same value as POPUP_HEIGHT.
		/// </summary>
		private void OpenPopup(bool is_play_se)
		{
			_popupTitleL.height = 590f;
			_popupTitleL.buttonType = Popup.eButtonType.CLOSE;
			_popupTitleL.Open();
			_costumeSelectPopup.RecreateScrollView();
			if (is_play_se)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
			}
		}

		/// <summary>
		/// Close-button handler: unlike CloseCostumeSelect it skips the IsCanClose check and the
		/// cancel sound, but still fires the close callback.
		/// </summary>
		private void OnClickCloseButton()
		{
			_popupTitleL.Close();
			if (_callbackClosePopup != null)
			{
				_callbackClosePopup();
			}
		}

		private void OnAfterClosingPopup()
		{
			_isOpenCostumeSelect = false;
		}
	}
}
