/*
 * Shared driver for the per-card rarity Flash effects of the gacha animation. LoadPrefab caches
 * the name-plate, BG and plate motions and seven planes. For each card, CallbackMainFlashSheetPlay
 * plays the rarity and set-in labels on the main Flash sheet, and the set-in end label starts In.
 * In fills the character, title and name textures, plays the effect's in label and chooses a plate
 * motion by rarity and attribute. From there, control moves through skip-button taps:
 * CallBackEffectFlashIn arms Out, and Out's labels lead to CallBackEffectFlashOut, which plays the
 * sheet's out label and, at next_start, calls the constructor's callback with the following card's
 * index. Card indices passed between these methods are 1-based, while the temp card list and
 * GetSheet are indexed with that index minus one. Any skipState other than None makes the skip
 * actions return early.
 */
using MELVEFEN.Main;
using System;
using UnityEngine;

namespace Stage
{
    /// <summary>ガチャレア演出用FLASHを操作するクラスの基底クラス</summary>
    public abstract class GachaAnimeFlashOperateRareBase : GachaAnimeFlashOperateBase
    {
        /// <summary>演出レア種別</summary>>
        public enum Motion
        {
            /// <summary>ルート</summary>
            Root = 0,
            ///<summary>キャラネームキャラ種別</summary>
            NameKind = 1,
            /// <summary>BG</summary>
            BG,
            /// <summary>プレート</summary>
            Plate,

            /// <summary>最大数</summary>
            Max
        }

        /// <summary>平面種別</summary>>
        public enum Plane
        {
            /// <summary>キャラ</summary>
            Chara = 0,
            /// <summary>NEW</summary>
            New = 1,
            /// <summary>肩書</summary>
            Katagaki = 2,
            /// <summary>キャラ表示名</summary>
            Name,
            /// <summary>キャラブラー</summary>
            Blur,
            /// <summary>サイン</summary>
            Sign,
            /// <summary>サインB</summary>
            SignB,

            /// <summary>最大数</summary>
            Max
        }

        /// <summary>ラベル 演出 イン</summary>
        protected const string _labelEffectNameIn = "in";
        /// <summary>ラベル 演出 アウト</summary>
        protected const string _labelEffectNameOut = "out";

        /// <summary>ラベル 演出 タップ開始</summary>
        protected const string _labelEffectTapStartName = "tap_start";

        /// <summary>ラベル ベースシーン セットイン開始</summary>
        protected const string _labelBaseSheetSetInStart = "in_start";

        /// <summary>ラベル ベースシーン セットイン終了</summary>
        protected const string _labelBaseSheetSetInEnd = "in_end";

        /// <summary>ラベル ベースシーン セットアウト開始</summary>
        protected const string _labelBaseSheetSetOutStart = "out_start";

        /// <summary>ラベル ベースシーン セットネクスト開始</summary>
        private const string _labelBaseSheetSetNextStart = "next_start";


        /// <summary>平面</summary>
        private MELVEFEN.Main.FlPlane[] _planes = null;
        /// <summary>
        /// Supplied by the owner. It is called with the 1-based index of the card whose sheet
        /// should play next, or with the card count plus one after the last card's out label ends
        /// and the skip button is tapped.
        /// </summary>
        private Action<int> _actionRareNextStart = null;

        /// <summary>メインFLASH演出</summary>
        private GachaAnimeFlashMain _flashMain = null;


        /// <summary>レア種別</summary>
        public abstract GachaSelectDefine.eGachaRareType gachaRareType
        {
            get;
        }


        public GachaAnimeFlashOperateRareBase(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData, Action<int> actionRareNextStart, GachaAnimeFlashMain flashMain) : base(prefabName, gachaAnimeData)
        {
            // One slot per Plane value (Plane.Max = 7); the slots stay null until LoadPrefab fills
            // them.
            _planes = new MELVEFEN.Main.FlPlane[(int)Plane.Max];

            _actionRareNextStart = actionRareNextStart;

            _flashMain = flashMain;
        }



