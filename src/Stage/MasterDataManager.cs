/*
 * Loads the master data tables and exposes each one as a read-only property on a scene singleton.
 * SetupMasterData downloads the master assets and then runs LoadMasterDataCoroutine, which passes
 * each known group name to SetupMasterGroup. SetupMasterGroup fills a group's properties from one
 * of three sources: a shared SQLite master.mdb reached through a lazily opened DBProxy, per-group
 * .bdb byte assets holding CSV text, or CSV text assets. Database objects from the mdb route are
 * kept in _databases so UnloadDatabases and ForceResetDatabases can release them together with the
 * proxy. Static UI strings come from StaticText tables chosen by region, and any load failure ends
 * in an error popup that resets the game.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Stage
{
	/// <summary>
	/// マスタデータ管理クラス.
	/// </summary>
	public class MasterDataManager : SingletonMonoBehaviour<MasterDataManager>
	{
		#region // field
		/// <summary>
		/// Resource paths of the 148 CSV tables, one per table property below, in the form
		/// Master/&lt;group&gt;/&lt;table&gt;. The same string is passed to ParseCsvFromBdb and to
		/// ParseCsvFromTextAsset, so renaming a constant changes the lookup on both the .bdb route
		/// and the text-asset route. On the master.mdb route these constants are not read at all;
		/// the tables come from the group's database object instead.
		/// </summary>
		private const string CSVPATH_CARD_AVAILABLE_TIME_TYPE = "Master/card/available_time_type";
		private const string CSVPATH_CARD_CARD_COMMENTS = "Master/card/card_comments";
		private const string CSVPATH_CARD_CARD_DATA = "Master/card/card_data";
		private const string CSVPATH_CARD_CARD_EVOLVE_ITEM = "Master/card/card_evolve_item";
		private const string CSVPATH_CARD_CARD_IMAGE_POSITION = "Master/card/card_image_position";
		private const string CSVPATH_CARD_CARD_LEVEL = "Master/card/card_level";
		private const string CSVPATH_CARD_CARD_LOCATION = "Master/card/card_location";
		private const string CSVPATH_CARD_CARD_RARITY = "Master/card/card_rarity";
		private const string CSVPATH_CARD_LEADER_SKILL_DATA = "Master/card/leader_skill_data";
		private const string CSVPATH_CARD_SPECIAL_SKILL_DATA = "Master/card/special_skill_data";
		private const string CSVPATH_CARD_PROBABILITY_TYPE = "Master/card/probability_type";
		private const string CSVPATH_CARD_SKILL_DATA = "Master/card/skill_data";
		private const string CSVPATH_CARD_SKILL_BOOST_TYPE = "Master/card/skill_boost_type";
		private const string CSVPATH_CARD_SKILL_LEVELUP = "Master/card/skill_levelup";
		private const string CSVPATH_CARD_SKILL_LEVELUP_ITEM = "Master/card/skill_levelup_item";
		private const string CSVPATH_CARD_STAR_LESSON_TYPE = "Master/card/star_lesson_type";
		private const string CSVPATH_CARD_STAR_RANK_EFFECT = "Master/card/star_rank_effect";
		private const string CSVPATH_CARD_CHARA_DATA = "Master/card/chara_data";
		private const string CSVPATH_CARD_CHARA_FACE_POSITION = "Master/card/chara_face_position";
		private const string CSVPATH_CARD_CARD_GALLERY_MOTION = "Master/card/card_gallery_motion";
		private const string CSVPATH_CARD_POTENTIAL_CONDITION_FAN = "Master/card/potential_condition_fan";
		private const string CSVPATH_CARD_POTENTIAL_GROWTH_CONDITION = "Master/card/potential_growth_condition";
		private const string CSVPATH_CARD_POTENTIAL_VALUE_VO = "Master/card/potential_value_vo";
		private const string CSVPATH_CARD_POTENTIAL_VALUE_DA = "Master/card/potential_value_da";
		private const string CSVPATH_CARD_POTENTIAL_VALUE_VI = "Master/card/potential_value_vi";
		private const string CSVPATH_CARD_POTENTIAL_VALUE_LI = "Master/card/potential_value_li";
		private const string CSVPATH_CARD_DRESS_DATA = "Master/card/dress_data";
		private const string CSVPATH_CARD_CARD_STORAGE_DATA = "Master/card/card_storage_data";
		private const string CSVPATH_CARD_DRESS_TARGET = "Master/card/dress_target";
		private const string CSVPATH_STORY_MEMORIAL_STORY_OPEN = "Master/story/memorial_story_open";
		private const string CSVPATH_STORY_STORY_CATEGORY = "Master/story/story_category";
		private const string CSVPATH_STORY_STORY_DETAIL = "Master/story/story_detail";
		private const string CSVPATH_STORY_ONETIME_STORY = "Master/story/onetime_story";
		private const string CSVPATH_STORY_STORY_EXCHANGE_DATA = "Master/story/story_exchange_data";
		private const string CSVPATH_USER_USER_LEVEL = "Master/user/user_level";
		private const string CSVPATH_USER_USER_RANK = "Master/user/user_rank";
		private const string CSVPATH_USER_MO_P_RANK_REWARD = "Master/user/mo_p_rank_reward";
		private const string CSVPATH_TIPS_TIPS = "Master/tips/tips";
		/// <summary>
		/// The first of the 16 paths loaded by the master_live case; cyalume_color feeds the
		/// property masterCyalumeColorData.
		/// </summary>
		private const string CSVPATH_LIVE_CYALUME_COLOR = "Master/live/cyalume_color";
		private const string CSVPATH_LIVE_LIVE_TUTORIAL = "Master/live/live_tutorial";
		private const string CSVPATH_LIVE_LIVE_ACHIEVEMENT_REWARD = "Master/live/live_achievement_reward";
		private const string CSVPATH_LIVE_LIVE_BG_REPLACE = "Master/live/live_bg_replace";
		private const string CSVPATH_LIVE_LIVE_DAILY_BONUS_DROP = "Master/live/live_daily_bonus_drop";
		private const string CSVPATH_LIVE_LIVE_DATA = "Master/live/live_data";
		private const string CSVPATH_LIVE_LIVE_DETAIL = "Master/live/live_detail";
		private const string CSVPATH_LIVE_LIVE_SEASON_DATA = "Master/live/live_season_data";
		private const string CSVPATH_LIVE_MUSIC_DATA = "Master/live/music_data";
		private const string CSVPATH_LIVE_MUSIC_INFO = "Master/live/music_info";
		private const string CSVPATH_LIVE_MUSIC_VOCALIST = "Master/live/music_vocalist";
		private const string CSVPATH_LIVE_LIVE_NOTES_NUMBER = "Master/live/live_notes_number";
		private const string CSVPATH_LIVE_MASTER_PLUS_TERM = "Master/live/master_plus_term";
		/// <summary>
		/// The three master_plus_group tables each have their own constant, property and class
		/// (Group1 to Group3); they are loaded independently and none is derived from another.
		/// </summary>
		private const string CSVPATH_LIVE_MASTER_PLUS_GROUP_1 = "Master/live/master_plus_group_1";
		private const string CSVPATH_LIVE_MASTER_PLUS_GROUP_2 = "Master/live/master_plus_group_2";
		private const string CSVPATH_LIVE_MASTER_PLUS_GROUP_3 = "Master/live/master_plus_group_3";
		/// <summary>
		/// Room paths sit under Master/room and are loaded by the master_room case, not by
		/// master_live, although their properties appear under the Live heading further down.
		/// </summary>
		private const string CSVPATH_ROOM_ROOM_EFFECT = "Master/room/room_effect";
		private const string CSVPATH_ROOM_ROOM_ITEM = "Master/room/room_item";
		private const string CSVPATH_ROOM_ROOM_ITEM_ANIME = "Master/room/room_item_anime";
		private const string CSVPATH_ROOM_ROOM_ITEM_ANNOUNCEMENT = "Master/room/room_item_announcement";
		private const string CSVPATH_ROOM_ROOM_ITEM_COLLISION = "Master/room/room_item_collision";
		private const string CSVPATH_ROOM_ROOM_ITEM_DETAIL = "Master/room/room_item_detail";
		private const string CSVPATH_ROOM_ROOM_ITEM_EXTENSION = "Master/room/room_item_extension";
		private const string CSVPATH_ROOM_ROOM_ITEM_GIFT = "Master/room/room_item_gift";
		private const string CSVPATH_ROOM_ROOM_ITEM_OFFSET = "Master/room/room_item_offset";
		private const string CSVPATH_ROOM_ROOM_IDOL_PRESENT = "Master/room/room_idol_present";
		private const string CSVPATH_ROOM_ROOM_GUEST_CHARACTER = "Master/room/room_guest_character";
		private const string CSVPATH_ROOM_ROOM_BGM = "Master/room/room_bgm";
		private const string CSVPATH_ROOM_ROOM_IDOL_EXTENSION = "Master/room/room_idol_extension";
		private const string CSVPATH_GACHA_GACHA_AVAILABLE = "Master/gacha/gacha_available";
		private const string CSVPATH_GACHA_GACHA_DATA = "Master/gacha/gacha_data";
		private const string CSVPATH_GACHA_GACHA_RATE = "Master/gacha/gacha_rate";
		private const string CSVPATH_GACHA_PREMIUM_SC_LIST = "Master/gacha/premium_sc_list";
		private const string CSVPATH_GACHA_PREMIUM_SC_DETAIL = "Master/gacha/premium_sc_detail";
		private const string CSVPATH_GACHA_GACHA_SP_EFFECT = "Master/gacha/gacha_sp_effect";
		/// <summary>
		/// The text group's only table. Its rows end up in masterString, so the property name does
		/// not follow the file name here.
		/// </summary>
		private const string CSVPATH_TEXT_TEXT_DATA = "Master/text/text_data";
		/// <summary>
		/// gift_message is the message group's only table and is exposed as masterPresentMessage.
		/// </summary>
		private const string CSVPATH_MESSAGE_GIFT_MESSAGE = "Master/message/gift_message";
		/// <summary>
		/// login_bonus_data feeds masterLoginBonus and total_login_bonus feeds
		/// masterLoginBonusTotal; the property names do not mirror the file names.
		/// </summary>
		private const string CSVPATH_LOGIN_LOGIN_BONUS_DATA = "Master/login/login_bonus_data";
		private const string CSVPATH_LOGIN_LOGIN_BONUS_DETAIL = "Master/login/login_bonus_detail";
		private const string CSVPATH_LOGIN_TOTAL_LOGIN_BONUS = "Master/login/total_login_bonus";
		private const string CSVPATH_LOGIN_SP_LOGIN_BONUS_DETAIL = "Master/login/sp_login_bonus_detail";
		private const string CSVPATH_ITEM_ITEM_DATA = "Master/item/item_data";
		private const string CSVPATH_ITEM_ITEM_GIVE_PRESENT = "Master/item/item_give_present";
		/// <summary>
		/// campaign_bonus feeds masterCampaign and sp_campaign_data feeds masterSpCampaign.
		/// </summary>
		private const string CSVPATH_CAMPAIGN_CAMPAIGN_BONUS = "Master/campaign/campaign_bonus";
		private const string CSVPATH_CAMPAIGN_SP_CAMPAIGN_DATA = "Master/campaign/sp_campaign_data";
		private const string CSVPATH_CAMPAIGN_SP_CAMPAIGN_REWARD = "Master/campaign/sp_campaign_reward";
		private const string CSVPATH_SHOP_SHOP = "Master/shop/shop";
		private const string CSVPATH_SHOP_JEWEL_SHOP = "Master/shop/jewel_shop";
		private const string CSVPATH_PRP_PRP_REWARD = "Master/prp/prp_reward";
		private const string CSVPATH_MYPAGE_BANNER = "Master/mypage/banner";
		private const string CSVPATH_QUALITY_QUALITY_ANDROID = "Master/quality/quality_android";
		private const string CSVPATH_HELP_INDIVIDUAL_TUTORIAL = "Master/help/individual_tutorial";
		private const string CSVPATH_EVENT_EVENT_ACCESS_REWARD = "Master/event/event_access_reward";
		private const string CSVPATH_EVENT_EVENT_AVAILABLE = "Master/event/event_available";
		private const string CSVPATH_EVENT_EVENT_DATA = "Master/event/event_data";
		private const string CSVPATH_EVENT_EVENT_BETA_DATA = "Master/event/event_beta_data";
		/// <summary>
		/// exchange_data under Master/event feeds masterEventExchangeData. The story group's
		/// story_exchange_data and the exchange group's exchange_shop_item are separate tables with
		/// separate properties.
		/// </summary>
		private const string CSVPATH_EVENT_EXCHANGE_DATA = "Master/event/exchange_data";
		/// <summary>
		/// leader_boost_rate belongs to the event group (masterLeaderBoostRate); the party group
		/// has a separate leader_skill_boost_rate (masterLeaderSkillBoostRate).
		/// </summary>
		private const string CSVPATH_EVENT_LEADER_BOOST_RATE = "Master/event/leader_boost_rate";
		private const string CSVPATH_EVENT_EVENT_LOGIN_DETAIL = "Master/event/event_login_detail";
		private const string CSVPATH_CARAVAN_CARAVAN_DATA = "Master/caravan/caravan_data";
		private const string CSVPATH_CARAVAN_CARAVAN_MAIN_IDOL = "Master/caravan/caravan_main_idol";
		private const string CSVPATH_MISSION_DAILY_MISSION = "Master/mission/daily_mission";
		private const string CSVPATH_MISSION_WEEKLY_MISSION = "Master/mission/weekly_mission";
		private const string CSVPATH_MISSION_NORMAL_MISSION = "Master/mission/normal_mission";
		private const string CSVPATH_MISSION_LIMITED_MISSION = "Master/mission/limited_mission";
		private const string CSVPATH_PANELMISSION_PANEL_MISSION_COMP_REWARD = "Master/panelmission/panel_mission_comp_reward";
		private const string CSVPATH_PANELMISSION_PANEL_MISSION_DETAIL = "Master/panelmission/panel_mission_detail";
		private const string CSVPATH_ATAPON_ATAPON_BET_RATE = "Master/atapon/atapon_bet_rate";
		private const string CSVPATH_ATAPON_ATAPON_DETAIL = "Master/atapon/atapon_detail";
		private const string CSVPATH_ATAPON_ATAPON_POINT_RANK_DISP = "Master/atapon/atapon_point_rank_disp";
		private const string CSVPATH_ATAPON_ATAPON_SCORE_RANK_DISP = "Master/atapon/atapon_score_rank_disp";
		private const string CSVPATH_ATAPON_ATAPON_POINT_RANK_REWARD = "Master/atapon/atapon_point_rank_reward";
		private const string CSVPATH_ATAPON_ATAPON_POINT_REWARD = "Master/atapon/atapon_point_reward";
		private const string CSVPATH_ATAPON_ATAPON_SCORE_RANK_REWARD = "Master/atapon/atapon_score_rank_reward";
		private const string CSVPATH_ATAPON_ATAPON_STORY_DETAIL = "Master/atapon/atapon_story_detail";
		private const string CSVPATH_MEDLEY_MEDLEY_DATA = "Master/medley/medley_data";
		private const string CSVPATH_MEDLEY_MEDLEY_POINT_RANK_DISP = "Master/medley/medley_point_rank_disp";
		private const string CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_DISP = "Master/medley/medley_score_rank_disp";
		private const string CSVPATH_MEDLEY_MEDLEY_POINT_RANK_REWARD = "Master/medley/medley_point_rank_reward";
		private const string CSVPATH_MEDLEY_MEDLEY_POINT_REWARD = "Master/medley/medley_point_reward";
		private const string CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_REWARD = "Master/medley/medley_score_rank_reward";
		private const string CSVPATH_MEDLEY_MEDLEY_SCORE_RATE = "Master/medley/medley_score_rate";
		private const string CSVPATH_MEDLEY_MEDLEY_STORY_DETAIL = "Master/medley/medley_story_detail";
		private const string CSVPATH_MEDLEY_MEDLEY_VIBRATION_CHANGE = "Master/medley/medley_vibration_change";
		private const string CSVPATH_MEDLEY_MEDLEY_VIBRATION_RANK = "Master/medley/medley_vibration_rank";
		private const string CSVPATH_PARTY_PARTY_DATA = "Master/party/party_data";
		private const string CSVPATH_PARTY_PARTY_DETAIL = "Master/party/party_detail";
		private const string CSVPATH_PARTY_PARTY_MAIN_IDOL = "Master/party/party_main_idol";
		private const string CSVPATH_PARTY_PARTY_POINT_REWARD = "Master/party/party_point_reward";
		private const string CSVPATH_PARTY_LEADER_SKILL_BOOST_RATE = "Master/party/leader_skill_boost_rate";
		private const string CSVPATH_STAMP_STAMP_DATA = "Master/stamp/stamp_data";
		private const string CSVPATH_EMBLEM_EMBLEM = "Master/emblem/emblem";
		private const string CSVPATH_TOUR_TOUR_DATA = "Master/tour/tour_data";
		private const string CSVPATH_TOUR_TOUR_POINT_REWARD = "Master/tour/tour_point_reward";
		private const string CSVPATH_TOUR_TOUR_AUDIENCE_REWARD = "Master/tour/tour_audience_reward";
		private const string CSVPATH_TOUR_TOUR_LIVE_CORRECTION = "Master/tour/tour_live_correction";
		private const string CSVPATH_TOUR_TOUR_STORY_DETAIL = "Master/tour/tour_story_detail";
		private const string CSVPATH_TOUR_TOUR_AREA = "Master/tour/tour_area";
		private const string CSVPATH_TOUR_TOUR_LIVE_DETAIL = "Master/tour/tour_live_detail";
		private const string CSVPATH_TOUR_TOUR_TREND_LIVE = "Master/tour/tour_trend_live";
		private const string CSVPATH_TOUR_TOUR_LIVE_EXCLUDE = "Master/tour/tour_live_exclude";
		private const string CSVPATH_TOUR_TOUR_SCORE_RANK_DISP = "Master/tour/tour_score_rank_disp";
		private const string CSVPATH_TOUR_TOUR_SCORE_RANK_REWARD = "Master/tour/tour_score_rank_reward";
		private const string CSVPATH_TOUR_TOUR_LIVE_ITEM = "Master/tour/tour_live_item";
		private const string CSVPATH_NAMECARD_NAMECARD_BG = "Master/namecard/namecard_bg";
		private const string CSVPATH_TITLE_TITLE_PATTERN = "Master/title/title_pattern";
		private const string CSVPATH_ANNOUNCE_ANNOUNCE_DATA = "Master/announce/announce_data";
		private const string CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DATA = "Master/announce/announce_anim_data";
		private const string CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DETAIL_DATA = "Master/announce/announce_anim_detail_data";
		private const string CSVPATH_EXCHANGE_EXCHANGE_SHOP_ITEM = "Master/exchange/exchange_shop_item";

		#region // master database
		/// <summary>
		/// Database objects created on the master.mdb route, keyed by group name such as
		/// "master_card". Only that route adds entries; tables parsed from CSV are never registered
		/// here, so UnloadDatabases touches only mdb-backed tables. Dictionary.Add throws on a
		/// repeated key, so each group can go through the mdb route once until ForceResetDatabases
		/// clears the map.
		/// </summary>
		private Dictionary<string,AbstractMasterDatabase>	_databases;
		/// <summary>
		/// A single SQLite connection shared by every group's Database object. It stays null until
		/// SetupMasterGroup finds a master.mdb asset handle, and while it is null every group falls
		/// back to CSV parsing.
		/// </summary>
		private Sqlite3Plugin.DBProxy						_masterDbProxy;

		// Card
		public MasterAvailableTimeType			masterAvailableTimeType				{ get; private set; }
		/// <summary>
		/// Card group: 29 tables, filled only by the master_card case of SetupMasterGroup. Every
		/// table property here and below has a private setter, so other code can read a table but
		/// only SetupMasterGroup replaces it. Until the case for its group has run, a property
		/// holds its default value.
		/// </summary>
		public MasterCardComments				masterCardComments					{ get; private set; }
		public MasterCardData					masterCardData						{ get; private set; }
		public MasterCardEvolveItem				masterCardEvolveItem				{ get; private set; }
		public MasterCardImagePosition			masterCardImagePosition				{ get; private set; }
		public MasterCardLevel					masterCardLevel						{ get; private set; }
		public MasterCardLocation				masterCardLocation					{ get; private set; }
		public MasterCardRarity					masterCardRarity					{ get; private set; }
		public MasterLeaderSkillData			masterLeaderSkillData				{ get; private set; }
		public MasterSpecialSkillData			masterSpecialSkillData				{ get; private set; }
		public MasterProbabilityType			masterProbabilityType				{ get; private set; }
		public MasterSkillData					masterSkillData						{ get; private set; }
		public MasterSkillBoostType				masterSkillBoostType				{ get; private set; }
		public MasterSkillLevelup				masterSkillLevelup					{ get; private set; }
		public MasterSkillLevelupItem			masterSkillLevelupItem				{ get; private set; }
		public MasterStarLessonType				masterStarLessonType				{ get; private set; }
		public MasterStarRankEffect				masterStarRankEffect				{ get; private set; }
		public MasterCharaData					masterCharaData						{ get; private set; }
		public MasterCharaFacePosition			masterCharaFacePosition				{ get; private set; }
		public MasterCardGalleryMotion			masterCardGalleryMotion				{ get; private set; }
		public MasterPotentialConditionFan		masterPotentialConditionFan			{ get; private set; }
		public MasterPotentialGrowthCondition	masterPotentialGrowthCondition		{ get; private set; }
		public MasterPotentialValueVo			masterPotentialValueVo				{ get; private set; }
		public MasterPotentialValueDa			masterPotentialValueDa				{ get; private set; }
		public MasterPotentialValueVi			masterPotentialValueVi				{ get; private set; }
		public MasterPotentialValueLi			masterPotentialValueLi				{ get; private set; }
		public MasterDressData					masterDressData						{ get; private set; }
		public MasterCardStorageData			masterCardStorageData				{ get; private set; }
		public MasterDressTarget				masterDressTarget					{ get; private set; }
		// Story
		public MasterMemorialStoryOpen			masterMemorialStoryOpen				{ get; private set; }
		/// <summary>
		/// Story group: five tables from the master_story case.
		/// </summary>
		public MasterStoryCategory				masterStoryCategory					{ get; private set; }
		public MasterStoryDetail				masterStoryDetail					{ get; private set; }
		public MasterOnetimeStory				masterOnetimeStory					{ get; private set; }
		public MasterStoryExchangeData			masterStoryExchangeData				{ get; private set; }
		// User
		public MasterUserLevel					masterUserLevel						{ get; private set; }
		/// <summary>
		/// User group: three tables; masterMoPRankReward is read from mo_p_rank_reward.
		/// </summary>
		public MasterUserRank					masterUserRank						{ get; private set; }
		public MasterMoPRankReward				masterMoPRankReward					{ get; private set; }
		// Tips
		public MasterTips						masterTips							{ get; private set; }
		// Live
		public MasterCyalumeColorData			masterCyalumeColorData				{ get; private set; }
		/// <summary>
		/// The Live heading covers the 16 tables from master_live (masterCyalumeColorData through
		/// masterMasterPlusGroup3) and then, from masterRoomEffect on, the 13 tables filled by the
		/// master_room case.
		/// </summary>
		public MasterLiveTutorial				masterLiveTutorial					{ get; private set; }
		public MasterLiveAchievementReward		masterLiveAchievementReward			{ get; private set; }
		public MasterLiveBgReplace				masterLiveBgReplace					{ get; private set; }
		public MasterLiveDailyBonusDrop			masterLiveDailyBonusDrop			{ get; private set; }
		public MasterLiveData					masterLiveData						{ get; private set; }
		public MasterLiveDetail					masterLiveDetail					{ get; private set; }
		public MasterLiveSeasonData				masterLiveSeasonData				{ get; private set; }
		public MasterMusicData					masterMusicData						{ get; private set; }
		public MasterMusicInfo					masterMusicInfo						{ get; private set; }
		public MasterMusicVocalist				masterMusicVocalist					{ get; private set; }
		public MasterLiveNotesNumber			masterLiveNotesNumber				{ get; private set; }
		public MasterMasterPlusTerm				masterMasterPlusTerm				{ get; private set; }
		public MasterMasterPlusGroup1			masterMasterPlusGroup1				{ get; private set; }
		public MasterMasterPlusGroup2			masterMasterPlusGroup2				{ get; private set; }
		public MasterMasterPlusGroup3			masterMasterPlusGroup3				{ get; private set; }
		public MasterRoomEffect					masterRoomEffect					{ get; private set; }
		public MasterRoomItem					masterRoomItem						{ get; private set; }
		public MasterRoomItemAnime				masterRoomItemAnime					{ get; private set; }
		public MasterRoomItemAnnouncement		masterRoomItemAnnouncement			{ get; private set; }
		public MasterRoomItemCollision			masterRoomItemCollision				{ get; private set; }
		public MasterRoomItemDetail				masterRoomItemDetail				{ get; private set; }
		public MasterRoomItemExtension			masterRoomItemExtension				{ get; private set; }
		public MasterRoomItemGift				masterRoomItemGift					{ get; private set; }
		public MasterRoomItemOffset				masterRoomItemOffset				{ get; private set; }
		public MasterRoomIdolPresent			masterRoomIdolPresent				{ get; private set; }
		public MasterRoomGuestCharacter			masterRoomGuestCharacter			{ get; private set; }
		public MasterRoomBgm					masterRoomBgm						{ get; private set; }
		public MasterRoomIdolExtension			masterRoomIdolExtension				{ get; private set; }
		// Gacha
		public MasterGachaAvailable				masterGachaAvailable				{ get; private set; }
		/// <summary>
		/// Gacha group: six tables, all set together by the master_gacha case.
		/// </summary>
		public MasterGachaData					masterGachaData						{ get; private set; }
		public MasterGachaRate					masterGachaRate						{ get; private set; }
		public MasterPremiumScList				masterPremiumScList					{ get; private set; }
		public MasterPremiumScDetail			masterPremiumScDetail				{ get; private set; }
		public MasterGachaSpEffect				masterGachaSpEffect					{ get; private set; }
		// Text
		public MasterString 					masterString						{ get; private set; }
		// Message
		public MasterPresentMessage				masterPresentMessage				{ get; private set; }
		// Login
		public MasterLoginBonus					masterLoginBonus					{ get; private set; }
		/// <summary>
		/// Login group: four tables; the two bonus detail tables and the total table are separate
		/// files.
		/// </summary>
		public MasterLoginBonusDetail			masterLoginBonusDetail				{ get; private set; }
		public MasterLoginBonusTotal			masterLoginBonusTotal				{ get; private set; }
		public MasterLoginBonusSpDetail			masterLoginBonusSpDetail			{ get; private set; }
		// Item
		public MasterItemData					masterItemData						{ get; private set; }
		/// <summary>
		/// Item group: two tables from master_item.
		/// </summary>
		public MasterItemGivePresent			masterItemGivePresent				{ get; private set; }
		// Campaign
		public MasterCampaign					masterCampaign						{ get; private set; }
		/// <summary>
		/// Campaign group: three tables from master_campaign.
		/// </summary>
		public MasterSpCampaign					masterSpCampaign					{ get; private set; }
		public MasterSpCampaignReward			masterSpCampaignReward				{ get; private set; }
		// Shop
		public MasterShop						masterShop							{ get; private set; }
		/// <summary>
		/// Shop group: two tables, masterShop and masterJewelShop, from separate files.
		/// </summary>
		public MasterJewelShop					masterJewelShop						{ get; private set; }
		// Prp
		public MasterPrpReward					masterPrpReward						{ get; private set; }
		// Mypage
		public MasterBanner						masterBanner						{ get; private set; }
		// Quality
		public MasterQualityAndroid				masterQualityAndroid				{ get; private set; }
		// Help
		public MasterIndividualTutorial			masterIndividualTutorial			{ get; private set; }
		// Event
		public MasterEventAccessReward			masterEventAccessReward				{ get; private set; }
		/// <summary>
		/// Event group: seven tables, including masterLeaderBoostRate, which is separate from
		/// masterLeaderSkillBoostRate in the party group.
		/// </summary>
		public MasterEventAvailable				masterEventAvailable				{ get; private set; }
		public MasterEventData					masterEventData						{ get; private set; }
		public MasterEventBetaData				masterEventBetaData					{ get; private set; }
		public MasterEventExchangeData			masterEventExchangeData				{ get; private set; }
		public MasterLeaderBoostRate			masterLeaderBoostRate				{ get; private set; }
		public MasterEventLoginDetail			masterEventLoginDetail				{ get; private set; }
		// Caravan
		public MasterCaravanData				masterCaravanData					{ get; private set; }
		/// <summary>
		/// Caravan group: two tables from master_caravan.
		/// </summary>
		public MasterCaravanMainIdol			masterCaravanMainIdol				{ get; private set; }
		// Mission
		public MasterDailyMission				masterDailyMission					{ get; private set; }
		/// <summary>
		/// Mission group: daily, weekly, normal and limited missions each have their own table.
		/// </summary>
		public MasterWeeklyMission				masterWeeklyMission					{ get; private set; }
		public MasterNormalMission				masterNormalMission					{ get; private set; }
		public MasterLimitedMission				masterLimitedMission				{ get; private set; }
		// Panelmission
		public MasterPanelMissionCompReward		masterPanelMissionCompReward		{ get; private set; }
		/// <summary>
		/// Panelmission group: two tables, the completion rewards and the details.
		/// </summary>
		public MasterPanelMissionDetail			masterPanelMissionDetail			{ get; private set; }
		// Atapon
		public MasterAtaponBetRate				masterAtaponBetRate					{ get; private set; }
		/// <summary>
		/// Atapon group: eight tables, split into display, reward, bet rate and story tables.
		/// </summary>
		public MasterAtaponDetail				masterAtaponDetail					{ get; private set; }
		public MasterAtaponPointRankDisp		masterAtaponPointRankDisp			{ get; private set; }
		public MasterAtaponScoreRankDisp		masterAtaponScoreRankDisp			{ get; private set; }
		public MasterAtaponPointRankReward		masterAtaponPointRankReward			{ get; private set; }
		public MasterAtaponPointReward			masterAtaponPointReward				{ get; private set; }
		public MasterAtaponScoreRankReward		masterAtaponScoreRankReward			{ get; private set; }
		public MasterAtaponStoryDetail			masterAtaponStoryDetail				{ get; private set; }
		// Medley
		public MasterMedleyData					masterMedleyData					{ get; private set; }
		/// <summary>
		/// Medley group: ten tables, the largest after card, live, room and tour.
		/// </summary>
		public MasterMedleyPointRankDisp		masterMedleyPointRankDisp			{ get; private set; }
		public MasterMedleyScoreRankDisp		masterMedleyScoreRankDisp			{ get; private set; }
		public MasterMedleyPointRankReward		masterMedleyPointRankReward			{ get; private set; }
		public MasterMedleyPointReward			masterMedleyPointReward				{ get; private set; }
		public MasterMedleyScoreRankReward		masterMedleyScoreRankReward			{ get; private set; }
		public MasterMedleyScoreRate			masterMedleyScoreRate				{ get; private set; }
		public MasterMedleyStoryDetail			masterMedleyStoryDetail				{ get; private set; }
		public MasterMedleyVibrationChange		masterMedleyVibrationChange			{ get; private set; }
		public MasterMedleyVibrationRank		masterMedleyVibrationRank			{ get; private set; }
		// Party
		public MasterPartyData					masterPartyData						{ get; private set; }
		/// <summary>
		/// Party group: five tables from master_party.
		/// </summary>
		public MasterPartyDetail				masterPartyDetail					{ get; private set; }
		public MasterPartyMainIdol				masterPartyMainIdol					{ get; private set; }
		public MasterPartyPointReward			masterPartyPointReward				{ get; private set; }
		public MasterLeaderSkillBoostRate		masterLeaderSkillBoostRate			{ get; private set; }
		// Stamp
		public MasterStampData					masterStampData						{ get; private set; }
		// Emblem
		public MasterEmblem						masterEmblem						{ get; private set; }
		// Tour
		public MasterTourData					masterTourData						{ get; private set; }
		/// <summary>
		/// Tour group: twelve tables, all set by the master_tour case.
		/// </summary>
		public MasterTourPointReward			masterTourPointReward				{ get; private set; }
		public MasterTourAudienceReward			masterTourAudienceReward			{ get; private set; }
		public MasterTourLiveCorrection			masterTourLiveCorrection			{ get; private set; }
		public MasterTourStoryDetail			masterTourStoryDetail				{ get; private set; }
		public MasterTourArea					masterTourArea						{ get; private set; }
		public MasterTourLiveDetail				masterTourLiveDetail				{ get; private set; }
		public MasterTourTrendLive				masterTourTrendLive					{ get; private set; }
		public MasterTourLiveExclude			masterTourLiveExclude				{ get; private set; }
		public MasterTourScoreRankDisp			masterTourScoreRankDisp				{ get; private set; }
		public MasterTourScoreRankReward		masterTourScoreRankReward			{ get; private set; }
		public MasterTourLiveItem				masterTourLiveItem					{ get; private set; }
		// Namecard
		public MasterNamecardBg					masterNamecardBg					{ get; private set; }
		// Title
		public MasterTitlePattern				masterTitlePattern					{ get; private set; }
		// Announce
		public MasterAnnounceData				masterAnnounceData					{ get; private set; }
		/// <summary>
		/// Announce group: three tables; the two animation tables sit beside masterAnnounceData.
		/// </summary>
		public MasterAnnounceAnimData			masterAnnounceAnimData				{ get; private set; }
		public MasterAnnounceAnimDetailData		masterAnnounceAnimDetailData		{ get; private set; }
		// Exchange
		public MasterExchangeShopItem			masterExchangeShopItem				{ get; private set; }
		#endregion
		#region // 静的テキストの管理
		/// <summary>
		/// Region string captured once in the constructor; Start passes it through SetRegionCode
		/// once loading may begin.
		/// </summary>
		private string			_regionCode;
		/// <summary>
		/// Selects which StaticText table GetStaticText reads. SetRegionCode sets JP for every
		/// region code, including "JP" itself; before Start reaches SetRegionCode the field holds
		/// the enum's default value.
		/// </summary>
		private StaticText.Region	_staticTextRegion;
		#endregion
		#endregion
		#region // method
		#region // インスタンス管理
		/// <summary>
		/// Runs when Unity creates the component, before Awake, so _databases exists for
		/// SetupMasterGroup and OnDestroy even on an instance that Awake removes straight away.
		/// </summary>
		public	MasterDataManager()
		{
			// The region is read once here; a later change of region is not seen by this instance.
			_regionCode						= Cute.Utility.GetRegionString();
			_databases						= new Dictionary<string,AbstractMasterDatabase>();
		}
		#endregion
		#region // releaseリソース
		/// <summary>
		/// Releases the mdb-backed tables and the SQLite connection when the manager goes away,
		/// leaving an empty map and no proxy, the same state as right after construction.
		/// </summary>
		private void OnDestroy()
		{
			ForceResetDatabases();
		}
		#endregion
		#region // mdbサポート系
		/// <summary>
		/// One .mdb name per group, in the same order as GetKnownMasterGroups; "master_card" pairs
		/// with "master_card.mdb". These names are separate from the single "master.mdb" asset that
		/// SetupMasterGroup and SetupMasterData look up, and neither of those methods reads this
		/// list.
		/// </summary>
		protected string[] GetDatabaseAssetList()
		{
			return new []{
				"master_card.mdb", "master_story.mdb", "master_user.mdb", "master_tips.mdb",
				"master_live.mdb", "master_room.mdb", "master_gacha.mdb", "master_text.mdb",
				"master_message.mdb", "master_login.mdb", "master_item.mdb", "master_campaign.mdb",
				"master_shop.mdb", "master_prp.mdb", "master_mypage.mdb", "master_quality.mdb",
				"master_help.mdb", "master_event.mdb", "master_caravan.mdb", "master_mission.mdb",
				"master_panelmission.mdb", "master_atapon.mdb", "master_medley.mdb", "master_party.mdb",
				"master_stamp.mdb", "master_emblem.mdb", "master_tour.mdb", "master_namecard.mdb",
				"master_title.mdb", "master_announce.mdb", "master_exchange.mdb"
			};
		}

		/// <summary>
		/// The 31 group names that SetupMasterGroup has a case for, in a new HashSet on each call.
		/// HashSet gives no ordering guarantee, so no group's setup may depend on another group
		/// having been loaded first. A name added here without a matching case makes
		/// SetupMasterGroup return false; LoadMasterDataCoroutine ignores that, so the group's
		/// properties would simply stay unset.
		/// </summary>
		protected HashSet<string> GetKnownMasterGroups()
		{
			return new HashSet<string>() {
				"master_card", "master_story", "master_user", "master_tips",
				"master_live", "master_room", "master_gacha", "master_text",
				"master_message", "master_login", "master_item", "master_campaign",
				"master_shop", "master_prp", "master_mypage", "master_quality",
				"master_help", "master_event", "master_caravan", "master_mission",
				"master_panelmission", "master_atapon", "master_medley", "master_party",
				"master_stamp", "master_emblem", "master_tour", "master_namecard",
				"master_title", "master_announce", "master_exchange"
			};
		}

		/// <summary>
		/// Chooses the asset that holds a group's CSVs when master.mdb is absent: the .bdb asset if
		/// the asset manager has a handle for it, otherwise the .unity3d bundle name. For
		/// "master_card" that gives "master_card.bdb" when the handle exists, else
		/// "master_card.unity3d". SetupMasterGroup only tests the suffix of the result; the name
		/// itself is not opened here.
		/// </summary>
		protected string GetMasterAssetFileName(string groupName)
		{
			string bdbName = groupName + ".bdb";
			if (Cute.Toolbox.AssetManager.GetAssetHandle(bdbName) != null) {
				return bdbName;
			}
			return groupName + ".unity3d";
		}

		/// <summary>
		/// Reads one CSV table out of a downloaded .bdb asset. The asset manager returns the raw
		/// bytes for csvName (a Master/... path, not the .bdb name), which are decoded as UTF-8 and
		/// split by ConvertCSV into an ArrayList of rows for the table constructor.
		/// </summary>
		protected ArrayList ParseCsvFromBdb(string csvName)
		{
			// A plain reference cast: an object that is not a byte[] throws InvalidCastException,
			// and a null result reaches GetString, which throws ArgumentNullException. Either
			// exception propagates up to LoadMasterDataCoroutine and ends in the reset popup.
			byte[] bytes        = (byte[])Cute.Toolbox.AssetManager.LoadObject(csvName, typeof(byte[]));
			// The bytes are decoded as UTF-8 only; invalid sequences become replacement characters
			// instead of raising an error.
			string text         = Encoding.UTF8.GetString(bytes);
			return Cute.Utility.ConvertCSV(text);
		}

		/// <summary>
		/// Reads one CSV table from a TextAsset loaded through ResourcesManager. It serves the
		/// .unity3d route and every group when asset bundles are off.
		/// </summary>
		protected ArrayList ParseCsvFromTextAsset(string csvName)
		{
			// The as-cast yields null for a missing asset or a non-TextAsset object, and ToString
			// on the next line then throws NullReferenceException, which LoadMasterDataCoroutine
			// catches.
			UnityEngine.TextAsset textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(csvName) as UnityEngine.TextAsset;
			string text = textAsset.ToString();
			// ConvertCSV gets only the text here, while GetCsvFromAssetBundle passes an extra
			// false, so a change to that call does not carry over to the master tables.
			return Cute.Utility.ConvertCSV(text);
		}

		/// <summary>
		/// Fills every property of one group and returns true, or returns false for a name with no
		/// case. Failures show up as exceptions, never as false. Calling it again for a group
		/// overwrites that group's properties with new objects; on the mdb route a second call also
		/// throws from Dictionary.Add unless ForceResetDatabases ran in between.
		/// </summary>
		protected bool SetupMasterGroup(string groupName)
		{
			bool bHandled = true;
			// The shared connection is opened on the first call for any group and reused by later
			// ones. The check is on null only, so a proxy closed by UnloadDatabases is not
			// reopened here; ForceResetDatabases sets it to null so that the next call opens a
			// fresh one.
			if (_masterDbProxy == null) {
				Cute.AssetHandle dbAssetHandle = Cute.Toolbox.AssetManager.GetAssetHandle("master.mdb");
				// Without a master.mdb handle the proxy stays null, which sends every group below
				// to the CSV routes.
				if (dbAssetHandle != null) {
					_masterDbProxy = new Sqlite3Plugin.DBProxy();
					// The database is opened from the path BuildLocalPath returns, so master.mdb
					// has to be fetched before the first group is set up; SetupMasterData
					// downloads it before running LoadMasterDataCoroutine.
					_masterDbProxy.Open(dbAssetHandle.BuildLocalPath());
				}
			}

			// Case labels must match the names in GetKnownMasterGroups exactly; a string switch
			// compares ordinally and is case-sensitive. Within a case, the mdb branch and both CSV
			// branches set the same list of properties.
			switch (groupName) {
			#region cardset
			// 29 tables. The mdb branch copies each table reference out of MasterCardDatabase,
			// while the CSV branches construct each table from the rows of one parsed file, so
			// every table class here takes the ArrayList of rows in its constructor.
			case "master_card":
				// IsUseAssetBundle is asked again in every case. When it is false, master.mdb is
				// not consulted for this group even if the proxy was opened above.
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						// The Database object is given the shared proxy rather than its own
						// connection, so closing the proxy affects every group built this way.
						MasterCardDatabase mdb			= new MasterCardDatabase(_masterDbProxy);
						masterAvailableTimeType			= mdb.masterAvailableTimeType;
						masterCardComments				= mdb.masterCardComments;
						masterCardData					= mdb.masterCardData;
						masterCardEvolveItem			= mdb.masterCardEvolveItem;
						masterCardImagePosition			= mdb.masterCardImagePosition;
						masterCardLevel					= mdb.masterCardLevel;
						masterCardLocation				= mdb.masterCardLocation;
						masterCardRarity				= mdb.masterCardRarity;
						masterLeaderSkillData			= mdb.masterLeaderSkillData;
						masterSpecialSkillData			= mdb.masterSpecialSkillData;
						masterProbabilityType			= mdb.masterProbabilityType;
						masterSkillData					= mdb.masterSkillData;
						masterSkillBoostType			= mdb.masterSkillBoostType;
						masterSkillLevelup				= mdb.masterSkillLevelup;
						masterSkillLevelupItem			= mdb.masterSkillLevelupItem;
						masterStarLessonType			= mdb.masterStarLessonType;
						masterStarRankEffect			= mdb.masterStarRankEffect;
						masterCharaData					= mdb.masterCharaData;
						masterCharaFacePosition			= mdb.masterCharaFacePosition;
						masterCardGalleryMotion			= mdb.masterCardGalleryMotion;
						masterPotentialConditionFan		= mdb.masterPotentialConditionFan;
						masterPotentialGrowthCondition	= mdb.masterPotentialGrowthCondition;
						masterPotentialValueVo			= mdb.masterPotentialValueVo;
						masterPotentialValueDa			= mdb.masterPotentialValueDa;
						masterPotentialValueVi			= mdb.masterPotentialValueVi;
						masterPotentialValueLi			= mdb.masterPotentialValueLi;
						masterDressData					= mdb.masterDressData;
						masterCardStorageData			= mdb.masterCardStorageData;
						masterDressTarget				= mdb.masterDressTarget;
						// Registering the object lets UnloadDatabases call Unload on it later. Add
						// throws ArgumentException if "master_card" is already present, for
						// example on a second setup without ForceResetDatabases.
						_databases.Add("master_card", mdb);
					} else {
						// Reached only with asset bundles on and no master.mdb. The .bdb test is
						// made per group, so groups can differ: master_card may read from
						// master_card.bdb while another group reads text assets.
						string bundleName = GetMasterAssetFileName("master_card");
						// Only the suffix of the chosen name decides the loader; every one of the
						// 29 tables in the group goes the same way.
						if (bundleName.EndsWith(".bdb")) {
							masterAvailableTimeType			= new MasterAvailableTimeType(ParseCsvFromBdb(CSVPATH_CARD_AVAILABLE_TIME_TYPE));
							masterCardComments				= new MasterCardComments(ParseCsvFromBdb(CSVPATH_CARD_CARD_COMMENTS));
							masterCardData					= new MasterCardData(ParseCsvFromBdb(CSVPATH_CARD_CARD_DATA));
							masterCardEvolveItem			= new MasterCardEvolveItem(ParseCsvFromBdb(CSVPATH_CARD_CARD_EVOLVE_ITEM));
							masterCardImagePosition			= new MasterCardImagePosition(ParseCsvFromBdb(CSVPATH_CARD_CARD_IMAGE_POSITION));
							masterCardLevel					= new MasterCardLevel(ParseCsvFromBdb(CSVPATH_CARD_CARD_LEVEL));
							masterCardLocation				= new MasterCardLocation(ParseCsvFromBdb(CSVPATH_CARD_CARD_LOCATION));
							masterCardRarity				= new MasterCardRarity(ParseCsvFromBdb(CSVPATH_CARD_CARD_RARITY));
							masterLeaderSkillData			= new MasterLeaderSkillData(ParseCsvFromBdb(CSVPATH_CARD_LEADER_SKILL_DATA));
							masterSpecialSkillData			= new MasterSpecialSkillData(ParseCsvFromBdb(CSVPATH_CARD_SPECIAL_SKILL_DATA));
							masterProbabilityType			= new MasterProbabilityType(ParseCsvFromBdb(CSVPATH_CARD_PROBABILITY_TYPE));
							masterSkillData					= new MasterSkillData(ParseCsvFromBdb(CSVPATH_CARD_SKILL_DATA));
							masterSkillBoostType			= new MasterSkillBoostType(ParseCsvFromBdb(CSVPATH_CARD_SKILL_BOOST_TYPE));
							masterSkillLevelup				= new MasterSkillLevelup(ParseCsvFromBdb(CSVPATH_CARD_SKILL_LEVELUP));
							masterSkillLevelupItem			= new MasterSkillLevelupItem(ParseCsvFromBdb(CSVPATH_CARD_SKILL_LEVELUP_ITEM));
							masterStarLessonType			= new MasterStarLessonType(ParseCsvFromBdb(CSVPATH_CARD_STAR_LESSON_TYPE));
							masterStarRankEffect			= new MasterStarRankEffect(ParseCsvFromBdb(CSVPATH_CARD_STAR_RANK_EFFECT));
							masterCharaData					= new MasterCharaData(ParseCsvFromBdb(CSVPATH_CARD_CHARA_DATA));
							masterCharaFacePosition			= new MasterCharaFacePosition(ParseCsvFromBdb(CSVPATH_CARD_CHARA_FACE_POSITION));
							masterCardGalleryMotion			= new MasterCardGalleryMotion(ParseCsvFromBdb(CSVPATH_CARD_CARD_GALLERY_MOTION));
							masterPotentialConditionFan		= new MasterPotentialConditionFan(ParseCsvFromBdb(CSVPATH_CARD_POTENTIAL_CONDITION_FAN));
							masterPotentialGrowthCondition	= new MasterPotentialGrowthCondition(ParseCsvFromBdb(CSVPATH_CARD_POTENTIAL_GROWTH_CONDITION));
							masterPotentialValueVo			= new MasterPotentialValueVo(ParseCsvFromBdb(CSVPATH_CARD_POTENTIAL_VALUE_VO));
							masterPotentialValueDa			= new MasterPotentialValueDa(ParseCsvFromBdb(CSVPATH_CARD_POTENTIAL_VALUE_DA));
							masterPotentialValueVi			= new MasterPotentialValueVi(ParseCsvFromBdb(CSVPATH_CARD_POTENTIAL_VALUE_VI));
							masterPotentialValueLi			= new MasterPotentialValueLi(ParseCsvFromBdb(CSVPATH_CARD_POTENTIAL_VALUE_LI));
							masterDressData					= new MasterDressData(ParseCsvFromBdb(CSVPATH_CARD_DRESS_DATA));
							masterCardStorageData			= new MasterCardStorageData(ParseCsvFromBdb(CSVPATH_CARD_CARD_STORAGE_DATA));
							masterDressTarget				= new MasterDressTarget(ParseCsvFromBdb(CSVPATH_CARD_DRESS_TARGET));
						} else {
							// No master_card.bdb handle: the same 29 paths are loaded as
							// TextAssets through ResourcesManager.
							masterAvailableTimeType			= new MasterAvailableTimeType(ParseCsvFromTextAsset(CSVPATH_CARD_AVAILABLE_TIME_TYPE));
							masterCardComments				= new MasterCardComments(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_COMMENTS));
							masterCardData					= new MasterCardData(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_DATA));
							masterCardEvolveItem			= new MasterCardEvolveItem(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_EVOLVE_ITEM));
							masterCardImagePosition			= new MasterCardImagePosition(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_IMAGE_POSITION));
							masterCardLevel					= new MasterCardLevel(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_LEVEL));
							masterCardLocation				= new MasterCardLocation(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_LOCATION));
							masterCardRarity				= new MasterCardRarity(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_RARITY));
							masterLeaderSkillData			= new MasterLeaderSkillData(ParseCsvFromTextAsset(CSVPATH_CARD_LEADER_SKILL_DATA));
							masterSpecialSkillData			= new MasterSpecialSkillData(ParseCsvFromTextAsset(CSVPATH_CARD_SPECIAL_SKILL_DATA));
							masterProbabilityType			= new MasterProbabilityType(ParseCsvFromTextAsset(CSVPATH_CARD_PROBABILITY_TYPE));
							masterSkillData					= new MasterSkillData(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_DATA));
							masterSkillBoostType			= new MasterSkillBoostType(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_BOOST_TYPE));
							masterSkillLevelup				= new MasterSkillLevelup(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_LEVELUP));
							masterSkillLevelupItem			= new MasterSkillLevelupItem(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_LEVELUP_ITEM));
							masterStarLessonType			= new MasterStarLessonType(ParseCsvFromTextAsset(CSVPATH_CARD_STAR_LESSON_TYPE));
							masterStarRankEffect			= new MasterStarRankEffect(ParseCsvFromTextAsset(CSVPATH_CARD_STAR_RANK_EFFECT));
							masterCharaData					= new MasterCharaData(ParseCsvFromTextAsset(CSVPATH_CARD_CHARA_DATA));
							masterCharaFacePosition			= new MasterCharaFacePosition(ParseCsvFromTextAsset(CSVPATH_CARD_CHARA_FACE_POSITION));
							masterCardGalleryMotion			= new MasterCardGalleryMotion(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_GALLERY_MOTION));
							masterPotentialConditionFan		= new MasterPotentialConditionFan(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_CONDITION_FAN));
							masterPotentialGrowthCondition	= new MasterPotentialGrowthCondition(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_GROWTH_CONDITION));
							masterPotentialValueVo			= new MasterPotentialValueVo(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_VO));
							masterPotentialValueDa			= new MasterPotentialValueDa(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_DA));
							masterPotentialValueVi			= new MasterPotentialValueVi(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_VI));
							masterPotentialValueLi			= new MasterPotentialValueLi(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_LI));
							masterDressData					= new MasterDressData(ParseCsvFromTextAsset(CSVPATH_CARD_DRESS_DATA));
							masterCardStorageData			= new MasterCardStorageData(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_STORAGE_DATA));
							masterDressTarget				= new MasterDressTarget(ParseCsvFromTextAsset(CSVPATH_CARD_DRESS_TARGET));
						}
					}
				} else {
					// Asset bundles off: text assets only, with no .bdb or master.mdb lookup for
					// this group.
					masterAvailableTimeType			= new MasterAvailableTimeType(ParseCsvFromTextAsset(CSVPATH_CARD_AVAILABLE_TIME_TYPE));
					masterCardComments				= new MasterCardComments(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_COMMENTS));
					masterCardData					= new MasterCardData(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_DATA));
					masterCardEvolveItem			= new MasterCardEvolveItem(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_EVOLVE_ITEM));
					masterCardImagePosition			= new MasterCardImagePosition(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_IMAGE_POSITION));
					masterCardLevel					= new MasterCardLevel(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_LEVEL));
					masterCardLocation				= new MasterCardLocation(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_LOCATION));
					masterCardRarity				= new MasterCardRarity(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_RARITY));
					masterLeaderSkillData			= new MasterLeaderSkillData(ParseCsvFromTextAsset(CSVPATH_CARD_LEADER_SKILL_DATA));
					masterSpecialSkillData			= new MasterSpecialSkillData(ParseCsvFromTextAsset(CSVPATH_CARD_SPECIAL_SKILL_DATA));
					masterProbabilityType			= new MasterProbabilityType(ParseCsvFromTextAsset(CSVPATH_CARD_PROBABILITY_TYPE));
					masterSkillData					= new MasterSkillData(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_DATA));
					masterSkillBoostType			= new MasterSkillBoostType(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_BOOST_TYPE));
					masterSkillLevelup				= new MasterSkillLevelup(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_LEVELUP));
					masterSkillLevelupItem			= new MasterSkillLevelupItem(ParseCsvFromTextAsset(CSVPATH_CARD_SKILL_LEVELUP_ITEM));
					masterStarLessonType			= new MasterStarLessonType(ParseCsvFromTextAsset(CSVPATH_CARD_STAR_LESSON_TYPE));
					masterStarRankEffect			= new MasterStarRankEffect(ParseCsvFromTextAsset(CSVPATH_CARD_STAR_RANK_EFFECT));
					masterCharaData					= new MasterCharaData(ParseCsvFromTextAsset(CSVPATH_CARD_CHARA_DATA));
					masterCharaFacePosition			= new MasterCharaFacePosition(ParseCsvFromTextAsset(CSVPATH_CARD_CHARA_FACE_POSITION));
					masterCardGalleryMotion			= new MasterCardGalleryMotion(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_GALLERY_MOTION));
					masterPotentialConditionFan		= new MasterPotentialConditionFan(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_CONDITION_FAN));
					masterPotentialGrowthCondition	= new MasterPotentialGrowthCondition(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_GROWTH_CONDITION));
					masterPotentialValueVo			= new MasterPotentialValueVo(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_VO));
					masterPotentialValueDa			= new MasterPotentialValueDa(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_DA));
					masterPotentialValueVi			= new MasterPotentialValueVi(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_VI));
					masterPotentialValueLi			= new MasterPotentialValueLi(ParseCsvFromTextAsset(CSVPATH_CARD_POTENTIAL_VALUE_LI));
					masterDressData					= new MasterDressData(ParseCsvFromTextAsset(CSVPATH_CARD_DRESS_DATA));
					masterCardStorageData			= new MasterCardStorageData(ParseCsvFromTextAsset(CSVPATH_CARD_CARD_STORAGE_DATA));
					masterDressTarget				= new MasterDressTarget(ParseCsvFromTextAsset(CSVPATH_CARD_DRESS_TARGET));
				}
				break;
			#endregion
			#region storyset
			// Five tables, from MasterStoryDatabase or from the Master/story CSVs.
			// masterStoryExchangeData belongs to this group, not to master_exchange.
			case "master_story":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterStoryDatabase mdb	= new MasterStoryDatabase(_masterDbProxy);
						masterMemorialStoryOpen	= mdb.masterMemorialStoryOpen;
						masterStoryCategory		= mdb.masterStoryCategory;
						masterStoryDetail		= mdb.masterStoryDetail;
						masterOnetimeStory		= mdb.masterOnetimeStory;
						masterStoryExchangeData	= mdb.masterStoryExchangeData;
						_databases.Add("master_story", mdb);
					} else {
						// GetMasterAssetFileName("master_story") gives "master_story.bdb" when
						// that asset exists, and then all five story tables are read from bytes;
						// otherwise all five come from text assets.
						string bundleName = GetMasterAssetFileName("master_story");
						if (bundleName.EndsWith(".bdb")) {
							masterMemorialStoryOpen	= new MasterMemorialStoryOpen(ParseCsvFromBdb(CSVPATH_STORY_MEMORIAL_STORY_OPEN));
							masterStoryCategory		= new MasterStoryCategory(ParseCsvFromBdb(CSVPATH_STORY_STORY_CATEGORY));
							masterStoryDetail		= new MasterStoryDetail(ParseCsvFromBdb(CSVPATH_STORY_STORY_DETAIL));
							masterOnetimeStory		= new MasterOnetimeStory(ParseCsvFromBdb(CSVPATH_STORY_ONETIME_STORY));
							masterStoryExchangeData	= new MasterStoryExchangeData(ParseCsvFromBdb(CSVPATH_STORY_STORY_EXCHANGE_DATA));
						} else {
							masterMemorialStoryOpen	= new MasterMemorialStoryOpen(ParseCsvFromTextAsset(CSVPATH_STORY_MEMORIAL_STORY_OPEN));
							masterStoryCategory		= new MasterStoryCategory(ParseCsvFromTextAsset(CSVPATH_STORY_STORY_CATEGORY));
							masterStoryDetail		= new MasterStoryDetail(ParseCsvFromTextAsset(CSVPATH_STORY_STORY_DETAIL));
							masterOnetimeStory		= new MasterOnetimeStory(ParseCsvFromTextAsset(CSVPATH_STORY_ONETIME_STORY));
							masterStoryExchangeData	= new MasterStoryExchangeData(ParseCsvFromTextAsset(CSVPATH_STORY_STORY_EXCHANGE_DATA));
						}
					}
				} else {
					masterMemorialStoryOpen	= new MasterMemorialStoryOpen(ParseCsvFromTextAsset(CSVPATH_STORY_MEMORIAL_STORY_OPEN));
					masterStoryCategory		= new MasterStoryCategory(ParseCsvFromTextAsset(CSVPATH_STORY_STORY_CATEGORY));
					masterStoryDetail		= new MasterStoryDetail(ParseCsvFromTextAsset(CSVPATH_STORY_STORY_DETAIL));
					masterOnetimeStory		= new MasterOnetimeStory(ParseCsvFromTextAsset(CSVPATH_STORY_ONETIME_STORY));
					masterStoryExchangeData	= new MasterStoryExchangeData(ParseCsvFromTextAsset(CSVPATH_STORY_STORY_EXCHANGE_DATA));
				}
				break;
			#endregion
			#region userset
			// Three tables: the level table, the rank table and masterMoPRankReward, always set
			// together by the same branch.
			case "master_user":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterUserDatabase mdb	= new MasterUserDatabase(_masterDbProxy);
						masterUserLevel			= mdb.masterUserLevel;
						masterUserRank			= mdb.masterUserRank;
						masterMoPRankReward		= mdb.masterMoPRankReward;
						_databases.Add("master_user", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_user");
						if (bundleName.EndsWith(".bdb")) {
							masterUserLevel			= new MasterUserLevel(ParseCsvFromBdb(CSVPATH_USER_USER_LEVEL));
							masterUserRank			= new MasterUserRank(ParseCsvFromBdb(CSVPATH_USER_USER_RANK));
							masterMoPRankReward		= new MasterMoPRankReward(ParseCsvFromBdb(CSVPATH_USER_MO_P_RANK_REWARD));
						} else {
							masterUserLevel			= new MasterUserLevel(ParseCsvFromTextAsset(CSVPATH_USER_USER_LEVEL));
							masterUserRank			= new MasterUserRank(ParseCsvFromTextAsset(CSVPATH_USER_USER_RANK));
							masterMoPRankReward		= new MasterMoPRankReward(ParseCsvFromTextAsset(CSVPATH_USER_MO_P_RANK_REWARD));
						}
					}
				} else {
					masterUserLevel			= new MasterUserLevel(ParseCsvFromTextAsset(CSVPATH_USER_USER_LEVEL));
					masterUserRank			= new MasterUserRank(ParseCsvFromTextAsset(CSVPATH_USER_USER_RANK));
					masterMoPRankReward		= new MasterMoPRankReward(ParseCsvFromTextAsset(CSVPATH_USER_MO_P_RANK_REWARD));
				}
				break;
			#endregion
			#region tipsset
			// One table. Even so, its mdb branch registers a MasterTipsDatabase, so single-table
			// groups also hold a proxy-backed object that UnloadDatabases releases.
			case "master_tips":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterTipsDatabase mdb	= new MasterTipsDatabase(_masterDbProxy);
						masterTips				= mdb.masterTips;
						_databases.Add("master_tips", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_tips");
						if (bundleName.EndsWith(".bdb")) {
							masterTips = new MasterTips(ParseCsvFromBdb(CSVPATH_TIPS_TIPS));
						} else {
							masterTips = new MasterTips(ParseCsvFromTextAsset(CSVPATH_TIPS_TIPS));
						}
					}
				} else {
					masterTips = new MasterTips(ParseCsvFromTextAsset(CSVPATH_TIPS_TIPS));
				}
					break;
			#endregion
			#region liveset
			// 16 tables, the largest group after card. The room tables listed under the same Live
			// heading are not part of this case; master_room sets them.
			case "master_live":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						// MasterLiveDatabase supplies all 16 tables, including the three master
						// plus group tables.
						MasterLiveDatabase mdb	= new MasterLiveDatabase(_masterDbProxy);
						masterCyalumeColorData	= mdb.masterCyalumeColorData;
						masterLiveTutorial		= mdb.masterLiveTutorial;
						masterLiveAchievementReward			= mdb.masterLiveAchievementReward;
						masterLiveBgReplace		= mdb.masterLiveBgReplace;
						masterLiveDailyBonusDrop	= mdb.masterLiveDailyBonusDrop;
						masterLiveData			= mdb.masterLiveData;
						masterLiveDetail		= mdb.masterLiveDetail;
						masterLiveSeasonData	= mdb.masterLiveSeasonData;
						masterMusicData			= mdb.masterMusicData;
						masterMusicInfo			= mdb.masterMusicInfo;
						masterMusicVocalist		= mdb.masterMusicVocalist;
						masterLiveNotesNumber	= mdb.masterLiveNotesNumber;
						masterMasterPlusTerm	= mdb.masterMasterPlusTerm;
						masterMasterPlusGroup1	= mdb.masterMasterPlusGroup1;
						masterMasterPlusGroup2	= mdb.masterMasterPlusGroup2;
						masterMasterPlusGroup3	= mdb.masterMasterPlusGroup3;
						_databases.Add("master_live", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_live");
						if (bundleName.EndsWith(".bdb")) {
							masterCyalumeColorData	= new MasterCyalumeColorData(ParseCsvFromBdb(CSVPATH_LIVE_CYALUME_COLOR));
							masterLiveTutorial		= new MasterLiveTutorial(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_TUTORIAL));
							masterLiveAchievementReward			= new MasterLiveAchievementReward(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_ACHIEVEMENT_REWARD));
							masterLiveBgReplace		= new MasterLiveBgReplace(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_BG_REPLACE));
							masterLiveDailyBonusDrop	= new MasterLiveDailyBonusDrop(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_DAILY_BONUS_DROP));
							masterLiveData			= new MasterLiveData(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_DATA));
							masterLiveDetail		= new MasterLiveDetail(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_DETAIL));
							masterLiveSeasonData	= new MasterLiveSeasonData(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_SEASON_DATA));
							masterMusicData			= new MasterMusicData(ParseCsvFromBdb(CSVPATH_LIVE_MUSIC_DATA));
							masterMusicInfo			= new MasterMusicInfo(ParseCsvFromBdb(CSVPATH_LIVE_MUSIC_INFO));
							masterMusicVocalist		= new MasterMusicVocalist(ParseCsvFromBdb(CSVPATH_LIVE_MUSIC_VOCALIST));
							masterLiveNotesNumber	= new MasterLiveNotesNumber(ParseCsvFromBdb(CSVPATH_LIVE_LIVE_NOTES_NUMBER));
							masterMasterPlusTerm	= new MasterMasterPlusTerm(ParseCsvFromBdb(CSVPATH_LIVE_MASTER_PLUS_TERM));
							masterMasterPlusGroup1	= new MasterMasterPlusGroup1(ParseCsvFromBdb(CSVPATH_LIVE_MASTER_PLUS_GROUP_1));
							masterMasterPlusGroup2	= new MasterMasterPlusGroup2(ParseCsvFromBdb(CSVPATH_LIVE_MASTER_PLUS_GROUP_2));
							masterMasterPlusGroup3	= new MasterMasterPlusGroup3(ParseCsvFromBdb(CSVPATH_LIVE_MASTER_PLUS_GROUP_3));
						} else {
							masterCyalumeColorData	= new MasterCyalumeColorData(ParseCsvFromTextAsset(CSVPATH_LIVE_CYALUME_COLOR));
							masterLiveTutorial		= new MasterLiveTutorial(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_TUTORIAL));
							masterLiveAchievementReward			= new MasterLiveAchievementReward(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_ACHIEVEMENT_REWARD));
							masterLiveBgReplace		= new MasterLiveBgReplace(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_BG_REPLACE));
							masterLiveDailyBonusDrop	= new MasterLiveDailyBonusDrop(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_DAILY_BONUS_DROP));
							masterLiveData			= new MasterLiveData(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_DATA));
							masterLiveDetail		= new MasterLiveDetail(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_DETAIL));
							masterLiveSeasonData	= new MasterLiveSeasonData(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_SEASON_DATA));
							masterMusicData			= new MasterMusicData(ParseCsvFromTextAsset(CSVPATH_LIVE_MUSIC_DATA));
							masterMusicInfo			= new MasterMusicInfo(ParseCsvFromTextAsset(CSVPATH_LIVE_MUSIC_INFO));
							masterMusicVocalist		= new MasterMusicVocalist(ParseCsvFromTextAsset(CSVPATH_LIVE_MUSIC_VOCALIST));
							masterLiveNotesNumber	= new MasterLiveNotesNumber(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_NOTES_NUMBER));
							masterMasterPlusTerm	= new MasterMasterPlusTerm(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_TERM));
							masterMasterPlusGroup1	= new MasterMasterPlusGroup1(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_GROUP_1));
							masterMasterPlusGroup2	= new MasterMasterPlusGroup2(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_GROUP_2));
							masterMasterPlusGroup3	= new MasterMasterPlusGroup3(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_GROUP_3));
						}
					}
				} else {
					masterCyalumeColorData	= new MasterCyalumeColorData(ParseCsvFromTextAsset(CSVPATH_LIVE_CYALUME_COLOR));
					masterLiveTutorial		= new MasterLiveTutorial(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_TUTORIAL));
					masterLiveAchievementReward			= new MasterLiveAchievementReward(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_ACHIEVEMENT_REWARD));
					masterLiveBgReplace		= new MasterLiveBgReplace(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_BG_REPLACE));
					masterLiveDailyBonusDrop	= new MasterLiveDailyBonusDrop(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_DAILY_BONUS_DROP));
					masterLiveData			= new MasterLiveData(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_DATA));
					masterLiveDetail		= new MasterLiveDetail(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_DETAIL));
					masterLiveSeasonData	= new MasterLiveSeasonData(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_SEASON_DATA));
					masterMusicData			= new MasterMusicData(ParseCsvFromTextAsset(CSVPATH_LIVE_MUSIC_DATA));
					masterMusicInfo			= new MasterMusicInfo(ParseCsvFromTextAsset(CSVPATH_LIVE_MUSIC_INFO));
					masterMusicVocalist		= new MasterMusicVocalist(ParseCsvFromTextAsset(CSVPATH_LIVE_MUSIC_VOCALIST));
					masterLiveNotesNumber	= new MasterLiveNotesNumber(ParseCsvFromTextAsset(CSVPATH_LIVE_LIVE_NOTES_NUMBER));
					masterMasterPlusTerm	= new MasterMasterPlusTerm(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_TERM));
					masterMasterPlusGroup1	= new MasterMasterPlusGroup1(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_GROUP_1));
					masterMasterPlusGroup2	= new MasterMasterPlusGroup2(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_GROUP_2));
					masterMasterPlusGroup3	= new MasterMasterPlusGroup3(ParseCsvFromTextAsset(CSVPATH_LIVE_MASTER_PLUS_GROUP_3));
				}
				break;
			#endregion
			#region roomset
			// 13 tables, from masterRoomEffect to masterRoomIdolExtension, read from Master/room
			// when CSVs are used.
			case "master_room":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterRoomDatabase mdb		= new MasterRoomDatabase(_masterDbProxy);
						masterRoomEffect			= mdb.masterRoomEffect;
						masterRoomItem				= mdb.masterRoomItem;
						masterRoomItemAnime			= mdb.masterRoomItemAnime;
						masterRoomItemAnnouncement	= mdb.masterRoomItemAnnouncement;
						masterRoomItemCollision		= mdb.masterRoomItemCollision;
						masterRoomItemDetail		= mdb.masterRoomItemDetail;
						masterRoomItemExtension		= mdb.masterRoomItemExtension;
						masterRoomItemGift			= mdb.masterRoomItemGift;
						masterRoomItemOffset		= mdb.masterRoomItemOffset;
						masterRoomIdolPresent		= mdb.masterRoomIdolPresent;
						masterRoomGuestCharacter	= mdb.masterRoomGuestCharacter;
						masterRoomBgm				= mdb.masterRoomBgm;
						masterRoomIdolExtension		= mdb.masterRoomIdolExtension;
						// Key "master_room"; the same duplicate-key rule applies as for
						// "master_card".
						_databases.Add("master_room", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_room");
						if (bundleName.EndsWith(".bdb")) {
							masterRoomEffect			= new MasterRoomEffect(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_EFFECT));
							masterRoomItem				= new MasterRoomItem(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM));
							masterRoomItemAnime			= new MasterRoomItemAnime(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_ANIME));
							masterRoomItemAnnouncement	= new MasterRoomItemAnnouncement(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_ANNOUNCEMENT));
							masterRoomItemCollision		= new MasterRoomItemCollision(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_COLLISION));
							masterRoomItemDetail		= new MasterRoomItemDetail(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_DETAIL));
							masterRoomItemExtension		= new MasterRoomItemExtension(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_EXTENSION));
							masterRoomItemGift			= new MasterRoomItemGift(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_GIFT));
							masterRoomItemOffset		= new MasterRoomItemOffset(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_ITEM_OFFSET));
							masterRoomIdolPresent		= new MasterRoomIdolPresent(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_IDOL_PRESENT));
							masterRoomGuestCharacter	= new MasterRoomGuestCharacter(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_GUEST_CHARACTER));
							masterRoomBgm				= new MasterRoomBgm(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_BGM));
							masterRoomIdolExtension		= new MasterRoomIdolExtension(ParseCsvFromBdb(CSVPATH_ROOM_ROOM_IDOL_EXTENSION));
						} else {
							masterRoomEffect			= new MasterRoomEffect(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_EFFECT));
							masterRoomItem				= new MasterRoomItem(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM));
							masterRoomItemAnime			= new MasterRoomItemAnime(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_ANIME));
							masterRoomItemAnnouncement	= new MasterRoomItemAnnouncement(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_ANNOUNCEMENT));
							masterRoomItemCollision		= new MasterRoomItemCollision(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_COLLISION));
							masterRoomItemDetail		= new MasterRoomItemDetail(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_DETAIL));
							masterRoomItemExtension		= new MasterRoomItemExtension(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_EXTENSION));
							masterRoomItemGift			= new MasterRoomItemGift(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_GIFT));
							masterRoomItemOffset		= new MasterRoomItemOffset(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_OFFSET));
							masterRoomIdolPresent		= new MasterRoomIdolPresent(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_IDOL_PRESENT));
							masterRoomGuestCharacter	= new MasterRoomGuestCharacter(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_GUEST_CHARACTER));
							masterRoomBgm				= new MasterRoomBgm(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_BGM));
							masterRoomIdolExtension		= new MasterRoomIdolExtension(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_IDOL_EXTENSION));
						}
					}
				} else {
					masterRoomEffect			= new MasterRoomEffect(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_EFFECT));
					masterRoomItem				= new MasterRoomItem(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM));
					masterRoomItemAnime			= new MasterRoomItemAnime(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_ANIME));
					masterRoomItemAnnouncement	= new MasterRoomItemAnnouncement(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_ANNOUNCEMENT));
					masterRoomItemCollision		= new MasterRoomItemCollision(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_COLLISION));
					masterRoomItemDetail		= new MasterRoomItemDetail(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_DETAIL));
					masterRoomItemExtension		= new MasterRoomItemExtension(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_EXTENSION));
					masterRoomItemGift			= new MasterRoomItemGift(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_GIFT));
					masterRoomItemOffset		= new MasterRoomItemOffset(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_ITEM_OFFSET));
					masterRoomIdolPresent		= new MasterRoomIdolPresent(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_IDOL_PRESENT));
					masterRoomGuestCharacter	= new MasterRoomGuestCharacter(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_GUEST_CHARACTER));
					masterRoomBgm				= new MasterRoomBgm(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_BGM));
					masterRoomIdolExtension		= new MasterRoomIdolExtension(ParseCsvFromTextAsset(CSVPATH_ROOM_ROOM_IDOL_EXTENSION));
				}
				break;
			#endregion
			#region gachaset
			// Six tables covering availability, data, rates, the premium list and detail, and
			// special effects.
			case "master_gacha":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterGachaDatabase mdb		= new MasterGachaDatabase(_masterDbProxy);
						masterGachaAvailable		= mdb.masterGachaAvailable;
						masterGachaData				= mdb.masterGachaData;
						masterGachaRate				= mdb.masterGachaRate;
						masterPremiumScList			= mdb.masterPremiumScList;
						masterPremiumScDetail		= mdb.masterPremiumScDetail;
						masterGachaSpEffect			= mdb.masterGachaSpEffect;
						_databases.Add("master_gacha", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_gacha");
						if (bundleName.EndsWith(".bdb")) {
							masterGachaAvailable		= new MasterGachaAvailable(ParseCsvFromBdb(CSVPATH_GACHA_GACHA_AVAILABLE));
							masterGachaData				= new MasterGachaData(ParseCsvFromBdb(CSVPATH_GACHA_GACHA_DATA));
							masterGachaRate				= new MasterGachaRate(ParseCsvFromBdb(CSVPATH_GACHA_GACHA_RATE));
							masterPremiumScList			= new MasterPremiumScList(ParseCsvFromBdb(CSVPATH_GACHA_PREMIUM_SC_LIST));
							masterPremiumScDetail		= new MasterPremiumScDetail(ParseCsvFromBdb(CSVPATH_GACHA_PREMIUM_SC_DETAIL));
							masterGachaSpEffect			= new MasterGachaSpEffect(ParseCsvFromBdb(CSVPATH_GACHA_GACHA_SP_EFFECT));
						} else {
							masterGachaAvailable		= new MasterGachaAvailable(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_AVAILABLE));
							masterGachaData				= new MasterGachaData(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_DATA));
							masterGachaRate				= new MasterGachaRate(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_RATE));
							masterPremiumScList			= new MasterPremiumScList(ParseCsvFromTextAsset(CSVPATH_GACHA_PREMIUM_SC_LIST));
							masterPremiumScDetail		= new MasterPremiumScDetail(ParseCsvFromTextAsset(CSVPATH_GACHA_PREMIUM_SC_DETAIL));
							masterGachaSpEffect			= new MasterGachaSpEffect(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_SP_EFFECT));
						}
					}
				} else {
					masterGachaAvailable		= new MasterGachaAvailable(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_AVAILABLE));
					masterGachaData				= new MasterGachaData(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_DATA));
					masterGachaRate				= new MasterGachaRate(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_RATE));
					masterPremiumScList			= new MasterPremiumScList(ParseCsvFromTextAsset(CSVPATH_GACHA_PREMIUM_SC_LIST));
					masterPremiumScDetail		= new MasterPremiumScDetail(ParseCsvFromTextAsset(CSVPATH_GACHA_PREMIUM_SC_DETAIL));
					masterGachaSpEffect			= new MasterGachaSpEffect(ParseCsvFromTextAsset(CSVPATH_GACHA_GACHA_SP_EFFECT));
				}
				break;
			#endregion
			#region textset
			// One table, exposed as masterString. The strings returned by GetStaticText come from
			// StaticText instead, so they do not depend on this group having loaded.
			case "master_text":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterTextDatabase mdb	= new MasterTextDatabase(_masterDbProxy);
						masterString			= mdb.masterString;
						_databases.Add("master_text", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_text");
						if (bundleName.EndsWith(".bdb")) {
							masterString = new MasterString(ParseCsvFromBdb(CSVPATH_TEXT_TEXT_DATA));
						} else {
							masterString = new MasterString(ParseCsvFromTextAsset(CSVPATH_TEXT_TEXT_DATA));
						}
					}
				} else {
					masterString = new MasterString(ParseCsvFromTextAsset(CSVPATH_TEXT_TEXT_DATA));
				}
				break;
			#endregion
			#region messageset
			// One table, masterPresentMessage, read from gift_message when CSVs are used.
			case "master_message":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterMessageDatabase mdb	= new MasterMessageDatabase(_masterDbProxy);
						masterPresentMessage		= mdb.masterPresentMessage;
						_databases.Add("master_message", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_message");
						if (bundleName.EndsWith(".bdb")) {
							masterPresentMessage = new MasterPresentMessage(ParseCsvFromBdb(CSVPATH_MESSAGE_GIFT_MESSAGE));
						} else {
							masterPresentMessage = new MasterPresentMessage(ParseCsvFromTextAsset(CSVPATH_MESSAGE_GIFT_MESSAGE));
						}
					}
				} else {
					masterPresentMessage = new MasterPresentMessage(ParseCsvFromTextAsset(CSVPATH_MESSAGE_GIFT_MESSAGE));
				}
				break;
			#endregion
			#region loginset
			// Four login tables from master_login; MasterLoginDatabase supplies them on the mdb
			// route.
			case "master_login":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterLoginDatabase mdb	= new MasterLoginDatabase(_masterDbProxy);
						masterLoginBonus		= mdb.masterLoginBonus;
						masterLoginBonusDetail	= mdb.masterLoginBonusDetail;
						masterLoginBonusTotal	= mdb.masterLoginBonusTotal;
						masterLoginBonusSpDetail= mdb.masterLoginBonusSpDetail;
						_databases.Add("master_login", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_login");
						if (bundleName.EndsWith(".bdb")) {
							masterLoginBonus		= new MasterLoginBonus(ParseCsvFromBdb(CSVPATH_LOGIN_LOGIN_BONUS_DATA));
							masterLoginBonusDetail	= new MasterLoginBonusDetail(ParseCsvFromBdb(CSVPATH_LOGIN_LOGIN_BONUS_DETAIL));
							masterLoginBonusTotal	= new MasterLoginBonusTotal(ParseCsvFromBdb(CSVPATH_LOGIN_TOTAL_LOGIN_BONUS));
							masterLoginBonusSpDetail= new MasterLoginBonusSpDetail(ParseCsvFromBdb(CSVPATH_LOGIN_SP_LOGIN_BONUS_DETAIL));
						} else {
							masterLoginBonus		= new MasterLoginBonus(ParseCsvFromTextAsset(CSVPATH_LOGIN_LOGIN_BONUS_DATA));
							masterLoginBonusDetail	= new MasterLoginBonusDetail(ParseCsvFromTextAsset(CSVPATH_LOGIN_LOGIN_BONUS_DETAIL));
							masterLoginBonusTotal	= new MasterLoginBonusTotal(ParseCsvFromTextAsset(CSVPATH_LOGIN_TOTAL_LOGIN_BONUS));
							masterLoginBonusSpDetail= new MasterLoginBonusSpDetail(ParseCsvFromTextAsset(CSVPATH_LOGIN_SP_LOGIN_BONUS_DETAIL));
						}
					}
				} else {
					masterLoginBonus		= new MasterLoginBonus(ParseCsvFromTextAsset(CSVPATH_LOGIN_LOGIN_BONUS_DATA));
					masterLoginBonusDetail	= new MasterLoginBonusDetail(ParseCsvFromTextAsset(CSVPATH_LOGIN_LOGIN_BONUS_DETAIL));
					masterLoginBonusTotal	= new MasterLoginBonusTotal(ParseCsvFromTextAsset(CSVPATH_LOGIN_TOTAL_LOGIN_BONUS));
					masterLoginBonusSpDetail= new MasterLoginBonusSpDetail(ParseCsvFromTextAsset(CSVPATH_LOGIN_SP_LOGIN_BONUS_DETAIL));
				}
					break;
			#endregion
			#region itemset
			// Two tables, masterItemData and masterItemGivePresent.
			case "master_item":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterItemDatabase mdb	= new MasterItemDatabase(_masterDbProxy);
						masterItemData			= mdb.masterItemData;
						masterItemGivePresent	= mdb.masterItemGivePresent;
						_databases.Add("master_item", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_item");
						if (bundleName.EndsWith(".bdb")) {
							masterItemData			= new MasterItemData(ParseCsvFromBdb(CSVPATH_ITEM_ITEM_DATA));
							masterItemGivePresent	= new MasterItemGivePresent(ParseCsvFromBdb(CSVPATH_ITEM_ITEM_GIVE_PRESENT));
						} else {
							masterItemData			= new MasterItemData(ParseCsvFromTextAsset(CSVPATH_ITEM_ITEM_DATA));
							masterItemGivePresent	= new MasterItemGivePresent(ParseCsvFromTextAsset(CSVPATH_ITEM_ITEM_GIVE_PRESENT));
						}
					}
				} else {
					masterItemData			= new MasterItemData(ParseCsvFromTextAsset(CSVPATH_ITEM_ITEM_DATA));
					masterItemGivePresent	= new MasterItemGivePresent(ParseCsvFromTextAsset(CSVPATH_ITEM_ITEM_GIVE_PRESENT));
				}
				break;
			#endregion
			#region campaignset
			// Three tables; masterCampaign comes from campaign_bonus on the CSV routes.
			case "master_campaign":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterCampaignDatabase mdb= new MasterCampaignDatabase(_masterDbProxy);
						masterCampaign			= mdb.masterCampaign;
						masterSpCampaign		= mdb.masterSpCampaign;
						masterSpCampaignReward	= mdb.masterSpCampaignReward;
						_databases.Add("master_campaign", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_campaign");
						if (bundleName.EndsWith(".bdb")) {
							masterCampaign			= new MasterCampaign(ParseCsvFromBdb(CSVPATH_CAMPAIGN_CAMPAIGN_BONUS));
							masterSpCampaign		= new MasterSpCampaign(ParseCsvFromBdb(CSVPATH_CAMPAIGN_SP_CAMPAIGN_DATA));
							masterSpCampaignReward	= new MasterSpCampaignReward(ParseCsvFromBdb(CSVPATH_CAMPAIGN_SP_CAMPAIGN_REWARD));
						} else {
							masterCampaign			= new MasterCampaign(ParseCsvFromTextAsset(CSVPATH_CAMPAIGN_CAMPAIGN_BONUS));
							masterSpCampaign		= new MasterSpCampaign(ParseCsvFromTextAsset(CSVPATH_CAMPAIGN_SP_CAMPAIGN_DATA));
							masterSpCampaignReward	= new MasterSpCampaignReward(ParseCsvFromTextAsset(CSVPATH_CAMPAIGN_SP_CAMPAIGN_REWARD));
						}
					}
				} else {
					masterCampaign			= new MasterCampaign(ParseCsvFromTextAsset(CSVPATH_CAMPAIGN_CAMPAIGN_BONUS));
					masterSpCampaign		= new MasterSpCampaign(ParseCsvFromTextAsset(CSVPATH_CAMPAIGN_SP_CAMPAIGN_DATA));
					masterSpCampaignReward	= new MasterSpCampaignReward(ParseCsvFromTextAsset(CSVPATH_CAMPAIGN_SP_CAMPAIGN_REWARD));
				}
				break;
			#endregion
			#region shopset
			// Two tables, masterShop and masterJewelShop, each from its own file under
			// Master/shop.
			case "master_shop":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterShopDatabase mdb	= new MasterShopDatabase(_masterDbProxy);
						masterShop				= mdb.masterShop;
						masterJewelShop			= mdb.masterJewelShop;
						_databases.Add("master_shop", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_shop");
						if (bundleName.EndsWith(".bdb")) {
							masterShop		= new MasterShop(ParseCsvFromBdb(CSVPATH_SHOP_SHOP));
							masterJewelShop	= new MasterJewelShop(ParseCsvFromBdb(CSVPATH_SHOP_JEWEL_SHOP));
						} else {
							masterShop		= new MasterShop(ParseCsvFromTextAsset(CSVPATH_SHOP_SHOP));
							masterJewelShop	= new MasterJewelShop(ParseCsvFromTextAsset(CSVPATH_SHOP_JEWEL_SHOP));
						}
					}
				} else {
					masterShop		= new MasterShop(ParseCsvFromTextAsset(CSVPATH_SHOP_SHOP));
					masterJewelShop	= new MasterJewelShop(ParseCsvFromTextAsset(CSVPATH_SHOP_JEWEL_SHOP));
				}
				break;
			#endregion
			#region prpset
			// One table, masterPrpReward.
			case "master_prp":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterPrpDatabase mdb	= new MasterPrpDatabase(_masterDbProxy);
						masterPrpReward			= mdb.masterPrpReward;
						_databases.Add("master_prp", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_prp");
						if (bundleName.EndsWith(".bdb")) {
							masterPrpReward = new MasterPrpReward(ParseCsvFromBdb(CSVPATH_PRP_PRP_REWARD));
						} else {
							masterPrpReward = new MasterPrpReward(ParseCsvFromTextAsset(CSVPATH_PRP_PRP_REWARD));
						}
					}
				} else {
					masterPrpReward = new MasterPrpReward(ParseCsvFromTextAsset(CSVPATH_PRP_PRP_REWARD));
				}
				break;
			#endregion
			#region mypageset
			// One table, masterBanner, from Master/mypage/banner on the CSV routes.
			case "master_mypage":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterMypageDatabase mdb= new MasterMypageDatabase(_masterDbProxy);
						masterBanner			= mdb.masterBanner;
						_databases.Add("master_mypage", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_mypage");
						if (bundleName.EndsWith(".bdb")) {
							masterBanner = new MasterBanner(ParseCsvFromBdb(CSVPATH_MYPAGE_BANNER));
						} else {
							masterBanner = new MasterBanner(ParseCsvFromTextAsset(CSVPATH_MYPAGE_BANNER));
						}
					}
				} else {
					masterBanner = new MasterBanner(ParseCsvFromTextAsset(CSVPATH_MYPAGE_BANNER));
				}
				break;
			#endregion
			#region qualityset
			// One table, masterQualityAndroid. SetupMasterData calls QualityManager.Initialize
			// only after LoadMasterDataCoroutine has passed through every group, including this
			// one.
			case "master_quality":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterQualityDatabase mdb= new MasterQualityDatabase(_masterDbProxy);
						masterQualityAndroid	= mdb.masterQualityAndroid;
						_databases.Add("master_quality", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_quality");
						if (bundleName.EndsWith(".bdb")) {
							masterQualityAndroid = new MasterQualityAndroid(ParseCsvFromBdb(CSVPATH_QUALITY_QUALITY_ANDROID));
						} else {
							masterQualityAndroid = new MasterQualityAndroid(ParseCsvFromTextAsset(CSVPATH_QUALITY_QUALITY_ANDROID));
						}
					}
				} else {
					masterQualityAndroid = new MasterQualityAndroid(ParseCsvFromTextAsset(CSVPATH_QUALITY_QUALITY_ANDROID));
				}
				break;
			#endregion
			#region helpset
			// One table, masterIndividualTutorial, from Master/help.
			case "master_help":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterHelpDatabase mdb	= new MasterHelpDatabase(_masterDbProxy);
						masterIndividualTutorial= mdb.masterIndividualTutorial;
						_databases.Add("master_help", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_help");
						if (bundleName.EndsWith(".bdb")) {
							masterIndividualTutorial = new MasterIndividualTutorial(ParseCsvFromBdb(CSVPATH_HELP_INDIVIDUAL_TUTORIAL));
						} else {
							masterIndividualTutorial = new MasterIndividualTutorial(ParseCsvFromTextAsset(CSVPATH_HELP_INDIVIDUAL_TUTORIAL));
						}
					}
				} else {
					masterIndividualTutorial = new MasterIndividualTutorial(ParseCsvFromTextAsset(CSVPATH_HELP_INDIVIDUAL_TUTORIAL));
				}
				break;
			#endregion
			#region eventset
			// Seven tables; on the CSV routes masterEventExchangeData comes from
			// Master/event/exchange_data.
			case "master_event":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterEventDatabase mdb	= new MasterEventDatabase(_masterDbProxy);
						masterEventAccessReward	= mdb.masterEventAccessReward;
						masterEventAvailable	= mdb.masterEventAvailable;
						masterEventData			= mdb.masterEventData;
						masterEventBetaData		= mdb.masterEventBetaData;
						masterEventExchangeData	= mdb.masterEventExchangeData;
						masterLeaderBoostRate	= mdb.masterLeaderBoostRate;
						masterEventLoginDetail	= mdb.masterEventLoginDetail;
						_databases.Add("master_event", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_event");
						if (bundleName.EndsWith(".bdb")) {
							masterEventAccessReward	= new MasterEventAccessReward(ParseCsvFromBdb(CSVPATH_EVENT_EVENT_ACCESS_REWARD));
							masterEventAvailable	= new MasterEventAvailable(ParseCsvFromBdb(CSVPATH_EVENT_EVENT_AVAILABLE));
							masterEventData			= new MasterEventData(ParseCsvFromBdb(CSVPATH_EVENT_EVENT_DATA));
							masterEventBetaData		= new MasterEventBetaData(ParseCsvFromBdb(CSVPATH_EVENT_EVENT_BETA_DATA));
							masterEventExchangeData	= new MasterEventExchangeData(ParseCsvFromBdb(CSVPATH_EVENT_EXCHANGE_DATA));
							masterLeaderBoostRate	= new MasterLeaderBoostRate(ParseCsvFromBdb(CSVPATH_EVENT_LEADER_BOOST_RATE));
							masterEventLoginDetail	= new MasterEventLoginDetail(ParseCsvFromBdb(CSVPATH_EVENT_EVENT_LOGIN_DETAIL));
						} else {
							masterEventAccessReward	= new MasterEventAccessReward(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_ACCESS_REWARD));
							masterEventAvailable	= new MasterEventAvailable(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_AVAILABLE));
							masterEventData			= new MasterEventData(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_DATA));
							masterEventBetaData		= new MasterEventBetaData(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_BETA_DATA));
							masterEventExchangeData	= new MasterEventExchangeData(ParseCsvFromTextAsset(CSVPATH_EVENT_EXCHANGE_DATA));
							masterLeaderBoostRate	= new MasterLeaderBoostRate(ParseCsvFromTextAsset(CSVPATH_EVENT_LEADER_BOOST_RATE));
							masterEventLoginDetail	= new MasterEventLoginDetail(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_LOGIN_DETAIL));
						}
					}
				} else {
					masterEventAccessReward	= new MasterEventAccessReward(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_ACCESS_REWARD));
					masterEventAvailable	= new MasterEventAvailable(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_AVAILABLE));
					masterEventData			= new MasterEventData(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_DATA));
					masterEventBetaData		= new MasterEventBetaData(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_BETA_DATA));
					masterEventExchangeData	= new MasterEventExchangeData(ParseCsvFromTextAsset(CSVPATH_EVENT_EXCHANGE_DATA));
					masterLeaderBoostRate	= new MasterLeaderBoostRate(ParseCsvFromTextAsset(CSVPATH_EVENT_LEADER_BOOST_RATE));
					masterEventLoginDetail	= new MasterEventLoginDetail(ParseCsvFromTextAsset(CSVPATH_EVENT_EVENT_LOGIN_DETAIL));
				}
				break;
			#endregion
			#region caravansset
			// Two tables, masterCaravanData and masterCaravanMainIdol.
			case "master_caravan":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterCaravanDatabase mdb	= new MasterCaravanDatabase(_masterDbProxy);
						masterCaravanData			= mdb.masterCaravanData;
						masterCaravanMainIdol		= mdb.masterCaravanMainIdol;
						_databases.Add("master_caravan", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_caravan");
						if (bundleName.EndsWith(".bdb")) {
							masterCaravanData		= new MasterCaravanData(ParseCsvFromBdb(CSVPATH_CARAVAN_CARAVAN_DATA));
							masterCaravanMainIdol	= new MasterCaravanMainIdol(ParseCsvFromBdb(CSVPATH_CARAVAN_CARAVAN_MAIN_IDOL));
						} else {
							masterCaravanData		= new MasterCaravanData(ParseCsvFromTextAsset(CSVPATH_CARAVAN_CARAVAN_DATA));
							masterCaravanMainIdol	= new MasterCaravanMainIdol(ParseCsvFromTextAsset(CSVPATH_CARAVAN_CARAVAN_MAIN_IDOL));
						}
					}
				} else {
					masterCaravanData		= new MasterCaravanData(ParseCsvFromTextAsset(CSVPATH_CARAVAN_CARAVAN_DATA));
					masterCaravanMainIdol	= new MasterCaravanMainIdol(ParseCsvFromTextAsset(CSVPATH_CARAVAN_CARAVAN_MAIN_IDOL));
				}
				break;
			#endregion
			#region missionset
			// Four tables, one per mission kind: daily, weekly, normal and limited.
			case "master_mission":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterMissionDatabase mdb	= new MasterMissionDatabase(_masterDbProxy);
						masterDailyMission			= mdb.masterDailyMission;
						masterWeeklyMission			= mdb.masterWeeklyMission;
						masterNormalMission			= mdb.masterNormalMission;
						masterLimitedMission		= mdb.masterLimitedMission;
						_databases.Add("master_mission", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_mission");
						if (bundleName.EndsWith(".bdb")) {
							masterDailyMission		= new MasterDailyMission(ParseCsvFromBdb(CSVPATH_MISSION_DAILY_MISSION));
							masterWeeklyMission		= new MasterWeeklyMission(ParseCsvFromBdb(CSVPATH_MISSION_WEEKLY_MISSION));
							masterNormalMission		= new MasterNormalMission(ParseCsvFromBdb(CSVPATH_MISSION_NORMAL_MISSION));
							masterLimitedMission	= new MasterLimitedMission(ParseCsvFromBdb(CSVPATH_MISSION_LIMITED_MISSION));
						} else {
							masterDailyMission		= new MasterDailyMission(ParseCsvFromTextAsset(CSVPATH_MISSION_DAILY_MISSION));
							masterWeeklyMission		= new MasterWeeklyMission(ParseCsvFromTextAsset(CSVPATH_MISSION_WEEKLY_MISSION));
							masterNormalMission		= new MasterNormalMission(ParseCsvFromTextAsset(CSVPATH_MISSION_NORMAL_MISSION));
							masterLimitedMission	= new MasterLimitedMission(ParseCsvFromTextAsset(CSVPATH_MISSION_LIMITED_MISSION));
						}
					}
				} else {
					masterDailyMission		= new MasterDailyMission(ParseCsvFromTextAsset(CSVPATH_MISSION_DAILY_MISSION));
					masterWeeklyMission		= new MasterWeeklyMission(ParseCsvFromTextAsset(CSVPATH_MISSION_WEEKLY_MISSION));
					masterNormalMission		= new MasterNormalMission(ParseCsvFromTextAsset(CSVPATH_MISSION_NORMAL_MISSION));
					masterLimitedMission	= new MasterLimitedMission(ParseCsvFromTextAsset(CSVPATH_MISSION_LIMITED_MISSION));
				}
				break;
			#endregion
			#region panelmissionset
			// Two tables; on the CSV routes they come from Master/panelmission.
			case "master_panelmission":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterPanelmissionDatabase mdb	= new MasterPanelmissionDatabase(_masterDbProxy);
						masterPanelMissionCompReward	= mdb.masterPanelMissionCompReward;
						masterPanelMissionDetail		= mdb.masterPanelMissionDetail;
						_databases.Add("master_panelmission", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_panelmission");
						if (bundleName.EndsWith(".bdb")) {
							masterPanelMissionCompReward = new MasterPanelMissionCompReward(ParseCsvFromBdb(CSVPATH_PANELMISSION_PANEL_MISSION_COMP_REWARD));
							masterPanelMissionDetail = new MasterPanelMissionDetail(ParseCsvFromBdb(CSVPATH_PANELMISSION_PANEL_MISSION_DETAIL));
						} else {
							masterPanelMissionCompReward = new MasterPanelMissionCompReward(ParseCsvFromTextAsset(CSVPATH_PANELMISSION_PANEL_MISSION_COMP_REWARD));
							masterPanelMissionDetail = new MasterPanelMissionDetail(ParseCsvFromTextAsset(CSVPATH_PANELMISSION_PANEL_MISSION_DETAIL));
						}
					}
				} else {
					masterPanelMissionCompReward	= new MasterPanelMissionCompReward(ParseCsvFromTextAsset(CSVPATH_PANELMISSION_PANEL_MISSION_COMP_REWARD));
					masterPanelMissionDetail		= new MasterPanelMissionDetail(ParseCsvFromTextAsset(CSVPATH_PANELMISSION_PANEL_MISSION_DETAIL));
				}
				break;
			#endregion
			#region ataponset
			// Eight tables; MasterAtaponDatabase supplies all of them on the mdb route.
			case "master_atapon":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterAtaponDatabase mdb		= new MasterAtaponDatabase(_masterDbProxy);
						masterAtaponBetRate				= mdb.masterAtaponBetRate;
						masterAtaponDetail				= mdb.masterAtaponDetail;
						masterAtaponPointRankDisp		= mdb.masterAtaponPointRankDisp;
						masterAtaponScoreRankDisp		= mdb.masterAtaponScoreRankDisp;
						masterAtaponPointRankReward		= mdb.masterAtaponPointRankReward;
						masterAtaponPointReward			= mdb.masterAtaponPointReward;
						masterAtaponScoreRankReward		= mdb.masterAtaponScoreRankReward;
						masterAtaponStoryDetail			= mdb.masterAtaponStoryDetail;
						_databases.Add("master_atapon", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_atapon");
						if (bundleName.EndsWith(".bdb")) {
							masterAtaponBetRate				= new MasterAtaponBetRate(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_BET_RATE));
							masterAtaponDetail				= new MasterAtaponDetail(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_DETAIL));
							masterAtaponPointRankDisp		= new MasterAtaponPointRankDisp(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_POINT_RANK_DISP));
							masterAtaponScoreRankDisp		= new MasterAtaponScoreRankDisp(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_SCORE_RANK_DISP));
							masterAtaponPointRankReward		= new MasterAtaponPointRankReward(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_POINT_RANK_REWARD));
							masterAtaponPointReward			= new MasterAtaponPointReward(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_POINT_REWARD));
							masterAtaponScoreRankReward		= new MasterAtaponScoreRankReward(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_SCORE_RANK_REWARD));
							masterAtaponStoryDetail			= new MasterAtaponStoryDetail(ParseCsvFromBdb(CSVPATH_ATAPON_ATAPON_STORY_DETAIL));
						} else {
							masterAtaponBetRate				= new MasterAtaponBetRate(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_BET_RATE));
							masterAtaponDetail				= new MasterAtaponDetail(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_DETAIL));
							masterAtaponPointRankDisp		= new MasterAtaponPointRankDisp(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_POINT_RANK_DISP));
							masterAtaponScoreRankDisp		= new MasterAtaponScoreRankDisp(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_SCORE_RANK_DISP));
							masterAtaponPointRankReward		= new MasterAtaponPointRankReward(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_POINT_RANK_REWARD));
							masterAtaponPointReward			= new MasterAtaponPointReward(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_POINT_REWARD));
							masterAtaponScoreRankReward		= new MasterAtaponScoreRankReward(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_SCORE_RANK_REWARD));
							masterAtaponStoryDetail			= new MasterAtaponStoryDetail(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_STORY_DETAIL));
						}
					}
				} else {
					masterAtaponBetRate				= new MasterAtaponBetRate(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_BET_RATE));
					masterAtaponDetail				= new MasterAtaponDetail(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_DETAIL));
					masterAtaponPointRankDisp		= new MasterAtaponPointRankDisp(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_POINT_RANK_DISP));
					masterAtaponScoreRankDisp		= new MasterAtaponScoreRankDisp(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_SCORE_RANK_DISP));
					masterAtaponPointRankReward		= new MasterAtaponPointRankReward(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_POINT_RANK_REWARD));
					masterAtaponPointReward			= new MasterAtaponPointReward(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_POINT_REWARD));
					masterAtaponScoreRankReward		= new MasterAtaponScoreRankReward(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_SCORE_RANK_REWARD));
					masterAtaponStoryDetail			= new MasterAtaponStoryDetail(ParseCsvFromTextAsset(CSVPATH_ATAPON_ATAPON_STORY_DETAIL));
				}
				break;
			#endregion
			#region medleyset
			// Ten tables, including the two vibration tables and the score rate table.
			case "master_medley":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterMedleyDatabase mdb		= new MasterMedleyDatabase(_masterDbProxy);
						masterMedleyData				= mdb.masterMedleyData;
						masterMedleyPointRankDisp		= mdb.masterMedleyPointRankDisp;
						masterMedleyScoreRankDisp		= mdb.masterMedleyScoreRankDisp;
						masterMedleyPointRankReward		= mdb.masterMedleyPointRankReward;
						masterMedleyPointReward			= mdb.masterMedleyPointReward;
						masterMedleyScoreRankReward		= mdb.masterMedleyScoreRankReward;
						masterMedleyScoreRate			= mdb.masterMedleyScoreRate;
						masterMedleyStoryDetail			= mdb.masterMedleyStoryDetail;
						masterMedleyVibrationChange		= mdb.masterMedleyVibrationChange;
						masterMedleyVibrationRank		= mdb.masterMedleyVibrationRank;
						_databases.Add("master_medley", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_medley");
						if (bundleName.EndsWith(".bdb")) {
							masterMedleyData				= new MasterMedleyData(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_DATA));
							masterMedleyPointRankDisp		= new MasterMedleyPointRankDisp(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_POINT_RANK_DISP));
							masterMedleyScoreRankDisp		= new MasterMedleyScoreRankDisp(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_DISP));
							masterMedleyPointRankReward		= new MasterMedleyPointRankReward(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_POINT_RANK_REWARD));
							masterMedleyPointReward			= new MasterMedleyPointReward(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_POINT_REWARD));
							masterMedleyScoreRankReward		= new MasterMedleyScoreRankReward(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_REWARD));
							masterMedleyScoreRate			= new MasterMedleyScoreRate(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_SCORE_RATE));
							masterMedleyStoryDetail			= new MasterMedleyStoryDetail(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_STORY_DETAIL));
							masterMedleyVibrationChange		= new MasterMedleyVibrationChange(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_VIBRATION_CHANGE));
							masterMedleyVibrationRank		= new MasterMedleyVibrationRank(ParseCsvFromBdb(CSVPATH_MEDLEY_MEDLEY_VIBRATION_RANK));
						} else {
							masterMedleyData				= new MasterMedleyData(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_DATA));
							masterMedleyPointRankDisp		= new MasterMedleyPointRankDisp(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_POINT_RANK_DISP));
							masterMedleyScoreRankDisp		= new MasterMedleyScoreRankDisp(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_DISP));
							masterMedleyPointRankReward		= new MasterMedleyPointRankReward(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_POINT_RANK_REWARD));
							masterMedleyPointReward			= new MasterMedleyPointReward(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_POINT_REWARD));
							masterMedleyScoreRankReward		= new MasterMedleyScoreRankReward(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_REWARD));
							masterMedleyScoreRate			= new MasterMedleyScoreRate(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_SCORE_RATE));
							masterMedleyStoryDetail			= new MasterMedleyStoryDetail(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_STORY_DETAIL));
							masterMedleyVibrationChange		= new MasterMedleyVibrationChange(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_VIBRATION_CHANGE));
							masterMedleyVibrationRank		= new MasterMedleyVibrationRank(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_VIBRATION_RANK));
						}
					}
				} else {
					masterMedleyData				= new MasterMedleyData(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_DATA));
					masterMedleyPointRankDisp		= new MasterMedleyPointRankDisp(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_POINT_RANK_DISP));
					masterMedleyScoreRankDisp		= new MasterMedleyScoreRankDisp(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_DISP));
					masterMedleyPointRankReward		= new MasterMedleyPointRankReward(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_POINT_RANK_REWARD));
					masterMedleyPointReward			= new MasterMedleyPointReward(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_POINT_REWARD));
					masterMedleyScoreRankReward		= new MasterMedleyScoreRankReward(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_SCORE_RANK_REWARD));
					masterMedleyScoreRate			= new MasterMedleyScoreRate(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_SCORE_RATE));
					masterMedleyStoryDetail			= new MasterMedleyStoryDetail(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_STORY_DETAIL));
					masterMedleyVibrationChange		= new MasterMedleyVibrationChange(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_VIBRATION_CHANGE));
					masterMedleyVibrationRank		= new MasterMedleyVibrationRank(ParseCsvFromTextAsset(CSVPATH_MEDLEY_MEDLEY_VIBRATION_RANK));
				}
				break;
			#endregion
			#region partyset
			// Five tables. masterLeaderSkillBoostRate is set here, separate from the event group's
			// masterLeaderBoostRate.
			case "master_party":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterPartyDatabase mdb		= new MasterPartyDatabase(_masterDbProxy);
						masterPartyData				= mdb.masterPartyData;
						masterPartyDetail			= mdb.masterPartyDetail;
						masterPartyMainIdol			= mdb.masterPartyMainIdol;
						masterPartyPointReward		= mdb.masterPartyPointReward;
						masterLeaderSkillBoostRate	= mdb.masterLeaderSkillBoostRate;
						_databases.Add("master_party", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_party");
						if (bundleName.EndsWith(".bdb")) {
							masterPartyData				= new MasterPartyData(ParseCsvFromBdb(CSVPATH_PARTY_PARTY_DATA));
							masterPartyDetail			= new MasterPartyDetail(ParseCsvFromBdb(CSVPATH_PARTY_PARTY_DETAIL));
							masterPartyMainIdol			= new MasterPartyMainIdol(ParseCsvFromBdb(CSVPATH_PARTY_PARTY_MAIN_IDOL));
							masterPartyPointReward		= new MasterPartyPointReward(ParseCsvFromBdb(CSVPATH_PARTY_PARTY_POINT_REWARD));
							masterLeaderSkillBoostRate	= new MasterLeaderSkillBoostRate(ParseCsvFromBdb(CSVPATH_PARTY_LEADER_SKILL_BOOST_RATE));
						} else {
							masterPartyData				= new MasterPartyData(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_DATA));
							masterPartyDetail			= new MasterPartyDetail(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_DETAIL));
							masterPartyMainIdol			= new MasterPartyMainIdol(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_MAIN_IDOL));
							masterPartyPointReward		= new MasterPartyPointReward(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_POINT_REWARD));
							masterLeaderSkillBoostRate	= new MasterLeaderSkillBoostRate(ParseCsvFromTextAsset(CSVPATH_PARTY_LEADER_SKILL_BOOST_RATE));
						}
					}
				} else {
					masterPartyData				= new MasterPartyData(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_DATA));
					masterPartyDetail			= new MasterPartyDetail(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_DETAIL));
					masterPartyMainIdol			= new MasterPartyMainIdol(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_MAIN_IDOL));
					masterPartyPointReward		= new MasterPartyPointReward(ParseCsvFromTextAsset(CSVPATH_PARTY_PARTY_POINT_REWARD));
					masterLeaderSkillBoostRate	= new MasterLeaderSkillBoostRate(ParseCsvFromTextAsset(CSVPATH_PARTY_LEADER_SKILL_BOOST_RATE));
				}
				break;
			#endregion
			#region stampset
			// One table, masterStampData.
			case "master_stamp":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterStampDatabase mdb		= new MasterStampDatabase(_masterDbProxy);
						masterStampData				= mdb.masterStampData;
						_databases.Add("master_stamp", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_stamp");
						if (bundleName.EndsWith(".bdb")) {
							masterStampData		= new MasterStampData(ParseCsvFromBdb(CSVPATH_STAMP_STAMP_DATA));
						} else {
							masterStampData		= new MasterStampData(ParseCsvFromTextAsset(CSVPATH_STAMP_STAMP_DATA));
						}
					}
				} else {
					masterStampData		= new MasterStampData(ParseCsvFromTextAsset(CSVPATH_STAMP_STAMP_DATA));
				}
				break;
			#endregion
			#region emblemset
			// One table, masterEmblem.
			case "master_emblem":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterEmblemDatabase mdb	= new MasterEmblemDatabase(_masterDbProxy);
						masterEmblem				= mdb.masterEmblem;
						_databases.Add("master_emblem", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_emblem");
						if (bundleName.EndsWith(".bdb")) {
							masterEmblem		= new MasterEmblem(ParseCsvFromBdb(CSVPATH_EMBLEM_EMBLEM));
						} else {
							masterEmblem		= new MasterEmblem(ParseCsvFromTextAsset(CSVPATH_EMBLEM_EMBLEM));
						}
					}
				} else {
					masterEmblem		= new MasterEmblem(ParseCsvFromTextAsset(CSVPATH_EMBLEM_EMBLEM));
				}
				break;
			#endregion
			#region tourset
			// Twelve tables, from masterTourData to masterTourLiveItem.
			case "master_tour":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterTourDatabase mdb		= new MasterTourDatabase(_masterDbProxy);
						masterTourData				= mdb.masterTourData;
						masterTourPointReward		= mdb.masterTourPointReward;
						masterTourAudienceReward	= mdb.masterTourAudienceReward;
						masterTourLiveCorrection	= mdb.masterTourLiveCorrection;
						masterTourStoryDetail		= mdb.masterTourStoryDetail;
						masterTourArea				= mdb.masterTourArea;
						masterTourLiveDetail		= mdb.masterTourLiveDetail;
						masterTourTrendLive			= mdb.masterTourTrendLive;
						masterTourLiveExclude		= mdb.masterTourLiveExclude;
						masterTourScoreRankDisp		= mdb.masterTourScoreRankDisp;
						masterTourScoreRankReward	= mdb.masterTourScoreRankReward;
						masterTourLiveItem			= mdb.masterTourLiveItem;
						_databases.Add("master_tour", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_tour");
						if (bundleName.EndsWith(".bdb")) {
							masterTourData				= new MasterTourData(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_DATA));
							masterTourPointReward		= new MasterTourPointReward(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_POINT_REWARD));
							masterTourAudienceReward	= new MasterTourAudienceReward(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_AUDIENCE_REWARD));
							masterTourLiveCorrection	= new MasterTourLiveCorrection(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_LIVE_CORRECTION));
							masterTourStoryDetail		= new MasterTourStoryDetail(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_STORY_DETAIL));
							masterTourArea				= new MasterTourArea(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_AREA));
							masterTourLiveDetail		= new MasterTourLiveDetail(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_LIVE_DETAIL));
							masterTourTrendLive			= new MasterTourTrendLive(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_TREND_LIVE));
							masterTourLiveExclude		= new MasterTourLiveExclude(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_LIVE_EXCLUDE));
							masterTourScoreRankDisp		= new MasterTourScoreRankDisp(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_SCORE_RANK_DISP));
							masterTourScoreRankReward	= new MasterTourScoreRankReward(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_SCORE_RANK_REWARD));
							masterTourLiveItem			= new MasterTourLiveItem(ParseCsvFromBdb(CSVPATH_TOUR_TOUR_LIVE_ITEM));
						} else {
							masterTourData				= new MasterTourData(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_DATA));
							masterTourPointReward		= new MasterTourPointReward(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_POINT_REWARD));
							masterTourAudienceReward	= new MasterTourAudienceReward(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_AUDIENCE_REWARD));
							masterTourLiveCorrection	= new MasterTourLiveCorrection(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_CORRECTION));
							masterTourStoryDetail		= new MasterTourStoryDetail(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_STORY_DETAIL));
							masterTourArea				= new MasterTourArea(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_AREA));
							masterTourLiveDetail		= new MasterTourLiveDetail(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_DETAIL));
							masterTourTrendLive			= new MasterTourTrendLive(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_TREND_LIVE));
							masterTourLiveExclude		= new MasterTourLiveExclude(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_EXCLUDE));
							masterTourScoreRankDisp		= new MasterTourScoreRankDisp(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_SCORE_RANK_DISP));
							masterTourScoreRankReward	= new MasterTourScoreRankReward(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_SCORE_RANK_REWARD));
							masterTourLiveItem			= new MasterTourLiveItem(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_ITEM));
						}
					}
				} else {
					masterTourData				= new MasterTourData(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_DATA));
					masterTourPointReward		= new MasterTourPointReward(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_POINT_REWARD));
					masterTourAudienceReward	= new MasterTourAudienceReward(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_AUDIENCE_REWARD));
					masterTourLiveCorrection	= new MasterTourLiveCorrection(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_CORRECTION));
					masterTourStoryDetail		= new MasterTourStoryDetail(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_STORY_DETAIL));
					masterTourArea				= new MasterTourArea(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_AREA));
					masterTourLiveDetail		= new MasterTourLiveDetail(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_DETAIL));
					masterTourTrendLive			= new MasterTourTrendLive(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_TREND_LIVE));
					masterTourLiveExclude		= new MasterTourLiveExclude(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_EXCLUDE));
					masterTourScoreRankDisp		= new MasterTourScoreRankDisp(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_SCORE_RANK_DISP));
					masterTourScoreRankReward	= new MasterTourScoreRankReward(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_SCORE_RANK_REWARD));
					masterTourLiveItem			= new MasterTourLiveItem(ParseCsvFromTextAsset(CSVPATH_TOUR_TOUR_LIVE_ITEM));
				}
				break;
			#endregion
			#region namecardset
			// One table, masterNamecardBg.
			case "master_namecard":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterNamecardDatabase mdb	= new MasterNamecardDatabase(_masterDbProxy);
						masterNamecardBg			= mdb.masterNamecardBg;
						_databases.Add("master_namecard", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_namecard");
						if (bundleName.EndsWith(".bdb")) {
							masterNamecardBg		= new MasterNamecardBg(ParseCsvFromBdb(CSVPATH_NAMECARD_NAMECARD_BG));
						} else {
							masterNamecardBg		= new MasterNamecardBg(ParseCsvFromTextAsset(CSVPATH_NAMECARD_NAMECARD_BG));
						}
					}
				} else {
					masterNamecardBg		= new MasterNamecardBg(ParseCsvFromTextAsset(CSVPATH_NAMECARD_NAMECARD_BG));
				}
				break;
			#endregion
			#region titleset
			// One table, masterTitlePattern.
			case "master_title":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterTitleDatabase mdb	= new MasterTitleDatabase(_masterDbProxy);
						masterTitlePattern		= mdb.masterTitlePattern;
						_databases.Add("master_title", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_title");
						if (bundleName.EndsWith(".bdb")) {
							masterTitlePattern		= new MasterTitlePattern(ParseCsvFromBdb(CSVPATH_TITLE_TITLE_PATTERN));
						} else {
							masterTitlePattern		= new MasterTitlePattern(ParseCsvFromTextAsset(CSVPATH_TITLE_TITLE_PATTERN));
						}
					}
				} else {
					masterTitlePattern		= new MasterTitlePattern(ParseCsvFromTextAsset(CSVPATH_TITLE_TITLE_PATTERN));
				}
				break;
			#endregion
			#region announceset
			// Three tables: masterAnnounceData plus its two animation tables.
			case "master_announce":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterAnnounceDatabase mdb	= new MasterAnnounceDatabase(_masterDbProxy);
						masterAnnounceData			= mdb.masterAnnounceData;
						masterAnnounceAnimData		= mdb.masterAnnounceAnimData;
						masterAnnounceAnimDetailData= mdb.masterAnnounceAnimDetailData;
						_databases.Add("master_announce", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_announce");
						if (bundleName.EndsWith(".bdb")) {
							masterAnnounceData			= new MasterAnnounceData(ParseCsvFromBdb(CSVPATH_ANNOUNCE_ANNOUNCE_DATA));
							masterAnnounceAnimData		= new MasterAnnounceAnimData(ParseCsvFromBdb(CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DATA));
							masterAnnounceAnimDetailData= new MasterAnnounceAnimDetailData(ParseCsvFromBdb(CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DETAIL_DATA));
						} else {
							masterAnnounceData			= new MasterAnnounceData(ParseCsvFromTextAsset(CSVPATH_ANNOUNCE_ANNOUNCE_DATA));
							masterAnnounceAnimData		= new MasterAnnounceAnimData(ParseCsvFromTextAsset(CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DATA));
							masterAnnounceAnimDetailData= new MasterAnnounceAnimDetailData(ParseCsvFromTextAsset(CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DETAIL_DATA));
						}
					}
				} else {
					masterAnnounceData			= new MasterAnnounceData(ParseCsvFromTextAsset(CSVPATH_ANNOUNCE_ANNOUNCE_DATA));
					masterAnnounceAnimData		= new MasterAnnounceAnimData(ParseCsvFromTextAsset(CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DATA));
					masterAnnounceAnimDetailData= new MasterAnnounceAnimDetailData(ParseCsvFromTextAsset(CSVPATH_ANNOUNCE_ANNOUNCE_ANIM_DETAIL_DATA));
				}
				break;
			#endregion
			#region exchangeset
			// One table, masterExchangeShopItem, from Master/exchange/exchange_shop_item on the
			// CSV routes.
			case "master_exchange":
				if (SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle ()) {
					if (_masterDbProxy != null) {
						MasterExchangeDatabase mdb	= new MasterExchangeDatabase(_masterDbProxy);
						masterExchangeShopItem		= mdb.masterExchangeShopItem;
						_databases.Add("master_exchange", mdb);
					} else {
						string bundleName = GetMasterAssetFileName("master_exchange");
						if (bundleName.EndsWith(".bdb")) {
							masterExchangeShopItem = new MasterExchangeShopItem(ParseCsvFromBdb(CSVPATH_EXCHANGE_EXCHANGE_SHOP_ITEM));
						} else {
							masterExchangeShopItem = new MasterExchangeShopItem(ParseCsvFromTextAsset(CSVPATH_EXCHANGE_EXCHANGE_SHOP_ITEM));
						}
					}
				} else {
					masterExchangeShopItem = new MasterExchangeShopItem(ParseCsvFromTextAsset(CSVPATH_EXCHANGE_EXCHANGE_SHOP_ITEM));
				}
				break;
			#endregion
			// Any other name, such as "master_Card" or "master_card.mdb", changes nothing and
			// reports false.
			default:
				bHandled = false;
				break;
			}

			// True for every name that matched a case, whichever branch filled it.
			return bHandled;
		}

		/// <summary>
		/// Calls Unload on each registered mdb-backed Database object, then closes the SQLite
		/// connection. The dictionary entries, the proxy reference and the table properties are
		/// left as they are, and CSV-built tables are not touched; ForceResetDatabases adds the
		/// clearing step.
		/// </summary>
		public void UnloadDatabases()
		{
			foreach (KeyValuePair<string, AbstractMasterDatabase> pair in _databases) {
				pair.Value.Unload();
			}

			// Without master.mdb the proxy was never created, so the null check skips closing.
			if (_masterDbProxy != null) {
				_masterDbProxy.CloseDB();
			}
		}

		/// <summary>
		/// A full reset of the mdb route: unload and close, then drop the Database objects and the
		/// connection, so that the next SetupMasterGroup opens master.mdb again and can add every
		/// group key anew. OnDestroy calls this as well.
		/// </summary>
		public void ForceResetDatabases()
		{
			UnloadDatabases();
			// Clearing is needed because Dictionary.Add throws on a key that is already present.
			_databases.Clear();
			// Setting null, rather than keeping the closed proxy, makes the null check in
			// SetupMasterGroup open a new connection.
			_masterDbProxy = null;
		}
		#endregion
		#region mdb以外
		/// <summary>
		/// Two tables outside the mdb and bdb scheme. LoadMasterDataCoroutine always reads them as
		/// CSV through GetCsvFromAssetBundle after all groups are done, and SetupMasterData always
		/// requests 3d_live.unity3d and 3d_chara_data.unity3d. They are not in _databases, so
		/// UnloadDatabases does not release them.
		/// </summary>
		public Master3dLive				master3dLive			{ get; private set; }
		public Master3DCharaData		master3DCharaData		{ get; private set; }
		#endregion

		#region // setup
		/// <summary>
		/// Keeps a single manager: a component that is not the registered singleton instance
		/// removes itself (the component only, not its GameObject) before doing anything else.
		/// </summary>
		private void Awake()
		{
			if (this != SingletonMonoBehaviour<MasterDataManager>.instance) {
				Destroy(this);
				return;
			}
		}
		/// <summary>
		/// Runs as a coroutine that polls once per frame until the boot flag and ResourcesManager
		/// report ready, then fixes the static text region and raises _isRedy. Master tables are
		/// not loaded here; SetupMasterData does that when it is called.
		/// </summary>
		IEnumerator Start()
		{
			// yield return 0 waits one frame. There is no timeout, so if either flag never becomes
			// true, this manager never becomes ready.
			while (!Cute.BootGame.IsBootCute) { yield return 0; }
			while (!SingletonMonoBehaviour<ResourcesManager>.instance.isRedy) { yield return 0; }

			// This has to come before _isRedy is raised, so that anyone waiting on readiness gets
			// JP text from GetStaticText.
			SetRegionCode();

			_isRedy = true;
		}
		#endregion
		#region // setupMasterData

		/// <summary>
		/// Returns the constant 3 whatever groups or tables are loaded.
		/// </summary>
		public int GetMasterCount()
		{
			//以下の3件は別途カウントできないのためハードコードにて設定
			// announce_data.csv
			// caption.csv
			// candidate.csv
			return 3;
		}

		/// <summary>
		/// Coroutine that prepares all master data: collect asset names, credit assets that need no
		/// download to the progress UI, download and load them, build the tables, initialize the
		/// quality and work-data managers, then hand the assets back to ResourcesManager. The frame
		/// rate is capped at 60 for loading and at 30 at the end. If LoadMasterDataCoroutine fails
		/// it never returns, so the later steps do not run and the cap stays at 60.
		/// </summary>
		public IEnumerator SetupMasterData(Loading progressUi = null)
		{
			// The two 3D bundles are always requested, because master3dLive and master3DCharaData
			// are read from text assets in every mode.
			List<string> masterAssetList = new List<string> {
				"3d_chara_data.unity3d",
				"3d_live.unity3d",
			};

			// master.mdb (if exists) or *.bdb (if exists)
			if (Cute.Toolbox.AssetManager.GetAssetHandle("master.mdb") != null) {
				// A single master.mdb takes the place of all per-group .bdb files. When it exists
				// no .bdb is requested, which matches SetupMasterGroup, where
				// GetMasterAssetFileName is only reached while the proxy is null.
				masterAssetList.Add("master.mdb");
			} else {
				// Without master.mdb, only the .bdb files the asset manager has handles for are
				// requested, and a group with none gets no entry and loads from text assets. For
				// example, if only master_card.bdb and master_live.bdb exist, the list holds the
				// two 3D bundles plus those two files.
				foreach (string group in GetKnownMasterGroups()) {
					if (Cute.Toolbox.AssetManager.GetAssetHandle(group + ".bdb") != null) {
						masterAssetList.Add(group + ".bdb");
					}
				}
			}

			// With a progress UI, the assets are counted before the download starts.
			if (progressUi != null) {
				foreach (string assetName in masterAssetList) {
					var handle = Cute.Toolbox.AssetManager.GetAssetHandle(assetName);
					// Only handles whose isReDownloadAsset is false add one to the downloaded
					// count.
					if (!handle.isReDownloadAsset) {
						progressUi.AddDownloadedNum(1);
					}
				}
			}

			// Waits until the whole list is downloaded and loaded before any table is parsed,
			// because the CSV loaders and the master.mdb open read these assets.
			yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(
				masterAssetList, null));

			// Unity ignores targetFrameRate while vSyncCount is non-zero, so vsync is turned off
			// first to let the 60 fps cap apply while tables load.
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60; // VSyncを切っている為設定

			// On failure this inner coroutine shows the error popup and never finishes, so in that
			// case execution does not continue past this point.
			yield return StartCoroutine(LoadMasterDataCoroutine());

			// Runs only after every group has been set up, so any master table it reads is already
			// in place; the same holds for WorkDataManager below.
			SingletonMonoBehaviour<Cute.QualityManager>.instance.Initialize();

			//UIで使用するワークデータを初期化モジュールにて読み込む
			SingletonMonoBehaviour<WorkDataManager>.instance.Initialize();

			// 再DLが不要な場合はrelease
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(masterAssetList);

			QualitySettings.vSyncCount = 0; // VSyncを切っている為、fpsを制限する
			// The 30 fps cap set here is what stays in effect once SetupMasterData returns
			// normally.
			Application.targetFrameRate = 30;
		}
		#endregion
		#region // C#化マスタ取得
		/// <summary>
		/// Maps the region code to a StaticText region. Both branches choose JP, so "JP", "US" or
		/// any other code all give StaticText.Region.JP; a new region needs its own case here and
		/// in GetStaticText.
		/// </summary>
		private void SetRegionCode()
		{
			switch( _regionCode ) {
			case "JP":
				_staticTextRegion	= StaticText.Region.JP;
				break;
			default:
				_staticTextRegion	= StaticText.Region.JP;
				break;
			}
		}


		/// <summary>
		/// Looks up static text by the name of a TextId member, such as "System0039". Enum.Parse
		/// here is case-sensitive and also accepts numeric text, so "12" parses to the TextId value
		/// 12 even if no member has that value.
		/// </summary>
		public string GetStaticTextUnsafeFromString( string key )
		{
			StaticText.TextId textIdValue;
			try {
				textIdValue = (StaticText.TextId)Enum.Parse( typeof(StaticText.TextId), key );
			} catch (Exception) {
				// A null or unknown name throws inside the try and yields an empty string, so
				// callers cannot tell a missing key from an empty text.
				return string.Empty;
			}
			return this.GetStaticText( textIdValue );
		}

		/// <summary>
		/// Returns the text for textId from the current region's table. Only JP has a case, so any
		/// other region value gives an empty string.
		/// </summary>
		public string GetStaticText( StaticText.TextId textId )
		{
			switch( this._staticTextRegion ) {
			case StaticText.Region.JP:
				return StaticText.JP.Get( textId );
			}
			return String.Empty;
		}
		#endregion
		#region // csv関連共通機能
		/// <summary>
		/// ダウンロード済みの csv ファイルのパースを行う.
		/// </summary>
		/// <param name="objectPath">読み込む CSV の assetbundle パス</param>
		public ArrayList GetCsvFromAssetBundle(string objectPath)
		{
			// Any failure while loading or parsing is rethrown with the asset path appended to its
			// message.
			try {
				// Same rule as ParseCsvFromTextAsset. A missing or non-text asset throws on
				// ToString, and the catch below rethrows it. The header line is kept as the first
				// row: the 3D tables read their columns by its names.
				TextAsset textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(objectPath) as TextAsset;
				return Cute.Utility.ConvertCSV(textAsset.ToString(), false);
			} catch (System.Exception exception) {
				// The new System.Exception carries the old message followed by "\nFailed to load
				// <path>"; the original exception is not passed as InnerException.
				// LoadMasterDataCoroutine catches it without reading the message.
				string additionalMessage = string.Format( "\nFailed to load {0}", objectPath );
				throw new System.Exception( exception.Message + additionalMessage );
			}
		}
		#endregion
		#region // csv取得
		/// <summary>
		/// マスタデータ取得処理.
		/// </summary>
		/// <returns>The master data coroutine.</returns>
		private IEnumerator LoadMasterDataCoroutine()
		{
			// The flag carries the failure out of the try block, because C# does not allow yield
			// return inside a try that has a catch clause, and the wait below has to yield.
			bool isException = false;
			try {
				// Each known group is set up in turn. The return value is ignored, so a group
				// without a case stays unset without raising an error.
				foreach(string group in GetKnownMasterGroups())
				{
					SetupMasterGroup(group);
				}

				// Read after all groups and, unlike them, always as text through
				// GetCsvFromAssetBundle, whatever the asset bundle mode.
				master3dLive = new Master3dLive(GetCsvFromAssetBundle("3d/Live/3d_live_data"));

				master3DCharaData = new Master3DCharaData(GetCsvFromAssetBundle("3D/Live/3d_chara_data"));

			} catch (Exception) {
				// Any exception type from any group or 3D table ends up here. Groups set before
				// the failure keep their new tables.
				isException = true;
			}

			if (isException) {
				// Static text does not come from the master tables, so the popup title and message
				// are available even when master loading has failed.
				string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0039);
				string errorText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0040);

				// Handed to the popup as its callback; it stores a fixed string under the RES_VER
				// save key and then performs a software reset.
				System.Action popupReset = delegate() {
					Cute.Toolbox.SavedataManager.SetString("RES_VER", "10022900");
					Cute.ISoftwareReset.SoftwareReset();
				};

				// The popup is opened without waiting on it; the coroutine goes straight into the
				// loop below.
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorText, Popup.eButtonType.TITLE, null, popupReset, true);

				// Never ends. SetupMasterData yields on this coroutine, so it stays suspended and
				// skips QualityManager, WorkDataManager and the asset release, leaving the popup's
				// reset callback as the only way forward.
				while (true) { yield return 0; }
			}
		}
		#endregion
		#endregion
	}
}
