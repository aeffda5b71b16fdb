/*
 * Gives the banner table SQL access over a shared SQLite proxy opened on demand. It offers a
 * prepared lookup by banner_id, cached until Unload, and a fresh select-all query on each call.
 * The MasterBanner object built in the constructor receives this instance and is unloaded after
 * the statement is disposed.
 */
using UnityEngine;
using Sqlite3Plugin;//1

namespace Stage{//1

	// Mypage
	public class MasterMypageDatabase : AbstractMasterDatabase{

		public MasterBanner masterBanner{ get; private set; }

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterBanner;
		private Sqlite3Plugin.DBProxy _dbProxy = null;
		public MasterMypageDatabase(Sqlite3Plugin.DBProxy dbProxy){//3
			_dbProxy = dbProxy;
			masterBanner = new MasterBanner(this);
		}
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy(){
			if(!_dbProxy.IsOpened()){
				_dbProxy.Open(_dbProxy.dbPath);
			}
			return _dbProxy;
		}
		public override void Unload(){//5
			if(_selectQuery_masterBanner != null){
				_selectQuery_masterBanner.Dispose();
				_selectQuery_masterBanner = null;
			}
			if(masterBanner != null){
				masterBanner.Unload();//Should not return value.
			}
		}
		public override Sqlite3Plugin.Query Query(string sql){
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_Banner(){//1
			// The key here is banner_id, not `id`, so the statement takes one banner_id and leaves
			// that column out of its result.
			if(_selectQuery_masterBanner == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterBanner = _dbProxy.PreparedQuery("SELECT `type`,`img_id`,`transition`,`page_index`,`order_num`,`start_date`,`end_date` FROM `banner` WHERE `banner_id`=?;");
			}
			return _selectQuery_masterBanner;
		}
		public Sqlite3Plugin.Query GetSelectAllQuery_Banner(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `banner_id`,`type`,`img_id`,`transition`,`page_index`,`order_num`,`start_date`,`end_date` FROM `banner`;");
		}

	}

}//1
