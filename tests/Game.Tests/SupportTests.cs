using System;
using System.Collections.Generic;
using System.Reflection;
using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Support: the stamina reminder scheduled on the push plug-in, the web view's page, and the
    // achievements sign-in, which this build's service refuses.
    [Collection("Engine")]
    public class SupportTests
    {
        [Fact]
        public void StaminaReminderIsScheduledForTheTimeStaminaIsFull()
        {
            WorkDataManager work = WorkData.SetUp();
            GameObject push = new GameObject("Omote");
            OmotePlugin plugin = push.AddComponent<OmotePlugin>();
            push.AddComponent<OmoteImpl>();
            Engine.Frame();
            // Level 1 holds 40 stamina; 37 with a point just begun: 3 points of 300 seconds.
            WorkUserData.UserData user = work.userData.userData;
            user.SetExpData(0);
            user.stamina = 37;
            user.recoveryTime = TimeUtil.GetServerTimeStamp();
            LocalData.instance.option.isNoticeStamina = true;

            DateTime before = DateTime.Now;
            PushNotificationManager.instance.ReqLocalNotificationStamina();
            var scheduled = (Dictionary<string, DateTime>)typeof(OmotePlugin).GetField("scheduled", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
            double seconds = (scheduled["STAMINA"] - before).TotalSeconds;
            Assert.InRange(seconds, 895, 905);

            // With the option off the reminder is taken back.
            LocalData.instance.option.isNoticeStamina = false;
            PushNotificationManager.instance.ReqLocalNotificationStamina();
            Assert.Empty(scheduled);
        }

        [Fact]
        public void WebViewKeepsThePageItOpened()
        {
            Loopback.SetUpScene();
            // The web popup's object carries the web view, which it opens once the popup is open.
            new GameObject("PopupWebView").AddComponent<WebViewManager>();
            WebViewManager.getInstance().OpenWeb("http://127.0.0.1/help");
            Assert.True(WebViewManager.getInstance().isOpen);
            Assert.Equal("http://127.0.0.1/help", WebViewManager.getInstance().url);
            // Closing the popup destroys the view.
            WebViewManager.getInstance().DestroyWebView();
            Assert.False(WebViewManager.getInstance().isOpen);
        }

        [Fact]
        public void AchievementSignInIsRefusedAndTheLoginIsKeptOff()
        {
            Loopback.SetUpScene();
            LocalData.instance.userSnsData.isSnsAccountLogin = true;
            AchievementImpl achievements = new GameObject("Achievement").AddComponent<AchievementImpl>();
            bool? signedIn = null;
            achievements.SignIn(ok => signedIn = ok);
            Assert.False(signedIn);
            Assert.False((bool)LocalData.instance.userSnsData.isSnsAccountLogin);
        }
    }
}
