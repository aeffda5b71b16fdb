/*
 * Holds collision outlines for room items, where each record is an id, a point count, and that
 * many x,y pairs. It cannot be built from the database directly. Instead,
 * CreateFromSchemalessTable reads the single raw text column of room_item_collision, splits it
 * with Cute.Utility.ConvertCSV, and passes the rows to the list constructor, which parses every
 * row into _dicRecord. GetRecord turns an item id and level into the stored id and looks it up,
 * returning null when it is absent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sqlite3Plugin {
}

namespace Stage {
	// master:room_item_collision
	public class MasterRoomItemCollision : AbstractMasterData {
		Dictionary<int, Record> _dicRecord = new Dictionary<int,Record>();
		public MasterRoomItemCollision(MasterRoomDatabase db) : base(db) {
			throw new System.Exception("Schemaless tables cannot be constructed with DB. Use CreateFromSchemalessTable factory method instead");
		}

		public MasterRoomItemCollision(ArrayList lstRecords) : base(lstRecords) {
			// あらかじめ、メモリ上にロード
			_dicRecord.Clear();
			for(int i = 0; i < lstRecords.Count; ++i){
				var list = (ArrayList)lstRecords[i];
				Record record = new Record((string[]) list.ToArray(typeof(string))); 
				try{
					// A duplicate id makes Add throw and the empty catch discards it, so the first
					// row with that id is the one kept.
					_dicRecord.Add( (int) record.id, record);
				}catch(System.Exception){
				}
			}
		}

		public static MasterRoomItemCollision CreateFromSchemalessTable(MasterRoomDatabase db) {
			MasterRoomItemCollision ret = null;
			using (Sqlite3Plugin.Query query = db.Query (@"SELECT `raw` FROM `room_item_collision`")) {
				// Only the first result row is read. If there is none, null is returned instead of
				// an instance.
				if (query.Step ()) {
					string raw = query.GetText(0);
					ArrayList lstRecords = Cute.Utility.ConvertCSV(raw, true);
					ret = new MasterRoomItemCollision(lstRecords);
				}
			}
			return ret;
		}

		/// <summary>
		/// Unload this instance. For internal use only.
		/// </summary>
		public override void Unload() {
		}

		/// <summary>
		/// Level 1 maps to the item id itself, and each further level adds 10000000. For example,
		/// item 5 at level 3 gives 5 + 20000000 = 20000005.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetID(int itemID, int itemLevel){
			return (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(itemID + (10000000 * (itemLevel-1)) );
		}

		public Record GetRecord(int itemID, int itemLevel){
			int key = GetID(itemID, itemLevel);
			return _dicRecord.ContainsKey(key) ? _dicRecord[key]:null;
		}

		// Record
		public class Record {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get; set; }
			public Vector2[] points { get; set; }
			public Record(string[] columns) {
				int index = 0;
				id = int.Parse(columns[index++]);
				// Column 1 holds the point count n, and columns 2 to 2n+1 hold alternating x and y
				// values, so n = 2 needs at least 6 columns.
				var num = int.Parse(columns[index++]);
				points = new Vector2[num];
				for(int i = 0; i < num; ++i)
				{
					var x = float.Parse(columns[index++]);
					var y = float.Parse(columns[index++]);
					points[i] = new Vector2(x,y);
				}
			}
			public Record(){
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2 this[int idx]{
				get{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2)points[idx];
				}
			}
		}
	}
}
