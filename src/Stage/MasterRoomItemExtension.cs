/*
 * Loads room item extension master data from one CSV text stored in the `raw` column of a SQLite
 * row. Each record becomes a typed extension object, with the subclass chosen by its special id,
 * and is filed into one of two lookup tables. Special ids from 1000 to 1999 count as main
 * functions and hold one record per item id. All other ids go into nested per-item, per-special-id
 * lists, so one item can carry several sub records. Instances come only from
 * CreateFromSchemalessTable, and the getters then read those two tables.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
    public class MasterRoomItemExtension : AbstractMasterData
	{	
		/// <summary>
		/// Number of effect name slots a main-function record reads: names from columns 4 to 6 and
		/// draw flags from columns 22 to 24.
		/// </summary>
		const int	EFFECT_NAME_MAX 						= 3;
		/// <summary>
		/// Inclusive range that IsMainFunc checks, so 1000 and 1999 are main functions while 999
		/// and 2000 are not.
		/// </summary>
		const int	ENABLE_ROOM_MAIN_FUNC_VALUE_MIN			= 1000;
		const int	ENABLE_ROOM_MAIN_FUNC_VALUE_MAX			= 1999;
		
		/// <summary>
		/// Main-function records keyed by item id; entries are inserted with Add, so a second main
		/// record for the same item id throws ArgumentException and aborts the load.
		/// </summary>
		Dictionary<int, RoomItemExtension> _dictionaryMain 	= new Dictionary<int, RoomItemExtension>();
		/// <summary>
		/// Sub records keyed by item id and then special id; the list lets one item hold several
		/// rows with the same special id, kept in CSV order.
		/// </summary>
		Dictionary<int, Dictionary<Stage.Room.RoomItemSpecialId, List<RoomItemExtension>>> _dictionarySub = new Dictionary<int, Dictionary<Stage.Room.RoomItemSpecialId, List<RoomItemExtension>>>();

		/// <summary>
		/// Always throws, because this table keeps its rows as a single CSV text instead of
		/// columns.
		/// </summary>
		public MasterRoomItemExtension(MasterRoomDatabase db) : base((AbstractMasterDatabase)db)
		{
			throw new System.Exception ("Schemaless tables cannot be constructed with DB. Use CreateFromSchemalessTable factory method instead");
		}
		/// <summary>
		/// Each list element must be an ArrayList of strings. The id is parsed before Create runs,
		/// so a malformed id throws even for a row that Create would skip.
		/// </summary>
		public MasterRoomItemExtension(System.Collections.ArrayList list) : base(list)
		{
			for (int ii=0; ii < list.Count; ii++) {
				System.Collections.ArrayList record = (System.Collections.ArrayList)list [ii];
				string[] recordArray = (string[])record.ToArray (typeof(string));
				int itemId = int.Parse (recordArray [(int)MasterRoomItemExtension.RoomItemExtension.eBaseParam.Id]);
				
				RoomItemExtension roomItemEx = Create( recordArray );
				// Rows whose special id Create does not handle produce null and are left out of
				// both tables.
				if( roomItemEx == null)continue;
				Room.RoomItemSpecialId specialId = (Room.RoomItemSpecialId)(int)roomItemEx.specialId;
				
				if( IsMainFunc(specialId) )
				{
					_dictionaryMain.Add(itemId, roomItemEx);
				}
				else
				{
					Dictionary<Room.RoomItemSpecialId, List<RoomItemExtension>> dicSubInner = null;
					List<RoomItemExtension> listS = null;
					
					// The inner dictionary and its list are created on first use, so every list
					// that is stored holds at least one record.
					if( _dictionarySub.ContainsKey(itemId) )
					{
						dicSubInner = _dictionarySub[itemId];
						if( !dicSubInner.TryGetValue( specialId, out listS ) )
						{
							listS = new List<RoomItemExtension>();
							dicSubInner.Add( specialId, listS );
						}
					}
					else
					{
						dicSubInner = new Dictionary<Room.RoomItemSpecialId, List<RoomItemExtension>>();
						listS = new List<RoomItemExtension>();
						dicSubInner.Add( specialId, listS );
						_dictionarySub.Add( itemId, dicSubInner );
					}
					// Appending keeps CSV order, so index 0, which GetItemSub and the default
					// index arguments use, is the first matching row.
					listS.Add( roomItemEx );
				}
			}
		}

		/// <summary>
		/// Reads only the first row of room_item_extension; if the query returns no row at all, the
		/// result is null rather than an empty table.
		/// </summary>
		public static MasterRoomItemExtension CreateFromSchemalessTable(MasterRoomDatabase db)
		{
			MasterRoomItemExtension ret = null;

			using (Sqlite3Plugin.Query query = db.Query("SELECT `raw` FROM `room_item_extension`"))
			{
				if (query.Step())
				{
					string raw = query.GetText(0);
					System.Collections.ArrayList dataList = Cute.Utility.ConvertCSV(raw, true);
					ret = new MasterRoomItemExtension(dataList);
				}
			}

			return ret;
		}
		/// <summary>
		/// Nothing is released here; the dictionaries live as long as the instance does.
		/// </summary>
		public override void Unload()
		{
		}
		
		/// <summary>
		/// The result converts implicitly to bool, as IsEffectNameInstance shows; only the integer
		/// value of the enum is compared.
		/// </summary>
		public static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsMainFunc( Stage.Room.RoomItemSpecialId specialId )
		{
			int specialIdNo = (int)specialId;
			return specialIdNo >= ENABLE_ROOM_MAIN_FUNC_VALUE_MIN && specialIdNo <= ENABLE_ROOM_MAIN_FUNC_VALUE_MAX;
		}
		
		/// <summary>
		/// Returns the live dictionary itself, so changes made by a caller alter every later
		/// lookup.
		/// </summary>
		public Dictionary<int, RoomItemExtension > dictionaryMain
		{
			get{return _dictionaryMain;}
		}
		public Dictionary<int,Dictionary<Stage.Room.RoomItemSpecialId, List<RoomItemExtension>>> dictionarySub
		{
			get{return _dictionarySub;}
		}
		
		
		
		/// <summary>
		/// Chooses the record subclass from column 2. Ids that are not listed, such as 0, return
		/// null, and the constructor then drops the row.
		/// </summary>
		RoomItemExtension Create( string[] record )
		{
			Room.RoomItemSpecialId specialId = (Room.RoomItemSpecialId)(int.Parse (record [(int)MasterRoomItemExtension.RoomItemExtension.eBaseParam.SpecialId]));
			switch( specialId )
			{
				case Room.RoomItemSpecialId.CihiroDesk:
				case Room.RoomItemSpecialId.RandamAppearance:
						return new RoomItemExtensionVoiceText( record );
				case Room.RoomItemSpecialId.Transparent:
				case Room.RoomItemSpecialId.SoundBooth:
				case Room.RoomItemSpecialId.TextDraw:
				case Room.RoomItemSpecialId.VoicePlay:
						return new RoomItemExtension( record );
				case  Room.RoomItemSpecialId.Gift:
						return new RoomItemExtensionGiftAddData( record );
				case Room.RoomItemSpecialId.WaitRandomAnimeSe:
						return new MasterRoomItemExtensionWaitRandomAnimeSe( record );
				case Room.RoomItemSpecialId.SubRoomItemCharaVoice:
						return new RoomItemExtensionCharaItemVoice( record );
				case Room.RoomItemSpecialId.SubBuildScale:
						return new MasterRoomItemExtensionBuildScale( record );
				case Room.RoomItemSpecialId.SubLiveItemNameChange:
						return new MasterRoomItemExtensionLiveItemNameChange( record );
				case Room.RoomItemSpecialId.SubBgAnimeSe:
						return new MasterRoomItemExtensionSubBgAnimeSe( record );
				default:
					break;
				
			}
			return null;
		}
		
		/// <summary>
		/// メイン機能の拡張情報(上位１バイト側に意味を持つ機能)を取得する
		///</summary>
		/// <param name="">
		/// roomItemid item masterのrecord id を指定
		///</param>
		public RoomItemExtension GetItemMain( int roomItemid )
		{
			if( !_dictionaryMain.ContainsKey(roomItemid) )return null;
			return _dictionaryMain[ roomItemid ];
		}
		
		/// <summary>
		/// Also yields null when the stored record is a different subclass, because `as` does not
		/// throw.
		/// </summary>
		public Type GetItemMain<Type>( int roomItemid )where Type : RoomItemExtension
		{
			return GetItemMain(roomItemid) as Type;
		}
		/// <summary>
		/// Only the first record in the list is returned; a missing item or special id gives
		/// default(Type), which is null for these classes.
		/// </summary>
		public Type GetItemSub<Type>( int roomItemid, Room.RoomItemSpecialId specialId)where Type : RoomItemExtension
		{
			if( !_dictionarySub.ContainsKey(roomItemid) ) return default(Type);
			if( !_dictionarySub[roomItemid].ContainsKey(specialId) ) return default(Type);
			return _dictionarySub[roomItemid][specialId][0] as Type;
		}

		/// <summary>
		/// A missing record, a sub-function record with no effect names, or a cleared draw flag all
		/// give null. effectIndex must be 0 to 2 when effect names exist, or the array access
		/// throws.
		/// </summary>
		public string	GetEffectName( int roomItemid, int effectIndex )
		{
			RoomItemExtension item = GetItemMain(roomItemid);
			if( item == null )return null;
			EffectName info = item.GetEffectName(effectIndex);
			if( info == null ) return null;
			if( !info.isDraw ) return null;
			return info.name;
		}
		/// <summary>
		/// Defaults the other way from GetEffectName: an item with no main record or no effect
		/// names counts as drawn.
		/// </summary>
		public bool IsEffectDraw( int roomItemid, int effectIndex )
		{
			RoomItemExtension item = GetItemMain(roomItemid);
			if( item == null )return true;
			EffectName info = item.GetEffectName(effectIndex);
			if( info == null ) return true;
			return info.isDraw;
		}

		static bool IsOldCsv( string[] record)
		{
			// Records shorter than 25 fields lack some of the draw flag columns at 22 to 24, and every
			// effect is then treated as drawn.
			return record.Length <= (int)RoomItemExtension.eBaseParam.EffectName3IsDraw;
		}
		
		
		/// <summary>
		/// Throws ArgumentOutOfRangeException when index is past the list end; a record of another
		/// subclass comes back as null.
		/// </summary>
		public MasterRoomItemExtensionBuildScale GetBuildScale( int roomItemid, Room.RoomItemSpecialId specialId, int index = 0 )
		{
			if( !_dictionarySub.ContainsKey(roomItemid) ) return null;
			if( !_dictionarySub[roomItemid].ContainsKey(specialId) ) return null;
			List<RoomItemExtension> list = _dictionarySub[roomItemid][specialId];
			return list[index] as MasterRoomItemExtensionBuildScale;
		}
		
		/// <summary>
		/// Returns the first record whose aiType equals the argument, or null if none does; the
		/// default 0 selects records with ai type 0.
		/// </summary>
		public RoomItemExtensionCharaItemVoice GetCharaItemVoice( int roomItemid, Stage.Room.RoomItemSpecialId specialId, int aiType = 0 )
		{
			if( !_dictionarySub.ContainsKey(roomItemid) ) return null;
			if( !_dictionarySub[roomItemid].ContainsKey(specialId) ) return null;
			List<RoomItemExtension> list = _dictionarySub[roomItemid][specialId];
			RoomItemExtensionCharaItemVoice anim = list.Find( (value) => ((RoomItemExtensionCharaItemVoice)value).aiType == aiType ) as Stage.MasterRoomItemExtension.RoomItemExtensionCharaItemVoice;
			return anim;
		}
		
		/// <summary>
		/// Same lookup as GetBuildScale, but the special id is always SubLiveItemNameChange.
		/// </summary>
		public MasterRoomItemExtensionLiveItemNameChange GetLiveItemNameChange(
			int roomItemid,
			int index = 0
		)
		{
			if (!_dictionarySub.ContainsKey(roomItemid))
			{
				return null;
			}

			if (!_dictionarySub[roomItemid].ContainsKey(Room.RoomItemSpecialId.SubLiveItemNameChange))
			{
				return null;
			}
			List<RoomItemExtension> list = _dictionarySub[roomItemid][Room.RoomItemSpecialId.SubLiveItemNameChange];
			return list[ index ] as MasterRoomItemExtensionLiveItemNameChange;
		}

		// 部屋アイテム拡張で上書きされた名称を取得する。
		public string GetSubLiveItemName(
			int roomItemId
		)
		{
			// Only the first rename record counts, and its name passes through
			// StageUtil.ReplaceNewLine before it is returned.
			MasterRoomItemExtensionLiveItemNameChange masterRoomItemExtensionLiveItemNameChange =
				this.GetLiveItemNameChange(
					roomItemId,
					0
				);
			if (masterRoomItemExtensionLiveItemNameChange != null)
			{
				return
					Stage.StageUtil.ReplaceNewLine(
						masterRoomItemExtensionLiveItemNameChange.name
					);
			}
			// With no rename record, the name comes from the room item master entry that has the
			// same id.
			return
				(string)MasterDataManager.instance.masterRoomItem.GetDataFromId(
					roomItemId
				).name;
		}

		/// <summary>
		/// Same lookup pattern, always under SubBgAnimeSe.
		/// </summary>
		public MasterRoomItemExtensionSubBgAnimeSe GetSubBgAnimeSe(
			int roomItemid,
			int index = 0
		)
		{
			if (!_dictionarySub.ContainsKey(roomItemid))
			{
				return null;
			}

			if (!_dictionarySub[roomItemid].ContainsKey(Room.RoomItemSpecialId.SubBgAnimeSe))
			{
				return null;
			}
			List<RoomItemExtension> list = _dictionarySub[roomItemid][Room.RoomItemSpecialId.SubBgAnimeSe];
			return list[ index ] as MasterRoomItemExtensionSubBgAnimeSe;
		}
		
		/// <summary>
		/// Pairs an effect prefab name with its draw flag; the name is null when its CSV cell was
		/// empty.
		/// </summary>
		public class EffectName
		{
			ObscuredString _name;
			ObscuredBool _isDraw = false;
			
			
			public EffectName(ObscuredString name, ObscuredBool isDraw)
			{
				_name = name;
				_isDraw = isDraw;
			}
			
			public ObscuredString name{ get{return _name;}}
			public ObscuredBool			isDraw{ get{return _isDraw;} }
			
			/// <summary>
			/// Effect names are built only for main-function special ids.
			/// </summary>
			public static bool IsEffectNameInstance( Room.RoomItemSpecialId specialId )
			{
				return IsMainFunc(specialId);
			}
		}
		/// <summary>
		/// Base record for every subclass: it reads columns 0 to 3, and for main functions it also
		/// reads three effect names with their draw flags.
		/// </summary>
		public class RoomItemExtension
		{
			public enum eBaseParam
			{
				Id				= 0,//アイテムの固有id
				Level			= 1,//起動可能レベル
				SpecialId		= 2,//エフェクト等の挙動設定id 0で何もしない
				
				Version			= 3,// 予備　常に１
				
				EffectName1		= 4,// エフェクトprefab名
				EffectName2		= 5,// エフェクトprefab名
				EffectName3		= 6,// エフェクトprefab名
				
				/// <summary>
				/// First column after the three effect names; main-function subclasses start their
				/// own columns here.
				/// </summary>
				ParamTopEffectEnable = 7,
				
				EffectName1IsDraw = 22,
				EffectName2IsDraw,
				EffectName3IsDraw,
			
				/// <summary>
				/// Aliases EffectName1 (column 4), so sub-function subclasses reuse columns 4
				/// onward for their own data.
				/// </summary>
				ParamSubTop = EffectName1,
			}
			ObscuredInt 				_id 			= 0;		// 部屋アイテムの固有ID
			ObscuredInt 				_level 			= 0;		// 解放レベル
			ObscuredInt 				_specialId		= 0;		// 特殊ＩＤ
			ObscuredInt 				_version		= 0;		// バージョン
			
			EffectName[]				_effectNames;				// エフェクトデータ配列
			
			public RoomItemExtension( string[] record )
			{
				_id = int.Parse ( record [(int)eBaseParam.Id] );
				_level = int.Parse ( record [(int)eBaseParam.Level] );
				_specialId = int.Parse ( record [(int)eBaseParam.SpecialId] );
				_version = int.Parse ( record [(int)eBaseParam.Version] );
				
				// Sub-function records skip this block and keep _effectNames null, so
				// GetEffectName returns null for them.
				if( EffectName.IsEffectNameInstance((Room.RoomItemSpecialId)(int)_specialId) )
				{
					_effectNames = new EffectName[ EFFECT_NAME_MAX ];
				
					for( int ii = 0; ii < _effectNames.Length; ++ii )
					{
						string effectName = record[(int)eBaseParam.EffectName1 + ii] == string.Empty ? null : record[(int)eBaseParam.EffectName1 + ii];
						// For ii = 1, the name comes from column 5 and the flag from column 23;
						// only the value 1 means drawn, and any other number hides the effect.
						bool isDraw = IsOldCsv(record) ? true : (int.Parse( record[(int)eBaseParam.EffectName1IsDraw + ii] ) == 1);
						_effectNames[ii] = new EffectName( effectName, isDraw );
					}
				}
			}
			
			
			#region Admin Value
			public ObscuredInt					id{ get{return _id;} }
			public ObscuredInt					level{ get{return _level;} }
			public ObscuredInt					specialId{ get{return _specialId;} }
			public ObscuredInt					version{ get{return _version;} }

			#endregion	Admin Value
			
			
			/// <summary>
			/// Valid indexes are 0 to 2; any other value throws when effect names exist.
			/// </summary>
			public EffectName		GetEffectName( int index )
			{
				if( _effectNames == null ) return null;
				return _effectNames[ index ];
			}
			
		}

		public class MasterRoomItemExtensionBuildScale : RoomItemExtension
		{
			public enum eParam
			{
				/// <summary>
				/// Column 7 holds the scale as an integer.
				/// </summary>
				SCALE_X		= (int)eBaseParam.ParamTopEffectEnable,
				Max,
			}

			ObscuredFloat 		_scaleX;
			public ObscuredFloat 			scaleX{get{return _scaleX;}}
			
			public MasterRoomItemExtensionBuildScale( string[] record ) : base( record )
			{
				// The integer is divided by 100, so 150 becomes 1.5; a decimal cell makes
				// int.Parse throw.
				_scaleX = int.Parse(record[(int)eParam.SCALE_X]) / 100f;
			}
			
		}
		
		/// <summary>
		/// サブ機能のキャラクターアイテムボイス
		/// </summary>
		public class RoomItemExtensionCharaItemVoice : RoomItemExtension
		{
			/// <summary>
			/// Columns 7 to 14 in order: AiType 7, WaitForStartTime 8, DrawTime 9, Probability 10,
			/// comment use type 11, comment index 12, PosX 13, PosY 14.
			/// </summary>
			public enum eParam
			{
				AiType		= (int)eBaseParam.ParamTopEffectEnable,
				WaitForStartTime,
				DrawTime,
				Probability,
				
				CharaCommentUseType,
				CharaCommentIndex,
				
				PosX,
				PosY,
				
				Max,
			}
			
			ObscuredInt				_aiType;
			ObscuredFloat 			_waitForStartTime;
			ObscuredFloat 			_drawTime;
			ObscuredInt				_probability;
			ObscuredInt				_charaCommentUseType = 0;
			ObscuredInt				_charaCommentIndex = 0;
			ObscuredFloat			_posMoveX;
			ObscuredFloat			_posMoveY;
			
			
			
			public RoomItemExtensionCharaItemVoice( string[] record ) : base( record )
			{
				_aiType = int.Parse( record[ (int)eParam.AiType ] );
				// Both times are integers divided by 1000, so 2500 becomes 2.5.
				_waitForStartTime = int.Parse ( record [(int)eParam.WaitForStartTime] ) / 1000f;
				_drawTime = int.Parse( record [(int)eParam.DrawTime] ) / 1000f;
				_probability = int.Parse( record[(int)eParam.Probability] );
				_charaCommentUseType = int.Parse( record[(int)eParam.CharaCommentUseType]);
				_charaCommentIndex = int.Parse( record[(int)eParam.CharaCommentIndex] );
				
				// 必要になったので拡張
				_posMoveX = float.Parse( record[(int)eParam.PosX] );
				_posMoveY = float.Parse( record[(int)eParam.PosY] );
			}
			
			#region Acsessor
			public ObscuredInt 		aiType{ get{return _aiType; } }
			public ObscuredFloat 	waitForStartTime{ get{return _waitForStartTime;} }
			public ObscuredFloat 	drawTime {get{return _drawTime;} }
			public ObscuredInt 		probability{ get {return _probability;} }
			public ObscuredInt		charaCommentUseType{ get{ return _charaCommentUseType;} }
			public ObscuredInt		charaCommentIndex{ get{ return _charaCommentIndex;} }
			public ObscuredFloat	posMoveX{get{return _posMoveX;}}
			public ObscuredFloat    posMoveY{get{return _posMoveY;}}
			#endregion
			
		}
		
		/// <summary>
		/// サブ機能の贈り物収集アイテム拡張情報
		/// </summary>
		public class RoomItemExtensionGiftAddData : RoomItemExtension
		{
			/// <summary>
			/// Columns 7 and 8 are stored as raw strings; an empty cell stays an empty string and
			/// does not become null.
			/// </summary>
			public enum eParam
			{
				IconStartWaitName	= (int)eBaseParam.ParamTopEffectEnable,
				IconEndWaitName,
			}
			
			public enum eVersion
			{
				Vesion1	= 1,
				Vesion2 = 2,
			}
			
			ObscuredString		_iconStartWaitName;
			ObscuredString		_iconEndWaitName;
			
			public RoomItemExtensionGiftAddData( string[] record ) : base ( record )
			{
				_iconStartWaitName = record[(int)eParam.IconStartWaitName];
				_iconEndWaitName = record[(int)eParam.IconEndWaitName];
			}
			
			public ObscuredString iconStartWaitName{ get{ return _iconStartWaitName; } }
			public ObscuredString iconEndWaitName{ get{ return _iconEndWaitName; } }
		}

		public class MasterRoomItemExtensionLiveItemNameChange : RoomItemExtension
		{
			public enum eParam
			{
				/// <summary>
				/// Resolves to column 4, the first effect name column, which this sub-function
				/// record uses for the replacement name.
				/// </summary>
				NAME = (int)eBaseParam.ParamSubTop,
				Max,
			}

			ObscuredString _name;
			public ObscuredString name
			{
				get
				{
					return
						_name;
				}
			}

			public MasterRoomItemExtensionLiveItemNameChange(
				string[] record
			) : base (
				record
			)
			{
				// Stored unchanged; GetSubLiveItemName applies the newline replacement when the
				// name is read.
				_name = record[(int)eParam.NAME];
			}
		}

		public class MasterRoomItemExtensionSubBgAnimeSe : RoomItemExtension
		{
			/// <summary>
			/// Slot indexes into _acbIds, where Max gives the array length of 3.
			/// </summary>
			public enum eAcbId
			{
				Bg1,
				Bg2,
				Bg3,
				Max,
			}
			
			public enum eParam
			{

				/// <summary>
				/// The three ids come from columns 4, 5 and 6.
				/// </summary>
				BgAcbId1 	= (int)RoomItemExtension.eBaseParam.ParamSubTop,
				BgAcbId2,
				BgAcbId3,
				
				Max,
			}
			
			ObscuredInt[] _acbIds;
			
			
			public MasterRoomItemExtensionSubBgAnimeSe( string[] record ) : base( record )
			{
				_acbIds = new ObscuredInt[ (int)eAcbId.Max ];
				_acbIds[(int)eAcbId.Bg1] = int.Parse(record[(int)eParam.BgAcbId1]);
				_acbIds[(int)eAcbId.Bg2] = int.Parse(record[(int)eParam.BgAcbId2]);
				_acbIds[(int)eAcbId.Bg3] = int.Parse(record[(int)eParam.BgAcbId3]);
			}

			/// <summary>
			/// Only Bg1 to Bg3 are valid; passing Max goes past the end of the array and throws.
			/// </summary>
			public ObscuredInt GetBgAcbId( eAcbId id )
			{
				return _acbIds[ (int)id ];
			}
			
		}
		
		
		
		/// <summary>
		/// ボイス機能拡張情報
		/// </summary>
		public class RoomItemExtensionVoiceText : RoomItemExtension
		{
			/// <summary>
			/// Column layout: Time 7, Probability 8, tap animes 9 to 13, random animes 14 to 18,
			/// CardCommentID 19, CardCommentMax 20, CardCommentPlayNum 21.
			/// </summary>
			public enum eParam
			{
				Time			= (int)eBaseParam.ParamTopEffectEnable,
				Probability		= 8,
				
				TapAnime1		= 9,
				TapAnime2		= 10,
				TapAnime3		= 11,
				TapAnime4		= 12,
				TapAnime5		= 13,
				
				RandomAnime1	= 14,
				RandomAnime2	= 15,
				RandomAnime3	= 16,
				RandomAnime4	= 17,
				RandomAnime5	= 18,
				
				CardCommentID	= 19,
				CardCommentMax,
				
				CardCommentPlayNum,
				
				Max,
			}
			
			public enum eVersion
			{
				Vesion1	= 1,
				Vesion2 = 2,
			}
			
			
			ObscuredFloat 			_time;
			ObscuredInt				_probability;
			List<ObscuredString> 	_tapAnime = new List<ObscuredString>();
			List<ObscuredString>	_randomAnime = new List<ObscuredString>();
			
			ObscuredInt				_cardCommentID = 0;		// 再生するカードコメントID星４以上　限定　モード内では　マイルーム=0　それ以外=-1　を利用（星3はマイルーム有効）
			ObscuredInt				_cardCommentMax = 0;	// カードコメント再生数
			
			ObscuredInt				_cardCommentPlayNum = 0; // カードコメントの再生可能回数

			public RoomItemExtensionVoiceText( string[] record ) : base( record )
			{
				// Create builds this class only for CihiroDesk and RandamAppearance; any other id
				// returns early, leaving zero values and empty lists.
				switch( (Room.RoomItemSpecialId)(int)specialId )
				{
					case Room.RoomItemSpecialId.RandamAppearance:
						_probability = int.Parse ( record [(int)eParam.Probability] );
						_cardCommentID = int.Parse( record[(int)eParam.CardCommentID] );
						_cardCommentMax = int.Parse( record[(int)eParam.CardCommentMax] );
						_cardCommentPlayNum = int.Parse( record[(int)eParam.CardCommentPlayNum] );
						break;

					// CihiroDesk ignores columns 8 and 19 to 21 and uses fixed values instead,
					// including a card comment id of -1.
					case Room.RoomItemSpecialId.CihiroDesk:
						_probability = 0;
						_cardCommentID = -1;
						_cardCommentMax = 0;
						_cardCommentPlayNum = 0;
						break;

					default:
						return;
				}

				// Both handled ids read time and animations the same way, for example 3000 becomes
				// 3.0.
				_time = int.Parse ( record [(int)eParam.Time] ) / 1000f;
				

				
				// Empty cells are skipped, so the list holds 0 to 5 names and positions can shift:
				// if TapAnime2 is empty, TapAnime3 ends up at index 1.
				AddTapAnime( record, eParam.TapAnime1 );
				AddTapAnime( record, eParam.TapAnime2 );
				AddTapAnime( record, eParam.TapAnime3 );
				AddTapAnime( record, eParam.TapAnime4 );
				AddTapAnime( record, eParam.TapAnime5 );
				
				AddRandomAnime( record, eParam.RandomAnime1 );
				AddRandomAnime( record, eParam.RandomAnime2 );
				AddRandomAnime( record, eParam.RandomAnime3 );
				AddRandomAnime( record, eParam.RandomAnime4 );
				AddRandomAnime( record, eParam.RandomAnime5 );
				
			}
			
			public ObscuredFloat 			time{ get{return _time;} }
			public ObscuredInt				probability{get{return _probability;}}
			
			public List<ObscuredString>		tapAnime{get{return _tapAnime;}}
			
			public List<ObscuredString>		randomAnime{get{return _randomAnime;}}
			
			public ObscuredInt				cardCommentID{get{return _cardCommentID;}}
			
			public ObscuredInt				cardCommentMax{get{return _cardCommentMax;}}
			
			public ObscuredInt				cardCommentPlayNum{get{return _cardCommentPlayNum;}}
			
			private void AddTapAnime( string[] record, eParam tapAnime)
			{
				if( record[ (int)tapAnime ] != string.Empty ) _tapAnime.Add( record[ (int)tapAnime ] );
			}
			
			private void AddRandomAnime( string[] record, eParam randomAnime)
			{
				if( record[ (int)randomAnime ] != string.Empty ) _randomAnime.Add( record[ (int)randomAnime ] );
			}
			
		}
		
		public class MasterRoomItemExtensionWaitRandomAnimeSe : RoomItemExtension
		{
			/// <summary>
			/// Maximum number of sound name columns read, from column 10 through column 20.
			/// </summary>
			const int SE_MAX = 11;
			
			public enum eParam
			{
				/// <summary>
				/// Time 7, RandomAnimeCount 8 and RandomAnimeNo 9, with sound names starting at
				/// column 10.
				/// </summary>
				Time			= (int)eBaseParam.ParamTopEffectEnable,
				RandomAnimeCount,
				RandomAnimeNo,
				
				RandomSeNameStart,
				
				
			}
			
			ObscuredFloat						_time;
			ObscuredInt							_randomAnimeCount;
			ObscuredInt							_randomAnimeNo;
			List<ObscuredString>				_randomAnimeSeNameList = new List<ObscuredString>();
			
			
			
			
			
			
			public MasterRoomItemExtensionWaitRandomAnimeSe( string[] record ) : base( record )
			{

				
				_time = int.Parse ( record [(int)eParam.Time] ) / 1000f;
				_randomAnimeCount = int.Parse ( record[(int)eParam.RandomAnimeCount] );
				_randomAnimeNo = int.Parse ( record[(int)eParam.RandomAnimeNo] );
				
				
				// Clamping limits how many columns the loop reads: -3 becomes 0 and 15 becomes 11.
				_randomAnimeCount = Mathf.Clamp( _randomAnimeCount, 0, SE_MAX );
				
				for( int ii = 0; ii < _randomAnimeCount; ++ii )
				{
					AddRandomSeName( record, (int)eParam.RandomSeNameStart + ii );
				}
				
			}
			
			public ObscuredFloat 				time{get{return _time;}}
			public ObscuredInt					randomAnimeCount{get{return _randomAnimeCount;}}
			public ObscuredInt					randomAnimeNo{get{return _randomAnimeNo;}}
			
			
			public List<ObscuredString>			randomAnimeSeNameList{get{return _randomAnimeSeNameList;}}
			
			/// <summary>
			/// Empty or null cells are added as null entries rather than skipped, so list index ii
			/// stays tied to column 10 + ii and the list length equals the clamped count.
			/// </summary>
			private void AddRandomSeName(string[] record, int recordIndex )
			{
				if( string.IsNullOrEmpty( record[recordIndex] ) )
				{
					randomAnimeSeNameList.Add( null );
				}
				else
				{
					randomAnimeSeNameList.Add(record[recordIndex]);
				}
			}
			
			
			
		}
		
	}
}
