using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System;
using Cute;

namespace Cute
{
    public class Certification : MonoBehaviour
    {
        const float DELAY_TIME = 0.02f;

        public static bool CheckUrlScheme = false;

        [DllImport ("__Internal")]
        private static extern string getKeyChainUser();

        [DllImport ("__Internal")]
        private static extern void setKeyChainUser(string viewerId);

        [DllImport ("__Internal")]
        private static extern void deleteKeyChainUser();

        private static string udid;
        public static string Udid
        {
            get
            {
                if (string.IsNullOrEmpty(udid))
                {
                    udid = Cryptographer.decode(Toolbox.SavedataManager.GetString("UDID", string.Empty));
                }
                return udid;
            }
        }

        private static int viewer_id;
        public static int ViewerId
        {
            get
            {
                if (viewer_id == 0)
                {
                    viewer_id = Toolbox.SavedataManager.GetInt("VIEWER_ID", 0);
                }
                return viewer_id;
            }

            set
            {
                Toolbox.SavedataManager.SetInt("VIEWER_ID", value);
                viewer_id = value;
            }
        }

        private static int user_id;
        public static int UserId
        {
            get
            {
                if (user_id == 0)
                {
                    user_id = Toolbox.SavedataManager.GetInt("USER_ID", 0);
                }
                return user_id;
            }

            set
            {
                Toolbox.SavedataManager.SetInt("USER_ID", value);
                user_id = value;
            }
        }

        private static string sessionId;
        public static string SessionId
        {
            get
            {
                if (string.IsNullOrEmpty(sessionId))
                {
                    sessionId = ViewerId + Udid;
                }
                return Cryptographer.MakeMd5(sessionId);
            }

            set
            {
                sessionId = value;
            }
        }

        public static string GetKeyChainViewerId()
        {
            #if UNITY_IOS && !UNITY_EDITOR
            return getKeyChainUser();
            #endif

            string ret = string.Empty;
            return ret;
        }

        public static void SetKeyChainViewerId(string viewerId)
        {
            #if UNITY_IOS && !UNITY_EDITOR
            setKeyChainUser(viewerId);
            #endif
        }

        public static void DeleteKeyChainViewerId()
        {
            #if UNITY_IOS && !UNITY_EDITOR
            deleteKeyChainUser();
            #endif
        }

        public static void InitializeFileds()
        {
            sessionId = null;
            udid = null;
            viewer_id = 0;
            user_id = 0;
            Toolbox.SavedataManager.SetInt("VIEWER_ID", 0);
            Toolbox.SavedataManager.SetInt("USER_ID", 0);
            Toolbox.SavedataManager.SetString("UDID", string.Empty);
        }

        public IEnumerator Login()
        {
            if (Certification.ViewerId == 0)
            {
                GenerateUdid();

                LoginTask loginTask = new LoginTask();
                loginTask.SetParameter();
                yield return StartCoroutine(Toolbox.NetworkManager.Connect(
                    loginTask,
                    (NetworkTask.ResultCode resultCode)=>
                    {
                        StartCoroutine(VersionCheckTaskExec());
                    },
                    null,
                    null));
            }else{
                StartCoroutine(VersionCheckTaskExec());
            }
        }

        public IEnumerator VersionCheckTaskExec(){

            VersionCheckTask versionCheckTask = new VersionCheckTask();
            versionCheckTask.SetParameter();
            yield return StartCoroutine(Toolbox.NetworkManager.Connect(
                versionCheckTask,
                (NetworkTask.ResultCode resultCode) =>
                {
                    Toolbox.BootNetwork.IsDoneSetupNetwork = true;
                    Cute.URLScheme.ClearCampaignData();
                },
                (NetworkTask.ResultCode resultCode) =>
                {
                    Toolbox.BootNetwork.IsDoneSetupNetwork = false;
                },
                (int resultCode) =>
                {
                    // エラーポップアップキャンセル
                    // クラッシュはさせない
                    Toolbox.BootNetwork.IsDoneSetupNetwork = false;
                    Cute.URLScheme.ClearCampaignData();
                }));
        }

        private void GenerateUdid()
        {
            udid = Cryptographer.decode(Toolbox.SavedataManager.GetString("UDID", string.Empty));
            if (string.IsNullOrEmpty(udid))
            {
                Toolbox.SavedataManager.SetString("UDID", Cryptographer.encode(Guid.NewGuid().ToString()));
                // 初回起動時にURLスキームURL情報に登録
                CustomPreference.SetApplicationServerURL(Stage.NetworkUtil.GetApplicationServerUrl());
                var webURL = Stage.StageWebViewURl.GetWebViewURL(Stage.StageWebViewURl.eWebViewPage.FOX_FIRST_LAUNCH);
                FoxPlugin.sendConversion(webURL);
            }

        }

        public static bool IsLogined()
        {
            return !string.IsNullOrEmpty(sessionId);
        }

        private IEnumerator Start()
        {
            while (Toolbox.BootSystem == null)
            {
                yield return 0;
            }
            GenerateUdid();
            SessionId = string.Empty;
        }

        void Update()
        {
            if (CheckUrlScheme)
            {
                timer += Time.deltaTime;
                if (timer > DELAY_TIME)
                {
                    URLScheme.URLSchemeStartAndroid();
                    CheckUrlScheme = false;
                    timer = 0;
                }
            }
        }
        float timer = 0;

        public void URLSchemeStartiOS(string message)
        {
            URLScheme.URLSchemeStartiOS(message);
        }

    }
}
