/*
 * Shows a board in the room scene that reveals up to five ticket items. Init must run first: it
 * adds the animation player, finds each slot's plane and motion, creates a mask whose press calls
 * PlayAnime, and hides both. Callers then queue items with AddTicketBoardParam and register
 * callbacks with EntryCallBack. PlayAnime moves a small state machine. From None it locks room
 * scaling, shows the mask and plays the opening animation for the item count. From Wait, once the
 * touch action has fired, it plays the matching out animation, unlocks scaling, hides everything
 * and calls CallBackExit, which resets the state to None.
 */
using MELVEFEN.Main;
using System;
using System.Collections.Generic;
using UnityEngine;
using MELVEFEN.Main.Utility;
using Stage;

namespace Stage { 
public class RoomTicketBoardAnime : MonoBehaviour {
	/// <summary>
	/// Slot count: the per-slot arrays, the five-member ITEM animation families and the count check
	/// in PlayNextAnime all assume five.
	/// </summary>
	private const int PARAM_MAX = 5;

	private MelvefenPlayer								_melvefenPlayer;

	/// <summary>
	/// Filled by Init, where slot i is looked up under OBJ_item_all_ with i as two digits.
	/// </summary>
	private FlPlane[] _flPlaneList = new FlPlane[PARAM_MAX];
	/// <summary>
	/// Set from the inspector; entries may be null, which PlayNextAnime checks before writing a
	/// name.
	/// </summary>
	[SerializeField]
	private FlText[] _flTextList = new FlText[PARAM_MAX];
	/// <summary>
	/// Serialized, but Init replaces every entry with the motion found by name.
	/// </summary>
	[SerializeField]
	private FlMotion[] _flMotionList = new FlMotion[PARAM_MAX];
	private List<TicketBoardParam> _ticketBoardParamList = new List<TicketBoardParam>();

	public MelvefenPlayer melvefenPlayer { get { return _melvefenPlayer; } }
	public FlPlane[] flPlaneList { get { return _flPlaneList; } }
	public FlText[] flTextList { get { return _flTextList; } }
	public FlMotion[] flMotionList { get { return _flMotionList; } }
	public CALL_BACK_WAIT callBackWait { get { return _callBackWait; } }
	public CALL_BACK_EXIT callBackExit { get { return _callBackExit; } }
	public eState state { get { return _state; } }
	public List<TicketBoardParam> ticketBoardParamList { get { return _ticketBoardParamList; } }
	public BoxCollider boxCollider { get { return _boxCollider; } }
	public UIWidget uiWidget { get { return _uiWidget; } }
	public RoomGachaMask roomGachaMask { get { return _roomGachaMask; } }

	/// <summary>描き割りアニメーションタイプ</summary>
	public enum eAnimeType {
		/// <summary>
		/// Values are positions in ANIME_NAME, so the order must match; each ITEM, TOUCH and OUT
		/// family is five consecutive values, which lets count arithmetic pick a variant.
		/// </summary>
		IN = 0,
		WAIT,
		OPEN,
		ITEM1,
		ITEM2,
		ITEM3,
		ITEM4,
		ITEM5,
		ITEM1_TOUCH,
		ITEM2_TOUCH,
		ITEM3_TOUCH,
		ITEM4_TOUCH,
		ITEM5_TOUCH,
		ITEM1_OUT,
		ITEM2_OUT,
		ITEM3_OUT,
		ITEM4_OUT,
		ITEM5_OUT,
	}

	/// <summary>
	/// Entry k is the motion name for eAnimeType value k; the enum and this array must change
	/// together.
	/// </summary>
	private readonly string[] ANIME_NAME = {
		"in",
		"wait",
		"open",
		"item_1",
		"item_2",
		"item_3",
		"item_4",
		"item_5",
		"item_1_touch",
		"item_2_touch",
		"item_3_touch",
		"item_4_touch",
		"item_5_touch",
		"item_1_out",
		"item_2_out",
		"item_3_out",
		"item_4_out",
		"item_5_out",
	};
	/// <summary>
	/// Per-slot motion chosen by itemRare in PlayNextAnime.
	/// </summary>
	private readonly string RARE_ANIME	= "rare";
	private readonly string NORMAL_ANIME = "in";

