/*
 * Caches rows of the premium_sc_list table as PremiumScList records keyed by id. The rows either
 * come all at once from an ArrayList of string rows or are fetched lazily from MasterGachaDatabase
 * through prepared SQLite queries. In database mode, Get, GetWithCostId and GetListWithCostId
 * query on a cache miss and store each row in _lazyPrimaryKeyDictionary, so a row reached by id or
 * by cost_id resolves to one shared instance. Ids that Get finds missing are remembered in
 * _notFounds, and cost_id lists are kept in _dictionaryWithCostId. The dictionary property reads
 * every row on first use, while in memory mode the rows are fixed and lookups by cost_id scan
 * them.
 */
#pragma warning disable 169 // The field 'identifier' is never used
#pragma warning disable 219 // The variable 'identifier' is assigned but is never used
#pragma warning disable 419 // Ambiguous reference in cref attribute

using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
/// <summary>
/// 有償ガチャ情報テーブル
/// </summary>
public class MasterPremiumScList : AbstractMasterData
{
	/// <summary>
	/// テーブル名
	/// </summary>
	public const string TABLE_NAME = "premium_sc_list";

	/// <summary>
	/// データベース.
	/// </summary>
	private MasterGachaDatabase _db = null;

	/// <summary>
	/// メモリーからのみロードされいてるかどうか
	/// </summary>
	private bool _loadFromMemory = false;

	/// <summary>
	/// 全部プリロードされたかどうか.
	/// </summary>
	private bool _preloaded = false;

	/// <summary>
	/// 存在しない ORM のキー集合.
	/// </summary>
	private HashSet<int> _notFounds = null;

	/// <summary>
	/// レコードを MasterPremiumScList.PremiumScList で引くテーブル.
	/// </summary>
	/// <returns>レコードのキーが数値型である <see cref="System.Collections.Generic.Dictionary<int, MasterPremiumScList.PremiumScList>"/>.</remarks>
	private Dictionary<int, PremiumScList> _lazyPrimaryKeyDictionary = new Dictionary<int, PremiumScList>();

	/// <summary>
	/// MasterPremiumScList.PremiumScList を MasterPremiumScList の <see cref="MasterPremiumScList.costId"/> で引くテーブル.
	/// </summary>
	private Dictionary<int, List<PremiumScList>> _dictionaryWithCostId = new Dictionary<int, List<PremiumScList>>();

	/// <summary>
	/// 有償ガチャ情報テーブルクラスのインスタンスを初期化します.
	/// </summary>
	/// <param name="db">データベース.</param>
	public MasterPremiumScList(MasterGachaDatabase db)
		: base(db)
	{
		// Only this constructor sets _db; the ArrayList constructor leaves it null, and the
		// lookups test that null to choose the in-memory path.
		_db = db;
	}

	/// <summary>
	/// List&lt;object&gt; で渡されたレコードを利用して有償ガチャ情報テーブルクラスのインスタンスを初期化します.
	/// </summary>
	/// <param name="list">レコードのリスト</param>
	public MasterPremiumScList(ArrayList list)
		: base(list)
	{
		_lazyPrimaryKeyDictionary = new Dictionary<int, PremiumScList>(list.Count);

		for (int i = 0, n = list.Count; i < n; ++i) {
			// Each element must itself be an ArrayList of strings in column order; the cast throws
			// if an element is not an ArrayList, and ToArray(typeof(string)) throws if an item is
			// not a string.
			var record = (string[])((ArrayList)list[i]).ToArray(typeof(string));
			var row = new PremiumScList(record);
			int key = row.id;
			// Rows are keyed by their parsed id, so two rows with the same id make Add throw an
			// ArgumentException and construction fails.
			_lazyPrimaryKeyDictionary.Add(key, row);
		}

		// Marking the table as preloaded keeps the dictionary getter from calling
		// _ForcePreloadAllEntries, which would dereference the null _db.
		_loadFromMemory = true;
		_preloaded = true;
	}

