/*
 * Plays the step-up animation for one card and shows its step, money bonus and drop bonus as the
 * animation counts. Start queues the card textures, the animation bundle and the sound sheet for
 * loading. SetAndStart then builds the motion tree, fills in the starting values and plays the
 * "in" label. From then on, CallbackLimitAnim acts as a state machine keyed on _animStatus. Each
 * time a label's end is reached, it plays another count label, the MAX marker sequence or the end
 * label. The skip button jumps to the final values, and a second press from the End state changes
 * the view.
 */
using MELVEFEN.Main;
using System;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Limitアニメ.
    /// </summary>
    public class LimitAnime : ViewBase
    {

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string IN = "in"; // 開始

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string LESSON_END = "lesson_end"; // 終了時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string COUNT_N = "count_n"; // 通常アニメ

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string COUNT_N_END = "count_n_end"; // 通常アニメ終了時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string COUNT_S = "count_s"; // SSRアニメ

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string COUNT_S_END = "count_s_end"; // SSRアニメ終了時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string MAX = "max"; // マックス時アニメ

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string MAX_END = "max_end"; // マックス時アニメ終了時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string MAX_N_EFFECT_START = "max_n"; // マックスエフェクトアニメ開始時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string MAX_N_EFFECT_END = "max_n_end"; // マックスエフェクトアニメ終了時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string MAX_S_EFFECT_START = "max_s"; // マックスエフェクトアニメ開始時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string MAX_S_EFFECT_END = "max_s_end"; // マックスエフェクトアニメ終了時

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string END = "end"; // 終了アニメ

        /// <summary>
        /// スプライトアニメ名.
        /// </summary>
        const string END_END = "end_end"; // 終了アニメ終了時

        /// <summary>
        /// パス名.
        /// </summary>
        const string BASE_CARD_PATH = "Chara/{0:000}/normal/chara_{0:000}_{1:00}_base";

        /// <summary>
        /// パス名.
        /// </summary>
        const string PARTNER_CARD_PATH = "Card/{0:000000}/card/card_{0:000000}_l";

        /// <summary>
        /// アニメモーション名.
        /// </summary>
        const string BASE_PATH = "MOT_root/OBJ_object0/MOT_all";

        /// <summary>
        /// アニメモーション名.
        /// </summary>
        private string _countPath = string.Empty;

        /// <summary>
        /// アニメモーション名.
        /// </summary>
        private string _countEndPath = string.Empty;

        /// <summary>
        /// アニメモーション名.
        /// </summary>
        private string _maxEffectPath = string.Empty;

        /// <summary>
        /// アニメモーション名.
        /// </summary>
        private string _maxEffectEndPath = string.Empty;

        /// <summary>
        /// Flash操作用Manager
        /// </summary>
        [SerializeField]
        private FlashOperateStageManager _flashOperateManager = null;

        /// <summary>
        /// Skip button shown when the animation starts; its click action is assigned in
        /// TouchCallbackLimitAnim once the "in" label begins.
        /// </summary>
        [SerializeField]
        private LimitAnimeSkipButton _skipButton = null;

        /// <summary> Flash操作用データ </summary>
        private FlashOperateStage _flashOperate;

        /// <summary> 表示に必要なカードデータ </summary>
        private WorkCardData.CardData _cardData;

        /// <summary> リミット前のステップ数 </summary>
        private int _beforeStep;

        /// <summary> リミット後のステップ数 </summary>
        private int _afterStep;

        /// <summary> 演出でのステップ数 </summary>
        private int _animeStep;

        /// <summary> モーション参照用 </summary>
        private FlMotion _motion;

        /// <summary> 再生状態 </summary>
        private int _animStatus;

        /// <summary> 再生中のSE </summary>
        private int _seIndex;

        /// <summary> MAXステップ再生フラグ </summary>
        private bool _maxFlag;

        /// <summary> 星フレーム位置 </summary>
        private int _starFrameNum;

        /// <summary>
        /// リミットアニメーション識別用.
        /// </summary>
        public enum eFlashType
        {
            /// <summary>
            /// Only StarLesson is used, as the name passed to LoadPrefab.
            /// </summary>
            StarLesson = 0, // スターレッスン
            Max, // スターレッスン（マックス）
        }

        /// <summary>
        /// ステージリミットアニメ用Motion拡張
        /// </summary>
       public enum eStageLimitMotion
       {
           /// <summary>
           /// Each value is a slot index in the motion array created by CreateMotion.
           /// </summary>
           baseMotion = 0,   // 土台
           particle,         // パーティクル
           circle,           // 円
           star,             // 星
           effectStar,       // 黄色の星
           /// <summary>
           /// Not a motion: it is the slot count (5) passed to CreateMotion.
           /// </summary>
           max,
       }

      /// <summary>
      /// ステージリミットアニメ用Plane拡張
      /// </summary>
      public enum eStageLimitPlane
      {
          cardbase = 0,   // カードベース
          /// <summary>
          /// Slot count passed to CreatePlane.
          /// </summary>
          max,
      }

      /// <summary>
      /// ステージリミットアニメ用Text拡張
      /// </summary>
      public enum eStageLimitText
      {
          /// <summary>
          /// Slot indices for the three number texts; SetNum accepts only these.
          /// </summary>
          starNum = 0, // 星ステップ
          monyeNum,    // 資金ボーナス
          dropNum,     // ドロップボーナス
          /// <summary>
          /// Slot count (3) passed to CreateText.
          /// </summary>
          max,
      }

      /// <summary>
      /// ステージリミットアニメ用Status拡張
      /// </summary>
      public enum eStageLimitStatus
      {
          /// <summary>
          /// Values of _animStatus, which tell CallbackLimitAnim and the skip action which stage of
          /// the sequence is running.
          /// </summary>
          Count = 0,       // カウントアニメ
          MaxEffect,       // MAXの印アニメ
          MaxCount,        // MAXのカウントアニメ
          End,             // 終わり
          max,
      }

      /// <summary>
      /// ステージ星アニメ時の星表示タイプ
      /// </summary>
      public enum eStageStarFrame
      {
          /// <summary>
          /// Each value is used directly as a frame number for the star and effectStar motions; for
          /// example, ssrare pauses on frame 3.
          /// </summary>
          normal = 0, // 通常
          normalMax, // 通常MAX
          ssrareMax, // SSRレアMAX
          ssrare, // SSRレア
      }

        /// <summary>Awake</summary>
        private void Awake()
        {
        }

        /// <summary>
        /// Limit画面用リソースをロードする
        /// </summary>
        private void Start()
        {
            // Limit data handed over from the previous screen; its serialId selects the card, and
            // its indexer gives card ids for the large card textures.
            TempData.LimitTempData limitTemp = SingletonMonoBehaviour<TempData>.instance.limitTemp;
            WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)limitTemp.serialId);
            // The bundle name is built from the card's chara id and pose, so chara 5 in pose 2
            // gives "chara_005_02_base.unity3d"; SetAndStart later loads the texture for the same
            // pair through BASE_CARD_PATH.
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.GetCharaId(), cardData.GetPose()));
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("card_{0:000000}_l.unity3d", limitTemp[0]));
            // The second card bundle is queued only when its id is positive and differs from the
            // first, so the same bundle is not queued twice.
            if (limitTemp[1] > 0 && limitTemp[0] != limitTemp[1])
            {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("card_{0:000000}_l.unity3d", limitTemp[1]));
            }

            SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound("s/se_limit.acb");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_sln_main_00.unity3d");
            // Loads everything queued above; the sound sheet and animation bundle must be in place
            // before SetAndStart runs.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        /// <summary>
        /// ロード完了時処理.
        /// </summary>
        public override void FinishLoad()
        {
            // Called when loading is complete; it only starts the fade-out of the loading screen.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
        }

        /// <summary>
        /// 表示処理を開始.
        /// </summary>
        public override void StartViewProcess()
        {
            // The whole animation setup and playback starts here, after loading.
            SetAndStart();
        }

        /// <summary>
        /// 色々設定しつつ開始
        /// </summary>
        public void SetAndStart()
        {
            // One operate slot is created; index 0 is then used for the prefab and for
            // GetFlashOperate.
            this._flashOperateManager.Init(1);

            this._flashOperateManager.LoadPrefab(0, "Anime/StarLesson/pf_fl_sln_main_00", eFlashType.StarLesson.ToString());

            // Flash操作用データの取得
            this._flashOperate = this._flashOperateManager.GetFlashOperate(0);
            // The motion array must be created before the SearchMotion calls below can fill its
            // slots.
            this._flashOperate.CreateMotion((int)eStageLimitMotion.max);

            // The base motion holds every label this class plays (in, count, max, end and their
            // _end markers).
            this._flashOperate.SearchMotion((int)eStageLimitMotion.baseMotion, BASE_PATH, false);
            this._flashOperate.SearchMotion((int)eStageLimitMotion.particle, BASE_PATH + @"/OBJ_lop_starParticle_00/MOT_star_particle_all4", false);
            this._flashOperate.SearchMotion((int)eStageLimitMotion.circle, BASE_PATH + @"/OBJ_lop_circle_00/MOT_bg_circle", false);
            this._flashOperate.SearchMotion((int)eStageLimitMotion.star, BASE_PATH + @"/OBJ_dum_star_00/MOT_dum_star", false);
            this._flashOperate.SearchMotion((int)eStageLimitMotion.effectStar, BASE_PATH + @"/OBJ_dum_star_01/MOT_dum_star", false);

            // _motion is the only motion whose labels are played and given callbacks; the other
            // motions are driven only through SetMotionFrame.
            this._motion = this._flashOperate.GetMotion((int)eStageLimitMotion.baseMotion);

            FlMotion motion = null;
            motion = this._flashOperate.GetMotion((int)eStageLimitMotion.particle);
            // The child motions are given ResetModeTypes.None; the star and effectStar frames are
            // set by hand in SetMotionFrame.
            motion.SetResetModeType(FlMotion.ResetModeTypes.None);

            motion = this._flashOperate.GetMotion((int)eStageLimitMotion.circle);
            motion.SetResetModeType(FlMotion.ResetModeTypes.None);

            motion = this._flashOperate.GetMotion((int)eStageLimitMotion.star);
            motion.SetResetModeType(FlMotion.ResetModeTypes.None);

            motion = this._flashOperate.GetMotion((int)eStageLimitMotion.effectStar);
            motion.SetResetModeType(FlMotion.ResetModeTypes.None);

            this._flashOperate.CreatePlane((int)eStageLimitPlane.max);
            // Plane slot that later receives the chara base texture.
            this._flashOperate.SearchPlane((int)eStageLimitPlane.cardbase, BASE_PATH + @"/PLN_dum_card_base_00", false);

            this._flashOperate.CreateText((int)eStageLimitText.max);
            this._flashOperate.SearchText((int)eStageLimitText.starNum, BASE_PATH + @"/OBJ_tx_StarNum_mc2/MOT_tx_StarNum_mc2/TXT_tx_StarNum_00", false);
            this._flashOperate.SearchText((int)eStageLimitText.monyeNum, BASE_PATH + @"/OBJ_dum_money_00/MOT_dum_money_00/TXT_tx_money_00", false);
            this._flashOperate.SearchText((int)eStageLimitText.dropNum, BASE_PATH + @"/OBJ_dum_drop_00/MOT_dum_drop_00/TXT_tx_drop_00", false);

            TempData.LimitTempData limitTemp = SingletonMonoBehaviour<TempData>.instance.limitTemp;
            // The card is looked up again with the same serial that Start used to choose the
            // bundles.
            this._cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)limitTemp.serialId);

            // ステップ数設定 --
            this._beforeStep = limitTemp.beforeStep;
            // The after step is the card's current step, while the before step comes from the
            // limit data; the animation counts from one to the other.
            this._afterStep = this._cardData.step;
            // _animeStep is the value currently on screen, and it is raised one step per count
            // label.
            this._animeStep = this._beforeStep;
            // 識別用（ステップ値をカウントするときや、MAX部分にフレーム状態）
            float moneyBOnus = this.GetDisplayMoneyUp(this._cardData.GetCardId(), this._beforeStep);
            float dropBonus = this.GetDisplayDropUp(this._cardData.GetCardId(), this._beforeStep);
            // 最初の値だけ確定で入れとく
            this.SetNum(this._beforeStep.ToString("d"), (int)eStageLimitText.starNum);
            this.SetNum(moneyBOnus.ToString(), (int)eStageLimitText.monyeNum);
            this.SetNum(dropBonus.ToString(), (int)eStageLimitText.dropNum);
            // At this point _starFrameNum still holds its default 0 (normal), so the star starts
            // on the normal frame; SSR cards overwrite this at the star frame call further down.
            this.SetMotionFrame((int)eStageLimitMotion.star, this._starFrameNum);
            // --
            this._maxEffectPath = MAX_N_EFFECT_START;
            this._maxEffectEndPath = MAX_N_EFFECT_END;

            // Three tiers are chosen by rarity. SSRare or above gets the S count, the S max effect
            // and the ssrare star frame. SRare gets the S count but keeps the N max effect.
            // Anything lower gets the N count. For example, an SR card plays count_s, then max_n,
            // and ends on frame normalMax.
            if ((int)this._cardData.GetRarity() >= (int)GameDefine.eCardRarity.SSRare)
            {
                this._countPath = COUNT_S;
                this._countEndPath = COUNT_S_END;
                this._maxEffectPath = MAX_S_EFFECT_START;
                this._maxEffectEndPath = MAX_S_EFFECT_END;

                this.SetMotionFrame((int)eStageLimitMotion.star, (int)eStageStarFrame.ssrare);
                // _starFrameNum now holds the frame used when MAX is reached or skipped to, not
                // the frame currently shown.
                this._starFrameNum = (int)eStageStarFrame.ssrareMax;
            }
            else if ((int)this._cardData.GetRarity() >= (int)GameDefine.eCardRarity.SRare)
            {
                this._countPath = COUNT_S;
                this._countEndPath = COUNT_S_END;

                this._starFrameNum = (int)eStageStarFrame.normalMax;
            }
            else
            {
                this._countPath = COUNT_N;
                this._countEndPath = COUNT_N_END;

                this._starFrameNum = (int)eStageStarFrame.normalMax;
            }

            // 最終がMAXかどうか
            if ((int)this._cardData.GetMaxStarRank() == this._afterStep)
            {
                this._maxFlag = true;
            }

            // The limit cue sheet is registered so that PlaySe can play from "se_limit".
            SingletonMonoBehaviour<AudioManager>.instance.AddSeLimitCueSheet();
            // リミット後のカード情報をセットする ---
            string path = string.Format(BASE_CARD_PATH, this._cardData.GetCharaId(), this._cardData.GetPose());
            // The texture path uses the same chara id and pose as the bundle queued in Start, for
            // example "Chara/005/normal/chara_005_02_base".
            Texture2D textureCharaTop = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true);
            this._flashOperate.SetPlaneTaxCharaBase((int)eStageLimitPlane.cardbase, textureCharaTop);

            // モーションにタッチコールバックを設定
            this._motion.SetAction(IN, new Action(this.TouchCallbackLimitAnim), FlMotionActionTypes.Start);
            // モーションにコールバックを設定
            this._motion.SetAction(LESSON_END, new Action(CallbackLimitAnim), FlMotionActionTypes.End);
            // The status is set before playback, because the first callback reads it to choose
            // what follows.
            this._animStatus = (int)eStageLimitStatus.Count;
            // モーション再生
            this._motion.SetMotionPlay(IN);

            // The button is shown at once, but it does nothing until TouchCallbackLimitAnim sets
            // its action.
            this._skipButton.gameObject.SetActive(true);

            // SE割り当て ---------------------------------

            // spriteにアニメーションごとに鳴らすSEを仕込む
            SetSe(this._motion, "se_limit_come");
            SetSe(this._motion, "se_limit_main");
            SetSe(this._motion, "se_limit_count_N-R");
            SetSe(this._motion, "se_limit_count_SR");
            SetSe(this._motion, "se_limit_max_N-R");
            SetSe(this._motion, "se_limit_max_SSR");
            SetSe(this._motion, "se_limit_result");
            // ---------------------------------------------
        }

        /// <summary>
        /// スプライトアニメ用コールバック
        /// </summary>
        private void CallbackLimitAnim()
        {
            // ボーナス表示用 -
            float moneyBOnus = 0.0f;
            float dropBonus = 0.0f;

            // Every branch except End registers the next callback, sets the next status and then
            // plays the next label, so the chain keeps going on its own.
            switch (this._animStatus)
            {

                case (int)eStageLimitStatus.Count: // Countアニメが終わった時 ---

                    // 必要な分カウンとしたらMAXの印を追加
                    if (this._animeStep >= this._afterStep)
                    {
                        this._motion.SetAction(END_END, new Action(this.CallbackLimitAnim), FlMotionActionTypes.Start);
                        this._animStatus = (int)eStageLimitStatus.End;
                        // モーション再生
                        this._motion.SetMotionPlay(END);
                    }
                    else if (this._animeStep == this._afterStep - 1 && this._maxFlag)
                    {
                        // The effect star is paused on the rarity's MAX frame before MAX plays.
                        this.SetMotionFrame((int)eStageLimitMotion.effectStar, this._starFrameNum);
                        this._motion.SetAction(MAX_END, new Action(this.CallbackLimitAnim), FlMotionActionTypes.Start);
                        this._animStatus = (int)eStageLimitStatus.MaxEffect;
                        // モーション再生
                        this._motion.SetMotionPlay(MAX);
                    }
                    else
                    {
                        // モーションにコールバックを設定
                        this._motion.SetAction(this._countEndPath, new Action(this.CallbackLimitAnim), FlMotionActionTypes.Start);
                        // CountAnimeが繰り返される
                        this._animStatus = (int)eStageLimitStatus.Count;
                        // The value is incremented before the texts are updated, so the numbers
                        // shown during the count label are the new step's.
                        this._animeStep++;

                        moneyBOnus = this.GetDisplayMoneyUp(this._cardData.GetCardId(), this._animeStep);
                        dropBonus = this.GetDisplayDropUp(this._cardData.GetCardId(), this._animeStep);
                        this.SetNum(this._animeStep.ToString("d"), (int)eStageLimitText.starNum);
                        this.SetNum(moneyBOnus.ToString(), (int)eStageLimitText.monyeNum);
                        this.SetNum(dropBonus.ToString(), (int)eStageLimitText.dropNum);

                        // モーション再生
                        this._motion.SetMotionPlay(this._countPath);
                    }
                    break;

                // The final increment happens here rather than in Count, so the max step appears
                // together with the MAX marker.
                case (int)eStageLimitStatus.MaxEffect: // MAXアニメが終わった時（MAXの印だけのアニメを再生） ---
                    this._animeStep++;
                    moneyBOnus = this.GetDisplayMoneyUp(this._cardData.GetCardId(), this._animeStep);
                    dropBonus = this.GetDisplayDropUp(this._cardData.GetCardId(), this._animeStep);
                    this.SetNum(this._animeStep.ToString("d"), (int)eStageLimitText.starNum);
                    this.SetNum(moneyBOnus.ToString(), (int)eStageLimitText.monyeNum);
                    this.SetNum(dropBonus.ToString(), (int)eStageLimitText.dropNum);

                    // The star is reset to the MAX frame chosen by rarity in SetAndStart.
                    this.SetMotionFrame((int)eStageLimitMotion.star, this._starFrameNum); // 一度フレーム位置を元に戻す

                    // モーションにコールバックを設定
                    this._motion.SetAction(this._maxEffectEndPath, new Action(this.CallbackLimitAnim), FlMotionActionTypes.Start);
                    // The next callback, at the start of the max effect end label, leads to the
                    // end label.
                    this._animStatus = (int)eStageLimitStatus.MaxCount;
                    // モーション再生
                    this._motion.SetMotionPlay(this._maxEffectPath);
                    break;

                case (int)eStageLimitStatus.MaxCount: // MAXアニメが終わった時 ---
                    this._motion.SetAction(END_END, new Action(this.CallbackLimitAnim), FlMotionActionTypes.Start);
                    this._animStatus = (int)eStageLimitStatus.End;
                    // モーション再生
                    this._motion.SetMotionPlay(END);
                    break;

                // Nothing follows the end label on its own; leaving the screen happens only
                // through the skip button.
                case (int)eStageLimitStatus.End: // 終わった時 ---
                    break;
            }
        }

        /// <summary>
        /// 資金アップ表示用
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="step"></param>
        private float GetDisplayMoneyUp(int cardId, int step)
        {
            float experience = 0.0f;
            // The master data effect value for this card at this step is turned into a percent by
            // StageUtil.GetPercent; ToString shows the resulting float as it is.
            int expEffect = MasterDataUtil.GetMoneyEffectValue(cardId, step);
            experience = StageUtil.GetPercent(expEffect);
            return experience;
        }

        /// <summary>
        /// トレーニングドロップアップ表示用
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="step"></param>
        private float GetDisplayDropUp(int cardId, int step)
        {
            float drop = 0.0f;
            // Same lookup as GetDisplayMoneyUp, but it reads the drop effect table.
            int dropEffect = MasterDataUtil.GetDropEffectValue(cardId, step);
            drop = StageUtil.GetPercent(dropEffect);
            return drop;
        }

        /// <summary>
        /// スキップ用
        /// </summary>
        private void TouchCallbackLimitAnim()
        {
            // Assigning the action replaces any earlier one. The lambda reads _animStatus when the
            // button is clicked, so one button both skips and closes.
            this._skipButton.action = () =>
            {
                switch (this._animStatus)
                {
                    // Skipping from any running stage is handled the same way, whether or not MAX
                    // has already played.
                    case (int)eStageLimitStatus.Count: // Countアニメが終わった時 ---
                    case (int)eStageLimitStatus.MaxEffect: // MAXアニメが終わった時（MAXの印だけのアニメを再生） ---
                    case (int)eStageLimitStatus.MaxCount:  // MAXアニメが終わった時 ---

                        // Only cards that reach max rank have their star and effect star set to
                        // the MAX frame, because the MAX labels that would do this are bypassed.
                        if (this._maxFlag)
                        {
                            this.SetMotionFrame((int)eStageLimitMotion.star, this._starFrameNum);
                            this.SetMotionFrame((int)eStageLimitMotion.effectStar, this._starFrameNum); // 一度フレーム位置を元に戻す
                        }

                        // 最大ステップを入れて終わる
                        float moneyBOnus = this.GetDisplayMoneyUp(this._cardData.GetCardId(), this._afterStep);
                        float dropBonus = this.GetDisplayDropUp(this._cardData.GetCardId(), this._afterStep);
                        this.SetNum(this._afterStep.ToString("d"), (int)eStageLimitText.starNum);
                        this.SetNum(moneyBOnus.ToString(), (int)eStageLimitText.monyeNum);
                        this.SetNum(dropBonus.ToString(), (int)eStageLimitText.dropNum);

                        // Stops the last sound effect started, since only its index is kept in
                        // _seIndex.
                        SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._seIndex);

                        // The same End transition as the normal flow, so the end label still plays
                        // after a skip.
                        this._motion.SetAction(END_END, new Action(this.CallbackLimitAnim), FlMotionActionTypes.Start);
                        this._animStatus = (int)eStageLimitStatus.End;
                        // モーション再生
                        this._motion.SetMotionPlay(END);
                        break;

                    case (int)eStageLimitStatus.End: // 終わった時 ---

                        SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._seIndex);
                        // A press while in End stops the sound and leaves for the member limit
                        // view.
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Limit, false);
                        break;
                }
            };
            this._skipButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// SEセット用
        /// </summary>
        private void SetSe(FlMotion motion, string label_prefix)
        {
            // The callback is registered at label start, so each matching label triggers its sound
            // as playback reaches it.
            FlashOperate.SetLabelCallBackAllStr(motion, new Action<string>((string seName) =>
            {
                this.PlaySe(seName);
            }), FlMotionActionTypes.Start, label_prefix, 3);
        }

        /// <summary>
        /// SE再生
        /// </summary>
        private void PlaySe(string seName)
        {
            // Each new sound overwrites _seIndex, so only the latest one can be stopped by the
            // skip action.
            this._seIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_limit", seName);
        }

        /// <summary>
        /// 数字フォント表示用.
        /// </summary>
        /// <param name="text"></param>
        private void SetNum(string text, int textType)
        {
            FlText flText;
            // Types other than the three text slots return without changing anything.
            switch (textType)
            {
                case (int)eStageLimitText.starNum: // ステップ数
                    flText = this._flashOperate.GetText((int)eStageLimitText.starNum);
                    break;

                case (int)eStageLimitText.monyeNum: // 資金ボーナス
                    flText = this._flashOperate.GetText((int)eStageLimitText.monyeNum);
                    break;

                case (int)eStageLimitText.dropNum: // ドロップボーナス
                    flText = this._flashOperate.GetText((int)eStageLimitText.dropNum);
                    break;

                default:
                    return;
            }
            flText.SetText(text);
            // The anchor is reapplied on every update, so the number stays centred whatever its
            // length.
            flText.SetTextAnchor(TextAnchor.MiddleCenter);
        }

        /// <summary>
        /// セットモーションフレーム
        /// </summary>
        /// <param name="index"></param>
        private void SetMotionFrame(int motionIndex, int frame = 0)
        {
            FlMotion motion;
            // Only star and effectStar can be posed; any other index returns without doing
            // anything.
            switch (motionIndex)
            {
                case (int)eStageLimitMotion.star: // 星
                    motion = this._flashOperate.GetMotion((int)eStageLimitMotion.star);
                    break;

                case (int)eStageLimitMotion.effectStar: // 黄色の星
                    motion = this._flashOperate.GetMotion((int)eStageLimitMotion.effectStar);
                    break;

                default:
                    return;
            }

            if (motion != null)
            {
                // Reset, play at the frame, then pause, so the motion holds still on that frame as
                // a static star.
                motion.SetMotionReset();
                motion.SetMotionPlay(frame);
                motion.SetMotionPause();
            }
        }
    }

}
