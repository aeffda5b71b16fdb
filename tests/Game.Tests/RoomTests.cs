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

        private static void Set(RoomItemBase item, string name, object value)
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
    }
}
