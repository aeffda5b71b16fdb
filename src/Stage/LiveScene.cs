/*
 * Drives loading for the live scene as a chain of phases tracked in _loadTask. An optional reserve
 * load comes first, followed by three main loads. Each phase ends in FinishLoadAtlas, which runs
 * the matching LiveController init step and starts building the next bundle list. Loads started
 * through SceneManager hide the boot camera and deactivate the touch, local data and temp data
 * managers. PrepareEndView restores them, releases unit voices and cue sheets, and returns control
 * through SceneManager.EndView. Names downloaded in the later phases are collected so
 * FinishLoadFadeIn can release them together.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using static Cute.Toolbox;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Stage
{
	public class LiveScene : SceneBase
	{
		/// <summary>
		/// Phases in order. FinishLoadAtlas advances one step per call, and the default branch
		/// handles ReserveLoad.
		/// </summary>
		private enum LoadTask
		{
			ReserveLoad,
			Main1stLoad,
			Main2ndLoad,
			Main3rdLoad,
			End
		}
		private SceneManager _sceneManager;
		private LiveController _liveController;
		private List<string> _downloadNameList = new List<string>();
		/// <summary>
		/// Accumulates every name passed to the download in fnAssetLoad, so FinishLoadFadeIn can
		/// remove them as one group and then clear the list.
		/// </summary>
		private List<string> _allDownloadList = new List<string>();
		/// <summary>
		/// Loaded in FinishLoad, which then calls FinishLoadAtlas, and unloaded by the same path in
		/// FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>
		{
			"Atlas/Live/LiveUI"
		};
		private LiveScene.LoadTask _loadTask;
		private void Awake()
		{
		}
		/// <summary>
		/// Returns false without touching the scene manager when LiveController reports no reserve
		/// bundles, so Start begins the main load directly.
		/// </summary>
		private bool StartReserveLoad()
		{
			List<string> list = new List<string>();
			SingletonMonoBehaviour<LiveController>.instance.MakeReserveLoadAssetBundleList(ref list);
			if (list.Count == 0)
			{
				return false;
			}
			this._sceneManager.AddLoadResources(list);
			BootSystem.VisibleBootCamera(false);
			this.InitManager(false);
			this._sceneManager.StartLoad();
			return true;
		}
		private void StartMainLoad()
		{
			List<string> assetBundleList = new List<string>();
			List<string> soundList = new List<string>();
			this._liveController.SetIdolCenter();
			this._liveController.Make1stLoadAssetBundleList(ref assetBundleList);
			this._liveController.MakeLoadSoundList(ref soundList);
			// Bundles and sounds are queued before StartLoad, so a single scene-manager load
			// covers both.
			this._sceneManager.AddLoadResources(assetBundleList);
			this._sceneManager.AddLoadSounds(soundList);
			BootSystem.VisibleBootCamera(false);
			this.InitManager(false);
			this._sceneManager.StartLoad();
		}
		public override void Start()
		{
			this._sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			this._liveController = SingletonMonoBehaviour<LiveController>.instance;
			base.Start();
			this._sceneManager.SetSceneBase(this);
			this._sceneManager.Next();
			Director.soundType = (LiveDefine.eSoundType)(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType;
			bool flag = false;
			flag = this.StartReserveLoad();
			// With no reserve list, the main 1st phase starts now. Otherwise the reserve load runs
			// first, and the default branch of FinishLoadAtlas starts the main load afterwards.
			if (!flag)
			{
				this.StartMainLoad();
				this._loadTask = LiveScene.LoadTask.Main1stLoad;
			}
			else
			{
				this._loadTask = LiveScene.LoadTask.ReserveLoad;
			}
		}
		public override void ChangeView(StageSceneDefine.eViewId viewId)
		{
		}
		public override void PrepareEndView()
		{
			AudioManager instance = SingletonMonoBehaviour<AudioManager>.instance;
			instance.RemoveSongCueSheet();
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Resets the sound type in liveTemp to 0 after Start copied it into Director.
			liveTemp._soundType = (ObscuredInt)0;
			// Releases character and card voices for all five unit slots. An id of 0 marks an
			// empty slot and is skipped.
			for (int i = 0; i < 5; i++)
			{
				int cardId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[i].GetCardId();
				int charaId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[i].GetCharaId();
				if (charaId != 0)
				{
					instance.ReleaseCharaVoice(charaId);
				}
				if (cardId != 0)
				{
					instance.ReleaseCardVoice(cardId);
				}
			}
			instance.VolumeUpdate();
			BootSystem.VisibleBootCamera(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetLoadingEnable(true);
			this.InitManager(true);
			// When a LiveController exists and uses the common SE, the common SE and chara_000
			// sheets are registered and EndView waits for chara_000 to load asynchronously.
			// Otherwise EndView runs at once. FinishLoad removes these sheets under the same
			// condition.
			if (!SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() && SingletonMonoBehaviour<LiveController>.instance.isUseLiveCommonSe)
			{
				ResourcesManager resourcesManager = SingletonMonoBehaviour<ResourcesManager>.instance;
				List<string> list = new List<string>();
				list.Add("s/se_common_dl.acb");
				list.Add("v/chara_000.acb");
				resourcesManager.RegistCommonAsset(list);
				instance.AddCommonPreSeCueSheet();
				instance.AddCommonDlSeCueSheet();
				base.StartCoroutine(resourcesManager.LoadAssetAsync("v/chara_000.acb", delegate
				{
					SingletonMonoBehaviour<SceneManager>.instance.EndView();
				}, false));
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.EndView();
			}
		}
		public override void FinishLoadFadeIn()
		{
			ResourcesManager instance = SingletonMonoBehaviour<ResourcesManager>.instance;
			SingletonMonoBehaviour<AudioManager>.instance.ResetSe();
			// The leader card in slot 0 has its voice sheet removed only when the master comments
			// mark it as voiced.
			int firstCardId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0].GetCardId();
			if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(firstCardId))
			{
				instance.RemoveAsset(string.Format("v/card_{0}.acb", firstCardId));
			}
			int liveStartVoiceCardId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveStartVoiceCardId;
			// Only a positive start-voice card id has a sheet to remove. The id is then set to -1
			// whether or not it was removed.
			if (liveStartVoiceCardId > 0)
			{
				instance.RemoveAsset(string.Format("v/card_{0}.acb", liveStartVoiceCardId));
			}
			SingletonMonoBehaviour<TempData>.instance.liveTemp._liveStartVoiceCardId = -1;
			instance.RemoveAssetGroup(this._allDownloadList);
			this._allDownloadList.Clear();
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Live/LiveUI");
			base.FinishLoadFadeIn();
		}
		public override void FinishLoad()
		{
			if (!SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() && SingletonMonoBehaviour<LiveController>.instance.isUseLiveCommonSe)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetCommon("v/chara_000.acb");
				SingletonMonoBehaviour<AudioManager>.instance.RemoveCommonPreSeCueSheet();
				SingletonMonoBehaviour<AudioManager>.instance.RemoveCommonDlSeCueSheet();
			}
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(this._atlasList, new Action(this.FinishLoadAtlas));
		}
		private void fnAssetLoad()
		{
			// Callback for the async 2nd and 3rd list builds. It replaces the current names,
			// records them, and calls FinishLoadAtlas again once the download and asset load
			// finish.
			this._downloadNameList = SingletonMonoBehaviour<LiveController>.instance.GetAssetNameList();
			this._allDownloadList.AddRange(this._downloadNameList);
			base.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(this._downloadNameList, new Action(this.FinishLoadAtlas), true, false));
		}
		private void FinishLoadAtlas()
		{
			LiveController instance = SingletonMonoBehaviour<LiveController>.instance;
			// _loadTask is advanced before the async list build starts, so the FinishLoadAtlas
			// call made by fnAssetLoad lands in the next case.
			switch (this._loadTask)
			{
			case LiveScene.LoadTask.Main1stLoad:
				instance.InitScene1st();
				this._downloadNameList.Clear();
				this._loadTask = LiveScene.LoadTask.Main2ndLoad;
				instance.StartMake2ndLoadAssetBundleListAsync(new Action(this.fnAssetLoad));
				break;
			case LiveScene.LoadTask.Main2ndLoad:
				instance.InitScene2nd();
				this._downloadNameList.Clear();
				this._loadTask = LiveScene.LoadTask.Main3rdLoad;
				instance.StartMake3rdLoadAssetBundleListAsync(new Action(this.fnAssetLoad));
				break;
			case LiveScene.LoadTask.Main3rdLoad:
				// The third phase finishes only when Director reports that the characters are
				// loaded. Otherwise an error popup is shown and _loadTask stays at Main3rdLoad.
				if (Director.instance.characterLoadComplete)
				{
					instance.InitScene3rd();
					this._loadTask = LiveScene.LoadTask.End;
					// Turns off vSync so the 60 fps target set through targetFrameRate applies.
					QualitySettings.vSyncCount = 0;
					Application.targetFrameRate = 60;
				}
				else
				{
					instance.MakeLoadErrorPopup();
				}
				break;
			// Reached after the reserve load. It starts the main 1st phase the same way Start
			// does.
			default:
				this.StartMainLoad();
				this._loadTask = LiveScene.LoadTask.Main1stLoad;
				break;
			}
		}
		public override void StartViewProcess()
		{
			SingletonMonoBehaviour<LiveController>.instance.StartLive();
		}
		public override void OnPushOsBackKey()
		{
			base.OnPushOsBackKey();
			SingletonMonoBehaviour<LiveController>.instance.OnPushBackButton();
		}
		/// <summary>
		/// Passing false disables touch input and the LocalData and TempData game objects while
		/// loading, and true re-enables them.
		/// </summary>
		private void InitManager(bool active)
		{
			SingletonMonoBehaviour<TouchManager>.instance.SetActive(active);
			SingletonMonoBehaviour<LocalData>.instance.gameObject.SetActive(active);
			SingletonMonoBehaviour<TempData>.instance.gameObject.SetActive(active);
		}
	}
}
