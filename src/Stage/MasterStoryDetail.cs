using System;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterStoryDetail : AbstractMasterData
	{
		public const string TABLE_NAME = "story_detail";

		/// <summary>
		/// storyDetailType of the event stories (StoryDefine.DETAIL_TYPE), as the release popup
		/// tells them apart
		/// </summary>
		public enum STORY_TYPE
		{
			AP_EVENT = (int)StoryDefine.DETAIL_TYPE.ATAPON,
			MEDLEY_TOP = (int)StoryDefine.DETAIL_TYPE.MEDLEY,
			TOUR_TOP = (int)StoryDefine.DETAIL_TYPE.TOUR,
		}

		/// <summary>
		/// storyDetailType (StoryDefine.DETAIL_TYPE)
		/// </summary>
		public enum DETAIL_TYPE
		{
			EXTRA = (int)StoryDefine.DETAIL_TYPE.EXTRA,
		}

		/// <summary>
		/// storyDetailType of the stories the gallery counts as memorials (StoryDefine.DETAIL_TYPE)
		/// </summary>
		public enum LiveDetailType
		{
			EVENT_STORY = (int)StoryDefine.DETAIL_TYPE.MEMORIAL,
		}

		private MasterStoryDatabase _db;
		private bool _loadFromMemory;
		private HashSet<int> _notFounds;
		private Dictionary<int, StoryDetail> _lazyPrimaryKeyDictionary;
		private Dictionary<int, List<StoryDetail>> _dictionaryWithStoryDetailType;
		private Dictionary<int, List<StoryDetail>> _dictionaryWithCategoryId;
		/// <summary>
		/// Database mode: the caches start empty and fill on demand.
		/// </summary>
		public MasterStoryDetail(MasterStoryDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StoryDetail>();
			_dictionaryWithStoryDetailType = new Dictionary<int, List<StoryDetail>>();
			_dictionaryWithCategoryId = new Dictionary<int, List<StoryDetail>>();
			_db = db;
		}

		/// <summary>
		/// Memory mode: every row is parsed up front and _db stays null, so all lookups are served
		/// from the list. A duplicate id makes Dictionary.Add throw.
		/// </summary>
		public MasterStoryDetail(ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StoryDetail>(list.Count);
			_dictionaryWithStoryDetailType = new Dictionary<int, List<StoryDetail>>();
			_dictionaryWithCategoryId = new Dictionary<int, List<StoryDetail>>();
			
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				// Each element must itself be an ArrayList of strings. Any other element type
				// makes the cast throw.
				var record = new StoryDetail((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int primaryKey = (int)record.id;
				_lazyPrimaryKeyDictionary.Add(primaryKey, record);
			}
			_loadFromMemory = true;
		}

		/// <summary>
		/// Looks up one record by primary key: the cache first, then the database. A miss is
		/// remembered in _notFounds so the same id is not queried again. With the list constructor
		/// _db is null, so any id not in the list returns null without a query.
		/// </summary>
		public StoryDetail Get(int id)
		{
			int primaryKey = id;
			StoryDetail storyDetail;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out storyDetail))
			{
				if (null == _db)
				{
					storyDetail = null;
				}
				else if (null != _notFounds && _notFounds.Contains(primaryKey))
				{
					// すでに一度検索して見つからなかったレコードなのでそのまま返す。
				}
				else
				{
					// 探す。
					storyDetail = _SelectOne(id);
					// Only misses go into _notFounds. Found records go into the primary-key cache
					// so later calls return the same instance.
					if (null == storyDetail)
					{
						// The set is created on the first miss, so instances that never miss do
						// not allocate it.
						if (null == _notFounds)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(primaryKey);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(primaryKey, storyDetail);
					}
				}
			}
			return storyDetail;
		}

		/// <summary>
		/// The query binds id as parameter 1 and does not select it, so column 0 is categoryId.
		/// Every index here is one less than its position in the string[] constructor, e.g. chapter
		/// is 2 here and 3 there. Keep these indices in step with the SELECT column list.
		/// </summary>
		private StoryDetail _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_StoryDetail();
			if (null == query) return null;

			bool isSucceeded = true;
			isSucceeded &= query.BindInt(1, id);
			if (!isSucceeded) return null;

			StoryDetail record = null;
			// Only the first row is read. The primary key should give at most one row.
			if (query.Step())
			{
				int categoryIdTemp = query.GetInt(0);
				int storyDetailTypeTemp = query.GetInt(1);
				int chapterTemp = query.GetInt(2);
				string titleTemp = query.GetText(3);
				string subTitleTemp = query.GetText(4);
				int dispOrderTemp = query.GetInt(5);
				int dialogIdTemp = query.GetInt(6);
				int openLevelTemp = query.GetInt(7);
				int openLiveIdTemp = query.GetInt(8);
				int openLiveDifficultyTemp = query.GetInt(9);
				int openCardIdTemp = query.GetInt(10);
				int openCharaIdTemp = query.GetInt(11);
				int nextDetailIdTemp = query.GetInt(12);
				// Only the stored value 1 maps to true. Any other value, including 2, is false.
				bool isReleaseTemp = (1 == query.GetInt(13));
				int rewardType1Temp = query.GetInt(14);
				int rewardId1Temp = query.GetInt(15);
				int rewardValue1Temp = query.GetInt(16);
				int rewardType2Temp = query.GetInt(17);
				int rewardId2Temp = query.GetInt(18);
				int rewardValue2Temp = query.GetInt(19);
				int rewardType3Temp = query.GetInt(20);
				int rewardId3Temp = query.GetInt(21);
				int rewardValue3Temp = query.GetInt(22);
				string startDateTemp = query.GetText(23);
				string endDateTemp = query.GetText(24);
				record = new StoryDetail(id,
					categoryIdTemp,
					storyDetailTypeTemp,
					chapterTemp,
					titleTemp,
					subTitleTemp,
					dispOrderTemp,
					dialogIdTemp,
					openLevelTemp,
					openLiveIdTemp,
					openLiveDifficultyTemp,
					openCardIdTemp,
					openCharaIdTemp,
					nextDetailIdTemp,
					isReleaseTemp,
					rewardType1Temp,
					rewardId1Temp,
					rewardValue1Temp,
					rewardType2Temp,
					rewardId2Temp,
					rewardValue2Temp,
					rewardType3Temp,
					rewardId3Temp,
					rewardValue3Temp,
					startDateTemp,
					endDateTemp);
			}

			// Resets the shared prepared statement so the next caller can bind again. The early
			// returns above leave it as it is.
			query.Reset();
			return record;
		}

		/// <summary>
		/// Looks up the record that matches both openCharaId and chapter. In memory mode the first
		/// match in dictionary enumeration order is returned. That order is not guaranteed to
		/// follow id.
		/// </summary>
		public StoryDetail GetWithOpenCharaIdAndChapter(int openCharaId, int chapter)
		{
			StoryDetail record = null;

			if (null == _db)
			{
				if (_loadFromMemory)
				{
					foreach (KeyValuePair<int, StoryDetail> pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)pair.Value.openCharaId == openCharaId
						    && (int)pair.Value.chapter == chapter)
						{
							return pair.Value;
						}
					}
				}
				return null;
			}

			// This indexed query does not go through _notFounds, so a miss runs the query again on
			// every call.
			record = _SelectWithOpenCharaIdAndChapter(openCharaId, chapter);

			if (null == record)
			{
				return record;
			}

			// If this id is already cached, the cached instance is returned and the freshly built
			// one is dropped. Callers therefore always share one object per id.
			int primaryKey = (int)record.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
			{
				record = _lazyPrimaryKeyDictionary[primaryKey];
			}
			else
			{
				_lazyPrimaryKeyDictionary.Add(primaryKey, record);
			}

			return record;
		}

		private StoryDetail _SelectWithOpenCharaIdAndChapter(int openCharaId, int chapter)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_StoryDetail_OpenCharaId_Chapter();
			if (null == query) return null;

			bool isSucceeded = true;
			isSucceeded &= query.BindInt(1, openCharaId);
			if (!isSucceeded) return null;
			isSucceeded &= query.BindInt(2, chapter);
			if (!isSucceeded) return null;

			StoryDetail record = null;
			if (query.Step())
			{
				record = _CreateOrmByQueryResultWithOpenCharaIdAndChapter(query, openCharaId, chapter);
			}

			query.Reset();
			return record;
		}

		/// <summary>
		/// The query binds openCharaId and chapter and does not select them, so column 2 is title,
		/// not chapter. Both values are taken from the arguments instead.
		/// </summary>
		private StoryDetail _CreateOrmByQueryResultWithOpenCharaIdAndChapter(Sqlite3Plugin.PreparedQuery query, int openCharaId, int chapter)
		{
			int idTemp = query.GetInt(0);
			int categoryIdTemp = query.GetInt(1);
			int storyDetailTypeTemp = query.GetInt(2);
			string titleTemp = query.GetText(3);
			string subTitleTemp = query.GetText(4);
			int dispOrderTemp = query.GetInt(5);
			int dialogIdTemp = query.GetInt(6);
			int openLevelTemp = query.GetInt(7);
			int openLiveIdTemp = query.GetInt(8);
			int openLiveDifficultyTemp = query.GetInt(9);
			int openCardIdTemp = query.GetInt(10);
			int nextDetailIdTemp = query.GetInt(11);
			bool isReleaseTemp = (1 == query.GetInt(12));
			int rewardType1Temp = query.GetInt(13);
			int rewardId1Temp = query.GetInt(14);
			int rewardValue1Temp = query.GetInt(15);
			int rewardType2Temp = query.GetInt(16);
			int rewardId2Temp = query.GetInt(17);
			int rewardValue2Temp = query.GetInt(18);
			int rewardType3Temp = query.GetInt(19);
			int rewardId3Temp = query.GetInt(20);
			int rewardValue3Temp = query.GetInt(21);
			string startDateTemp = query.GetText(22);
			string endDateTemp = query.GetText(23);
			return new StoryDetail(idTemp,
				categoryIdTemp,
				storyDetailTypeTemp,
				chapter,
				titleTemp,
				subTitleTemp,
				dispOrderTemp,
				dialogIdTemp,
				openLevelTemp,
				openLiveIdTemp,
				openLiveDifficultyTemp,
				openCardIdTemp,
				openCharaId,
				nextDetailIdTemp,
				isReleaseTemp,
				rewardType1Temp,
				rewardId1Temp,
				rewardValue1Temp,
				rewardType2Temp,
				rewardId2Temp,
				rewardValue2Temp,
				rewardType3Temp,
				rewardId3Temp,
				rewardValue3Temp,
				startDateTemp,
				endDateTemp);
		}

		/// <summary>
		/// Returns the first record of the given type. The database path relies on the query's
		/// ORDER BY id. The memory path returns the first match in dictionary order.
		/// </summary>
		public StoryDetail GetWithStoryDetailTypeOrderByIdAsc(int storyDetailType)
		{
			StoryDetail record = null;

			if (null == _db)
			{
				if (_loadFromMemory)
				{
					foreach (KeyValuePair<int, StoryDetail> pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)(pair.Value.storyDetailType) == storyDetailType)
						{
							return pair.Value;
						}
					}
				}
				return null;
			}

			record = _SelectWithStoryDetailTypeOrderByIdAsc(storyDetailType);

			if (null == record)
			{
				return record;
			}

			int primaryKey = (int)record.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
			{
				record = _lazyPrimaryKeyDictionary[primaryKey];
			}
			else
			{
				_lazyPrimaryKeyDictionary.Add(primaryKey, record);
			}

			return record;
		}

		private StoryDetail _SelectWithStoryDetailTypeOrderByIdAsc(int storyDetailType)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_StoryDetail_StoryDetailType();
			if (null == query) return null;

			bool isSucceeded = true;
			isSucceeded &= query.BindInt(1, storyDetailType);
			if (!isSucceeded) return null;

			StoryDetail record = null;
			if (query.Step())
			{
				record = _CreateOrmByQueryResultWithStoryDetailTypeOrderByIdAsc(query, storyDetailType);
			}

			query.Reset();
			return record;
		}

		/// <summary>
		/// The result is cached per type, including an empty list. Later calls return the same List
		/// instance, so callers must not modify it.
		/// </summary>
		public List<StoryDetail> GetListWithStoryDetailTypeOrderByIdAsc(int storyDetailType)
		{
			int key = storyDetailType;
			if (!_dictionaryWithStoryDetailType.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					var list = new List<StoryDetail>();
					foreach (KeyValuePair<int, StoryDetail> pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)(pair.Value.storyDetailType) == storyDetailType)
						{
							list.Add(pair.Value);
						}
					}
					// Sorts ascending by id to match the ordering the database path gets from its
					// query, e.g. ids 12, 3, 7 become 3, 7, 12.
					list.Sort((x, y) => (int)x.id - (int)y.id);
					_dictionaryWithStoryDetailType.Add(key, list);
				}
				else
				{
					// Stores whatever the select returns unless it is null, so a later call queries
					// again after a failed select.
					var list = _ListSelectWithStoryDetailTypeOrderByIdAsc(storyDetailType);
					if (null == list) return null;
					_dictionaryWithStoryDetailType.Add(key, list);
				}
			}
			return _dictionaryWithStoryDetailType[key];
		}

		/// <summary>
		/// Same as the Get variant, but an empty result becomes null, so callers can test a single
		/// value.
		/// </summary>
		public List<StoryDetail> MaybeListWithStoryDetailTypeOrderByIdAsc(int storyDetailType)
		{
			List<StoryDetail> list = GetListWithStoryDetailTypeOrderByIdAsc(storyDetailType);
			return (null != list && 0 < list.Count) ? list : null;
		}

		/// <summary>
		/// Reads every matching row, in the order the query returns them. Each row is also merged
		/// into the primary-key cache, so Get(id) later returns the same instance.
		/// </summary>
		private List<StoryDetail> _ListSelectWithStoryDetailTypeOrderByIdAsc(int storyDetailType)
		{
			List<StoryDetail> list = new List<StoryDetail>();

			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_StoryDetail_StoryDetailType();
			// The list allocated above is discarded on these early returns and the caller receives
			// null, not an empty list.
			if (null == query) return null;

			bool isSucceeded = true;
			isSucceeded &= query.BindInt(1, storyDetailType);
			if (!isSucceeded) return null;

			while (query.Step())
			{
				StoryDetail record = _CreateOrmByQueryResultWithStoryDetailTypeOrderByIdAsc(query, storyDetailType);

				int primaryKey = (int)record.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
				{
					record = _lazyPrimaryKeyDictionary[primaryKey];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(primaryKey, record);
				}

				list.Add(record);
			}

			query.Reset();
			return list;
		}

		/// <summary>
		/// storyDetailType is bound rather than selected, so column 2 is chapter. The type comes
		/// from the argument.
		/// </summary>
		private StoryDetail _CreateOrmByQueryResultWithStoryDetailTypeOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int storyDetailType)
		{
			int idTemp = query.GetInt(0);
			int categoryIdTemp = query.GetInt(1);
			int chapterTemp = query.GetInt(2);
			string titleTemp = query.GetText(3);
			string subTitleTemp = query.GetText(4);
			int dispOrderTemp = query.GetInt(5);
			int dialogIdTemp = query.GetInt(6);
			int openLevelTemp = query.GetInt(7);
			int openLiveIdTemp = query.GetInt(8);
			int openLiveDifficultyTemp = query.GetInt(9);
			int openCardIdTemp = query.GetInt(10);
			int openCharaIdTemp = query.GetInt(11);
			int nextDetailIdTemp = query.GetInt(12);
			bool isReleaseTemp = (1 == query.GetInt(13));
			int rewardType1Temp = query.GetInt(14);
			int rewardId1Temp = query.GetInt(15);
			int rewardValue1Temp = query.GetInt(16);
			int rewardType2Temp = query.GetInt(17);
			int rewardId2Temp = query.GetInt(18);
			int rewardValue2Temp = query.GetInt(19);
			int rewardType3Temp = query.GetInt(20);
			int rewardId3Temp = query.GetInt(21);
			int rewardValue3Temp = query.GetInt(22);
			string startDateTemp = query.GetText(23);
			string endDateTemp = query.GetText(24);
			return new StoryDetail(idTemp,
				categoryIdTemp,
				storyDetailType,
				chapterTemp,
				titleTemp,
				subTitleTemp,
				dispOrderTemp,
				dialogIdTemp,
				openLevelTemp,
				openLiveIdTemp,
				openLiveDifficultyTemp,
				openCardIdTemp,
				openCharaIdTemp,
				nextDetailIdTemp,
				isReleaseTemp,
				rewardType1Temp,
				rewardId1Temp,
				rewardValue1Temp,
				rewardType2Temp,
				rewardId2Temp,
				rewardValue2Temp,
				rewardType3Temp,
				rewardId3Temp,
				rewardValue3Temp,
				startDateTemp,
				endDateTemp);
		}

		/// <summary>
		/// Returns the first record of the category. The database path relies on the query ordering
		/// by dispOrder. The memory path returns the first match in dictionary order.
		/// </summary>
		public StoryDetail GetWithCategoryIdOrderByDispOrderAsc(int categoryId)
		{
			StoryDetail record = null;

			if (null == _db)
			{
				if (_loadFromMemory)
				{
					foreach (KeyValuePair<int, StoryDetail> pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)pair.Value.categoryId == categoryId)
						{
							return pair.Value;
						}
					}
				}
				return null;
			}

			record = _SelectWithCategoryIdOrderByDispOrderAsc(categoryId);

			if (null == record)
			{
				return record;
			}

			int primaryKey = (int)record.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
			{
				record = _lazyPrimaryKeyDictionary[primaryKey];
			}
			else
			{
				_lazyPrimaryKeyDictionary.Add(primaryKey, record);
			}

			return record;
		}

		private StoryDetail _SelectWithCategoryIdOrderByDispOrderAsc(int categoryId)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_StoryDetail_CategoryId();
			if (null == query) return null;

			bool isSucceeded = true;
			isSucceeded &= query.BindInt(1, categoryId);
			if (!isSucceeded) return null;

			StoryDetail record = null;
			if (query.Step())
			{
				record = _CreateOrmByQueryResultWithCategoryIdOrderByDispOrderAsc(query, categoryId);
			}

			query.Reset();
			return record;
		}

		/// <summary>
		/// Cached per categoryId, including empty results. Callers receive the shared cached list.
		/// </summary>
		public List<StoryDetail> GetListWithCategoryIdOrderByDispOrderAsc(int categoryId)
		{
			int key = categoryId;
			if (!_dictionaryWithCategoryId.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					var list = new List<StoryDetail>();
					foreach (KeyValuePair<int, StoryDetail> pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)pair.Value.categoryId == categoryId)
						{
							list.Add(pair.Value);
						}
					}
					// Orders by dispOrder ascending to match the database path, e.g. dispOrder 30,
					// 10, 20 becomes 10, 20, 30. The sort is not stable, so records with equal
					// dispOrder may come out in any order.
					list.Sort((x, y) => (int)x.dispOrder - (int)y.dispOrder);
					_dictionaryWithCategoryId.Add(key, list);
				}
				else
				{
					var list = _ListSelectWithCategoryIdOrderByDispOrderAsc(categoryId);
					if (null == list) return null;
					_dictionaryWithCategoryId.Add(key, list);
				}
			}
			return _dictionaryWithCategoryId[key];
		}

		public List<StoryDetail> MaybeListWithCategoryIdOrderByDispOrderAsc(int categoryId)
		{
			List<StoryDetail> list = GetListWithCategoryIdOrderByDispOrderAsc(categoryId);
			return (null != list && 0 < list.Count) ? list : null;
		}

		private List<StoryDetail> _ListSelectWithCategoryIdOrderByDispOrderAsc(int categoryId)
		{
			List<StoryDetail> list = new List<StoryDetail>();

			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_StoryDetail_CategoryId();
			if (null == query) return null;

			bool isSucceeded = true;
			isSucceeded &= query.BindInt(1, categoryId);
			if (!isSucceeded) return null;

			while (query.Step())
			{
				StoryDetail record = _CreateOrmByQueryResultWithCategoryIdOrderByDispOrderAsc(query, categoryId);

				int primaryKey = (int)record.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
				{
					record = _lazyPrimaryKeyDictionary[primaryKey];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(primaryKey, record);
				}

				list.Add(record);
			}

			query.Reset();
			return list;
		}

		/// <summary>
		/// categoryId is bound rather than selected, so column 1 is storyDetailType. The category
		/// comes from the argument.
		/// </summary>
		private StoryDetail _CreateOrmByQueryResultWithCategoryIdOrderByDispOrderAsc(Sqlite3Plugin.PreparedQuery query, int categoryId)
		{
			int idTemp = query.GetInt(0);
			int storyDetailTypeTemp = query.GetInt(1);
			int chapterTemp = query.GetInt(2);
			string titleTemp = query.GetText(3);
			string subTitleTemp = query.GetText(4);
			int dispOrderTemp = query.GetInt(5);
			int dialogIdTemp = query.GetInt(6);
			int openLevelTemp = query.GetInt(7);
			int openLiveIdTemp = query.GetInt(8);
			int openLiveDifficultyTemp = query.GetInt(9);
			int openCardIdTemp = query.GetInt(10);
			int openCharaIdTemp = query.GetInt(11);
			int nextDetailIdTemp = query.GetInt(12);
			bool isReleaseTemp = (1 == query.GetInt(13));
			int rewardType1Temp = query.GetInt(14);
			int rewardId1Temp = query.GetInt(15);
			int rewardValue1Temp = query.GetInt(16);
			int rewardType2Temp = query.GetInt(17);
			int rewardId2Temp = query.GetInt(18);
			int rewardValue2Temp = query.GetInt(19);
			int rewardType3Temp = query.GetInt(20);
			int rewardId3Temp = query.GetInt(21);
			int rewardValue3Temp = query.GetInt(22);
			string startDateTemp = query.GetText(23);
			string endDateTemp = query.GetText(24);
			return new StoryDetail(idTemp,
				categoryId,
				storyDetailTypeTemp,
				chapterTemp,
				titleTemp,
				subTitleTemp,
				dispOrderTemp,
				dialogIdTemp,
				openLevelTemp,
				openLiveIdTemp,
				openLiveDifficultyTemp,
				openCardIdTemp,
				openCharaIdTemp,
				nextDetailIdTemp,
				isReleaseTemp,
				rewardType1Temp,
				rewardId1Temp,
				rewardValue1Temp,
				rewardType2Temp,
				rewardId2Temp,
				rewardValue2Temp,
				rewardType3Temp,
				rewardId3Temp,
				rewardValue3Temp,
				startDateTemp,
				endDateTemp);
		}

		/// <summary>
		/// Data loaded from the list has no database to reload from, so it is kept. Only
		/// database-backed caches are cleared. _notFounds is not cleared, so ids that were misses
		/// still return null after Unload.
		/// </summary>
		public override void Unload()
		{
			if (false == _loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithStoryDetailType.Clear();
				_dictionaryWithCategoryId.Clear();
			}
		}

		/// <summary>
		/// Returns the id of the chapter 1 record for this character, or 0 when there is none.
		/// Callers treat 0 as invalid.
		/// </summary>
		public int GetFirstMemorialStory(int charaId)
		{
			int id = 0; // 無効
			StoryDetail record = GetWithOpenCharaIdAndChapter(charaId, 1);
			if (record != null) {
				id = (int)record.id;
			}

			return id;
		}

		/// <summary>
		/// One story_detail row. Every field is held as an Anti-Cheat Toolkit obscured value and is
		/// read-only once constructed.
		/// </summary>
		public class StoryDetail
		{
			protected ObscuredInt _id;
			protected ObscuredInt _categoryId;
			protected ObscuredInt _storyDetailType;
			protected ObscuredInt _chapter;
			protected ObscuredString _title;
			protected ObscuredString _subTitle;
			protected ObscuredInt _dispOrder;
			protected ObscuredInt _dialogId;
			protected ObscuredInt _openLevel;
			protected ObscuredInt _openLiveId;
			protected ObscuredInt _openLiveDifficulty;
			protected ObscuredInt _openCardId;
			protected ObscuredInt _openCharaId;
			protected ObscuredInt _nextDetailId;
			protected ObscuredBool _isRelease;
			protected ObscuredInt _rewardType1;
			protected ObscuredInt _rewardId1;
			protected ObscuredInt _rewardValue1;
			protected ObscuredInt _rewardType2;
			protected ObscuredInt _rewardId2;
			protected ObscuredInt _rewardValue2;
			protected ObscuredInt _rewardType3;
			protected ObscuredInt _rewardId3;
			protected ObscuredInt _rewardValue3;
			protected ObscuredString _startDate;
			protected ObscuredString _endDate;

			public ObscuredInt id { get { return _id; } }
			public ObscuredInt categoryId { get { return _categoryId; } }
			public ObscuredInt storyDetailType { get { return _storyDetailType; } }
			public ObscuredInt chapter { get { return _chapter; } }
			public ObscuredString title { get { return _title; } }
			public ObscuredString subTitle { get { return _subTitle; } }
			public ObscuredInt dispOrder { get { return _dispOrder; } }
			public ObscuredInt dialogId { get { return _dialogId; } }
			public ObscuredInt openLevel { get { return _openLevel; } }
			public ObscuredInt openLiveId { get { return _openLiveId; } }
			public ObscuredInt openLiveDifficulty { get { return _openLiveDifficulty; } }
			public ObscuredInt openCardId { get { return _openCardId; } }
			public ObscuredInt openCharaId { get { return _openCharaId; } }
			public ObscuredInt nextDetailId { get { return _nextDetailId; } }
			public ObscuredBool isRelease { get { return _isRelease; } }
			public ObscuredInt rewardType1 { get { return _rewardType1; } }
			public ObscuredInt rewardId1 { get { return _rewardId1; } }
			public ObscuredInt rewardValue1 { get { return _rewardValue1; } }
			public ObscuredInt rewardType2 { get { return _rewardType2; } }
			public ObscuredInt rewardId2 { get { return _rewardId2; } }
			public ObscuredInt rewardValue2 { get { return _rewardValue2; } }
			public ObscuredInt rewardType3 { get { return _rewardType3; } }
			public ObscuredInt rewardId3 { get { return _rewardId3; } }
			public ObscuredInt rewardValue3 { get { return _rewardValue3; } }
			public ObscuredString startDate { get { return _startDate; } }
			public ObscuredString endDate { get { return _endDate; } }
			private StoryRewardData[] _rewardData;
			/// <summary>
			/// Built lazily on the first read and then reused. Every caller gets the same array and
			/// the same elements, so changes through it are seen by all callers. It always has
			/// three entries, even when a reward's type, id and value are 0.
			/// </summary>
			public StoryRewardData[] rewardData
			{
				get
				{
					if (null == _rewardData)
					{
						_rewardData = new StoryRewardData[3];
						for (var n = 0; n < 3; ++n) 
						{
							_rewardData[n] = new StoryRewardData();
						}

						_rewardData[0].Type = _rewardType1;
						_rewardData[0].Id = _rewardId1;
						_rewardData[0].Value = _rewardValue1;
						_rewardData[1].Type = _rewardType2;
						_rewardData[1].Id = _rewardId2;
						_rewardData[1].Value = _rewardValue2;
						_rewardData[2].Type = _rewardType3;
						_rewardData[2].Id = _rewardId3;
						_rewardData[2].Value = _rewardValue3;
					}
					return _rewardData;
				}
			}

			/// <summary>
			/// Expects at least 26 strings in table column order: id first, endDate at index 25.
			/// int.Parse throws on an empty or non-numeric cell, so a bad row stops the list
			/// constructor.
			/// </summary>
			public StoryDetail(string[] @record)
			{
				_id = (ObscuredInt)int.Parse(@record[0]);
				_categoryId = (ObscuredInt)int.Parse(@record[1]);
				_storyDetailType = (ObscuredInt)int.Parse(@record[2]);
				_chapter = (ObscuredInt)int.Parse(@record[3]);
				_title = (ObscuredString)@record[4];
				_subTitle = (ObscuredString)@record[5];
				_dispOrder = (ObscuredInt)int.Parse(@record[6]);
				_dialogId = (ObscuredInt)int.Parse(@record[7]);
				_openLevel = (ObscuredInt)int.Parse(@record[8]);
				_openLiveId = (ObscuredInt)int.Parse(@record[9]);
				_openLiveDifficulty = (ObscuredInt)int.Parse(@record[10]);
				_openCardId = (ObscuredInt)int.Parse(@record[11]);
				_openCharaId = (ObscuredInt)int.Parse(@record[12]);
				_nextDetailId = (ObscuredInt)int.Parse(@record[13]);
				// Like the database path, only "1" gives true.
				_isRelease = (ObscuredBool)(int.Parse(@record[14]) == 1);
				_rewardType1 = (ObscuredInt)int.Parse(@record[15]);
				_rewardId1 = (ObscuredInt)int.Parse(@record[16]);
				_rewardValue1 = (ObscuredInt)int.Parse(@record[17]);
				_rewardType2 = (ObscuredInt)int.Parse(@record[18]);
				_rewardId2 = (ObscuredInt)int.Parse(@record[19]);
				_rewardValue2 = (ObscuredInt)int.Parse(@record[20]);
				_rewardType3 = (ObscuredInt)int.Parse(@record[21]);
				_rewardId3 = (ObscuredInt)int.Parse(@record[22]);
				_rewardValue3 = (ObscuredInt)int.Parse(@record[23]);
				_startDate = (ObscuredString)@record[24];
				_endDate = (ObscuredString)@record[25];
			}

			/// <summary>
			/// All parameters default to zero or "", so partial construction gives a record whose
			/// fields are zero or empty.
			/// </summary>
			public StoryDetail(int id = 0
				, int categoryId = 0
				, int storyDetailType = 0
				, int chapter = 0
				, string title = ""
				, string subTitle = ""
				, int dispOrder = 0
				, int dialogId = 0
				, int openLevel = 0
				, int openLiveId = 0
				, int openLiveDifficulty = 0
				, int openCardId = 0
				, int openCharaId = 0
				, int nextDetailId = 0
				, bool isRelease = false
				, int rewardType1 = 0
				, int rewardId1 = 0
				, int rewardValue1 = 0
				, int rewardType2 = 0
				, int rewardId2 = 0
				, int rewardValue2 = 0
				, int rewardType3 = 0
				, int rewardId3 = 0
				, int rewardValue3 = 0
				, string startDate = ""
				, string endDate = "")
			{
				_id = (ObscuredInt)id;
				_categoryId = (ObscuredInt)categoryId;
				_storyDetailType = (ObscuredInt)storyDetailType;
				_chapter = (ObscuredInt)chapter;
				_title = (ObscuredString)title;
				_subTitle = (ObscuredString)subTitle;
				_dispOrder = (ObscuredInt)dispOrder;
				_dialogId = (ObscuredInt)dialogId;
				_openLevel = (ObscuredInt)openLevel;
				_openLiveId = (ObscuredInt)openLiveId;
				_openLiveDifficulty = (ObscuredInt)openLiveDifficulty;
				_openCardId = (ObscuredInt)openCardId;
				_openCharaId = (ObscuredInt)openCharaId;
				_nextDetailId = (ObscuredInt)nextDetailId;
				_isRelease = (ObscuredBool)isRelease;
				_rewardType1 = (ObscuredInt)rewardType1;
				_rewardId1 = (ObscuredInt)rewardId1;
				_rewardValue1 = (ObscuredInt)rewardValue1;
				_rewardType2 = (ObscuredInt)rewardType2;
				_rewardId2 = (ObscuredInt)rewardId2;
				_rewardValue2 = (ObscuredInt)rewardValue2;
				_rewardType3 = (ObscuredInt)rewardType3;
				_rewardId3 = (ObscuredInt)rewardId3;
				_rewardValue3 = (ObscuredInt)rewardValue3;
				_startDate = (ObscuredString)startDate;
				_endDate = (ObscuredString)endDate;
			}
		}
		/// <summary>
		/// One reward slot: type, id and value taken from the matching rewardTypeN, rewardIdN and
		/// rewardValueN columns.
		/// </summary>
		public class StoryRewardData
		{
			public ObscuredInt Type = 0;
			public ObscuredInt Id = 0;
			public ObscuredInt Value = 0;
		}
	}
}