	/// <summary>
	/// 有償ガチャ情報テーブルのコレクションを返します.
	/// </summary>
	/// <value>レコードのキーが数値型である <see cref="System.Collections.Generic.Dictionary<int, MasterPremiumScList.PremiumScList>"/>.</remarks>
	public Dictionary<int, PremiumScList> dictionary
	{
		get
		{
			// In database mode the first access reads the whole table. Every access returns the
			// same live dictionary, so changes a caller makes to it also change what Get and the
			// cost_id lookups see.
			if (!_preloaded) {
				_ForcePreloadAllEntries();
			}
			return _lazyPrimaryKeyDictionary;
		}
	}

	/// <summary>
	/// <see cref="MasterPremiumScList.id"/> で結果を絞り込みます.
	/// </summary>
	/// <remarks>
	/// 主キーで引くためのメソッドです.
	/// </remarks>
	/// <returns>一致したレコード. または、null.</returns>
	/// <param name="id">id カラムの値と等しい値.</param>
	public PremiumScList Get(int id)
	{
		int key = id;
		PremiumScList orm;
		// A hit returns the cached instance, whether it was added by construction, by Get, by a
		// cost_id lookup or by the full preload.
		if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out orm)) {
			// Without a database the dictionary already holds the whole table, so a miss is final.
			if (_db == null) {
				orm = null;
			} else if (_notFounds != null && _notFounds.Contains(key)) {
				orm = null;
			} else {
				orm = _SelectOne(id);
				// A null here also covers a query that could not be prepared or bound, so such a
				// failure is recorded in _notFounds just like an absent row.
				if (orm == null) {
					if (_notFounds == null) {
						_notFounds = new HashSet<int>();
					}
					_notFounds.Add(key);
				} else {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}
		return orm;
	}

	private PremiumScList _SelectOne(int id)
	{
		// The id is the only bound parameter, and the result columns start at cost_type, so column
		// 0 here is costType rather than id; the id passed in fills that field instead.
		var query = _db.GetSelectQuery_PremiumScList();
		if (query == null) {
			return null;
		}

		if (!query.BindInt(1, id)) {
			return null;
		}

		PremiumScList orm = null;
		if (query.Step()) {
			int _row_costType = query.GetInt(0);
			int _row_costId = query.GetInt(1);
			int _row_costValue = query.GetInt(2);
			int _row_rewardType = query.GetInt(3);
			int _row_rewardId = query.GetInt(4);
			int _row_rewardValue = query.GetInt(5);
			int _row_subRewardType1 = query.GetInt(6);
			int _row_subRewardId1 = query.GetInt(7);
			int _row_subRewardValue1 = query.GetInt(8);
			int _row_subRewardType2 = query.GetInt(9);
			int _row_subRewardId2 = query.GetInt(10);
			int _row_subRewardValue2 = query.GetInt(11);
			int _row_addValue1 = query.GetInt(12);
			int _row_addValue2 = query.GetInt(13);
			int _row_addValue3 = query.GetInt(14);
			orm = new PremiumScList(id, _row_costType, _row_costId, _row_costValue, _row_rewardType, _row_rewardId, _row_rewardValue, _row_subRewardType1, _row_subRewardId1, _row_subRewardValue1, _row_subRewardType2, _row_subRewardId2, _row_subRewardValue2, _row_addValue1, _row_addValue2, _row_addValue3);
		} else {
			// Orm not found.
			// Caller need to handle this null.
		}
		// Reset lets the same prepared statement be bound and stepped again on the next call.
		query.Reset();

		return orm;
	}

	/// <summary>
	/// <see cref="MasterPremiumScList.costId"/> で結果を絞り込みます.
	/// </summary>
	/// <returns>一致したレコード. または、null.</returns>
	/// <param name="costId">cost_id カラムの値と等しい値.</param>
	public PremiumScList GetWithCostId(int costId)
	{
		// With no database the lookup scans the loaded rows and returns the first match the
		// enumeration yields. If several rows share the cost_id, which one comes back depends on
		// that order.
		if (_db == null) {
			if (_loadFromMemory) {
				foreach (var kvp in _lazyPrimaryKeyDictionary) {
					if (kvp.Value.costId == costId) {
						return kvp.Value;
					}
				}
			}
			return null;
		}

		var orm = _SelectWithCostId(costId);
		// Only the first row of the cost_id query is used, and it is not stored in
		// _dictionaryWithCostId. If its id is already cached, the cached instance replaces the
		// freshly built one, so callers keep getting one object per id.
		if (orm != null) {
			int key = orm.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
				orm = _lazyPrimaryKeyDictionary[key];
			} else {
				_lazyPrimaryKeyDictionary.Add(key, orm);
			}
		}
		return orm;
	}

	private PremiumScList _SelectWithCostId(int costId)
	{
		var query = _db.GetSelectQueryWithIndex_PremiumScList_CostId();
		if (query == null) {
			return null;
		}

		if (!query.BindInt(1, costId)) {
			return null;
		}

		PremiumScList orm = null;
		if (query.Step()) {
			orm = _CreateOrmByQueryResultWithCostId(query, costId);
		} else {
			// Orm not found.
			// Caller need to handle this null.
		}
		query.Reset();

		return orm;
	}

	/// <summary>
	/// <see cref="MasterPremiumScList.costId"/> で結果を絞り込みます.
	/// </summary>
	/// <returns>一致したレコードの配列.</returns>
	/// <param name="costId">cost_id カラムの値と等しい値.</param>
	public List<PremiumScList> GetListWithCostId(int costId)
	{
		int key = costId;
		// Each cost_id's list is cached after the first lookup, empty lists included, so later
		// calls return the same List instance, and a caller that modifies it changes the cached
		// result.
		if (!_dictionaryWithCostId.ContainsKey(key)) {
			// In memory mode the list is built by scanning every loaded row for a matching costId.
			if (_loadFromMemory) {
				var result = new List<PremiumScList>();
				foreach (var kvp in _lazyPrimaryKeyDictionary) {
					if (kvp.Value.costId == costId) {
						result.Add(kvp.Value);
					}
				}
				_dictionaryWithCostId.Add(key, result);
			} else {
				// _ListSelectWithCostId can return null when the query or bind fails; that null is
				// not cached, so a later call tries the query again.
				var result = _ListSelectWithCostId(costId);
				if (result == null) {
					return null;
				}
				_dictionaryWithCostId.Add(key, result);
			}
		}
		return _dictionaryWithCostId[key];
	}

	/// <summary>
	/// GetListWithCostId と同じ結果を返しますが、戻り値の配列の要素数が 0 であれば null を返します.
	/// </summary>
	public List<PremiumScList> MaybeListWithCostId(int costId)
	{
		var result = GetListWithCostId(costId);
		// A null from a failed query and an empty match both come back as null, so callers cannot
		// tell them apart here.
		return result != null && result.Count > 0 ? result : null;
	}

	private List<PremiumScList> _ListSelectWithCostId(int costId)
	{
		var result = new List<PremiumScList>();

		var query = _db.GetSelectQueryWithIndex_PremiumScList_CostId();
		if (query == null) {
			return null;
		}

		if (!query.BindInt(1, costId)) {
			return null;
		}

		// Each row goes through the primary-key cache, so the list shares instances with Get and
		// GetWithCostId. For example, if Get(7) already cached id 7, a row with id 7 here is
		// replaced by that cached object.
		while (query.Step()) {
			var orm = _CreateOrmByQueryResultWithCostId(query, costId);
			int key = orm.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
				orm = _lazyPrimaryKeyDictionary[key];
			} else {
				_lazyPrimaryKeyDictionary.Add(key, orm);
			}
			result.Add(orm);
		}
		query.Reset();

		return result;
	}

	private PremiumScList _CreateOrmByQueryResultWithCostId(Sqlite3Plugin.PreparedQuery query, int costId)
	{
		// This query selects id first and leaves out cost_id, because cost_id is the bound filter.
		// The costId argument fills that field, so columns 1 to 14 map to costType through
		// addValue3 with no cost_id column between them.
		int _row_id = query.GetInt(0);
		int _row_costType = query.GetInt(1);
		int _row_costValue = query.GetInt(2);
		int _row_rewardType = query.GetInt(3);
		int _row_rewardId = query.GetInt(4);
		int _row_rewardValue = query.GetInt(5);
		int _row_subRewardType1 = query.GetInt(6);
		int _row_subRewardId1 = query.GetInt(7);
		int _row_subRewardValue1 = query.GetInt(8);
		int _row_subRewardType2 = query.GetInt(9);
		int _row_subRewardId2 = query.GetInt(10);
		int _row_subRewardValue2 = query.GetInt(11);
		int _row_addValue1 = query.GetInt(12);
		int _row_addValue2 = query.GetInt(13);
		int _row_addValue3 = query.GetInt(14);
		var orm = new PremiumScList(_row_id, _row_costType, costId, _row_costValue, _row_rewardType, _row_rewardId, _row_rewardValue, _row_subRewardType1, _row_subRewardId1, _row_subRewardValue1, _row_subRewardType2, _row_subRewardId2, _row_subRewardValue2, _row_addValue1, _row_addValue2, _row_addValue3);
		return orm;
	}

	/// <summary>
	/// キャッシュが占有しているメモリーを解放を試みます.
	/// </summary>
	public override void Unload()
	{
		// In memory mode nothing is cleared, since without a database the rows could not be read
		// back. In database mode, clearing the caches and resetting _preloaded makes the next
		// dictionary access reload the full table.
		if (!_loadFromMemory) {
			_lazyPrimaryKeyDictionary.Clear();
			_dictionaryWithCostId.Clear();
			_preloaded = false;
		}
	}

	private void _ForcePreloadAllEntries()
	{
		// The select-all query is disposed once the loop ends, including when a read throws.
		using (var query = _db.GetSelectAllQuery_PremiumScList()) {
			while (query.Step()) {
				// The full row comes back in column order, with id at index 0 and cost_id at index
				// 2, the same order the string[] constructor expects.
				int _row_id = query.GetInt(0);
				int _row_costType = query.GetInt(1);
				int _row_costId = query.GetInt(2);
				int _row_costValue = query.GetInt(3);
				int _row_rewardType = query.GetInt(4);
				int _row_rewardId = query.GetInt(5);
				int _row_rewardValue = query.GetInt(6);
				int _row_subRewardType1 = query.GetInt(7);
				int _row_subRewardId1 = query.GetInt(8);
				int _row_subRewardValue1 = query.GetInt(9);
				int _row_subRewardType2 = query.GetInt(10);
				int _row_subRewardId2 = query.GetInt(11);
				int _row_subRewardValue2 = query.GetInt(12);
				int _row_addValue1 = query.GetInt(13);
				int _row_addValue2 = query.GetInt(14);
				int _row_addValue3 = query.GetInt(15);
				int key = _row_id;
				var orm = new PremiumScList(_row_id, _row_costType, _row_costId, _row_costValue, _row_rewardType, _row_rewardId, _row_rewardValue, _row_subRewardType1, _row_subRewardId1, _row_subRewardValue1, _row_subRewardType2, _row_subRewardId2, _row_subRewardValue2, _row_addValue1, _row_addValue2, _row_addValue3);
				// Rows already cached by earlier lookups are kept rather than replaced, so
				// instances handed out before the preload stay the stored ones.
				if (!_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}
		// This is set only after the loop finishes, so a throw during the read leaves _preloaded
		// false and the next dictionary access tries again.
		_preloaded = true;
	}

	/// <summary>
	/// テーブルレコードクラス
	/// 外部キー制約テーブルからも使われるのでinternalにしないこと
	/// </summary>
	public class PremiumScList
	{
		/// <summary>
		/// Every column is held as ObscuredInt, assigned from plain ints through its implicit
		/// conversion, and the getters return that type.
		/// </summary>
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _costType = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _costId = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _costValue = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _subRewardType1 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _subRewardId1 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _subRewardValue1 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _subRewardType2 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _subRewardId2 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _subRewardValue2 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2 = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3 = 0;

		/// <summary>
		/// 有償ガチャ情報テーブルレコードクラスのインスタンスを初期化します.
		/// </summary>
		/// <param name="record">テーブルカラム列挙順のレコードのリスト</param>
		public PremiumScList(string[] record)
		{
			// The record must hold at least 16 strings in column order, id first. A shorter array
			// throws IndexOutOfRangeException, and a non-numeric or out-of-range value makes
			// int.Parse throw FormatException or OverflowException.
			_id = int.Parse(record[0]);
			_costType = int.Parse(record[1]);
			_costId = int.Parse(record[2]);
			_costValue = int.Parse(record[3]);
			_rewardType = int.Parse(record[4]);
			_rewardId = int.Parse(record[5]);
			_rewardValue = int.Parse(record[6]);
			_subRewardType1 = int.Parse(record[7]);
			_subRewardId1 = int.Parse(record[8]);
			_subRewardValue1 = int.Parse(record[9]);
			_subRewardType2 = int.Parse(record[10]);
			_subRewardId2 = int.Parse(record[11]);
			_subRewardValue2 = int.Parse(record[12]);
			_addValue1 = int.Parse(record[13]);
			_addValue2 = int.Parse(record[14]);
			_addValue3 = int.Parse(record[15]);
		}

		/// <summary>
		/// 有償ガチャ情報テーブルレコードクラスのインスタンスを初期化します.
		/// </summary>
		public PremiumScList(
			int id = 0 /* primary key */,
			int costType = 0 /* readonly */,
			int costId = 0 /* readonly */,
			int costValue = 0 /* readonly */,
			int rewardType = 0 /* readonly */,
			int rewardId = 0 /* readonly */,
			int rewardValue = 0 /* readonly */,
			int subRewardType1 = 0 /* readonly */,
			int subRewardId1 = 0 /* readonly */,
			int subRewardValue1 = 0 /* readonly */,
			int subRewardType2 = 0 /* readonly */,
			int subRewardId2 = 0 /* readonly */,
			int subRewardValue2 = 0 /* readonly */,
			int addValue1 = 0 /* readonly */,
			int addValue2 = 0 /* readonly */,
			int addValue3 = 0 /* readonly */)
		{
			// The parameter order matches the column order of the select-all query, with costId
			// third; the cost_id query path passes its costId argument in that slot.
			_id = id;
			_costType = costType;
			_costId = costId;
			_costValue = costValue;
			_rewardType = rewardType;
			_rewardId = rewardId;
			_rewardValue = rewardValue;
			_subRewardType1 = subRewardType1;
			_subRewardId1 = subRewardId1;
			_subRewardValue1 = subRewardValue1;
			_subRewardType2 = subRewardType2;
			_subRewardId2 = subRewardId2;
			_subRewardValue2 = subRewardValue2;
			_addValue1 = addValue1;
			_addValue2 = addValue2;
			_addValue3 = addValue3;
		}

		/// <summary>
		///  すべてのテーブルカラム共通の主キーとなるカラムです.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }

		/// <summary>
		/// コストタイプ
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt costType { get { return _costType; } }

		/// <summary>
		/// コストID
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt costId { get { return _costId; } }

		/// <summary>
		/// プレミアムチケットタイプ
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt costValue { get { return _costValue; } }

		/// <summary>
		/// 報酬タイプID
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType { get { return _rewardType; } }

		/// <summary>
		/// 報酬ID
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId { get { return _rewardId; } }

		/// <summary>
		/// 報酬量
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue { get { return _rewardValue; } }

		/// <summary>
		/// サブ報酬タイプID1
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subRewardType1 { get { return _subRewardType1; } }

		/// <summary>
		/// サブ報酬ID1
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subRewardId1 { get { return _subRewardId1; } }

		/// <summary>
		/// サブ報酬量1
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subRewardValue1 { get { return _subRewardValue1; } }

		/// <summary>
		/// サブ報酬タイプID2
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subRewardType2 { get { return _subRewardType2; } }

		/// <summary>
		/// サブ報酬ID2
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subRewardId2 { get { return _subRewardId2; } }

		/// <summary>
		/// サブ報酬量2
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subRewardValue2 { get { return _subRewardValue2; } }

		/// <summary>
		/// 加算値1
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1 { get { return _addValue1; } }

		/// <summary>
		/// 加算値2
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2 { get { return _addValue2; } }

		/// <summary>
		/// 加算値3
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3 { get { return _addValue3; } }

	}
	// MasterPremiumScList.PremiumScList.
}
// Stage.
}
