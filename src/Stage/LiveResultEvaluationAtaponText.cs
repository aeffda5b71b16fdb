/*
 * Drives the event-point counters on a live result screen for three event layouts (Atapon, Party,
 * Medley), chosen by the value given to animeType. SetTextObject reads the pre-filled event data
 * from TempData and attaches a LiveResultTextAnime to each score text node of the shared
 * MelvefenPlayer. It also derives a "till next reward" countdown and reward label from the
 * matching point-reward master table. The caller then starts counters one by one: each start
 * passes through JudgePlaySe and each gain or total finish through FinishGetTextAnimation, which
 * share _nowPlayAnimeCount so one looping count-up sound covers all running counters. The get-text
 * callback fires once after ANIME_NUMBER finishes, while the countdown reports through its own
 * callback and is re-armed tier by tier with SetNextEventPointAnimation; the required call order
 * is animeType, Init, SetTextObject, the two callback setters, then the start methods.
 */
using System;
using UnityEngine;

namespace Stage
{
    public class LiveResultEvaluationAtaponText : MonoBehaviour
    {
        /// <summary>
        /// Paths of the numeric text nodes inside the main motion player; SetTextObject resolves
        /// each with GetText and adds a LiveResultTextAnime component to the node's GameObject.
        /// </summary>
        private const string TXT_GET_EVEMT_ITEM = "OBJ_txt_Score_gainableOtomemory_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";
        private const string TXT_TOTAL_EVEMT_ITEM = "OBJ_txt_Score_totalOtomemory_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";
        private const string TXT_GET_EVEMT_POINT = "OBJ_txt_Score_gainableEventPt_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";
        private const string TXT_GET_ENCORE_POINT = "OBJ_txt_Score_encoreBonusPt_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";
        private const string TXT_TOTAL_EVEMT_POINT = "OBJ_txt_Score_totalEventPt_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";
        private const string TXT_NEXT_POINT = "OBJ_txt_Score_tillNextReward_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum_00";

        /// <summary>
        /// Text node for the next reward's name, rewritten by the SetReward*Info methods each time
        /// the countdown moves to a new reward.
        /// </summary>
        private const string TXT_REWARD_NAME = "OBJ_txt_reward_00/MOT_dum_txt_reward_00/TXT_txt_reward";

        /// <summary>
        /// Motion paths that SetTextTitle selects before playing the "text" label;
        /// MOTION_GET_EVENT_ITEM also serves as the probe that decides whether any titles are set.
        /// </summary>
        private const string MOTION_GET_EVENT_ITEM = "OBJ_txt_gainableOtomemory_00/MOT_txt_gainableOtomemory_00";
        private const string MOTION_HAVING_EVENT_ITEM = "OBJ_txt_totalOtomemory_00/MOT_txt_totalOtomemory_00";
        private const string MOTION_GET_EVENT_POINT = "OBJ_txt_gainableEventPt_00/MOT_txt_gainableEventPt_00";
        private const string MOTION_HAVING_EVENT_POINT = "OBJ_txt_totalEventPt_00/MOT_txt_totalEventPt_00";
        private const string MOTION_NEXT_REWARD = "OBJ_txt_tillNextReward_00/MOT_txt_tillNextReward_00";

        /// <summary>
        /// Title text nodes, each paired with the motion path of the same row above and with one
        /// INDEX_STR_*_TITLE string index.
        /// </summary>
        private const string TXT_GET_EVEMT_ITEM_TITLE = "OBJ_txt_gainableOtomemory_00/MOT_txt_gainableOtomemory_00/TXT_txt01";
        private const string TXT_HAVING_EVEMT_ITEM_TITLE = "OBJ_txt_totalOtomemory_00/MOT_txt_totalOtomemory_00/TXT_txt02";
        private const string TXT_GET_EVEMT_POINT_TITLE = "OBJ_txt_gainableEventPt_00/MOT_txt_gainableEventPt_00/TXT_txt03";
        private const string TXT_HAVING_EVEMT_POINT_TITLE = "OBJ_txt_totalEventPt_00/MOT_txt_totalEventPt_00/TXT_txt04";
        private const string TXT_NEXT_REWARD_TITLE = "OBJ_txt_tillNextReward_00/MOT_txt_tillNextReward_00/TXT_txt05";

        /// <summary>
        /// Label names passed to the motion player; only the "text" label is played here.
        /// </summary>
        private const string ANIME_NAME_IMAGE = "image";
        private const string ANIME_NAME_TEXT = "text";

        /// <summary>
        /// Icon plane that receives the reward texture, or is hidden when there is no next reward.
        /// </summary>
        private const string DUMMY_ICON = "OBJ_txt_reward_00/MOT_dum_txt_reward_00/PLN_dum_dummyIcon_01";

