/*
 * Plays the medley event opening animation, then lets the player leave it for the medley top view.
 * Start finds the newest open medley event id and records it in local data. It then queues the
 * event BGM, the animation bundle and the groove sound sheet, and starts the load. FinishLoad
 * calls SetAndStart, which starts the BGM, builds the flash animation, hooks its sound labels and
 * shows the skip button.
 */
namespace Stage
{
	using Cute;
	using MELVEFEN.Main;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// メドレーイベント オープニングアニメ
	/// </summary>
	public class MedleyOpeningAnime : ViewBase
	{
		public enum eFlashType
		{
			MedleyOpening = 0,
			Max
		}

		public enum eMedleyOpeningMotion
		{
			baseMotion = 0,
			max
		}

		/// <summary>
		/// Sound labels are numbered from 1 to SOUND_MAX, so SetAndStart hooks se_groove_op_1
		/// through se_groove_op_7.
		/// </summary>
		private const int SOUND_MAX = 7;

		[SerializeField]
		private FlashOperateStageManager _flashOperateManager = null;
		[SerializeField]
		private MedleyOpeningAnimeSkipButton _skipButton = null;

		private FlashOperateStage _flashOperate;
		private FlMotion _motion;
		/// <summary>
		/// Set by Start to the highest open medley event id. It stays 0 when no event is open,
		/// which skips the local-data update and both event BGM steps.
		/// </summary>
		private int _eventId = 0;

		private void Awake()
		{

		}

		private void Start()
		{
			/* EventIDを取得し、スキップフラグを立てる */
			List<int> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventIdTypeList(EventDefine.eEventType.Medley);
			int openEventListNum = openEventList.Count;
			if (openEventListNum > 0)
			{
				// Keeps the largest id: with open ids 3, 7 and 5 the result is 7.
				for(int i = 0; i < openEventListNum; ++i)
				{
					if(openEventList[i] > _eventId)
					{
						_eventId = openEventList[i];
					}
				}

				SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.SetEventOpeningFinish(_eventId);
				SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.Save();
				SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.ResultReset();
			}

			if(_eventId > 0)
			{
				// The bundle name embeds the event id, so 7 gives b/bgm_event_7.acb, and
				// SetAndStart later plays it as bgm_event_7.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("b/bgm_event_{0}.acb", _eventId));
			}

			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_eve_medleyopening_00.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_groove.acb");
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		public override void FinishLoad()
		{
			SetAndStart();

			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		public override void StartViewProcess()
		{
		}

		public void SetAndStart()
		{
			if(_eventId > 0)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(string.Format("bgm_event_{0}", _eventId), false);
			}

			// The manager gets one slot per flash type, then the prefab is loaded into the
			// MedleyOpening slot before GetFlashOperate reads it back.
			_flashOperateManager.Init((int)eFlashType.Max);
			_flashOperateManager.LoadPrefab((int)eFlashType.MedleyOpening, "Anime/Event/Medley/pf_fl_eve_medleyOpening_00", eFlashType.MedleyOpening.ToString(), true, true);
			_flashOperate = _flashOperateManager.GetFlashOperate((int)eFlashType.MedleyOpening);

			_flashOperate.CreateMotion((int)eMedleyOpeningMotion.max);
			_flashOperate.SearchMotion((int)eMedleyOpeningMotion.baseMotion, "MOT_root/OBJ_object0/MOT_all", false);

			_motion = _flashOperate.GetMotion((int)eMedleyOpeningMotion.baseMotion);
			for(int i = 1; i <= SOUND_MAX; ++i)
			{
				SetSe(_motion, "se_groove_op_" + i.ToString());
			}

			TouchCallbackMedleyAnime();
		}

		private void TouchCallbackMedleyAnime()
		{
			// Any tap leaves the opening for the medley top view, because the action has no other
			// state.
			_skipButton.action = () => {
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top, false);
			};
			_skipButton.gameObject.SetActive(true);
		}

		private void SetSe(FlMotion motion, string label_prefix)
		{
			FlashOperate.SetLabelCallBackAllStr(
					motion,
					(string seName) => { PlaySe(seName); },
					FlMotionActionTypes.Start,
					label_prefix,
					3
					);
		}

		private void PlaySe(string seName)
		{
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_groove", seName, false);
		}
	}
}
