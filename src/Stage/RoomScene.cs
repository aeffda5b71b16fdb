/*
 * Scene base for the room. Start registers it with SceneManager, then creates the room singleton
 * managers and a controller chosen by view id, which drives the rest. Load, view start, back key
 * and scene end are passed to that controller. This class plays the UI and header animations,
 * frees room atlases and audio after fade-in, and deletes the managers on destroy.
 */
using UnityEngine;

namespace Stage
{
	public class RoomScene : SceneBase
	{
		/// <summary>
		/// Registers this scene and advances SceneManager before the managers and the controller
		/// are created; the touch layer mask set here is cleared to 0 in FinishLoadFadeIn.
		/// </summary>
		public override void Start()
		{
			SingletonMonoBehaviour<TouchManager>.instance.SetLayerMask(
				32
			);
			SingletonMonoBehaviour<SceneManager>.instance.SetActiveUiRoot(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetSceneBase(this);
			SingletonMonoBehaviour<SceneManager>.instance.Next ();
			this.CreateManager ();
			this.CreateController ();
		}

		void OnDestroy()
		{
			this.DeleteManager();
            ShopBuyJewelSeqence.instance.callBackOpenPopup = null;
            ShopHealStaminaSequence.instance.callBackOpenPopup = null;
        }

		/// <summary>
		/// Has no body, so a view change passed to this scene base does nothing here.
		/// </summary>
		public override void ChangeView(StageSceneDefine.eViewId viewId)
		{

		}

		public override void PrepareEndView()
		{
			if (RoomSingleton<RoomVoiceManager>.instance != null)
			{
				RoomSingleton<RoomVoiceManager>.instance.sceneChange = true;
			}

			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

			// 画面終了の準備
			RoomControllerBaseSingleton.instance.PrepareEndView();

			// スパインのロードを止める
			StageSpineLoader loader = StageSpineLoader.GetInstance();
			loader.gameObject.SetActive(false);
			loader.StopAllCoroutines();

			// UI終了アニメーションの再生
			SingletonMonoBehaviour<RoomUIManager>.instance.PlayOutAnimation();

			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
		}

		public override void FinishLoad()
		{
			// InitUI runs as a coroutine on this scene, and only its callback finishes the
			// controller's load and starts the fade-out, so the fade never begins before the UI is
			// set up.
			StartCoroutine(SingletonMonoBehaviour<RoomUIManager>.instance.InitUI(
			() =>
			{
				RoomControllerBaseSingleton.instance.FinishLoad();

				SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
			}
			));
		}

		/// <summary>
		/// 画面表示の開始処理
		/// </summary>
		public override void StartViewProcess()
		{
			// ルームの画面への表示開始処理
			RoomControllerBaseSingleton.instance.StartViewProcess();
			SingletonMonoBehaviour<RoomUIManager>.instance.PlayInAnimation();

			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
		}

        public override void OnPushOsBackKey()
        {
            // The OS back key is handled the same way as the controller's back button.
            RoomControllerBaseSingleton.instance.OnClickBackButton();
        }

            

		/// <summary>
		/// コントローラの作成
		/// </summary>
		void CreateController()
		{
			// The controller type comes from the current view id (Room_Tutorial, Room_Mine or
			// Room_Other) and is added as a component on this object.
			RoomControllerBaseSingleton controller = null;

			switch (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId())
			{
				case StageSceneDefine.eViewId.Room_Tutorial:
					controller = this.gameObject.AddComponent<RoomTutorialController>();
					break;

				case StageSceneDefine.eViewId.Room_Mine:
					controller = this.gameObject.AddComponent<RoomController>();
					break;

				case StageSceneDefine.eViewId.Room_Other:
					controller = this.gameObject.AddComponent<RoomOtherController>();
					break;
			}
			// The controller ends the scene through SceneEnd, which asks SceneManager to end the
			// view; StartApiExec runs only after this callback is set.
			controller.callBackOnSceneEnd = this.SceneEnd;
			controller.StartApiExec();
		}
		
		void SceneEnd () {
			SingletonMonoBehaviour <SceneManager>.instance.EndView ();
		}

		public override void FinishLoadFadeIn()
		{
			// After the base handling, this releases room resources: downloaded data, the common
			// room and card icon atlases, and the thumbnail atlas of each item key.
			base.FinishLoadFadeIn();
			// 動的読込～～Unloadを行う
			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadAllExec();
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Room/Common/RoomCommon");
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/CardIconCommon/CardIconCommon");
			
			var thumbnailData = SingletonMonoBehaviour<RoomResourceManager>.instance.roomItemThumbnailDic;
			for (int i = 0; i < thumbnailData.Count; i++)
			{
				foreach (int key in thumbnailData.Keys)
				{
					// Keys are padded to four digits, so key 12 gives
					// Atlas/Room/Thumbnail/RoomItemThumbnail0012.
					string path = string.Format(
					"Atlas/Room/Thumbnail/RoomItemThumbnail{0:0000}",
					key
					);

					SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas(path);
				}
			}

			if (RoomUtil.IsSeLoad())
			{
				// ボイスは読み込んでいた場合は絶対に解放する
				SingletonMonoBehaviour<AudioManager>.instance.RemoveSeRoomCueSheet();
			}

			SingletonMonoBehaviour<SceneManager>.instance.DestoryBgAnimeOtherDefault();

			// タッチマスク解除
			SingletonMonoBehaviour<TouchManager>.instance.SetLayerMask(0);

			// シーン内に残ってしまうので非表示
			SingletonMonoBehaviour<RoomResourceManager>.instance.mapGameObj.SetActive(false);
		}

		/// <summary>
		/// RoomMultiAnimationManager is created only when the TempData multi-animation state is
		/// Enable, the same check DeleteManager makes before deleting it.
		/// </summary>
		void CreateManager()
		{
			// マネージャーの生成
			RoomSingleton<RoomTouchManager>.CreateInstance();
			RoomSingleton<RoomMapDataManager>.CreateInstance();
			RoomSingleton<RoomItemManager>.CreateInstance();

			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				RoomSingleton<RoomMultiAnimationManager>.CreateInstance();
			}

			RoomSingleton<RoomCharacterManager>.CreateInstance();
			RoomSingleton<RoomEffectManager>.CreateInstance();
			RoomSingleton<RoomDataManager>.CreateInstance();
			RoomSingleton<RoomGridManager>.CreateInstance();
			RoomSingleton<RoomSortOrderManager>.CreateInstance();
			RoomSingleton<RoomVoiceManager>.CreateInstance();
			RoomSingleton<RoomTouchEventManager>.CreateInstance();
			RoomSingleton<RoomBalloonManager>.CreateInstance();
			RoomSingleton<RoomJointManager>.CreateInstance();
			RoomSingleton<StageRoomLoadObjectThumbnailManager>.CreateInstance();
			RoomSingleton<StageRoomLoadObjectMusicJacketManager>.CreateInstance();
			RoomSingleton<StageRoomLoadObjectItemManager>.CreateInstance();
			RoomThreadManager.CreateInstance();
			RoomSingleton<RoomFlashCallbackManager>.CreateInstance();
		}

