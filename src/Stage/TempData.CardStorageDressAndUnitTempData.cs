/*
 * Keeps short-lived state passed between screens in four nested classes. CardStorageTempData holds
 * an ordered, duplicate-free list of selected member indices, plus ids that ResetData clears
 * together with that list. DressTempData turns dress master data into a common id list and
 * per-character and per-attribute lookups. It and UnitTempData each set a shared GameDefine flag
 * by comparing a stored date with server time. AnalyzeData buffers up to 600 accelerometer samples
 * as scaled integers, turns them into text, and is then cleared; IsEnableAdd must pass before each
 * AddData.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	//データの受け渡し用の一時クラス
	public partial class TempData : SingletonMonoBehaviour<TempData>
	{	
		//出撃準備やストレージなどのカード制御用
		public partial class CardStorageTempData
		{
			/// <summary>
			/// The Add methods keep each index at most once, so this behaves as an
			/// insertion-ordered set.
			/// </summary>
			private List<int> _selectedMemberIndexList = new List<int>();

			public enum Type
			{
				List = 0,	//リスト
				Enter,		//出撃
				Exit,		//帰投
			}

			/// <summary>
			/// Never returns null, because it recreates the list if the field was nulled. It hands
			/// out the stored list itself, so a caller's changes go straight into the selection.
			/// </summary>
			public List<int> selectedMemberIndexList {
				get {
					if(_selectedMemberIndexList == null) {
						_selectedMemberIndexList = new List<int>();
					}
					return _selectedMemberIndexList;
				}
			}

			/// <summary>
			/// Clears the three ids to 0, the type to List and the selection; the list object is
			/// emptied in place rather than replaced.
			/// </summary>
			public void ResetData()
			{
				this.selectedId = 0;
				this.srcStorageId = 0;
				this.dstStorageId = 0;

				this.tmpDataType = Type.List;
				this.ClearSelectedMemberIndexList();
			}

			//出撃準備で選択したメンバーインデックスを保持
			public void AddSelectedMemberIndex(int index)
			{
				if(_selectedMemberIndexList == null) {
					_selectedMemberIndexList = new List<int>();
				}

				// Duplicate index: the list is left unchanged, so adding 3 twice keeps a single 3
				// at its first position.
				if(_selectedMemberIndexList.Contains(index)) return;

				_selectedMemberIndexList.Add(index);
			}

			/// <summary>
			/// Adds in list order through the single-index overload, so duplicates inside indexList
			/// are dropped too; a null indexList throws when Count is read.
			/// </summary>
			public void AddSelectedMemberIndex(List<int> indexList)
			{
				for(int i = 0; i < indexList.Count; i++) {
					this.AddSelectedMemberIndex(indexList[i]);
				}
			}

			public void RemoveSelectedMemberIndex(int index)
			{
				if(_selectedMemberIndexList == null) {
					_selectedMemberIndexList = new List<int>();
				}

				// Absent index: nothing to remove. List.Remove drops only the first match, which
				// is the only one because Add keeps indices unique.
				if(!_selectedMemberIndexList.Contains(index)) return;
				
				_selectedMemberIndexList.Remove(index);
			}

			public void RemoveSelectedMemberIndex(List<int> indexList)
			{
				for(int i = 0; i < indexList.Count; i++) {
					this.RemoveSelectedMemberIndex(indexList[i]);
				}
			}

			public void ClearSelectedMemberIndexList()
			{
				if(_selectedMemberIndexList == null) {
					_selectedMemberIndexList = new List<int>();
				}
				else {
					_selectedMemberIndexList.Clear();
				}
			}
		}

		/// <summary>
		/// Holds dress id lookups built from master data, plus the server-time gate for the dress
		/// shop flag. _dataAuthor records which caller built the lists, so that only that caller
		/// can destroy them.
		/// </summary>
		public class DressTempData
		{
			private object _dataAuthor;

			/// <summary>
			/// A negative value means no date is set, which keeps the shop disabled in
			/// CheckDressShopEnable.
			/// </summary>
			private ObscuredInt _dressShopEnableDate = -1;  //ドレス一覧参照可能日時　ストレージに行った時点で設定
			private List<ObscuredInt> _commonDressList = new List<ObscuredInt>();		//共通ドレスリスト
			private Dictionary<ObscuredInt, List<ObscuredInt>> _charaDressDictionary = new Dictionary<ObscuredInt, List<ObscuredInt>>();	//選択キャラ専用ドレスリスト
			private Dictionary<GameDefine.eAttributeType, List<ObscuredInt>> _attributeDressDictionary = new Dictionary<GameDefine.eAttributeType, List<ObscuredInt>>();	//属性専用ドレスリスト

			//ドレス屋が参照可能か判定
			public ObscuredInt dressShopEnableDate {
				set { _dressShopEnableDate = value; }
			}

			//表示用ドレスリスト
			public List<ObscuredInt> commonDressList {
				get{ return _commonDressList; }
			}



			/// <summary>
			/// ドレス屋参照可能かどうかの判定と参照可否設定
			/// </summary>
			public void CheckDressShopEnable()
			{
				// Example: with date 1000, server time 999 gives false and 1000 or later gives
				// true; the result goes into the shared GameDefine flag rather than being
				// returned.
				if( _dressShopEnableDate < 0 )
				{
					//ドレスショップ参照不可
					GameDefine.DRESS_SHOP_ENABLE = false;
				}
				else
				{
					if (TimeUtil.GetServerTimeStamp() >= _dressShopEnableDate)
					{
						//ドレスショップ参照可
						GameDefine.DRESS_SHOP_ENABLE = true;
					}
					else
					{
						//ドレスショップ参照不可
						GameDefine.DRESS_SHOP_ENABLE = false;
					}
				}
			}

			/// <summary>
			/// ドレスリスト生成
			/// </summary>
			/// <param name="author">管理クラスインスタンス</param>
			/// <param name="masterDress">ドレスマスター</param>
			/// <param name="masterDressTarget">ドレス専用キャラマスター</param>
			public void CreateDressLists(object author, MasterDressData masterDress, MasterDressTarget masterDressTarget)
			{
				// Records the builder first. Both builders clear their tables before filling them,
				// so calling this again replaces the earlier contents.
				_dataAuthor = author;

				CreateCommonDressList(masterDress);
				CreateTargetDictionary(masterDressTarget);
			}

			public void DestroyDressData(object commander)
			{
				// Example: lists built by A and destroyed by B are kept; destroyed by A, or with
				// no author recorded, they are cleared.
				if (_dataAuthor != null && _dataAuthor != commander)
				{
					return;
				}
				_dataAuthor = null;

				_commonDressList.Clear();
				_charaDressDictionary.Clear();
				_attributeDressDictionary.Clear();
			}

			//キャラ専用ドレスId取得
			public List<ObscuredInt> GetCharaDressList(int charaId)
			{
				// Returns null, not an empty list, for a character with no dedicated dress; a
				// found list is the stored one, shared with later callers.
				if (_charaDressDictionary.ContainsKey(charaId) == false)
				{
					return null;
				}
				return _charaDressDictionary[charaId];
			}

			//対象ドレスあるかどうか
			public bool IsExistCharaDressList(int charaId)
			{
				if (_charaDressDictionary.ContainsKey(charaId) == true)
				{
					return true;
				}
				return false;
			}

			//属性専用ドレスId取得
			public List<ObscuredInt> GetAttributeDressList(GameDefine.eAttributeType attribute)
			{
				if (_attributeDressDictionary.ContainsKey(attribute) == false)
				{
					return null;
				}
				return _attributeDressDictionary[attribute];
			}

			//対象ドレスあるかどうか
			public bool IsExistAttributeDressList(GameDefine.eAttributeType attribute)
			{
				if (_attributeDressDictionary.ContainsKey(attribute) == true)
				{
					return true;
				}
				return false;
			}

			//共通ドレスリストの作成
			private void CreateCommonDressList(MasterDressData masterDress)
			{
				_commonDressList.Clear();

				// 共通ドレス衣装Id格納
				foreach (MasterDressData.DressData child in masterDress.dictionary.Values)
				{
					// Ids that DressUtil treats as unit dresses are left out, so the common list
					// holds the remaining ids in dictionary enumeration order.
					bool isUnit = DressUtil.IsUnitDressId(child.id);
					if (isUnit == true)
						continue;

					_commonDressList.Add(child.id);
				}
			}

			//キャラ及び属性専用ドレスリストの作成
			private void CreateTargetDictionary(MasterDressTarget masterDressTarget)
			{
				_charaDressDictionary.Clear();
				_attributeDressDictionary.Clear();

				// 専用ドレスリスト取得
				foreach (MasterDressTarget.DressTarget master in masterDressTarget.dictionary.Values)
				{
					// 専属キャラリスト取得
					List<ObscuredInt> charaLists = master.targetCharacterList;
					for(int i = 0; i < charaLists.Count; i++)
					{
						// キャラ専属一覧格納
						int charaId = charaLists[i];
						if(!_charaDressDictionary.ContainsKey(charaId))
						{
							List<ObscuredInt> list = new List<ObscuredInt>();
							_charaDressDictionary.Add(charaId, list);
						}
						
						_charaDressDictionary[charaId].Add(master.id);
					}

					// 属性専属一覧格納
					for( int i = 1; i <= 3; i++ )
					{
						GameDefine.eAttributeType attribute = (GameDefine.eAttributeType)i;
						if( true == DressUtil.IsTargetAttribute(master.targetCharaType, attribute) )
						{
							if(!_attributeDressDictionary.ContainsKey(attribute))
							{
								List<ObscuredInt> list = new List<ObscuredInt>();
								_attributeDressDictionary.Add(attribute, list);
							}
							_attributeDressDictionary[attribute].Add(master.id);
						}
					}
				}
			}

		}

		public class UnitTempData
		{
			private ObscuredInt _unitAddStartDate = -1;  //編成コスト追加用スキル使用可能開始日時　編成画面に行った時点で設定

			//編成コスト追加用スキル使用可能日時
			public ObscuredInt unitAddStartDate {
				set { _unitAddStartDate = value; }
			}

			/// <summary>
			/// 編成コスト追加用スキル使用可能かどうかの判定と使用可否設定
			/// </summary>
			public void CheckUnitAddEnabled()
			{
				// Follows the dress shop rule: a negative date disables the flag. Otherwise the
				// flag turns on once server time reaches the date, so date 500 with time 500 gives
				// true.
				if( _unitAddStartDate < 0 )
				{
					//編成コスト追加用スキル使用不可
					GameDefine.UNIT_ADD_ENABLE = false;
				}
				else
				{
					if (_unitAddStartDate <= TimeUtil.GetServerTimeStamp())
					{
						//編成コスト追加用スキル使用可
						GameDefine.UNIT_ADD_ENABLE = true;
					}
					else
					{
						//編成コスト追加用スキル使用不可
						GameDefine.UNIT_ADD_ENABLE = false;
					}
				}
			}
		}

		//ゲーム感動分析 加速度データ
		public class AnalyzeData
		{
			public const int ANALYZE_NUM = 600;

			public bool isAnalyze;
			private int _index;
			/// <summary>
			/// Time is stored in milliseconds as a ushort, so times up to 65.535 seconds fit. x, y
			/// and z are scaled by 10000 into shorts, fitting values within about ±3.2767.
			/// </summary>
			private ushort[] _time = new ushort[ANALYZE_NUM];	//何秒時点か（秒）x1000
			private short[] _x = new short[ANALYZE_NUM];
			private short[] _y = new short[ANALYZE_NUM];
			private short[] _z = new short[ANALYZE_NUM];

			//加速度データを使えるか
			public bool IsEnableAdd()
			{
				// AddData writes at _index with no bounds check of its own, so callers test this
				// first; it turns false after 600 samples until Clear.
				if(!isAnalyze ) return false;
				if(_index < 0 || _index >= ANALYZE_NUM) return false;

				return true;
			}

			//加速度データを登録
			public void AddData( float time, float x, float y, float z )
			{
				// Example: time 1.25 and x 0.5 are stored as 1250 and 5000; the casts truncate
				// toward zero.
				_time[_index] = (ushort)(time * 1000.0f);
				_x[_index] = (short)(x * 10000.0f);
				_y[_index] = (short)(y * 10000.0f);
				_z[_index] = (short)(z * 10000.0f);

				_index++;
			}

			//加速度データを送信用文字列に変換
			public void SetSendData(ref string str)
			{
				// Appends to the caller's string rather than replacing it. Slots whose stored time
				// is 0 count as empty and are skipped; each other sample becomes {time,x,y,z}
				// followed by a comma, e.g. {1250,5000,0,-100},
				for(int i = 0; i < ANALYZE_NUM; i++)
				{
					if(_time[i] > 0)
					{
						str += "{" + _time[i].ToString() + "," +
							_x[i].ToString() + "," +
							_y[i].ToString() + "," +
							_z[i].ToString() + "},";
					}
				}
			}

			//送信後クリア
			public void Clear()
			{
				// Zeroes every slot so that SetSendData skips them, resets the write position and
				// turns analysis off. isAnalyze must be set true again before IsEnableAdd allows
				// new samples.
				for(int i = 0; i < ANALYZE_NUM; i++)
				{
					_time[i] = 0;
					_x[i] = 0;
					_y[i] = 0;
					_z[i] = 0;
				}
				_index = 0;
				isAnalyze = false;
			}
		}
	}
}
