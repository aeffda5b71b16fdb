using System.Collections;
using System.Reflection;
using LitJson;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The own room's idol waiting with a present: a tap on its present icon sends the receive, and
    // the reply loads the reward's icon and then opens the popup that shows the reward.
    [Collection("Engine")]
    public class RoomIdolPresentTests
    {
        [Fact]
        public void TappingTheIdolsPresentSendsTheReceiveAndShowsTheReward()
        {
            RoomController room = RoomTests.SetUpMyRoom();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            GameObject.Find("_System").AddComponent<Cute.AssetManager>();
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", Prefab.Make<Loading>("Loading"));
            Loopback.SetField(WorkDataManager.instance, "_presentData", new WorkPresentData());
            Loopback.SetField(RoomUIManager.instance, "_prefabPopupItemReceive", Prefab.Make<RoomPopupItemReceive>("ItemReceive").gameObject);
            // Present 3: two of the room's theme (5001, "Blue sky"), in its term since the room started.
            typeof(MasterDataManager).GetProperty("masterRoomIdolPresent").SetValue(MasterDataManager.instance, new MasterRoomIdolPresent(new ArrayList {
                new ArrayList { "3", "", "", ((int)GameDefine.eRewardType.RoomItem).ToString(), "5001", "2", "present" } }));
            Resources.Register("Room/Icon/005001/present", new Texture2D(64, 64));
            RoomIdolPresent present = RoomDataManager.instance.roomIdolPresent;
            present.Init(JsonMapper.ToObject("{\"idol_present\":[{\"id\":3,\"reward_date\":0,\"receive_limit_date\":9999999999}]}"), 1);
            present.Update();

            // The room's first idol (chara 101) holding the present, and a tap ending on its icon.
            GameObject charaObject = new GameObject("Idol");
            charaObject.SetActive(false);
            RoomCharacter chara = charaObject.AddComponent<RoomCharacter>();
            RoomCharacterData charaData = new RoomCharacterData();
            Loopback.SetField(charaData, "_charaId", 101);
            Loopback.SetField(chara, "_characterData", charaData);
            Loopback.SetField(chara, "_idolPresent", present);
            Loopback.SetField(RoomCharacterManager.instance, "_roomCharacter", new[] { chara });
            GameObject icon = RoomIdolPresentIcon.CreateObject(charaObject);
            RoomTests.LiftFinger(room, icon);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"present_count\":1}")))
            {
                typeof(RoomController).GetMethod("TouchCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(room, null);
                Loopback.RunUntil(() => present.state == RoomIdolPresent.State.None && !RoomResourceDownloadManager.instance.isRunning, "the receive reply was not applied or the icon not loaded");
                RoomTests.OpenedFrame("_popupNoTitleS");

                Loopback.Request request = server.requests[0];
                Assert.Single(server.requests);
                Assert.Equal(101, (int)request.body["chara_id"]);
                Assert.Equal(3, (int)request.body["reward_list"][0]["id"]);
                Assert.Equal(2, (int)request.body["reward_list"][0]["reward_num"]);
                RoomPopupItemReceive popup = (RoomPopupItemReceive)typeof(RoomUIManager).GetField("_popupItemReceive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                UILabel reward = (UILabel)typeof(RoomPopupItemReceive).GetField("_labelReceiveItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
                Assert.Equal("Blue sky" + string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0079), 2), reward.text);
                Assert.Equal(1, (int)WorkDataManager.instance.presentData.presentNumber);
                // The popup opened once the room had loaded the icon's bundle (no bundle opens
                // here, so the icon itself comes from Resources).
                RoomResourceDownloadManager download = RoomResourceDownloadManager.instance;
                RoomResourceDownloadManager.DOWNLOAD_PARAM gift = Assert.Single(download.downloadListDictionary[RoomResourceDownloadManager.eDownloadType.GIFT]);
                Assert.Equal("room_icon_005001.unity3d", download.GetAssetBundleName(RoomResourceDownloadManager.eDownloadType.GIFT, gift.id, gift.level));
            }
        }

        // Entering the room again while the idol waits with a present starts the room's idol
        // presents over from the server's list, and the present is waiting again to be received.
        [Fact]
        public void EnteringTheRoomAgainKeepsTheWaitingPresentReceivable()
        {
            RoomTests.SetUpMyRoom();
            typeof(MasterDataManager).GetProperty("masterRoomIdolPresent").SetValue(MasterDataManager.instance, new MasterRoomIdolPresent(new ArrayList {
                new ArrayList { "3", "", "", ((int)GameDefine.eRewardType.RoomItem).ToString(), "5001", "2", "present" } }));
            RoomIdolPresent present = RoomDataManager.instance.roomIdolPresent;
            string start = "{\"idol_present\":[{\"id\":3,\"reward_date\":0,\"receive_limit_date\":9999999999}]}";
            present.Init(JsonMapper.ToObject(start), 1);
            present.Update();
            Assert.True(present.IsReceiveEnable());

            present.Init(JsonMapper.ToObject(start), 1);
            present.Update();

            Assert.True(present.IsReceiveEnable());
            Assert.Equal(3, Assert.Single(present.GetNowProcessingReceiveDataList()).id);
        }
    }
}
