/*
 * Provides cached, parameterised SQLite lookups and uncached full-table reads over the room master
 * tables, all through one DBProxy. The constructor stores the proxy and builds one table object
 * per table, passing this database to each. Each GetSelectQuery_* method prepares its statement on
 * first use, keeps it in a private field, and returns that same object afterwards. Each
 * GetSelectAllQuery_* method, and Query, runs a fresh statement on every call. Unload disposes the
 * cached statements and clears their fields, then calls Unload on most of the table objects, so a
 * later getter call prepares its statement again.
 */
using UnityEngine;
using Sqlite3Plugin;

/// <summary>
/// ルームマスターデータベース。
/// </summary>
namespace Stage
{
    /// <summary>
    /// Every method that touches the database first goes through _GetOpenedDBProxy, so callers do
    /// not need to open the connection themselves.
    /// </summary>
    public class MasterRoomDatabase : AbstractMasterDatabase
    {
        /// <summary>
        /// 対象オブジェクトの構築
        /// </summary>
        /// <param name="dbProxy"></param>
        public MasterRoomDatabase(DBProxy dbProxy)
        {
            // The proxy is only stored here and is not opened. The connection is opened on the
            // first call that needs it.
            this._dbProxy = dbProxy;

            // 以下全て、DB名.テーブル名
            this.masterRoomEffect = new MasterRoomEffect(this);
            // This table, and the two others built with CreateFromSchemalessTable, have no cached
            // query field in this class, and Unload does not call Unload on them.
            this.masterRoomItem = MasterRoomItem.CreateFromSchemalessTable(this);
            this.masterRoomItemAnime = new MasterRoomItemAnime(this);
            this.masterRoomItemAnnouncement = new MasterRoomItemAnnouncement(this);
            this.masterRoomItemCollision = MasterRoomItemCollision.CreateFromSchemalessTable(this);
            this.masterRoomItemDetail = new MasterRoomItemDetail(this);
            this.masterRoomItemExtension = MasterRoomItemExtension.CreateFromSchemalessTable(this);
            this.masterRoomItemGift = new MasterRoomItemGift(this);
            this.masterRoomItemOffset = new MasterRoomItemOffset(this);
            this.masterRoomIdolPresent = new MasterRoomIdolPresent(this);
            this.masterRoomGuestCharacter = new MasterRoomGuestCharacter(this);
            this.masterRoomBgm = new MasterRoomBgm(this);
            this.masterRoomIdolExtension = new MasterRoomIdolExtension(this);
        }

        /// <summary>
        /// 対象のデータオブジェクト
        /// </summary>
        public MasterRoomEffect masterRoomEffect { get; private set; }
        public MasterRoomItem masterRoomItem { get; private set; }
        public MasterRoomItemAnime masterRoomItemAnime { get; private set; }
        public MasterRoomItemAnnouncement masterRoomItemAnnouncement { get; private set; }
        public MasterRoomItemCollision masterRoomItemCollision { get; private set; }
        public MasterRoomItemDetail masterRoomItemDetail { get; private set; }
        public MasterRoomItemExtension masterRoomItemExtension { get; private set; }
        public MasterRoomItemGift masterRoomItemGift { get; private set; }
        public MasterRoomItemOffset masterRoomItemOffset { get; private set; }
        public MasterRoomIdolPresent masterRoomIdolPresent { get; private set; }
        public MasterRoomGuestCharacter masterRoomGuestCharacter { get; private set; }
        public MasterRoomBgm masterRoomBgm { get; private set; }
        public MasterRoomIdolExtension masterRoomIdolExtension { get; private set; }
		

        #region プライベート定義
		
        /// <summary>
        /// This is the one connection shared by every query in this class. All access goes through
        /// _GetOpenedDBProxy.
        /// </summary>
        private Sqlite3Plugin.DBProxy _dbProxy = null;

