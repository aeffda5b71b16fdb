/*
 * Serves the gift_message table over a shared SQLite proxy that is opened on demand. It offers a
 * prepared lookup by id, cached in a field, and a fresh select-all query on each call. The
 * MasterPresentMessage object built in the constructor receives this instance. Unload disposes the
 * cached statement before unloading that object, so the next lookup prepares the statement again.
 */
using UnityEngine;
using Sqlite3Plugin;//1

namespace Stage{//1

	// Message
	public class MasterMessageDatabase : AbstractMasterDatabase{

		public MasterPresentMessage masterPresentMessage{ get; private set; }

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPresentMessage;
		private Sqlite3Plugin.DBProxy _dbProxy = null;
		public MasterMessageDatabase(Sqlite3Plugin.DBProxy dbProxy){//3
			_dbProxy = dbProxy;
			masterPresentMessage = new MasterPresentMessage(this);
		}
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy(){
			// Opens with the proxy's own stored dbPath only when the connection is closed, so
			// every query method can call this first.
			if(!_dbProxy.IsOpened()){
				_dbProxy.Open(_dbProxy.dbPath);
			}
			return _dbProxy;
		}
		public override void Unload(){//5
			if(_selectQuery_masterPresentMessage != null){
				_selectQuery_masterPresentMessage.Dispose();
				_selectQuery_masterPresentMessage = null;
			}
			if(masterPresentMessage != null){
				masterPresentMessage.Unload();//Should not return value.
			}
		}
		public override Sqlite3Plugin.Query Query(string sql){
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PresentMessage(){//1
			if(_selectQuery_masterPresentMessage == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterPresentMessage = _dbProxy.PreparedQuery("SELECT `discription`,`type_1`,`type_2`,`type_3`,`type_4` FROM `gift_message` WHERE `id`=?;");
			}
			return _selectQuery_masterPresentMessage;
		}
		public Sqlite3Plugin.Query GetSelectAllQuery_PresentMessage(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`discription`,`type_1`,`type_2`,`type_3`,`type_4` FROM `gift_message`;");
		}

	}

}//1