        /// <summary>
        /// セットイン開始ラベルを取得する
        /// </summary>
        /// <param name="nowIdx">現在の現在のインデックス</param>
        /// <returns>セットイン開始ラベルを戻します</returns>
        public virtual string GetBaseSheetSetInStart(int nowIdx)
        {
            // Builds e.g. "in_start_03" for nowIdx 3; PadLeft only pads and never truncates, so
            // 123 gives "in_start_123". Being virtual, it can be replaced in a subclass, and
            // callers here reach it through that dispatch.
            return _labelBaseSheetSetInStart + "_" + nowIdx.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// セットイン終了ラベルを取得する
        /// </summary>
        /// <param name="nowIdx">現在の現在のインデックス</param>
        /// <returns>セットイン終了ラベルを戻します</returns>
        public virtual string GetBaseSheetSetInEnd(int nowIdx)
        {
            // Uses the same padding as the start label, e.g. "in_end_07" for nowIdx 7; Out calls
            // this on the next card's operator to pause that sheet at its set-in end.
            return _labelBaseSheetSetInEnd + "_" + nowIdx.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// プレハブをロードする
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="flashManager">FLASHコントロールオペレーター管理者</param>
        /// <param name="scaneScaneSetting">シーン生成時に設定</param>
        public override void LoadPrefab(int index, FlashOperateStageManager flashManager, bool scaneScaneSetting)
        {
            base.LoadPrefab(index, flashManager, scaneScaneSetting);

            // Creates the Motion.Max (4) operator slots; slot 0 (Root) is not searched here, and
            // the three searched slots are read back later with operate.GetMotion.
            operate.CreateMotion((int)Motion.Max);

            MELVEFEN.Main.FlMotion motionRoot = GetRootMotion();
            operate.SearchMotionChild((int)Motion.NameKind, motionRoot, "OBJ_name/MOT_mc_name_plate_00/OBJ_plate/MOT_name_plate_00");
            operate.SearchMotionChild((int)Motion.BG, motionRoot, "OBJ_bg_00/MOT_bg_01");
            operate.SearchMotionChild((int)Motion.Plate, motionRoot, "OBJ_name/MOT_mc_name_plate_00/OBJ_plate/MOT_name_plate_00");

            // These lookups run under the root motion prepared by base.LoadPrefab; SetEnable
            // tolerates any slot left null.
            _planes[(int)Plane.Chara] = operate.FildUIPlane(motionRoot, "PLN_dum_chara_00");
            _planes[(int)Plane.New] = operate.FildUIPlane(motionRoot, "OBJ_name/MOT_mc_name_plate_00/PLN_new");
            _planes[(int)Plane.Katagaki] = operate.FildUIPlane(motionRoot, "OBJ_name/MOT_mc_name_plate_00/PLN_dam_katagaki_00");
            _planes[(int)Plane.Name] = operate.FildUIPlane(motionRoot, "OBJ_name/MOT_mc_name_plate_00/PLN_dam_name_00");
            _planes[(int)Plane.Blur] = operate.FildUIPlane(motionRoot, "PLN_dum_chara_blur_00");
            _planes[(int)Plane.Sign] = operate.FildUIPlane(motionRoot, "PLN_dum_sign_00");
            _planes[(int)Plane.SignB] = operate.FildUIPlane(motionRoot, "PLN_dum_sign_01");
        }

        /// <summary>
        /// 平面の表示を設定する
        /// </summary>
        /// <param name="plane">平面種別</param>
        /// <param name="enable">有効にする場合はtrue,無効にする場合はfalse</param>
        public void SetEnable(Plane plane, bool enable)
        {
            // Ignores planes that were not found, so callers can show or hide optional parts
            // without checking first.
            if (_planes[(int)plane] == null)
            {
                return;
            }

            _planes[(int)plane].GameObject.SetActive(enable);
        }

        /// <summary>
        /// イン
        /// </summary>
        /// <param name="callbackEffectFlashIn">イン再生終了時のコールバック</param>
        /// <param name="nowIdx">現在の現在のインデックス</param>
        /// <param name="sheetNext">次のシートデータ</param>
        protected void In(System.Action<int> callbackEffectFlashIn, int nowIdx, GachaAnimeFlashMain.Sheet sheetNext)
        {
            // The steps below run in a fixed order: null End actions are set for tap_start and
            // out, the object is activated, and the tap_start Start callback is registered. The in
            // label starts playing only after the New plane, voice and skip UI have been set.
            MELVEFEN.Main.FlMotion motionRoot = GetRootMotion();

            // 演出派sheet開始ラベル
            motionRoot.SetAction(_labelEffectTapStartName, null, MELVEFEN.Main.FlMotionActionTypes.End);

            // effect領域アウトラベルでカメラパラメータを戻す
            motionRoot.SetAction(_labelEffectNameOut, null, MELVEFEN.Main.FlMotionActionTypes.End);

            // effect領域のアクティフにする
            operate.gameObject.SetActive(true);

            motionRoot.SetAction(
                _labelEffectTapStartName,
                delegate
                {
                    // Receives the same 1-based nowIdx; both callers shown here pass
                    // CallBackEffectFlashIn, which arms the skip tap that leads to Out.
                    callbackEffectFlashIn(nowIdx);
                },
                MELVEFEN.Main.FlMotionActionTypes.Start
            );

            // 新規チェック
            SetEnable(Plane.New, sheetNext.myGachaGetData.isNew);

            // 演出開始ボイスを再生
            if (sheetNext.myGachaGetData.isNew)
            {
                // New cards get SetVoice and owned cards get RessetVoice on the voice_start label,
                // both keyed by card number.
                GachaAnimeUtil.SetVoice(motionRoot, "voice_start", sheetNext.myGachaGetData.cardNo);
            }
            else
            {
                GachaAnimeUtil.RessetVoice(motionRoot, "voice_start", sheetNext.myGachaGetData.cardNo);
            }

            //// スキップUIの再設定
            gachaAnimeData.skipButton.SetSkipActionDisable();
            // The single skip button is disabled and the all-skip button is shown while the in
            // label plays.
            gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(true);

            // メインMOTIONの再生
            motionRoot.SetMotionPlay(_labelEffectNameIn);

            MasterCardData dataCard = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
            MasterCardData.CardData card = dataCard.GetData(sheetNext.myGachaGetData.cardNo);

            // Textures and the BG motion are set before the plate motion is chosen; subclasses can
            // override InOverride to change that part.
            InOverride(card, sheetNext.myChareRes);

            bool cardTitle = card.titleFlag;

            MELVEFEN.Main.FlMotion motionPlate = operate.GetMotion((int)Motion.Plate);
            motionPlate.SetResetModeType(FlMotion.ResetModeTypes.None);
            motionPlate.SetVisible(true);

            GachaSelectDefine.eGachaRareType rareType = sheetNext.myRareType;
            // Any rarity valued above SSR is shown with SSR's plate, so the plate label never uses
            // a value higher than SSR's.
            if ((int)rareType > (int)GachaSelectDefine.eGachaRareType.SSR)
            {
                rareType = GachaSelectDefine.eGachaRareType.SSR;
            }
            // For example, a rarity value of 2 with a Cool card that has no title plays
            // "plate_02_co_non", and a titled Cute card plays "plate_02_cu". An attribute other
            // than Cute, Cool or Passion plays no plate label.
            string baseMotion = "plate_" + ((int)rareType).ToString().PadLeft(2, '0');
            switch ((GameDefine.eAttributeType)(int)card.attribute)
            {
                case GameDefine.eAttributeType.Cute:
                    if (cardTitle)
                    {
                        motionPlate.SetMotionPlay(baseMotion + "_cu");
                    }
                    else
                    {
                        motionPlate.SetMotionPlay(baseMotion + "_cu_non");
                    }
                    break;
                case GameDefine.eAttributeType.Cool:
                    if (cardTitle)
                    {
                        motionPlate.SetMotionPlay(baseMotion + "_co");
                    }
                    else
                    {
                        motionPlate.SetMotionPlay(baseMotion + "_co_non");
                    }
                    break;
                case GameDefine.eAttributeType.Passion:
                    if (cardTitle)
                    {
                        motionPlate.SetMotionPlay(baseMotion + "_pa");
                    }
                    else
                    {
                        motionPlate.SetMotionPlay(baseMotion + "_pa_non");
                    }
                    break;
            }
        }

        /// <summary>
        /// アウト
        /// </summary>
        /// <param name="callbackEffectFlashOut">アウト再生終了時のコールバック</param>
        /// <param name="nowIdx">現在の現在のインデックス</param>
        public void Out(System.Action<int> callbackEffectFlashOut, int nowIdx)
        {
            // Hides the plate, looks ahead to the next card and then plays the out label; the End
            // action registered on out decides what the next skip tap does.
            MELVEFEN.Main.FlMotion motionRoot = GetRootMotion();

            // effect領域アウトラベル終了までもう一回ラベルを設定
            motionRoot.SetAction(_labelEffectNameIn, null, MELVEFEN.Main.FlMotionActionTypes.End);

            // 演出終了アウトsheet終了ラベル
            motionRoot.SetAction(
                _labelEffectNameOut,
                delegate
                {
                    // The Start action of out passes the current 1-based index to the caller's
                    // callback, which is CallBackEffectFlashOut in the caller shown here.
                    callbackEffectFlashOut(nowIdx);
                },
                MELVEFEN.Main.FlMotionActionTypes.Start
            );

            // 次がなければアウトのMOTIONのラベルをコールバックのみで！
            int nextIdx = (nowIdx + 1);
            GachaAnimeFlashMain.Sheet sheetNext = null;

            GachaSelectDefine.eGachaRareType rareType = GachaSelectDefine.eGachaRareType.None;

            MELVEFEN.Main.FlMotion motionPlate = operate.GetMotion((int)Motion.Plate);
            motionPlate.SetVisible(false);

            // nextIdx is 1-based, so sheet nextIdx - 1 belongs to the next card: with 10 cards and
            // nowIdx 4, nextIdx is 5 and sheet 4 is read. After the last card (nowIdx 10), nextIdx
            // is 11, this block is skipped and rareType stays None.
            if (nextIdx <= gachaTemp.gachaGetDataCardList.Count && rareType != GachaSelectDefine.eGachaRareType.SSR)
            {
                sheetNext = _flashMain.GetSheet(nextIdx - 1);

                rareType = sheetNext.myRareType;
                if ((int)rareType > (int)GachaSelectDefine.eGachaRareType.SSR)
                {
                    rareType = GachaSelectDefine.eGachaRareType.SSR;
                }
                if (rareType == GachaSelectDefine.eGachaRareType.SSR)
                {
                    // When the next card is SSR-class, the all-skip button is hidden at this
                    // point.
                    gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);
                }
            }

            // 演出終了アウトsheet終了ラベル
            motionRoot.SetAction(
                _labelEffectNameOut,
                delegate
                {
                    // 表示をしなくする
                    operate.gameObject.SetActive(false);

                    // 全てが終わり
                    if (nextIdx == (gachaTemp.gachaGetDataCardList.Count + 1))
                    {
                        // The last card is done: on the next skip tap, if no skip is in progress,
                        // the all-skip button is hidden and the count plus one is reported, e.g.
                        // 11 for 10 cards.
                        SkipTouchCallBack(delegate {
                            if (gachaAnimeData.skipState != GachaAnime.SkipState.None)
                            {
                                return;
                            }
                            // 全スキップボタンを下げる
                            gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);

                            // 次の確率アップがまだいるならそっち
                            _actionRareNextStart(nextIdx);
                        });
                    }
                    // まだ全部終了してない
                    else if (nextIdx <= gachaTemp.gachaGetDataCardList.Count)
                    {
                        // 現在がSSR2ならSSR
                        if ((int)rareType > (int)GachaSelectDefine.eGachaRareType.SSR)
                        {
                            rareType = GachaSelectDefine.eGachaRareType.SSR;
                        }

                        // SSR以外
                        if (rareType != GachaSelectDefine.eGachaRareType.SSR)
                        {
                            // A skip action is registered in this branch only when the next card
                            // is not SSR-class.
                            SkipTouchCallBack(delegate {
                                if (gachaAnimeData.skipState != GachaAnime.SkipState.None)
                                {
                                    return;
                                }
                                // 全スキップボタンを下げる
                                gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);

                                // 単発スキップボタンを下げる
                                gachaAnimeData.skipButton.SetSkipActionDisable();
                                // NextSheetSkip makes the skipState guards in other pending skip
                                // actions return early.
                                gachaAnimeData.skipState = GachaAnime.SkipState.NextSheetSkip;

                                // 現在のシートは非アクティフ
                                GachaAnimeFlashMain.Sheet tmpSheet = _flashMain.GetSheet(nowIdx - 1);
                                // The sheet at nowIdx - 1 belongs to the current card and is
                                // hidden; the next card is then brought to its set-in end directly
                                // instead of playing its set-in.
                                tmpSheet.GetMotionSheet().GameObject.SetActive(false);

                                // 本当に見てるのはこっち
                                MELVEFEN.Main.FlMotion motionNext = sheetNext.GetMotionSheet();
                                GachaAnimeFlashOperateRareBase nextOperate = sheetNext.myOperateRare;

                                // レア度MOTION戻す
                                motionNext.SetMotionPlay("rarity" + ((int)rareType).ToString().PadLeft(2, '0'));

                                // 終了位置に無理やり移動
                                sheetNext.myMotionRare.SetMotionPause(nextOperate.GetBaseSheetSetInEnd(nextIdx));

                                // イン演出開始
                                nextOperate.In(nextOperate.CallBackEffectFlashIn, nextIdx, sheetNext);

                                // SRを止める
                                MELVEFEN.Main.FlMotion motionSR = _flashMain.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
                                // Hides the SR exception motion of the main Flash, the same step
                                // that CallBackEffectFlashIn's skip action performs.
                                motionSR.GameObject.SetActive(false);
                            });
                        }
                    }
                },
                MELVEFEN.Main.FlMotionActionTypes.End
            );

