using Stage;
using Xunit;

namespace Game.Tests
{
    // The room's floor map as the furniture and the characters use it: an item's footprint
    // blocks walking, and the wait and item-animation spots the characters search for.
    public class RoomTests
    {
        // Marks the cells of a right-facing floor item the way RoomItemFloor.AddPosFlag does.
        private static void PlaceRight(RoomMapDataManager map, int posNo, int width, int height, int itemIndex)
        {
            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < height; z++)
                {
                    map.AddFloorFlag((posNo - x) + (16 * z), itemIndex);
                }
            }
        }

        [Fact]
        public void PlacedItemBlocksItsFootprintUntilRemoved()
        {
            var map = new RoomMapDataManager();
            map.Create();

            // A 2x2 item anchored at cell 19 (x 3, y 1) covers 19, 18, 35 and 34.
            PlaceRight(map, 19, 2, 2, 7);

            foreach (int cell in new[] { 19, 18, 35, 34 })
            {
                Assert.False(map.IsWalk(cell));
                Assert.Equal(7, map.GetFloorData(cell).itemIndex);
                Assert.Same(map.GetFloorData(cell), map.roomMapFloorData[cell % 16, cell / 16]);
                // Placing furniture does not touch the wait flag.
                Assert.True(map.IsWait(cell));
            }
            Assert.True(map.IsWalk(17));
            Assert.True(map.IsWalk(20));
            Assert.True(map.IsWalk(51));
            Assert.Equal(-1, map.GetFloorData(17).itemIndex);

            foreach (int cell in new[] { 19, 18, 35, 34 })
            {
                map.RemoveFloorFlag(cell);
                Assert.True(map.IsWalk(cell));
                Assert.Equal(-1, map.GetFloorData(cell).itemIndex);
            }
        }

        [Fact]
        public void WallCellsAreFreeOnlyUntilAnItemIsSet()
        {
            var map = new RoomMapDataManager();
            map.Create();

            // RoomItemWall asks IsItem for "can be placed here".
            Assert.True(map.IsItem(70));
            map.AddWallFlag(70, 3);
            Assert.False(map.IsItem(70));
            Assert.Equal(3, map.GetWallData(70).itemIndex);
            map.RemoveWallFlag(70);
            Assert.True(map.IsItem(70));
        }

        [Fact]
        public void AnimeSpotIsOfferedOnlyWhileUnusedAndWaitFlagFollowsTheCharacter()
        {
            var map = new RoomMapDataManager();
            map.Create();

            Assert.False(map.IsAnime(40));
            map.AddAnimeFlag(40, 5, 0, false, false);
            Assert.True(map.IsAnime(40));
            Assert.Equal(5, map.GetRoomMapAnimeData(40).animeDataList[0]._itemIndex);

            // A character heading for the spot takes it; the next search skips it.
            map.AnimeUseOn(40);
            Assert.False(map.IsAnime(40));
            map.AnimeUseOff(40);
            Assert.True(map.IsAnime(40));

            map.RemoveAnimeFlag(40, 5);
            Assert.False(map.IsAnime(40));

            // A character standing on a cell turns its wait flag off; the walk search skips it.
            map.WaitOff(40);
            Assert.False(map.IsWait(40));
            map.SetWaitEnable(40, true);
            Assert.True(map.IsWait(40));
            Assert.True(map.IsWalk(40));

            // Create clears what the previous room left.
            map.WaitOff(41);
            map.AddFloorFlag(41, 1);
            map.Create();
            Assert.True(map.IsWait(41));
            Assert.True(map.IsWalk(41));
        }
    }
}
