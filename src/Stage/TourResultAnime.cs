/*
 * Plays the tour ranking result animation and then returns to the tour top view. Start sends a
 * tour-top network request. On success it queues the event BGM, the ranking animation bundle and
 * the tour SE bank, then starts loading. FinishLoad then calls SetAndStart, which finds the
 * motions and the score text, picks a rank frame, splits the rank into digits, hooks SE labels and
 * plays the event-name motion. When "eventName_ed" is reached, the skip button is armed. Its first
 * tap plays the result motion, the rank frame and the digit animations, and moves _animStatus to
 * result; any later tap changes the view to Tour_Top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MELVEFEN.Main;
using Cute;

namespace Stage
{
	/// <summary>
	/// TourResultAnime
	/// </summary>
	public class TourResultAnime : ViewBase
	{
		/// <summary>
		/// eFlashType
		/// </summary>
		public enum eFlashType
		{
			EventResult = 0,			//イベント

			Max,
		}
		/// <summary>
		/// eTourResultFrame
		/// </summary>
		public enum eTourResultFrame
		{
			/// <summary>
			/// The first three values are used for ranks 1 to 3; the rest are chosen by how many
			/// digits the rank has, and every value keys _digitFrameList.
			/// </summary>
			first = 0,
			second,
			third,
			oneDigit,
			twoDigit,
			threeDigit,
			fourDigit,
			fiveDigit,
			sixDigit,
			sevenDigit,
			eightDigit,
			nineDigit,
		}

		/// <summary>
		/// eTourResultMotion
		/// </summary>
		public enum eTourResultMotion
		{

			/// <summary>
			/// baseMotion and typeRank take slots 0 and 1, so the digit motions start at slot 2 and
			/// cover nine digits.
			/// </summary>
			baseMotion = 0,
			typeRank,
			num_00,
			num_01,
			num_02,
			num_03,
			num_04,
			num_05,
			num_06,
			num_07,
			num_08,
			max
		}

		/// <summary>
		/// eTourResultStatus
		/// </summary>
		public enum eTourResultStatus
		{
			start,
			result,
			max
		}

		/// <summary>
		/// eTourResultText
		/// </summary>
		public enum eTourResultText
		{
			/// <summary>
			/// Text slot for the score shown on the result.
			/// </summary>
			pointNum,

			max
		}

		/// <summary>
		/// Label pairs: playing a name runs its animation, and reaching the matching "_ed" label
		/// fires the action set on it.
		/// </summary>
		private const string EVENT_NAME = "eventName";
		private const string EVENT_NAME_END = "eventName_ed";
		private const string EVENT_RESULT = "eventResult";
		private const string EVENT_RESULT_END = "eventResult_ed";

		/// <summary>
		/// A digit position p is read from motion slot p + 2, so num_00 is slot 2.
		/// </summary>
		private const int NUM_MOTION_ADD_NUM = 2;	//MOTのオブジェクトのぶん


		private const int SE_ATAPON_COUNT = 5;		//アタポンのセリフ

		//フレームと数字が高くなっていく感じで並んでいる
		private readonly Dictionary<int, string> _numMotionFrameList = new Dictionary<int, string>()
		{
			{ 0 , "num0" },
			{ 1 , "num1" },
			{ 2 , "num2" },
			{ 3 , "num3" },
			{ 4 , "num4" },
			{ 5 , "num5" },
			{ 6 , "num6" },
			{ 7 , "num7" },
			{ 8 , "num8" },
			{ 9 , "num9" },
		};

		//MOTの名前は一緒なので
		private readonly Dictionary<eTourResultFrame, string> _digitFrameList = new Dictionary<eTourResultFrame, string>()
		{
			{ eTourResultFrame.first , "rank_one" },
			{ eTourResultFrame.second , "rank_two" },
			{ eTourResultFrame.third , "rank_three" },
			{ eTourResultFrame.oneDigit , "rank_0" },
			{ eTourResultFrame.twoDigit , "rank_00" },
			{ eTourResultFrame.threeDigit , "rank_000" },
			{ eTourResultFrame.fourDigit , "rank_0000" },
			{ eTourResultFrame.fiveDigit , "rank_00000" },
			{ eTourResultFrame.sixDigit , "rank_000000" },
			{ eTourResultFrame.sevenDigit , "rank_0000000" },
			{ eTourResultFrame.eightDigit , "rank_00000000" },
			{ eTourResultFrame.nineDigit , "rank_000000000" },
		};


		/// <summary>
		/// FlashOperateStageManager
		/// </summary>
		[SerializeField]
		private FlashOperateStageManager _flashOperateManager = null;

		/// <summary>
		/// スキップボタン
		/// </summary>
		[SerializeField]
		private TourResultAnimeSkipButton _skipButton = null;

		/// <summary>
		/// FlashOperateStage
		/// </summary>
		private FlashOperateStage _flashOperate = null;
		/// <summary>
		/// _motion
		/// </summary>
		private FlMotion _motion = null;
		/// <summary>
		/// _typeMotion
		/// </summary>
		private FlMotion _typeMotion = null;

		/// <summary>
		/// _animStatus
		/// </summary>
		private eTourResultStatus _animStatus = eTourResultStatus.start;

		/// <summary>
		/// _resultFrame
		/// </summary>
		private eTourResultFrame _resultFrame = eTourResultFrame.nineDigit;

		/// <summary>
		/// 数字リスト
		/// </summary>
		private int[] _numList = null;

		/// <summary>
		/// _digitNum
		/// </summary>
		private int _digitNum = 0;

		/// <summary>
		/// _seHighRankFlag
		/// </summary>
		private bool _seHighRankFlag = false;

		/// <summary>
		/// ツアーユーザーデータ
		/// </summary>
		private WorkTourUserData.TourUserData _tourUserData;

		/// <summary>
		/// Ranks at or below this value count as top ranks and pick SE 8 over SE 7.
		/// </summary>
		private const int HIGH_RANK_INT = 3;

		/// <summary>
		/// サウンド数
		/// </summary>
		private const int SOUND_MAX = 8;

		/// <summary>
		/// Awake
		/// </summary>
		private void Awake()
		{

		}

		/// <summary>
		/// Start
		/// </summary>
		IEnumerator Start()
		{
			// Start runs as a coroutine, so the load request is sent when the view begins.
			yield return StartCoroutine(LoadAtapon());
		}

		IEnumerator LoadAtapon()
		{
			TourTopLoadTask task = new TourTopLoadTask();
			task.SetParameter();

			// Exactly one of the three callbacks is expected to follow; only the success path
			// starts loading.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
				CallbackSuccessLoadTour,
				CallbackFail,
				CallbackError));
		}

		void CallbackSuccessLoadTour(NetworkTask.ResultCode result)
		{
			// Cached here because SetAndStart reads it later.
			_tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;

			// The event BGM bank is queued only for a positive event id; SetAndStart applies the
			// same check before playing it.
			if(_tourUserData.eventId > 0)
			{
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("b/bgm_event_{0}.acb", _tourUserData.eventId));
			}
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_eve_toursranking_00.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_tour.acb");


			// Once these resources are loaded, the scene manager calls FinishLoad.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		/// <summary>
		/// Left empty: after an error, no loading starts and the animation never begins.
		/// </summary>
		void CallbackError(int errorCode)
		{
		}

		/// <summary>
		/// 通信失敗時のcallback
		/// </summary>
		/// <param name="error"></param>
		void CallbackFail(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// ロードをうけとる
		/// </summary>
		public override void FinishLoad()
		{
			// The animation is set up and started before the load fade-out begins.
			SetAndStart();
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		/// <summary>
		/// ViewProcess開始
		/// </summary>
		public override void StartViewProcess()
		{
		}

		//id系は初期化時一回しか呼ばれませんので。

		/// <summary>
		/// 初期化とアニメのスタート
		/// </summary>
		public void SetAndStart()
		{
			if(_tourUserData.eventId > 0)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(string.Format("bgm_event_{0}", _tourUserData.eventId));
			}

			// Records locally that the result has been played, and saves it straight away.
			SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData.isResultPlayFlag = true;
			SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData.Save();

			//Flash初期化
			//Flash
			_flashOperateManager.Init(1);

			//Flash
			_flashOperateManager.LoadPrefab(0, "Anime/Event/tour/pf_fl_eve_toursRanking_00", eFlashType.EventResult.ToString(),true, true);

			// The manager was given a single slot, and the ranking prefab sits in slot 0.
			_flashOperate = _flashOperateManager.GetFlashOperate(0);
			// Reserves one slot for every eTourResultMotion value before max, 11 in all.
			_flashOperate.CreateMotion((int)eTourResultMotion.max);

			_flashOperate.SearchMotion((int)eTourResultMotion.baseMotion, "MOT_root", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.typeRank, "MOT_root/OBJ_typ_rank/MOT_typ_rank", false);
			// Each digit motion lives under its own numbered object, from 00 to 08.
			_flashOperate.SearchMotion((int)eTourResultMotion.num_00, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_00/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_01, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_01/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_02, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_02/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_03, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_03/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_04, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_04/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_05, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_05/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_06, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_06/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_07, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_07/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eTourResultMotion.num_08, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_08/MOT_typ_rank_num", false);

			_motion = _flashOperate.GetMotion((int)eTourResultMotion.baseMotion);
			_typeMotion = _flashOperate.GetMotion((int)eTourResultMotion.typeRank);

			_flashOperate.CreateText((int)eTourResultText.max);

			_flashOperate.SearchText((int)eTourResultText.pointNum, "MOT_root/TXT_txt_getPoint_00", false);

			// Reaching "eventName_ed" makes the skip button visible and tappable.
			_motion.SetAction(EVENT_NAME_END, TouchCallbackLimitAnim, FlMotionActionTypes.Start);

			//テキストのセット文言
			FlText text = _flashOperate.GetText((int)eTourResultText.pointNum);
			// The raw score number is written into the point text.
			text.SetText(_tourUserData.userEventScore.ToString());

			//フレームのセット
			SetRankFrame(_tourUserData.scoreRank);

			// For example, a rank of 2 sets the flag, while a rank of 15 leaves it false.
			if(_tourUserData.scoreRank <= HIGH_RANK_INT)
			{
				_seHighRankFlag = true;
			}

			SetNumList(_tourUserData.scoreRank);

			//アニメが始まるまで不可視のボタン
			_skipButton.gameObject.SetActive(false);

			//Seのセット
			for(int i = 1; i <= SOUND_MAX; i++)
			{
				// Registers handlers for the label prefixes "se_tour_result_1" to
				// "se_tour_result_8", each routed to PlaySe.
				SetSe(_motion, "se_tour_result_" + i);
			}
			// Starts the first stage; everything after this is driven by motion labels and button
			// taps.
			_motion.SetMotionPlay(EVENT_NAME);
		}

		void CallbackLimitAnim()
		{
		}

		void TouchCallbackLimitAnim()
		{
			// The same action is assigned again when "eventResult_ed" calls this method, so the
			// button's behaviour follows only _animStatus.
			_skipButton.action = ()=>
			{
				switch(_animStatus)
				{
					case eTourResultStatus.start:
						//bgを動かすアニメ
						_motion.SetAction(EVENT_RESULT_END, TouchCallbackLimitAnim, FlMotionActionTypes.Start);
						_motion.SetMotionPlay(EVENT_RESULT);

						_animStatus = eTourResultStatus.result;

						// For rank 57 the frame is twoDigit, so this plays "rank_00".
						_typeMotion.SetMotionPlay(_digitFrameList[_resultFrame]);

						// Ranks 1 to 3 match no case, so their frame plays without any digit
						// motions.
						switch(_resultFrame)
						{
							case eTourResultFrame.oneDigit:
							case eTourResultFrame.twoDigit:
							case eTourResultFrame.threeDigit:
							case eTourResultFrame.fourDigit:
							case eTourResultFrame.fiveDigit:
							case eTourResultFrame.sixDigit:
							case eTourResultFrame.sevenDigit:
							case eTourResultFrame.eightDigit:
							case eTourResultFrame.nineDigit:
								
								// The frame is held still while the digit motions play.
								_typeMotion.SetMotionPause();

								//ひが低い順からアニメ
								int forNum = _digitNum;
								// Example with rank 57: _numList is {5, 7}; at i = 0, slot 3
								// (num_01) plays "num5", and at i = 1, slot 2 (num_00) plays
								// "num7". num_00 therefore always shows the lowest digit.
								for(int i = 0; i < _digitNum; i++)
								{
									forNum--;	

									FlMotion flMotion = _flashOperate.GetMotion(forNum + NUM_MOTION_ADD_NUM);
									if(flMotion != null)
									{
										flMotion.SetMotionPlay(_numMotionFrameList[_numList[i]]);
									}
								}

								break;
						}

						break;
					case eTourResultStatus.result:
						// Once the result stage has started, any tap leaves for the tour top view.
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top);
						break;
				}
			};

			_skipButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// SEを流すためのキャプション
		/// </summary>
		void SetSe(FlMotion motion, string label_prefix)
		{
			// Each label in the motion that matches the prefix calls PlaySe with that label's name
			// when the label starts.
			FlashOperate.SetLabelCallBackAllStr(motion, (string seName)=>
				{
					PlaySe(seName);
				}, FlMotionActionTypes.Start, label_prefix, 3);	
		}


		void PlaySe(string seName)
		{
			// SE 1 to 6 always play; SE 7 plays only outside the top ranks and SE 8 only inside
			// them, so exactly one of the two is heard.
			switch(seName)
			{
				case "se_tour_result_1":
				case "se_tour_result_2":
				case "se_tour_result_3":
				case "se_tour_result_4":
				case "se_tour_result_5":
				case "se_tour_result_6":
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_tour", seName);
					break;

				case "se_tour_result_7"://3位以下
					if(!_seHighRankFlag)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_tour", seName);
					}
					break;

				case "se_tour_result_8"://トップ3
					if(_seHighRankFlag)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_tour", seName);
					}
					break;


			}
		}



		/// <summary>
		/// フレーム
		/// </summary>
		private void SetRankFrame(int rank)
		{
			// Picks a frame by digit count: 12345 gives fiveDigit, and 4 to 9 give oneDigit. A
			// rank of 0 or below matches no branch and leaves the previous value, which starts as
			// nineDigit.
			if(rank >= 100000000)
			{
				_resultFrame = eTourResultFrame.nineDigit;
			}
			else if(rank >= 10000000)
			{
				_resultFrame = eTourResultFrame.eightDigit;
			}
			else if(rank >= 1000000)
			{
				_resultFrame = eTourResultFrame.sevenDigit;
			}
			else if(rank >= 100000)
			{
				_resultFrame = eTourResultFrame.sixDigit;
			}
			else if(rank >= 10000)
			{
				_resultFrame = eTourResultFrame.fiveDigit;
			}
			else if(rank >= 1000)
			{
				_resultFrame = eTourResultFrame.fourDigit;
			}
			else if(rank >= 100)
			{
				_resultFrame = eTourResultFrame.threeDigit;
			}
			else if(rank >= 10)
			{
				_resultFrame = eTourResultFrame.twoDigit;
			}
			else if(rank >= 4)
			{
				_resultFrame = eTourResultFrame.oneDigit;
			}
			else if(rank == 3)
			{
				_resultFrame = eTourResultFrame.third;
			}
			else if(rank == 2)
			{
				_resultFrame = eTourResultFrame.second;
			}
			else if(rank == 1)
			{
				_resultFrame = eTourResultFrame.first;
			}
		}

		private void SetNumList(int rank)
		{
			// The digits are stored most significant first, so 1234 gives {1, 2, 3, 4}, and
			// _digitNum is the number of digits.
			string rankString = rank.ToString();
			_digitNum = rankString.Length;	//てきとー

			if(_digitNum > 0)	//てきとー
			{
				_numList = new int[_digitNum];

				for(int i = 0; i < _digitNum; i++)
				{
					_numList[i] = int.Parse(rankString.Substring(i, 1));
				}
			}


		}
	}
}
