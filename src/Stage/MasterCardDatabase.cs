/*
 * Gives read access to twenty-nine tables of one SQLite master database through a single DBProxy.
 * Each table has a parameterised SELECT that is prepared on first request, cached in a field and
 * reused. Five extra cached statements look rows up by a non-key column. Each table also has an
 * uncached query that returns every row. All getters reach the connection through
 * _GetOpenedDBProxy, so the database is opened on first use rather than at construction. The
 * constructor builds one wrapper object per table and passes it this instance. Unload disposes
 * every cached statement and then calls Unload on each wrapper; after that, the getters prepare
 * fresh statements on demand.
 */
using Sqlite3Plugin;

namespace Stage
{
	/*********************************************************
	 * MasterCardDatabase
	 *********************************************************/
	public class MasterCardDatabase : AbstractMasterDatabase
	{
		// available_time_type
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterAvailableTimeType;
		// card_comments
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardComments;
		// card_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardData;
		// card_evolve_item
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardEvolveItem;
		// card_image_position
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardImagePosition;
		// card_level
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardLevel;
		// card_location
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardLocation;
		// card_rarity
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardRarity;
		// leader_skill_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterLeaderSkillData;
		// special_skill_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterSpecialSkillData;
		// probability_type
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterProbabilityType;
		// skill_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterSkillData;
		// skill_boost_type
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterSkillBoostType;
		// skill_levelup
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterSkillLevelup;
		// skill_levelup_item
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterSkillLevelupItem;
		// star_lesson_type
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterStarLessonType;
		// star_rank_effect
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterStarRankEffect;
		// chara_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCharaData;
		// chara_face_position
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCharaFacePosition;
		// card_gallery_motion
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardGalleryMotion;
		// potential_condition_fan
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterPotentialConditionFan;
		// potential_growth_condition
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterPotentialGrowthCondition;
		// potential_value_vo
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterPotentialValueVo;
		// potential_value_da
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterPotentialValueDa;
		// potential_value_vi
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterPotentialValueVi;
		// potential_value_li
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterPotentialValueLi;
		// dress_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterDressData;
		// card_storage_data
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterCardStorageData;
		// dress_target
		private Sqlite3Plugin.PreparedQuery  _selectQuery_masterDressTarget;
		// Indexed
		// card_data:soloLive
		private Sqlite3Plugin.PreparedQuery  _indexedSelectQuery_cardData_soloLive;
		// card_data:charaId
		private Sqlite3Plugin.PreparedQuery  _indexedSelectQuery_cardData_charaId;
		// skill_boost_type:skillValue-targetType
		private Sqlite3Plugin.PreparedQuery  _indexedSelectQuery_skillBoostType_skillValue_targetType;
		// potential_growth_condition:potentialLevel
		private Sqlite3Plugin.PreparedQuery  _indexedSelectQuery_potentialGrowthCondition_potentialLevel;
		// potential_growth_condition:attribute
		private Sqlite3Plugin.PreparedQuery  _indexedSelectQuery_potentialGrowthCondition_attribute;

		// MasterDataCacheでのdb管理用
		private DBProxy _dbProxy;

		//-----------------------------------------------------------------------------------------------
		//
		//-----------------------------------------------------------------------------------------------
		public MasterCardDatabase( DBProxy dbProxy )
		{
			// The proxy is stored before any wrapper is created, because each wrapper receives
			// this instance and every query getter reaches the connection through _dbProxy. No
			// connection is opened here; opening waits until the first getter or Query call.
			_dbProxy = dbProxy;
			// One wrapper per table, created in the same order as the statement fields above. Each
			// gets a reference back to this database. None is replaced later, because the setters
			// are private and only this constructor assigns them.
			masterAvailableTimeType = new MasterAvailableTimeType(this);
            masterCardComments = new MasterCardComments(this);
            masterCardData = new MasterCardData(this);
            masterCardEvolveItem = new MasterCardEvolveItem(this);
            masterCardImagePosition = new MasterCardImagePosition(this);
            masterCardLevel = new MasterCardLevel(this);
            masterCardLocation = new MasterCardLocation(this);
            masterCardRarity = new MasterCardRarity(this);
            masterLeaderSkillData = new MasterLeaderSkillData(this);
            masterSpecialSkillData = new MasterSpecialSkillData(this);
            masterProbabilityType = new MasterProbabilityType(this);
            masterSkillData = new MasterSkillData(this);
            masterSkillBoostType = new MasterSkillBoostType(this);
            masterSkillLevelup = new MasterSkillLevelup(this);
            masterSkillLevelupItem = new MasterSkillLevelupItem(this);
            masterStarLessonType = new MasterStarLessonType(this);
            masterStarRankEffect = new MasterStarRankEffect(this);
            masterCharaData = new MasterCharaData(this);
            masterCharaFacePosition = new MasterCharaFacePosition(this);
            masterCardGalleryMotion = new MasterCardGalleryMotion(this);
            masterPotentialConditionFan = new MasterPotentialConditionFan(this);
            masterPotentialGrowthCondition = new MasterPotentialGrowthCondition(this);
            masterPotentialValueVo = new MasterPotentialValueVo(this);
            masterPotentialValueDa = new MasterPotentialValueDa(this);
            masterPotentialValueVi = new MasterPotentialValueVi(this);
            masterPotentialValueLi = new MasterPotentialValueLi(this);
			masterDressData = new MasterDressData(this);
			masterCardStorageData = new MasterCardStorageData(this);
			masterDressTarget = new MasterDressTarget(this);
		}
		