	/// <summary>状態</summary>
	public enum eState {
		/// <summary>
		/// This class assigns only None, OpenAnime, Wait and OutWait; OpenAnime turns into Wait
		/// within the same call.
		/// </summary>
		None = 0,
		InAnime,
		Wait,
		OpenAnime,
		Anime,
		OutWait
	}
	private eState										_state;

	private BoxCollider									_boxCollider;
	private UIWidget									_uiWidget;
	private RoomGachaMask								_roomGachaMask;

	/// <summary>コールバック待受ゲッター</summary>
	public delegate void CALL_BACK_WAIT();
	private CALL_BACK_WAIT								_callBackWait;
	/// <summary>コールバック終了ゲッター</summary>
	public delegate void CALL_BACK_EXIT();
	private CALL_BACK_EXIT								_callBackExit;

	/// <summary>
	/// Becomes true when the ITEMn_TOUCH action starts and is cleared on open and on out, so taps
	/// during the opening are ignored.
	/// </summary>
	private bool										_touchEnable;

	//==============================================================================
	public void Init() {
		_melvefenPlayer = gameObject.AddComponent<MelvefenPlayer>();
		_melvefenPlayer.Init("MOT_root");
		_melvefenPlayer.isOneShot = false;
		for (int i = 0; i < _flPlaneList.Length; i++) {
			// Two-digit names: slot 3 resolves OBJ_item_all_03/PLN_dum_item_03 and
			// OBJ_item_all_03/MOT_item_all_03.
			_flPlaneList[i] = FlUtility.FindUI<FlPlane>(_melvefenPlayer.root, _melvefenPlayer.gameObject, string.Format("OBJ_item_all_{0:00}/PLN_dum_item_{0:00}", i));
			_flMotionList[i] = FlUtility.FindUI<FlMotion>(_melvefenPlayer.root, _melvefenPlayer.gameObject, string.Format("OBJ_item_all_{0:00}/MOT_item_all_{0:00}", i));
		}
		_melvefenPlayer.sortOffset = 20000;
		_melvefenPlayer.SetScale(Vector3.one);

		// The mask's press feeds back into PlayAnime, so touching it drives the state machine.
		_roomGachaMask = SingletonMonoBehaviour<RoomResourceManager>.instance.AddChildUICenter("Prefabs/Room/Parts/RoomGachaMask", false).GetComponent<RoomGachaMask>();
		_roomGachaMask.Init();
		_roomGachaMask.pressCallback = () => {
			PlayAnime();
		};

		// Keeps the current x and y and sets z to -1000; the Vector3.one starting value is
		// overwritten at once.
		Vector3 localPosition = Vector3.one;
		localPosition = gameObject.transform.localPosition;
		localPosition.z = -1000f;
		gameObject.transform.localPosition = localPosition;

		_melvefenPlayer.gameObject.SetActive(false);

		roomGachaMask.gameObject.SetActive(false);

		// Drops items queued before this Init.
		_ticketBoardParamList.Clear();
	}

	/// <summary>コールバック登録</summary>
	public void EntryCallBack(CALL_BACK_WAIT setCallBackWait, CALL_BACK_EXIT setCallBackExit) {
		_callBackWait = setCallBackWait;
		_callBackExit = setCallBackExit;
	}

	public struct TicketBoardParam {
		public int itemID;
		public bool itemRare;
	}

	public void AddTicketBoardParam(TicketBoardParam setParam) {
		_ticketBoardParamList.Add(setParam);
	}
	/// <summary>
	/// Looks up the error-message plane by name on every call, so Init must have run.
	/// </summary>
	public void SetDiscardedItemEnable(bool discardedItem) {
		var check = FlUtility.FindUI<FlPlane>(_melvefenPlayer.root, _melvefenPlayer.gameObject, "PLN_dum_ErrorMessage_00");
		check.GameObject.SetActive(discardedItem);
	}

