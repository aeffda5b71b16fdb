/*
 * Builds the request that reports the end of a tour live and, in Parse, applies the server's
 * answer to the client's game state. SetParameter copies the finished live's counters and skill
 * log from TempData.liveTemp into a TourEndTaskParam. A resend gets its own client state and the
 * stored start token, and SetParameter also resets the non-update state that Parse reads later.
 * Parse continues only when base.Parse returns 1, then clears TempData.liveResultTemp and stops
 * early if the server flags the end as not updated. Otherwise it stores the next tour step and
 * walks each optional response section in a fixed order, updating work data and filling the result
 * temp data. A running count from card and fan additions, and a released-story list captured
 * before those sections, carry state across them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;

namespace Stage
{
    using static Cute.Toolbox;
    /// <summary>
    /// Task for the tour-end API; the constructor fixes its API type, SetParameter prepares the
    /// request and Parse consumes the response.
    /// </summary>
    public class TourEndTask : BaseTask
    {
        /// <summary>
        /// Neutral value for the daily money and fan bonuses; only the part of a daily value above
        /// it becomes a bonus multiplier in Parse.
        /// </summary>
        private const int DAILY_BONUS_DEFAULT_VALUE = 1000;

        /// <summary>
        /// Set to true by SetParameter when the request is a resend; Parse reads it to return right
        /// after the reset when the next tour step is 0, skipping all result and work-data updates.
        /// </summary>
        private bool _isErrorApi;
        private static System.Action _callbackOnFail;

        /// <summary>
        /// The only setup is the API type, so request data must come from SetParameter.
        /// </summary>
        public TourEndTask()
        {
            type = ApiType.Type.TourEnd;
        }

        /// <summary>
        /// リクエストパラメータセット
        /// </summary>
        /// <param name="resendFlag">エラーで差し込まれたか</param>
        public void SetParameter(bool resendFlag = false)
        {
            TempData.LiveTempData tempData = TempData.instance.liveTemp;
            LocalData.LivePlayData localLiveData = LocalData.instance.livePlay;


            // Resets the non-update state to None before each request; Parse sets it to Recieve
            // after a processed response, and the non_update_flag branch uses that state to choose
            // between a silent NonUpdate mark and an error popup.
            tempData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

            TourEndTaskParam parameter = new TourEndTaskParam();
            // A resend sends the stored live start token from LocalData; a normal send uses 0 for
            // both the client state and the token.
            if (resendFlag == true)
            {
                _isErrorApi = true;
                parameter.client_state = 53;    // 差し込み失敗
                parameter.live_start_token = (int)localLiveData.liveStartToken;
            }
            else
            {
                parameter.client_state = 0;     // 通常
                parameter.live_start_token = 0;
            }

            // Each play counter is copied from the temp live data with an explicit int cast into
            // the nested live_datas block of the request.
            parameter.tour_detail_id = (int)tempData._tourDetailId;
            parameter.live_step = (int)tempData._tourStep;
            parameter.live_datas.life = (int)tempData._life;
            parameter.live_datas.score = (int)tempData._score;
            parameter.live_datas.combo = (int)tempData._combo;
            parameter.live_datas.perfect = (int)tempData._perfect;
            parameter.live_datas.great = (int)tempData._great;
            parameter.live_datas.nice = (int)tempData._nice;
            parameter.live_datas.bad = (int)tempData._bad;
            parameter.live_datas.miss = (int)tempData._miss;
            parameter.live_datas.max_combo = (int)tempData._combo; // 再開始を考慮し MaxCombo は持たない

            parameter.log_params.skill_seed = (int)tempData._logSkillRandomSeed;
            // The skill log array is sized to match the source and copied element by element with
            // int casts; an empty source gives an empty array in the request.
            parameter.log_params.skill_appear_array = new int[tempData._logSkillAppearArray.Length];
            for (int i = 0; i < tempData._logSkillAppearArray.Length; i++)
            {
                parameter.log_params.skill_appear_array[i] = (int)tempData._logSkillAppearArray[i];
            }

            // The request body is whatever SetParameter assigned here last, so calling it again
            // replaces the earlier parameters entirely.
            Params = parameter;
        }

        protected override int Parse()
        {
            // Only a base result of exactly 1 lets the response be applied; any other value is
            // passed back unchanged and no local data is touched.
            int result = base.Parse();
            if (result != 1)
                return result;

            TempData.LiveTempData tempLiveData = TempData.instance.liveTemp;

            TempData.LiveResultTempData templiveResultData = TempData.instance.liveResultTemp;
            LocalData.LivePlayData localLivePlayData = LocalData.instance.livePlay;
            LocalData.TourLocalUserData localTourUserData = LocalData.instance.tourLocalUserData;

            // Every later section reads from this "data" object, and each optional section is
            // entered only when its key is present.
            JsonData jsonData = ResponseData["data"];

            //チャレンジMVの受領確認
            if (jsonData.Keys.Contains("is_event_mv_opend"))
            {
                // The null check keeps ToInt from running on a key whose value is null; any value
                // other than 1 leaves the local flag alone.
                if (jsonData["is_event_mv_opend"] != null)
                {
                    int isMVR = jsonData["is_event_mv_opend"].ToInt();
                    if (isMVR == 1)
                    {
                        localTourUserData.SetTourMVReceive();
                    }
                }
            }

            // The live error API state returns to None as soon as a parseable response arrives,
            // before any early return.
            tempLiveData._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

            // The result temp data is cleared before any section fills it, so the lists start
            // empty and an early return leaves them empty.
            templiveResultData.Clear();
            // This guard applies only to the non_update_flag check; the next_live_step read
            // further down has no such guard.
            if (!jsonData.IsBoolean && jsonData.Count > 0)
            {
                if (jsonData.Keys.Contains("non_update_flag"))
                {
                    // Only the value 1 counts as "not updated"; any other value continues normal
                    // processing.
                    bool nonUpdateFlag = (jsonData["non_update_flag"].ToInt() == 1);
                    if (nonUpdateFlag)
                    {
                        // A state of Recieve means an earlier Parse already processed a response
                        // since the last SetParameter, so the end is marked NonUpdate without a
                        // popup.
                        if (tempLiveData._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.Recieve)
                        {
                            tempLiveData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
                        }
                        else
                        {
                            // Otherwise the state is marked NonUpdate and an error popup with a
                            // title button is shown; closing it runs a software reset through the
                            // callback.
                            tempLiveData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;

                            SceneManager.instance.OpenErrorPopup(MasterDataManager.instance.GetStaticText(StaticText.TextId.System0008),
                                                                 MasterDataManager.instance.GetStaticText(StaticText.TextId.System0012),
                                                                 Popup.eButtonType.TITLE, null,
                                                                 () =>
                                                                 {
                                                                     Cute.ISoftwareReset.SoftwareReset();
                                                                 },
                                                                 true);
                        }

                        // Returns before the state is set to Recieve and before the next step is
                        // stored, so no work data changes for this response.
                        return result;
                    }
                }
            }

            // Marking Recieve here is what lets a later non-update response take the quiet branch
            // above.
            tempLiveData._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;

            // The server's next step replaces the temp tour step, and it decides between ending
            // the tour and continuing it.
            int nextLiveStep = jsonData["next_live_step"].ToInt();
            tempLiveData._tourStep = nextLiveStep;

            // A next step of 0 ends the tour: tour play data, local play data and, when its
            // manager exists, the local live data are all reset.
            if (nextLiveStep == 0)
            {
                // 通常ライブへ強制遷移初期化.
                LocalData.instance.livePlay.ResetTourPlayData(false);
                LocalData.instance.livePlay.Reset();

                // The LocalDataManager singleton may not exist yet, so its live data is reset only
                // when an instance is present.
                if (SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() != true)
                {
                    LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                    localLiveData.Reset();
                }

                // For a resend the reset is all that happens; the rest of the response is not
                // applied.
                if (_isErrorApi == true)
                {
                    return result;
                }
                else
                {
                    templiveResultData._resultType = 6;    // 終了リザルト
                }

            }
            else
            {
                // A nonzero step keeps the tour going: the local play record is set to the
                // TourBreak step with the new tour step and zero music time, then saved.
                templiveResultData._resultType = 5;    // 終了後遷移
                localLivePlayData.playMusicTime = 0.0f;
                localLivePlayData.step = LocalData.LivePlayData.eStep.TourBreak;
                localLivePlayData.tourStep = tempLiveData._tourStep;
                localLivePlayData.Save();
            }

            WorkDataManager workData = WorkDataManager.instance;
            // This snapshot of released main stories is taken before the card, rank and story
            // sections open anything; the loop at the end of Parse compares it against each
            // story's OpenStatus.
            List<WorkStoryData.StoryDetailData> beforeCg = WorkDataManager.instance.storyData.GetReleasedMainStoryDataList();
            WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;

            // The high score entry is keyed by _liveDetailId, not _tourDetailId, and is created
            // when missing so the max score always has a place to go.
            WorkLiveDetailData.LiveDetailData liveDetailData = null;
            if (jsonData.Keys.Contains("max_score"))
            {
                if (!(WorkDataManager.instance.liveDetailData.dicitionary.ContainsKey((int)TempData.instance.liveTemp._liveDetailId)))
                {
                    liveDetailData = WorkDataManager.instance.liveDetailData.AddLiveDetailData((int)TempData.instance.liveTemp._liveDetailId);
                }
                else
                {
                    liveDetailData = WorkDataManager.instance.liveDetailData.dicitionary[(int)TempData.instance.liveTemp._liveDetailId];
                }

                // The high score is raised only when the server value is strictly greater. For
                // example, a stored 80000 and a max_score of 95000 set the update flag and store
                // 95000, while an equal value changes nothing.
                templiveResultData._maxScore = jsonData["max_score"].ToInt();
                if ((int)liveDetailData.highScore < templiveResultData._maxScore)
                {
                    templiveResultData._isUpdateMaxScore = true;
                    liveDetailData.highScore = templiveResultData._maxScore;
                }

                // The clear count goes up by one for each response that carries max_score.
                liveDetailData.clearNumber++;
            }

            if (jsonData.Keys.Contains("live_score_list"))
            {
                JsonData d = jsonData["live_score_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    templiveResultData._scoreList.Add(d[i].ToInt());
                }
            }

            //アイドル数と総プロデュースPt
            WorkCardData workCardData = WorkDataManager.instance.cardData;
            // The before-values are captured before card_list and the drop lists change card and
            // character data; the per-live values start at 0.
            templiveResultData._beforeLivePrp = 0;
            templiveResultData._livePrp = 0;
            templiveResultData._beforeTotalLivePrp = userData.totalPrp;
            // Summed return values of AddCharaData and AddDropCardData from the card, drop and fan
            // sections; the total is added to userData.fan after fan_list. For example, returns of
            // 1, 0 and 1 raise the fan total by 2.
            templiveResultData._preIdleNumber = workCardData.GetMemberCount();
            int count = 0;

            // カード
            if (jsonData.Keys.Contains("card_list"))
            {
                JsonData d = jsonData["card_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData cardData = d[i];

                    // AddCardData is called with the serial id and returns the card whose fields
                    // are then overwritten from the response.
                    WorkCardData.CardData card = workCardData.AddCardData(cardData["serial_id"].ToInt());

                    card.SetCardId(cardData["card_id"].ToInt());
                    card.level = cardData["level"].ToInt();
                    card.exp = cardData["exp"].ToInt();
                    card.step = cardData["step"].ToInt();
                    card.love = cardData["love"].ToInt();
                    card.SetLiveSkillLevel(cardData["skill_level"].ToInt());

                    // Only the value 1 marks a card as protected; any other value clears the flag.
                    int isProtect = cardData["protect"].ToInt();

                    if (isProtect == 1)
                    {
                        card.isProtect = true;
                    }
                    else
                    {
                        card.isProtect = false;
                    }

                    // For each card the owning character, its first memorial story, the card's
                    // story from master data and an album entry are added or opened.
                    int charaId = (int)card.GetCharaId();
                    count += SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(charaId, 0, true);

                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory(charaId);

                    MasterCardData.CardData mCardData = MasterDataManager.instance.masterCardData.GetData((int)card.GetCardId());
                    int storyid = (int)mCardData.openStoryId;
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(storyid);

                    WorkAlbumData albumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

                    // An album entry is added only for a card id not yet in the album, so repeated
                    // cards do not hit a duplicate key in Add.
                    if (albumData.dictionary.ContainsKey((int)card.GetCardId()) == false)
                    {
                        WorkAlbumData.AlbumData data = new WorkAlbumData.AlbumData((int)card.GetCardId(), false, 0);
                        SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add((int)data.cardId, data);
                    }


                }
                // Work data is saved once after the whole card list, and only when card_list was
                // present.
                SavedataManager.Save();
            }
            // アイテム
            if (jsonData.Keys.Contains("item_list"))
            {
                JsonData d = jsonData["item_list"];
                WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData itemDatas = d[i];
                    // Each item adds add_number of item_id, passing 0L as the third argument.
                    itemData.Add(itemDatas["item_id"].ToInt(), itemDatas["add_number"].ToInt(), 0L);
                }
            }
            // ドロップリスト
            if (jsonData.Keys.Contains("drop_list"))
            {
                JsonData d = jsonData["drop_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData dropData = d[i];
                    TempData.LiveResultTempData.DropData liveData = new TempData.LiveResultTempData.DropData();
                    liveData.id = dropData["id"].ToInt();
                    liveData.rewardType = dropData["reward_type"].ToInt();
                    liveData.num = dropData["num"].ToInt();
                    // Normal drops get a rareType of -1 and a dropType of 0, while event drops
                    // below read both fields and default them to 0.
                    liveData.rareType = -1;
                    liveData.dropType = 0;

                    // Reward type 6 entries get the card fields: level and exp are required; step
                    // and love default to 0 and skill level to 1 when missing.
                    if (liveData.rewardType == 6)
                    {
                        liveData.cardLevel = dropData["card_level"].ToInt();
                        liveData.cardExp = dropData["card_exp"].ToInt();

                        if (dropData.Keys.Contains("card_step"))
                        {
                            liveData.cardStep = dropData["card_step"].ToInt();
                        }
                        else
                        {
                            liveData.cardStep = 0;
                        }
                        if (dropData.Keys.Contains("card_love"))
                        {
                            liveData.cardLove = dropData["card_love"].ToInt();
                        }
                        else
                        {
                            liveData.cardLove = 0;
                        }

                        if (dropData.Keys.Contains("card_skill_level"))
                        {
                            liveData.cardSkillLevel = dropData["card_skill_level"].ToInt();
                        }
                        else
                        {
                            liveData.cardSkillLevel = 1;
                        }

                        // The is_new key must be present on these entries; only the value 1 marks
                        // the card as new.
                        if (dropData["is_new"].ToInt() == 1)
                        {
                            liveData.isNew = true;
                        }
                        else
                        {
                            liveData.isNew = false;
                        }
                        // The rare flag is set only when the key is present and equals 1, and it
                        // drives the ordering below.
                        if (dropData.Keys.Contains("is_rare_drop") && dropData["is_rare_drop"].ToInt() == 1)
                        {
                            liveData.isRare = true;
                        }
                        else
                        {
                            liveData.isRare = false;
                        }

                        // Each reward type 6 drop also adds its card through AddDropCardData, and
                        // the return value goes into the fan count.
                        count += WorkDataUtil.AddDropCardData(liveData.id);
                    }
                    else
                    {
                        liveData.cardLevel = 0;
                        liveData.cardExp = 0;
                        liveData.cardStep = 0;
                        liveData.cardSkillLevel = 1;
                        liveData.cardLove = 0;
                        liveData.isNew = false;
                        if (dropData.Keys.Contains("is_rare_drop") && dropData["is_rare_drop"].ToInt() == 1)
                        {
                            liveData.isRare = true;
                        }
                        else
                        {
                            liveData.isRare = false;
                        }
                    }


                    templiveResultData._dropList.Add(liveData);
                }

                // The drop list is rebuilt so that reward type 6 entries come first and, within
                // each group, rare entries move to the end in their original order. For example,
                // cardA(rare), itemB, cardC, itemD(rare) becomes cardC, cardA, itemB, itemD.
                List<TempData.LiveResultTempData.DropData> workCardDrop = new List<TempData.LiveResultTempData.DropData>();
                List<TempData.LiveResultTempData.DropData> workOtherDrop = new List<TempData.LiveResultTempData.DropData>();

                for (int i = 0; i < templiveResultData._dropList.Count; i++)
                {
                    if (templiveResultData._dropList[i].rewardType == 6)
                    {
                        workCardDrop.Add(templiveResultData._dropList[i]);
                    }
                    else
                    {
                        workOtherDrop.Add(templiveResultData._dropList[i]);
                    }
                }

                templiveResultData._dropList.Clear();
                // rareList holds indexes into the group being processed and is cleared before it
                // is reused for the other group.
                List<int> rareList = new List<int>();
                for (int i = 0; i < workCardDrop.Count; i++)
                {
                    if (workCardDrop[i].isRare)
                    {
                        rareList.Add(i);
                    }
                    else
                    {
                        templiveResultData._dropList.Add(workCardDrop[i]);
                    }
                }
                for (int i = 0; i < rareList.Count; i++)
                {
                    templiveResultData._dropList.Add(workCardDrop[rareList[i]]);
                }
                rareList.Clear();

                for (int i = 0; i < workOtherDrop.Count; i++)
                {
                    if (workOtherDrop[i].isRare)
                    {
                        rareList.Add(i);
                    }
                    else
                    {
                        templiveResultData._dropList.Add(workOtherDrop[i]);
                    }
                }
                for (int i = 0; i < rareList.Count; i++)
                {
                    templiveResultData._dropList.Add(workOtherDrop[rareList[i]]);
                }

            }

            // ドロップリスト
            if (jsonData.Keys.Contains("event_drop_list"))
            {
                // Event drops are appended after the reordering, so they keep server order at the
                // end of the drop list.
                JsonData d = jsonData["event_drop_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData dropData = d[i];
                    TempData.LiveResultTempData.DropData liveData = new TempData.LiveResultTempData.DropData();
                    liveData.id = dropData["id"].ToInt();
                    liveData.rewardType = dropData["reward_type"].ToInt();
                    liveData.num = dropData["num"].ToInt();

                    if (dropData.Keys.Contains("rare_type"))
                    {
                        liveData.rareType = dropData["rare_type"].ToInt();
                    }
                    else
                    {
                        liveData.rareType = 0;
                    }

                    if (dropData.Keys.Contains("drop_type"))
                    {
                        liveData.dropType = dropData["drop_type"].ToInt();
                    }
                    else
                    {
                        liveData.dropType = 0;
                    }

                    // Reward type 6 event drops read the same card fields with the same defaults
                    // and also add the card through AddDropCardData.
                    if (liveData.rewardType == 6)
                    {
                        liveData.cardLevel = dropData["card_level"].ToInt();
                        liveData.cardExp = dropData["card_exp"].ToInt();

                        if (dropData.Keys.Contains("card_step"))
                        {
                            liveData.cardStep = dropData["card_step"].ToInt();
                        }
                        else
                        {
                            liveData.cardStep = 0;
                        }
                        if (dropData.Keys.Contains("card_love"))
                        {
                            liveData.cardLove = dropData["card_love"].ToInt();
                        }
                        else
                        {
                            liveData.cardLove = 0;
                        }

                        if (dropData.Keys.Contains("card_skill_level"))
                        {
                            liveData.cardSkillLevel = dropData["card_skill_level"].ToInt();
                        }
                        else
                        {
                            liveData.cardSkillLevel = 1;
                        }

                        if (dropData["is_new"].ToInt() == 1)
                        {
                            liveData.isNew = true;
                        }
                        else
                        {
                            liveData.isNew = false;
                        }

                        count += WorkDataUtil.AddDropCardData(liveData.id);
                    }
                    else
                    {
                        liveData.cardLevel = 0;
                        liveData.cardExp = 0;
                        liveData.cardStep = 0;
                        liveData.cardSkillLevel = 1;
                        liveData.cardLove = 0;
                        liveData.isNew = false;
                    }


                    templiveResultData._dropList.Add(liveData);
                }
            }
            if (jsonData.Keys.Contains("present_count"))
            {
                // The present count from the response is passed to the present data's
                // AddPresentNumber.
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber(jsonData["present_count"].ToInt());
            }

            // 親愛度
            if (jsonData.Keys.Contains("add_love"))
            {
                templiveResultData._addLove = jsonData["add_love"].ToInt();
            }

            // ユーザー情報更新
            if (jsonData.Keys.Contains("user_update_info"))
            {
                JsonData d = jsonData["user_update_info"];
                // Each user field is optional; the after level, exp, gold and fan values also
                // overwrite the live user data so the menu refresh below shows them.
                TempData.LiveResultTempData.UserUpdateInfoData updateInfo = templiveResultData._userUpdateInfo;


                if (d.Keys.Contains("before_level"))
                {
                    updateInfo.beforeLevel = d["before_level"].ToInt();
                }
                if (d.Keys.Contains("after_level"))
                {
                    updateInfo.afterLevel = d["after_level"].ToInt();
                    userData.level = updateInfo.afterLevel;
                }
                if (d.Keys.Contains("add_exp"))
                {
                    updateInfo.addExp = d["add_exp"].ToInt();
                }
                if (d.Keys.Contains("exp"))
                {

                    updateInfo.exp = d["exp"].ToInt();
                    userData.totalExp = updateInfo.exp;
                }
                if (d.Keys.Contains("add_gold"))
                {
                    updateInfo.addGold = d["add_gold"].ToInt();
                }
                if (d.Keys.Contains("gold"))
                {
                    updateInfo.gold = d["gold"].ToInt();
                    userData.money = updateInfo.gold;

                }
                if (d.Keys.Contains("add_fan"))
                {
                    updateInfo.addFan = d["add_fan"].ToInt();
                }
                if (d.Keys.Contains("fan"))
                {
                    updateInfo.fan = d["fan"].ToInt();
                    userData.fan = updateInfo.fan;
                }

                // プロデューサーランクアップチェック
                if (d.Keys.Contains("producer_rank"))
                {
                    // The before rank is read from user data before it is overwritten with the
                    // server's rank at the end of this block.
                    updateInfo.beforeProducerRank = userData.producerRank;
                    updateInfo.afterProducerRank = d["producer_rank"].ToInt();

                    // The master row for the new rank is looked up; when it is missing, no rank
                    // reward is granted but the user's rank is still updated.
                    MasterUserRank.UserRank currentMasterData = MasterDataManager.instance.masterUserRank.Get((int)updateInfo.afterProducerRank);

                    if (currentMasterData != null)
                    {
                        // The first two reward slots of the rank row are checked: LIVE entries
                        // open a live with the slot's Id and Value, STORY entries open the story
                        // with that Id.
                        for (int i = 0; i < 2; i++)
                        {
                            // 公演・ステージ開放
                            if (currentMasterData.rewardData[i].Type == (ushort)MasterUserRank.eGrantItemType.LIVE)
                            {
                                SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData((int)currentMasterData.rewardData[i].Id
                                                                                                         , (int)currentMasterData.rewardData[i].Value);
                            }
                            // ストーリー開放
                            else if (currentMasterData.rewardData[i].Type == (ushort)MasterUserRank.eGrantItemType.STORY)
                            {
                                WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                                workStoryData.OpenStory((int)currentMasterData.rewardData[i].Id);
                            }
                        }
                    }

                    userData.producerRank = updateInfo.afterProducerRank;
                }
                else
                {
                    // With no producer_rank key, the after rank is copied from the before rank.
                    updateInfo.afterProducerRank = updateInfo.beforeProducerRank;
                }
                // The edited info is assigned back to the result data after every field is set.
                templiveResultData._userUpdateInfo = updateInfo;

            }

            // ユーザー情報課金分取得
            if (jsonData.Keys.Contains("user_reload_info"))
            {
                JsonData d = jsonData["user_reload_info"];

                int stamina = d["stamina"].ToInt();
                long recoveryTime = d["stamina_heal_time"].ToLong();
                // The heal time and stamina are written separately; the before stamina comes from
                // GetStamina before the stamina field is replaced.
                userData.recoveryTime = recoveryTime;

                TempData _tmp = TempData.instance;
                // These writes go straight to the result data and run after the user update info
                // was assigned back above, so that assignment does not overwrite them.
                _tmp.liveResultTemp._userUpdateInfo.beforestamina = userData.GetStamina();
                userData.stamina = stamina;
                _tmp.liveResultTemp._userUpdateInfo.afterstamina = stamina;
                userData.jewelFree = d["free_jewel"].ToInt();
                userData.jewelPurchase = d["jewel"].ToInt();

            }

            // Pushes the level, money, stamina and jewel values set above to the menu display.
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();//変更した情報をメニューに反映


            // 親密度
            if (jsonData.Keys.Contains("love_list"))
            {
                JsonData d = jsonData["love_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData loveData = d[i];
                    TempData.LiveResultTempData.LoveData loveD = new TempData.LiveResultTempData.LoveData();
                    loveD.serialId = loveData["serial_id"].ToInt();
                    loveD.beforeLove = loveData["before_love"].ToInt();
                    loveD.afterLove = loveData["after_love"].ToInt();

                    templiveResultData._loveList.Add(loveD);

                    // Each love entry is recorded for the result and its after value is written to
                    // the card found by serial id.
                    WorkCardData.CardData card = workCardData.GetCardDataWithSerial(loveD.serialId);

                    card.love = loveD.afterLove;

                }

            }
            if (jsonData.Keys.Contains("fan_list"))
            {
                JsonData d = jsonData["fan_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData fanData = d[i];
                    TempData.LiveResultTempData.FanData fanD = new TempData.LiveResultTempData.FanData();
                    fanD.charaId = fanData["chara_id"].ToInt();
                    fanD.beforeFan = fanData["before_fan"].ToInt();
                    fanD.afterFan = fanData["after_fan"].ToInt();

                    templiveResultData._fanList.Add(fanD);

                    // A character already present gets the after fan value; otherwise it is added
                    // with that value and the return value goes into the count.
                    if (SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.ContainsKey(fanD.charaId))
                    {
                        SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[fanD.charaId].fan = fanD.afterFan;
                    }
                    else
                    {
                        count += SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(fanD.charaId, fanD.afterFan, true);
                    }

                }
                // Saved once after the fan list, and only when fan_list was present.
                SavedataManager.Save();
            }

            // The summed count from card, drop and fan additions is added to the user's fan total
            // here, after fan_list has been applied.
            userData.fan += count;

            // 開放したストーリー
            if (jsonData.Keys.Contains("open_story_list"))
            {
                JsonData d = jsonData["open_story_list"];
                for (int i = 0; i < d.Count; i++)
                {
                    JsonData openData = d[i];
                    TempData.LiveResultTempData.OpenStoryData open = new TempData.LiveResultTempData.OpenStoryData();
                    open.storyId = openData["story_id"].ToInt();
                    open.charaId = openData["chara_id"].ToInt();
                    open.openFanNum = openData["open_fan_num"].ToInt();

                    templiveResultData._openStoryList.Add(open);

                    WorkStoryData workStory = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                    // Each listed story is recorded for the result, opened, and added to the
                    // new-story list.
                    workStory.OpenStory((int)open.storyId);

                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddNewStoryList((int)open.storyId);

                }
            }
            //ボーナス情報取得
            if (jsonData.Keys.Contains("added_bonuses"))
            {
                JsonData bonus = jsonData["added_bonuses"];
                if (bonus.Keys.Contains("money"))
                {
                    JsonData money = bonus["money"];
                    if (money.Keys.Contains("star_rank"))
                    {
                        // Each multiplier is 1 plus GetPercent of the server value; a missing key
                        // leaves the field as Clear left it.
                        templiveResultData._moneyBonus.starRank = 1.0f + StageUtil.GetPercent(money["star_rank"].ToInt());
                    }
                    if (money.Keys.Contains("room"))
                    {
                        templiveResultData._moneyBonus.room = 1.0f + StageUtil.GetPercent(money["room"].ToInt());
                    }
                    if (money.Keys.Contains("daily"))
                    {
                        // A daily value is reduced by 1000 first and applied only when the
                        // remainder is positive. For example, 1200 gives 1 + GetPercent(200),
                        // while 1000 or below leaves the daily multiplier unchanged.
                        int val = money["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;
                        if (val > 0)
                        {
                            templiveResultData._moneyBonus.daily = 1.0f + StageUtil.GetPercent(val);
                        }
                    }
                }
                if (bonus.Keys.Contains("fan"))
                {
                    JsonData fan = bonus["fan"];
                    if (fan.Keys.Contains("star_rank"))
                    {
                        templiveResultData._fanBonus.starRank = 1.0f + StageUtil.GetPercent(fan["star_rank"].ToInt());
                    }
                    if (fan.Keys.Contains("room"))
                    {
                        templiveResultData._fanBonus.room = 1.0f + StageUtil.GetPercent(fan["room"].ToInt());
                    }
                    if (fan.Keys.Contains("daily"))
                    {
                        int val = fan["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;
                        if (val > 0)
                        {
                            templiveResultData._fanBonus.daily = 1.0f + StageUtil.GetPercent(val);
                        }
                    }
                }
            }

            if (jsonData.Keys.Contains("daily_bonus"))
            {
                JsonData d = jsonData["daily_bonus"];

                for (int i = 0; i < d.Count; i++)
                {
                    // Every daily bonus entry is converted to int and appended to the campaign
                    // list.
                    TempData.instance.liveResultTemp._campaignList.Add(d[i].ToInt());
                }
            }
            if (jsonData.Keys.Contains("discarded_money"))
            {
                // For each discard flag, only 1 means true and any other value false; a missing
                // key leaves the cleared value.
                if (jsonData["discarded_money"].ToInt() == 1)
                {
                    templiveResultData._isDiscardMoney = true;
                }
                else
                {
                    templiveResultData._isDiscardMoney = false;
                }
            }
            if (jsonData.Keys.Contains("discarded_item"))
            {
                if (jsonData["discarded_item"].ToInt() == 1)
                {
                    templiveResultData._isDiscardItem = true;
                }
                else
                {
                    templiveResultData._isDiscardItem = false;
                }
            }
            if (jsonData.Keys.Contains("discarded_friend_pt"))
            {
                if (jsonData["discarded_friend_pt"].ToInt() == 1)
                {
                    TempData.instance.liveResultTemp._isDiscardFriendPt = true;
                }
                else
                {
                    TempData.instance.liveResultTemp._isDiscardFriendPt = false;
                }
            }

            if (jsonData.Keys.Contains("event_tour"))
            {
                JsonData d = jsonData["event_tour"];

                TempData.LiveResultTempData tempLiveResultData = templiveResultData;

                // event_tour requires all five point and mobilize fields.
                tempLiveResultData._eventData.eventPoint = d["event_point"].ToInt();
                tempLiveResultData._eventData.addEventPoint = d["add_event_point"].ToInt();

                tempLiveResultData._eventData.specialPointNum = d["mobilize_num"].ToInt();
                tempLiveResultData._eventData.totalSpecialPointNum = d["total_mobilize_num"].ToInt();
                tempLiveResultData._eventData.addSpecialPointNum = d["add_mobilize_num"].ToInt();

                // When tour work data does not exist yet, it is created and its event id is taken
                // from the open events of type ATAPON; if several match, the last one in the list
                // wins.
                if (workData.tourUserData == null)
                {
                    workData.CreateTourWorkData();
                    List<WorkEventData.OpenEventInfo> list = workData.eventData.GetOpenEventList();

                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; ++i)
                        {
                            if (list[i].eventType == (int)MasterDefine.eEventType.ATAPON)
                            {
                                WorkTourUserData.TourUserData work = workData.tourUserData.tourUserData;

                                work.eventId = list[i].eventId;
                            }
                        }
                    }
                }

                WorkTourUserData.TourUserData tourUserData = workData.tourUserData.tourUserData;
                // The stored event point is replaced with the server's total.
                tourUserData.userEventPoint = tempLiveResultData._eventData.eventPoint;

                // イベントアイテム　今回はつかわないが、エラー回避のため初期化しておく.
                tempLiveResultData._eventData.addEventItemNum = 0;
                tempLiveResultData._eventData.eventItemNum = 0;
                tempLiveResultData._eventData.eventDiscardedItem = 0;



                WorkTourLiveDetailData.TourLiveDetailData tourWorkLiveDetail = null;
                // The live-detail section runs only when the tour detail id of this live is in
                // work data; everything from area checks to first-clear handling depends on it.
                if (workData.tourLiveDetailData.dictionary.ContainsKey((int)tempLiveData._tourDetailId))
                {
                    tourWorkLiveDetail = workData.tourLiveDetailData.dictionary[(int)tempLiveData._tourDetailId];

                    // エリアIDが変わっていたら再チェック.
                    tempLiveResultData._tourAreaOpenIdList = workData.tourAreaData.GetOpenAreaDataList((int)tourWorkLiveDetail.GetAreaId(), (int)templiveResultData._eventData.specialPointNum);

                    // エリア開放条件に「動員数」がある時は、チェック対象.
                    MasterTourData.TourData masterEventTour = MasterDataManager.instance.masterTourData.Get((int)tourUserData.eventId);
                    // The raid mission notice is queued only when the master tour row exists, the
                    // open-area list is not empty and it contains releaseAreaIdMasterPlus. In that
                    // case the event live's difficulty5 value is queued with category 8 when that
                    // live is in master data.
                    if (masterEventTour != null)
                        if (tempLiveResultData._tourAreaOpenIdList.Count > 0)
                    {
                        // 動員加算分が入って開放条件満たしたら、今回加算されてリザルトの「選択へ」ボタンを押すと開放され、
                        // 新規エリアにおいて全レイドクリア時に告知は出るが、CompleteSkillGetWindow　がすでに消費されているので、
                        // ホームで告知が消化されることはなく、動員チェック対象が変更し次第、告知が発動してしまうバグがあったため、
                        // エリアが開放しているかどうかのチェック.
                        // マスターから何数を開放するかを取得し、他エリア取得時に追加されている動員数があるかどうか.
                        int row = (int)masterEventTour.releaseAreaIdMasterPlus;

                        if (tempLiveResultData._tourAreaOpenIdList.Contains(row))
                        {
                            int eventLiveId = (int)masterEventTour.eventLiveId;

                            MasterLiveData.LiveData addLiveId = MasterDataManager.instance.masterLiveData.Get(eventLiveId);
                            if (addLiveId != null)
                            {
                                // レイドミッションをリザルトに積む.
                                MasterLiveDetail.NextDataInfo _nextIDataInfo = new MasterLiveDetail.NextDataInfo();
                                _nextIDataInfo.category = 8;
                                _nextIDataInfo.value = addLiveId.difficulty5;
                                TempData.instance.liveResultTemp._openList.Add(_nextIDataInfo);
                            }
                        }
                    }

                    // MVの受領告知をリザルトに積む.
                    if (localTourUserData.IsCanMVReceive())
                    {
                        MasterLiveDetail.NextDataInfo mvDataInfo = new MasterLiveDetail.NextDataInfo();
                        mvDataInfo.category = 1001;
                        mvDataInfo.value = masterEventTour.eventLiveId;
                        TempData.instance.liveResultTemp._openList.Add(mvDataInfo);
                        localTourUserData.SetTourMVNotice();
                        tourUserData.mvEnable = true;
                    }

                    // The presence of is_first_clear is enough here; its value is read later. The
                    // area must also exist in work data.
                    if (d.Keys.Contains("is_first_clear") && workData.tourAreaData.dictionary.ContainsKey((int)tourWorkLiveDetail.GetAreaId()))
                    {
                        WorkTourAreaData.TourAreaData workTourAreaD = workData.tourAreaData.dictionary[(int)tourWorkLiveDetail.GetAreaId()];


                        // The stored last index is raised to the current live's area index when
                        // that is higher. For example, a last index of 3 with a current index of 5
                        // stores 5.
                        int lastIndex = (int)workTourAreaD.GetLastAreaIndex();
                        if (lastIndex < (int)tourWorkLiveDetail.GetAreaIndex())
                        {
                            lastIndex = (int)tourWorkLiveDetail.GetAreaIndex();
                        }

                        // The detail status list is taken before SetData and the Clear status,
                        // because the difference against the list taken afterwards gives the newly
                        // opened details.
                        List<int> beforeTourAreaDetailDataIds = workData.tourAreaData.UpdateDatailDataStatus();

                        // 更新.
                        workTourAreaD.SetData((int)tempLiveResultData._eventData.specialPointNum, lastIndex);

                        // エリアを進行不可状態に再設定.
                        workData.tourAreaData.UpdateStatus();

                        tourWorkLiveDetail.SetStatus(WorkTourLiveDetailData.eStatus.Clear);


                        List<int> afterTourAreaDetailDataIds = workData.tourAreaData.UpdateDatailDataStatus();

                        // Only ids present after the update and absent before are recorded. For
                        // example, before {10, 11} and after {10, 11, 12} records 12.
                        for (int i = 0; i < afterTourAreaDetailDataIds.Count; ++i)
                        {
                            if (beforeTourAreaDetailDataIds.Contains(afterTourAreaDetailDataIds[i]) == false)
                            {
                                tempLiveResultData._tourAreaDetailOpenIdList.Add(afterTourAreaDetailDataIds[i]);
                            }
                        }
                    }
                }

                // アタポンポイントステップ報酬.
                if (d.Keys.Contains("get_point_step_reward_csv_id"))
                {
                    JsonData getPointStepRewardCsvId = d["get_point_step_reward_csv_id"];
                    MasterTourPointReward masterTourPointReward = MasterDataManager.instance.masterTourPointReward;

                    for (int i = 0; i < getPointStepRewardCsvId.Count; ++i)
                    {
                        // A step reward id is kept only when its master row exists and its reward
                        // type is not STORY_MEMORY.
                        int csvId = getPointStepRewardCsvId[i].ToInt();

                        MasterTourPointReward.TourPointReward tourPointReward = masterTourPointReward.Get(csvId);
                        if (tourPointReward != null)
                            if ((GameDefine.eRewardType)(ushort)tourPointReward.rewardType != GameDefine.eRewardType.STORY_MEMORY)
                        {
                            tempLiveResultData._getAtaponPointStepRewardCsvId.Add(csvId);
                        }
                    }
                }
                // The event's open_story_list is separate from the top-level one: each story id is
                // recorded in the step story list and opened.
                if (d.Keys.Contains("open_story_list"))
                {
                    JsonData getPointStepRewardCsvStoryId = d["open_story_list"];
                    if (getPointStepRewardCsvStoryId != null)
                    {
                        WorkStoryData workStory = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                        for (int i = 0; i < getPointStepRewardCsvStoryId.Count; i++)
                        {
                            int csvId = getPointStepRewardCsvStoryId[i]["story_id"].ToInt();
                            tempLiveResultData._getAtaponPointStepStoryCsvId.Add(csvId);
                            workStory.OpenStory(csvId);
                        }
                    }

                }

                if (d.Keys.Contains("get_total_mobilize_num_step_reward_csv_id"))    // アタポンPT総動員数報酬.
                {
                    JsonData getPointStepRewardCsvItemId = d["get_total_mobilize_num_step_reward_csv_id"];
                    MasterTourAudienceReward masterTourAudienceReward = MasterDataManager.instance.masterTourAudienceReward;
                    for (int i = 0; i < getPointStepRewardCsvItemId.Count; ++i)
                    {
                        // Total mobilize rewards use the same filter as the point steps: master
                        // row required, STORY_MEMORY excluded.
                        int csvId = getPointStepRewardCsvItemId[i].ToInt();

                        MasterTourAudienceReward.TourAudienceReward tourAudienceReward = masterTourAudienceReward.Get(csvId);
                        if (tourAudienceReward != null)
                            if ((GameDefine.eRewardType)(ushort)tourAudienceReward.rewardType != GameDefine.eRewardType.STORY_MEMORY)
                        {
                            tempLiveResultData._getEventSpecialPointRewardCsvId.Add(csvId);
                        }
                    }
                }

                if (d.Keys.Contains("is_first_clear"))   // 今回クリアしたか? 結果クリアした.
                {
                    // Here the flag's value matters; only 1 means this live was the first clear.
                    templiveResultData._eventData.isFirstClear = (d["is_first_clear"].ToInt() == 1) ? true : false;
                }

            }

            if (jsonData.Keys.Contains("area_index_condition_list"))
            {
                JsonData conditionList = jsonData["area_index_condition_list"];
                for (int i = 0, conditionCount = conditionList.Count; i < conditionCount; i++)
                {
                    int conditionType = conditionList[i]["condition_type"].ToInt();
                    int conditionValue = conditionList[i]["condition_value"].ToInt();
                    bool isClear = (conditionList[i]["is_success"].ToInt() == 1) ? true : false;
                    // Only entries with a positive condition type are kept for the result, each
                    // with its value and a clear flag set when is_success is 1.
                    if (conditionType > 0)
                    {
                        TempData.LiveResultTempData.TourLiveAchievementData temp;

                        temp = new TempData.LiveResultTempData.TourLiveAchievementData();

                        temp.conditionType = conditionType;
                        temp.conditionValue = conditionValue;
                        temp.isClear = isClear;

                        templiveResultData._tourAchievementList.Add(temp);
                    }
                }
            }

            // ストーリー
            for (int i = 0; i < beforeCg.Count; i++)
            {
                // Each story from the early snapshot whose OpenStatus(false) now returns true is
                // queued as an OPEN_CG entry with its id.
                if (beforeCg[i].OpenStatus(false))
                {
                    MasterLiveDetail.NextDataInfo _nextIDataInfo = new MasterLiveDetail.NextDataInfo();
                    _nextIDataInfo.category = (int)Definition.LiveResult.eOpenContent.OPEN_CG;
                    _nextIDataInfo.value = beforeCg[i].id;
                    templiveResultData._openList.Add(_nextIDataInfo);
                }
            }
            // The whole data object is passed to WorkDataUtil as the last step before returning
            // the base result.
            WorkDataUtil.SetWorkOnetimeStoryIdList(jsonData, true);

            return result;
        }

    }
}
