/*
 * Handles the "matching" socket event on the root namespace for party lives: it sends join, fetch,
 * reconnect-fetch and cancel requests, and OnRecvData turns the server's replies into party state.
 * Replies fill TempData.liveTemp._partyUserList (viewer id to PartyUserInfo), the selected live
 * and difficulty, the unit's card and dress slots, and the timeout fields shared through
 * SocketIODefine. After each reply that changes the party, the node step and party data are saved
 * to LocalData.livePlay. When a LocalDataManager instance exists, they are also copied into its
 * localLiveData. Each member in member_detail must already have an entry from a position list, or
 * the reply is rejected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using System.Linq;

namespace Stage
{
    /// <summary>
    /// The base constructor asks SocketIOManager to connect to the root namespace, so creating an
    /// instance triggers that connection.
    /// </summary>
    public class MultiPartyMatchingTask : SocketIOBaseTask 
    {
        public MultiPartyMatchingTask() : base(SocketIODefine.eNameSpaceType.ROOT)
        {
            // Every Emit method below sends its request under this event name.
            eventName = "matching";
        }

        /// <summary>
        /// Returns false in three cases: a finish reply lacks position_list, a member in
        /// member_detail has no party entry, or a member's card id is missing from master data. Any
        /// other uri, including unlisted ones, returns true. A false return leaves earlier changes
        /// in place, since nothing is rolled back.
        /// </summary>
        public override bool OnRecvData(SocketIODefine.eResponseUri uri, int userId, JsonData responseData)
        {
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            switch (uri)
            {
                // position_list is a JSON object keyed by viewer id as a string, with the member's
                // position as the value. For example, {"1001": 0, "1002": 1} yields two entries at
                // positions 0 and 1.
                case SocketIODefine.eResponseUri.PARTY_MATCHING_FINISH:
                	if (responseData.Keys.Contains("position_list")) 
					{
						JsonData positionList = responseData["position_list"];
                    	foreach (System.Collections.DictionaryEntry item in positionList)
						{
							string keyStr = item.Key as string;	// key
							JsonData jd = item.Value as JsonData;	// value
                            // Convert.ToInt32 throws on a key that is not a number. The position
                            // read next is later used as an index into the unit arrays.
                            int jdInt = System.Convert.ToInt32(keyStr);
                            int position = jd.ToInt();
                            // Existing entries are kept untouched, position included, so a
                            // repeated finish does not reset names, cards or host flags already
                            // filled in.
                            if (!liveTemp._partyUserList.ContainsKey(jdInt))
                            {
                                TempData.LiveTempData.PartyUserInfo info = new TempData.LiveTempData.PartyUserInfo(position, string.Empty, 0, 0, 0);
                                // Only the presence of "host" is checked, not its value. When it
                                // is there, only the local viewer's new entry is marked host.
                                if (responseData.Keys.Contains("host") && jdInt == Certification.ViewerId)
                                {
                                    info.isHost = true;
                                }
                                liveTemp._partyUserList.Add(jdInt, info);
                            }
                            else
                            {
                            }
						}
                        LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                        // The step advances only after the whole position list has been merged.
                        // The party data and then the play data are saved afterwards.
                        livePlayData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyMatchingFullMemberJoin;
                        livePlayData.SavePartyPlayData(false);
                        livePlayData.Save();

                        // LocalDataManager may not exist. When it does, the same step and party
                        // data are copied to its localLiveData so both stores agree.
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localLiveData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyMatchingFullMemberJoin;
                            localLiveData.SavePartyPlayData(false);
                            localLiveData.Save();
                        }
                	}
                    else
                        return false;
                break;

                // The flag becomes true only for a value of 1, and any other value clears it. A
                // missing key leaves it unchanged.
                case SocketIODefine.eResponseUri.PARTY_MATCHING_CANCEL:
                    if (responseData.Keys.Contains("cancel_flag"))
                    {
                        liveTemp._matchingCancelFlag = (responseData["cancel_flag"].ToInt() == 1);
                    }
                break;

                // Moves the host role to the local viewer: the first entry flagged host is
                // cleared, then the local viewer's entry is flagged.
                case SocketIODefine.eResponseUri.PARTY_MATCHING_CHANGE_HOST:
                    int otherViewerId = 0;
                    foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList)
                    {
                        TempData.LiveTempData.PartyUserInfo info = userInfo.Value;
                        if ((bool)info.isHost)
                        {
                            otherViewerId = userInfo.Key;
                            break;
                        }
                        
                    }

                    // Zero means no host entry was found, and then nothing changes; this relies on
                    // viewer ids being above zero. If the local viewer was already host, its entry
                    // is cleared and set again, so it ends as host.
                    if (otherViewerId > 0)
                    {
                        TempData.LiveTempData.PartyUserInfo otherInfo = liveTemp._partyUserList[otherViewerId];
                        otherInfo.isHost = false;
                        liveTemp._partyUserList[otherViewerId] = otherInfo;
                        
                        // Indexing by the local viewer id requires that viewer to have a party
                        // entry, or the lookup throws.
                        TempData.LiveTempData.PartyUserInfo thisInfo = liveTemp._partyUserList[Certification.ViewerId];
                        thisInfo.isHost = true;
                        liveTemp._partyUserList[Certification.ViewerId] = thisInfo;

                        // Only the party data is saved here; the node step is left as it was.
                        SingletonMonoBehaviour<LocalData>.instance.livePlay.SavePartyPlayData(true);

                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localLiveData.SavePartyPlayData(true);
                        }
                    }
                break;

                // A normal data reply and a reconnect reply share this path. The only difference
                // is that the reconnect reply skips the stamina update below.
                case SocketIODefine.eResponseUri.PARTY_MATCHING_RECIEVE_MATCHING_DATA:
                case SocketIODefine.eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA:
                    if (responseData.Keys.Contains("position_list")) 
					{
						JsonData positionList = responseData["position_list"];
                    	foreach (System.Collections.DictionaryEntry item in positionList)
						{
							string keyStr = item.Key as string;	// key
							JsonData jd = item.Value as JsonData;	// value
                            int jdInt = System.Convert.ToInt32(keyStr);
                            int position = jd.ToInt();
                            // Same merge as the finish case, except no entry is marked host here.
                            if (!liveTemp._partyUserList.ContainsKey(jdInt))
                            {
                                TempData.LiveTempData.PartyUserInfo partyUser = new TempData.LiveTempData.PartyUserInfo(position, string.Empty, 0, 0, 0);
                                liveTemp._partyUserList.Add(jdInt, partyUser);
                            }
                            else
                            {
                            }
						}
                    }

                    // Without member_detail, only the positions are merged and nothing is saved.
                    if (responseData.Keys.Contains("member_detail"))
                    {
                        int liveDetailId = responseData["live_detail_id"].ToInt();
                        // The dictionary indexer throws if this detail id is missing from master
                        // data.
                        MasterLiveDetail.LiveDetail masterLiveDetail = masterDataManager.masterLiveDetail.dictionary[liveDetailId];
                        
                        // The previously selected detail id is kept before being replaced.
                        liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
                        liveTemp._liveDetailId = liveDetailId;
                        liveTemp._liveId = masterLiveDetail.liveDataId;
                        // The master difficultyType, cast to int, indexes INT_TO_LIVE_DEFFICULTY
                        // to get the selected difficulty.
                        liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)masterLiveDetail.difficultyType];

                        JsonData list = responseData["member_detail"];
                        for (int i = 0; i < list.Count; i++)
                        {
                            JsonData member = list[i];
                            int viewerId = member["viewer_id"].ToInt();

                            // A member with no party entry aborts with false. Members handled
                            // earlier keep their updates, and none of the saves below run.
                            if (!liveTemp._partyUserList.ContainsKey(viewerId))
                            {
                                return false;
                            }

                            int serialId = member["serial_id"].ToInt();
                            int cardId = member["card_id"].ToInt();
                            int exp = member["exp"].ToInt();
                            int step = member["step"].ToInt();
                            int love = member["love"].ToInt();
                            int skillLevel = member["skill_level"].ToInt();
                            string name = member["producer_name"].ToString();
                            int level = member["producer_level"].ToInt();
                            int rank = member["producer_rank"].ToInt();
                            int eventPoint = member["event_point"].ToInt();
                            // emblem_id and dress_type are optional and default to 0. Every other
                            // member field is read without a presence check.
                            int emblemId = 0;
                            if (member.Keys.Contains("emblem_id"))
                            {
                                emblemId = member["emblem_id"].ToInt();
                            }
                            int costumeId = 0;
                            if (member.Keys.Contains("dress_type"))
                            {
                                costumeId = member["dress_type"].ToInt();
                            }

							TempData.LiveTempData.PartyUserInfo temp = liveTemp._partyUserList[viewerId];

                            temp.cardSerialId = serialId;
                            temp.userLevel = level;
                            temp.userName = name;
                            temp.userRank = rank;
                            temp.eventPoint = eventPoint;
                            temp.emblemId = emblemId;
                            temp.costumeId = costumeId;

                            MasterCardData.CardData masterCardData = masterDataManager.masterCardData.Get(cardId);
                            // An unknown card id also returns false, before this member's card
                            // data, room effect, dictionary entry and unit slot are set.
                            if (masterCardData == null)
                            {
                                return false;
                            }

                            temp.cardData.SetCardId(cardId);
                            temp.cardData.exp = exp;
                            temp.cardData.step = step;
                            temp.cardData.love = love;
                            temp.cardData.SetLiveSkillLevel(skillLevel);
                            NetworkUtil.SetPotentialWorkCardData(member, temp.cardData, 0);

                            // room_effect and its vo, da and vi fields are read without presence
                            // checks.
                            JsonData roomEffectJson = member["room_effect"];
                            int vocal = roomEffectJson["vo"].ToInt();
                            int dance = roomEffectJson["da"].ToInt();
                            int visual = roomEffectJson["vi"].ToInt();
                            temp.roomEffectVocal = vocal;
                            temp.roomEffectDance = dance;
                            temp.roomEffectVisual = visual;

                            // The entry is stored back under its viewer id.
                            liveTemp._partyUserList[viewerId] = temp;

                            // The member's position selects both the unit slot and the dress slot,
                            // so positions must be valid indexes into both arrays. For example, a
                            // member at position 2 fills unit slot 2 and _dressID[2].
                            liveTemp.SetUnitCardData((int)temp.position, temp.cardData);
                            liveTemp._dressID[(int)temp.position] = (int)temp.costumeId;
                        }

                        // 自分以外の公開フレンド状態を更新
                        JsonData friendInfo = responseData["friend_info"];
                        // Each key is a viewer id, and only a value of 1 sets isFriend; any other
                        // value clears it. Ids with no party entry are skipped.
                        foreach (System.Collections.DictionaryEntry item in friendInfo)
                        {
                            string keyStr = item.Key as string;	// key
                            JsonData jd = item.Value as JsonData;	// value
                            int friendViewerId = System.Convert.ToInt32(keyStr);
                            int isFriend = jd.ToInt();
                            if (liveTemp._partyUserList.ContainsKey(friendViewerId))
                            {
                                TempData.LiveTempData.PartyUserInfo temp = liveTemp._partyUserList[friendViewerId];
                                if (isFriend == 1)
                                {
                                    temp.isFriend = true;
                                }
                                else
                                {
                                    temp.isFriend = false;
                                }

                                liveTemp._partyUserList[friendViewerId] = temp;
                            }
                        }

                        // Stamina and its recovery time are refreshed only for the normal data
                        // reply. The local stamina notification is then requested again.
                        if (uri != SocketIODefine.eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA)
                        {
							int outputRecoveryTime = responseData["stamina"]["time"].ToInt();
							int outputStamina = responseData["stamina"]["stamina"].ToInt();
							WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
							userData.recoveryTime = (long)outputRecoveryTime;
							userData.stamina = outputStamina;
							SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationStamina();
						}

                        // Card ids are written by index into _unitCardId, so the list must not be
                        // longer than that array. The same ids are collected in _memberCacheList
                        // for the saved play data.
                        List<ObscuredInt> _memberCacheList = new List<ObscuredInt>();
                        JsonData unitMemberList = responseData["live_unit_member"];
                        for (int i = 0; i < unitMemberList.Count; i++)
                        {
                            int cardId = unitMemberList[i].ToInt();
                            liveTemp._unitCardId[i] = cardId;
                            _memberCacheList.Add(cardId);
                        }

                        // These static timeouts are read unconditionally here. SocketIOCommonTask
                        // also overwrites them when its send-log reply carries them.
                        SocketIODefine.LIVE_PREPARED_TIMEOUT = responseData["live_prepared_timeout"].ToInt();
                        SocketIODefine.LIVE_LOADING_TIMEOUT = responseData["live_loading_timeout"].ToInt();
                        SocketIODefine.LIVE_RESULT_SCORE_TIMEOUT = responseData["live_result_score_timeout"].ToInt();

                        // Persists the chosen live, difficulty, PartyMatchingDataRecieve step and
                        // unit card ids. The same values are then mirrored into localLiveData when
                        // that manager exists.
                        LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                        livePlayData.liveId = liveTemp._liveId;
                        livePlayData.liveDetailId = liveTemp._liveDetailId;
                        livePlayData.selectDifficulty = (int)liveTemp._selectDifficulty;
                        livePlayData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve;
                        livePlayData.SetPartyUnitMemberCardId(_memberCacheList);
                        livePlayData.SavePartyPlayData(false);
                        livePlayData.Save();

                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localLiveData.liveId = liveTemp._liveId;
                            localLiveData.liveDetailId = liveTemp._liveDetailId;
                            localLiveData.selectDifficulty = (int)liveTemp._selectDifficulty;
                            localLiveData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve;
                            localLiveData.SetPartyUnitMemberCardId(_memberCacheList);
                            localLiveData.SavePartyPlayData(false);
                            localLiveData.Save();
                        }
                    }
                break;
            }
            return true;
        }

        /// <summary>
        /// Sends the join request with the selected difficulty and records PartyMatchingStart as
        /// the node step.
        /// </summary>
        public void EmitMatchingStart()
        {
            // Clearing must come first because SetURI uses Dictionary.Add, which throws if "uri"
            // from an earlier request is still in the payload.
            _sendData.Clear();
            SetURI(SocketIODefine.eRequestUri.PARTY_MATCHING_JOIN_ROOM);

            LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            // The step is set before sending but saved only after EmitAck returns.
            livePlay.nodeStep = LocalData.LivePlayData.eNodeStep.PartyMatchingStart;

            // マッチング参加情報
            _sendData.Add("difficulty", (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty);
            EmitAck(eventName);
            livePlay.Save();

            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
            {
                LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                localLiveData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyMatchingStart;
                localLiveData.Save();
            }
        }

        /// <summary>
        /// Sends only the uri, with no other fields.
        /// </summary>
        public void EmitGetMatchingData()
        {
            _sendData.Clear();
            SetURI(SocketIODefine.eRequestUri.PARTY_MATCHING_GET_MATCHING_DATA);
            EmitAck(eventName);
        }

        /// <summary>
        /// Same as EmitGetMatchingData, but with the reconnect uri.
        /// </summary>
        public void EmitReconnectGetMatchingData()
        {
            _sendData.Clear();
            SetURI(SocketIODefine.eRequestUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA);
            EmitAck(eventName);
        }

        /// <summary>
        /// Sends only the uri. The cancel flag itself is changed only by the PARTY_MATCHING_CANCEL
        /// branch of OnRecvData.
        /// </summary>
        public void EmitMatchingCancel()
        {
            _sendData.Clear();
            SetURI(SocketIODefine.eRequestUri.PARTY_MATCHING_CANCEL);
            EmitAck(eventName);
        }
    }
}
