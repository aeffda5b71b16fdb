using System.Linq;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The unit edit screen's favourite (room) units: shown through the group switch, a slot
    // changed, and the screen's end saving them with RoomFavoriteEditTask.
    [Collection("Engine")]
    public class MemberEditFavoriteTests
    {
        [Fact]
        public void AChangedFavouriteSlotIsSavedWithItsSeriesFlagsAsTheyWere()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(100001), WorkScene.Card(100002));
            work.cardData.AddCardData(12).SetCardId(100001);
            work.cardData.AddCardData(13).SetCardId(100002);
            for (int i = 0; i < 5; i++) work.unitData.dictionary[1].SetUnitSerial(i, 0);   // no starting cards
            WorkFavoriteData.FavoriteData room = work.favoriteData.dictionary[0];
            room.SetUnitSerial(0, 12); room.SetUnitChangeFlag(0, true);   // slot 0 shows its series
            LocalData.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.MemberEdit, true);       // tutorials seen
            LocalData.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.CostumeSelect, true);
            new GameObject("CostumeSelectManager").AddComponent<CostumeSelectManager>();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            GameObject.Find("_System").AddComponent<Cute.AssetManager>();
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", new GameObject("Loading").AddComponent<Loading>());

            // The screen as its prefab holds it: the team view with its card icon, plate and group switch.
            MemberEditTeam team = new GameObject("EditTeam").AddComponent<MemberEditTeam>();
            CardIcon icon = new GameObject("CardIcon").AddComponent<BoxCollider>().gameObject.AddComponent<CardIcon>();
            Loopback.SetField(icon, "_cardFrame", new GameObject("Frame").AddComponent<UISprite>().gameObject);
            Loopback.SetField(team, "_cardIcon", Prefab.Fill(icon).gameObject);
            MemberEditPlate plate = new GameObject("EditPlate").AddComponent<UIWidget>().gameObject.AddComponent<MemberEditPlate>();
            StageButton2D[] costumeButtons = new StageButton2D[5];
            for (int i = 0; i < 5; i++) costumeButtons[i] = Prefab.Make<StageButton2D>("Costume" + i, typeof(UITexture), typeof(BoxCollider));
            Loopback.SetField(plate, "_costumeButtons", costumeButtons);
            Loopback.SetField(team, "_editPlateObject", Prefab.Fill(plate).gameObject);
            MemberEditSwitch editSwitch = new GameObject("EditSwitch").AddComponent<MemberEditSwitch>();
            GameObject mark = new GameObject("MainSprite").AddComponent<UISprite>().gameObject;
            Loopback.SetField(editSwitch, "_mainSprite", mark);
            Loopback.SetField(team, "_editSwitch", editSwitch);
            Prefab.Fill(team);
            MemberEdit view = new GameObject("MemberEdit").AddComponent<MemberCardDownloadManager>().gameObject.AddComponent<MemberEdit>();
            Loopback.SetField(view, "_editTeam", team.gameObject);
            Loopback.SetField(view, "_selectCardList", Prefab.Make<MemberEditSelectCard>("SelectCard").gameObject);
            Prefab.Fill(view);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]")))
            {
                Engine.Frame(); Engine.Frame();                    // Start, then the member managers' Start
                team.CreateEditTeam(view.GetComponent<MemberCardDownloadManager>());
                team.SetTapFlag(true);
                team.OnClickGroupButton((int)MemberEditTeam.eUnitType.UNIT_FAVORITE);
                for (int i = 0; i < 12; i++) Engine.Frame();      // the plate slides out and in
                Assert.Equal(-45f, mark.transform.localPosition.x);  // the mark over the first room
                Assert.Equal(12, plate.GetComponentsInChildren<CardIcon>(true)[0].serialId);

                team.CallbackEditCard(1, 0);                       // the empty slot 1 takes card 13
                team.SetCardChangeUnit(13);
                view.PrepareEndView();
                Loopback.RunUntil(() => server.requests.Count > 0, "no favourite save sent");

                Loopback.Request request = server.requests.Single();
                Assert.Equal("/room/favorite_edit", request.path);
                Assert.Equal("[12,13,0,0,0]", request.body["unit_info_list"][0]["serial_ids"].ToJson());
                Assert.Equal("[1,0,0,0,0]", request.body["unit_info_list"][0]["change_flags"].ToJson());
            }
        }
    }
}
