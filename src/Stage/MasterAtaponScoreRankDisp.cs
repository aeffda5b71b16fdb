/*
 * Holds the rows of the atapon_score_rank_disp table, each an id, an event id and a rank range
 * kept as obscured ints. Rows are either parsed up front from an ArrayList of string records or
 * read from a MasterAtaponDatabase, one at a time by Get or all at once on first use of
 * dictionary. Both paths fill one id-keyed dictionary, which GetMinMaxArray reads in full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterAtaponScoreRankDisp : AbstractMasterData
	{	
		new public const string TABLE_NAME = "atapon_score_rank_disp";
		
		private MasterAtaponDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false;
		/// <summary>
		/// Ids the database returned no row for, so Get queries a missing id only once; created on
		/// the first miss.
		/// </summary>
		private HashSet<int> _notFounds;
		
		private Dictionary<int, AtaponScoreRankDisp> _lazyPrimaryKeyDictionary;
		private MasterRankDisp.RankMinMax[] _minMaxArray;
		public class AtaponScoreRankDisp
		{	
			protected ObscuredInt _id;
			protected ObscuredInt _eventId;
			protected ObscuredInt _rankMin;
			protected ObscuredInt _rankMax;
			
			/// <summary>
			/// Expects fields in the order id, eventId, rankMin, rankMax; int.Parse throws on a
			/// field that is not an integer.
			/// </summary>
			public AtaponScoreRankDisp(string[] record)
			{
				_id = int.Parse(record[0]);
				_eventId = int.Parse(record[1]);
				_rankMin = int.Parse(record[2]);
				_rankMax = int.Parse(record[3]);
			}
			public AtaponScoreRankDisp(int id = 0, int eventId = 0, int rankMin = 0, int rankMax = 0)
			{
				_id = id;
				_eventId = eventId;
				_rankMin = rankMin;
				_rankMax = rankMax;
			}
			public ObscuredInt id{get{ return _id;}}
			public ObscuredInt eventId{get{ return _eventId;}}
			public ObscuredInt rankMin{get{ return _rankMin;}}
			public ObscuredInt rankMax{get{ return _rankMax;}}
		}
		public MasterAtaponScoreRankDisp(MasterAtaponDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AtaponScoreRankDisp>();
			_db = db;
		}
		
		/// <summary>
		/// In this mode _db stays null, so Get answers only from the parsed rows; a repeated id
		/// makes Add throw.
		/// </summary>
		public MasterAtaponScoreRankDisp(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AtaponScoreRankDisp>(list.Count);
			var count = list.Count;
			for (int i = 0; i < count; i++)
			{
				var orm = new AtaponScoreRankDisp((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				var pk = orm.id;
				_lazyPrimaryKeyDictionary.Add(pk, orm);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		public Dictionary<int, AtaponScoreRankDisp> dictionary{get{
			if (!_preloaded)
			{
				_ForcePreloadAllEntries();
			}
			return _lazyPrimaryKeyDictionary;
		}}
		
		public AtaponScoreRankDisp Get(int id)
		{
			var pk = id; AtaponScoreRankDisp ret;
			// A miss goes to the database only when one is attached and the id is not recorded as
			// missing; a found row is cached, so a second Get(5) returns the same object without a
			// query.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(pk, out ret))
			{
				if (_db != null)
				{
					if (_notFounds == null || !_notFounds.Contains(pk))
					{
						
						ret = _SelectOne(id);
						if (ret == null)
						{
							if (_notFounds == null) _notFounds = new HashSet<int>();
							_notFounds.Add(pk);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(pk, ret);
						}
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// The id is the bound parameter, so result column 0 is eventId here, not id as in the
		/// select-all query.
		/// </summary>
		private AtaponScoreRankDisp _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_AtaponScoreRankDisp();
		
			if (query == null) return null;
			var ok = query.BindInt(1, id);
		
			if (!ok) return null;
			AtaponScoreRankDisp ret = null;
			if (query.Step()) 
			{
				var eventId = query.GetInt(0);
				var rankMin = query.GetInt(1);
				var rankMax = query.GetInt(2);
				
				ret = new AtaponScoreRankDisp(id, eventId, rankMin, rankMax);
			}
			query.Reset();
			return ret;
		}
		
		public override void Unload()
		{
			// Rows parsed from memory are kept, since there is no database to reload them from.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_AtaponScoreRankDisp())
			{
				while (query.Step())
				{
					var id = query.GetInt(0);
					var eventId = query.GetInt(1);
					var rankMin = query.GetInt(2);
					var rankMax = query.GetInt(3);
					var pk = id;
					var newOrm = new AtaponScoreRankDisp(id, eventId, rankMin, rankMax);
					// Rows already cached by Get are kept, so objects handed out earlier stay the
					// ones in the dictionary.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(pk))
					{
						_lazyPrimaryKeyDictionary.Add(pk, newOrm);
					}
				}
			}
			_preloaded = true;
		}
		/// <summary>
		/// Goes through dictionary, so in database mode the first call loads every row; the array
		/// is built once, in dictionary enumeration order, and later calls return the same array.
		/// </summary>
		public MasterRankDisp.RankMinMax[] GetMinMaxArray()
		{
			if (_minMaxArray == null)
			{
				_minMaxArray = new MasterRankDisp.RankMinMax[dictionary.Count];
				int i = 0;
				foreach (var element in dictionary)
				{
					_minMaxArray[i].rankMin = element.Value.rankMin;
					_minMaxArray[i].rankMax = element.Value.rankMax;
					i++;
				}
			}
			return _minMaxArray;
		}
		
	}
}
