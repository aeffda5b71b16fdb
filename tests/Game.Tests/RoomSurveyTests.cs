using System.Collections.Generic;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class RoomSurveyTests
    {
        // A my set saved from the save confirmation: the picture the confirmation took is kept
        // under the reply's save time, and the result popup shows it rather than the "?".
        [Fact]
        public void SavingAMySetKeepsThePictureThatTheResultShows()
        {
            RoomController room = (RoomController)typeof(RoomTests).GetMethod("SetUpMyRoom", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            RoomDataManager.instance.mySetData[1] = new MySetData();
            System.IO.Directory.CreateDirectory(Cute.AssetManager.savePath + Cute.AssetManager.directoryMySetThumbnail);
            // The room's resources as the scene holds them, with the picture the confirmation takes.
            GameObject resources = new GameObject("RoomResource");
            resources.SetActive(false);
            Prefab.Fill(resources.AddComponent<RoomResourceManager>());
            resources.SetActive(true);
            RoomResourceManager.instance.InitScreenCapture(RoomDefine.eScreenCaptureType.Myset);
            GameObject result = new GameObject("MysetResult");
            result.SetActive(false);
            Prefab.Fill(result.AddComponent<RoomPopupMysetResult>());
            Loopback.SetField(RoomUIManager.instance, "_prefabPopupMysetResult", result);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"update_time\":1700000000}")))
            {
                room.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetConfirm;
                room.mysetSeledctId = 1;
                var answers = (Dictionary<RoomUIManager.ePopupType, List<EventDelegate>>)typeof(RoomUIManager)
                    .GetField("_popupButtonEventDelegateDatas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                answers[RoomUIManager.ePopupType.MYSET_CONFIRM_SAVE][1].Execute();
                FieldInfo frame = typeof(RoomUIManager).GetField("_popupNoTitleS", BindingFlags.Instance | BindingFlags.NonPublic);
                Loopback.RunUntil(() => frame.GetValue(RoomUIManager.instance) != null && ((Popup)frame.GetValue(RoomUIManager.instance)).IsCanClose(), "the save result did not open");

                Assert.Equal("1700000000", LocalData.instance.roomSaveData.mysetThumbnailDataDic[1]._saveTime);
                RoomPopupMysetResult popup = (RoomPopupMysetResult)typeof(RoomUIManager).GetField("_poupMysetResult", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoomUIManager.instance);
                Assert.True(((UITexture)typeof(RoomPopupMysetResult).GetField("_textureThumbnail", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).gameObject.activeSelf);
                Assert.False(((GameObject)typeof(RoomPopupMysetResult).GetField("_objectQuestion", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).activeSelf);
            }
        }
    }
}