		/// <summary>
		/// Only the constructor assigns these properties, so each returns the same wrapper object
		/// for the life of this database. Unload calls each wrapper's Unload but does not reset the
		/// property, so it stays non-null afterwards.
		/// </summary>
		public MasterAvailableTimeType masterAvailableTimeType{ get;private set;}
		public MasterCardComments masterCardComments{ get;private set;}
		public MasterCardData masterCardData{ get;private set;}
		public MasterCardEvolveItem masterCardEvolveItem{ get;private set;}
		public MasterCardImagePosition masterCardImagePosition{ get;private set;}
		public MasterCardLevel masterCardLevel{ get;private set;}
		public MasterCardLocation masterCardLocation{ get;private set;}
		public MasterCardRarity masterCardRarity{ get;private set;}
		public MasterLeaderSkillData masterLeaderSkillData{ get;private set;}
		public MasterSpecialSkillData masterSpecialSkillData{ get;private set;}
		public MasterProbabilityType masterProbabilityType{ get;private set;}
		public MasterSkillData masterSkillData{ get;private set;}
		public MasterSkillBoostType masterSkillBoostType{ get;private set;}
		public MasterSkillLevelup masterSkillLevelup{ get;private set;}
		public MasterSkillLevelupItem masterSkillLevelupItem{ get;private set;}
		public MasterStarLessonType masterStarLessonType{ get;private set;}
		public MasterStarRankEffect masterStarRankEffect{ get;private set;}
		public MasterCharaData masterCharaData{ get;private set;}
		public MasterCharaFacePosition masterCharaFacePosition{ get;private set;}
		public MasterCardGalleryMotion masterCardGalleryMotion{ get;private set;}
		public MasterPotentialConditionFan masterPotentialConditionFan{ get;private set;}
		public MasterPotentialGrowthCondition masterPotentialGrowthCondition{ get;private set;}
		public MasterPotentialValueVo masterPotentialValueVo{ get;private set;}
		public MasterPotentialValueDa masterPotentialValueDa{ get;private set;}
		public MasterPotentialValueVi masterPotentialValueVi{ get;private set;}
		public MasterPotentialValueLi masterPotentialValueLi{ get;private set;}
		public MasterDressData masterDressData{ get;private set;}
		public MasterCardStorageData masterCardStorageData{ get;private set;}
		public MasterDressTarget masterDressTarget{ get;private set;}


		//-----------------------------------------------------------------------------------------------
		//
		//-----------------------------------------------------------------------------------------------
		private DBProxy  _GetOpenedDBProxy()
		{
			// Open is called only when IsOpened reports false, and it uses the path the proxy
			// already carries. The if body is empty, so whether Open succeeds or fails, control
			// falls through to the return.
			if ( (!_dbProxy.IsOpened() &&
			      _dbProxy.Open(_dbProxy.dbPath) )) {
			}

			// The same proxy instance is returned whether it was already open, was just opened, or
			// failed to open. Callers get no separate success flag from this method.
			return _dbProxy;
		}

