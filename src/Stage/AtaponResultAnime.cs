/*
 * Plays the event result animation that reveals the player's event points and point rank. Start
 * fetches the result over the network. The success callback queues the event BGM, the animation
 * bundle and the sound sheet and starts the scene load, and FinishLoad then builds the animation
 * and plays its opening. The rank frame, the rank digits and the high-rank sound flag are worked
 * out from pointRank before playback and kept in fields. When the opening reaches its end label,
 * the skip button gets a two-step action driven by _animStatus: the first press plays the rank
 * result, and the next returns to the event top view.
 */
using Cute;
using MELVEFEN.Main;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    using static Cute.Toolbox;
    public class AtaponResultAnime : ViewBase
    {
        /// <summary>
        /// Rank display labels: first to third for podium ranks, the rest by the number of digits
        /// in the rank.
        /// </summary>
        public enum eAtaponResultFrame
        {
            first = 0,
            second = 1,
            third = 2,
            oneDigit = 3,
            twoDigit = 4,
            threeDigit = 5,
            fourDigit = 6,
            fiveDigit = 7,
            sixDigit = 8,
            sevenDigit = 9,
            eightDigit = 10,
            nineDigit = 11
        }

        /// <summary>
        /// Indices into the flash operator's motion slots. SetAndStart registers motions at these
        /// same numbers, with num_00 to num_08 as the digit slots.
        /// </summary>
        public enum eAtaponResultMotion
        {
            baseMotion = 0,
            typeRank = 1,
            num_00 = 2,
            num_01 = 3,
            num_02 = 4,
            num_03 = 5,
            num_04 = 6,
            num_05 = 7,
            num_06 = 8,
            num_07 = 9,
            num_08 = 10,
            max = 11
        }

        public enum eAtaponResultText
        {
            pointNum = 0,
            max = 1
        }

        public enum eAtaponResultStatus
        {
            start = 0,
            result = 1,
            max = 2
        }

        public enum eFlashType
        {
            EventResult = 0,
            Max = 1
        }

        [SerializeField]
        private FlashOperateStageManager _flashOperateManager;

        [SerializeField]
        private AtaponResultAnimeSkipButton _skipButton;

        private FlashOperateStage _flashOperate;

        private FlMotion _motion;

        private FlMotion _typeMotion;

        private eAtaponResultStatus _animStatus;

        /// <summary>
        /// Starts at nineDigit, which is what stays when SetRankFrame matches no branch.
        /// </summary>
        private eAtaponResultFrame _resultFrame = eAtaponResultFrame.nineDigit;

        /// <summary>
        /// Maps one decimal digit to the label that shows it in a digit slot.
        /// </summary>
        private Dictionary<int, string> _numMotionFrameList = new Dictionary<int, string>
        {
            {
                0,
                "num0"
            },
            {
                1,
                "num1"
            },
            {
                2,
                "num2"
            },
            {
                3,
                "num3"
            },
            {
                4,
                "num4"
            },
            {
                5,
                "num5"
            },
            {
                6,
                "num6"
            },
            {
                7,
                "num7"
            },
            {
                8,
                "num8"
            },
            {
                9,
                "num9"
            }
        };

        /// <summary>
        /// Maps each rank frame to the label played on the rank-type motion.
        /// </summary>
        private Dictionary<eAtaponResultFrame, string> _digitFrameList = new Dictionary<eAtaponResultFrame, string>
        {
            {
                eAtaponResultFrame.first,
                "rank_one"
            },
            {
                eAtaponResultFrame.second,
                "rank_two"
            },
            {
                eAtaponResultFrame.third,
                "rank_three"
            },
            {
                eAtaponResultFrame.oneDigit,
                "rank_0"
            },
            {
                eAtaponResultFrame.twoDigit,
                "rank_00"
            },
            {
                eAtaponResultFrame.threeDigit,
                "rank_000"
            },
            {
                eAtaponResultFrame.fourDigit,
                "rank_0000"
            },
            {
                eAtaponResultFrame.fiveDigit,
                "rank_00000"
            },
            {
                eAtaponResultFrame.sixDigit,
                "rank_000000"
            },
            {
                eAtaponResultFrame.sevenDigit,
                "rank_0000000"
            },
            {
                eAtaponResultFrame.eightDigit,
                "rank_00000000"
            },
            {
                eAtaponResultFrame.nineDigit,
                "rank_000000000"
            }
        };

        /// <summary>
        /// Decimal digits of pointRank, most significant first; _digitNum holds their count.
        /// SetNumList fills both.
        /// </summary>
        private int[] _numList;

        private int _digitNum;

        /// <summary>
        /// True when pointRank is 3 or less. It decides which of the two closing sounds PlaySe lets
        /// through.
        /// </summary>
        private bool _seHighRankFlag;

        private WorkAtaponUserData.AtaponUserData _ataponUserData;

        private const string EVENT_NAME = "eventName";

        private const string EVENT_NAME_END = "eventName_ed";

        private const string EVENT_RESULT = "eventResult";

        private const string EVENT_RESULT_END = "eventResult_ed";

        /// <summary>
        /// The digit slots start at motion index 2. The playback loop in TouchCallbackLimitAnim
        /// uses a literal 2 for this offset.
        /// </summary>
        private const int NUM_MOTION_ADD_NUM = 2;

        private const int SE_ATAPON_COUNT = 5;

        private const int HIGH_RANK_INT = 3;

        private void Awake()
        {
        }

        /// <summary>
        /// Setup waits on the network load; everything after it follows from the load callbacks and
        /// FinishLoad.
        /// </summary>
        private IEnumerator Start()
        {
            yield return StartCoroutine(LoadAtapon());
        }

        private IEnumerator LoadAtapon()
        {
            yield return StartCoroutine(NetworkManager.Connect(new AtaponResultLoad(), delegate(NetworkTask.ResultCode result)
            {
                CallbackSuccessLoadAtapon(result);
            }, delegate(NetworkTask.ResultCode error)
            {
                CallbackFail(error);
            }, delegate(int errorCode)
            {
                CallbackError(errorCode);
            }));
        }

        /// <summary>
        /// SetAndStart reads this field, so this callback must have run first.
        /// </summary>
        private void CallbackSuccessLoadAtapon(NetworkTask.ResultCode result)
        {
            _ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
            // The BGM file is only queued for a positive event id, matching the same check before
            // playback in SetAndStart.
            if (_ataponUserData.eventId > 0)
            {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("b/bgm_event_{0}.acb", _ataponUserData.eventId));
            }
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_eventresult_atapon_00.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_atapon_result.acb");
            // StartLoad begins loading the queued resources; FinishLoad below is where the
            // animation gets built.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        private void CallbackError(int errorCode)
        {
        }

        private void CallbackFail(NetworkTask.ResultCode error)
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
            if (_ataponUserData.eventId > 0)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(string.Format("bgm_event_{0}", _ataponUserData.eventId));
            }
            // The result is marked as played and saved to local data before any animation starts.
            SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData.isResultPlayFlag = true;
            SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData.Save();
            // One flash slot holds the result animation. Its 11 motion slots cover the root, the
            // rank-type motion and nine digit slots, matching eAtaponResultMotion.
            _flashOperateManager.Init(1);
            _flashOperateManager.LoadPrefab(0, "Anime/Event/Atapon/pf_fl_eventResult_atapon_00", eFlashType.EventResult.ToString());
            _flashOperate = _flashOperateManager.GetFlashOperate(0);
            _flashOperate.CreateMotion(11);
            _flashOperate.SearchMotion(0, "MOT_root");
            _flashOperate.SearchMotion(1, "MOT_root/OBJ_typ_rank/MOT_typ_rank");
            _flashOperate.SearchMotion(2, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_00/MOT_typ_rank_num");
            _flashOperate.SearchMotion(3, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_01/MOT_typ_rank_num");
            _flashOperate.SearchMotion(4, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_02/MOT_typ_rank_num");
            _flashOperate.SearchMotion(5, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_03/MOT_typ_rank_num");
            _flashOperate.SearchMotion(6, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_04/MOT_typ_rank_num");
            _flashOperate.SearchMotion(7, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_05/MOT_typ_rank_num");
            _flashOperate.SearchMotion(8, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_06/MOT_typ_rank_num");
            _flashOperate.SearchMotion(9, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_07/MOT_typ_rank_num");
            _flashOperate.SearchMotion(10, "MOT_root/OBJ_typ_rank/MOT_typ_rank/OBJ_typ_rank_num_08/MOT_typ_rank_num");
            _motion = _flashOperate.GetMotion(0);
            _typeMotion = _flashOperate.GetMotion(1);
            // One text slot, filled with the player's event points.
            _flashOperate.CreateText(1);
            _flashOperate.SearchText(0, "MOT_root/TXT_txt_getPoint_00");
            // The end-label action is registered before the opening plays, so the skip button is
            // set up when eventName finishes.
            _motion.SetAction("eventName_ed", TouchCallbackLimitAnim);
            FlText text = _flashOperate.GetText(0);
            text.SetText(_ataponUserData.userEventPoint.ToString());
            // The frame, the high-rank flag and the digit list must all be set before the skip
            // action reads them. For example, pointRank 3 gives the frame third and turns on the
            // high-rank flag.
            SetRankFrame(_ataponUserData.pointRank);
            if (_ataponUserData.pointRank <= 3)
            {
                _seHighRankFlag = true;
            }
            SetNumList(_ataponUserData.pointRank);
            // Hidden until the opening reaches its end label.
            _skipButton.gameObject.SetActive(false);
            // Registers sound callbacks for the labels se_atapon_result_1 to se_atapon_result_5 on
            // the root motion before it starts.
            for (int i = 1; i <= 5; i++)
            {
                SetSe(_motion, "se_atapon_result_" + i);
            }
            _motion.SetMotionPlay("eventName");
        }

        private void CallbackLimitAnim()
        {
        }

        /// <summary>
        /// Assigns the skip action and shows the button. The action reads _animStatus only when
        /// pressed, so running this method again at eventResult_ed re-installs the same logic.
        /// </summary>
        private void TouchCallbackLimitAnim()
        {
            _skipButton.action = delegate
            {
                switch (_animStatus)
                {
                    case eAtaponResultStatus.start:
                        {
                            _motion.SetAction("eventResult_ed", TouchCallbackLimitAnim);
                            _motion.SetMotionPlay("eventResult");
                            // The status switches to result at once, so the next press leaves for
                            // Atapon_Top whether or not the result part has finished.
                            _animStatus = eAtaponResultStatus.result;
                            // Podium frames play their label as is. Digit frames pause the
                            // rank-type motion after jumping to their label and drive each digit
                            // slot.
                            _typeMotion.SetMotionPlay(_digitFrameList[_resultFrame]);
                            switch (_resultFrame)
                            {
                                case eAtaponResultFrame.oneDigit:
                                case eAtaponResultFrame.twoDigit:
                                case eAtaponResultFrame.threeDigit:
                                case eAtaponResultFrame.fourDigit:
                                case eAtaponResultFrame.fiveDigit:
                                case eAtaponResultFrame.sixDigit:
                                case eAtaponResultFrame.sevenDigit:
                                case eAtaponResultFrame.eightDigit:
                                case eAtaponResultFrame.nineDigit:
                                    {
                                        _typeMotion.SetMotionPause();
                                        // Digits go into the slots from the highest index down, so
                                        // the last digit lands in num_00. For rank 345: _digitNum
                                        // is 3 and num starts at 5. At i=0, slot 4 (num_02) plays
                                        // num3; at i=1, slot 3 plays num4; at i=2, slot 2 (num_00)
                                        // plays num5.
                                        int num = _digitNum + 2;
                                        for (int i = 0; i < _digitNum; i++)
                                        {
                                            num--;
                                            FlMotion motion = _flashOperate.GetMotion(num);
                                            if (motion != null)
                                            {
                                                motion.SetMotionPlay(_numMotionFrameList[_numList[i]]);
                                            }
                                        }
                                        break;
                                    }
                            }
                            break;
                        }
                    case eAtaponResultStatus.result:
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Top);
                        break;
                }
            };
            _skipButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hooks each motion label that starts with the given prefix to PlaySe, firing when that
        /// label starts.
        /// </summary>
        private void SetSe(FlMotion motion, string label_prefix)
        {
            FlashOperate.SetLabelCallBackAllStr(motion, delegate(string seName)
            {
                PlaySe(seName);
            }, FlMotionActionTypes.Start, label_prefix, 3);
        }

        /// <summary>
        /// Sounds 1 to 3 always play. Sound 4 plays only outside the top three and sound 5 only
        /// inside it, so exactly one of the two closing cues is heard.
        /// </summary>
        private void PlaySe(string seName)
        {
            switch (seName)
            {
                case "se_atapon_result_1":
                case "se_atapon_result_2":
                case "se_atapon_result_3":
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_atapon_result", seName);
                    break;
                case "se_atapon_result_4":
                    if (!_seHighRankFlag)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_atapon_result", seName);
                    }
                    break;
                case "se_atapon_result_5":
                    if (_seHighRankFlag)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_atapon_result", seName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks the frame from the size of the rank. Ranks 1, 2 and 3 get their own frames, 4 to 9
        /// get oneDigit, and each extra digit moves one frame up, to nine digits at most; for
        /// example, 1234 gives fourDigit. A rank of 0 or below matches nothing and leaves the frame
        /// unchanged.
        /// </summary>
        private void SetRankFrame(int rank)
        {
            if (rank >= 100000000)
            {
                _resultFrame = eAtaponResultFrame.nineDigit;
                return;
            }
            if (rank >= 10000000)
            {
                _resultFrame = eAtaponResultFrame.eightDigit;
                return;
            }
            if (rank >= 1000000)
            {
                _resultFrame = eAtaponResultFrame.sevenDigit;
                return;
            }
            if (rank >= 100000)
            {
                _resultFrame = eAtaponResultFrame.sixDigit;
                return;
            }
            if (rank >= 10000)
            {
                _resultFrame = eAtaponResultFrame.fiveDigit;
                return;
            }
            if (rank >= 1000)
            {
                _resultFrame = eAtaponResultFrame.fourDigit;
                return;
            }
            if (rank >= 100)
            {
                _resultFrame = eAtaponResultFrame.threeDigit;
                return;
            }
            if (rank >= 10)
            {
                _resultFrame = eAtaponResultFrame.twoDigit;
                return;
            }
            if (rank >= 4)
            {
                _resultFrame = eAtaponResultFrame.oneDigit;
                return;
            }
            if (rank == 3)
            {
                _resultFrame = eAtaponResultFrame.third;
                return;
            }
            if (rank == 2)
            {
                _resultFrame = eAtaponResultFrame.second;
                return;
            }
            if (rank == 1)
            {
                _resultFrame = eAtaponResultFrame.first;
            }
        }

        /// <summary>
        /// Splits the rank into its decimal digits; for example, 1207 becomes [1,2,0,7] with
        /// _digitNum 4.
        /// </summary>
        private void SetNumList(int rank)
        {
            string text = rank.ToString();
            _digitNum = text.Length;
            if (_digitNum > 0)
            {
                _numList = new int[_digitNum];
                for (int i = 0; i < _digitNum; i++)
                {
                    _numList[i] = int.Parse(text.Substring(i, 1));
                }
            }
        }
    }
}
