/*
 * Sends the end-of-party-live request and applies its response to the client's data. SetParameter
 * builds the request from the live's temp and saved play data, marks the play step as PartyEndSend
 * in both local stores, and records whether this send follows a failed PartyEnd call. Parse runs
 * on the response. If that flag is set, it only resets the play data. Otherwise it writes cards,
 * items, drops, user stats, stamina, love, fans, stories, bonuses and event-party points into the
 * work data and into liveResultTemp for the result screen, then resets the play data. SetParameter
 * must run before the request, because Parse depends on the flag it sets.
 */
using System.Collections.Generic;
using LitJson;
using static Cute.Toolbox;

namespace Stage
{

    //-------------------------------------------------------
    /// <summary>
    /// パーティーLIVE終了データ送信終了.
    /// </summary>
    public class PartyEndTask : BaseTask
    {
        /// <summary>仕様変更により、本来のライブ終了時のボーナスから差し引く値.</summary>
        private const int DAILY_BONUS_DEFAULT_VALUE = 1000;

        /// <summary>ライブ終了ApiでエラーになりTipsへ戻る場合はtrue.</summary>
        private bool _isErrorApi = false;

        /// <summary>ライブ結果データ取得コールバック.</summary>
        private static System.Action cwp = null;

        /// <summary>コンストラクタ.</summary>
        public PartyEndTask()
        {
            // The constructor only tags the task with the PartyEnd API type; everything in the
            // request body comes from SetParameter.
            type = ApiType.Type.PartyEnd;
        }

        //関数----------------------------------------------

        /// <summary>
        /// 送信パラメータ設定.
        /// </summary>
        public void SetParameter()
        {
            // A new parameter object is built on each call and handed to Params at the end, so
            // nothing from an earlier call carries over.
            PartyEndTaskParam param = new PartyEndTaskParam();

            // temp holds in-memory state for the current live. play is the LocalData play record,
            // which has its own Save method called after the step change below.
            TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData play = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            //設定「非LIVE」終了データ更新フラグの状態管理を初期化
            temp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

            // The ids are stored as longer types in temp and play and are narrowed to int for the
            // request fields.
            param.live_detail_id = (int)temp._liveDetailId;
            param.live_start_token = (int)play.liveStartToken;
            // client_state takes the step before it is overwritten a few lines below, so the
            // request reports the step the play had reached before this send, not PartyEndSend.
            param.client_state = (int)play.step;

            // A PartyEnd error state means an earlier PartyEnd call failed and this is a resend.
            // Parse reads _isErrorApi to skip result processing and only clear the play data. The
            // flag is only ever set to true here, never cleared.
            if (temp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyEnd) {
                this._isErrorApi = true;
            }

            // The step is changed only after client_state has captured the old value; swapping
            // these lines would always send PartyEndSend.
            play.step = LocalData.LivePlayData.eStep.PartyEndSend;
            play.Save();

	        // 添付ローカルデータの更新.
	        if (SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false)
	        {
		        // The LocalDataManager copy of the live data gets the same step when that
		        // singleton exists, so both saved records agree on how far the live got.
		        LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;

		        localData.step = LocalData.LivePlayData.eStep.PartyEndSend;
		        localData.Save();
	        }

	        //▲リトライデータの設定
	        Params = param;
        }


