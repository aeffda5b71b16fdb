/*
 * Shows the rewards for one live and difficulty: score, combo and clear-count reward buttons, the
 * music name and a difficulty ribbon. Init wires the three buttons and the popup manager once.
 * After that, SetData fills the view for the live detail id held in TempData, downloading the
 * music score first if the note count isn't known yet. A button press queues reward icon bundles,
 * loads them, then opens the reward popup through the popup manager. The _isOpenPopup and
 * _isParentPopupOpened flags gate presses, and they are shared across these steps.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
	public class LiveSelectRewardPopup : MonoBehaviour
	{
		private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
		private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
		private const int ANIME_SORT_ORDER_OFFSET = -100;
		private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.LiveSelect0006;
		private const StaticText.TextId STATIC_TEXT_SCORE_TITLE = StaticText.TextId.LiveResult0003;
		private const StaticText.TextId STATIC_TEXT_COMBO_TITLE = StaticText.TextId.LiveResult0015;
		private const StaticText.TextId STATIC_TEXT_CLEAR_TITLE = StaticText.TextId.LiveResult0007;
		
		private bool _isInit;
		private bool _isFirstLoad;
		
		private bool _isOpenPopup;
		
		private bool _isParentPopupOpened;
		
		private string _musicNameString;
		private MusicScore _musicScore;
		private int _selectLiveDetailId;
		
		/// <summary>
		/// Raised at the end of PlayAnimation, both after a fresh load and when a cached view is
		/// shown again.
		/// </summary>
		public LiveSelectRewardPopup.OnEventNotification _finishLoad;
		
		[SerializeField]
		private UISprite _difficultyRibbon;
		
		[SerializeField]
		private UILabel _musicName;
		
		[SerializeField]
		private UILabel _scoreTitle;
		
		[SerializeField]
		private UILabel _comboTitle;
		
		[SerializeField]
		private UILabel _clearTitle;
		
		[SerializeField]
		private LiveResultRewardButton _scoreRewardButton;
		
		[SerializeField]
		private LiveResultRewardButton _comboRewardButton;
		
		[SerializeField]
		private LiveResultRewardButton _clearNumberRewardButton;
		
		[SerializeField]
		private LiveResultRewardPopupManager _popupManager;
		
		/// <summary>
		/// Runs only once; later calls return at once. The button callbacks and the popup-closed
		/// callback are bound here, so presses do nothing until Init has run.
		/// </summary>
		public void Init()
		{
			if (this._isInit)
			{
				return;
			}
			this._isInit = true;
			this._isFirstLoad = false;
			this._isOpenPopup = false;
			this._isParentPopupOpened = false;
			this._selectLiveDetailId = 0;
			// Kept as a format string; SetData later inserts the music name into it as argument
			// {0}.
			this._musicNameString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0006);
			this._scoreTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0003);
			this._comboTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0015);
			this._clearTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0007);
			this._musicScore = new MusicScore();
			this._scoreRewardButton.LiveSelectInit();
			this._comboRewardButton.LiveSelectInit();
			this._clearNumberRewardButton.LiveSelectInit();
			
			this._scoreRewardButton._onPushButton = delegate(int index)
			{
				this.PushScoreButton(index);
			};
			this._comboRewardButton._onPushButton = delegate(int index)
			{
				this.PushComboButton(index);
			};
			this._clearNumberRewardButton._onPushButton = delegate(int index)
			{
				this.PushClearNumberButton(index);
			};
			this._popupManager.Init();
			this._popupManager._finishClosePopup = delegate()
			{
				this.FinishClosePopup();
			};
		}
		
		/// <summary>
		/// If the live selected in TempData differs from the one last loaded, clears _isFirstLoad
		/// and the button icons so the next SetData rebuilds everything. It doesn't update
		/// _selectLiveDetailId; SetData does that.
		/// </summary>
		public void CheckAndDoResetData()
		{
			if (this._selectLiveDetailId == (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId)
			{
				return;
			}
			this._isFirstLoad = false;
			this._scoreRewardButton.ResetIcon();
			this._comboRewardButton.ResetIcon();
			this._clearNumberRewardButton.ResetIcon();
		}
		
		public void SetData()
		{
			// Already loaded for this live: only refresh the icons and animations and raise
			// _finishLoad, without reading data again.
			if (this._isFirstLoad)
			{
				this.PlayAnimation();
				return;
			}
			this._isFirstLoad = true;
			this._selectLiveDetailId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId;
			// The dictionary indexers throw if the id has no entry, so the TempData id must exist
			// in the work data.
			WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[this._selectLiveDetailId];
			WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)liveDetailData.GetLiveDataId()];
			this._musicName.text = string.Format(this._musicNameString, liveData.GetMusicName());
			
			switch ((LiveDataController.DIFFICULTY_TYPE)(int)liveDetailData.GetDifficultyType())
			{
				case LiveDataController.DIFFICULTY_TYPE.MASTER_PLUS:
					NGUISurpport.ChangeSprite(this._difficultyRibbon, LiveSelectRewardPopup.MASTER_PLUS_RIBBON_PATH, true);
					break;
				default:
					// Other difficulties build the sprite name from their numeric value with two
					// digits, e.g. 3 gives "icon_live_difficulty_03".
					NGUISurpport.ChangeSprite(this._difficultyRibbon, string.Format(LiveSelectRewardPopup.DIFFICULTY_RIBBON_PATH, (int)liveDetailData.GetDifficultyType()), true);
					break;
			}
			// A note count of 0 means the score hasn't been read yet. The score file name uses the
			// live data id padded to three digits, e.g. 7 gives "musicscores_m007.bdb". After the
			// download, the note count is stored on the detail data, so later calls skip this
			// path.
			if ((int)liveDetailData.notesNumber == 0)
			{
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveData.GetId()), false);
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(delegate
				{
					this._musicScore.ClearScore();
					this._musicScore.LoadScore((int)liveDetailData.GetLiveDataId(), (int)liveDetailData.GetDifficultyType());
					liveDetailData.notesNumber = (ObscuredInt)this._musicScore.notesCount;
					this.FinishLoad();
				}, false);
				return;
			}
			this.FinishLoad();
		}
		
		/// <summary>
		/// Both paths of SetData end here: the button data is set before the icons and animations
		/// that PlayAnimation starts.
		/// </summary>
		private void FinishLoad()
		{
			this.SetButtonData();
			this.PlayAnimation();
		}
		
		public bool IsOpenPopup()
		{
			return this._isOpenPopup;
		}
		
		public void ResetPopupStatus()
		{
			this._isOpenPopup = false;
			this._isParentPopupOpened = false;
		}
		
		public void SetParentPopupOpend(bool opend)
		{
			this._isParentPopupOpened = opend;
		}
		
		public void Close()
		{
			this._popupManager.Close(false);
		}
		
		/// <summary>
		/// Each button animation gets a sort order 100 below the one given, e.g. 500 becomes 400.
		/// </summary>
		public void SetDepthAndSortOrder(int depth, int sortOrder)
		{
			this._popupManager.SetDepthAndSortOrder(depth, sortOrder);
			this._scoreRewardButton.SetButtonAnimeSortOrder(sortOrder + LiveSelectRewardPopup.ANIME_SORT_ORDER_OFFSET);
			this._comboRewardButton.SetButtonAnimeSortOrder(sortOrder + LiveSelectRewardPopup.ANIME_SORT_ORDER_OFFSET);
			this._clearNumberRewardButton.SetButtonAnimeSortOrder(sortOrder + LiveSelectRewardPopup.ANIME_SORT_ORDER_OFFSET);
		}
		
		private void SetButtonData()
		{
			this._scoreRewardButton.SetButtonData();
			this._comboRewardButton.SetButtonData();
			this._clearNumberRewardButton.SetButtonData();
		}
		
		private void PlayAnimation()
		{
			this._scoreRewardButton.SetIcon();
			this._comboRewardButton.SetIcon();
			this._clearNumberRewardButton.SetIcon();
			this._scoreRewardButton.PlayLoopAnimation();
			this._comboRewardButton.PlayLoopAnimation();
			this._clearNumberRewardButton.PlayLoopAnimation();
			if (this._finishLoad != null)
			{
				this._finishLoad();
			}
		}
		
		/// <summary>
		/// Ignored while the reward popup is open, while a reward load is in progress, or before
		/// the parent popup has been marked open. Score presses pass type 1; combo uses 2 and clear
		/// count uses 3.
		/// </summary>
		private void PushScoreButton(int index)
		{
			if (this._popupManager.IsOpen() || this._isOpenPopup || !this._isParentPopupOpened)
			{
				return;
			}
			this.PushRewardButton(1, index);
		}
		
		private void PushComboButton(int index)
		{
			if (this._popupManager.IsOpen() || this._isOpenPopup || !this._isParentPopupOpened)
			{
				return;
			}
			this.PushRewardButton(2, index);
		}
		
		private void PushClearNumberButton(int index)
		{
			if (this._popupManager.IsOpen() || this._isOpenPopup || !this._isParentPopupOpened)
			{
				return;
			}
			this.PushRewardButton(3, index);
		}
		
		/// <summary>
		/// Setting _isOpenPopup first blocks further presses until FinishClosePopup clears it. The
		/// button index starts at 0, but the reward lookup uses index + 1, so index 0 asks for
		/// reward 1. The id is read again from TempData rather than from _selectLiveDetailId.
		/// </summary>
		private void PushRewardButton(int type, int index)
		{
			this._isOpenPopup = true;
			int reaminNumber = index + 1;
			WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
			MasterLiveAchievementReward.RewardInfo[] rewardInfo = liveDetailData.GetMasterReward(type, reaminNumber);
			this.AddLoadItemReward(rewardInfo);
			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(delegate
			{
				this.FinishLoad(type, index);
			}, false);
		}
		
		/// <summary>
		/// Gets the original 0-based index, not the +1 value used for the reward lookup.
		/// </summary>
		private void FinishLoad(int type, int index)
		{
			this._popupManager.SetDataRewardPopup(type, index);
			this._popupManager.OpenRewardPopup();
		}
		
		private void FinishClosePopup()
		{
			this._isOpenPopup = false;
		}
		
		/// <summary>
		/// Only queues the bundles; PushRewardButton starts the download afterwards with LoadData.
		/// </summary>
		private void AddLoadItemReward(MasterLiveAchievementReward.RewardInfo[] rewardInfo)
		{
			for (int index = 0; index < rewardInfo.Length; index++)
			{
				string loadUnityPath = string.Empty;
				
				if (rewardInfo[index].type == MasterLiveAchievementReward.RewardType.ITEM)
				{
					// Item rewards use the item id padded to five digits, e.g. 42 gives
					// "item_00042_s.unity3d".
					loadUnityPath = string.Format("item_{0:D5}_s.unity3d", rewardInfo[index].id);
				}
				else
				{
					switch (rewardInfo[index].type)
					{
						case MasterLiveAchievementReward.RewardType.STAMINA:
							loadUnityPath = "item_90001_s.unity3d";
							break;
						case MasterLiveAchievementReward.RewardType.GEM:
							loadUnityPath = "item_90011_s.unity3d";
							break;
						case MasterLiveAchievementReward.RewardType.GOLD:
						// GOLD and COMMU_POINT share one bundle. Any type not listed gets the same
						// bundle as STAMINA.
						case MasterLiveAchievementReward.RewardType.COMMU_POINT:
							loadUnityPath = "item_90021_s.unity3d";
							break;
						default:
							loadUnityPath = "item_90001_s.unity3d";
							break;
					}
				}
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(loadUnityPath, false);
			}
		}
		
		/// <summary>
		/// Callback type with no arguments, used for _finishLoad.
		/// </summary>
		public delegate void OnEventNotification();
	}
}
