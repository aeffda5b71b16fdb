/*
 * Reads the common response envelope shared by the stage network tasks and reacts to its result
 * code. A code other than 1 is mapped to a name through SkipCuteServerCheckResultCode.codeList,
 * and the name picks a maintenance, error or simple popup. Most of those popups run a close
 * callback that clears local live state and then calls ISoftwareReset.SoftwareReset. A code of 1
 * records the server and client time and, for a fixed set of API types, passes cleared mission
 * lists to NetworkUtil. Subclasses set this.type and Params, call base.Parse first, and read their
 * own payload only when it returns 1.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using LitJson;
using Stage;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// Base class for the stage API tasks; its Parse handles the result code, error popups, time
	/// stamps and cleared missions for every subclass that calls base.Parse.
	/// </summary>
	public class BaseTask : NetworkTask
	{
		/// <summary>
		/// Load is the default type, and Load is in the set of types whose success response is
		/// scanned for cleared_missions. A subclass that does not assign its own type keeps that
		/// handling.
		/// </summary>
		public BaseTask()
		{
			this.type = ApiType.Type.Load;
		}
		/// <summary>
		/// Returns the server's result code unchanged on every path. Popups, saved values and state
		/// resets happen as side effects, and callers decide success by comparing the returned
		/// value with 1.
		/// </summary>
		protected override int Parse()
		{
			int resultCode = (int)this.ResponseData["data_headers"]["result_code"];
			// Cleared at the start of every parse so a flag from an earlier response does not stay
			// set. Only the RC_MAINTENANCE_TASK_MISSION branch sets it back to true, and the value
			// then holds until the next BaseTask parse.
			SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance = false;
            if (resultCode != 1)
            {
                string resultCodeName = string.Empty;
                // Unknown codes leave resultCodeName null after TryGetValue, so every name comparison below
                // fails and no popup opens, but the code is still returned.
                SkipCuteServerCheckResultCode.codeList.TryGetValue(resultCode, out resultCodeName);
                // 0 picks the plain button layout. Only a maintenance_popup_type of exactly 1
                // picks the INFO button variants below; any other number behaves like 0.
                int maintenancePopupType = 0;
                string message = null;
                // Error responses may have no data key, a null data or an empty data object. In
                // any of those cases the popup type stays 0 and the message stays null, and both
                // are still passed to OpenMaintenancePopup.
                if (this.ResponseData.Keys.Contains("data") && this.ResponseData["data"] != null && this.ResponseData["data"].Count > 0)
                {
                    if (this.ResponseData["data"].Keys.Contains("maintenance_popup_type"))
                    {
                        maintenancePopupType = this.ResponseData["data"]["maintenance_popup_type"].ToInt();
                    }
                    if (this.ResponseData["data"].Keys.Contains("maintenance_str"))
                    {
                        message = this.ResponseData["data"]["maintenance_str"].ToString();
                    }
                }
                if (resultCodeName != null)
                {
                    // These four maintenance codes open the popup with the MAINTENANCE_TITLE
                    // buttons. This branch does not return early; it reaches the final return with
                    // the raw code.
                    if (resultCodeName == "RC_MAINTENANCE" || resultCodeName == "RC_MAINTENANCE_TASK_LOAD" || resultCodeName == "RC_MAINTENANCE_TASK_SIGNUP" || resultCodeName == "RC_MAINTENANCE_TASK_TUTORIAL")
                    {
                        // Example: maintenance_popup_type 1 gives MAINTENANCE_TITLE_INFO, while 0
                        // or a missing key gives MAINTENANCE_TITLE. The maintenance_str text is
                        // shown as the message, or null if it was absent.
                        if (maintenancePopupType == 1)
                        {
                            SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(resultCodeName, Popup.eButtonType.MAINTENANCE_TITLE_INFO, message, null, null, true);
                        }
                        else
                        {
                            SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(resultCodeName, Popup.eButtonType.MAINTENANCE_TITLE, message, null, null, true);
                        }
                    }
                    else
                    {
                        // This check always holds here, because the enclosing branch already
                        // required a non-null name; the same is true of the check before the
                        // mission code below.
                        if (resultCodeName != null)
                        {
                            // Feature-level maintenance codes open the popup with the
                            // MAINTENANCE_HOME buttons instead of the title ones. The same
                            // popup-type rule applies: 1 gives the INFO variant.
                            if (resultCodeName == "RC_MAINTENANCE_TASK_LIVE" || resultCodeName == "RC_MAINTENANCE_TASK_ROOM" || resultCodeName == "RC_MAINTENANCE_TASK_STORY" || resultCodeName == "RC_MAINTENANCE_TASK_PRESENT" || resultCodeName == "RC_MAINTENANCE_TASK_SHOP" || resultCodeName == "RC_MAINTENANCE_TASK_GACHA_RARE" || resultCodeName == "RC_MAINTENANCE_TASK_GACHA_FRIEND" || resultCodeName == "RC_MAINTENANCE_TASK_GACHA_TICKET" || resultCodeName == "RC_MAINTENANCE_TASK_CAMPAIGN" || resultCodeName == "RC_MAINTENANCE_TASK_MEMBER" || resultCodeName == "RC_MAINTENANCE_TASK_TRAINING" || resultCodeName == "RC_MAINTENANCE_TASK_UNIT" || resultCodeName == "RC_MAINTENANCE_TASK_FRIEND" || resultCodeName == "RC_MAINTENANCE_TASK_MESSAGE" || resultCodeName == "RC_MAINTENANCE_TASK_ALBUM" || resultCodeName == "RC_MAINTENANCE_TASK_ITEM" || resultCodeName == "RC_MAINTENANCE_TASK_PANEL_MISSION" || resultCodeName == "RC_MAINTENANCE_TASK_PROFILE" || resultCodeName == "RC_MAINTENANCE_TASK_TIPS" || resultCodeName == "RC_MAINTENANCE_TASK_PARTY" || resultCodeName == "RC_MAINTENANCE_TASK_SHOP_JEWEL_SHOP" || resultCodeName == "RC_MAINTENANCE_TASK_MONEY_SHOP")
                            {
                                // Party maintenance clears party state right away, during Parse
                                // and before the popup opens. This differs from the event cases
                                // further down, which clear state only in a popup close callback.
                                if (resultCodeName == "RC_MAINTENANCE_TASK_PARTY")
                                {
                                    // Three stores are cleared in turn: TempData's party data,
                                    // LocalData's live play (party data first, then a full Reset),
                                    // and LocalDataManager's local live data.
                                    SingletonMonoBehaviour<TempData>.instance.liveTemp.PartyDataClear();
                                    LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                    livePlay.ResetPartyPlayData(false);
                                    livePlay.Reset();
                                    // The LocalDataManager singleton may not exist at this point.
                                    // Its local live data is reset only when an instance is
                                    // present; the LocalData reset above happens either way.
                                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                    {
                                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                        localLiveData.ResetPartyPlayData(false);
                                        localLiveData.Reset();
                                    }
                                }
                                if (maintenancePopupType == 1)
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(resultCodeName, Popup.eButtonType.MAINTENANCE_HOME_INFO, message, null, null, true);
                                }
                                else
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(resultCodeName, Popup.eButtonType.MAINTENANCE_HOME, message, null, null, true);
                                }
                                // Returning here skips the event and error chain below. None of
                                // those names could match a feature maintenance code anyway.
                                return resultCode;
                            }
                        }
                        if (resultCodeName != null)
                        {
                            if (resultCodeName == "RC_MAINTENANCE_TASK_MISSION")
                            {
                                // This is the only place the mission maintenance flag becomes
                                // true. It uses the same home popup rule as the feature codes
                                // above.
                                SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance = true;
                                if (maintenancePopupType == 1)
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(resultCodeName, Popup.eButtonType.MAINTENANCE_HOME_INFO, message, null, null, true);
                                }
                                else
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(resultCodeName, Popup.eButtonType.MAINTENANCE_HOME, message, null, null, true);
                                }
                                return resultCode;
                            }
                        }
                        // An old-access error shows System0005 and System0024 with an OK button,
                        // and closing the popup triggers a software reset.
                        if (resultCodeName == "RC_TRANSITION_OLD_ACCESS_ERROR")
                        {
                            string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                            string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0024);
                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.OK, null, delegate()
                            {
                                ISoftwareReset.SoftwareReset();
                            }, true);
                            // Local notifications are cancelled right away, not in the popup
                            // callback. If GetOmotePluginInstance returns null, the cancel is
                            // skipped.
                            OmotePlugin omotePluginInstance = OmoteImpl.GetOmotePluginInstance();
                            if (omotePluginInstance != null)
                            {
                                omotePluginInstance.CancelAllLocalNotification();
                            }
                        }
                        else
                        {
                            // Event close and tour time-over codes show System0041 and
                            // ServerError11004 with a TITLE button. Closing the popup resets the
                            // software without clearing any local live data.
                            if (resultCodeName == "RC_EVENT_ATAPON_CLOSE" || resultCodeName == "RC_EVENT_CARAVAN_CLOSE" || resultCodeName == "RC_EVENT_MEDLEY_CLOSE" || resultCodeName == "RC_EVENT_START_LIVE_AND_MEDLEY_CLOSE" || resultCodeName == "RC_EVENT_TOUR_CLOSE" || resultCodeName == "RC_EVENT_TOUR_LAST_TIME_OVER")
                            {
                                string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
                                string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                {
                                    ISoftwareReset.SoftwareReset();
                                }, true);
                            }
                            else
                            {
                                // Caravan exchange close uses its own texts, System0049 and
                                // ServerError12005, but otherwise behaves like the event close
                                // codes.
                                if (resultCodeName == "RC_EVENT_CARAVAN_EXCHANGE_CLOSE")
                                {
                                    string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0049);
                                    string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError12005);
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                    {
                                        ISoftwareReset.SoftwareReset();
                                    }, true);
                                }
                                else
                                {
                                    // Medley time-over shares the event-close texts. Its callback
                                    // also resets LocalData's live play and, if present,
                                    // LocalDataManager's live data before the reset; it does not
                                    // clear party data.
                                    if (resultCodeName == "RC_EVENT_MEDLEY_LAST_TIME_OVER")
                                    {
                                        string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
                                        string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                        {
                                            // Code inside these delegates runs when the player
                                            // closes the popup, not during Parse. So local state
                                            // stays as it was until then.
                                            LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                            livePlay.Reset();
                                            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                            {
                                                LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                localLiveData.Reset();
                                            }
                                            ISoftwareReset.SoftwareReset();
                                        }, true);
                                    }
                                    else
                                    {
                                        // Party close and party time-over add the party-specific
                                        // clears: ResetPartyPlayData(false) followed by Reset on
                                        // both live stores, then a software reset.
                                        if (resultCodeName == "RC_EVENT_PARTY_CLOSE" || resultCodeName == "RC_EVENT_PARTY_LAST_TIME_OVER")
                                        {
                                            string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
                                            string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
                                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                            {
                                                LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                                livePlay.ResetPartyPlayData(false);
                                                livePlay.Reset();
                                                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                {
                                                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                    localLiveData.ResetPartyPlayData(false);
                                                    localLiveData.Reset();
                                                }
                                                ISoftwareReset.SoftwareReset();
                                            }, true);
                                        }
                                        else
                                        {
                                            // Play-level-out uses System0005 and System0106 and
                                            // runs the same party clearing callback as the party
                                            // close codes.
                                            if (resultCodeName == "RC_EVENT_PARTY_EVENT_PLAY_LEVEL_OUT_ERROR")
                                            {
                                                string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                                                string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0106);
                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                                {
                                                    LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                                    livePlay.ResetPartyPlayData(false);
                                                    livePlay.Reset();
                                                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                    {
                                                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                        localLiveData.ResetPartyPlayData(false);
                                                        localLiveData.Reset();
                                                    }
                                                    ISoftwareReset.SoftwareReset();
                                                }, true);
                                            }
                                            else
                                            {
                                                // Host, event-unit, event-start and room-close
                                                // errors share System0105 and System0047 and the
                                                // same party clearing callback.
                                                if (resultCodeName == "RC_EVENT_PARTY_NON_HOST_ERROR" || resultCodeName == "RC_EVENT_PARTY_NON_SET_EVENT_UNIT_ERROR" || resultCodeName == "RC_EVENT_PARTY_NON_EVENT_START_ERROR" || resultCodeName == "RC_EVENT_PARTY_ROOM_CLOSE")
                                                {
                                                    string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0105);
                                                    string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
                                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                                    {
                                                        LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                                        livePlay.ResetPartyPlayData(false);
                                                        livePlay.Reset();
                                                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                        {
                                                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                            localLiveData.ResetPartyPlayData(false);
                                                            localLiveData.Reset();
                                                        }
                                                        ISoftwareReset.SoftwareReset();
                                                    }, true);
                                                }
                                                else
                                                {
                                                    // Each of the five gacha period and daily-free codes
                                                    // gets its own title and message pair, chosen below.
                                                    // A single OK popup then resets on close.
                                                    if (resultCodeName == "RC_GACHA_INVALID_PERIOD_ERROR" || resultCodeName == "RC_GACHA_DAILY_FREE_STARTED_ERROR" || resultCodeName == "RC_GACHA_DAILY_FREE_FINISHED_ERROR" || resultCodeName == "RC_GACHA_DAILY_FREE_NOT_AVAILABLE_ERROR" || resultCodeName == "RC_GACHA_DAILY_FREE_AVAILABLE_ERROR")
                                                    {
                                                        string errorTitle = string.Empty;
                                                        string errorMessage = string.Empty;
                                                        // Always true here, since resultCodeName has already matched
                                                        // one of the gacha codes.
                                                        if (resultCodeName != null)
                                                        {
                                                            // Text mapping: INVALID_PERIOD,
                                                            // DAILY_FREE_NOT_AVAILABLE and DAILY_FREE_AVAILABLE
                                                            // get ServerError9995 and ServerError1351.
                                                            // DAILY_FREE_STARTED gets ServerError1353 and 1354,
                                                            // and DAILY_FREE_FINISHED gets ServerError1355 and
                                                            // 1356.
                                                            if (!(resultCodeName == "RC_GACHA_INVALID_PERIOD_ERROR"))
                                                            {
                                                                if (!(resultCodeName == "RC_GACHA_DAILY_FREE_STARTED_ERROR"))
                                                                {
                                                                    if (!(resultCodeName == "RC_GACHA_DAILY_FREE_FINISHED_ERROR"))
                                                                    {
                                                                        if (!(resultCodeName == "RC_GACHA_DAILY_FREE_NOT_AVAILABLE_ERROR"))
                                                                        {
                                                                            if (resultCodeName == "RC_GACHA_DAILY_FREE_AVAILABLE_ERROR")
                                                                            {
                                                                                errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9995);
                                                                                errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1351);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9995);
                                                                            errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1351);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1355);
                                                                        errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1356);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1353);
                                                                    errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1354);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9995);
                                                                errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1351);
                                                            }
                                                        }
                                                        // One popup call serves all five gacha codes once
                                                        // their texts are chosen. Its callback clears no
                                                        // local live data before the reset.
                                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.OK, null, delegate()
                                                        {
                                                            ISoftwareReset.SoftwareReset();
                                                        }, true);
                                                    }
                                                    else
                                                    {
                                                        // A resource version error persists the required
                                                        // version, vacuums local data, and then shows a
                                                        // simple popup that resets on close. The save and
                                                        // the vacuum both happen before the popup opens.
                                                        if (resultCodeName == "RC_RESOURCE_VERSION_ERROR")
                                                        {
                                                            // The required_res_ver header may be missing. Then
                                                            // nothing is written under RES_VER, but the vacuum
                                                            // and the popup still happen.
                                                            if (this.ResponseData.Keys.Contains("data_headers") && this.ResponseData["data_headers"].Keys.Contains("required_res_ver"))
                                                            {
                                                                string value = this.ResponseData["data_headers"]["required_res_ver"].ToString();
                                                                SavedataManager.SetString("RES_VER", value);
                                                                SavedataManager.Save();
                                                            }
                                                            // As elsewhere, LocalDataManager is touched only
                                                            // when its singleton instance exists.
                                                            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                            {
                                                                SingletonMonoBehaviour<LocalDataManager>.instance.Vacuum();
                                                            }
                                                            SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0044), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0045), Popup.eButtonType.OK, 11000, 32000, null, delegate()
                                                            {
                                                                ISoftwareReset.SoftwareReset();
                                                            }, true);
                                                        }
                                                        else
                                                        {
                                                            // A platform error shows a popup with empty title
                                                            // and message and an APP_QUIT button. Its callback
                                                            // calls Application.Quit instead of a software
                                                            // reset.
                                                            if (resultCodeName == "RC_PLATFORM_ERROR")
                                                            {
                                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(string.Empty, string.Empty, Popup.eButtonType.APP_QUIT, null, delegate()
                                                                {
                                                                    UnityEngine.Application.Quit();
                                                                }, true);
                                                            }
                                                            else
                                                            {
                                                                // A live period error shows System0048 and
                                                                // ServerError1203. The callback resets LocalData's
                                                                // live play and, if present, LocalDataManager's live
                                                                // data, but no party data.
                                                                if (resultCodeName == "RC_LIVE_PERIOD_ERROR")
                                                                {
                                                                    string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0048);
                                                                    string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1203);
                                                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                                                    {
                                                                        SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
                                                                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                                        {
                                                                            LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                                            localLiveData.Reset();
                                                                        }
                                                                        ISoftwareReset.SoftwareReset();
                                                                    }, true);
                                                                }
                                                                else
                                                                {
                                                                    // A playing-state mismatch resets only LocalData's
                                                                    // live play before the software reset;
                                                                    // LocalDataManager's live data is left as is.
                                                                    if (resultCodeName == "RC_LIVE_PLAYING_STATE_MISMATCH_ERROR")
                                                                    {
                                                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, delegate()
                                                                        {
                                                                            SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
                                                                            ISoftwareReset.SoftwareReset();
                                                                        }, true);
                                                                    }
                                                                    else
                                                                    {
                                                                        // Caravan exchange cost errors show System0108 and
                                                                        // System0109 and reset without clearing any live
                                                                        // data.
                                                                        if (resultCodeName == "RC_EVENT_CARAVAN_EXCHANGE_COST_ERROR")
                                                                        {
                                                                            string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0108);
                                                                            string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0109);
                                                                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
                                                                            {
                                                                                ISoftwareReset.SoftwareReset();
                                                                            }, true);
                                                                        }
                                                                        else
                                                                        {
                                                                            // From here on the callbacks are the ResetSoftware
                                                                            // method, which performs the same live-play reset
                                                                            // and software reset as the mismatch callback above.
                                                                            if (resultCodeName == "RC_STORY_ITEM_OUT_PERIOD_ERROR" || resultCodeName == "RC_JEWEL_SHOP_ERROR_TYPE_NO_PERIOD_CSV" || resultCodeName == "RC_JEWEL_SHOP_ERROR_TYPE_NO_PERIOD_USER" || resultCodeName == "RC_JEWEL_SHOP_ERROR_OVER_BUY_MAX")
                                                                            {
                                                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                            }
                                                                            else
                                                                            {
                                                                                // Story open out-of-period is the only one of these
                                                                                // story cases with its own texts, System0110 and
                                                                                // System0111.
                                                                                if (resultCodeName == "RC_STORY_OPEN_OUT_PERIOD_ERROR")
                                                                                {
                                                                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0110), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0111), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (resultCodeName == "RC_STORY_ITEM_NUM_INVALID_ERROR")
                                                                                    {
                                                                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // Story already-open keeps System0005 as its title
                                                                                        // but uses System0114 as its message.
                                                                                        if (resultCodeName == "RC_STORY_ALREADY_OPEN_ERROR")
                                                                                        {
                                                                                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0114), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // This is the last name checked. Any other name in
                                                                                            // codeList gets no popup here, yet its code is still
                                                                                            // returned.
                                                                                            if (resultCodeName == "RC_IDOL_POTENTIAL_DISABLE")
                                                                                            {
                                                                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Every error branch that did not return early ends here with the raw code. None
                // of the success handling below runs for an error response.
                return resultCode;
            }
			// The server time from the header and the client timestamp are captured together, so
			// both describe the moment this response was parsed.
			SingletonMonoBehaviour<TempData>.instance.serverTime = this.ResponseData["data_headers"]["servertime"].ToInt();
			SingletonMonoBehaviour<TempData>.instance.clientTime = TimeUtil.GetClientTimeStamp();
			// The type comes from the subclass constructor. Types not listed in the switch skip
			// cleared-mission handling entirely.
			ApiType.Type type = this.type;
			switch (type)
			{
			case ApiType.Type.Load:
			case ApiType.Type.MemberTraining:
			case ApiType.Type.MemberTrainingTrainer:
			case ApiType.Type.MemberEvolve:
			case ApiType.Type.MemberExceed:
			case ApiType.Type.RoomLevelUpComplete:
			case ApiType.Type.RoomLevelUpCutTime:
			case ApiType.Type.RoomLike:
			case ApiType.Type.RoomDeliveryBoxReceive:
			case ApiType.Type.RoomGivePresent:
			case ApiType.Type.RoomFavoriteEdit:
			case ApiType.Type.RoomLoad:
			case ApiType.Type.RoomBuy:
			case ApiType.Type.RoomBuyStorage:
			case ApiType.Type.TourEnd:
			case ApiType.Type.GossipAddUserTips:
			case ApiType.Type.FriendCommentSend:
			case ApiType.Type.AlbumLoad:
			case ApiType.Type.PartyEnd:
			case ApiType.Type.TourTop:
			case ApiType.Type.StoryStart:
			case ApiType.Type.LiveEnd:
			case ApiType.Type.GachaExe:
			case ApiType.Type.FriendRequest:
			case ApiType.Type.MedleyEnd:
				// Missions are forwarded only when data has entries and holds a cleared_missions
				// key. The list is passed to NetworkUtil as is.
				if (this.ResponseData["data"].Count != 0 && this.ResponseData["data"].Keys.Contains("cleared_missions"))
				{
					JsonData clearList = this.ResponseData["data"]["cleared_missions"];
					NetworkUtil.SetMissionClearedData(clearList);
				}
				break;
			// For RoomReceiveAll, data is indexed as an array, and each element may carry its own
			// cleared_missions list. Example: three elements with the key on the first and third
			// lead to two SetMissionClearedData calls, made in element order.
			case ApiType.Type.RoomReceiveAll:
				if (this.ResponseData["data"].Count != 0)
				{
					for (int i = 0; i < this.ResponseData["data"].Count; i++)
					{
						if (this.ResponseData["data"][i].Keys.Contains("cleared_missions"))
						{
							JsonData clearList = this.ResponseData["data"][i]["cleared_missions"];
							NetworkUtil.SetMissionClearedData(clearList);
						}
					}
				}
				break;
			}
			return resultCode;
		}
		/// <summary>
		/// Close callback shared by the story, jewel shop and potential errors. It clears only
		/// LocalData's live play and then resets the software.
		/// </summary>
		private void ResetSoftware()
		{
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
			ISoftwareReset.SoftwareReset();
		}
	}
}
