#pragma warning disable 169 // The field 'identifier' is never used
#pragma warning disable 219 // The variable 'identifier' is assigned but is never used
#pragma warning disable 419 // Ambiguous reference in cref attribute

using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
/// <summary>
/// 個別チュートリアル
/// </summary>
public class MasterIndividualTutorial : AbstractMasterData
{
	/// <summary>
	/// テーブル名
	/// </summary>
	public const string TABLE_NAME = "individual_tutorial";

	/// <summary>
	/// データベース.
	/// </summary>
	private MasterHelpDatabase _db = null;

	/// <summary>
	/// メモリーからのみロードされいてるかどうか
	/// </summary>
	private bool _loadFromMemory = false;

	/// <summary>
	/// レコードを MasterIndividualTutorial.IndividualTutorial で引くテーブル.
	/// </summary>
	/// <returns>レコードのキーが数値型である <see cref="System.Collections.Generic.Dictionary<int, MasterIndividualTutorial.IndividualTutorial>"/>.</remarks>
	private Dictionary<int, IndividualTutorial> _lazyPrimaryKeyDictionary = new Dictionary<int, IndividualTutorial>();

	/// <summary>
	/// MasterIndividualTutorial.IndividualTutorial を MasterIndividualTutorial の <see cref="MasterIndividualTutorial.id"/> で引くテーブル.
	/// </summary>
	private Dictionary<int, List<IndividualTutorial>> _dictionaryWithId = new Dictionary<int, List<IndividualTutorial>>();

	/// <summary>
	/// 個別チュートリアルテーブルクラスのインスタンスを初期化します.
	/// </summary>
	/// <param name="db">データベース.</param>
	public MasterIndividualTutorial(MasterHelpDatabase db)
		: base(db)
	{
		_db = db;
	}

	/// <summary>
	/// List&lt;object&gt; で渡されたレコードを利用して個別チュートリアルテーブルクラスのインスタンスを初期化します.
	/// </summary>
	/// <param name="list">レコードのリスト</param>
	public MasterIndividualTutorial(ArrayList list)
		: base(list)
	{
		_lazyPrimaryKeyDictionary = new Dictionary<int, IndividualTutorial>(list.Count);

		for (int i = 0, n = list.Count; i < n; ++i) {
			var record = (string[])((ArrayList)list[i]).ToArray(typeof(string));
			var row = new IndividualTutorial(record);
			// Rows are keyed by their list position, not by tutorialId, because one tutorialId can
			// own several rows (pages).
			int key = i;
			_lazyPrimaryKeyDictionary.Add(key, row);
		}

		_loadFromMemory = true;
	}

	/// <summary>
	/// <see cref="MasterIndividualTutorial.id"/> で結果を絞り込みます.
	/// </summary>
	/// <returns>一致したレコード. または、null.</returns>
	/// <param name="tutorialId">id カラムの値と等しい値.</param>
	public IndividualTutorial GetWithId(int tutorialId)
	{
		// Without a database only in-memory rows are scanned, and the first match in list order is
		// returned.
		if (_db == null) {
			if (_loadFromMemory) {
				foreach (var kvp in _lazyPrimaryKeyDictionary) {
					if (kvp.Value.tutorialId == tutorialId) {
						return kvp.Value;
					}
				}
			}
			return null;
		}

		// Database results are not cached here, so every call runs a query.
		var orm = _SelectWithId(tutorialId);
		return orm;
	}

	private IndividualTutorial _SelectWithId(int tutorialId)
	{
		var query = _db.GetSelectQueryWithIndex_IndividualTutorial_Id();
		if (query == null) {
			return null;
		}

		if (!query.BindInt(1, tutorialId)) {
			return null;
		}

		IndividualTutorial orm = null;
		if (query.Step()) {
			orm = _CreateOrmByQueryResultWithId(query, tutorialId);
		} else {
			// Orm not found.
			// Caller need to handle this null.
		}
		query.Reset();

		return orm;
	}

