/*
 * Serves the item_data and item_give_present tables to their two wrappers, which the constructor
 * builds with a reference back to this object. Each table has one statement keyed on item_id,
 * prepared on the first getter call through a lazily opened DBProxy and cached until Unload. Each
 * table also has a select-all query that is created anew per call and kept by the caller. Unload
 * disposes both cached statements before unloading the wrappers and leaves the connection open.
 */
using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// アイテム系のマスタデータベース
	/// </summary>
	public class MasterItemDatabase : AbstractMasterDatabase
	{
		public MasterItemDatabase (DBProxy dbProxy)
			: base()
		{
			_dbProxy = dbProxy;

			masterItemData = new MasterItemData (this);
			masterItemGivePresent = new MasterItemGivePresent (this);
		}

		private PreparedQuery _selectQuery_masterItemData = null;
		/// <value>
		/// アイテム一覧
		/// </value>
		public MasterItemData masterItemData
		{
			get;
			private set;
		}

		private PreparedQuery _selectQuery_masterItemGivePresent = null;
		/// <value>
		/// キャラにプレゼントを贈る用のアイテム一覧
		/// </value>
		public MasterItemGivePresent masterItemGivePresent
		{
			get;
			private set;
		}

		private DBProxy _dbProxy = null;

		/// <summary>
		/// Opens the proxy with its own dbPath only when it reports closed, so the getters work
		/// even if nothing opened the database beforehand.
		/// </summary>
		private DBProxy _GetOpenedDBProxy ()
		{
			if (!_dbProxy.IsOpened ())
			{
				_dbProxy.Open (_dbProxy.dbPath);
			}

			return _dbProxy;
		}

		public override void Unload ()
		{
			// Statements are disposed and set to null before the wrappers unload, so a later
			// getter call prepares a new statement instead of returning a disposed one.
			if (_selectQuery_masterItemData != null)
			{
				_selectQuery_masterItemData.Dispose ();
				_selectQuery_masterItemData = null;
			}

			if (_selectQuery_masterItemGivePresent != null)
			{
				_selectQuery_masterItemGivePresent.Dispose ();
				_selectQuery_masterItemGivePresent = null;
			}

			if (masterItemData != null)
			{
				masterItemData.Unload ();
			}

			if (masterItemGivePresent != null)
			{
				masterItemGivePresent.Unload ();
			}
		}

		public override Query Query (string sql)
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();

			return tmpProxy.Query (sql);
		}
			
		#region item_data

		/// <summary>
		/// item_id is the bound key and so is left out of the columns; the select-all version adds
		/// it as the first column.
		/// </summary>
		public PreparedQuery GetSelectQuery_ItemData ()
		{
			if (_selectQuery_masterItemData == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_masterItemData = tmpProxy.PreparedQuery ("SELECT `item_category`,`name`,`comment`,`comment2`,`effect_type_1`,`effect_value_1`,`effect_type_2`,`effect_value_2`,`limit_num`,`end_date`,`sort` FROM `item_data` WHERE `item_id`=?;");
			}
			return _selectQuery_masterItemData;
		}

		public Query GetSelectAllQuery_ItemData ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `item_id`,`item_category`,`name`,`comment`,`comment2`,`effect_type_1`,`effect_value_1`,`effect_type_2`,`effect_value_2`,`limit_num`,`end_date`,`sort` FROM `item_data`;");
		}

		#endregion

		#region item_give_present

		/// <summary>
		/// Looks up one item's present settings by item_id and returns the same instance until
		/// Unload, after which a new one is prepared.
		/// </summary>
		public PreparedQuery GetSelectQuery_ItemGivePresent ()
		{
			if (_selectQuery_masterItemGivePresent == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_masterItemGivePresent = tmpProxy.PreparedQuery ("SELECT `type`,`type_effect`,`add_love`,`type_bonus`,`birthday_bonus`,`disp_order` FROM `item_give_present` WHERE `item_id`=?;");
			}
			return _selectQuery_masterItemGivePresent;
		}

		public Query GetSelectAllQuery_ItemGivePresent ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `item_id`,`type`,`type_effect`,`add_love`,`type_bonus`,`birthday_bonus`,`disp_order` FROM `item_give_present`;");
		}

		#endregion
	}
}
