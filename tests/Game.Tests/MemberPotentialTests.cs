using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The member potential screen: its idol plates, the four potential plates of the chosen idol,
    // the raise that sends MemberPotentialUpTask with the items it costs, and the reset that sends
    // MemberPotentialInitTask.
    [Collection("Engine")]
    public class MemberPotentialTests
    {
        [Fact]
        public void TheRaiseSendsTheAddedLevelsAndTheIdolTakesTheRepliedPotential()
        {
            WorkDataManager work = SetUpIdol();
            // Each new total level of an attribute 0 idol costs three of item 9001.
            WorkData.SetMaster("masterPotentialGrowthCondition", new MasterPotentialGrowthCondition(WorkScene.Rows("1,1,0,1,9001,3,0,0,0,0,0,0,0,0,0,0,0,0", "2,2,0,1,9001,3,0,0,0,0,0,0,0,0,0,0,0,0")));
            work.itemData.Set(9001, 10);
            MemberPotentialPlate[] plates;
            MemberPotential view = MakeView(out plates);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"after_param_1\":2,\"after_param_2\":0,\"after_param_3\":0,\"after_param_4\":0}")))
            {
                Engine.Frame();         // Start: the idols and their icons are queued
                view.FinishLoad();      // the load done: a plate for each idol
                MemberPotentialIdolPlate listed = view.GetComponentsInChildren<MemberPotentialIdolPlate>(false).Single();
                Assert.Equal(101, listed.chraId);
                listed.OnClick();
                plates[(int)GameDefine.ePotentialType.Vocal].OnClickPlus();
                plates[(int)GameDefine.ePotentialType.Vocal].OnClickPlus();
                view.OnClickUpButton();
                view.OnClickUpConfirmDecide();
                TempData.PotentialTempData temp = TempData.instance.potentialTemp;
                Loopback.RunUntil(() => temp.afterMemberPotentialData != null, "no raise reply applied");

                Loopback.Request request = server.requests.Single();
                Assert.Equal(101, (int)request.body["chara_id"]);
                Assert.Equal(2, (int)request.body["add_param_1"]);
                Assert.Equal(0, (int)request.body["add_param_2"]);
                Assert.Equal(6, (int)request.body["item_list"][0]["number"]);
                Assert.Equal(4, (int)work.itemData.dictionary[9001].num);
                Assert.Equal(2, (int)work.charaData.dictionary[101].potentialVocalLevel);
                // The plates read the idol's record, which took the replied levels.
                listed.OnClick();
                UILabel vocalLevel = (UILabel)typeof(MemberPotentialPlate).GetField("_labelLevel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plates[0]);
                Assert.Equal("2", vocalLevel.text);
                Assert.Equal(0, (int)temp.beforeMemberPotentialData.potentialVocal);
                Assert.Equal(2, (int)temp.afterMemberPotentialData.potentialVocal);
            }
            MemberPotentialManager.DestroyInstance();
        }

        [Fact]
        public void TheResetSendsTheIdolAndItsPlatesShowTheLevelsAtZero()
        {
            WorkDataManager work = SetUpIdol();
            work.charaData.SetCharaPotential(101, 2, 1, 0, 0);
            MemberPotentialPlate[] plates;
            MemberPotential view = MakeView(out plates);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{}")))
            {
                Engine.Frame();
                view.FinishLoad();
                view.OnClickInitButton();
                view.OnClickInitConfirmDecide();
                Loopback.RunUntil(() => work.charaData.dictionary[101].potentialVocalLevel == 0, "no reset reply applied");

                Assert.Equal(101, (int)server.requests.Single().body["chara_id"]);
                Assert.Equal(0, (int)work.charaData.dictionary[101].potentialDanceLevel);
                UILabel vocalLevel = (UILabel)typeof(MemberPotentialPlate).GetField("_labelLevel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plates[0]);
                Assert.Equal("0", vocalLevel.text);
            }
            MemberPotentialManager.DestroyInstance();
        }

        // Card 1001 (album 1) is idol 101, who has 300 fans: levels up to 3 can be released.
        static WorkDataManager SetUpIdol()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(1001, 2, 101, 11, 1));
            string[] chara = Enumerable.Repeat("0", 24).ToArray();
            chara[0] = "101"; chara[1] = "Idol 101"; chara[15] = ""; chara[16] = "";
            WorkData.SetMaster("masterCharaData", new MasterCharaData(new ArrayList { new ArrayList(chara) }));
            WorkData.SetMaster("masterItemData", new MasterItemData(new ArrayList()));
            WorkData.SetMaster("masterPotentialConditionFan", new MasterPotentialConditionFan(WorkScene.Rows("1,100", "2,200", "3,300", "4,400")));
            WorkData.SetMaster("masterPotentialValueVo", new MasterPotentialValueVo(WorkScene.Rows("1,10,20,30,40", "2,20,40,60,80", "3,30,60,90,120")));
            work.charaData.AddCharaData(101, 300, false);
            GameObject.Find("_System").AddComponent<Cute.AssetManager>();
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", new GameObject("Loading").AddComponent<Loading>());
            return work;
        }

        // The view as its prefab holds it.
        static MemberPotential MakeView(out MemberPotentialPlate[] plates)
        {
            MemberPotential view = Prefab.Make<MemberPotential>("MemberPotentialPanel");
            MemberPotentialIdolPlate idolPlate = Prefab.Make<MemberPotentialIdolPlate>("IdolPlate");
            Loopback.SetField(view, "_prefabIdolPlate", idolPlate.gameObject);
            plates = (MemberPotentialPlate[])typeof(MemberPotential).GetField("_potentialPlates", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            foreach (MemberPotentialPlate plate in plates) Prefab.Fill(plate);
            Prefab.Fill(view.GetComponentInChildren<MemberPotentialPopupInitConfirm>());
            Prefab.Fill(view.GetComponentInChildren<MemberPotentialPopupInfo>());
            MemberPotentialPopupUpConfirm confirm = view.GetComponentInChildren<MemberPotentialPopupUpConfirm>();
            Prefab.Fill(confirm);
            MemberItemIcon itemIcon = Prefab.Make<MemberItemIcon>("ItemIcon");
            itemIcon.transform.Find("_itemIcon").gameObject.AddComponent<UITexture>();
            itemIcon.transform.Find("_resourceLabel").gameObject.AddComponent<UILabel>();
            Loopback.SetField(confirm, "_prefabItemIcon", itemIcon.gameObject);
            return view;
        }
    }
}
