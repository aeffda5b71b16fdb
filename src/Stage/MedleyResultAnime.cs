/*
 * Plays the medley event result animation, showing the player's event points and point rank. Start
 * fetches medley user data over the network. On success, the event BGM, the animation bundle and
 * the groove sounds are queued and loaded, and FinishLoad then calls SetAndStart. SetAndStart
 * builds the flash motions, writes the points, picks a rank frame, splits the rank into digits and
 * plays the name part. The skip button then works in two steps: the first tap plays the result
 * part with the rank, and the second returns to the medley top view.
 */
namespace Stage
{
	using Cute;
	using System.Collections;
	using System.Collections.Generic;
	using MELVEFEN.Main;
	using UnityEngine;

	public class MedleyResultAnime : ViewBase
	{
		public enum eFlashType
		{
			EventResult = 0,
			Max
		}

		public enum eMedleyResultMotion
		{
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

		public enum eMedleyResultText
		{
			pointNum = 0,
			max
		}

		public enum eMedleyResultStatus
		{
			start = 0,
			result,
			max
		}

		public enum eMedleyResultFrame
		{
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
			nineDigit
		}

		/// <summary>
		/// Maps one decimal digit to the label a digit motion plays to show it.
		/// </summary>
		private readonly Dictionary<int, string> _numMotionFrameList = new Dictionary<int, string>()
		{
			{0, "num0"},
			{1, "num1"},
			{2, "num2"},
			{3, "num3"},
			{4, "num4"},
			{5, "num5"},
			{6, "num6"},
			{7, "num7"},
			{8, "num8"},
			{9, "num9"},
		};

		/// <summary>
		/// Ranks 1 to 3 have their own labels. Higher ranks use a label chosen by digit count, and
		/// the digit motions then show the number.
		/// </summary>
		private readonly Dictionary<eMedleyResultFrame, string> _digitFrameList = new Dictionary<eMedleyResultFrame, string>()
		{
			{eMedleyResultFrame.first, "rank_one"},
			{eMedleyResultFrame.second, "rank_two"},
			{eMedleyResultFrame.third, "rank_three"},
			{eMedleyResultFrame.oneDigit, "rank_0"},
			{eMedleyResultFrame.twoDigit, "rank_00"},
			{eMedleyResultFrame.threeDigit, "rank_000"},
			{eMedleyResultFrame.fourDigit, "rank_0000"},
			{eMedleyResultFrame.fiveDigit, "rank_00000"},
			{eMedleyResultFrame.sixDigit, "rank_000000"},
			{eMedleyResultFrame.sevenDigit, "rank_0000000"},
			{eMedleyResultFrame.eightDigit, "rank_00000000"},
			{eMedleyResultFrame.nineDigit, "rank_000000000"}
		};

		private const string EVENT_NAME				= "eventName";
		private const string EVENT_NAME_END		= "eventName_ed";
		private const string EVENT_RESULT			= "eventResult";
		private const string EVENT_RESULT_END	= "eventResult_ed";
		/// <summary>
		/// Offset from a digit position to its motion index, so position 0 (the ones digit) maps to
		/// index 2, which is num_00.
		/// </summary>
		private const int NUM_MOTION_ADD_NUM	= 2;
		/// <summary>
		/// SetAndStart hooks SE_ATAPON_COUNT + 3 = 8 sound labels, se_groove_result_1 through
		/// se_groove_result_8.
		/// </summary>
		private const int SE_ATAPON_COUNT			= 5;
		private const int HIGH_RANK_INT				= 3;

		[SerializeField]
		private FlashOperateStageManager _flashOperateManager = null;
		[SerializeField]
		private MedleyResultAnimeSkipButton _skipButton = null;

		private FlashOperateStage _flashOperate;
		private FlMotion _motion;
		private FlMotion _typeMotion;

		/// <summary>
		/// Starts at start (0) and moves to result on the first skip tap. The skip action reads it
		/// to pick its step.
		/// </summary>
		private eMedleyResultStatus _animStatus;
		/// <summary>
		/// Keeps nineDigit when SetRankFrame matches no branch, which happens for a rank of 0 or
		/// below.
		/// </summary>
		private eMedleyResultFrame _resultFrame = eMedleyResultFrame.nineDigit;
		/// <summary>
		/// Rank digits with the most significant digit first; _digitNum holds their count.
		/// </summary>
		private int[] _numList;
		private int _digitNum;
		private bool _seHighRankFlag;

