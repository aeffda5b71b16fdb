/*
 * Provides the SQL for the story master tables (memorial story opening, categories, details,
 * one-time stories and exchange data) over one shared DBProxy. The constructor builds a wrapper
 * for each table and hands it this database. Each keyed lookup is prepared on its first request
 * and cached in a field until Unload disposes it; the next call to that getter then prepares a new
 * one. A query is only created after _GetOpenedDBProxy has opened the proxy at its own dbPath if
 * it was closed, and select-all queries are built anew on every call.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterStoryDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Wrappers are created here, but no statement is prepared and the proxy is not opened
		/// until a getter or Query is first called.
		/// </summary>
		public MasterStoryDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			
			masterMemorialStoryOpen = new MasterMemorialStoryOpen(this);
			masterStoryCategory = new MasterStoryCategory(this);
			masterStoryDetail = new MasterStoryDetail(this);
			masterOnetimeStory = new MasterOnetimeStory(this);
			masterStoryExchangeData = new MasterStoryExchangeData(this);
		}
		
		public MasterMemorialStoryOpen masterMemorialStoryOpen { get; private set; } // 記念ストーリー
		public MasterStoryCategory masterStoryCategory { get; private set; } // ストーリーカテゴリ
		public MasterStoryDetail masterStoryDetail { get; private set; } // ストーリー詳細
		public MasterOnetimeStory masterOnetimeStory { get; private set; } // ワンタイムストーリー
		public MasterStoryExchangeData masterStoryExchangeData { get; private set; } // ストーリー開放
		
		
		/// <summary>
		/// If IsOpened is false this calls Open with the proxy's own dbPath. The result of Open is
		/// not acted on, so the same proxy is returned either way and the caller goes straight on
		/// to prepare or run SQL on it.
		/// </summary>
		private DBProxy _GetOpenedDBProxy()
		{
			if(!_dbProxy.IsOpened())
			{
				if(_dbProxy.Open(_dbProxy.dbPath))
				{
				}
			}
			return _dbProxy;
		}
		
		/// <summary>
		/// Disposes the cached statements first and sets each field back to null, so the matching
		/// getter prepares it again on its next call; then each table wrapper is told to unload.
		/// The proxy itself is not closed here, and a second call does no harm to the fields
		/// because each one is null-checked.
		/// </summary>
		public override void Unload()
		{
			if(_selectQuery_masterMemorialStoryOpen != null)
			{
				_selectQuery_masterMemorialStoryOpen.Dispose();
				_selectQuery_masterMemorialStoryOpen = null;
			}
			if(_selectQuery_masterStoryCategory != null)
			{
				_selectQuery_masterStoryCategory.Dispose();
				_selectQuery_masterStoryCategory = null;
			}
			if(_selectQuery_masterStoryDetail != null)
			{
				_selectQuery_masterStoryDetail.Dispose();
				_selectQuery_masterStoryDetail = null;
			}
			if(_indexedSelectQuery_storyDetail_openCharaId_chapter != null)
			{
				_indexedSelectQuery_storyDetail_openCharaId_chapter.Dispose();
				_indexedSelectQuery_storyDetail_openCharaId_chapter = null;
			}
			if(_indexedSelectQuery_storyDetail_storyDetailType != null)
			{
				_indexedSelectQuery_storyDetail_storyDetailType.Dispose();
				_indexedSelectQuery_storyDetail_storyDetailType = null;
			}
			if(_indexedSelectQuery_storyDetail_categoryId != null)
			{
				_indexedSelectQuery_storyDetail_categoryId.Dispose();
				_indexedSelectQuery_storyDetail_categoryId = null;
			}
			if(_selectQuery_masterOnetimeStory != null)
			{
				_selectQuery_masterOnetimeStory.Dispose();
				_selectQuery_masterOnetimeStory = null;
			}
			if(_indexedSelectQuery_onetimeStory_storyId != null)
			{
				_indexedSelectQuery_onetimeStory_storyId.Dispose();
				_indexedSelectQuery_onetimeStory_storyId = null;
			}
			if(_selectQuery_masterStoryExchangeData != null)
			{
				_selectQuery_masterStoryExchangeData.Dispose();
				_selectQuery_masterStoryExchangeData = null;
			}
			// Wrapper unloading runs only after every cached statement has been released.
			if(masterMemorialStoryOpen != null)
			{
				masterMemorialStoryOpen.Unload();
			}
			if(masterStoryCategory != null)
			{
				masterStoryCategory.Unload();
			}
			if(masterStoryDetail != null)
			{
				masterStoryDetail.Unload();
			}
			if(masterOnetimeStory != null)
			{
				masterOnetimeStory.Unload();
			}
			if(masterStoryExchangeData != null)
			{
				masterStoryExchangeData.Unload();
			}
		}
		
		/// <summary>
		/// Runs caller-supplied SQL on the shared proxy, opening it first if needed; Unload never
		/// sees the returned Query because nothing here keeps it.
		/// </summary>
		public override Query Query(string sql)
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query(sql);
		}
		
		
		/// <summary>
		/// Null until first requested and again after Unload.
		/// </summary>
		PreparedQuery _selectQuery_masterMemorialStoryOpen = null; // MasterMemorialStoryOpen
		/// <summary>
		/// Binds one parameter, the chapter, and returns only open_fan_num, since the caller
		/// already holds the key.
		/// </summary>
		public PreparedQuery GetSelectQuery_MemorialStoryOpen()
		{
			if(_selectQuery_masterMemorialStoryOpen == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMemorialStoryOpen = dbProxy.PreparedQuery("SELECT `open_fan_num` FROM `memorial_story_open` WHERE `chapter`=?;");
			}
			return _selectQuery_masterMemorialStoryOpen;
		}

		/// <summary>
		/// Returns chapter first and then open_fan_num.
		/// </summary>
		public Query GetSelectAllQuery_MemorialStoryOpen()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `chapter`,`open_fan_num` FROM `memorial_story_open`;");
		}
		
		
		
		PreparedQuery _selectQuery_masterStoryCategory = null; // MasterStoryCategory
		/// <summary>
		/// Looks up one category by id and leaves id out of the result, so type is column 0 here
		/// but column 1 in GetSelectAllQuery_StoryCategory.
		/// </summary>
		public PreparedQuery GetSelectQuery_StoryCategory()
		{
			if(_selectQuery_masterStoryCategory == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterStoryCategory = dbProxy.PreparedQuery("SELECT `type`,`chara_type`,`chara_id`,`title`,`sub_title`,`disp_order` FROM `story_category` WHERE `id`=?;");
			}
			return _selectQuery_masterStoryCategory;
		}

		public Query GetSelectAllQuery_StoryCategory()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`type`,`chara_type`,`chara_id`,`title`,`sub_title`,`disp_order` FROM `story_category`;");
		}
		
		
		
		PreparedQuery _selectQuery_masterStoryDetail = null; // MasterStoryDetail
		/// <summary>
		/// Returns the full-table column list minus id, in the same order. For example, category_id
		/// is column 0 here and column 1 in GetSelectAllQuery_StoryDetail.
		/// </summary>
		public PreparedQuery GetSelectQuery_StoryDetail()
		{
			if(_selectQuery_masterStoryDetail == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterStoryDetail = dbProxy.PreparedQuery("SELECT `category_id`,`story_detail_type`,`chapter`,`title`,`sub_title`,`disp_order`,`dialog_id`,`open_level`,`open_live_id`,`open_live_difficulty`,`open_card_id`,`open_chara_id`,`next_detail_id`,`is_release`,`reward_type_1`,`reward_id_1`,`reward_value_1`,`reward_type_2`,`reward_id_2`,`reward_value_2`,`reward_type_3`,`reward_id_3`,`reward_value_3`,`start_date`,`end_date` FROM `story_detail` WHERE `id`=?;");
			}
			return _selectQuery_masterStoryDetail;
		}
		
		PreparedQuery _indexedSelectQuery_storyDetail_openCharaId_chapter = null; // MasterStoryDetail
		/// <summary>
		/// Binds two parameters in order, open_chara_id first and then chapter. Both key columns
		/// are dropped from the output, so each row starts with id, category_id, story_detail_type.
		/// There is no ORDER BY, so row order is left to SQLite.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_StoryDetail_OpenCharaId_Chapter()
		{
			if(_indexedSelectQuery_storyDetail_openCharaId_chapter == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_storyDetail_openCharaId_chapter = dbProxy.PreparedQuery("SELECT `id`,`category_id`,`story_detail_type`,`title`,`sub_title`,`disp_order`,`dialog_id`,`open_level`,`open_live_id`,`open_live_difficulty`,`open_card_id`,`next_detail_id`,`is_release`,`reward_type_1`,`reward_id_1`,`reward_value_1`,`reward_type_2`,`reward_id_2`,`reward_value_2`,`reward_type_3`,`reward_id_3`,`reward_value_3`,`start_date`,`end_date` FROM `story_detail` WHERE `open_chara_id`=? AND `chapter`=?;");
			}
			return _indexedSelectQuery_storyDetail_openCharaId_chapter;
		}
		
		PreparedQuery _indexedSelectQuery_storyDetail_storyDetailType = null; // MasterStoryDetail
		/// <summary>
		/// Filters on story_detail_type and sorts by id ascending. The filter column is omitted, so
		/// chapter moves up to column 2.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_StoryDetail_StoryDetailType()
		{
			if(_indexedSelectQuery_storyDetail_storyDetailType == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_storyDetail_storyDetailType = dbProxy.PreparedQuery("SELECT `id`,`category_id`,`chapter`,`title`,`sub_title`,`disp_order`,`dialog_id`,`open_level`,`open_live_id`,`open_live_difficulty`,`open_card_id`,`open_chara_id`,`next_detail_id`,`is_release`,`reward_type_1`,`reward_id_1`,`reward_value_1`,`reward_type_2`,`reward_id_2`,`reward_value_2`,`reward_type_3`,`reward_id_3`,`reward_value_3`,`start_date`,`end_date` FROM `story_detail` WHERE `story_detail_type`=? ORDER BY `id` ASC;");
			}
			return _indexedSelectQuery_storyDetail_storyDetailType;
		}
		
		PreparedQuery _indexedSelectQuery_storyDetail_categoryId = null; // MasterStoryDetail
		/// <summary>
		/// Filters on category_id and sorts by disp_order, so one category's details come back in
		/// display order. category_id is omitted, which makes story_detail_type column 1.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_StoryDetail_CategoryId()
		{
			if(_indexedSelectQuery_storyDetail_categoryId == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_storyDetail_categoryId = dbProxy.PreparedQuery("SELECT `id`,`story_detail_type`,`chapter`,`title`,`sub_title`,`disp_order`,`dialog_id`,`open_level`,`open_live_id`,`open_live_difficulty`,`open_card_id`,`open_chara_id`,`next_detail_id`,`is_release`,`reward_type_1`,`reward_id_1`,`reward_value_1`,`reward_type_2`,`reward_id_2`,`reward_value_2`,`reward_type_3`,`reward_id_3`,`reward_value_3`,`start_date`,`end_date` FROM `story_detail` WHERE `category_id`=? ORDER BY `disp_order` ASC;");
			}
			return _indexedSelectQuery_storyDetail_categoryId;
		}

		/// <summary>
		/// Returns every column with id first; a new Query is built on each call and is not cached.
		/// </summary>
		public Query GetSelectAllQuery_StoryDetail()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`category_id`,`story_detail_type`,`chapter`,`title`,`sub_title`,`disp_order`,`dialog_id`,`open_level`,`open_live_id`,`open_live_difficulty`,`open_card_id`,`open_chara_id`,`next_detail_id`,`is_release`,`reward_type_1`,`reward_id_1`,`reward_value_1`,`reward_type_2`,`reward_id_2`,`reward_value_2`,`reward_type_3`,`reward_id_3`,`reward_value_3`,`start_date`,`end_date` FROM `story_detail`;");
		}
		
		
		
		PreparedQuery _selectQuery_masterOnetimeStory = null; // MasterOnetimeStory
		/// <summary>
		/// Looks up one row by id; name is column 0.
		/// </summary>
		public PreparedQuery GetSelectQuery_OnetimeStory()
		{
			if(_selectQuery_masterOnetimeStory == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterOnetimeStory = dbProxy.PreparedQuery("SELECT `name`,`story_id`,`transition`,`page_index`,`start_date`,`end_date`,`play_order`,`notice_type` FROM `onetime_story` WHERE `id`=?;");
			}
			return _selectQuery_masterOnetimeStory;
		}
		
		PreparedQuery _indexedSelectQuery_onetimeStory_storyId = null; // MasterOnetimeStory
		/// <summary>
		/// Keyed on story_id rather than the row id, and the result is read as a set of rows.
		/// story_id is left out and id comes back first.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_OnetimeStory_StoryId()
		{
			if(_indexedSelectQuery_onetimeStory_storyId == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_onetimeStory_storyId = dbProxy.PreparedQuery("SELECT `id`,`name`,`transition`,`page_index`,`start_date`,`end_date`,`play_order`,`notice_type` FROM `onetime_story` WHERE `story_id`=?;");
			}
			return _indexedSelectQuery_onetimeStory_storyId;
		}

		public Query GetSelectAllQuery_OnetimeStory()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`name`,`story_id`,`transition`,`page_index`,`start_date`,`end_date`,`play_order`,`notice_type` FROM `onetime_story`;");
		}
		
		
		
		PreparedQuery _selectQuery_masterStoryExchangeData = null; // MasterStoryExchangeData
		/// <summary>
		/// The bound parameter is story_detail_id, not the row's id, so the row's own id is
		/// returned as column 0.
		/// </summary>
		public PreparedQuery GetSelectQuery_StoryExchangeData()
		{
			if(_selectQuery_masterStoryExchangeData == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterStoryExchangeData = dbProxy.PreparedQuery("SELECT `id`,`cost_type`,`cost_id`,`cost_value`,`start_date`,`end_date` FROM `story_exchange_data` WHERE `story_detail_id`=?;");
			}
			return _selectQuery_masterStoryExchangeData;
		}

		public Query GetSelectAllQuery_StoryExchangeData()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`story_detail_id`,`cost_type`,`cost_id`,`cost_value`,`start_date`,`end_date` FROM `story_exchange_data`;");
		}
		
		/// <summary>
		/// Set once in the constructor; every query in this class goes through it.
		/// </summary>
		private DBProxy _dbProxy;
		

	}
}
