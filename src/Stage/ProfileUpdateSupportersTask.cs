/*
 * Sends the chosen leader and support card serial ids to the server. SetParameter packs them into
 * the payload, and Parse only returns the base result code. No local card or deck state is changed
 * here, whatever the result.
 */
namespace Stage
{
    public class ProfileUpdateSupportersTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class ProfileUpdateSupportersTaskParam : BaseParam
        {
            public int		leader_serial_id;
            public int[]	support_serial_ids;
        }

        public ProfileUpdateSupportersTask()
		{
            type = ApiType.Type.ProfileUpdateSupporters;
        }

        public void SetParameter( int leaderSerialId, int[] supportSerialIds )
        {
            var userParam					= new ProfileUpdateSupportersTaskParam();
            userParam.leader_serial_id	= leaderSerialId;
            userParam.support_serial_ids= supportSerialIds;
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
