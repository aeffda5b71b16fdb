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
    // and the raise that sends MemberPotentialUpTask.
    [Collection("Engine")]
    public class MemberPotentialTests
    {
        [Fact]
        public void TheRaiseSendsTheAddedLevelsAndTheIdolTakesTheRepliedPotential()
        {
            // Card 1001 (album 1) is idol 101, who has 300 fans: levels up to 3 can be released.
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

            // The view as its prefab holds it.
            MemberPotential view = Prefab.Make<MemberPotential>("MemberPotentialPanel");
            MemberPotentialIdolPlate idolPlate = Prefab.Make<MemberPotentialIdolPlate>("IdolPlate");
            Loopback.SetField(view, "_prefabIdolPlate", idolPlate.gameObject);
            MemberPotentialPlate[] plates = (MemberPotentialPlate[])typeof(MemberPotential).GetField("_potentialPlates", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            foreach (MemberPotentialPlate plate in plates) Prefab.Fill(plate);
            MemberPotentialPopupUpConfirm confirm = view.GetComponentInChildren<MemberPotentialPopupUpConfirm>();
            Prefab.Fill(confirm);
            Loopback.SetField(confirm, "_prefabItemIcon", Prefab.Make<MemberItemIcon>("ItemIcon").gameObject);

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
    }
}