	/// <summary>アニメーション再生</summary>
	public void PlayAnime() {
		// Calls in any state other than None or Wait do nothing, and so do calls in Wait before
		// touch is enabled.
		switch (_state) {
		case eState.None:		//	リセット
			_state = eState.OpenAnime;
			RoomSingleton<RoomMapDataManager>.instance.roomScaling.SetEnableOff();
			roomGachaMask.gameObject.SetActive(true);
			_touchEnable = false;
			PlayNextAnime();
			break;
		case eState.Wait:
			if (_touchEnable) {
				_state = eState.OutWait;
				_touchEnable = false;
				// With 3 items the offset is 2, so ITEM1_OUT + 2 is ITEM3_OUT and item_3_out
				// plays; its completion restores scaling, hides the mask and this object, then
				// resets through CallBackExit.
				_melvefenPlayer.Play(GetCountToAnimeName(eAnimeType.ITEM1_OUT), () => {
					RoomSingleton<RoomMapDataManager>.instance.roomScaling.SetEnableOn();
					roomGachaMask.gameObject.SetActive(false);
					gameObject.SetActive(false);
					CallBackExit();
				});
			}
			break;
		}
	}
	private void PlayNextAnime() {
		switch (_state) {
		case eState.OpenAnime:
			_state = eState.Wait;
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Room_Boxopen, false);
				MasterItemData masterItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
				// Slot i follows list index i; an item ID of 42 loads Item/item_00042_s, and an
				// item with no texture or no master entry is skipped, leaving that slot unchanged.
				for (int i = 0; i < _ticketBoardParamList.Count; i++) {
					Texture2D tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Item/item_{0:00000}_s", _ticketBoardParamList[i].itemID));
					if (tex2d == null) {
						continue;
					}
					if (!masterItem.dictionary.ContainsKey(_ticketBoardParamList[i].itemID)) {
						continue;
					}
					_flPlaneList[i].SetOuterResizeTexture(tex2d);

					if (_flTextList[i] != null) {
						string name = masterItem.dictionary[_ticketBoardParamList[i].itemID].name;
						_flTextList[i].SetText(name);
					}

					if (_ticketBoardParamList[i].itemRare) {
						_flMotionList[i].SetMotionPlay(RARE_ANIME);
					} else {
						_flMotionList[i].SetMotionPlay(NORMAL_ANIME);
					}
				}

				// Up to PARAM_MAX items play the matching ITEMn animation and enable touch at the
				// start of ITEMn_TOUCH; otherwise an error is logged and touch stays disabled.
				if (_ticketBoardParamList.Count <= PARAM_MAX) {
					_melvefenPlayer.motion.SetAction(GetCountToAnimeName(eAnimeType.ITEM1_TOUCH), () => {
						_touchEnable = true;
					}, FlMotionActionTypes.Start);
					_melvefenPlayer.Play(GetCountToAnimeName(eAnimeType.ITEM1));
				} else {
					Debug.LogError(string.Format("deliveryBoxCount Over Count{0}", _ticketBoardParamList.Count));
				}
			}
			break;
		}
	}
	/// <summary>
	/// Zero-based offset of the item count inside each family: 1 item gives 0 and 5 give 4; an
	/// empty list gives -1, which shifts ITEM1 back to OPEN.
	/// </summary>
	private int CountToAnimeIndex() {
		return _ticketBoardParamList.Count - 1;
	}
	private eAnimeType CountToAnimeType(eAnimeType animeType) {
		return animeType + CountToAnimeIndex();
	}
	/// <summary>
	/// ITEM1_TOUCH is 8, so with 2 items the index is 9 and the name is item_2_touch.
	/// </summary>
	private string GetCountToAnimeName(eAnimeType animeType) {
		return ANIME_NAME[(int)CountToAnimeType(animeType)];
	}

	/// <summary>コールバック終了</summary>
	public void CallBackExit() {
		// The exit callback runs before the reset, so it still sees the old state; returning to
		// None lets a later PlayAnime start over.
		if (_callBackExit != null) {
			_callBackExit();
		}
		_state = eState.None;
	}
}

}
