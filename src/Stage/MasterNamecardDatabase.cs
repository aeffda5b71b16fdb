/*
 * Gives the namecard_bg table SQL access over a shared SQLite proxy opened on demand. It offers a
 * prepared lookup by id, cached until Unload, and a fresh select-all query on each call. The
 * MasterNamecardBg object built in the constructor receives this instance and is unloaded after
 * the statement is disposed.
 */
using UnityEngine;
using Sqlite3Plugin;//1

namespace Stage{//1

	// Namecard
	public class MasterNamecardDatabase : AbstractMasterDatabase{

		public MasterNamecardBg masterNamecardBg{ get; private set; }

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterNamecardBg;
		private Sqlite3Plugin.DBProxy _dbProxy = null;
		public MasterNamecardDatabase(Sqlite3Plugin.DBProxy dbProxy){//3
			_dbProxy = dbProxy;
			masterNamecardBg = new MasterNamecardBg(this);
		}
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy(){
			if(!_dbProxy.IsOpened()){
				_dbProxy.Open(_dbProxy.dbPath);
			}
			return _dbProxy;
		}
		public override void Unload(){//5
			if(_selectQuery_masterNamecardBg != null){
				_selectQuery_masterNamecardBg.Dispose();
				_selectQuery_masterNamecardBg = null;
			}
			if(masterNamecardBg != null){
				masterNamecardBg.Unload();//Should not return value.
			}
		}
		public override Sqlite3Plugin.Query Query(string sql){
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_NamecardBg(){//1
			// Lookup by `id` returning name, discription, sort and the date range; it is created
			// once and reused until Unload disposes it.
			if(_selectQuery_masterNamecardBg == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterNamecardBg = _dbProxy.PreparedQuery("SELECT `name`,`discription`,`sort`,`start_date`,`end_date` FROM `namecard_bg` WHERE `id`=?;");
			}
			return _selectQuery_masterNamecardBg;
		}
		public Sqlite3Plugin.Query GetSelectAllQuery_NamecardBg(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`name`,`discription`,`sort`,`start_date`,`end_date` FROM `namecard_bg`;");
		}

	}

}//1
