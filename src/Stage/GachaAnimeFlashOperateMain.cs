/*
 * Drives the main gacha Flash. LoadPrefab loads the prefab through the base class, then fills the
 * background planes with rarity-specific textures and sets up the spotlight motion. PlayRootFirst
 * starts the opening sequence on the root motion, registering label callbacks before it plays the
 * touch-in label. A Type-to-label dictionary built in the constructor supplies the label names
 * used by PlayRoot and SetActionRoot. When the touch-in end label starts, CallbackFirstTouch gives
 * the skip button an action that either plays the no-card label and then changes view, or plays
 * the touch-end label.
 */
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary> メイン演出用FLASHを操作するクラス </summary>>
    public class GachaAnimeFlashOperateMain : GachaAnimeFlashOperateBase
    {
        /// <summary>
        /// The in and out names are prefixes (PlayRootFirst appends "01" to the in one), while the
        /// other four are complete labels.
        /// </summary>
        private const string _labelBaseRootNameIn = "fl_chara_effect_in_";
        private const string _labelBaseRootNameOut = "fl_chara_effect_out_";
        private const string _labelBaseRootTouchInStart = "scene_in_start";
        private const string _labelBaseRootTouchInEnd = "scene_in_end";
        private const string _labelBaseRootTouchEndStart = "start";
        private const string _labelBaseRootNoCard = "no_card";

        private Dictionary<Type, string> _dictionary = null;


        public GachaAnimeFlashOperateMain(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData) : base(prefabName, gachaAnimeData)
        {
            // Capacity is Type.Max, matching the six entries added below; every Type passed to
            // PlayRoot or SetActionRoot needs an entry here or the dictionary lookup throws.
            _dictionary = new Dictionary<Type, string>((int)Type.Max);

            _dictionary.Add(Type.In, _labelBaseRootNameIn);
            _dictionary.Add(Type.Out, _labelBaseRootNameOut);
            _dictionary.Add(Type.TouchInStart, _labelBaseRootTouchInStart);
            _dictionary.Add(Type.TouchInEnd, _labelBaseRootTouchInEnd);
            _dictionary.Add(Type.TouchEndStart, _labelBaseRootTouchEndStart);
            _dictionary.Add(Type.NoCard, _labelBaseRootNoCard);
        }


        /// <summary> 演出種別 </summary>
        public override eFlashType flashType
        {
            get
            {
                return eFlashType.Main;
            }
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

            // Must follow base.LoadPrefab, since both helpers search under the root motion and
            // operator that it sets up.
            LoadFutou();

            SetSpotLight();
        }


        /// <summary>
        /// ルートフラッシュ最初の演出を再生
        /// </summary>
        /// <param name="callbackMainRootFlashIn">次実行のコールバック.</param>
        public void PlayRootFirst(Action<int> callbackMainRootFlashIn)
        {
            // Returns without doing anything when LoadPrefab has not run yet, because the operator
            // is still null.
            if (operate == null)
            {
                return;
            }

            // アクティブする
            operate.gameObject.SetActive(true);

            // Registers on label "fl_chara_effect_in_01"; when that label starts, the caller's
            // callback receives 1.
            GetRootMotion().SetAction(
                _dictionary[Type.In] + "01",
                delegate
                {
                    // 最初のタイトル演出の再生終了
                    callbackMainRootFlashIn(1);
                },
                MELVEFEN.Main.FlMotionActionTypes.Start
            );

            // Both callbacks are registered before PlayRoot starts the scene_in_start label below.
            GetRootMotion().SetAction(
                _dictionary[Type.TouchInEnd],
                CallbackFirstTouch,
                MELVEFEN.Main.FlMotionActionTypes.Start
            );

            // ルートFLASHの再生
            PlayRoot(Type.TouchInStart);
        }

        /// <summary>
        /// FLASHでMOTIONのアクションを登録
        /// </summary>
        /// <param name="type">種別.</param>
        /// <param name="action">アクションコールバック.</param>
        /// <param name="actionType">アクションタイプ.</param>
        private void SetActionRoot(Type type, Action action, MELVEFEN.Main.FlMotionActionTypes actionType)
        {
            GetRootMotion().SetAction(_dictionary[type], action, actionType);
        }
        /// <summary>
        /// FLASHでMOTIONの再生
        /// </summary>
        /// <param name="type">種別.</param>
        private void PlayRoot(Type type)
        {
            GetRootMotion().SetMotionPlay(_dictionary[type]);
        }

        /// <summary>
        /// ロードフトウ
        /// </summary>
        private void LoadFutou()
        {
            // フトウを読み込む
            GachaSelectDefine.eGachaRareType rateType = gachaTemp.rateType;

            // The rarity enum value picks the texture folder, e.g. a value of 3 gives the folder
            // Gacha/futou_03.
            int changeRateType = (int)rateType;

            MELVEFEN.Main.FlMotion motionFarFront = FlUtility.FindUI<FlMotion>(GetRootMotion().Root, operate.gameObject, "OBJ_dum_futou_front/offset/MOT_mc_futou_front", true);
            MELVEFEN.Main.FlMotion motionFarBack = FlUtility.FindUI<FlMotion>(GetRootMotion().Root, operate.gameObject, "OBJ_dum_futou_back/offset/MOT_mc_futou_back", true);

            MELVEFEN.Main.FlPlane futouPlane = null;
            Texture2D futouTexture = null;

            // Textures 1 to 5 go to planes PLN_dum_futou_01 to 05 in the front motion and texture
            // 6 goes to PLN_dum_futou_06 in the back motion; for value 3 and i = 2 the path is
            // Gacha/futou_03/futou_03_02. Planes that are not found are skipped.
            for (int i = 1; i <= 6; ++i)
            {
                futouPlane = null;
                futouTexture = ResourcesManager.instance.LoadObject<Texture2D>(string.Format("Gacha/futou_{0:00}/futou_{0:00}_{1:00}", changeRateType, i));
                if (i == 6)
                {
                    futouPlane = FlUtility.FindUI<FlPlane>(motionFarBack.Root, motionFarBack.GameObject, string.Format("PLN_dum_futou_{0:00}", i), true);
                    if (futouPlane != null)
                    {
                        futouPlane.SetOuterResizeTexture(futouTexture);
                    }
                    continue;
                }
                futouPlane = FlUtility.FindUI<FlPlane>(motionFarFront.Root, motionFarFront.GameObject, string.Format("PLN_dum_futou_{0:00}", i), true);
                if (futouPlane != null)
                {
                    futouPlane.SetOuterResizeTexture(futouTexture);
                }
            }

            // The front texture, e.g. Gacha/futou_03/futou_front_03, is applied to two planes that
            // are both named PLN_dum_futou_00, one directly under the root and one under
            // OBJ_dum_futou_wait_00.
            futouTexture = ResourcesManager.instance.LoadObject<Texture2D>(string.Format("Gacha/futou_{0:00}/futou_front_{0:00}", changeRateType));
            futouPlane = FlUtility.FindUI<FlPlane>(GetRootMotion().Root, operate.gameObject, "PLN_dum_futou_00", true);
            futouPlane.SetOuterResizeTexture(futouTexture);

            futouPlane = FlUtility.FindUI<FlPlane>(GetRootMotion().Root, operate.gameObject, "OBJ_dum_futou_wait_00/PLN_dum_futou_00", true);
            futouPlane.SetOuterResizeTexture(futouTexture);
        }

        /// <summary>
        /// スポットライトを 初期化する
        /// </summary>
        private void SetSpotLight()
        {
            // Looked up with false as the last argument and null-checked, so a prefab without this
            // motion is left as it is.
            MELVEFEN.Main.FlMotion motionSpotLight = FlUtility.FindUI<FlMotion>(GetRootMotion().Root, operate.gameObject, "MOT_mc_move_light_set", false);
            if (motionSpotLight != null)
            {
                motionSpotLight.SetResetModeType(FlMotion.ResetModeTypes.None);
            }
        }

        /// <summary>
        /// ファーストタッチ、シーン入りのタップでコールバック
        /// </summary>
        private void CallbackFirstTouch()
        {
            // Runs when the scene_in_end label starts; the action built below is handed to the
            // skip button rather than run now.
            GachaAnimeSkipButton skipButton = gachaAnimeData.skipButton;

            // タップ説明再生
            if (GachaAnimeUtil.IsTutorialRun())
            {
                gachaAnimeData.GashaTutorialTex();
            }

            // シーン入り前のタップ終了時設定
            skipButton.SetSkipActionEnable(
                delegate
                {
                    // 演出がカード無かったら
                    if (GachaAnimeUtil.IsNotCard())
                    {
                        // 演出再生終了時にシーン切り替えを行う
                        SetActionRoot(Type.NoCard, delegate {
                            GachaAnimeUtil.ChangeNextView();
                        }, MELVEFEN.Main.FlMotionActionTypes.End);
                        // The End action for no_card is registered just above, before that label
                        // plays, so ChangeNextView runs when no_card finishes; a result that has a
                        // card plays the "start" label instead.
                        PlayRoot(Type.NoCard);
                    }
                    else
                    {
                        // シーン入り前のタップ終了再生
                        PlayRoot(Type.TouchEndStart);
                    }
                }
            );
        }


        /// <summary>メインFLASH種別</summary>>
        public enum Type
        {
            In,
            Out,
            TouchInStart,
            TouchInEnd,
            TouchEndStart,
            NoCard,

            /// <summary>
            /// Count of label types, used as the dictionary capacity.
            /// </summary>
            Max,
        }

    }
}
