/*
 * Builds the request that starts a rehearsal live and applies the server's reply. SetParameter
 * runs in one of two modes. When the previous rehearsal start ended in an error, it restores the
 * selection from the saved LivePlayData into TempData.liveTemp. Otherwise it copies the current
 * liveTemp selection into LivePlayData, and into LocalLiveData when that manager exists, and saves
 * them. Either way it then fills a LiveStartRehearsalTaskParam from liveTemp and stores it in
 * Params. Parse reads the livePlay.eventType and liveTemp ids that SetParameter set or restored,
 * with event types 3 (medley) and 5 (tour) taking separate branches throughout.
 */
namespace Stage
{
    public class LiveStartRehearsalTask : BaseTask
    {

        /* Member variables */
        private static System.Action cachedAction;

        /* using constructor */
        public LiveStartRehearsalTask()
        {
            // Marks this task as the LiveStartRehearsal api call; every request built by
            // SetParameter goes out under this type.
            type = ApiType.Type.LiveStartRehearsal;
        }

        /// <summary>
        /// Prepares Params for the call and persists the selection, so that an interrupted start
        /// can be rebuilt later from LivePlayData. The eventType local is set in both branches and
        /// later decides which member and supporter fields the request carries.
        /// </summary>
        public void SetParameter()
        {
            // A fresh token is the server timestamp truncated to int. In the retry branch it is
            // replaced by the saved token, so a repeated request carries the same token as the
            // failed one.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveStartToken = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int)(TimeUtil.GetServerTimeStamp());
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            int eventType = 0;
            // Retry path: liveTemp is rebuilt from the LivePlayData written by an earlier
            // SetParameter instead of from the current screen selection.
            if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalStart)
            {
                liveStartToken = livePlay.liveStartToken;
                liveTemp._liveId = livePlay.liveId;
                liveTemp._liveDetailId = livePlay.liveDetailId;
                liveTemp._selectUnitId = livePlay.selectUnitId;
                liveTemp._selectEventItemRatio = livePlay.selectEventItemRatio;
                liveTemp._selectStaminaRatio = livePlay.selectStaminaRatio;
                // Inverse of the mapping in the fresh-start branch: play mode 1 gives sound type
                // 1, 4 gives 2, and 0 gives 0. Any other stored value leaves _soundType as it
                // already was.
                if ((int)livePlay.livePlayMode == 1)
                {
                    liveTemp._soundType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                }
                else
                {
                    if ((int)livePlay.livePlayMode == 4)
                    {
                        liveTemp._soundType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)2;
                    }
                    else
                    {
                        if ((int)livePlay.livePlayMode == 0)
                        {
                            liveTemp._soundType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        }
                    }
                }
                // Difficulty is not saved in LivePlayData. It is recomputed from the restored
                // detail id through liveDetailData and the INT_TO_LIVE_DEFFICULTY table, so that
                // id must still be present there.
                liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)liveTemp._liveDetailId].GetDifficultyType()];
                eventType = (int)livePlay.eventType;
                // Medley restore: supporter info is cleared, the pre-selection is zeroed, and the
                // return view is set to the medley top. Members come from the saved medley serial
                // list rather than from a unit.
                if (eventType == 3)
                {
                    liveTemp.SelectSupporterInfoClear();
                    liveTemp._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
                    liveTemp._preSelectLiveId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                    liveTemp._preSelectLiveDetailId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                    liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
                    liveTemp._isCameFromEvent = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)true;
                    liveTemp._returnView = StageSceneDefine.eViewId.Medley_Top;
                    liveTemp._medleyType = livePlay.medleyType;
                    System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> medleyUnitMemberSerialIdList = livePlay.medleyUnitMemberSerialIdList;
                    // Slots are filled by list index, and a serial that cardData no longer
                    // contains is skipped. For example, if serial 2 of 5 is missing, slot 2 keeps
                    // whatever card it held before.
                    for (int i = 0; i < medleyUnitMemberSerialIdList.Count; i++)
                    {
                        if (SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId((int)medleyUnitMemberSerialIdList[i]))
                        {
                            WorkCardData.CardData cardDataWithSerial = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)medleyUnitMemberSerialIdList[i]);
                            liveTemp.SetUnitCardData(i, cardDataWithSerial);
                        }
                    }
                    // The three bonus percentages are restored as saved, not recalculated from the
                    // members.
                    liveTemp._medleyVocalBonusPercent = livePlay.medleyVocalBonusPercent;
                    liveTemp._medleyDanceBonusPercent = livePlay.medleyDanceBonusPercent;
                    liveTemp._medleyVisualBonusPercent = livePlay.medleyVisualBonusPercent;
                }
                else
                {
                    // Tour restore: the five members are read from the restored unit id. That unit
                    // must exist in unitData, and its serial for each of slots 0..4 is looked up
                    // in cardData.
                    if (eventType == 5)
                    {
                        liveTemp.SelectSupporterInfoClear();
                        liveTemp._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
                        liveTemp._preSelectLiveId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        liveTemp._preSelectLiveDetailId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tour;
                        liveTemp._isCameFromEvent = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)true;
                        liveTemp._returnView = StageSceneDefine.eViewId.Tour_Top;
                        WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[(int)liveTemp._selectUnitId];
                        WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                        for (int j = 0; j < 5; j++)
                        {
                            WorkCardData.CardData cardDataWithSerial = cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(j));
                            liveTemp.SetUnitCardData(j, cardDataWithSerial);
                        }
                    }
                    else
                    {
                        // Normal restore: the supporter is rebuilt from the flat guest fields
                        // saved in LivePlayData, starting from a default struct so no field from
                        // an earlier selection survives.
                        liveTemp._selectSupporterInfo = default(TempData.LiveTempData.SupporterInfo);
                        liveTemp._selectSupporterInfo.supporterId = livePlay.selectGuestId;
                        liveTemp._selectSupporterInfo.supporterName = livePlay.selectGuestName;
                        liveTemp._selectSupporterInfo.supporterRank = livePlay.selectGuestRank;
                        liveTemp._selectSupporterInfo.supporterLevel = livePlay.selectGuestLevel;
                        // The friend flag is stored as an int. Only 1 becomes true; 0 or any other
                        // value becomes false.
                        if ((int)livePlay.selectGuestFriendFlag == 1)
                        {
                            liveTemp._selectSupporterInfo.friendFlag = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)true;
                        }
                        else
                        {
                            liveTemp._selectSupporterInfo.friendFlag = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)false;
                        }
                        liveTemp._selectSupporterInfo.serialId = livePlay.selectGuestSerialId;
                        liveTemp._selectSupporterInfo.emblemId = livePlay.selectGuestEmblemId;
                        // A new CardData is built from the saved id, exp, step, love and skill
                        // level. This matches what the fresh-start branch writes, where step comes
                        // from starLessonStep.
                        liveTemp._selectSupporterInfo.cardData = new WorkCardData.CardData();
                        liveTemp._selectSupporterInfo.cardData.SetCardId((int)livePlay.selectGuestCardId);
                        liveTemp._selectSupporterInfo.cardData.exp = livePlay.selectGuestCardExp;
                        liveTemp._selectSupporterInfo.cardData.step = livePlay.selectGuestCardStep;
                        liveTemp._selectSupporterInfo.cardData.love = livePlay.selectGuestCardLove;
                        liveTemp._selectSupporterInfo.cardData.SetLiveSkillLevel((int)livePlay.selectGuestCardSkilLevel);
                        WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[(int)liveTemp._selectUnitId];
                        WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                        for (int k = 0; k < 5; k++)
                        {
                            WorkCardData.CardData cardDataWithSerial = cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(k));
                            liveTemp.SetUnitCardData(k, cardDataWithSerial);
                        }
                    }
                }
                // The saved supporter serial list is shared by reference with liveTemp. It later
                // sizes backmember_serial_ids.
                liveTemp._supporterSerialIdList = livePlay.supporterMemberSerialIdList;
            }
            else
            {
                // Fresh start: LivePlayData is reset first so that fields left over from a
                // previous live cannot leak into this one. The step is marked as rehearsal start
                // so the retry path can be taken if the call fails.
                livePlay.Reset();
                livePlay.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                livePlay.liveId = liveTemp._liveId;
                livePlay.liveStartToken = liveStartToken;
                livePlay.isRehearsalPlay = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)true;
                // Sound type 1 is saved as play mode 1, 2 as 4, and anything else as 0. The retry
                // branch reverses this mapping.
                if ((int)liveTemp._soundType == 1)
                {
                    livePlay.livePlayMode = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                }
                else
                {
                    if ((int)liveTemp._soundType == 2)
                    {
                        livePlay.livePlayMode = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)4;
                    }
                    else
                    {
                        livePlay.livePlayMode = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                    }
                }
                livePlay.liveDetailId = liveTemp._liveDetailId;
                // The event type comes from master data for the live id rather than from liveTemp.
                // It is saved so that both the retry path and Parse can branch on it.
                MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)liveTemp._liveId];
                livePlay.eventType = liveData.eventType;
                eventType = (int)livePlay.eventType;
                System.Collections.Generic.List<WorkCardData.CardData> supporterList;
                // Medley: the bonuses and medley type are saved for retry, and the five current
                // member serials are saved as the medley member list. The same serials, passed as
                // ints, pick supporters through GetSupporterListWithEventBonus using the medley
                // type.
                if (eventType == 3)
                {
                    liveTemp.SelectSupporterInfoClear();
                    liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
                    livePlay.medleyVocalBonusPercent = liveTemp._medleyVocalBonusPercent;
                    livePlay.medleyDanceBonusPercent = liveTemp._medleyDanceBonusPercent;
                    livePlay.medleyVisualBonusPercent = liveTemp._medleyVisualBonusPercent;
                    livePlay.medleyType = liveTemp._medleyType;
                    System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> unitSerialIdList = new System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
                    System.Collections.Generic.List<int> unitSerialIntList = new System.Collections.Generic.List<int>();
                    // Assumes _unitCardData has five filled slots; each one's serialId is read
                    // directly.
                    for (int l = 0; l < 5; l++)
                    {
                        unitSerialIdList.Add(liveTemp._unitCardData[l].serialId);
                        unitSerialIntList.Add((int)liveTemp._unitCardData[l].serialId);
                    }
                    livePlay.SetMedleyUnitMemberSerialId(unitSerialIdList);
                    supporterList = WorkDataUtil.GetSupporterListWithEventBonus(unitSerialIntList, (int)liveTemp._medleyType, EventDefine.eEventType.Medley);
                }
                else
                {
                    if (eventType == 5)
                    {
                        liveTemp.SelectSupporterInfoClear();
                        liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tour;
                        System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> tourUnitSerialIdList = new System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
                        System.Collections.Generic.List<int> tourUnitSerialIntList = new System.Collections.Generic.List<int>();
                        for (int m = 0; m < 5; m++)
                        {
                            tourUnitSerialIdList.Add(liveTemp._unitCardData[m].serialId);
                            tourUnitSerialIntList.Add((int)liveTemp._unitCardData[m].serialId);
                        }
                        // Tour supporters are chosen from the unit id and live detail id, the same
                        // way as in the normal branch.
                        supporterList = WorkDataUtil.GetSupporterList((int)liveTemp._selectUnitId, (int)liveTemp._liveDetailId);
                    }
                    else
                    {
                        // Normal: the chosen guest is flattened into LivePlayData fields so that
                        // the retry path can rebuild the supporter.
                        livePlay.selectGuestId = liveTemp._selectSupporterInfo.supporterId;
                        // A null name is replaced in liveTemp itself with an empty string, so the
                        // saved name and the later LocalLiveData copy are never null.
                        if (liveTemp._selectSupporterInfo.supporterName == (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)null)
                        {
                            liveTemp._selectSupporterInfo.supporterName = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)(string.Empty);
                        }
                        livePlay.selectGuestName = liveTemp._selectSupporterInfo.supporterName;
                        livePlay.selectGuestRank = liveTemp._selectSupporterInfo.supporterRank;
                        livePlay.selectGuestLevel = liveTemp._selectSupporterInfo.supporterLevel;
                        if (liveTemp._selectSupporterInfo.friendFlag)
                        {
                            livePlay.selectGuestFriendFlag = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                        }
                        else
                        {
                            livePlay.selectGuestFriendFlag = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        }
                        livePlay.selectGuestSerialId = liveTemp._selectSupporterInfo.serialId;
                        livePlay.selectGuestEmblemId = liveTemp._selectSupporterInfo.emblemId;
                        // Without a guest card, zeros are saved with skill level 1. On retry this
                        // rebuilds a card with id 0 and level 1.
                        if (liveTemp._selectSupporterInfo.cardData != null)
                        {
                            livePlay.selectGuestCardId = liveTemp._selectSupporterInfo.cardData.GetCardId();
                            livePlay.selectGuestCardExp = liveTemp._selectSupporterInfo.cardData.exp;
                            livePlay.selectGuestCardStep = liveTemp._selectSupporterInfo.cardData.starLessonStep;
                            livePlay.selectGuestCardLove = liveTemp._selectSupporterInfo.cardData.love;
                            livePlay.selectGuestCardSkilLevel = liveTemp._selectSupporterInfo.cardData.GetLiveSkillLevel();
                        }
                        else
                        {
                            livePlay.selectGuestCardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                            livePlay.selectGuestCardExp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                            livePlay.selectGuestCardStep = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                            livePlay.selectGuestCardLove = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                            livePlay.selectGuestCardSkilLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                        }
                        supporterList = WorkDataUtil.GetSupporterList((int)liveTemp._selectUnitId, (int)liveTemp._liveDetailId);
                    }
                }
                // These ratios and the unit id are saved for every event type, since the retry
                // path restores them before branching.
                livePlay.selectEventItemRatio = liveTemp._selectEventItemRatio;
                livePlay.selectStaminaRatio = liveTemp._selectStaminaRatio;
                livePlay.selectUnitId = liveTemp._selectUnitId;
                // Only serial ids are kept from the supporter list. The same list object is
                // assigned to liveTemp, LivePlayData and LocalLiveData.
                System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> supporterSerialIdList = new System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
                for (int n = 0; n < supporterList.Count; n++)
                {
                    supporterSerialIdList.Add(supporterList[n].serialId);
                }
                liveTemp._supporterSerialIdList = supporterSerialIdList;
                livePlay.SetSupporterMemberSerialId(supporterSerialIdList);
                // LocalLiveData is a second saved copy of the same selection. It is written only
                // when the LocalDataManager singleton exists and is saved at once, independently
                // of livePlay.Save below.
                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                {
                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localLiveData.Reset();
                    localLiveData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    localLiveData.liveId = liveTemp._liveId;
                    localLiveData.liveStartToken = liveStartToken;
                    // Same sound type to play mode mapping as for livePlay: 1 gives 1, 2 gives 4,
                    // anything else gives 0.
                    if ((int)liveTemp._soundType == 1)
                    {
                        localLiveData.livePlayMode = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                    }
                    else
                    {
                        if ((int)liveTemp._soundType == 2)
                        {
                            localLiveData.livePlayMode = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)4;
                        }
                        else
                        {
                            localLiveData.livePlayMode = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        }
                    }
                    localLiveData.liveDetailId = liveTemp._liveDetailId;
                    localLiveData.eventType = liveData.eventType;
                    localLiveData.selectEventItemRatio = liveTemp._selectEventItemRatio;
                    localLiveData.selectStaminaRatio = liveTemp._selectStaminaRatio;
                    localLiveData.selectUnitId = liveTemp._selectUnitId;
                    // Guest fields are copied for every event type. For medley and tour they hold
                    // the values left after SelectSupporterInfoClear.
                    localLiveData.selectGuestId = liveTemp._selectSupporterInfo.supporterId;
                    localLiveData.selectGuestName = liveTemp._selectSupporterInfo.supporterName;
                    localLiveData.selectGuestRank = liveTemp._selectSupporterInfo.supporterRank;
                    localLiveData.selectGuestEmblemId = liveTemp._selectSupporterInfo.emblemId;
                    localLiveData.selectGuestLevel = liveTemp._selectSupporterInfo.supporterLevel;
                    if (liveTemp._selectSupporterInfo.friendFlag)
                    {
                        localLiveData.selectGuestFriendFlag = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                    }
                    else
                    {
                        localLiveData.selectGuestFriendFlag = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                    }
                    localLiveData.selectGuestSerialId = liveTemp._selectSupporterInfo.serialId;
                    if (liveTemp._selectSupporterInfo.cardData != null)
                    {
                        localLiveData.selectGuestCardId = liveTemp._selectSupporterInfo.cardData.GetCardId();
                        localLiveData.selectGuestCardExp = liveTemp._selectSupporterInfo.cardData.exp;
                        localLiveData.selectGuestCardStep = liveTemp._selectSupporterInfo.cardData.starLessonStep;
                        localLiveData.selectGuestCardLove = liveTemp._selectSupporterInfo.cardData.love;
                        localLiveData.selectGuestCardSkilLevel = liveTemp._selectSupporterInfo.cardData.GetLiveSkillLevel();
                    }
                    else
                    {
                        localLiveData.selectGuestCardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        localLiveData.selectGuestCardExp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        localLiveData.selectGuestCardStep = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        localLiveData.selectGuestCardLove = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
                        localLiveData.selectGuestCardSkilLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;
                    }
                    localLiveData.SetSupporterMemberSerialId(supporterSerialIdList);
                    localLiveData.Save();
                }
            }
            // Request construction is shared by both branches and reads only liveTemp and the
            // token, so a restored selection produces the same request as the original.
            Stage.LiveStartRehearsalTaskParam liveStartRehearsalTaskParam = new Stage.LiveStartRehearsalTaskParam();
            liveStartRehearsalTaskParam.live_id = (int)liveTemp._liveId;
            liveStartRehearsalTaskParam.live_detail_id = (int)liveTemp._liveDetailId;
            liveStartRehearsalTaskParam.live_info.unit_id = (int)liveTemp._selectUnitId;
            liveStartRehearsalTaskParam.live_info.mainmember_serial_ids = new int[5];
            // Only medley sends the five main member serials. Medley and tour send supporter id
            // and serial 0. Normal sends the chosen guest and zeroed member serials, since
            // mainmember_serial_ids starts as five zeros either way.
            if (eventType == 3)
            {
                liveStartRehearsalTaskParam.live_info.supporter_id = 0;
                liveStartRehearsalTaskParam.live_info.supporter_serial_id = 0;
                for (int memberIndex = 0; memberIndex < 5; memberIndex++)
                {
                    liveStartRehearsalTaskParam.live_info.mainmember_serial_ids[memberIndex] = (int)liveTemp._unitCardData[memberIndex].serialId;
                }
            }
            else
            {
                if (eventType == 5)
                {
                    liveStartRehearsalTaskParam.live_info.supporter_id = 0;
                    liveStartRehearsalTaskParam.live_info.supporter_serial_id = 0;
                    for (int memberIndex = 0; memberIndex < 5; memberIndex++)
                    {
                        liveStartRehearsalTaskParam.live_info.mainmember_serial_ids[memberIndex] = 0;
                    }
                }
                else
                {
                    liveStartRehearsalTaskParam.live_info.supporter_id = (int)liveTemp._selectSupporterInfo.supporterId;
                    liveStartRehearsalTaskParam.live_info.supporter_serial_id = (int)liveTemp._selectSupporterInfo.serialId;
                    for (int memberIndex = 0; memberIndex < 5; memberIndex++)
                    {
                        liveStartRehearsalTaskParam.live_info.mainmember_serial_ids[memberIndex] = 0;
                    }
                }
            }
            // The back member array matches the supporter serial list length. An empty list gives
            // an empty array, not null.
            liveStartRehearsalTaskParam.live_info.backmember_serial_ids = new int[liveTemp._supporterSerialIdList.Count];
            for (int supporterIndex = 0; supporterIndex < liveTemp._supporterSerialIdList.Count; supporterIndex++)
            {
                liveStartRehearsalTaskParam.live_info.backmember_serial_ids[supporterIndex] = (int)liveTemp._supporterSerialIdList[supporterIndex];
            }
            liveStartRehearsalTaskParam.live_start_token = (int)liveStartToken;
            liveStartRehearsalTaskParam.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
            // The live play mode combines sound type and the mirror option. Sound type 1 gives 1,
            // or 3 when mirrored; 2 gives 4, or 5; any other gives 0, or 2. For example, sound
            // type 2 with mirror on sends 5.
            switch ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType)
            {
                case 1:
                    if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
                    {
                        liveStartRehearsalTaskParam.live_play_mode = 3;
                    }
                    else
                    {
                        liveStartRehearsalTaskParam.live_play_mode = 1;
                    }
                    break;
                case 2:
                    if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
                    {
                        liveStartRehearsalTaskParam.live_play_mode = 5;
                    }
                    else
                    {
                        liveStartRehearsalTaskParam.live_play_mode = 4;
                    }
                    break;
                default:
                    if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
                    {
                        liveStartRehearsalTaskParam.live_play_mode = 2;
                    }
                    else
                    {
                        liveStartRehearsalTaskParam.live_play_mode = 0;
                    }
                    break;
            }
            liveStartRehearsalTaskParam.event_atapon_user_bet = (int)liveTemp._selectEventItemRatio;
            liveStartRehearsalTaskParam.event_atapon_stamina_multiple = (int)liveTemp._selectStaminaRatio;
            // The guest reload count is sent and then reset to 0. A later request therefore
            // reports only reloads made after this one.
            liveStartRehearsalTaskParam.guest_reload_count = (int)liveTemp._guestLoalReloadCount;
            liveTemp._guestLoalReloadCount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
            // Reports how many rehearsal tickets the client currently holds.
            liveStartRehearsalTaskParam.own_num = (int)WorkDataUtil.GetRehearsalTicketCount();
            // Params is set before livePlay is saved and the rehearsal flag is raised. The saved
            // data covers both the fresh-start and the restored selection.
            Params = liveStartRehearsalTaskParam;
            livePlay.Save();
            liveTemp._isRehearsal = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)true;
        }

        /// <summary>
        /// The base result 1 lets the response be applied; any other code is returned unchanged
        /// without touching liveTemp.
        /// </summary>
        protected override int Parse()
        {
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            int resultCode = base.Parse();
            if (resultCode != 1)
            {
                return resultCode;
            }
            try
            {
                // Clearing the error state means the next SetParameter takes the fresh-start path
                // instead of restoring.
                liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
                liveTemp._isAudience = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)true;
                LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                // The play mode follows the event type saved by SetParameter: 3 is medley, 5 is
                // tour, anything else is normal.
                if ((int)livePlay.eventType == 3)
                {
                    liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
                }
                else
                {
                    if ((int)livePlay.eventType == 5)
                    {
                        liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tour;
                    }
                    else
                    {
                        liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                        // Only normal lives stamp the detail's last play time with the server
                        // access time, and only when that detail id is known.
                        WorkLiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;
                        if (liveDetailData.dicitionary.ContainsKey((int)liveTemp._liveDetailId))
                        {
                            WorkLiveDetailData.LiveDetailData playedLiveDetail = liveDetailData.dicitionary[(int)liveTemp._liveDetailId];
                            playedLiveDetail.resentPlayTime = TimeUtil.GetServerAccessTime();
                        }
                    }
                }
                // Each live_unit_member entry is stored as an int by position into _unitCardId.
                // Its length must cover as many entries as the server returns.
                LitJson.JsonData jsonData = ResponseData["data"]["live_unit_member"];
                for (int i = 0; i < jsonData.Count; i++)
                {
                    liveTemp._unitCardId[i] = jsonData[i].ToInt();
                }
                // after_item_num is optional. When it is present, it overwrites the held rehearsal
                // ticket count if that item exists.
                if (ResponseData["data"].Keys.Contains("after_item_num"))
                {
                    LitJson.JsonData afterItemNum = ResponseData["data"]["after_item_num"];
                    int ticketCount = afterItemNum.ToInt();
                    WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
                    WorkItemData.ItemData rehearsalTicketData = null;
                    itemData.dictionary.TryGetValue(WorkDataUtil.ID_REHEARSAL_TICKET, out rehearsalTicketData);
                    if (rehearsalTicketData != null)
                    {
                        rehearsalTicketData.num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)ticketCount;
                        // A count below 1 removes the ticket entry entirely rather than keeping it
                        // at zero.
                        if (ticketCount < 1)
                        {
                            itemData.dictionary.Remove(WorkDataUtil.ID_REHEARSAL_TICKET);
                        }
                    }
                }
            }
            catch
            {
                // Any exception while applying the response shows a system error popup with the
                // title button. Its callback performs a software reset, and Parse returns 0 in
                // place of the success code.
                string popupTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                string popupMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
                SingletonMonoBehaviour<Stage.SceneManager>.instance.OpenErrorPopup(popupTitle, popupMessage, Popup.eButtonType.TITLE, (System.Action)null, delegate
                {
                    Cute.ISoftwareReset.SoftwareReset();
                    return;
                }, true);
                return 0;
            }
            // Reached only on success, so this always returns the base result 1.
            return resultCode;
        }
    }
}
