using System.Collections;
using Stage;
using Xunit;

namespace Game.Tests
{
    // The party and tour event tops: each top's load reply fills the work data its screen shows.
    [Collection("Engine")]
    public class PartyTourTests
    {
        static ArrayList Row(params object[] cells)
        {
            ArrayList row = new ArrayList();
            foreach (object cell in cells) row.Add(cell.ToString());
            return row;
        }

        // Tour live detail row: id, event, area, area index, then 23 cells (live count at 7).
        static ArrayList LiveDetail(int id, int area)
        {
            ArrayList row = Row(id, 500, area, 1, 1, "live", 10, 3);
            while (row.Count < 27) row.Add("0");
            return row;
        }

        [Fact]
        public void TourTopBuildsTheAreasAndKeepsTheAudienceAndUnits()
        {
            WorkDataManager work = WorkData.SetUp();
            // Area rows: id, event, name, base, max audience, seven needed values, seven open ids.
            ArrayList areas = new ArrayList { Row(11, 500, "a", 1, 5000), Row(12, 500, "b", 2, 8000) };
            foreach (ArrayList area in areas) while (area.Count < 19) area.Add("0");
            WorkData.SetMaster("masterTourArea", new MasterTourArea(areas));
            WorkData.SetMaster("masterTourLiveDetail", new MasterTourLiveDetail(new ArrayList { LiveDetail(101, 11), LiveDetail(102, 12) }));

            string reply = "{\"event_period_type\":1,\"event_id\":500,\"user_event_point\":900,\"point_rank\":5,\"tour_name\":\"spring\"," +
                "\"clear_area_index_list\":[{\"area_id\":11,\"area_mobilize_num\":3000,\"last_area_index\":2},{\"area_id\":99,\"area_mobilize_num\":1,\"last_area_index\":1}]," +
                "\"live_unit_set_list\":[{\"tour_live_detail_id\":101,\"live_unit_list\":[{\"live_detail_id\":7,\"unit_id\":2}]}]," +
                "\"last_play_tour_live_detail_id\":101}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                TourTopLoadTask task = new TourTopLoadTask();
                task.SetParameter(true);
                Loopback.Send(task);
                Assert.Equal(1, (int)server.requests[0].body["resend_flag"]);
            }
            WorkTourUserData.TourUserData tour = work.tourUserData.tourUserData;
            Assert.Equal(500, (int)tour.eventId);
            Assert.Equal(900, (int)tour.userEventPoint);
            Assert.Equal("spring", (string)tour.eventTourTitle);
            // Both areas of the event, the first with its audience and its live linked.
            Assert.Equal(new[] { 11, 12 }, new System.Collections.Generic.List<int>(work.tourAreaData.dictionary.Keys).ToArray());
            Assert.Equal(3000, work.tourUserData.GetTotalAttendance());
            Assert.Equal(2, (int)work.tourAreaData.dictionary[11].GetLastAreaIndex());
            WorkTourLiveDetailData.TourLiveDetailData live = work.tourLiveDetailData.dictionary[101];
            Assert.Equal(7, (int)live.liveDictionary[0].liveDetailId);
            Assert.Equal(2, (int)live.liveDictionary[0].unitId);
            Assert.Equal(101, (int)TempData.instance.liveTemp._tourLastPlayDetailId);
        }
    }
}
