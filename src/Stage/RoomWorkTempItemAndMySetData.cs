/*
 * Holds working copies of room item data. RoomWorkTempItemSetData describes an item placed in a
 * room and RoomWorkTempItemStoreHouseData an item in the storehouse. Both keep raw ids and a
 * level, and UpdateMasterData fills their cached master records from MasterDataManager. It must
 * therefore run after the ids are set and before any method that reads _masterDetail. MySetData is
 * a saved layout: floor and wall item lists, three theme slots and, for items added by id, maps
 * from item id to serial ids. Every item type here is a struct, so edits must go to a variable or
 * field, never to a copy returned by a property or list indexer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
  /// <summary>
  /// One placed room item. Init sets the id fields to -1 and _levelUpStartTime to 0, but leaves the
  /// cached master references as they were.
  /// </summary>
  public struct RoomWorkTempItemSetData
  {
    public int _serialID;
    public int _itemID;
    public int _level;
    public long _levelUpStartTime;
    public int _posNo;
    public RoomDefine.DirType _dirType;
    public bool _isBaseReverse;

    public MasterRoomItem.RoomItem _masterItem;
    public MasterRoomEffect.RoomEffect _masterEffect1;
    public MasterRoomEffect.RoomEffect _masterEffect2;
    public MasterRoomEffect.RoomEffect _masterEffect3;
    public MasterRoomItemDetail.RoomItemDetail _masterDetail;
    public MasterRoomItemAnime.RoomItemAnime _masterAnime;
    public List<MasterRoomItemGift.RoomItemGift> _masterGiftTable;
    public MasterRoomItemExtension.RoomItemExtension _masterExtensionMain;

    public RoomDefine.eItemFuncType _funcType;
    public short _lastSettingFlag;
    public int _allReceiptSortNo;

    public void Init()
    {
      _serialID = -1;
      _itemID = -1;
      _level = -1;
      _levelUpStartTime = 0L;
      _posNo = -1;
      _dirType = RoomDefine.DirType.Right;
      _isBaseReverse = false;
      _lastSettingFlag = 0;
      _allReceiptSortNo = -1;
    }

    /// <summary>
    /// Requires _itemID and _level to be set. The item is resolved through
    /// RoomUtil.GetRoomItemConsiderationChangeItem, and the detail is looked up by that resolved
    /// master id and _level. The anime record is the one with ai number 0. Gift and extension stay
    /// null when their master tables are absent.
    /// </summary>
    public void UpdateMasterData()
    {
      var master = MasterDataManager.instance;

      _masterItem = RoomUtil.GetRoomItemConsiderationChangeItem(_itemID);
      _masterEffect1 = master.masterRoomEffect.Get((int)_masterItem.effectID1);
      _masterEffect2 = master.masterRoomEffect.Get((int)_masterItem.effectID2);
      _masterEffect3 = master.masterRoomEffect.Get((int)_masterItem.effectID3);
      _masterDetail = master.masterRoomItemDetail.GetDataFromIdLevel((int)_masterItem.id, _level);
      _masterAnime = master.masterRoomItemAnime.GetDataFromAnimeId((int)_masterDetail.animeId, 0);

      _masterGiftTable = (master.masterRoomItemGift != null) ? master.masterRoomItemGift.GetListWithRoomItemIdOrderByIdAsc(_itemID) : null;
      _masterExtensionMain = master.masterRoomItemExtension != null ? master.masterRoomItemExtension.GetItemMain((int)_masterItem.id) : null;

      _funcType = RoomUtil.MasterToFuncType(_masterItem);

      // アニメの場合は逆転フラグを無効にしておく
      if ((int)_masterDetail.animeId == 0)
      {
        _isBaseReverse = (bool)_masterItem.IsReverse();
      }
    }

    /// <summary>
    /// Looks up another ai number under the same animeId, so UpdateMasterData must have filled
    /// _masterDetail first.
    /// </summary>
    public MasterRoomItemAnime.RoomItemAnime GetMasterAnimeAi(int aiNo)
    {
      var master = MasterDataManager.instance;
      return master.masterRoomItemAnime.GetDataFromAnimeId((int)_masterDetail.animeId, aiNo);
    }
  }

  /// <summary>
  /// Storehouse item. _settingFlag is a bitmask of the rooms the item is placed in, where bit i
  /// means room i + 1 (see GetSettingRoomID).
  /// </summary>
  public struct RoomWorkTempItemStoreHouseData
  {
    public int _serialID;
    public int _itemID;
    public int _level;
    public long _levelUpStartTime;
    public bool _isBaseReverse;
    public short _settingFlag;

    public MasterRoomItem.RoomItem _masterItem;
    public MasterRoomEffect.RoomEffect _masterEffect1;
    public MasterRoomEffect.RoomEffect _masterEffect2;
    public MasterRoomEffect.RoomEffect _masterEffect3;
    public MasterRoomItemDetail.RoomItemDetail _masterDetail;
    public MasterRoomItemAnime.RoomItemAnime _masterAnime;

    public void Init()
    {
      _serialID = -1;
      _itemID = -1;
      _level = -1;
      _levelUpStartTime = 0L;
      _isBaseReverse = false;
      _settingFlag = 0;
    }

    public void UpdateMasterData()
    {
      var master = MasterDataManager.instance;

      _masterItem = RoomUtil.GetRoomItemConsiderationChangeItem(_itemID);
      _masterEffect1 = master.masterRoomEffect.Get((int)_masterItem.effectID1);
      _masterEffect2 = master.masterRoomEffect.Get((int)_masterItem.effectID2);
      _masterEffect3 = master.masterRoomEffect.Get((int)_masterItem.effectID3);
      // Unlike the placed-item struct, the detail here is looked up by _itemID, not by the id of
      // the master item resolved above.
      _masterDetail = master.masterRoomItemDetail.GetDataFromIdLevel(_itemID, _level);
      _masterAnime = master.masterRoomItemAnime.GetDataFromAnimeId((int)_masterDetail.animeId, 0);

      // アニメの場合は逆転フラグを無効にしておく
      if ((int)_masterDetail.animeId == 0)
      {
        _isBaseReverse = (bool)_masterItem.IsReverse();
      }
    }

    /// <summary>
    /// 配置されているルームIDを取得
    /// </summary>
    /// <returns>配置されているルームID(1～ / 何処にも配置されていない場合は0が返る)</returns>
    public int GetSettingRoomID()
    {
      int result = 0;
      // Returns the room for the lowest set bit among the first roomNumMax bits. For _settingFlag
      // 6 (binary 110), bit 0 is clear and bit 1 is set, so room 2 is returned. Higher bits are
      // never checked.
      for (int i = 0; i < RoomDataManager.instance.roomNumMax; i++)
      {
        result = _settingFlag & (1 << i);
        if (result != 0)
        {
          return i + 1;
        }
      }
      return 0;
    }

    /// <summary>
    /// レベルアップ可能かどうか
    /// </summary>
    /// <returns>true / false </returns>
    public bool IsLevelUpPossible()
    {
      // A start time of 0 means no level-up is running.
      if (_levelUpStartTime == 0)
      {
        return false;
      }

      long diffTime = TimeUtil.GetServerTimeStamp() - _levelUpStartTime;
      float ratio = 0;
      if (diffTime > (int)_masterDetail.levelUpTime)
      {
        diffTime = (int)_masterDetail.levelUpTime;
      }
      // GetLevelUpRemainTime returns elapsed time capped at levelUpTime, so the ratio reaches
      // exactly 1 only once the full time has passed. With levelUpTime 3600, 4000 elapsed caps to
      // 3600 and gives true, while 1800 elapsed gives 0.5 and false. With levelUpTime 0 the ratio
      // is never 1 (0/0 gives NaN), so the result is false.
      ratio = (float)GetLevelUpRemainTime() / (float)(int)_masterDetail.levelUpTime;
      if (ratio != 1.0f)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// レベルアップまでのリアル経過時間を取得
    /// </summary>
    /// <returns>レベルアップまでのリアル経過時間(sec)</returns>
    public long GetLevelUpRealTime()
    {
      // Subtracts the elapsed time from levelUpTime to give what is left. With levelUpTime 3600
      // and 1000 elapsed it returns 2600, and it returns 0 once the time is reached.
      long resultTime = (int)_masterDetail.levelUpTime - GetLevelUpRemainTime();
      return resultTime;
    }

    /// <summary>
    /// レベルアップまでの残り時間を取得
    /// </summary>
    /// <returns>レベルアップまでの残り時間(sec)</returns>
    public long GetLevelUpRemainTime()
    {
      // Measures the time elapsed since _levelUpStartTime on the server clock, capped at
      // levelUpTime and not clamped below zero.
      long diffTime = TimeUtil.GetServerTimeStamp() - _levelUpStartTime;
      if (diffTime > (int)_masterDetail.levelUpTime)
      {
        diffTime = (int)_masterDetail.levelUpTime;
      }
      return diffTime;
    }
  }

  //! マイセットで利用するアイテムリスト

  public class MySetData
  {
    //! マイセットで利用するアイテム情報
    public struct MySetItemData
    {
      private int _serialID; // シリアルID
      private int _itemID;   // マスターID
      private int _itemLv;   // アイテムレベル
      private int _posNo;    // 市松配置を基にした配置No(床は0_0開始、壁は0から右回りで配置)
      public RoomDefine.DirType _dirType;  // 逆転ステータス
      public short _settingFlag;  //!ON/OFFステータス
      private MasterRoomItem.RoomItem _masterItem; //! アイテムマスタ情報
      private eMySetState _mySetState; // マイセット状態

      public int serialID {get {return _serialID; } set {_serialID = value;}}
      public int itemID { get { return _itemID; } set { _itemID = value; } }
      public int itemLv { get { return _itemLv; } set { _itemLv = value; } }
      public int posNo { get { return _posNo; } set { _posNo = value; } }
      public RoomDefine.DirType dirType { get { return _dirType; } set { _dirType = value; } }
      public short settingFlag { get { return _settingFlag; } set { _settingFlag = value; } }
      public MasterRoomItem.RoomItem masterItem { get { return _masterItem; } set { _masterItem = value; } }
      public eMySetState mySetState { get { return _mySetState; } set { _mySetState = value; } }

      /// <summary>
      /// Resets every field, including mySetState to UNKNOWN. A default-constructed value instead
      /// has mySetState MOVE, the enum's 0.
      /// </summary>
      public void Init()
      {
        _serialID = 0;
        _itemID = 0;
        _itemLv = 0;
        _posNo = 0;
        _dirType = RoomDefine.DirType.Right;
        _settingFlag = 0;
        _masterItem = null;
        _mySetState = eMySetState.UNKNOWN;
      }

      public void SetData(int serial, int item, int lv, int pos, RoomDefine.DirType dir, MasterRoomItem.RoomItem roomItem, eMySetState state, short settingFlag = 0)
      {
        _serialID = serial;
        _itemID = item;
        _itemLv = lv;
        _posNo = pos;
        _dirType = dir;
        _settingFlag = settingFlag;
        _masterItem = roomItem;
        _mySetState = state;
      }

    }

    //! マイセットでのアイテム（元の方向と比較）状態
    public enum eMySetState
    {
      MOVE = 0, // 移動してきたアイテム(上限チェックしてOKならそのまま使用可能)
      MOVE_FORCE, // 移動アイテム強制反映
      IN_STORE, // 倉庫から使用済みで戻ってくるアイテム(上限チェックしてOKならそのまま使用可能)
      OUT_STORE, // 倉庫から新規に引っ張って配置するアイテム
      OUT_OTHER_ROOM, // 他部屋で使っているものを引っ張ってきて配置するアイテム
      NO_CHANGE_THEME, // 部屋テーマ変更なしアイテム
      NOT_HAVE, // 未所持アイテムで購入しなかったアイテム(後に反映しないで最終画面で削除)
      UNKNOWN, // 未初期化
      MAX, // 最大
      NONE,
    }

    //! 床アイテム一覧
    private List<MySetItemData> _mySetItemListFloor = new List<MySetItemData>();
    /// <summary>
    /// Returns the list itself, not a copy, so changes made through it show up here.
    /// </summary>
    public List<MySetItemData> mySetItemListFloor { get { return _mySetItemListFloor; } }

    //! 壁アイテム一覧
    private List<MySetItemData> _mySetItemListWall = new List<MySetItemData>();
    public List<MySetItemData> mySetItemListWall { get { return _mySetItemListWall; } }

    //! 床テーマ
    private MySetItemData _mySetItemFloorTheme = new MySetItemData();
    /// <summary>
    /// MySetItemData is a struct, so the getter returns a copy and changing a field on it does not
    /// touch this theme. Use the setter or the AddMySetData*Theme methods instead.
    /// </summary>
    public MySetItemData mySetItemFloorTheme { get { return _mySetItemFloorTheme; } set { _mySetItemFloorTheme = value; } }

    //! 壁テーマ
    private MySetItemData _mySetItemWallTheme = new MySetItemData();
    public MySetItemData mySetItemWallTheme { get { return _mySetItemWallTheme; } set { _mySetItemWallTheme = value; } }

    //! バックテーマ
    private MySetItemData _mySetItemBackTheme = new MySetItemData();
    public MySetItemData mySetItemBackTheme { get { return _mySetItemBackTheme; } set { _mySetItemBackTheme = value; } }

    //! アイテムmasterID毎Key一覧
    private Dictionary<int, List<int>> _mySetItemFloorKey = new Dictionary<int, List<int>>();
    /// <summary>
    /// Maps item id to the serial ids of floor items added through the id overload of
    /// AddMySetDataFloor. Duplicates are kept, so two items of id 5 with serials 10 and 11 give key
    /// 5 the list 10, 11. The default serial 0 is stored too.
    /// </summary>
    public Dictionary<int, List<int>> mySetItemFloorKey { get { return _mySetItemFloorKey; } }

    /// <summary>
    /// Same as the floor map, for wall items added by id.
    /// </summary>
    private Dictionary<int, List<int>> _mySetItemWallKey = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> mySetItemWallKey { get { return _mySetItemWallKey; } }

    //! マイセット名
    private string _mysetName = string.Empty;
    public string mysetName { get { return _mysetName; } set { _mysetName = value; } }

    private long _saveTime; // 保存日時
    public long saveTime { get { return _saveTime; } set { _saveTime = value; } }

    public MySetData()
    {
    }

    /// <summary>
    /// マイセットに登録してある、アイテムの数を算出
    /// </summary>
    /// <returns></returns>
    public int GetSettingItemNum()
    {
      // Only the floor and wall lists count; the three themes are not included.
      return _mySetItemListFloor.Count + _mySetItemListWall.Count;
    }

    //! マイセットデータclear
    public void MySetDataClear()
    {
      // The theme slots are reset in place through Init, which works because they are fields
      // rather than property copies. The name and save time are left unchanged.
      _mySetItemListFloor.Clear();
      _mySetItemListWall.Clear();
      _mySetItemFloorTheme.Init();
      _mySetItemWallTheme.Init();
      _mySetItemBackTheme.Init();
      _mySetItemFloorKey.Clear();
      _mySetItemWallKey.Clear();
    }

    #region -Add Item
    //! 床データ追加
    public void AddMySetDataFloor(int itemID, int itemLv, int pos, int serialID = 0, RoomDefine.DirType dir = RoomDefine.DirType.Right, MasterRoomItem.RoomItem roomItem = null, eMySetState state = eMySetState.UNKNOWN)
    {
      MySetItemData d = new MySetItemData();

      d.SetData(serialID, itemID, itemLv, pos, dir, roomItem, state);
      _mySetItemListFloor.Add(d);
      AddItemFloorKey(itemID, serialID);
    }

    //! 床データ追加(部屋情報から今必要なデータを取り出して加工して追加)
    public void AddMySetDataFloor(MySetRoomInfoParam roomInfo)
    {
      MySetItemData save = new MySetItemData();
      // A reversal of 0 maps to DirType value 0, and any other value maps to 1.
      RoomDefine.DirType dir = (RoomDefine.DirType)((roomInfo.reversal == 0) ? 0 : 1);
      save.serialID = 0; // 部屋情報からは判別不可
      save.itemID = roomInfo.room_item_id;
      save.itemLv = 0; // マイセット情報はLV関係なし
      save.posNo = roomInfo.index;
      save.dirType = dir;
      save.masterItem = MasterDataManager.instance.masterRoomItem.GetDataFromId(save.itemID);
      save.mySetState = MySetData.eMySetState.UNKNOWN;
      // Unlike the id overload, this registers no serial in _mySetItemFloorKey and looks up the
      // master item itself.
      _mySetItemListFloor.Add(save);
    }

    //! 壁データ追加
    public void AddMySetDataWall(int itemID, int itemLv, int pos, int serialID = 0, RoomDefine.DirType dir = RoomDefine.DirType.Right, MasterRoomItem.RoomItem roomItem = null, eMySetState state = eMySetState.UNKNOWN)
    {
      MySetItemData d = new MySetItemData();

      d.SetData(serialID, itemID, itemLv, pos, dir, roomItem, state);
      _mySetItemListWall.Add(d);
      AddItemWallKey(itemID, serialID);
    }

    //! 壁データ追加(部屋情報から今必要なデータを取り出して加工して追加)
    public void AddMySetDataWall(MySetRoomInfoParam roomInfo)
    {
      MySetItemData d = new MySetItemData();
      RoomDefine.DirType dir = (RoomDefine.DirType)((roomInfo.reversal == 0) ? 0 : 1);
      d.serialID = 0; // 部屋情報からは判別不可
      d.itemID = roomInfo.room_item_id;
      d.itemLv = 0; // マイセット情報はLV関係なし
      d.posNo = roomInfo.index;
      d.dirType = dir;
      // The wall version leaves masterItem null and, like the floor one, registers no key.
      d.masterItem = null;
      d.mySetState = MySetData.eMySetState.UNKNOWN;
      _mySetItemListWall.Add(d);
    }

    //! 床テーマ
    public void AddMySetDataFloorTheme(int itemID, int serialID = 0, short settingFlag = 0, eMySetState state = eMySetState.UNKNOWN)
    {
      // Themes always get level 1, position 0, direction Right and no master item; only the id,
      // serial, setting flag and state come from the caller.
      _mySetItemFloorTheme.SetData(serialID, itemID, 1, 0, RoomDefine.DirType.Right, null, state, settingFlag);
    }

    //! 壁テーマ
    public void AddMySetDataWallTheme(int itemID, int serialID = 0, short settingFlag = 0, eMySetState state = eMySetState.UNKNOWN)
    {
      _mySetItemWallTheme.SetData(serialID, itemID, 1, 0, RoomDefine.DirType.Right, null, state, settingFlag);
    }

    //! 窓テーマ
    public void AddMySetDataBackTheme(int itemID, int serialID = 0, short settingFlag = 0, eMySetState state = eMySetState.UNKNOWN)
    {
      _mySetItemBackTheme.SetData(serialID, itemID, 1, 0, RoomDefine.DirType.Right, null, state, settingFlag);
    }
    #endregion

    //! アイテム所持チェック用、床アイテムKey登録処理
    private void AddItemFloorKey(int itemID, int serialID)
    {
      // 床Key登録先に問い合わせ
      if (_mySetItemFloorKey.ContainsKey(itemID))
      {
        // 取得した中身に自分のserialIDを足して格納
        List<int> tmp = _mySetItemFloorKey[itemID];
        tmp.Add(serialID);
      }
      else
      {
        List<int> tmp = new List<int>();
        tmp.Add(serialID);
        _mySetItemFloorKey.Add(itemID, tmp);
      }
    }

    //! アイテム所持チェック用、壁アイテムKey登録処理
    private void AddItemWallKey(int itemID, int serialID)
    {
      // 壁Key登録先に問い合わせ
      if (_mySetItemWallKey.ContainsKey(itemID))
      {
        // 取得した中身に自分のserialIDを足して格納
        List<int> tmp = _mySetItemWallKey[itemID];
        tmp.Add(serialID);
      }
      else
      {
        List<int> tmp = new List<int>();
        tmp.Add(serialID);
        _mySetItemWallKey.Add(itemID, tmp);
      }

    }


    //! ルームアイテムで指定のアイテムが含まれているかチェック(床/壁に関わらず存在有無のみチェック)
    public bool isIncludeItem(int itemID)
    {
      // Scans floor items, then wall items, then the three themes, returning on the first match.
      // Entries added from room info are found here even though they are absent from the key maps.
      // Themes hold itemID 0 when unset or after Init, so asking for id 0 matches them.
      int i = 0;
      if (0 < _mySetItemListFloor.Count)
      {
        for (i = 0; i < _mySetItemListFloor.Count; ++i)
        {
          if (_mySetItemListFloor[i].itemID == itemID)
          {
            return true;
          }
        }
      }

      if (0 < _mySetItemListWall.Count)
      {
        for (i = 0; i < _mySetItemListWall.Count; ++i)
        {
          if (_mySetItemListWall[i].itemID == itemID)
          {
            return true;
          }
        }
      }

      // テーマ
      if (_mySetItemFloorTheme.itemID == itemID)
      {
        return true;
      }

      if (_mySetItemWallTheme.itemID == itemID)
      {
        return true;
      }

      if (_mySetItemBackTheme.itemID == itemID)
      {
        return true;
      }

      return false;
    }


  }
}
