/*
 * Builds the request for the medley-end API call and applies its response to the client's stores.
 * SetParameter must run first: on retire it copies the live counters from TempData's liveTemp into
 * LocalData.livePlay and, when one exists, LocalDataManager's localLiveData, then fills a
 * MedleyEndTaskParam from liveTemp and livePlay and stores it in Params. Parse handles the
 * response once base.Parse succeeds. It either stops on a non-update flag, or saves a break step
 * and returns when an encore type is given, or resets the saved play data and merges cards, items,
 * drops, user stats, stories and event points into WorkDataManager while filling
 * TempData.liveResultTemp for the result screen. The methods share
 * liveTemp._nonLiveEndUpdateState, which SetParameter sets to None and Parse moves to Recieve or
 * NonUpdate, and the _isErrorApi field, which SetParameter sets on resend and Parse reads before
 * applying rewards.
 */
using System.Collections.Generic;
using static Cute.Toolbox;
using LitJson;

namespace Stage
{
    /// <summary>
    /// API task of type MedleyEnd; the request body comes from SetParameter and the response is
    /// consumed by the Parse override, which returns base.Parse's code unchanged on every path.
    /// </summary>
    public class MedleyEndTask : BaseTask
    {
        /// <summary>
        /// Baseline subtracted from the "daily" money and fan bonus values in Parse; only the part
        /// above this value becomes a bonus multiplier.
        /// </summary>
        private const int DAILY_BONUS_DEFAULT_VALUE = 1000;

        /// <summary>
        /// Set to true only by SetParameter when resendFlag is true; Parse then returns right after
        /// resetting the saved play data, before any reward or result data is applied.
        /// </summary>
        private bool _isErrorApi = false;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public MedleyEndTask()
        {
            // Tells BaseTask which API this task calls.
            this.type = ApiType.Type.MedleyEnd;
        }

        /// <summary>
        /// パラメーター設定.
        /// </summary>
        public void SetParameter( bool retireFlag = false, bool resendFlag = false )
        {
            // liveTemp holds the in-memory counters of the current medley, and livePlay is the
            // persisted play record that Save writes out.
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;

            // Starting from None means a response handled by Parse after this call is treated as
            // the first one, so a non_update_flag shows the error popup instead of being silently
            // recorded.
            liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

            // On retire, the current counters are written to both persisted records before the
            // request is built, so retire_flag and notes_number below read the updated values.
            if ( retireFlag == true )
            {
                livePlay.miss = liveTemp._miss;
                livePlay.bad = liveTemp._bad;
                livePlay.nice = liveTemp._nice;
                livePlay.great = liveTemp._great;
                livePlay.perfect = liveTemp._perfect;
                livePlay.life = liveTemp._life;
                livePlay.lifeMax = liveTemp._lifeMax;
                livePlay.hakoyure = liveTemp._hakoyure;
                livePlay.hakoyureValue = liveTemp._hakoyureValue;
                livePlay.medleyMaxCombo = liveTemp._medleyMaxCombo;

                // notesNumber is only refreshed while a LiveController exists; otherwise the value
                // already stored in livePlay is kept and sent as notes_number.
                if ( ( SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() == false ) )
                {
                    livePlay.notesNumber = SingletonMonoBehaviour<LiveController>.instance.musicScore.appearKeyIndex;
                }

                livePlay.medleyRetireFlag = 1;
                livePlay.tention = liveTemp._tention;
                livePlay.score = liveTemp._score;
                livePlay.combo = liveTemp._combo;
                // Marking the step as MedleyEnd and saving records that the medley reached its end
                // call even if the app stops before a response arrives.
                livePlay.step = LocalData.LivePlayData.eStep.MedleyEnd;
                livePlay.Save();

                // The same snapshot is mirrored into localLiveData, but only when a
                // LocalDataManager instance exists; without one only livePlay is saved.
                if ( ( SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false ) )
                {
                    LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localData.miss = liveTemp._miss;
                    localData.bad = liveTemp._bad;
                    localData.nice = liveTemp._nice;
                    localData.great = liveTemp._great;
                    localData.perfect = liveTemp._perfect;
                    localData.life = liveTemp._life;
                    localData.lifeMax = liveTemp._lifeMax;
                    localData.hakoyure = liveTemp._hakoyure;
                    localData.hakoyureValue = liveTemp._hakoyureValue;
                    localData.medleyMaxCombo = liveTemp._medleyMaxCombo;

                    if ( ( SingletonMonoBehaviour<LiveController>.IsInstanceEmpty() == false ) )
                    {
                        localData.notesNumber = SingletonMonoBehaviour<LiveController>.instance.musicScore.appearKeyIndex;
                    }

                    localData.medleyRetireFlag = 1;
                    localData.tention = liveTemp._tention;
                    localData.score = liveTemp._score;
                    localData.combo = liveTemp._combo;
                    localData.step = LocalData.LivePlayData.eStep.MedleyEnd;
                    localData.Save();
                }
            }

            // The request is always built, retire or not; without retire, retire_flag and
            // notes_number carry whatever livePlay already holds.
            MedleyEndTaskParam param = new MedleyEndTaskParam();

            // ライブ情報
            param.live_detail_id = liveTemp._liveDetailId;

            // クライアント状態
            if ( resendFlag == true )
            {
                // A resend reports the APIError client state and reuses the saved liveStartToken;
                // it also switches Parse into its early-return path.
                _isErrorApi = true;
                param.client_state = (int)LiveDefine.eMedleyClientState.APIError;
                param.live_start_token = livePlay.liveStartToken;
            }
            else
            {
                param.client_state = (int)LiveDefine.eMedleyClientState.None;
                // A normal send reports state None and token 0.
                param.live_start_token = 0;
            }

            // メドレーデータ
            param.medley_step = liveTemp._medleyStep;

            // ライブ結果
            param.live_datas.life = liveTemp._life;
            param.live_datas.score = liveTemp._score;
            param.live_datas.combo = liveTemp._combo;
            param.live_datas.vibrartion = liveTemp._hakoyure;
            param.live_datas.vibrartion_value = liveTemp._hakoyureValue;
            param.live_datas.perfect = liveTemp._perfect;
            param.live_datas.great = liveTemp._great;
            param.live_datas.nice = liveTemp._nice;
            param.live_datas.bad = liveTemp._bad;
            param.live_datas.miss = liveTemp._miss;
            param.live_datas.max_combo = liveTemp._medleyMaxCombo;
            // Read from livePlay, not liveTemp, so it is 1 after a retire in this call and
            // otherwise the previously saved value.
            param.retire_flag = livePlay.medleyRetireFlag;
            param.notes_number = livePlay.notesNumber;

            // ログ用パラメータ
            param.log_params.skill_seed = liveTemp._logSkillRandomSeed;
            // A new array is allocated and filled element by element, so the request keeps its own
            // copy of the skill log; an empty source gives an empty array.
            param.log_params.skill_appear_array = new int[liveTemp._logSkillAppearArray.Length];
            for ( int cnt = 0; cnt < liveTemp._logSkillAppearArray.Length; cnt++ )
            {
                param.log_params.skill_appear_array[cnt] = liveTemp._logSkillAppearArray[cnt];
            }

            // Params is what BaseTask sends; calling SetParameter again replaces it.
            this.Params = param;
        }

