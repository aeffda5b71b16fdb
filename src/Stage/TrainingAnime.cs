/*
 * Plays the lesson result animation for the card selected in the training temp data. Start queues
 * the character base bundle, the training SE sheet and the animation bundle, FinishLoad fades out,
 * and StartViewProcess builds the flash motion, puts the card texture on its plane and plays "in".
 * The start of "in" enables the skip button, and the end of "start_end" enters
 * CallbackTrainingAnim, a state machine over _animStatus. It plays success or perfect, then lvup
 * when beforeSkillFlag is set, and finally returns to the Member_Training view. The skip button
 * runs the same transitions immediately, after stopping the last SE.
 */
using UnityEngine;

namespace Stage
{
      public class TrainingAnime : ViewBase
      {
            //--- Constant ---
            private const string IN         = "in";
            private const string START_END  = "start_end";
            private const string SUCCESS    = "success";
            private const string END_SUCCESS    = "end_success";
    		private const string PERFECT    = "perfect";
    		private const string END_PERFECT    = "end_perfect";
    		private const string LEVEL_UP    = "lvup";
    		private const string END_LEVEL_UP    = "end_lvup";
            /// <summary>
            /// For chara 5 and pose 2 this gives Chara/005/normal/chara_005_02_base, the texture
            /// inside the bundle Start names chara_005_02_base.unity3d from the same two values.
            /// </summary>
            private const string BASE_CARD_PATH = "Chara/{0:000}/normal/chara_{0:000}_{1:00}_base";
            private const string PARTNER_CARD_PATH = "Card/{0:000000}/card/card_{0:000000}_l";

            //--- Enum ---
		      public enum eFlashType {
    			Lesson,

    			Max,
    	      }

    	      public enum eStageTrainingPlane {
    			cardbase,

    			max,
    	      }

    	      /// <summary>
    	      /// The switches act on In, Start, End_Success and End_Lv_Up.
    	      /// </summary>
    	      public enum eStageTrainingStatus
    	      {
    	            In,
    	            Start,
			Success,
			End_Success,
			Lv_Up,
    			End_Lv_Up,

    			max,
    	      }

    	      //--- Field ---
            [SerializeField]private FlashOperateStageManager _flashOperateManager;
            [SerializeField]private TrainingAnimeSkipButton _skipButton;
            private FlashOperateStage _flashOperate = null;
            private WorkCardData _workCardData;
            private bool _successFlag;
            private MELVEFEN.Main.FlMotion _motion;
            /// <summary>
            /// _animStatus holds the state that the next End callback or skip press acts on.
            /// </summary>
            private int _animStatus;
		/// <summary>
		/// Handle of the most recently started SE, which a skip press stops.
		/// </summary>
		private int _seIndex;

            //--- Method ---
		private void Awake()
		{
			_workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
		}

