using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The story select screen's lists, built by WorkStoryData from master rows as the load reply
    // hands them over (AddStoryDetailData), then moved on by the story's own open and finish calls.
    [Collection("Engine")]
    public class StorySelectTests
    {
        // story_category: id, type (1 main, 2 idol, 4 extra), chara type, chara id, title, sub title, order
        private static readonly string[][] Categories =
        {
            new[] { "1", "1", "0", "0", "Main", "", "1" },
            new[] { "21", "2", "1", "201", "Cute idol", "", "1" },
            new[] { "22", "2", "2", "202", "Cool idol", "", "2" },
            new[] { "23", "2", "3", "203", "Passion idol", "", "3" },
            new[] { "41", "4", "0", "0", "Extra", "", "4" },
        };

        private static WorkStoryData SetUp(params string[][] details)
        {
            Engine.Reset();
            MasterDataManager master = new GameObject("MasterDataManager").AddComponent<MasterDataManager>();
            ArrayList levels = new ArrayList { new ArrayList { "1", "30", "20", "0" }, new ArrayList { "2", "31", "20", "10" } };
            SetMaster(master, "masterUserLevel", new MasterUserLevel(levels));
            SetMaster(master, "masterStoryCategory", new MasterStoryCategory(Rows(Categories)));
            SetMaster(master, "masterStoryDetail", new MasterStoryDetail(Rows(details)));
            SetMaster(master, "masterStoryExchangeData", new MasterStoryExchangeData(new ArrayList()));
            SetMaster(master, "masterCharaData", new MasterCharaData(Rows(new[] { Chara("201", "あ"), Chara("202", "い"), Chara("203", "う") })));

            WorkDataManager work = new GameObject("WorkDataManager").AddComponent<WorkDataManager>();
            WorkUserData userData = new WorkUserData();
            userData.userData.level = 1;
            Set(work, "_userData", userData);
            WorkStoryData storyData = new WorkStoryData();
            Set(work, "_storyData", storyData);
            return storyData;
        }

        // story_detail: id, category, detail type (1 the main story, 2 an episode), chapter, title,
        // sub title, order, dialog, open level, live, difficulty, card, chara, next id, released,
        // three rewards, start and end date.
        private static string[] Detail(int id, int category, int detailType, int openLevel, int nextId)
        {
            return new[] { id.ToString(), category.ToString(), detailType.ToString(), "1", "Story " + id, "", id.ToString(), id.ToString(),
                openLevel.ToString(), "0", "0", "0", "0", nextId.ToString(), "1", "0", "0", "0", "0", "0", "0", "0", "0", "0", "", "" };
        }

        private static string[] Chara(string id, string kana)
        {
            string[] row = Enumerable.Repeat("0", 24).ToArray();
            row[0] = id;
            row[1] = "Idol " + id;
            row[2] = kana;
            row[15] = "";
            row[16] = "";
            return row;
        }

        [Fact]
        public void MainStoryStaysLockedUntilThePreviousOneIsFinished()
        {
            // Chapter 2 of the main story needs producer level 2 and follows chapter 1.
            WorkStoryData storyData = SetUp(Detail(101, 1, 1, 0, 102), Detail(102, 1, 1, 2, 0));
            storyData.AddStoryDetailData(101, (int)StoryDefine.STATUS.OPEN);

            // The next chapter is registered, but the select list hides it while chapter 1 is unplayed.
            Assert.Equal(new[] { 101 }, storyData.GetReleasedMainStoryDataList().Select(d => d.id));

            // Level 2 meets chapter 2's own condition; the unfinished chapter 1 still keeps it shut.
            SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.level = 2;
            Assert.False(storyData.OpenStory(102));

            storyData.FinishStory(101);
            List<WorkStoryData.StoryDetailData> list = storyData.GetReleasedMainStoryDataList();
            Assert.Equal(new[] { 101, 102 }, list.Select(d => d.id));
            Assert.Equal(StoryDefine.STATUS.FINISH, list[0].status);
            Assert.Equal(StoryDefine.STATUS.OPEN, list[1].status);
            Assert.Equal(new[] { 102 }, storyData.newStoryList.Select(id => (int)id));
        }

        [Fact]
        public void IdolStoriesAreListedByTheChosenTypeAndAllForZero()
        {
            WorkStoryData storyData = SetUp(Detail(211, 21, 2, 0, 0), Detail(221, 22, 2, 0, 0), Detail(231, 23, 2, 0, 0));
            foreach (int id in new[] { 211, 221, 231 })
            {
                storyData.AddStoryDetailData(id, (int)StoryDefine.STATUS.VISIBLE);
            }

            // The type buttons ask for 1 to 4 (cute, cool, passion, other), the full list for 0.
            Assert.Equal(new[] { 221 }, storyData.GetReleasedIdolTypeStoryDataList(2).Select(d => d.id));
            Assert.Equal(new[] { 231 }, storyData.GetReleasedIdolTypeStoryDataList(3).Select(d => d.id));
            Assert.Equal(new[] { 211, 221, 231 }, storyData.GetReleasedIdolTypeStoryDataList(0).Select(d => d.id));
        }

        [Fact]
        public void ADeletedExtraStoryLeavesItsCategoryList()
        {
            // The load deletes a one-time extra story that has ended; the extra list then shows the rest.
            WorkStoryData storyData = SetUp(Detail(401, 41, 2, 0, 0), Detail(402, 41, 2, 0, 0));
            storyData.AddStoryDetailData(401, (int)StoryDefine.STATUS.OPEN);
            storyData.AddStoryDetailData(402, (int)StoryDefine.STATUS.OPEN);
            storyData.DeleteExtraStory(401);
            Assert.Equal(new[] { 402 }, storyData.GetReleasedExtraStoryDataList(41).Select(d => d.id));
            // With its last story gone the category leaves the extra list, whose plate reads its first story.
            storyData.DeleteExtraStory(402);
            Assert.DoesNotContain(41, storyData.releasedExtraCategoryIdList.Select(c => (int)c));
        }

        [Fact]
        public void AnExchangedEventStoryIsOpenedAndItsCostKept()
        {
            // Episode 301 needs producer level 5; exchange 9 releases it for three of item 61.
            WorkDataManager work = WorkData.SetUp("_storyData", "_itemData");
            MasterDataManager master = MasterDataManager.instance;
            SetMaster(master, "masterStoryCategory", new MasterStoryCategory(Rows(Categories)));
            SetMaster(master, "masterStoryDetail", new MasterStoryDetail(Rows(new[] { Detail(301, 1, 2, 5, 0) })));
            SetMaster(master, "masterStoryExchangeData", new MasterStoryExchangeData(Rows(new[] { new[] { "9", "301", "5", "61", "3", "", "" } })));
            SetMaster(master, "masterItemData", new MasterItemData(Rows(new[] { new[] { "61", "2", "ticket", "", "", "0", "0", "0", "0", "99", "0", "0", "", "1" } })));
            work.itemData.Set(61, 5);
            // The load lists it, locked.
            work.storyData.AddStoryDetailData(301, (int)StoryDefine.STATUS.VISIBLE);
            Assert.Equal(StoryDefine.STATUS.VISIBLE, work.storyData.dictionaryDetail[301].status);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"cost_num\":2}")))
            {
                StoryReleaseEventStoryTask task = new StoryReleaseEventStoryTask();
                task.SetParameter(9, 61, 3);
                Loopback.Send(task);
                Assert.Equal(9, (int)server.requests[0].body["story_exchange_id"]);
            }
            Assert.Equal(2, (int)work.itemData.dictionary[61].num);
            Assert.Equal(StoryDefine.STATUS.OPEN, work.storyData.dictionaryDetail[301].status);
        }

        [Fact]
        public void AnEmptyEventCategoryListIsMadeWithoutScrolling()
        {
            // The event story screen's list as its prefab holds it, before any event story is released.
            Engine.Reset();
            StorySelectEventWrapContent wrap = new GameObject("EventStoryWrapContent").AddComponent<StorySelectEventWrapContent>();
            Loopback.SetField(wrap, "_wrapcontent", new GameObject("WrapContent").transform);
            Prefab.Fill(wrap);

            wrap.CreateList(0);

            Assert.False(wrap.GetComponentInChildren<UIScrollView>().enabled);
        }

        [Fact]
        public void TheRewardTabOfAStoryWithOnlyTutorialRewardsOpens()
        {
            string[] detail = Detail(101, 1, 1, 0, 0);
            detail[15] = detail[18] = detail[21] = StoryDefine.DREWARD_TYPE_TUTORIAL.ToString();
            SetUp(detail).AddStoryDetailData(101, (int)StoryDefine.STATUS.VISIBLE);
            // The reward tab as its prefab holds it.
            StoryReleaseRewardPopup popup = Prefab.Make<StoryReleaseRewardPopup>("StoryReleaseRewardPopup");
            WrapScrollManager scroll = popup.GetComponentInChildren<WrapScrollManager>();
            Prefab.Fill(scroll);
            Prefab.Fill(scroll.GetComponentInChildren<WrapScrollBar>());
            UIScrollBar bar = scroll.GetComponentInChildren<UIScrollBar>();
            bar.foregroundWidget = bar.gameObject.AddComponent<UISprite>();

            bool opened = false;
            popup.SetupReleaseInfo(101, () => opened = true);
            Loopback.RunUntil(() => opened, "the reward tab did not open");
        }

        // An idol's story list, opened with the idol's chara id: its type switch buttons hand on the
        // name of the idol's type button (cool for idol 202), not the chara id.
        [Fact]
        public void TheIdolsStoryListGivesItsTypeSwitchButtonsTheIdolsTypeButton()
        {
            WorkStoryData storyData = SetUp(Detail(221, 22, 2, 0, 0));
            storyData.AddStoryDetailData(221, (int)StoryDefine.STATUS.OPEN);
            TempData.StoryTempData storyTemp = new GameObject("TempData").AddComponent<TempData>().storyTemp;
            storyTemp.selectObjectName = "202";
            storyTemp.idolStoryType = IdolStoryType.Episode;
            // The view as its prefab holds it, with its two type switch buttons.
            GameObject holder = new GameObject("StoryIdolOrderPanel");
            holder.SetActive(false);
            StoryIdolOrder view = holder.AddComponent<StoryIdolOrder>();
            StageButton2D[] buttons = { Prefab.Make<StageButton2D>("MemorialButton", typeof(StorySelectButtonSupport)), Prefab.Make<StageButton2D>("EpisodeButton", typeof(StorySelectButtonSupport)) };
            Set(view, "_typeSwitchButtons", buttons);
            Set(view, "_typeSwitchLabel", new UILabel[2]);
            Prefab.Fill(view);

            holder.SetActive(true);
            Engine.Frame();

            Assert.All(buttons, b => Assert.Equal("CoolButton", b.GetComponent<StorySelectButtonSupport>().selectObjectName));
        }

        private static ArrayList Rows(string[][] rows)
        {
            ArrayList list = new ArrayList();
            foreach (string[] row in rows)
            {
                list.Add(new ArrayList(row));
            }
            return list;
        }

        private static void SetMaster(MasterDataManager master, string name, object value)
        {
            typeof(MasterDataManager).GetProperty(name).SetValue(master, value);
        }

        private static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
