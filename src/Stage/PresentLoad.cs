/*
 * Loads one page of the present box and converts each entry into cached PresentData for the
 * present list screen. The task remembers which page the screen showed when it was built and
 * discards the response if the screen has switched since. Parse fills the shared dictionary and
 * lastApiPresentList. GetMessageTextFromType, which the history task also uses, turns a message
 * type code and ID into the text placed in each present's description.
 */
namespace Stage
{
	using System.Linq;
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;

	/// <summary>
	/// Shared request body for the present load and history calls; the history call sets only page.
	/// </summary>
	public class PresentLoadParam : BaseParam
	{
		public int time_filter;
		public int type_filter;
		public int attr_info;
		public int rare_info;
		public int desc_flag;
		public int page;
	}

	/// <summary>
	/// プレゼント受け取り一覧のAPIをコールするクラス
	/// </summary>
	public class PresentLoadTask : BaseTask
	{
		private const int PRESENT_MAX_NUM_OF_ONE_PAGE = 100;

		/// <summary>
		/// Codes 17 and 20 through 24 have no member, so those types fall to the default branch.
		/// </summary>
		private enum MessageType
		{
			MUSIC_NAME = 1,
			LIVE_DIFFICULTY = 2,
			LIVE_ACHIEVEMENT_TYPE = 3,
			LIVE_ACHIEVEMENT_RANK = 4,
			LOGIN_BONUS = 5,
			LOGIN_BONUS_DAY_NUM = 6,
			PRODUCER_RANK = 7,
			GACHA_NAME = 8,
			GACHA_STEP_NUM = 9,
			STORY_TYPE = 10,
			STORY_CATEGORY = 11,
			STORY_TITLE = 12,
			STORY_SUBTITLE = 13,
			PANELMISSION_TITLE = 14,
			PANELMISSION_LAP_NUM = 15,
			PANELMISSION_COMP_LAP_NUM = 16,
			PRP_CONDITION = 18,
			EVENT_NAME = 19,
			DAILY_MISSION_NAME = 25,
			WEEKLY_MISSION_NAME = 26,
			NORMAL_MISSION_NAME = 27,
			LIMITED_MISSION_NAME = 28,
			ITEM = 29,
			RANKING_EMBLEM = 30,
			CHARACTER_NAME = 31,
		};

		private bool _resetDictionary;
		
		/// <summary>
		/// Captured in the constructor and compared in Parse to tell whether the screen changed
		/// page while the request was in flight.
		/// </summary>
		private int _showPageID;
		private PresentList _presentList;
		
		public PresentLoadTask(PresentList presentList)
		{
			this.type = ApiType.Type.PresentLoad;
			_showPageID = presentList.GetShowPageID();
			_presentList = presentList;
		}