		/// <summary>
		/// Filled only in CallbackSuccessLoadMedley. SetAndStart reads it, so it depends on that
		/// callback having run, and only that callback starts the load.
		/// </summary>
		private WorkMedleyUserData.MedleyUserData _medleyUserData;

		private void Awake()
		{

		}

		private IEnumerator Start()
		{
			yield return StartCoroutine(LoadAtapon());
		}

		private IEnumerator LoadAtapon()
		{
			var task = new MedleyTopLoadTask();
			task.SetParameter();
			// Connect takes separate callbacks for success, failure and error. Only the success
			// callback goes on to queue resources and start the load.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new System.Action<Cute.NetworkTask.ResultCode>(CallbackSuccessLoadMedley), CallbackFail, CallbackError));
		}

		private void CallbackSuccessLoadMedley(Cute.NetworkTask.ResultCode result)
		{
			_medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			if (_medleyUserData.eventId > 0)
			{
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("b/bgm_event_{0}.acb", _medleyUserData.eventId));
			}

			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_eve_resultmedley_00.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_groove.acb");
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		private void CallbackError(int errorCode)
		{

		}

		private void CallbackFail(Cute.NetworkTask.ResultCode error)
		{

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
			if(_medleyUserData.eventId > 0)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(string.Format("bgm_event_{0}", _medleyUserData.eventId), false);
			}

			// Marks the result as played in local data and saves it at once, before the animation
			// is built.
			SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.isResultPlayFlag = true;
			SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.Save();

			_flashOperateManager.Init((int)eFlashType.Max);
			_flashOperateManager.LoadPrefab((int)eFlashType.EventResult, "Anime/Event/Medley/pf_fl_eve_resultMedley_00", eFlashType.EventResult.ToString(), true, true);
			_flashOperate = _flashOperateManager.GetFlashOperate((int)eFlashType.EventResult);

			// Eleven motions are bound: the root, the rank-type motion, and nine digit motions
			// num_00 to num_08, one for each digit of a rank of up to nine digits.
			_flashOperate.CreateMotion((int)eMedleyResultMotion.max);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.baseMotion, "MOT_root", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.typeRank, "MOT_root/OBJ_typ_rank/MOT_typ_rank", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_00, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_00/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_01, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_01/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_02, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_02/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_03, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_03/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_04, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_04/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_05, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_05/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_06, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_06/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_07, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_07/MOT_typ_rank_num", false);
			_flashOperate.SearchMotion((int)eMedleyResultMotion.num_08, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_08/MOT_typ_rank_num", false);

			_motion = _flashOperate.GetMotion((int)eMedleyResultMotion.baseMotion);
			_typeMotion = _flashOperate.GetMotion((int)eMedleyResultMotion.typeRank);

			_flashOperate.CreateText((int)eMedleyResultText.max);
			_flashOperate.SearchText((int)eMedleyResultText.pointNum, "MOT_root/TXT_txt_getPoint_00", false);

			// When the name part reaches its end label, TouchCallbackLimitAnim sets up and shows
			// the skip button.
			_motion.SetAction(EVENT_NAME_END, this.TouchCallbackLimitAnim, FlMotionActionTypes.Start);

			FlText text = _flashOperate.GetText((int)eMedleyResultText.pointNum);
			text.SetText(_medleyUserData.userEventPoint.ToString());

			SetRankFrame(_medleyUserData.pointRank);

			// For example, rank 2 sets the flag, so se_groove_result_8 plays instead of
			// se_groove_result_7; rank 4 leaves the flag false.
			if(_medleyUserData.pointRank <= HIGH_RANK_INT)
			{
				_seHighRankFlag = true;
			}
			SetNumList(_medleyUserData.pointRank);
			// The button stays hidden until the name part's end label, and only then does the
			// first skip step become reachable.
			_skipButton.gameObject.SetActive(false);

			for(int i = 1; i <= SE_ATAPON_COUNT + 3; ++i)
			{
				SetSe(_motion, "se_groove_result_" + i.ToString());
			}
			_motion.SetMotionPlay(EVENT_NAME);
		}

		private void CallbackLimitAnim()
		{

		}

