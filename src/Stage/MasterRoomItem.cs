/*
 * Loads room item master data from CSV text stored in a database table and keeps it as a
 * dictionary of RoomItem objects keyed by item ID, with every parsed value held in an
 * ObscuredTypes field. CreateFromSchemalessTable reads the raw text, splits it into records and
 * passes them to the ArrayList constructor. That constructor first maps each ID to its row index,
 * then parses each row. When a row's change columns are all filled, it also parses the target row
 * as a separate item and attaches it. Afterwards it removes those target IDs from the dictionary,
 * so they can be reached only through the item that points at them. Callers then look items up by
 * ID, by ID and time (the attached item replaces the original during its term), or by rewardID,
 * and can search shop start times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Master table for room items, built only from a list of CSV records; the database constructor
	/// below always throws.
	/// </summary>
	public class MasterRoomItem : AbstractMasterData
	{
		//--------------------------------------------------------------

		// RoomBgParamデータ
		public class RoomBgParam
		{
			public ObscuredInt Id;
			enum eFlagType
			{
				Anime,	// アニメパラメータ
				Max,
			}
			/// <summary>
			/// One bit, cleared on creation; Set only ever turns it on, so a later Set with any
			/// other anime value does not clear it.
			/// </summary>
			BitArray _flag = new BitArray( 1 );

			public ObscuredBool IsAnime()
			{
				return _flag.Get( (int)eFlagType.Anime );
			}

			/// <summary>
			/// Only a bgAnimeId of exactly 1 marks the background as animated; 0 or any other value
			/// leaves the bit as it was.
			/// </summary>
			public void Set( int bgId, int bgAnimeId )
			{
				Id		= bgId;
				if( bgAnimeId == 1 )
				{
					_flag.Set( (int)eFlagType.Anime, true );
				}
			}
		};

		//--------------------------------------------------------------

		// アイテムデータ
		public class RoomItem
		{
			/// <summary>
			/// Each value is the column position of that field in a CSV row, so reordering or
			/// renumbering these breaks every parse in the constructor.
			/// </summary>
			public enum eParam
			{
				Id				= 0,	// アイテムＩＤ
				Type			= 1,	// タイプ
				Category		= 2,	// カテゴリ
				Name			= 3,	// 名前
				GridHeight		= 4,	// グリッド高さ
				GridWidth		= 5,	// グリッド幅
				GridId			= 6,	// グリッドＩＤ
				IsShop			= 7,	// ショップ商品かどうか1shopフラグ
				ShopStartTime	= 8,	// ショップ商品販売開始日
				ShopExitTime	= 9,	// ショップ商品販売終了日
				CostRewardType	= 10,	// 消費リソースタイプ
				CostItemID		= 11,	// 消費アイテムＩＤ
				CostItemNum		= 12,	// 消費アイテム数
				ShopOpenType	= 13,	// オープン条件
				ShopOpenId		= 14,	// オープン条件ＩＤ
				ShopOpenValue	= 15,	// オープン条件、値
				MaxLevel		= 16,	// 最大レベル
				IsRemove		= 17,	// 廃版指定
				OldRandomAnime	= 18,	// 旧ﾗﾝﾀﾞﾑｱﾆﾒ
				IsReverse		= 19,	// 反転可能かどうか
				MaxProssessionNum = 20,	// アイテム最大設置個数
				EffectId1		= 21,	// エフェクトＩＤ
				EffectId2		= 22,	// エフェクトＩＤ
				EffectId3		= 23,	// エフェクトＩＤ
				BgId1			= 24,	// 部屋背景ＩＤ
				IsBgAnime1		= 25,	// 部屋背景アニメフラグ
				BgId2			= 26,	// 部屋背景ＩＤ
				IsBgAnime2		= 27,	// 部屋背景アニメフラグ
				BgId3			= 28,	// 部屋背景ＩＤ
				IsBgAnime3		= 29,	// 部屋背景アニメフラグ
				IsHideBuild		= 30,	// 建築フラグ
				IsNew			= 31,	// NEWアイコン
				RewardType		= 32,	// タイプ(reward)
				RewardId		= 33,	// 報酬ＩＤ
				RewardValue		= 34,	// 報酬価値
				PersonalityAnime_0 = 35,	// 性格:やんちゃ
				PersonalityAnime_1 = 36,	// 性格:のんびりや
				PersonalityAnime_2 = 37,	// 性格:陽気
				PersonalityAnime_3 = 38,	// 性格:寂しがり屋
				PersonalityAnime_4 = 39,	// 性格:個性的
				PersonalityAnime_5 = 40,	// 性格:生真面目
				Sort			= 41,	// 整列用番号
				SellPrice		= 42,	// 売却値段
				imageGroup		= 43,	// グループ
				changeId		= 44, // 変更予定のアイテムID
				changeTermStart	= 45, // 変更対象となる期間
				changeTermEnd	= 46, // 変更対象となる期間
				cardCommentID = 47, // カード背景ID
				cardCommentMax = 48, // カード背景表示可能な最大数
				cardCommentPlayNum = 49, // カード背景が再生可能な最大数
				RandomAnimeMax = 50, //ランダムアニメが再生可能な最大数
			};

			// メンバー
			private ObscuredInt			_id;					// id
			private RoomDefine.eItemType		_type;		// タイプ
			private RoomDefine.eItemCategory	_category;	// カテゴリ
			private ObscuredString		_name;					// アイテム名
			private ObscuredByte		_gridHeight;			// グリッドの高さ
			private ObscuredByte		_gridWidth;			// グリッドの幅
			private ObscuredInt			_gridID;					// グリッドID
			private ObscuredLong		_shopStartTime;				// ショップ商品販売開始日
			private ObscuredLong		_shopExitTime;				// ショップ商品販売終了日
			private GameDefine.eRewardType		_costRewardType;	//	消費リソースタイプ
			private ObscuredInt			_costItemID;				//	消費アイテムＩＤ
			private ObscuredInt			_costItemNum;				//	消費アイテム必要数
			private GameDefine.eRewardType		_shopOpenType;			//	オープン条件
			private ObscuredInt			_shopOpenID;				//	オープン条件ＩＤ
			private ObscuredInt			_shopOpenValue;				//	オープン条件、値
			private ObscuredInt			_maxLevel;					//	最大レベル
			private ObscuredInt			_maxRandomAnime;			//	最大ランダムアニメを再生できる回数
			private ObscuredInt			_maxPossessionNum;			//	アイテム最大設置個数
			private ObscuredInt			_effectID1;					//	エフェクトＩＤ
			private ObscuredInt			_effectID2;					//	エフェクトＩＤ
			private ObscuredInt			_effectID3;					//	エフェクトＩＤ
			private RoomBgParam			_bgParam1 = new RoomBgParam();	//	部屋背景パラメータ１
			private RoomBgParam			_bgParam2 = new RoomBgParam();	//	部屋背景パラメータ２
			private RoomBgParam			_bgParam3 = new RoomBgParam();	//	部屋背景パラメータ３
			private GameDefine.eRewardType		_rewardType;				//	タイプ
			private ObscuredInt			_rewardID;					//	報酬ID
			private ObscuredInt			_rewardValue;				//	報酬価値
			private ObscuredInt			_sortNum;					//	整列用数値
			private ObscuredInt			_sellPrice;					//	売却額
			private ObscuredInt			_imageGroup;				//	グループ
			private ObscuredInt			_changeId = -1;				//	変更予定のアイテムID
			private ObscuredString		_changeTermStart;			//	対象となる期間
			private ObscuredString		_changeTermEnd;				//	対象となる期間
			private MasterRoomItem.RoomItem _changeRoomItem;	//	変更予定のアイテム

			// 性格別のアニメーションがあるフラグ
			private ObscuredBool[]		_personalitytAnimeFlag = new ObscuredBool[ 6 ];

			// カードコメント
			private ObscuredInt	_cardCommentID = 0;				//	背景ID
			private ObscuredInt _cardCommentMax = 0;			//  表示できる個数
			private ObscuredInt _cardCommentPlayNum = 0;		//	再生できる回数
			
			// フラグ
			enum eFlagType
			{
				Shop,				// ショップ商品かどうか
				Remove,				// 廃版指定
				New,				// 新規
				Reverse,			// 反転可能かどうか
				Level,				// レベルがあるかどうか
				ShopStartTime, 		// ショップ設置日があるかどうか
				ShopExitTime, 		// ショップ設置日終了があるかどうか
				HideBuild,			// 建築フラグ
				Max,
			}
			/// <summary>
			/// One bit per eFlagType entry below Max, eight in all; each is read by the matching Is
			/// method.
			/// </summary>
			BitArray _flag = new BitArray( (int)eFlagType.Max );

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public RoomItem( string[] record, MasterRoomItem.RoomItem changeRoomItem )
			{
				// Every flag starts cleared, and the parsing below only sets bits, so a flag that
				// is not set here reads as false.
				_flag.SetAll( false );
								
				// int.Parse and byte.Parse throw on empty or non-numeric text, so one malformed
				// required column stops the whole table from loading.
				_id			= int.Parse( record[ (int)eParam.Id ] );						// id
				_type 		= (RoomDefine.eItemType)( int.Parse( record[ (int)eParam.Type ] ) );					// タイプ
				_category	= (RoomDefine.eItemCategory)( int.Parse( record[ (int)eParam.Category ] ) );				// カテゴリ
				_name		= record[ (int)eParam.Name ];					// アイテム名
				_gridHeight	= byte.Parse( record[ (int)eParam.GridHeight ] );			// グリッドの高さ
				_gridWidth	= byte.Parse( record[ (int)eParam.GridWidth ] );			// グリッドの幅
				_gridID		= int.Parse( record[ (int)eParam.GridId ] );				// グリッドID
				
				// ショップ商品の発売日
				if( record[ (int)eParam.ShopStartTime ] != "0" && record[ (int)eParam.ShopStartTime ] != string.Empty && record[ (int)eParam.ShopStartTime ] != "\"\"")
				{
					// The time is parsed only when the column is not "0", not empty and not a pair
					// of double quotes. In those three cases _shopStartTime stays 0 and the flag
					// stays off, so IsShop skips the start check entirely.
					_shopStartTime = TimeUtil.ToUnixTime(record[ (int)eParam.ShopStartTime ]);
					_flag.Set( (int)eFlagType.ShopStartTime, true );
				}
				
				// ショップ商品の販売終了日
				if( record[ (int)eParam.ShopExitTime ] != "0" && record[ (int)eParam.ShopExitTime ] != string.Empty && record[ (int)eParam.ShopExitTime ] != "\"\"")
				{
					// Uses the same three empty forms as the start time; without a valid end time,
					// IsShop never ends the sale.
					_shopExitTime = TimeUtil.ToUnixTime( record[ (int)eParam.ShopExitTime ] );
					_flag.Set( (int)eFlagType.ShopExitTime, true );
				}
				
				_costRewardType	= (GameDefine.eRewardType)( int.Parse( record[ (int)eParam.CostRewardType ] ) );	//	消費リソースタイプ
				_costItemID		= int.Parse( record[ (int)eParam.CostItemID ] );		//	消費アイテムＩＤ
				_costItemNum	= int.Parse( record[ (int)eParam.CostItemNum ] );		//	消費アイテム必要数
				_sellPrice		= int.Parse( record[ (int)eParam.SellPrice ] );			//	売却値段
				_shopOpenType	= (GameDefine.eRewardType)( int.Parse( record[ (int)eParam.ShopOpenType ] ) );		//	オープン条件
				_shopOpenID		= int.Parse( record[ (int)eParam.ShopOpenId ] );		//	オープン条件ＩＤ
				_shopOpenValue	= int.Parse( record[ (int)eParam.ShopOpenValue ] );		//	オープン条件、値
				_maxLevel		= int.Parse( record[ (int)eParam.MaxLevel ] );			//	最大レベル
				// Read from column 50, not from column 18; IsRandomAnime treats any non-zero value
				// here as having random animation.
				_maxRandomAnime	= int.Parse( record[ (int)eParam.RandomAnimeMax ] );		//	最大ランダムアニメ
				_maxPossessionNum = int.Parse( record[ (int)eParam.MaxProssessionNum ] );		//	アイテム最大設置個数
				_effectID1		= int.Parse( record[ (int)eParam.EffectId1 ] );			//	エフェクトＩＤ
				_effectID2		= int.Parse( record[ (int)eParam.EffectId2 ] );			//	エフェクトＩＤ
				_effectID3		= int.Parse( record[ (int)eParam.EffectId3 ] );			//	エフェクトＩＤ
				// The three background slots are filled the same way; only an anime column value
				// of 1 sets each slot's anime bit.
				_bgParam1.Set( int.Parse( record[ (int)eParam.BgId1 ] ),		int.Parse( record[ (int)eParam.IsBgAnime1 ] ) );	//	部屋背景パラメータ１
				_bgParam2.Set( int.Parse( record[ (int)eParam.BgId2 ] ),		int.Parse( record[ (int)eParam.IsBgAnime2 ] ) );	//	部屋背景パラメータ２
				_bgParam3.Set( int.Parse( record[ (int)eParam.BgId3 ] ),		int.Parse( record[ (int)eParam.IsBgAnime3 ] ) );	//	部屋背景パラメータ３
				_rewardType		= (GameDefine.eRewardType)( int.Parse( record[ (int)eParam.RewardType ] ) );		//	タイプ
				_rewardID		= int.Parse( record[ (int)eParam.RewardId ] );			//	報酬ID
				_rewardValue	= int.Parse( record[ (int)eParam.RewardValue ] );		//	報酬価値
				// The Sort column is read only when the record has at least 42 columns (index 41);
				// otherwise the sort number is 0.
				_sortNum		= (record.Length - 1 >= (int)eParam.Sort) ? int.Parse( record[ (int)eParam.Sort ] ) : 0;			//	整列用数値
				_imageGroup		= int.Parse( record[ (int)eParam.imageGroup ] );		//	グループ

				// The change columns are read only when a change target was passed in. Otherwise
				// _changeId keeps -1, the term strings stay null and changeRoomItem returns null.
				if( changeRoomItem != null )
				{
					_changeId = int.Parse( record[(int)eParam.changeId] );
					_changeTermStart = record[(int)eParam.changeTermStart];
					_changeTermEnd = record[(int)eParam.changeTermEnd];
					_changeRoomItem = changeRoomItem;
				}

				// カードコメント
				_cardCommentID			= int.Parse( record[(int)eParam.cardCommentID]);		//	背景ID
				_cardCommentMax			= int.Parse( record[(int)eParam.cardCommentMax]);		//	表示できる個数
				_cardCommentPlayNum		= int.Parse( record[(int)eParam.cardCommentPlayNum]);	//	再生できる回数
				
				// Personality flags come from six consecutive columns starting at 35, so index 0
				// reads column 35 and index 5 reads column 40. Only the text "1" counts as true.
				for( int index = 0; index < 6; ++index )
				{
					_personalitytAnimeFlag[ index ] = int.Parse( record[ (int)eParam.PersonalityAnime_0 + index ] ) == 1;	//	6種類の性格別のアニメフラグ
				}
				
				// 建築可
				if( int.Parse( record[ (int)eParam.IsHideBuild ] ) == 1 )
				{
					_flag.Set( (int)eFlagType.HideBuild, true );
				}

				// ショップ商品
				if( int.Parse( record[ (int)eParam.IsShop ] ) == 1 )
				{
					_flag.Set( (int)eFlagType.Shop, true );
				}
				
				// 廃版指定
				if( int.Parse( record[ (int)eParam.IsRemove ] ) == 1 )
				{
					_flag.Set( (int)eFlagType.Remove, true );
				}

				// 新規
				if( int.Parse( record[ (int)eParam.IsNew ] ) == 1 )
				{
					_flag.Set( (int)eFlagType.New, true );
				}
				
				// 反転可能かどうか
				if( int.Parse( record[ (int)eParam.IsReverse ] ) == 1 )
				{
					_flag.Set( (int)eFlagType.Reverse, true );
				}
				
				// 最大レベルによってレベルがあるかどうかを設定.
				if( _maxLevel != 1 )
				{
					// Any maximum level other than exactly 1, including 0 or a negative value,
					// marks the item as having levels.
					_flag.Set( (int)eFlagType.Level, true );
				}
			}



		// アクセッサ.

		public ObscuredInt	id				{ get { return _id; } }					// id
		public RoomDefine.eItemType	type			{ get { return _type; } }		// タイプ
		public RoomDefine.eItemCategory	category		{ get { return _category; } }	// カテゴリ
		public ObscuredString	name			{ get { return _name; } }				// アイテム名
		public ObscuredByte	gridHeight		{ get { return _gridHeight; } }			// グリッドの高さ
		public ObscuredByte	gridWidth		{ get { return _gridWidth; } }			// グリッドの幅
		public ObscuredInt	gridID			{ get { return _gridID; } }				// グリッドID
		public ObscuredLong	shopStartTime	{ get { return _shopStartTime; } }		// ショップ商品販売開始日
		public ObscuredLong	shopExitTime	{ get { return _shopExitTime; } }		// ショップ商品販売終了日

		public GameDefine.eRewardType	costRewardType	{ get { return _costRewardType; } }	//	消費リソースタイプ
		public ObscuredInt		costItemID		{ get { return _costItemID; } }			//	消費アイテムＩＤ
		public ObscuredInt		costItemNum		{ get { return _costItemNum; } }		//	消費アイテム必要数
		public GameDefine.eRewardType	shopOpenType	{ get { return _shopOpenType; } }		//	オープン条件
		public ObscuredInt		shopOpenID		{ get { return _shopOpenID; } }			//	オープン条件ＩＤ
		public ObscuredInt		shopOpenValue	{ get { return _shopOpenValue; } }		//	オープン条件、値
		public ObscuredInt		maxLevel		{ get { return _maxLevel; } }			//	最大レベル
		public ObscuredInt		maxRandomAnime	{ get { return _maxRandomAnime; } }			//	最大ランダムアニメ
		public ObscuredInt		maxPossessionNum	{ get { return _maxPossessionNum; } }	//	アイテム最大設置個数
		public ObscuredInt		effectID1		{ get { return _effectID1; } }			//	エフェクトＩＤ
		public ObscuredInt		effectID2		{ get { return _effectID2; } }			//	エフェクトＩＤ
		public ObscuredInt		effectID3		{ get { return _effectID3; } }			//	エフェクトＩＤ
		/// <summary>
		/// Returns false for an AI type below 0 or at or above eAiType.Max, and otherwise returns
		/// the personality flag stored at that index.
		/// </summary>
		public ObscuredBool		IsEnableAnime( RoomDefine.eAiType aiType )	{ return ( (int)aiType < 0 || (int)RoomDefine.eAiType.Max <= (int)aiType ) ? false : (bool)_personalitytAnimeFlag[ (int)aiType ]; }	//	性格別アニメ有効
		public RoomBgParam		bgParam1		{ get { return _bgParam1; } }			//	部屋背景パラメータ１
		public RoomBgParam		bgParam2		{ get { return _bgParam2; } }			//	部屋背景パラメータ２
		public RoomBgParam		bgParam3		{ get { return _bgParam3; } }			//	部屋背景パラメータ３
		public GameDefine.eRewardType	rewardType		{ get { return _rewardType; } }		//	タイプ
		public ObscuredInt		rewardID		{ get { return _rewardID; } }			//	報酬ID
		public ObscuredInt		rewardValue		{ get { return _rewardValue; } }		//	報酬価値
		public ObscuredInt		sortNum			{ get { return _sortNum; } }			//	整列用数値
		public ObscuredInt		sellPrice		{ get { return _sellPrice; } }			//	売却額
		public ObscuredInt		imageGroup		{ get { return _imageGroup; } }			//	グループ
		public ObscuredInt		changeId { get { return _changeId; } }
		public ObscuredString		changeTermStart { get { return _changeTermStart; } }
		public ObscuredString		changeTermEnd { get { return _changeTermEnd; } }
		public ObscuredInt			cardCommentID { get { return _cardCommentID; } }
		public ObscuredInt			cardCommentMax { get { return _cardCommentMax; } }
		public ObscuredInt			cardCommentPlayNum { get { return _cardCommentPlayNum; } }
		public MasterRoomItem.RoomItem changeRoomItem { get { return _changeRoomItem; } }

		// ショップ商品かどうか.
		public ObscuredBool	IsShop( long timeStamp = 0 )
		{
			// An item without the shop column set is never for sale. A timeStamp of 0 means the
			// server time is used. Both bounds are inclusive, so with a start of 1000 and an end
			// of 2000, the stamps 1000 and 2000 return true, while 999 and 2001 return false.
			if( !_flag.Get( (int)eFlagType.Shop ) )
			{
				return false;
			}
			if( timeStamp == 0 )
			{
				timeStamp = TimeUtil.GetServerTimeStamp();
			}
			if( IsShopStartTime() )
			{
				if( timeStamp < _shopStartTime )
				{
					return false;
				}
			}
			if( IsShopEndTime() )
			{
				if( _shopExitTime < timeStamp )
				{
					return false;
				}
			}
			return true;
		}
		
		// ショップ商品の販売開始日があるかどうか.
		public ObscuredBool	IsShopStartTime()
		{
			return _flag.Get( (int)eFlagType.ShopStartTime );
		}

		// ショップ商品の販売終了日があるかどうか.
		public ObscuredBool	IsShopEndTime()
		{
			return _flag.Get( (int)eFlagType.ShopExitTime );
		}

		// 廃版指定かどうか.
		public ObscuredBool	IsRemove()
		{
			return _flag.Get( (int)eFlagType.Remove );
		}

		// ランダムアニメがあるかどうか.
		public ObscuredBool IsRandomAnime()
		{
			// Any non-zero count, including a negative one, counts as having random animation.
			return _maxRandomAnime == 0 ? false : true;
		}

		// 新規かどうか.
		public ObscuredBool IsNew()
		{
			return _flag.Get( (int)eFlagType.New );
		}

		// レベルがあるかどうか.
		public ObscuredBool	IsLevel()
		{
			return _flag.Get( (int)eFlagType.Level );
		}

		// 反転可能かどうか.
		public ObscuredBool IsReverse()
		{
			return _flag.Get( (int)eFlagType.Reverse );
		}

		/// <summary>
		/// Reads the flag set from column 30, which is set only when that column is exactly 1.
		/// </summary>
		public ObscuredBool IsHideBuild()
		{
			return _flag.Get( (int)eFlagType.HideBuild );
		}
	};

	//--------------------------------------------------------------


	//--------------------------------------------------------------
	//
	//	メンバー
	//
		private Dictionary<int, MasterRoomItem.RoomItem> _dictionary		= new Dictionary<int, RoomItem>();	//	辞書


	//--------------------------------------------------------------
	//
	//	生成
	//

		//	生成.
		public MasterRoomItem( MasterRoomDatabase db ) : base( db )
		{
			// Always throws, so this table must be built through CreateFromSchemalessTable or the
			// ArrayList constructor.
			throw new System.Exception("Schemaless tables cannot be constructed with DB. Use CreateFromSchemalessTable factory method instead");
		}

		// コンストラクタ
		public MasterRoomItem( ArrayList list ) : base( list )
		{
			// Maps each item ID to its row index so that a change target can be found even when
			// its row comes later in the list. A duplicate ID makes Add throw, and the load fails.
			Dictionary<int, int> orderDic = new Dictionary<int, int>();
			// Collects the IDs of rows used as change targets; these are removed from the
			// dictionary after every row has been added.
			List<int> excludeId = new List<int>();
			for( int i = 0; i < list.Count;++i )
			{
				
				ArrayList value = (ArrayList)list[ i ];
				string[] record = (string[])value.ToArray( typeof( string ) );

				int id = int.Parse( record[ (int)RoomItem.eParam.Id ]);

				orderDic.Add(id, i);

			}
			
			for( int i = 0; i < list.Count;++i )
			{
				ArrayList value = (ArrayList)list[ i ];
				string[] record = (string[])value.ToArray( typeof( string ) );
				
				int id = int.Parse( record[ (int)RoomItem.eParam.Id ]);
				
				RoomItem changeItem = null;

				// A change item is attached only when the changeId, changeTermStart and
				// changeTermEnd columns are all non-empty.
				if (IsCheckChangeItem(record))
				{
					int changeId = int.Parse(record[(int)RoomItem.eParam.changeId]);

					// Throws KeyNotFoundException if no row has the given changeId. The target is
					// parsed with a null change argument, so an attached item never carries a
					// change of its own. It is also a separate instance from the one added under
					// its own ID.
					ArrayList changeValue = (ArrayList)list[ orderDic[changeId] ];
					string[] changeRecord = (string[])changeValue.ToArray( typeof( string ) );
					changeItem = new RoomItem( changeRecord, null );
					excludeId.Add(changeId);
				}
				
				// Every row is added here, including rows that are change targets; those are taken
				// out by the loop below.
				_dictionary.Add( id, new RoomItem( record, changeItem ) );
			}

			// Removal waits until every row has been built so that the order of rows does not
			// matter. Removing an ID that is already gone just returns false, so a target named by
			// several rows is harmless.
			for (int i = 0; i < excludeId.Count; ++i)
			{
				_dictionary.Remove(excludeId[i]);
			}
		}
		
		//--------------------------------------------------------------
		
		// 生のCSVから作成.
		public static MasterRoomItem CreateFromSchemalessTable( MasterRoomDatabase db )
        {
            MasterRoomItem masterRoomItem = null;

			// Only the first result row is read. If the table has no rows, the method returns null
			// instead of an empty master.
			using (Sqlite3Plugin.Query query =  db.Query("SELECT `raw` FROM `room_item`"))
			{
				if (query.Step())
				{
					string raw = query.GetText(0);
                    
					// 生CSVを行毎に分けて保持.
					ArrayList records = Cute.Utility.ConvertCSV(raw,true);
                
					masterRoomItem = new MasterRoomItem(records);
				}
			}

            return masterRoomItem;
        }
		
		//--------------------------------------------------------------
		// 破棄.
		public override void Unload(){}

		// IDからデータを取得.
		public RoomItem GetDataFromId(int ItemID)
		{
			// Returns null for an unknown ID, which includes IDs removed because they are change
			// targets.
			if (_dictionary.ContainsKey(ItemID))
			{
				return _dictionary[ItemID];
			}

			return null;
		}

		// 変更対象期間かどうかを考慮して、データを取得する。
		public RoomItem GetDataConsiderationChangeItem(int ItemID, long checkTime)
		{
			// The original item is returned when the ID is unknown, when it has no change item, or
			// when TimeUtil.IsTermTime reports that checkTime is outside the change term.
			// Otherwise the attached change item is returned.
			RoomItem originItem = GetDataFromId(ItemID);

			if (originItem == null || originItem.changeRoomItem == null)
			{
				return originItem;
			}

			if (!TimeUtil.IsTermTime((string)originItem.changeTermStart, (string)originItem.changeTermEnd, checkTime))
			{
				return originItem;
			}

			return originItem.changeRoomItem;
		}

		// データを取得.
		public Dictionary<int, RoomItem> GetAllData()
		{
			// Returns the internal dictionary itself, so any change a caller makes to it also
			// changes later lookups.
			return _dictionary;
		}

		/// <summary>
		/// Scans every item in a linear search and returns the first one whose rewardID equals the
		/// given ID, in dictionary enumeration order, or null if none matches.
		/// </summary>
		public RoomItem GetDataFromLiveDataId( int liveDataId )
		{
			foreach( RoomItem data in _dictionary.Values )
			{
				if( (int)data.rewardID == liveDataId )
				{
					return data;
				}
			}
			return null;
		}

		// オブジェクトの中から直近の追加時刻を探す
		// -1なら見つからなかった
		public ObscuredLong FindShopNewTime(string checkTimeStr, long serverTime)
		{
			// An empty string means no earlier check time, so every started item counts. Any other
			// text must be a number, or long.Parse throws.
			long checkTime = 0;
			if (checkTimeStr != string.Empty)
			{
				checkTime = long.Parse(checkTimeStr);
			}

			// Stays -1 when no item qualifies, which tells the caller that nothing new was found.
			long serchedTimestamp = -1;

			Dictionary<int, MasterRoomItem.RoomItem> data = GetAllData();
			foreach(MasterRoomItem.RoomItem item in data.Values)
			{
				if (!item.IsShopStartTime())
				{
					continue;
				}
				// Items that have not started by serverTime are skipped, and so are items that
				// started at or before checkTime. For example, with checkTime 100, serverTime 500
				// and start times 50, 300, 400 and 600, the result is 400.
				if (item.shopStartTime > serverTime)
				{
					continue;
				}

				if ( item.shopStartTime > checkTime)
				{
					if (serchedTimestamp < item.shopStartTime) 	// 最大値を探す
					{
						serchedTimestamp = item.shopStartTime;
					}
				}
			}


			return serchedTimestamp;
		}
		
		/// <summary>
		/// Returns true only when all three change columns are non-empty. The constructor relies on
		/// this before it parses changeId and looks up the target row.
		/// </summary>
		private bool IsCheckChangeItem(string[] record)
		{
			if (record[(int)RoomItem.eParam.changeId] == string.Empty
			|| record[(int)RoomItem.eParam.changeTermStart] == string.Empty
			|| record[(int)RoomItem.eParam.changeTermEnd] == string.Empty)
			{
				return false;
			}

			return true;
		}
	};
}
