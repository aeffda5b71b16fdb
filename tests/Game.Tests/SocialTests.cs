using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The player's own pages: the album, the gossip board, the emblem and a friend request, each
    // task sent to the loopback server and its reply kept where the pages read it.
    [Collection("Engine")]
    public class SocialTests
    {
        [Fact]
        public void AlbumLoadReplacesTheAlbumWithTheServersCards()
        {
            WorkDataManager work = WorkData.SetUp("_albumData");
            work.albumData.dictionary.Add(9, new WorkAlbumData.AlbumData(9, false));
            using (new Loopback(r => Loopback.Reply(1, "{\"album\":[{\"card_id\":100101,\"max_love_flag\":1,\"love\":600},{\"card_id\":100102,\"max_love_flag\":0,\"love\":20}]}")))
            {
                Loopback.Send(new AlbumLoadTask());
            }
            Assert.Equal(new[] { 100101, 100102 }, new System.Collections.Generic.List<int>(work.albumData.dictionary.Keys).ToArray());
            Assert.True((bool)work.albumData.dictionary[100101].isLoveMax);
            Assert.Equal(20, (int)work.albumData.dictionary[100102].love);
        }

        [Fact]
        public void GossipSendsTheReadTipsAndKeepsTheServersNewOnesUnread()
        {
            WorkData.SetUp();
            // Tip rows: id, type, value, index, title, comment.
            WorkData.SetMaster("masterTips", new MasterTips(new ArrayList {
                new ArrayList { "7", "1", "0", "1", "a", "" }, new ArrayList { "8", "1", "0", "2", "b", "" } }));
            LocalData.GossipSaveData gossip = LocalData.instance.gossipSaveData;
            gossip.Add(7);
            gossip.Read(7);
            gossip.Save();
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"tips_id_list\":[7,8,99]}")))
            {
                AddUserTipsTask task = new AddUserTipsTask();
                task.SetParameter();
                Loopback.Send(task);
                Assert.Equal(7, (int)server.requests[0].body["tips_id_list"][0]);
                Assert.Equal(1, (int)server.requests[0].body["get_tips"]);
            }
            // A tip that the master lacks is not kept; the read one stays read.
            Assert.Equal(2, gossip._checkedGossipDictionary.Count);
            Assert.True(gossip._checkedGossipDictionary["7"]);
            Assert.False(gossip._checkedGossipDictionary["8"]);
            Assert.Equal(1, (int)gossip._LoadedFromServerFlag);
            Assert.Equal(0, (int)gossip.isDirtyLocalData);
        }

        // The gossip board's Cute filter, chosen while one tip's character (id 0, as a tip's
        // value may be) is not in the character master: that tip is left out and the list is
        // rebuilt from the rest.
        [Fact]
        public void GossipFilterLeavesOutATipWhoseCharacterTheMasterLacks()
        {
            Loopback.SetUpScene();
            string[] cute = new string[24];
            for (int i = 0; i < cute.Length; i++) cute[i] = "0";
            cute[0] = "101";
            cute[15] = "";
            cute[16] = "";
            cute[23] = "1";
            WorkData.SetMaster("masterCharaData", new MasterCharaData(new ArrayList { new ArrayList(cute) }));

            // The board as its prefab holds it, with the lists its Start builds from the tips; it
            // is not woken.
            GameObject board = new GameObject("Gossip");
            board.SetActive(false);
            Gossip view = board.AddComponent<Gossip>();
            List<Gossip.GossipData> tips = new List<Gossip.GossipData> {
                new Gossip.GossipData { charaId = 101, gossipId = 7 }, new Gossip.GossipData { charaId = 0, gossipId = 8 } };
            Loopback.SetField(view, "_gossipList", tips);
            Loopback.SetField(view, "_comicList", new List<Gossip.GossipData> { new Gossip.GossipData { charaId = 0, gossipId = 9 } });
            UIScrollView scrollView = new GameObject("ScrollView").AddComponent<UIScrollView>();
            scrollView.gameObject.AddComponent<UIPanel>();
            UIWrapContent wrap = new GameObject("Wrap").AddComponent<UIWrapContent>();
            wrap.transform.parent = scrollView.transform;
            WrapScrollBar bar = new GameObject("Bar").AddComponent<WrapScrollBar>();
            Loopback.SetField(bar, "_wrapContent", wrap);
            Loopback.SetField(bar, "_widget", bar.gameObject.AddComponent<UISprite>());
            UIScrollBar uiBar = new GameObject("UIScrollBar").AddComponent<UIScrollBar>();
            uiBar.foregroundWidget = uiBar.gameObject.AddComponent<UISprite>();
            WrapScrollManager scroll = new GameObject("ScrollManager").AddComponent<WrapScrollManager>();
            Loopback.SetField(scroll, "_scrollView", scrollView);
            Loopback.SetField(scroll, "_wrapContent", wrap);
            Loopback.SetField(scroll, "_prefabPlate", new GameObject("GossipPlate"));
            Loopback.SetField(scroll, "_wrapScrollBar", bar);
            Loopback.SetField(scroll, "_uiScrollBar", uiBar);
            Loopback.SetField(view, "_wrapScrollManager", scroll);
            GameObject filter = new GameObject("Filter");
            filter.SetActive(false);
            view._instanceGossipFilterPopupDialog = filter.AddComponent<GossipFilterPopupDialog>();
            filter.AddComponent<Popup>();

            view._instanceGossipFilterPopupDialog._attributeFilterType = Gossip.AttributeType.Cute;
            view.DecideSearchPopup();

            List<Gossip.GossipData> shown = (List<Gossip.GossipData>)typeof(Gossip).GetField("_filteredGossipList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            Assert.Equal(new[] { 101 }, shown.ConvertAll(g => g.charaId).ToArray());
            Assert.Empty((List<Gossip.GossipData>)typeof(Gossip).GetField("_filteredComicList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view));
        }

        [Fact]
        public void ChosenEmblemIsKeptOnlyWhenTheServerAccepts()
        {
            WorkDataManager work = WorkData.SetUp();
            work.userData.userData.emblemId = 1;
            int code = 1;
            using (new Loopback(r => Loopback.Reply(code, "[]")))
            {
                EmblemEditTask task = new EmblemEditTask();
                task.SetParameter(5);
                Loopback.Send(task);
                Assert.Equal(5, (int)work.userData.userData.emblemId);

                // 1451 is answered to the caller with no popup; the emblem stays.
                code = 1451;
                task = new EmblemEditTask();
                task.SetParameter(6);
                Assert.Equal(1451, Loopback.Send(task).resultCodeError);
            }
            Assert.Equal(5, (int)work.userData.userData.emblemId);
        }

        // A name card template's icon for an owned card, shown without a download manager passed
        // in: the scene's icon download manager, which already holds the icon, gives it.
        [Fact]
        public void NameCardIconOfAnOwnedCardIsShownWithTheScenesDownloadManager()
        {
            WorkScene.SetUp(WorkScene.Card(100001));
            IconDownloadManager manager = new GameObject("IconDownloadManager").AddComponent<IconDownloadManager>();
            Texture2D texture = new Texture2D(2, 2);
            ((Dictionary<int, Texture2D>)typeof(IconDownloadManager).GetField("_textureDic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager))
                .Add(manager.CalcIndex(100001, 0), texture);
            NameCardCardIcon icon = Prefab.Make<NameCardCardIcon>("NameCardCardIcon");
            NameCardCardIcon shown = null;

            icon.SetShowIcon(MasterDataManager.instance.masterCardData.GetData(100001), true, null, callback: i => shown = i);
            Assert.Same(icon, shown);
            Assert.Same(texture, icon.transform.Find("_spriteCharaIcon").GetComponent<UITexture>().mainTexture);
        }
    }
}