		//-----------------------------------------------------------------------------------------------
		//
		//-----------------------------------------------------------------------------------------------
		public override void Unload()
		{
			// Each cached statement is disposed and its field set to null. The null is what makes
			// the matching getter prepare a new statement on its next call instead of handing back
			// a disposed one. The null check lets Unload run when a getter was never called, or
			// run twice in a row.
			if( _selectQuery_masterAvailableTimeType != null ) {
				_selectQuery_masterAvailableTimeType.Dispose();
				_selectQuery_masterAvailableTimeType = null;
			}
			if( _selectQuery_masterCardComments != null ) {
				_selectQuery_masterCardComments.Dispose();
				_selectQuery_masterCardComments = null;
			}
			if( _selectQuery_masterCardData != null ) {
				_selectQuery_masterCardData.Dispose();
				_selectQuery_masterCardData = null;
			}
			// The two filtered card_data statements, by solo_live and by chara_id, are cached
			// apart from the by-id statement. So they are released separately here.
			if( _indexedSelectQuery_cardData_soloLive != null ) {
				_indexedSelectQuery_cardData_soloLive.Dispose();
				_indexedSelectQuery_cardData_soloLive = null;
			}
			if( _indexedSelectQuery_cardData_charaId != null ) {
				_indexedSelectQuery_cardData_charaId.Dispose();
				_indexedSelectQuery_cardData_charaId = null;
			}
			if( _selectQuery_masterCardEvolveItem != null ) {
				_selectQuery_masterCardEvolveItem.Dispose();
				_selectQuery_masterCardEvolveItem = null;
			}
			if( _selectQuery_masterCardImagePosition != null ) {
				_selectQuery_masterCardImagePosition.Dispose();
				_selectQuery_masterCardImagePosition = null;
			}
			if( _selectQuery_masterCardLevel != null ) {
				_selectQuery_masterCardLevel.Dispose();
				_selectQuery_masterCardLevel = null;
			}
			if( _selectQuery_masterCardLocation != null ) {
				_selectQuery_masterCardLocation.Dispose();
				_selectQuery_masterCardLocation = null;
			}
			if( _selectQuery_masterCardRarity != null ) {
				_selectQuery_masterCardRarity.Dispose();
				_selectQuery_masterCardRarity = null;
			}
			if( _selectQuery_masterLeaderSkillData != null ) {
				_selectQuery_masterLeaderSkillData.Dispose();
				_selectQuery_masterLeaderSkillData = null;
			}
			if( _selectQuery_masterSpecialSkillData != null ) {
				_selectQuery_masterSpecialSkillData.Dispose();
				_selectQuery_masterSpecialSkillData = null;
			}
			if( _selectQuery_masterProbabilityType != null ) {
				_selectQuery_masterProbabilityType.Dispose();
				_selectQuery_masterProbabilityType = null;
			}
			if( _selectQuery_masterSkillData != null ) {
				_selectQuery_masterSkillData.Dispose();
				_selectQuery_masterSkillData = null;
			}
			if( _selectQuery_masterSkillBoostType != null ) {
				_selectQuery_masterSkillBoostType.Dispose();
				_selectQuery_masterSkillBoostType = null;
			}
			// The skill_boost_type reverse lookup has its own field. If it were not disposed and
			// nulled, its getter would keep returning the old statement after Unload.
			if( _indexedSelectQuery_skillBoostType_skillValue_targetType != null ) {
				_indexedSelectQuery_skillBoostType_skillValue_targetType.Dispose();
				_indexedSelectQuery_skillBoostType_skillValue_targetType = null;
			}
			if( _selectQuery_masterSkillLevelup != null ) {
				_selectQuery_masterSkillLevelup.Dispose();
				_selectQuery_masterSkillLevelup = null;
			}
			if( _selectQuery_masterSkillLevelupItem != null ) {
				_selectQuery_masterSkillLevelupItem.Dispose();
				_selectQuery_masterSkillLevelupItem = null;
			}
			if( _selectQuery_masterStarLessonType != null ) {
				_selectQuery_masterStarLessonType.Dispose();
				_selectQuery_masterStarLessonType = null;
			}
			if( _selectQuery_masterStarRankEffect != null ) {
				_selectQuery_masterStarRankEffect.Dispose();
				_selectQuery_masterStarRankEffect = null;
			}
			if( _selectQuery_masterCharaData != null ) {
				_selectQuery_masterCharaData.Dispose();
				_selectQuery_masterCharaData = null;
			}
			if( _selectQuery_masterCharaFacePosition != null ) {
				_selectQuery_masterCharaFacePosition.Dispose();
				_selectQuery_masterCharaFacePosition = null;
			}
			if( _selectQuery_masterCardGalleryMotion != null ) {
				_selectQuery_masterCardGalleryMotion.Dispose();
				_selectQuery_masterCardGalleryMotion = null;
			}
			if( _selectQuery_masterPotentialConditionFan != null ) {
				_selectQuery_masterPotentialConditionFan.Dispose();
				_selectQuery_masterPotentialConditionFan = null;
			}
			if( _selectQuery_masterPotentialGrowthCondition != null ) {
				_selectQuery_masterPotentialGrowthCondition.Dispose();
				_selectQuery_masterPotentialGrowthCondition = null;
			}
			// Both filtered potential_growth_condition statements, by level and by attribute, are
			// released here. With them, all thirty-four statement fields declared above are
			// covered.
			if( _indexedSelectQuery_potentialGrowthCondition_potentialLevel != null ) {
				_indexedSelectQuery_potentialGrowthCondition_potentialLevel.Dispose();
				_indexedSelectQuery_potentialGrowthCondition_potentialLevel = null;
			}
			if( _indexedSelectQuery_potentialGrowthCondition_attribute != null ) {
				_indexedSelectQuery_potentialGrowthCondition_attribute.Dispose();
				_indexedSelectQuery_potentialGrowthCondition_attribute = null;
			}
			if( _selectQuery_masterPotentialValueVo != null ) {
				_selectQuery_masterPotentialValueVo.Dispose();
				_selectQuery_masterPotentialValueVo = null;
			}
			if( _selectQuery_masterPotentialValueDa != null ) {
				_selectQuery_masterPotentialValueDa.Dispose();
				_selectQuery_masterPotentialValueDa = null;
			}
			if( _selectQuery_masterPotentialValueVi != null ) {
				_selectQuery_masterPotentialValueVi.Dispose();
				_selectQuery_masterPotentialValueVi = null;
			}
			if( _selectQuery_masterPotentialValueLi != null ) {
				_selectQuery_masterPotentialValueLi.Dispose();
				_selectQuery_masterPotentialValueLi = null;
			}
			if( _selectQuery_masterDressData != null ) {
				_selectQuery_masterDressData.Dispose();
				_selectQuery_masterDressData = null;
			}
			if( _selectQuery_masterCardStorageData != null ) {
				_selectQuery_masterCardStorageData.Dispose();
				_selectQuery_masterCardStorageData = null;
			}
			if( _selectQuery_masterDressTarget != null ) {
				_selectQuery_masterDressTarget.Dispose();
				_selectQuery_masterDressTarget = null;
			}
			
			// Wrappers are unloaded only after all cached statements have been disposed. The
			// wrapper objects themselves are kept, and Unload never closes _dbProxy, so the
			// connection's open state is left as it was.
			if (masterAvailableTimeType != null) {
				masterAvailableTimeType.Unload();
			}
			if (masterCardComments != null) {
				masterCardComments.Unload();
			}
			if (masterCardData != null) {
				masterCardData.Unload();
			}
			if (masterCardEvolveItem != null) {
				masterCardEvolveItem.Unload();
			}
			if (masterCardImagePosition != null) {
				masterCardImagePosition.Unload();
			}
			if (masterCardLevel != null) {
				masterCardLevel.Unload();
			}
			if (masterCardLocation != null) {
				masterCardLocation.Unload();
			}
			if (masterCardRarity != null) {
				masterCardRarity.Unload();
			}
			if (masterLeaderSkillData != null) {
				masterLeaderSkillData.Unload();
			}
			if (masterSpecialSkillData != null) {
				masterSpecialSkillData.Unload();
			}
			if (masterProbabilityType != null) {
				masterProbabilityType.Unload();
			}
			if (masterSkillData != null) {
				masterSkillData.Unload();
			}
			if (masterSkillBoostType != null) {
				masterSkillBoostType.Unload();
			}
			if (masterSkillLevelup != null) {
				masterSkillLevelup.Unload();
			}
			if (masterSkillLevelupItem != null) {
				masterSkillLevelupItem.Unload();
			}
			if (masterStarLessonType != null) {
				masterStarLessonType.Unload();
			}
			if (masterStarRankEffect != null) {
				masterStarRankEffect.Unload();
			}
			if (masterCharaData != null) {
				masterCharaData.Unload();
			}
			if (masterCharaFacePosition != null) {
				masterCharaFacePosition.Unload();
			}
			if (masterCardGalleryMotion != null) {
				masterCardGalleryMotion.Unload();
			}
			if (masterPotentialConditionFan != null) {
				masterPotentialConditionFan.Unload();
			}
			if (masterPotentialGrowthCondition != null) {
				masterPotentialGrowthCondition.Unload();
			}
			if (masterPotentialValueVo != null) {
				masterPotentialValueVo.Unload();
			}
			if (masterPotentialValueDa != null) {
				masterPotentialValueDa.Unload();
			}
			if (masterPotentialValueVi != null) {
				masterPotentialValueVi.Unload();
			}
			if (masterPotentialValueLi != null) {
				masterPotentialValueLi.Unload();
			}
			if (masterDressData != null) {
				masterDressData.Unload();
			}
			if (masterCardStorageData != null) {
				masterCardStorageData.Unload();
			}
			if (masterDressTarget != null) {
				masterDressTarget.Unload();
			}
		}
		
		//-----------------------------------------------------------------------------------------------
		// サポートしていないsqlのクエリを発行するときに使う
		// SELECT文の結果だけを利用するのが対象
		//-----------------------------------------------------------------------------------------------
		public override Sqlite3Plugin.Query Query(string sql)
		{
			// Uses the same lazy open as the table getters, so an ad hoc query can open the
			// connection on its own even if no other getter has run yet.
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// A new Query comes back on each call and no field keeps a reference to it. Unload
			// therefore never disposes it; any disposal it needs is up to the caller.
			return dbProxy.Query(sql);
		}