		/// <summary>
		/// Runs at eventName_ed and again at eventResult_ed, each time assigning the same two-step
		/// action and showing the button. Nothing hides the button after the first tap, so the next
		/// tap goes to the top view whether or not eventResult_ed has been reached.
		/// </summary>
		private void TouchCallbackLimitAnim()
		{
			_skipButton.action = () => {
				switch (_animStatus) {
					case eMedleyResultStatus.start:
						// Registers this method again on the result end label, so the button is
						// set up again when the result part finishes.
						_motion.SetAction(EVENT_RESULT_END, this.TouchCallbackLimitAnim, FlMotionActionTypes.Start);
						_motion.SetMotionPlay(EVENT_RESULT);
						_animStatus = eMedleyResultStatus.result;

						_typeMotion.SetMotionPlay(_digitFrameList[_resultFrame]);

						switch(_resultFrame)
						{
							case eMedleyResultFrame.oneDigit:
							case eMedleyResultFrame.twoDigit:
							case eMedleyResultFrame.threeDigit:
							case eMedleyResultFrame.fourDigit:
							case eMedleyResultFrame.fiveDigit:
							case eMedleyResultFrame.sixDigit:
							case eMedleyResultFrame.sevenDigit:
							case eMedleyResultFrame.eightDigit:
							case eMedleyResultFrame.nineDigit:
								// For digit-count frames, the rank-type motion is paused on its
								// label while the digit motions show the number. Ranks 1 to 3 skip
								// this case and only play their own label.
								_typeMotion.SetMotionPause();
								int count = _digitNum;

								// count runs from _digitNum-1 down to 0, so the most significant
								// digit goes to the highest digit motion. For rank 345, digit 3
								// goes to index 4 (num_02), 4 goes to num_01, and 5 goes to num_00
								// with label num5.
								for(int i = 0; i < _digitNum; ++i)
								{
									count--;
									FlMotion motion = _flashOperate.GetMotion(count + NUM_MOTION_ADD_NUM);
									if(motion != null)
									{
										motion.SetMotionPlay(_numMotionFrameList[_numList[i]]);
									}
								}
								break;
						}
						break;

					case eMedleyResultStatus.result:
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top, false);
						break;
				}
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
			// Labels 1 to 6 always play. Labels 7 and 8 exclude each other, and the high-rank flag
			// picks which one plays. Any other name plays nothing.
			switch(seName)
			{
				case "se_groove_result_1":
				case "se_groove_result_2":
				case "se_groove_result_3":
				case "se_groove_result_4":
				case "se_groove_result_5":
				case "se_groove_result_6":
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_groove", seName, false);
					break;
				case "se_groove_result_7":
					if(!_seHighRankFlag)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_groove", seName, false);
					}
					break;
				case "se_groove_result_8":
					if(_seHighRankFlag)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_groove", seName, false);
					}
					break;
			}
		}

		private void SetRankFrame(int rank)
		{
			// Checks from the largest bound down, so the first match wins. Rank 45 fails each
			// check down to 10 and gets twoDigit, ranks 4 to 9 get oneDigit, and ranks 1 to 3 get
			// their own frames.
			if(rank >= 100000000)
			{
				_resultFrame = eMedleyResultFrame.nineDigit;
			}
			else if(rank >= 10000000)
			{
				_resultFrame = eMedleyResultFrame.eightDigit;
			}
			else if(rank >= 1000000)
			{
				_resultFrame = eMedleyResultFrame.sevenDigit;
			}
			else if(rank >= 100000)
			{
				_resultFrame = eMedleyResultFrame.sixDigit;
			}
			else if(rank >= 10000)
			{
				_resultFrame = eMedleyResultFrame.fiveDigit;
			}
			else if(rank >= 1000)
			{
				_resultFrame = eMedleyResultFrame.fourDigit;
			}
			else if(rank >= 100)
			{
				_resultFrame = eMedleyResultFrame.threeDigit;
			}
			else if(rank >= 10)
			{
				_resultFrame = eMedleyResultFrame.twoDigit;
			}
			else if(rank >= 4)
			{
				_resultFrame = eMedleyResultFrame.oneDigit;
			}
			else if(rank == 3)
			{
				_resultFrame = eMedleyResultFrame.third;
			}
			else if(rank == 2)
			{
				_resultFrame = eMedleyResultFrame.second;
			}
			else if(rank == 1)
			{
				_resultFrame = eMedleyResultFrame.first;
			}
		}

		private void SetNumList(int rank)
		{
			// Splits the decimal text one character at a time, so 1203 gives [1, 2, 0, 3] and a
			// _digitNum of 4.
			string num = rank.ToString();
			_digitNum = num.Length;
			if(_digitNum > 0)
			{
				_numList = new int[_digitNum];

				for(int i = 0; i < _digitNum; ++i)
				{
					_numList[i] = int.Parse(num.Substring(i, 1));
				}
			}

		}
	}
}