            // アウトMOTIONの再生
            motionRoot.SetMotionPlay(_labelEffectNameOut);
        }

        /// <summary>
        /// ゲームオブジェクトのアクティフを設定する
        /// </summary>
        /// <param name="enable">有効にする場合はtrue,無効にする場合はfalse</param>
        public void SetActive(bool enable)
        {
            operate.gameObject.SetActive(enable);
        }

        /// <summary>
        /// 平面を取得する
        /// </summary>
        /// <returns>平面の配列</returns>
        protected MELVEFEN.Main.FlPlane[] GetPlanes()
        {
            // Returns the array itself, so subclasses see and can replace the slots that
            // LoadPrefab filled.
            return _planes;
        }


        /// <summary>
        /// インオーバーライド
        /// </summary>
        /// <param name="dataCard">カードデータ</param>
        /// <param name="res">キャラリソース</param>
        protected virtual void InOverride(MasterCardData.CardData dataCard, GachaAnimeCharaResourceBase res)
        {
            // キャラ絵の設定
            Texture2D textureResChara = res.GetResource(GachaAnimeCharaResourceBase.Res.CharaBase);
            _planes[(int)Plane.Chara].SetOuterResizeTexture(textureResChara, null, false, false, 0f, 0f, 0f, 0f, true);

            // 肩書チェック
            if (dataCard.titleFlag)
            {
                // Cards with titleFlag get the title texture; for other cards the title plane is
                // hidden instead.
                Texture2D textureResKatagaki = res.GetResource(GachaAnimeCharaResourceBase.Res.Katagaki);
                _planes[(int)Plane.Katagaki].SetOuterResizeTexture(textureResKatagaki);
            }
            else
            {
                SetEnable(Plane.Katagaki, false);
            }

            // 名前透明
            Texture2D textureResName = res.GetResource(GachaAnimeCharaResourceBase.Res.Name);
            _planes[(int)Plane.Name].SetOuterResizeTexture(textureResName);

            // キャラタイプからBGのモーション
            MELVEFEN.Main.FlMotion motionBg = operate.GetMotion((int)Motion.BG);
            // The BG motion is optional; when it is found, its label follows the card attribute,
            // and any other attribute leaves it unplayed.
            if (motionBg != null)
            {
                motionBg.SetResetModeType(FlMotion.ResetModeTypes.None);
                switch ((GameDefine.eAttributeType)(int)dataCard.attribute)
                {
                    case GameDefine.eAttributeType.Cute:
                        motionBg.SetMotionPlay("bg_cu");
                        break;
                    case GameDefine.eAttributeType.Cool:
                        motionBg.SetMotionPlay("bg_co");
                        break;
                    case GameDefine.eAttributeType.Passion:
                        motionBg.SetMotionPlay("bg_pa");
                        break;
                }
            }
        }