		//-----------------------------------------------------------------------------------------------
		// available_time_type
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_AvailableTimeType()
		{
			// The statement is prepared only on the first call. Later calls skip _GetOpenedDBProxy
			// entirely and reuse the cached statement until Unload sets the field back to null.
			if (_selectQuery_masterAvailableTimeType == null) {
				// Reached only when nothing is cached, so this is the point where this table can
				// trigger the lazy open of the database.
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // One placeholder, bound to an available_time_type value. The result columns are
                // available_time_min then available_time_max, so the minimum is at position 0 and
                // the maximum at position 1.
                _selectQuery_masterAvailableTimeType = dbProxy.PreparedQuery("SELECT `available_time_min`,`available_time_max` FROM `available_time_type` WHERE `available_time_type`=?;");
			}
            
			// The same instance goes to every caller until Unload, so callers share one statement
			// object rather than each getting their own.
			return _selectQuery_masterAvailableTimeType;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_AvailableTimeType()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// Unlike the keyed getter, this builds a new Query on every call and caches nothing.
			// The key column comes first, followed by the keyed query's columns in the same order,
			// so every value column sits one position later than in the keyed result.
			return dbProxy.Query("SELECT `available_time_type`,`available_time_min`,`available_time_max` FROM `available_time_type`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_comments
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardComments()
		{
			if (_selectQuery_masterCardComments == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Three placeholders, bound in the order id, use_type, index. Backticks quote
                // every identifier, including index, which is also an SQL keyword. The three
                // result columns are voice_flag, discription and insert_word_type.
                _selectQuery_masterCardComments = dbProxy.PreparedQuery("SELECT `voice_flag`,`discription`,`insert_word_type` FROM `card_comments` WHERE `id`=? AND `use_type`=? AND `index`=?;");
			}
            
			return _selectQuery_masterCardComments;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardComments()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// Six columns per row: the three key columns id, use_type and index, then the three
			// value columns in keyed-query order.
			return dbProxy.Query("SELECT `id`,`use_type`,`index`,`voice_flag`,`discription`,`insert_word_type` FROM `card_comments`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardData()
		{
			if (_selectQuery_masterCardData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // The by-id card_data statement returns 29 columns, from name through
                // star_lesson_type. It leaves out id, which is the bound value. Adding or
                // reordering a column shifts the position of every column after it.
                _selectQuery_masterCardData = dbProxy.PreparedQuery("SELECT `name`,`chara_id`,`rarity`,`attribute`,`title_flag`,`evolution_id`,`series_id`,`pose`,`place`,`evolution_type`,`album_id`,`open_story_id`,`open_dress_id`,`skill_id`,`leader_skill_id`,`hp_min`,`vocal_min`,`dance_min`,`visual_min`,`hp_max`,`vocal_max`,`dance_max`,`visual_max`,`bonus_hp`,`bonus_vocal`,`bonus_dance`,`bonus_visual`,`solo_live`,`star_lesson_type` FROM `card_data` WHERE `id`=?;");
			}
            
			return _selectQuery_masterCardData;
		}
		public PreparedQuery GetSelectQueryWithIndex_CardData_SoloLive()
		{
			if (_indexedSelectQuery_cardData_soloLive == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Filters on solo_live rather than the key, so it can return several rows. id is
                // selected first so rows can be told apart, and solo_live is dropped because every
                // row shares the bound value. There is no ORDER BY, so row order is left to
                // SQLite.
                _indexedSelectQuery_cardData_soloLive = dbProxy.PreparedQuery("SELECT `id`,`name`,`chara_id`,`rarity`,`attribute`,`title_flag`,`evolution_id`,`series_id`,`pose`,`place`,`evolution_type`,`album_id`,`open_story_id`,`open_dress_id`,`skill_id`,`leader_skill_id`,`hp_min`,`vocal_min`,`dance_min`,`visual_min`,`hp_max`,`vocal_max`,`dance_max`,`visual_max`,`bonus_hp`,`bonus_vocal`,`bonus_dance`,`bonus_visual`,`star_lesson_type` FROM `card_data` WHERE `solo_live`=?;");
			}
			// Cached in its own field, apart from the by-id statement, so both can be held at once
			// without rebinding one for the other.
			return _indexedSelectQuery_cardData_soloLive;
		}
		public PreparedQuery GetSelectQueryWithIndex_CardData_CharaId()
		{
			if (_indexedSelectQuery_cardData_charaId == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Rows for one chara_id, sorted by id ascending. chara_id is dropped because it
                // equals the bound value. That puts name second and leaves solo_live and
                // star_lesson_type as the last two columns.
                _indexedSelectQuery_cardData_charaId = dbProxy.PreparedQuery("SELECT `id`,`name`,`rarity`,`attribute`,`title_flag`,`evolution_id`,`series_id`,`pose`,`place`,`evolution_type`,`album_id`,`open_story_id`,`open_dress_id`,`skill_id`,`leader_skill_id`,`hp_min`,`vocal_min`,`dance_min`,`visual_min`,`hp_max`,`vocal_max`,`dance_max`,`visual_max`,`bonus_hp`,`bonus_vocal`,`bonus_dance`,`bonus_visual`,`solo_live`,`star_lesson_type` FROM `card_data` WHERE `chara_id`=? ORDER BY `id` ASC;");
			}
			// Returns the cached chara_id statement; Unload is the only place that clears it.
			return _indexedSelectQuery_cardData_charaId;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// 30 columns: id first, then the by-id query's 29 columns in the same order. No ORDER
			// BY is given.
			return dbProxy.Query("SELECT `id`,`name`,`chara_id`,`rarity`,`attribute`,`title_flag`,`evolution_id`,`series_id`,`pose`,`place`,`evolution_type`,`album_id`,`open_story_id`,`open_dress_id`,`skill_id`,`leader_skill_id`,`hp_min`,`vocal_min`,`dance_min`,`visual_min`,`hp_max`,`vocal_max`,`dance_max`,`visual_max`,`bonus_hp`,`bonus_vocal`,`bonus_dance`,`bonus_visual`,`solo_live`,`star_lesson_type` FROM `card_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_evolve_item
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardEvolveItem()
		{
			if (_selectQuery_masterCardEvolveItem == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Keyed on evolve_type. Returns three item and count pairs laid out as
                // evolve_item_N then item_num_N for N from 1 to 3, six columns in all.
                _selectQuery_masterCardEvolveItem = dbProxy.PreparedQuery("SELECT `evolve_item_1`,`item_num_1`,`evolve_item_2`,`item_num_2`,`evolve_item_3`,`item_num_3` FROM `card_evolve_item` WHERE `evolve_type`=?;");
			}
            
			return _selectQuery_masterCardEvolveItem;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardEvolveItem()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// evolve_type first, then the six pair columns, seven per row.
			return dbProxy.Query("SELECT `evolve_type`,`evolve_item_1`,`item_num_1`,`evolve_item_2`,`item_num_2`,`evolve_item_3`,`item_num_3` FROM `card_evolve_item`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_image_position
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardImagePosition()
		{
			if (_selectQuery_masterCardImagePosition == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Eight columns for one id: x and y for home, x only for petit, x and y for commu,
                // x and y for love, then home_veritical_id last.
                _selectQuery_masterCardImagePosition = dbProxy.PreparedQuery("SELECT `home_position_x`,`home_position_y`,`petit_position_x`,`commu_position_x`,`commu_position_y`,`love_position_x`,`love_position_y`,`home_veritical_id` FROM `card_image_position` WHERE `id`=?;");
			}
            
			return _selectQuery_masterCardImagePosition;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardImagePosition()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id followed by the eight position columns, nine per row.
			return dbProxy.Query("SELECT `id`,`home_position_x`,`home_position_y`,`petit_position_x`,`commu_position_x`,`commu_position_y`,`love_position_x`,`love_position_y`,`home_veritical_id` FROM `card_image_position`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_level
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardLevel()
		{
			if (_selectQuery_masterCardLevel == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Keyed by level. The four experience columns are rare_1_exp, rare_3_exp,
                // rare_5_exp and rare_7_exp, so a rarity other than those four has no column of
                // its own in this result.
                _selectQuery_masterCardLevel = dbProxy.PreparedQuery("SELECT `rare_1_exp`,`rare_3_exp`,`rare_5_exp`,`rare_7_exp` FROM `card_level` WHERE `level`=?;");
			}
            
			return _selectQuery_masterCardLevel;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardLevel()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// level first, then the four experience columns, five per row.
			return dbProxy.Query("SELECT `level`,`rare_1_exp`,`rare_3_exp`,`rare_5_exp`,`rare_7_exp` FROM `card_level`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_location
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardLocation()
		{
			if (_selectQuery_masterCardLocation == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Returns the single text column for one index value. Because the result has one
                // column, the value is at position 0.
                _selectQuery_masterCardLocation = dbProxy.PreparedQuery("SELECT `text` FROM `card_location` WHERE `index`=?;");
			}
            
			return _selectQuery_masterCardLocation;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardLocation()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// Two columns per row: index, then text.
			return dbProxy.Query("SELECT `index`,`text` FROM `card_location`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_rarity
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardRarity()
		{
			if (_selectQuery_masterCardRarity == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Four values for one rarity: base_max_level, max_love, base_give_money and
                // base_give_exp, in that order.
                _selectQuery_masterCardRarity = dbProxy.PreparedQuery("SELECT `base_max_level`,`max_love`,`base_give_money`,`base_give_exp` FROM `card_rarity` WHERE `rarity`=?;");
			}
            
			return _selectQuery_masterCardRarity;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardRarity()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// rarity first, then the four values, five columns per row.
			return dbProxy.Query("SELECT `rarity`,`base_max_level`,`max_love`,`base_give_money`,`base_give_exp` FROM `card_rarity`;");
		}


		//-----------------------------------------------------------------------------------------------
		// leader_skill_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LeaderSkillData()
		{
			if (_selectQuery_masterLeaderSkillData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Ten columns for one leader skill id. The last, special_id, has the same name as
                // the key column that GetSelectQuery_SpecialSkillData binds.
                _selectQuery_masterLeaderSkillData = dbProxy.PreparedQuery("SELECT `name`,`explain`,`type`,`need_cute`,`need_cool`,`need_passion`,`target_attribute`,`target_param`,`up_value`,`special_id` FROM `leader_skill_data` WHERE `id`=?;");
			}
            
			return _selectQuery_masterLeaderSkillData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LeaderSkillData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id first, then the ten keyed columns, eleven per row.
			return dbProxy.Query("SELECT `id`,`name`,`explain`,`type`,`need_cute`,`need_cool`,`need_passion`,`target_attribute`,`target_param`,`up_value`,`special_id` FROM `leader_skill_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// special_skill_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_SpecialSkillData()
		{
			if (_selectQuery_masterSpecialSkillData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Keyed on special_id rather than id. Returns the same first nine columns as the
                // leader skill query, in the same order, without special_id itself.
                _selectQuery_masterSpecialSkillData = dbProxy.PreparedQuery("SELECT `name`,`explain`,`type`,`need_cute`,`need_cool`,`need_passion`,`target_attribute`,`target_param`,`up_value` FROM `special_skill_data` WHERE `special_id`=?;");
			}
            
			return _selectQuery_masterSpecialSkillData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_SpecialSkillData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// special_id first, then the nine value columns, ten per row.
			return dbProxy.Query("SELECT `special_id`,`name`,`explain`,`type`,`need_cute`,`need_cool`,`need_passion`,`target_attribute`,`target_param`,`up_value` FROM `special_skill_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// probability_type
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_ProbabilityType()
		{
			if (_selectQuery_masterProbabilityType == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // probability_min and probability_max for one probability_type value. skill_data
                // rows carry a column with the same name.
                _selectQuery_masterProbabilityType = dbProxy.PreparedQuery("SELECT `probability_min`,`probability_max` FROM `probability_type` WHERE `probability_type`=?;");
			}
            
			return _selectQuery_masterProbabilityType;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_ProbabilityType()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// probability_type first, then min and max.
			return dbProxy.Query("SELECT `probability_type`,`probability_min`,`probability_max` FROM `probability_type`;");
		}


		//-----------------------------------------------------------------------------------------------
		// skill_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_SkillData()
		{
			if (_selectQuery_masterSkillData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Eleven columns for one skill id. probability_type and available_time_type share
                // names with the keys bound by the two range statements above. value_2 is last,
                // after available_time_type, rather than next to value.
                _selectQuery_masterSkillData = dbProxy.PreparedQuery("SELECT `skill_name`,`explain`,`skill_type`,`skill_trigger_type`,`skill_trigger_value`,`cutin_type`,`condition`,`value`,`probability_type`,`available_time_type`,`value_2` FROM `skill_data` WHERE `id`=?;");
			}
            
			return _selectQuery_masterSkillData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_SkillData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id first, then the eleven keyed columns, twelve per row.
			return dbProxy.Query("SELECT `id`,`skill_name`,`explain`,`skill_type`,`skill_trigger_type`,`skill_trigger_value`,`cutin_type`,`condition`,`value`,`probability_type`,`available_time_type`,`value_2` FROM `skill_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// skill_boost_type
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_SkillBoostType()
		{
			if (_selectQuery_masterSkillBoostType == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // By-id lookup returning skill_value and target_type ahead of boost_value_1 and
                // boost_value_2.
                _selectQuery_masterSkillBoostType = dbProxy.PreparedQuery("SELECT `skill_value`,`target_type`,`boost_value_1`,`boost_value_2` FROM `skill_boost_type` WHERE `id`=?;");
			}
            
			return _selectQuery_masterSkillBoostType;
		}
		public PreparedQuery GetSelectQueryWithIndex_SkillBoostType_SkillValue_TargetType()
		{
			if (_indexedSelectQuery_skillBoostType_skillValue_targetType == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Reverse lookup that binds skill_value first and target_type second, in
                // placeholder order. It returns id plus the two boost values. Nothing in the SQL
                // limits the result to one row, and there is no ORDER BY.
                _indexedSelectQuery_skillBoostType_skillValue_targetType = dbProxy.PreparedQuery("SELECT `id`,`boost_value_1`,`boost_value_2` FROM `skill_boost_type` WHERE `skill_value`=? AND `target_type`=?;");
			}
            
			// Returns the cached reverse lookup, separate from the by-id statement above.
			return _indexedSelectQuery_skillBoostType_skillValue_targetType;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_SkillBoostType()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// Five columns per row: id, skill_value, target_type, boost_value_1, boost_value_2.
			return dbProxy.Query("SELECT `id`,`skill_value`,`target_type`,`boost_value_1`,`boost_value_2` FROM `skill_boost_type`;");
		}


		//-----------------------------------------------------------------------------------------------
		// skill_levelup
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_SkillLevelup()
		{
			if (_selectQuery_masterSkillLevelup == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Returns skill_up_value for one diff_rarity. skill_levelup_item has the same
                // layout but is a different table with its own field.
                _selectQuery_masterSkillLevelup = dbProxy.PreparedQuery("SELECT `skill_up_value` FROM `skill_levelup` WHERE `diff_rarity`=?;");
			}
            
			return _selectQuery_masterSkillLevelup;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_SkillLevelup()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// diff_rarity then skill_up_value, two columns per row.
			return dbProxy.Query("SELECT `diff_rarity`,`skill_up_value` FROM `skill_levelup`;");
		}


		//-----------------------------------------------------------------------------------------------
		// skill_levelup_item
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_SkillLevelupItem()
		{
			if (_selectQuery_masterSkillLevelupItem == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Same shape as the skill_levelup statement, also keyed on diff_rarity, but it
                // reads skill_levelup_item.
                _selectQuery_masterSkillLevelupItem = dbProxy.PreparedQuery("SELECT `skill_up_value` FROM `skill_levelup_item` WHERE `diff_rarity`=?;");
			}
            
			return _selectQuery_masterSkillLevelupItem;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_SkillLevelupItem()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// diff_rarity then skill_up_value from skill_levelup_item.
			return dbProxy.Query("SELECT `diff_rarity`,`skill_up_value` FROM `skill_levelup_item`;");
		}


		//-----------------------------------------------------------------------------------------------
		// star_lesson_type
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_StarLessonType()
		{
			if (_selectQuery_masterStarLessonType == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // min_rank then max_rank for one star lesson type id.
                _selectQuery_masterStarLessonType = dbProxy.PreparedQuery("SELECT `min_rank`,`max_rank` FROM `star_lesson_type` WHERE `id`=?;");
			}
            
			return _selectQuery_masterStarLessonType;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_StarLessonType()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id, min_rank, max_rank per row.
			return dbProxy.Query("SELECT `id`,`min_rank`,`max_rank` FROM `star_lesson_type`;");
		}


		//-----------------------------------------------------------------------------------------------
		// star_rank_effect
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_StarRankEffect()
		{
			if (_selectQuery_masterStarRankEffect == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Eight columns for one star_rank: a drop_rate and a money_rate for each of types
                // 1 to 4, in type order. So type N's drop rate is at position 2*(N-1) and its
                // money rate right after it; for example, type 3 gives positions 4 and 5.
                _selectQuery_masterStarRankEffect = dbProxy.PreparedQuery("SELECT `type_1_drop_rate`,`type_1_money_rate`,`type_2_drop_rate`,`type_2_money_rate`,`type_3_drop_rate`,`type_3_money_rate`,`type_4_drop_rate`,`type_4_money_rate` FROM `star_rank_effect` WHERE `star_rank`=?;");
			}
            
			return _selectQuery_masterStarRankEffect;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_StarRankEffect()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// star_rank first, so each type's pair sits one position later than in the keyed
			// result.
			return dbProxy.Query("SELECT `star_rank`,`type_1_drop_rate`,`type_1_money_rate`,`type_2_drop_rate`,`type_2_money_rate`,`type_3_drop_rate`,`type_3_money_rate`,`type_4_drop_rate`,`type_4_money_rate` FROM `star_rank_effect`;");
		}


		//-----------------------------------------------------------------------------------------------
		// chara_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CharaData()
		{
			if (_selectQuery_masterCharaData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // 23 columns for one chara_id, from name through type. chara_id is left out
                // because it is the bound key.
                _selectQuery_masterCharaData = dbProxy.PreparedQuery("SELECT `name`,`name_kana`,`age`,`home_town`,`height`,`weight`,`body_size_1`,`body_size_2`,`body_size_3`,`birth_month`,`birth_day`,`constellation`,`blood_type`,`hand`,`favorite`,`voice`,`model_height_id`,`model_weight_id`,`model_bust_id`,`model_skin_id`,`spine_size`,`personality`,`type` FROM `chara_data` WHERE `chara_id`=?;");
			}
            
			return _selectQuery_masterCharaData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CharaData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// 24 columns: chara_id first, then the keyed query's columns in the same order.
			return dbProxy.Query("SELECT `chara_id`,`name`,`name_kana`,`age`,`home_town`,`height`,`weight`,`body_size_1`,`body_size_2`,`body_size_3`,`birth_month`,`birth_day`,`constellation`,`blood_type`,`hand`,`favorite`,`voice`,`model_height_id`,`model_weight_id`,`model_bust_id`,`model_skin_id`,`spine_size`,`personality`,`type` FROM `chara_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// chara_face_position
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CharaFacePosition()
		{
			if (_selectQuery_masterCharaFacePosition == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Two placeholders, bound as chara_id then pose. Returns one position_x and
                // position_y pair.
                _selectQuery_masterCharaFacePosition = dbProxy.PreparedQuery("SELECT `position_x`,`position_y` FROM `chara_face_position` WHERE `chara_id`=? AND `pose`=?;");
			}
            
			return _selectQuery_masterCharaFacePosition;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CharaFacePosition()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// chara_id, pose, position_x, position_y per row.
			return dbProxy.Query("SELECT `chara_id`,`pose`,`position_x`,`position_y` FROM `chara_face_position`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_gallery_motion
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardGalleryMotion()
		{
			if (_selectQuery_masterCardGalleryMotion == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // motion_1 through motion_10 for one id: ten columns and no key column. So
                // motion_N is at position N-1.
                _selectQuery_masterCardGalleryMotion = dbProxy.PreparedQuery("SELECT `motion_1`,`motion_2`,`motion_3`,`motion_4`,`motion_5`,`motion_6`,`motion_7`,`motion_8`,`motion_9`,`motion_10` FROM `card_gallery_motion` WHERE `id`=?;");
			}
            
			return _selectQuery_masterCardGalleryMotion;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardGalleryMotion()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id, then motion_1 to motion_10, eleven columns per row.
			return dbProxy.Query("SELECT `id`,`motion_1`,`motion_2`,`motion_3`,`motion_4`,`motion_5`,`motion_6`,`motion_7`,`motion_8`,`motion_9`,`motion_10` FROM `card_gallery_motion`;");
		}


		//-----------------------------------------------------------------------------------------------
		// potential_condition_fan
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PotentialConditionFan()
		{
			if (_selectQuery_masterPotentialConditionFan == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // The single condition_fan value for one id.
                _selectQuery_masterPotentialConditionFan = dbProxy.PreparedQuery("SELECT `condition_fan` FROM `potential_condition_fan` WHERE `id`=?;");
			}
            
			return _selectQuery_masterPotentialConditionFan;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PotentialConditionFan()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id then condition_fan per row.
			return dbProxy.Query("SELECT `id`,`condition_fan` FROM `potential_condition_fan`;");
		}


		//-----------------------------------------------------------------------------------------------
		// potential_growth_condition
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PotentialGrowthCondition()
		{
			if (_selectQuery_masterPotentialGrowthCondition == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // By-id lookup of 17 columns: potential_level and attribute, then five groups of
                // condition_type_N, condition_id_N and condition_value_N for N from 1 to 5. For
                // example, group 2 occupies positions 5 to 7.
                _selectQuery_masterPotentialGrowthCondition = dbProxy.PreparedQuery("SELECT `potential_level`,`attribute`,`condition_type_1`,`condition_id_1`,`condition_value_1`,`condition_type_2`,`condition_id_2`,`condition_value_2`,`condition_type_3`,`condition_id_3`,`condition_value_3`,`condition_type_4`,`condition_id_4`,`condition_value_4`,`condition_type_5`,`condition_id_5`,`condition_value_5` FROM `potential_growth_condition` WHERE `id`=?;");
			}
            
			return _selectQuery_masterPotentialGrowthCondition;
		}
		public PreparedQuery GetSelectQueryWithIndex_PotentialGrowthCondition_PotentialLevel()
		{
			if (_indexedSelectQuery_potentialGrowthCondition_potentialLevel == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Filters by potential_level, so several rows can match. potential_level is
                // dropped, leaving id, attribute and the 15 condition columns. There is no ORDER
                // BY.
                _indexedSelectQuery_potentialGrowthCondition_potentialLevel = dbProxy.PreparedQuery("SELECT `id`,`attribute`,`condition_type_1`,`condition_id_1`,`condition_value_1`,`condition_type_2`,`condition_id_2`,`condition_value_2`,`condition_type_3`,`condition_id_3`,`condition_value_3`,`condition_type_4`,`condition_id_4`,`condition_value_4`,`condition_type_5`,`condition_id_5`,`condition_value_5` FROM `potential_growth_condition` WHERE `potential_level`=?;");
			}
            
			// Cached in its own field, so the level filter and the attribute filter can be used
			// side by side.
			return _indexedSelectQuery_potentialGrowthCondition_potentialLevel;
		}
		public PreparedQuery GetSelectQueryWithIndex_PotentialGrowthCondition_Attribute()
		{
			if (_indexedSelectQuery_potentialGrowthCondition_attribute == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Filters by attribute and sorts by potential_level ascending, so rows come out
                // from the lowest level up. attribute is dropped; id and potential_level lead each
                // row, ahead of the 15 condition columns.
                _indexedSelectQuery_potentialGrowthCondition_attribute = dbProxy.PreparedQuery("SELECT `id`,`potential_level`,`condition_type_1`,`condition_id_1`,`condition_value_1`,`condition_type_2`,`condition_id_2`,`condition_value_2`,`condition_type_3`,`condition_id_3`,`condition_value_3`,`condition_type_4`,`condition_id_4`,`condition_value_4`,`condition_type_5`,`condition_id_5`,`condition_value_5` FROM `potential_growth_condition` WHERE `attribute`=? ORDER BY `potential_level` ASC;");
			}
			// Returns the cached attribute statement; Unload disposes it along with the level
			// statement.
			return _indexedSelectQuery_potentialGrowthCondition_attribute;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PotentialGrowthCondition()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// 18 columns: id, potential_level and attribute, then the 15 condition columns in
			// group order.
			return dbProxy.Query("SELECT `id`,`potential_level`,`attribute`,`condition_type_1`,`condition_id_1`,`condition_value_1`,`condition_type_2`,`condition_id_2`,`condition_value_2`,`condition_type_3`,`condition_id_3`,`condition_value_3`,`condition_type_4`,`condition_id_4`,`condition_value_4`,`condition_type_5`,`condition_id_5`,`condition_value_5` FROM `potential_growth_condition`;");
		}


		//-----------------------------------------------------------------------------------------------
		// potential_value_vo
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PotentialValueVo()
		{
			if (_selectQuery_masterPotentialValueVo == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // The four potential value tables share one layout: value_rare_1, value_rare_3,
                // value_rare_5 and value_rare_7, keyed by potential_level. Each table gets its own
                // cached statement.
                _selectQuery_masterPotentialValueVo = dbProxy.PreparedQuery("SELECT `value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_vo` WHERE `potential_level`=?;");
			}
            
			return _selectQuery_masterPotentialValueVo;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PotentialValueVo()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// potential_level first, then the four rarity values, five per row.
			return dbProxy.Query("SELECT `potential_level`,`value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_vo`;");
		}


		//-----------------------------------------------------------------------------------------------
		// potential_value_da
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PotentialValueDa()
		{
			if (_selectQuery_masterPotentialValueDa == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Same layout as the vo statement, reading potential_value_da.
                _selectQuery_masterPotentialValueDa = dbProxy.PreparedQuery("SELECT `value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_da` WHERE `potential_level`=?;");
			}
            
			return _selectQuery_masterPotentialValueDa;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PotentialValueDa()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// Same five columns as the other potential value tables, read from potential_value_da.
			return dbProxy.Query("SELECT `potential_level`,`value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_da`;");
		}


		//-----------------------------------------------------------------------------------------------
		// potential_value_vi
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PotentialValueVi()
		{
			if (_selectQuery_masterPotentialValueVi == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Same layout again, reading potential_value_vi.
                _selectQuery_masterPotentialValueVi = dbProxy.PreparedQuery("SELECT `value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_vi` WHERE `potential_level`=?;");
			}
            
			return _selectQuery_masterPotentialValueVi;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PotentialValueVi()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// All rows of potential_value_vi, in the shared five-column layout.
			return dbProxy.Query("SELECT `potential_level`,`value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_vi`;");
		}


		//-----------------------------------------------------------------------------------------------
		// potential_value_li
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PotentialValueLi()
		{
			if (_selectQuery_masterPotentialValueLi == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // Same layout, reading potential_value_li. It has its own field, released by
                // Unload like the other three.
                _selectQuery_masterPotentialValueLi = dbProxy.PreparedQuery("SELECT `value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_li` WHERE `potential_level`=?;");
			}
            
			return _selectQuery_masterPotentialValueLi;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PotentialValueLi()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// All rows of potential_value_li, in the shared five-column layout.
			return dbProxy.Query("SELECT `potential_level`,`value_rare_1`,`value_rare_3`,`value_rare_5`,`value_rare_7` FROM `potential_value_li`;");
		}


		//-----------------------------------------------------------------------------------------------
		// dress_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_DressData()
		{
			if (_selectQuery_masterDressData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // name then description for one dress id.
                _selectQuery_masterDressData = dbProxy.PreparedQuery("SELECT `name`,`description` FROM `dress_data` WHERE `id`=?;");
			}
            
			return _selectQuery_masterDressData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_DressData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id, name, description per row.
			return dbProxy.Query("SELECT `id`,`name`,`description` FROM `dress_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// card_storage_data
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_CardStorageData()
		{
			if (_selectQuery_masterCardStorageData == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // use_jewel, max_card_num, name and start_date for one storage id. The SQL applies
                // no conversion, so start_date comes back in whatever form the column holds.
                _selectQuery_masterCardStorageData = dbProxy.PreparedQuery("SELECT `use_jewel`,`max_card_num`,`name`,`start_date` FROM `card_storage_data` WHERE `id`=?;");
			}
            
			return _selectQuery_masterCardStorageData;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_CardStorageData()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id first, then the four keyed columns, five per row.
			return dbProxy.Query("SELECT `id`,`use_jewel`,`max_card_num`,`name`,`start_date` FROM `card_storage_data`;");
		}


		//-----------------------------------------------------------------------------------------------
		// dress_target
		//-----------------------------------------------------------------------------------------------
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_DressTarget()
		{
			if (_selectQuery_masterDressTarget == null) {
				DBProxy		dbProxy = _GetOpenedDBProxy();
                // 21 columns for one id: target_chara_type, then target_chara_1 through
                // target_chara_20. So target_chara_N is at position N.
                _selectQuery_masterDressTarget = dbProxy.PreparedQuery("SELECT `target_chara_type`,`target_chara_1`,`target_chara_2`,`target_chara_3`,`target_chara_4`,`target_chara_5`,`target_chara_6`,`target_chara_7`,`target_chara_8`,`target_chara_9`,`target_chara_10`,`target_chara_11`,`target_chara_12`,`target_chara_13`,`target_chara_14`,`target_chara_15`,`target_chara_16`,`target_chara_17`,`target_chara_18`,`target_chara_19`,`target_chara_20` FROM `dress_target` WHERE `id`=?;");
			}
            
			// Returns the cached dress_target statement, the last of the statement fields that
			// Unload releases.
			return _selectQuery_masterDressTarget;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_DressTarget()
		{
			DBProxy	dbProxy = _GetOpenedDBProxy();
			// id followed by the keyed query's 21 columns, 22 in all. target_chara_N moves to
			// position N+1.
			return dbProxy.Query("SELECT `id`,`target_chara_type`,`target_chara_1`,`target_chara_2`,`target_chara_3`,`target_chara_4`,`target_chara_5`,`target_chara_6`,`target_chara_7`,`target_chara_8`,`target_chara_9`,`target_chara_10`,`target_chara_11`,`target_chara_12`,`target_chara_13`,`target_chara_14`,`target_chara_15`,`target_chara_16`,`target_chara_17`,`target_chara_18`,`target_chara_19`,`target_chara_20` FROM `dress_target`;");
		}


	}
}
