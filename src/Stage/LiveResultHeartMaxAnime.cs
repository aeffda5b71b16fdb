/*
 * Plays a three-layer result animation made of a heart-item layer, a flower-petal layer and a main
 * card layer, and steps it through its cuts as the player taps. Init instantiates the three
 * MelvefenPlayer prefabs once. SetParent or SetParentWorld and SetSortOrder place them, SetData
 * loads the comment texts, love maximum and card texture, and PlayAnimation starts all three
 * layers. From then on Update polls the current timeline labels every frame: taps skip or advance
 * cuts, labels beginning with se_ or se_voice trigger sounds, and the reachOut labels drive the
 * fade-out. FinishAnimation then marks the state Finish and invokes _animeFinishCallBack. Max mode
 * walks three cuts with one comment each, while Half mode plays one cut chosen from the love
 * maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
    /// <summary>
    /// ライブリザルト用の絆100アニメを処理するクラス.
    /// </summary>
    public class LiveResultHeartMaxAnime : MonoBehaviour
    {
        /// <summary>
        /// アニメーション終了通知.
        /// </summary>
        public delegate void OnAnimeFinishNotification();

        /// <summary>
        /// 絆100スロットエフェクトで使うアニメの種別
        /// </summary>
        public enum eEffectType
        {
            /// <summary>
            /// Normal starts the heart-item layer with in and Room starts it with in2 (see
            /// ANIME_START_NAME_MAX); the other two layers start with in either way.
            /// </summary>
            Normal,
            Room,
        }

        /// <summary>
        /// 状態.
        /// </summary>
        public enum eState
        {
            /// <summary>
            /// 待機中.
            /// </summary>
            Wait,
            /// <summary>
            /// 終了.
            /// </summary>
            Finish
        }

        /// <summary>
        /// 絆アニメの種類
        /// </summary>
        public enum eType
        {
            /// <summary>
            /// Max steps through all three cuts with their three comment texts; Half plays one
            /// cut_1_sinaido label chosen in PlayAnimation and fills only the first text.
            /// </summary>
            Half,
            Max,
        }

        // アニメ関連 ここから
        private const int ANIME_HEART_IN_SORT_ORDER = 900;
        /// <summary>
        /// These defaults keep the flower layer 600 and the main layer 100 above the heart layer;
        /// SetSortOrder keeps the same gaps for any base, so SetSortOrder(900) gives back exactly
        /// these values.
        /// </summary>
        private const int ANIME_FLOWER_IN_SORT_ORDER = 1500;
        private const int ANIME_MAX_MAIN_SORT_ORDER = 1000;
        private const string ANIME_START_NAME = "in";
        /// <summary>
        /// The finish sequence runs on the flower layer only: reachOut is played after the last
        /// cut, Update hides the main layer at reachOut_alpha100 and calls FinishAnimation at
        /// reachOut_end.
        /// </summary>
        private const string ANIME_FADE_IN_NAME = "reachOut";
        private const string ANIME_FADE_IN_FINISH_NAME = "reachOut_alpha100";
        private const string ANIME_FADE_OUT_FINISH_NAME = "reachOut_end";
        /// <summary>
        /// When the main layer reaches this label, Update starts the first cut (Max) or the half
        /// cut (Half) on both the flower and main layers, once per PlayAnimation.
        /// </summary>
        private const string ANIME_IN_NAME = "in_flower_petal_end";
        private const string ANIME_CUT_START_NAME = "cut1";
        private const string ANIME_HALF_BASE_NAME = "cut_1_sinaido";
        /// <summary>
        /// Skip labels are built from these parts: new_ + cut name + _skip is the skip jump for
        /// prefabs that have it, cut name + _skip is the older skip label, and half name + _end is
        /// the half cut's ending, e.g. new_cut1_skip, cut1_skip, cut_1_sinaido5_end.
        /// </summary>
        private const string ANIME_ADD_NEW_SKIP_NAME = "new_";
        private const string ANIME_ADD_SKIP_NAME = "_skip";
        private const string ANIME_ADD_FINISH_NAME = "_end";
        /// <summary>
        /// Added to the y of the heart position in SetParent only, in the parent's local units;
        /// SetParentWorld uses the positions as given.
        /// </summary>
        private const float HEART_IN_ANIME_POS_OFFSET = 64.0f;

        /// <summary>
        /// Number of Max cuts; once _nowMainIndex reaches it the fade-out starts. It must not
        /// exceed the rows of MAIN_TEXT_ANIME_NAMES or TEXT_OBJECT_NAMES, or the three voice cues
        /// chosen in Update.
        /// </summary>
        private int MAIN_PHASE_NUMBER = 3;
        // アニメ名のパターン
        // Max[index, type(0: スキップ前/1: スキップ後]
        private readonly string[,] MAIN_TEXT_ANIME_NAMES = { { LiveResultHeartMaxAnime.ANIME_CUT_START_NAME, LiveResultHeartMaxAnime.ANIME_CUT_START_NAME + "_end" }, { "cut2", "cut2_end" }, { "cut3", "cut3_end" } };
        // アニメ名のパターン.
        private readonly Dictionary<eEffectType, string> ANIME_START_NAME_MAX = new Dictionary<eEffectType, string>() {
                { eEffectType.Normal  , LiveResultHeartMaxAnime.ANIME_START_NAME },
                { eEffectType.Room    , "in2" },
        };
        // アニメリソースのパス
        private const string HEART_MAX_IN_ANIME = "Anime/SinaidoMax/pf_fl_sinaidoMax_heart_00";
        private const string FLOWER_IN_ANIME = "Anime/SinaidoMax/pf_fl_sinaidoMax_flowerPetal_00";
        private const string HEART_MAX_MAIN_ANIME = "Anime/SinaidoMax/pf_fl_sinaidoMax_main_00";

        /// <summary>
        /// Motion set on the flower layer in Init before it is hidden.
        /// </summary>
        private const string FLOWER_IN_ROOT_NAME = "MOT_fl_sinaidoMax_flowerPetal";

        /// <summary>
        /// Node on the main layer that receives the card texture in SetData.
        /// </summary>
        private const string DUMMY_CHARA_OBJECT_NAME = "PLN_dum_charaBase_00";

        /// <summary>
        /// Formatted with the chara id as {0} in three digits and the pose as {1} in two digits:
        /// chara 7, pose 2 gives Chara/007/normal/chara_007_02_base.
        /// </summary>
        private const string BASE_CARD_PATH = "Chara/{0:000}/normal/chara_{0:000}_{1:00}_base";

        /// <summary>
        /// A timeline label starting with se_ plays a sound named after the label minus its last
        /// SE_DIGIT characters. On the main layer, labels starting with se_voice play a card voice
        /// instead.
        /// </summary>
        private const string SE_BASE_NAME = "se_";
        private const string SE_VOICE_BASE_NAME = "se_voice";
        private const int SE_DIGIT = 3;

        /// <summary>
        /// Text nodes looked up on the main layer in Init; index i holds the comment for cut i+1.
        /// </summary>
        private readonly string[] TEXT_OBJECT_NAMES = { "TXT_txt_cut1_00", "TXT_txt_cut2_00", "TXT_txt_cut3_00" };

        /// <summary>
        /// Set by the first Init call and not changed afterwards; it selects only the heart layer's
        /// opening label.
        /// </summary>
        private eEffectType _effectType = eEffectType.Normal;

        // 再生中か.
        private bool _isAnime = false;
        // 絆アイテム再生中か.
        private bool _heartFinishAnimePlayingFlag = false;
        // 進化済みか.
        private bool _isEvolution = false;
        // 絆アイテム再生済みか.
        private bool _heartAnimePlayFlag = false;
        // 絆アイテム終了待機中か.
        private bool _heartFinishWaitingFlag = false;
        // 状態.
        private eState _nowState = eState.Wait;
        // 現在の絆文言アニメインデックス.
        private int _nowMainIndex = 0;
        // 絆10のアニメ番号.
        private int _maxLoveValue = 0;
        // カードID.
        private int _cardId = 0;
        // 絆5のアニメ名.
        private string _halfAnimeName = null;
        // 絆アニメ種類
        private eType _animeType = eType.Max;
        public eType animeType { get { return this._animeType; } }
        // 絆アイテム.
        private MelvefenPlayer _heartMaxInAnime;
        // 絆文言.
        private MelvefenPlayer _flowerPetalAnime;
        // 絆100.
        private MelvefenPlayer _heartMaxMainAnime;

        // 絆文言テキスト.
        private List<FlText> _textList;

        // SE再生フラグ.
        private bool _seFlowerPetalOnFlag = true;
        private bool _seHeartMaxOnFlag = true;
        private bool _seHeartMaxInOnFlag = true;
        private bool _voiceOnFlag = true;

        // スキップ可能か
        private bool _isNewSkipAnime = false;
        // スキップ可能になったか
        private bool _isEnableToSkip = false;
        // アニメ終了可能になったか
        private bool _isEnableToEnd = false;

        // 絆アイテムSEのID
        private int _seHeartMaxInIndex = -1;
        /// <summary>
        /// Return values of PlaySeFromName for the heart-item and main-layer sounds, kept so that a
        /// skip can stop them; -1 until a sound plays.
        /// </summary>
        private int _seHeartMaxIndex = -1;

        // 絆文章SE再生時に使う名前
        private string _flowerPetalSeName = string.Empty;
        // 絆100SE再生時に使う名前
        private string _heartMaxSeName = string.Empty;
        // 絆アイテムSE再生時に使う名前
        private string _heartMaxInSeName = string.Empty;
        // 音声再生時に使う名前
        private string _voiceName = string.Empty;

        /// <summary>
        /// Called from FinishAnimation; when it is null, FinishAnimation still marks the state
        /// Finish but leaves the three layers active.
        /// </summary>
        public OnAnimeFinishNotification _animeFinishCallBack;

        /// <summary>
        /// Set at the end of Init; nothing in this class clears it, so Init runs its body once per
        /// component, even after DestroyAnime.
        /// </summary>
        private bool _isInit = false;
        /// <summary>
        /// Line width passed to LineHeadWrap for every comment text.
        /// </summary>
        private const int CHARA_COMMENT_LINE_MAX_CHAR = 30;

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="effectType"></param>
        public void Init(eEffectType effectType = eEffectType.Normal)
        {
            // A second call, even with another effectType, returns here and keeps the first effect
            // type and the objects already built.
            if (this._isInit == true)
            {
                // 初期化済み
                return;
            }

            // All playback state is reset before the layers are built, so a fresh component starts
            // in Wait with every sound trigger armed.
            this._effectType = effectType;
            _nowState = eState.Wait;
            _nowMainIndex = 0;
            _maxLoveValue = 0;
            _cardId = 0;
            _heartAnimePlayFlag = false;
            _heartFinishAnimePlayingFlag = false;
            _heartFinishWaitingFlag = false;
            _seFlowerPetalOnFlag = true;
            _seHeartMaxOnFlag = true;
            _seHeartMaxInOnFlag = true;
            _voiceOnFlag = true;
            _isEvolution = false;
            _isNewSkipAnime = false;
            _isEnableToSkip = false;
            _isEnableToEnd = false;
            _flowerPetalSeName = string.Empty;
            _heartMaxSeName = string.Empty;
            _heartMaxInSeName = string.Empty;
            _voiceName = string.Empty;

//絆アイテム用アニメ再生
            GameObject heartMaxInObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(LiveResultHeartMaxAnime.HEART_MAX_IN_ANIME)) as GameObject;
            // LoadObject supplies the prefab, and Instantiate makes the copy that this component
            // owns and later destroys in DestroyAnime.
            _heartMaxInAnime = heartMaxInObj.GetComponent<MelvefenPlayer>();
            
            // Prefabs without a MelvefenPlayer get one added, set as non-one-shot.
            if (_heartMaxInAnime == null)
            {
                _heartMaxInAnime = heartMaxInObj.AddComponent<MelvefenPlayer>();
                _heartMaxInAnime.isOneShot = false;
            }
            // Each layer is started on MOT_root with its default sort offset and then hidden; this
            // class only ever calls SetActive(false) on the layers.
            _heartMaxInAnime.Init("MOT_root");
            _heartMaxInAnime.sortOffset = LiveResultHeartMaxAnime.ANIME_HEART_IN_SORT_ORDER;
            _heartMaxInAnime.gameObject.SetActive(false);

//絆文字用アニメ再生
            GameObject flowerPetalObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(LiveResultHeartMaxAnime.FLOWER_IN_ANIME)) as GameObject;
            _flowerPetalAnime = flowerPetalObj.GetComponent<MelvefenPlayer>();
            if (_flowerPetalAnime == null)
            {
                _flowerPetalAnime = flowerPetalObj.AddComponent<MelvefenPlayer>();
                _flowerPetalAnime.isOneShot = false;
            }
            _flowerPetalAnime.Init("MOT_root");
            _flowerPetalAnime.sortOffset = LiveResultHeartMaxAnime.ANIME_FLOWER_IN_SORT_ORDER;
            _flowerPetalAnime.SetMotion(LiveResultHeartMaxAnime.FLOWER_IN_ROOT_NAME);
            _flowerPetalAnime.gameObject.SetActive(false);

//絆100アニメ再生
            GameObject heartMaxMainObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(LiveResultHeartMaxAnime.HEART_MAX_MAIN_ANIME)) as GameObject;
            // Only the main layer is scaled, to the anime scale that SceneManager provides.
            heartMaxMainObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            _heartMaxMainAnime = heartMaxMainObj.GetComponent<MelvefenPlayer>();
            if (_heartMaxMainAnime == null)
            {
                _heartMaxMainAnime = heartMaxMainObj.AddComponent<MelvefenPlayer>();
                _heartMaxMainAnime.isOneShot = false;
            }
            _heartMaxMainAnime.Init("MOT_root");
            _heartMaxMainAnime.sortOffset = LiveResultHeartMaxAnime.ANIME_MAX_MAIN_SORT_ORDER;
            _heartMaxMainAnime.gameObject.SetActive(false);

//新アニメスキップ対象かを判定
            _isNewSkipAnime = _heartMaxMainAnime.IsExistLabel(LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + MAIN_TEXT_ANIME_NAMES[0, 0] + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME);

//絆文章取得
            _textList = new List<FlText>();
            // Three text nodes are collected in TEXT_OBJECT_NAMES order; SetData writes into them
            // by index, so the list must stay aligned with the cut order.
            for (int i = 0; i < TEXT_OBJECT_NAMES.Length; ++i)
            {
                FlText textUI = _heartMaxMainAnime.root.FindUI<FlText>(_heartMaxMainAnime.gameObject, TEXT_OBJECT_NAMES[i]);
                _textList.Add(textUI);
            }

            this._isInit = true;
        }

        /// <summary>
        /// 唯一保持する状態を初期状態にリセットする.
        /// </summary>
        public void ResetState()
        {
            // Clears playback progress and sound triggers for another PlayAnimation. The loaded
            // layers, effect type, card id, love maximum, anime type, _isNewSkipAnime and _isInit
            // stay as they are.
            _nowState = eState.Wait;
            _nowMainIndex = 0;
            // Cleared here because SetData only ever sets it to true.
            _isEvolution = false;
            _heartAnimePlayFlag = false;
            _heartFinishAnimePlayingFlag = false;
            _heartFinishWaitingFlag = false;
            _seFlowerPetalOnFlag = true;
            _seHeartMaxOnFlag = true;
            _seHeartMaxInOnFlag = true;
            _voiceOnFlag = true;
            _flowerPetalSeName = string.Empty;
            _heartMaxSeName = string.Empty;
            _heartMaxInSeName = string.Empty;
        }

        /// <summary>
        /// Destroys the three instantiated layers. _isInit stays true, so a later Init returns
        /// early and does not recreate them.
        /// </summary>
        public void DestroyAnime()
        {
            GameObject.Destroy(_heartMaxInAnime.gameObject);
            GameObject.Destroy(_flowerPetalAnime.gameObject);
            GameObject.Destroy(_heartMaxMainAnime.gameObject);
        }

        /// <summary>
        /// Sets the base offset for the heart layer; the flower and main layers keep their default
        /// gaps of +600 and +100.
        /// </summary>
        public void SetSortOrder(int sortOrder)
        {
            _heartMaxInAnime.sortOffset = sortOrder;
            _flowerPetalAnime.sortOffset = sortOrder + 600;
            _heartMaxMainAnime.sortOffset = sortOrder + 100;
        }
        
        /// <summary>
        /// Parents all three layers under one object. The heart layer sits
        /// HEART_IN_ANIME_POS_OFFSET above heartPosition in local space, so heartPosition (10, 20,
        /// 0) becomes (10, 84, 0); the flower and main layers share position.
        /// </summary>
        public void SetParent(GameObject parentObject, Vector3 heartPosition, Vector3 position)
        {
            _heartMaxInAnime.gameObject.SetTransformParent(parentObject.transform);
            _flowerPetalAnime.gameObject.SetTransformParent(parentObject.transform);
            _heartMaxMainAnime.gameObject.SetTransformParent(parentObject.transform);
            heartPosition.y = heartPosition.y + HEART_IN_ANIME_POS_OFFSET;
            _heartMaxInAnime.gameObject.transform.localPosition = heartPosition;
            _flowerPetalAnime.gameObject.transform.localPosition = position;
            _heartMaxMainAnime.gameObject.transform.localPosition = position;
        }

        /// <summary>
        /// World-space variant: the parenting is the same, but positions are set in world space and
        /// the heart offset is not added.
        /// </summary>
        public void SetParentWorld(GameObject parentObject, Vector3 heartPosition, Vector3 position)
        {
            _heartMaxInAnime.gameObject.SetTransformParent(parentObject.transform);
            _flowerPetalAnime.gameObject.SetTransformParent(parentObject.transform);
            _heartMaxMainAnime.gameObject.SetTransformParent(parentObject.transform);
            _heartMaxInAnime.gameObject.transform.position = heartPosition;
            _flowerPetalAnime.gameObject.transform.position = position;
            _heartMaxMainAnime.gameObject.transform.position = position;
        }

        public void PlayAnimation()
        {
            // Half picks its label from the love maximum. SetData must have run first, or
            // _maxLoveValue is 0 and the label becomes cut_1_sinaido0.
            if (_animeType == eType.Half)
            {
                if (_isEvolution)
                {
                    // 進化済みは15が上限
                    int half = _maxLoveValue * 2 / 3;
                    // Integer arithmetic: an evolved card with maximum 15 gives 15*2/3 = 10, so
                    // cut_1_sinaido10; a maximum of 14 gives 28/3 = 9.
                    _halfAnimeName = ANIME_HALF_BASE_NAME + half;
                }
                else
                {
                    // 未進化は10が上限
                    int half = _maxLoveValue / 2;
                    // An unevolved card with maximum 10 gives 10/2 = 5, so cut_1_sinaido5; a
                    // maximum of 9 gives 4.
                    _halfAnimeName = ANIME_HALF_BASE_NAME + half;
                }
            }

            // When the new skip labels exist, a tap is accepted as a skip straight away, even
            // before the first cut label is reached.
            _isEnableToSkip = _isNewSkipAnime;

            _isAnime = true;
            // Clearing the cut-start and finish flags makes Update wait for in_flower_petal_end
            // again and accept taps.
            _heartAnimePlayFlag = false;
            _heartFinishAnimePlayingFlag = false;
            _heartFinishWaitingFlag = false;
            _seHeartMaxInIndex = -1;
            _seHeartMaxIndex = -1;
            // All three layers start together; only the heart layer's opening label depends on the
            // effect type.
            _heartMaxInAnime.Play(ANIME_START_NAME_MAX[this._effectType], null);
            _flowerPetalAnime.Play(LiveResultHeartMaxAnime.ANIME_START_NAME, null);
            _heartMaxMainAnime.Play(LiveResultHeartMaxAnime.ANIME_START_NAME, null);
        }

        /// <summary>
        /// Fills the texts, love maximum, evolution flag, card id and card texture. Call it after
        /// Init, which builds _textList, and before PlayAnimation, which reads _maxLoveValue.
        /// </summary>
        public void SetData(WorkCardData.CardData cardData, eType animeType = eType.Max)
        {
            // アニメタイプを保存
            this._animeType = animeType;

            if (_animeType == eType.Max)
            {
                for (int i = 0; i < _textList.Count; ++i)
                {
                    // Each comment key combines the card id, 4 and the slot 1..3, so text i shows
                    // comment i+1; each comment is wrapped at 30 characters per line.
                    ulong key = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey((int)cardData.GetCardId(), 4, (byte)(i + 1));
                    
                    var commentText = StageUtil.LineHeadWrap(StageUtil.GetCardCommentWithInsert(key), CHARA_COMMENT_LINE_MAX_CHAR);
                    _textList[i].SetText(commentText);
                }
            }
            else
            {
                // Half shows a single comment, keyed with 3 and 1, in the first text node only;
                // the other two nodes keep whatever they held.
                ulong key = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey((int)cardData.GetCardId(), 3, 1);
                var commentText = StageUtil.LineHeadWrap(StageUtil.GetCardCommentWithInsert(key), CHARA_COMMENT_LINE_MAX_CHAR);
                _textList[0].SetText(commentText);
            }
            _maxLoveValue = (int)cardData.GetLoveMax();

            // A card whose id differs from its series id counts as evolved, which switches
            // PlayAnimation's half formula from /2 to *2/3.
            if ((int)cardData.GetCardId() != (int)cardData.GetSeriesId())
            {
                _isEvolution = true;
            }
            _cardId = (int)cardData.GetCardId();

            // 通常のカード画像の読み込み
            string baseCardImagePath = string.Format(BASE_CARD_PATH, cardData.GetCharaId(), cardData.GetPose());
            // ロードに失敗したらnullになる
            Texture2D cardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(baseCardImagePath) as Texture2D;
            
            MasterCardImagePosition position = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition;
            // The love offsets from masterCardImagePosition place the texture on the dummy node; a
            // card without an entry uses (0, 0).
            if (position.Get((int)cardData.GetCardId()) != null)
            {
                _heartMaxMainAnime.SetTexture(DUMMY_CHARA_OBJECT_NAME, cardTexture, true, (int)position.Get((int)cardData.GetCardId()).lovePositionX, (int)position.Get((int)cardData.GetCardId()).lovePositionY);
            }
            else
            {
                _heartMaxMainAnime.SetTexture(DUMMY_CHARA_OBJECT_NAME, cardTexture, true, 0, 0);
            }
        }

        /// <summary>
        /// Looks up the album's card in the master data and forwards a new CardData. An unknown
        /// card id returns here, having changed nothing but _animeType.
        /// </summary>
        public void SetData(WorkAlbumData.AlbumData albumData, eType animeType = eType.Max)
        {
            this._animeType = animeType;

            MasterCardData.CardData data;
            if(SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary.TryGetValue((int)albumData.cardId, out data) == false)
            {
                return;
            }

            WorkCardData.CardData cardWorkData = new WorkCardData.CardData();
            cardWorkData.SetCardId((int)data.id);

            // The other overload reads its texts, evolution check and texture from this card data,
            // which only has its card id set here.
            this.SetData(cardWorkData, animeType);
        }

        private void Update()
        {
            // Update does nothing before PlayAnimation and nothing after FinishAnimation.
            if (_isAnime == false || _nowState == eState.Finish)
            {
                return;
            }

// 決定入力.
            if (SingletonMonoBehaviour<TouchManager>.instance.IsUp() == true)
            {
                if (_animeType == eType.Max)
                {
                    // Both flags are set when the last cut ends. This return therefore also keeps
                    // _nowMainIndex, which may then equal MAIN_PHASE_NUMBER, out of the label
                    // table lookups below.
                    if (_heartFinishAnimePlayingFlag || _heartFinishWaitingFlag)
                    {
                        // 終了中は受け付けない.
                        return;
                    }

                    // Three-tap cycle per cut: while the skip is open a tap jumps to
                    // new_cutN_skip, while the end is open it plays cutN_end, and once cutN_end is
                    // showing it advances. On cut1: tap plays new_cut1_skip, tap plays cut1_end,
                    // tap plays cut2.
                    if (_isNewSkipAnime)
                    {
                        if (_isEnableToSkip)
                        {
                            // アニメスキップ可能
                            _isEnableToSkip = false;
                            _isEnableToEnd = true;

                            // A skip hides the heart-item layer for the rest of the run and stops
                            // the heart-item and main-layer sounds by their stored ids.
                            _heartMaxInAnime.Stop();
                            _heartMaxInAnime.gameObject.SetActive(false);
                            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seHeartMaxInIndex);
                            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seHeartMaxIndex);

                            _flowerPetalAnime.Stop();
                            _flowerPetalAnime.Play(LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0] + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME, null);
                            _heartMaxMainAnime.Stop();
                            _heartMaxMainAnime.Play(LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0] + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME, null);
                        }
                        else if (_isEnableToEnd)
                        {
                            _isEnableToSkip = false;
                            _isEnableToEnd = false;

                            _flowerPetalAnime.Stop();
                            _flowerPetalAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1], null);
                            _heartMaxMainAnime.Stop();
                            _heartMaxMainAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1], null);
                        }
                        else if (_heartMaxMainAnime.GetCurrentLabel() == MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1])
                        {
                            // アニメ終了可能
                            _isEnableToSkip = false;
                            _isEnableToEnd = false;

                            // The stored ids are cleared so that a later skip does not stop sounds
                            // by stale ids.
                            _seHeartMaxIndex = -1;
                            _seHeartMaxInIndex = -1;

                            _nowMainIndex++;
                            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

                            // After cut3_end, _nowMainIndex becomes 3 and the flower layer starts
                            // reachOut; the main layer keeps its current label until
                            // reachOut_alpha100 hides it.
                            if (_nowMainIndex >= MAIN_PHASE_NUMBER)
                            {
                                _heartFinishAnimePlayingFlag = true;
                                _heartFinishWaitingFlag = true;
                                _flowerPetalAnime.Play(ANIME_FADE_IN_NAME, null);
                            }
                            else
                            {
                                _flowerPetalAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0], null);
                                _heartMaxMainAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0], null);
                            }
                        }
                    }
                    else
                    {
                        // Older skip flow: when the timeline itself reaches cutN_skip, a tap jumps
                        // to cutN_end; when cutN_end is showing, a tap advances as in the new
                        // flow. Taps at any other label do nothing.
                        if (_heartMaxMainAnime.GetCurrentLabel() == MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0] + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME)
                        {
                            // 音声中断
                            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

                            _flowerPetalAnime.Stop();
                            _flowerPetalAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1], null);
                            _heartMaxMainAnime.Stop();
                            _heartMaxMainAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1], null);
                        }
                        else if (_heartMaxMainAnime.GetCurrentLabel() == MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1])
                        {
                            _nowMainIndex++;
                            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

                            if (_nowMainIndex >= MAIN_PHASE_NUMBER)
                            {
                                _heartFinishAnimePlayingFlag = true;
                                _heartFinishWaitingFlag = true;
                                _flowerPetalAnime.Play(ANIME_FADE_IN_NAME, null);
                            }
                            else
                            {
                                _flowerPetalAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0], null);
                                _heartMaxMainAnime.Play(MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0], null);
                            }
                        }
                    }
                }
                else if (_animeType == eType.Half)
                {
                    // Half has no cut index: the same three-tap cycle runs on _halfAnimeName, and
                    // a tap on its _end label goes straight to the fade-out.
                    if (_heartFinishAnimePlayingFlag || _heartFinishWaitingFlag)
                    {
                        // 終了中は受け付けない.
                        return;
                    }

                    if (_isNewSkipAnime)
                    {
                        if (_isEnableToSkip)
                        {
                            // アニメスキップ可能
                            _isEnableToSkip = false;
                            _isEnableToEnd = true;

                            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seHeartMaxInIndex);
                            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seHeartMaxIndex);

                            _heartMaxInAnime.Stop();
                            _heartMaxInAnime.gameObject.SetActive(false);

                            _flowerPetalAnime.Stop();
                            // With _halfAnimeName set to cut_1_sinaido5, this plays
                            // new_cut_1_sinaido5_skip on both layers.
                            _flowerPetalAnime.Play(LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME, null);
                            _heartMaxMainAnime.Stop();
                            _heartMaxMainAnime.Play(LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME, null);
                        }
                        else if (_isEnableToEnd)
                        {
                            _isEnableToSkip = false;
                            _isEnableToEnd = false;

                            _flowerPetalAnime.Stop();
                            _flowerPetalAnime.Play(_halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME, null);
                            _heartMaxMainAnime.Stop();
                            _heartMaxMainAnime.Play(_halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME, null);
                        }
                        else if (_heartMaxMainAnime.GetCurrentLabel() == _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME)
                        {
                            // アニメ終了可能
                            _isEnableToSkip = false;
                            _isEnableToEnd = false;

                            _seHeartMaxIndex = -1;
                            _seHeartMaxInIndex = -1;

                            _heartFinishAnimePlayingFlag = true;
                            _heartFinishWaitingFlag = true;
                            _flowerPetalAnime.Play(ANIME_FADE_IN_NAME, null);
                            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
                        }
                    }
                    else
                    {
                        // Older skip flow for Half: a tap on cut_1_sinaidoN_skip jumps to its _end
                        // label, and a tap on the _end label starts the fade-out.
                        if (_heartMaxMainAnime.GetCurrentLabel() == _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME)
                        {
                            // 音声中断
                            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

                            _flowerPetalAnime.Stop();
                            _flowerPetalAnime.Play(_halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME, null);
                            _heartMaxMainAnime.Stop();
                            _heartMaxMainAnime.Play(_halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME, null);
                        }
                        else if (_heartMaxMainAnime.GetCurrentLabel() == _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME)
                        {
                            _heartFinishAnimePlayingFlag = true;
                            _heartFinishWaitingFlag = true;
                            _flowerPetalAnime.Play(ANIME_FADE_IN_NAME, null);
                            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
                        }
                    }
                }
            }

            // アニメスキップ可能判定（アニメスキップ演出など）
            if (_isNewSkipAnime)
            {
                // This block follows the timeline rather than taps. Reaching the cut label opens
                // the skip, reaching the new_ skip label without a tap opens the end step, and
                // reaching the end label closes it, so the tap handling above matches what is
                // showing. It is skipped during the fade-out.
                if (_heartFinishAnimePlayingFlag == false && _heartFinishWaitingFlag == false)
                {
                    if (_animeType == eType.Max)
                    {
                        if (_isEnableToSkip == false && _heartMaxMainAnime.GetCurrentLabel() == MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0])
                        {
                            _isEnableToSkip = true;
                        }
                        else if (_isEnableToEnd == false && _heartMaxMainAnime.GetCurrentLabel() == LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 0] + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME)
                        {
                            _isEnableToSkip = false;
                            _isEnableToEnd = true;
                        }
                        else if (_isEnableToEnd == true && _heartMaxMainAnime.GetCurrentLabel() == MAIN_TEXT_ANIME_NAMES[_nowMainIndex, 1])
                        {
                            _isEnableToEnd = false;
                        }
                    }
                    else if (_animeType == eType.Half)
                    {
                        // The same tracking for Half, using _halfAnimeName, its new_ skip label
                        // and its _end label.
                        if (_isEnableToSkip == false && _heartMaxMainAnime.GetCurrentLabel() == _halfAnimeName)
                        {
                            _isEnableToSkip = true;
                        }
                        else if (_isEnableToEnd == false && _heartMaxMainAnime.GetCurrentLabel() == LiveResultHeartMaxAnime.ANIME_ADD_NEW_SKIP_NAME + _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_SKIP_NAME)
                        {
                            _isEnableToSkip = false;
                            _isEnableToEnd = true;
                        }
                        else if (_isEnableToEnd == true && _heartMaxMainAnime.GetCurrentLabel() == _halfAnimeName + LiveResultHeartMaxAnime.ANIME_ADD_FINISH_NAME)
                        {
                            _isEnableToEnd = false;
                        }
                    }
                }
            }

// SE再生
            if (_seFlowerPetalOnFlag == true
                && _flowerPetalAnime.GetCurrentLabel().StartsWith(SE_BASE_NAME))
            {
                // Each layer's sound fires once per se_ label: the flag is cleared when the sound
                // plays and re-armed only when the label changes, so a label held over many frames
                // plays once.
                _seFlowerPetalOnFlag = false;
                _flowerPetalSeName = _flowerPetalAnime.GetCurrentLabel();
                // Drops the last SE_DIGIT characters, so a label se_abc_01 plays se_abc with
                // se_common_dl as the first argument.
                string seName = _flowerPetalAnime.GetCurrentLabel().Substring(0, _flowerPetalSeName.Length - SE_DIGIT);
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName, false);
            }
            else if (_seFlowerPetalOnFlag == false
                     && _flowerPetalAnime.GetCurrentLabel() != _flowerPetalSeName)
            {
                _seFlowerPetalOnFlag = true;
            }

            if (_seHeartMaxInOnFlag == true
                && _heartMaxInAnime.GetCurrentLabel().StartsWith(SE_BASE_NAME))
            {
                _seHeartMaxInOnFlag = false;
                _heartMaxInSeName = _heartMaxInAnime.GetCurrentLabel();
                string seName = _heartMaxInAnime.GetCurrentLabel().Substring(0, _heartMaxInSeName.Length - SE_DIGIT);
                // Unlike the flower sound, the heart-item sound keeps its id so that a skip can
                // stop it.
                _seHeartMaxInIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName, false);
            }
            else if (_seHeartMaxInOnFlag == false
                     && _heartMaxInAnime.GetCurrentLabel() != _heartMaxInSeName)
            {
                _seHeartMaxInOnFlag = true;
            }

            // On the main layer, se_voice labels are checked first because they also start with
            // se_. Because of this chain, a main-layer se_ label is not checked while the voice
            // flag is cleared, including the frame in which the voice label ends.
            if (_voiceOnFlag == true
                     && _heartMaxMainAnime.GetCurrentLabel().StartsWith(LiveResultHeartMaxAnime.SE_VOICE_BASE_NAME))
            {
                _voiceOnFlag = false;
                _voiceName = _heartMaxMainAnime.GetCurrentLabel();

                // 音声再生
                // ハーフか最大で分
                if (_animeType == eType.Half)
                {
                    // Half always plays the Shinaido_Up cue; Max picks Shinaido_Max1, 2 or 3 from
                    // _nowMainIndex and plays no cue for any other index.
                    SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(_cardId, SoundDefine.eCardVoiceCueId.Shinaido_Up, false);
                }
                else
                {
                    if (_nowMainIndex == 0)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(_cardId, SoundDefine.eCardVoiceCueId.Shinaido_Max1, false);
                    }
                    else if (_nowMainIndex == 1)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(_cardId, SoundDefine.eCardVoiceCueId.Shinaido_Max2, false);
                    }
                    else if (_nowMainIndex == 2)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(_cardId, SoundDefine.eCardVoiceCueId.Shinaido_Max3, false);
                    }
                }
            }
            else if (_voiceOnFlag == false)
            {
                if (_heartMaxMainAnime.GetCurrentLabel() != _voiceName)
                {
                    _voiceOnFlag = true;
                }
            }
            else if (_seHeartMaxOnFlag == true
                     && _heartMaxMainAnime.GetCurrentLabel().StartsWith(SE_BASE_NAME))
            {
                _seHeartMaxOnFlag = false;
                _heartMaxSeName = _heartMaxMainAnime.GetCurrentLabel();
                string seName = _heartMaxMainAnime.GetCurrentLabel().Substring(0, _heartMaxSeName.Length - SE_DIGIT);
                _seHeartMaxIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName, false);
            }
            else if (_seHeartMaxOnFlag == false
                     && _heartMaxMainAnime.GetCurrentLabel() != _heartMaxSeName)
            {
                _seHeartMaxOnFlag = true;
            }

            // 終了アニメ終了.
            if (_heartFinishAnimePlayingFlag == true
                && _flowerPetalAnime.GetCurrentLabel() == ANIME_FADE_IN_FINISH_NAME)
            {
                // When the flower fade reaches reachOut_alpha100, the main layer is hidden; the
                // wait flag stays set, so taps are still ignored until reachOut_end.
                _heartFinishWaitingFlag = true;
                _heartFinishAnimePlayingFlag = false;
                _heartMaxMainAnime.gameObject.SetActive(false);
            }

            // フェードアウト完了で終了.
            if (_heartFinishWaitingFlag == true
                && _flowerPetalAnime.GetCurrentLabel() == ANIME_FADE_OUT_FINISH_NAME)
            {
                // The fade has finished: the wait flag is cleared and FinishAnimation sets Finish,
                // which makes the first check in Update skip all later frames.
                _heartFinishWaitingFlag = false;
                FinishAnimation();
            }

            //絆アイテム使用開始
            if (_heartAnimePlayFlag == true)
            {
                // Once the first cut has started, the check below is skipped for the rest of the
                // run; PlayAnimation and ResetState clear the flag.
                return;
            }
            
            // in_flower_petal_end on the main layer hands over from the opening to the cuts: Max
            // starts cut1 and Half starts _halfAnimeName, on both the flower and main layers.
            if (_heartMaxMainAnime.GetCurrentLabel() == ANIME_IN_NAME)
            {
                if (_animeType == eType.Max)
                {
                    _heartAnimePlayFlag = true;
                    _flowerPetalAnime.Play(ANIME_CUT_START_NAME, null);
                    _heartMaxMainAnime.Play(ANIME_CUT_START_NAME, null);
                }
                else
                {
                    _heartAnimePlayFlag = true;
                    _flowerPetalAnime.Play(_halfAnimeName, null);
                    _heartMaxMainAnime.Play(_halfAnimeName, null);
                }
            }
        }

        /// <summary>
        /// Marks the run finished; the three layers are hidden and the callback is invoked only
        /// when a callback is set.
        /// </summary>
        private void FinishAnimation()
        {
            _isAnime = false;
            _nowState = eState.Finish;

            if (_animeFinishCallBack != null)
            {
                _heartMaxMainAnime.gameObject.SetActive(false);
                _flowerPetalAnime.gameObject.SetActive(false);
                _heartMaxInAnime.gameObject.SetActive(false);
                _animeFinishCallBack();
            }
        }
    }
}
