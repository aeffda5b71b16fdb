/// @file RoomItemManager.cs
/// @brief ルームアイテムマネージャー

using UnityEngine;
using System.Collections.Generic;
using Stage.Room;

namespace Stage {
    /// <summary>
    /// Holds the room's placed items in a fixed array of 384 slots, where the slot index identifies
    /// an item across the function table, the sort-order manager and the character AI. Init must
    /// run before Create or any creation method, because those use the managers Init caches. Every
    /// creation path takes a slot, parents the object under the resource manager's item root,
    /// leaves it inactive, then registers it by function type. Every removal path drops the
    /// function-table entry, destroys the GameObject and nulls the slot.
    /// </summary>
    public class RoomItemManager : RoomSingleton<RoomItemManager> {
        private RoomDataManager roomDataManager;
        private RoomResourceManager roomResourceManager;
        private SceneManager sceneManager;

        /// <summary>
        /// The slot array. 384 is also the value the creation methods return when no slot is free.
        /// </summary>
        private RoomItemBase[] _roomItem = new RoomItemBase[384];
        /// <summary>
        /// Records which background-animation SE labels have already fired in the current loop, so
        /// each label plays once per loop.
        /// </summary>
        private RoomItemBgSeManager _bgSeManager = new RoomItemBgSeManager();

        /// <summary>
        /// Slot of the item levelling up in this room; -1 means none. IsNowLevelUp reads it
        /// together with the other-room index.
        /// </summary>
        public int nowLvupItemIndex {
            get {return _nowLvupItemIndex;}
            set {_nowLvupItemIndex = value;}
        }
        private int _nowLvupItemIndex = -1;

        /// <summary>
        /// Other-room counterpart of nowLvupItemIndex, also -1 when unset. GoGetLvupItem resets it
        /// when the serial matches.
        /// </summary>
        public int nowLvupItemIndexOtherRoom {
            get {return _nowLvupItemIndexOtherRoom;}
            set {_nowLvupItemIndexOtherRoom = value;}
        }
        private int _nowLvupItemIndexOtherRoom = -1;

        public string nowLvupItemNameOtherRoom {
            get {return _nowLvupItemNameOtherRoom;}
            set {_nowLvupItemNameOtherRoom = value;}
        }
        private string _nowLvupItemNameOtherRoom = string.Empty;
        
        /// <summary>
        /// Serial ID paired with the other-room level-up index; GoGetLvupItem compares its argument
        /// against this value.
        /// </summary>
        public int nowLvupItemSerialOtherRoom {
            get {return _nowLvupItemSerialOtherRoom;}
            set {_nowLvupItemSerialOtherRoom = value;}
        }
        private int _nowLvupItemSerialOtherRoom = -1;

        /// <summary>
        /// Maps function type to (slot index → item). The inner key is the same slot index used in
        /// _roomItem, so an entry must be removed under the index it was added with.
        /// </summary>
        private Dictionary<RoomDefine.eItemFuncType, Dictionary<int, RoomItemBase>> _roomFuncItemTable = new Dictionary<RoomDefine.eItemFuncType, Dictionary<int, RoomItemBase>>();
        public Dictionary<RoomDefine.eItemFuncType, Dictionary<int, RoomItemBase>> roomFuncItemTable {get {return _roomFuncItemTable;}}

        /// <summary>
        /// Filled by UpdateAllReceiptTarget. Key is the slot index and Value is the placement sort
        /// number, and the list is kept in the order items are received.
        /// </summary>
        private List<KeyValuePair<int, int>> _allReceiptTarget = new List<KeyValuePair<int, int>>();
        public List<KeyValuePair<int, int>> allReceiptTarget {get {return _allReceiptTarget;}}
        /// <summary>
        /// Serial IDs of delivery boxes and ticket boards that qualify as receipt targets. Gifts
        /// are never added here.
        /// </summary>
        private List<int> _allReceiptTargetBox = new List<int>();
        public List<int> allReceiptTargetBox {get {return _allReceiptTargetBox;}}
        /// <summary>
        /// Scratch list reused by GetTouchedItem and cleared at the start of each call.
        /// </summary>
        private List<GameObject> _lstChkCollider = new List<GameObject>();

