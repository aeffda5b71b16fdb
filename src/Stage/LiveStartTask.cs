using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Network;

namespace Stage
{
    public class LiveStartTask : BaseTask
    {
        public LiveStartTask()
        {
            type = ApiType.Type.LiveStart;
        }

        /// <summary>
        /// 送信するパラメーターを設定
        /// </summary>
        public void SetParameter()
        {
            // Server time truncated to int becomes the start token for a new attempt. A retry
            // replaces it with the saved token so the server sees the same attempt again.
            ObscuredInt token = (ObscuredInt)(int)TimeUtil.GetServerTimeStamp();
            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData localData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            // Start means the previous start request did not complete. The request values are
            // rebuilt from the local save instead of the current selection.
            if (tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.Start)
            {
                token = localData.liveStartToken;
                tempData._liveId = localData.liveId;
                tempData._liveDetailId = localData.liveDetailId;

                //リクエスト用の値を用意
                tempData._selectUnitId = localData.selectUnitId;
                tempData._selectEventItemRatio = localData.selectEventItemRatio;
                tempData._selectStaminaRatio = localData.selectStaminaRatio;
                if ((int)localData.livePlayMode == (int)GameDefine.ePlayMode.Live2d)
                {
                    tempData._soundType = (ObscuredInt)(int)TempData.LiveTempData.eSoundType.Live2d;
                }
                else
                if ((int)localData.livePlayMode == (int)GameDefine.ePlayMode.Video)
                {
                    tempData._soundType = (ObscuredInt)(int)TempData.LiveTempData.eSoundType.Video;
                }
                else
                if ((int)localData.livePlayMode == (int)GameDefine.ePlayMode.MV)
                {
                    tempData._soundType = (ObscuredInt)(int)TempData.LiveTempData.eSoundType.MV;
                }
                
                // Difficulty comes from the work data of the saved detail id. The lookup throws if
                // that id is absent, and the throw propagates because this method has no catch.
                tempData._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)tempData._liveDetailId].GetDifficultyType()];

                // A fresh supporter object is built so nothing left from the current selection
                // mixes with the restored guest.
                tempData._selectSupporterInfo = new TempData.LiveTempData.SupporterInfo();
                tempData._selectSupporterInfo.supporterId = localData.selectGuestId;
                tempData._selectSupporterInfo.supporterName = localData.selectGuestName;
                tempData._selectSupporterInfo.supporterRank = localData.selectGuestRank;
                tempData._selectSupporterInfo.supporterLevel = localData.selectGuestLevel;
                // The save stores the friend state as an int flag; temp data holds it as a bool.
                if ((int)localData.selectGuestFriendFlag == (int)eFriendFlag.FRIEND_VALUE)
                {
                    tempData._selectSupporterInfo.friendFlag = (ObscuredBool)true;
                }
                else
                {
                    tempData._selectSupporterInfo.friendFlag = (ObscuredBool)false;
                }
                tempData._selectSupporterInfo.serialId = localData.selectGuestSerialId;
                tempData._selectSupporterInfo.emblemId = localData.selectGuestEmblemId;
                tempData._selectSupporterInfo.cardData = new WorkCardData.CardData();
                tempData._selectSupporterInfo.cardData.SetCardId((int)localData.selectGuestCardId);
                tempData._selectSupporterInfo.cardData.exp = localData.selectGuestCardExp;
                tempData._selectSupporterInfo.cardData.step = localData.selectGuestCardStep;
                tempData._selectSupporterInfo.cardData.love = localData.selectGuestCardLove;
                tempData._selectSupporterInfo.cardData.SetLiveSkillLevel((int)localData.selectGuestCardSkilLevel);
                // The four potentials are restored by type, matching the index order 0 to 3 used
                // when saving.
                tempData._selectSupporterInfo.cardData.SetPotential(GameDefine.ePotentialType.Vocal, (int)localData.selectGuestCardPotentialVocal);
                tempData._selectSupporterInfo.cardData.SetPotential(GameDefine.ePotentialType.Dance, (int)localData.selectGuestCardPotentialDance);
                tempData._selectSupporterInfo.cardData.SetPotential(GameDefine.ePotentialType.Visual, (int)localData.selectGuestCardPotentialVisual);
                tempData._selectSupporterInfo.cardData.SetPotential(GameDefine.ePotentialType.Life, (int)localData.selectGuestCardPotentialLife);

