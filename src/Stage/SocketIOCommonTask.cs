/*
 * Handles the "common" socket event: EmitSendLog and EmitStatusCheck report the saved node step as
 * client_state, and OnRecvData applies the replies. A send-log reply can carry several optional
 * parts, applied in this order: next_api (a LiveDefine.eLiveNodeErrorApiState value), completion
 * lists that update member steps, a single-play flag, and new timeout values. Party changes go to
 * TempData.liveTemp. They are saved through SavePartyPlayData, SavePartyScoreResultData or
 * SavePartyUserStatus to LocalData.livePlay, and to LocalDataManager's localLiveData when that
 * instance exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class SocketIOCommonTask : SocketIOBaseTask
    {
        public SocketIOCommonTask() : base(SocketIODefine.eNameSpaceType.ROOT)
        {
            eventName = "common";
        }

        /// <summary>
        /// Always returns true, whatever the uri or payload.
        /// </summary>
        public override bool OnRecvData(SocketIODefine.eResponseUri uri, int userId, LitJson.JsonData responseData)
        {
            // Fetched for every uri, though only the send-log branch uses it.
            LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            switch (uri)
            {
                case SocketIODefine.eResponseUri.COMMON_SEND_LOG:
                    TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                    if (responseData.Keys.Contains("next_api"))
                    {
                        // The number is cast straight to the enum; a value matching no named case
                        // falls to the default reset.
                        int apiState = responseData["next_api"].ToInt();
                        switch ((LiveDefine.eLiveNodeErrorApiState)apiState)
                        {
                            case LiveDefine.eLiveNodeErrorApiState.PartyReturnLive:
                                // Music time is reset to 0 and saved only when the saved step
                                // shows a party live in progress.
                                if (livePlayData.step == LocalData.LivePlayData.eStep.PartyLivePlaying)
                                {
                                    livePlayData.playMusicTime = 0.0f;
                                    livePlayData.Save();
                                }
                                liveTemp._liveNodeErrorApiState = (LiveDefine.eLiveNodeErrorApiState)apiState;
                                break;

                            case LiveDefine.eLiveNodeErrorApiState.PartyGetMatchingInfo:
                            case LiveDefine.eLiveNodeErrorApiState.PartyReturnChat:
                                liveTemp._liveNodeErrorApiState = (LiveDefine.eLiveNodeErrorApiState)apiState;
                                break;

                            // When position_list is present, the party list is cleared and
                            // rebuilt. Every member then gets a fresh entry with empty name and
                            // card data, and the local viewer is marked host if "host" is present.
                            case LiveDefine.eLiveNodeErrorApiState.PartyWaitPhpConnect:
                                liveTemp._liveNodeErrorApiState = (LiveDefine.eLiveNodeErrorApiState)apiState;

                                // マッチングで失敗した場合の対応
                                if (responseData.Keys.Contains("position_list"))
                                {
                                    liveTemp._partyUserList.Clear();
                                    JsonData positionList = responseData["position_list"];
                                    foreach (System.Collections.DictionaryEntry item in positionList)
                                    {
                                        string keyStr = item.Key as string; // key
                                        JsonData jd = item.Value as JsonData; // value
                                        int jdInt = System.Convert.ToInt32(keyStr);
                                        int position = jd.ToInt();
                                        if (!liveTemp._partyUserList.ContainsKey(jdInt))
                                        {
                                            TempData.LiveTempData.PartyUserInfo info = new TempData.LiveTempData.PartyUserInfo(position, string.Empty, 0, 0, 0);
                                            if (responseData.Keys.Contains("host") && jdInt == Cute.Certification.ViewerId)
                                            {
                                                info.isHost = true;
                                            }
                                            liveTemp._partyUserList.Add(jdInt, info);
                                        }
                                        else
                                        {
                                        }
                                    }

                                    // Only the party data is saved; the node step is not changed.
                                    livePlayData.SavePartyPlayData(true);

                                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                    {
                                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                        localLiveData.SavePartyPlayData(true);
                                    }
                                }

                                break;

                            case LiveDefine.eLiveNodeErrorApiState.PartyReturnLiveResult:
                                liveTemp._liveNodeErrorApiState = (LiveDefine.eLiveNodeErrorApiState)apiState;

                                // ライブの結果画面表示からの復帰の場合の対応
                                if (responseData.Keys.Contains("score_list"))
                                {
                                    // When score_list is present, position_list and max_combo_list
                                    // are read without checks. They must hold an entry for every
                                    // viewer id in score_list.
                                    JsonData scoreList = responseData["score_list"];
                                    JsonData positionList = responseData["position_list"];
                                    JsonData maxComboList = responseData["max_combo_list"];
                                    List<TempData.LiveTempData.PartyUserInfo> scoreResultList = new List<TempData.LiveTempData.PartyUserInfo>();

                                    foreach (System.Collections.DictionaryEntry item in scoreList)
                                    {
                                        string keyStr = item.Key as string; // key
                                        JsonData jd = item.Value as JsonData; // value
                                        int jdInt = System.Convert.ToInt32(keyStr);

                                        TempData.LiveTempData.PartyUserInfo info;

                                        int score = jd.ToInt();
                                        // A viewer without a party entry gets a new PartyUserInfo
                                        // with only its position set. A known viewer starts from
                                        // its stored entry.
                                        if (!liveTemp._partyUserList.ContainsKey(jdInt))
                                        {
                                            info = new TempData.LiveTempData.PartyUserInfo();
                                            int position = positionList[keyStr].ToInt();
                                            info.position = position;
                                        }
                                        else
                                        {
                                            info = liveTemp._partyUserList[jdInt];
                                        }

                                        info.score = score;
                                        info.maxCombo = maxComboList[keyStr].ToInt();
                                        // Each row gets status 2 and goes into scoreResultList.
                                        // liveTemp._partyUserList itself is not updated.
                                        info.userStatus = 2;
                                        scoreResultList.Add(info);
                                    }

                                    SingletonMonoBehaviour<LocalData>.instance.livePlay.SavePartyScoreResultData(scoreResultList, true);

                                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                    {
                                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                        localLiveData.SavePartyScoreResultData(scoreResultList, true);
                                    }
                                }
                                break;

                            // Clears the live selection back to normal play. Unlike the other
                            // branches, this one resets _liveErrorApiState and leaves
                            // _liveNodeErrorApiState as it was.
                            case LiveDefine.eLiveNodeErrorApiState.None:
                            default:
                                liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                                liveTemp._liveId = 0;
                                liveTemp._liveDetailId = 0;
                                liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
                                break;
                        }
                    }

                    // Maps each viewer id to LivePrepared when its value is 1 and to None
                    // otherwise. For example, {"1001":1,"1002":0} saves 1001 as LivePrepared and
                    // 1002 as None.
                    if (responseData.Keys.Contains("completion_list"))
                    {
                        JsonData completionList = responseData["completion_list"];
                        Dictionary<int, TempData.LiveTempData.ePartyUserStep> updateUserStep = new Dictionary<int, TempData.LiveTempData.ePartyUserStep>();
                        foreach (System.Collections.DictionaryEntry item in completionList)
                        {
                            string keyStr = item.Key as string; // key
                            JsonData jd = item.Value as JsonData; // value
                            int jdInt = System.Convert.ToInt32(keyStr);
                            int value = jd.ToInt();
                            if (!updateUserStep.ContainsKey(jdInt))
                            {
                                if (value == 1)
                                {
                                    updateUserStep.Add(jdInt, TempData.LiveTempData.ePartyUserStep.LivePrepared);
                                }
                                else
                                {
                                    updateUserStep.Add(jdInt, TempData.LiveTempData.ePartyUserStep.None);
                                }
                            }
                        }
                        livePlayData.SavePartyUserStatus(updateUserStep, true);

                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localLiveData.SavePartyUserStatus(updateUserStep, true);
                        }
                    }

                    // Only viewer ids already present in the saved status map from
                    // GetLoadPartyUserStatus are considered.
                    if (responseData.Keys.Contains("result_completion_list"))
                    {
                        JsonData completionList = responseData["result_completion_list"];
                        Dictionary<int, TempData.LiveTempData.ePartyUserStep> updateUserStep = new Dictionary<int, TempData.LiveTempData.ePartyUserStep>();
                        
                        Dictionary<int, int> updateUserStatus = livePlayData.GetLoadPartyUserStatus();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            
                        }

                        foreach (System.Collections.DictionaryEntry item in completionList)
                        {
                            string keyStr = item.Key as string; // key
                            JsonData jd = item.Value as JsonData; // value
                            int jdInt = System.Convert.ToInt32(keyStr);
                            int value = jd.ToInt();
                            // A value of 1 gives ScoreConfirmFinish; otherwise LiveFinish is set
                            // only when the saved status is 3, and in any other case the id is
                            // left out. For example, with saved statuses {10:3, 11:1} and the list
                            // {10:0, 11:0, 12:1}, only 10 is saved, as LiveFinish. 11's status is
                            // not 3, and 12 has no saved status.
                            if (!updateUserStep.ContainsKey(jdInt) && updateUserStatus.ContainsKey(jdInt))
                            {
                                if (value == 1)
                                {
                                    updateUserStep.Add(jdInt, TempData.LiveTempData.ePartyUserStep.ScoreConfirmFinish);
                                }
                                else if(updateUserStatus[jdInt] == 3)
                                {
                                    updateUserStep.Add(jdInt, TempData.LiveTempData.ePartyUserStep.LiveFinish);
                                }
                            }
                        }
                        livePlayData.SavePartyUserStatus(updateUserStep, true);

                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localLiveData.SavePartyUserStatus(updateUserStep, true);
                        }
                    }

                    // The single-play flag is only ever set to true here. Any value other than 1,
                    // or a missing key, leaves it as it was.
                    if (responseData.Keys.Contains("single_flag"))
                    {
                        int singleFlagValue = responseData["single_flag"].ToInt();
                        if (singleFlagValue == 1)
                        {
                            liveTemp._isPartySingleMode = true;
                        }
                    }

                    // Each timeout is replaced only when its key is present. Missing ones keep the
                    // values from an earlier reply, such as a matching-data reply.
                    if (responseData.Keys.Contains("live_prepared_timeout"))
                    {
                        SocketIODefine.LIVE_PREPARED_TIMEOUT = responseData["live_prepared_timeout"].ToInt();
                    }

                    if (responseData.Keys.Contains("live_loading_timeout"))
                    {
                        SocketIODefine.LIVE_LOADING_TIMEOUT = responseData["live_loading_timeout"].ToInt();
                    }

                    if (responseData.Keys.Contains("live_result_score_timeout"))
                    {
                        SocketIODefine.LIVE_RESULT_SCORE_TIMEOUT = responseData["live_result_score_timeout"].ToInt();
                    }
                    break;     

                // Status-check replies only apply the single-play flag, by the same rule as the
                // send-log reply.
                case SocketIODefine.eResponseUri.COMMON_STATUS_CHECK:
                    if (responseData.Keys.Contains("single_flag"))
                    {
                        int singleFlagValue = responseData["single_flag"].ToInt();
                        if (singleFlagValue == 1)
                        {
                            SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode = true;
                        }
                    }
                    break;   

                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// The current saved node step is sent as client_state, cast to int.
        /// </summary>
        public void EmitSendLog()
        {
            _sendData.Clear();
            SetURI(SocketIODefine.eRequestUri.COMMON_SEND_LOG);

            LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            _sendData.Add("client_state", (int)livePlayData.nodeStep);

            EmitAck(eventName);    
        }

        /// <summary>
        /// Same payload as EmitSendLog, but with the status-check uri. Clear still has to come
        /// first so SetURI can add "uri".
        /// </summary>
        public void EmitStatusCheck()
        {
            _sendData.Clear();

            LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
            _sendData.Add("client_state", (int)livePlayData.nodeStep);
            
            SetURI(SocketIODefine.eRequestUri.COMMON_STATUS_CHECK);
            EmitAck(eventName);
        }
    }
}