        /// <summary>
        /// Respose解析.
        /// </summary>
        protected override int Parse()
        {
            // Any non-NONE code from the base parser is returned before touching local state.
            int ret = base.Parse();

            if ( ret != (int)ErrorCode.Type.NONE )
            {
                return ret;
            }

            TempData.LiveTempData lt = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // The "data" node may be a plain boolean or an empty object; the first check below
            // only reads keys when neither is the case.
            JsonData data = ResponseData["data"];

            // A non_update_flag equal to 1 stops all processing; any other value, or the flag
            // being absent, falls through to the normal path.
            if ( ( ( data.IsBoolean == false ) && ( data.Count > 0 ) && data.Keys.Contains( "non_update_flag" ) ) == true )
            {
                bool nonUpdateError = ( data["non_update_flag"].ToInt() == 1 );

                if ( nonUpdateError == true )
                {
                    // The popup is shown only if this task has not already marked a response as
                    // received since SetParameter; otherwise the state just becomes NonUpdate
                    // without a popup.
                    if ( lt._nonLiveEndUpdateState != TempData.LiveTempData.eNonUpdateState.Recieve )
                    {
                        lt._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;

                        // Error popup with the System0008 and System0012 static texts and a TITLE
                        // button whose callback performs a software reset.
                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup
                        (
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.System0008 ),
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.System0012 ),
                            Popup.eButtonType.TITLE,
                            null,
                            () =>
                            {
                                Cute.ISoftwareReset.SoftwareReset();
                            },
                            true
                        );
                    }
                    else
                    {
                        lt._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
                    }

                    // Returns the base code, which is NONE here, so the caller sees success even
                    // though nothing was applied.
                    return ret;
                }
            }

            // From here on the response counts as received, and the live error API state is
            // cleared.
            lt._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;
            lt._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

            // 成績のデータ
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType = (int)TempData.ERESULT_TYPE.MEDLEY;

