/*
 * Parses a URL-scheme callback into static state and acts on it. The Android entry reads the
 * scheme and host saved in PlayerPrefs, and the iOS entry takes a URL string or a saved one; both
 * then run ProcessSetting and show Title's pop-up. The host is split on dots: a "cg" or "pc"
 * prefix stores campaign data and an app type, while any other host fills process, result and a
 * parameter. ProcessSetting compares those fields with Certification's ids and calls the matching
 * DataMigration outcome, and getErrorMessage turns the stored error code into display text.
 */
using UnityEngine;
using Stage;
using System;

namespace Cute
{
    public class URLScheme
    {
        const string COMBINE = "combine";
        const string MIGRATION = "migration";
        const string OK = "ok";
        const string NG = "ng";

        const string IORI = "cg";
        const string ALIVE = "pc";

        /// <summary>
        /// These values are stored in app_type; 0 means no campaign URL was parsed.
        /// </summary>
        private enum CPTYPE
        {
            IORI = 1,
            ALIVE,
        };

        /// <summary>
        /// Clear resets these parsed fields at the start of each parse, but not campaign_data or
        /// app_type, which persist until ClearCampaignData.
        /// </summary>
        private static string process = string.Empty;
        private static string result = string.Empty;
        private static string scheme = string.Empty;
        private static string udid = string.Empty;
        private static int user_id;
        private static string error_code = string.Empty;

        private static string campaign_data = string.Empty;
        public static string CampaignData
        {
            get { return campaign_data; }
        }

        private static int app_type = 0;
        public static int AppType
        {
            get { return app_type; }
        }

        public static void URLSchemeStartAndroid()
        {
            GetURLSchemeParamsAndroid();

            ProcessSetting();

            // The pop-up is shown even when nothing was parsed or matched.
            Title.URLSchemePopUp();
        }

        public static void URLSchemeStartiOS(string message)
        {
            GetURLSchemeParamsiOS(message);

            ProcessSetting();

            Title.URLSchemePopUp();
        }

        public static bool IsCombineOK()
        {
            return process == COMBINE && result == OK && user_id == Cute.Certification.UserId;
        }

        public static bool IsCombineNG()
        {
            // error_code is set only from a third host segment after ng, so "combine.ng" alone
            // does not count as a failure.
            return process == COMBINE && result == NG && error_code != string.Empty;
        }

        public static bool IsMigrationOK()
        {
            // Migration success requires the udid segment to equal Certification.Udid.
            return process == MIGRATION && result == OK && udid == Cute.Certification.Udid;
        }

        public static bool IsMigrationNG()
        {
            return process == MIGRATION && result == NG && error_code != string.Empty;
        }

        public const string EC_MIGRATION_CANCEL = "3070";
        public const string EC_COMBINE_CANCEL = "3060";
        public const string EC_MIGRATION_ALREADY_RECORDED = "3061";
        public const string EC_COMBINE_NO_URL = "3054";
        public const string EC_MIGRATION_NO_URL = "3063";
        public const string EC_COMBINE_EXEC_HAVE_RECORD = "3057";

        /// <summary>
        /// NG with EC_MIGRATION_ALREADY_RECORDED also satisfies IsMigrationNG; this check singles
        /// out that one code.
        /// </summary>
        public static bool IsMigrationFinished()
        {
            return process == MIGRATION && result == NG && error_code == EC_MIGRATION_ALREADY_RECORDED;
        }