        /// <summary>
        /// DBプロキシの取得（接続済を保障する）
        /// </summary>
        private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
        {
            // Because of short-circuit evaluation, Open is only attempted when IsOpened is false.
            // The if body is empty, so Open's result does not change what the method returns.
            if (this._dbProxy.IsOpened() || this._dbProxy.Open(this._dbProxy.dbPath))
            {
            }

            // The same proxy instance is returned whether it was already open or was just opened.
            return this._dbProxy;
        }

        /// <summary>
        /// 破棄処理.
        /// クエリを破棄して,テーブルオブジェクトを破棄する.
        /// </summary>
        public override void Unload()
        {
            // クエリのアンロード
			if (null != this._selectQuery_masterRoomEffect) { this._selectQuery_masterRoomEffect.Dispose(); this._selectQuery_masterRoomEffect = null; }
			// Each cached statement is disposed and its field set back to null. The null makes the
			// matching getter prepare a new statement the next time it is called after Unload.
			if (null != this._selectQuery_masterRoomItemAnime) { this._selectQuery_masterRoomItemAnime.Dispose(); this._selectQuery_masterRoomItemAnime = null; }
			if (null != this._selectQuery_masterRoomItemAnnouncement) { this._selectQuery_masterRoomItemAnnouncement.Dispose(); this._selectQuery_masterRoomItemAnnouncement = null; }
			if (null != this._selectQuery_masterRoomItemDetail) { this._selectQuery_masterRoomItemDetail.Dispose(); this._selectQuery_masterRoomItemDetail = null; }
			if (null != this._selectQuery_masterRoomItemGift) { this._selectQuery_masterRoomItemGift.Dispose(); this._selectQuery_masterRoomItemGift = null; }
			// The two indexed gift lookups are separate prepared statements from the id lookup, so
			// each one is disposed on its own.
			if (null != this._indexedSelectQuery_roomItemGift_roomItemId) { this._indexedSelectQuery_roomItemGift_roomItemId.Dispose(); this._indexedSelectQuery_roomItemGift_roomItemId = null; }
			if (null != this._indexedSelectQuery_roomItemGift_id_roomItemId) { this._indexedSelectQuery_roomItemGift_id_roomItemId.Dispose(); this._indexedSelectQuery_roomItemGift_id_roomItemId = null; }
			if (null != this._selectQuery_masterRoomItemOffset) { this._selectQuery_masterRoomItemOffset.Dispose(); this._selectQuery_masterRoomItemOffset = null; }
			if (null != this._selectQuery_masterRoomIdolPresent) { this._selectQuery_masterRoomIdolPresent.Dispose(); this._selectQuery_masterRoomIdolPresent = null; }
			if (null != this._selectQuery_masterRoomGuestCharacter) { this._selectQuery_masterRoomGuestCharacter.Dispose(); this._selectQuery_masterRoomGuestCharacter = null; }
			if (null != this._selectQuery_masterRoomBgm) { this._selectQuery_masterRoomBgm.Dispose(); this._selectQuery_masterRoomBgm = null; }
			if (null != this._selectQuery_masterRoomIdolExtension) { this._selectQuery_masterRoomIdolExtension.Dispose(); this._selectQuery_masterRoomIdolExtension = null; }
			
			// テーブルオブジェクトの破棄処理を呼び出し
			if (null != this.masterRoomEffect) { this.masterRoomEffect.Unload(); }
			// The table objects are unloaded only after every cached statement has been disposed,
			// and only if they are not null.
			if (null != this.masterRoomItemAnime) { this.masterRoomItemAnime.Unload(); }
			if (null != this.masterRoomItemAnnouncement) { this.masterRoomItemAnnouncement.Unload(); }
			if (null != this.masterRoomItemDetail) { this.masterRoomItemDetail.Unload(); }
			if (null != this.masterRoomItemGift) { this.masterRoomItemGift.Unload(); }
			if (null != this.masterRoomItemOffset) { this.masterRoomItemOffset.Unload(); }
			if (null != this.masterRoomIdolPresent) { this.masterRoomIdolPresent.Unload(); }
			if (null != this.masterRoomGuestCharacter) { this.masterRoomGuestCharacter.Unload(); }
			if (null != this.masterRoomBgm) { this.masterRoomBgm.Unload(); }
			if (null != this.masterRoomIdolExtension) { this.masterRoomIdolExtension.Unload(); }
		}
        