        /// <summary>
        /// True while either index is set, so a level-up in this room or in the other room both
        /// count.
        /// </summary>
        public bool IsNowLevelUp() {
            if (_nowLvupItemIndex == -1 && _nowLvupItemIndexOtherRoom == -1) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Acts only when an other-room level-up is pending and its serial matches. Otherwise
        /// nothing changes, and the same-room index is never touched.
        /// </summary>
        public void GoGetLvupItem( int serialID ) {
            if (_nowLvupItemIndexOtherRoom != -1 && _nowLvupItemSerialOtherRoom == serialID) {
                _nowLvupItemIndexOtherRoom = -1;
            }    
        }

        /// <summary>
        /// Caches the singletons that Create, the ChangeSprite methods and the creation methods
        /// dereference, then empties every slot.
        /// </summary>
        public void Init() {
            roomDataManager = RoomSingleton<RoomDataManager>.instance;
            roomResourceManager = RoomResourceManager.instance;
            sceneManager = SceneManager.instance;

            for (int i = 0; i < 384; i++) {
                _roomItem[i] = null;
            }
        }

        /// <summary>
        /// Rebuilds the room from roomDataManager: floor, wall and background sprites first, then
        /// one item per setup entry. Slots are assigned 0, 1, 2… in dictionary enumeration order,
        /// so three entries fill slots 0 to 2. No capacity check is made here.
        /// </summary>
        public void Create() {
            roomResourceManager.spriteBuild.Init();
            roomResourceManager.spriteFloor.Init();
            // Runs after both build and floor sprites are initialised, because ChangeSpriteFloor
            // sets the build sprite's visibility from whether it already has a texture.
            // ChangeSpriteBg at the end decides build visibility again.
            ChangeSpriteFloor(roomDataManager.floorData._masterItem);
            roomResourceManager.spriteWall.Init();
            ChangeSpriteWall(roomDataManager.wallData._masterItem);
            ChangeSpriteBg(roomDataManager.bgData._itemID);

            Dictionary<int, RoomWorkTempItemSetData> setData = roomDataManager.setData;
            RoomWorkTempItemSetData work;
            int index = 0;
            foreach(int serialId in setData.Keys) {
                work = setData[serialId];

                RoomItemBase item = CreateItem(work);
                _roomItem[index] = item;
                // The item is put on the "Room" layer and left inactive. It receives its slot
                // index via Create before it is registered by function type.
                item.gameObject.layer = LayerMask.NameToLayer("Room");
                item.transform.parent = roomResourceManager.itemGameObj.transform;
                item.gameObject.SetActive(false);

                item.Create(index, setData[serialId]);

                // Registers the item under the same slot key, which RemoveFuncItem later relies
                // on.
                AddFuncItem(index, item, work);
                ++index;
            }

            // Leaves every sound booth on its idle animation after the rebuild.
            StopSoundBoothAnime();
        }

        /// <summary>
        /// Creates the inner dictionary for a function type the first time it is needed.
        /// Dictionary.Add throws on a duplicate key, so a slot's entry must be removed before that
        /// slot is reused.
        /// </summary>
        private void AddFuncItem(int arrayIndex, RoomItemBase roomItem, RoomWorkTempItemSetData setData) {
            RoomDefine.eItemFuncType type = RoomUtil.MasterToFuncType(setData._masterItem);
            Dictionary<int, RoomItemBase> item = null;
            if (_roomFuncItemTable.ContainsKey(type)) {
                item = _roomFuncItemTable[type];
            } else {
                item = new Dictionary<int, RoomItemBase>();
                _roomFuncItemTable.Add(type, item);
            }
            item.Add(arrayIndex, roomItem);
        }

        /// <summary>
        /// Derives the function type from the item's own master data, the same way AddFuncItem did,
        /// so the slot is removed from the table it was added to.
        /// </summary>
        private void RemoveFuncItem(int arrayIndex, RoomItemBase roomItem) {
            _roomFuncItemTable[RoomUtil.MasterToFuncType(roomItem.workItemData._masterItem)].Remove(arrayIndex);
        }

        /// <summary>
        /// Picks a component class by item type and then by function type, each on a new
        /// GameObject. Some function types also get a voice/text helper: random voice for
        /// producers, and a dedicated helper type for the desk.
        /// </summary>
        private RoomItemBase CreateItem(RoomWorkTempItemSetData setData) {
            RoomItemBase setItem = null;
            RoomItemFuncVoiceTextBase set2Item = null;

            switch (setData._masterItem.type) {
                case RoomDefine.eItemType.Floor:
                    switch (RoomUtil.MasterToFuncType(setData._masterItem)) {
                    case RoomDefine.eItemFuncType.DeliveryBox:
                        setItem = new GameObject().AddComponent<RoomItemFloorDeliveryBox>();
                        break;
                    case RoomDefine.eItemFuncType.TicketBoard:
                        setItem = new GameObject().AddComponent<RoomItemFloorTicketBoard>();
                        break;
                    case RoomDefine.eItemFuncType.Producer:
                        setItem = new GameObject().AddComponent<RoomItemFloor>();
                        set2Item = RoomItemFuncVoiceTextUtil.Create(RoomItemFuncVoiceTextUtil.Type.RandomVoice, setItem);
                        break;
                    // Uses the same level-up floor component as the LevelUp case below, but also
                    // attaches a voice helper.
                    case RoomDefine.eItemFuncType.ChihiroDesk:
                        setItem = new GameObject().AddComponent<RoomItemFloorLevelUp>();
                        set2Item = RoomItemFuncVoiceTextUtil.Create(RoomItemFuncVoiceTextUtil.Type.Chihiro, setItem);
                        break;
                    case RoomDefine.eItemFuncType.SoundBooth:
                        setItem = new GameObject().AddComponent<RoomItemFloorSoundBooth>();
                        break;
                    case RoomDefine.eItemFuncType.Gift:
                        setItem = new GameObject().AddComponent<RoomItemFloorGift>();
                        break;
                    case RoomDefine.eItemFuncType.LevelUp:
                        setItem = new GameObject().AddComponent<RoomItemFloorLevelUp>();
                        break;
                    default:
                        setItem = new GameObject().AddComponent<RoomItemFloor>();
                        break;
                    }
                    break;
                case RoomDefine.eItemType.Wall:
                    // Both branches add RoomItemWall; only a producer also gets the random-voice
                    // helper. AlongTheWall below follows the same pattern.
                    if (RoomUtil.MasterToFuncType(setData._masterItem) == RoomDefine.eItemFuncType.Producer) {
                        setItem = new GameObject().AddComponent<RoomItemWall>();
                        set2Item = RoomItemFuncVoiceTextUtil.Create(RoomItemFuncVoiceTextUtil.Type.RandomVoice, setItem);
                    } else {
                        setItem = new GameObject().AddComponent<RoomItemWall>();
                    }
                    break;
                case RoomDefine.eItemType.AlongTheWall:
                    if (RoomUtil.MasterToFuncType(setData._masterItem) == RoomDefine.eItemFuncType.Producer) {
                        setItem = new GameObject().AddComponent<RoomItemAlongTheWall>();
                        set2Item = RoomItemFuncVoiceTextUtil.Create(RoomItemFuncVoiceTextUtil.Type.RandomVoice, setItem);
                    } else {
                        setItem = new GameObject().AddComponent<RoomItemAlongTheWall>();
                    }
                    break;
            }

            // Called for every item created here; set2Item is still null unless a branch above
            // created a helper.
            setItem.AddFuncVoiceText(set2Item);

            return setItem;
        }

        /// <summary>
        /// Works only under the new spine system and only when the item's animation is loaded. It
        /// unloads that animation from characters in ItemMove or ItemAnime state whose AI targets
        /// this slot. Callers must run it while the slot still holds the item, since characters are
        /// matched by slot index.
        /// </summary>
        private void UnloadAnimation(int itemIndex, RoomWorkTempItemSetData workItemData) {
            if (!WorkDataManager.instance.roomData.isSpineNewSystem) {
                return;
            }

            var chara_mng = RoomCharacterManager.instance;
            var characters = chara_mng.roomCharacter;
            var anime_id = (int) workItemData._masterAnime.playAnimeId;

            // ロードされていなければ何もしない.
            if (!RoomUtil.IsSpineAnimationLoad(anime_id)) {
                return;
            }

            // Only the first useCharacterMax entries of the character array are checked.
            for (int i = 0; i < chara_mng.useCharacterMax; ++i) {
                var c = characters[i];

                switch (c.aiParam.state) {
                // アイテム移動中 or アイテムアニメ中のみ対象.
                case RoomObjectBase.eState.ItemMove:
                case RoomObjectBase.eState.ItemAnime:
                    break;

                default:
                    continue;
                }

                if (itemIndex != c.aiParam.itemIndex) {
                    continue;
                }

                c.UnloadAnimation(anime_id, true);
            }
        }

        /// <summary>
        /// Builds a GameObject named "RoomBgAnime" on the BG layer with a FlashOperate, and
        /// instantiates under it the prefab whose path ends in the four-digit zero-padded Id; Id 12
        /// gives "..._0012". If the master extension defines a background SE for the item, a Bg
        /// callback keyed by itemID is registered and runs when the callback manager runs.
        /// </summary>
        private FlashOperate GetCreateBgAnime(int itemID, MasterRoomItem.RoomBgParam bgParam, int bgId) {
            string itemname = "RoomBgAnime";
            GameObject obj = new GameObject(itemname);
            FlashOperate flashOperate = null;
            flashOperate = obj.AddComponent<FlashOperate>();
            obj.layer = LayerMask.NameToLayer("BG");
            string loadPath = "Anime/RoomBg/pf_fl_room_bg_anime_" + string.Format("{0:D4}", bgParam.Id);
            GameObject load = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<GameObject>(loadPath, true);
            GameObject item = Object.Instantiate(load);
            item.transform.parent = obj.transform;

            // ソートオフセット
            flashOperate.sortOffset = 0;

            // FLASH初期化
            flashOperate.SetFlash();
            flashOperate.CreateMotion(1);
            // Motion 0 is bound to "MOT_all"; the SE callback below fetches motion 0.
            flashOperate.SearchMotion(0, "MOT_all");

            MasterRoomItemExtension.MasterRoomItemExtensionSubBgAnimeSe masterRoomItemExtensionSubBgAnimeSe = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetSubBgAnimeSe(itemID, 0);
            if (masterRoomItemExtensionSubBgAnimeSe != null) {
                MELVEFEN.Main.FlMotion motion = null;
                // bgId is the time-zone value passed from ChangeSpriteBg, cast to the extension's
                // enum to choose the SE sheet id.
                int _bgId = (int)masterRoomItemExtensionSubBgAnimeSe.GetBgAcbId((MasterRoomItemExtension.MasterRoomItemExtensionSubBgAnimeSe.eAcbId)bgId);
                RoomSingleton<RoomFlashCallbackManager>.instance.Add(RoomDefine.eFlashCallbackType.Bg, () => {
                    // The motion is fetched when the callback runs, not when it is registered.
                    motion = flashOperate.GetMotion(0);
                    // すでに設定済みかどうか
                    if (FlashOperate.IsCallbackAlreadySetting(motion, MELVEFEN.Main.FlMotionActionTypes.Start, "se_")) {
                        return;
                    }
                    // At the start of the "loop" label the used-label set is cleared, so every SE
                    // label can fire again on the next loop.
                    motion.SetAction(
                        "loop",
                        () => {
                            _bgSeManager.Clear();
                        },
                        MELVEFEN.Main.FlMotionActionTypes.Start
                    );

                    // Existing start callbacks with the "se_" prefix are cleared before the label
                    // callbacks are registered; together with the guard above, this stops handlers
                    // from stacking when the callback runs again.
                    FlashOperate.ClearCallback(motion, MELVEFEN.Main.FlMotionActionTypes.Start, "se_");
                    FlashOperate.SetLabelCallBackAllStr(
                        motion,
                        (labelName, seName) => {
                            // A label already used in this loop is skipped. The label is marked
                            // used even when sound is off, so muting does not replay it later in
                            // the loop. The sheet name is zero-padded, so _bgId 5 gives
                            // "se_room_bg_0005".
                            if (_bgSeManager.IsUse(labelName)) {
                                return;
                            }
                            _bgSeManager.Use(labelName);
                            if (RoomUtil.IsSoundPlay()) {
                                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(string.Format("se_room_bg_{0:D4}", _bgId), seName);
                            }
                        },
                        MELVEFEN.Main.FlMotionActionTypes.Start,
                        "se_",
                        3
                    );
                }, itemID);
            }
            return flashOperate;
        }

        private void ChangeBg(int itemID, MasterRoomItem.RoomBgParam bgParam, int bgId) {
            // 登録されていたら削除。背景Flashは非同期で出ることがあるので上に持ってきている
            RoomSingleton<RoomFlashCallbackManager>.instance.Remove(RoomDefine.eFlashCallbackType.Bg, itemID);
            // For an animated background: create it, swap it in, then Run so the SE callback just
            // registered executes. For a static background: only the id-based background is set.
            // Both paths destroy the non-default background animation first.
            if (bgParam.IsAnime()) {
                var goAnime = GetCreateBgAnime(itemID, bgParam, bgId);
                // The current non-default animation is destroyed only once a new one exists.
                if (goAnime != null) {
                    sceneManager.DestoryBgAnimeOtherDefault();
                    sceneManager.ChangeBgAnime(goAnime.gameObject, true);
                }
                RoomSingleton<RoomFlashCallbackManager>.instance.Run();
            } else {
                sceneManager.DestoryBgAnimeOtherDefault();
                sceneManager.ChangeBg((int)bgParam.Id, true);
            }
        }

        /// <summary>
        /// Chooses bgParam1, 2 or 3 for day, evening and night. Any other time zone leaves the
        /// background unchanged. The time zone is also passed as bgId for SE selection. The build
        /// sprite is then updated from the same item.
        /// </summary>
        public void ChangeSpriteBg(int itemID) {
            MasterRoomItem.RoomItem roomItem = RoomUtil.GetRoomItemConsiderationChangeItem(itemID);

            switch (roomDataManager.timeZone) {
                case TimeUtil.eTimeZone.DayTime:
                    ChangeBg((int)roomItem.id, roomItem.bgParam1, (int)roomDataManager.timeZone);
                    break;
                case TimeUtil.eTimeZone.Evening:
                    ChangeBg((int)roomItem.id, roomItem.bgParam2, (int)roomDataManager.timeZone);
                    break;
                case TimeUtil.eTimeZone.Night:
                    ChangeBg((int)roomItem.id, roomItem.bgParam3, (int)roomDataManager.timeZone);
                    break;
            }

            if (roomItem.IsHideBuild() == false) {
                MasterRoomItemExtension.MasterRoomItemExtensionBuildScale masterRoomItemExtensionBuildScale = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetBuildScale((int)roomItem.id, RoomItemSpecialId.SubBuildScale, 0);
                // Only the x scale comes from master data, and y stays 1; scaleX 1.5 gives (1.5,
                // 1). Without an extension entry the scale is (1, 1).
                Vector2 scale = masterRoomItemExtensionBuildScale != null ? new Vector2((float)masterRoomItemExtensionBuildScale.scaleX, 1) : Vector2.one;
                // Uses the itemID argument here, while the lookups above use the resolved
                // roomItem.id.
                roomResourceManager.spriteBuild.ChangeMaterial(itemID, SpriteHandle.eMaterialType.Build, roomDataManager.timeZone, scale);
                // The build sprite is shown only when neither the background item nor the current
                // floor item hides the building.
                roomResourceManager.spriteBuild.gameObject.SetActive(roomDataManager.floorData._masterItem.IsHideBuild() == false);
            } else {
                roomResourceManager.spriteBuild.SetHide();
                roomResourceManager.spriteBuild.gameObject.SetActive(false);
            }
        }

        public void ChangeSpriteFloor(MasterRoomItem.RoomItem roomItem) {
            // A transparent floor theme hides both the floor and build sprites and returns before
            // the floor material is changed.
            if (roomItem.type == RoomDefine.eItemType.FloorTheme && RoomUtil.MasterToFuncType(roomItem) == RoomDefine.eItemFuncType.Transparent) {
                roomResourceManager.spriteFloor.gameObject.SetActive(false);
                roomResourceManager.spriteBuild.gameObject.SetActive(false);
                return;
            }
            SpriteHandle spriteBuild = roomResourceManager.spriteBuild;
            // Otherwise the build sprite is shown only if it already has a texture, and the floor
            // material is set from the item id.
            spriteBuild.gameObject.SetActive(spriteBuild.IsSettingTexture());
            roomResourceManager.spriteFloor.ChangeMaterialFloor((int)roomItem.id);
        }

        public void ChangeSpriteWall(MasterRoomItem.RoomItem roomItem) {
            // A transparent wall theme hides the wall sprite and returns before the material is
            // changed.
            if (roomItem.type == RoomDefine.eItemType.WallTheme && RoomUtil.MasterToFuncType(roomItem) == RoomDefine.eItemFuncType.Transparent) {
                roomResourceManager.spriteWall.gameObject.SetActive(false);
                return;
            }
            // 壁には色替えが存在しないので、1を渡しています
            roomResourceManager.spriteWall.ChangeMaterial((int)roomItem.id, SpriteHandle.eMaterialType.Wall, 1);
        }

        /// <summary>
        /// Indexes the array directly, so the index must be 0 to 383. An empty slot returns null.
        /// </summary>
        public RoomItemBase GetRoomItem(int ItemIndex) {
            return _roomItem[ItemIndex];
        }

        /// <summary>
        /// Range-checked variant: both -1 and 384, the failure values of the lookups and creation
        /// methods, return false.
        /// </summary>
        public bool IsRoomItemEnable(int itemIndex) {
            if (itemIndex < 0 || itemIndex >= 384) {
                return false;
            }
            return _roomItem[itemIndex] != null;
        }

        /// <summary>
        /// Scans from slot 0 and returns the first occupied slot with that serial, or null if none
        /// matches.
        /// </summary>
        public RoomItemBase GetRoomItemFromSerialId(int serialID) {
            for (int i = 0; i < 384; i++) {
                if (_roomItem[i] != null) {
                    if (_roomItem[i].serialID == serialID) {
                        return _roomItem[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetRoomItemFromSerialId, but returns the slot index, or -1 when nothing
        /// matches.
        /// </summary>
        public int GetRoomItemIndexFromSerialId(int serialID) {
            for (int i = 0; i < 384; i++) {
                if (_roomItem[i] != null) {
                    if (_roomItem[i].serialID == serialID) {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Null only when no item of that type was ever added. After removals, an empty dictionary
        /// can remain and is returned as is.
        /// </summary>
        public Dictionary<int, RoomItemBase> GetRoomFuncItemTable(RoomDefine.eItemFuncType funcType) {
            if (!_roomFuncItemTable.ContainsKey(funcType)) {
                return null;
            }
            return _roomFuncItemTable[funcType];
        }

        /// <summary>
        /// Takes the first value in dictionary enumeration order, which need not be the lowest
        /// slot. Null when the type has no table.
        /// </summary>
        public RoomItemBase GetRoomFuncItemFirst(RoomDefine.eItemFuncType funcType) {
            Dictionary<int, RoomItemBase> table = GetRoomFuncItemTable(funcType);
            if (table == null) {
                return null;
            }

            Dictionary<int, RoomItemBase>.ValueCollection.Enumerator enu = table.Values.GetEnumerator();
            enu.MoveNext();
            return enu.Current;
        }

        /// <summary>
        /// The slot must hold an item. Animation unload and the forced AI wait run while the slot
        /// and its work data are still valid. The data manager is then told of the receipt. Grid
        /// flags are cleared only when floorFlag is set. After that the balloon, function entry,
        /// GameObject and sort entry are removed, the slot is nulled, and a delayed callback run is
        /// scheduled.
        /// </summary>
        public void ReceiptItem(int itemIndex, bool floorFlag = true) {
            RoomItemBase roomItem = _roomItem[itemIndex];
            UnloadAnimation(itemIndex, roomItem.workItemData);

            roomItem.CharaForceWaitAI(true);

            RoomSingleton<RoomDataManager>.instance.ReceiptItem(roomItem.workItemData);
            if (floorFlag) {
                roomItem.RemoveFlag(roomItem.posNo, roomItem.dirType);
            }
            RoomSingleton<RoomBalloonManager>.instance.Remove(roomItem.charaBalloon);

            RemoveFuncItem(itemIndex, roomItem);

            GameObject.Destroy(roomItem.gameObject);
            RoomSingleton<RoomSortOrderManager>.instance.Remove(itemIndex, roomItem.baseDepth);
            _roomItem[itemIndex] = null;
            RoomSingleton<RoomFlashCallbackManager>.instance.DelayRun(5);
        }

        /// <summary>
        /// Unlike ReceiptItem, this accepts an empty slot, which is still nulled and still
        /// schedules the callback run. It deletes setup data by serial instead of receiving it, and
        /// it neither forces the AI to wait nor clears grid flags.
        /// </summary>
        public void DeleteItem(int itemIndex) {
            RoomItemBase roomItem = _roomItem[itemIndex];
            if (roomItem != null) {
                UnloadAnimation(itemIndex, roomItem.workItemData);
                RoomSingleton<RoomDataManager>.instance.DeleteSetUpItem(roomItem.workItemData._serialID);
                RoomSingleton<RoomSortOrderManager>.instance.Remove(itemIndex, roomItem.baseDepth);
                RoomSingleton<RoomBalloonManager>.instance.Remove(roomItem.charaBalloon);

                RemoveFuncItem(itemIndex, roomItem);

                GameObject.Destroy(roomItem.gameObject);
            }
            _roomItem[itemIndex] = null;

            RoomSingleton<RoomFlashCallbackManager>.instance.DelayRun(5);
        }

        /// <summary>
        /// Uses the lowest empty slot; with slots 0 to 2 filled and 3 empty it returns 3. When all
        /// 384 are full it returns 384 without creating setup data.
        /// </summary>
        public int CreateTakeItem(int itemID, int itemLevel, int posNo, bool isOtherRoomItem = false) {
            for (int i = 0; i < 384; i++) {
                if (_roomItem[i] == null) {
                    // 設置情報設定
                    RoomWorkTempItemSetData workItemData = RoomSingleton<RoomDataManager>.instance.SetUpItem(itemID, itemLevel, posNo, isOtherRoomItem);
                    // 全ての報酬の番号の再設定が必要か
                    ReplaceAllReceiptSortNo(workItemData._allReceiptSortNo);
                    // 設置情報から出力
                    RoomItemBase roomItem = CreateItem(workItemData);
                    _roomItem[i] = roomItem;
                    roomItem.gameObject.layer = LayerMask.NameToLayer("Room");
                    roomItem.transform.parent = roomResourceManager.itemGameObj.transform;
                    roomItem.gameObject.SetActive(false);
                    roomItem.CreateTakeShop(i, workItemData);

                    AddFuncItem(i, roomItem, workItemData);

                    return i;
                }
            }
            return 384;
        }

        /// <summary>
        /// Placement from a saved set: the serial and direction come from the caller, no sort
        /// renumbering is done, and Create is used instead of CreateTakeShop. After registration
        /// the item is moved to posNo and dirType.
        /// </summary>
        public int CreateTakeItemForMySet(int serialID, int itemID, int posNo, RoomDefine.DirType dirType) {
            for (int i = 0; i < 384; i++) {
                if (_roomItem[i] == null) {
                    // 設置情報設定
                    RoomWorkTempItemSetData workItemData = RoomSingleton<RoomDataManager>.instance.SetUpItemForMySet(serialID, itemID, posNo, dirType);
                    // 設置情報から出力
                    RoomItemBase roomItem = CreateItem(workItemData);
                    _roomItem[i] = roomItem;
                    roomItem.gameObject.layer = LayerMask.NameToLayer("Room");
                    roomItem.transform.parent = roomResourceManager.itemGameObj.transform;
                    roomItem.gameObject.SetActive(false);
                    roomItem.Create(i, workItemData);

                    AddFuncItem(i, roomItem, workItemData);
                    roomItem.ChangePosNo(posNo, dirType, false);

                    return i;
                }
            }
            return 384;
        }

        /// <summary>
        /// Shop placement in the lowest free slot, returning 384 when full. Setup data is added
        /// with -1 as its first argument, facing Right. It is renumbered like CreateTakeItem.
        /// </summary>
        public int CreateShopItem(int itemID, int posNo) {
            for (int i = 0; i < 384; i++) {
                if (_roomItem[i] == null) {
                    // 設置情報設定
                    RoomWorkTempItemSetData workItemData = RoomSingleton<RoomDataManager>.instance.AddSetUpData(-1, itemID, 1, 0, posNo, RoomDefine.DirType.Right, 0, -1);
                    ReplaceAllReceiptSortNo(workItemData._allReceiptSortNo);
                    // 設置情報から出力
                    RoomItemBase roomItem = CreateItem(workItemData);
                    _roomItem[i] = roomItem;
                    roomItem.gameObject.layer = LayerMask.NameToLayer("Room");
                    roomItem.transform.parent = roomResourceManager.itemGameObj.transform;
                    roomItem.gameObject.SetActive(false);
                    roomItem.CreateTakeShop(i, workItemData);

                    AddFuncItem(i, roomItem, workItemData);

                    return i;
                }
            }
            return 384;
        }

        /// <summary>
        /// Gives the serial to the lowest slot whose item still has serialID -1, one item per call,
        /// and does nothing if no such item exists. It re-applies that item's position and
        /// direction with the new serial and enables the update API for its item type.
        /// </summary>
        public void EntrySerialID(int serialID) {
            for (int i = 0; i < 384; i++) {
                RoomItemBase roomItem = _roomItem[i];
                if (roomItem != null) {
                    if (roomItem.serialID == -1) {
                        roomItem.UpdateSerialID(serialID);
                        roomItem.ChangePosNo(_roomItem[i].posNo, roomItem.dirType, false);
                        RoomSingleton<RoomDataManager>.instance.SetUpdateApiEnable(roomItem.itemType);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no selection or the selected item is not a sound booth, since
        /// the "as" cast gives null. The selected booth plays its named animation and every other
        /// booth plays idle; matching is by reference.
        /// </summary>
        public void PlaySoundBoothAnime() {
            int index = RoomControllerBaseSingleton.instance.selectItemIndex;
            RoomItemBase roomItem = null;
            if (index != -1) {
                roomItem = GetRoomItem(index) as RoomItemFloorSoundBooth;
            }

            if (roomItem == null) {
                return;
            }

            Dictionary<int, RoomItemBase> table = GetRoomFuncItemTable(RoomDefine.eItemFuncType.SoundBooth);
            if (table == null) {
                return;
            }

            foreach (RoomItemBase item in table.Values) {
                if (item == null) {
                    continue;
                }

                if (roomItem == item) {
                    roomItem.PlayAnimeEx("anime_2001_000_01_0", true);
                    continue;
                }

                item.PlayAnimeEx("idle", true);
            }
        }

        /// <summary>
        /// Puts every registered sound booth back on idle; does nothing if none was ever added.
        /// </summary>
        public void StopSoundBoothAnime() {
            Dictionary<int, RoomItemBase> table = GetRoomFuncItemTable(RoomDefine.eItemFuncType.SoundBooth);
            if (table == null) {
                return;
            }

            foreach (RoomItemBase item in table.Values) {
                if (item == null) {
                    continue;
                }

                item.PlayAnimeEx("idle", true);
            }
        }

        /// <summary>
        /// Gathers every occupied slot whose scale component contains the point, then keeps the one
        /// with the greatest depth. Because the comparison is strict, ties keep the earlier slot,
        /// so depths 3, 7, 7 select the second. Only the winner's collider is switched on. Returns
        /// null when nothing is hit.
        /// </summary>
        public GameObject GetTouchedItem(Vector2 posTouch) {
            _lstChkCollider.Clear();
            GameObject chkResult = null;

            for (int i = 0; i < _roomItem.Length; i++) {
                if (_roomItem[i] != null) {
                    if (_roomItem[i].itemScal.PointInCollider(posTouch)) {
                        _lstChkCollider.Add(_roomItem[i].itemScal.gameObject);
                    }
                }
            }

            // Spine depth takes precedence over sprite depth, and 0 is used when the object has
            // neither.
            delGetRoomItemDepth GetDepth = (GameObject obj) => {
                SpineAnimation spine = obj.GetComponentInChildren<SpineAnimation>();
                if (spine != null) {
                    return spine.depth;
                }
                SpriteHandle sprite = obj.GetComponentInChildren<SpriteHandle>();
                if (sprite != null) {
                    return sprite.depth;
                }
                return 0;
            };

            for (int i = 0; i < _lstChkCollider.Count; i++) {
                if (chkResult != null) {
                    int check = GetDepth(chkResult);
                    int next = GetDepth(_lstChkCollider[i].gameObject);
                    if (check < next) {
                        chkResult = _lstChkCollider[i].gameObject;
                    }
                } else {
                    chkResult = _lstChkCollider[i].gameObject;
                }
            }

            if (chkResult != null) {
                RoomItemScale roomItemScale = chkResult.GetComponent<RoomItemScale>();
                roomItemScale.ColliderOn();
            }
            return chkResult;
        }

        /// <summary>
        /// Only the range is checked; the slot must hold an item.
        /// </summary>
        public void ResetLastSettingFlag(int itemIndex) {
            if (0 <= itemIndex && itemIndex < 384) {
                _roomItem[itemIndex].ResetLastSettingFlag();
            }
        }

        /// <summary>
        /// Rebuilds the bulk-receipt list using the floor, wall and effect filters, and returns bit
        /// flags: 1 means no target, 8 means a box, board or gift still holds contents, and 16
        /// means an item is levelling up. The flags combine: a full delivery box plus a levelling
        /// item and nothing else give 1|8|16 = 25.
        /// </summary>
        public int UpdateAllReceiptTarget(bool floor, bool wall, bool effect) {
            Dictionary<int, RoomWorkTempItemSetData> setupData = roomDataManager.setData;
            int setupDataCount = setupData.Count;
            int useRoomItemCount = 0;
            int checkCount = 0;

            int result = 0;
            int targetCount = 0;
            int allSortNo = 0;
            bool lookEffectExist = false;
            KeyValuePair<int, int> target;
            RoomItemBase roomItem;
            MasterRoomEffect.RoomEffect effectWork = null;

            _allReceiptTarget.Clear();
            _allReceiptTargetBox.Clear();

            while (useRoomItemCount < setupDataCount || checkCount < _roomItem.Length) {
                ++checkCount;
                // checkCount is one ahead of the slot being examined, so checkCount - 1 is the
                // slot index stored in each target.
                roomItem = _roomItem[checkCount - 1];
                if (roomItem == null) {
                    continue;
                }
                ++useRoomItemCount;

                // 消すことができないアイテムは無視
                if (!roomItem.workItemData._masterItem.IsRemove()) {
                    continue;
                }

                // レベルアップアイテムは報酬ではない
                if (roomItem.workItemData._levelUpStartTime != 0) {
                    result |= 16;
                    continue;
                }

                // 演出アイテムは報酬ではない
                effectWork = roomItem.workItemData._masterEffect1;
                // An effect item has a master effect that draws for this item id. It is excluded
                // when effect is false. When it is included, it is added whatever the floor and
                // wall flags say.
                lookEffectExist = effectWork != null && effectWork.CheckDraw((int)roomItem.workItemData._masterItem.id, 0);
                if (!effect && lookEffectExist) {
                    continue;
                }

                // 配置時の番号を取得
                allSortNo = setupData.ContainsKey(roomItem.serialID) ? setupData[roomItem.serialID]._allReceiptSortNo : 0;

                switch (roomItem.type) {
                case RoomItemBase.eType.Floor:
                case RoomItemBase.eType.FloorLevelUp:
                case RoomItemBase.eType.FloorSoundBooth:
                    if (floor || lookEffectExist) {
                        target = new KeyValuePair<int, int>(checkCount - 1, allSortNo);
                        _allReceiptTarget.Add(target);
                    }
                    break;
                case RoomItemBase.eType.Wall:
                case RoomItemBase.eType.AlongTheWall:
                    if (wall || lookEffectExist) {
                        target = new KeyValuePair<int, int>(checkCount - 1, allSortNo);
                        _allReceiptTarget.Add(target);
                    }
                    break;
                // Boxes and ticket boards qualify only when empty, and are also recorded in
                // _allReceiptTargetBox. A non-empty one sets flag 8 instead of being added.
                case RoomItemBase.eType.FloorDeliveryBox:
                    if (floor || lookEffectExist) {
                        if (((RoomItemFloorDeliveryBox)roomItem).deliveryBoxNum == 0) {
                            target = new KeyValuePair<int, int>(checkCount - 1, allSortNo);
                            _allReceiptTarget.Add(target);
                            _allReceiptTargetBox.Add(roomItem.serialID);
                        } else {
                            result |= 8;
                        }
                    }
                    break;
                case RoomItemBase.eType.FloorTicketBoard:
                    if (floor || lookEffectExist) {
                        if (((RoomItemFloorTicketBoard)roomItem).ticketNum == 0) {
                            target = new KeyValuePair<int, int>(checkCount - 1, allSortNo);
                            _allReceiptTarget.Add(target);
                            _allReceiptTargetBox.Add(roomItem.serialID);
                        } else {
                            result |= 8;
                        }
                    }
                    break;
                case RoomItemBase.eType.FloorGift:
                    if (floor || lookEffectExist) {
                        if (((RoomItemFloorGift)roomItem).giftNum == 0) {
                            target = new KeyValuePair<int, int>(checkCount - 1, allSortNo);
                            _allReceiptTarget.Add(target);
                        } else {
                            result |= 8;
                        }
                    }
                    break;
                }
            }

            // 報酬を受け取る順で並び変える
            targetCount = _allReceiptTarget.Count;
            if (1 < targetCount) {
                // 報酬の配置された番号が高いもの順に並び変える
                _allReceiptTarget.Sort((a, b) => {
                    if (a.Value == b.Value) {
                        // 新規部屋追加アイテムのソート番号が同じので、
                        // 配置された番号が高いもの順に並び変える
                        return _roomItem[b.Key].serialID - _roomItem[a.Key].serialID;
                    } else {
                        return b.Value - a.Value;
                    }
                });
            } else if (targetCount < 1) {
                // 報酬なし
                result |= 1;
            }
            return result;
        }

        /// <summary>
        /// Applies the same removability, level-up and empty-container rules as
        /// UpdateAllReceiptTarget, without the floor, wall and effect filters, and returns at the
        /// first match. The scan stops after seeing as many occupied slots as there are setup
        /// entries, or at the end of the array.
        /// </summary>
        public bool IsExistReceiptItem() {
            int setupDataCount = roomDataManager.setData.Count;
            int itemTableCount = _roomItem.Length;
            int useRoomItemCount = 0;
            int checkCount = 0;
            RoomItemBase roomItem;

            while (useRoomItemCount < setupDataCount && checkCount < itemTableCount) {
                ++checkCount;
                roomItem = _roomItem[checkCount - 1];
                if (roomItem == null) {
                    continue;
                }
                ++useRoomItemCount;

                // 消すことができないアイテムは無視
                if (!roomItem.workItemData._masterItem.IsRemove()) {
                    continue;
                }

                // レベルアップアイテムは報酬ではない
                if (roomItem.workItemData._levelUpStartTime != 0) {
                    continue;
                }

                // 報酬になるものがいるか
                switch (roomItem.type) {
                case RoomItemBase.eType.Floor:
                case RoomItemBase.eType.Wall:
                case RoomItemBase.eType.FloorLevelUp:
                case RoomItemBase.eType.FloorSoundBooth:
                case RoomItemBase.eType.AlongTheWall:
                    return true;
                case RoomItemBase.eType.FloorDeliveryBox:
                    if (((RoomItemFloorDeliveryBox)roomItem).deliveryBoxNum == 0) {
                        return true;
                    }
                    break;
                case RoomItemBase.eType.FloorTicketBoard:
                    if (((RoomItemFloorTicketBoard)roomItem).ticketNum == 0) {
                        return true;
                    }
                    break;
                case RoomItemBase.eType.FloorGift:
                    if (((RoomItemFloorGift)roomItem).giftNum == 0) {
                        return true;
                    }
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// When the data manager reports that this sort number needs renumbering, it renumbers all
        /// data, and each occupied slot then refreshes only its sort number. The loop stops once
        /// the count of occupied slots reaches the count of setup entries.
        /// </summary>
        private void ReplaceAllReceiptSortNo(int sortNo) {
            // 全ての報酬アイテムのソートNoを入れ替えが必要ではないなら処理を抜ける
            if (!RoomSingleton<RoomDataManager>.instance.isNeedSortNoReplace(sortNo)) {
                return;
            }

            int setupDataCount = roomDataManager.setData.Count;
            int useRoomItemCount = 0;
            int itemTableCount = _roomItem.Length;
            int checkCount = 0;
            RoomItemBase roomItem = null;

            // 全ての報酬アイテムのソート番号の変更
            roomDataManager.ReplaceAllReceiptSortNo();

            // 変更した番号を再設定する
            while (useRoomItemCount < setupDataCount && checkCount < itemTableCount) {
                roomItem = _roomItem[checkCount++];
                if (roomItem != null) {
                    ++useRoomItemCount;
                    roomItem.UpdateWorkItemDataOnlySortNo();
                }
            }
        }

        /// <summary>
        /// 該当シリアルIDのアイテムを部屋見る用にセットを行う
        /// </summary>
        /// <param name="serialID"></param>
        public void MySetReceiptItem(int serialID) {
            int itemIndex = GetRoomItemIndexFromSerialId(serialID);
            RoomItemBase roomItem = itemIndex != -1 ? GetRoomItem(itemIndex) : null;
            if (roomItem != null) {
                roomItem.CharaForceWaitAI(true);
                RoomSingleton<RoomDataManager>.instance.ReceiptItemOnlySetData(roomItem.workItemData);
                roomItem.RemoveFlag(roomItem.posNo, roomItem.dirType);
                RoomSingleton<RoomBalloonManager>.instance.Remove(roomItem.charaBalloon);
                RemoveFuncItem(itemIndex, roomItem);

                GameObject.Destroy(roomItem.gameObject);
                RoomSingleton<RoomSortOrderManager>.instance.Remove(itemIndex, roomItem.baseDepth);
                _roomItem[itemIndex] = null;
            }
        }

        /// <summary>
        /// シリアルIDのアイテムを部屋見る用にセットして良いか確認を行う
        /// </summary>
        /// <param name="serialID"></param>
        public bool CanMySetReceipt(int serialID) {
            int itemIndex = GetRoomItemIndexFromSerialId(serialID);
            RoomItemBase roomItem = GetRoomItem(itemIndex);
            // すべての報酬の中から外す条件かどうかを切り分けるために、切り分けた条件こちらから先持ってきています
            // ここではレベルアップ中が省かれていて、FloorDeliveryBoxのnumチェックが加わっただけなので問題ないハズ
            if (roomItem.workItemData._masterItem.IsRemove() == false || roomItem.workItemData._levelUpStartTime != 0) {
                return false;
            }

            switch (roomItem.type) {
            case RoomItemBase.eType.FloorDeliveryBox:
                if (0 < ((RoomItemFloorDeliveryBox)roomItem).deliveryBoxNum) {
                    return false;
                }
                break;
            case RoomItemBase.eType.FloorTicketBoard:
                if (0 < ((RoomItemFloorTicketBoard)roomItem).ticketNum) {
                    return false;
                }
                break;
            case RoomItemBase.eType.FloorGift:
                if (0 < ((RoomItemFloorGift)roomItem).giftNum) {
                    return false;
                }
                break;
            }
            return true;
        }

        /// <summary>
        /// Signature of the depth lookup built inside GetTouchedItem.
        /// </summary>
        public delegate int delGetRoomItemDepth(GameObject obj);
        static delGetRoomItemDepth crh; 
    }
}
