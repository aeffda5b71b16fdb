/*
 * Gives a set of per-table objects shared access to one SQLite database held by a DBProxy. The
 * constructor stores the proxy and then builds the table objects, handing each of them this
 * instance so they can get their SQL from the getters below. Every query is built through
 * _GetOpenedDBProxy, which opens the connection when it is needed. Keyed lookups are prepared once
 * and cached in fields until Unload disposes and clears them; the next getter call then prepares
 * them again. Select-all queries are built fresh on every call and never cached.
 */
using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// Overrides Unload and Query from AbstractMasterDatabase. The other members are cached keyed
	/// statements and one uncached select-all getter for each table queried here.
	/// </summary>
	public class MasterLiveDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Created through a factory method instead of a constructor, and Unload below does not
		/// call into it.
		/// </summary>
		public MasterCyalumeColorData masterCyalumeColorData { get; private set; }
		/// <summary>
		/// Each table property is assigned once in the constructor, and the private setters keep
		/// outside code from replacing one.
		/// </summary>
		public MasterLiveTutorial masterLiveTutorial { get; private set; }
		public MasterLiveAchievementReward masterLiveAchievementReward { get; private set; }
		public MasterLiveBgReplace masterLiveBgReplace { get; private set; }
		public MasterLiveDailyBonusDrop masterLiveDailyBonusDrop { get; private set; }
		public MasterLiveData masterLiveData { get; private set; }
		public MasterLiveDetail masterLiveDetail { get; private set; }
		public MasterLiveSeasonData masterLiveSeasonData { get; private set; }
		public MasterMusicData masterMusicData { get; private set; }
		public MasterMusicInfo masterMusicInfo { get; private set; }
		public MasterMusicVocalist masterMusicVocalist { get; private set; }
		public MasterLiveNotesNumber masterLiveNotesNumber { get; private set; }
		public MasterMasterPlusTerm masterMasterPlusTerm { get; private set; }
		public MasterMasterPlusGroup1 masterMasterPlusGroup1 { get; private set; }
		public MasterMasterPlusGroup2 masterMasterPlusGroup2 { get; private set; }
		public MasterMasterPlusGroup3 masterMasterPlusGroup3 { get; private set; }

		/// <summary>
		/// The one connection behind every query in this class. It may arrive closed, and
		/// _GetOpenedDBProxy opens it when needed using the path the proxy itself carries; nothing
		/// in this class closes it.
		/// </summary>
		private Sqlite3Plugin.DBProxy _dbProxy;

		/// <summary>
		/// The proxy is stored before any table object is built, so a table constructor that calls
		/// back into a getter already finds a connection to open. If the assignment moved below
		/// those lines, _dbProxy would still be null at that point.
		/// </summary>
		public MasterLiveDatabase(Sqlite3Plugin.DBProxy dbProxy)
		{
			this._dbProxy = dbProxy;

			this.masterCyalumeColorData = MasterCyalumeColorData.CreateFromSchemalessTable(this);
			this.masterLiveTutorial = new Stage.MasterLiveTutorial(this);
			this.masterLiveAchievementReward = new Stage.MasterLiveAchievementReward(this);
			this.masterLiveBgReplace = new Stage.MasterLiveBgReplace(this);
			this.masterLiveDailyBonusDrop = new Stage.MasterLiveDailyBonusDrop(this);
			this.masterLiveData = new Stage.MasterLiveData(this);
			this.masterLiveDetail = new Stage.MasterLiveDetail(this);
			this.masterLiveSeasonData = new Stage.MasterLiveSeasonData(this);
			this.masterMusicData = new Stage.MasterMusicData(this);
			this.masterMusicInfo = new Stage.MasterMusicInfo(this);
			this.masterMusicVocalist = new Stage.MasterMusicVocalist(this);
			this.masterLiveNotesNumber = new Stage.MasterLiveNotesNumber(this);
			this.masterMasterPlusTerm = new Stage.MasterMasterPlusTerm(this);
			this.masterMasterPlusGroup1 = new Stage.MasterMasterPlusGroup1(this);
			this.masterMasterPlusGroup2 = new Stage.MasterMasterPlusGroup2(this);
			this.masterMasterPlusGroup3 = new Stage.MasterMasterPlusGroup3(this);
		}

		/// <summary>
		/// Returns the shared proxy, opening it first when IsOpened reports it closed. The check
		/// runs on every call, so a connection closed elsewhere is opened again by the next query
		/// that needs it. The path passed to Open is read back from the proxy, so this class keeps
		/// no copy of its own.
		/// </summary>
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
		{
			if (!this._dbProxy.IsOpened())
			{
				this._dbProxy.Open(this._dbProxy.dbPath);
			}
			return this._dbProxy;
		}

		/// <summary>
		/// Releases the cached prepared statements, then unloads the table objects. Each field is
		/// set back to null after Dispose, so the matching getter prepares a fresh statement on its
		/// next call, and a second Unload skips statements already released instead of disposing
		/// them twice. The connection stays as it is. Query objects returned by Query or by the
		/// select-all getters are not tracked here and are left to their callers.
		/// </summary>
		public override void Unload()
		{
			if (this._selectQuery_masterLiveTutorial != null)
			{
				this._selectQuery_masterLiveTutorial.Dispose();
				this._selectQuery_masterLiveTutorial = null;
			}
			if (this._selectQuery_masterLiveAchievementReward != null)
			{
				this._selectQuery_masterLiveAchievementReward.Dispose();
				this._selectQuery_masterLiveAchievementReward = null;
			}
			if (this._indexedSelectQuery_liveAchievementReward_typeId != null)
			{
				this._indexedSelectQuery_liveAchievementReward_typeId.Dispose();
				this._indexedSelectQuery_liveAchievementReward_typeId = null;
			}
			if (this._selectQuery_masterLiveBgReplace != null)
			{
				this._selectQuery_masterLiveBgReplace.Dispose();
				this._selectQuery_masterLiveBgReplace = null;
			}
			if (this._indexedSelectQuery_liveBgReplace_seasonId != null)
			{
				this._indexedSelectQuery_liveBgReplace_seasonId.Dispose();
				this._indexedSelectQuery_liveBgReplace_seasonId = null;
			}
			if (this._selectQuery_masterLiveDailyBonusDrop != null)
			{
				this._selectQuery_masterLiveDailyBonusDrop.Dispose();
				this._selectQuery_masterLiveDailyBonusDrop = null;
			}
			if (this._selectQuery_masterLiveData != null)
			{
				this._selectQuery_masterLiveData.Dispose();
				this._selectQuery_masterLiveData = null;
			}
			if (this._selectQuery_masterLiveDetail != null)
			{
				this._selectQuery_masterLiveDetail.Dispose();
				this._selectQuery_masterLiveDetail = null;
			}
			if (this._selectQuery_masterLiveSeasonData != null)
			{
				this._selectQuery_masterLiveSeasonData.Dispose();
				this._selectQuery_masterLiveSeasonData = null;
			}
			if (this._selectQuery_masterMusicData != null)
			{
				this._selectQuery_masterMusicData.Dispose();
				this._selectQuery_masterMusicData = null;
			}
			if (this._selectQuery_masterMusicInfo != null)
			{
				this._selectQuery_masterMusicInfo.Dispose();
				this._selectQuery_masterMusicInfo = null;
			}
			if (this._selectQuery_masterMusicVocalist != null)
			{
				this._selectQuery_masterMusicVocalist.Dispose();
				this._selectQuery_masterMusicVocalist = null;
			}
			if (this._indexedSelectQuery_musicVocalist_musicDataId != null)
			{
				this._indexedSelectQuery_musicVocalist_musicDataId.Dispose();
				this._indexedSelectQuery_musicVocalist_musicDataId = null;
			}
			if (this._indexedSelectQuery_musicVocalist_charaId != null)
			{
				this._indexedSelectQuery_musicVocalist_charaId.Dispose();
				this._indexedSelectQuery_musicVocalist_charaId = null;
			}
			if (this._selectQuery_masterLiveNotesNumber != null)
			{
				this._selectQuery_masterLiveNotesNumber.Dispose();
				this._selectQuery_masterLiveNotesNumber = null;
			}
			if (this._selectQuery_masterMasterPlusTerm != null)
			{
				this._selectQuery_masterMasterPlusTerm.Dispose();
				this._selectQuery_masterMasterPlusTerm = null;
			}
			if (this._selectQuery_masterMasterPlusGroup1 != null)
			{
				this._selectQuery_masterMasterPlusGroup1.Dispose();
				this._selectQuery_masterMasterPlusGroup1 = null;
			}
			if (this._selectQuery_masterMasterPlusGroup2 != null)
			{
				this._selectQuery_masterMasterPlusGroup2.Dispose();
				this._selectQuery_masterMasterPlusGroup2 = null;
			}
			if (this._selectQuery_masterMasterPlusGroup3 != null)
			{
				this._selectQuery_masterMasterPlusGroup3.Dispose();
				this._selectQuery_masterMasterPlusGroup3 = null;
			}

			// Table objects are unloaded only after the cached statements are released, and the
			// null checks let this part run even if a property was never assigned.
			if (masterLiveTutorial != null) masterLiveTutorial.Unload();
			if (masterLiveAchievementReward != null) masterLiveAchievementReward.Unload();
			if (masterLiveBgReplace != null) masterLiveBgReplace.Unload();
			if (masterLiveDailyBonusDrop != null) masterLiveDailyBonusDrop.Unload();
			if (masterLiveData != null) masterLiveData.Unload();
			if (masterLiveDetail != null) masterLiveDetail.Unload();
			if (masterLiveSeasonData != null) masterLiveSeasonData.Unload();
			if (masterMusicData != null) masterMusicData.Unload();
			if (masterMusicInfo != null) masterMusicInfo.Unload();
			if (masterMusicVocalist != null) masterMusicVocalist.Unload();
			if (masterLiveNotesNumber != null) masterLiveNotesNumber.Unload();
			if (masterMasterPlusTerm != null) masterMasterPlusTerm.Unload();
			if (masterMasterPlusGroup1 != null) masterMasterPlusGroup1.Unload();
			if (masterMasterPlusGroup2 != null) masterMasterPlusGroup2.Unload();
			if (masterMasterPlusGroup3 != null) masterMasterPlusGroup3.Unload();
		}

		/// <summary>
		/// Runs caller-supplied SQL on the opened connection. The result is not kept by this class
		/// and is not touched by Unload.
		/// </summary>
		public override Sqlite3Plugin.Query Query(string sql)
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query(sql);
		}

		/// <summary>
		/// Null means the statement has not been prepared yet or was released by Unload, and the
		/// getter below fills it when it is first needed.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveTutorial = null;

		/// <summary>
		/// Prepares the keyed lookup on the first call and returns that same instance on every
		/// later call until Unload, so all callers share one statement. The single placeholder
		/// binds `id`, which is why `id` is not among the returned columns: the caller already has
		/// it.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveTutorial()
		{
			if (this._selectQuery_masterLiveTutorial == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				this._selectQuery_masterLiveTutorial = openedDbProxy.PreparedQuery("SELECT `start_date`,`end_date` FROM `live_tutorial` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveTutorial;
		}

		/// <summary>
		/// Builds a new query on each call, with `id` as the first column ahead of the fields the
		/// keyed lookup returns. Later select-all getters follow this shape wherever their table
		/// has an `id` key.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_LiveTutorial()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`start_date`,`end_date` FROM `live_tutorial`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveAchievementReward = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveAchievementReward()
		{
			if (this._selectQuery_masterLiveAchievementReward == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Column order fixes the result positions. The three rewards come as type, reward
				// and count triples after type_id, achievement_type and achievement_rank, so
				// reward_num_2 is the ninth column here and the tenth in the select-all query,
				// which puts `id` first.
				this._selectQuery_masterLiveAchievementReward = openedDbProxy.PreparedQuery("SELECT `type_id`,`achievement_type`,`achievement_rank`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2`,`reward_type_3`,`reward_3`,`reward_num_3` FROM `live_achievement_reward` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveAchievementReward;
		}

		/// <summary>
		/// A second cached statement on the same table, filtered by type_id instead of `id`, with
		/// `id` returned in place of the filter column.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_liveAchievementReward_typeId = null;

		/// <summary>
		/// Unlike the `id` lookup, nothing in this statement limits the result to one row, so
		/// callers should expect a set of rows.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_LiveAchievementReward_TypeId()
		{
			if (this._indexedSelectQuery_liveAchievementReward_typeId == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				this._indexedSelectQuery_liveAchievementReward_typeId = openedDbProxy.PreparedQuery("SELECT `id`,`achievement_type`,`achievement_rank`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2`,`reward_type_3`,`reward_3`,`reward_num_3` FROM `live_achievement_reward` WHERE `type_id`=?;");
			}
			return this._indexedSelectQuery_liveAchievementReward_typeId;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveAchievementReward()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`type_id`,`achievement_type`,`achievement_rank`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2`,`reward_type_3`,`reward_3`,`reward_num_3` FROM `live_achievement_reward`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveBgReplace = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveBgReplace()
		{
			if (this._selectQuery_masterLiveBgReplace == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Keyed by `id`. The season_id lookup below returns the same fields with `id` in
				// place of the filter column, so both results share the last four columns in the
				// same order.
				this._selectQuery_masterLiveBgReplace = openedDbProxy.PreparedQuery("SELECT `season_id`,`set_type`,`before_bg_id`,`after_bg_id`,`include_live_id` FROM `live_bg_replace` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveBgReplace;
		}

		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_liveBgReplace_seasonId = null;

		/// <summary>
		/// Filters by season_id. As with the reward type lookup, nothing here limits the result to
		/// one row.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_LiveBgReplace_SeasonId()
		{
			if (this._indexedSelectQuery_liveBgReplace_seasonId == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				this._indexedSelectQuery_liveBgReplace_seasonId = openedDbProxy.PreparedQuery("SELECT `id`,`set_type`,`before_bg_id`,`after_bg_id`,`include_live_id` FROM `live_bg_replace` WHERE `season_id`=?;");
			}
			return this._indexedSelectQuery_liveBgReplace_seasonId;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveBgReplace()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`season_id`,`set_type`,`before_bg_id`,`after_bg_id`,`include_live_id` FROM `live_bg_replace`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveDailyBonusDrop = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveDailyBonusDrop()
		{
			if (this._selectQuery_masterLiveDailyBonusDrop == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Single-column result: the `img` value of the row whose `id` is bound.
				this._selectQuery_masterLiveDailyBonusDrop = openedDbProxy.PreparedQuery("SELECT `img` FROM `live_daily_bonus_drop` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveDailyBonusDrop;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveDailyBonusDrop()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`img` FROM `live_daily_bonus_drop`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveData = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveData()
		{
			if (this._selectQuery_masterLiveData == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Returns 21 columns in a fixed order that does not follow the names. difficulty_1
				// to difficulty_4 sit at positions 3 to 6, while difficulty_5 comes twentieth,
				// after end_date and event_type. In the select-all query below every position
				// shifts one later because `id` comes first, so difficulty_5 becomes the
				// twenty-first column.
				this._selectQuery_masterLiveData = openedDbProxy.PreparedQuery("SELECT `music_data_id`,`sort`,`difficulty_1`,`difficulty_2`,`difficulty_3`,`difficulty_4`,`circle_type`,`live_bg`,`cyalume`,`chara_all_flag`,`chara_id`,`type`,`sp_type`,`jacket_id`,`prp_flag`,`release_type`,`start_date`,`end_date`,`event_type`,`difficulty_5`,`member_number` FROM `live_data` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveData()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`music_data_id`,`sort`,`difficulty_1`,`difficulty_2`,`difficulty_3`,`difficulty_4`,`circle_type`,`live_bg`,`cyalume`,`chara_all_flag`,`chara_id`,`type`,`sp_type`,`jacket_id`,`prp_flag`,`release_type`,`start_date`,`end_date`,`event_type`,`difficulty_5`,`member_number` FROM `live_data`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveDetail = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveDetail()
		{
			if (this._selectQuery_masterLiveDetail == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Returns 29 columns per detail row. The rank thresholds come last: four combo
				// conditions followed by four clear conditions, S through C. A reader that indexes
				// by position must match this order, and the select-all query shifts each position
				// by one for the leading `id`.
				this._selectQuery_masterLiveDetail = openedDbProxy.PreparedQuery("SELECT `live_data_id`,`difficulty_type`,`stamina`,`speed`,`level_vocal`,`level_dance`,`level_visual`,`rank_s_condition`,`get_money`,`get_exp`,`need_param`,`get_love`,`open_category`,`open_value`,`next_category_1`,`next_value_1`,`next_category_2`,`next_value_2`,`next_category_3`,`next_value_3`,`achievement_reward_type`,`combo_s_condition`,`combo_a_condition`,`combo_b_condition`,`combo_c_condition`,`clear_s_condition`,`clear_a_condition`,`clear_b_condition`,`clear_c_condition` FROM `live_detail` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveDetail;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveDetail()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`live_data_id`,`difficulty_type`,`stamina`,`speed`,`level_vocal`,`level_dance`,`level_visual`,`rank_s_condition`,`get_money`,`get_exp`,`need_param`,`get_love`,`open_category`,`open_value`,`next_category_1`,`next_value_1`,`next_category_2`,`next_value_2`,`next_category_3`,`next_value_3`,`achievement_reward_type`,`combo_s_condition`,`combo_a_condition`,`combo_b_condition`,`combo_c_condition`,`clear_s_condition`,`clear_a_condition`,`clear_b_condition`,`clear_c_condition` FROM `live_detail`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveSeasonData = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveSeasonData()
		{
			if (this._selectQuery_masterLiveSeasonData == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Only the season name and end date are selected for a season; no start date is
				// read here.
				this._selectQuery_masterLiveSeasonData = openedDbProxy.PreparedQuery("SELECT `season_name`,`end_date` FROM `live_season_data` WHERE `id`=?;");
			}
			return this._selectQuery_masterLiveSeasonData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveSeasonData()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`season_name`,`end_date` FROM `live_season_data`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMusicData = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MusicData()
		{
			if (this._selectQuery_masterMusicData == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Keyed by `id`. name_sort is selected last, after the sound timing fields, so it
				// is the seventh column here and the eighth in the select-all query.
				this._selectQuery_masterMusicData = openedDbProxy.PreparedQuery("SELECT `name`,`bpm`,`composer`,`lyricist`,`sound_offset`,`sound_length`,`name_sort` FROM `music_data` WHERE `id`=?;");
			}
			return this._selectQuery_masterMusicData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MusicData()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`name`,`bpm`,`composer`,`lyricist`,`sound_offset`,`sound_length`,`name_sort` FROM `music_data`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMusicInfo = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MusicInfo()
		{
			if (this._selectQuery_masterMusicInfo == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Single text column for the bound `id`.
				this._selectQuery_masterMusicInfo = openedDbProxy.PreparedQuery("SELECT `discription` FROM `music_info` WHERE `id`=?;");
			}
			return this._selectQuery_masterMusicInfo;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MusicInfo()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`discription` FROM `music_info`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMusicVocalist = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MusicVocalist()
		{
			if (this._selectQuery_masterMusicVocalist == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// This table is looked up without an `id` column. A row is found by the pair
				// music_data_id and chara_id, bound to the two placeholders in that order, so
				// callers must bind the arguments in that same order.
				this._selectQuery_masterMusicVocalist = openedDbProxy.PreparedQuery("SELECT `disp_order` FROM `music_vocalist` WHERE `music_data_id`=? AND `chara_id`=?;");
			}
			return this._selectQuery_masterMusicVocalist;
		}

		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_musicVocalist_musicDataId = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_MusicVocalist_MusicDataId()
		{
			if (this._indexedSelectQuery_musicVocalist_musicDataId == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Lists the vocalist rows for one music_data_id. Each row returns chara_id and
				// disp_order, the columns the filter does not fix.
				this._indexedSelectQuery_musicVocalist_musicDataId = openedDbProxy.PreparedQuery("SELECT `chara_id`,`disp_order` FROM `music_vocalist` WHERE `music_data_id`=?;");
			}
			return this._indexedSelectQuery_musicVocalist_musicDataId;
		}

		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_musicVocalist_charaId = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_MusicVocalist_CharaId()
		{
			if (this._indexedSelectQuery_musicVocalist_charaId == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Mirror of the lookup above: it filters by chara_id and returns music_data_id
				// with disp_order.
				this._indexedSelectQuery_musicVocalist_charaId = openedDbProxy.PreparedQuery("SELECT `music_data_id`,`disp_order` FROM `music_vocalist` WHERE `chara_id`=?;");
			}
			return this._indexedSelectQuery_musicVocalist_charaId;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MusicVocalist()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			// With no `id` key, the result starts with the pair music_data_id and chara_id,
			// followed by disp_order.
			return openedDbProxy.Query("SELECT `music_data_id`,`chara_id`,`disp_order` FROM `music_vocalist`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLiveNotesNumber = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LiveNotesNumber()
		{
			if (this._selectQuery_masterLiveNotesNumber == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Also keyed by a pair: live_id then difficulty, bound in that order to the two
				// placeholders. The select-all query returns that pair first, so notes_number is
				// the only column in the keyed result and the third in the full one.
				this._selectQuery_masterLiveNotesNumber = openedDbProxy.PreparedQuery("SELECT `notes_number` FROM `live_notes_number` WHERE `live_id`=? AND `difficulty`=?;");
			}
			return this._selectQuery_masterLiveNotesNumber;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LiveNotesNumber()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `live_id`,`difficulty`,`notes_number` FROM `live_notes_number`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMasterPlusTerm = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MasterPlusTerm()
		{
			if (this._selectQuery_masterMasterPlusTerm == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				// Besides the term dates, each row carries master_plus_group, returned as the
				// third column of this lookup and the fourth of the select-all query.
				this._selectQuery_masterMasterPlusTerm = openedDbProxy.PreparedQuery("SELECT `start_date`,`end_date`,`master_plus_group` FROM `master_plus_term` WHERE `id`=?;");
			}
			return this._selectQuery_masterMasterPlusTerm;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MasterPlusTerm()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`start_date`,`end_date`,`master_plus_group` FROM `master_plus_term`;");
		}

		/// <summary>
		/// The three group tables share one layout, `id` plus live_data_id and live_detail_id, so
		/// their getters differ only in the table name in the SQL. A change to one layout has to be
		/// repeated in all three pairs of getters.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMasterPlusGroup1 = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MasterPlusGroup1()
		{
			if (this._selectQuery_masterMasterPlusGroup1 == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				this._selectQuery_masterMasterPlusGroup1 = openedDbProxy.PreparedQuery("SELECT `live_data_id`,`live_detail_id` FROM `master_plus_group_1` WHERE `id`=?;");
			}
			return this._selectQuery_masterMasterPlusGroup1;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MasterPlusGroup1()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`live_data_id`,`live_detail_id` FROM `master_plus_group_1`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMasterPlusGroup2 = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MasterPlusGroup2()
		{
			if (this._selectQuery_masterMasterPlusGroup2 == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				this._selectQuery_masterMasterPlusGroup2 = openedDbProxy.PreparedQuery("SELECT `live_data_id`,`live_detail_id` FROM `master_plus_group_2` WHERE `id`=?;");
			}
			return this._selectQuery_masterMasterPlusGroup2;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MasterPlusGroup2()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`live_data_id`,`live_detail_id` FROM `master_plus_group_2`;");
		}

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterMasterPlusGroup3 = null;

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_MasterPlusGroup3()
		{
			if (this._selectQuery_masterMasterPlusGroup3 == null)
			{
				Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
				this._selectQuery_masterMasterPlusGroup3 = openedDbProxy.PreparedQuery("SELECT `live_data_id`,`live_detail_id` FROM `master_plus_group_3` WHERE `id`=?;");
			}
			return this._selectQuery_masterMasterPlusGroup3;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_MasterPlusGroup3()
		{
			Sqlite3Plugin.DBProxy openedDbProxy = this._GetOpenedDBProxy();
			return openedDbProxy.Query("SELECT `id`,`live_data_id`,`live_detail_id` FROM `master_plus_group_3`;");
		}
	}
}