	/// <summary>
	/// <see cref="MasterIndividualTutorial.id"/> で結果を絞り込みます.
	/// </summary>
	/// <returns>一致したレコードの配列.</returns>
	/// <param name="tutorialId">id カラムの値と等しい値.</param>
	public List<IndividualTutorial> GetListWithId(int tutorialId)
	{
		int key = tutorialId;
		// Each tutorialId's list is cached, including empty lists. The database path does not
		// cache null when the query or bind fails.
		if (!_dictionaryWithId.ContainsKey(key)) {
			if (_loadFromMemory) {
				var result = new List<IndividualTutorial>();
				foreach (var kvp in _lazyPrimaryKeyDictionary) {
					if (kvp.Value.tutorialId == tutorialId) {
						result.Add(kvp.Value);
					}
				}
				_dictionaryWithId.Add(key, result);
			} else {
				var result = _ListSelectWithId(tutorialId);
				if (result == null) {
					return null;
				}
				_dictionaryWithId.Add(key, result);
			}
		}
		// Row order from the database is whatever the index query returns; the in-memory path
		// follows list order.
		return _dictionaryWithId[key];
	}

	/// <summary>
	/// GetListWithId と同じ結果を返しますが、戻り値の配列の要素数が 0 であれば null を返します.
	/// </summary>
	public List<IndividualTutorial> MaybeListWithId(int tutorialId)
	{
		var result = GetListWithId(tutorialId);
		return result != null && result.Count > 0 ? result : null;
	}

	private List<IndividualTutorial> _ListSelectWithId(int tutorialId)
	{
		var result = new List<IndividualTutorial>();

		var query = _db.GetSelectQueryWithIndex_IndividualTutorial_Id();
		if (query == null) {
			return null;
		}

		if (!query.BindInt(1, tutorialId)) {
			return null;
		}

		// Pages are not added to _lazyPrimaryKeyDictionary, because on this path that dictionary
		// is not keyed by tutorialId.
		while (query.Step()) {
			var orm = _CreateOrmByQueryResultWithId(query, tutorialId);
			result.Add(orm);
		}
		query.Reset();

		return result;
	}

	private IndividualTutorial _CreateOrmByQueryResultWithId(Sqlite3Plugin.PreparedQuery query, int tutorialId)
	{
		// The index query returns only img_id and text, and the tutorialId comes from the bound
		// argument.
		int _row_imgId = query.GetInt(0);
		string _row_text = query.GetText(1);
		var orm = new IndividualTutorial(tutorialId, _row_imgId, _row_text);
		return orm;
	}

	/// <summary>
	/// キャッシュが占有しているメモリーを解放を試みます.
	/// </summary>
	public override void Unload()
	{
		// In-memory rows cannot be reloaded, so they are kept.
		if (!_loadFromMemory) {
			_lazyPrimaryKeyDictionary.Clear();
			_dictionaryWithId.Clear();
		}
	}

	/// <summary>
	/// テーブルレコードクラス
	/// 外部キー制約テーブルからも使われるのでinternalにしないこと
	/// </summary>
	public class IndividualTutorial
	{
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _tutorialId = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _imgId = 0;

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text = "";

		/// <summary>
		/// 個別チュートリアルテーブルレコードクラスのインスタンスを初期化します.
		/// </summary>
		/// <param name="record">テーブルカラム列挙順のレコードのリスト</param>
		public IndividualTutorial(string[] record)
		{
			// Expects at least three columns in order: tutorial id, image id, text. The text is
			// kept as given, with no trimming.
			_tutorialId = int.Parse(record[0]);
			_imgId = int.Parse(record[1]);
			_text = record[2];
		}

		/// <summary>
		/// 個別チュートリアルテーブルレコードクラスのインスタンスを初期化します.
		/// </summary>
		public IndividualTutorial(
			int tutorialId = 0 /* primary key */,
			int imgId = 0 /* readonly */,
			string text = "")
		{
			_tutorialId = tutorialId;
			_imgId = imgId;
			_text = text;
		}

		/// <summary>
		///  すべてのテーブルカラム共通の主キーとなるカラムです.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt tutorialId { get { return _tutorialId; } }

		/// <summary>
		/// 画像ID
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt imgId { get { return _imgId; } }

		/// <summary>
		/// テキスト
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString text { get { return _text; } }

	}
	// MasterIndividualTutorial.IndividualTutorial.
}
// Stage.
}
