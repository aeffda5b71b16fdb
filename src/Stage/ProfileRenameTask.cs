/*
 * Sends a new profile name to the server. SetParameter stores the name as the request payload, and
 * Parse adds nothing to the base handling: it returns the result code and changes no local data,
 * even on success.
 */
using System;

namespace Stage
{
    public class ProfileRenameTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class ProfileRenameTaskParam : BaseParam
        {
            public string name;
        }

        public ProfileRenameTask()
		{
            type = ApiType.Type.ProfileRename;
        }

        public void SetParameter( string name )
        {
            var userParam = new ProfileRenameTaskParam();
            userParam.name = name;
            Params = userParam;
        }

        /// <summary>
        /// 戻り値をパースする
        /// </summary>
        /// <returns>レスポンスコード</returns>
        protected override int Parse()
        {
            int resultCode = base.Parse();

            return resultCode;
        }
    }
}