        /// <summary>
        /// Number of FinishGetTextAnimation calls needed before the get-text callback fires.
        /// Example: the Atapon layout wires four counters (gained item, total item, gained point,
        /// total point) to that method, so all four must finish.
        /// </summary>
        private const int ANIME_NUMBER = 4;
        /// <summary>
        /// Fade time handed to the looping count-up sound when it starts.
        /// </summary>
        private float SE_FADE_TIME = 0.3f;

        /// <summary>
        /// Indices into the EventAtapon category of the string master; the format strings found
        /// there receive reward names or amounts in the SetReward*Info methods.
        /// </summary>
        private const int INDEX_STR_CARD = 48;
        private const int INDEX_STR_ITEM = 50;
        private const int INDEX_STR_MONEY = 52;
        private const int INDEX_STR_JEWEL = 54;
        private const int INDEX_STR_FRIEND_POINT = 56;
        private const int INDEX_STR_ROOM_ITEM = 65;
        private const int INDEX_STR_LIVE = 76;

        /// <summary>
        /// String indices for the five title texts written by SetTextTitle.
        /// </summary>
        private const int INDEX_STR_GET_EVENT_ITEM_TITLE = 82;
        private const int INDEX_STR_HAVING_EVENT_ITEM_TITLE = 83;
        private const int INDEX_STR_GET_EVENT_POINT_TITLE = 84;
        private const int INDEX_STR_HAVING_EVENT_POINT_TITLE = 85;
        private const int INDEX_STR_NEXT_REWARD_TITLE = 86;

        /// <summary>
        /// The first index fills the countdown node when no further reward exists; the _TITLE index
        /// replaces the reward name in the same case.
        /// </summary>
        private const int INDEX_STR_NOT_EXIST_NEXT_REWARD = 43;
        private const int INDEX_STR_NOT_EXIST_NEXT_REWARD_TITLE = 69;

        /// <summary>
        /// Chooses which layout SetTextObject builds and which reward table
        /// SetNextEventPointAnimation reads, so it has to be set before either is called.
        /// </summary>
        private LiveResultEvaluationMain.eAnimeType _animeType;

        /// <summary>
        /// The first callback fires once, after ANIME_NUMBER gain/total finishes; the second fires
        /// whenever the countdown ends, unless ForceFinishAnimation has raised
        /// _isForceFinishNextPoint.
        /// </summary>
        private Action _callbackGetTextFinishAnimation;
        private Action _callbackNextPointFinishAnimation;

        /// <summary>
        /// Handle of the looping count-up sound, kept so JudgeStopSe, FinishNextPointAnimation and
        /// ForceFinishAnimation can stop the same sound.
        /// </summary>
        private int _countSeId;

        public LiveResultEvaluationMain.eAnimeType animeType
        {
            set
            {
                this._animeType = value;
            }
        }

        /// <summary>
        /// Absolute point threshold of the reward currently counted down;
        /// SetNextEventPointAnimation subtracts it from the next reward's threshold to size the
        /// next step.
        /// </summary>
        private int _preNeedPoint;      //次アップまで用

        /// <summary>
        /// Finished gain/total counters so far, compared with ANIME_NUMBER.
        /// </summary>
        private int _evaluationAnimeFinishCount;
        /// <summary>
        /// Counters currently running; a rise from 0 to 1 starts the sound and a fall to 0 stops
        /// it.
        /// </summary>
        private int _nowPlayAnimeCount;

        /// <summary>
        /// Latch that keeps the get-text callback to a single call between Init calls.
        /// </summary>
        private bool _isCalledGetTextFinishCallback;
        /// <summary>
        /// Raised by ForceFinishAnimation so a finish reached during the forced stop skips the
        /// next-point callback; StartNextEventPointAnimation lowers it again.
        /// </summary>
        private bool _isForceFinishNextPoint;
        /// <summary>
        /// Cleared once the reward table has no further reward; from then on the countdown node
        /// shows fixed text and StartNextEventPointAnimation finishes at once.
        /// </summary>
        private bool _isExistNextReward = true;

        /// <summary>
        /// Counters created by SetTextObject. In the Party and Medley layouts _getEventItemText
        /// animates the gained event point, and in Medley _totalEventItemText animates the encore
        /// bonus; the start methods of the first three fields treat a null counter as an immediate
        /// finish.
        /// </summary>
        private LiveResultTextAnime _getEventItemText;
        private LiveResultTextAnime _totalEventItemText;
        private LiveResultTextAnime _getEventPointText;
        private LiveResultTextAnime _totalEventPointText;
        private LiveResultTextAnime _nextPointText;

        /// <summary>
        /// Reward name node, resolved from TXT_REWARD_NAME after the countdown is set up.
        /// </summary>
        private MELVEFEN.Main.FlText _rewardText;

