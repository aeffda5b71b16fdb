/*
 * Builds the request for the live-end API call and, once the server answers, applies the result to
 * the client's work data and to the result record that later screens read. SetParameter runs
 * first. It takes the play numbers either from the live temp data or, when a failed end call is
 * being resent, from the saved local play data, and it records which case applies in _isErrorApi.
 * Parse then handles the response. After base parsing succeeds, it clears the saved play data and
 * the error state. For a normal call it goes on to apply scores, cards, items, drops, user status,
 * fans, stories, achievements, bonuses, event data and newly opened content, in a fixed order.
 * Most state lives in the TempData, WorkDataManager and LocalData singletons, which the rest of
 * the game shares.
 */
using System;
using System.Collections.Generic;
using Cute;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    using static Cute.Toolbox;
    /// <summary>
    /// Task bound to the live-end API type. SetParameter must run before Parse for a request,
    /// because it fills Params and sets _isErrorApi, and Parse reads that flag to decide whether
    /// the response body is applied at all.
    /// </summary>
    public class LiveEndTask : BaseTask
    {
        /// <summary>
        /// Baseline subtracted from the daily entries of added_bonuses, so only the part above it
        /// becomes a bonus. For example, a daily of 1150 leaves 150, and a daily of 1000 or less
        /// leaves no daily bonus.
        /// </summary>
        const int DAILY_BONUS_DEFAULT_VALUE = 1000;

        /// <summary>
        /// True when the request was rebuilt from saved local play data after an earlier end call
        /// failed. Parse then only clears the saved state and the error flag and skips the response
        /// body, so no result data is recorded for that call.
        /// </summary>
        private bool _isErrorApi;

        public LiveEndTask()
            : base()
        {
            // Tags the task with the live-end API type; nothing else is set up here.
            this.type = ApiType.Type.LiveEnd;
        }

        /// <summary>
        /// Fills a LiveEndTaskParam from the live temp data and assigns it to Params. Each call
        /// first resets the non-update state to None, which Parse relies on when it handles
        /// non_update_flag.
        /// </summary>
        public void SetParameter()
        {
            LiveEndTaskParam param = new LiveEndTaskParam();
            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Parse opens the soft-reset popup for non_update_flag = 1 unless the state is already
            // Recieve. Resetting to None here means the first response to a freshly built request
            // takes that popup path.
            tempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

            // When a previous end call failed, the temp data may no longer hold the play. The
            // values are reloaded from LocalData.livePlay, which Parse resets only after a
            // successful response, so the resent request carries the same numbers.
            if (tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.End) // エラー処理の通信時
            {
                tempData._liveDetailId = SingletonMonoBehaviour<LocalData>.instance.livePlay.liveDetailId;
                tempData._score = SingletonMonoBehaviour<LocalData>.instance.livePlay.score;
                tempData._combo = SingletonMonoBehaviour<LocalData>.instance.livePlay.combo;
                tempData._perfect = SingletonMonoBehaviour<LocalData>.instance.livePlay.perfect;
                tempData._great = SingletonMonoBehaviour<LocalData>.instance.livePlay.great;
                tempData._nice = SingletonMonoBehaviour<LocalData>.instance.livePlay.nice;
                tempData._bad = SingletonMonoBehaviour<LocalData>.instance.livePlay.bad;
                tempData._miss = SingletonMonoBehaviour<LocalData>.instance.livePlay.miss;

                // Remembered for Parse, which returns early in this case without reading the
                // response data.
                this._isErrorApi = true;
            }
            else
            {
                this._isErrorApi = false;
            }

            // Both branches reach this point, so the request carries whatever the temp data holds
            // now: the restored local values on the error path, or the values stored when the live
            // ended otherwise.
            param.live_detail_id = tempData._liveDetailId;
            param.live_datas.score = tempData._score;
            param.live_datas.combo = tempData._combo;
            param.live_datas.perfect = tempData._perfect;
            param.live_datas.great = tempData._great;
            param.live_datas.nice = tempData._nice;
            param.live_datas.bad = tempData._bad;
            param.live_datas.miss = tempData._miss;
            // The skill seed and skill appear array travel as log parameters next to the judgement
            // counts.
            param.log_params.skill_seed = tempData._logSkillRandomSeed;

            // A new array of the same length is allocated and filled element by element. Later
            // changes to the temp array therefore do not alter the request. An empty temp array
            // gives an empty request array.
            param.log_params.skill_appear_array = new int[tempData._logSkillAppearArray.Length];
            for (int i = 0; i < tempData._logSkillAppearArray.Length; ++i)
            {
                param.log_params.skill_appear_array[i] = tempData._logSkillAppearArray[i];
            }

            // analyzeData writes its own values into conf_rand through the ref argument; this
            // happens after the counts above are set.
            SingletonMonoBehaviour<TempData>.instance.analyzeData.SetSendData(ref param.live_datas.conf_rand);

            // Params is assigned only once every field is filled.
            this.Params = param;
        }

        static private Action acceptLiveEndLogout;

        /// <summary>
        /// Runs base parsing and, on success, applies the live-end response. Every path returns the
        /// base result code unchanged, so the caller sees the same success or failure that base
        /// parsing produced.
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();

            // On any non-success code, the saved play data and the error state stay as they are,
            // so the next SetParameter can rebuild the same request from LocalData.
            if (ret != (int)ApiDefine.Result.Success)
            {
                return ret;
            }

            // From here on the server has accepted the result, so the stored play record is
            // cleared. This happens before the error-path return, so both paths clear it.
            SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();

            // LocalDataManager may not exist yet, so its live data is reset only when the instance
            // is present.
            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
            {
                LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                localData.Reset();
            }

            //エラーライブ終了の通信フラグを対処済みに
            SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

            // For a resent end call the response body is not read. Only the clearing above takes
            // effect, and the result record is not filled.
            if (this._isErrorApi)
            {
                return ret;
            }

            // All values below come from the data object of the response. Keys read without a
            // Contains check, such as max_score, max_combo, clear_number, live_prp and add_love,
            // must be present in any response that gets this far.
            JsonData recieveData = ResponseData["data"];

            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // live/end で non_update_flag = 1 でも初回の場合は update する。
            if (!recieveData.IsBoolean && recieveData.Count > 0 && recieveData.Keys.Contains("non_update_flag"))
            {
                // The flag counts as set only when the value is exactly 1. The IsBoolean and Count
                // checks before it make sure data is a non-empty object before its keys are read.
                bool nonUpdateFlag = (recieveData["non_update_flag"].ToInt() == 1);

                if (nonUpdateFlag == true)
                {
                    // Both branches mark the state NonUpdate and return before any data is
                    // applied. They differ only in the popup. If the state is already Recieve,
                    // which only an applied response since the last SetParameter sets, nothing
                    // else happens. Otherwise an error popup offers a return to the title, and its
                    // callback performs the software reset.
                    if (liveTempData._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.Recieve)
                    {
                        liveTempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
                    }
                    else
                    {
                        liveTempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;

                        // 不整合の致命的なエラーの可能性があるので、ソフトリセットへ
                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008),
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012),
                            Popup.eButtonType.TITLE,
                            null,
                            () =>
                            {
                                Cute.ISoftwareReset.SoftwareReset();
                            },
                            true
                            );
                    }

                    // Returning here skips everything below, so none of the response is applied
                    // while the flag is set.
                    return ret;
                }
            }

            // Marks this response as applied. A later response with non_update_flag = 1 then takes
            // the quiet branch above, unless SetParameter runs again first and resets the state to
            // None.
            liveTempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;

            //datasetErrorフラグのリセット
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();

            //存在しているストーリー情報のリストを取得しておく
            List<WorkStoryData.StoryDetailData> beforStoryDetailDatas = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetReleasedMainStoryDataList();

            // A live detail entry is created if this live has none yet, so the dictionary indexer
            // on the next line finds its key. The released main story list was taken just before
            // this, ahead of any change, so the story check at the end can compare against it.
            if (!SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId))
            {
                SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.AddLiveDetailData((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId);
            }

            // These are the objects later steps write into, such as highScore, status, prp and the
            // reward ranks on the detail, and level, fan and money on the user.
            WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

            // サーバー側で算出されたスコアとか。
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore = recieveData["max_score"].ToInt();
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxCombo = recieveData["max_combo"].ToInt();
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._clearNumber = recieveData["clear_number"].ToInt();
            // The user's total PRP is captured before prp_list later replaces the user's PRP
            // values.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeTotalLivePrp = userData.totalPrp;

            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

            // ライブデータを更新
            if ((int)liveDetailData.highScore < (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore)
            {
                // The high score only rises. It is replaced, and the new-record flag set, only
                // when the server maximum is strictly greater; an equal score leaves both
                // unchanged.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isUpdateMaxScore = true;
                liveDetailData.highScore = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore;
            }

            // High combo follows the same strictly-greater rule but has no new-record flag.
            if ((int)liveDetailData.highCombo < (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxCombo)
            {
                liveDetailData.highCombo = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxCombo;
            }

            // The clear count is overwritten with the server value rather than counted locally.
            // The co-op check near the end reads this value.
            liveDetailData.clearNumber = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._clearNumber;

            // クリアしていない場合は
            if ((int)liveDetailData.status != (int)ApiDefine.Status.CLEAR)
            {
                // ステータスをクリアに変更。
                liveDetailData.status = (int)ApiDefine.Status.CLEAR;
            }

            int liveDetailDataPrp = recieveData["live_prp"].ToInt();

            // 今回の楽曲戦力値。
            // サーバー上で値が計算されているはずだが、本当にそうかどうか自信がないので、最大値と比較する。
            int maxPrp = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.GetMaxPrp((int)liveDetailData.GetLiveDataId());
            // _beforeLivePrp holds the largest PRP the work data gives for this live's id before
            // this result is applied.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeLivePrp = (ObscuredInt)maxPrp;

            // _livePrp is the larger of the two values. For example, a server value of 500 against
            // a stored maximum of 620 gives 620, while 700 against 620 gives 700.
            if (liveDetailDataPrp <= maxPrp)
            {
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp = (ObscuredInt)maxPrp;
            }
            else
            {
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp = (ObscuredInt)liveDetailDataPrp;
            }

            // The per-detail PRP is raised only when the server value exceeds it; a lower server
            // value never lowers it.
            if ((int)liveDetailData.prp < liveDetailDataPrp)
            {
                liveDetailData.prp = (ObscuredInt)liveDetailDataPrp;
            }

            //前回のアイドル数
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._preIdleNumber = cardData.GetMemberCount();

            // mst_data_versionはサーバーから返ってこない。
            // server_datetimeも返ってこない。

            // card_listが返ってきた場合は、更新する。
            JsonData cardList;
            // Sums the values returned by each character add below, from card_list, drops, event
            // drops and fan_list. The total is added to the user's fan count once fan_list is
            // handled.
            int newCharaCount = 0;

            if (recieveData.Keys.Contains("card_list"))
            {
                cardList = recieveData["card_list"];

                // Each card is added by serial id and its fields set from the entry. Adding a card
                // also registers its character, the character's first memorial story, the story
                // named in the card's master data, and an album entry, so these stay in step with
                // the owned cards. The save after the loop runs once per response, not once per
                // card.
                for (int i = 0; i < cardList.Count; i++)
                {
                    JsonData card = cardList[i];
                    WorkCardData.CardData addedCardData = cardData.AddCardData(card["serial_id"].ToInt());
                    addedCardData.SetCardId(card["card_id"].ToInt());
                    addedCardData.level = (ObscuredInt)card["level"].ToInt();
                    addedCardData.exp = (ObscuredInt)card["exp"].ToInt();
                    addedCardData.step = (ObscuredInt)card["step"].ToInt();
                    addedCardData.love = (ObscuredInt)card["love"].ToInt();
                    addedCardData.SetLiveSkillLevel(card["skill_level"].ToInt());

                    // カード保護対応
                    int isProtect = card["protect"].ToInt();
                    // Only the PROTECT_ON value marks a card as protected; any other number clears
                    // the flag.
                    if (isProtect == (int)ApiDefine.ProtectType.PROTECT_ON)
                    {
                        addedCardData.isProtect = true;
                    }
                    else
                    {
                        addedCardData.isProtect = false;
                    }

                    int charaid = addedCardData.GetCharaId();
                    // The character is added with a fan value of 0, and the returned number is
                    // summed into newCharaCount.
                    newCharaCount += SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(charaid, 0, true);

                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory(charaid);

                    // アイドルストーリー受け取り処理
                    MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(addedCardData.GetCardId());
                    int openStoryId = masterCardData.openStoryId;
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(openStoryId);

                    // アルバム取得データ処理
                    WorkAlbumData albumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

                    // An album entry is created only when the card id has none yet, so a second
                    // card with the same id keeps the existing entry.
                    if (!albumData.dictionary.ContainsKey(addedCardData.GetCardId()))
                    {
                        WorkAlbumData.AlbumData adata = new WorkAlbumData.AlbumData(addedCardData.GetCardId(), false, 0);
                        SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add(adata.cardId, adata);
                    }
                }

                // 強制セーブ
                SavedataManager.Save();
            }

            // item_listが返ってきたら、追加しておく。
            if (recieveData.Keys.Contains("item_list"))
            {
                JsonData itemList = recieveData["item_list"];

                WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

                for (int i = 0; i < itemList.Count; i++)
                {
                    JsonData item = itemList[i];
                    // Each entry adds add_number of item_id; the third argument is passed as 0.
                    itemData.Add(item["item_id"].ToInt(), item["add_number"].ToInt(), 0);
                }
            }

            // drop_listが返ってきたら、必要情報を保管しておく。
            if (recieveData.Keys.Contains("drop_list"))
            {
                // Regular drops are collected here and then reordered. Lot and event drops are
                // appended after that reordering and keep the server order.
                JsonData drop_list = recieveData["drop_list"];

                for (int i = 0; i < drop_list.Count; i++)
                {
                    JsonData drop = drop_list[i];

                    //それぞれのドロップ情報を保管。
                    TempData.LiveResultTempData.DropData receiveData = new TempData.LiveResultTempData.DropData();

                    // For regular drops, id, reward type and count come from the entry, while
                    // rareType and dropType are fixed to NONE and NORMAL.
                    receiveData.id = (ObscuredInt)drop["id"].ToInt();
                    receiveData.rewardType = (ObscuredInt)drop["reward_type"].ToInt();
                    receiveData.num = (ObscuredInt)drop["num"].ToInt();
                    receiveData.rareType = (int)ApiDefine.rareType.NONE;
                    receiveData.dropType = (int)ApiDefine.LiveDropType.NORMAL;

                    // Card drops read level and exp directly. Step, love and skill level fall back
                    // to 0, 0 and 1 when their keys are absent.
                    if ((int)receiveData.rewardType == (int)ApiDefine.RewardType.CARD)
                    {
                        receiveData.cardLevel = (ObscuredInt)drop["card_level"].ToInt();
                        receiveData.cardExp = (ObscuredInt)drop["card_exp"].ToInt();

                        if (drop.Keys.Contains("card_step")) { receiveData.cardStep = (ObscuredInt)drop["card_step"].ToInt(); }
                        else { receiveData.cardStep = 0; }

                        if (drop.Keys.Contains("card_love")) { receiveData.cardLove = (ObscuredInt)drop["card_love"].ToInt(); }
                        else { receiveData.cardLove = 0; }

                        if (drop.Keys.Contains("card_skill_level")) { receiveData.cardSkillLevel = (ObscuredInt)drop["card_skill_level"].ToInt(); }
                        else { receiveData.cardSkillLevel = 1; }

                        // is_new and is_rare_drop count only when equal to UP_OR_DOWN.UP. A
                        // missing is_rare_drop counts as not rare, while is_new is read without a
                        // key check.
                        if (drop["is_new"].ToInt() == (int)StageDefine.UP_OR_DOWN.UP)
                        {
                            receiveData.isNew = true;
                        }
                        else
                        {
                            receiveData.isNew = false;
                        }

                        if (drop.Keys.Contains("is_rare_drop") && (drop["is_rare_drop"].ToInt() == (int)StageDefine.UP_OR_DOWN.UP))
                        {
                            receiveData.isRare = true;
                        }
                        else
                        {
                            receiveData.isRare = false;
                        }

                        // 初期状態アイドル処理
                        newCharaCount += WorkDataUtil.AddDropCardData(receiveData.id);
                    }
                    else
                    {
                        // Non-card drops get zeroed card fields, skill level 1 and isNew false;
                        // only the rare flag is read from the entry.
                        receiveData.cardLevel = 0;
                        receiveData.cardExp = 0;
                        receiveData.cardStep = 0;
                        receiveData.cardLove = 0;
                        receiveData.cardSkillLevel = 1;
                        receiveData.isNew = false;

                        if (drop.Keys.Contains("is_rare_drop") && (drop["is_rare_drop"].ToInt() == (int)StageDefine.UP_OR_DOWN.UP))
                        {
                            receiveData.isRare = true;
                        }
                        else
                        {
                            receiveData.isRare = false;
                        }
                    }

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(receiveData);
                }


                // Rare判定を考慮して、Rareは各グループの後ろのほうに集める。
                // 前提として、カード（Typeが6）がレア判定になることがある。

                List<TempData.LiveResultTempData.DropData> normalCardDataList = new List<TempData.LiveResultTempData.DropData>();
                // The drops are split by reward type into cards and everything else. The list is
                // then rebuilt as card drops followed by other drops, each group with its non-rare
                // entries first and rare entries last, and server order is kept inside each part.
                // For example, cards [A rare, B, C rare] and others [D, E rare] become [B, A, C,
                // D, E].
                List<TempData.LiveResultTempData.DropData> normalOtherDataList = new List<TempData.LiveResultTempData.DropData>();

                for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Count; i++)
                {
                    if ((int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i].rewardType == (int)ApiDefine.RewardType.CARD)
                    {
                        normalCardDataList.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
                    }
                    else
                    {
                        normalOtherDataList.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
                    }
                }

                // Clearing loses nothing: the two lists now hold every entry that was in
                // _dropList.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Clear();

                // Holds the indexes of rare entries for the group being processed. It is cleared
                // and reused for the second group.
                List<int> dropListNumbers = new List<int>();

                for (int i = 0; i < normalCardDataList.Count; i++)
                {
                    if (normalCardDataList[i].isRare)
                    {
                        dropListNumbers.Add(i);
                    }
                    else
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(normalCardDataList[i]);
                    }
                }

                for (int i = 0; i < dropListNumbers.Count; i++)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(normalCardDataList[dropListNumbers[i]]);
                }

                dropListNumbers.Clear();

                for (int i = 0; i < normalOtherDataList.Count; i++)
                {
                    if (normalOtherDataList[i].isRare)
                    {
                        dropListNumbers.Add(i);
                    }
                    else
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(normalOtherDataList[i]);
                    }
                }

                for (int i = 0; i < dropListNumbers.Count; i++)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(normalOtherDataList[dropListNumbers[i]]);
                }
            }

            // This call runs once the regular drops are stored, whether or not drop_list was
            // present.
            LiveUtils.ResetPinyaRequestStatus();

            //lot_drop_listを追加（ボーナス報酬）
            if (recieveData.Keys.Contains("lot_drop_list"))
            {
                // Bonus drops differ from regular ones. rareType is the raw is_rare_drop number,
                // dropType may come from the entry, and isRare is not assigned here.
                JsonData lot_drop_list = recieveData["lot_drop_list"];

                for (int i = 0; i < lot_drop_list.Count; i++)
                {
                    JsonData drop = lot_drop_list[i];

                    //それぞれのドロップ情報を保管。
                    TempData.LiveResultTempData.DropData receiveData = new TempData.LiveResultTempData.DropData();

                    receiveData.id = (ObscuredInt)drop["id"].ToInt();
                    receiveData.rewardType = (ObscuredInt)drop["reward_type"].ToInt();
                    receiveData.num = (ObscuredInt)drop["num"].ToInt();

                    if (drop.Keys.Contains("is_rare_drop"))
                    {
                        receiveData.rareType = (ObscuredInt)drop["is_rare_drop"].ToInt();
                    }
                    else
                    {
                        receiveData.rareType = 0;
                    }

                    if (drop.Keys.Contains("drop_type"))
                    {
                        receiveData.dropType = (ObscuredInt)drop["drop_type"].ToInt();
                    }
                    else
                    {
                        receiveData.dropType = (int)ApiDefine.LiveDropType.NORMAL;
                    }

                    // Card fields use the same defaults as regular drops: step 0, love 0 and skill
                    // level 1 when the keys are absent.
                    if ((int)receiveData.rewardType == (int)ApiDefine.RewardType.CARD)
                    {
                        receiveData.cardLevel = (ObscuredInt)drop["card_level"].ToInt();
                        receiveData.cardExp = (ObscuredInt)drop["card_exp"].ToInt();

                        if (drop.Keys.Contains("card_step")) { receiveData.cardStep = (ObscuredInt)drop["card_step"].ToInt(); }
                        else { receiveData.cardStep = 0; }

                        if (drop.Keys.Contains("card_love")) { receiveData.cardLove = (ObscuredInt)drop["card_love"].ToInt(); }
                        else { receiveData.cardLove = 0; }

                        if (drop.Keys.Contains("card_skill_level")) { receiveData.cardSkillLevel = (ObscuredInt)drop["card_skill_level"].ToInt(); }
                        else { receiveData.cardSkillLevel = 1; }

                        if (drop["is_new"].ToInt() == (int)StageDefine.UP_OR_DOWN.UP)
                        {
                            receiveData.isNew = true;
                        }
                        else
                        {
                            receiveData.isNew = false;
                        }
                    }
                    else
                    {
                        receiveData.cardLevel = 0;
                        receiveData.cardExp = 0;
                        receiveData.cardStep = 0;
                        receiveData.cardLove = 0;
                        receiveData.cardSkillLevel = 1;
                        receiveData.isNew = false;
                    }

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(receiveData);
                }
            }

            // event_drop_listを追加
            if (recieveData.Keys.Contains("event_drop_list"))
            {
                // Event drops take rareType from rare_type instead of is_rare_drop. Like regular
                // card drops, they pass card ids to WorkDataUtil.AddDropCardData and add its
                // result to newCharaCount.
                JsonData event_drop_list = recieveData["event_drop_list"];

                for (int i = 0; i < event_drop_list.Count; i++)
                {
                    JsonData drop = event_drop_list[i];

                    //それぞれのドロップ情報を保管。
                    TempData.LiveResultTempData.DropData receiveData = new TempData.LiveResultTempData.DropData();

                    receiveData.id = (ObscuredInt)drop["id"].ToInt();
                    receiveData.rewardType = (ObscuredInt)drop["reward_type"].ToInt();
                    receiveData.num = (ObscuredInt)drop["num"].ToInt();

                    if (drop.Keys.Contains("rare_type"))
                    {
                        receiveData.rareType = (ObscuredInt)drop["rare_type"].ToInt();
                    }
                    else
                    {
                        receiveData.rareType = 0;
                    }

                    if (drop.Keys.Contains("drop_type"))
                    {
                        receiveData.dropType = (ObscuredInt)drop["drop_type"].ToInt();
                    }
                    else
                    {
                        receiveData.dropType = (int)ApiDefine.LiveDropType.NORMAL;
                    }

                    if ((int)receiveData.rewardType == (int)ApiDefine.RewardType.CARD)
                    {
                        receiveData.cardLevel = (ObscuredInt)drop["card_level"].ToInt();
                        receiveData.cardExp = (ObscuredInt)drop["card_exp"].ToInt();

                        if (drop.Keys.Contains("card_step")) { receiveData.cardStep = (ObscuredInt)drop["card_step"].ToInt(); }
                        else { receiveData.cardStep = 0; }

                        if (drop.Keys.Contains("card_love")) { receiveData.cardLove = (ObscuredInt)drop["card_love"].ToInt(); }
                        else { receiveData.cardLove = 0; }

                        if (drop.Keys.Contains("card_skill_level")) { receiveData.cardSkillLevel = (ObscuredInt)drop["card_skill_level"].ToInt(); }
                        else { receiveData.cardSkillLevel = 1; }

                        if (drop["is_new"].ToInt() == (int)StageDefine.UP_OR_DOWN.UP)
                        {
                            receiveData.isNew = true;
                        }
                        else
                        {
                            receiveData.isNew = false;
                        }

                        // 初期状態アイドル処理
                        newCharaCount += WorkDataUtil.AddDropCardData(receiveData.id);
                    }
                    else
                    {
                        receiveData.cardLevel = 0;
                        receiveData.cardExp = 0;
                        receiveData.cardStep = 0;
                        receiveData.cardLove = 0;
                        receiveData.cardSkillLevel = 1;
                        receiveData.isNew = false;
                    }

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(receiveData);
                }
            }

            // present_countが返ってきた場合は、プレゼント枠数を代入しておく。
            if (recieveData.Keys.Contains("present_count"))
            {
                // present_count is handed to AddPresentNumber as received.
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber(recieveData["present_count"].ToInt());
            }

            // prp_listが返ってきた場合は、戦力値を上書きする。
            if (recieveData.Keys.Contains("prp_list"))
            {
                // The whole prp_list object goes to SetPrpList; _beforeTotalLivePrp was captured
                // before this call.
                userData.SetPrpList(recieveData["prp_list"]);
            }

            // prp_reward_listが返ってきた場合は、とれる報酬を表示する。
            if (recieveData.Keys.Contains("prp_reward_list"))
            {
                JsonData prp_reward_list = recieveData["prp_reward_list"];

                for (int i = 0; i < prp_reward_list.Count; i++)
                {
                    int id = prp_reward_list[i].ToInt();
                    // The id is looked up with the dictionary indexer, so it has to exist in the
                    // PRP reward master.
                    MasterPrpReward.PrpReward prpReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[id];

                    // All REWARD_NUM_MAX slots are scanned. EVENT_OPEN slots open a live using the
                    // slot's id and value, STORY slots open a story, and other types are ignored
                    // here. The id is still stored for the result screen list.
                    for (int a = 0; a < ApiDefine.REWARD_NUM_MAX; a++)
                    {
                        if ((int)prpReward.rewardData[a].Type == (int)ApiDefine.RewardType.EVENT_OPEN)
                        {
                            // ライブ開放コマンド
                            SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData((int)prpReward.rewardData[a].Id, (int)prpReward.rewardData[a].Value);
                        }
                        else if ((int)prpReward.rewardData[a].Type == (int)ApiDefine.RewardType.STORY)
                        {
                            // ストーリー開放コマンド
                            SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory((int)prpReward.rewardData[a].Id);
                        }
                    }

                    // リストに値を格納。
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Add(id);
                }
            }

            // add_love is read without a key check, so every applied response must include it.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = recieveData["add_love"].ToInt();

            // user_update_info は、やられても大丈夫なようにちゃんと更新しておく。
            if (recieveData.Keys.Contains("user_update_info"))
            {
                // The user update fields are first copied into the result record, and userData is
                // then written from that record further down.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeLevel = recieveData["user_update_info"]["before_level"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterLevel = recieveData["user_update_info"]["after_level"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addExp = recieveData["user_update_info"]["add_exp"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp = recieveData["user_update_info"]["exp"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addGold = recieveData["user_update_info"]["add_gold"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold = recieveData["user_update_info"]["gold"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFan = recieveData["user_update_info"]["add_fan"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan = recieveData["user_update_info"]["fan"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFriendPt = recieveData["user_update_info"]["add_friend_pt"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.friendPt = recieveData["user_update_info"]["friend_pt"].ToInt();

                // The rank is taken from userData before anything changes it, so it is the rank
                // from before this live.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank = userData.producerRank;

                if (recieveData["user_update_info"].Keys.Contains("producer_rank"))
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = recieveData["user_update_info"]["producer_rank"].ToInt();
                    // The new rank's master entry is looked up. When it exists, its first
                    // REWARD_MAX reward slots open lives or stories in the same way as PRP
                    // rewards. userData.producerRank is updated even when the lookup returns null.
                    MasterUserRank.UserRank p = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank);

                    if (p != null)
                    {
                        for (int a = 0; a < (int)StageDefine.REWARD_MAX; a++)
                        {
                            if ((int)p.rewardData[a].Type == (int)ApiDefine.RewardType.EVENT_OPEN)
                            {
                                // ライブ開放コマンド
                                SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData((int)p.rewardData[a].Id, (int)p.rewardData[a].Value);
                            }
                            else if ((int)p.rewardData[a].Type == (int)ApiDefine.RewardType.STORY)
                            {
                                // ストーリー開放コマンド
                                SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory((int)p.rewardData[a].Id);
                            }
                        }
                    }
                    userData.producerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank;
                }
                else
                {
                    // Without producer_rank, after is set equal to before and
                    // userData.producerRank is left alone.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank =
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank;
                }

                TempData.LiveResultTempData.UserUpdateInfoData info = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo;

                // 直接書き換え（情報は受信してある。）
                userData.level = info.afterLevel;
                // Level, total exp and fan are replaced with the server totals. The fan total set
                // here is raised later by newCharaCount.
                userData.totalExp = info.exp;
                userData.fan = info.fan;

                // ちゃんとコインの情報がキーに含まれているかチェック
                if (recieveData["user_update_info"].Keys.Contains("real_gold"))
                {
                    // サーバーコインを更新する
                    int realCoinNum = recieveData["user_update_info"]["real_gold"].ToInt();
                    userData.money = realCoinNum;
                }
                else
                {
                    // When real_gold is absent, the gold total from user_update_info is used
                    // instead. Friend points, by contrast, change only when real_friend_pt is
                    // present.
                    userData.money = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold;
                }

                // ちゃんとフレポイの情報がキーに含まれているかチェック
                if (recieveData["user_update_info"].Keys.Contains("real_friend_pt"))
                {
                    // サーバーフレポイを更新する
                    int realFriendPointNum = recieveData["user_update_info"]["real_friend_pt"].ToInt();
                    userData.friendPoint = realFriendPointNum;
                }
            }


            // user_reload_infoが返ってきた場合は、リロード必要な情報を更新。
            if (recieveData.Keys.Contains("user_reload_info"))
            {
                JsonData reload_data = recieveData["user_reload_info"];

                // Stamina, its recovery time and both jewel balances come from user_reload_info,
                // and all of them are read without key checks.
                int afterStamina = reload_data["stamina"].ToInt();
                long staminaHealTime = reload_data["stamina_heal_time"].ToLong();

                userData.recoveryTime = (ObscuredLong)staminaHealTime;

                TempData tempData = SingletonMonoBehaviour<TempData>.instance;

                // GetStamina is read before stamina is overwritten, so beforestamina and
                // afterstamina record the change across the call.
                tempData.liveResultTemp._userUpdateInfo.beforestamina = userData.GetStamina();

                userData.stamina = afterStamina;

                tempData.liveResultTemp._userUpdateInfo.afterstamina = afterStamina;

                userData.jewelFree = reload_data["free_jewel"].ToInt();
                userData.jewelPurchase = reload_data["jewel"].ToInt();
            }

            // The display refresh runs here, before love_list, fan_list and the newCharaCount
            // addition below.
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

            // "love_list"が返ってきた場合は、ラブ情報を返ってきた情報にあわせて更新しておく。
            if (recieveData.Keys.Contains("love_list"))
            {
                JsonData loveList = recieveData["love_list"];

                for (int i = 0; i < loveList.Count; i++)
                {
                    JsonData loveData = loveList[i];

                    //それぞれのラブ情報を保管。
                    TempData.LiveResultTempData.LoveData receiveData = new TempData.LiveResultTempData.LoveData();

                    // Each entry is stored for the result, and the owned card with that serial id
                    // has its love set to after_love.
                    receiveData.serialId = loveData["serial_id"].ToInt();
                    receiveData.beforeLove = loveData["before_love"].ToInt();
                    receiveData.afterLove = loveData["after_love"].ToInt();

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add(receiveData);

                    // データ上のアイドルレベルに反映
                    WorkCardData.CardData cd = cardData.GetCardDataWithSerial(receiveData.serialId);
                    cd.love = receiveData.afterLove;
                }
            }

            // fan_listが返ってきた場合はファン数を更新しておく。
            if (recieveData.Keys.Contains("fan_list"))
            {
                JsonData fanList = recieveData["fan_list"];

                for (int i = 0; i < fanList.Count; i++)
                {
                    JsonData fanData = fanList[i];

                    //それぞれのファン情報を保管。
                    TempData.LiveResultTempData.FanData receiveData = new TempData.LiveResultTempData.FanData();

                    // Each fan entry is recorded and the character's fan total set to after_fan.
                    // An unknown character is created with that fan value, and the return value is
                    // summed into newCharaCount. The save after the loop runs only when fan_list
                    // was present.
                    receiveData.charaId = fanData["chara_id"].ToInt();
                    receiveData.beforeFan = fanData["before_fan"].ToInt();
                    receiveData.afterFan = fanData["after_fan"].ToInt();

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add(receiveData);

                    if (SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.ContainsKey(receiveData.charaId))
                    {
                        SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[receiveData.charaId].fan = receiveData.afterFan;
                    }
                    else
                    {
                        newCharaCount += SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(receiveData.charaId, receiveData.afterFan, true);
                    }
                }

                // 保存
                SavedataManager.Save();
            }

            //新キャラによってファンが増えた分を反映
            userData.fan += newCharaCount;

            // open_story_list が返ってきたら、開放済みストーリーにデータを追加する。
            if (recieveData.Keys.Contains("open_story_list"))
            {
                JsonData open_story_list = recieveData["open_story_list"];

                for (int i = 0; i < open_story_list.Count; i++)
                {
                    JsonData storyData = open_story_list[i];

                    //それぞれの開放ストーリー情報を保管。
                    TempData.LiveResultTempData.OpenStoryData receiveData = new TempData.LiveResultTempData.OpenStoryData();

                    // Each opened story is recorded for the result, opened in the work data and
                    // added to the new story list.
                    receiveData.storyId = (ObscuredInt)storyData["story_id"].ToInt();
                    receiveData.charaId = (ObscuredInt)storyData["chara_id"].ToInt();
                    receiveData.openFanNum = (ObscuredInt)storyData["open_fan_num"].ToInt();

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList.Add(receiveData);

                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(receiveData.storyId);
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddNewStoryList(receiveData.storyId);
                }
            }

            // achievement_reward_list が返ってきたら、データを追加する。
            if (recieveData.Keys.Contains("achievement_reward_list"))
            {
                // Tracks the highest rank seen for each of the three achievement types in this
                // response.
                int maxReward = 0;
                int comboReward = 0;
                int clearNumReward = 0;

                JsonData list = recieveData["achievement_reward_list"];

                for (int i = 0; i < list.Count; i++)
                {
                    JsonData achievementReward = list[i];

                    TempData.LiveResultTempData.AchievementRewardData data = new TempData.LiveResultTempData.AchievementRewardData();

                    data.achievementType = (ObscuredInt)achievementReward["achievement_type"].ToInt();
                    data.achievementRank = (ObscuredInt)achievementReward["achievement_rank"].ToInt();

                    // Entries of other types are still kept in the list but do not affect the
                    // three maxima.
                    if ((int)data.achievementType == (int)StageDefine.ACHIEVE_TYPE.MAX_SCORE)
                    {
                        if (maxReward < (int)data.achievementRank)
                        {
                            maxReward = data.achievementRank;
                        }
                    }
                    else if ((int)data.achievementType == (int)StageDefine.ACHIEVE_TYPE.MAX_COMBO)
                    {
                        if (comboReward < (int)data.achievementRank)
                        {
                            comboReward = data.achievementRank;
                        }
                    }
                    else if ((int)data.achievementType == (int)StageDefine.ACHIEVE_TYPE.CLEAR)
                    {
                        if (clearNumReward < (int)data.achievementRank)
                        {
                            clearNumReward = data.achievementRank;
                        }
                    }

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Add(data);
                }

                // A maximum is written only when it is above 0, so a type absent from the list
                // keeps its stored reward rank. The stored value is replaced, not compared: ranks
                // 2 and 3 for MAX_SCORE give maxScoreReward 3 whatever it was before.
                if (maxReward > 0)
                {
                    liveDetailData.maxScoreReward = maxReward;
                }

                if (comboReward > 0)
                {
                    liveDetailData.maxComboReward = comboReward;
                }

                if (clearNumReward > 0)
                {
                    liveDetailData.maxClearNumberReward = clearNumReward;
                }
            }
            

            if (recieveData.Keys.Contains("added_bonuses"))
            {
                JsonData addedBonuses = recieveData["added_bonuses"];

                if (addedBonuses.Keys.Contains("money"))
                {
                    JsonData money = addedBonuses["money"];

                    if (money.Keys.Contains("star_rank"))
                    {
                        // Each bonus becomes a multiplier of 1 plus StageUtil.GetPercent of the
                        // received value. A missing key leaves that field as it was.
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.starRank = 1.0f + StageUtil.GetPercent(money["star_rank"].ToInt());
                    }

                    if (money.Keys.Contains("room"))
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.room = 1.0f + StageUtil.GetPercent(money["room"].ToInt());
                    }

                    if (money.Keys.Contains("daily"))
                    {
                        // daily is reduced by the 1000 baseline first. For example, 1200 gives 1
                        // plus GetPercent(200), while 1000 or less leaves the daily multiplier
                        // unchanged.
                        int dailyValue = money["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;

                        // daily は ある場合もある
                        if (dailyValue > 0)
                        {
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.daily = 1.0f + StageUtil.GetPercent(dailyValue);
                        }
                    }
                }

                if (addedBonuses.Keys.Contains("fan"))
                {
                    JsonData fan = addedBonuses["fan"];

                    if (fan.Keys.Contains("star_rank"))
                    {
                        // Fan bonuses follow the same rules as the money bonuses above, including
                        // the daily baseline.
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.starRank = 1.0f + StageUtil.GetPercent(fan["star_rank"].ToInt());
                    }

                    if (fan.Keys.Contains("room"))
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.room = 1.0f + StageUtil.GetPercent(fan["room"].ToInt());
                    }

                    if (fan.Keys.Contains("daily"))
                    {
                        int dailyValue = fan["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;

                        // daily は ある場合もある
                        if (dailyValue > 0)
                        {
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.daily = 1.0f + StageUtil.GetPercent(dailyValue);
                        }
                    }
                }
            }

            if (recieveData.Keys.Contains("daily_bonus"))
            {
                JsonData campaignList = recieveData["daily_bonus"];

                for (int i = 0; i < campaignList.Count; i++)
                {
                    // Each daily_bonus entry is stored as an int in _campaignList, in server
                    // order.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._campaignList.Add(campaignList[i].ToInt());
                }
            }
            
            
            if (recieveData.Keys.Contains("discarded_money"))
            {
                // Each discard flag is true only for its DISCARDED value. When the key is absent,
                // the flag is not touched.
                if (recieveData["discarded_money"].ToInt() == (int)StageDefine.DISCARDED_MONEY.DISCARDED)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardMoney = true;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardMoney = false;
                }
            }
            if (recieveData.Keys.Contains("discarded_item"))
            {
                if (recieveData["discarded_item"].ToInt() == (int)StageDefine.DISCARDED_ITEM.DISCARDED)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardItem = true;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardItem = false;
                }
            }

            if (recieveData.Keys.Contains("discarded_friend_pt"))
            {
                if (recieveData["discarded_friend_pt"].ToInt() == (int)StageDefine.DISCARDED_FRIEND_PT.DISCARDED)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardFriendPt = true;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardFriendPt = false;
                }
            }

            //------------------------------
            // アタポンイベント関連
            //------------------------------
            if (recieveData.Keys.Contains("event_atapon"))
            {
                JsonData eventAtapon = recieveData["event_atapon"];
                TempData.LiveResultTempData liveResultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

                // The local atapon play flag is cleared and saved only when that local data exists
                // and the flag is set.
                if (SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData != null && SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData.isResultPlayFlag)
                {
                    SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData.isResultPlayFlag = false;
                    SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData.Save();
                }


                // The result type is set to 1 whenever event_atapon is present.
                liveResultTempData._resultType = (ObscuredInt)1;

                // The four event point and item numbers are read without key checks.
                liveResultTempData._eventData.eventPoint = eventAtapon["event_point"].ToInt();
                liveResultTempData._eventData.addEventPoint = eventAtapon["add_event_point"].ToInt();
                liveResultTempData._eventData.eventItemNum = eventAtapon["event_item_num"].ToInt();
                liveResultTempData._eventData.addEventItemNum = eventAtapon["add_event_item_num"].ToInt();

                // When no atapon work data exists yet, it is created, and its event id is taken
                // from the open event list. Each open atapon event that GetIsPlayable accepts
                // writes its id, so the last match in the list wins.
                if (SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData == null)
                {
                    //使うライブが、初のアタポンイベの場合、event_idを格納、ポインターの追加
                    SingletonMonoBehaviour<WorkDataManager>.instance.CreateAtaponWorkData();

                    List<WorkEventData.OpenEventInfo> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();

                    if (openEventList != null)
                    {
                        for (int i = 0; i < openEventList.Count; ++i)
                        {
                            if (openEventList[i].eventType == (int)StageDefine.EVENT_TYPE.ATAPON && openEventList[i].GetIsPlayable())
                            {
                                WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                                ataponUserData.eventId = openEventList[i].eventId;
                            }
                        }
                    }
                }

                //アイテム、イベントポイント数の格納
                WorkAtaponUserData.AtaponUserData eventData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;

                // The received totals replace the work data values; the added amounts are kept
                // only in the result record.
                eventData.eventItemNum = liveResultTempData._eventData.eventItemNum;
                eventData.userEventPoint = liveResultTempData._eventData.eventPoint;

                if (eventAtapon.Keys.Contains("event_discarded_item"))
                {
                    liveResultTempData._eventData.eventDiscardedItem = eventAtapon["event_discarded_item"].ToInt();
                }
                else
                {
                    liveResultTempData._eventData.eventDiscardedItem = 0;
                }

                // ライブのイベント特殊報酬の取得
                if (eventAtapon.Keys.Contains("get_point_step_reward_csv_id"))
                {
                    JsonData ataponGetPointReward = eventAtapon["get_point_step_reward_csv_id"];
                    MasterAtaponPointReward ataponPointReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward;

                    for (int i = 0; i < ataponGetPointReward.Count; ++i)
                    {
                        int rewardKey = ataponGetPointReward[i].ToInt();
                        // Reward ids missing from the atapon point reward master are skipped, and
                        // rewards of type STORY are not added to this list.
                        if (ataponPointReward.dictionary.ContainsKey(rewardKey))
                        {
                            MasterAtaponPointReward.AtaponPointReward atpr = ataponPointReward.dictionary[rewardKey];

                            // ストーリー開放がマスター側に登録されている場合はそっち側に表示を依存させる
                            if (atpr.rewardType != (ushort)ApiDefine.RewardType.STORY)
                            {
                                liveResultTempData._getAtaponPointStepRewardCsvId.Add(rewardKey);
                            }
                        }
                    }
                }

                // ライブのイベント特殊報酬でのストーリー、回想開放の取得
                if (eventAtapon.Keys.Contains("open_story_list"))
                {
                    JsonData ataponEventStoryList = eventAtapon["open_story_list"];
                    WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                    for (int i = 0; i < ataponEventStoryList.Count; ++i)
                    {
                        // Each event story id is stored for the result and opened in the work
                        // data.
                        int storyId = ataponEventStoryList[i]["story_id"].ToInt();
                        liveResultTempData._getAtaponPointStepStoryCsvId.Add(storyId);
                        workStoryData.OpenStory(storyId);
                    }
                }
            }

            // Next-content entries from the live detail decide what this clear opens. NONE entries
            // are skipped, and categories other than LIVE and STORY do nothing.
            MasterLiveDetail.NextDataInfo[] nextDataInfoArray = liveDetailData.GetNextDataInfo();
            for (int i = 0; i < nextDataInfoArray.Length; i++)
            {
                if ((int)nextDataInfoArray[i].category == (int)ApiDefine.NextDataType.NONE)
                {
                    continue;
                }

                if ((int)nextDataInfoArray[i].category == (int)ApiDefine.NextDataType.LIVE)
                {
                    // 開放チェック
                    if (SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey((int)nextDataInfoArray[i].value))
                    {
                        // NEXTライブがもう開始しているか
                        WorkLiveDetailData.LiveDetailData nextLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)nextDataInfoArray[i].value];
                        // A next live counts only if its parent live's release type is OPEN or
                        // EVENT; otherwise the entry is skipped.
                        WorkLiveData.LiveData nextLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)nextLiveDetailData.GetLiveDataId()];
                        if (nextLiveData.GetReleaseType() != WorkLiveData.LiveData.ReleaseType.OPEN && nextLiveData.GetReleaseType() != WorkLiveData.LiveData.ReleaseType.EVENT)
                        {
                            continue;
                        }

                        // Only a NOT_OPEN detail changes, to NOT_CLEAR, and is listed as newly
                        // opened. A detail that is already open or cleared is left out, so
                        // replaying the live does not list it again.
                        if ((int)nextLiveDetailData.status == (int)ApiDefine.Status.NOT_OPEN)
                        {
                            nextLiveDetailData.status = (int)ApiDefine.Status.NOT_CLEAR;

                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Add(nextDataInfoArray[i]);
                        }
                    }

                }
                else if ((int)nextDataInfoArray[i].category == (int)ApiDefine.NextDataType.STORY)
                {
                    // ストーリー開放
                    WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                    // The story entry is listed only when OpenStory returns true.
                    if (workStoryData.OpenStory((int)nextDataInfoArray[i].value))
                    {
                        // リザルトに並ぶ表示を持つため、リストに記憶しておく
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Add(nextDataInfoArray[i]);
                    }
                }
                else
                {
                    // 綺麗に入力されているはずなので、ここはチェックしない。
                }
            }

            //V2.0クエスト限定ライブ開放チェック処理
            if ((int)liveDetailData.GetDifficultyType() == (int)StageDefine.DIFFICULTY.COOP && (int)liveDetailData.clearNumber == 1)
            {
                // A co-op live whose clear count is exactly 1 adds a CO_OP entry carrying its live
                // id.
                MasterLiveDetail.NextDataInfo nextDataInfo = new MasterLiveDetail.NextDataInfo();
                nextDataInfo.category = (int)ApiDefine.NextDataType.CO_OP;
                nextDataInfo.value = (int)liveDetailData.GetLiveDataId();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Add(nextDataInfo);
            }

            // メインストーリー開放チェック
            for (int i = 0; i < beforStoryDetailDatas.Count; i++)
            {
                // beforStoryDetailDatas was taken before any story was opened in this method. Each
                // of those stories is now checked against the state after all updates, and any for
                // which OpenStatus(false) returns true is listed as a STORY entry.
                if (beforStoryDetailDatas[i].OpenStatus(false))
                {
                    MasterLiveDetail.NextDataInfo nextDataInfo = new MasterLiveDetail.NextDataInfo();
                    nextDataInfo.category = (int)ApiDefine.NextDataType.STORY;
                    nextDataInfo.value = beforStoryDetailDatas[i].id;
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Add(nextDataInfo);
                }
            }

            // The whole response data object is passed on with true as the second argument, after
            // every other update.
            WorkDataUtil.SetWorkOnetimeStoryIdList(recieveData, true);

            // Returns the success code from base parsing.
            return ret;
        }
    }
}