		/// <summary>
		/// Deletes the flash callback, thread, loader and joint managers first, in reverse of their
		/// creation, then the others in creation order.
		/// </summary>
		void DeleteManager()
		{
			// マネージャーの破棄
			RoomSingleton<RoomFlashCallbackManager>.DeleteInstance();
			RoomThreadManager.DeleteInstance();
			RoomSingleton<RoomGiveHeartAnimeManager>.DeleteInstance();
			RoomSingleton<StageRoomLoadObjectItemManager>.DeleteInstance();
			RoomSingleton<StageRoomLoadObjectMusicJacketManager>.DeleteInstance();
			RoomSingleton<StageRoomLoadObjectThumbnailManager>.DeleteInstance();
			RoomSingleton<RoomJointManager>.DeleteInstance();
			RoomSingleton<RoomTouchManager>.DeleteInstance();
			RoomSingleton<RoomMapDataManager>.DeleteInstance();
			RoomSingleton<RoomItemManager>.DeleteInstance();

			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				RoomSingleton<RoomMultiAnimationManager>.DeleteInstance();
			}

			RoomSingleton<RoomCharacterManager>.DeleteInstance();
			RoomSingleton<RoomEffectManager>.DeleteInstance();
			// RoomDataManager is kept while roomChangeStatus is Change, so its room data survives
			// this teardown; any other status deletes it.
			if (RoomSingleton<RoomDataManager>.instance.roomChangeStatus != RoomDataManager.eRoomChangeStatus.Change)
			{
				RoomSingleton<RoomDataManager>.DeleteInstance();
			}
			RoomSingleton<RoomGridManager>.DeleteInstance();
			RoomSingleton<RoomSortOrderManager>.DeleteInstance();
			RoomSingleton<RoomVoiceManager>.DeleteInstance();
			RoomSingleton<RoomTouchEventManager>.DeleteInstance();
			RoomSingleton<RoomBalloonManager>.DeleteInstance();
		}
	}
}
