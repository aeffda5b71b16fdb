using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using LitJson;
using Stage;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// Base for server tasks. Parse reads the result code, shows the matching popup for known
	/// failure codes and on success records server time and cleared missions for the listed API
	/// types.
	/// </summary>
	public class BaseTask : NetworkTask
	{
		/// <summary>
		/// Defaults to the Load API type; subclasses overwrite type in their own constructors.
		/// </summary>
		public BaseTask()
		{
			this.type = ApiType.Type.Load;
		}
		/// <summary>
		/// Returns the server result code unchanged; 1 means success and is the only value that
		/// reaches the time and mission bookkeeping below.
		/// </summary>
		protected override int Parse()
		{
			int num = (int)this.ResponseData["data_headers"]["result_code"];
			// Cleared on every response so the mission maintenance flag stays set only while the
			// latest response still reports mission maintenance.
			SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance = false;
            if (num != 1)
            {
                string text = string.Empty;
                // Unknown codes leave text null after TryGetValue, so every name comparison below
                // fails and no popup opens, but the code is still returned.
                SkipCuteServerCheckResultCode.codeList.TryGetValue(num, out text);
                int num2 = 0;
                string message = null;
                // The data block is optional on failure; popup type and message stay 0 and null
                // when it is missing or empty.
                if (this.ResponseData.Keys.Contains("data") && this.ResponseData["data"] != null && this.ResponseData["data"].Count > 0)
                {
                    if (this.ResponseData["data"].Keys.Contains("maintenance_popup_type"))
                    {
                        num2 = this.ResponseData["data"]["maintenance_popup_type"].ToInt();
                    }
                    if (this.ResponseData["data"].Keys.Contains("maintenance_str"))
                    {
                        message = this.ResponseData["data"]["maintenance_str"].ToString();
                    }
                }
                if (text != null)
                {
                    // Maintenance codes that can occur before the home screen use the title button
                    // types; the other feature maintenance codes below use home button types.
                    if (text == "RC_MAINTENANCE" || text == "RC_MAINTENANCE_TASK_LOAD" || text == "RC_MAINTENANCE_TASK_SIGNUP" || text == "RC_MAINTENANCE_TASK_TUTORIAL")
                    {
                        // A popup type of 1 selects the INFO button variant; any other value,
                        // including a missing one, selects the plain variant.
                        if (num2 == 1)
                        {
                            SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(text, Popup.eButtonType.MAINTENANCE_TITLE_INFO, message, null, null, true);
                        }
                        else
                        {
                            SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(text, Popup.eButtonType.MAINTENANCE_TITLE, message, null, null, true);
                        }
                    }
                    else
                    {
                        if (text != null)
                        {
                            if (text == "RC_MAINTENANCE_TASK_LIVE" || text == "RC_MAINTENANCE_TASK_ROOM" || text == "RC_MAINTENANCE_TASK_STORY" || text == "RC_MAINTENANCE_TASK_PRESENT" || text == "RC_MAINTENANCE_TASK_SHOP" || text == "RC_MAINTENANCE_TASK_GACHA_RARE" || text == "RC_MAINTENANCE_TASK_GACHA_FRIEND" || text == "RC_MAINTENANCE_TASK_GACHA_TICKET" || text == "RC_MAINTENANCE_TASK_CAMPAIGN" || text == "RC_MAINTENANCE_TASK_MEMBER" || text == "RC_MAINTENANCE_TASK_TRAINING" || text == "RC_MAINTENANCE_TASK_UNIT" || text == "RC_MAINTENANCE_TASK_FRIEND" || text == "RC_MAINTENANCE_TASK_MESSAGE" || text == "RC_MAINTENANCE_TASK_ALBUM" || text == "RC_MAINTENANCE_TASK_ITEM" || text == "RC_MAINTENANCE_TASK_PANEL_MISSION" || text == "RC_MAINTENANCE_TASK_PROFILE" || text == "RC_MAINTENANCE_TASK_TIPS" || text == "RC_MAINTENANCE_TASK_PARTY" || text == "RC_MAINTENANCE_TASK_SHOP_JEWEL_SHOP" || text == "RC_MAINTENANCE_TASK_MONEY_SHOP")
                            {
                                // Party maintenance also discards the saved party play state, both
                                // in LocalData and, when it exists, in LocalDataManager, so an
                                // interrupted party session is not resumed.
                                if (text == "RC_MAINTENANCE_TASK_PARTY")
                                {
                                    SingletonMonoBehaviour<TempData>.instance.liveTemp.PartyDataClear();
                                    LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                    livePlay.ResetPartyPlayData(false);
                                    livePlay.Reset();
                                    // LocalDataManager may not be created yet, so its live data is
                                    // reset only when an instance exists.
                                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                    {
                                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                        localLiveData.ResetPartyPlayData(false);
                                        localLiveData.Reset();
                                    }
                                }
                                if (num2 == 1)
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(text, Popup.eButtonType.MAINTENANCE_HOME_INFO, message, null, null, true);
                                }
                                else
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(text, Popup.eButtonType.MAINTENANCE_HOME, message, null, null, true);
                                }
                                // Feature maintenance returns right away, skipping the error
                                // branches below.
                                return num;
                            }
                        }
                        if (text != null)
                        {
                            if (text == "RC_MAINTENANCE_TASK_MISSION")
                            {
                                // Sets the flag cleared at the top of Parse so other screens can
                                // see mission maintenance is active.
                                SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance = true;
                                if (num2 == 1)
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(text, Popup.eButtonType.MAINTENANCE_HOME_INFO, message, null, null, true);
                                }
                                else
                                {
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenMaintenancePopup(text, Popup.eButtonType.MAINTENANCE_HOME, message, null, null, true);
                                }
                                return num;
                            }
                        }
                        // Shows an error, then restarts the app on OK; local notifications are
                        // cancelled at once, without waiting for the button.
                        if (text == "RC_TRANSITION_OLD_ACCESS_ERROR")
                        {
                            string text2 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                            string text3 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0024);
                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text2, text3, Popup.eButtonType.OK, null, delegate()
                            {
                                ISoftwareReset.SoftwareReset();
                            }, true);
                            OmotePlugin omotePluginInstance = OmoteImpl.GetOmotePluginInstance();
                            if (omotePluginInstance != null)
                            {
                                omotePluginInstance.CancelAllLocalNotification();
                            }
                        }
                        else
                        {
                            // Event close codes share one title and message and restart the app
                            // without touching saved live data.
                            if (text == "RC_EVENT_ATAPON_CLOSE" || text == "RC_EVENT_CARAVAN_CLOSE" || text == "RC_EVENT_MEDLEY_CLOSE" || text == "RC_EVENT_START_LIVE_AND_MEDLEY_CLOSE" || text == "RC_EVENT_TOUR_CLOSE" || text == "RC_EVENT_TOUR_LAST_TIME_OVER")
                            {
                                string text4 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
                                string text5 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text4, text5, Popup.eButtonType.TITLE, null, delegate()
                                {
                                    ISoftwareReset.SoftwareReset();
                                }, true);
                            }
                            else
                            {
                                if (text == "RC_EVENT_CARAVAN_EXCHANGE_CLOSE")
                                {
                                    string text6 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0049);
                                    string text7 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError12005);
                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text6, text7, Popup.eButtonType.TITLE, null, delegate()
                                    {
                                        ISoftwareReset.SoftwareReset();
                                    }, true);
                                }
                                else
                                {
                                    // Medley time over shares the event close texts but also
                                    // clears saved live play data before restarting.
                                    if (text == "RC_EVENT_MEDLEY_LAST_TIME_OVER")
                                    {
                                        string text8 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
                                        string text9 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text8, text9, Popup.eButtonType.TITLE, null, delegate()
                                        {
                                            // Runs when the button is pressed, not when the popup
                                            // opens, so the saved live state survives until the
                                            // user confirms.
                                            LocalData.LivePlayData livePlay2 = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                            livePlay2.Reset();
                                            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                            {
                                                LocalLiveData localLiveData2 = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                localLiveData2.Reset();
                                            }
                                            ISoftwareReset.SoftwareReset();
                                        }, true);
                                    }
                                    else
                                    {
                                        // Party close and party time over also drop the party play
                                        // data, not just the live play state.
                                        if (text == "RC_EVENT_PARTY_CLOSE" || text == "RC_EVENT_PARTY_LAST_TIME_OVER")
                                        {
                                            string text10 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
                                            string text11 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
                                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text10, text11, Popup.eButtonType.TITLE, null, delegate()
                                            {
                                                LocalData.LivePlayData livePlay2 = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                                livePlay2.ResetPartyPlayData(false);
                                                livePlay2.Reset();
                                                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                {
                                                    LocalLiveData localLiveData2 = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                    localLiveData2.ResetPartyPlayData(false);
                                                    localLiveData2.Reset();
                                                }
                                                ISoftwareReset.SoftwareReset();
                                            }, true);
                                        }
                                        else
                                        {
                                            if (text == "RC_EVENT_PARTY_EVENT_PLAY_LEVEL_OUT_ERROR")
                                            {
                                                string text12 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                                                string text13 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0106);
                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text12, text13, Popup.eButtonType.TITLE, null, delegate()
                                                {
                                                    LocalData.LivePlayData livePlay2 = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                                    livePlay2.ResetPartyPlayData(false);
                                                    livePlay2.Reset();
                                                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                    {
                                                        LocalLiveData localLiveData2 = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                        localLiveData2.ResetPartyPlayData(false);
                                                        localLiveData2.Reset();
                                                    }
                                                    ISoftwareReset.SoftwareReset();
                                                }, true);
                                            }
                                            else
                                            {
                                                if (text == "RC_EVENT_PARTY_NON_HOST_ERROR" || text == "RC_EVENT_PARTY_NON_SET_EVENT_UNIT_ERROR" || text == "RC_EVENT_PARTY_NON_EVENT_START_ERROR" || text == "RC_EVENT_PARTY_ROOM_CLOSE")
                                                {
                                                    string text14 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0105);
                                                    string text15 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
                                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text14, text15, Popup.eButtonType.TITLE, null, delegate()
                                                    {
                                                        LocalData.LivePlayData livePlay2 = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                                                        livePlay2.ResetPartyPlayData(false);
                                                        livePlay2.Reset();
                                                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                        {
                                                            LocalLiveData localLiveData2 = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                            localLiveData2.ResetPartyPlayData(false);
                                                            localLiveData2.Reset();
                                                        }
                                                        ISoftwareReset.SoftwareReset();
                                                    }, true);
                                                }
                                                else
                                                {
                                                    // Gacha period errors pick their texts per code
                                                    // below; daily free not available, daily free
                                                    // available and invalid period share one pair of
                                                    // texts.
                                                    if (text == "RC_GACHA_INVALID_PERIOD_ERROR" || text == "RC_GACHA_DAILY_FREE_STARTED_ERROR" || text == "RC_GACHA_DAILY_FREE_FINISHED_ERROR" || text == "RC_GACHA_DAILY_FREE_NOT_AVAILABLE_ERROR" || text == "RC_GACHA_DAILY_FREE_AVAILABLE_ERROR")
                                                    {
                                                        string text16 = string.Empty;
                                                        string text17 = string.Empty;
                                                        // Always true here, since text has already matched
                                                        // one of the gacha codes.
                                                        if (text != null)
                                                        {
                                                            if (!(text == "RC_GACHA_INVALID_PERIOD_ERROR"))
                                                            {
                                                                if (!(text == "RC_GACHA_DAILY_FREE_STARTED_ERROR"))
                                                                {
                                                                    if (!(text == "RC_GACHA_DAILY_FREE_FINISHED_ERROR"))
                                                                    {
                                                                        if (!(text == "RC_GACHA_DAILY_FREE_NOT_AVAILABLE_ERROR"))
                                                                        {
                                                                            if (text == "RC_GACHA_DAILY_FREE_AVAILABLE_ERROR")
                                                                            {
                                                                                text16 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9995);
                                                                                text17 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1351);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            text16 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9995);
                                                                            text17 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1351);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        text16 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1355);
                                                                        text17 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1356);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    text16 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1353);
                                                                    text17 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1354);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                text16 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9995);
                                                                text17 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1351);
                                                            }
                                                        }
                                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text16, text17, Popup.eButtonType.OK, null, delegate()
                                                        {
                                                            ISoftwareReset.SoftwareReset();
                                                        }, true);
                                                    }
                                                    else
                                                    {
                                                        // The server names the required resource version; it
                                                        // is saved under RES_VER before the restart so the
                                                        // next launch can use it.
                                                        if (text == "RC_RESOURCE_VERSION_ERROR")
                                                        {
                                                            // Only written when the header carries the value;
                                                            // otherwise the stored version stays as it was.
                                                            if (this.ResponseData.Keys.Contains("data_headers") && this.ResponseData["data_headers"].Keys.Contains("required_res_ver"))
                                                            {
                                                                string value = this.ResponseData["data_headers"]["required_res_ver"].ToString();
                                                                SavedataManager.SetString("RES_VER", value);
                                                                SavedataManager.Save();
                                                            }
                                                            // Vacuum runs only when LocalDataManager exists.
                                                            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                            {
                                                                SingletonMonoBehaviour<LocalDataManager>.instance.Vacuum();
                                                            }
                                                            // Unlike the other branches this uses a simple popup
                                                            // with two numeric arguments, 11000 and 32000,
                                                            // passed as they stand.
                                                            SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0044), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0045), Popup.eButtonType.OK, 11000, 32000, null, delegate()
                                                            {
                                                                ISoftwareReset.SoftwareReset();
                                                            }, true);
                                                        }
                                                        else
                                                        {
                                                            if (text == "RC_PLATFORM_ERROR")
                                                            {
                                                                // Platform errors quit the application instead of
                                                                // restarting it, with empty title and message.
                                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(string.Empty, string.Empty, Popup.eButtonType.APP_QUIT, null, delegate()
                                                                {
                                                                    UnityEngine.Application.Quit();
                                                                }, true);
                                                            }
                                                            else
                                                            {
                                                                if (text == "RC_LIVE_PERIOD_ERROR")
                                                                {
                                                                    string text18 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0048);
                                                                    string text19 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError1203);
                                                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text18, text19, Popup.eButtonType.TITLE, null, delegate()
                                                                    {
                                                                        // Clears saved live play before restart; the party
                                                                        // data is not reset here.
                                                                        SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
                                                                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                                                        {
                                                                            LocalLiveData localLiveData2 = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                                                            localLiveData2.Reset();
                                                                        }
                                                                        ISoftwareReset.SoftwareReset();
                                                                    }, true);
                                                                }
                                                                else
                                                                {
                                                                    if (text == "RC_LIVE_PLAYING_STATE_MISMATCH_ERROR")
                                                                    {
                                                                        // Resets only LocalData live play, not
                                                                        // LocalDataManager live data, before restarting.
                                                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, delegate()
                                                                        {
                                                                            SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
                                                                            ISoftwareReset.SoftwareReset();
                                                                        }, true);
                                                                    }
                                                                    else
                                                                    {
                                                                        if (text == "RC_EVENT_CARAVAN_EXCHANGE_COST_ERROR")
                                                                        {
                                                                            string text20 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0108);
                                                                            string text21 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0109);
                                                                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text20, text21, Popup.eButtonType.TITLE, null, delegate()
                                                                            {
                                                                                ISoftwareReset.SoftwareReset();
                                                                            }, true);
                                                                        }
                                                                        else
                                                                        {
                                                                            if (text == "RC_STORY_ITEM_OUT_PERIOD_ERROR" || text == "RC_JEWEL_SHOP_ERROR_TYPE_NO_PERIOD_CSV" || text == "RC_JEWEL_SHOP_ERROR_TYPE_NO_PERIOD_USER" || text == "RC_JEWEL_SHOP_ERROR_OVER_BUY_MAX")
                                                                            {
                                                                                // These codes use ResetSoftware, which clears
                                                                                // LocalData live play and then restarts.
                                                                                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                            }
                                                                            else
                                                                            {
                                                                                if (text == "RC_STORY_OPEN_OUT_PERIOD_ERROR")
                                                                                {
                                                                                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0110), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0111), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (text == "RC_STORY_ITEM_NUM_INVALID_ERROR")
                                                                                    {
                                                                                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (text == "RC_STORY_ALREADY_OPEN_ERROR")
                                                                                        {
                                                                                            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0114), Popup.eButtonType.TITLE, null, new Action(this.ResetSoftware), true);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (text == "RC_IDOL_POTENTIAL_DISABLE")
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
                // Every failure code, handled or not, is returned to the caller.
                return num;
            }
			// Server time is paired with the client timestamp taken right after it, so later code
			// can work out the offset between the two clocks.
			SingletonMonoBehaviour<TempData>.instance.serverTime = this.ResponseData["data_headers"]["servertime"].ToInt();
			SingletonMonoBehaviour<TempData>.instance.clientTime = TimeUtil.GetClientTimeStamp();
			ApiType.Type type = this.type;
			// Only these API types report cleared missions; other types ignore any
			// cleared_missions field.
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
				// An empty data object is skipped, and cleared_missions is optional.
				if (this.ResponseData["data"].Count != 0 && this.ResponseData["data"].Keys.Contains("cleared_missions"))
				{
					JsonData clearList = this.ResponseData["data"]["cleared_missions"];
					NetworkUtil.SetMissionClearedData(clearList);
				}
				break;
			// RoomReceiveAll returns data as an array, one entry per receipt, each with its own
			// optional cleared mission list.
			case ApiType.Type.RoomReceiveAll:
				if (this.ResponseData["data"].Count != 0)
				{
					for (int i = 0; i < this.ResponseData["data"].Count; i++)
					{
						if (this.ResponseData["data"][i].Keys.Contains("cleared_missions"))
						{
							JsonData clearList2 = this.ResponseData["data"][i]["cleared_missions"];
							NetworkUtil.SetMissionClearedData(clearList2);
						}
					}
				}
				break;
			}
			return num;
		}
		/// <summary>
		/// Shared OK handler for the story, shop and idol potential errors.
		/// </summary>
		private void ResetSoftware()
		{
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
			ISoftwareReset.SoftwareReset();
		}
	}
}
