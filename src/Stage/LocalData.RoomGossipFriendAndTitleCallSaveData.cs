/*
 * Stores several groups of player-local state through SavedataManager key-value calls: room
 * progress (viewed songs, box and gift slots with times and serial ids, level-up and shop times,
 * myset thumbnails), gossip read flags, an SNS link flag, the last friend-list view time and a
 * list of timed custom title-call entries. Each class pairs a Save, which writes its in-memory
 * fields under fixed or formatted keys, with a Load that rebuilds those fields. Several of these
 * Loads size the rebuild from master or user data so the keys line up with what Save wrote.
 * RoomSaveData also turns its loaded state into a bit-flag summary for New badges.
 * CustomTitleCallSaveData filters its entries by server time and draws one of them by weight. Many
 * query methods read only in-memory state, so Load has to run first for stored values to show.
 */
using UnityEngine;
using Cute;
using System;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    using static Cute.Toolbox;
    // LocalData
    public partial class LocalData : SingletonMonoBehaviour<LocalData>
    {
        // Roomセーブデータ
        public partial class RoomSaveData
        {
            // セーブ
            public void Save()
            {
                // 見た曲データ
                foreach (var data in _lookedMusicDic)
                {
                    // Each looked-song entry is stored under KEY_SOUND formatted with the song id.
                    // Load rebuilds the dictionary only from ids in the sound booth list, so an id
                    // missing from that list is written here but never read back.
                    string key = string.Format(KEY_SOUND, data.Key);
                    int value = data.Value;
                    SavedataManager.SetInt(key, value);
                }
                // 受け取っていない箱(Deliverybox)
                foreach (var data in _receivableDeliveryBoxDic)
                {
                    // The dictionary keys are already the full formatted keys built in Load. The
                    // key is therefore used as-is for the time, and with the serial-id suffix
                    // appended for the id.
                    string timeKey = data.Key;
                    string seralIdKey = data.Key + KEY_AFTER_NAME_SERIALID;
                    SavedataManager.SetString(timeKey, data.Value._gettingTime);
                    SavedataManager.SetInt(seralIdKey, data.Value._serialId);
                }
                // 受け取っていない箱(TicketBoard)
                foreach (var data in _receivableTicketBoardDic)
                {
                    string timeKey = data.Key;
                    string seralIdKey = data.Key + KEY_AFTER_NAME_SERIALID;
                    SavedataManager.SetString(timeKey, data.Value._gettingTime);
                    SavedataManager.SetInt(seralIdKey, data.Value._serialId);
                }
                // 受け取っていない箱(Gift)
                foreach (var data in _receivableGiftDic)
                {
                    // Each gift slot stores three values: the time under the slot key, and the
                    // room item id and serial id under the slot key with their suffixes.
                    string key = data.Key;
                    string timeKey = key;
                    string itemIdKey = key + KEY_AFTER_NAME_ROOM_ITEM_ID;
                    string seralIdKey = key + KEY_AFTER_NAME_SERIALID;
                    SavedataManager.SetString(timeKey, data.Value._gettingTime);
                    SavedataManager.SetInt(itemIdKey, data.Value._roomItemId);
                    SavedataManager.SetInt(seralIdKey, data.Value._serialId);
                }
                // レベルアップ完了予定時間
                SavedataManager.SetString(KEY_LEVEL_UP_TIME, _levelupCompleteTime);
                // Room_Xショップの曜日切り替え時間
                SavedataManager.SetString(KEY_ROOM_SHOP_NEW, _roomShopNewTime);
                // Room家具の配置物お知らせ番号
                SavedataManager.SetInt(KEY_ROON_ITEM_ANNOUNCEMENT_INFO, _roomAnnouncementInfoID);
                // Mysetデータ
                foreach (var data in _mysetThumbnailDataDic)
                {
                    // Only slots present in the dictionary are written. LoadMysetData fills it for
                    // slots 1 to roomMysetMaxNum, so an empty dictionary writes nothing.
                    var mysetData = data.Value;
                    // サムネイルパス
                    string thumbnailPassKey = string.Format(KEY_MYSET_THUMBNAIL_PASS, data.Key);
                    // 保存時間
                    string saveTimeKey = string.Format(KEY_MYSET_SAVE_TIME, data.Key);
                    // セーブ
                    SavedataManager.SetString(thumbnailPassKey, mysetData._thumbnailPass);
                    SavedataManager.SetString(saveTimeKey, mysetData._saveTime);
                }
            }

            // ロード
            public void Load()
            {
                // Room家具の配置物お知らせ番号
                _roomAnnouncementInfoID = SavedataManager.GetInt(KEY_ROON_ITEM_ANNOUNCEMENT_INFO, 0);
                // レベルアップ完了予定時間
                _levelupCompleteTime = SavedataManager.GetString(KEY_LEVEL_UP_TIME, string.Empty);
                // Room_Xショップの曜日切り替え時間
                _roomShopNewTime = SavedataManager.GetString(KEY_ROOM_SHOP_NEW, string.Empty);
                // 見た曲データ
                var masterSoundBoothSoundList = WorkDataUtil.GetSoundBoothList();
                // When the sound booth list is missing, Load stops here after the three scalar
                // fields. The looked-song, box, gift and myset dictionaries then keep whatever
                // they held before.
                if (masterSoundBoothSoundList == null)
                {
                    return;
                }
                // Each dictionary is cleared before its Adds because Dictionary.Add throws on a
                // duplicate key when Load runs a second time.
                _lookedMusicDic.Clear();
                for (int i = 0; i < masterSoundBoothSoundList.Count; i++)
                {
                    int id = (int)masterSoundBoothSoundList[i].GetId();
                    // 見た曲
                    string musicKey = string.Format(KEY_SOUND, id);
                    // A song with no saved value reads as 0.
                    _lookedMusicDic.Add(id, SavedataManager.GetInt(musicKey, 0));
                }

                // 受け取っていない箱(Deliverybox)
                var masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
                // The master room item data is fetched once here and walked twice, once for
                // DeliveryBox items and once for TicketBoard items.
                var allRoomItemData = masterManager.masterRoomItem.GetAllData();
                _receivableDeliveryBoxDic.Clear();
                {
                    // index keeps counting across all DeliveryBox items and does not restart for
                    // each item. Two DeliveryBox items with maxPossessionNum 2 and 1 produce keys
                    // formatted with 0, 1 and 2.
                    int index = 0;
                    foreach (var roomItemData in allRoomItemData.Values)
                    {
                        if (RoomUtil.MasterToFuncType(roomItemData) != RoomDefine.eItemFuncType.DeliveryBox)
                        {
                            continue;
                        }
                        int num = (int)roomItemData.maxPossessionNum;
                        for (int i = 0; i < num; i++)
                        {
                            // 年月日
                            string timeKey = string.Format(KEY_DELIVERY_BOX, index);
                            // A slot that was never saved reads as an empty time and serial id -1.
                            // It still gets a dictionary entry, so after this loop there is one
                            // entry per possible box slot.
                            string time = SavedataManager.GetString(timeKey, string.Empty);
                            // シリアルのid
                            string seralIdKey = timeKey + KEY_AFTER_NAME_SERIALID;
                            int id = SavedataManager.GetInt(seralIdKey, -1);
                            // セーブデータ用の構造体にいれとく
                            var data = new RoomSaveData.DeliveryBoxData(time, id);
                            // 辞書に入れとく
                            _receivableDeliveryBoxDic.Add(timeKey, data);

                            index++;
                        }
                    }
                }
                // 受け取っていない箱(TicketBoard)
                _receivableTicketBoardDic.Clear();
                {
                    // TicketBoard slots are numbered from 0 again with their own counter, and use
                    // KEY_TICKET_BOARD in place of KEY_DELIVERY_BOX.
                    int index = 0;
                    foreach (var roomItemData in allRoomItemData.Values)
                    {
                        if (RoomUtil.MasterToFuncType(roomItemData) != RoomDefine.eItemFuncType.TicketBoard)
                        {
                            continue;
                        }
                        int num = (int)roomItemData.maxPossessionNum;
                        for (int i = 0; i < num; i++)
                        {
                            // 年月日
                            string timeKey = string.Format(KEY_TICKET_BOARD, index);
                            string time = SavedataManager.GetString(timeKey, string.Empty);
                            // シリアルのid
                            string seralIdKey = timeKey + KEY_AFTER_NAME_SERIALID;
                            int id = SavedataManager.GetInt(seralIdKey, -1);
                            // セーブデータ用の構造体にいれとく
                            var data = new RoomSaveData.TicketBoardData(time, id);
                            // 辞書入れとく
                            _receivableTicketBoardDic.Add(timeKey, data);

                            index++;
                        }
                    }
                }
                // 受け取っていない箱(Gift)
                _receivableGiftDic.Clear();
                // Gift slots are fixed at three, numbered 1 to 3, whatever the master data holds.
                // A slot that was never saved reads as an empty time and ids of -1.
                for (int i = 0; i < 3; ++i)
                {
                    int slot = i + 1;
                    // 年月日
                    string time = string.Format(KEY_GIFT, slot);
                    string timeKey = time;
                    string gettingTime = SavedataManager.GetString(timeKey, string.Empty);
                    // シリアルのid
                    string seralIdKey = time + KEY_AFTER_NAME_SERIALID;
                    int serialId = SavedataManager.GetInt(seralIdKey, -1);
                    // 配置ID
                    string itemIdKey = time + KEY_AFTER_NAME_ROOM_ITEM_ID;
                    int roomItemId = SavedataManager.GetInt(itemIdKey, -1);
                    // セーブデータ用の構造体にいれとく
                    var data = new RoomSaveData.GiftData(gettingTime, serialId, roomItemId);
                    // 辞書入れとく
                    _receivableGiftDic.Add(time, data);
                }

                // Mysetデータ読み込み
                LoadMysetData();
            }
            /// <summary>
            /// Mysetデータの読み込み
            /// </summary>
            public void LoadMysetData()
            {
                // If WorkDataManager has no instance yet, userData stays null and the myset
                // dictionary remains empty after the Clear.
                var workDataManager = SingletonMonoBehaviour<WorkDataManager>.IsInstanceEmpty()
                    ? null : SingletonMonoBehaviour<WorkDataManager>.instance;
                var userData = workDataManager == null ? null : workDataManager.userData.userData;
                _mysetThumbnailDataDic.Clear();
                if (userData != null)
                {
                    // Slots are numbered from 1, so a roomMysetMaxNum of 4 reads slots 1 to 4. A
                    // count of 0 or less reads nothing.
                    for (int i = 0; i < userData.roomMysetMaxNum; ++i)
                    {
                        int slot = i + 1;
                        // サムネイルパス
                        string thumbnailPassKey = string.Format(KEY_MYSET_THUMBNAIL_PASS, slot);
                        // 保存時間
                        string saveTimeKey = string.Format(KEY_MYSET_SAVE_TIME, slot);
                        string thumbnailPass = SavedataManager.GetString(thumbnailPassKey, string.Empty);
                        string saveTime = SavedataManager.GetString(saveTimeKey, string.Empty);
                        _mysetThumbnailDataDic.Add(slot, new RoomSaveData.MysetData(thumbnailPass, saveTime));
                    }
                }
            }
            /// <summary>
            /// New表示用のチェックデータを生成
            /// </summary>
            /// <returns>false:更新値なしの場合。</returns>
            public bool CreateNewCheckData(ref RoomSaveData.NewCheckData newCheckData)
            {
                var workRoomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
                // 現在時刻
                long serverTime = TimeUtil.GetServerTimeStamp();

                // 判定値
                bool[] results = new bool[7]{
                    // Roomショップは「NEW」のメニューだけ
                    workRoomData.CheckRoomShopNewTime(serverTime),

                    // どちらも「▲」のメニュー
                    !IsAlreadyLookedAllMusic(),
                    IsLevelupComplete(),      

                    // どちらも「▲▲」のメニュー
                    IsReceiveDeliveryBox(),
                    IsReceiveTicketBoard(),
                    IsReceiveGift(),

                    // 「いいね！」の集計
                    (int)workRoomData.likeInfo.liked_count > 0,
                };

                // 判定bit1立ってなければ終了
                uint flg = 0;
                // A true result at position i sets bit i, so the order of the results array fixes
                // the bit layout. For example, a new shop (bit 0) plus a like count above zero
                // (bit 6) gives flg 1 + 64 = 65.
                for (int i = 0; i < results.Length; ++i)
                {
                    flg |= (uint)(results[i] ? 1 << i : 0);
                }
                // When no bit is set, the caller's struct is kept. Only its three fields are
                // overwritten, with the check time set to the current server time.
                if (flg == 0)
                {
                    newCheckData._checkTime = serverTime;
                    newCheckData._flg = 0;
                    newCheckData._itemDatas = null;
                    return false;
                }

                // ▲▲の詳細用データを生成
                newCheckData = new RoomSaveData.NewCheckData { _flg = flg, };
                // From here on the ref argument has been replaced by a new struct that carries
                // flg. If the method returns false below, the caller sees _checkTime 0 and
                // _itemDatas null.
                List<RoomSaveData.NewCheckDataItem> itemList = new List<RoomSaveData.NewCheckDataItem>();
                // 箱
                foreach (var item in _receivableDeliveryBoxDic.Values)
                {
                    // Slots with no stored time are skipped. Any stored time must be long text,
                    // because long.Parse throws on anything else.
                    if(string.IsNullOrEmpty(item._gettingTime))
                    {
                        continue;
                    }
                    itemList.Add(new RoomSaveData.NewCheckDataItem(item._serialId, long.Parse(item._gettingTime)));
                }
                foreach (var item in _receivableTicketBoardDic.Values)
                {
                    if (string.IsNullOrEmpty(item._gettingTime))
                    {
                        continue;
                    }
                    itemList.Add(new RoomSaveData.NewCheckDataItem(item._serialId, long.Parse(item._gettingTime)));
                }
                // プレゼント
                var masterRoomItemGift = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemGift;
                foreach (var item in _receivableGiftDic.Values)
                {
                    if(item._gettingTime == string.Empty)
                    {
                        continue;
                    }
                    // The gift's master rows are looked up by its stored room item id, in
                    // ascending id order.
                    var masterRoomItemGiftList = masterRoomItemGift.GetListWithRoomItemIdOrderByIdAsc(item._roomItemId);
                    if (masterRoomItemGiftList == null)
                    {
                        // A missing master list ends the whole check with false, even though flg
                        // is non-zero and some items may already have been collected.
                        return false;
                    }
                    // A gift is listed only when GetGiftNumCalc returns a positive number for its
                    // stored time, the current server time and its master rows.
                    int giveNum = RoomUpdateGift.GetGiftNumCalc(long.Parse(item._gettingTime), serverTime, masterRoomItemGiftList);
                    if (giveNum > 0)
                    {
                        itemList.Add(new RoomSaveData.NewCheckDataItem(item._serialId, long.Parse(item._gettingTime)));
                    }
                }

                // チェックデータに残しておくのは現在時刻とこのままloadするのにかかせないパラメータ生成ログのみ。
                newCheckData._checkTime = serverTime;
                // Items keep the order delivery boxes, ticket boards, then gifts.
                newCheckData._itemDatas = itemList.ToArray();
                return true;
            }
            /// <summary>
            /// One entry for the detail view: the slot's serial id and its stored time parsed to a
            /// long.
            /// </summary>
            public struct NewCheckDataItem
            {
                public int _serialId;
                public long _getTime;
                public NewCheckDataItem(int serialId, long getTime)
                {
                    _serialId = serialId;
                    _getTime = getTime;
                }
            }
            /// <summary>
            /// Myset slot data as LoadMysetData reads it: the thumbnail path and the save time,
            /// both read from storage as strings.
            /// </summary>
            public struct MysetData
            {
                // サムネパス
                public ObscuredString _thumbnailPass;
                // 保存日時
                public string _saveTime;
                public MysetData(string thumbnailPass, string saveTime)
                {
                    _thumbnailPass = thumbnailPass;
                    _saveTime = saveTime;
                }
            }
            /// <summary>
            /// DeliveryBox箱セーブデータ
            /// </summary>
            private struct DeliveryBoxData
            {
                // 世代ID
                public ObscuredInt _serialId;
                // 受け取った日時
                public ObscuredString _gettingTime;

                /// <summary>
                /// The defaults, an empty time and -1, match the values Load uses for a slot that
                /// was never saved.
                /// </summary>
                public DeliveryBoxData(string time = "", int id = -1)
                {
                    _serialId = id;
                    _gettingTime = time;
                }
            }
            /// <summary>
            /// TicketBoard箱セーブデータ
            /// </summary>
            private struct TicketBoardData
            {
                // 世代ID
                public ObscuredInt _serialId;
                // 受け取った日時
                public ObscuredString _gettingTime;

                /// <summary>
                /// The defaults here are the same as DeliveryBoxData's: an empty time and serial id
                /// -1, as Load gives to unsaved slots.
                /// </summary>
                public TicketBoardData(string time = "", int id = -1)
                {
                    _serialId = id;
                    _gettingTime = time;
                }
            }
            /// <summary>
            /// Gift箱セーブデータ
            /// </summary>
            private struct GiftData
            {
                // 世代ID。GIFTの場合はmid
                public ObscuredInt _serialId;
                // ルームアイテムID
                public ObscuredInt _roomItemId;
                // 受け取った日時
                public ObscuredString _gettingTime;

                /// <summary>
                /// The defaults match an unsaved gift slot in Load: an empty time and -1 for both
                /// ids.
                /// </summary>
                public GiftData(string time = "", int serialId = -1, int roomItemId = -1)
                {
                    _gettingTime = time;
                    _serialId = serialId;
                    _roomItemId = roomItemId;
                }
            }
            /// <summary>
            /// Output of CreateNewCheckData: the server time of the check, one bit per result in
            /// its fixed order, and the box and gift items found.
            /// </summary>
            public struct NewCheckData
            {
                /// <summary>
                /// チェック時刻。
                /// </summary>
                public long _checkTime;
                /// <summary>
                /// チェック判定。
                /// </summary>
                public uint _flg;
                /// <summary>
                /// フラグが数に依存する項目を保持する配列。詳細画面用。
                /// ▲▲の判定に使用。 
                /// </summary>
                public NewCheckDataItem[] _itemDatas;
            }
        }

        /// <summary>
        /// ゴシップの戦いのセーブデータ.
        /// </summary>
        public class GossipSaveData
        {
            /// <summary>
            /// Three fixed storage keys: one for the JSON of the read map, one for the
            /// loaded-from-server flag and one for the dirty flag.
            /// </summary>
            private const string LOADED_FROM_SERVER_FLAG = "GOSSIP_LOADED_FROM_SERVER_FLAG";
            private const string GOSSIP_SAVE_KEY = "GOSSIP_SAVE";
            private const string IS_DIRTY_LOCAL_DATA_KEY = "GOSSIP_IS_DIRTY_LOCAL_DATA";
            // id:40057 MovieMode_1
            private const int BOOT_COMIC_ID = 40057;
            /// <summary>
            /// This value is written by Save and restored by Load. Nothing else in this class
            /// changes it.
            /// </summary>
            public ObscuredInt _LoadedFromServerFlag = 0;
            /// <summary>
            /// Keys are tip ids in string form, which is the form the JSON round trip in Save and
            /// Load uses. false marks a tip as unread and true as read.
            /// </summary>
            public Dictionary<string, bool> _checkedGossipDictionary = new Dictionary<string, bool>();
            /// <summary>
            /// This is set only when Load finds a saved map. Until one exists, every Add calls Load
            /// again.
            /// </summary>
            private ObscuredBool _isLoaded = false;
            /// <summary>
            /// Add sets this to 1 when it registers a new tip. Otherwise the value comes only from
            /// the setter or from Load.
            /// </summary>
            private ObscuredInt _isDirtyLocalData = 0;

            /// <summary>
            /// ローカルデータとサーバデータが異なるか(Gossip画面展開時の判定用).
            /// 壊されたデータの上書きも対応する
            /// </summary>
            /// <value>The is dirty local data.</value>
            public ObscuredInt isDirtyLocalData
            {
                get { return _isDirtyLocalData; }
                set { _isDirtyLocalData = value; }
            }
            /// <summary>
            /// GOSSIPのフラグを全て既読に.
            /// </summary>
            public void AllRead()
            {
                // The keys are copied first because assigning through the indexer while
                // enumerating Keys would invalidate the enumerator and throw.
                List<string> keyList = new List<string>(_checkedGossipDictionary.Keys);
                for (int index = 0; index < keyList.Count; ++index)
                {
                    this._checkedGossipDictionary[keyList[index]] = true;
                }
            }
            public void Add(int id)
            {
                if (!this._isLoaded)
                {
                    Load();
                }
                var manager = SingletonMonoBehaviour<MasterDataManager>.instance;
                // Only ids present in masterTips and not yet tracked are added. Calling Add again
                // for the same id changes nothing and never resets a read flag to unread.
                if (manager.masterTips.dictionary.ContainsKey(id) && !this._checkedGossipDictionary.ContainsKey(id.ToString()))
                {
                    // Registering a new tip marks local data dirty and saves all three keys at
                    // once.
                    _isDirtyLocalData = 1;
                    this._checkedGossipDictionary[id.ToString()] = false;
                    Save();
                }
            }
            /// <summary>
            /// ゴシップを全部開放します.
            /// </summary>
            public void OpenAll()
            {
                MasterDataManager manager = SingletonMonoBehaviour<MasterDataManager>.instance;
                foreach (var e in manager.masterTips.dictionary)
                {
                    // Unlike Add, this sets every master tip to unread, including tips already
                    // read, and leaves the dirty flag as it is.
                    this._checkedGossipDictionary[e.Key.ToString()] = false;
                    this.Save();
                }
            }
            /// <summary>
            /// ゴシップを既読にします.
            /// </summary>
            /// <param name="id">Identifier.</param>
            public void Read(int id)
            {
                // Ids not registered by Add or OpenAll are ignored. The change stays in memory
                // until Save is called.
                if (_checkedGossipDictionary.ContainsKey(id.ToString()))
                {
                    this._checkedGossipDictionary[id.ToString()] = true;
                }
            }
            public void Save()
            {
                // The read map is written as JSON via LitJson. The two flags are written as ints,
                // from whatever values they hold in memory.
                SavedataManager.SetString(GOSSIP_SAVE_KEY, JsonMapper.ToJson(this._checkedGossipDictionary));
                SavedataManager.SetInt(LOADED_FROM_SERVER_FLAG, _LoadedFromServerFlag);
                SavedataManager.SetInt(IS_DIRTY_LOCAL_DATA_KEY, _isDirtyLocalData);
            }
            /// <summary>
            /// ゴシップを読み込み.
            /// </summary>
            public void Load()
            {
                if (this._isLoaded)
                {
                    return;
                }
                // If no map has been saved, the in-memory dictionary is kept and _isLoaded stays
                // false.
                if (SavedataManager.HasKey(GOSSIP_SAVE_KEY))
                {
                    this._checkedGossipDictionary = JsonMapper.ToObject<Dictionary<string, bool>>(SavedataManager.GetString(GOSSIP_SAVE_KEY, string.Empty));
                    // _isLoaded must be set before the Add below. Add calls Load whenever
                    // _isLoaded is false, so this order stops the two from recursing.
                    this._isLoaded = true;
                    // MovieMode_1の解放
                    this.Add(BOOT_COMIC_ID);
                }
                // Both flags are read whether or not a map was saved, and default to 0 when
                // absent.
                _LoadedFromServerFlag = (ObscuredInt)SavedataManager.GetInt(LOADED_FROM_SERVER_FLAG, 0);
                _isDirtyLocalData = (ObscuredInt)SavedataManager.GetInt(IS_DIRTY_LOCAL_DATA_KEY, 0);
            }
        }

        /// <summary>
        /// ユーザーSNSデータ.
        /// </summary>
        public class UserSnsData
        {
            private ObscuredBool _isSnsAccountLogin;

            /// <summary>
            /// アカウント連携しているかどうか
            /// </summary>
            /// <value>The is sns account login.</value>
            public ObscuredBool isSnsAccountLogin
            {
                get { return _isSnsAccountLogin; }
                set { _isSnsAccountLogin = value; }
            }

            /// <summary>
            /// 保存.
            /// </summary>
            public void Save()
            {
                // Stored as 1 when linked and 0 otherwise.
                SavedataManager.SetInt("SNS_ACCOUNT_LOGIN", (_isSnsAccountLogin == false ? 0 : 1));
            }
            /// <summary>
            /// 読込.
            /// </summary>
            public void Load()
            {
                // A missing key defaults to 1, so a device with no saved value reads as linked.
                _isSnsAccountLogin = (SavedataManager.GetInt("SNS_ACCOUNT_LOGIN", 1) == 1);
            }
        }

        /// <summary>
        /// フレンドリストセーブデータ
        /// </summary>
        public class FriendListSaveData
        {
            /// <summary>
            /// The text "-1" is both the default for a missing key and, once parsed, the in-memory
            /// value that the getter treats as not loaded.
            /// </summary>
            public readonly string DEFAULT_TIME = "-1";

            // セーブデータのキー
            private readonly string FRIEND_SAVE_KEY = "FRIEND_SAVE";

            // フレンドリストを聞いた時間
            private ObscuredLong _friendViewTime = -1;

            /// <summary>
            /// フレンドリストを聞いた時間を取得
            /// </summary>
            public ObscuredLong friendViewTime
            {
                // While the value is -1, every read calls Load. This includes the case where -1
                // itself is the stored value.
                get
                {
                    // 初めて取得しようと試みた時、ロードをしてないなら
                    // セーブデータ取得する
                    if (_friendViewTime == -1)
                    {
                        Load();
                    }
                    return _friendViewTime;
                }
            }

            /// <summary>
            /// Updates the time and persists it immediately.
            /// </summary>
            public void SaveFriendListViewTime(long time)
            {
                _friendViewTime = time;
                Save();
            }

            /// <summary>
            /// 保存.
            /// </summary>
            public void Save()
            {
                // Stored as decimal text.
                SavedataManager.SetString(FRIEND_SAVE_KEY, _friendViewTime.ToString());
            }
            /// <summary>
            /// 読込.
            /// </summary>
            public void Load()
            {
                // long.Parse throws if the stored text is not a whole number.
                _friendViewTime = long.Parse(SavedataManager.GetString(FRIEND_SAVE_KEY, DEFAULT_TIME));
            }
        }
		
		
		/// <summary>
		/// カスタムタイトルコールセーブデータ
		/// </summary>
		public partial class CustomTitleCallSaveData
		{
			/// <summary>
			/// Each key holds one comma-joined column. The i-th item of every column together forms
			/// the i-th entry.
			/// </summary>
			private const string GROUP_ID_KEY = "TITLE_CALL_GROUP_ID" ;
            private const string RATE_KEY = "TITLE_CALL_RATE" ;
			private const string BG_ID_KEY = "TITLE_CALL_BG_ID" ;
			private const string BGM_NAME_KEY = "TITLE_CALL_BGM_NAME" ;
			private const string VOICE_FILE_KEY = "TITLE_CALL_VOICE_FILE" ;
			private const string VOICE_INDEX_KEY = "TITLE_CALL_VOICE_INDEX" ;
			private const string START_DATE_KEY = "TITLE_CALL_START_DATE" ;
			private const string END_DATE_KEY = "TITLE_CALL_END_DATE" ;
			
            // リストデータ
            private List<CustomTitleCallInfo>	_customTitleCallInfoList ;

            /// <summary>
            /// 保存.
            /// </summary>
            public void Save()
            {
                // A null list, as after ResetCustomTitleInfo, writes nothing and leaves the stored
                // keys as they are.
                if (_customTitleCallInfoList == null)
                {
                    return;
                }
				string groupIdData = string.Empty ;
                string rateData = string.Empty ;
				string bgIdData = string.Empty ;
				string bgmNameData = string.Empty ;
				string voiceFileData = string.Empty ;
				string voiceIndexData = string.Empty ;
				string startDateData = string.Empty ;
				string endDateData = string.Empty ;

                // Each field is appended with a trailing comma. The loop fills one column per
                // field in step, so positions stay aligned.
                for (int index = 0; index < _customTitleCallInfoList.Count; index++)
                {
					groupIdData = groupIdData + _customTitleCallInfoList[index].groupId + "," ;
                    rateData = rateData + _customTitleCallInfoList[index].rate + ",";
					bgIdData = bgIdData + _customTitleCallInfoList[index].bgId + "," ;
					bgmNameData = bgmNameData + _customTitleCallInfoList[index].bgmName + "," ;
					voiceFileData = voiceFileData + _customTitleCallInfoList[index].voiceFile + "," ;
					voiceIndexData = voiceIndexData + _customTitleCallInfoList[index].voiceIndex + "," ;
					startDateData = startDateData + _customTitleCallInfoList[index].startDate + "," ;
					endDateData = endDateData + _customTitleCallInfoList[index].endDate + "," ;
                }
				// Trim drops the trailing comma. For example, entries with groupId 1 and 2 build
				// "1,2," which becomes "1,2".
				groupIdData = groupIdData.Trim(new char[] {','});
                rateData = rateData.Trim(new char[] { ',' });
                bgIdData = bgIdData.Trim(new char[] { ',' });
				bgmNameData = bgmNameData.Trim(new char[] {','});
				voiceFileData = voiceFileData.Trim(new char[] { ',' });
				voiceIndexData = voiceIndexData.Trim(new char[] { ',' });
				startDateData = startDateData.Trim(new char[] { ',' });
				endDateData = endDateData.Trim(new char[] { ',' });
				
				// 古いデータを削除
				DeleteCustomTitleSaveData () ;
				
				// The old keys are deleted first, and then all eight columns, including rate, are
				// written fresh.
				SavedataManager.SetString(GROUP_ID_KEY, groupIdData) ;
                SavedataManager.SetString(RATE_KEY, rateData);
				SavedataManager.SetString(BG_ID_KEY, bgIdData) ;
				SavedataManager.SetString(BGM_NAME_KEY, bgmNameData) ;
				SavedataManager.SetString(VOICE_FILE_KEY, voiceFileData) ;
				SavedataManager.SetString(VOICE_INDEX_KEY, voiceIndexData) ;
				SavedataManager.SetString(START_DATE_KEY, startDateData) ;
				SavedataManager.SetString(END_DATE_KEY, endDateData) ;
            }

            /// <summary>
            /// 読込.
            /// </summary>
            public void Load()
            {
				// Missing keys read as empty strings and are caught by the emptiness check below.
				string groupIdData = SavedataManager.GetString(GROUP_ID_KEY, string.Empty);
                string rateData = SavedataManager.GetString(RATE_KEY, string.Empty);
				string bgIdData = SavedataManager.GetString(BG_ID_KEY, string.Empty);
				string bgmNameData = SavedataManager.GetString(BGM_NAME_KEY, string.Empty);
				string voiceFileData = SavedataManager.GetString(VOICE_FILE_KEY, string.Empty);
				string voiceIndexData = SavedataManager.GetString(VOICE_INDEX_KEY, string.Empty);
				string startDateData = SavedataManager.GetString(START_DATE_KEY, string.Empty);
				string endDateData = SavedataManager.GetString(END_DATE_KEY, string.Empty);

				// The same trim as Save, so a value stored with stray edge commas still splits to
				// the same items.
				groupIdData = groupIdData.Trim(new char[] {','});
                rateData = rateData.Trim(new char[] { ',' });
                bgIdData = bgIdData.Trim(new char[] { ',' });
				bgmNameData = bgmNameData.Trim(new char[] {','});
				voiceFileData = voiceFileData.Trim(new char[] { ',' });
				voiceIndexData = voiceIndexData.Trim(new char[] { ',' });
				startDateData = startDateData.Trim(new char[] { ',' });
				endDateData = endDateData.Trim(new char[] { ',' });

				// If any column other than rate is empty, the load stops and the in-memory list
				// stays as it was.
				if (string.IsNullOrEmpty (groupIdData)
					|| string.IsNullOrEmpty (bgIdData)
					|| string.IsNullOrEmpty (bgmNameData)
					|| string.IsNullOrEmpty (voiceFileData)
					|| string.IsNullOrEmpty (voiceIndexData)
					|| string.IsNullOrEmpty (startDateData)
					|| string.IsNullOrEmpty (endDateData)
				) 	{
					return;
				}

                var groupIdInfos = groupIdData.Split(new char[] { ',' });
                string[] rateInfos;
                // Without a rate column, every entry gets rate "0", one per group id.
                if (string.IsNullOrEmpty(rateData))
                {
                    int count = groupIdInfos.Length;
                    rateInfos = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        rateInfos[i] = "0";
                    }
                }
                else
                {
                    rateInfos = rateData.Split(new char[] { ',' });
                }
				var bgIds = bgIdData.Split(new char[] {','});
				var bgmNames = bgmNameData.Split(new char[] {','});
				var voiceFiles = voiceFileData.Split(new char[] {','});
				var voiceIndexs = voiceIndexData.Split(new char[] {','});
				var starDates = startDateData.Split(new char[] {','});
				var endDates = endDateData.Split(new char[] {','});

				// The sum of the eight column lengths divided by 8 must equal the group count.
				// Three items in every column give 24 / 8 = 3, which passes.
				float check = (groupIdInfos.Length + rateInfos.Length + bgIds.Length + bgmNames.Length + voiceFiles.Length + voiceIndexs.Length + starDates.Length + endDates.Length) / 8f;
				if(check != groupIdInfos.Length)
				{
					return;
				}

				// The new list replaces the old one only after the count check has passed.
				_customTitleCallInfoList = new List<CustomTitleCallInfo> ();
				// Fields are taken by position. int.Parse throws on any numeric column item that
				// is not an integer.
				for (int i = 0; i < (int)check; i ++) {
					var info = new CustomTitleCallInfo ();
                    int groupId = int.Parse(groupIdInfos[i]);
                    int rate = int.Parse(rateInfos[i]);
                    int bgId = int.Parse(bgIds[i]);
                    string bgmName = bgmNames[i];
                    string voiceFile = voiceFiles[i];
                    int voiceIndex = int.Parse(voiceIndexs[i]);
                    string starDate = starDates[i];
                    string endDate = endDates[i];

                    info.Init(groupId,rate,bgId, bgmName, voiceFile, voiceIndex, starDate, endDate);
                    _customTitleCallInfoList.Add(info);
				}
            }
			/// <summary>
			/// カスタムタイトル情報の追加
			/// </summary>
			/// <param name="groupId">GroupId</param>
            /// <param name="rate">Rate</param>
			/// <param name="bgId">BackGroundId</param>
			/// <param name="bgmName">Cueシート名</param>
			/// <param name="voiceFile">ファイル名</param>
			/// <param name="voiceIndex">Cue名のインデックス</param>
			/// <param name="startDate">カスタムタイトルの再生開始日時</param>
			/// <param name="endDate">カスタムタイトルの再生終了日時</param>
            public void AddCustomTitleCallInfo(int groupId, int rate, int bgId, string bgmName , string voiceFile , int voiceIndex, string startDate, string endDate)
            {
				// An entry missing any of these four strings is dropped without notice.
				if(string.IsNullOrEmpty (bgmName)){
					return ;
				}

				if(string.IsNullOrEmpty (voiceFile)){
					return ;
				}

				if(string.IsNullOrEmpty (startDate)){
					return ;
				}

				if(string.IsNullOrEmpty (endDate)){
					return ;
				}
				long nowTime = TimeUtil.GetServerTimeStamp () ;
				long endTime = TimeUtil.ConvertJstTimeStringToUtc(endDate);
				// An entry whose end time has already passed is not added, but one ending exactly
				// now is. The server timestamp is compared with the end date converted from JST.
				if(nowTime > endTime){
					return ;
				}
                var info = new CustomTitleCallInfo();
                info.Init(groupId, rate, bgId, bgmName, voiceFile, voiceIndex, startDate, endDate);
                // Nothing checks for duplicates, so the same values added twice become two
                // entries, each drawn with its own rate.
                if(_customTitleCallInfoList == null)
                {
                    _customTitleCallInfoList = new List<CustomTitleCallInfo>();
                }
                _customTitleCallInfoList.Add (info) ;
            }
			/// <summary>
			/// カスタムタイトル情報の取得(現在の日時より判定)
			/// </summary>
            private List<CustomTitleCallInfo> GetEnabledCustomTitleSettings()
			{
                var nowTime = TimeUtil.GetServerTimeStamp();

                var enableList = new List<CustomTitleCallInfo>();
                // The lowest groupId is taken over the entries inside their time window, so the
                // lowest active group is used even when a lower group is not active.
                int goupId = int.MaxValue;
                if (_customTitleCallInfoList != null)
                {
                    for (int index = 0; index < _customTitleCallInfoList.Count; index++)
                    {
                        // Entries missing a name or date are skipped here as in
                        // AddCustomTitleCallInfo, since Load can restore entries that the add
                        // checks would have rejected.
                        if (string.IsNullOrEmpty(_customTitleCallInfoList[index].bgmName))
                        {
				            continue ;
			            }
                        if (string.IsNullOrEmpty(_customTitleCallInfoList[index].voiceFile))
                        {
				            continue ;
			            }
                        if (string.IsNullOrEmpty(_customTitleCallInfoList[index].startDate))
                        {
				            continue ;
			            }
                        if (string.IsNullOrEmpty(_customTitleCallInfoList[index].endDate))
                        {
				            continue ;
			            }
                        long startTime = TimeUtil.ConvertJstTimeStringToUtc(_customTitleCallInfoList[index].startDate);
                        long endTime = TimeUtil.ConvertJstTimeStringToUtc(_customTitleCallInfoList[index].endDate);
			            // Both bounds are strict, so an entry is inactive at exactly its start or
			            // its end time.
			            if (startTime < nowTime && nowTime < endTime) {
				            enableList.Add(_customTitleCallInfoList[index]);
			            }
                        if (startTime < nowTime && nowTime < endTime && goupId > _customTitleCallInfoList[index].groupId)
                        {
                            goupId = _customTitleCallInfoList[index].groupId;
                        }
                    }
			    }

                // The second pass keeps only entries in the lowest active group. With active
                // entries in groups 2, 2 and 5, both group 2 entries are returned. With nothing
                // active, enableList is empty and so is the result.
                var list = new List<CustomTitleCallInfo>();
                for (int index = 0; index < enableList.Count; index++)
                {
                    if (enableList[index].groupId == goupId)
                    {
                        list.Add(enableList[index]);
                    }
                }

				return list;
			}
			
			/// <summary>
			/// カスタムタイトルが設定されているか
			/// </summary>
			public bool IsCustomTitleSettings()
            {
                var infos = GetEnabledCustomTitleSettings();
                // This is true only when at least one entry is inside its window.
                return infos.Count > 0;
			}
			/// <summary>
			/// カスタムタイトルの情報を取得
			/// </summary>
			public CustomTitleCallInfo GetCustomTitleCallInfo()
            {
                CustomTitleCallInfo info = null;

                var infos = GetEnabledCustomTitleSettings();
                // maxrate is the sum of the rates of the returned entries.
                int maxrate = 0;
                for (int index = 0; index < infos.Count; index++)
                {
                    maxrate += infos[index].rate;
                }
                if (infos.Count > 0)
                {
                    // The int form of Random.Range excludes its upper bound. With rates 2 and 3,
                    // select is 0 to 4: select 1 gives 1-2=-1 and picks the first entry, while
                    // select 3 gives 3-2=1, then 1-3=-2, and picks the second.
                    int select = UnityEngine.Random.Range(0, maxrate);
                    for (int index = 0; index < infos.Count; index++)
                    {
                        select -= infos[index].rate;
                        if (select < 0)
                        {
                            info = infos[index];
                            break;
                        }
                    }
                    // When every rate is 0, Random.Range(0, 0) returns 0. select then never goes
                    // negative, and this fallback picks the last entry.
                    if (info == null)
                    {
                        info = infos[infos.Count - 1];
                    }
                }
			    if(info == null)
			    {
				    // With no active entry, a blank info is returned instead of null, with null
				    // strings and zero numbers.
				    info = new CustomTitleCallInfo();
			    }
		    	return info ;
			}
			
			/// <summary>
			/// カスタムタイトルの表示に使用するアセットバンドルのリストを取得
			/// </summary>
			public List<string> GetCustomTitleAssetBundlesList()
            {
				var list = new List<string> ();
                var infos = GetEnabledCustomTitleSettings();
                for (int index = 0; index < infos.Count; index++)
                {
                    // For example, bgId 3 gives "title_bg_3.unity3d", and the voice file is looked
                    // up under the v/ folder with an .acb extension.
                    string bgPath = string.Format("title_bg_{0}.unity3d", infos[index].bgId);
                    string voicePath = string.Format("v/{0}.acb", infos[index].voiceFile);
                    // A path is listed only when ResourcesManager reports no such bundle and the
                    // path is not already in the list. A background shared by several entries is
                    // therefore requested once.
                    if (!SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle(bgPath) && !list.Contains(bgPath))
                    {
                        list.Add(bgPath);
                    }
                    if (!SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle(voicePath) && !list.Contains(voicePath))
                    {
                        list.Add(voicePath);
                    }
                }
				return list ;
			}
			
			/// <summary>
			/// カスタムタイトルの設定情報のリセット
			/// </summary>
			public void ResetCustomTitleInfo()
            {
                // After this, Save writes nothing and GetEnabledCustomTitleSettings returns an
                // empty list until entries are added or loaded again.
                _customTitleCallInfoList = null;
				DeleteCustomTitleSaveData () ;
			}
			
			/// <summary>
			/// セーブデータの削除
			/// </summary>
			public void DeleteCustomTitleSaveData()
            {
				// Removes the stored column keys without touching the in-memory list, so a later
				// Save writes that list back.
				SavedataManager.DeleteKey (GROUP_ID_KEY) ;
				SavedataManager.DeleteKey (BG_ID_KEY) ;
				SavedataManager.DeleteKey (BGM_NAME_KEY) ;
				SavedataManager.DeleteKey (VOICE_FILE_KEY) ;
				SavedataManager.DeleteKey (VOICE_INDEX_KEY) ;
				SavedataManager.DeleteKey (START_DATE_KEY) ;
				SavedataManager.DeleteKey (END_DATE_KEY) ;
			}
			
			public partial class CustomTitleCallInfo
            {
                /// <summary>
                /// グループID
                /// </summary>
				private int		_groupId ;
                /// <summary>
                /// 抽選ウエイト
                /// </summary>
                private int _rate;
                /// <summary>
                /// 背景ID
                /// </summary>
				private int		_bgId ;
                /// <summary>
                /// Cueシート名
                /// </summary>
				private string	_bgmName ;
                /// <summary>
                /// ファイル名
                /// </summary>
				private string	_voiceFile ;
                /// <summary>
                /// Cue名のIndex情報
                /// </summary>
				private int		_voiceIndex ;
                /// <summary>
                /// カスタムタイトルの再生開始日時
                /// </summary>
				private string _startDate ;
                /// <summary>
                /// カスタムタイトルの再生終了日時
                /// </summary>
				private string _endDate ;
				private bool _initialized ;
				
				/// <summary>
				/// A blank info from this constructor, as GetCustomTitleCallInfo returns when
				/// nothing is active, keeps null strings and zero numbers.
				/// </summary>
				public CustomTitleCallInfo()
                {
				}
				
                /// <summary>
                /// グループID
                /// </summary>
                public int groupId
                {
                    get
                    {
                        return _groupId;
                    }
                }
                /// <summary>
                /// 抽選ウエイト
                /// </summary>
                public int rate
                {
                    get
                    {
                        return _rate;
                    }
                }
                /// <summary>
                /// 背景ID
                /// </summary>
                public int bgId
                {
                    get
                    {
                        return _bgId;
                    }
                }
                /// <summary>
                /// Cueシート名
                /// </summary>
                public string bgmName
                {
                    get
                    {
                        return _bgmName;
                    }
                }
                /// <summary>
                /// ファイル名
                /// </summary>
                public string voiceFile
                {
                    get
                    {
                        return _voiceFile;
                    }
                }
                /// <summary>
                /// Cue名のIndex情報
                /// </summary>
                public int voiceIndex
                {
                    get
                    {
                        return _voiceIndex;
                    }
                }
                /// <summary>
                /// カスタムタイトルの再生開始日時
                /// </summary>
                public string startDate
                {
                    get
                    {
                        return _startDate;
                    }
                }
                /// <summary>
                /// カスタムタイトルの再生終了日時
                /// </summary>
                public string endDate
                {
                    get
                    {
                        return _endDate;
                    }
                }
            }
        }

    }

} // namespace
