/*
 * Holds special campaign rows keyed by id, each with a type and seven schedule strings running
 * from notice start through result end, and serves them by id or as a whole dictionary. Rows come
 * either from the campaign database through SpCampaign queries or from an ArrayList parsed in full
 * at construction. Lookups by id go through a lazy cache backed by a set of known misses, and the
 * dictionary property loads every row on its first use. The schedule strings are stored as given
 * and are not interpreted here.
 */
using System;
using System.Collections.Generic;

namespace Stage
{
	public class MasterSpCampaign : AbstractMasterData
	{
		public const string TABLE_NAME = "sp_campaign_data";

		public class SpCampaign
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _type;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _noticeStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _campaignStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _secondHalfStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _campaignEnd;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _calcStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _resultStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _resultEnd;

			/// <summary>
			/// Reads all nine fields in order: id, type, then the seven schedule strings. A shorter
			/// record throws IndexOutOfRangeException, and a non-numeric id or type throws
			/// FormatException.
			/// </summary>
			public SpCampaign(string[] record)
			{
				this._id	= int.Parse( record[0] );
				this._type  = int.Parse( record[1] );
				this._noticeStart = record[2];
				this._campaignStart = record[3];
				this._secondHalfStart = record[4];
				this._campaignEnd = record[5];
				this._calcStart = record[6];
				this._resultStart = record[7];
				this._resultEnd = record[8];
			}
			
			/// <summary>
			/// Every parameter is optional, with ids at zero and schedule strings empty.
			/// </summary>
			public SpCampaign( int id = 0, int type = 0, string noticeStart = "", string campaignStart = "", string secondHalfStart = "",
				string campaignEnd = "", string calcStart = "", string resultStart = "", string resultEnd = "")
			{
				this._id	= id;
				this._type = type;
				this._noticeStart = noticeStart;
				this._campaignStart = campaignStart;
				this._secondHalfStart = secondHalfStart;
				this._campaignEnd = campaignEnd;
				this._calcStart = calcStart;
				this._resultStart = resultStart;
				this._resultEnd = resultEnd;
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id				{ get { return this._id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type			{ get { return this._type; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString noticeStart			{ get { return this._noticeStart; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString campaignStart			{ get { return this._campaignStart; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString secondHalfStart			{ get { return this._secondHalfStart; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString campaignEnd			{ get { return this._campaignEnd; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString calcStart			{ get { return this._calcStart; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString resultStart			{ get { return this._resultStart; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString resultEnd			{ get { return this._resultEnd; } }

		}
		
		/// <summary>
		/// Stays null when built from an ArrayList, which is how Get knows to answer from the cache
		/// alone.
		/// </summary>
		private MasterCampaignDatabase  _db;
		private Dictionary< int, SpCampaign > _lazyPrimaryKeyDictionary;
		private bool   _loadFromMemory;
		private bool   _preloaded;
		
		/// <summary>
		/// Ids the database reported missing, created on the first miss; Get skips the query for
		/// them, and Unload leaves this set untouched.
		/// </summary>
		private System.Collections.Generic.HashSet< int > _notFounds;
		
		
		public MasterSpCampaign (MasterCampaignDatabase db)
			: base(db)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary< int, SpCampaign >();
			this._db                    = db;
		}
		
		public MasterSpCampaign (System.Collections.ArrayList list)
			: base(list)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<int, SpCampaign>(list.Count);
			for (int i = 0, length = list.Count; i<length; ++i) {
				var ormData = new SpCampaign((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
					var key = (int)ormData.id;
					// Add throws ArgumentException if two records share an id.
					this._lazyPrimaryKeyDictionary.Add(key, ormData);
				
			}
			// Marking the table preloaded keeps the dictionary property away from
			// _ForcePreloadAllEntries, which would need a database.
			this._loadFromMemory = true;
			this._preloaded      = true;
		}
		
		public Dictionary< int, SpCampaign > dictionary {
			get {
				if (!this._preloaded) {
					this._ForcePreloadAllEntries();
				}
				
				return this._lazyPrimaryKeyDictionary;
			}
		}
		

		public SpCampaign Get(int id)
		{
			var key = id;
			
			SpCampaign ret;
			// Lookup order is cache first, then, with a database, one query unless the id is a
			// known miss.
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out ret)) {
				if (this._db == null) {
					ret = null;
				} else {
					if (this._notFounds == null || !this._notFounds.Contains(key)) {
						ret = this._SelectOne(id);
						
						// A miss is recorded, so an absent id costs one query in total; a hit
						// joins the cache.
						if (ret == null) {
							if (this._notFounds == null) {
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(key);
						} else {
							this._lazyPrimaryKeyDictionary.Add(key, ret);
						}
					}
				}
			}
			
			return ret;
		}
		
		private SpCampaign _SelectOne(int id)
		{
			var query = this._db.GetSelectQuery_SpCampaign();
			if (query == null) {
				return null;
			}
			
			// A failed bind returns null, which Get then records as a miss.
			if (!query.BindInt(1, id)) {
				return null;
			}
			
			SpCampaign ret = null;
			if (query.Step()) {
				// Columns start at type because the id is bound as the parameter; the select-all
				// query puts id at column 0 instead.
				var _type			  	= query.GetInt(0);
				var _noticeStart   		  = query.GetText(1);
				var _campaignStart		= query.GetText(2);
				var _secondHalfStart		  = query.GetText(3);
				var _campaignEnd		  = query.GetText(4);
				var _calcStart		  = query.GetText(5);
				var _resultStart		  = query.GetText(6);
				var _resultEnd		  = query.GetText(7);

				ret = new SpCampaign(id, _type, _noticeStart, _campaignStart, _secondHalfStart,
					                    _campaignEnd, _calcStart, _resultStart, _resultEnd);
				
			} else {
			}
			
			// Reset rewinds the prepared statement so the next call can bind and step it again.
			query.Reset();
			return ret;
		}
		
		public override void Unload()
		{
			// An ArrayList-built table keeps its rows, since it has no database to reload them
			// from.
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear();
				this._preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			// The using block disposes the select-all query after its last row.
			using (var query = this._db.GetSelectAllQuery_SpCampaign()) {
				while (query.Step()) {
					var _id			  	= query.GetInt(0);
					var _type			= query.GetInt(1);
					var _noticeStart    = query.GetText(2);
					var _campaignStart  = query.GetText(3);
					var _secondHalfStart = query.GetText(4);
					var _campaignEnd		  = query.GetText(5);
					var _calcStart			  = query.GetText(6);
					var _resultStart		  = query.GetText(7);
					var _resultEnd		  = query.GetText(8);

					var key = (int)_id;
					var ormData = new SpCampaign(_id, _type,
						_noticeStart, _campaignStart, _secondHalfStart,
						_campaignEnd, _calcStart, _resultStart, _resultEnd);
					
					// Rows cached earlier by Get are kept, so objects already handed out remain
					// the ones in the dictionary.
					if (!this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
						this._lazyPrimaryKeyDictionary.Add(key, ormData);
					}
				}
			}
			this._preloaded = true;
		}
	}
}