                // The unit must still exist in work data, otherwise the dictionary lookup throws.
                WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[(int)tempData._selectUnitId];
                WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                // A unit always has five main member slots.
                for (int i = 0; i < 5; ++i)
                {
                    //Stage選択時のサウンド設定しかとらないのでローカルセーブからモードとクオリティは取得しない
                    // 前の選択時の値が反映されてしまう

                    WorkCardData.CardData tmpCardData = cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(i));
                    tempData.SetUnitCardData(i, tmpCardData);
                    tempData._dressID[i] = (int)unitData.GetCostumeId(i);
                }
                // The saved backmember list is reused as is, so the retry sends the same back
                // members as the first attempt.
                tempData._supporterSerialIdList = localData.supporterMemberSerialIdList;

            }
            else
            {
                // The old token must be read before Reset clears the save, because a random
                // selection keeps it.
                ObscuredInt oldToken = localData.liveStartToken;
                localData.Reset();
                localData.liveId = tempData._liveId;

                // A random selection stays on the token saved earlier and records its own step, so
                // the stored start does not change.
                if (tempData._isPinyaRandomSelect)
                {
                    localData.step = LocalData.LivePlayData.eStep.RandomSelect;
                    localData.liveStartToken = oldToken;
                }
                else
                {
                    localData.step = LocalData.LivePlayData.eStep.Start;
                    localData.liveStartToken = token;
                }

                localData.pinyaRequestCurrentSelectedLiveId = tempData._pinyaRequestCurrentSelectedLiveId;

                // Any sound type other than Live2d or Video is saved as MV.
                if ((int)tempData._soundType == (int)TempData.LiveTempData.eSoundType.Live2d)
                {
                    localData.livePlayMode = (ObscuredInt)(int)GameDefine.ePlayMode.Live2d;
                }
                else
                if ((int)tempData._soundType == (int)TempData.LiveTempData.eSoundType.Video)
                {
                    localData.livePlayMode = (ObscuredInt)(int)GameDefine.ePlayMode.Video;
                }
                else
                {
                    localData.livePlayMode = (ObscuredInt)(int)GameDefine.ePlayMode.MV;
                }
                localData.liveDetailId = tempData._liveDetailId;

                // The master lookup throws if the live id is not in master data.
                MasterLiveData.LiveData nowLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)tempData._liveId];
                localData.eventType = nowLiveData.eventType;
                localData.selectEventItemRatio = tempData._selectEventItemRatio;
                localData.selectStaminaRatio = tempData._selectStaminaRatio;

                localData.selectUnitId = tempData._selectUnitId;
                localData.selectGuestId = tempData._selectSupporterInfo.supporterId;
                localData.selectGuestName = tempData._selectSupporterInfo.supporterName;
                localData.selectGuestRank = tempData._selectSupporterInfo.supporterRank;
                localData.selectGuestLevel = tempData._selectSupporterInfo.supporterLevel;
                if ((bool)tempData._selectSupporterInfo.friendFlag == true)
                {
                    localData.selectGuestFriendFlag = (ObscuredInt)(int)eFriendFlag.FRIEND_VALUE;
                }
                else
                {
                    localData.selectGuestFriendFlag = (ObscuredInt)(int)eFriendFlag.NOT_FRIEND_VALUE;
                }
                localData.selectGuestSerialId = tempData._selectSupporterInfo.serialId;
                localData.selectGuestCardId = tempData._selectSupporterInfo.cardData.GetCardId();
                localData.selectGuestCardExp = tempData._selectSupporterInfo.cardData.exp;
                localData.selectGuestCardStep = tempData._selectSupporterInfo.cardData.starLessonStep;
                localData.selectGuestCardLove = tempData._selectSupporterInfo.cardData.love;
                localData.selectGuestCardSkilLevel = tempData._selectSupporterInfo.cardData.GetLiveSkillLevel();
                // Potentials are saved by index: 0 Vocal, 1 Dance, 2 Visual, 3 Life. This is the
                // order the restore path reads them back.
                localData.selectGuestCardPotentialVocal = tempData._selectSupporterInfo.cardData.potential[0];
                localData.selectGuestCardPotentialDance = tempData._selectSupporterInfo.cardData.potential[1];
                localData.selectGuestCardPotentialVisual = tempData._selectSupporterInfo.cardData.potential[2];
                localData.selectGuestCardPotentialLife = tempData._selectSupporterInfo.cardData.potential[3];
                localData.selectGuestEmblemId = tempData._selectSupporterInfo.emblemId;
                // The backmember list is recomputed from the unit and detail. It is stored in temp
                // data for this request and in the save for a later retry.
                List<WorkCardData.CardData> supporterList = WorkDataUtil.GetSupporterList((int)tempData._selectUnitId, (int)tempData._liveDetailId);
                List<ObscuredInt> serialList = new List<ObscuredInt>();
                for (int i = 0; i < supporterList.Count; ++i)
                {
                    serialList.Add(supporterList[i].serialId);
                }
                tempData._supporterSerialIdList = serialList;
                localData.SetSupporterMemberSerialId(serialList);

                // A real start is never a rehearsal, so a flag left over from an earlier play is
                // cleared.
                localData.isRehearsalPlay = (ObscuredBool)false;

                // The manager copy is written only when its singleton exists. It mirrors the
                // fields of the local save and is saved on its own.
                if (SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() == false)
                {
                    LocalLiveData localManagerLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localManagerLiveData.Reset();

                    if (tempData._isPinyaRandomSelect)
                    {
                        localManagerLiveData.step = LocalData.LivePlayData.eStep.RandomSelect;
                    }
                    else
                    {
                        localManagerLiveData.step = LocalData.LivePlayData.eStep.Start;
                    }
                    localManagerLiveData.liveId = tempData._liveId;
                    // This copy always receives the newly generated token, even for a random
                    // selection.
                    localManagerLiveData.liveStartToken = token;
                    if ((int)tempData._soundType == (int)TempData.LiveTempData.eSoundType.Live2d)
                    {
                        localManagerLiveData.livePlayMode = (ObscuredInt)(int)GameDefine.ePlayMode.Live2d;
                    }
                    else
                    if ((int)tempData._soundType == (int)TempData.LiveTempData.eSoundType.Video)
                    {
                        localManagerLiveData.livePlayMode = (ObscuredInt)(int)GameDefine.ePlayMode.Video;
                    }
                    else
                    {
                        localManagerLiveData.livePlayMode = (ObscuredInt)(int)GameDefine.ePlayMode.MV;
                    }
                    localManagerLiveData.liveDetailId = tempData._liveDetailId;

                    localManagerLiveData.eventType = nowLiveData.eventType;
                    localManagerLiveData.selectEventItemRatio = tempData._selectEventItemRatio;
                    localManagerLiveData.selectStaminaRatio = tempData._selectStaminaRatio;
                    localManagerLiveData.selectUnitId = tempData._selectUnitId;
                    localManagerLiveData.selectGuestId = tempData._selectSupporterInfo.supporterId;
                    localManagerLiveData.selectGuestName = tempData._selectSupporterInfo.supporterName;
                    localManagerLiveData.selectGuestRank = tempData._selectSupporterInfo.supporterRank;
                    localManagerLiveData.selectGuestEmblemId = tempData._selectSupporterInfo.emblemId;
                    localManagerLiveData.selectGuestLevel = tempData._selectSupporterInfo.supporterLevel;
                    if ((bool)tempData._selectSupporterInfo.friendFlag == true)
                    {
                        localManagerLiveData.selectGuestFriendFlag = (ObscuredInt)(int)eFriendFlag.FRIEND_VALUE;
                    }
                    else
                    {
                        localManagerLiveData.selectGuestFriendFlag = (ObscuredInt)(int)eFriendFlag.NOT_FRIEND_VALUE;
                    }
                    localManagerLiveData.selectGuestSerialId = tempData._selectSupporterInfo.serialId;
                    localManagerLiveData.selectGuestCardId = tempData._selectSupporterInfo.cardData.GetCardId();
                    localManagerLiveData.selectGuestCardExp = tempData._selectSupporterInfo.cardData.exp;
                    localManagerLiveData.selectGuestCardStep = tempData._selectSupporterInfo.cardData.starLessonStep;
                    localManagerLiveData.selectGuestCardLove = tempData._selectSupporterInfo.cardData.love;
                    localManagerLiveData.selectGuestCardSkilLevel = tempData._selectSupporterInfo.cardData.GetLiveSkillLevel();
                    localManagerLiveData.selectGuestCardPotentialVocal = tempData._selectSupporterInfo.cardData.potential[0];
                    localManagerLiveData.selectGuestCardPotentialDance = tempData._selectSupporterInfo.cardData.potential[1];
                    localManagerLiveData.selectGuestCardPotentialVisual = tempData._selectSupporterInfo.cardData.potential[2];
                    localManagerLiveData.selectGuestCardPotentialLife = tempData._selectSupporterInfo.cardData.potential[3];

                    localManagerLiveData.SetSupporterMemberSerialId(serialList);

                    // The manager copy is persisted here, separately from the local save written
                    // at the end of the method.
                    localManagerLiveData.Save();
                }
            }

            LiveStartTaskParam param = new LiveStartTaskParam();
            param.live_id = (int)tempData._liveId;
            param.live_detail_id = (int)tempData._liveDetailId;
            param.live_info.supporter_id = (int)tempData._selectSupporterInfo.supporterId;
            param.live_info.unit_id = (int)tempData._selectUnitId;
            param.live_info.supporter_serial_id = (int)tempData._selectSupporterInfo.serialId;
            // The array length follows the list. An empty list sends an empty array.
            param.live_info.backmember_serial_ids = new int[tempData._supporterSerialIdList.Count];

            for (int i = 0; i < tempData._supporterSerialIdList.Count; ++i)
            {
                param.live_info.backmember_serial_ids[i] = (int)tempData._supporterSerialIdList[i];
            }

            WorkUnitData.UnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[(int)tempData._selectUnitId];

            // Costumes are always sent for five slots, read from the selected unit at send time.
            param.live_info.mainmember_dress_types = new int[5];
            for (int i = 0; i < param.live_info.mainmember_dress_types.Length; ++i)
            {
                param.live_info.mainmember_dress_types[i] = (int)workUnitData.GetCostumeId(i);
            }

            // A random selection sends the token kept in the save; every other case sends the
            // token chosen above.
            param.live_start_token = (int)(tempData._isPinyaRandomSelect ? localData.liveStartToken : token);
            if (tempData._isPinyaRandomSelect)
            {
                localData.pinyaRandomFilterType = tempData._pinyaRandomSelectFilterType;
                localData.pinyaRequestCurrentSelectedLiveId = tempData._pinyaRequestCurrentSelectedLiveId;
            }
            else
            {
                // Outside a random selection the stored live id is reset to 0, so a later request
                // does not carry a stale value.
                tempData._pinyaRequestCurrentSelectedLiveId = (ObscuredInt)0;
            }
            param.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;

            // The mirror option selects the reversed variant of each play mode. Any unknown sound
            // type is treated as MV.
            switch ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType)
            {
                case (int)TempData.LiveTempData.eSoundType.Live2d:
                    if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
                    {
                        param.live_play_mode = (int)eLivePlayMode.Live2d_ReversRight;
                    }
                    else
                    {
                        param.live_play_mode = (int)eLivePlayMode.Live2d;
                    }
                    break;
                case (int)TempData.LiveTempData.eSoundType.Video:
                    if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
                    {
                        param.live_play_mode = (int)eLivePlayMode.Video_ReversRight;
                    }
                    else
                    {
                        param.live_play_mode = (int)eLivePlayMode.Video;
                    }
                    break;
                default:
                    if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
                    {
                        param.live_play_mode = (int)eLivePlayMode.MV_ReversRight;
                    }
                    else
                    {
                        param.live_play_mode = (int)eLivePlayMode.MV_Standard;
                    }
                    break;
            }

            param.event_atapon_user_bet = (int)tempData._selectEventItemRatio;
            param.event_atapon_stamina_multiple = (int)tempData._selectStaminaRatio;
            // The guest reload count is sent once and then zeroed, so the next start counts from
            // zero.
            param.guest_reload_count = (int)tempData._guestLoalReloadCount;
            tempData._guestLoalReloadCount = 0;

            param.own_num = (int)WorkDataUtil.GetMasterPlusTicketCount();

            Params = param;
            // Saving after the parameters are built persists the token and selection before the
            // request goes out. A failed send can then be retried from the save.
            localData.Save();
        }

        /// <summary>
        /// A result of 1 is success. Any other base result is returned unchanged, and no local
        /// state is touched.
        /// </summary>
        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }

            try
            {
                TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                // The error state is cleared first, so a later retry does not restore from the
                // save.
                tempData._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
                tempData._isAudience = (ObscuredBool)true;
                tempData._playMode = TempData.LiveTempData.eLivePlayMode.normal;

                JsonData jsonData = ResponseData["data"]["stamina"];
                WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                int stamina = jsonData["stamina"].ToInt();
                long recoveryTime = jsonData["time"].ToLong();
                userData.recoveryTime = (ObscuredLong)recoveryTime;

                userData.stamina = (ObscuredInt)stamina;

                JsonData liveUnitMemberData = ResponseData["data"]["live_unit_member"];
                // Card ids are stored in reply order. The reply must not list more members than
                // _unitCardId can hold.
                for (int i = 0; i < liveUnitMemberData.Count; ++i)
                {
                    tempData._unitCardId[i] = liveUnitMemberData[i].ToInt();
                }

                if (ResponseData["data"].Keys.Contains("event_atapon"))
                {
                    JsonData eventData = ResponseData["data"]["event_atapon"];
                    if (eventData.Keys.Contains("after_event_item_num"))
                    {
                        // If no event data exists yet, it is created and filled from every
                        // playable point event that is open. When several match, the last one
                        // wins.
                        if (SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData == null)
                        {
                            SingletonMonoBehaviour<WorkDataManager>.instance.CreateAtaponWorkData();

                            //現在開催中のイベントを取得
                            List<WorkEventData.OpenEventInfo> openEvnetList = SingletonMonoBehaviour<WorkDataManager>.
                                instance.eventData.GetOpenEventList();

                            if (openEvnetList != null)
                            {
                                for (int i = 0; i < openEvnetList.Count; ++i)
                                {
                                    if (openEvnetList[i].eventType == GameDefine.eEventType.ATAPON_POINT_EVENT && openEvnetList[i].GetIsPlayable())
                                    {
                                        WorkAtaponUserData.AtaponUserData ataponData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                                        ataponData.eventId = openEvnetList[i].eventId;
                                        ataponData.eventItemNum = (ObscuredInt)eventData["after_event_item_num"].ToInt();

                                        //スタートで来ない値は初期化  次の結果で自分の値が更新される
                                        ataponData.userEventPoint = (ObscuredInt)0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When event data already exists, only the item count is refreshed;
                            // the event id stays as it was.
                            WorkAtaponUserData.AtaponUserData ataponData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                            ataponData.eventItemNum = (ObscuredInt)eventData["after_event_item_num"].ToInt();
                        }
                    }
                }

                //　ライブ後のアイテムデータ取得
                if (ResponseData["data"].Keys.Contains("after_item_num"))
                {
                    JsonData afterItemNum = ResponseData["data"]["after_item_num"];

                    int num = afterItemNum.ToInt();

                    WorkItemData workItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
                    WorkItemData.ItemData itemData = null;
                    // The item count is updated only if the item is already held. A count below 1
                    // removes the entry altogether.
                    workItemData.dictionary.TryGetValue(40011, out itemData);

                    if (itemData != null)
                    {
                        itemData.num = (ObscuredInt)num;
                        if (num < 1)
                        {
                            workItemData.dictionary.Remove(40011);
                        }
                    }
                }

                // A detail played for the first time gets an entry, so the play count starts at 1
                // rather than failing the lookup.
                if (!SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey((int)tempData._liveDetailId))
                {
                    SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.AddLiveDetailData((int)tempData._liveDetailId);
                }
                WorkLiveDetailData.LiveDetailData workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)tempData._liveDetailId];
                workLiveDetailData.playNumber += 1;
                workLiveDetailData.resentPlayTime = TimeUtil.GetServerAccessTime();

                SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
                SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationStamina();

                // Analysis data is cleared for every start and turned on only when live_conf
                // equals 1.
                SingletonMonoBehaviour<TempData>.instance.analyzeData.Clear();
                if (ResponseData["data"].Keys.Contains("live_conf"))
                {
                    int isAnalyze = ResponseData["data"]["live_conf"].ToInt();
                    if (isAnalyze == 1)
                    {
                        SingletonMonoBehaviour<TempData>.instance.analyzeData.isAnalyze = true;
                    }
                }
            }
            catch
            {
                string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);

                System.Action close = () =>
                {
                    Cute.ISoftwareReset.SoftwareReset();
                };

                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(message, title, Popup.eButtonType.TITLE, null, close, true);

                return 0;
            }

            return result;
        }
    }

    /// <summary>
    /// Field names are the request keys sent to the server.
    /// </summary>
    public class LiveStartTaskParam : BaseParam
    {
        public int live_id;
        public int live_detail_id;
        public int live_start_token;
        public int live_setting;
        public int live_play_mode;
        public int event_atapon_user_bet;
        public int event_atapon_stamina_multiple;
        public int own_num;
        public int guest_reload_count;

        public LiveInfo live_info = new LiveInfo();

        public struct LiveInfo
        {
            public int supporter_id;
            public int unit_id;
            public int supporter_serial_id;
            public int[] backmember_serial_ids;
            public int[] mainmember_dress_types;
        };
    }
}
