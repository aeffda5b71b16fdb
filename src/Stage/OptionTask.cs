/*
 * Saves the player's notification option: SetParameter turns a boolean into the integer notice
 * field, and Parse only relays the base result since nothing is stored from the response.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;
    // OptionUpdateの情報を格納するクラス
    public class OptionTaskParam : BaseParam
    {
        // お知らせの設定(0:設定・1:通知)
        public int notice;
    }

    public class OptionTask : BaseTask
    {
        public OptionTask()
        {
            type = ApiType.Type.OptionUpdate;
        }
        
        /// <summary>
        /// 保存する情報の設定
        /// </summary>
		/// <param name="isNotice">通知：true 設定：false</param>
        public void SetParameter(bool isNotice)
        {
            OptionTaskParam param = new OptionTaskParam();

            // true is sent as notice 1 and false as notice 0, matching the two values the param
            // field documents.
            if (isNotice == true)
            {
                param.notice = 1;
            }
            else
            {
                param.notice = 0;
            }
            
			this.Params = param;
        }

        /*
         * JSON解析処理
         * return int API通信の結果
         */
		protected override int Parse()
		{
            int ret = base.Parse();
            if (ret != 1) return ret;
            
            return ret;
		}
    }
}