        public static string getErrorMessage()
        {
            // System0018 remains the text when process is neither combine nor migration.
            string error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0018);
            if (process == COMBINE)
            {
                switch (error_code)
                {
                    case EC_COMBINE_CANCEL:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0016);
                        }
                        break;
                    case EC_COMBINE_NO_URL:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0015);
                        }
                        break;
                    case EC_COMBINE_EXEC_HAVE_RECORD:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0023);
                        }
                        break;
                    default:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0014);
                        }
                        break;
                }
            }
            else if (process == MIGRATION)
            {
                switch (error_code)
                {
                    case EC_MIGRATION_CANCEL:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0019);
                        }
                        break;
                    case EC_MIGRATION_ALREADY_RECORDED:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0017);
                        }
                        break;
                    default:
                        {
                            error_text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0018);
                        }
                        break;
                }

            }
            var error_basic_text = error_text;
            // Codes other than the two cancels, already-recorded and empty are wrapped by the
            // System0022 format with the text, the code and the viewer id; for combine code 3057
            // the result is System0023 text formatted together with 3057.
            if (error_code != EC_MIGRATION_CANCEL
                && error_code != EC_COMBINE_CANCEL
                && error_code != EC_MIGRATION_ALREADY_RECORDED
                && error_code != string.Empty)
            {
                error_basic_text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.System0022), error_text, error_code, Certification.ViewerId);
            }
            return error_basic_text;
        }

        public static void Clear()
        {
            scheme = string.Empty;
            process = string.Empty;
            result = string.Empty;

            user_id = 0;
            udid = string.Empty;
            error_code = string.Empty;
        }

        public static void ClearCampaignData()
        {
            // ルートフィールドデータ破棄
            campaign_data = string.Empty;
            // アプリタイプ削除
            app_type = 0;
        }

        private static void GetURLSchemeParamsAndroid()
        {
            // Clearing first means a missing key leaves scheme empty, so ProcessSetting then does
            // nothing.
            Clear();

            scheme = PlayerPrefs.GetString("androidUrlSchemeScheme", string.Empty);
            var host = PlayerPrefs.GetString("androidUrlSchemeHost", string.Empty);
            // The keys are deleted after reading so a later call does not read the same values
            // again.
            PlayerPrefs.DeleteKey("androidUrlSchemeScheme");
            PlayerPrefs.DeleteKey("androidUrlSchemeHost");

            AnalysisResult(host);
        }

        private static void GetURLSchemeParamsiOS(string url)
        {
            Clear();

            // An empty message falls back to a URL saved under iOSUrlScheme, which is consumed the
            // same way as on Android.
            if (url == string.Empty)
            {
                url = PlayerPrefs.GetString("iOSUrlScheme", string.Empty);
                PlayerPrefs.DeleteKey("iOSUrlScheme");
            }

            if (url.IndexOf("://") < 0)
            {
                // Without "://" scheme stays empty, so ProcessSetting returns without acting.
                return;
            }
            scheme = url.Substring(0, url.IndexOf("://"));

            AnalysisResult(url.Substring(url.IndexOf("://") + 3));
        }

        private static void ProcessSetting()
        {
            // An empty scheme means nothing is dispatched, even if a host was parsed.
            if (scheme == string.Empty)
            {
                return;
            }

            // A campaign URL never sets process, so none of these branches match it.
            if (IsCombineOK())
            {
                DataMigration.CombineSucceed();
            }
            else if (IsCombineNG())
            {
                DataMigration.CombineFailed();
            }
            else if (IsMigrationOK())
            {
                DataMigration.MigrationSucceed();
            }
            else if (IsMigrationNG())
            {
                DataMigration.MigrationFailed();
            }
        }

        private static void AnalysisResult(string host)
        {
            var analyze_results = host.Split('.');
            int size = analyze_results.Length;

            // カウンペアプリURLか判定
            if (size > 1 && analyze_results[0] == IORI)
            {
                // This needs at least two segments; "pc.abc" gives app_type 2 and campaign_data
                // "abc", and any further segments are ignored.
                app_type = (int)CPTYPE.IORI;
                campaign_data = analyze_results[1];
            }
            else if (size > 1 && analyze_results[0] == ALIVE)
            {
                app_type = (int)CPTYPE.ALIVE;
                campaign_data = analyze_results[1];
            }
            else
            {
                // 受け取った特定パラメータ処理判定処理
                string parameter = string.Empty;
                // Segments beyond the third are ignored; with fewer than three the parameter stays
                // empty, and none of user_id, udid or error_code is set.
                for (int i = 0; i < size; i++)
                {
                    if (i == 0)
                    {
                        process = analyze_results[0];
                    }
                    if (i == 1)
                    {
                        result = analyze_results[1];
                    }
                    if (i == 2)
                    {
                        parameter = analyze_results[2];
                    }
                }
                if (!string.IsNullOrEmpty(parameter))
                {
                    // 成功時の処理
                    if (result == OK)
                    {
                        if (process == COMBINE)
                        {
                            // A non-numeric id makes Convert.ToInt32 throw, and nothing here
                            // catches it.
                            user_id = Convert.ToInt32(parameter);
                        }
                        else if (process == MIGRATION)
                        {
                            udid = parameter;
                        }
                    }
                    // エラー時の処理
                    else if (result == NG)
                    {
                        error_code = parameter;
                    }
                }
            }
        }
    }
}