        /// <summary>
        /// Motion player that owns every text node, motion and the reward icon used here.
        /// </summary>
        private MelvefenPlayer _mainMotionPlayer;

        /// <summary>
        /// Points gained beyond the threshold of the reward just reached, carried into the next
        /// step. Example: 100 still needed and 300 gained leaves 200 here.
        /// </summary>
        private int _overEventPoint;

        /// <summary>
        /// Must run before SetTextObject: a later call would set _isExistNextReward back to true
        /// after SetTextObject cleared it.
        /// </summary>
        public void Init()
        {
            this._nowPlayAnimeCount = 0;
            this._evaluationAnimeFinishCount = 0;
            this._preNeedPoint = 0;
            this._isCalledGetTextFinishCallback = false;
            this._isForceFinishNextPoint = false;
            this._isExistNextReward = true;
        }

        /// <summary>
        /// Keeps the player, then builds the layout selected by _animeType; an _animeType matching
        /// none of the three branches only stores the player.
        /// </summary>
        public void SetTextObject(MelvefenPlayer mainMotionPlayer)
        {
            this._mainMotionPlayer = mainMotionPlayer;

            if (this._animeType == LiveResultEvaluationMain.eAnimeType.Atapon)
            {
                // Titles are written only when the gained-item motion exists in the player; an
                // exception from any SetTextTitle call is caught here, so titles after the failing
                // one stay unwritten while the counters below are still built.
                if (this._mainMotionPlayer.IsExistLabel(ANIME_NAME_TEXT, MOTION_GET_EVENT_ITEM))
                {
                    try
                    {
                        this.SetTextTitle(TXT_GET_EVEMT_ITEM_TITLE, INDEX_STR_GET_EVENT_ITEM_TITLE, MOTION_GET_EVENT_ITEM);
                        this.SetTextTitle(TXT_HAVING_EVEMT_ITEM_TITLE, INDEX_STR_HAVING_EVENT_ITEM_TITLE, MOTION_HAVING_EVENT_ITEM);
                        this.SetTextTitle(TXT_GET_EVEMT_POINT_TITLE, INDEX_STR_GET_EVENT_POINT_TITLE, MOTION_GET_EVENT_POINT);
                        this.SetTextTitle(TXT_HAVING_EVEMT_POINT_TITLE, INDEX_STR_HAVING_EVENT_POINT_TITLE, MOTION_HAVING_EVENT_POINT);
                        this.SetTextTitle(TXT_NEXT_REWARD_TITLE, INDEX_STR_NEXT_REWARD_TITLE, MOTION_NEXT_REWARD);
                    }
                    catch { }
                }

                // The event data holds totals after the live (eventItemNum, eventPoint) and the
                // amounts that live added (addEventItemNum, addEventPoint). Each total counter
                // starts at total minus added, e.g. eventPoint 1200 with addEventPoint 300 counts
                // 900 up to 1200.
                var eventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
                var flText = mainMotionPlayer.GetText(TXT_GET_EVEMT_ITEM);
                this._getEventItemText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._getEventItemText, LiveResultTextAnime.eColorType.Black, 0, (int)eventData.addEventItemNum, flText, this.FinishGetTextAnimation);

                flText = mainMotionPlayer.GetText(TXT_TOTAL_EVEMT_ITEM);
                this._totalEventItemText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._totalEventItemText, LiveResultTextAnime.eColorType.Black, (int)eventData.eventItemNum - (int)eventData.addEventItemNum, (int)eventData.eventItemNum, flText, this.FinishGetTextAnimation);

                flText = mainMotionPlayer.GetText(TXT_GET_EVEMT_POINT);
                this._getEventPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._getEventPointText, LiveResultTextAnime.eColorType.Black, 0, (int)eventData.addEventPoint, flText, this.FinishGetTextAnimation);

