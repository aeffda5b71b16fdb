/*
 * Builds the request for the load API call and, once the response arrives, copies its data into
 * the shared singleton stores that the rest of the client reads: GameDefine constants, LocalData,
 * TempData, WorkDataManager and MasterDataManager. SetParameter must run before the request is
 * sent, because it collects friend view time, tutorial progress, live state and the day-change
 * flag into a LoadTaskParam assigned to Params. Parse first lets the base class check the
 * response, then applies the common_define settings and maps the server tutorial step to a local
 * one. While the tutorial is unfinished it stores only the data the tutorial needs and returns
 * early. Otherwise it loads the full account, schedule, event, story and shop state, refreshes the
 * scene and clears TempData.isDayChange.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Cute;

namespace Stage
{
    /// <summary>
    /// ロードコマンド.
    /// </summary>
    public class LoadTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public LoadTask()
        {
            // Every instance is tagged as a Load call in its constructor, so the type is already
            // set before SetParameter or Parse can run.
            type = ApiType.Type.Load;
        }

        /// <summary>
        /// パラメータ設定.
        /// </summary>
        public void SetParameter()
        {
            // Collects the request values from the persistent LocalData and the session TempData
            // singletons; nothing here contacts the server. Params is assigned only at the end of
            // this method, so it has to be called before the request is sent.
            LoadTaskParam param = new LoadTaskParam();

            // フレンドリスト閲覧日時.
            SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.Load();
            //未設定なら現在の時間を代入する
            if ((long)SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.friendViewTime == long.Parse(SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.DEFAULT_TIME))
            {
                // When the stored friend-list view time still equals DEFAULT_TIME, parsed from its
                // string form to a long, the current client timestamp is saved first so that a
                // first-time user does not send the default marker. The Load call above must come
                // first so that the comparison sees the saved value rather than an unloaded one.
                SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.SaveFriendListViewTime(TimeUtil.GetClientTimeStamp());
            }
            // friendViewTime is read again after the check instead of reusing the compared value,
            // so any value SaveFriendListViewTime stored in the field is the one sent.
            param.friend_view_time = (long)SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.friendViewTime;

            // チュートリアル進行状態.
            param.tutorial_flag = (int)SingletonMonoBehaviour<LocalData>.instance.tutorialData.step;

            // ライブ情報.
            param.live_detail_id = (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.liveDetailId;
            // The live detail id and step come from saved LocalData, while the quality setting
            // comes from TempData; all three are cast to int for the request.
            param.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
            param.live_state = (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.step;

            // ロード状態.
            LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            // load_state is 1 only when the tutorial is finished and TempData.isDayChange is set.
            // Parse clears isDayChange at the end of its post-tutorial path, so a later load
            // without a new day change sends 0.
            if (tutorialData.step == TutorialDefine.eTutorialStep.Finish && (bool)SingletonMonoBehaviour<TempData>.instance.isDayChange)
            {
                // プロデュース完了して日付変更している.
                param.load_state = 1;
            }
            else
            {
                param.load_state = 0;
            }

            // Params is assigned only after every field has been filled. For example, a finished
            // tutorial with isDayChange true produces load_state 1 in this object.
            Params = param;
        }

        /// <summary>
        /// 解析処理.
        /// </summary>
        /// <returns>解析結果.</returns>
        protected override int Parse()
        {
            // The base parse result gates everything: only the value 1 continues. Any other value
            // is returned unchanged before a single store is touched, so a rejected response
            // leaves all stored data as it was.
            int ret = base.Parse();
            if (ret != 1)
            {
                return ret;
            }

            //---------------------------------------
            // ゲーム側で使用するパラメータを保存.
            //---------------------------------------
            JsonData commonDefine = ResponseData["data"]["common_define"];
            //ライブコンティニューのジュエル数取得
            GameDefine.CONTINUE_JEWEL_NUM = commonDefine["live_continue_jewel"].ToInt();

            //カード枠拡張個数の取得
            GameDefine.CARD_EXPAND_COUNT = commonDefine["expanding_count"].ToInt();
            //カード枠拡張ジュエル数の取得
            GameDefine.CARD_EXPAND_JEWEL = commonDefine["expanding_jewel"].ToInt();
            //カードの最大数の取得
            GameDefine.CARD_MAX = commonDefine["expanding_max"].ToInt();
            //スタミナ回復ジュエル数の取得
            GameDefine.STAMINA_RECOVERY_JEWEL = commonDefine["stamina_recovery_jewel"].ToInt();

            //スタミナ回復時間の取得
            GameDefine.STAMINA_RECOVERY_TIME = commonDefine["stamina_recovery_time"].ToInt();

            //部屋を速攻で仕上げる時間の取得
            GameDefine.ROOM_SPEED_UP_TIME = commonDefine["room_lvup_shortening_time"].ToInt();
            //部屋を速攻で仕上げるジュエルの取得
            GameDefine.ROOM_SPEED_UP_JEWEL = commonDefine["room_lvup_jewel"].ToInt();

            //フレンドポイントの最大値の取得
            if (commonDefine.Keys.Contains("over_limit_friend_pt"))
                GameDefine.USER_FRIEND_POINT_MAX = commonDefine["over_limit_friend_pt"].ToInt();

            // The card storage start time is optional and read as a long; without the key
            // cardStorage.Init is not called at all, so the storage keeps its earlier state.
            if (commonDefine.Keys.Contains("card_storage_start_time"))
            {
                long cardStorageStartTime = commonDefine["card_storage_start_time"].ToLong();
                SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.Init(cardStorageStartTime);
            }

            //プロデューサーランクSSSを有効にする場合の閾値取得
            if (commonDefine.Keys.Contains("rank_sss_rank_condition"))
                GameDefine.PRODUCER_RANK_SSS_RANK_CONDITION = commonDefine["rank_sss_rank_condition"].ToInt();

            //プロデューサーランクSSSを有効にする場合の累計獲得PRP値の閾値取得
            if (commonDefine.Keys.Contains("rank_sss_prp_condition"))
                GameDefine.PRODUCER_RANK_SSS_PRP_CONDITION = commonDefine["rank_sss_prp_condition"].ToInt();

            // For the SSS rank, live sort and master plus features, a start date that is present
            // is stored in TempData, and a missing one sets the matching GameDefine enable flag to
            // false. No branch in this method sets those three flags back to true, so once cleared
            // here they stay cleared for later parses in the same process.
            if (commonDefine.Keys.Contains("rank_sss_start_date"))
            {
                SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp.rankSSSEnableDate = commonDefine["rank_sss_start_date"].ToInt();
            }
            else
                GameDefine.PRODUCER_RANK_SSS_ENABLE = false;

            //新規ライブ並び順を有効にする場合の解放日時
            if(commonDefine.Keys.Contains("live_sort_add_start_time"))
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp.liveSortAddEnableDate = commonDefine["live_sort_add_start_time"].ToInt();
            }
            else
                GameDefine.LIVE_SORT_ADD_ENABLE = false;

            //マスタープラスを有効にする場合
            if(commonDefine.Keys.Contains("master_plus_start_date"))
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp.liveMasterPlusEnableDate = commonDefine["master_plus_start_date"].ToInt();
            }
            else
                GameDefine.MASTER_PLUS_ENABLE = false;

            // The three guest reload settings require both the key and an integer value; a missing
            // key or a non-integer value leaves the earlier TempData value in place.
            if (commonDefine.Keys.Contains("live_reload_start_time") && commonDefine["live_reload_start_time"].IsInt)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp.guestReloadStartTime = commonDefine["live_reload_start_time"].ToInt();
            }
            if (commonDefine.Keys.Contains("live_reload_limit_count") && commonDefine["live_reload_limit_count"].IsInt)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp.guestReloadLimitCount = commonDefine["live_reload_limit_count"].ToInt();
            }
            if (commonDefine.Keys.Contains("live_reload_cool_time") && commonDefine["live_reload_cool_time"].IsInt)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp.guestReloadCoolTime = commonDefine["live_reload_cool_time"].ToInt();
            }

            //部屋の最大枠拡張数
            if (commonDefine.Keys.Contains("room_expanding_count"))
            {
                // Only room_expanding_count is checked; room_expanding_jewel and
                // room_expanding_max are read without checks, so the three values must arrive
                // together.
                GameDefine.ROOM_EXPAND_COUNT = commonDefine["room_expanding_count"].ToInt();
                GameDefine.ROOM_EXPAND_JEWEL = commonDefine["room_expanding_jewel"].ToInt();
                GameDefine.ROOM_STOREHOUSE_MAX = commonDefine["room_expanding_max"].ToInt();
            }

            //交換所を有効にする場合
            ExchangeDefine.EXCHANGE_SHOP_ENABLE = false;
            //マネー交換所を有効にするか状態を変更する
            if (commonDefine.Keys.Contains("exchange_money_start_date"))
            {
                // Both exchange enable flags are forced to false before their start dates are
                // stored, and this method never sets them to true, so after it runs they are false
                // whatever dates arrive; only the dates are kept for later use.
                SingletonMonoBehaviour<TempData>.instance.exchangeTempData.exchangeMoneyEnableDate = commonDefine["exchange_money_start_date"].ToInt();
            }

            //アイテム交換所を有効にする場合
            ExchangeDefine.EXCHANGE_ITEM_ENABLE = false;
            //アイテム交換所を有効にするか状態を変更する
            if (commonDefine.Keys.Contains("exchange_item_start_date"))
            {
                SingletonMonoBehaviour<TempData>.instance.exchangeTempData.exchangeItemEnableDate = commonDefine["exchange_item_start_date"].ToInt();
            }

            // VER_250_ENABLE is likewise reset to false on every parse, and only the start date is
            // stored when the key is present.
            NameCardDefine.VER_250_ENABLE = false;
            if (commonDefine.Keys.Contains("name_card_v250_start_time"))
            {
                SingletonMonoBehaviour<TempData>.instance.nameCardTempData.v250StartDate = commonDefine["name_card_v250_start_time"].ToInt();
            }

            if (commonDefine.Keys.Contains("add_unit_num_start_time"))
            {
                // CheckUnitAddEnabled runs only after unitAddStartDate has been assigned from the
                // response, and only when the key is present; without the key neither the date nor
                // the check changes anything.
                TempData.UnitTempData unit = SingletonMonoBehaviour<TempData>.instance.unitTempData;
                unit.unitAddStartDate = commonDefine["add_unit_num_start_time"].ToInt();

                //追加ユニットを使用できるかチェックする
                unit.CheckUnitAddEnabled();
            }

            // DRESS_SHOP_ENABLE is reset to false first. When the start time exists,
            // CheckDressShopEnable runs after the new date is stored, so any change it makes is
            // based on this response.
            GameDefine.DRESS_SHOP_ENABLE = false;
            if (commonDefine.Keys.Contains("dress_shop_start_time"))
            {
                TempData.DressTempData dressTemp = SingletonMonoBehaviour<TempData>.instance.dressTempData;
                dressTemp.dressShopEnableDate = commonDefine["dress_shop_start_time"].ToInt();
                dressTemp.CheckDressShopEnable();
            }

            // ユーザ情報.
            LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            // serverStep defaults to End, and the server's tutorial_flag is read only while the
            // local step is not Finish. A locally finished tutorial therefore always takes the End
            // case below, which sets the step to Finish again and sets isFirstVersion to true on
            // every parse.
            TutorialDefine.eTutorialServerStep serverStep = TutorialDefine.eTutorialServerStep.End;
            if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
            {
                // The server value is cast straight to the server step enum; a number with no
                // named member still reaches the switch and falls to its default.
                serverStep = (TutorialDefine.eTutorialServerStep)ResponseData["data"]["user_info"]["tutorial_flag"].ToInt();
            }

            // Maps each server tutorial stage to the local step where the client resumes. For
            // example a server Gacha maps to the local Gacha step, Live_1_Result maps to
            // TrainingLiveResult and Live_2_Play maps to Live. Any unlisted value hits default and
            // leaves the local step unchanged.
            switch (serverStep)
            {
                case TutorialDefine.eTutorialServerStep.None:
                    tutorialData.step = TutorialDefine.eTutorialStep.Rule;
                    break;
                case TutorialDefine.eTutorialServerStep.Story_1:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryOpening;
                    break;
                case TutorialDefine.eTutorialServerStep.Select_Card:
                    tutorialData.step = TutorialDefine.eTutorialStep.IdolSelect;
                    break;
                case TutorialDefine.eTutorialServerStep.Story_2:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryIdol;
                    break;
                case TutorialDefine.eTutorialServerStep.Gacha:
                    tutorialData.step = TutorialDefine.eTutorialStep.Gacha;
                    break;
                case TutorialDefine.eTutorialServerStep.Live_1:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryTrainingLive;
                    break;
                case TutorialDefine.eTutorialServerStep.Live_1_Result:
                    tutorialData.step = TutorialDefine.eTutorialStep.TrainingLiveResult;
                    break;
                case TutorialDefine.eTutorialServerStep.Evolve:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryEvolution;
                    break;
                case TutorialDefine.eTutorialServerStep.Live_2:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryLive;
                    break;
                case TutorialDefine.eTutorialServerStep.Live_2_Play:
                    tutorialData.step = TutorialDefine.eTutorialStep.Live;
                    break;
                case TutorialDefine.eTutorialServerStep.Live_2_Result:
                    tutorialData.step = TutorialDefine.eTutorialStep.LiveResult;
                    break;
                case TutorialDefine.eTutorialServerStep.Room:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryRoom;
                    break;
                case TutorialDefine.eTutorialServerStep.Edit_Name:
                    tutorialData.step = TutorialDefine.eTutorialStep.StoryNameEdit;
                    break;
                case TutorialDefine.eTutorialServerStep.End:
                    tutorialData.step = TutorialDefine.eTutorialStep.Finish;
                    // Only the End case touches isFirstVersion; every other case changes the step
                    // alone.
                    tutorialData.isFirstVersion = true;
                    break;
                default:
                    break;
            }

            // The mapped step is saved before any branching, so it is persisted even if a later
            // lookup in this method fails.
            tutorialData.Save();

            // Tutorial branch: while the tutorial is unfinished only user info, cards, units, the
            // gacha result and live result data are stored. The block ends with its own return, so
            // the display refresh, scene time update and isDayChange reset at the end of Parse are
            // never reached here.
            if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
            {
                string key = string.Empty;

                // ユーザ情報.
                if (ResponseData["data"].Keys.Contains(key = "user_info"))
                {
                    JsonData userInfo = ResponseData["data"]["user_info"];

                    // Unlike the post-tutorial branch, this copy skips viewer_id, producer rank,
                    // birth, payment data, emblem and support ids. stamina is read early but
                    // assigned after recoveryTime, the same order the other branch ends with; keep
                    // both branches consistent when changing either.
                    WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

                    userData.userName = userInfo["name"].ToString();
                    userData.comment = userInfo["comment"].ToString();
                    userData.cardMaxNum = userInfo["max_card_num"].ToInt();
                    userData.roomStrageMaxNum = userInfo["max_room_storage_num"].ToInt();
                    userData.friendPoint = userInfo["friend_pt"].ToInt();
                    userData.jewelPurchase = userInfo["jewel"].ToInt();
                    userData.jewelFree = userInfo["free_jewel"].ToInt();
                    userData.money = userInfo["gold"].ToInt();
                    int stamina = userInfo["stamina"].ToInt();
                    userData.level = userInfo["level"].ToInt();
                    userData.totalExp = userInfo["exp"].ToInt();
                    userData.fan = userInfo["fan"].ToInt();
                    long staminaHealTime = userInfo["stamina_heal_time"].ToLong();
                    userData.recoveryTime = staminaHealTime;
                    userData.stamina = stamina;
                }

                // ユーザカード.
                if (ResponseData["data"].Keys.Contains(key = "user_card_list"))
                {
                    // The card list is applied before the unit list on purpose: the unit loop
                    // below looks cards up by serial, so the cards it needs must already be in
                    // WorkCardData.
                    WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

                    JsonData userCardList = ResponseData["data"]["user_card_list"];
                    for (int i = 0; i < userCardList.Count; i++)
                    {
                        JsonData json = userCardList[i];
                        // The explicit (int) casts on JsonData require integer JSON values;
                        // LitJson throws an InvalidCastException for any other type. AddCardData
                        // is called for every entry with its serial id, and the remaining fields
                        // are set on the object it returns.
                        int serialId = (int)json["serial_id"];
                        int cardId = (int)json["card_id"];
                        WorkCardData.CardData cardWorkData = cardData.AddCardData(serialId);
                        cardWorkData.SetCardId(cardId);
                        cardWorkData.exp = (int)json["exp"];
                        cardWorkData.step = (int)json["step"];
                        cardWorkData.love = (int)json["love"];
                        cardWorkData.SetLiveSkillLevel((int)json["skill_level"]);
                        // カード管理.
                        int protect = (int)json["protect"];
                        // protect packs two values: bit 0 is the lock flag and the tens part is
                        // the storage index. For protect 31, 31 & 1 = 1 so isProtect is true, and
                        // Floor(31 / 10.0) = 3 so cardStorageIndex is 3; protect 20 gives an
                        // unlocked card in storage 2.
                        int lockFlag = protect & 1;
                        cardWorkData.isProtect = (lockFlag == 1);
                        int storageFlag = (int)Mathf.Floor(protect / 10.0f);
                        cardWorkData.cardStorageIndex = storageFlag;
                    }
                }

                // ユーザユニット.
                if (ResponseData["data"].Keys.Contains(key = "user_unit_list"))
                {
                    WorkUnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
                    TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

                    JsonData userUnitList = ResponseData["data"]["user_unit_list"];
                    JsonData userInfo = ResponseData["data"]["user_info"];
                    // unit_slot is one-based in the response and stored zero-based: unit_slot 3
                    // becomes 2. _selectUnitId is set before the loop, so the selected unit is the
                    // third list entry.
                    int unitSlot = userInfo["unit_slot"].ToInt() - 1;
                    liveTemp._selectUnitId = unitSlot;

                    for (int i = 0; i < userUnitList.Count; i++)
                    {
                        JsonData unit = userUnitList[i];
                        // In this branch the unit id comes from the list position, with the first
                        // entry being unit 1, not from a unit_id field, so the lookup expects ids
                        // 1 up to the list length to exist in the dictionary.
                        int unitId = i + 1;
                        WorkUnitData.UnitData workUnit = unitData.dictionary[unitId];
                        workUnit.unitName = (string)unit["name"];
                        // Every unit has five slots read from serial_id_0 to serial_id_4. A serial
                        // of 0 or less marks an empty slot, which still gets its serial and
                        // costume set but no card data copied.
                        for (int j = 0; j < 5; j++)
                        {
                            string serialCode = string.Format("serial_id_{0}", j);
                            int serialId = (int)unit[serialCode];
                            workUnit.SetUnitSerial(j, serialId);
                            if (serialId > 0)
                            {
                                // ここでカードデータ移しかえ
                                WorkCardData.CardData card = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)unit[serialCode]);

                                //--- 端末内カードシリアルIDを保持しているキー達を入れかえ ---
                                if (j == 0)
                                {
                                    // While the tutorial has not passed Evolution, the leader
                                    // card's id is reset to its series id. exp, starLessonStep and
                                    // love are saved first and written back after SetCardId, so
                                    // those values survive the id change; note that starLessonStep
                                    // is written into step.
                                    if (((int)tutorialData.step) <= (int)TutorialDefine.eTutorialStep.Evolution)
                                    {
                                        // 先頭カードのカードIDをシリーズIDに合わせる.
                                        int cardExp = (int)card.exp;
                                        int liveStarLessonStep = (int)card.starLessonStep;
                                        int cardLove = (int)card.love;

                                        card.SetCardId((int)card.GetSeriesId());
                                        card.exp = cardExp;
                                        card.step = liveStarLessonStep;
                                        card.love = cardLove;
                                    }

                                    // The leader card's series id picks the tutorial type: the
                                    // three fixed ids map to Cute, Cool and Passion, and any other
                                    // id leaves tutorialData.type unchanged. The result is saved
                                    // at once, for every leader card, whether or not the type
                                    // changed.
                                    if ((int)card.GetSeriesId() == 100001)
                                    {
                                        tutorialData.type = (int)TutorialDefine.eTutorialType.Cute;
                                    }
                                    else if ((int)card.GetSeriesId() == 200001)
                                    {
                                        tutorialData.type = (int)TutorialDefine.eTutorialType.Cool;
                                    }
                                    else if ((int)card.GetSeriesId() == 300001)
                                    {
                                        tutorialData.type = (int)TutorialDefine.eTutorialType.Passion;
                                    }
                                    tutorialData.Save();
                                }

                                //-------------------------------------------------------------

                                liveTemp.SetUnitCardData(j, card);
                            }
                            // ParseUnitCostume runs for every slot, occupied or empty, so each
                            // slot's costume ends up either as dress_type_j or 0.
                            ParseUnitCostume(workUnit, unit, j);
                        }
                        // メインユニットフラグ.
                        if (i == unitSlot)
                        {
                            // isMain compares the list position with the zero-based unitSlot, so
                            // exactly one unit is main when unitSlot falls within the list and
                            // none is main otherwise; every unit's flag is rewritten either way.
                            workUnit.isMain = true;
                        }
                        else
                        {
                            workUnit.isMain = false;
                        }
                    }
                }

                // ガチャ結果.
                if (ResponseData["data"].Keys.Contains(key = "gacha_result"))
                {
                    TempData.GachaTempData gachaTemp = SingletonMonoBehaviour<TempData>.instance.gachaTemp;
                    // gachaTemp is cleared before the tutorial gacha results are added, so only
                    // this response's cards remain. Each reward_id becomes a GachaGetCardData
                    // built with the same fixed remaining arguments.
                    gachaTemp.Clear();
                    JsonData gachaResult = ResponseData["data"]["gacha_result"];
                    for (int i = 0; i < gachaResult.Count; i++)
                    {
                        JsonData data = gachaResult[i];
                        int cardId = data["reward_id"].ToInt();
                        GachaGetCardData get = new GachaGetCardData(cardId, 1, 0, 1, 0);
                        gachaTemp.Add(get);
                    }
                }

                // At TrainingLiveResult the love and fan lists are appended to liveResultTemp
                // without clearing it first, unlike the LiveResult branch below, which calls Clear
                // before filling. add_love is applied here only when present.
                if (tutorialData.step == TutorialDefine.eTutorialStep.TrainingLiveResult)
                {
                    if (ResponseData["data"].Keys.Contains(key = "add_love"))
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = ResponseData["data"]["add_love"].ToInt();
                    }

                    // ユーザカードの好感度情報.
                    if (ResponseData["data"].Keys.Contains(key = "love_list"))
                    {
                        WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

                        JsonData loveList = ResponseData["data"]["love_list"];
                        for (int i = 0; i < loveList.Count; i++)
                        {
                            JsonData love = loveList[i];
                            // Each love entry is recorded with its serial id and its before and
                            // after values, all read without key checks, so every entry must carry
                            // all three fields.
                            TempData.LiveResultTempData.LoveData data = new TempData.LiveResultTempData.LoveData();

                            data.serialId = love["serial_id"].ToInt();
                            data.beforeLove = love["before_love"].ToInt();
                            data.afterLove = love["after_love"].ToInt();

                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add(data);

                            // Besides recording before and after love for the result data, the
                            // stored card in WorkCardData gets afterLove, so the card store
                            // already holds the new value.
                            WorkCardData.CardData card = cardData.GetCardDataWithSerial((int)data.serialId);
                            card.love = data.afterLove;
                        }
                    }

                    // ユーザのアイドルファン数情報.
                    if (ResponseData["data"].Keys.Contains(key = "fan_list"))
                    {
                        JsonData fanList = ResponseData["data"]["fan_list"];
                        for (int i = 0; i < fanList.Count; i++)
                        {
                            JsonData fan = fanList[i];
                            // Fan entries are only recorded for the result data; nothing in the
                            // card or character stores is updated from them here.
                            TempData.LiveResultTempData.FanData data = new TempData.LiveResultTempData.FanData();

                            data.charaId = fan["chara_id"].ToInt();
                            data.beforeFan = fan["before_fan"].ToInt();
                            data.afterFan = fan["after_fan"].ToInt();

                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add(data);
                        }
                    }
                }
                else
                    if (tutorialData.step == TutorialDefine.eTutorialStep.LiveResult)
                    {
                        WorkUserData.UserData workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

                        // LiveResult clears liveResultTemp before filling it, then reads add_love
                        // without a key check, so the response must include add_love at this step.
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();

                        // 加算される愛情値.
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = ResponseData["data"]["add_love"].ToInt();

                        // ユーザ情報.
                        if (ResponseData["data"].Keys.Contains(key = "user_update_info"))
                        {
                            // The user_update_info fields are copied into the result data first
                            // and then, after the stamina and rank block, into the work user data,
                            // so the display refresh at the end of this block sees the new level,
                            // exp, gold, fan and friend points.
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeLevel = ResponseData["data"]["user_update_info"]["before_level"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterLevel = ResponseData["data"]["user_update_info"]["after_level"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addExp = ResponseData["data"]["user_update_info"]["add_exp"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp = ResponseData["data"]["user_update_info"]["exp"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addGold = ResponseData["data"]["user_update_info"]["add_gold"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold = ResponseData["data"]["user_update_info"]["gold"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFan = ResponseData["data"]["user_update_info"]["add_fan"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan = ResponseData["data"]["user_update_info"]["fan"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFriendPt = ResponseData["data"]["user_update_info"]["add_friend_pt"].ToInt();
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.friendPt = ResponseData["data"]["user_update_info"]["friend_pt"].ToInt();
                            //追加分
                            {
                                MasterUserLevel masterUserLevel = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel;
                                MasterUserLevel.UserLevel userLevel = masterUserLevel.Get(1);

                                // beforestamina is the maximum stamina of level 1 from the user
                                // level master, and afterstamina is the current stamina from the
                                // work user data, read before level and exp are overwritten below.
                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforestamina = userLevel.maxStamina;
                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterstamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();

                                // producerRank is forced to 1, so beforeProducerRank is always 1
                                // here. afterProducerRank takes producer_rank when it is sent and
                                // then also becomes the work user rank; otherwise it equals the
                                // before value, 1.
                                workUserData.producerRank = 1;
                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank = workUserData.producerRank;

                                if (ResponseData["data"]["user_update_info"].Keys.Contains("producer_rank"))
                                {
                                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = ResponseData["data"]["user_update_info"]["producer_rank"].ToInt();
                                    workUserData.producerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank;
                                }
                                else
                                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank;
                            }


                            // The work user data takes the after values rather than adding the
                            // deltas: level comes from afterLevel and totalExp from exp, not from
                            // addExp.
                            workUserData.level = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterLevel;
                            workUserData.totalExp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp;
                            workUserData.money = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold;
                            workUserData.fan = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan;
                            workUserData.friendPoint = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.friendPt;


                            // The user display is refreshed here because this branch returns
                            // before the refresh at the end of Parse.
                            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
                        }

                        // ユーザカードの好感度情報.
                        if (ResponseData["data"].Keys.Contains(key = "love_list"))
                        {
                            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

                            JsonData loveList = ResponseData["data"]["love_list"];
                            for (int i = 0; i < loveList.Count; i++)
                            {
                                JsonData love = loveList[i];
                                TempData.LiveResultTempData.LoveData data = new TempData.LiveResultTempData.LoveData();

                                data.serialId = love["serial_id"].ToInt();
                                data.beforeLove = love["before_love"].ToInt();
                                data.afterLove = love["after_love"].ToInt();

                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add(data);

                                WorkCardData.CardData card = cardData.GetCardDataWithSerial((int)data.serialId);
                                card.love = data.afterLove;
                            }
                        }

                        // ユーザのアイドルファン数情報.
                        if (ResponseData["data"].Keys.Contains(key = "fan_list"))
                        {
                            JsonData fanList = ResponseData["data"]["fan_list"];
                            for (int i = 0; i < fanList.Count; i++)
                            {
                                JsonData fan = fanList[i];
                                TempData.LiveResultTempData.FanData data = new TempData.LiveResultTempData.FanData();

                                data.charaId = fan["chara_id"].ToInt();
                                data.beforeFan = fan["before_fan"].ToInt();
                                data.afterFan = fan["after_fan"].ToInt();

                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add(data);
                            }
                        }

                        // ドロップリスト.
                        if (ResponseData["data"].Keys.Contains(key = "drop_list"))
                        {
                            JsonData liveDropList = ResponseData["data"]["drop_list"];
                            for (int i = 0; i < liveDropList.Count; i++)
                            {
                                JsonData liveDrop = liveDropList[i];
                                TempData.LiveResultTempData.DropData data = new TempData.LiveResultTempData.DropData();

                                // Each drop starts with rareType -1 and dropType 0 whatever its
                                // reward type. Card drops then read card_level and card_exp as
                                // required fields, and step, love and skill level as optional with
                                // the defaults 0, 0 and 1.
                                data.id = liveDrop["id"].ToInt();
                                data.rewardType = liveDrop["reward_type"].ToInt();
                                data.num = liveDrop["num"].ToInt();
                                data.rareType = -1;
                                data.dropType = 0;


                                // 報酬プレゼント対応.
                                if (data.rewardType == (int)MasterReward.ItemType.Card)
                                {
                                    // カードがドロップしている場合.
                                    data.cardLevel = liveDrop["card_level"].ToInt();
                                    data.cardExp = liveDrop["card_exp"].ToInt();
                                    if (liveDrop.Keys.Contains("card_step"))
                                    {
                                        data.cardStep = liveDrop["card_step"].ToInt();
                                    }
                                    else
                                    {
                                        data.cardStep = 0;
                                    }
                                    if (liveDrop.Keys.Contains("card_love"))
                                    {
                                        data.cardLove = liveDrop["card_love"].ToInt();
                                    }
                                    else
                                    {
                                        data.cardLove = 0;
                                    }
                                    if (liveDrop.Keys.Contains("card_skill_level"))
                                    {
                                        data.cardSkillLevel = liveDrop["card_skill_level"].ToInt();
                                    }
                                    else
                                    {
                                        data.cardSkillLevel = 1;
                                    }
                                    // New(抜き取り)かどうか.
                                    if (liveDrop["is_new"].ToInt() == 1)
                                    {
                                        // is_new is required on card drops; only the value 1 marks
                                        // the card as new, and any other number gives false.
                                        data.isNew = true;
                                    }
                                    else
                                    {
                                        data.isNew = false;
                                    }
                                }
                                else
                                {
                                    // カード以外.
                                    data.cardLevel = 0;
                                    // Non-card drops get the same defaults a card drop gets for
                                    // missing keys, plus level and exp 0 and isNew false, so every
                                    // field holds a defined value.
                                    data.cardExp = 0;
                                    data.cardLove = 0;
                                    data.cardSkillLevel = 1;
                                    data.cardStep = 0;
                                    data.isNew = false;
                                }

                                // Drops are first stored in response order; the block below then
                                // reorders them.
                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(data);
                            }


                            // ドロップの表示をカードが先になる様にカードとその他を分ける.
                            List<TempData.LiveResultTempData.DropData> TypeCard = new List<TempData.LiveResultTempData.DropData>();
                            // The drop list is split into cards and others and rebuilt with cards
                            // first while keeping each group's own order: [item A, card B, item C,
                            // card D] becomes [card B, card D, item A, item C].
                            List<TempData.LiveResultTempData.DropData> TypeOtherCard = new List<TempData.LiveResultTempData.DropData>();
                            for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Count; i++)
                            {
                                TempData.LiveResultTempData.DropData temp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i];
                                if (temp.rewardType == (int)MasterReward.ItemType.Card)
                                {
                                    TypeCard.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
                                }
                                else
                                {
                                    TypeOtherCard.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
                                }
                            }
                            // Clearing is safe because both partition lists already hold every
                            // entry read from the list; both loops below must run to put them all
                            // back.
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Clear();
                            for (int i = 0; i < TypeCard.Count; i++)
                            {
                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(TypeCard[i]);
                            }

                            for (int i = 0; i < TypeOtherCard.Count; i++)
                            {
                                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(TypeOtherCard[i]);
                            }
                        }
                    }
                // This return ends the tutorial branch with the base result, which is 1 at this
                // point; the scene time updates, NetworkManager.connectStamp and the isDayChange
                // reset at the end of Parse are not reached while the tutorial is unfinished.
                return ret;
            }

            // Post-tutorial path: userDataObj is used from here to the end, including the default
            // emblem and emblem list near the bottom.
            WorkUserData.UserData userDataObj = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

            {
                string key = string.Empty;

                // ユーザ情報.
                if (ResponseData["data"].Keys.Contains(key = "user_info"))
                {
                    JsonData userInfo = ResponseData["data"]["user_info"];

                    // The full branch also reads viewer_id, producer_rank, birth, sum_of_money and
                    // last_payment_date, all without key checks, so the response must provide them
                    // whenever user_info is present.
                    userDataObj.userId = userInfo["viewer_id"].ToInt();
                    userDataObj.userName = userInfo["name"].ToString();
                    userDataObj.comment = userInfo["comment"].ToString();
                    userDataObj.cardMaxNum = userInfo["max_card_num"].ToInt();
                    userDataObj.roomStrageMaxNum = userInfo["max_room_storage_num"].ToInt();
                    userDataObj.friendPoint = userInfo["friend_pt"].ToInt();
                    userDataObj.jewelPurchase = userInfo["jewel"].ToInt();
                    userDataObj.jewelFree = userInfo["free_jewel"].ToInt();
                    userDataObj.money = userInfo["gold"].ToInt();
                    userDataObj.stamina = userInfo["stamina"].ToInt();
                    userDataObj.level = userInfo["level"].ToInt();
                    userDataObj.totalExp = userInfo["exp"].ToInt();
                    userDataObj.fan = userInfo["fan"].ToInt();
                    userDataObj.producerRank = userInfo["producer_rank"].ToInt();
                    userDataObj.birth = userInfo["birth"].ToInt();
                    userDataObj.sumOfMoney = userInfo["sum_of_money"].ToInt();
                    userDataObj.lastPaymentDate = userInfo["last_payment_date"].ToInt();
                    long staminaHealTime = userInfo["stamina_heal_time"].ToLong();
                    userDataObj.recoveryTime = staminaHealTime;
                    // stamina is assigned twice, the second time after recoveryTime; both
                    // assignments read the same JSON value.
                    userDataObj.stamina = userInfo["stamina"].ToInt();
                    if (userInfo.Keys.Contains("emblem_id"))
                    {
                        userDataObj.emblemId = userInfo["emblem_id"].ToInt();
                    }
                    if (userInfo.Keys.Contains("leader_serial_id"))
                    {
                        userDataObj.leaderSerialId = userInfo["leader_serial_id"].ToInt();
                    }
                    if (userInfo.Keys.Contains("support_serial_id_1"))
                    {
                        // The four optional support serial ids map by suffix: 1 to Cute, 2 to
                        // Cool, 3 to Passion and 4 to All. A missing key leaves that attribute's
                        // support serial unchanged from an earlier load.
                        userDataObj.SetSupportSerialId(GameDefine.eAttributeType.Cute, userInfo["support_serial_id_1"].ToInt());
                    }
                    if (userInfo.Keys.Contains("support_serial_id_2"))
                    {
                        userDataObj.SetSupportSerialId(GameDefine.eAttributeType.Cool, userInfo["support_serial_id_2"].ToInt());
                    }
                    if (userInfo.Keys.Contains("support_serial_id_3"))
                    {
                        userDataObj.SetSupportSerialId(GameDefine.eAttributeType.Passion, userInfo["support_serial_id_3"].ToInt());
                    }
                    if (userInfo.Keys.Contains("support_serial_id_4"))
                    {
                        userDataObj.SetSupportSerialId(GameDefine.eAttributeType.All, userInfo["support_serial_id_4"].ToInt());
                    }
                }

                // ユーザカード.
                if (ResponseData["data"].Keys.Contains(key = "user_card_list"))
                {
                    WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

                    JsonData userCardList = ResponseData["data"]["user_card_list"];
                    for (int i = 0; i < userCardList.Count; i++)
                    {
                        JsonData json = userCardList[i];
                        int serialId = (int)json["serial_id"];
                        WorkCardData.CardData cardWorkData = cardData.AddCardData(serialId);
                        cardWorkData.SetCardId((int)json["card_id"]);
                        // Same card decoding as in the tutorial branch, with the same packed
                        // protect value; for example protect 11 gives a locked card with storage
                        // index 1.
                        cardWorkData.step = (int)json["step"];
                        cardWorkData.exp = (int)json["exp"];
                        cardWorkData.love = (int)json["love"];
                        cardWorkData.SetLiveSkillLevel((int)json["skill_level"]);
                        // カード管理.
                        int protect = (int)json["protect"];
                        int lockFlag = protect & 1;
                        cardWorkData.isProtect = (lockFlag == 1);
                        int storageFlag = (int)Mathf.Floor(protect / 10.0f);
                        cardWorkData.cardStorageIndex = storageFlag;
                    }
                }

                // ユーザーキャラクター
                if (ResponseData["data"].Keys.Contains(key = "user_chara_list"))
                {
                    WorkCharaData charaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;

                    JsonData userCharaList = ResponseData["data"]["user_chara_list"];
                    // The count is read once before the loop; AddCharaData gets each chara_id and
                    // fan total with false as its third argument.
                    for (int i = 0, count = userCharaList.Count; i < count; ++i)
                    {
                        JsonData json = userCharaList[i];
                        int charaId = json["chara_id"].ToInt();
                        int fan = json["fan"].ToInt();

                        // キャラクター追加.
                        charaData.AddCharaData(charaId, fan, false);
                    }

                    // サーバから取得したデータのみが取得可能なキャラ取得対象.
                    SingletonMonoBehaviour<LocalData>.instance.titleCallCharacterSaveData.AddTitleCallChara(2);
                    // After the character list is loaded, the title call data gets the fixed entry
                    // 2 and is saved; this runs only when user_chara_list is present in the
                    // response.
                    SingletonMonoBehaviour<LocalData>.instance.titleCallCharacterSaveData.Save();

                }

                if (ResponseData["data"].Keys.Contains(key = "user_chara_potential"))
                {
                    WorkCharaData charaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
                    JsonData userCharaPotentialList = ResponseData["data"]["user_chara_potential"];
                    for (int i = 0, count = userCharaPotentialList.Count; i < count; ++i)
                    {
                        JsonData json = userCharaPotentialList[i];
                        int charaId = json["chara_id"].ToInt();
                        int param1 = json["param_1"].ToInt();
                        int param2 = json["param_2"].ToInt();
                        int param3 = json["param_3"].ToInt();
                        int param4 = json["param_4"].ToInt();
                        // Each potential entry carries four parameters, all required, which are
                        // passed in order to SetCharaPotential for its chara_id.
                        charaData.SetCharaPotential(charaId, param1, param2, param3, param4);
                    }
                }

                // グループ.
                int groupId = ResponseData["data"]["user_guerrilla_group_id"].ToInt();
                // user_guerrilla_group_id is read without a key check and is written to disk
                // through the account data's Save at once.
                SingletonMonoBehaviour<LocalData>.instance.accountData.groupId = groupId;
                SingletonMonoBehaviour<LocalData>.instance.accountData.Save();

                // スケジュール情報.
                WorkScheduleData scheduleData = SingletonMonoBehaviour<WorkDataManager>.instance.scheduleData;
                // schedule_list and its guerrilla_daily_schedule_list are required as well;
                // neither is checked before use.
                JsonData scheduleList = ResponseData["data"]["schedule_list"];
                // ゲリラ通知
                LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
                // ゲリラ情報.
                JsonData guerrillaDailyScheduleList = scheduleList["guerrilla_daily_schedule_list"];
				// Cancellation runs before the loop and receives the new list length as its count;
				// the requests inside the loop then pass the list index i as their first argument.
				SingletonMonoBehaviour<PushNotificationManager>.instance.CancelAllLocalNotificationGuerrilla(guerrillaDailyScheduleList.Count);
                // The server time is taken once, so every schedule entry is compared against the
                // same moment even if the loop takes time.
                long lastTimeStamp = TimeUtil.GetServerTimeStamp();
                for (int i = 0; i < guerrillaDailyScheduleList.Count; ++i)
                {
                    int id = guerrillaDailyScheduleList[i]["guerrilla_type"].ToInt();
                    int startTime = guerrillaDailyScheduleList[i]["start_time"].ToInt();
                    int endTime = guerrillaDailyScheduleList[i]["end_time"].ToInt();
                    // An entry is used only when type, start and end are all positive. It is
                    // always added to the schedule, but a notification is requested only if the
                    // user enabled guerrilla notices and the start has not passed: with server
                    // time 1200, start 1000 is scheduled without a notice and start 1500 gets one.
                    if (id > 0 && startTime > 0 && endTime > 0)
                    {
                        scheduleData.AddSchedule(WorkScheduleData.eScheduleType.Guerrilla, id, startTime, endTime);
                        //ゲリラ通知設定
                        {
                            if (option.isNoticeGuerrilla && startTime >= lastTimeStamp)
                            {
                                SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationGuerrilla(i, startTime);
                            }
                        }
                    }
                }

                // ユーザユニット.
                if (ResponseData["data"].Keys.Contains(key = "user_info") && ResponseData["data"].Keys.Contains(key = "user_unit_list"))
                {
                    WorkUnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;

                    JsonData userInfo = ResponseData["data"]["user_info"];
                    JsonData userUnitList = ResponseData["data"]["user_unit_list"];
                    // Here both user_info and user_unit_list must exist. The unit id comes from
                    // each entry's unit_id field, while isMain still compares the list position
                    // with unit_slot minus 1, so the two only agree when the list is in unit
                    // order.
                    int unitSlot = userInfo["unit_slot"].ToInt() - 1;

                    for (int i = 0; i < userUnitList.Count; i++)
                    {
                        JsonData unit = userUnitList[i];
                        int unitId = (int)unit["unit_id"];

                        WorkUnitData.UnitData workUnit = unitData.dictionary[unitId];
                        workUnit.unitName = (string)unit["name"];
                        // Each unit gets its five serials from serial_id_0 to serial_id_4 and a
                        // costume per slot; unlike the tutorial branch, no card data is copied
                        // into liveTemp.
                        for (int j = 0; j < 5; j++)
                        {
                            string serialCode = string.Format("serial_id_{0}", j);
                            workUnit.SetUnitSerial(j, (int)unit[serialCode]);
                            ParseUnitCostume(workUnit, unit, j);
                        }

                        // メインユニットフラグ.
                        if (i == unitSlot)
                        {
                            workUnit.isMain = true;
                        }
                        else
                        {
                            workUnit.isMain = false;
                        }
                    }
                }

                // ルーム設定.
                if (ResponseData["data"].Keys.Contains(key = "room_unit_info"))
                {
                    WorkFavoriteData workFavoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData;

                    JsonData roomUnitInfo = ResponseData["data"]["room_unit_info"];

                    int unitNo = 0;

                    for (int i = 0; i < roomUnitInfo.Count; i++)
                    {
                        // room_id is one-based and converted to the zero-based key of
                        // favoriteData.dictionary, so room 1 fills entry 0; each room also has
                        // five slots.
                        unitNo = roomUnitInfo[i]["room_id"].ToInt() - 1;
                        WorkFavoriteData.FavoriteData favoriteData = workFavoriteData.dictionary[unitNo];
                        for (int j = 0; j < 5; j++)
                        {
                            string serialCode = string.Format("serial_id_{0}", j);
                            favoriteData.SetUnitSerial(j, roomUnitInfo[i][serialCode].ToInt());

                            string changeFlagCode = string.Format("change_flag_{0}", j);
                            // A slot's change flag is true only when change_flag_j equals
                            // workFavoriteData.CHANGE_INT; any other value sets it false, so all
                            // five flags are rewritten on each parse.
                            if (roomUnitInfo[i][changeFlagCode].ToInt() == workFavoriteData.CHANGE_INT)
                            {
                                favoriteData.SetUnitChangeFlag(j, true);
                            }
                            else
                            {
                                favoriteData.SetUnitChangeFlag(j, false);
                            }
                        }
                        favoriteData.roomName = roomUnitInfo[i]["name"].ToString();
                    }
                }
                // 最大部屋ユニットIDの設定.
                if (ResponseData["data"].Keys.Contains(key = "max_room_num"))
                {
                    WorkFavoriteData workFavoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData;
                    // max_room_num is stored as sent, with no conversion, unlike the room and home
                    // ids around it.
                    workFavoriteData.maxRoomNo = ResponseData["data"]["max_room_num"].ToInt();
                }
                // 部屋初期表示ユニットの設定.
                if (ResponseData["data"].Keys.Contains(key = "home_room_id"))
                {
                    WorkFavoriteData workFavoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData;
                    // home_room_id is one-based too; home_room_id 2 makes homeUnitNo 1, matching
                    // the zero-based room keys used above.
                    workFavoriteData.homeUnitNo = ResponseData["data"]["home_room_id"].ToInt() - 1;
                }

                // アイテムリスト.
                if (ResponseData["data"].Keys.Contains(key = "item_list"))
                {
                    WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

                    JsonData itemList = ResponseData["data"]["item_list"];
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        JsonData item = itemList[i];
                        int itemId = item["item_id"].ToInt();
                        int number = item["number"].ToInt();
                        // 使用期限を取得する
                        long useLimit = 0L;
                        // use_limit is optional; 0 is passed to itemData.Set when it is missing,
                        // while item_id and number are required.
                        if (item.Keys.Contains("use_limit"))
                        {
                            useLimit = item["use_limit"].ToLong();
                        }
                        itemData.Set(itemId, number, useLimit);
                    }
                }

                // ユーザライブリスト.
                if (ResponseData["data"].Keys.Contains(key = "user_live_list"))
                {
                    JsonData userLiveList = ResponseData["data"]["user_live_list"];
                    WorkLiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;
                    MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
                    for (int i = 0; i < userLiveList.Count; i++)
                    {
                        JsonData userLive = userLiveList[i];
                        // AddLiveDetailData is called for every entry keyed by live_detail_id, and
                        // the returned record is filled in place with scores, counts and reward
                        // ranks.
                        WorkLiveDetailData.LiveDetailData data = liveDetailData.AddLiveDetailData(userLive["live_detail_id"].ToInt());
                        data.highScore = userLive["max_score"].ToInt();
                        data.highCombo = userLive["max_combo"].ToInt();
                        data.clearNumber = userLive["clear_number"].ToInt();
                        data.playNumber = userLive["play_number"].ToInt();
                        data.maxScoreReward = userLive["score_rank"].ToInt();
                        data.maxComboReward = userLive["combo_rank"].ToInt();
                        data.maxClearNumberReward = userLive["clear_rank"].ToInt();

                        //直近プレイ時間取得します
                        if (userLive.Keys.Contains("update_time") && userLive.Keys.Contains("create_time"))
                        {
                            if (userLive["create_time"] != null && userLive["update_time"] != null)
                            {
                                string createAt = userLive["create_time"].ToString();
                                string updateAt = userLive["update_time"].ToString();

                                //updateAtに値が入っていても插入時はcreateAtと同じ時間が入ります
                                //プレイレコードを持っていた場合は更新時プレイ時間を更新しているので
                                //createAtと違うと判断して直近プレイ時間を更新します
                                if(data.playNumber != 0 || createAt != updateAt)
                                {
                                    // resentPlayTime is taken from update_time when the live has
                                    // been played at least once or the two times differ. A record
                                    // with playNumber 0 and equal create and update times keeps
                                    // its earlier resentPlayTime.
                                    data.resentPlayTime = TimeUtil.ToUnixTime(updateAt);
                                }
                            }
                        }

                        // The master live entry for this detail decides PRP: with prpFlag On, prp
                        // is highScore divided by 10000 using integer division, so a high score of
                        // 987654 gives 98; otherwise prp is 0.
                        MasterLiveData.LiveData liveData = masterLiveData.dictionary[(int)data.GetLiveDataId()];
                        //プロデュース経験値を計算します.
                        if (liveData.prpFlag == MasterLiveData.LivePrpFlag.On)
                        {
                            data.prp = (int)data.highScore / 10000;
                        }
                        else
                        {
                            data.prp = 0;
                        }

                        // status becomes 2 once the live has been cleared at least once and 1
                        // otherwise.
                        if ((int)data.clearNumber > 0)
                        {
                            data.status = 2;
                        }
                        else
                        {
                            data.status = 1;
                        }
                    }
                }

                // ライブ.
                if (ResponseData["data"].Keys.Contains(key = "music_list"))
                {
                    JsonData musicList = ResponseData["data"]["music_list"];
                    WorkLiveData workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData;

                    // The live dictionary is emptied before the required normal list and the
                    // optional sp list are added, so lives missing from this response disappear
                    // from the store.
                    workLiveData.dicitionary.Clear();
                    JsonData normalList = musicList["normal"];
                    for (int i = 0; i < normalList.Count; i++)
                    {
                        workLiveData.AddLiveData(normalList[i].ToInt());
                    }

                    if (musicList.Keys.Contains("sp"))
                    {
                        JsonData spList = musicList["sp"];
                        for (int i = 0; i < spList.Count; i++)
                        {
                            workLiveData.AddLiveData(spList[i].ToInt());
                        }
                    }

                    // The master plus term is set only when the key exists and the term master is
                    // loaded; otherwise the current term is left as it was.
                    if (musicList.Keys.Contains("master_plus_term_id") && SingletonMonoBehaviour<MasterDataManager>.instance.masterMasterPlusTerm != null)
                    {
                        int termId = musicList["master_plus_term_id"].ToInt();
                        SingletonMonoBehaviour<MasterDataManager>.instance.masterMasterPlusTerm.SetNowMasterPlusTerm(termId);
                    }

                    // The master plus list is processed after normal and sp, which gives the
                    // ContainsKey test its meaning: live 500 already in normal becomes All, while
                    // live 600 found only here is added and marked MasterPlusOnly.
                    if (musicList.Keys.Contains("master_plus_live_list"))
                    {
                        JsonData masterPlusLiveList = musicList["master_plus_live_list"];

                        for (int i = 0; i < masterPlusLiveList.Count; i++)
                        {
                            int liveId = masterPlusLiveList[i].ToInt();
                            if (workLiveData.dicitionary.ContainsKey(liveId))
                            {
                                workLiveData.dicitionary[liveId].playableStatus = LiveDefine.eLivePlayableStatus.All;
                            }
                            else
                            {
                                workLiveData.AddLiveData(liveId);
                                workLiveData.dicitionary[liveId].playableStatus = LiveDefine.eLivePlayableStatus.MasterPlusOnly;
                            }
                        }
                    }
                }

                // シーズンIDを
                if (ResponseData["data"].Keys.Contains(key = "season_id"))
                {
                    // With a season_id the current season is set from it, and without one it is
                    // set to -1; both paths require the season master to be loaded, or nothing
                    // changes.
                    if (SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData != null)
                    {
                        SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.SetNowLiveSeasonData(ResponseData["data"]["season_id"].ToInt());
                    }
                }
                else
                {
                    if (SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData != null)
                    {
                        // シーズンなしの場合の作成.
                        SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.SetNowLiveSeasonData(-1);
                    }
                }


                //この時点でのライブデータを取得可能かどうか時間によって判定させときます
                SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.UpdateListLiveDayTime();

                // PRPSの取得
                if(ResponseData["data"].Keys.Contains("prp_list"))
                {
                    // prp_list is handed whole to SetPrpList. The live day time update just above
                    // runs only after the live list, master plus term and season have been set, so
                    // it judges availability against the new data.
                    userDataObj.SetPrpList(ResponseData["data"]["prp_list"]);
                }


                // live日替わりボーナス
                if (ResponseData["data"].Keys.Contains(key = "live_daily_bonus_list"))
                {
                    JsonData liveDailyBonusList = ResponseData["data"]["live_daily_bonus_list"];
                    // Drop bonuses are replaced only when the object is non-empty and has a drop
                    // list; ClearBonusData runs inside that check, so a response without drops
                    // keeps the earlier bonus data.
                    if (liveDailyBonusList.Count > 0 && liveDailyBonusList.Keys.Contains("drop"))
                    {
                        MasterLiveDailyBonusDrop masterLiveDailyBonusData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDailyBonusDrop;
                        masterLiveDailyBonusData.ClearBonusData();
                        JsonData bonusList = liveDailyBonusList["drop"];
                        for (int i = 0; i < bonusList.Count; i++)
                        {
                            JsonData bonus = bonusList[i];
                            // Each bonus needs id, start_date and end_date; all three are read
                            // without checks.
                            masterLiveDailyBonusData.AddBonusData(bonus["id"].ToInt(), bonus["start_date"].ToInt(), bonus["end_date"].ToInt());
                        }
                    }

                }

                // ログインボーナスリストを
                if (ResponseData["data"].Keys.Contains(key = "login_bonus_list"))
                {
                    TempData.LoginBonusData tempData = SingletonMonoBehaviour<TempData>.instance.loginBonusData;
                    // Login bonus data is cleared before SetData so entries from an earlier load
                    // do not mix with this response's list.
                    tempData.Clear();
                    tempData.SetData(ResponseData["data"]["login_bonus_list"]);
                }

                // ピニャコラーダが発現可能状態かどうか.
                if(commonDefine.Keys.Contains("pinya_request_start_date") && commonDefine["pinya_request_start_date"].IsInt)
                {
                    // Both pinya settings require the key and an integer value; the start date is
                    // read as an int and widened to long.
                    SingletonMonoBehaviour<TempData>.instance.liveTemp._pinyaRandomSelectStartTime = (long)commonDefine["pinya_request_start_date"].ToInt();
                }

                // ピニャコラーダ.
                if (commonDefine.Keys.Contains("pinya_request_start_level") && commonDefine["pinya_request_start_level"].IsInt)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveTemp._pinyaRandoSelectUnlockPLevel = commonDefine["pinya_request_start_level"].ToInt();
                }

                // プレゼント数.
                if (ResponseData["data"].Keys.Contains(key = "present_count"))
                {
                    // present_count and liked_count are applied only when sent; otherwise the
                    // earlier counts remain.
                    SingletonMonoBehaviour<WorkDataManager>.instance.presentData.SetPresentNumber(ResponseData["data"]["present_count"].ToInt());
                }

                // 部屋のいいね数.
                if (ResponseData["data"].Keys.Contains(key = "liked_count"))
                {
                    JsonData liked_count_json = ResponseData["data"]["liked_count"];
                    WorkRoomData workRoomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
                    workRoomData.SetLikedCount(liked_count_json.ToInt());
                }

                //ルームのマルチアニメ処理を使うかどうかのフラグをセット
                SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState = TempData.RoomTempData.eRoomUseNewProcState.Disable;
                // roomUseMultiAnimeProcState is reset to Disable on every parse and becomes Enable
                // only when room_multi_anime_enabled is exactly 1; any other value, or a missing
                // key, leaves it disabled.
                if (commonDefine.Keys.Contains("room_multi_anime_enabled"))
                {
                    JsonData room_multi_anime_enabled_json = commonDefine["room_multi_anime_enabled"];
                    if(room_multi_anime_enabled_json.ToInt() == 1)
                    {
                        SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState = TempData.RoomTempData.eRoomUseNewProcState.Enable;
                    }
                }
                //新規フレンド数
                if (ResponseData["data"].Keys.Contains("new_friend_count"))
                {
                    // The three friend counters are each optional and overwrite only the counter
                    // that is present.
                    SingletonMonoBehaviour<TempData>.instance.friendTopTemp.newFriendCount = ResponseData["data"]["new_friend_count"].ToInt();
                }
                //申請中数
                if (ResponseData["data"].Keys.Contains("approval_pending_count"))
                {
                    SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount = ResponseData["data"]["approval_pending_count"].ToInt();
                }
                //コメント数
                if (ResponseData["data"].Keys.Contains("comment_count"))
                {
                    SingletonMonoBehaviour<TempData>.instance.friendTopTemp.commentCount = ResponseData["data"]["comment_count"].ToInt();
                }

                //ユーザープロデュースミッション
                if(ResponseData["data"].Keys.Contains("panel_mission_list"))
                {
                    var panelMissionData = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;

                    // fnUpdateMission copies score and state into the mission GetMission returns
                    // for mission_id; it is defined first because fnUpdateBingo calls it for each
                    // detail entry.
                    System.Action<JsonData> fnUpdateMission = (jsonData) =>
                        {
                            int missionID = jsonData["mission_id"].ToInt();
                            int score = jsonData["score"].ToInt();
                            int state = jsonData["state"].ToInt();
                            var mission = panelMissionData.GetMission(missionID);
                            mission.progress = score;
                            mission.state = (WorkPanelMissionData.eState)state;
                        };

                    System.Action<JsonData> fnUpdateBingo = (jsonData) =>
                        {
                            int campaignID = jsonData["campaign_id"].ToInt();
                            int currentRap = jsonData["rap"].ToInt();
                            int state = jsonData["state"].ToInt();

                            // CreateCampaign may return null, and then the campaign's rap, state
                            // and all of its detail missions are skipped. Otherwise the current
                            // rap and state are set before its missions are updated.
                            var campaign = panelMissionData.CreateCampaign(campaignID);
                            if (campaign != null)
                            {
                                campaign.SetCurrentRap(currentRap, (WorkPanelMissionData.eState)state);
                                if (jsonData.Keys.Contains("detail_list"))
                                {
                                    var missionList = jsonData["detail_list"];
                                    for (int j = 0; j < missionList.Count; j++)
                                    {
                                        fnUpdateMission(missionList[j]);
                                    }
                                }
                            }
                        };

                    // panel_mission_list is a list of campaigns, each with an optional detail_list
                    // of missions, and each campaign is handled in list order.
                    JsonData campaignList = ResponseData["data"]["panel_mission_list"];
                    for (int i = 0; i < campaignList.Count; i++)
                    {
                        fnUpdateBingo(campaignList[i]);
                    }
                }

                //ミッション全達成回数
                if(ResponseData["data"].Keys.Contains("mission_clear_num"))
                {
                    int mission_clear_num = ResponseData["data"]["mission_clear_num"].ToInt();
                    SingletonMonoBehaviour<WorkDataManager>.instance.missionData.allRewardCount = mission_clear_num;
                }
                // missionLocalUserData.Load runs on every post-tutorial parse, whether or not
                // mission_clear_num was sent.
                SingletonMonoBehaviour<LocalData>.instance.missionLocalUserData.Load();

                // ガチャ情報.
                if(ResponseData["data"].Keys.Contains("lottery_campaign"))
                {
                    // キャンペーン種別.
                    int spCampaignId = ResponseData["data"]["lottery_campaign"]["sp_campaign_id"].ToInt();
                    int lotteryPeriodType = ResponseData["data"]["lottery_campaign"]["lottery_period_type"].ToInt();
                    // スペシャルガチャ有効フラグ.
                    int spCampaignFlag = ResponseData["data"]["lottery_campaign"]["sp_campaign_type"].ToInt();

                    // Lottery work data is created and filled only when sp_campaign_type is 1,
                    // while result_start is stored in TempData for any lottery_campaign; all four
                    // fields are read without key checks.
                    if (spCampaignFlag == 1)
                    {
                        // 作成.
                        SingletonMonoBehaviour<WorkDataManager>.instance.CreateLotteryWorkData();
                        SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.SetData(spCampaignId, lotteryPeriodType);
                    }

                    // 抽選結果表示日時.
                    SingletonMonoBehaviour<TempData>.instance.lotteryTempData.lotteryResultStartDate = ResponseData["data"]["lottery_campaign"]["result_start"].ToInt();
				
                    }

                // イベント情報.
                SingletonMonoBehaviour<TempData>.instance.eventDeckData.eventFlag = false;
                // eventFlag is cleared before the event list is read. Each open event loads its
                // local data and, when the matching response section exists, creates and fills its
                // work data; AddOpenEvent then runs for every entry, including event types with no
                // case below.
                if (ResponseData["data"].Keys.Contains(key = "open_event_period_list"))
                {
                    JsonData eventList = ResponseData["data"]["open_event_period_list"];

                    for (int index = eventList.Count, i = 0; i < index; i++)
                    {
                        JsonData item = eventList[i];

                        var eventType = item["event_type"].ToInt();
                        var eventId = item["event_id"].ToInt();
                        var eventPeriod = item["period"].ToInt();
                        // beta_flg is optional and defaults to 0 before being passed to
                        // AddOpenEvent.
                        var betaFlag = 0;
                        if (item.Keys.Contains("beta_flg"))
                        {
                            betaFlag = item["beta_flg"].ToInt();
                        }

                        switch ((EventDefine.eEventType)eventType)
                        {

                            case EventDefine.eEventType.Atapon:
                                {
                                    //前処理
                                    SingletonMonoBehaviour<LocalData>.instance.LoadAtaponData();

                                    // The atapon section is used only when it has entries;
                                    // user_detail and stamina_multiple are each optional inside
                                    // it, and each creates its own work data before filling it.
                                    if (ResponseData["data"].Keys.Contains(key = "event_atapon"))
                                    {
                                        var atapon = ResponseData["data"]["event_atapon"];

                                        //ユーザー情報登録
                                        if (atapon.Count > 0)
                                        {
                                            if (ResponseData["data"]["event_atapon"].Keys.Contains(key = "user_detail"))
                                            {
                                                var userDetail = ResponseData["data"]["event_atapon"]["user_detail"];
                                                //ワークデータ作成
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateAtaponWorkData();

                                                var ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                                                // eventPeriodType comes from the open event list
                                                // entry, while eventId here comes from user_detail.
                                                ataponUserData.eventPeriodType = eventPeriod;
                                                ataponUserData.eventId = userDetail["event_id"].ToInt();
                                                ataponUserData.userEventPoint = userDetail["user_event_point"].ToInt();
                                                ataponUserData.userEventScore = userDetail["user_event_score"].ToInt();
                                                ataponUserData.pointRank = userDetail["point_rank"].ToInt();
                                                ataponUserData.scoreRank = userDetail["score_rank"].ToInt();
                                                ataponUserData.eventItemId = userDetail["event_item_id"].ToInt();
                                                ataponUserData.eventItemNum = userDetail["event_item_num"].ToInt();
                                            }

                                            if (ResponseData["data"]["event_atapon"].Keys.Contains(key = "stamina_multiple"))
                                            {
                                                //スタミナ回復倍率の情報
                                                var staminaMultiple = ResponseData["data"]["event_atapon"]["stamina_multiple"];
                                                var staminaMultipleCount = staminaMultiple.Count;
                                                //マルチスタミナワーク作成
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateMultiStaminaWorkData();
                                                var multiStamina = SingletonMonoBehaviour<WorkDataManager>.instance.multiStaminaData;
                                                //獲得した時だけ有効
                                                multiStamina.ClearDic();

                                                for (int j = 0; j < staminaMultipleCount; j++)
                                                {
                                                    var multiple = staminaMultiple[j];
                                                    var data = new WorkAtaponMultiStaminaData.MultiStaminaData();

                                                    if (multiple.Keys.Contains("event_id"))
                                                        data.eventId = multiple["event_id"].ToInt();

                                                    if (multiple.Keys.Contains("start_time"))
                                                        data.startDate = multiple["start_time"].ToInt();

                                                    if (multiple.Keys.Contains("end_time"))
                                                        data.endDate = multiple["end_time"].ToInt();

                                                    if (multiple.Keys.Contains("multiple"))
                                                        data.multiple = multiple["multiple"].ToInt();

                                                    //ワーク辞書に格納
                                                    multiStamina.AddDataToDic(data);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }

                            case EventDefine.eEventType.Caravan:
                                {
                                    //前処理
                                    SingletonMonoBehaviour<LocalData>.instance.LoadCaravanData();

                                    //マスターにライブリスト情報を格納
                                    SingletonMonoBehaviour<MasterDataManager>.instance.masterEventExchangeData.SetEventList(eventId);

                                    //Apiレスポンスから
                                    if (ResponseData["data"].Keys.Contains(key = "event_caravan"))
                                    {
                                        var caravan = ResponseData["data"]["event_caravan"];

                                        //ワークデータ作成
                                        SingletonMonoBehaviour<WorkDataManager>.instance.CreateCaravanWorkData();

                                        var caravanData = SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData.caravanUserData;
                                        caravanData.eventPeriodType = eventPeriod;
                                        caravanData.eventId = eventId;

                                        // day_number 0 is stored as 1, so a user who has not
                                        // played yet starts on day 1.
                                        caravanData.dateInt = caravan["day_number"].ToInt();

                                        //プレイ前は0が送られてくるので1にする
                                        if ((int)caravanData.dateInt == 0)
                                            caravanData.dateInt = 1;

                                       
                                        //日ごとのボーナス情報を設定する
                                        {   
                                            //キャラバンマスターをチェックして文字列と内部の数字と一致させます
                                            if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanData.MaybeListWithEventId(eventId) != null)
                                            {
                                                // Day bonus data is looked up only when the caravan
                                                // master has entries for this event. A missing day
                                                // leaves dateString, bonusMusicType and lastDataFlag
                                                // untouched.
                                                var data = SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanData.GetWithEventIdAndDateOrder(eventId, (int)caravanData.dateInt);
                                                if (data != null)
                                                {
                                                    //日付は文字列で内部処理も文字列
                                                    caravanData.dateString = data.date;

                                                    //bgmは数値で管理
                                                    caravanData.bonusMusicType = data.type;

                                                    // lastDataFlag records whether dateInt is the last
                                                    // day the caravan master defines for this event.
                                                    caravanData.lastDataFlag = SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanData.IsLast(eventId, (int)caravanData.dateInt);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }

                            case EventDefine.eEventType.Medley:
                                {
                                    //前処理
                                    SingletonMonoBehaviour<LocalData>.instance.LoadMedleyData();

                                    //Apiレスポンスの取得
                                    if (ResponseData["data"].Keys.Contains(key = "event_medley"))
                                    {
                                        var medleyResult = ResponseData["data"]["event_medley"];

                                        //ユーザー情報登録
                                        if (medleyResult.Count > 0)
                                        {
                                            // As with atapon, the medley section must be non-empty
                                            // and contain user_detail before CreateMedleyWorkData
                                            // is called; only point, score and rank data are
                                            // copied.
                                            if (ResponseData["data"]["event_medley"].Keys.Contains(key = "user_detail"))
                                            {
                                                var userDetail = ResponseData["data"]["event_medley"]["user_detail"];

                                                //ワークデータ作成
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateMedleyWorkData();

                                                var medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                                                medleyUserData.eventPeriodType = eventPeriod;
                                                medleyUserData.eventId = userDetail["event_id"].ToInt();
                                                medleyUserData.userEventPoint = userDetail["user_event_point"].ToInt();
                                                medleyUserData.userEventScore = userDetail["user_event_score"].ToInt();
                                                medleyUserData.pointRank = userDetail["point_rank"].ToInt();
                                                medleyUserData.scoreRank = userDetail["score_rank"].ToInt();
                                            }
                                        }
                                    }

                                    break;
                                }
                            case EventDefine.eEventType.Party:
                                {
                                    //前処理
                                    SingletonMonoBehaviour<LocalData>.instance.LoadPartyData();
                                    // Party loads both its local data and its stamp data before
                                    // reading the response.
                                    SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();

                                    //Apiレスポンスからの取得
                                    if (ResponseData["data"].Keys.Contains(key = "event_party"))
                                    {
                                        var libertyResult = ResponseData["data"]["event_party"];

                                        //ユーザー情報登録
                                        if (libertyResult.Count > 0)
                                        {
                                            //イベント情報ユーザ獲得pt情報取得
                                            if (ResponseData["data"]["event_party"].Keys.Contains(key = "user_detail"))
                                            {
                                                var userDetail = ResponseData["data"]["event_party"]["user_detail"];

                                                //ワークデータ作成
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();

                                                var userData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
                                                userData.eventPeriodType = eventPeriod;
                                                userData.eventId = userDetail["event_id"].ToInt();
                                                userData.userEventPoint = userDetail["user_event_point"].ToInt();
                                                userData.userEventScore = userDetail["user_event_score"].ToInt();
                                            }

                                            //デッキ情報取得
                                            if (ResponseData["data"]["event_party"].Keys.Contains(key = "event_unit_list"))
                                            {
                                                //イベント用ユニットデータを作成
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateEventDeckUnit(eventId, 4);

                                                // event_unit_list must be four arrays of five
                                                // serials: array j fills event unit j + 1, because
                                                // CreateEventDeckUnit was asked for four units read
                                                // back by keys 1 to 4.
                                                var unitList = ResponseData["data"]["event_party"]["event_unit_list"];

                                                for (int j = 0; j < 4; j++)
                                                {
                                                    var work = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[j + 1];

                                                    for (int l = 0; l < 5; l++)
                                                    {
                                                        work.SetUnitSerial(l, unitList[j][l].ToInt());
                                                    }
                                                }
                                            }

                                            //id_datailリスト取得
                                            if (ResponseData["data"]["event_party"].Keys.Contains(key = "event_dress_list"))
                                            {
                                                //衣装情報(id_detail)をInitできないので後付け
                                                var dressList = ResponseData["data"]["event_party"]["event_dress_list"];

                                                // The dress loop fills the same four event units
                                                // with costume ids from event_dress_list in the same
                                                // four by five shape; it does not create the units
                                                // itself, so it relies on CreateEventDeckUnit having
                                                // run.
                                                for (int j = 0; j < 4; j++)
                                                {
                                                    var work = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[j + 1];

                                                    for (int l = 0; l < 5; l++)
                                                    {
                                                        work.SetCostumeId(l, dressList[j][l].ToInt());
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                            case EventDefine.eEventType.Tour:
                                {
                                    //前処理
                                    SingletonMonoBehaviour<LocalData>.instance.LoadTourData();

                                    //Apiレスポンスの取得
                                    if (ResponseData["data"].Keys.Contains(key = "event_tour"))
                                    {
                                        var tourResult = ResponseData["data"]["event_tour"];

                                        //ユーザー情報登録
                                        if (tourResult.Count > 0)
                                        {
                                            if (ResponseData["data"]["event_tour"].Keys.Contains(key = "user_detail"))
                                            {
                                                var userDetail = ResponseData["data"]["event_tour"]["user_detail"];
                                                //ワークデータ作成
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateTourWorkData();
                                                // Tour creates three work data objects first, then
                                                // builds its live detail and area lists from the
                                                // eventId just copied from user_detail, so those
                                                // lists are built only after eventId is set.
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateTourAreaData();
                                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateTourLiveDetailData();

                                                var tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
                                                tourUserData.eventPeriodType = eventPeriod;
                                                tourUserData.eventId = userDetail["event_id"].ToInt();
                                                tourUserData.userEventPoint = userDetail["user_event_point"].ToInt();
                                                tourUserData.userEventScore = userDetail["user_event_score"].ToInt();

                                                SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData.SetWorkTourLiveDetailDataList((int)tourUserData.eventId);
                                                SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData.CreateTourAreaDataList((int)tourUserData.eventId);
                                            }
                                        }
                                    }
                                    break;
                                }
                        }

                        //イベント情報追加
                        SingletonMonoBehaviour<WorkDataManager>.instance.eventData.AddOpenEvent(eventId, eventPeriod, betaFlag);
                    }
                }

                //アルバム情報.
                if (ResponseData["data"].Keys.Contains(key = "album_list"))
                {
                    JsonData albumList = ResponseData["data"]["album_list"];
                    for (int i = 0; i < albumList.Count; i++)
                    {
                        JsonData album = albumList[i];
                        // Album entries need card_id, love and max_love_flag; max_love_flag 1
                        // marks the card at max love. An existing card id is never replaced, so
                        // the first entry for a card wins.
                        if (album.Keys.Contains("card_id") && album.Keys.Contains("love") && album.Keys.Contains("max_love_flag"))
                        {
                            int cardId = album["card_id"].ToInt();
                            int cardLove = album["love"].ToInt();
                            int maxLoveFlag = album["max_love_flag"].ToInt();

                            bool maxLove = false;
                            if (maxLoveFlag == 1)
                            {
                                maxLove = true;
                            }

                            WorkAlbumData.AlbumData albumData = new WorkAlbumData.AlbumData(cardId, maxLove, cardLove);
                            if (!SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.ContainsKey(cardId))
                            {
                                SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add(cardId, albumData);
                            }
                        }
                    }
                }

                // ユーザストーリー情報.
                if (ResponseData["data"].Keys.Contains(key = "story_list"))
                {
                    JsonData story_list = ResponseData["data"]["story_list"];
                    int count = story_list.Count;

                    WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                    for (var i = 0; i < count; i++)
                    {
                        // Entries without story_id are skipped entirely; state is then read
                        // without a key check.
                        if (!story_list[i].Keys.Contains("story_id"))
                        {
                            continue;
                        }
                        int storyDetailId = story_list[i]["story_id"].ToInt();
                        int state = story_list[i]["state"].ToInt();

                        if(story_list[i].Keys.Contains("create_time"))
                        {
                            // For a prologue story with a create_time, the event is marked as
                            // opened when the story was obtained at or after the exchange start
                            // date; every valid entry is added to storyData either way.
                            int eventId = StageUtil.GetEventIdFromStoryDetailId(storyDetailId);
                            if(eventId > 0)
                            {
                                long storyGetTime = story_list[i]["create_time"].ToInt();
                                var exchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData;

                                if(exchangeData.dictionary.ContainsKey(storyDetailId))
                                {
                                    long startTime = TimeUtil.ToUnixTime(exchangeData.dictionary[storyDetailId].startDate);
                                    if( startTime <= storyGetTime)
                                    {
                                        workStoryData.AddItemOpenPrologueEventId(eventId);
                                    }
                                }
                            }
                        }

                        workStoryData.AddStoryDetailData(storyDetailId, state);
                    }

                    // The one-time story id list is set from the same data object after all story
                    // entries have been added.
                    WorkDataUtil.SetWorkOnetimeStoryIdList(ResponseData["data"], false);
                }

                // ユーザストーリー情報.
                if (ResponseData["data"].Keys.Contains(key = "user_story_list"))
                {
                    MasterStoryDetail masterStoryDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;                    
                    JsonData user_story_list = ResponseData["data"]["user_story_list"];
                    for (var i = 0; i < user_story_list.Count; i++)
                    {
                        JsonData story = user_story_list[i];
                        // A user story entry needs story_id, state and create_time; the master
                        // detail for storyId is then used for the term check without a null check.
                        if (story.Keys.Contains("story_id") && story.Keys.Contains("state") && story.Keys.Contains("create_time"))
                        {
                            int storyId = story["story_id"].ToInt();
                            int state = story["state"].ToInt();
                            string time = story["create_time"].ToString();

                            //イレギュラーかどうか状態変化を探す
                            MasterStoryDetail.StoryDetail masterStoryData = masterStoryDetailData.Get(storyId);
                            if(TimeUtil.IsTermTimeConvertDataJapan(masterStoryData.startDate, masterStoryData.endDate))
                            {
                                // Only stories inside their master term are stored. state 1 gives
                                // StoryCompleted; otherwise a story that passes IsEnableStory gets
                                // StoryAdopted, and the rest get StoryInitial.
                                int storyDetailState = 0;
                                //イレギュラー
                                if( state == 1 )
                                {
                                    storyDetailState = (int)WorkStoryData.eStoryState.StoryCompleted;
                                }
                                else
                                //状態変化.
                                //解放されたと仮定します
                                if ( StageUtil.IsEnableStory( storyId ) )
                                {
                                    storyDetailState = (int)WorkStoryData.eStoryState.StoryAdopted;
                                }
                                else //どっちでもない時はロックなので初期化
                                {
                                    storyDetailState = (int)WorkStoryData.eStoryState.StoryInitial;
                                }

                                //こちらのデータを格納します
                                SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddStoryDetailData(storyId, storyDetailState);

                                //プロローグストーリーは特殊フラグ管理が必要
                                int eventId = StageUtil.GetEventIdFromStoryDetailId(storyId);
                                if (eventId > 0)
                                {                                    
                                    var exchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData;

                                    if (exchangeData.dictionary.ContainsKey(storyId))
                                    {
                                        // Here create_time is converted with ToUnixTime, and the
                                        // prologue event is opened when that time is at or after
                                        // the exchange start date.
                                        long storyGetTime = TimeUtil.ToUnixTime(time);
                                        long startTime = TimeUtil.ToUnixTime(exchangeData.dictionary[storyId].startDate);

                                        if ( startTime <= storyGetTime )
                                        {
                                            SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddItemOpenPrologueEventId(eventId);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // ワンタイムストーリー情報.
                    MasterStoryDetail masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;

                    // サーバから来た情報に無いのは未読のものしか有り得ない.
                    List<MasterStoryDetail.StoryDetail> listOneTimeStory2 = masterStoryDetail.GetListWithStoryDetailTypeOrderByIdAsc(4);
                    // One-time stories come from master details of type 4. Those already in
                    // storyData are skipped; the rest must be in their term, also in their notice
                    // term unless noticeType is 2, and pass IsEnableStory before being added as
                    // StoryAdopted.
                    if (listOneTimeStory2 != null)
                    {
                        for (int i = 0; i < listOneTimeStory2.Count; i++)
                        {
                            MasterStoryDetail.StoryDetail work = listOneTimeStory2[i];

                            // ストーリー情報が無いを確認.
                            if (SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail.ContainsKey(work.id))
                            {
                                continue;
                            }

                            // 日付チェック.
                            if (TimeUtil.IsTermTimeConvertDataJapan(work.startDate, work.endDate))
                            {
                                // 未読ワンタイムストーリー判別.
                                MasterOnetimeStory.OnetimeStory onetimeStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory.GetWithStoryId(work.id);

                                if (onetimeStory.noticeType != 2)
                                {
                                    // 通知期限を確認.
                                    if (!TimeUtil.IsTermTimeConvertDataJapan(onetimeStory.startDate, onetimeStory.endDate))
                                    {
                                        continue;
                                    }
                                }

                                // 解放条件を確認.
                                if (StageUtil.IsEnableStory(work.id))
                                {
                                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddStoryDetailData(work.id, (int)WorkStoryData.eStoryState.StoryAdopted);
                                }
                            }
                        }
                    }

                    // The one-time id list is set again after the master scan, so it runs with any
                    // stories that scan added.
                    WorkDataUtil.SetWorkOnetimeStoryIdList(ResponseData["data"], false);
                }

                WorkStoryData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                // Every exchange story still missing from storyData after both lists, with a
                // non-empty start date earlier than the current server time, is added as
                // StoryInitial; an empty start date skips the entry.
                foreach (KeyValuePair<int, MasterStoryExchangeData.StoryExchangeData> map in SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.dictionary)
                {
                    var masterStoryId = map.Value.storyDetailId;
                    if (!storyData.dictionaryDetail.ContainsKey(masterStoryId))
                    {
                        var startDate = map.Value.startDate;
                        if (startDate == string.Empty)
                        {
                            continue;
                        }
                        else if (TimeUtil.GetServerTimeStamp() > TimeUtil.ToUnixTime((string)startDate))
                        {
                            storyData.AddStoryDetailData(masterStoryId, (int)WorkStoryData.eStoryState.StoryInitial);
                        }
                    }
                }

            // ジュエルショップ情報.
            if (ResponseData["data"].Keys.Contains(key = "open_jewel_shop_list"))
            {
                // For each open shop, buy count, purchase deadline and SC use limit are registered
                // first and only then read back from the stores, so the availability check also
                // sees values registered earlier for a shop whose keys are missing now.
                WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
                var openJewelShopListInfo = ResponseData["data"]["open_jewel_shop_list"];
                if (openJewelShopListInfo != null)
                {
                    for (int i = 0; i < openJewelShopListInfo.Count; i++)
                    {
                        var data = openJewelShopListInfo[i];
                        var shopId = 0;
                        var buyCount = 0;
                        var scItemId = 0;
                        long useLimit = 0;
                        long parchaseDeadline = 0;
                        var bannerFlag = false;
                        if (data.Keys.Contains("id"))
                        {
                            shopId = data["id"].ToInt();
                        }
                        if (data.Keys.Contains("user_buy_count"))
                        {
                            buyCount = data["user_buy_count"].ToInt();
                            // 各ショップの購入回数の登録.
                            workDataManager.jewelShopData.AddUserBuyCount(shopId, buyCount);
                        }
                        if(data.Keys.Contains("buy_end_time"))
                        {
                            parchaseDeadline = data["buy_end_time"].ToLong();
                            workDataManager.jewelShopData.AddParchaseDeadline(shopId, parchaseDeadline);
                        }
                        if (data.Keys.Contains("sc_use_limit_time"))
                        {
                            useLimit = data["sc_use_limit_time"].ToLong();
                            //データベースデフォルトscItemが無い
                            var work = workDataManager.scData;                            
                            scItemId = work.GetScItemId(shopId);
                            //ショップのアイテムIDが正常でscItemIdが格納できる場合
                            if( useLimit > 0 && scItemId > -1)
                            {
                                //scItemIdをキーに使用上限の時間を入れる
                                work.AddScUseLimitTime(scItemId, useLimit);
                                //アイテムを所持していて使用期限まで1日以下なら警告表示用に記憶しておく
                                if (workDataManager.itemData.dictionary.ContainsKey(scItemId))
                                {
                                    if (useLimit - TimeUtil.GetServerTimeStamp() <= 86400L)
                                    {
                                        SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.Add(scItemId, useLimit);
                                    }
                                }
                            }
                        }
                        //渡したらデフォルトバナーチェック用の値取得
                        scItemId = workDataManager.scData.GetScItemId(shopId);
                        useLimit = workDataManager.scData.GetScUseLimitTime(scItemId);
                        parchaseDeadline = workDataManager.jewelShopData.GetShopParchaseDeadline(shopId);

                        var isAvailable = false;
                        // A held item is available until its use limit, or always when no positive
                        // limit is set or the shop id is not positive. For an item not held, when
                        // the buy count branch does not apply, a set purchase deadline before the
                        // server time gives false and everything else gives true.
                        if( workDataManager.itemData.dictionary.ContainsKey(scItemId))
                        {
                            if (shopId > 0 && useLimit > 0)
                            {
                                //使用上限時間が設定されており 現在の時間が 使用上限時間より前の場合true
                                isAvailable = TimeUtil.GetServerTimeStamp() < useLimit;
                            }
                            else
                            {
                                //使用上限時間が設定されていない場合true
                                isAvailable = true;
                            }
                        }
                        else
                        {
                            if (shopId > 0 && buyCount > 0)
                            {
                                //購入回数が制限されているもの かつ -1が設定されていない場合 
                                isAvailable = useLimit < -1;
                            }
                            else if (parchaseDeadline > -1 && TimeUtil.GetServerTimeStamp() > parchaseDeadline)
                            {
                                //購入期限が設定されており 現在の時間が
                                //購入期限時間より前の場合               true
                                //購入期限時間より後の場合               false
                                isAvailable = false;
                            }
                            else
                            {
                                //後は全てのガードを抜けてきた時true
                                isAvailable = true;
                            }
                        }

                        // The shop id is registered for every entry with an id above -1, which
                        // includes 0 when the id key is missing, before the view type check.
                        if (shopId > -1)
                        {
                            workDataManager.jewelShopData.SetJewelShopId(shopId);
                        }

                        var jewelShopMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterJewelShop.Get(shopId);
                        // A shop whose master entry exists but whose view type is not
                        // DisplayOnlyJewelShop gets no banner entry; a shop with no master entry
                        // still gets one.
                        if (jewelShopMaster != null)
                        {
                            if(jewelShopMaster.viewType != MasterDefine.eJewelShopViewType.DisplayOnlyJewelShop)
                            {
                                continue;
                            }
                        }

                        SingletonMonoBehaviour<TempData>.instance.jewelShopTempData.AddIsShopBannerDisplay(shopId, isAvailable);
                    }
                }
            }

            // ガシャ情報.
            if (ResponseData["data"].Keys.Contains(key = "draw_ssr_gacha"))
            {
                JsonData drawSsrGachaList = ResponseData["data"]["draw_ssr_gacha"];
                if (drawSsrGachaList != null)
                {
                    for (int i = 0; i < drawSsrGachaList.Count; i++)
                    {
                        var drawSsrGacha = drawSsrGachaList[i];
                        var id = drawSsrGacha["id"].ToInt();
                        // Each special gacha id is recorded with whether it has been drawn, both
                        // fields read without checks.
                        var isDraw = drawSsrGacha["is_draw"].ToBoolean();

                        SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.AddSpecialIdWithDraw(id, isDraw);
                    }
                }
            }

            // When data migration has not yet succeeded and the response sets transition_flag to
            // 1, the migration is marked as successful; each key on the way is checked first.
            if (!DataMigration.isCombineSucceed() && ResponseData["data"].Keys.Contains("user_manager_data") && ResponseData["data"]["user_manager_data"].Keys.Contains("transition_flag") && ResponseData["data"]["user_manager_data"]["transition_flag"].ToInt() == 1)
            {
                //連携成功扱いにし更新します
                DataMigration.CombineSucceed();
            }
            //データがなければデフォルトアイコン
            if (!userDataObj.haveEmblemDic.ContainsKey(1000001))
                userDataObj.haveEmblemDic.Add(1000001, 0);

            // ユーザ所持エンブレム.
            if (ResponseData["data"].Keys.Contains(key = "emblem_list"))
            {
                // The fixed default emblem is added with value 0 before the list is read, so it is
                // always owned. An entry without emblem_id uses 0, ex_value is optional, and an
                // emblem id already in the dictionary keeps its first value.
                JsonData emblemList = ResponseData["data"]["emblem_list"];

                for (int i = 0; i < emblemList.Count; i++)
                {
                    int emblemID = 0;
                    int addKey = 0;

                    JsonData emblem = emblemList[i];

                    if (emblem.Keys.Contains("emblem_id"))
                    {
                        emblemID = emblem["emblem_id"].ToInt();
                    }

                    if (emblem.Keys.Contains("ex_value") && emblem["ex_value"] != null)
                    {
                        addKey = emblem["ex_value"].ToInt();
                    }

                    if (!userDataObj.haveEmblemDic.ContainsKey(emblemID))
                    {
                        userDataObj.haveEmblemDic.Add(emblemID, addKey);
                    }
                }
            }

            //衣装所持リスト
            ParseDressList(ResponseData);

            // ここまで来てたら日付をまたいだ時に読みます.
            // すでに読んだかどうかのflagが入ってくる.
            if (tutorialData.step == TutorialDefine.eTutorialStep.Finish && (bool)SingletonMonoBehaviour<TempData>.instance.isDayChange)
            {
                // Day change handling runs only after the tutorial is finished and isDayChange is
                // set, the same condition that made SetParameter send load_state 1.
                JsonData readOnetimeStoryIdList = null; // 読み込んでるかどうかリストにいれてきます.
                if (ResponseData["data"].Keys.Contains(key = "onetime_story_id_list"))
                {
                    readOnetimeStoryIdList = ResponseData["data"]["onetime_story_id_list"];
                }

                WorkOnetimeStoryData workOnetimeStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.oneTimeStoryData;
                WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                MasterOnetimeStory masterOnetimeStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory;

                if (workOnetimeStoryData != null)
                {
                    // 差し引くべきデータ確認.
                    for (int index = workOnetimeStoryData.list.Count, i = 0; i < index; i++)
                    {
                        // A one-time story in the work list is deleted from storyData only when
                        // its id is absent from onetime_story_id_list and known to the one-time
                        // master; with no list sent, every master-known entry is removed. The
                        // check is a nested scan over both lists.
                        bool canDelete = true;
                        if (readOnetimeStoryIdList != null)
                        {
                            for (int j = 0; j < readOnetimeStoryIdList.Count; j++)
                            {
                                // リストに要素あるなら消していいデータからはずします.
                                if ((int)workOnetimeStoryData.list[i].id == readOnetimeStoryIdList[j].ToInt())
                                {
                                    canDelete = false;
                                    break;
                                }
                            }
                        }

                        if (canDelete && masterOnetimeStory.dictionary.ContainsKey((int)workOnetimeStoryData.list[i].id))
                        {
                            // リストになかったものだけ適応.
                            var masterData = masterOnetimeStory.dictionary[(int)workOnetimeStoryData.list[i].id];

                            // 一時ワークの中身を差し引いてより安全なほうを入れます.
                            workStoryData.DeleteExtraStory((int)masterData.storyId);
                        }
                    }
                }

                // 「今回のログインで」開始したストーリーIDを設定する,
                // データはユーザーストーリーリストに入ってるはず.
                if (readOnetimeStoryIdList != null)
                {
                    // Only ids known to the one-time master are kept, and CreateOneTimeStoryData
                    // runs only when at least one id remains.
                    int count = readOnetimeStoryIdList.Count;

                    var masterOneTimeStoryData = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory;
                    List<int> storyIdList = new List<int>();

                    for (int i = 0; i < count; i++)
                    {
                        if (!masterOneTimeStoryData.dictionary.ContainsKey(readOnetimeStoryIdList[i].ToInt()))
                            continue;

                        storyIdList.Add(readOnetimeStoryIdList[i].ToInt());
                    }

                    if (storyIdList.Count > 0)
                        SingletonMonoBehaviour<WorkDataManager>.instance.CreateOneTimeStoryData(storyIdList);
                }

                // ユーザーストーリーリストが送られてきたらちゃんとデータを読み直します.
                if (ResponseData["data"].Keys.Contains(key = "add_story_list"))
                {
                    JsonData addStoryList = ResponseData["data"]["add_story_list"];
                    for (int i = 0; i < addStoryList.Count; i++)
                    {
                        // add_story_list entries are added only for story ids not yet present, so
                        // existing states are never overwritten.
                        if (!workStoryData.dictionaryDetail.ContainsKey(addStoryList[i]["story_id"].ToInt()))
                        {
                            workStoryData.AddStoryDetailData(addStoryList[i]["story_id"].ToInt(), addStoryList[i]["state"].ToInt());
                        }
                    }
                }

                //ジュエルショップ情報読み込みます
                WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
                List<MasterJewelShop.JewelShop> openJewelShopListInfo = workDataManager.jewelShopData.openJewelShopInfoList;
                // The day change recomputes banner availability for display-only shops from the
                // stored open shop list with the same rules as above, but with the stored buy
                // count instead of a response value; gachaType is then reset to 0.
                if (openJewelShopListInfo.Count > 0)
                {
                    for (int i = 0; i < openJewelShopListInfo.Count; i++)
                    {
                        var data = openJewelShopListInfo[i];

                        if(data != null)
                        {
                            // Shops other than DisplayOnlyJewelShop are skipped. A null entry
                            // is skipped as well.
                            if(data.viewType != MasterDefine.eJewelShopViewType.DisplayOnlyJewelShop)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }



                        //データベースデフォルトscItemが無い
                        var work = workDataManager.scData;
                        // The SC item, buy count, use limit and deadline all come from the stores
                        // filled on earlier loads, since no shop list is read from the response
                        // here.
                        var scItemId = work.GetScItemId(data.id);

                        //ストーンボックスを調べる
                        var buyCount = workDataManager.jewelShopData.GetUserBuyCount(data.id);
                        var useLimit = workDataManager.scData.GetScUseLimitTime(scItemId);
                        //購入期限のチェック
                        var parchaseDeadline = workDataManager.jewelShopData.GetShopParchaseDeadline(data.id);

                        var isAvailable = false;

                        if (workDataManager.itemData.dictionary.ContainsKey(scItemId))
                        {
                            if (data.id > 0 && useLimit > 0)
                            {
                                //使用上限時間が設定されており 現在の時間が 使用上限時間より前の場合true
                                isAvailable = TimeUtil.GetServerTimeStamp() < useLimit;
                            }
                            else
                            {
                                //使用上限時間が設定されていない場合true
                                isAvailable = true;
                            }
                        }
                        else
                        {
                            if (data.id > 0 && buyCount > 0)
                            {
                                //購入回数が制限されているもの かつ -1が設定されていない場合 
                                isAvailable = useLimit < -1;
                            }
                            else if (parchaseDeadline > -1 && TimeUtil.GetServerTimeStamp() > parchaseDeadline)
                            {
                                //購入期限が設定されており 現在の時間が
                                //購入期限時間より前の場合               true
                                //購入期限時間より後の場合               false
                                isAvailable = false;
                            }
                            else
                            {
                                //後は全てのガードを抜けてきた時true
                                isAvailable = true;
                            }
                        }

                        SingletonMonoBehaviour<TempData>.instance.jewelShopTempData.AddIsShopBannerDisplay(data.id, isAvailable);
                    }

                    //日跨ぎのタイミング数期間限定ものの期限切れ時はガチャ再取得、バナー情報再取得などいろいろ必要になりますのでここでガチャ選択情報を廃棄します
                    SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.gachaType = 0;
                }
                else
                {
                    //日跨ぎでパージされた場合
                    var list = SingletonMonoBehaviour<TempData>.instance.jewelShopTempData.isShopBannerDisplayDic;
                    // With no open shops stored, every banner flag is set to false. The keys are
                    // copied to an array first, so values can be overwritten without enumerating
                    // the dictionary while it changes.
                    var keyList = new int[list.Keys.Count];
                    list.Keys.CopyTo(keyList, 0);
                    if (keyList.Length > 0)
                    {
                        for (int i = 0; i < keyList.Length; i++)
                        {
                            list[keyList[i]] = false;
                        }
                    }
                }
            }
            }
            // Reached only on the post-tutorial path: the user display is refreshed, and the scene
            // receives the server timestamp and access time.
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
            SingletonMonoBehaviour<SceneManager>.instance.SetSceneTime(TimeUtil.GetServerTimeStamp());
            SingletonMonoBehaviour<SceneManager>.instance.SetSceneServerAccessTime(TimeUtil.GetServerAccessTime());

            // 部屋のエントリー時刻(解放済みアイドルルーム)のためにサーバー時刻取得方法も変更.
            Cute.Toolbox.NetworkManager.connectStamp = TimeUtil.GetServerTimeStamp();
            
            // isDayChange is cleared last, so the day change block above runs at most once per
            // setting of the flag, and the next SetParameter sends load_state 0 until the flag is
            // set again.
            SingletonMonoBehaviour<TempData>.instance.isDayChange = false;
            return ret;
        }

        /// <summary>
        /// ユニット衣装の解析とセット
        /// </summary>
        private void ParseUnitCostume(WorkUnitData.UnitData unitData, JsonData data, int index)
        {
            // Reads dress_type_index for one unit slot; a missing key sets costume 0, so the slot
            // never keeps a costume from an earlier load. The explicit int cast needs an integer
            // JSON value.
            string dressId = string.Format("dress_type_{0}", index);
            if (data.Keys.Contains(dressId))
            {
                int costumeId = (int)data[dressId];
                unitData.SetCostumeId(index, costumeId);
            }
            else
            {
                unitData.SetCostumeId(index, 0);
            }
        }

        /// <summary>
        /// 衣装データの解析とワーク格納
        /// </summary>
        /// <param name="responseData"></param>
        private void ParseDressList(JsonData responseData)
        {
            var key = "dress_list";
            // Owned dresses are added from dress_list when present; entries without dress_id are
            // skipped, and nothing is cleared before adding, so earlier owned dresses stay.
            if (!responseData["data"].Keys.Contains(key))
                return;

            var dressList = responseData["data"][key];
            for (int index = 0; index < dressList.Count; index++)
            {
                var dress = dressList[index];
                if (!dress.Keys.Contains("dress_id"))
                    continue;

                int id = dress["dress_id"].ToInt();
                // AddOwnDress is called once per entry; repeated ids in the list are all passed
                // through to it.
                SingletonMonoBehaviour<WorkDataManager>.instance.dressData.AddOwnDress(id);
            }
        }
    }
}
