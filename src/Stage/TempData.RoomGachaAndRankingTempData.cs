/*
 * Holds temporary state that outlives a single screen, as nested classes of the TempData
 * singleton: room visit data, gacha selection and result data, the album's last viewed card, and
 * several ranking snapshots. The room part stores the visited producer's profile and like
 * counters. It also parses per-direction status-up values from a JSON effect object, and reports
 * per-feature processing states that depend on whether the room scene is loaded. The gacha
 * selection part keeps de-duplicated ID lists and per-gacha free-draw records. The result part
 * files each reward into a combined list and a typed list and derives the highest rarity for the
 * presentation. Most values use the anti-cheat library's Obscured types, which keep them obscured
 * in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public partial class TempData : SingletonMonoBehaviour<TempData>
	{
		/// <summary>
		/// ルームシーン用の一時保存データ
		/// </summary>
		public partial class RoomTempData
		{
			//ルームシーンでのみ使用可能（しかもルームシーンを離れるときにクリアされる）
			public enum eRoomUseNewProcState
			{
				/// <summary>
				/// These values come back from the scene-dependent state properties below. Those
				/// getters yield Invalid whenever the loaded scene is not the room scene, and
				/// Disable can only come back through roomUseMultiAnimeProcState after a caller
				/// sets it.
				/// </summary>
				Disable = 0,
				Enable,
				Invalid, //ルームシーン以外
				Max,
			}
			
			//各タイミングだけで必要な一時データ
			private struct ParameterString
			{
				/// <summary>
				/// Bundles the three JSON key names that SetLiveParameter looks up for one
				/// direction; the constructor creates one per direction key 1 to 3.
				/// </summary>
				public ParameterString( string vocal, string dance, string visual )
				{
					_vo = vocal;
					_da = dance;
					_vi = visual;
				}

				private string _vo;
				public string vo { get { return _vo; } set { _vo = value; } }
				private string _da;
				public string da { get { return _da; } set { _da = value; } }
				private string _vi;
				public string vi { get { return _vi; } set { _vi = value; } }
			}

			//ステータスUPライブデータ格納配列の型
			public struct LiveParameter
			{
				/// <summary>
				/// Absolute status-up amounts, which SetLiveParameter fills when an effect's type
				/// is 1.
				/// </summary>
				private ObscuredInt _vocal;
				private ObscuredInt _dance;
				private ObscuredInt _visual;

				/// <summary>
				/// Percentage amounts, filled instead of the absolute ones for any other effect
				/// type, as the raw JSON integer divided by 10.
				/// </summary>
				private float _percentVocal;
				private float _percentDance;
				private float _percentVisual;

				/// <summary>各ステータスの値の保存と取得</summary>
				public ObscuredInt vocal { get { return _vocal; } set { _vocal = value; } }
				public ObscuredInt dance { get { return _dance; } set { _dance = value; } }
				public ObscuredInt visual { get { return _visual; } set { _visual = value; } }

				/// <summary>パーセンテージ値の保存と取得</summary>
				public float percentVocal { get { return _percentVocal; } set { _percentVocal = value; } }
				public float percentDance { get { return _percentDance; } set { _percentDance = value; } }
				public float percentVisual { get { return _percentVisual; } set { _percentVisual = value; } }

				/// <summary>
				/// Sums only the three absolute amounts and ignores the percentages, casting each
				/// ObscuredInt to int first; for example vocal 10, dance 20 and visual 0 give 30.
				/// </summary>
				public int GetTotalUpParameter()
				{
					var total = (int)_vocal + (int)_dance + (int)_visual;
					return total;
				}
			}

			//コンストラクタ 値の宣言とルームシーン用のtempDataの初期化、ステータスのデータ初期化
			public RoomTempData()
			{
				// Maps direction keys 1, 2 and 3 to their key trios. SetLiveParameter indexes it
				// with exactly these keys, so removing an entry would make that indexer throw
				// KeyNotFoundException.
				_effectArray = new Dictionary<int, ParameterString>
				{
					{ 1, new ParameterString( "cute_vo", "cute_da", "cute_vi" ) },
					{ 2, new ParameterString( "cool_vo", "cool_da", "cool_vi" ) },
					{ 3, new ParameterString( "passion_vo","passion_da","passion_vi" ) },
				};

				// Starts enabled, so roomUseMultiAnimeProcState reports Enable in the room scene
				// until a caller sets another value.
				_roomUseMultiAnimeProcState = eRoomUseNewProcState.Enable;

				_isSetLiveParameter		= false;
				_isRandomVisit			= false;

				// The array must be allocated before ResetData runs, because ResetData writes into
				// each of its five elements.
				_liveParameterArray = new LiveParameter[5];
				for ( int i = 0; i < 5; i++ )
				{
					_liveParameterArray[i] = new LiveParameter();
				}

				//一時データの直近でできる初期化
				ResetData();
			}

			//------------------------
			//投稿者データ格納
			//------------------------
			//このあたりは決まった型でかつ上書きされるので一つの関数にまとめた方がより使いやすくて良いと思う
			public void SetOtherData( int viewerId, string name, int leaderCardId, int producerRank, int step, int cardLevel, int emblemId, int emblemRank )
			{
				// Replaces all eight stored profile values in one call, so a later call for
				// another visitor leaves nothing of the previous one behind.
				_otherViewerID      = viewerId;
				_name				= name;
				_leaderCardId		= leaderCardId;
				_producerRank		= producerRank;
				_leaderCardStep		= step;
				_leaderCardLevel	= cardLevel;
				_emblemId			= emblemId;
				_emblemRank			= emblemRank;
			}

			//カード確認シーンで使用
			public ObscuredInt otherViwerID					{ get { return _otherViewerID; } }			

			/// <summary>
			/// Read-only views of the values stored by SetOtherData; there are no setters, so
			/// SetOtherData is the only way to change them.
			/// </summary>
			public ObscuredString name						{ get { return _name; } }
			public ObscuredInt leaderCardId					{ get { return _leaderCardId; } }
			public ObscuredInt leaderCardLevel				{ get { return _leaderCardLevel; } }
			public ObscuredInt leaderCardStep				{ get { return _leaderCardStep; } }
			public ObscuredInt producerRank					{ get { return _producerRank; } }

			public ObscuredInt emblemId						{ get { return _emblemId; } }
			public ObscuredInt emblemRank					{ get { return _emblemRank; } }

			//------------------------
			//今日のいいね用のデータ
			//------------------------
			public ObscuredInt likedCount
			{
				get { return _likedCount; }
				set { _likedCount = value; }
			}

			public ObscuredBool todayLikedFlag		
			{
				get { return _todayLikedFlag;}
				set { _todayLikedFlag = value; }
			}
			
			//--------------------------------------
			//「いいね」時のステータスUP演出用変数
			//--------------------------------------
			public ObscuredBool	isSetLiveParameter
			{
				get { return _isSetLiveParameter; }
				set { _isSetLiveParameter = value; }
			}
			
			/// <summary>
			/// Returns the array itself, not a copy, so callers can change an element in place
			/// through array indexing, as ResetData and SetLiveParameter do. Copying an element
			/// into a local first would change only the copy, since LiveParameter is a struct.
			/// </summary>
			public LiveParameter[] liveParameterArray		{ get { return _liveParameterArray; } }

			//初期化する関数
			private void ResetData()
			{
				// Zeroes the absolute and percentage values of all five slots, writing through the
				// array index so the stored struct elements change.
				for ( int i = 0; i < 5; i++ ) {
					_liveParameterArray[i].vocal = 0;
					_liveParameterArray[i].dance = 0;
					_liveParameterArray[i].visual = 0;

					_liveParameterArray[i].percentVocal = 0.0f;
					_liveParameterArray[i].percentDance = 0.0f;
					_liveParameterArray[i].percentVisual = 0.0f;
				}
			}

			//データ格納関数
			public void SetLiveParameter( LitJson.JsonData effectInfoJson )
			{
				// Set before parsing, so isSetLiveParameter reads true even when the JSON holds
				// none of the expected keys.
				_isSetLiveParameter	= true;
				//仕組みの整理
				//リストの中に3つの終段がキーになっているものが入っている。タイミングごとに
				//配列のStatsUpCalTypeがindex番だったら見に行く。
				//見に行った中にある種類を確認して、エフェクト発動確率を参照する。
				//発動していたら、発動種類を確認して加算値の有無を確認する。
				//あったら、格納する。割合だったら割合を格納する。

				var dictionary = effectInfoJson.Keys;	//JsonDataを扱うにおいてEnumerableの形に変換しないと扱うことができない

				// Clears every slot first, so a key missing from this JSON leaves zero in its slot
				// instead of a value from an earlier call.
				ResetData();
				// Only slots 1 to 3 are filled, one per _effectArray entry; slots 0 and 4 stay at
				// zero after ResetData.
				for ( int direction = 1; direction < 4; direction++ )
				{
					// For each key present, the entry's type field picks the storage. Type 1
					// stores the VALUE_TEXT integer as an absolute amount, and any other type
					// stores it divided by 10, so a value of 25 becomes 2.5 in the percentage
					// field.
					if ( dictionary.Contains( _effectArray[direction].vo ) == true )
					{
						// Both fields of this stat are zeroed before one is filled, so only the
						// absolute or the percentage value can be nonzero for it.
						_liveParameterArray[direction].vocal = 0;
						_liveParameterArray[direction].percentVocal = 0.0f;
						if ( effectInfoJson[_effectArray[direction].vo]["type"].ToInt() == 1 ) 
						{
							_liveParameterArray[direction].vocal = effectInfoJson[_effectArray[direction].vo][VALUE_TEXT].ToInt();
						}
						else
						{
							ObscuredFloat value = effectInfoJson[_effectArray[direction].vo][VALUE_TEXT].ToInt() / 10.0f;
							_liveParameterArray[direction].percentVocal = value;
						}
					}
					// Same handling as the vocal key, here for the dance key of this direction.
					if ( dictionary.Contains( _effectArray[direction].da ) == true )
					{
						_liveParameterArray[direction].dance = 0;
						_liveParameterArray[direction].percentDance = 0.0f;
						if ( effectInfoJson[_effectArray[direction].da]["type"].ToInt() == 1 )
						{
							_liveParameterArray[direction].dance = effectInfoJson[_effectArray[direction].da][VALUE_TEXT].ToInt();
						}
						else
						{
							ObscuredFloat value = effectInfoJson[_effectArray[direction].da][VALUE_TEXT].ToInt() / 10.0f;
							_liveParameterArray[direction].percentDance = value;
						}
					}
					// Same handling again, for the visual key.
					if ( dictionary.Contains( _effectArray[direction].vi ) == true )
					{
						_liveParameterArray[direction].visual = 0;
						_liveParameterArray[direction].percentVisual = 0.0f;
						if ( effectInfoJson[_effectArray[direction].vi]["type"].ToInt() == 1 )
						{
							_liveParameterArray[direction].visual = effectInfoJson[_effectArray[direction].vi][VALUE_TEXT].ToInt();
						}
						else
						{
							ObscuredFloat value = effectInfoJson[_effectArray[direction].vi][VALUE_TEXT].ToInt() / 10.0f;
							_liveParameterArray[direction].percentVisual = value;
						}
					}
				}
			}

			//------------------------
			//ランダム訪問用のデータ
			//------------------------
			public ObscuredBool isRandomVisit
			{
				get { return _isRandomVisit; }
				set { _isRandomVisit = value; }
			}
			public ObscuredInt nextEnterRoomNo
			{
				get { return _nextEnterRoomNo; }
				set { _nextEnterRoomNo = value; }
			}
			
			//---------------------------------------------
			//デモ通信処理分け
			//---------------------------------------------
			//シーンによって処理を分ける
			//インジケータを維持したままルームシーンにいる場合は自前で毎秒行っている通信をせずルームに任せる
			//通信がルームより遅れることがあるが動いているかが重要
			
			public eRoomUseNewProcState roomUseNewProcState
			{
				get
				{
					// Compares the loaded scene's name with ROOM_SCENE_NAME on every read, so the
					// result follows scene changes at once; this getter never yields Disable.
					return Application.loadedLevelName == ROOM_SCENE_NAME
						? eRoomUseNewProcState.Enable
						: eRoomUseNewProcState.Invalid;
				}
			}
			
			//--------------------------------
			//演出のシーンによって処理を分ける
			//--------------------------------
			//ボタンを連打しなければ別メニューに飛ばされている間に処理を仕上げて暗転をなくすためこのようにしている

			public eRoomUseNewProcState roomSomeGiftProcState
			{
				// Same scene check as roomUseNewProcState: Enable in the room scene, Invalid
				// anywhere else.
				get
				{
					return Application.loadedLevelName == ROOM_SCENE_NAME
						? eRoomUseNewProcState.Enable
						: eRoomUseNewProcState.Invalid;
				}
			}

			//ランダム訪問
			public eRoomUseNewProcState roomRepeatSetProcState
			{
				// Same room-scene check, exposed separately for the random visit flow.
				get
				{
					return Application.loadedLevelName == ROOM_SCENE_NAME
						? eRoomUseNewProcState.Enable
						: eRoomUseNewProcState.Invalid;
				}
			}

			//マイハウスに戻る
			public eRoomUseNewProcState roomUseMySetProcState
			{
				// Same room-scene check, exposed separately for returning to the player's own
				// room.
				get
				{
					return Application.loadedLevelName == ROOM_SCENE_NAME
						? eRoomUseNewProcState.Enable
						: eRoomUseNewProcState.Invalid;
				}
			}

			//リーダー側いいねステータス演出
			public eRoomUseNewProcState roomUseMultiAnimeProcState
			{
				get
				{
					// Unlike the other state properties, this one returns the stored value while
					// the room scene is loaded, so Disable or Max can come back here; in any other
					// scene it still reports Invalid.
					return Application.loadedLevelName == ROOM_SCENE_NAME
						? _roomUseMultiAnimeProcState
						: eRoomUseNewProcState.Invalid;
				}
				set
				{
					// The setter stores the value whatever scene is loaded, so a value set
					// elsewhere takes effect once the room scene is loaded.
					_roomUseMultiAnimeProcState = value;
				}
			}
		}

		/// <summary>
		/// ガシャ
		/// ガシャ選択
		/// GachaListDialogPanelで使用し、保存場所を一本化する
		/// </summary>
		public class GachaSelectTempData
		{
			//フリーガシャかどうか
			public bool isFreeLocalGacha;

			//プレミアムガシャがフリーかどうか
			public bool isFreePremiumGacha;
		
			//フリーガシャだったら　保存したフリーガシャID
			public int gachaIdFreePremium;

			//プレミアムガシャ1回目フリーの10連かどうか
			public bool isFreePremium10;

			//1回目フリーの10連の時にIDを保存
			public int gachaIdFreePremium10;
		
			//対象のガシャメッセージ
			public int messageId;

			//目標のガシャのIDと回数
			public int targetGachaId;
			public int targetDrawNum;

			//目標のガシャの前のページがデッキ編成（チュートリアル）だったら
			public int targetSourceId;

			//ガシャの結果（フリー・有料）表示が終わって次に飛ぶ時のフラグ
			public bool isGachaResult;

			//フリー・プレミアム・SCフラグ	毎回更新するのでtrue false で送る気持ち
			public bool isGachaFreeExist;
			public bool isGachaPremiumExist;
			public bool isGachaScExist;

			//SC

			//SC使用フラグ
			public bool isUseScT;

			//SC選択中のアイドルID
			public int scIdolId;

			//SC最後に選択したガシャid
			public int lastTimeScTId;

			//SCガシャ最後に閲覧していたガシャのガシャID
			public int lastViewScGachaId;

			/// <summary>
			/// 配列
			/// </summary>
			public List<int> _gachaIdList = new List<int>();
			/// <summary>
			/// These collections are public fields, so code that adds to them directly skips the
			/// duplicate checks of the Add methods below.
			/// </summary>
			public List<int> _gachaSpList = new List<int>();
			public Dictionary<int, GachaFreeData> _gachaFreeDataList = new Dictionary<int, GachaFreeData>();

			/// <summary>
			/// Private, so entries arrive only through the Add methods, which skip duplicates.
			/// </summary>
			private List<int> _gachaTicketIdList = new List<int>();
			private List<int> _scIdList          = new List<int>();
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isLoadAlbumData = false;				//図鑑のロードを2重呼びしない
			/// <summary>
			/// Both sort types start at -1 until a sort type is saved.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  _lastAttributeSortType  = -1;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  _lastParameterSortType = -1;		//ソートを修了した時にどのソートを行っていたか保存しておく用

			public GachaSelectTempData()
			{
			}

			//--------------------------------
			//変数
			//--------------------------------

			//ガシャのタイプを切り替える時に、何タイプのガシャが選択されているのかわからず止まるのを回避
			private int _gachaType;
			public int gachaType
			{
				get { return _gachaType; }
				set { _gachaType = value; }
			}
			//常設ガシャとキャンペーンガシャとレールガシャでフォーカスする位置を保存しておく 毎回算出しなくても位置を記憶するとよい
			private int _focasId;
			public int focasId
			{
				get { return _focasId; }
				set { _focasId = value; }
			}
			
			/// <summary>
			/// 引いたあとの処理
			/// </summary>
			public bool isMoveFromBanner;

			//引いたあと初期化
			public void Clear()
			{
				// Resets the lists and flags that describe the current gacha lineup. The target
				// fields and focus are reset only by ClearSelectData, and gachaType, scIdList,
				// specialIsDrawDic and the SC fields are reset by neither method.
				gachaIdList.Clear();
				_gachaFreeDataList.Clear();
				isFreeLocalGacha				= false;
				isFreePremiumGacha				= false;
				gachaIdFreePremium				= 0;
				isFreePremium10					= false;
				gachaIdFreePremium10			= 0;
				isGachaFreeExist				= false;
				isGachaPremiumExist				= false;
				isGachaScExist					= false;
				messageId						= 0;
				isGachaResult					= false;
				_gachaTicketIdList.Clear();
				_gachaSpList.Clear();
			}
			
			public void ClearSelectData()
			{
				// Resets the drawing target, its source and the saved focus position, and clears
				// isGachaResult, which Clear also does.
				targetGachaId		= 0;
				targetDrawNum		= 0;
				isGachaResult		= false;
				_focasId			= 0;
				targetSourceId		= 0;
			}

			//----通常ガシャ系の処理
			//通常ガシャガチャID
			public List<int> gachaIdList
			{
				get { return _gachaIdList; }
			}

			public bool isExist( int gachaId )
			{
				return _gachaIdList.Contains( gachaId );
			}
			public void gachaIdListAdd( int gachaId )
			{
				// Adds only IDs not already present, so the list holds each ID at most once when
				// it is filled through this method.
				if ( _gachaIdList.Contains( gachaId ) == false )
				{
					_gachaIdList.Add( gachaId );
				}
			}

			public void gachaIdListRemove( int gachaId )
			{
				// List.Remove drops only the first match; because gachaIdListAdd keeps duplicates
				// out, there is just one.
				if ( _gachaIdList.Contains( gachaId ) == true )
				{
					_gachaIdList.Remove( gachaId );
				}
			}

			//フリーガシャ系の処理

			public GachaFreeData GetGachaFreeData( int gachaId )
			{
				// On the first request for an ID, creates and stores an all-false, zero-ID record,
				// so isExistGachaFreeData reports true for that ID afterwards. The returned value
				// is a struct copy, and changing it leaves the stored record unchanged.
				if ( _gachaFreeDataList.ContainsKey( gachaId ) == false )
				{
					GachaFreeData temp = new GachaFreeData();
					temp.isFreePremiumGacha = false;
					temp.gachaIdFreePremium = 0;
					temp.isFreePremium10 = false;
					temp.gachaIdFreePremium10 = 0;
					_gachaFreeDataList.Add( gachaId, temp );
				}
				return _gachaFreeDataList[gachaId];
			}

			public void SetGachaFreeData( int extendId, int gachaId, bool isFree, bool isMulti )
			{
				// Updates only an existing record. For an unknown extendId nothing is stored, so
				// GetGachaFreeData must have created the entry first.
				if ( _gachaFreeDataList.ContainsKey( extendId ) == true )
				{
					var temp = _gachaFreeDataList[extendId];
					// isMulti selects the ten-draw pair, otherwise the single-draw pair; the other
					// pair keeps its previous values.
					if ( isMulti == true )
					{
						temp.isFreePremium10 = isFree;
						temp.gachaIdFreePremium10 = gachaId;
					}
					else
					{
						temp.isFreePremiumGacha = isFree;
						temp.gachaIdFreePremium = gachaId;
					}
					// The modified copy must be written back, because GachaFreeData is a struct
					// and reading the dictionary returned a copy.
					_gachaFreeDataList[extendId] = temp;
				}
			}

			//そのガシャにフリーのデータが入っているか確認
			//存在しないIDを送っても例外になるのでここで引っかけ エラー管理
			public bool isExistGachaFreeData( int gachaId )
			{
				// A pure lookup that, unlike GetGachaFreeData, never creates an entry.
				if ( _gachaFreeDataList.ContainsKey( gachaId ) == true )
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Per-gacha free-draw state stored in _gachaFreeDataList, with the same four fields as
			/// the single-record fields of the outer class.
			/// </summary>
			public struct GachaFreeData
			{
				//プレミアムガシャがフリーかどうか
				public bool isFreePremiumGacha;

				//フリーガシャだったら　保存したフリーガシャID
				public int gachaIdFreePremium;

				//プレミアムガシャ1回目フリーの10連かどうか
				public bool isFreePremium10;

				//1回目フリーの10連の時にIDを保存
				public int gachaIdFreePremium10;
			}

			//特殊ガシャ系の処理
			public List<int> gachaSpList
			{
				get { return _gachaSpList; }
			}
			public void GachaSpListAdd( int gachaId )
			{
				// Same de-duplicating add and remove as the normal gacha ID list.
				if ( _gachaSpList.Contains( gachaId ) == false )
				{
					_gachaSpList.Add( gachaId );
				}
			}

			public void GachaSpListRemove( int gachaId )
			{
				if ( _gachaSpList.Contains( gachaId ) == true )
				{
					_gachaSpList.Remove( gachaId );
				}
			}

			public List<int> gachaTicketIdList
			{
				get { return _gachaTicketIdList; }
			}
			public void GachaTicketIdListAdd( int ticketId )
			{
				// Ticket IDs can be added here but not removed one by one; Clear empties the whole
				// list.
				if ( _gachaTicketIdList.Contains( ticketId ) == false )
				{
					_gachaTicketIdList.Add( ticketId );
				}
			}

			//SCで使用するアイドルのダブりをなくす処理
			public List<int> scIdList
			{
				get { return _scIdList; }
			}

			public void AddScId( int scId )
			{
				// Skips IDs already present, so each SC idol ID appears once.
				if ( _scIdList.Contains( scId ) == false )
				{
					_scIdList.Add( scId );
				}
			}

			//-------------------------------------
			//楽曲ガシャ小分け化を行う
			//-------------------------------------
			private Dictionary<int, bool> _specialIsDrawDic = new Dictionary<int, bool>();

			public Dictionary<int, bool> specialIsDrawDic
			{
				get { return _specialIsDrawDic; }
			}

			public void AddSpecialIdWithDraw( int id, bool draw )
			{
				// Inserts or overwrites, so the last call for an ID decides its draw flag.
				if ( _specialIsDrawDic.ContainsKey( id ) == false )
				{
					_specialIsDrawDic.Add( id, draw );
				}
				else
				{
					_specialIsDrawDic[id] = draw;
				}
			}
		}

		/// <summary>
		/// ガシャ gachaResult
		/// 
		/// BaseResultでも使うのでガシャ要素を排除
		/// </summary>
		public class GachaTempData
		{
			//カード画像が虹色かどうか
			private ObscuredBool _platinumRun = false;

			//アーカイブのカード欄表示用
			private ObscuredBool _galleryAnime = false;

			//画像のカードデータ同様に結果文を格納したデータの配列
			private List<GachaGetDataBase> _gachaGetDataList = new List<GachaGetDataBase>();
			/// <summary>
			/// Typed views of the same rewards. Add puts every reward in the combined list and, for
			/// cards or items, also in one of these.
			/// </summary>
			private List<GachaGetCardData> _gachaGetDataCardList = new List<GachaGetCardData>();
			private List<GachaGetItemData> _gachaGetDataItemList = new List<GachaGetItemData>();

			//ガシャの中のカードのレアリティ情報を持った変数
			private GachaSelectDefine.eGachaRareType _rateType;

			public GachaSelectDefine.eGachaRareType rateType
			{
				get { return _rateType; }
			}

			//新しく飛ぶ時には履歴を保存しないので全部の情報を作りなおす
			public void Clear()
			{
				// Resets the derived rarity to None. GetHighestRare and GetHighestRareRandom set
				// it again, with N as their lowest result.
				_rateType = GachaSelectDefine.eGachaRareType.None;
				_platinumRun = false;
				_galleryAnime = false;
				_gachaGetDataList.Clear();
				_gachaGetDataCardList.Clear();
				_gachaGetDataItemList.Clear();
			}

			public ObscuredBool platinumRun
			{
				get { return _platinumRun; }
				set { _platinumRun = value; }
			}
			public ObscuredBool galleryAnime
			{
				get { return _galleryAnime; }
				set { _galleryAnime = value; }
			}
			public List<GachaGetDataBase> gachaGetDataList
			{
				get { return _gachaGetDataList; }
			}
			public List<GachaGetCardData> gachaGetDataCardList
			{
				get { return _gachaGetDataCardList; }
			}
			public List<GachaGetItemData> gachaGetDataItemList
			{
				get { return _gachaGetDataItemList; }
			}

			public void Add( GachaGetDataBase getData )
			{
				_gachaGetDataList.Add( getData );

				// Cards and items are also filed by reward type; rewards of any other type stay
				// only in the combined list.
				switch ( getData.getRewardType )
				{
				case GameDefine.eRewardType.Card:
					gachaGetDataCardList.Add( getData as GachaGetCardData );
					break;
				case GameDefine.eRewardType.Item:
					gachaGetDataItemList.Add( getData as GachaGetItemData );
					break;
				default:
					//今のところ何もしない
					break;
				}
			}

			//今回引いた中で一番レアリティが高い物を確率で返す
			public GachaSelectDefine.eGachaRareType GetHighestRareRandom()
			{
				// Starts from N, so an empty card list returns N. The result is also kept in
				// _rateType for the rateType property.
				var highestRare = GachaSelectDefine.eGachaRareType.N;
				_rateType = GachaSelectDefine.eGachaRareType.N;
				for ( int i = 0; i < gachaGetDataCardList.Count; i++ )
				{
					var temp = gachaGetDataCardList[i];

					//獲得したカードのレアリティを取得
					var rare = temp.rareType;

					//神などの限定カードのレアリティはSSR扱いにする
					if ( ( int )rare > (int)GachaSelectDefine.eGachaRareType.SSR )
					{
						// Any rank above SSR in the enum's integer order is treated as SSR, so it
						// takes the SSR branch below.
						rare = GachaSelectDefine.eGachaRareType.SSR;
					}

					//最高レアリティかどうかを判定
					if ( ( int )rare >= ( int )highestRare )
					{
						//SSRの場合はSSRとSRの場合がある
						if ( rare == GachaSelectDefine.eGachaRareType.SSR )
						{
							// Each SSR, SR or R card is shown as its own rarity or one step lower,
							// with even chance. Because highestRare can be lowered, a later card
							// below the true maximum can still pass the test above.
							var newRare = UnityEngine.Random.value;
							if ( newRare <= 0.5f )
							{
								highestRare = GachaSelectDefine.eGachaRareType.SSR;
							}
							else
							{
								highestRare = GachaSelectDefine.eGachaRareType.SR;
							}
						}
						//SRの場合はSRとRの場合がある
						else if ( rare == GachaSelectDefine.eGachaRareType.SR )
						{
							var newRare = UnityEngine.Random.value;
							if ( newRare <= 0.5f )
							{
								highestRare = GachaSelectDefine.eGachaRareType.SR;
							}
							else
							{
								highestRare = GachaSelectDefine.eGachaRareType.R;
							}
						}
						//Rの場合はRとNの場合がある
						else if ( rare == GachaSelectDefine.eGachaRareType.R )
						{
							var newRare = UnityEngine.Random.value;
							if ( newRare <= 0.5f )
							{
								highestRare = GachaSelectDefine.eGachaRareType.R;
							}
							else
							{
								// When platinumRun is set, an R card that lost the roll stays R
								// instead of dropping to N.
								bool condition = platinumRun;
								if ( condition == true )
								{
									highestRare = GachaSelectDefine.eGachaRareType.R;
								}
								else
								{
									highestRare = GachaSelectDefine.eGachaRareType.N;
								}
							}
						}
						//上記以外
						else
						{
							highestRare = rare;
						}

						//データ更新
						if ( ( int )highestRare >= ( int )_rateType )
						{
							// _rateType only rises, so it holds the best value picked so far.
							// Example: cards SR then SSR; a roll of 0.7 turns the SR into R, then
							// a roll of 0.8 turns the SSR into SR, so the result is SR.
							_rateType = highestRare;
						}
					}
				}
				return _rateType;
			}

			//今回引いた中で一番レアリティが高い物を返す
			public GachaSelectDefine.eGachaRareType GetHighestRare()
			{
				// Deterministic version: highestRare never decreases here, so the result is the
				// highest card rarity clamped to SSR, or N with no cards. Example: R, SSR, SR
				// gives SSR, since the last SR fails the test after SSR.
				var highestRare = GachaSelectDefine.eGachaRareType.N;
				_rateType = GachaSelectDefine.eGachaRareType.N;
				for ( int i = 0; i < gachaGetDataCardList.Count; i++ )
				{
					var temp = gachaGetDataCardList[i];

					//獲得したカードのレアリティを取得
					var rare = temp.rareType;

					//神などの限定カードのレアリティはSSR扱いにする
					if ( ( int )rare > (int)GachaSelectDefine.eGachaRareType.SSR )
					{
						rare = GachaSelectDefine.eGachaRareType.SSR;
					}

					//最高レアリティかどうかを判定
					if ( ( int )rare >= ( int )highestRare )
					{
						if ( rare == GachaSelectDefine.eGachaRareType.SSR )
						{
							highestRare = GachaSelectDefine.eGachaRareType.SSR;
						}
						else if ( rare == GachaSelectDefine.eGachaRareType.SR )
						{
							highestRare = GachaSelectDefine.eGachaRareType.SR;
						}
						else if ( rare == GachaSelectDefine.eGachaRareType.R )
						{
							highestRare = GachaSelectDefine.eGachaRareType.R;
						}
						//上記以外
						else
						{
							highestRare = rare;
						}

						//データ更新
						if ( ( int )highestRare >= ( int )_rateType )
						{
							_rateType = highestRare;
						}
					}
				}
				return _rateType;
			}
	
			// 指定のカードNOの結果を返す
			public GachaGetCardData GetFindGachaGetCardData( int cardNo )
			{
				// Linear search that returns the first card whose cardNo matches, or null when
				// none does.
				for ( int i = 0; i < gachaGetDataCardList.Count; i++ )
				{
					GachaGetCardData temp = gachaGetDataCardList[i];
					if ( temp.cardNo == cardNo )
					{
						return temp;
					}
				}
	
				return null;
			}
		}

		/// <summary>
		/// アルバム（図鑑）
		/// 
		/// 最後に触ったカードを保存する
		/// </summary>
		public class AlbumDetailTempData
		{
			//最後に触ったカードを保存
			private ObscuredInt _cardId = 0;
			private ObscuredBool _returnFlag = false;				// 図鑑トップに戻る時のフラグ(true:する false:しない) 1度来れば次からは設定されたままなのでオブジェクトの有無を確認する必要性がある
			private AlbumList.ShowIconType _showIconType;				//アイコンタイプによってカードアイコンからの帰りを判定させるために分ける

			public AlbumDetailTempData()
			{
				_cardId = 0;
			}

			public ObscuredInt cardId
			{
				get { return _cardId; }
				set { _cardId = value; }
			}

			public ObscuredBool returnFlag
			{
				get { return _returnFlag; }
				set { _returnFlag = value; }
			}

			public AlbumList.ShowIconType showIconType
			{
				get { return _showIconType; }
				set { _showIconType = value; }
			}

			public void SetCardId( int id )
			{
				// Same effect as the cardId setter; the int is converted to ObscuredInt on
				// assignment.
				_cardId = id;
			}
	
		}

		/// <summary>
		/// アタポンランキングの情報を格納する変数
		/// </summary>
		public class AtaponRankingTempData
		{
			/// <summary>
			/// One ranking row. As it is a struct, changing an entry of _rankingDictionary means
			/// writing the modified copy back through the indexer.
			/// </summary>
			public struct RankingInfo
			{
				public ObscuredInt userId;				//投稿者id
				public ObscuredString userName;			//投稿者名
				public ObscuredInt userRank;			//称号
				public ObscuredInt producerLv;			//プロデューサーレベル
				public ObscuredInt ranking;				//投稿者ランキング
				public ObscuredInt score;				//スコア
				public WorkCardData.CardData cardData;
				public ObscuredInt emblemId;			//投稿者エンブレムID
				public ObscuredInt emblemRank;			//投稿者エンブレムランク
			}

			private AtaponRanking.eAtaponRankingType _saveRankingType;			//ランキングの種別情報
			/// <summary>
			/// Public and keyed by int. Nothing in this class fills or clears it, so callers decide
			/// its contents and lifetime.
			/// </summary>
			public Dictionary<int, RankingInfo> _rankingDictionary = new Dictionary<int, RankingInfo>();

			public AtaponRanking.eAtaponRankingType saveRankingType 
			{ 
				get { return _saveRankingType; } 
				set { _saveRankingType = value; } 
			}
		}

		/// <summary>
		/// メドレーランキングの情報を格納する変数
		/// </summary>
		public class MedleyRankingTempData
		{
			/// <summary>
			/// Same layout as the Atapon ranking row but declared separately, so rows of the two
			/// rankings cannot be assigned to each other.
			/// </summary>
			public struct RankingInfo
			{
				public ObscuredInt userId;				//投稿者id
				public ObscuredString userName;			//投稿者名
				public ObscuredInt userRank;			//称号
				public ObscuredInt producerLv;			//プロデューサーレベル
				public ObscuredInt ranking;				//投稿者ランキング
				public ObscuredInt score;				//スコア
				public WorkCardData.CardData cardData;
				public ObscuredInt emblemId;			//投稿者エンブレムID
				public ObscuredInt emblemRank;			//投稿者エンブレムランク
			}

			/// <summary>
			/// Uses the Atapon ranking type enum for its kind as well.
			/// </summary>
			private AtaponRanking.eAtaponRankingType _saveRankingType;			//ランキングの種別情報
			public Dictionary<int, RankingInfo> _rankingDictionary = new Dictionary<int, RankingInfo>();

			public AtaponRanking.eAtaponRankingType saveRankingType 
			{ 
				get { return _saveRankingType; } 
				set { _saveRankingType = value; } 
			}
		}

		/// <summary>
		/// 全国ツアーランキングの情報を格納する変数
		/// </summary>
		public class TourRankingTempData
		{
			/// <summary>
			/// Another separately declared row type with the same fields as the Atapon and medley
			/// rows.
			/// </summary>
			public struct RankingInfo
			{
				public ObscuredInt userId;				//投稿者id
				public ObscuredString userName;			//投稿者名
				public ObscuredInt userRank;			//称号
				public ObscuredInt producerLv;			//プロデューサーレベル
				public ObscuredInt ranking;				//投稿者ランキング
				public ObscuredInt score;				//スコア
				public WorkCardData.CardData cardData;
				public ObscuredInt emblemId;			//投稿者エンブレムID
				public ObscuredInt emblemRank;			//投稿者エンブレムランク
			}

			/// <summary>
			/// Also stores its kind as an Atapon ranking type.
			/// </summary>
			private AtaponRanking.eAtaponRankingType _saveRankingType;			//ランキングの種別情報
			public Dictionary<int, RankingInfo> _rankingDictionary = new Dictionary<int, RankingInfo>();

			public AtaponRanking.eAtaponRankingType saveRankingType 
			{ 
				get { return _saveRankingType; } 
				set { _saveRankingType = value; } 
			}
		}
		
		/// <summary>
		/// プロデューサーファンランキングの情報を格納する変数
		/// </summary>
		public partial class ProducerFanRankingTempData
		{
			private ProducerFanRanking.eProducerRankingType _saveRankingType;			//ランキングの種別
			
			/// <summary>
			/// Rank and fan count values start at -1, and the month at 1, until assigned.
			/// </summary>
			private ObscuredInt _myNowFanRank 		= -1;				//月間の自分のファンランキング
			private ObscuredInt _myPreFanRank 		= -1;				//先月の自分のファンランキング
			private ObscuredInt _monthGetFanNum 	= -1;				//先月の獲得ファン数
			private ObscuredInt _nowMonth			= 1;				//今月が何ヶ月かどうか
			/// <summary>
			/// Empty until a time string is stored through rankSSSResultTime.
			/// </summary>
			private ObscuredString _rankSSSResultTime = string.Empty;		//ランキングSSS演出条件の公表時間(一致するまでチェックする)
			
			//ランキングSSS演出はレベルアップとプレゼント配布で出すことがあり、レベルアップだけ特殊効果が出る(キャラクター出演)
			private ObscuredBool _isDisplayRankTopPageObj = false;		//ランキングSSS演出を見たかどうか(isUse)
			/// <summary>
			/// These two flags and _rankSSSEnableDate have no accessors in this class.
			/// </summary>
			private ObscuredBool _isPlayRankSSSAnime = false;			//ランキングSSS演出を見たかどうか(isAnim)
			private ObscuredInt _rankSSSEnableDate	= -1;				//レベルアップで特殊コマを表示するかのチェック用
			
			/// <summary>
			/// Public like the other rankings' dictionaries, and never filled or cleared within
			/// this class.
			/// </summary>
			public Dictionary<int, RankingInfo> _rankingDictionary = new Dictionary<int, RankingInfo>();

			public ProducerFanRanking.eProducerRankingType saveRankingType 
			{ 
				get { return _saveRankingType; } 
				set { _saveRankingType = value; } 
			}
			public ObscuredInt myNowFanRank
			{ 
				get { return _myNowFanRank; } 
				set { _myNowFanRank = value; } 
			}
			public ObscuredInt myPreFanRank
			{ 
				get { return _myPreFanRank; } 
				set { _myPreFanRank = value; } 
			}
			public ObscuredInt monthGetFanNum
			{ 
				get { return _monthGetFanNum; } 
				set { _monthGetFanNum = value; } 
			}
			public ObscuredInt nowMonth
			{ 
				get { return _nowMonth; } 
				set { _nowMonth = value; } 
			}
			public ObscuredString rankSSSResultTime
			{ 
				get { return _rankSSSResultTime; } 
				set { _rankSSSResultTime = value; } 
			}
		}
	}
}