        /// <summary>
        /// メインFLASHで過ぎたシートのオーバーライドのコールバック
        /// </summary>
        /// <param name="nowIdx">現在のインデックス</param>
        /// <param name="sheetNext">次のフラッシュシート</param>
        protected virtual void CallbackMainFlashSheetPlayOverride(int nowIdx, GachaAnimeFlashMain.Sheet sheetNext)
        {
            // Registered before the set-in start label plays, so reaching in_end_XX starts In and
            // shows the all-skip button again.
            MELVEFEN.Main.FlMotion motionSheet = sheetNext.myMotionRare;

            // セットインのアニメーション終了
            motionSheet.SetAction(
                GetBaseSheetSetInEnd(nowIdx),
                delegate
                {
                    // effect領域のイン
                    In(CallBackEffectFlashIn, nowIdx, sheetNext);

                    // 全スキップボタンを表示する
                    gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(true);
                },
                MELVEFEN.Main.FlMotionActionTypes.Start
            );

            // セットイン再生
            motionSheet.SetMotionPlay(GetBaseSheetSetInStart(nowIdx));

            // ページ据え言う区スキップ設定
            SkipTouchCallBack(
                delegate
                {
                    // Does nothing when another skip is already in progress; otherwise it sets
                    // NowSheetSkip and plays the in_end label straight away, the label whose Start
                    // action was registered above.
                    if (gachaAnimeData.skipState != GachaAnime.SkipState.None)
                    {
                        return;
                    }

                    // スキップステータス変更
                    gachaAnimeData.skipState = GachaAnime.SkipState.NowSheetSkip;


                    // 全スキップボタンを下げる
                    gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);

                    // ページの終了位置に無理やり移動
                    motionSheet.SetMotionPlay(GetBaseSheetSetInEnd(nowIdx));
                }
            );
        }
        /// <summary>
        /// メインFLASHのシート再生時のコールバック
        /// </summary>
        /// <param name="nowIdx">現在のインデックス</param>
        /// <param name="sheetNext">次のフラッシュシート</param>
        public void CallbackMainFlashSheetPlay(int nowIdx, GachaAnimeFlashMain.Sheet sheetNext)
        {
            // 現在のレア度の取得
            GachaSelectDefine.eGachaRareType rareType = sheetNext.myRareType;
            // Rarities valued above SSR play SSR's label, which is "rarity" followed by the padded
            // value.
            if ((int)rareType > (int)GachaSelectDefine.eGachaRareType.SSR)
            {
                rareType = GachaSelectDefine.eGachaRareType.SSR;
            }

            // 環境設定する
            MELVEFEN.Main.FlMotion motionSheet = sheetNext.GetMotionSheet();

            // レア度MOTION再生
            motionSheet.SetMotionPlay("rarity" + ((int)rareType).ToString().PadLeft(2, '0'));

            // Virtual step; the base version registers the set-in labels and the page skip.
            CallbackMainFlashSheetPlayOverride(nowIdx, sheetNext);
        }

        /// <summary>
        /// エフェクトFLASHインのコールバック
        /// </summary>
        /// <param name="nowIdx">現在のインデックス</param>
        protected void CallBackEffectFlashIn(int nowIdx)
        {
            // 現在のデータ
            int tmpGachaDataIndex = nowIdx - 1;
            // nowIdx is 1-based and nowRunIdx holds the 0-based list index, e.g. 3 for the fourth
            // card.
            gachaAnimeData.nowRunIdx = tmpGachaDataIndex;

            // 現在のレア度
            GachaSelectDefine.eGachaRareType rareType = gachaTemp.gachaGetDataCardList[tmpGachaDataIndex].rareType;

            if ((int)rareType > (int)GachaSelectDefine.eGachaRareType.SSR)
            {
                rareType = GachaSelectDefine.eGachaRareType.SSR;
            }

            // Only the SSR case sets skipState here; the reset at the end of the method applies to
            // every rarity.
            switch (rareType)
            {
                case GachaSelectDefine.eGachaRareType.N:
                case GachaSelectDefine.eGachaRareType.R:
                    break;
                case GachaSelectDefine.eGachaRareType.SR:
                    break;
                case GachaSelectDefine.eGachaRareType.SSR:
                    gachaAnimeData.skipState = GachaAnime.SkipState.None;
                    break;
            }

            // 演出終了後アウトを再生
            SkipTouchCallBack(delegate {
                // The next skip tap starts Out for this card and hides the SR exception motion.
                Out(CallBackEffectFlashOut, nowIdx);

                // SRを止める
                MELVEFEN.Main.FlMotion motionSR = _flashMain.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
                motionSR.GameObject.SetActive(false);
            });
            // Resetting to None lets the skipState guards in later skip actions proceed.
            gachaAnimeData.skipState = GachaAnime.SkipState.None;
        }


        /// <summary>
        /// アウトのコールバック
        /// </summary>
        /// <param name="nowIdx">現在のガチャデータインデックス</param>
        private void CallBackEffectFlashOut(int nowIdx)
        {
            int tmpGachaDataIndex = nowIdx - 1; // 現在のガチャデータインデックス
            // This rarity is not clamped, so SSR2 to SSR4 look up their own rare motion on the
            // sheet.
            GachaSelectDefine.eGachaRareType rareType = gachaTemp.gachaGetDataCardList[tmpGachaDataIndex].rareType; // 現在のレア度

            GachaAnimeFlashMain.Sheet sheet = _flashMain.GetSheet(tmpGachaDataIndex);
            MELVEFEN.Main.FlMotion motionRare = sheet.GetMotionRare(rareType);
            motionRare.SetResetModeType(FlMotion.ResetModeTypes.None);

            // The all-skip button is shown again only after a card that is not SSR-class.
            if (sheet.myRareType != GachaSelectDefine.eGachaRareType.SSR &&
                sheet.myRareType != GachaSelectDefine.eGachaRareType.SSR2 &&
                sheet.myRareType != GachaSelectDefine.eGachaRareType.SSR3 &&
                sheet.myRareType != GachaSelectDefine.eGachaRareType.SSR4
            )
            {
                gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(true);
            }

            // Registered before out_start plays, so reaching next_start on this rare motion
            // reports the following card.
            SetActionRareNextStart(sheet.GetRare(rareType), tmpGachaDataIndex);


            // アウトのセットMOTION再生
            motionRare.SetMotionPlay(_labelBaseSheetSetOutStart);
        }

        /// <summary>
        /// idx is the 0-based list index, so idx + 2 is the 1-based index of the following card:
        /// idx 3 (the fourth card) reports 5.
        /// </summary>
        public void SetActionRareNextStart(GachaAnimeFlashMain.Rare rare, int idx)
        {
            // アウトのセットMOTION終了時
            rare.motion.SetAction(
                _labelBaseSheetSetNextStart,
                delegate
                {
                    // 次の演出シートを再生する
                    _actionRareNextStart(idx + 2);
                },
                MELVEFEN.Main.FlMotionActionTypes.Start
            );
        }

        /// <summary>
        /// ガチャメインFLASH演出
        /// </summary>
        protected GachaAnimeFlashMain flashMain
        {
            get
            {
                return _flashMain;
            }
        }

        /// <summary>
        /// スキップボタン押下でのタッチコールバック
        /// </summary>
        /// <param name="action">コールバック</param>
        protected void SkipTouchCallBack(Action action)
        {
            // Passes the action to the skip button; every skip action this class registers goes
            // through here.
            gachaAnimeData.skipButton.SetSkipActionEnable(action);
        }

        /// <summary>
        /// スキップボタンでの時間待ちコールバック
        /// </summary>
        /// <param name="wait">待ち時間</param>
        /// <param name="action">実行アクション</param>
        protected void SkipTouchWaitNextAction(int wait, Action action)
        {
            // Hands the wait value and the action to the skip button's WaitNextAction, which
            // determines the unit of wait.
            gachaAnimeData.skipButton.WaitNextAction(wait, action);
        }
    }
}
