/*
 * Caches rows of the chara_face_position table, keyed by a character id and a pose, and turns them
 * into 2D positions. Rows come either all at once from a list of string records, or one at a time
 * from the card database through a prepared SQLite query. Rows that are found go into a
 * dictionary. Keys with no row go into a separate set so they are not queried again. Both halves
 * of the key are packed into one 64-bit value, with the character id in the low 32 bits and the
 * pose in the high 32 bits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{

	public class MasterCharaFacePosition : AbstractMasterData
	{
		public const string	TABLE_NAME	= "chara_face_position";

		/// <summary>
		/// Null when the instance is built from a list, so Get then answers only from what the list
		/// held.
		/// </summary>
		private MasterCardDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// Keys whose query found no row; Unload leaves this set as it is, so such a key keeps
		/// returning null.
		/// </summary>
		private HashSet<ulong> _notFounds;
		private Dictionary<ulong, CharaFacePosition> _lazyPrimaryKeyDictionary;

		public MasterCharaFacePosition(MasterCardDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, CharaFacePosition>();

			_db = db;
		}
		
		public MasterCharaFacePosition(ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, CharaFacePosition>(list.Count);
			
			for (int n = 0; n < list.Count; ++n)
			{
				ArrayList record = (ArrayList)list[n];
				CharaFacePosition item = new CharaFacePosition((string[])record.ToArray(typeof(string)));
				// Uses the same packing as GetKey, so rows from the list and rows from queries
				// share one key space.
				ulong key = (ulong)(int)item.charaId | (ulong)(int)item.pose << 32;
				_lazyPrimaryKeyDictionary.Add(key, item);
			}
			_loadFromMemory = true;
		}
		
		public ulong GetKey(int charaId, int pose)
		{
			// For example, character 5 with pose 3 gives 3 × 2^32 + 5 = 12884901893.
			return (ulong)charaId | (ulong)pose << 32;
		}
		
		public CharaFacePosition Get(ulong key)
		{
			// Undoes GetKey: the low 32 bits give the character id and the high 32 bits give the
			// pose, so 12884901893 splits back into 5 and 3.
			int charaId = (int)(key & uint.MaxValue);
			int pose = (int)(key >> 32 & uint.MaxValue);
			return Get(charaId, pose);
		}
		
		public CharaFacePosition Get(int charaId, int pose)
		{
			ulong key = (ulong)charaId | (ulong)pose << 32;
			CharaFacePosition element;
			// Checks the cache first, then the set of known misses, and only then the database, so
			// each key costs at most one query.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out element))
			{
				if (_db == null)
				{
					element = null;
				}
				else
				{
					if(_notFounds == null || !_notFounds.Contains(key) )
					{
						element = _SelectOne(charaId, pose);
						if (element == null)
						{
							if (_notFounds == null) _notFounds = new HashSet<ulong>();
							_notFounds.Add(key);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(key, element);
						}
					}
				}
			}
			return element;
		}
		
		private CharaFacePosition _SelectOne(int charaId, int pose)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_CharaFacePosition();
			if (query == null)
			{
				return null;
			}
			
			if (!query.BindInt(1,charaId)) {return null;}
			if (!query.BindInt(2,pose)) {return null;}
			
			CharaFacePosition element = null;
			// Parameter 1 is the character id and parameter 2 is the pose; result column 0 is X
			// and column 1 is Y, and at most one row is read.
			if (query.Step())
			{
				int positionX = query.GetInt(0);
				int positionY = query.GetInt(1);
				element = new CharaFacePosition(charaId, pose, positionX, positionY);
			}
			
			// Resets the shared prepared statement so the next call can bind and step it again.
			query.Reset();

			return element;
		}
		
		public override void Unload()
		{
			// ロードしたデータを優先的に使う場合はクリアしない
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		// 座標を取得
		public Vector2 GetCharaFacePosition(int charaId, int poseId)
		{
			Vector2 facePostion;

			// A missing row gives Vector2.zero rather than null, so a caller cannot tell a missing
			// entry from one stored at the origin.
			var charaFacePosMaster = Get(charaId, poseId);
			if (charaFacePosMaster == null)
			{
				// ポジション情報がなかったので初期座標を代入しておく
				facePostion = Vector2.zero;
			}
			else
			{
				facePostion = new Vector2((int)charaFacePosMaster.positionX,(int)charaFacePosMaster.positionY);
			}

			return facePostion;
		}

		public class CharaFacePosition
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _charaId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _pose;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _positionX;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _positionY;
			
			/// <summary>
			/// Expects four numeric strings in the order character id, pose, X, Y; int.Parse throws
			/// on text that is not a number.
			/// </summary>
			public CharaFacePosition(string[] record)
			{
				this._charaId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[0]));
				this._pose = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[1]));
				this._positionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[2]));
				this._positionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[3]));
			}
			
			public CharaFacePosition(int charaId = 0, int pose = 0, int positionX = 0, int positionY = 0)
			{
				this._charaId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)charaId;
				this._pose = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)pose;
				this._positionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)positionX;
				this._positionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)positionY;
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt charaId { get { return _charaId; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pose { get { return _pose; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt positionX { get { return _positionX; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt positionY { get { return _positionY; } }
		}
	}
}
