using System.Collections;
using System.Linq;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class RoomChangeTests
    {
        // The own room's change button and its popup's "yes" choose the next room; the room that
        // opens after the blank screen sends the room it leaves and the chosen one, and the reply
        // becomes the room's data with the chosen room's idol.
        [Fact]
        public void ChangingRoomsSendsTheRestartWithTheChosenRoomAndAppliesTheReply()
        {
            RoomController room = RoomTests.SetUpMyRoom();
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            WorkData.SetMaster("masterString", new MasterString(new ArrayList()));
            WorkData.SetMaster("masterCardData", new MasterCardData(new ArrayList { new ArrayList(WorkScene.Card(100001, 3, 1)) }));
            WorkData.SetMaster("masterCardRarity", new MasterCardRarity(WorkScene.Rows("1,20,0,10,100,50")));
            Loopback.SetField(WorkDataManager.instance, "_cardData", new WorkCardData());
            Loopback.SetField(WorkDataManager.instance, "_favoriteData", new WorkFavoriteData());
            WorkDataManager.instance.cardData.AddCardData(10).SetCardId(100001);
            // The second room's idol; the first room's idol is in the room's data.
            WorkDataManager.instance.favoriteData.dictionary[1].SetUnitSerial(0, 10);
            RoomDataManager.instance.AddCardID(new RoomCharacterData());
            RoomDataManager.instance.SetRoomNumMax(2);
            RoomDataManager.instance.SetRoomData(new RoomData(1, "Room 1"));
            RoomDataManager.instance.SetRoomData(new RoomData(2, "Room 2"));
            Loopback.SetField(RoomUIManager.instance, "_prefabPopupRoomChange", RoomTests.Inner<RoomPopupRoomChange>("RoomChange", "_labelTitle", "_labelDetail"));
            // The new room's assets are the scene's loading: here a load stands as under way.
            GameObject resource = new GameObject("RoomResource");
            resource.SetActive(false);
            Loopback.SetField(resource.AddComponent<RoomResourceManager>(), "_roomMask", new GameObject("Mask"));
            resource.SetActive(true);
            Loopback.SetField(RoomResourceDownloadManager.instance, "_isRunning", true);
            WorkData.SetMaster("masterCardComments", new MasterCardComments(WorkScene.Rows("100001,2,1,0,Hello,0")));
            // The move to the blank screen is the scene's: here it stands as already asked for.
            Loopback.SetField(Stage.SceneManager.instance, "_nextViewId", StageSceneDefine.eViewId.Room_Blank);
            string reply = "{\"room_info\":{\"floor\":[],\"wall\":[],\"theme\":[]},\"item_list\":[]}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                StageButton2D button = (StageButton2D)typeof(RoomUIManager).GetField("_roomChangeButtonMy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually;
                RoomSingleton<RoomTouchEventManager>.instance.Update();
                EventDelegate.Execute(button.onClick);
                RoomTests.Press(RoomTests.OpenedFrame("_popupTitleS"), 1);
                Assert.Empty(server.requests);

                // The next room's controller starts as RoomScene starts it.
                room.StartApiExec();
                Loopback.RunUntil(() => room.state == RoomControllerBase<RoomControllerBaseSingleton>.StateType.WaitConnect, "the restart reply was not applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(1, (int)request.body["now_room_id"]);
                Assert.Equal(2, (int)request.body["next_room_id"]);
                Assert.Equal(2, RoomDataManager.instance.roomId);
                Assert.Equal(10, (int)RoomDataManager.instance.cardIDList.Single().GetWorkCard().serialId);
            }
        }
    }
}
