using System.Collections;
using System.Linq;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A floor item put on the room's map the way the room does it, read back as the room reads the map.
    [Collection("Engine")]
    public class RoomTests
    {
        // A 2x2 item facing right, anchored at cell 37 (x 5, y 2).
        private static RoomItemFloor MakeItem(int itemIndex, MasterRoomItemAnime.RoomItemAnime anime)
        {
            var data = new RoomWorkTempItemSetData();
            data.Init();
            data._posNo = 37;
            data._dirType = RoomDefine.DirType.Right;
            data._masterAnime = anime;

            // An inactive object: no Awake, which would look for the scene manager.
            var go = new GameObject("item");
            go.SetActive(false);
            var item = go.AddComponent<RoomItemFloor>();
            // The fields RoomItemBase.Create fills from the item's master row.
            Set(item, "_workItemData", data);
            Set(item, "_itemIndex", itemIndex);
            Set(item, "_width", 2);
            Set(item, "_height", 2);
            return item;
        }

        internal static void Set(RoomItemBase item, string name, object value)
        {
            typeof(RoomItemBase).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(item, value);
        }

        // What RoomScene and the room controller do before the items are placed.
        private static RoomMapDataManager NewMap()
        {
            new GameObject("_System").AddComponent<TempData>();
            RoomSingleton<RoomMapDataManager>.DeleteInstance();
            RoomSingleton<RoomMapDataManager>.CreateInstance().Create();
            return RoomSingleton<RoomMapDataManager>.instance;
        }

        [Fact]
        public void PlacedItemBlocksItsFootprintAndOffersItsSpotUntilRemoved()
        {
            Engine.Reset();
            RoomMapDataManager map = NewMap();
            // One animation spot two rows in front of the anchor: cell 69.
            RoomItemFloor item = MakeItem(4, new MasterRoomItemAnime.RoomItemAnime(posX1IsNull: false, posX1: 0, posY1IsNull: false, posY1: 2));
            item.AddPosFlag(item.posNo, item.dirType);

            foreach (int cell in new[] { 37, 36, 53, 52 })
            {
                Assert.False(map.IsWalk(cell));
                Assert.Equal(4, map.GetFloorData(cell).itemIndex);
            }
            foreach (int cell in new[] { 38, 35, 21, 69 })
            {
                Assert.True(map.IsWalk(cell));
            }
            Assert.True(map.IsAnime(69));
            Assert.Equal(4, map.GetRoomMapAnimeData(69).animeDataList[0]._itemIndex);
            Assert.False(map.IsAnime(70));

            item.RemoveFlag(item.posNo, item.dirType);

            foreach (int cell in new[] { 37, 36, 53, 52 })
            {
                Assert.True(map.IsWalk(cell));
                Assert.Equal(-1, map.GetFloorData(cell).itemIndex);
            }
            Assert.False(map.IsAnime(69));
        }

        // In the room scene a combined (Multi) item takes its spots only when all of them lie on the map.
        [Theory]
        [InlineData(3, true)]
        [InlineData(14, false)]
        public void InTheRoomSceneACombinedItemTakesAllItsSpotsOrNone(int secondSpotY, bool taken)
        {
            Engine.Reset();
            Engine.SceneLoader = name => true;
            Engine.LoadScene("Room", false);
            Engine.SceneLoader = null;
            RoomMapDataManager map = NewMap();
            RoomItemFloor item = MakeItem(4, new MasterRoomItemAnime.RoomItemAnime(isReservePos: (int)RoomDefine.eAnimeReverseType.Multi,
                posX1IsNull: false, posX1: 0, posY1IsNull: false, posY1: 2, posX2IsNull: false, posX2: 0, posY2IsNull: false, posY2: secondSpotY));

            item.AddPosFlag(item.posNo, item.dirType);

            Assert.False(map.IsWalk(37));
            Assert.Equal(taken ? 2 : 0, Enumerable.Range(0, 256).Count(map.IsAnime));
            Assert.Equal(taken, map.IsAnime(69));
        }

        // The own room's shop: a background theme's buy popup is answered "buy and set", the buy goes
        // to the server and its reply becomes the room's background and the player's money.
        [Fact]
        public void BuyingAThemeInTheShopSendsTheBuyAndTheReplyBecomesTheRoomsBackground()
        {
            RoomController room = SetUpMyRoom();
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"serial_id\":777,\"gold\":4000,\"delivery_box\":null,\"ticket_board\":null}")))
            {
                // What the shop panel's buy button leads to: state Shop, then the item is taken.
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop;
                room.CreateItem(RoomItemPanel.ePanelType.SHOP, ThemeId, 1, false);
                Popup confirm = OpenedFrame("_popupTitleS");

                Press(confirm, 1);
                Loopback.RunUntil(() => RoomDataManager.instance.bgData._serialID == 777, "the buy reply was not applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(ThemeId, (int)request.body["room_item_id"]);
                Assert.Equal(0, (int)request.body["own_num"]);
                Assert.Equal(ThemeId, RoomDataManager.instance.bgData._itemID);
                Assert.Equal(4000, (int)WorkDataManager.instance.userData.userData.money);
                // The buy popup gave way to the bought popup; the room stays in the shop.
                Assert.Equal(1, RoomUIManager.instance.openPopupCount);
                Assert.Equal(RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop, room.state);
            }
        }

        // A room error code from the server answers the buy: nothing is applied and the room's
        // error popup opens, the one whose OK reloads the room, as the other room's controller does.
        [Fact]
        public void ARoomErrorCodeOnABuyOpensTheRoomsErrorPopup()
        {
            RoomController room = SetUpMyRoom();
            using (new Loopback(r => Loopback.Reply(1302, "[]")))
            {
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop;
                room.CreateItem(RoomItemPanel.ePanelType.SHOP, ThemeId, 1, false);
                Press(OpenedFrame("_popupTitleS"), 1);
                Loopback.RunUntil(() => Stage.SceneManager.instance.IsErrorPopup(), "no error popup");

                Assert.Equal(-1, RoomDataManager.instance.bgData._itemID);
                Assert.Equal(5000, (int)WorkDataManager.instance.userData.userData.money);
                SimplePopup error = (SimplePopup)typeof(Stage.SceneManager).GetField("_errorPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Stage.SceneManager.instance);
                UILabel title = (UILabel)typeof(SimplePopup).GetField("_titleText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(error);
                UILabel explain = (UILabel)typeof(SimplePopup).GetField("_explainText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(error);
                Assert.Equal(MasterDataManager.instance.GetStaticText(StaticText.TextId.ServerError9997), title.text);
                Assert.Equal(MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0090), explain.text);
            }
        }

        // A saved my set is put back: the load confirmation's "yes" lays it out in the room and
        // shows the preview's buttons; "decide" sends the room to the server, whose reply (a
        // delivery box the room now holds) goes into the room's data.
        [Fact]
        public void LoadingAMySetPreviewsItAndItsDecideSendsTheRoomAndAppliesTheReply()
        {
            RoomController room = SetUpMyRoom();
            // The delivery box the reply brings gets its local notification.
            GameObject.Find("_Game").AddComponent<PushNotificationManager>();
            Engine.Frame();
            MySetData mySet = new MySetData();
            mySet.mysetName = "Set 1";
            mySet.AddMySetDataFloorTheme(-1);
            mySet.AddMySetDataWallTheme(-1);
            mySet.AddMySetDataBackTheme(-1);
            RoomDataManager.instance.mySetData[1] = mySet;
            string reply = "{\"effect_info\":{},\"delivery_info\":[{\"delivery_box\":{\"serial_id\":900,\"parcel_num\":3,\"stock_sec\":60,\"last_calc_time\":100}}]}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                // What the my set list's load button leaves: the chosen set and its confirmation.
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetConfirm;
                room.mysetSeledctId = 1;
                var answers = (System.Collections.Generic.Dictionary<RoomUIManager.ePopupType, System.Collections.Generic.List<EventDelegate>>)typeof(RoomUIManager)
                    .GetField("_popupButtonEventDelegateDatas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                answers[RoomUIManager.ePopupType.MYSET_CONFIRM_LOAD][1].Execute();
                Assert.Equal(RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetPreview, room.state);
                Assert.Empty(server.requests);

                RoomItemButton row = ((RoomItemButton[])typeof(RoomItemButtonManager).GetField("_roomItemButton", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(RoomItemButtonManager.instance)).Single(b => b.activeFlag);
                GameObject[] buttons = (GameObject[])typeof(RoomItemButton).GetField("_buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row);
                RoomSingleton<RoomTouchEventManager>.instance.Update();
                EventDelegate.Execute(buttons[0].GetComponent<StageButton2D>().onClick);
                Loopback.RunUntil(() => RoomDataManager.instance.deliveryBoxData.ContainsKey(900), "the my set update reply was not applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(1, (int)request.body["room_id"]);
                Assert.Equal(3, RoomDataManager.instance.deliveryBoxData[900]._parcelNum);
            }
        }

        // The room's "receive all" button gathers what each delivery box holds into one request;
        // the reply's box becomes the room's data and its rewards are listed in the result popup.
        [Fact]
        public void ReceiveAllSendsEachFullBoxAndListsTheRewards()
        {
            RoomController room = SetUpMyRoom();
            Loopback.SetField(WorkDataManager.instance, "_presentData", new WorkPresentData());
            GameObject.Find("_Game").AddComponent<PushNotificationManager>();
            Engine.Frame();
            RoomItemFloorDeliveryBox box = FullDeliveryBox(900, 3);
            RoomItemManager.instance.roomFuncItemTable[RoomDefine.eItemFuncType.DeliveryBox] = new System.Collections.Generic.Dictionary<int, RoomItemBase> { { 0, box } };
            string reply = "[{\"delivery_box\":{\"serial_id\":900,\"parcel_num\":0,\"stock_sec\":0,\"last_calc_time\":200},\"item_list\":[],"
                + "\"gacha_result\":[{\"reward_type\":7,\"reward_id\":" + ThemeId + ",\"reward_number\":2}],\"first_parcel_unixtime\":150,\"present_count\":1}]";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                StageButton2D button = (StageButton2D)typeof(RoomUIManager).GetField("_allReceiveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually;
                RoomSingleton<RoomTouchEventManager>.instance.Update();
                EventDelegate.Execute(button.onClick);
                Loopback.RunUntil(() => RoomDataManager.instance.deliveryBoxData.ContainsKey(900), "the receive all reply was not applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(900, (int)request.body["receive_info"][0]["serial_id"]);
                Assert.Equal(3, (int)request.body["receive_info"][0]["get_num"]);
                Assert.Equal(0, RoomDataManager.instance.deliveryBoxData[900]._parcelNum);
                Assert.Equal(200, RoomDataManager.instance.deliveryBoxData[900]._lastCalcTime);
                Assert.Equal(1, (int)WorkDataManager.instance.presentData.presentNumber);
                OpenedFrame("_popupNoTitleS");
                RoomPopupAllReceive popup = (RoomPopupAllReceive)typeof(RoomUIManager).GetField("_popupAllReceive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                Assert.Equal("Blue sky", ((UILabel)typeof(RoomPopupAllReceive).GetField("_labelReceiveItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).text);
                Assert.Equal(RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually, room.state);
            }
        }

        // A my set's new name: the rename popup's "change" sends it, the reply renames the set and
        // the popup that tells of the change opens.
        [Fact]
        public void RenamingAMySetSendsTheNameAndTheReplyRenamesTheSet()
        {
            RoomController room = SetUpMyRoom();
            MySetData mySet = new MySetData();
            mySet.mysetName = "Set 1";
            RoomDataManager.instance.mySetData[1] = mySet;
            // The rename popup's contents as the list plate's rename button leaves them, the new name typed in.
            GameObject renameObject = new GameObject("Rename");
            renameObject.SetActive(false);
            RoomPopupRename rename = renameObject.AddComponent<RoomPopupRename>();
            rename._renameInput = new GameObject("Input").AddComponent<UIInput>();
            rename._renameInput.label = new GameObject("InputLabel").AddComponent<UILabel>();
            rename._renameInput.value = "Blue room";
            Loopback.SetField(RoomUIManager.instance, "_popupRename", rename);
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]")))
            {
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetConfirm;
                room.mysetSeledctId = 1;
                var answers = (System.Collections.Generic.Dictionary<RoomUIManager.ePopupType, System.Collections.Generic.List<EventDelegate>>)typeof(RoomUIManager)
                    .GetField("_popupButtonEventDelegateDatas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                answers[RoomUIManager.ePopupType.MYSET_RENAME][1].Execute();
                Loopback.RunUntil(() => mySet.mysetName == "Blue room", "the rename reply was not applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(1, (int)request.body["layout_id"]);
                Assert.Equal("Blue room", (string)request.body["name"]);
                OpenedFrame("_popupNoTitleS");
                RoomPopupChangeNameConfirm told = (RoomPopupChangeNameConfirm)typeof(RoomUIManager).GetField("_popupChangeNameConfirm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                Assert.Equal(MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0207), ((UILabel)typeof(RoomPopupChangeNameConfirm).GetField("_labelText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(told)).text);
            }
        }

        // Saving the room into a my set that the server turns down leaves the set as it was and
        // opens the room's error popup.
        [Fact]
        public void AMySetSaveTheServerTurnsDownLeavesTheSetAsItWas()
        {
            RoomController room = SetUpMyRoom();
            MySetData mySet = new MySetData();
            mySet.saveTime = 100;
            mySet.AddMySetDataFloor(ThemeId, 1, 37);
            RoomDataManager.instance.mySetData[1] = mySet;
            using (Loopback server = new Loopback(r => Loopback.Reply(1302, "[]")))
            {
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetConfirm;
                room.mysetSeledctId = 1;
                var answers = (System.Collections.Generic.Dictionary<RoomUIManager.ePopupType, System.Collections.Generic.List<EventDelegate>>)typeof(RoomUIManager)
                    .GetField("_popupButtonEventDelegateDatas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                answers[RoomUIManager.ePopupType.MYSET_CONFIRM_OVER_WRITE][1].Execute();
                Loopback.RunUntil(() => Stage.SceneManager.instance.IsErrorPopup(), "no error popup");

                Assert.Equal(1, (int)server.requests.Single().body["layout_id"]);
                Assert.Equal(ThemeId, mySet.mySetItemListFloor.Single().itemID);
                Assert.Equal(100, mySet.saveTime);
            }
        }

        // Another player's room whose reply leaves out the optional room idols and liked flag
        // opens with the player's idols, as not liked yet today.
        [Fact]
        public void AnOtherRoomReplyWithoutItsOptionalKeysOpensAsNotLikedYet()
        {
            SetUpMyRoom();
            SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag = true;
            RoomOtherTask task = new RoomOtherTask();
            task.SetParameter(false);
            string reply = "{\"item_list\":[],\"room_info\":{\"floor\":[],\"wall\":[],\"theme\":[]},\"unit_card_ids\":[],"
                + "\"main_room_id\":1,\"room_id\":1,\"max_room_num\":1,\"room_unit_list\":[{\"room_id\":1,\"name\":\"Their room\"}]}";
            using (new Loopback(r => Loopback.Reply(1, reply)))
            {
                Assert.NotNull(Loopback.Send(task).success);
            }

            Assert.False(SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag);
            Assert.Equal("Their room", RoomDataManager.instance.GetRoomName(1));
        }

        // The room's new name: the room rename popup's "change" sends it, the reply renames the
        // room and its name label, and the popup that tells of the new name opens.
        [Fact]
        public void RenamingTheRoomSendsTheNameAndTheReplyRenamesTheRoom()
        {
            RoomController room = SetUpMyRoom();
            RoomDataManager.instance.SetRoomNumMax(1);
            RoomDataManager.instance.SetRoomData(new RoomData(1, "Room 1"));
            typeof(MasterDataManager).GetProperty("masterString").SetValue(MasterDataManager.instance, new MasterString(new ArrayList()));
            Loopback.SetField(WorkDataManager.instance, "_favoriteData", new WorkFavoriteData());
            GameObject renameObject = new GameObject("Rename");
            renameObject.SetActive(false);
            RoomPopupRename rename = renameObject.AddComponent<RoomPopupRename>();
            rename._renameInput = new GameObject("Input").AddComponent<UIInput>();
            rename._renameInput.label = new GameObject("InputLabel").AddComponent<UILabel>();
            rename._renameInput.value = "Blue room";
            Loopback.SetField(RoomUIManager.instance, "_popupRename", rename);
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]")))
            {
                var answers = (System.Collections.Generic.Dictionary<RoomUIManager.ePopupType, System.Collections.Generic.List<EventDelegate>>)typeof(RoomUIManager)
                    .GetField("_popupButtonEventDelegateDatas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                answers[RoomUIManager.ePopupType.ROOM_RENAME][1].Execute();
                Loopback.RunUntil(() => RoomDataManager.instance.GetRoomName(1) == "Blue room", "the rename reply was not applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(1, (int)request.body["room_id"]);
                Assert.Equal("Blue room", (string)request.body["name"]);
                Assert.False(request.body.Keys.Contains("main_flag"));
                Assert.Equal("Blue room", WorkDataManager.instance.favoriteData.GetRoomName(0));
                UILabel roomName = (UILabel)typeof(RoomUIManager).GetField("_roomRenameLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                Assert.Equal("Blue room", roomName.text);
                OpenedFrame("_popupNoTitleS");
                RoomPopupChangeNameConfirm told = (RoomPopupChangeNameConfirm)typeof(RoomUIManager).GetField("_popupChangeNameConfirm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                Assert.Equal(MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0147), ((UILabel)typeof(RoomPopupChangeNameConfirm).GetField("_labelText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(told)).text);
            }
        }

        // An idol's animation file that does not load frees the spine load queue, so the next
        // animation loads.
        [Fact]
        public void AMissingSpineAnimationFileFreesTheLoadQueue()
        {
            WorkDataManager work = WorkScene.SetUp();
            Loopback.SetField(work, "_roomData", new WorkRoomData());
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            new GameObject("StageSpineLoader").AddComponent<StageSpineLoader>();
            StageSpineResourceManager spine = new StageSpineResourceManager();
            spine.StartLoadAnimation(new StageSpineResourceManager.LoadDataRequest(1, "missing", new SkeletonDataAsset(), null, null, null));
            Engine.Frame();

            Assert.False(spine.isRunNowAction);
        }

        // An idol's item voice balloon moved by the item's offset stays at that offset when its
        // depth is set again.
        [Fact]
        public void ABalloonKeepsItsMoveOffsetWhenItsDepthIsSetAgain()
        {
            Engine.Reset();
            GameObject balloonObject = new GameObject("Balloon");
            balloonObject.AddComponent<UISprite>();
            RoomCharacterBalloon balloon = Prefab.Fill(balloonObject.AddComponent<RoomCharacterBalloon>());
            balloon.transform.localPosition = (Vector3)RoomDefine.BALLOON_POS;
            balloon.SetAddMovePos(new Vector3(20f, 10f));

            balloon.SetDepth(7000);
            balloon.SetDepth(7010);

            Assert.Equal(new Vector3(20f, 140f, -701f), balloon.transform.localPosition);
        }

        // An item turned to face left through its direction has its culling grid laid out facing
        // left.
        [Fact]
        public void ANewDirectionLaysTheItemOutForThatDirection()
        {
            WorkData.SetUp("_roomData");
            WorkData.SetMaster("masterRoomItem", new MasterRoomItem(new ArrayList()));
            RoomSingleton<RoomGridManager>.DeleteInstance();
            RoomSingleton<RoomGridManager>.CreateInstance();
            RoomItemFloor item = MakeItem(4, new MasterRoomItemAnime.RoomItemAnime());
            // The roots, scale and parts that RoomItemBase.Create makes, and its floor grid of 2x2 cells.
            typeof(RoomItemBase).GetMethod("CreateRootObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, null);
            Set(item, "_itemType", RoomDefine.eItemType.Floor);
            RoomGridManager.GridObject[] grids = new RoomGridManager.GridObject[4];
            for (int i = 0; i < grids.Length; i++) grids[i]._gameObject = new GameObject("Grid" + i);
            Set(item, "_cullingGridObjects", grids);
            GameObject gridRoot = (GameObject)typeof(RoomItemBase).GetField("_cullingGridRootObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(item);

            item.dirType = RoomDefine.DirType.Left;

            Assert.Equal(RoomDefine.DirType.Left, item.dirType);
            Assert.Equal(-1f, gridRoot.transform.localScale.x);
        }

        // The storing popup of an item that is shown as its change item while the change runs
        // takes the change item's thumbnail from the change item's atlas.
        [Fact]
        public void TheStoredPopupShowsTheChangeItemsThumbnail()
        {
            WorkData.SetUp("_roomData");
            ArrayList item = ThemeRow();
            item[(int)MasterRoomItem.RoomItem.eParam.changeId] = "5002";
            item[(int)MasterRoomItem.RoomItem.eParam.changeTermStart] = "2000-01-01 00:00:00";
            item[(int)MasterRoomItem.RoomItem.eParam.changeTermEnd] = "2099-01-01 00:00:00";
            ArrayList change = ThemeRow();
            change[(int)MasterRoomItem.RoomItem.eParam.Id] = "5002";
            change[(int)MasterRoomItem.RoomItem.eParam.imageGroup] = "7";
            WorkData.SetMaster("masterRoomItem", new MasterRoomItem(new ArrayList { item, change }));
            WorkDataManager.instance.roomData.shopNewTimeStampTime = TimeUtil.ToUnixTime("2020-01-01 00:00:00");
            GameObject resource = new GameObject("RoomResource");
            resource.SetActive(false);
            RoomResourceManager resources = resource.AddComponent<RoomResourceManager>();
            Loopback.SetField(resources, "_roomMask", new GameObject("Mask"));
            resource.SetActive(true);
            UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            atlas.spriteList.Add(new UISpriteData { name = "005002_1", width = 128, height = 128 });
            resources.roomItemThumbnailDic[7] = atlas;
            RoomPopupStoreConclude popup = Prefab.Make<RoomPopupStoreConclude>("StoreConclude");
            popup.Init();

            popup.Reset(ThemeId, 1);

            UISprite thumbnail = (UISprite)typeof(RoomPopupStoreConclude).GetField("_thumbnail", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
            Assert.Same(atlas, thumbnail.atlas);
            Assert.Equal("005002_1", thumbnail.spriteName);
        }

        private const int ThemeId = 5001;

        // The loopback scene with the own room's controller and managers as RoomScene makes them,
        // the shop's theme in the master data, and the popup frames the room UI's prefabs hold.
        internal static RoomController SetUpMyRoom()
        {
            Loopback.SetUpScene();
            GameObject game = GameObject.Find("_Game");
            MasterDataManager master = MasterDataManager.instance;
            typeof(MasterDataManager).GetProperty("masterRoomItem").SetValue(master, new MasterRoomItem(new ArrayList { ThemeRow() }));
            // WorkUserData's constructor derives the level bar from the user level master.
            ArrayList levels = new ArrayList { new ArrayList { "1", "30", "20", "0" }, new ArrayList { "2", "31", "20", "10" } };
            typeof(MasterDataManager).GetProperty("masterUserLevel").SetValue(master, new MasterUserLevel(levels));
            WorkDataManager work = game.AddComponent<WorkDataManager>();
            Loopback.SetField(work, "_userData", new WorkUserData());
            Loopback.SetField(work, "_roomData", new WorkRoomData());
            work.userData.userData.money = 5000;
            work.userData.userData.roomStrageMaxNum = 100;

            GameObject header = new GameObject("Header");
            header.SetActive(false);
            Loopback.SetField(Stage.SceneManager.instance, "_headerLeft", header.AddComponent<Header>());
            SimplePopup error = (SimplePopup)typeof(Stage.SceneManager).GetField("_errorPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Stage.SceneManager.instance);
            Loopback.SetField(error, "_titleText", new GameObject("Title").AddComponent<UILabel>());
            Loopback.SetField(error, "_explainText", new GameObject("Explain").AddComponent<UILabel>());
            Loopback.SetField(error, "_popupTitleS", PopupFrame("ErrorFrame"));
            Loopback.SetField(error, "_popup", new GameObject("ErrorBody"));

            RoomSingleton<RoomTouchManager>.DeleteInstance();
            RoomSingleton<RoomTouchManager>.CreateInstance();
            RoomSingleton<RoomMapDataManager>.DeleteInstance();
            RoomSingleton<RoomMapDataManager>.CreateInstance();
            RoomSingleton<RoomItemManager>.DeleteInstance();
            RoomSingleton<RoomItemManager>.CreateInstance();
            RoomSingleton<RoomCharacterManager>.DeleteInstance();
            RoomSingleton<RoomCharacterManager>.CreateInstance();
            RoomSingleton<RoomEffectManager>.DeleteInstance();
            RoomSingleton<RoomEffectManager>.CreateInstance();
            RoomSingleton<RoomDataManager>.DeleteInstance();
            RoomSingleton<RoomDataManager>.CreateInstance();
            RoomSingleton<RoomGridManager>.DeleteInstance();
            RoomSingleton<RoomGridManager>.CreateInstance();
            RoomSingleton<RoomSortOrderManager>.DeleteInstance();
            RoomSingleton<RoomSortOrderManager>.CreateInstance();
            RoomSingleton<RoomTouchEventManager>.DeleteInstance();
            RoomSingleton<RoomTouchEventManager>.CreateInstance();
            new GameObject("RoomLoad").AddComponent<StageRoomLoadManager>();
            RoomSingleton<StageRoomLoadObjectThumbnailManager>.DeleteInstance();
            RoomSingleton<StageRoomLoadObjectThumbnailManager>.CreateInstance();
            Loopback.SetField(RoomDataManager.instance, "_roomId", 1);

            // The room UI as its prefab holds it; Start is the scene's and is left out.
            GameObject ui = new GameObject("RoomUI");
            RoomUIManager uiManager = ui.AddComponent<RoomUIManager>();
            uiManager.enabled = false;
            foreach (FieldInfo field in typeof(RoomUIManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(StageButton2D))
                {
                    field.SetValue(uiManager, new GameObject(field.Name).AddComponent<StageButton2D>());
                }
            }
            // What the room's buttons hide and show besides the buttons themselves.
            Loopback.SetField(uiManager, "_roomRenameLabel", new GameObject("RoomName").AddComponent<UILabel>());
            Loopback.SetField(uiManager, "_otherRoomNameLabel", new GameObject("OtherRoomName").AddComponent<UILabel>());
            Loopback.SetField(uiManager, "_myRoomButtons", new GameObject[0]);
            Loopback.SetField(uiManager, "_sideBarTween", new GameObject("SideBar").AddComponent<TweenPosition>());
            Loopback.SetField(uiManager, "_roomDataManager", RoomDataManager.instance);
            Loopback.SetField(uiManager, "_roomPopupGameObject", new GameObject("Popups"));
            Loopback.SetField(uiManager, "_prefabPopupTitleS", PopupFrame("TitleS"));
            Loopback.SetField(uiManager, "_prefabPopupNoTitleS", PopupFrame("NoTitleS"));
            Loopback.SetField(uiManager, "_prefabPopupBuyConfirm", Inner<RoomPopupBuyConfirm>("BuyConfirm",
                "_labelMoney", "_labelRoomItemName", "_labelSubText", "_labelBeforeMoney", "_labelAfterMoney", "_warningLabel", "_labelTitle", "_labelPossessionNum"));
            GameObject confirm = (GameObject)typeof(RoomUIManager).GetField("_prefabPopupBuyConfirm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(uiManager);
            Loopback.SetField(confirm.GetComponent<RoomPopupBuyConfirm>(), "_warning", new GameObject("Warning"));
            Loopback.SetField(uiManager, "_prefabPopupBuyConclude", Inner<RoomPopupBuyConclude>("BuyConclude",
                "_labelMoney", "_labelRoomItemName", "_labelNumber", "_labelSubText", "_labelTitle"));
            GameObject allReceive = Inner<RoomPopupAllReceive>("AllReceive", "_labelTitle", "_labelDetail", "_labelReceiveItem", "_labelReceiveItemNum");
            GameObject scroll = new GameObject("Scroll");
            scroll.AddComponent<UIPanel>();
            Loopback.SetField(allReceive.GetComponent<RoomPopupAllReceive>(), "_scrollView", scroll.AddComponent<UIScrollView>());
            UIScrollBar bar = new GameObject("Bar").AddComponent<UIScrollBar>();
            bar.foregroundWidget = new GameObject("Fore").AddComponent<UISprite>();
            bar.backgroundWidget = new GameObject("Back").AddComponent<UISprite>();
            Loopback.SetField(allReceive.GetComponent<RoomPopupAllReceive>(), "_scrollBar", bar);
            Loopback.SetField(uiManager, "_prefabPopupAllReceive", allReceive);
            Loopback.SetField(uiManager, "_prefabPopupChangeNameConfirm", Inner<RoomPopupChangeNameConfirm>("ChangeNameConfirm", "_labelText"));
            Loopback.SetField(uiManager, "_roomUIGameObject", ui);
            Loopback.SetField(new GameObject("ItemButtons").AddComponent<RoomItemButtonManager>(), "_roomItemButton", new[] { ItemButtonRow(), ItemButtonRow() });
            // The managers the room's item loading waits for.
            new GameObject("Download").AddComponent<RoomResourceDownloadManager>();
            new GameObject("Emblem").AddComponent<EmblemDownloadManager>();

            RoomController room = new GameObject("Room").AddComponent<RoomController>();
            // The scene's frames run the popups and the server call; the room's own update is the scene's.
            room.enabled = false;
            typeof(RoomController).GetMethod("CreateCallback", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(room, null);
            return room;
        }

        // A placed delivery box that has filled up with num parcels.
        internal static RoomItemFloorDeliveryBox FullDeliveryBox(int serialId, int num)
        {
            GameObject boxObject = new GameObject("box");
            boxObject.SetActive(false);
            RoomItemFloorDeliveryBox box = boxObject.AddComponent<RoomItemFloorDeliveryBox>();
            RoomWorkTempItemSetData boxData = new RoomWorkTempItemSetData();
            boxData.Init();
            boxData._serialID = serialId;
            Set(box, "_workItemData", boxData);
            box._updateItemDeliveryBox = (RoomUpdateDeliveryBox)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(RoomUpdateDeliveryBox));
            Loopback.SetField(box._updateItemDeliveryBox, "_deliveryBoxNum", num);
            return box;
        }

        // The finger lifting off the touched object (the touch manager's Awake needs the scene's camera and is left out).
        internal static void LiftFinger(RoomController room, GameObject touched)
        {
            GameObject touchObject = new GameObject("Touch");
            touchObject.SetActive(false);
            TouchManager touch = touchObject.AddComponent<TouchManager>();
            ((TouchManager.TouchParam[])typeof(TouchManager).GetField("_touchParams", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(touch))[0]._type = TouchManager.eTouch.Up;
            Loopback.SetField(room, "_touchManager", touch);
            Loopback.SetField(RoomTouchManager.instance, "_touchGameObject", touched);
        }

        // A background theme on sale for 1000.
        private static ArrayList ThemeRow()
        {
            string[] row = Enumerable.Repeat("0", 51).ToArray();
            row[(int)MasterRoomItem.RoomItem.eParam.Id] = ThemeId.ToString();
            row[(int)MasterRoomItem.RoomItem.eParam.Type] = ((int)RoomDefine.eItemType.BgTheme).ToString();
            row[(int)MasterRoomItem.RoomItem.eParam.Name] = "Blue sky";
            row[(int)MasterRoomItem.RoomItem.eParam.GridHeight] = "1";
            row[(int)MasterRoomItem.RoomItem.eParam.GridWidth] = "1";
            row[(int)MasterRoomItem.RoomItem.eParam.IsShop] = "1";
            row[(int)MasterRoomItem.RoomItem.eParam.CostItemNum] = "1000";
            row[(int)MasterRoomItem.RoomItem.eParam.changeTermStart] = "";
            row[(int)MasterRoomItem.RoomItem.eParam.changeTermEnd] = "";
            return new ArrayList(row);
        }

        // A popup frame: the panel it shows and hides, the framed sprite its opening scales, three
        // buttons with labels and the node its contents go under.
        internal static GameObject PopupFrame(string name)
        {
            GameObject frame = new GameObject(name);
            frame.SetActive(false);
            Popup popup = frame.AddComponent<Popup>();
            frame.AddComponent<UIPanel>();
            GameObject root = new GameObject("Popup");
            root.transform.SetParent(frame.transform);
            UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            atlas.spriteList.Add(new UISpriteData { name = "frame", width = 536, height = 400 });
            UISprite sprite = root.AddComponent<UISprite>();
            sprite.atlas = atlas;
            sprite.spriteName = "frame";
            GameObject buttonRow = new GameObject("Button");
            buttonRow.transform.SetParent(root.transform);
            GameObject[] buttons = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                buttons[i] = new GameObject("Button" + (i + 1));
                buttons[i].transform.SetParent(buttonRow.transform);
                buttons[i].AddComponent<UISprite>();
                buttons[i].AddComponent<BoxCollider>();
                buttons[i].AddComponent<StageButton2D>();
                GameObject label = new GameObject("TextLabel");
                label.transform.SetParent(buttons[i].transform);
                label.AddComponent<UILabel>();
            }
            GameObject baseNode = new GameObject("Base");
            baseNode.transform.SetParent(root.transform);
            Loopback.SetField(popup, "_popupObject", root);
            Loopback.SetField(popup, "_popupRoot", frame);
            Loopback.SetField(popup, "_baseNode", baseNode);
            Loopback.SetField(popup, "_buttons", buttons);
            Loopback.SetField(popup, "_popupScale", root.AddComponent<TweenScale>());
            Loopback.SetField(popup, "_mask", new GameObject("Mask"));
            return frame;
        }

        // A row of item buttons as the room UI's prefab holds it: the row's tween, the buttons with
        // their icon and text sprites, and the four labels; its Start runs on the next frame.
        private static RoomItemButton ItemButtonRow()
        {
            RoomItemButton row = new GameObject("ItemButtonRow").AddComponent<RoomItemButton>();
            GameObject baseNode = new GameObject("Base");
            baseNode.AddComponent<TweenPosition>();
            Loopback.SetField(row, "_baseRoomItemButton", baseNode);
            int count = ((GameObject[])typeof(RoomItemButton).GetField("_buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row)).Length;
            GameObject[] buttons = new GameObject[count];
            UISprite[] icons = new UISprite[count];
            UISprite[] texts = new UISprite[count];
            for (int i = 0; i < count; i++)
            {
                buttons[i] = new GameObject("Button" + i);
                buttons[i].AddComponent<UISprite>();
                buttons[i].AddComponent<StageButton2D>();
                buttons[i].AddComponent<TweenAlpha>();
                icons[i] = new GameObject("Icon").AddComponent<UISprite>();
                texts[i] = new GameObject("Text").AddComponent<UISprite>();
            }
            Loopback.SetField(row, "_buttons", buttons);
            Loopback.SetField(row, "_icons", icons);
            Loopback.SetField(row, "_texts", texts);
            foreach (string label in new[] { "_labelTop", "_labelBottom", "_labelExtra1", "_labelExtra2" })
            {
                GameObject node = new GameObject(label);
                node.AddComponent<UILabel>();
                node.AddComponent<TweenAlpha>();
                Loopback.SetField(row, label, node);
            }
            return row;
        }

        // A popup's contents with the labels it fills.
        internal static GameObject Inner<T>(string name, params string[] labels) where T : MonoBehaviour
        {
            GameObject inner = new GameObject(name);
            inner.SetActive(false);
            T contents = inner.AddComponent<T>();
            foreach (string label in labels)
            {
                Loopback.SetField(contents, label, new GameObject(label).AddComponent<UILabel>());
            }
            return inner;
        }

        // The room UI's frame once it has opened.
        internal static Popup OpenedFrame(string field)
        {
            Popup popup = (Popup)typeof(RoomUIManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
            Loopback.RunUntil(() => popup.IsCanClose(), "the popup did not open");
            return popup;
        }

        // A tap on one of the frame's buttons.
        internal static void Press(Popup popup, int index)
        {
            GameObject[] buttons = (GameObject[])typeof(Popup).GetField("_buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
            EventDelegate.Execute(buttons[index].GetComponent<StageButton2D>().onClick);
        }

        // A load that takes a frame and counts its completed loads.
        private class CountedLoad : StageRoomLoadObjectBase
        {
            public int ended;
            public override IEnumerator Run() { yield return null; }
            protected override void RunEndCallbackOverride() { ended++; }
        }

        // The room's loads wait while a tutorial is open; a load stopped during that wait is
        // dropped and the loads queued after it still run.
        [Fact]
        public void ALoadStoppedWhileATutorialIsOpenLeavesTheLaterLoadsRunning()
        {
            Engine.Reset();
            RoomUIManager ui = new GameObject("RoomUI").AddComponent<RoomUIManager>();
            ui.enabled = false;
            TutorialTextureManager tutorial = new GameObject("Tutorial").AddComponent<TutorialTextureManager>();
            GameObject view = new GameObject("TutorialView");
            Loopback.SetField(tutorial, "_tutorialTextureView", view.AddComponent<TutorialTextureView>());
            Loopback.SetField(ui, "_tutorialManager", tutorial);
            StageRoomLoadManager loader = new GameObject("RoomLoad").AddComponent<StageRoomLoadManager>();

            CountedLoad stopped = new CountedLoad();
            stopped.Init(1);
            loader.Load(stopped);
            Engine.Frame();
            loader.StopLoadObject(stopped);
            view.SetActive(false);
            CountedLoad next = new CountedLoad();
            next.Init(1);
            loader.Load(next);
            for (int i = 0; i < 5; i++) Engine.Frame();

            Assert.Equal(0, stopped.ended);
            Assert.Equal(1, next.ended);
        }
    }
}