            // recovery_jewel is stored on every path past this point, including the encore and
            // resend returns.
            if ( data.Keys.Contains( "recovery_jewel" ) == true )
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp._recoveryNeedJewel = data["recovery_jewel"].ToInt();
            }

            // A non-None encore_type means the medley continues: the saved play data is set to the
            // MedleyBreak step and Parse returns without resetting it or applying rewards.
            if ( data.Keys.Contains( "encore_type" ) == true )
            {
                lt._medleyEncoreType = data["encore_type"].ToInt();

                if ( lt._medleyEncoreType != (int)LiveDefine.eMedleyEncore.None )
                {
                    // The event's live is resolved from the medley user's eventId through the
                    // medley master and then the live master; the dictionary index throws if
                    // eventLiveId has no entry.
                    WorkMedleyUserData.MedleyUserData workMedleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                    MasterMedleyData.MedleyData masterMedleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get( workMedleyUserData.eventId );
                    MasterLiveData.LiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[masterMedleyData.eventLiveId];

                    // The stored liveDetailId becomes the difficulty-specific id of the event live
                    // for the currently selected difficulty.
                    SingletonMonoBehaviour<LocalData>.instance.livePlay.liveDetailId = masterLiveData.GetDifficulty( SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty );
                    SingletonMonoBehaviour<LocalData>.instance.livePlay.step = LocalData.LivePlayData.eStep.MedleyBreak;
                    SingletonMonoBehaviour<LocalData>.instance.livePlay.Save();

                    if ( ( SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false ) )
                    {
                        LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localData.liveDetailId = masterLiveData.GetDifficulty( SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty );
                        localData.step = LocalData.LivePlayData.eStep.MedleyBreak;
                        localData.Save();
                    }

                    // When the server sends the next medley step, it is stored in liveTemp and
                    // both persisted records, and playMusicTime is reset to 0.0 so playback of the
                    // next part starts from the beginning.
                    if ( data.Keys.Contains( "medley_step" ) == true )
                    {
                        LocalData local = SingletonMonoBehaviour<LocalData>.instance;

                        int medleyStep = data["medley_step"].ToInt();
                        lt._medleyStep = medleyStep;
                        local.livePlay.medleyStep = lt._medleyStep;
                        local.livePlay.playMusicTime = 0.0f;
                        local.livePlay.Save();

                        if ( ( SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false ) )
                        {
                            LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localData.playMusicTime = 0.0f;
                            localData.medleyStep = lt._medleyStep;
                            localData.Save();
                        }
                    }

                    // Returns before the Reset below, so the MedleyBreak play data stays saved.
                    return ret;
                }
            }

            // Past this point the medley is over, so the persisted play record, and the local live
            // data if a manager exists, are reset.
            SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();

            if ( ( SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false ) )
            {
                LocalLiveData localData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                localData.Reset();
            }

            // A resend stops here: the saved play data is reset but no rewards, result fields or
            // user stats are applied.
            if ( _isErrorApi == true )
            {
                return ret;
            }

            // 解放されているシナリオを取得.
            List<WorkStoryData.StoryDetailData> releasedMainStoryList = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetReleasedMainStoryDataList();

            // Clears the encore type only on this normal end path; the encore path above keeps the
            // server's value.
            lt._medleyEncoreType = (int)LiveDefine.eMedleyEncore.None;

            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            WorkLiveDetailData.LiveDetailData workLiveDetailData = null;

            // When max_score is present the live detail entry for liveTemp._liveDetailId is
            // created if absent, then the high score and clear count are updated.
            if ( data.Keys.Contains( "max_score" ) == true )
            {
                if ( SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey( lt._liveDetailId ) == false )
                {
                    workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.AddLiveDetailData(  lt._liveDetailId );
                }
                else
                {
                    workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[ lt._liveDetailId ];
                }

                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore = data["max_score"].ToInt();

                // Only a strictly higher score updates the record: a stored 50000 with max_score
                // 52000 sets the flag and stores 52000, while max_score 50000 changes nothing.
                if ( workLiveDetailData.highScore < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore )
                {
                    // ハイスコア更新
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isUpdateMaxScore = true;

                    workLiveDetailData.highScore = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._maxScore;
                }
                // clearNumber rises by one each time a response carries max_score.
                workLiveDetailData.clearNumber = workLiveDetailData.clearNumber + 1;
            }

            WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

            // The before and gain values are zeroed; _beforeTotalLivePrp captures totalPrp before
            // prp_list is applied further down.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeLivePrp = 0;
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp = 0;
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeTotalLivePrp = userData.totalPrp;
            // Member count taken before card_list and drops add cards, so the result screen can
            // compare against it.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._preIdleNumber = workCardData.GetMemberCount();
            // Sums the values returned by AddCharaData and AddDropCardData across card_list, drop
            // lists and fan_list; the total is added to userData.fan after fan_list.
            int newCharaCnt = 0;

            if ( data.Keys.Contains( "card_list" ) == true )
            {
                JsonData cardList = data["card_list"];

                // Each entry adds or updates a card by serial_id and copies its stats; a protect
                // value of 1 is the only one that sets isProtect.
                for ( int i = 0; i < cardList.Count; i++ )
                {
                    JsonData json = cardList[i];

                    WorkCardData.CardData card = workCardData.AddCardData( json["serial_id"].ToInt() );
                    card.SetCardId( json["card_id"].ToInt() );
                    card.level = json["level"].ToInt();
                    card.exp = json["exp"].ToInt();
                    card.step = json["step"].ToInt();
                    card.love = json["love"].ToInt();
                    card.SetLiveSkillLevel( json["skill_level"].ToInt() );

                    int protect = json["protect"].ToInt();

                    if ( protect == 1 )
                    {
                        card.isProtect = true;
                    }
                    else
                    {
                        card.isProtect = false;
                    }

                    int charaId = card.GetCharaId();
                    // Registers the card's character, its first memorial story and the master
                    // card's openStoryId, then adds an album entry for card ids not yet in the
                    // album.
                    newCharaCnt += SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData( charaId, 0 );
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory( charaId );

                    MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData( card.GetCardId() );
                    int storyId = masterCardData.openStoryId;
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory( storyId );

                    WorkAlbumData workAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

                    if ( workAlbumData.dictionary.ContainsKey( card.GetCardId() ) == false )
                    {
                        // アルバムデータに存在しない場合は追加
                        WorkAlbumData.AlbumData albumData = new WorkAlbumData.AlbumData( card.GetCardId(), false );
                        SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add( albumData.cardId, albumData );
                    }
                }
                // Save runs once after the whole list, and only when card_list is present.
                SavedataManager.Save();
            }

            if ( data.Keys.Contains( "item_list" ) == true )
            {
                JsonData itemJsonList = data["item_list"];
                WorkItemData workItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

                for ( int cnt = 0; cnt < itemJsonList.Count; cnt++ )
                {
                    JsonData itemJson = itemJsonList[cnt];
                    // Each item_id gets add_number added through WorkItemData.Add.
                    workItemData.Add( itemJson["item_id"].ToInt(), itemJson["add_number"].ToInt() );
                }
            }

            // Normal drops: each entry becomes a DropData with rareType -1 and drop type NORMAL,
            // and card rewards read extra card fields with defaults of step 0, love 0 and skill
            // level 1.
            if ( data.Keys.Contains( "drop_list" ) == true )
            {
                JsonData dropList = data["drop_list"];

                for ( int cnt = 0; cnt < dropList.Count; cnt++ )
                {
                    JsonData json = dropList[cnt];
                    TempData.LiveResultTempData.DropData dropData = new TempData.LiveResultTempData.DropData();
                    dropData.id = json["id"].ToInt();
                    dropData.rewardType = json["reward_type"].ToInt();
                    dropData.num = json["num"].ToInt();
                    dropData.rareType = -1;
                    dropData.dropType = (int)Reward.DROP_TYPE.NORMAL;

                    if ( dropData.rewardType == (int)Reward.Type.CARD )
                    {
                        dropData.cardLevel = json["card_level"].ToInt();
                        dropData.cardExp = json["card_exp"].ToInt();

                        if ( json.Keys.Contains( "card_step" ) == true )
                        {
                            dropData.cardStep = json["card_step"].ToInt();
                        }
                        else
                        {
                            dropData.cardStep = 0;
                        }

                        if ( json.Keys.Contains( "card_love" ) == true )
                        {
                            dropData.cardLove = json["card_love"].ToInt();
                        }
                        else
                        {
                            dropData.cardLove = 0;
                        }

                        if ( json.Keys.Contains( "card_skill_level" ) == true )
                        {
                            dropData.cardSkillLevel = json["card_skill_level"].ToInt();
                        }
                        else
                        {
                            dropData.cardSkillLevel = 1;
                        }

                        // is_new is read without a presence check for card rewards, while
                        // is_rare_drop counts only when present and equal to 1.
                        if ( json["is_new"].ToInt() == 1 )
                        {
                            dropData.isNew = true;
                        }
                        else
                        {
                            dropData.isNew = false;
                        }

                        if ( ( json.Keys.Contains( "is_rare_drop" ) ) && ( json["is_rare_drop"].ToInt() == 1 ) )
                        {
                            dropData.isRare = true;
                        }
                        else
                        {
                            dropData.isRare = false;
                        }

                        // Card drops are also registered through WorkDataUtil.AddDropCardData,
                        // whose return value adds to newCharaCnt.
                        newCharaCnt += WorkDataUtil.AddDropCardData( dropData.id );
                    }
                    else
                    {
                        // Non-card drops get fixed card fields: level, exp, step and love 0, skill
                        // level 1, isNew false.
                        dropData.cardLevel = 0;
                        dropData.cardExp = 0;
                        dropData.cardStep = 0;
                        dropData.cardSkillLevel = 1;
                        dropData.cardLove = 0;
                        dropData.isNew = false;

                        if ( ( json.Keys.Contains( "is_rare_drop" ) ) && ( json["is_rare_drop"].ToInt() == 1 ) )
                        {
                            dropData.isRare = true;
                        }
                        else
                        {
                            dropData.isRare = false;
                        }
                    }

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add( dropData );
                }

                // レア報酬を優先して表示する
                List<TempData.LiveResultTempData.DropData> cardDropList = new List<TempData.LiveResultTempData.DropData>();
                List<TempData.LiveResultTempData.DropData> otherDropList = new List<TempData.LiveResultTempData.DropData>();

                for ( int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Count; i++ )
                {
                    // カード報酬
                    if ( SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i].rewardType == (int)Reward.Type.CARD )
                    {
                        cardDropList.Add( SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i] );
                    }
                    // その他の報酬
                    else
                    {
                        otherDropList.Add( SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i] );
                    }
                }

                // Example: cards [A rare, B, C rare] and others [D, E rare] are re-added as B, A,
                // C, D, E.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Clear();
                List<int> rareList = new List<int>();

                // レア報酬以外を先に入れる
                for ( int i = 0; i < cardDropList.Count; i++ )
                {
                    if ( cardDropList[i].isRare == true )
                    {
                        // レア報酬
                        rareList.Add( i );
                    }
                    else
                    {
                        // 非レア報酬
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add( cardDropList[i] );
                    }
                }

                // レア報酬を後に入れる
                for ( int i = 0; i < rareList.Count; i++ )
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add( cardDropList[rareList[i]] );
                }

                // レア報酬以外を先に入れる
                rareList.Clear();

                for ( int i = 0; i < otherDropList.Count; i++ )
                {
                    if ( otherDropList[i].isRare == true )
                    {
                        // レア報酬
                        rareList.Add( i );
                    }
                    else
                    {
                        // 非レア報酬
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add( otherDropList[i] );
                    }
                }

                // レア報酬を後に入れる
                for ( int i = 0; i < rareList.Count; i++ )
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add( otherDropList[rareList[i]] );
                }
            }

            // ドロップリスト.
            if ( data.Keys.Contains( "event_drop_list" ) == true )
            {
                // Event drops are appended after the sorted normal drops without reordering;
                // rare_type defaults to NONE and drop_type to NORMAL when absent.
                JsonData dropList = data["event_drop_list"];

                for ( int cnt = 0; cnt < dropList.Count; cnt++ )
                {
                    JsonData json = dropList[cnt];
                    TempData.LiveResultTempData.DropData dropData = new TempData.LiveResultTempData.DropData();
                    dropData.id = json["id"].ToInt();
                    dropData.rewardType = json["reward_type"].ToInt();
                    dropData.num = json["num"].ToInt();

                    if ( json.Keys.Contains( "rare_type" ) == true )
                    {
                        dropData.rareType = json["rare_type"].ToInt();
                    }
                    else
                    {
                        dropData.rareType = (int)TempData.LiveResultTempData.RARE_TYPE.NONE;
                    }

                    if ( json.Keys.Contains( "drop_type" ) == true )
                    {
                        dropData.dropType = json["drop_type"].ToInt();
                    }
                    else
                    {
                        dropData.dropType = (int)Reward.DROP_TYPE.NORMAL;
                    }

                    // Card fields use the same defaults as normal drops, but isRare is never
                    // assigned in this loop.
                    if ( dropData.rewardType == (int)Reward.Type.CARD )
                    {
                        dropData.cardLevel = json["card_level"].ToInt();
                        dropData.cardExp = json["card_exp"].ToInt();

                        if ( json.Keys.Contains( "card_step" ) == true )
                        {
                            dropData.cardStep = json["card_step"].ToInt();
                        }
                        else
                        {
                            dropData.cardStep = 0;
                        }

                        if ( json.Keys.Contains( "card_love" ) == true )
                        {
                            dropData.cardLove = json["card_love"].ToInt();
                        }
                        else
                        {
                            dropData.cardLove = 0;
                        }

                        if ( json.Keys.Contains( "card_skill_level" ) == true )
                        {
                            dropData.cardSkillLevel = json["card_skill_level"].ToInt();
                        }
                        else
                        {
                            dropData.cardSkillLevel = 1;
                        }

                        if ( json["is_new"].ToInt() == 1 )
                        {
                            dropData.isNew = true;
                        }
                        else
                        {
                            dropData.isNew = false;
                        }

                        newCharaCnt += WorkDataUtil.AddDropCardData( dropData.id );
                    }
                    else
                    {
                        dropData.cardLevel = 0;
                        dropData.cardExp = 0;
                        dropData.cardStep = 0;
                        dropData.cardSkillLevel = 1;
                        dropData.cardLove = 0;
                        dropData.isNew = false;
                    }

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add( dropData );
                }
            }

            if ( data.Keys.Contains( "present_count" ) == true )
            {
                // present_count is handed to AddPresentNumber as given.
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber( data["present_count"].ToInt() );
            }

            if ( data.Keys.Contains( "prp_list" ) == true )
            {
                // Applied after _beforeTotalLivePrp was captured, so the result screen keeps the
                // total from before this live.
                userData.SetPrpList( data["prp_list"] );
            }

            // 絆上昇.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = data["add_love"].ToInt();

            // プレイヤー経験値.
            if ( data.Keys.Contains( "user_update_info" ) == true )
            {
                // Before and after values for level, exp, gold and fan are copied into the result
                // data, and the user data later takes the after values.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeLevel = data["user_update_info"]["before_level"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterLevel = data["user_update_info"]["after_level"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addExp = data["user_update_info"]["add_exp"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp = data["user_update_info"]["exp"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addGold = data["user_update_info"]["add_gold"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.gold = data["user_update_info"]["gold"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFan = data["user_update_info"]["add_fan"].ToInt();
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan = data["user_update_info"]["fan"].ToInt();

                // Rank is captured from userData before it is overwritten below.
                SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank = userData.producerRank;

                if ( data["user_update_info"].Keys.Contains( "producer_rank" ) == true )
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = data["user_update_info"]["producer_rank"].ToInt();
                    // For the new rank's master row, the first two reward entries open a live for
                    // LIVE_ADD or a story for STORY; other reward types are ignored, and a null
                    // row skips this.
                    MasterUserRank.UserRank userRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get( SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank );

                    if ( userRank != null )
                    {
                        for ( int cnt = 0; cnt < 2; cnt++ )
                        {
                            if ( userRank.rewardData[cnt].Type == ( int )Reward.Type.LIVE_ADD )
                            {
                                SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData( userRank.rewardData[cnt].Id, userRank.rewardData[cnt].Value );
                            }
                            else if ( userRank.rewardData[cnt].Type == ( int )Reward.Type.STORY )
                            {
                                SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory( userRank.rewardData[cnt].Id );
                            }
                        }
                    }

                    userData.producerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank;
                }
                else
                {
                    // Without producer_rank the rank is unchanged, so after equals before.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank;
                }

                TempData.LiveResultTempData.UserUpdateInfoData userUpdateInfoData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo;

                // userData takes the server values here; userData.fan is raised again by
                // newCharaCnt after fan_list.
                userData.level = userUpdateInfoData.afterLevel;
                userData.totalExp = userUpdateInfoData.exp;
                userData.money = userUpdateInfoData.gold;
                userData.fan = userUpdateInfoData.fan;
            }

            if ( data.Keys.Contains( "user_reload_info" ) == true )
            {
                JsonData userReloadInfo = data["user_reload_info"];

                // スタミナ
                int stamina = userReloadInfo["stamina"].ToInt();
                // recoveryTime is set before GetStamina is read, and beforestamina is read before
                // stamina is overwritten, so the before value comes from the old stamina with the
                // new heal time.
                long staminaHealTime = userReloadInfo["stamina_heal_time"].ToLong();
                userData.recoveryTime = staminaHealTime;

                TempData tempData = SingletonMonoBehaviour<TempData>.instance;

                tempData.liveResultTemp._userUpdateInfo.beforestamina = userData.GetStamina();
                userData.stamina = stamina;
                tempData.liveResultTemp._userUpdateInfo.afterstamina = stamina;

                // Free and paid jewel counts are replaced with the server values, not added to.
                userData.jewelFree = userReloadInfo["free_jewel"].ToInt();
                userData.jewelPurchase = userReloadInfo["jewel"].ToInt();
            }
            // Refreshes the displayed user data after level, money, fan, stamina and jewels may
            // have changed; it runs even when neither user block was present.
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

            // 絆.
            if ( data.Keys.Contains( "love_list" ) == true )
            {
                JsonData loveList = data["love_list"];

                for ( int cnt = 0; cnt < loveList.Count; cnt++ )
                {
                    JsonData json = loveList[cnt];

                    TempData.LiveResultTempData.LoveData love = new TempData.LiveResultTempData.LoveData();
                    // Each entry is recorded for the result screen and the card with that serial
                    // gets afterLove.
                    love.serialId = json["serial_id"].ToInt();
                    love.beforeLove = json["before_love"].ToInt();
                    love.afterLove = json["after_love"].ToInt();
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add( love );

                    // GetCardDataWithSerial is expected to find the card; its result is used
                    // without a null check.
                    WorkCardData.CardData cardData = workCardData.GetCardDataWithSerial( love.serialId );
                    cardData.love = love.afterLove;
                }
            }

            // ファン数.
            if ( data.Keys.Contains( "fan_list" ) == true )
            {
                JsonData fanList = data["fan_list"];

                for ( int cnt = 0; cnt < fanList.Count; cnt++ )
                {
                    JsonData json = fanList[cnt];

                    TempData.LiveResultTempData.FanData fan = new TempData.LiveResultTempData.FanData();
                    fan.charaId = json["chara_id"].ToInt();
                    fan.beforeFan = json["before_fan"].ToInt();
                    fan.afterFan = json["after_fan"].ToInt();
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add( fan );

                    // Known characters get afterFan; unknown ones are added with afterFan, and the
                    // add result counts toward newCharaCnt.
                    if ( SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.ContainsKey( fan.charaId ) )
                    {
                        SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[fan.charaId].fan = fan.afterFan;
                    }
                    else
                    {
                        newCharaCnt += SingletonMonoBehaviour<WorkDataManager>.instance.charaData.AddCharaData( fan.charaId, fan.afterFan );
                    }
                }
                // Save runs only when fan_list is present.
                SavedataManager.Save();
            }
            // Example: if the user update set fan to 120 and two calls returned 1 each, fan
            // becomes 122.
            userData.fan = userData.fan + newCharaCnt;

            // 開いたストーリー.
            if ( data.Keys.Contains( "open_story_list" ) == true )
            {
                JsonData openStoryList = data["open_story_list"];

                for ( int cnt = 0; cnt < openStoryList.Count; cnt++ )
                {
                    JsonData json = openStoryList[cnt];

                    TempData.LiveResultTempData.OpenStoryData openStoryData = new TempData.LiveResultTempData.OpenStoryData();
                    // Each opened story is recorded for the result screen, opened in the story
                    // data and added to the new-story list.
                    openStoryData.storyId = json["story_id"].ToInt();
                    openStoryData.charaId = json["chara_id"].ToInt();
                    openStoryData.openFanNum = json["open_fan_num"].ToInt();
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList.Add( openStoryData );

                    // 解放情報設定.
                    WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                    workStoryData.OpenStory( openStoryData.storyId );
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddNewStoryList( openStoryData.storyId );
                }
            }

            // ボーナス情報
            if ( data.Keys.Contains( "added_bonuses" ) == true )
            {
                JsonData bonuses = data["added_bonuses"];

                if ( bonuses.Keys.Contains( "money" ) == true )
                {
                    JsonData money = bonuses["money"];

                    if ( money.Keys.Contains( "star_rank" ) == true )
                    {
                        // Each present bonus becomes a multiplier of 1.0 plus StageUtil.GetPercent
                        // of the raw value; absent keys leave the existing field unchanged.
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.starRank = 1.0f + StageUtil.GetPercent( money["star_rank"].ToInt() );
                    }
                    if ( money.Keys.Contains( "room" ) == true )
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.room = 1.0f + StageUtil.GetPercent( money["room"].ToInt() );
                    }
                    if ( money.Keys.Contains( "daily" ) == true )
                    {
                        // Only the part above DAILY_BONUS_DEFAULT_VALUE counts: a daily value of
                        // 1200 passes 200 to GetPercent, while 1000 or less leaves the daily
                        // multiplier unset.
                        int dailyValue = money["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;

                        if ( dailyValue > 0 )
                        {
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._moneyBonus.daily = 1.0f + StageUtil.GetPercent( dailyValue );
                        }
                    }
                }

                if ( bonuses.Keys.Contains( "fan" ) == true )
                {
                    JsonData fan = bonuses["fan"];

                    if ( fan.Keys.Contains( "star_rank" ) == true )
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.starRank = 1.0f + StageUtil.GetPercent( fan["star_rank"].ToInt() );
                    }
                    if ( fan.Keys.Contains( "room" ) == true )
                    {
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.room = 1.0f + StageUtil.GetPercent( fan["room"].ToInt() );
                    }
                    if ( fan.Keys.Contains( "daily" ) == true )
                    {
                        // Same rule as the money daily bonus, applied to the fan bonus.
                        int dailyValue = fan["daily"].ToInt() - DAILY_BONUS_DEFAULT_VALUE;

                        if ( dailyValue > 0 )
                        {
                            SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanBonus.daily = 1.0f + StageUtil.GetPercent( dailyValue );
                        }
                    }
                }
            }

            // ボーナスキャンペーン
            if ( data.Keys.Contains( "daily_bonus" ) == true )
            {
                JsonData campaignList = data["daily_bonus"];

                for ( int i = 0; i < campaignList.Count; i++ )
                {
                    // Each entry of daily_bonus is stored as an integer id in _campaignList, in
                    // response order.
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._campaignList.Add( campaignList[i].ToInt() );
                }
            }

            if ( data.Keys.Contains( "discarded_money" ) == true )
            {
                // Only a value of 1 sets the discard flag; any other value clears it, and an
                // absent key leaves it as Clear set it.
                if ( data["discarded_money"].ToInt() == 1 )
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardMoney = true;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardMoney = false;
                }
            }

            if ( data.Keys.Contains( "discarded_item" ) == true )
            {
                if ( data["discarded_item"].ToInt() == 1 )
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardItem = true;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardItem = false;
                }
            }

            if ( data.Keys.Contains( "discarded_friend_pt" ) == true )
            {
                if ( data["discarded_friend_pt"].ToInt() == 1 )
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardFriendPt = true;
                }
                else
                {
                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDiscardFriendPt = false;
                }
            }

            if ( data.Keys.Contains( "event_medley" ) == true )
            {
                JsonData json = data["event_medley"];

                TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
                // Event point totals and gains from event_medley are copied into the result's
                // event data.
                tempData._eventData.eventPoint = json["event_point"].ToInt();
                tempData._eventData.addEventPoint = json["add_event_point"].ToInt();
                tempData._eventData.addEventPointIsLive = json["add_event_point_is_live"].ToInt();
                tempData._eventData.addEventPointIsEncore = json["add_event_point_is_encore"].ToInt();

                // ユーザデータが無いので作る.
                if ( SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData == null )
                {
                    // If no medley user data exists yet it is created, and its eventId is set from
                    // the open events of type MEDLEY; with several such events the last one in the
                    // list wins.
                    SingletonMonoBehaviour<WorkDataManager>.instance.CreateMedleyWorkData();

                    List<WorkEventData.OpenEventInfo> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();

                    if ( openEventList != null )
                    {
                        for ( int cnt = 0; cnt < openEventList.Count; cnt++ )
                        {
                            if ( openEventList[cnt].eventType == (int)MasterEventData.eEventType.MEDLEY )
                            {
                                WorkMedleyUserData.MedleyUserData workData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                                workData.eventId = openEventList[cnt].eventId;
                            }
                        }
                    }
                }

                WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                // The user's event point total is replaced with the server's eventPoint.
                medleyUserData.userEventPoint = tempData._eventData.eventPoint;

                // Event item counts are always zeroed for this medley result.
                tempData._eventData.addEventItemNum = 0;
                tempData._eventData.eventItemNum = 0;
                tempData._eventData.eventDiscardedItem = 0;

                if ( json.Keys.Contains( "get_point_step_reward_csv_id" ) == true )
                {
                    JsonData rewardCsvIdListJson = json["get_point_step_reward_csv_id"];

                    MasterMedleyPointReward master = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward;

                    // Point step reward ids are kept only when the medley point reward master has
                    // them and their reward type is not STORY; unknown ids are skipped.
                    for ( int cnt = 0; cnt < rewardCsvIdListJson.Count; cnt++ )
                    {
                        int csvId = rewardCsvIdListJson[cnt].ToInt();

                        if ( master.dictionary.ContainsKey( csvId ) == true )
                        {
                            // 使えないデータを間引く.
                            MasterMedleyPointReward.MedleyPointReward rewardData = master.dictionary[csvId];

                            if ( ( APIResponsePartsRewardData.Type )(ushort)rewardData.rewardType != APIResponsePartsRewardData.Type.STORY )
                            {
                                tempData._getAtaponPointStepRewardCsvId.Add( csvId );
                            }
                        }
                    }
                }

                if ( json.Keys.Contains( "open_story_list" ) == true )
                {
                    // Story ids from event_medley's own open_story_list are recorded separately
                    // and opened in the story data.
                    JsonData storyCsvIdListJson = json["open_story_list"];
                    WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                    for ( int cnt = 0; cnt < storyCsvIdListJson.Count; cnt++ )
                    {
                        int csvId = storyCsvIdListJson[cnt]["story_id"].ToInt();
                        tempData._getAtaponPointStepStoryCsvId.Add( csvId );
                        workStoryData.OpenStory( csvId );
                    }
                }
            }

            // 結果画面で開いたシナリオがあったら解放演出を入れる.
            for ( int cnt = 0; cnt < releasedMainStoryList.Count; cnt++ )
            {
                // Entries of the list captured earlier that now satisfy OpenStatus(false) are
                // added to _openList as STORY items with the story id as value.
                if ( releasedMainStoryList[cnt].OpenStatus( false ) == true )
                {
                    MasterLiveDetail.NextDataInfo info = new MasterLiveDetail.NextDataInfo();
                    info.category = (int)MasterLiveDetail.eNextCategory.STORY;
                    info.value = releasedMainStoryList[cnt].id;

                    SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Add( info );
                }
            }

            // The full data node is passed on last, after all other story changes above.
            WorkDataUtil.SetWorkOnetimeStoryIdList( data ,true );
            // Returns the base parser's code, NONE on this path.
            return ret;
        }
    }
}