		/// <summary>
		/// Finds the card by the serial id in the training temp data and queues everything
		/// SetAndStart reads before StartLoad begins.
		/// </summary>
		private void Start()
		{
			TempData.TrainingTempData trainingTempData = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			WorkCardData.CardData current = _workCardData.GetCardDataWithSerial(trainingTempData.serialId);

			string charaBaseAsset = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", current.GetCharaId(), current.GetPose());
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(charaBaseAsset);
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_training.acb");
    		SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_lsn_main_00.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

    	/// <summary>
    	/// Init(1) and LoadPrefab at index 0 create one flash object. CreateMotion(3) must come
    	/// before the three SearchMotion calls that fill slots 0 to 2, and CreatePlane(1) before
    	/// the single plane search.
    	/// </summary>
    	private void SetAndStart()
    	{
    		_flashOperateManager.Init(1);

			_flashOperateManager.LoadPrefab(0, "Anime/Lesson/pf_fl_lsn_main_00", eFlashType.Lesson.ToString(), true, true);
			_flashOperate = _flashOperateManager.GetFlashOperate(0);

			_flashOperate.CreateMotion(3);
			_flashOperate.SearchMotion(0, "MOT_root/OBJ_object0/MOT_all", false);
    		_flashOperate.SearchMotion(1, "MOT_root/OBJ_object0/MOT_all/OBJ_lop_partcicle_snow_00/MOT_lop_particle_snow", false);//雪
    		_flashOperate.SearchMotion(2, "MOT_root/OBJ_object0/MOT_all/OBJ_lop_bg_circle_all_00/MOT_bg_circle_all", false);//回り回り円
    		// Motion 0 carries the labels, actions and SE callbacks. Motions 1 and 2 are only the
    		// effect layers.
    		_motion = _flashOperate.GetMotion(0);
    		MELVEFEN.Main.FlMotion flMotion = null;
    		flMotion = _flashOperate.GetMotion(1);
    		flMotion.SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
    		flMotion = _flashOperate.GetMotion(2);
    		flMotion.SetResetModeType(MELVEFEN.Main.FlMotion.ResetModeTypes.None);

    		_flashOperate.CreatePlane(1);
			_flashOperate.SearchPlane((int)eStageTrainingPlane.cardbase, "MOT_root/OBJ_object0/MOT_all/PLN_dum_card_base_00", false);

			TempData.TrainingTempData trainingTempData = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
    		// The success flag is read once here, so later changes to the temp data do not change
    		// which branch plays.
    		_successFlag = trainingTempData.successFlag;

			WorkCardData        workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			WorkCardData.CardData card = workCardData.GetCardDataWithSerial(trainingTempData.serialId);
			// Uses the same chara id and pose as the bundle queued in Start, so LoadObject reads
			// from that bundle.
			string charaBaseAsset = string.Format(BASE_CARD_PATH, card.GetCharaId(), card.GetPose());
			Texture2D cardBaseTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(charaBaseAsset, true);
			_flashOperate.SetPlaneTaxCharaBase((int)eStageTrainingPlane.cardbase, cardBaseTex);

    		// Both actions must be registered before play: the start of "in" reveals the skip
    		// button, and the end of "start_end" enters the state machine.
    		_motion.SetAction(IN, () => TouchCallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.Start);
    		_motion.SetAction(START_END, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);

    		_skipButton.gameObject.SetActive(false);

    		// Start is set before play so that the first End callback chooses success or perfect.
    		_animStatus = (int)eStageTrainingStatus.Start;

			// Each prefix registers a label callback, so labels on motion 0 that match it play an
			// SE of that name.
			SetSe(_motion, "se_training_main");
			SetSe(_motion, "se_training_come");
			SetSe(_motion, "se_training_success_1");
			SetSe(_motion, "se_training_success_2");

			// アニメーション再生
			_motion.SetMotionPlay(IN);
		}

		public override void FinishLoad()
		{
			// フェード
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		public override void StartViewProcess()
		{
			// 準備
			SetAndStart();
		}

    	/// <summary>
    	/// Each branch sets the End action for the label it is about to play, updates _animStatus
    	/// and then plays, so the next End callback lands in the right case. For example, with the
    	/// success flag false and the skill flag true: start_end ends, success plays, end_success
    	/// ends, beforeSkillFlag is cleared, lvup plays, end_lvup ends and the view changes.
    	/// </summary>
    	void CallbackTrainingAnim()
    	{
    		switch(_animStatus){
    			case (int)eStageTrainingStatus.Start:
    				if(_successFlag){
    					_motion.SetAction(END_PERFECT, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);
    					_animStatus = (int)eStageTrainingStatus.End_Success;
    					_motion.SetMotionPlay(PERFECT);
    				}else{
    					_motion.SetAction(END_SUCCESS, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);
    					_animStatus = (int)eStageTrainingStatus.End_Success;
    					_motion.SetMotionPlay(SUCCESS);
    				}
    				break;
    			case (int)eStageTrainingStatus.End_Success:
    				// パーフェクトかエンドの後にテンポラリフラグがtrueだったら
    				TempData.TrainingTempData trainingTempData = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
    				if(trainingTempData.beforeSkillFlag)
    				{
    					// Cleared before playing so the level-up runs only once for this result.
    					trainingTempData.beforeSkillFlag = false;
    					_motion.SetAction(END_LEVEL_UP, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);
    					_animStatus = (int)eStageTrainingStatus.End_Lv_Up;
    					_motion.SetMotionPlay(LEVEL_UP);
    				}else{
    					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Training, false);
    				}
    				break;
    			case (int)eStageTrainingStatus.End_Lv_Up:
    				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Training, false);
    				break;
    		}
    	}

