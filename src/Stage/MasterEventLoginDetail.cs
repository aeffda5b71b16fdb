/*
 * Serves rows of the event_login_detail table by integer id, either from a string table parsed up
 * front or lazily from a SQLite database. The list constructor parses every row into
 * EventLoginDetail objects and marks the instance as in-memory. The database constructor starts
 * with an empty cache, and Get fills that cache one row at a time through _SelectOne. Ids that the
 * lookup did not return are remembered so repeat lookups skip the query.
 */
#pragma warning disable 413 // The as with a reference that could be never null

using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// 単一テーブルとして取り出すためのクラス
	/// </summary>
	public class MasterEventLoginDetail : AbstractMasterData
	{
		public const string TABLE_NAME = "event_login_detail";

		/// <summary>
		/// Stays null when the instance is built from a list, and Get uses that null to tell the
		/// in-memory mode from the database mode.
		/// </summary>
		private MasterEventDatabase _db;
		private bool _loadFromMemory;

		/// <summary>
		/// Created on the first miss; it holds every id for which _SelectOne returned null,
		/// including when the query could not be prepared or bound, so those ids are never queried
		/// again.
		/// </summary>
		private HashSet<Int32> _notFounds;
		private Dictionary<Int32, EventLoginDetail> _lazyPrimaryKeyDictionary;

		public MasterEventLoginDetail (MasterEventDatabase db)
			: base(db)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<Int32, EventLoginDetail> ();
			this._db = db;
		} 
		public MasterEventLoginDetail (ArrayList list)
				: base(list)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<Int32, EventLoginDetail> (list.Count);

			Int32 i = 0;
			Int32 count = list.Count;
			while (i < count) {
				// Each row is an ArrayList of strings; a repeated id makes Dictionary.Add throw,
				// so ids in the list must be unique.
				EventLoginDetail entity = new EventLoginDetail((String[])((ArrayList)list [i]).ToArray (typeof(String)));
				Int32 key = entity.id;
				this._lazyPrimaryKeyDictionary.Add (key, entity);
				++i;
			}

			// 下の二つはMasterEnemyStageLevelに対応できないので、初期化時にすべて読み込む以外には使わない方が良いです。
			// 言語マスターなどの場合は初期化時に全て読み込んでもよい
			this._loadFromMemory = true;
		}

		/// <summary>
		/// 文書上のプライマリキーで取得する
		/// </summary>
		public EventLoginDetail Get(Int32 id)
		{
			Int32 key = id;

			EventLoginDetail entity;
			// A hit returns the cached instance, so repeated calls for one id share one object.
			if (!this._lazyPrimaryKeyDictionary.TryGetValue (key, out entity)) {
				// Without a database a miss is final, and null is returned whether or not the
				// table was loaded from memory.
				if (this._db == null) {
					entity = null;
					if (this._loadFromMemory) {
						return entity;
					}
				} else if (this._notFounds != null && this._notFounds.Contains (key)) {
					// nop 1
				} else {
					entity = this._SelectOne (id);
					if (entity == null) {
						if (this._notFounds == null) {
							this._notFounds = new HashSet<Int32> ();
						}
						this._notFounds.Add (key);
					} else {
						this._lazyPrimaryKeyDictionary.Add (key, entity);
					}
				}
			}
			return entity;
		}

		private EventLoginDetail _SelectOne(Int32 id)
		{
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_EventLoginDetail ();
			if (query == null) {
				return null;
			}
			// Parameter 1 is the id. Column 0 is the reward type and column 1 the reward id, while
			// the id itself comes from the argument.
			if (!query.BindInt (1, id)) {
				return null;
			}

			EventLoginDetail entity = null;
			if (query.Step ()) {
							
				Int32 colId = id;
				Int32 colRewardType = query.GetInt(0);
				Int32 colRewardId = query.GetInt(1);

				entity = new EventLoginDetail(
					colId,
					colRewardType,
					colRewardId
				);

			} else {
				entity = null;
			}
			// Reset lets the same prepared query be bound and stepped again on the next lookup.
			query.Reset ();
			return entity;
		}

		public override void Unload ()
		{
			// An in-memory table cannot be rebuilt once cleared, so it keeps its entries;
			// _notFounds is left as it is in both modes.
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear ();
			}
		}

		/// <summary>
		/// ORマッピング用クラス
		/// </summary>
		public class EventLoginDetail
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id{ get { return this._id; } }

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType{ get { return this._rewardType; } }

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId{ get { return this._rewardId; } }

			/// <summary>
			/// Initializes a new instance of the <see cref="EventLoginDetail"/> class. オンメモリ展開用
			/// </summary>
			public EventLoginDetail(String[] record)
			{
				// Only record fields 0, 3 and 4 are read, and Int32.Parse throws on text that is
				// not an integer.
				this._id = Int32.Parse( record[0] );
				this._rewardType = Int32.Parse( record[3] );
				this._rewardId = Int32.Parse( record[4] );

			}

			/// <summary>
			/// Initializes a new instance of the <see cref="EventLoginDetail"/> class. SQLite用
			/// </summary>
			public EventLoginDetail(Int32 id = 0, Int32 rewardType = 0, Int32 rewardId = 0)
			{
				this._id = id;
				this._rewardType = rewardType;
				this._rewardId = rewardId;

			}
		}
	}
}