		public void SetParameter(int time_filter, int type_filter, int attr_info, int rare_info, int desc_flag, int page, bool resetDictionary)
		{
			// When true, Parse empties the dictionary before adding this page, so keys restart at
			// 0.
			_resetDictionary = resetDictionary;

			PresentLoadParam param = new PresentLoadParam();
			param.time_filter = time_filter;
			param.type_filter = type_filter;
			param.attr_info = attr_info;
			param.rare_info = rare_info;
			param.desc_flag = desc_flag;
			param.page = page;
			this.Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
				return ret;

			// 通信中にタブ変更されていたらreturn
			if (_presentList.GetShowPageID() != _showPageID)
				return ret;

			// The page check runs before anything is cleared, so a stale response leaves the
			// previous list and dictionary untouched.
			WorkPresentData workData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
			workData.lastApiPresentList.Clear();

			if (_resetDictionary)
			{
				workData.dictionary.Clear();
			}

			// 取得できたデータの総数の取得
			int dataNum = workData.dictionary.Count;

			// lastApiPresentList is already cleared here, so a response missing data or
			// present_list ends with that list empty and the dictionary unchanged apart from any
			// reset.
			if (!ResponseData.Keys.Contains("data"))
				return ret;

			if (!ResponseData["data"].Keys.Contains("present_list"))
				return ret;

			// 最終ページを取得している可能性を示すフラグを立てる
			if (ResponseData["data"]["present_list"].Count < PRESENT_MAX_NUM_OF_ONE_PAGE)
			{
				// Fewer than 100 entries marks the last page; with exactly 100, the end is only
				// seen on the next, shorter page.
				_presentList.SetIsEndPage(true);
			}
			
			// API結果よりプレゼント一覧の書き込み
			for (int i = 0; i < ResponseData["data"]["present_list"].Count; i++)
			{
				WorkPresentData.PresentData work = new WorkPresentData.PresentData();

				JsonData data = ResponseData["data"]["present_list"][i];

				// Unlike the history parse, every reward field here is read unconditionally, so
				// each entry must carry all of them.
				work.presentId = data["present_id"].ToLong();
				work.rewardType = data["reward_type"].ToInt();
				work.rewardItemCategory = data["reward_item_category"].ToInt();
				work.rewardId = data["reward_id"].ToInt();
				work.rewardCount = data["reward_count"].ToInt();
				work.rewardLevel = data["reward_level"].ToInt();
				work.rewardExp = data["reward_exp"].ToInt();
				work.rewardStep = data["reward_step"].ToInt();
				work.rewardLove = data["reward_love"].ToInt();
				work.rewardSkillLevel = data["reward_skill_level"].ToInt();
				
				var obj = SingletonMonoBehaviour<MasterDataManager>.instance.masterPresentMessage.Get((int)data["message_id"]);

				if (obj != null)
				{
					MasterPresentMessage.PresentMessage message = obj;

					int param1 = (int)data["message_param_value_1"];
					int param2 = (int)data["message_param_value_2"];
					int param3 = (int)data["message_param_value_3"];
					int param4 = (int)data["message_param_value_4"];
					
					// A slot whose type is 0 stays null and string.Format prints it as empty, so
					// placeholders {0} to {3} get text only where the master row names a type.
					string[] paramString = new string[4];
					
					if (message.type1 != 0)
						paramString[0] = GetMessageTextFromType(message.type1, param1);
					if (message.type2 != 0)
						paramString[1] = GetMessageTextFromType(message.type2, param2);
					if (message.type3 != 0)
						paramString[2] = GetMessageTextFromType(message.type3, param3);
					if (message.type4 != 0)
						paramString[3] = GetMessageTextFromType(message.type4, param4);

					work.text = string.Format(message.discription, paramString);
				}
				else
				{
					work.text = string.Empty;
				}

				// 期限限定アイテムチェック
				if (data["reward_limit_flag"].ToInt() == 0)
				{
					// 無期限
					work.limitType = 0;
					// A limit flag of 0 means no expiry, recorded as limitType 0 with time 0; any
					// other flag sets limitType 1 and reads reward_limit_time.
					work.rewardLimitTime = 0;
				}
				else
				{
					// 期限有り
					work.limitType = 1;
					work.rewardLimitTime = data["reward_limit_time"].ToLong();
				}

				// 作成日時を格納
				work.createTime = (string)data["create_time"];

				// 更新日時を格納
				work.updateTime = (string)data["update_time"];

				// Keys continue after the existing entries: with 200 already cached and no reset,
				// a full page goes to keys 200 through 299.
				workData.dictionary[i + dataNum] = work;
				workData.lastApiPresentList.Add(work);
			}
			
			return ret;
		}

