/*
 * Gives the wrapper objects for six gacha-related tables a shared route to one SQLite connection,
 * and hands out the SQL statements those wrappers read with. The constructor stores the DBProxy
 * and builds each wrapper with a reference back to this object. The GetSelect methods open the
 * connection on first use through _GetOpenedDBProxy. Keyed statements are prepared once and cached
 * in fields, while select-all queries are built anew on every call. Unload disposes every cached
 * statement and then asks each wrapper to unload, after which the next getter call prepares its
 * statement again.
 */
using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// ガチャ系のマスタデータベース
	/// </summary>
	public class MasterGachaDatabase : AbstractMasterDatabase
	{
		public MasterGachaDatabase (DBProxy dbProxy)
			: base()
		{
			// _dbProxy is assigned before the wrappers are built, so a wrapper that queried from
			// its own constructor would already find a proxy to open.
			_dbProxy = dbProxy;

			masterGachaAvailable = new MasterGachaAvailable (this);
			masterGachaData = new MasterGachaData (this);
			masterGachaRate = new MasterGachaRate (this);
			masterPremiumScList = new MasterPremiumScList (this);
			masterPremiumScDetail = new MasterPremiumScDetail (this);
			masterGachaSpEffect = new MasterGachaSpEffect (this);
		}

		/// <summary>
		/// Cached keyed statement for gacha_available; null until first requested and null again
		/// after Unload.
		/// </summary>
		private PreparedQuery _selectQuery_masterGachaAvailable = null;

		public MasterGachaAvailable masterGachaAvailable
		{
			get;
			private set;
		}

		private PreparedQuery _selectQuery_masterGachaData = null;

		public MasterGachaData masterGachaData
		{
			get;
			private set;
		}

		private PreparedQuery _selectQuery_masterGachaRate = null;

		public MasterGachaRate masterGachaRate
		{
			get;
			private set;
		}

		private PreparedQuery _selectQuery_masterPremiumScList = null;

		public MasterPremiumScList masterPremiumScList
		{
			get;
			private set;
		}

		private PreparedQuery _selectQuery_premiumScDetail = null;

		public MasterPremiumScDetail masterPremiumScDetail
		{
			get;
			private set;
		}

		private PreparedQuery _selectQuery_gachaSpEffect = null;

		public MasterGachaSpEffect masterGachaSpEffect
		{
			get;
			private set;
		}

		private DBProxy _dbProxy = null;

		/// <summary>
		/// Opens the connection lazily, reopening with the proxy's own dbPath whenever it reports
		/// closed, so every getter and Query work even if the proxy was never opened or was closed
		/// elsewhere. It dereferences _dbProxy directly, so the constructor must have received a
		/// non-null proxy.
		/// </summary>
		private DBProxy _GetOpenedDBProxy ()
		{
			if (!_dbProxy.IsOpened ())
			{
				_dbProxy.Open (_dbProxy.dbPath);
			}

			return _dbProxy;
		}

		/// <summary>
		/// 後始末
		/// </summary>
		public override void Unload ()
		{
			// Cached statements are disposed and set back to null first, so the getters below will
			// prepare fresh ones if this database is used again; the connection itself is not
			// closed here.
			if (_selectQuery_masterGachaAvailable != null)
			{
				_selectQuery_masterGachaAvailable.Dispose ();
				_selectQuery_masterGachaAvailable = null;
			}

			if (_indexedSelectQuery_gachaAvailable_gachaId != null)
			{
				_indexedSelectQuery_gachaAvailable_gachaId.Dispose ();
				_indexedSelectQuery_gachaAvailable_gachaId = null;
			}

			if (_selectQuery_masterGachaData != null)
			{
				_selectQuery_masterGachaData.Dispose ();
				_selectQuery_masterGachaData = null;
			}

			if (_indexedSelectQuery_gachaData_baseId != null)
			{
				_indexedSelectQuery_gachaData_baseId.Dispose ();
				_indexedSelectQuery_gachaData_baseId = null;
			}

			if (_selectQuery_masterGachaRate != null)
			{
				_selectQuery_masterGachaRate.Dispose ();
				_selectQuery_masterGachaRate = null;
			}

			if (_selectQuery_masterPremiumScList != null)
			{
				_selectQuery_masterPremiumScList.Dispose ();
				_selectQuery_masterPremiumScList = null;
			}

			if (_indexedSelectQuery_premiumScList_costId != null)
			{
				_indexedSelectQuery_premiumScList_costId.Dispose ();
				_indexedSelectQuery_premiumScList_costId = null;
			}

			if (_selectQuery_premiumScDetail != null)
			{
				_selectQuery_premiumScDetail.Dispose ();
				_selectQuery_premiumScDetail = null;
			}

			if (_indexedSelectQuery_premiumScDetail_jewelShopId != null)
			{
				_indexedSelectQuery_premiumScDetail_jewelShopId.Dispose ();
				_indexedSelectQuery_premiumScDetail_jewelShopId = null;
			}

			if (_selectQuery_gachaSpEffect != null)
			{
				_selectQuery_gachaSpEffect.Dispose ();
				_selectQuery_gachaSpEffect = null;
			}

			if (_indexedSelectQuery_gachaSpEffect_gachaId != null)
			{
				_indexedSelectQuery_gachaSpEffect_gachaId.Dispose ();
				_indexedSelectQuery_gachaSpEffect_gachaId = null;
			}

			if (_indexedSelectQuery_gachaSpEffect_cardId != null)
			{
				_indexedSelectQuery_gachaSpEffect_cardId.Dispose ();
				_indexedSelectQuery_gachaSpEffect_cardId = null;
			}

			// The wrapper properties are only set in the constructor, so they stay assigned after
			// this call and the same wrappers are reused once their Unload has run.
			if (masterGachaAvailable != null)
			{
				masterGachaAvailable.Unload ();
			}

			if (masterGachaData != null)
			{
				masterGachaData.Unload ();
			}

			if (masterGachaRate != null)
			{
				masterGachaRate.Unload ();
			}

			if (masterPremiumScList != null)
			{
				masterPremiumScList.Unload ();
			}

			if (masterPremiumScDetail != null)
			{
				masterPremiumScDetail.Unload ();
			}

			if (masterGachaSpEffect != null)
			{
				masterGachaSpEffect.Unload ();
			}
		}

		/// <summary>
		/// Runs arbitrary SQL on the opened connection, for reads that the fixed statements below
		/// do not cover.
		/// </summary>
		public override Query Query (string sql)
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();

			return tmpProxy.Query (sql);
		}
			
		#region gacha_available

		/// <summary>
		/// Prepares on the first call and then returns the same cached statement until Unload. The
		/// first `?` binds gacha_id and the second binds reward_id; for example, gacha 10 and
		/// reward 500 select that pair's recommend_order, limited_flag, relative_odds,
		/// relative_sr_odds and up_value, leaving out the two keys because the caller already has
		/// them.
		/// </summary>
		public PreparedQuery GetSelectQuery_GachaAvailable ()
		{
			if (_selectQuery_masterGachaAvailable == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_masterGachaAvailable = tmpProxy.PreparedQuery ("SELECT `recommend_order`,`limited_flag`,`relative_odds`,`relative_sr_odds`,`up_value` FROM `gacha_available` WHERE `gacha_id`=? AND `reward_id`=?;");
			}
			return _selectQuery_masterGachaAvailable;
		}

		private PreparedQuery _indexedSelectQuery_gachaAvailable_gachaId = null;

		/// <summary>
		/// Lists all rewards of one gacha. Only gacha_id is bound, so reward_id is returned as the
		/// first column and each row names its own reward.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_GachaAvailable_GachaId ()
		{
			if (_indexedSelectQuery_gachaAvailable_gachaId == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_gachaAvailable_gachaId = tmpProxy.PreparedQuery ("SELECT `reward_id`,`recommend_order`,`limited_flag`,`relative_odds`,`relative_sr_odds`,`up_value` FROM `gacha_available` WHERE `gacha_id`=?;");
			}
			return _indexedSelectQuery_gachaAvailable_gachaId;
		}

		/// <summary>
		/// Not cached: each call builds a new Query over the whole table, with both key columns
		/// first, and the caller keeps that Query.
		/// </summary>
		public Query GetSelectAllQuery_GachaAvailable ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `gacha_id`,`reward_id`,`recommend_order`,`limited_flag`,`relative_odds`,`relative_sr_odds`,`up_value` FROM `gacha_available`;");
		}

		#endregion

		#region gacha_data

		/// <summary>
		/// Keyed on id alone; base_id and extend_id come back as ordinary columns of the row.
		/// </summary>
		public PreparedQuery GetSelectQuery_GachaData ()
		{
			if (_selectQuery_masterGachaData == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_masterGachaData = tmpProxy.PreparedQuery ("SELECT `name`,`dicription`,`type`,`type_detail`,`source`,`draw_num`,`start_date`,`end_date`,`cost_num_single`,`cost_num_multi`,`base_id`,`extend_id` FROM `gacha_data` WHERE `id`=?;");
			}
			return _selectQuery_masterGachaData;
		}

		private PreparedQuery _indexedSelectQuery_gachaData_baseId = null;

		/// <summary>
		/// Selects every gacha that shares one base_id, returning id in place of base_id because
		/// base_id is the bound value.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_GachaData_BaseId ()
		{
			if (_indexedSelectQuery_gachaData_baseId == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_gachaData_baseId = tmpProxy.PreparedQuery ("SELECT `id`,`name`,`dicription`,`type`,`type_detail`,`source`,`draw_num`,`start_date`,`end_date`,`cost_num_single`,`cost_num_multi`,`extend_id` FROM `gacha_data` WHERE `base_id`=?;");
			}
			return _indexedSelectQuery_gachaData_baseId;
		}

		public Query GetSelectAllQuery_GachaData ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `id`,`name`,`dicription`,`type`,`type_detail`,`source`,`draw_num`,`start_date`,`end_date`,`cost_num_single`,`cost_num_multi`,`base_id`,`extend_id` FROM `gacha_data`;");
		}

		#endregion

		#region gacha_rate

		/// <summary>
		/// gacha_rate is keyed on the pair id and step, bound in that order. This table has no
		/// partial-key statement, so reading every step of one id has to go through
		/// GetSelectAllQuery_GachaRate or Query.
		/// </summary>
		public PreparedQuery GetSelectQuery_GachaRate ()
		{
			if (_selectQuery_masterGachaRate == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_masterGachaRate = tmpProxy.PreparedQuery ("SELECT `nomal_ratio`,`rare_ratio`,`sr_ratio`,`ssr_ratio`,`nomal_ratio2`,`rare_ratio2`,`sr_ratio2`,`ssr_ratio2`,`name`,`name2` FROM `gacha_rate` WHERE `id`=? AND `step`=?;");
			}
			return _selectQuery_masterGachaRate;
		}

		public Query GetSelectAllQuery_GachaRate ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `id`,`step`,`nomal_ratio`,`rare_ratio`,`sr_ratio`,`ssr_ratio`,`nomal_ratio2`,`rare_ratio2`,`sr_ratio2`,`ssr_ratio2`,`name`,`name2` FROM `gacha_rate`;");
		}

		#endregion

		#region premium_sc_list

		public PreparedQuery GetSelectQuery_PremiumScList ()
		{
			if (_selectQuery_masterPremiumScList == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_masterPremiumScList = tmpProxy.PreparedQuery ("SELECT `cost_type`,`cost_id`,`cost_value`,`reward_type`,`reward_id`,`reward_value`,`sub_reward_type_1`,`sub_reward_id_1`,`sub_reward_value_1`,`sub_reward_type_2`,`sub_reward_id_2`,`sub_reward_value_2`,`add_value_1`,`add_value_2`,`add_value_3` FROM `premium_sc_list` WHERE `id`=?;");
			}
			return _selectQuery_masterPremiumScList;
		}

		private PreparedQuery _indexedSelectQuery_premiumScList_costId = null;

		/// <summary>
		/// Selects rows by cost_id. cost_id is dropped from the columns and id leads instead, while
		/// cost_type stays because it is not part of the bound key.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_PremiumScList_CostId ()
		{
			if (_indexedSelectQuery_premiumScList_costId == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_premiumScList_costId = tmpProxy.PreparedQuery ("SELECT `id`,`cost_type`,`cost_value`,`reward_type`,`reward_id`,`reward_value`,`sub_reward_type_1`,`sub_reward_id_1`,`sub_reward_value_1`,`sub_reward_type_2`,`sub_reward_id_2`,`sub_reward_value_2`,`add_value_1`,`add_value_2`,`add_value_3` FROM `premium_sc_list` WHERE `cost_id`=?;");
			}
			return _indexedSelectQuery_premiumScList_costId;
		}

		public Query GetSelectAllQuery_PremiumScList ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `id`,`cost_type`,`cost_id`,`cost_value`,`reward_type`,`reward_id`,`reward_value`,`sub_reward_type_1`,`sub_reward_id_1`,`sub_reward_value_1`,`sub_reward_type_2`,`sub_reward_id_2`,`sub_reward_value_2`,`add_value_1`,`add_value_2`,`add_value_3` FROM `premium_sc_list`;");
		}

		#endregion

		#region premium_sc_detail

		/// <summary>
		/// premium_sc_detail is keyed on item_id; this statement returns the jewel_shop_id and
		/// use_period_day for one item.
		/// </summary>
		public PreparedQuery GetSelectQuery_PremiumScDetail ()
		{
			if (_selectQuery_premiumScDetail == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_premiumScDetail = tmpProxy.PreparedQuery ("SELECT `jewel_shop_id`,`use_period_day` FROM `premium_sc_detail` WHERE `item_id`=?;");
			}
			return _selectQuery_premiumScDetail;
		}

		private PreparedQuery _indexedSelectQuery_premiumScDetail_jewelShopId = null;

		/// <summary>
		/// Reverse lookup from a jewel_shop_id to any number of item_id rows, each with its
		/// use_period_day.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_PremiumScDetail_JewelShopId ()
		{
			if (_indexedSelectQuery_premiumScDetail_jewelShopId == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_premiumScDetail_jewelShopId = tmpProxy.PreparedQuery ("SELECT `item_id`,`use_period_day` FROM `premium_sc_detail` WHERE `jewel_shop_id`=?;");
			}
			return _indexedSelectQuery_premiumScDetail_jewelShopId;
		}

		public Query GetSelectAllQuery_PremiumScDetail ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `item_id`,`jewel_shop_id`,`use_period_day` FROM `premium_sc_detail`;");
		}

		#endregion

		#region gacha_sp_effect

		/// <summary>
		/// gacha_sp_effect is keyed on gacha_id then card_id, bound in that order, and this
		/// statement returns only gacha_effect_type for one pair. The two WithIndex getters below
		/// each cover one half of the key on its own.
		/// </summary>
		public PreparedQuery GetSelectQuery_GachaSpEffect ()
		{
			if (_selectQuery_gachaSpEffect == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_selectQuery_gachaSpEffect = tmpProxy.PreparedQuery ("SELECT `gacha_effect_type` FROM `gacha_sp_effect` WHERE `gacha_id`=? AND `card_id`=?;");
			}
			return _selectQuery_gachaSpEffect;
		}

		private PreparedQuery _indexedSelectQuery_gachaSpEffect_gachaId = null;

		public PreparedQuery GetSelectQueryWithIndex_GachaSpEffect_GachaId ()
		{
			if (_indexedSelectQuery_gachaSpEffect_gachaId == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_gachaSpEffect_gachaId = tmpProxy.PreparedQuery ("SELECT `card_id`,`gacha_effect_type` FROM `gacha_sp_effect` WHERE `gacha_id`=?;");
			}
			return _indexedSelectQuery_gachaSpEffect_gachaId;
		}

		private PreparedQuery _indexedSelectQuery_gachaSpEffect_cardId = null;

		/// <summary>
		/// Mirror of the gacha_id lookup: binds card_id and returns gacha_id with each effect type.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_GachaSpEffect_CardId ()
		{
			if (_indexedSelectQuery_gachaSpEffect_cardId == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_gachaSpEffect_cardId = tmpProxy.PreparedQuery ("SELECT `gacha_id`,`gacha_effect_type` FROM `gacha_sp_effect` WHERE `card_id`=?;");
			}
			return _indexedSelectQuery_gachaSpEffect_cardId;
		}

		/// <summary>
		/// Fresh, uncached Query over every row, with both key columns first.
		/// </summary>
		public Query GetSelectAllQuery_GachaSpEffect ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `gacha_id`,`card_id`,`gacha_effect_type` FROM `gacha_sp_effect`;");
		}

		#endregion
	}
}