    	/// <summary>
    	/// Assigns the skip action when "in" starts. Each press stops the last SE and jumps ahead
    	/// according to _animStatus, so a press during perfect or success moves straight to the
    	/// level-up, or out of the view, without waiting for its End callback.
    	/// </summary>
    	void TouchCallbackTrainingAnim()
    	{
    		_skipButton.action = () => {
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seIndex);
    			switch(_animStatus){
    				case (int)eStageTrainingStatus.In:
    				case (int)eStageTrainingStatus.Start:
    					if(_successFlag){
    						_motion.SetAction(END_PERFECT, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);
    						_animStatus = (int)eStageTrainingStatus.End_Success;
    						_motion.SetMotionPlay(PERFECT);
    					}else{
    						_motion.SetAction(END_SUCCESS, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);
    						_animStatus = (int)eStageTrainingStatus.End_Success;
    						_motion.SetMotionPlay(SUCCESS);
    					}
    					break;
    				case (int)eStageTrainingStatus.End_Success:
    					// パーフェクトかエンドの後にテンポラリフラグがtrueだったら
    					TempData.TrainingTempData trainingTempData = SingletonMonoBehaviour<TempData>.instance.trainingTemp;
    					if(trainingTempData.beforeSkillFlag)
    					{
    						trainingTempData.beforeSkillFlag = false;
    						_motion.SetAction(END_LEVEL_UP, () => CallbackTrainingAnim(), MELVEFEN.Main.FlMotionActionTypes.End);
    						_animStatus = (int)eStageTrainingStatus.End_Lv_Up;
    						_motion.SetMotionPlay(LEVEL_UP);
    					}else{
    						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Training, false);
    					}
    					break;
    				case (int)eStageTrainingStatus.End_Lv_Up:
				SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seIndex);
    					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Training, false);
    					break;
    			}
    		};
    		_skipButton.gameObject.SetActive(true);
    	}

        /// <summary>
        /// 演出による効果音再生登録
        /// </summary>
        /// <param name="motion">演出モーション</param>
        /// <param name="label_prefix">各演出での共通ラベル</param>
        private void SetSe(MELVEFEN.Main.FlMotion motion, string label_prefix)
        {
            // アニメーション開始時にイベント登録
            // SEの開始時はLabel名からそのままFileName
            FlashOperate.SetLabelCallBackAllStr (motion, delegate(string seName)
                                                 {
                                                     PlaySe(seName);
                                                 }
                                                 , MELVEFEN.Main.FlMotionActionTypes.Start, label_prefix, 3);
        }

	    /// <summary>
	    /// 効果音名から再生
	    /// </summary>
	    /// <param name="seName">Se name.</param>
	    private void PlaySe(string seName)
	    {
		    // The returned handle replaces the previous one, so a skip can only stop the latest
		    // SE.
		    _seIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_training", seName,false);
	    }

    	/// <summary>
        /// 効果音再生SE
        /// </summary>
        /// <param name="se_idx">Se idx.</param>
        private void PlaySe(int se_idx)
        {
            if (se_idx == 0) {
                se_idx = 2;//無ければSE無しのSEを再生
            }
            SingletonMonoBehaviour<AudioManager>.instance.PlaySe("se_training", se_idx, false);
        }
      }
}
