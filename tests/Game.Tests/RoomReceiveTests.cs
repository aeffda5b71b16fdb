using System.Collections;
using System.Linq;
using System.Reflection;
using MELVEFEN.Main;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What a placed item has gathered, received by a tap on its icon in one's own room.
    [Collection("Engine")]
    public class RoomReceiveTests
    {
        // A tap on a full delivery box's icon sends its receive; the reply empties the box's count
        // and the box animation opens.
        [Fact]
        public void TappingADeliveryBoxIconReceivesItRefreshesTheBoxAndPlaysTheBox()
        {
            RoomController room = RoomTests.SetUpMyRoom();
            Loopback.SetField(WorkDataManager.instance, "_presentData", new WorkPresentData());
            GameObject.Find("_Game").AddComponent<PushNotificationManager>();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            WorkData.SetMaster("masterItemData", new MasterItemData(new ArrayList()));

            // The room's resources and UI as the scene holds them, and the box animation the room's Create makes.
            GameObject resourceObject = new GameObject("RoomResource");
            resourceObject.SetActive(false);
            RoomResourceManager resources = Prefab.Fill(resourceObject.AddComponent<RoomResourceManager>());
            resourceObject.SetActive(true);
            resources.scalingGameObj.SetActive(false);
            resources.scalingGameObj.AddComponent<RoomScaling>();
            Loopback.SetField(RoomUIManager.instance, "_roomUICenter", new GameObject("Center").AddComponent<UIAnchor>());
            // The managers its Init keeps (its preload is left out).
            Loopback.SetField(resources, "resourcesManager", ResourcesManager.instance);
            Loopback.SetField(resources, "roomUIManager", RoomUIManager.instance);
            Resources.Register("Anime/Room/pf_fl_rom_deliveryBoxGacha_00", Flash("pf_fl_rom_deliveryBoxGacha_00"));
            Resources.Register("Prefabs/Room/Parts/RoomGachaMask", Prefab.Make<RoomGachaMask>("RoomGachaMask").gameObject);
            RoomEffectManager.instance.CreateDeliveryBoxAnime(0);

            // A placed delivery box (slot 7) holding three parcels, one every hour up to five, with its icon.
            RoomItemFloorDeliveryBox box = RoomTests.FullDeliveryBox(900, 3);
            RoomWorkTempItemSetData boxData = box.workItemData;
            boxData._masterDetail = new MasterRoomItemDetail.RoomItemDetail(effectValue1: 3600, effectValue2: 5);
            RoomTests.Set(box, "_workItemData", boxData);
            ((RoomItemBase[])typeof(RoomItemManager).GetField("_roomItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomItemManager.instance))[7] = box;
            RoomSingleton<RoomFlashCallbackManager>.DeleteInstance();
            RoomSingleton<RoomFlashCallbackManager>.CreateInstance();
            RoomDeliveryBoxIcon icon = new GameObject("RoomDeliveryBoxIcon").AddComponent<RoomDeliveryBoxIcon>();
            icon.Init(7, Flash("pf_fl_rom_iconBox_00(Clone)"));
            typeof(RoomUpdateBase).GetField("_objIns", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(box._updateItemDeliveryBox, box);
            Loopback.SetField(box._updateItemDeliveryBox, "_deliveryBoxIcon", icon);
            RoomTests.LiftFinger(room, icon.gameObject);

            string reply = "{\"delivery_box\":{\"serial_id\":900,\"parcel_num\":0,\"stock_sec\":0,\"last_calc_time\":1500000000},\"item_list\":[],"
                + "\"gacha_result\":[{\"reward_id\":2001,\"reward_rare\":1}],\"present_count\":1}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually;
                RoomSingleton<RoomTouchEventManager>.instance.Update();
                typeof(RoomController).GetMethod("Usually", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(room, null);
                RoomDeliveryBoxAnime anime = RoomEffectManager.instance.deliveryBoxAnime;
                Loopback.RunUntil(() => anime.state == RoomDeliveryBoxAnime.eState.Wait, "the box did not open");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(900, (int)request.body["serial_id"]);
                Assert.Equal(3, (int)request.body["get_num"]);
                Assert.Equal(0, box.deliveryBoxNum);
                Assert.True(anime.gameObject.activeSelf);
                Assert.Single(anime.deliveryBoxParamList);
            }
        }

        // A flash animation: its root and the root's motion.
        private static GameObject Flash(string name)
        {
            GameObject flash = new GameObject(name);
            GameObject root = new GameObject(FlCommon.RootName);
            root.transform.SetParent(flash.transform);
            root.AddComponent<FlRoot>();
            new GameObject("MOT_root").transform.SetParent(root.transform);
            return flash;
        }
    }
}
