/*
 * Drives the tour-event part of a live result screen, with counting animations for two point
 * tracks. The first track is event points: points gained, the new total and the points left until
 * the next reward. The second is a special point track, with points gained, an area total, an
 * overall total and the points left. Init wires in the player and popup manager, builds the
 * counters and caches both motions; StartAnimation then walks ChangeState from Wait to Finish.
 * Update polls each motion's current label to start counters once; counter callbacks and popup
 * closes push the state forward. A shared counter count keeps one looping count-up sound alive
 * while any counter runs.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Stage
{
    /// <summary>
    /// The component does nothing in Update until Init has cached the two motions, apart from the
    /// colour sync once the character flag is set.
    /// </summary>
    public class LiveResultTourPoint : MonoBehaviour
    {
        // キャラクターイメージ
        private const string CHARA_IMAGE_NAME = "Chara/{0}/normal/chara_{0}_{1:00}_base";
        /// <summary>
        /// Plane inside the result motion that SetCharaObject re-parents the character container
        /// under, so the character follows that plane's motion.
        /// </summary>
        private const string IMG_CHARA_IMAGE_NAME = "MOT_dum_chara_pack/PLN_dum_chara_base_00";
        // ポイント説明テキスト表示先
        private const string TXT_GET_EVEMT_POINT = "MOT_eventPt_group_00/OBJ_txt_Score_gainableEventPt_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Node that shows the event-point total, counted up from the pre-live total to the new
        /// total.
        /// </summary>
        private const string TXT_TOTAL_EVEMT_POINT = "MOT_eventPt_group_00/OBJ_txt_Score_totalEventPt_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Node showing points still needed for the next event-point reward; it counts down, or
        /// shows the no-reward string.
        /// </summary>
        private const string TXT_NEXT_POINT = "MOT_eventPt_group_00/OBJ_txt_Score_tillNextReward_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Node that SetRewardInfo writes the next event-point reward description into.
        /// </summary>
        private const string TXT_REWARD_NAME = "MOT_eventPt_group_00/OBJ_txt_reward_00/MOT_dum_txt_reward_00/TXT_txt_reward";

        /// <summary>
        /// Nodes under the special-point group mirror the event-point ones, with an extra
        /// area-total counter.
        /// </summary>
        private const string TXT_GET_SPECIAL_EVEMT_POINT = "MOT_attendance_group_00/OBJ_txt_Score_audience_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Area total counter, counted from area total minus gained points up to the area total.
        /// </summary>
        private const string TXT_AREA_TOTAL_EVEMT_POINT = "MOT_attendance_group_00/OBJ_txt_Score_areaAudience_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Overall special total counter, counted from the total minus gained points up to the
        /// total.
        /// </summary>
        private const string TXT_SPECIAL_TOTAL_EVEMT_POINT = "MOT_attendance_group_00/OBJ_txt_Score_totalAudience_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Special till-next node, counted down like TXT_NEXT_POINT or replaced by the no-reward
        /// string.
        /// </summary>
        private const string TXT_NEXT_SPECIAL_POINT = "MOT_attendance_group_00/OBJ_txt_Score_tillNextReward_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";
        /// <summary>
        /// Receives the next special reward description written by SetRewardInfo.
        /// </summary>
        private const string TXT_SPECIAL_REWARD_NAME = "MOT_attendance_group_00/OBJ_txt_reward_00/MOT_dum_txt_reward_00/TXT_txt_reward";
        // アニメーション名
        private const string ANIME_NAME_EVENT_POINT_IN = "eventPt_start";
        /// <summary>
        /// Motion label names: while the event motion sits on one of these labels, Update starts
        /// the matching counter once.
        /// </summary>
        private const string ANIME_NAME_EVENT_POINT_COUNT_START = "gainableEventPtCounter_start";
        private const string ANIME_NAME_TOTAL_COUNT_START = "totalEventPtCounter_start";
        /// <summary>
        /// When this label is reached, Update does not start the countdown directly; it only grants
        /// permission through SetNextPointStartFlag.
        /// </summary>
        private const string ANIME_NAME_REWARD_COUNT_START = "tillNextRewardCounter_start";
        /// <summary>
        /// End label played by Skip to jump the event group straight to its settled frame.
        /// </summary>
        private const string ANIME_NAME_EVENT_POINT_END = "in_ed";
        
        /// <summary>
        /// Label played on the special motion by ChangeState when moving from EventPointReward to
        /// SpecialPoint.
        /// </summary>
        private const string ANIME_NAME_SPECIAL_EVENT_POINT_IN = "attendance_start";
        private const string ANIME_NAME_SPECIAL_EVENT_POINT_COUNT_START = "Score_audienceCounter_00_start";
        private const string ANIME_NAME_AREA_TOTAL_COUNT_START = "Score_areaAudienceCounter_00_start";
        private const string ANIME_NAME_SPECIAL_TOTAL_COUNT_START = "Score_totalAudienceCounter_00_start";
        /// <summary>
        /// Same label text as the event one; it is told apart because Update checks it against the
        /// special motion only.
        /// </summary>
        private const string ANIME_NAME_SPECIAL_REWARD_COUNT_START = "tillNextRewardCounter_start";
        private const string ANIME_NAME_SPECIAL_EVENT_POINT_END = "in_ed";

        /// <summary>
        /// Out label that PlayOutAnimation plays on both groups.
        /// </summary>
        private const string ANIME_NAME_OUT = "out";

        /// <summary>
        /// Motion names passed to SetMotion; each switch of the player's motion selects which group
        /// the next Play call drives.
        /// </summary>
        private const string MOT_EVENT_POINT = "MOT_eventPt_group_00";
        private const string MOT_SPECIAL_POINT = "MOT_attendance_group_00";

        /// <summary>
        /// Reward icon planes; SetRewardInfo either hides them or loads a reward texture into them.
        /// </summary>
        private const string DUMMY_EVENT_POINT_ICON = "MOT_eventPt_group_00/OBJ_txt_reward_00/MOT_dum_txt_reward_00/PLN_dum_dummyIcon_01";
        private const string DUMMY_SPECIAL_POINT_ICON = "MOT_attendance_group_00/OBJ_txt_reward_00/MOT_dum_txt_reward_00/PLN_dum_dummyIcon_01";

        /// <summary>
        /// Count of counters that must finish before the till-next countdown may start: gained and
        /// total for event points.
        /// </summary>
        private const int EVENT_ANIME_NUMBER = 2;
        /// <summary>
        /// The special track waits for three counters: gained, area total and overall total.
        /// </summary>
        private const int SPECIAL_EVENT_ANIME_NUMBER = 3;

        /// <summary>
        /// String IDs in the EventAtapon category used by SetRewardInfo as format strings, one per
        /// reward type.
        /// </summary>
        private const int INDEX_STR_CARD = 48;
        private const int INDEX_STR_ITEM = 50;
        private const int INDEX_STR_MONEY = 52;
        private const int INDEX_STR_JEWEL = 54;
        private const int INDEX_STR_FRIEND_POINT = 56;
        private const int INDEX_STR_ROOM_ITEM = 65;
        private const int INDEX_STR_LIVE = 76;

        // 獲得できるイベントポイント表示文章ID
        private const int INDEX_STR_GET_EVENT_POINT_TITLE = 84;
        // 所持しているイベントポイント表示文章ID
        private const int INDEX_STR_HAVING_EVENT_POINT_TITLE = 85;

        // 次の報酬表示文章ID
        private const int INDEX_STR_NEXT_REWARD_TITLE = 86;
        // まだ存在しない報酬
        private const int INDEX_STR_NOT_EXIST_NEXT_REWARD = 43;
        // 次ポイント報酬は当たりはずれ
        private const int INDEX_STR_NOT_EXIST_NEXT_POINT_REWARD_TITLE = 139;
        // 次特別ポイント報酬は当たりはずれ
        private const int INDEX_STR_NOT_EXIST_NEXT_SPECIAL_REWARD_TITLE = 140;

        /// <summary>
        /// Container for the character image, re-parented at runtime under the character plane.
        /// </summary>
        [SerializeField]
        private GameObject _charaParent;
        [SerializeField]
        private UITexture _charaStand;
        /// <summary>
        /// Plane whose current colour is copied onto the character each frame while _charaAnimeFlag
        /// is set.
        /// </summary>
        private MELVEFEN.Main.FlPlane _charaStandParent;

        // コールバック
        private Action _callbackFinishAnimation;

        // 今なっているアニメの数
        private int _nowPlayAnimeCount;
        
        // 前回の必要ポイント
        private int _preNeedPoint;

        // 終了したポイントアニメーション数
        private int _eventPointAnimeFinishCount;
        // 現在の次ポイントアニメーション数
        private int _finishNextPointAnimeCount;
        // ポイント足り
        private int _overEventPoint;
        // 次ポイントアニメを再生できるか
        private bool _isEnablePlayNextPoint;

        // イベントポイントアニメーションテキスト
        private LiveResultTextAnime _getEventPointText;
        // イベントポイントアニメーションテキスト
        private LiveResultTextAnime _totalEventPointText;
        // 次の報酬アニメーションテキスト
        private LiveResultTextAnime _nextPointText;
        // 次の報酬内容アニメーションテキスト
        private MELVEFEN.Main.FlText _rewardText;
        
        // 前回の必要特別ポイント
        private int _preNeedSpecialPoint;

        // 終了したポイントアニメーション数
        private int _specialPointAnimeFinishCount;
        // 現在の次ポイントアニメーション数
        private int _finishNextSpecialPointAnimeCount;
        // ポイント足り
        private int _overSpecialEventPoint;
        // 次ポイントアニメを再生できるか
        private bool _isEnablePlayNextSpecialPoint;

        // イベントポイントアニメーションテキスト
        private LiveResultTextAnime _getSpecialEventPointText;
        // エリアイベントポイントアニメーションテキスト
        private LiveResultTextAnime _areaTotalEventPointText;
        // イベントポイントアニメーションテキスト
        private LiveResultTextAnime _totalSpecialEventPointText;
        // 次の報酬アニメーションテキスト
        private LiveResultTextAnime _nextSpecialPointText;
        // 次の報酬内容アニメーションテキスト
        private MELVEFEN.Main.FlText _specialRewardText;

        // キャラアニメーションを行うか(アニメーションが終わったらキャラを消す)
        private bool _charaAnimeFlag;

        // アニメーション再生時の音を止めるためのID
        private int _countSeId = -1;
        // フェードタイム
        private float SE_FADE_TIME = 0.3f;

        // 次の報酬が存在するか
        private bool _isExistNextReward = true;
        // 次の特別報酬が存在するか
        private bool _isExistSpecialNextReward = true;

        // アニメーションのフラグの状態をビット管理する
        private System.Collections.BitArray _bitFlags = new System.Collections.BitArray((int)eBitFlg.Max);

        // 管理するアニメーションのフラグ
        private enum eBitFlg
        {
            /// <summary>
            /// One bit per counter, so each label-triggered counter starts only once even though a
            /// label stays current over many frames.
            /// </summary>
            EventPointCount,
            TotalEventPointCount,
            RewardCount,
            SpecialEventPointCount,
            AreaTotalEventPointCount,
            SpecialTotalEventPointCount,
            SpecialRewardCount,

            /// <summary>
            /// Used only to size the BitArray.
            /// </summary>
            Max
        }

        /// <summary>
        /// States in the order ChangeState steps through them; Skip can jump over several at once.
        /// </summary>
        public enum eAnimeState
        {
            //待機
            Wait,

            // イベントポイント
            EventPoint,
            // イベントポイント報酬
            EventPointReward,
            
            // 特別ポイント
            SpecialPoint,
            // 特別ポイント報酬
            SpecialPointReward,

            // エリア開放
            AreaReleaseReward,

            // 終了
            Finish,
        }
        /// <summary>
        /// Only this class changes the state; other code reads it to see progress.
        /// </summary>
        public eAnimeState animeState
        {
            private set;
            get;
        }
        // 報酬のステータス
        private enum eRewardStatus
        {
            /// <summary>
            /// Picks which reward text and icon SetRewardInfo writes to.
            /// </summary>
            None,
            EventPoint,
            SpecialPoint
        }
        
        /// <summary>
        /// Shared player for both motion groups; SetMotion must be called before Play to choose the
        /// group.
        /// </summary>
        private MelvefenPlayer _resultAnimePlayer;
        /// <summary>
        /// Opens reward and area-open popups; its closes come back through FinishPopupClose.
        /// </summary>
        private LiveResultTourPopupManager _popupManager;

        /// <summary>
        /// Must be called before StartAnimation. The order matters: both setup calls use the
        /// player, and the motion caching switches the player's active motion.
        /// </summary>
        public void Init(MelvefenPlayer resultAnimePlayer, LiveResultTourPopupManager popupManager)
        {
            _resultAnimePlayer = resultAnimePlayer;
            _popupManager = popupManager;
            animeState = eAnimeState.Wait;
            // テキストオブジェクトのセット
            SetTextObject();
            // Loads the character texture and hides it until SetCharaActive or Skip shows it.
            SetCharaObject();
            // SetMotion then reading motion caches each group's FlMotion so Update can poll both
            // labels without switching.
            _resultAnimePlayer.SetMotion(MOT_EVENT_POINT);
            _eventMotion = _resultAnimePlayer.motion;
            _resultAnimePlayer.SetMotion(MOT_SPECIAL_POINT);
            _specialEventMotion = _resultAnimePlayer.motion;
            // Clears all per-label start flags so each counter can fire once in this run.
            _bitFlags.SetAll(false);
        }

        // テキストオブジェクトセット
        public void SetTextObject()
        {
            // ポイント情報取得
            TempData.LiveResultTempData.EventData data = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;

            // 獲得できるイベントポイント
            MELVEFEN.Main.FlText getEventPointText = _resultAnimePlayer.GetText(TXT_GET_EVEMT_POINT);
            // Adds a counter component onto the text's own GameObject; the same pattern is used
            // for every counter.
            _getEventPointText = getEventPointText.GameObject.AddComponent<LiveResultTextAnime>();
            // Counts from 0 up to the points gained in this live; finishing calls
            // FinishGetTextAnimation.
            InitializeText(_getEventPointText, LiveResultTextAnime.eColorType.Black, 0, (int)data.addEventPoint, getEventPointText, FinishGetTextAnimation);
            
            // 所持しているイベントポイント
            MELVEFEN.Main.FlText totalEventPointText = _resultAnimePlayer.GetText(TXT_TOTAL_EVEMT_POINT);
            // Total counter starts at the pre-live total, which is eventPoint minus addEventPoint.
            _totalEventPointText = totalEventPointText.GameObject.AddComponent<LiveResultTextAnime>();
            // Shares FinishGetTextAnimation with the gained counter, which is why two finishes are
            // awaited.
            InitializeText(_totalEventPointText, LiveResultTextAnime.eColorType.Black, (int)data.eventPoint - (int)data.addEventPoint, (int)data.eventPoint, totalEventPointText, FinishGetTextAnimation);

            // 次の報酬を取得
            MasterTourPointReward.TourPointReward pointData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourPointReward.GetNextPointReward((int)data.eventPoint - (int)data.addEventPoint, true, 0);
            // The next reward is looked up from the pre-live total, so the countdown starts from
            // where the player stood before the live.
            MELVEFEN.Main.FlText nextPointText = _resultAnimePlayer.GetText(TXT_NEXT_POINT);
            // 報酬がなければ報酬なしを表示する
            if (pointData == null)
            {
                // With no next reward the countdown counter is never created;
                // StartNextEventPointAnimation then skips straight to the finish handler.
                _isExistNextReward = false;
                nextPointText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                _rewardText = _resultAnimePlayer.GetText(TXT_REWARD_NAME);
                SetRewardInfo(0, 0, 0, eRewardStatus.EventPoint);
            }
            else
            {
                // Example: needPoint 1000, eventPoint 900, addEventPoint 300 gives a pre-live
                // total of 600, a start of 400 and a finish of 100.
                int startPoint = (int)pointData.needPoint - ((int)data.eventPoint - (int)data.addEventPoint);
                int finishPoint = startPoint - (int)data.addEventPoint;
                // Example: needPoint 700 with the same data gives a start of 100 and a finish of
                // -200, so 200 carries over and the countdown stops at 0.
                if(finishPoint <= 0)
                {
                    // Stores the overshoot so SetNextEventPointAnimation can subtract it from the
                    // next threshold gap.
                    _overEventPoint = -1 * finishPoint;
                    finishPoint = 0;
                }
                // Created only when a reward exists; Skip checks this field for null on the
                // no-reward path.
                _nextPointText = nextPointText.GameObject.AddComponent<LiveResultTextAnime>();
                InitializeText(_nextPointText, LiveResultTextAnime.eColorType.Black, startPoint, finishPoint, nextPointText, FinishNextPointAnimation);
                // Set after InitializeText, because InitializeText resets the type to normal; this
                // counter counts down.
                _nextPointText.animeType = LiveResultTextAnime.eAnimeType.normalReduce;
                // Remembers the current threshold so the next reward's gap can be computed as a
                // difference.
                _preNeedPoint = (int)pointData.needPoint;

                // その次表示
                _rewardText = _resultAnimePlayer.GetText(TXT_REWARD_NAME);
                // Casts the master reward fields into SetRewardInfo's int parameters.
                SetRewardInfo((ushort)pointData.rewardType, (int)pointData.rewardValue, (int)pointData.rewardId, eRewardStatus.EventPoint);
            }
            
            // 特別ポイントセット

            // ポイント情報取得
            MELVEFEN.Main.FlText getSpecialEventPointText = _resultAnimePlayer.GetText(TXT_GET_SPECIAL_EVEMT_POINT);
            // The special counters use FinishSpecialPointTextAnimation, so all three must finish
            // before the special countdown may start.
            _getSpecialEventPointText = getSpecialEventPointText.GameObject.AddComponent<LiveResultTextAnime>();
            // Counts from 0 up to the special points gained in this live.
            InitializeText(_getSpecialEventPointText, LiveResultTextAnime.eColorType.Black, 0, (int)data.addSpecialPointNum, getSpecialEventPointText, FinishSpecialPointTextAnimation);

            // エリア人気
            MELVEFEN.Main.FlText areaTotalEventPointText = _resultAnimePlayer.GetText(TXT_AREA_TOTAL_EVEMT_POINT);
            // Area counter runs from the pre-live area value to specialPointNum.
            _areaTotalEventPointText = areaTotalEventPointText.GameObject.AddComponent<LiveResultTextAnime>();
            // A finish here counts toward SPECIAL_EVENT_ANIME_NUMBER.
            InitializeText(_areaTotalEventPointText, LiveResultTextAnime.eColorType.Black, (int)data.specialPointNum - (int)data.addSpecialPointNum, (int)data.specialPointNum, areaTotalEventPointText, FinishSpecialPointTextAnimation);
            
            // 開催期間全体
            MELVEFEN.Main.FlText totalSpecialEventPointText = _resultAnimePlayer.GetText(TXT_SPECIAL_TOTAL_EVEMT_POINT);
            // Overall special counter, which also finishes into FinishSpecialPointTextAnimation.
            _totalSpecialEventPointText = totalSpecialEventPointText.GameObject.AddComponent<LiveResultTextAnime>();
            // Runs from the pre-live overall total to totalSpecialPointNum.
            InitializeText(_totalSpecialEventPointText, LiveResultTextAnime.eColorType.Black, (int)data.totalSpecialPointNum - (int)data.addSpecialPointNum, (int)data.totalSpecialPointNum, totalSpecialEventPointText, FinishSpecialPointTextAnimation);

            // 次の報酬を取得
            MasterTourAudienceReward.TourAudienceReward specialPointData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourAudienceReward.GetNextAttendanceReward((int)data.totalSpecialPointNum - (int)data.addSpecialPointNum, true, 0);
            // The special next reward is found from the pre-live overall special total, not the
            // area total.
            MELVEFEN.Main.FlText nextSpecialPointText = _resultAnimePlayer.GetText(TXT_NEXT_SPECIAL_POINT);
            // 報酬がなければ報酬なしを表示して終わる
            if (specialPointData == null)
            {
                // Marks that no special reward is left, so StartNextSpecialEventPointAnimation
                // calls the finish handler directly.
                _isExistSpecialNextReward = false;
                nextSpecialPointText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                _specialRewardText = _resultAnimePlayer.GetText(TXT_SPECIAL_REWARD_NAME);
                SetRewardInfo(0, 0, 0, eRewardStatus.SpecialPoint);
                // Returning leaves _nextSpecialPointText null and the special carry-over at 0.
                return;
            }
            // Same arithmetic as the event track: needAudience minus the pre-live overall total
            // gives the start of the countdown.
            int startSpecialPoint = (int)specialPointData.needAudience - ((int)data.totalSpecialPointNum - (int)data.addSpecialPointNum);
            int finishSpecialPoint = startSpecialPoint - (int)data.addSpecialPointNum;
            // A non-positive finish means the threshold was passed; the excess is kept and the
            // display clamps to 0.
            if (finishSpecialPoint <= 0)
            {
                _overSpecialEventPoint = -1 * finishSpecialPoint;
                finishSpecialPoint = 0;
            }
            // Counter for the special countdown, attached to the till-next node.
            _nextSpecialPointText = nextSpecialPointText.GameObject.AddComponent<LiveResultTextAnime>();
            // FinishNextSpecialPointAnimation runs when this countdown ends.
            InitializeText(_nextSpecialPointText, LiveResultTextAnime.eColorType.Black, startSpecialPoint, finishSpecialPoint, nextSpecialPointText, FinishNextSpecialPointAnimation);
            // Switched to a counting-down type after InitializeText has set it to normal.
            _nextSpecialPointText.animeType = LiveResultTextAnime.eAnimeType.normalReduce;
            // Stores the threshold so later gaps are differences between thresholds.
            _preNeedSpecialPoint = (int)specialPointData.needAudience;

            // その次表示
            _specialRewardText = _resultAnimePlayer.GetText(TXT_SPECIAL_REWARD_NAME);
            // Writes the special reward description and icon for the pending threshold.
            SetRewardInfo((ushort)specialPointData.rewardType, (int)specialPointData.rewardValue, (int)specialPointData.rewardId, eRewardStatus.SpecialPoint);
        }

        // キャラクターセット
        public void SetCharaObject()
        {
            // Uses the first card of the unit for the standing picture.
            WorkCardData.CardData card = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
            // Example: chara id 12 and pose 3 build chara_12_03_base under Chara/12/normal; the
            // pose is padded to two digits.
            Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(CHARA_IMAGE_NAME, card.GetCharaId(), card.GetPose()), true) as Texture2D;
            _charaStand.mainTexture = texture;
            // The widget size is passed through calcTextureSize rather than copied from the
            // texture.
            _charaStand.width = ResourcesManager.calcTextureSize(texture.width);
            _charaStand.height = ResourcesManager.calcTextureSize(texture.height);
            // The character container is parented to the plane and zeroed, so the plane drives its
            // placement.
            _charaStandParent = _resultAnimePlayer.GetPlane(IMG_CHARA_IMAGE_NAME);
            _charaParent.transform.SetParent(_charaStandParent.GameObject.transform);
            _charaParent.transform.localPosition = Vector3.zero;
            Vector3 setPosition = Vector3.zero;
            // Optional per-card offset; without a master entry the character stays at the
            // container origin.
            MasterCardImagePosition masterCardImagePosition = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition;
            MasterCardImagePosition.CardImagePosition cardPosition = masterCardImagePosition.Get((int)card.GetCardId());
            if (cardPosition != null)
            {
                // Offsets are truncated to whole units by the int casts.
                setPosition.x += (int)cardPosition.homePositionX;
                setPosition.y += (int)cardPosition.homePositionY;
            }
            _charaStand.transform.localPosition = setPosition;
            // Hidden until SetCharaActive or Skip activates it.
            _charaStand.gameObject.SetActive(false);
        }

        // *********************************************
        // ポイントアニメーション
        // ********************************************
        private MELVEFEN.Main.FlMotion _eventMotion;

        /// <summary>
        /// Polls both motions' current labels each frame, because counters are tied to label timing
        /// rather than to events from the player.
        /// </summary>
        private void Update()
        {
            // While set, the character follows the plane's colour, for example during fades.
            if(_charaAnimeFlag)
            {
                Color charaColor = _charaStandParent._currentColor;
                _charaStand.color = charaColor;
            }

            // Null until Init has run.
            if(_eventMotion != null)
            {
                // The label stays current for several frames; the bit checks below keep the start
                // to a single call.
                string labelName = _eventMotion._currentLabelName;

                // イベントポイント増加開始
                if (labelName == ANIME_NAME_EVENT_POINT_COUNT_START)
                {
                    // The flag is set before the counter starts, so a label seen on the next frame
                    // does not restart it.
                    if (!IsBitFlg(eBitFlg.EventPointCount))
                    {
                        SetBitFlg(eBitFlg.EventPointCount, true);
                        StartGetEventPointAnimation();
                    }
                }
                // 保持しているポイント加算
                else if (labelName == ANIME_NAME_TOTAL_COUNT_START)
                {
                    if (!IsBitFlg(eBitFlg.TotalEventPointCount))
                    {
                        SetBitFlg(eBitFlg.TotalEventPointCount, true);
                        StartTotalEventPointAnimation();
                    }
                }
                // 次の報酬減少開始
                else if (labelName == ANIME_NAME_REWARD_COUNT_START)
                {
                    if (!IsBitFlg(eBitFlg.RewardCount))
                    {
                        SetBitFlg(eBitFlg.RewardCount, true);
                        // Only grants permission; the countdown itself starts through ChangeState
                        // once both counters have also finished.
                        SetNextPointStartFlag();
                    }
                }
            }

            // The special motion is checked separately, so both groups can hit labels in the same
            // frame.
            if(_specialEventMotion != null)
            {
                string labelName = _specialEventMotion._currentLabelName;

                // イベントポイント増加開始
                if (labelName == ANIME_NAME_SPECIAL_EVENT_POINT_COUNT_START)
                {
                    if (!IsBitFlg(eBitFlg.SpecialEventPointCount))
                    {
                        SetBitFlg(eBitFlg.SpecialEventPointCount, true);
                        // Starts the gained special counter.
                        StartGetSpecialEventPointAnimation();
                    }
                }
                // エリア人気
                else if (labelName == ANIME_NAME_AREA_TOTAL_COUNT_START)
                {
                    if (!IsBitFlg(eBitFlg.AreaTotalEventPointCount))
                    {
                        SetBitFlg(eBitFlg.AreaTotalEventPointCount, true);
                        // Starts the area total counter.
                        StartAreaTotalEventPointAnimation();
                    }
                }
                // 保持しているポイント加算
                else if (labelName == ANIME_NAME_SPECIAL_TOTAL_COUNT_START)
                {
                    if (!IsBitFlg(eBitFlg.SpecialTotalEventPointCount))
                    {
                        SetBitFlg(eBitFlg.SpecialTotalEventPointCount, true);
                        // Starts the overall special total counter.
                        StartTotalSpecialEventPointAnimation();
                    }
                }
                // 次の報酬減少開始
                else if (labelName == ANIME_NAME_SPECIAL_REWARD_COUNT_START)
                {
                    if (!IsBitFlg(eBitFlg.SpecialRewardCount))
                    {
                        SetBitFlg(eBitFlg.SpecialRewardCount, true);
                        // Permission for the special countdown, taken only while in SpecialPoint.
                        SetNextSpecialPointStartFlag();
                    }
                }
            }
        }

        // アニメーションの状態のビットをセット
        private void SetBitFlg(eBitFlg flg, bool value)
        {
            // Stores a bit by the enum's index.
            _bitFlags.Set((int)flg, value);
        }

        // アニメーションの状態のビットが立っているかどうか
        private bool IsBitFlg(eBitFlg flg)
        {
            // Reads a bit by the enum's index.
            return _bitFlags[(int)flg];
        }

        // キャラオブジェクトのアクティブ切り替え
        public void SetCharaActive()
        {
            // Turns on the per-frame colour sync, and copies the colour once now so the first
            // visible frame already matches.
            _charaAnimeFlag = true;
            Color charaColor = _charaStandParent._currentColor;
            _charaStand.color = charaColor;
           _charaStand.gameObject.SetActive(true);
        }

        // アニメーション開始
        public void StartAnimation()
        {
            // 開始済みなら無視
            if (animeState != eAnimeState.Wait)
            {
                // Prevents a second call from restarting the sequence.
                return;
            }
            // Moves Wait to EventPoint and plays the event group's intro.
            ChangeState();
        }

        // アニメーションのステート変更
        private void ChangeState()
        {
            // Each call moves one step; Update, the counter callbacks and FinishPopupClose are
            // what call it again.
            switch (animeState)
            {
                case eAnimeState.Wait:
                    // The state is set before Play, so callbacks triggered by the intro see
                    // EventPoint.
                    animeState = eAnimeState.EventPoint;
                    _resultAnimePlayer.SetMotion(MOT_EVENT_POINT);
                    _resultAnimePlayer.Play(ANIME_NAME_EVENT_POINT_IN, null);
                    break;

                case eAnimeState.EventPoint:
                    // Stops the colour sync once the event counters are done, leaving the last
                    // colour in place.
                    _charaAnimeFlag = false;
                    animeState = eAnimeState.EventPointReward;
                    // Starts the countdown, or jumps straight to the finish handler if no reward
                    // remains.
                    StartNextEventPointAnimation();
                    break;

                case eAnimeState.EventPointReward:
                    // Changes the player's motion to the special group before playing its intro.
                    animeState = eAnimeState.SpecialPoint;
                    _resultAnimePlayer.SetMotion(MOT_SPECIAL_POINT);
                    _resultAnimePlayer.Play(ANIME_NAME_SPECIAL_EVENT_POINT_IN, null);
                    break;

                case eAnimeState.SpecialPoint:
                    animeState = eAnimeState.SpecialPointReward;
                    // Special countdown, or the direct finish when no special reward remains.
                    StartNextSpecialEventPointAnimation();
                    break;

                case eAnimeState.SpecialPointReward:
                    animeState = eAnimeState.AreaReleaseReward;
                    // エリア開放の状態を見る
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._tourAreaOpenIdList.Count > 0)
                    {
                        _popupManager.OpenAreaOpenPopup();
                    }
                    else
                    {
                        // With no area opened, this recursive call goes straight to the
                        // AreaReleaseReward case, reaching Finish and firing the callback in the
                        // same call.
                        ChangeState();
                    }
                    break;

                case eAnimeState.AreaReleaseReward:
                    animeState = eAnimeState.Finish;
                    // The finish callback is optional; it runs once, on reaching Finish.
                    if (_callbackFinishAnimation != null)
                    {
                        _callbackFinishAnimation();
                    }
                    break;

                // Finish is terminal; further calls do nothing.
                case eAnimeState.Finish:
                    break;
            }
        }

        // ポップアップが帰ってきた時の処理
        public void FinishPopupClose()
        {
            // The popup manager's open type decides what to resume after a popup closes.
            LiveResultTourPopupManager.ePopupType state = _popupManager.openPopupType;
            switch (state)
            {
                // イベントポイント報酬実行時
                case LiveResultTourPopupManager.ePopupType.EventPointReward:
                    // Loads the next threshold into the countdown before restarting it; the
                    // reversed order would replay the old range.
                    SetNextEventPointAnimation();
                    StartNextEventPointAnimation();
                    break;
                // 特別ポイント実行後
                case LiveResultTourPopupManager.ePopupType.SpecialPointReward:
                    // Same resume for the special track.
                    SetNextSpecialEventPointAnimation();
                    StartNextSpecialEventPointAnimation();
                    break;
                // エリア開放実行後
                case LiveResultTourPopupManager.ePopupType.AreaOpen:
                    // Area popup closed: advances from AreaReleaseReward to Finish.
                    ChangeState();
                    break;
                default:
                    break;
            }
        }

        // テキストアニメーション初期化
        private void InitializeText(LiveResultTextAnime textAnime, LiveResultTextAnime.eColorType colorType, int startValue, int finishValue, MELVEFEN.Main.FlText text, System.Action callback)
        {
            // Init runs first, so the fields set after it are not overwritten by it.
            textAnime.Init();
            textAnime.startValue = startValue;
            // Always resets to normal; callers wanting a countdown change the type after this
            // call.
            textAnime.animeType = LiveResultTextAnime.eAnimeType.normal;
            textAnime.finishValue = finishValue;
            textAnime.textType = LiveResultTextAnime.eTextType.Text_Mesh;
            textAnime.SetTextMesh(text, colorType);
            // Shows the start value before the counter runs.
            textAnime.SetInitText();
            // Wraps the callback in a lambda; the callback must be non-null, because it is invoked
            // directly.
            textAnime._callBackFinishAnimation = () =>
            {
                callback();
            };
        }

        // コールバックセット
        public void SetFinishCallback(System.Action callback)
        {
            // Replaces any earlier callback; ChangeState calls it on reaching Finish.
            _callbackFinishAnimation = callback;
        }

        // 獲得ポイントアニメ開始
        public void StartGetEventPointAnimation()
        {
            // Each start raises the running-counter count; only the first start begins the loop
            // sound.
            JudgePlaySe();
            _getEventPointText.StartAnime();
        }

        // もっているポイントアニメ開始
        public void StartTotalEventPointAnimation()
        {
            // Starts the total counter with the same sound bookkeeping.
            JudgePlaySe();
            _totalEventPointText.StartAnime();
        }

        // 次のポイントアニメ開始
        public void StartNextEventPointAnimation()
        {
            // False when no next reward existed at setup or after the last shift.
            if (_isExistNextReward)
            {
                JudgePlaySe();
                _nextPointText.StartAnime();
            }
            else
            {
                // Called directly so the state machine still advances, and the sound count is
                // reset, when there is nothing to count.
                FinishNextPointAnimation();
            }
        }

        // ポイント報酬をずらす
        public void SetNextEventPointAnimation()
        {
            // Runs after a reward popup closes, and moves the countdown to the following
            // threshold.
            TempData.LiveResultTempData liveResultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            MasterTourPointReward.TourPointReward pointData = null;
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            // 最後の報酬を取り出す
            if (_finishNextPointAnimeCount >= liveResultTempData._getAtaponPointStepRewardCsvId.Count)
            {
                TempData.LiveResultTempData.EventData eventData = liveResultTempData._eventData;
                // After the earned rewards, the next reward above the final total is shown, the
                // one still unreached.
                pointData = masterDataManager.masterTourPointReward.GetNextPointReward((int)eventData.eventPoint, false, 0);
            }
            // 既に取得済みの報酬を取り出す
            else
            {
                // Otherwise the next earned reward is taken by its ID from the list.
                pointData = masterDataManager.masterTourPointReward.Get((int)liveResultTempData._getAtaponPointStepRewardCsvId[_finishNextPointAnimeCount]);
            }

            if (pointData != null)
            {
                // Example: _preNeedPoint 700, _overEventPoint 200 and needPoint 1200 give a start
                // of 500 and a finish of 300.
                int startPoint = (int)pointData.needPoint - _preNeedPoint;
                int finishPoint = startPoint - _overEventPoint;
                // Example: needPoint 800 instead gives a start of 100 and a finish of -100, so 100
                // carries over and the display stops at 0.
                if (finishPoint <= 0)
                {
                    _overEventPoint = -1 * finishPoint;
                    finishPoint = 0;
                }
                // Leaves _preNeedPoint equal to this reward's needPoint.
                _preNeedPoint += startPoint;
                
                SetRewardInfo((ushort)pointData.rewardType, (int)pointData.rewardValue, (int)pointData.rewardId, eRewardStatus.EventPoint);
                // Overwrites the counter's range; the caller then restarts it.
                _nextPointText.startValue = startPoint;
                _nextPointText.finishValue = finishPoint;
            }
            else
            {
                // No further reward: the countdown text is replaced by the no-reward string, and
                // StartNextEventPointAnimation will skip the counter.
                _isExistNextReward = false;
                MELVEFEN.Main.FlText nextPointText = _resultAnimePlayer.GetText(TXT_NEXT_POINT);
                nextPointText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                SetRewardInfo(0, 0, 0, eRewardStatus.EventPoint);
            }
        }

        // 次ポイントがスタートしていいよのフラグ
        private void SetNextPointStartFlag()
        {
            // イベントポイントのアニメーションじゃないなら無視
            if(animeState != eAnimeState.EventPoint)
            {
                // Ignores the label unless the event counters are in progress.
                return;
            }

            // The label has arrived; ChangeState now runs once both counters have also finished.
            _isEnablePlayNextPoint = true;
            // もし２つのアニメが終わっているならスタート
            if (_eventPointAnimeFinishCount >= EVENT_ANIME_NUMBER)
            {
                // Covers the case where both counters finished before the label was reached.
                ChangeState();
            }
        }

        // ポイントテキストアニメ終了
        private void FinishGetTextAnimation()
        {
            // Runs before the state check, so the sound count falls even for late finishes.
            JudgeStopSe();
            // イベントポイントアニメーションじゃないなら無視
            if (animeState != eAnimeState.EventPoint)
            {
                return;
            }

            // Counts the gained and total counters toward EVENT_ANIME_NUMBER.
            _eventPointAnimeFinishCount++;

            // 次のポイントのスタートフラグが立っていて２つのアニメが終わっているならスタート
            if (_isEnablePlayNextPoint && _eventPointAnimeFinishCount >= EVENT_ANIME_NUMBER)
            {
                // Covers the case where the label was reached before the counters finished.
                ChangeState();
            }
        }

        // 次ポイントアニメ終了
        private void FinishNextPointAnimation()
        {
            // Stops the loop sound outright and resets the count, whatever other counters are
            // doing.
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_countSeId);
            _nowPlayAnimeCount = 0;
            _countSeId = -1;

            // イベントポイント報酬アニメーションじゃないなら無視
            // ただしアニメが全くない場合は強制的にステートを進ませる
            if (animeState != eAnimeState.EventPointReward)
            {
                // Outside EventPointReward, for example during Skip, only the sound is stopped.
                return;
            }

            // 終了判定
            TempData.LiveResultTempData data = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            // All earned rewards shown: advance to the special track.
            if (_finishNextPointAnimeCount >= data._getAtaponPointStepRewardCsvId.Count)
            {
                ChangeState();
                return;
            }

            // 報酬ポップアップ実行
            _popupManager.OpenEventPointPopup((int)data._getAtaponPointStepRewardCsvId[_finishNextPointAnimeCount], LiveResultTourPopupManager.eRewardPopupType.EventPointReward);
            // Raised after opening, so SetNextEventPointAnimation reads the following entry when
            // the popup closes.
            _finishNextPointAnimeCount++;
        }

        // *********************************************
        // 特別ポイントアニメーション
        // ********************************************
        private MELVEFEN.Main.FlMotion _specialEventMotion;

        // 獲得特別ポイントアニメ開始
        public void StartGetSpecialEventPointAnimation()
        {
            // Starts the gained special counter with sound bookkeeping.
            JudgePlaySe();
            _getSpecialEventPointText.StartAnime();
        }

        // エリアもってるポイントアニメ開始
        public void StartAreaTotalEventPointAnimation()
        {
            // Starts the area total counter with sound bookkeeping.
            JudgePlaySe();
            _areaTotalEventPointText.StartAnime();
        }

        // もっている特別ポイントアニメ開始
        public void StartTotalSpecialEventPointAnimation()
        {
            // Starts the overall special counter with sound bookkeeping.
            JudgePlaySe();
            _totalSpecialEventPointText.StartAnime();
        }

        // 次の特別ポイントアニメ開始
        public void StartNextSpecialEventPointAnimation()
        {
            // False when no special reward existed at setup or after the last shift.
            if (_isExistSpecialNextReward)
            {
                JudgePlaySe();
                _nextSpecialPointText.StartAnime();
            }
            else
            {
                // Goes directly to the finish handler, which advances the state when nothing is
                // left to count.
                FinishNextSpecialPointAnimation();
            }
        }

        // 特別ポイント報酬をずらす
        public void SetNextSpecialEventPointAnimation()
        {
            // Runs after a special reward popup closes, and moves the countdown to the next
            // threshold.
            TempData.LiveResultTempData liveResultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            MasterTourAudienceReward.TourAudienceReward specialPointData = null;
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            // 最後の報酬を取り出す
            if (_finishNextSpecialPointAnimeCount >= liveResultTempData._getEventSpecialPointRewardCsvId.Count)
            {
                TempData.LiveResultTempData.EventData eventData = liveResultTempData._eventData;
                // Then the next unreached reward above the final overall total is used.
                specialPointData = masterDataManager.masterTourAudienceReward.GetNextAttendanceReward((int)eventData.totalSpecialPointNum, false, 0);
            }
            // 既に取得済みの報酬を取り出す
            else
            {
                // Otherwise the next earned special reward is loaded by ID.
                specialPointData = masterDataManager.masterTourAudienceReward.Get((int)liveResultTempData._getEventSpecialPointRewardCsvId[_finishNextSpecialPointAnimeCount]);
            }

            if (specialPointData != null)
            {
                // The gap between this threshold and the last one, minus the carried overshoot,
                // gives the new countdown range.
                int startPoint = (int)specialPointData.needAudience - _preNeedSpecialPoint;
                int finishPoint = startPoint - _overSpecialEventPoint;
                // Clamp at 0 and carry the excess to the next gap.
                if (finishPoint <= 0)
                {
                    _overSpecialEventPoint = -1 * finishPoint;
                    finishPoint = 0;
                }
                // Leaves _preNeedSpecialPoint equal to this threshold's needAudience.
                _preNeedSpecialPoint += startPoint;

                SetRewardInfo((ushort)specialPointData.rewardType, (int)specialPointData.rewardValue, (int)specialPointData.rewardId, eRewardStatus.SpecialPoint);
                // New range for the restart that follows.
                _nextSpecialPointText.startValue = startPoint;
                _nextSpecialPointText.finishValue = finishPoint;
            }
            else
            {
                // No reward left: show the no-reward string and clear the icon through
                // SetRewardInfo.
                _isExistSpecialNextReward = false;
                MELVEFEN.Main.FlText nextSpecialPointText = _resultAnimePlayer.GetText(TXT_NEXT_SPECIAL_POINT);
                nextSpecialPointText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                SetRewardInfo(0, 0, 0, eRewardStatus.SpecialPoint);
            }
        }

        // 次特別ポイントがスタートしていいよのフラグ
        private void SetNextSpecialPointStartFlag()
        {
            // 特別ポイントのアニメーションじゃないなら無視
            if (animeState != eAnimeState.SpecialPoint)
            {
                // Acts only during the special counters.
                return;
            }

            // The label has arrived; all three counters must also finish.
            _isEnablePlayNextSpecialPoint = true;
            // もし３つのアニメが終わっているならスタート
            if (_specialPointAnimeFinishCount >= SPECIAL_EVENT_ANIME_NUMBER)
            {
                // Covers the case where all three counters finished before the label.
                ChangeState();
            }
        }

        // 特別ポイントテキストアニメ終了
        private void FinishSpecialPointTextAnimation()
        {
            // Lowers the sound count even when the state no longer matches.
            JudgeStopSe();
            // 特別ポイントアニメーションじゃないなら無視
            if (animeState != eAnimeState.SpecialPoint)
            {
                return;
            }

            // Counts the three special counters toward SPECIAL_EVENT_ANIME_NUMBER.
            _specialPointAnimeFinishCount++;

            // 次の特別ポイントのスタートフラグが立っていて３つのアニメが終わっているならスタート
            if (_isEnablePlayNextSpecialPoint && _specialPointAnimeFinishCount >= SPECIAL_EVENT_ANIME_NUMBER)
            {
                // Covers the case where the label arrived first.
                ChangeState();
            }
        }

        // 次特別ポイントアニメ終了
        private void FinishNextSpecialPointAnimation()
        {
            // Stops the loop sound and resets the count.
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_countSeId);
            _nowPlayAnimeCount = 0;
            _countSeId = -1;

            // 特別ポイント報酬アニメーションじゃないなら無視
            // ただしアニメが全くない場合は強制的にステートを進ませる
            if (animeState != eAnimeState.SpecialPointReward)
            {
                // Outside SpecialPointReward only the sound is stopped.
                return;
            }

            // 終了判定
            TempData.LiveResultTempData data = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            // All earned special rewards shown: move on to the area-open step.
            if (_finishNextSpecialPointAnimeCount >= data._getEventSpecialPointRewardCsvId.Count)
            {
                // May open the area popup, or cascade to Finish.
                ChangeState();
                return;
            }

            // 報酬ポップアップ実行
            _popupManager.OpenEventPointPopup((int)data._getEventSpecialPointRewardCsvId[_finishNextSpecialPointAnimeCount], LiveResultTourPopupManager.eRewardPopupType.SpecialPointReward);
            // Raised after opening so the popup close reads the next entry.
            _finishNextSpecialPointAnimeCount++;
        }

        // スキップ時のコール
        public void Skip()
        {
            // Sound and count are reset first, on every call including the recursive ones below.
            _nowPlayAnimeCount = 0;
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_countSeId);
            _countSeId = -1;

            // Each case jumps to the next stopping point; the recursive calls keep going until a
            // case needs a popup or the countdown is running.
            switch(animeState)
            {
                // もう終わってる
                case eAnimeState.Finish:
                    break;

                // ポイントアニメーション
                case eAnimeState.Wait:
                // Wait is handled like EventPoint, so skipping before the start still lands in
                // EventPointReward.
                case eAnimeState.EventPoint:
                    // The state is changed before the counters are finished, so their callbacks
                    // fail the EventPoint check and do not call ChangeState.
                    animeState = eAnimeState.EventPointReward;
                    _getEventPointText.FinishAnime();
                    _totalEventPointText.FinishAnime();
                    // Shows the character at full opacity, without the colour sync.
                    _charaStand.gameObject.SetActive(true);
                    _charaAnimeFlag = false;
                    // Vector4.one converts to opaque white.
                    _charaStand.color = Vector4.one;
                    _resultAnimePlayer.SetMotion(MOT_EVENT_POINT);
                    // Plays the end label so the event group shows its settled frame.
                    _resultAnimePlayer.Play(ANIME_NAME_EVENT_POINT_END);
                    // Recurses into the EventPointReward case to deal with the countdown.
                    Skip();
                    break;

                case eAnimeState.EventPointReward:
                    if (_isExistNextReward)
                    {
                        // Finishes the countdown in place, in EventPointReward.
                        _nextPointText.FinishAnime();
                    }
                    else
                    {
                        // With no reward to count, skips on to the special track.
                        animeState = eAnimeState.SpecialPoint;
                        if(_nextPointText != null)
                            _nextPointText.FinishAnime();
                        Skip();
                    }
                    break;

                // 特別ポイントアニメーション
                case eAnimeState.SpecialPoint:
                    // The state is set first, so the special counters' callbacks fail their
                    // SpecialPoint check.
                    animeState = eAnimeState.SpecialPointReward;
                    _getSpecialEventPointText.FinishAnime();
                    _areaTotalEventPointText.FinishAnime();
                    _totalSpecialEventPointText.FinishAnime();
                    _resultAnimePlayer.SetMotion(MOT_SPECIAL_POINT);
                    // Plays the special group's end label.
                    _resultAnimePlayer.Play(ANIME_NAME_SPECIAL_EVENT_POINT_END);
                    // Recurses into SpecialPointReward.
                    Skip();
                    break;

                case eAnimeState.SpecialPointReward:
                    if (_isExistSpecialNextReward)
                    {
                        // Finishes the special countdown in place.
                        _nextSpecialPointText.FinishAnime();
                    }
                    else
                    {
                        // No special reward: move on to the area step and recurse.
                        animeState = eAnimeState.AreaReleaseReward;
                        if (_nextSpecialPointText != null)
                            _nextSpecialPointText.FinishAnime();
                        Skip();
                    }
                    break;
                
                case eAnimeState.AreaReleaseReward:
                    // エリア開放の状態を見る
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._tourAreaOpenIdList.Count > 0)
                    {
                        // Shows the area popup; its close advances the state through
                        // FinishPopupClose.
                        _popupManager.OpenAreaOpenPopup();
                    }
                    else
                    {
                        // Sets Finish directly, without calling _callbackFinishAnimation.
                        animeState = eAnimeState.Finish;
                    }
                    break;
            }
        }

        // アウトアニメになった時のコール
        public void PlayOutAnimation()
        {
            // Turns the colour sync back on so the character follows the plane during the out
            // motion.
            _charaAnimeFlag = true;
            // Plays the out label on each group in turn, switching the player's motion before each
            // Play.
            _resultAnimePlayer.SetMotion(MOT_EVENT_POINT);
            _resultAnimePlayer.Play(ANIME_NAME_OUT, null);
            _resultAnimePlayer.SetMotion(MOT_SPECIAL_POINT);
            _resultAnimePlayer.Play(ANIME_NAME_OUT, null);
        }

        // 次報酬内容セット
        private void SetRewardInfo(int rewardType, int rewardValue, int rewardId, eRewardStatus resultStatus)
        {
            // Writes the description into the event or the special reward text, and sets the
            // matching icon.
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            MELVEFEN.Main.FlText text = _rewardText;
            // Any status other than SpecialPoint, including None, writes to the event reward text.
            if(resultStatus == eRewardStatus.SpecialPoint)
            {
                text = _specialRewardText;
            }

            // 報酬の種類ごとに表示
            switch ((GameDefine.eRewardType)rewardType)
            {
                case GameDefine.eRewardType.Card:
                    // Card rewards are named by the card looked up from rewardId.
                    MasterCardData.CardData card = masterDataManager.masterCardData.dictionary[rewardId];
                    string string_sheet_event_atapon_062 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_CARD);
                    text.SetText(string.Format(string_sheet_event_atapon_062, card.GetNameWithTitleSeparate()));
                    break;
                // Both jewel types use the same string and show rewardValue.
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    string string_sheet_event_atapon_063 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_JEWEL);
                    text.SetText(string.Format(string_sheet_event_atapon_063, rewardValue));
                    break;
                // Money reward shows the amount in rewardValue.
                case GameDefine.eRewardType.Money:
                    string string_sheet_event_atapon_064 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_MONEY);
                    text.SetText(string.Format(string_sheet_event_atapon_064, rewardValue));
                    break;
                // Friend point reward shows the amount in rewardValue.
                case GameDefine.eRewardType.FriendPoint:
                    string string_sheet_event_atapon_065 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_FRIEND_POINT);
                    text.SetText(string.Format(string_sheet_event_atapon_065, rewardValue));
                    break;
                // The room item name comes from the room-item extension master by rewardId.
                case GameDefine.eRewardType.RoomItem:
                    string string_sheet_event_atapon_111 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ROOM_ITEM);
                    text.SetText(string.Format(string_sheet_event_atapon_111, masterDataManager.masterRoomItemExtension.GetSubLiveItemName(rewardId)));
                    break;
                case GameDefine.eRewardType.Item:
                    // The item string is formatted with the name, the amount and extra text from
                    // the item master.
                    MasterItemData.ItemData item = masterDataManager.masterItemData.dictionary[rewardId];
                    string string_sheet_event_atapon_069 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ITEM);
                    string addtext = masterDataManager.masterItemData.GetAddTextData((int)item.id);
                    text.SetText(string.Format(string_sheet_event_atapon_069, item.name, rewardValue, addtext));
                    break;
                case GameDefine.eRewardType.LiveData:
                    // Live rewards are shown by song name: first the live, then its music data.
                    MasterLiveData.LiveData liveData = masterDataManager.masterLiveData.dictionary[rewardId];
                    MasterMusicData.MusicData musicData = masterDataManager.masterMusicData.dictionary[(int)liveData.musicDataId];
                    string string_sheet_event_atapon_115 = masterDataManager.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_LIVE);
                    text.SetText(string.Format(string_sheet_event_atapon_115, musicData.GetMusicNameAdaptLineFeed()));
                    break;
                // Unlisted types show a fixed string from the EventTour category and hide the
                // icon.
                default:
                    if (resultStatus == eRewardStatus.EventPoint)
                    {
                        text.SetText(masterDataManager.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NOT_EXIST_NEXT_POINT_REWARD_TITLE));
                        _resultAnimePlayer.SetTextureVisible(DUMMY_EVENT_POINT_ICON, false);
                    }
                    else
                    {
                        text.SetText(masterDataManager.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_NOT_EXIST_NEXT_SPECIAL_REWARD_TITLE));
                        _resultAnimePlayer.SetTextureVisible(DUMMY_SPECIAL_POINT_ICON, false);
                    }
                    // Returns early, so no icon texture is looked up for these types.
                    return;
            }

            // 報酬アイコンテクスチャロード
            string stamp_path = StageUtil.GetRewardIconTexturePath(rewardType, rewardId);

            // Loads the reward icon by path from the download manager into the event or the
            // special icon plane, keeping the plane's size.
            if (resultStatus == eRewardStatus.EventPoint)
            {
                _resultAnimePlayer.SetTextureWithNotResize(DUMMY_EVENT_POINT_ICON, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(stamp_path), false);
            }
            else
            {
                _resultAnimePlayer.SetTextureWithNotResize(DUMMY_SPECIAL_POINT_ICON, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(stamp_path), false);
            }
        }

        // SE強制停止
        public void ForceStopSe()
        {
            // Used from outside to stop the count sound and reset the running-counter count.
            _nowPlayAnimeCount = 0;
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_countSeId);
            _countSeId = -1;
        }

        // アニメーショなどを行う時に呼び出し 音が切れるのを防ぐ
        private void JudgePlaySe()
        {
            // Example: three counters starting together raise the count to 3, but only the first
            // starts the loop.
            _nowPlayAnimeCount++;
            if(_nowPlayAnimeCount == 1)
            {
                // The returned ID is kept so a later StopSe can stop this loop.
                _countSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
            }
        }

        // アニメーショなどが終わった時に呼び出し 音を切る
        private void JudgeStopSe()
        {
            // The sound stops when the last running counter ends; clamping keeps extra calls from
            // pushing the count below 0.
            _nowPlayAnimeCount--;
            if(_nowPlayAnimeCount <= 0)
            {
                _nowPlayAnimeCount = 0;
                SingletonMonoBehaviour<AudioManager>.instance.StopSe(_countSeId);
                _countSeId = -1;
            }
        }
    }
}
