/*
 * Drives a live-select popup that chooses a live at random from a set of filter check buttons,
 * then plays an animation revealing the chosen jacket and downloads its music before reporting
 * back. Init loads the animation player and wires its end actions, and SetData fills the labels,
 * stamina preview and button states from the stored filter. Deciding saves the filter bits to
 * liveTemp, locks the buttons and runs a lottery network task whose result updates LocalData and
 * fires the owner's callbacks. The reveal runs in order: select_in, select_end, a 0.8 s wait, the
 * music download, a 0.5 s wait, then _finishLotCallback(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using MELVEFEN.Main;

namespace Stage
{
	public class LiveSelectPinyaRandomSelectPopup : MonoBehaviour
	{
		/// <summary>
		/// Asset path inside the bundle loaded in Init; the MOT_ names below are motion objects
		/// within that animation.
		/// </summary>
		const string PINYA_ANIM_PATH             = "Anime/LiveSelect/pf_fl_lis_randomSelect_00";
		const string PINYA_ANIME_ROOT_NAME       = "MOT_root";
		const string PINYA_ANIME_OBJECT_1        = "MOT_mc_ef_reset_none_00";
		const string PINYA_ANIME_OBJECT_2        = "MOT_mc_ef_reset_none_01";
		const string PINYA_ANIME_NAME_IN         = "in";
		const string PINYA_ANIME_NAME_WAIT       = "wait";
		const string PINYA_ANIME_NAME_SELECT_IN  = "select_in";
		const string PINYA_ANIME_NAME_SELECT_END = "select_end";
		const string PINYA_ANIME_NAME_OUT        = "out";

		const string PINYA_ANIME_ONPU_NAME       = "PLN_dum_jacket_01";

		/// <summary>
		/// Both placeholders use the same id padded to four digits, so jacket 5 gives
		/// "Jacket/0005/jacket_0005_m".
		/// </summary>
		const string JACKET_FILE_PATH            = "Jacket/{0:0000}/jacket_{0:0000}_m";

		const string ANIME_SE_LABEL_1            = "se_live_select_random_jacket_1";
		const string ANIME_SE_LABEL_2            = "se_live_select_random_jacket_2";

		/// <summary>
		/// Seconds waited after select_end finishes before the music download starts.
		/// </summary>
		const float PINYA_JACKET_ANIME_WAIT_TIME = 0.8f;

		/// <summary>
		/// Difficulty type 3 gives "icon_live_difficulty_03".
		/// </summary>
		const string DIFFICULTY_SPRITE_NAME      = "icon_live_difficulty_{0:D2}";

		const int ANIME_SORT_ORDER = 12500;

		/// <summary>
		/// Bit mask of checked filter buttons: button i sets bit 2^i, so 15 means all four are on.
		/// </summary>
		int _currentFilterType = 0;
		WorkLiveDetailData.LiveDetailData _liveDetailData = null;

		[SerializeField] UILabel _popupTitle = null;
		[SerializeField] CheckButton _checkButton = null;
		[SerializeField] UILabel _attentionText = null;
		[SerializeField] UILabel _beforeStaminaText = null;
		[SerializeField] UILabel _afterStaminaText = null;

		[SerializeField] UILabel[] _checkButtonTitleLabelList = null;

		[SerializeField] UILabel _allSelectLabel = null;
		[SerializeField] UILabel _allUnSelectLabel = null;

		[SerializeField] UISprite _difficultySprite = null;

		[SerializeField] StageButton2D _allSelectButton = null;
		[SerializeField] StageButton2D _allUnSelectButton = null;

		[SerializeField] GameObject _pinyaAnimParent = null;

		/// <summary>
		/// Owner-supplied hooks; each is null-checked before use, so any may be left unset.
		/// </summary>
		public OnFinishLotCallback _finishLotCallback = null;
		public OnFinishMusicDownlodCallback _finishMusicDownloadCallback = null;
		public OnFinishRequestNotFoundCallback _finishRequestNotFoundCallback = null;
		public OnUpdateCheckButtonCallback _updateCheckButtonCallback = null;

		public WorkLiveDetailData.LiveDetailData liveDetailData
		{
			get { return _liveDetailData; }
		}

		/// <summary>
		/// Must run before any PlayPinyaAnime method, because it creates _pinyaAnimePlayer.
		/// </summary>
		public void Init(WorkLiveDetailData.LiveDetailData selectedLiveDetailData, bool isStaminaUpdate = true)
		{
			SetData(selectedLiveDetailData, isStaminaUpdate);

			var obj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_lis_randomselect_00.unity3d", PINYA_ANIM_PATH, true)) as GameObject;
			_pinyaAnimePlayer = obj.GetComponent<MelvefenPlayer>();
			// When the prefab has no player, one is added and set to not be one-shot.
			if (_pinyaAnimePlayer == null)
			{
				_pinyaAnimePlayer = obj.AddComponent<MelvefenPlayer>();
				_pinyaAnimePlayer.isOneShot = false;
			}
			_pinyaAnimePlayer.sortOffset = ANIME_SORT_ORDER;
			GameObjectUtility.SetTransformParent(_pinyaAnimePlayer.gameObject, _pinyaAnimParent.transform);
			_pinyaAnimePlayer.Init(PINYA_ANIME_ROOT_NAME);
			_pinyaAnimePlayer.SetScale(LiveDefine.vectorOne);
			_pinyaAnimePlayer.gameObject.SetActive(true);

			// Sound labels placed in the animation play their sound effects when those actions
			// start.
			_pinyaAnimePlayer.SetActionCallBack(ANIME_SE_LABEL_1, () =>
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Select_Random_Jacket_1);
			}, FlMotionActionTypes.Start);
			_pinyaAnimePlayer.SetActionCallBack(ANIME_SE_LABEL_2, () =>
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Select_Random_Jacket_2);
			}, FlMotionActionTypes.Start);

			// Chains the reveal: the end of select_in starts select_end, and the end of select_end
			// starts the music load.
			_pinyaAnimePlayer.motion.SetAction(PINYA_ANIME_NAME_SELECT_IN, OnPinyaSelectStartEnd, FlMotionActionTypes.End);
			_pinyaAnimePlayer.motion.SetAction(PINYA_ANIME_NAME_SELECT_END, OnPinyaSelectEnd, FlMotionActionTypes.End);
		}

		/// <summary>
		/// Clears isDecided and refreshes all text and button states, so it can be called again for
		/// a new live without re-running Init.
		/// </summary>
		public void SetData(WorkLiveDetailData.LiveDetailData selectedLiveDetailData, bool isStaminaUpdate = true)
		{
			MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
			isDecided = false;
			_liveDetailData = selectedLiveDetailData;

			_popupTitle.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0147);
			_attentionText.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0148);
			// Needs at least four labels, one per filter button.
			_checkButtonTitleLabelList[0].text = mdm.GetStaticText(StaticText.TextId.LiveSelect0149);
			_checkButtonTitleLabelList[1].text = mdm.GetStaticText(StaticText.TextId.LiveSelect0150);
			_checkButtonTitleLabelList[2].text = mdm.GetStaticText(StaticText.TextId.LiveSelect0151);
			_checkButtonTitleLabelList[3].text = mdm.GetStaticText(StaticText.TextId.LiveSelect0152);
			_allSelectLabel.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0159);
			_allUnSelectLabel.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0160);

			// Delegates are bound by method name, so renaming InitCheckButtons or PushCheckButton
			// breaks them.
			_checkButton.AddInitDelegate(new EventDelegate(this, "InitCheckButtons"));
			_checkButton.AddPressedDelegate(new EventDelegate(this, "PushCheckButton"));

			NGUISurpport.ChangeSprite(_difficultySprite, string.Format(DIFFICULTY_SPRITE_NAME, (int)_liveDetailData.GetDifficultyType()), true);

			if(isStaminaUpdate)
			{
				UpdateStamina();
			}

			_checkButton.SetEnable(true);
			_allSelectButton.isEnabled = true;
			_allUnSelectButton.isEnabled = true;

			// Enables all buttons again in case an earlier decide locked them.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			int filterType = (int)liveTemp._pinyaRandomSelectFilterType;

			// Reset
			_checkButton.Init();

			// Runs after the button reset so the buttons finally show the filter stored in
			// liveTemp, not the reset state.
			UpdateFilterTypeFromData(filterType);
		}

		private void UpdateStamina()
		{
			WorkUserData.UserData workUser = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
			int currentStamina = workUser.GetStamina();
			// A ratio of 0 charges the full live cost; otherwise the cost is scaled by the ratio
			// in percent and floored, e.g. cost 20 at ratio 50 gives 10.
			int useStamina = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectStaminaRatio == 0 ? (int)_liveDetailData.GetStamina() : Mathf.FloorToInt((int)_liveDetailData.GetStamina() * ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectStaminaRatio * 0.01f));
			int afterStamina = currentStamina - useStamina;

			// The preview is clamped at zero, while useStamina is shown unchanged.
			if(afterStamina < 0)
			{
				afterStamina = 0;
			}

			_beforeStaminaText.text = currentStamina.ToString();
			_afterStaminaText.text = string.Format(mdm.GetStaticText(StaticText.TextId.LiveSelect0157), afterStamina, useStamina);
		}

		/// <summary>
		/// 15 matches all four buttons being on.
		/// </summary>
		public void InitCheckButtons()
		{
			// すべてにチェックを入れる
			_checkButton.SetButtonListOn();
			_currentFilterType = 15;
		}

		public void PushAllSelectButton()
		{
			// すべてにチェックを入れる
			_checkButton.SetButtonListOn();

			UpdateFilterTypeFromButton();
		}

		public void PushAllUnSelectButton()
		{
			// すべてのチェックを外す
			_checkButton.SetButtonListOff();

			UpdateFilterTypeFromButton();
		}

		public void PushCheckButton()
		{
			UpdateFilterTypeFromButton();
		}

		/// <summary>
		/// Turns the stored bit mask back into button states, e.g. 5 turns on buttons 0 and 2.
		/// </summary>
		void UpdateFilterTypeFromData(int filterType)
		{
			_currentFilterType = filterType;

			_checkButton.SetButtonOnOff(0, (filterType & 1) != 0);
			_checkButton.SetButtonOnOff(1, (filterType & 2) != 0);
			_checkButton.SetButtonOnOff(2, (filterType & 4) != 0);
			_checkButton.SetButtonOnOff(3, (filterType & 8) != 0);

			if(_updateCheckButtonCallback != null)
			{
				_updateCheckButtonCallback();
			}
		}

		/// <summary>
		/// Rebuilds the mask from the buttons, adding 2^i for each checked button i.
		/// </summary>
		void UpdateFilterTypeFromButton()
		{
			List<bool> checkButtonList = _checkButton.GetButtonOnOffList();
			int filterType = 0;
			int bit = 1;

			for(int i = 0; i < checkButtonList.Count; ++i)
			{
				if(checkButtonList[i])
				{
					filterType += bit;
				}

				bit *= 2;
			}

			_currentFilterType = filterType;

			if(_updateCheckButtonCallback != null)
			{
				_updateCheckButtonCallback();
			}
		}

		/// <summary>
		/// Only this step writes the mask to liveTemp; button presses change only
		/// _currentFilterType.
		/// </summary>
		public void UpdateFilterType()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			liveTemp._pinyaRandomSelectFilterType = _currentFilterType;
		}

		/// <summary>
		/// Returns true also when the button list is empty.
		/// </summary>
		public bool IsAllCheckButtonFalse()
		{
			bool isAllFalse = true;
			List<bool> buttonList = _checkButton.GetButtonOnOffList();

			for(int i = 0; i < buttonList.Count; ++i)
			{
				if(buttonList[i])
				{
					isAllFalse = false;
				}
			}

			return isAllFalse;
		}

		public void OnPinyaRandomSelectDecideCallback()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Ignored while liveTemp already marks a random select.
			if(!liveTemp._isPinyaRandomSelect)
			{

				// The step is recorded only when a LocalData instance exists.
				if(!SingletonMonoBehaviour<LocalData>.IsInstanceEmpty())
				{
					LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
					livePlay.step = LocalData.LivePlayData.eStep.PinyaRandomLotStart;
				}

				UpdateFilterType();
				_checkButton.SetEnable(false);
				_allSelectButton.isEnabled = false;
				_allUnSelectButton.isEnabled = false;
				// Started by name, so the string must match the coroutine method.
				StartCoroutine("StartConnectPinyaRandomSelect");
			}
		}

		/// <summary>
		/// OnEndConnect, ConnectError and CallbackConnectError are passed to NetworkManager.Connect
		/// as its handlers.
		/// </summary>
		public IEnumerator StartConnectPinyaRandomSelect()
		{
			var task = new LiveLiveLotTask();
			task.SetParameter(true);
			_isConnect = true;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnect, ConnectError, CallbackConnectError));
		} 

		public void OnEndConnect(NetworkTask.ResultCode error)
		{
			// Runs the code-specific popups first, whatever the result.
			CallbackConnectError((int)error);

			_isConnect = false;

			// Success and any unlisted code take the same path: the step becomes
			// PinyaRandomLotFix, isDecided is set and _connectFinishCallback fires.
			switch (error)
			{
				case NetworkTask.ResultCode.Success:
				default:
				{
					LocalData.LivePlayData localPlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
					localPlayData.step = LocalData.LivePlayData.eStep.PinyaRandomLotFix;
					isDecided = true;
                    if (_connectFinishCallback != null)
                    {
                        _connectFinishCallback();
                    }
				}
				break;
				// Error and TimeOut report a failed lot instead.
				case NetworkTask.ResultCode.Error:
				case NetworkTask.ResultCode.TimeOut:
				{
					if(_finishLotCallback != null)
					{
						_finishLotCallback(false);
					}
				}
				break;
			}
		}

		void ConnectError(NetworkTask.ResultCode error)
		{
			if(_finishLotCallback != null)
			{
				_finishLotCallback(false);
			}
		}

		/// <summary>
		/// Only codes 1219 and 1220 are handled; any other code does nothing here.
		/// </summary>
		void CallbackConnectError(int error)
		{
			switch(error)
			{
				// Shows a popup with the title button; closing it resets the live play data and
				// local live data, then resets the software.
				case 1219:
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008),
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012),
						Popup.eButtonType.TITLE, null, delegate()
					{
						SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
						if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
						{
							LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							localLiveData.Reset();
						}

						ISoftwareReset.SoftwareReset();
					}, true);
					if (_finishLotCallback != null)
					{
						_finishLotCallback(false);
					}
				break;
				// Shows a close popup that passes the current live detail to
				// _finishRequestNotFoundCallback; the failed lot is reported right away, without
				// waiting for the popup.
				case 1220:
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0147),
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0158),
						Popup.eButtonType.CLOSE, null, delegate()
					{
                        if(_finishRequestNotFoundCallback != null)
                        {
                            _finishRequestNotFoundCallback(_liveDetailData);
                        }						
					}, true);
					if(_finishLotCallback != null)
					{
						_finishLotCallback(false);
					}
				break;
			}
		}

		/// <summary>
		/// Moves the scene to the guest select view.
		/// </summary>
		public void OnPinyaRandomSelectDecideCloseCallback()
		{
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Guest_Select);
		}

		/// <summary>
		/// Finds the live id from the detail id stored in liveTemp.
		/// </summary>
		void MusicDataLoad()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			MasterLiveData.LiveData mLive = MasterDataUtil.GetLiveDataFromDetailId((int)liveTemp._liveDetailId);
			MusicDataLoad((int)mLive.id);
		}

		/// <summary>
		/// In tour mode the live comes from the tour data; otherwise it must be in the work live
		/// dictionary.
		/// </summary>
		public void MusicDataLoad(int liveId)
		{
			WorkLiveData.LiveData liveData = null;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if(liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
			{
				liveData = WorkDataUtil.GetTourLiveData(liveId);
			}
			else
			{
				if(SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary.ContainsKey(liveId))
				{
					liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[liveId];
				}
			}

			if(liveData != null)
			{
				// Queues the song by music id and the score by live id, e.g. music 12 and live 7
				// give "l/song_0012.acb" and "musicscores_m007.bdb".
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(string.Format("l/song_{0:D4}.acb", liveData.GetMusicId()));
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveId));
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(FinishMusicLoad);
			}
			else
			{
				// With no live data, nothing is downloaded, but the finish chain still runs so the
				// lot completes.
				FinishMusicLoad();
			}
		}

		private void FinishMusicLoad()
		{
			if(_finishMusicDownloadCallback != null)
			{
				_finishMusicDownloadCallback();
			}

			// Waits 0.5 s after the download callback before reporting success.
			NGUISurpport.Timer(this, 0.5f, FinishCallback);
		}

		/// <summary>
		/// The final step of the reveal; it sets isDecided and reports success.
		/// </summary>
		private void FinishCallback()
		{
			isDecided = true;
			if(_finishLotCallback != null)
			{
				_finishLotCallback(true);
			}
		}

		/// <summary>
		/// Set to true once the lot is fixed or finished; SetData clears it.
		/// </summary>
		public bool isDecided { get; set; }

		/// <summary>
		/// Sets reset mode None on both effect objects and the root before playing "in".
		/// </summary>
		public void PlayPinyaAnimeIn()
		{
			_pinyaAnimePlayer.SetMotion(PINYA_ANIME_OBJECT_1);
			_pinyaAnimePlayer.SetResetMode(FlMotion.ResetModeTypes.None);
			
			_pinyaAnimePlayer.SetMotion(PINYA_ANIME_OBJECT_2);
			_pinyaAnimePlayer.SetResetMode(FlMotion.ResetModeTypes.None);

			_pinyaAnimePlayer.SetMotion(PINYA_ANIME_ROOT_NAME);
			_pinyaAnimePlayer.SetResetMode(FlMotion.ResetModeTypes.None);
			
			_pinyaAnimePlayer.Play(PINYA_ANIME_NAME_IN);
		}

		/// <summary>
		/// Uses the jacket of the live whose detail id is in liveTemp.
		/// </summary>
		public void PlayPinyaAnimeSelectStart()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			MasterLiveData.LiveData mLive = MasterDataUtil.GetLiveDataFromDetailId((int)liveTemp._liveDetailId);
			PlayPinyaAnimeSelectStart((int)mLive.jacketId);
		}

		/// <summary>
		/// Places the jacket texture on the jacket slot and then plays select_in, whose end chains
		/// onward through the actions set in Init.
		/// </summary>
		public void PlayPinyaAnimeSelectStart(int jacketId)
		{
			Texture2D jacketTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(JACKET_FILE_PATH, jacketId), true, false);
			_pinyaAnimePlayer.SetTextureWithDefaultParameter(PINYA_ANIME_ONPU_NAME, jacketTex);
			_pinyaAnimePlayer.Play(PINYA_ANIME_NAME_SELECT_IN);
		}

		void OnPinyaSelectStartEnd()
		{
			PlayPinyaAnimeSelectEnd();
		}

		void PlayPinyaAnimeSelectEnd()
		{
			_pinyaAnimePlayer.Play(PINYA_ANIME_NAME_SELECT_END);
		}

		/// <summary>
		/// Waits PINYA_JACKET_ANIME_WAIT_TIME, then loads the music for the live in liveTemp.
		/// </summary>
		void OnPinyaSelectEnd()
		{
			NGUISurpport.Timer(this, PINYA_JACKET_ANIME_WAIT_TIME, MusicDataLoad);
		}

		private MelvefenPlayer _pinyaAnimePlayer;
		/// <summary>
		/// True while the lottery request is running; cleared in OnEndConnect.
		/// </summary>
		public bool _isConnect = false;
		/// <summary>
		/// Fired only on the success path of OnEndConnect.
		/// </summary>
		public OnConnectSuccessCallback _connectFinishCallback;


        public delegate void OnConnectSuccessCallback();
		public delegate void OnFinishLotCallback(bool isSuccess);
		public delegate void OnFinishMusicDownlodCallback();
		public delegate void OnFinishRequestNotFoundCallback(WorkLiveDetailData.LiveDetailData liveDetailData);
		public delegate void OnUpdateCheckButtonCallback();
	}
}