        /// <summary>
        /// 結果処理.
        /// </summary>
        /// <returns>結果.</returns>
        protected override int Parse()
        {
            // base.Parse returns 1 on success. Any other value is passed back unchanged, before
            // any temp or saved data is touched, so the caller can treat it as a communication
            // error.
            int ret = base.Parse();
            if (ret != 1)
            {
                //通信エラー
                return ret;
            }

            TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData play = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            // Both error states are cleared before the retry branch, so every successful response
            // clears them whichever path follows.
            temp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
            temp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;

            // On a resend after a failed PartyEnd, the response is not read at all. Play data in
            // LocalData and, if present, LocalDataManager is reset, and the method returns.
            // ResetPartyPlayData gets false here, unlike the no-argument call in the normal reset
            // at the end.
            if (this._isErrorApi == true) {
                play.ResetPartyPlayData(false);
                play.Reset();
	            // 添付ローカルデータの更新.
                if (SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false)
                {
                    LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;

                    localData.ResetPartyPlayData(false);
                    localData.Reset();
                }

                return ret;
            }

            // Results from any earlier live are cleared before this response fills liveResultTemp.
            // The story list taken on the next line is a snapshot from before any story is opened
            // below, so the end-of-method pass can find which ones this response opened.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();

            //空いているアイテム発生予定の条件解放をチェックするリストを作成
            List<WorkStoryData.StoryDetailData> lockedMainStoryDataList = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetReleasedMainStoryDataList();

            TempData.LiveResultTempData liveResult = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            // A party result is always recorded as PartyWin here; nothing in the response changes
            // this value.
            liveResult._resultType = (int)LiveDefine.eLiveResultType.PartyWin;

            //直前のプロデューサー情報
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

            // data is read from the response's "data" node. Most keys below are checked with
            // Keys.Contains, but keys such as add_love and is_new are indexed directly.
            JsonData data = ResponseData["data"];

            // 「非LIVE」終了データ更新処理.
            if (data.IsBoolean == false
                    && data.Count > 0
                    && data.Keys.Contains("non_update_flag") == true) {
                // The IsBoolean and Count checks guard the Keys lookup for when data is a bare
                // boolean or empty. A non_update_flag of 1 means the end data was not applied. If
                // the state is already Recieve, it switches quietly to NonUpdate. Otherwise it
                // becomes NonUpdate and an error popup offers a button that calls SoftwareReset.
                bool nonUpdateFlag = (data["non_update_flag"].ToInt() == 1);
                if (nonUpdateFlag == true) {
                    // 「非LIVE」終了データ更新が出来なかった時の処理.
                    if (temp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.Recieve) {
                        temp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
                    }
                    else {
                        temp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
                            title: SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008),
                            explain: SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012),
                            buttonType: Popup.eButtonType.TITLE,
                            rightCallbackFunc: null,
                            leftCallbackFunc: () => Cute.ISoftwareReset.SoftwareReset());
                    }
                    // This path returns the success code but skips every write below, including
                    // the final reset of the saved play data.
                    return ret;
                }
            }
            // 「非LIVE」終了データ更新が出来た時の処理.
            temp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;

            //結果表示用の初期化
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore = 0;
            // These display fields are zeroed and never taken from the response; this method reads
            // no score, combo, clear count or Prp values.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxCombo = 0;
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._clearNumber = 0;
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeLivePrp = 0;
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp = 0;

            //直前のLIVEPrp
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeTotalLivePrp = userData.totalPrp;

            //ガチャ新規取得前にいくつカードを持っていたか確認し記録する
            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            // The member count is taken before card_list and drops add cards, so the result screen
            // can compare before and after.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._preIdleNumber = cardData.GetMemberCount();

            // addNum totals the values returned by AddCharaData and AddDropCardData across
            // card_list, drops, event drops and fan_list. The total is added to userData.fan once
            // all of those have run.
            int addNum = 0;

            // データ書き込みとタスク生成.
            if (data.Keys.Contains("card_list") == true) {
                JsonData cardList = data["card_list"];
                for (int i = 0; i < cardList.Count; i++) {
                    JsonData elem = cardList[i];

                    // AddCardData is keyed by serial_id. Every listed field is then overwritten
                    // from the response, so an entry is fully refreshed whether it was new or
                    // already held.
                    WorkCardData.CardData card = cardData.AddCardData(elem["serial_id"].ToInt());
                    card.SetCardId(elem["card_id"].ToInt());
                    card.level = elem["level"].ToInt();
                    card.exp = elem["exp"].ToInt();
                    card.step = elem["step"].ToInt();
                    card.love = elem["love"].ToInt();
                    card.SetLiveSkillLevel(elem["skill_level"].ToInt());
                    int protectNum = elem["protect"].ToInt();
                    // protect is treated as a flag: 1 protects the card, and any other value
                    // clears protection.
                    if (protectNum == 1) {
                        card.isProtect = true;
                    }
                    else {
                        card.isProtect = false;
                    }

                    //ミラクル等で新規のキャラクターカードを獲得していたら仲良しを解放する
                    int charaId = (int)card.GetCharaId();
                    // AddCharaData is called with a fan count of 0 for each card's character. Its
                    // int return is folded into addNum, and the first memorial story is added for
                    // that character.
                    addNum = addNum + SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(charaId, 0);
                    //開放ストーリー出現チェック
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory(charaId);

                    //キャラクターストーリーの開放
                    int openStoryId = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[(int)card.GetCardId()].openStoryId;

                    // The story id comes from the card master entry for this card id, so each card
                    // in card_list opens its own story.
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(openStoryId);

                    //カードのアルバム情報更新
                    WorkAlbumData albumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

                    // An album entry is added only when the card id has none, so repeated card ids
                    // in card_list, or cards already in the album, create no duplicates.
                    if (albumData.dictionary.ContainsKey((int)card.GetCardId()) == false) {
                        WorkAlbumData.AlbumData albumElem = new WorkAlbumData.AlbumData((int)card.GetCardId(), false, 0);
                        SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add((int)albumElem.cardId, albumElem);
                    }
                }
                // Save is called once after the whole card list, and only when card_list is
                // present.
                SavedataManager.Save();
            }

            //アイテム獲得
            if (data.Keys.Contains("item_list")) {
                JsonData itemList = data["item_list"];
                WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

                for (int i = 0; i < itemList.Count; i++) {
                    JsonData elem = itemList[i];
                    // Each item adds add_number to the held count of item_id, with 0 as the third
                    // argument for every entry.
                    itemData.Add(elem["item_id"].ToInt(), elem["add_number"].ToInt(), 0);
                }
            }

            //報酬
            if (data.Keys.Contains("drop_list")) {
                JsonData dropList = data["drop_list"];
                for (int i = 0; i < dropList.Count; i++) {
                    JsonData elem = dropList[i];
                    // Normal drops always get rareType -1 and dropType 0. Event drops below read
                    // both fields from the response instead.
                    TempData.LiveResultTempData.DropData dropData = new TempData.LiveResultTempData.DropData();
                    //ドロップ種類
                    dropData.id = elem["id"].ToInt();
                    dropData.rewardType = elem["reward_type"].ToInt();
                    dropData.num = elem["num"].ToInt();
                    dropData.rareType = -1;
                    dropData.dropType = 0;//ミラクル

                    //カード
                    if (dropData.rewardType == (int)LiveDefine.eRewardType.Card) {
                        //カード獲得
                        dropData.cardLevel = elem["card_level"].ToInt();
                        dropData.cardExp = elem["card_exp"].ToInt();

                        // Optional card fields fall back to defaults when absent: step 0, love 0,
                        // skill level 1. card_level and card_exp are required.
                        if (elem.Keys.Contains("card_step")) {
                            dropData.cardStep = elem["card_step"].ToInt();
                        }
                        else {
                            dropData.cardStep = 0;
                        }
                        if (elem.Keys.Contains("card_love")) {
                            dropData.cardLove = elem["card_love"].ToInt();
                        }
                        else {
                            dropData.cardLove = 0;
                        }
                        if (elem.Keys.Contains("card_skill_level")) {
                            dropData.cardSkillLevel = elem["card_skill_level"].ToInt();
                        }
                        else {
                            dropData.cardSkillLevel = 1;
                        }
                        //新規？
                        if (elem["is_new"].ToInt() == (int)LiveDefine.eFlag.On) {
                            dropData.isNew = true;
                        }
                        else {
                            dropData.isNew = false;
                        }
                        //レアドロップ？
                        if (elem.Keys.Contains("is_rare_drop")) {
                            //実際にはサーバーからは1しか返ってこない
                            if (elem["is_rare_drop"].ToInt() == (int)LiveDefine.eFlag.On) {
                                // isRare is true only when is_rare_drop is present and equals On.
                                // When the key is missing or has another value, it is false.
                                dropData.isRare = true;
                            }
                            else {
                                dropData.isRare = false;
                            }
                        }
                        else {
                            dropData.isRare = false;
                        }

                        // A card drop is registered in work data by its id, and the returned count
                        // goes into addNum.
                        addNum = addNum + WorkDataUtil.AddDropCardData(dropData.id);
                    }
                    // カード以外
                    else {
                        // Non-card drops get fixed card defaults (skill level 1, other fields 0),
                        // but is_rare_drop is still read the same way as for cards.
                        dropData.cardLevel = 0;
                        dropData.cardExp = 0;
                        dropData.cardStep = 0;
                        dropData.cardLove = 0;
                        dropData.cardSkillLevel = 1;
                        dropData.isNew = false;
                        if (elem.Keys.Contains("is_rare_drop"))
                        {
                            //実際にはサーバーからは1しか返ってこない
                            if (elem["is_rare_drop"].ToInt() == (int)LiveDefine.eFlag.On)
                            {
                                dropData.isRare = true;
                            }
                            else
                            {
                                dropData.isRare = false;
                            }
                        }
                        else
                        {
                            dropData.isRare = false;
                        }
                    }
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(dropData);
                }
                // レアドロップを先頭に持ってくる
                List<TempData.LiveResultTempData.DropData> cardDropList = new List<TempData.LiveResultTempData.DropData>();
                List<TempData.LiveResultTempData.DropData> otherDropList = new List<TempData.LiveResultTempData.DropData>();
                for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Count; i++)
                {
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i].rewardType == (int)LiveDefine.eRewardType.Card)
                    {
                        cardDropList.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
                    }
                    else
                    {
                        otherDropList.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
                    }
                }
                // _dropList is emptied only after both groups hold every entry, so no drop is lost
                // while it is rebuilt.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Clear();

                List<int> rareIndexList = new List<int>();
                for (int i = 0; i < cardDropList.Count; i++)
                {
                    if (cardDropList[i].isRare)
                    {
                        rareIndexList.Add(i);
                    }
                    else
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(cardDropList[i]);
                    }
                }
                for (int i = 0; i < rareIndexList.Count; i++)
                {
                    // rareIndexList stores positions in cardDropList, not in _dropList, so the
                    // rare cards are looked up there.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(cardDropList[rareIndexList[i]]);
                }
                // The same index list is cleared and reused for the non-card group.
                rareIndexList.Clear();
                for (int i = 0; i < otherDropList.Count; i++)
                {
                    if (otherDropList[i].isRare)
                    {
                        rareIndexList.Add(i);
                    }
                    else
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(otherDropList[i]);
                    }
                }
                for (int i = 0; i < rareIndexList.Count; i++)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(otherDropList[rareIndexList[i]]);
                }
            }

            //限定報酬
            if (data.Keys.Contains("event_drop_list")) {
                // Event drops are read after the reordering and appended at the end of _dropList.
                // They are not sorted by rarity, and isRare is never set on them.
                JsonData eventDropList = data["event_drop_list"];
                for (int i = 0; i < eventDropList.Count; i++) {
                    JsonData elem = eventDropList[i];
                    TempData.LiveResultTempData.DropData dropData = new TempData.LiveResultTempData.DropData();

                    dropData.id = elem["id"].ToInt();
                    dropData.rewardType = elem["reward_type"].ToInt();
                    dropData.num = elem["num"].ToInt();
                    // rare_type and drop_type default to 0 when absent, unlike normal drops, which
                    // always use -1 for rareType.
                    if (elem.Keys.Contains("rare_type")) {
                        dropData.rareType = elem["rare_type"].ToInt();
                    }
                    else {
                        dropData.rareType = 0;
                    }
                    if (elem.Keys.Contains("drop_type")) {
                        dropData.dropType = elem["drop_type"].ToInt();//初回
                    }
                    else {
                        dropData.dropType = 0;
                    }


                    //カード
                    if (dropData.rewardType == (int)LiveDefine.eRewardType.Card) {
                        // Card event drops use the same defaults as normal card drops: step 0,
                        // love 0, skill level 1, with is_new required.
                        dropData.cardLevel = elem["card_level"].ToInt();
                        dropData.cardExp = elem["card_exp"].ToInt();
                        if (elem.Keys.Contains("card_step")) {
                            dropData.cardStep = elem["card_step"].ToInt();
                        }
                        else {
                            dropData.cardStep = 0;
                        }
                        if (elem.Keys.Contains("card_love")) {
                            dropData.cardLove = elem["card_love"].ToInt();
                        }
                        else {
                            dropData.cardLove = 0;
                        }
                        if (elem.Keys.Contains("card_skill_level")) {
                            dropData.cardSkillLevel = elem["card_skill_level"].ToInt();
                        }
                        else {
                            dropData.cardSkillLevel = 1;
                        }
                        //新規？
                        if (elem["is_new"].ToInt() == (int)LiveDefine.eFlag.On) {
                            dropData.isNew = true;
                        }
                        else {
                            dropData.isNew = false;
                        }
                        // Card event drops are registered and counted into addNum exactly as
                        // normal card drops are.
                        addNum = addNum + WorkDataUtil.AddDropCardData(dropData.id);
                    }
                    else {
                        dropData.cardLevel = 0;
                        dropData.cardExp = 0;
                        dropData.cardStep = 0;
                        dropData.cardLove = 0;
                        dropData.cardSkillLevel = 1;
                        dropData.isNew = false;
                    }
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(dropData);

                }
            }

            if (data.Keys.Contains("present_count")) {
                // The present count is passed to AddPresentNumber, whose handling of the value
                // lives in the present data.
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber(data["present_count"].ToInt());
            }

            // add_love has no key check, so the response must always include it.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = data["add_love"].ToInt();

            //ユーザー情報ログ
            if (data.Keys.Contains("user_update_info")) {
                // user_update_info must hold every key read here, from before_level through fan.
                // Only producer_rank, real_gold and real_friend_pt are optional.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeLevel = data["user_update_info"]["before_level"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterLevel = data["user_update_info"]["after_level"].ToInt();

                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addExp = data["user_update_info"]["add_exp"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp = data["user_update_info"]["exp"].ToInt();

                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addGold = data["user_update_info"]["add_gold"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold = data["user_update_info"]["gold"].ToInt();

                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFan = data["user_update_info"]["add_fan"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan = data["user_update_info"]["fan"].ToInt();

                // The previous rank is read from userData before it is overwritten further down,
                // so the result screen can show the change.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank = userData.producerRank;

                if (data["user_update_info"].Keys.Contains("producer_rank") == true)
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = data["user_update_info"]["producer_rank"].ToInt();
                    MasterUserRank.UserRank rankData = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank);
                    if(rankData != null)
                    {
                        // Only the first two reward entries of the new rank are checked. LIVE_OPEN
                        // opens a live by the entry's id and value, STORY opens a story by id, and
                        // any other type is ignored. If the rank is not in master data, no reward
                        // is applied, but the rank is still stored.
                        for (int localRewardIndex = 0; localRewardIndex < 2; localRewardIndex++)
                        {
                            if (rankData.rewardData[localRewardIndex].Type == (int)MasterDataDefineLabel.RewardType.LIVE_OPEN)
                            {
                                SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData(rankData.rewardData[localRewardIndex].Id, rankData.rewardData[localRewardIndex].Value);
                            }
                            else if (rankData.rewardData[localRewardIndex].Type == (int)MasterDataDefineLabel.RewardType.STORY)
                            {
                                SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(rankData.rewardData[localRewardIndex].Id);
                            }
                        }
                    }
                    userData.producerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank;
                }
                else
                {
                    // Without producer_rank, the after rank equals the before rank, so the screen
                    // shows no change.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank;
                }
                //ユーザーデータ更新
                userData.level = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterLevel;
                userData.totalExp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp;
                userData.fan = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan;

                // 所持ゴールドの更新
                if (data["user_update_info"].Keys.Contains("real_gold") == true)
                {
                    // real_gold takes precedence over gold when both are sent. Otherwise gold from
                    // the same info becomes the held money.
                    int goldValue = data["user_update_info"]["real_gold"].ToInt();
                    userData.money = goldValue;
                }
                else
                {
                    userData.money = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold;
                }

                // 所持フレンドポイントの更新
                if (data["user_update_info"].Keys.Contains("real_friend_pt") == true)
                {
                    // Friend points are updated only when real_friend_pt is present; otherwise the
                    // held value is left as it was.
                    int fpValue = data["user_update_info"]["real_friend_pt"].ToInt();
                    userData.friendPoint = fpValue;
                }
            }

            //UserReloadRecord
            if (data.Keys.Contains("user_reload_info")) {
                JsonData reloadElem = data["user_reload_info"];

                int currentStamina = reloadElem["stamina"].ToInt();
                // stamina_heal_time is read as a long and stored as-is in recoveryTime.
                long recoveryTime = reloadElem["stamina_heal_time"].ToLong();

                userData.recoveryTime = recoveryTime;

                TempData tempData = SingletonMonoBehaviour<TempData>.instance;

                // beforestamina comes from GetStamina before the stamina field is overwritten on
                // the next line; reversing these lines would record the new value twice.
                tempData.liveResultTemp._userUpdateInfo.beforestamina = userData.GetStamina();

                userData.stamina = currentStamina;

                tempData.liveResultTemp._userUpdateInfo.afterstamina = currentStamina;

                // Free and purchased jewels are both replaced with the response values rather than
                // adjusted.
                userData.jewelFree = reloadElem["free_jewel"].ToInt();
                userData.jewelPurchase = reloadElem["jewel"].ToInt();

            }

            // The display refresh runs after user info and stamina are applied, but before love,
            // fan_list and addNum update the data below.
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();


            //親密度
            if (data.Keys.Contains("love_list")) {
                JsonData loveList = data["love_list"];
                for (int i = 0; i < loveList.Count; i++) {
                    JsonData elem = loveList[i];

                    TempData.LiveResultTempData.LoveData loveData = new TempData.LiveResultTempData.LoveData();

                    // Each love entry is stored for display, and the card with that serial id gets
                    // afterLove.
                    loveData.serialId = elem["serial_id"].ToInt();

                    loveData.beforeLove = elem["before_love"].ToInt();

                    loveData.afterLove = elem["after_love"].ToInt();

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add(loveData);

                    //親密度を更新する
                    WorkCardData.CardData card = cardData.GetCardDataWithSerial(loveData.serialId);

                    // afterLove is cast to int before being stored on the card.
                    card.love = (int)loveData.afterLove;
                }
            }

            //リスト
            if (data.Keys.Contains("fan_list")) {
                JsonData fanList = data["fan_list"];
                for (int i = 0; i < fanList.Count; i++) {
                    JsonData elem = fanList[i];

                    TempData.LiveResultTempData.FanData fanData = new TempData.LiveResultTempData.FanData();

                    fanData.charaId = elem["chara_id"].ToInt();

                    fanData.beforeFan = elem["before_fan"].ToInt();
                    fanData.afterFan = elem["after_fan"].ToInt();

                    //表示用
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add(fanData);

                    //ファン数の更新
                    if (SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.ContainsKey(fanData.charaId)) {
                        SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[fanData.charaId].fan = fanData.afterFan;
                    }
                    else {
                        addNum = addNum + SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData(fanData.charaId, fanData.afterFan);
                    }
                }
                // Save runs only when fan_list is present. Right after this block, addNum is added
                // to userData.fan.
                SavedataManager.Save();
            }

            //ガチャ等で獲得したカードを差分として考慮して加算した数は足しておく
            userData.fan = userData.fan + addNum;


            // ストーリー開放
            if (data.Keys.Contains("open_story_list")) {
                JsonData openStoryList = data["open_story_list"];
                for (int i = 0; i < openStoryList.Count; i++) {
                    JsonData elem = openStoryList[i];

                    TempData.LiveResultTempData.OpenStoryData openStoryData = new TempData.LiveResultTempData.OpenStoryData();

                    // Each opened story is stored for display with its character and fan
                    // threshold.
                    openStoryData.storyId = elem["story_id"].ToInt();
                    openStoryData.charaId = elem["chara_id"].ToInt();
                    openStoryData.openFanNum = elem["open_fan_num"].ToInt();

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList.Add(openStoryData);

                    WorkStoryData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                    // The story is opened in work data and then added to the new-story list.
                    storyData.OpenStory(openStoryData.storyId);

                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddNewStoryList(openStoryData.storyId);
                }
            }

            // ボーナス
            if (data.Keys.Contains("added_bonuses")) {
                JsonData bonusData = data["added_bonuses"];

                if (bonusData.Keys.Contains("money")) {
                    JsonData moneyBonus = bonusData["money"];
                    if (moneyBonus.Keys.Contains("star_rank")) {
                        // 星ランクボーナス係数
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.starRank = 1.0f + StageUtil.GetPercent(moneyBonus["star_rank"].ToInt());
                    }
                    if (moneyBonus.Keys.Contains("room")) {
                        // ルームボーナス係数
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.room = 1.0f + StageUtil.GetPercent(moneyBonus["room"].ToInt());
                    }
                    if (moneyBonus.Keys.Contains("daily")) {
                        // デイリーボーナス係数
                        // 仕様変更により、本来のライブ終了時のボーナスから差し引く値がある
                        int dailyBonusNum = moneyBonus["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;
                        if (dailyBonusNum > 0) {
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.daily = 1.0f + StageUtil.GetPercent(dailyBonusNum);
                        }
                    }
                }

                if (bonusData.Keys.Contains("fan")) {
                    JsonData fanBonus = bonusData["fan"];
                    if (fanBonus.Keys.Contains("star_rank")) {
                        // 星ランクボーナス係数
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.starRank = 1.0f + StageUtil.GetPercent(fanBonus["star_rank"].ToInt());
                    }
                    if (fanBonus.Keys.Contains("room")) {
                        // ルームボーナス係数
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.room = 1.0f + StageUtil.GetPercent(fanBonus["room"].ToInt());
                    }
                    if (fanBonus.Keys.Contains("daily")) {
                        // デイリーボーナス係数
                        // 仕様変更により、本来のライブ終了時のボーナスから差し引く値がある
                        int dailyBonusNum = fanBonus["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;
                        if (dailyBonusNum > 0) {
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.daily = 1.0f + StageUtil.GetPercent(dailyBonusNum);
                        }
                    }
                }
            }

            // キャンペーン
            if (data.Keys.Contains("daily_bonus")) {
                JsonData campaignData = data["daily_bonus"];
                for (int i = 0; i < campaignData.Count; i++) {
                    // Each daily_bonus element is stored as an int in the campaign list, in
                    // response order.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._campaignList.Add(campaignData[i].ToInt());
                }
            }

            if (data.Keys.Contains("discarded_money")) {
                // Each discard flag is set only when its key is present, true for 1 and false for
                // any other value. An absent key leaves the field as it was.
                if (data["discarded_money"].ToInt() == 1) {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardMoney = true;
                }
                else {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardMoney = false;
                }
            }
            if (data.Keys.Contains("discarded_friend_pt")) {
                if (data["discarded_friend_pt"].ToInt() == 1) {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardFriendPt = true;
                }
                else {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardFriendPt = false;
                }
            }
            if (data.Keys.Contains("discarded_item")) {
                if (data["discarded_item"].ToInt() == 1) {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardItem = true;
                }
                else {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardItem = false;
                }
            }

            // イベントパーティ.
            if (data.Keys.Contains("event_party") == true) {
                JsonData eventPartyData = data["event_party"];

                // eventPoint is stored as the user's event point total, and addEventPoint as the
                // amount gained in this live.
                liveResult._eventData.eventPoint = eventPartyData["event_point"].ToInt();
                liveResult._eventData.addEventPoint = eventPartyData["add_event_point"].ToInt();
                if (SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData == null)
                {
                    // When no party work data exists yet, it is created, and eventId is taken from
                    // the open LIVE_PARTY events that are playable. If several match, the last one
                    // in the list is kept.
                    SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();
                    
                    List<WorkEventData.OpenEventInfo> openLiveEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
                    if (openLiveEventList != null)
                    {
                        for (int i = 0; i < openLiveEventList.Count; i++)
                        {
                            if (openLiveEventList[i].eventType == (int)MasterDataDefineLabel.EventType.LIVE_PARTY && openLiveEventList[i].GetIsPlayable() == true)
                            {
                                WorkPartyUserData.PartyUserData partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
                                partyUserData.eventId = openLiveEventList[i].eventId;
                            }
                        }
                    }
                }
                WorkPartyUserData.PartyUserData eventPartyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
                // The user's stored event point is set from the response total, not added to.
                eventPartyUserData.userEventPoint = liveResult._eventData.eventPoint;

                //アイテム取得.
                liveResult._eventData.addEventItemNum = 0;
                liveResult._eventData.eventItemNum = 0;
                liveResult._eventData.eventDiscardedItem = 0;

                // 自分
                if (temp._partyUserList.ContainsKey(Cute.Certification.ViewerId) == true) {
                    // The user's own entry gets contribution_value, or 0 when absent. It is read
                    // into a local, changed and assigned back under the same key.
                    TempData.LiveTempData.PartyUserInfo myUserInfo = temp._partyUserList[Cute.Certification.ViewerId];
                    int contributionRatio = 0;
                    if (eventPartyData.Keys.Contains("contribution_value") == true) {
                        contributionRatio = eventPartyData["contribution_value"].ToInt();
                    }
                    myUserInfo.contributionRatio = contributionRatio;
                    temp._partyUserList[Cute.Certification.ViewerId] = myUserInfo;
                }

                if (eventPartyData.Keys.Contains("add_event_point_list") == true) {
                    JsonData jsonArray = eventPartyData["add_event_point_list"];
                    for (int i = 0; i < jsonArray.Count; i++) {
                        // Entries for the user's own viewer id are skipped, because the user's own
                        // entry was handled above. Other ids are updated only if they are already
                        // in _partyUserList.
                        int viewerId = jsonArray[i]["viewer_id"].ToInt();
                        if (viewerId == Cute.Certification.ViewerId) {
                            continue;
                        }
                        if (temp._partyUserList.ContainsKey(viewerId) == true) {
                            TempData.LiveTempData.PartyUserInfo memberUserInfo = temp._partyUserList[viewerId];
                            // After a single-player party, members get zero points and zero
                            // contribution, whatever the response holds.
                            if (play.isPartySinglePlayed == true) {
                                //シングルならなし
                                memberUserInfo.addEventPoint = 0;
                                memberUserInfo.contributionRatio = 0;
                            }
                            else {
                                int addEventPoint = jsonArray[i]["get_event_pt"].ToInt();
                                int contributionRatio = jsonArray[i]["contribution_value"].ToInt();
                                memberUserInfo.addEventPoint = addEventPoint;
                                memberUserInfo.contributionRatio = contributionRatio;
                            }
                            temp._partyUserList[viewerId] = memberUserInfo;
                        }
                    }
                }

                if (eventPartyData.Keys.Contains("get_point_step_reward_csv_id") == true) {
                    JsonData jsonArray = eventPartyData["get_point_step_reward_csv_id"];

                    MasterPartyPointReward masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward;
                    for(int i = 0; i < jsonArray.Count; i++)
                    {
                        // A reward id is kept only if it exists in the party point reward master
                        // and is not of STORY type. Unknown ids are dropped without error.
                        int pointStepRewardCsvId = jsonArray[i].ToInt();
                        if(masterData.dictionary.ContainsKey(pointStepRewardCsvId) == true)
                        {
                            MasterPartyPointReward.PartyPointReward pointReward = masterData.dictionary[pointStepRewardCsvId];
                            if(pointReward.rewardType != (int)MasterDataDefineLabel.RewardType.STORY)
                            {
                                liveResult._getAtaponPointStepRewardCsvId.Add(pointStepRewardCsvId);
                            }
                        }
                    }
                }

                if(eventPartyData.Keys.Contains("open_story_list") == true)
                {
                    JsonData jsonArray = eventPartyData["open_story_list"];
                    WorkStoryData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        // Each event story id is recorded for the result screen and opened in
                        // story data.
                        int storyCsvId = jsonArray[i]["story_id"].ToInt();
                        liveResult._getAtaponPointStepStoryCsvId.Add(storyCsvId);
                        storyData.OpenStory(storyCsvId);
                    }
                }
            }

            // 演出リスト生成.
            {
                // Stories from the snapshot taken before processing that now report OpenStatus
                // true are added to _openList as MAIN_STORY entries for the result presentation.
                for (int i = 0; i < lockedMainStoryDataList.Count; i++) {
                    if (lockedMainStoryDataList[i].OpenStatus())
                    {
                        MasterLiveDetail.NextDataInfo nextData = new MasterLiveDetail.NextDataInfo();
                        nextData.category = (int)MasterDataDefineLabel.LiveAchievementBonusType.MAIN_STORY;
                        nextData.value = lockedMainStoryDataList[i].id;
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Add(nextData);
                    }
                }
            }

            //原作再現ストーリー更新
            WorkDataUtil.SetWorkOnetimeStoryIdList(data, true);

            // 終了後リセット.
            {
                // After a fully processed response, play data is reset in LocalData and, when
                // present, in LocalDataManager. This keeps the two stores in step, as SetParameter
                // did.
                SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetPartyPlayData();
                SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();

                // 添付ローカルデータの更新.
                if (SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false)
                {
                    LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;

                    localData.ResetPartyPlayData();
                    localData.Reset();
                }
            }
            // ret is always 1 here, because any other value returned at the top.
            return ret;
        }
    }
}