        /// <summary>
        /// 単発クエリ発行
        /// </summary>
        public override Sqlite3Plugin.Query Query(string sql)
        {
            // query前にopenが必要
            var dbProxy = this._GetOpenedDBProxy();

            // A new Query comes back on every call. It is not stored in any field, so Unload never
            // disposes it.
            return dbProxy.Query(sql);
        }
        #endregion

		#region デフォルトクエリ
		/// <summary>
		/// Each field stays null until its getter runs for the first time, and returns to null
		/// after Unload.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomEffect = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomItemAnime = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomItemAnnouncement = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomItemDetail = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomItemGift = null;
		/// <summary>
		/// These two fields belong to the room_item_gift lookups that filter on room_item_id,
		/// rather than on id alone.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_roomItemGift_roomItemId = null;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_roomItemGift_id_roomItemId = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomItemOffset = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomIdolPresent = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomGuestCharacter = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomBgm = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterRoomIdolExtension = null;
		#endregion


		/// <summary>
		/// room_effect テーブルから、ある ID に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.効果設定テーブル.SELECT Id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomEffect()
		{
			// Preparation is lazy. The database is opened and the SQL is compiled only on the
			// first call, or on the first call after Unload.
			if (null == this._selectQuery_masterRoomEffect) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomEffect = dbProxy.PreparedQuery(	"SELECT `effect_detail`,`effect_type`,`value_type`,`is_draw` FROM `room_effect` WHERE `id`=?;");
			}
			// After the first call, every caller receives this same statement object until Unload
			// disposes it.
			return this._selectQuery_masterRoomEffect;
		}
		/// <summary>
		/// room_effect テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.効果設定テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomEffect()
		{
			// Unlike the prepared getters, this runs a new query on every call and keeps no
			// reference to it.
			var dbProxy = this._GetOpenedDBProxy();
			// Because id is selected first here, effect_detail sits at column 1. In the prepared
			// id lookup it sits at column 0, since id is the bound key and is not selected.
			string sql = "SELECT `id`,`effect_detail`,`effect_type`,`value_type`,`is_draw` FROM `room_effect`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_item_anime テーブルから、ある AnimeID と CharaAiType に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.家具演出テーブル.SELECT animationId 範囲全量
		/// 複合ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomItemAnime()
		{
			// This statement has two placeholders, bound in WHERE order: AnimeID first, then
			// CharaAiType.
			if (null == this._selectQuery_masterRoomItemAnime) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomItemAnime = dbProxy.PreparedQuery(	"SELECT `DrawParts`,`IsBase`,`IsBaseSpine`,`IsBaseReverse`,`IsFront`,`IsFrontSpine`,`IsFrontReverse`,`MinLoopNum`,`MaxLoopNum`,`IsReservePos`,`PosX1`,`PosY1`,`PosX2`,`PosY2`,`PosX3`,`PosY3`,`PosX4`,`PosY4`,`PosX5`,`PosY5`,`AnimeSeIn`,`AnimeSeMid`,`AnimeSeOut`,`TapAnime1`,`TapAnime2`,`TapAnime3`,`TapAnime4`,`TapAnime5`,`RandomAnime1`,`RandomAnime2`,`RandomAnime3`,`RandomAnime4`,`RandomAnime5`,`PlayAnime`,`RandomParam`,`SeType`,`SeLoadNo` FROM `room_item_anime` WHERE `AnimeID`=? AND `CharaAiType`=?;");
			}
			// Both key columns are left out of the result, so DrawParts is column 0 of every row
			// this statement returns.
			return this._selectQuery_masterRoomItemAnime;
		}
		/// <summary>
		/// room_item_anime テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.家具演出テーブル.SELECT すべて
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomItemAnime()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// AnimeID and CharaAiType occupy columns 0 and 1 here, which shifts DrawParts to
			// column 2 and moves every later column up by two compared with the prepared lookup.
			string sql = "SELECT `AnimeID`,`CharaAiType`,`DrawParts`,`IsBase`,`IsBaseSpine`,`IsBaseReverse`,`IsFront`,`IsFrontSpine`,`IsFrontReverse`,`MinLoopNum`,`MaxLoopNum`,`IsReservePos`,`PosX1`,`PosY1`,`PosX2`,`PosY2`,`PosX3`,`PosY3`,`PosX4`,`PosY4`,`PosX5`,`PosY5`,`AnimeSeIn`,`AnimeSeMid`,`AnimeSeOut`,`TapAnime1`,`TapAnime2`,`TapAnime3`,`TapAnime4`,`TapAnime5`,`RandomAnime1`,`RandomAnime2`,`RandomAnime3`,`RandomAnime4`,`RandomAnime5`,`PlayAnime`,`RandomParam`,`SeType`,`SeLoadNo` FROM `room_item_anime`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_item_announcement テーブルから、ある Id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.掲示物設定テーブル.SELECT Id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomItemAnnouncement()
		{
			// This statement takes a single id placeholder and returns only the two announcement
			// period columns, start and end.
			if (null == this._selectQuery_masterRoomItemAnnouncement) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomItemAnnouncement = dbProxy.PreparedQuery(	"SELECT `announcement_start`,`announcement_end` FROM `room_item_announcement` WHERE `id`=?;");
			}
			return this._selectQuery_masterRoomItemAnnouncement;
		}
		/// <summary>
		/// room_item_announcement テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.掲示物設定テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomItemAnnouncement()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// Column order here is id, announcement_start, announcement_end. The prepared lookup
			// returns the last two of these at indexes 0 and 1.
			string sql = "SELECT `id`,`announcement_start`,`announcement_end` FROM `room_item_announcement`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_item_detail テーブルから、ある room_item_id と level に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.家具詳細設定テーブル.SELECT room_item_id 範囲全量
		/// 複合ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomItemDetail()
		{
			// This statement has two placeholders: room_item_id first, then level. Swapping the
			// bind order would look up a different record.
			if (null == this._selectQuery_masterRoomItemDetail) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomItemDetail = dbProxy.PreparedQuery(	"SELECT `item_detail`,`effect_value_1`,`effect_value_2`,`effect_value_3`,`lvup_trigger_type`,`lvup_trigger_value`,`lvup_item1_type`,`lvup_item1_num`,`lvup_time`,`animation_id` FROM `room_item_detail` WHERE `room_item_id`=? AND `level`=?;");
			}
			return this._selectQuery_masterRoomItemDetail;
		}
		/// <summary>
		/// room_item_detail テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.家具詳細設定テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomItemDetail()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// room_item_id and level take columns 0 and 1 here, so item_detail moves from column 0
			// in the keyed lookup to column 2.
			string sql = "SELECT `room_item_id`,`level`,`item_detail`,`effect_value_1`,`effect_value_2`,`effect_value_3`,`lvup_trigger_type`,`lvup_trigger_value`,`lvup_item1_type`,`lvup_item1_num`,`lvup_time`,`animation_id` FROM `room_item_detail`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_item_gift テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.家具贈り物設定テーブル.SELECT id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomItemGift()
		{
			// The statement filters on id only, so room_item_id is returned as a data column at
			// index 0.
			if (null == this._selectQuery_masterRoomItemGift) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomItemGift = dbProxy.PreparedQuery(	"SELECT `room_item_id`,`reward_date`,`receive_limit_date`,`reward_type`,`reward_id`,`image`,`save_new_id` FROM `room_item_gift` WHERE `id`=?;");
			}
			return this._selectQuery_masterRoomItemGift;
		}
		/// <summary>
		/// room_item_gift テーブルから、ある room_item_id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.家具贈り物設定テーブル.室内家具ID
		/// 該当 room_item_id が 1 件見つかるまでに他の room_item_id 値を持つレコードをスキャンする。
		/// 但し、該当レコードが見つかった段階でスキャンは中断する。
		/// このため、戻り値が BOF or MATCH_UNIQUE ではないケースもあり得る。
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_RoomItemGift_RoomItemId()
		{
			// room_item_id is the bound value, so it is not selected. id is selected at column 0
			// instead.
			if (null == this._indexedSelectQuery_roomItemGift_roomItemId) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._indexedSelectQuery_roomItemGift_roomItemId = dbProxy.PreparedQuery(	"SELECT `id`,`reward_date`,`receive_limit_date`,`reward_type`,`reward_id`,`image`,`save_new_id` FROM `room_item_gift` WHERE `room_item_id`=? ORDER BY `id` ASC;");
			}
			return this._indexedSelectQuery_roomItemGift_roomItemId;
		}
		/// <summary>
		/// room_item_gift テーブルから、複数のインデックスに該当するレコードを検索するためのクエリを取得する。
		/// ルーム.家具贈り物設定テーブル.ID
		/// ルーム.家具贈り物設定テーブル.室内家具ID
		/// それぞれの検索条件に対して該当レコードが見つかるまで単純スキャンが走る。
		/// このため、戻り値は BOF or MATCH_UNIQUE ではないケースもあり得る。
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_RoomItemGift_Id_RoomItemId()
		{
			// This statement has two placeholders, bound in WHERE order: id first, then
			// room_item_id. A row only matches when both values agree.
			if (null == this._indexedSelectQuery_roomItemGift_id_roomItemId) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._indexedSelectQuery_roomItemGift_id_roomItemId = dbProxy.PreparedQuery(	"SELECT `reward_date`,`receive_limit_date`,`reward_type`,`reward_id`,`image`,`save_new_id` FROM `room_item_gift` WHERE `id`=? AND `room_item_id`=?;");
			}
			// Neither key column is selected, so reward_date is column 0 of the result.
			return this._indexedSelectQuery_roomItemGift_id_roomItemId;
		}
		/// <summary>
		/// room_item_gift テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.家具贈り物設定テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomItemGift()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// Column order here is id, room_item_id, and then the six reward columns. Both keys
			// come before the data.
			string sql = "SELECT `id`,`room_item_id`,`reward_date`,`receive_limit_date`,`reward_type`,`reward_id`,`image`,`save_new_id` FROM `room_item_gift`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_item_offset テーブルから、ある id と level と invert に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.位置調整設定テーブル.SELECT 家具Id 範囲全量
		/// 複合ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomItemOffset()
		{
			// This statement has three placeholders, bound in WHERE order: id, then level, then
			// invert.
			if (null == this._selectQuery_masterRoomItemOffset) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomItemOffset = dbProxy.PreparedQuery(	"SELECT `origin_w`,`origin_h`,`resize_x`,`resize_y`,`resize_w`,`resize_h` FROM `room_item_offset` WHERE `id`=? AND `level`=? AND `invert`=?;");
			}
			return this._selectQuery_masterRoomItemOffset;
		}
		/// <summary>
		/// room_item_offset テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.位置調整設定テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomItemOffset()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// The three key columns, id, level and invert, occupy indexes 0 to 2 here, so origin_w
			// moves from column 0 in the keyed lookup to column 3.
			string sql = "SELECT `id`,`level`,`invert`,`origin_w`,`origin_h`,`resize_x`,`resize_y`,`resize_w`,`resize_h` FROM `room_item_offset`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_idol_present テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.アイドルプレゼントテーブル.SELECT Id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomIdolPresent()
		{
			// This statement takes a single id placeholder. reward_type is column 0 of its result.
			if (null == this._selectQuery_masterRoomIdolPresent) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomIdolPresent = dbProxy.PreparedQuery(	"SELECT `reward_type`,`reward_id`,`reward_num`,`image` FROM `room_idol_present` WHERE `id`=?;");
			}
			return this._selectQuery_masterRoomIdolPresent;
		}
		/// <summary>
		/// room_idol_present テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.アイドルプレゼントテーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomIdolPresent()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// id comes first here, so reward_type is column 1, one place later than in the keyed
			// lookup.
			string sql = "SELECT `id`,`reward_type`,`reward_id`,`reward_num`,`image` FROM `room_idol_present`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_guest_character テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.ゲストキャラテーブル.SELECT guest_room_character_id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomGuestCharacter()
		{
			// The statement filters on id, while guest_id is returned as ordinary data at column
			// 0.
			if (null == this._selectQuery_masterRoomGuestCharacter) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomGuestCharacter = dbProxy.PreparedQuery(	"SELECT `guest_id`,`start_date`,`end_date`,`anime_walk_max`,`anime_wait_max`,`is_voice_load`,`card_comment_id`,`card_comment_num`,`card_comment_load_max`,`voice_anime_common_max`,`voice_anime_ai_max`,`voice_anime_touch_max`,`incidence`,`type`,`value1` FROM `room_guest_character` WHERE `id`=?;");
			}
			return this._selectQuery_masterRoomGuestCharacter;
		}
		/// <summary>
		/// room_guest_character テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.ゲストキャラテーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomGuestCharacter()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// Every column of the keyed lookup appears here in the same order, shifted one place
			// right by the leading id.
			string sql = "SELECT `id`,`guest_id`,`start_date`,`end_date`,`anime_walk_max`,`anime_wait_max`,`is_voice_load`,`card_comment_id`,`card_comment_num`,`card_comment_load_max`,`voice_anime_common_max`,`voice_anime_ai_max`,`voice_anime_touch_max`,`incidence`,`type`,`value1` FROM `room_guest_character`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_bgm テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.各部屋BGM制御テーブル.SELECT Id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomBgm()
		{
			// This statement takes a single id placeholder and returns the date range followed by
			// the three time-of-day BGM columns.
			if (null == this._selectQuery_masterRoomBgm) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomBgm = dbProxy.PreparedQuery(	"SELECT `start_date`,`end_date`,`morning_bgm`,`evening_bgm`,`night_bgm` FROM `room_bgm` WHERE `id`=?;");
			}
			return this._selectQuery_masterRoomBgm;
		}
		/// <summary>
		/// room_bgm テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.各部屋BGM制御テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomBgm()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// Column order here is id, start_date, end_date, morning_bgm, evening_bgm, night_bgm.
			string sql = "SELECT `id`,`start_date`,`end_date`,`morning_bgm`,`evening_bgm`,`night_bgm` FROM `room_bgm`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// room_idol_extension テーブルから、ある card_id に対応するレコードを検索するためのクエリを取得する。
		/// ルーム.アイドル拡張テーブル.SELECT card_id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_RoomIdolExtension()
		{
			// The key here is card_id rather than id, and the only column returned is is_spine.
			if (null == this._selectQuery_masterRoomIdolExtension) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterRoomIdolExtension = dbProxy.PreparedQuery(	"SELECT `is_spine` FROM `room_idol_extension` WHERE `card_id`=?;");
			}
			return this._selectQuery_masterRoomIdolExtension;
		}
		/// <summary>
		/// room_idol_extension テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ルーム.アイドル拡張テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_RoomIdolExtension()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// Each row holds card_id at column 0 and is_spine at column 1.
			string sql = "SELECT `card_id`,`is_spine` FROM `room_idol_extension`;";
			return dbProxy.Query(sql);
		}
    }
}