		/// <summary>
		/// Returns the text for one message parameter. Names are looked up in master data by ID,
		/// count-like types show plain numbers, and any type without a case shows the ID as text. A
		/// lookup that finds no master entry returns an empty string.
		/// </summary>
		public static string GetMessageTextFromType(int type, int id)
		{
			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

			string retString = string.Empty;
			switch ( (MessageType)type )
			{
			case MessageType.MUSIC_NAME:
				if (masterData.masterMusicData.dictionary.ContainsKey(id))
				{
					retString = masterData.masterMusicData.dictionary[id].GetMusicName();
				}
				break;
			case MessageType.LIVE_DIFFICULTY:
				if (masterData.masterLiveDetail.dictionary.ContainsKey(id))
				{
					int difficultyID = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[id].difficultyType;
					// A difficulty outside the checked range shows the numeric difficulty instead
					// of a static text.
					if (difficultyID >= 0 && difficultyID < LiveDefine.INT_TO_LIVE_DEFFICULTY.Length)
						retString =  SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LiveDefine.STATIC_STR_LIVE_DIFFICULTY[difficultyID]);
					else
						retString = difficultyID.ToString();
				}
				break;
			case MessageType.LIVE_ACHIEVEMENT_TYPE:
				// Only score, combo and clear-count achievements have text; any other ID yields an
				// empty string.
				switch ( (LiveDefine.eAchievementType)id)
				{
				case LiveDefine.eAchievementType.Score:
					retString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0046);
					break;
				case LiveDefine.eAchievementType.Combo:
					retString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0047);
					break;
				case LiveDefine.eAchievementType.ClearNumber:
					retString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0048);
					break;
				}
				break;
			case MessageType.LIVE_ACHIEVEMENT_RANK:
				retString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LiveDefine.STATIC_STR_LIVE_ACHIEVEMENT[id]);
				break;
			case MessageType.LOGIN_BONUS:
				if (masterData.masterLoginBonus.Get(id) != null)
				{
					retString = masterData.masterLoginBonus.Get(id).name;
				}
				break;
			case MessageType.LOGIN_BONUS_DAY_NUM:
				// Day counts, gacha steps, lap numbers and ranking emblems are shown as the ID
				// itself, so type 6 with ID 7 yields "7".
				retString = id.ToString();
				break;
			case MessageType.PRODUCER_RANK:
				// An ID of 100 is accepted even without a row in the rank dictionary, and its name
				// comes from GetUserRankName.
				if (masterData.masterUserRank.dictionary.ContainsKey(id) || id == 100)
				{
					retString = masterData.masterUserRank.GetUserRankName(id);
				}
				break;
			case MessageType.GACHA_NAME:
				if (masterData.masterGachaData.Get(id) != null)
				{
					retString = masterData.masterGachaData.Get(id).name;
				}
				break;
			case MessageType.GACHA_STEP_NUM:
				retString = id.ToString();
				break;
			case MessageType.STORY_TYPE:
				// The enum member's name is used as the text; an ID with no matching member
				// becomes its number as a string.
				retString = ((StoryDefine.DETAIL_TYPE)id).ToString();
				break;
			case MessageType.STORY_CATEGORY:
				if (masterData.masterStoryCategory.Get(id) != null)
				{
					retString = masterData.masterStoryCategory.Get(id).title;
				}
				break;
			case MessageType.STORY_TITLE:
				if (masterData.masterStoryDetail.Get(id) != null)
				{
					retString = masterData.masterStoryDetail.Get(id).title;
				}
				break;
			case MessageType.STORY_SUBTITLE:
				if (masterData.masterStoryDetail.Get(id) != null)
				{
					retString = masterData.masterStoryDetail.Get(id).subTitle;
				}
				break;
			case MessageType.PANELMISSION_TITLE:
				// Like the other lookups, a missing entry leaves the text empty.
				if (masterData.masterPanelMissionDetail.Get(id) != null)
				{
					retString = SingletonMonoBehaviour<MasterDataManager>.instance.masterPanelMissionDetail.Get(id).discription;
				}
				break;
			case MessageType.PANELMISSION_LAP_NUM:
			case MessageType.PANELMISSION_COMP_LAP_NUM:
				retString = id.ToString();
				break;
			case MessageType.PRP_CONDITION:
				if (masterData.masterPrpReward.dictionary.ContainsKey(id))
				{
					retString = masterData.masterPrpReward.dictionary[id].condition.ToString();
				}
				break;
			case MessageType.EVENT_NAME:
				if (masterData.masterEventData.Get(id) != null)
				{
					retString = masterData.masterEventData.Get(id).name;
				}
				break;
			case MessageType.DAILY_MISSION_NAME:
				if (masterData.masterDailyMission.MaybeListWithDailyMissionId(id) != null)
				{
					// Only the first entry of the daily mission list supplies the description, and
					// the weekly case below does the same.
					retString = masterData.masterDailyMission.GetListWithDailyMissionId(id)[0].discription;
				}
				break;
			case MessageType.WEEKLY_MISSION_NAME:
				if (masterData.masterWeeklyMission.MaybeListWithWeeklyMissionId(id) != null)
				{
					retString = masterData.masterWeeklyMission.GetListWithWeeklyMissionId(id)[0].discription;
				}
				break;
			case MessageType.NORMAL_MISSION_NAME:
				if (masterData.masterNormalMission.MaybeListWithNormalMissionId(id) != null)
				{
					retString = masterData.masterNormalMission.GetWithNormalMissionId(id).discription;
				}
				break;
			case MessageType.LIMITED_MISSION_NAME:
				if (masterData.masterLimitedMission.MaybeListWithLimitedMissionId(id) != null)
				{
					retString = masterData.masterLimitedMission.GetWithLimitedMissionId(id).discription;
				}
				break;
			case MessageType.ITEM:
				if (masterData.masterItemData.Get(id) != null)
				{
					retString = masterData.masterItemData.Get(id).name;
				}
				break;
			case MessageType.RANKING_EMBLEM:
				retString = id.ToString();
				break;
			case MessageType.CHARACTER_NAME:
				if (masterData.masterCharaData.Get(id) != null)
				{
					retString = masterData.masterCharaData.Get(id).name;
				}
				break;
			default:
				// For example, type 17 with ID 5 has no case and returns "5".
				retString = id.ToString();
				break;
			}
			return retString;
		}
	}
}