                flText = mainMotionPlayer.GetText(TXT_TOTAL_EVEMT_POINT);
                this._totalEventPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._totalEventPointText, LiveResultTextAnime.eColorType.Black, (int)eventData.eventPoint - (int)eventData.addEventPoint, (int)eventData.eventPoint, flText, this.FinishGetTextAnimation);

                // The next reward is looked up from the points held before the live, so the
                // countdown starts from the state the player had entering the result.
                var reward = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.GetNextPointReward((int)eventData.eventPoint - (int)eventData.addEventPoint, true);
                if (reward == null)
                {
                    this._isExistNextReward = false;

                    flText = mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    flText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                }
                else
                {
                    // needGoalPoint is the gap between the pre-live total and the reward, and
                    // finishValue is what remains after the gain. Example: needPoint 1000,
                    // pre-live 900, added 300 gives needGoalPoint 100 and finishValue -200, so
                    // _overEventPoint becomes 200 and the counter stops at 0.
                    int needGoalPoint = reward.needPoint - ((int)eventData.eventPoint - (int)eventData.addEventPoint);
                    int finishValue = needGoalPoint - (int)eventData.addEventPoint;
                    if (finishValue <= 0)
                    {
                        this._overEventPoint = -1 * finishValue;
                        finishValue = 0;
                    }

                    flText = mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    // The countdown reports to FinishNextPointAnimation instead of the get-text
                    // count, and it is switched to normalReduce because its start value is not
                    // below its finish value.
                    this._nextPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                    this.InitializeText(this._nextPointText, LiveResultTextAnime.eColorType.Black, needGoalPoint, finishValue, flText, this.FinishNextPointAnimation);
                    this._nextPointText.animeType = LiveResultTextAnime.eAnimeType.normalReduce;

                    // The absolute threshold is kept so the next tier's step can be derived from
                    // it.
                    this._preNeedPoint = reward.needPoint;
                }

                // Resolved after both branches; with a null reward SetRewardInfo shows the
                // no-reward title and hides the icon.
                this._rewardText = this._mainMotionPlayer.GetText(TXT_REWARD_NAME);
                this.SetRewardInfo(reward);
            }
            else if (this._animeType == LiveResultEvaluationMain.eAnimeType.Party)
            {
                // Party layout: gained and total event points plus the countdown, without titles;
                // the gained points go into _getEventItemText.
                var eventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
                var flText = mainMotionPlayer.GetText(TXT_GET_EVEMT_POINT);
                this._getEventItemText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._getEventItemText, LiveResultTextAnime.eColorType.Black, 0, (int)eventData.addEventPoint, flText, this.FinishGetTextAnimation);

                flText = mainMotionPlayer.GetText(TXT_TOTAL_EVEMT_POINT);
                this._totalEventPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._totalEventPointText, LiveResultTextAnime.eColorType.Black, (int)eventData.eventPoint - (int)eventData.addEventPoint, (int)eventData.eventPoint, flText, this.FinishGetTextAnimation);

                // Same countdown derivation as Atapon, against the Party reward table.
                var reward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.GetNextPointReward((int)eventData.eventPoint - (int)eventData.addEventPoint, true);
                if (reward == null)
                {
                    this._isExistNextReward = false;

                    flText = mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    flText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                }
                else
                {
                    int needGoalPoint = reward.needPoint - ((int)eventData.eventPoint - (int)eventData.addEventPoint);
                    int finishValue = needGoalPoint - (int)eventData.addEventPoint;
                    if (finishValue <= 0)
                    {
                        this._overEventPoint = -1 * finishValue;
                        finishValue = 0;
                    }

                    flText = mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    this._nextPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                    this.InitializeText(this._nextPointText, LiveResultTextAnime.eColorType.Black, needGoalPoint, finishValue, flText, this.FinishNextPointAnimation);
                    this._nextPointText.animeType = LiveResultTextAnime.eAnimeType.normalReduce;

                    this._preNeedPoint = reward.needPoint;
                }

                this._rewardText = this._mainMotionPlayer.GetText(TXT_REWARD_NAME);
                this.SetRewardPartyInfo(reward);
            }
            else if (this._animeType == LiveResultEvaluationMain.eAnimeType.Medley)
            {
                // Medley layout: the gained counter uses addEventPointIsLive and the encore
                // counter addEventPointIsEncore, while the total counter and the countdown use
                // addEventPoint.
                var eventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
                var flText = mainMotionPlayer.GetText(TXT_GET_EVEMT_POINT);
                this._getEventItemText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._getEventItemText, LiveResultTextAnime.eColorType.Black, 0, (int)eventData.addEventPointIsLive, flText, this.FinishGetTextAnimation);

                flText = mainMotionPlayer.GetText(TXT_GET_ENCORE_POINT);
                // The encore node is optional in this layout; without it _totalEventItemText is
                // not assigned here and StartTotalEventItemAnimation treats it as finished.
                if(flText != null)
                {
                    this._totalEventItemText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                    if (this._totalEventItemText != null)
                    {
                        this.InitializeText(this._totalEventItemText, LiveResultTextAnime.eColorType.Black, 0, (int)eventData.addEventPointIsEncore, flText, this.FinishGetTextAnimation);
                    }
                }

                flText = mainMotionPlayer.GetText(TXT_TOTAL_EVEMT_POINT);
                this._totalEventPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                this.InitializeText(this._totalEventPointText, LiveResultTextAnime.eColorType.Black, (int)eventData.eventPoint - (int)eventData.addEventPoint, (int)eventData.eventPoint, flText, this.FinishGetTextAnimation);

                // Same countdown derivation as Atapon, against the Medley reward table.
                var reward = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.GetNextPointReward((int)eventData.eventPoint - (int)eventData.addEventPoint, true);
                if (reward == null)
                {
                    this._isExistNextReward = false;

                    flText = mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    flText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                }
                else
                {
                    int needGoalPoint = reward.needPoint - ((int)eventData.eventPoint - (int)eventData.addEventPoint);
                    int finishValue = needGoalPoint - (int)eventData.addEventPoint;
                    if (finishValue <= 0)
                    {
                        this._overEventPoint = -1 * finishValue;
                        finishValue = 0;
                    }

                    flText = mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    this._nextPointText = flText.GameObject.AddComponent<LiveResultTextAnime>();
                    this.InitializeText(this._nextPointText, LiveResultTextAnime.eColorType.Black, needGoalPoint, finishValue, flText, this.FinishNextPointAnimation);
                    this._nextPointText.animeType = LiveResultTextAnime.eAnimeType.normalReduce;

                    this._preNeedPoint = reward.needPoint;
                }

                this._rewardText = this._mainMotionPlayer.GetText(TXT_REWARD_NAME);
                this.SetRewardMedleyInfo(reward);
            }
        }

        /// <summary>
        /// Writes the title string, then selects the matching motion, plays its "text" label and
        /// sets the reset mode to None on the shared player.
        /// </summary>
        private void SetTextTitle(string textObjName, int textIndex, string motionName)
        {
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            var text = this._mainMotionPlayer.GetText(textObjName);
            text.SetText(masterString.GetText(MasterString.eCategory.EventAtapon, textIndex));

            this._mainMotionPlayer.SetMotion(motionName);
            this._mainMotionPlayer.Play(ANIME_NAME_TEXT);
            this._mainMotionPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
        }

        public void SetGetTextCallback(Action callback)
        {
            this._callbackGetTextFinishAnimation = callback;
        }

        public void SetNextPointCallback(Action callback)
        {
            this._callbackNextPointFinishAnimation = callback;
        }

        /// <summary>
        /// A missing counter still counts: the running count is raised and FinishGetTextAnimation
        /// is called, so the finish total can reach ANIME_NUMBER and JudgeStopSe's decrement
        /// cancels this increment.
        /// </summary>
        public void StartGetEventItemAnimation()
        {
            if (this._getEventItemText == null)
            {
                this._nowPlayAnimeCount++;
                this.FinishGetTextAnimation();
                return;
            }

            this.JudgePlaySe();
            this._getEventItemText.StartAnime();
        }

        public void StartTotalEventItemAnimation()
        {
            if (this._totalEventItemText == null)
            {
                this._nowPlayAnimeCount++;
                this.FinishGetTextAnimation();
                return;
            }

            this.JudgePlaySe();
            this._totalEventItemText.StartAnime();
        }

        public void StartGetEventPointAnimation()
        {
            if (this._getEventPointText == null)
            {
                this._nowPlayAnimeCount++;
                this.FinishGetTextAnimation();
                return;
            }

            this.JudgePlaySe();
            this._getEventPointText.StartAnime();
        }

        /// <summary>
        /// No null fallback here: each of the three layouts creates the total-point counter.
        /// </summary>
        public void StartTotalEventPointAnimation()
        {
            this.JudgePlaySe();
            this._totalEventPointText.StartAnime();
        }

        /// <summary>
        /// Without a next reward the countdown is not started, and FinishNextPointAnimation runs at
        /// once so the caller still gets its callback.
        /// </summary>
        public void StartNextEventPointAnimation()
        {
            if (_isExistNextReward)
            {
                this.JudgePlaySe();
                // Cleared so a countdown started after a forced finish reports normally.
                this._isForceFinishNextPoint = false;
                this._nextPointText.StartAnime();
            }
            else
            {
                this.FinishNextPointAnimation();
            }
        }

        /// <summary>
        /// Re-arms the countdown for rewardId once the current reward is reached. The step is the
        /// new threshold minus _preNeedPoint, reduced by the carried _overEventPoint. Example:
        /// threshold 1000 to 1500 with 200 carried gives start 500 and finish 300; with 700
        /// carried, finish is -200, so 200 carries again and the counter stops at 0. An id missing
        /// from the table ends the chain.
        /// </summary>
        public void SetNextEventPointAnimation(int rewardId)
        {
            if (this._animeType == LiveResultEvaluationMain.eAnimeType.Atapon)
            {
                if (SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.dictionary.ContainsKey(rewardId))
                {
                    var reward = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.dictionary[rewardId];

                    int startValue = reward.needPoint - this._preNeedPoint;
                    int finishValue = startValue - this._overEventPoint;
                    if (finishValue <= 0)
                    {
                        this._overEventPoint = -1 * finishValue;
                        finishValue = 0;
                    }

                    // Adding the step here leaves _preNeedPoint at the new reward's needPoint.
                    this._preNeedPoint += startValue;
                    this.SetRewardInfo(reward);
                    // Only the values change; the caller must still call
                    // StartNextEventPointAnimation to play the step.
                    this._nextPointText.startValue = startValue;                //次アップまで
                    this._nextPointText.finishValue = finishValue;
                }
                else
                {
                    // Unknown id: the countdown node gets the no-reward text and the reward label
                    // is cleared, and later StartNextEventPointAnimation calls go straight to
                    // FinishNextPointAnimation.
                    this._isExistNextReward = false;
                    var flText = this._mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    flText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                    this.SetRewardInfo(null);
                }
            }
            else if (this._animeType == LiveResultEvaluationMain.eAnimeType.Party)
            {
                if (SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.dictionary.ContainsKey(rewardId))
                {
                    var reward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.dictionary[rewardId];

                    int startValue = reward.needPoint - this._preNeedPoint;

                    var tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
                    // A looping reward whose threshold the current total has already passed uses
                    // its loop value as the step. Example: loopValue 100, needPoint 2000,
                    // eventPoint 2500 gives a step of 100, and _preNeedPoint then grows by 100
                    // instead of jumping to needPoint.
                    if (reward.loopValue > 0 && reward.needPoint <= tempData._eventData.eventPoint)
                    {
                        startValue = reward.loopValue;
                    }

                    int finishValue = startValue - this._overEventPoint;
                    if (finishValue <= 0)
                    {
                        this._overEventPoint = -1 * finishValue;
                        finishValue = 0;
                    }

                    // With a loop step this moves _preNeedPoint by loopValue, so the following
                    // loop step is again measured from it.
                    this._preNeedPoint += startValue;
                    this.SetRewardPartyInfo(reward);
                    this._nextPointText.startValue = startValue;                //次アップまで
                    this._nextPointText.finishValue = finishValue;
                }
                else
                {
                    this._isExistNextReward = false;
                    var flText = this._mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    flText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                    this.SetRewardPartyInfo(null);
                }
            }
            else if (this._animeType == LiveResultEvaluationMain.eAnimeType.Medley)
            {
                if (SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.dictionary.ContainsKey(rewardId))
                {
                    var reward = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.dictionary[rewardId];

                    int startValue = reward.needPoint - this._preNeedPoint;
                    int finishValue = startValue - this._overEventPoint;
                    if (finishValue <= 0)
                    {
                        this._overEventPoint = -1 * finishValue;
                        finishValue = 0;
                    }

                    this._preNeedPoint += startValue;
                    this.SetRewardMedleyInfo(reward);
                    this._nextPointText.startValue = startValue;                //次アップまで
                    this._nextPointText.finishValue = finishValue;
                }
                else
                {
                    this._isExistNextReward = false;
                    var flText = this._mainMotionPlayer.GetText(TXT_NEXT_POINT);
                    flText.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD));
                    this.SetRewardMedleyInfo(null);
                }
            }
        }

        /// <summary>
        /// Jumps every counter that exists to its end value; null counters are skipped by the
        /// lambda.
        /// </summary>
        public void ForceFinishAnimation()
        {
            Action<LiveResultTextAnime> cancelAnime = (LiveResultTextAnime anim) =>
            {
                if (anim != null)
                {
                    anim.FinishAnime();
                }
            };

            // Raised before any finish so FinishNextPointAnimation, whether reached directly below
            // or through the countdown, returns before the next-point callback.
            this._isForceFinishNextPoint = true;
            cancelAnime(this._getEventItemText);
            cancelAnime(this._totalEventItemText);
            cancelAnime(this._getEventPointText);
            cancelAnime(this._totalEventPointText);
            if (this._isExistNextReward)
            {
                cancelAnime(this._nextPointText);
            }
            else
            {
                this.FinishNextPointAnimation();
            }

            // The running count and the sound are reset after all counters have been finished,
            // whatever their finish handlers did meanwhile.
            this._nowPlayAnimeCount = 0;
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._countSeId);
        }

        /// <summary>
        /// Sets up a counter to count normally from startValue to finishValue on a text-mesh node
        /// and shows the start text; callers may replace animeType afterwards, as the countdown
        /// does.
        /// </summary>
        private void InitializeText(LiveResultTextAnime textAnime, LiveResultTextAnime.eColorType colorType, int startValue, int finishValue, MELVEFEN.Main.FlText text, Action callback)
        {
            textAnime.Init();

            textAnime.startValue = startValue;
            textAnime.animeType = LiveResultTextAnime.eAnimeType.normal;
            textAnime.finishValue = finishValue;
            textAnime.textType = LiveResultTextAnime.eTextType.Text_Mesh;
            textAnime.SetTextMesh(text, colorType);
            textAnime.SetInitText();
            // The finish hook calls the callback given here, which ties the counter either to the
            // get-text count or to the countdown path.
            textAnime._callBackFinishAnimation = () => { callback(); };
        }

        /// <summary>
        /// Writes the Atapon reward label and icon. A null reward shows the no-reward title, hides
        /// the icon and returns. Otherwise the reward type picks a format string and its arguments;
        /// a type that matches no branch keeps the previous label but still updates the icon.
        /// </summary>
        private void SetRewardInfo(MasterAtaponPointReward.AtaponPointReward ataponReward)
        {
            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

            if (ataponReward == null)
            {
                this._rewardText.SetText(masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD_TITLE));
                this._mainMotionPlayer.SetTextureVisible(DUMMY_ICON, false);
                return;
            }

            // Card, Item and Live rewards index master dictionaries directly, so their rewardId
            // (and the live's musicDataId) must exist in those tables.
            int rewardType = (int)ataponReward.rewardType;
            if (rewardType == (int)CardDefine.eRewardType.Card)
            {
                var cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[(int)ataponReward.rewardId];
                string cardText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_CARD);
                this._rewardText.SetText(string.Format(cardText, cardData.GetNameWithTitleSeparate()));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Jewel_Paid || rewardType == (int)CardDefine.eRewardType.Jewel_Free)
            {
                var jewelText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_JEWEL);
                this._rewardText.SetText(string.Format(jewelText, ataponReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Game_Money)
            {
                var moneyText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_MONEY);
                this._rewardText.SetText(string.Format(moneyText, ataponReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Friend_Point)
            {
                var friendPointText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_FRIEND_POINT);
                this._rewardText.SetText(string.Format(friendPointText, ataponReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Room_Item)
            {
                var roomItemText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ROOM_ITEM);
                this._rewardText.SetText(string.Format(roomItemText, masterData.masterRoomItemExtension.GetSubLiveItemName((int)ataponReward.rewardId)));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Item)
            {
                var itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[(int)ataponReward.rewardId];
                var itemText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ITEM);
                string addTextData = masterData.masterItemData.GetAddTextData((int)itemData.id);
                this._rewardText.SetText(string.Format(itemText, itemData.name, ataponReward.rewardValue, addTextData));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Live)
            {
                var liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)ataponReward.rewardId];
                var musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];
                var liveText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_LIVE);
                this._rewardText.SetText(string.Format(liveText, musicData.GetMusicNameAdaptLineFeed()));
            }

            // The icon path is built from reward type and id, and the texture is fetched by that
            // name from the download manager.
            var texturePath = StageUtil.GetRewardIconTexturePath((ushort)ataponReward.rewardType, (int)ataponReward.rewardId, 0, false);
            this._mainMotionPlayer.SetTextureWithNotResize(DUMMY_ICON, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(texturePath));
        }

        /// <summary>
        /// Medley counterpart of SetRewardInfo with the same branches, null case and icon handling.
        /// </summary>
        private void SetRewardMedleyInfo(MasterMedleyPointReward.MedleyPointReward medleyReward)
        {
            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

            if (medleyReward == null)
            {
                this._rewardText.SetText(masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD_TITLE));
                this._mainMotionPlayer.SetTextureVisible(DUMMY_ICON, false);
                return;
            }

            int rewardType = medleyReward.rewardType;
            if (rewardType == (int)CardDefine.eRewardType.Card)
            {
                var cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[(int)medleyReward.rewardId];
                string cardText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_CARD);
                this._rewardText.SetText(string.Format(cardText, cardData.GetNameWithTitleSeparate()));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Jewel_Paid || rewardType == (int)CardDefine.eRewardType.Jewel_Free)
            {
                var jewelText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_JEWEL);
                this._rewardText.SetText(string.Format(jewelText, medleyReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Game_Money)
            {
                var moneyText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_MONEY);
                this._rewardText.SetText(string.Format(moneyText, medleyReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Friend_Point)
            {
                var friendPointText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_FRIEND_POINT);
                this._rewardText.SetText(string.Format(friendPointText, medleyReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Room_Item)
            {
                var roomItemText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ROOM_ITEM);
                this._rewardText.SetText(string.Format(roomItemText, masterData.masterRoomItemExtension.GetSubLiveItemName((int)medleyReward.rewardId)));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Item)
            {
                var itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[(int)medleyReward.rewardId];
                var itemText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ITEM);
                string addTextData = masterData.masterItemData.GetAddTextData((int)itemData.id);
                this._rewardText.SetText(string.Format(itemText, itemData.name, medleyReward.rewardValue, addTextData));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Live)
            {
                var liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)medleyReward.rewardId];
                var musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];
                var liveText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_LIVE);
                this._rewardText.SetText(string.Format(liveText, musicData.GetMusicNameAdaptLineFeed()));
            }

            var texturePath = StageUtil.GetRewardIconTexturePath((ushort)medleyReward.rewardType, (int)medleyReward.rewardId, 0, false);
            this._mainMotionPlayer.SetTextureWithNotResize(DUMMY_ICON, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(texturePath));
        }

        /// <summary>
        /// Party counterpart of SetRewardInfo; it passes rewardType to GetRewardIconTexturePath as
        /// int instead of ushort.
        /// </summary>
        private void SetRewardPartyInfo(MasterPartyPointReward.PartyPointReward partyReward)
        {
            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

            if (partyReward == null)
            {
                this._rewardText.SetText(masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_NOT_EXIST_NEXT_REWARD_TITLE));
                this._mainMotionPlayer.SetTextureVisible(DUMMY_ICON, false);
                return;
            }

            int rewardType = (int)partyReward.rewardType;
            if (rewardType == (int)CardDefine.eRewardType.Card)
            {
                var cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[(int)partyReward.rewardId];
                string cardText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_CARD);
                this._rewardText.SetText(string.Format(cardText, cardData.GetNameWithTitleSeparate()));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Jewel_Paid || rewardType == (int)CardDefine.eRewardType.Jewel_Free)
            {
                var jewelText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_JEWEL);
                this._rewardText.SetText(string.Format(jewelText, partyReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Game_Money)
            {
                var moneyText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_MONEY);
                this._rewardText.SetText(string.Format(moneyText, partyReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Friend_Point)
            {
                var friendPointText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_FRIEND_POINT);
                this._rewardText.SetText(string.Format(friendPointText, partyReward.rewardValue));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Room_Item)
            {
                var roomItemText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ROOM_ITEM);
                this._rewardText.SetText(string.Format(roomItemText, masterData.masterRoomItemExtension.GetSubLiveItemName((int)partyReward.rewardId)));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Item)
            {
                var itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[(int)partyReward.rewardId];
                var itemText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_ITEM);
                string addTextData = masterData.masterItemData.GetAddTextData((int)itemData.id);
                this._rewardText.SetText(string.Format(itemText, itemData.name, partyReward.rewardValue, addTextData));
            }
            else if (rewardType == (int)CardDefine.eRewardType.Live)
            {
                var liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)partyReward.rewardId];
                var musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];
                var liveText = masterData.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_LIVE);
                this._rewardText.SetText(string.Format(liveText, musicData.GetMusicNameAdaptLineFeed()));
            }

            var texturePath = StageUtil.GetRewardIconTexturePath((int)partyReward.rewardType, (int)partyReward.rewardId, 0, false);
            this._mainMotionPlayer.SetTextureWithNotResize(DUMMY_ICON, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(texturePath));
        }

        /// <summary>
        /// Lowers the running count before the latch check, so each finish balances one start even
        /// after the callback has fired. Finishes are counted until ANIME_NUMBER is reached; if no
        /// callback is registered at that point the latch stays open, and a later finish invokes
        /// the callback once one is set.
        /// </summary>
        private void FinishGetTextAnimation()
        {
            this.JudgeStopSe();

            if (this._isCalledGetTextFinishCallback)
            {
                return;
            }

            this._evaluationAnimeFinishCount++;

            if (this._evaluationAnimeFinishCount >= ANIME_NUMBER)
            {
                if (this._callbackGetTextFinishAnimation != null)
                {
                    this._isCalledGetTextFinishCallback = true;
                    this._callbackGetTextFinishAnimation();
                }
            }
        }

        /// <summary>
        /// The countdown stops the sound and zeros the running count outright instead of
        /// decrementing it like JudgeStopSe.
        /// </summary>
        private void FinishNextPointAnimation()
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._countSeId);
            this._nowPlayAnimeCount = 0;

            if (this._isForceFinishNextPoint)
            {
                return;
            }

            if (this._callbackNextPointFinishAnimation != null)
            {
                this._callbackNextPointFinishAnimation();
            }
        }

        /// <summary>
        /// Only the first running counter starts the loop, so overlapping counters share one sound.
        /// Example: three starts raise the count to 1, 2, 3 and play the sound only at 1; it stops
        /// when JudgeStopSe brings the count back to 0.
        /// </summary>
        private void JudgePlaySe()
        {
            this._nowPlayAnimeCount++;
            if (this._nowPlayAnimeCount == 1)
            {
                // カウントアップSE再生
                this._countSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, this.SE_FADE_TIME);
            }
        }

        /// <summary>
        /// Clamped at zero so finishes arriving after the count was zeroed, as after
        /// ForceFinishAnimation, do not drive it negative; StopSe is called again on each such
        /// finish.
        /// </summary>
        private void JudgeStopSe()
        {
            this._nowPlayAnimeCount--;
            if (this._nowPlayAnimeCount <= 0)
            {
                this._nowPlayAnimeCount = 0;
                SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._countSeId);
            }
        }
    }
}
