using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Friends: a request sent from the search list's apply popup; on success the player leaves
    // the suggestions and the list is rebuilt with the rest.
    [Collection("Engine")]
    public class FriendTests
    {
        static T Make<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        [Fact]
        public void RequestedPlayerLeavesTheSuggestionsAndTheListIsRebuilt()
        {
            WorkData.SetUp();
            TempData temp = TempData.instance;
            foreach (int id in new[] { 501, 502 })
            {
                TempData.FriendTempData player = new TempData.FriendTempData();
                player.viewer_id = id;
                temp.friendTempList.Add(player);
            }

            // The search view with what its prefab holds: the popup manager and the wrapped
            // scroll list. Its Start would load the suggestions and their assets; they are given
            // above as that load leaves them, so it is kept from starting.
            FriendListSearch view = Make<FriendListSearch>("FriendListSearch");
            view.enabled = false;
            Loopback.SetField(view, "_popupManager", Make<FriendListPopupManager>("PopupManager"));
            UIScrollView scrollView = Make<UIScrollView>("ScrollView");
            scrollView.gameObject.AddComponent<UIPanel>();
            UIWrapContent wrap = Make<UIWrapContent>("Wrap");
            wrap.transform.parent = scrollView.transform;
            WrapScrollBar bar = Make<WrapScrollBar>("Bar");
            Loopback.SetField(bar, "_wrapContent", wrap);
            Loopback.SetField(bar, "_widget", bar.gameObject.AddComponent<UISprite>());
            UIScrollBar uiBar = Make<UIScrollBar>("UIScrollBar");
            uiBar.foregroundWidget = uiBar.gameObject.AddComponent<UISprite>();
            WrapScrollManager scroll = Make<WrapScrollManager>("ScrollManager");
            Loopback.SetField(scroll, "_scrollView", scrollView);
            Loopback.SetField(scroll, "_wrapContent", wrap);
            Loopback.SetField(scroll, "_prefabPlate", new GameObject("FriendPlate"));
            Loopback.SetField(scroll, "_wrapScrollBar", bar);
            Loopback.SetField(scroll, "_uiScrollBar", uiBar);
            Loopback.SetField(view, "_scrollManager", scroll);
            // Its list of shown players, as SetFriendData takes it.
            view.GetType().BaseType.GetField("_tempFriendDataList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, temp.friendTempList);

            // The player's plate chose 501; the apply popup's yes button sends the request.
            temp.selectFriendTemp = temp.friendTempList[0];
            Popup popup = Make<Popup>("ApplyPopup");
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]")))
            {
                typeof(FriendListSearch).GetMethod("OnPushApplyPopupYesButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { popup });
                Loopback.RunUntil(() => temp.friendTempList.Count == 1 && wrap.transform.childCount == 1, "the list was not rebuilt");
                Assert.Equal(501, (int)server.requests[0].body["friend_id"]);
            }
            Assert.Equal(502, (int)temp.friendTempList[0].viewer_id);
        }

        // Another player's profile makes its message popup and then the message's error popup,
        // which a refused message opens.
        [Fact]
        public void AnotherPlayersProfileMakesTheMessageErrorPopup()
        {
            WorkScene.SetUp();
            Profile view = new GameObject("Profile").AddComponent<Profile>();
            view.enabled = false;
            // The popup manager as its prefab holds it: the small titled popup shell with its
            // three buttons, and the message popup.
            ProfilePopupManager popups = Prefab.Make<ProfilePopupManager>("PopupManager");
            Loopback.SetField(popups, "_profile", view);
            GameObject shell = (GameObject)typeof(FriendListPopupManager).GetField("_prefabPopupTitleS", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popups);
            Popup popup = shell.AddComponent<Popup>();
            Transform buttonRow = new GameObject("Button").transform;
            buttonRow.SetParent(new GameObject("Popup").transform);
            buttonRow.parent.SetParent(shell.transform);
            GameObject[] buttons = new GameObject[3];
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = new GameObject("Button" + (i + 1));
                buttons[i].transform.SetParent(buttonRow);
                buttons[i].AddComponent<UISprite>().gameObject.AddComponent<StageButton2D>();
                new GameObject("TextLabel").AddComponent<UILabel>().transform.SetParent(buttons[i].transform);
            }
            Loopback.SetField(popup, "_buttons", buttons);
            Prefab.Fill(popup);
            GameObject comment = (GameObject)typeof(FriendListPopupManager).GetField("_prefabFriendCommentPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popups);
            Prefab.Fill(comment.AddComponent<FriendCommentPopup>());
            Loopback.SetField(view, "_popupManager", popups);

            // As ShowProfile makes them for another player's profile.
            typeof(Profile).GetMethod("CreateCommentPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, null);
            typeof(Profile).GetMethod("CreateCommentPopupError", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, null);
            // Each popup's shell hangs under the profile; the second holds the error's content.
            Popup[] made = view.GetComponentsInChildren<Popup>(true);
            Assert.Equal(2, made.Length);
            Assert.NotNull(made[1].transform.Find("_baseNode/_prefabFriendCommentPopupError(Clone)"));
        }
    }
}
