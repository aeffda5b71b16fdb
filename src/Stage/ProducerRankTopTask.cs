/*
 * Fetches the producer rank top data to decide whether the ranking result page can be shown. Parse
 * clears the display flag first. It sets the flag again only when data is a non-empty object
 * containing user_ranking_data_now, and then stores the player's current rank (or -1) and the
 * current month.
 */
using System;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// プロデューサーランク一覧取得
	/// </summary>
	public class ProducerRankTopTask : BaseTask
	{
	    /// <summary>
	    /// プロデューサーランクTOP取得（トップ画面の集計ページを表示するかを判断するため使用）
	    /// </summary>
	    public ProducerRankTopTask()
	        : base()
	    {
	        this.type = ApiType.Type.ProducerRankTop;
	    }

	    /// <summary>
	    /// レスポンス解析
	    /// </summary>
	    /// <returns>結果</returns>
	    protected override int Parse()
	    {
	        //buffer
	        int ret = base.Parse();
	        if (ret != Error.NONE)
	        {
	            return ret;
	        }

            // プロデューサーランクの集計ページを表示するかを一旦OFFに
            TempData.ProducerFanRankingTempData tempData = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
            // Cleared before the checks, so any response without the ranking object hides the
            // page.
            tempData.isDisplayRankTopPageObj = false;

			if (this.ResponseData.Keys.Contains("data"))
			{
				JsonData json = this.ResponseData["data"];

				if (!json.IsBoolean && json.Count > 0)
				{
					if (json.Keys.Contains("user_ranking_data_now"))
					{
						// プロデューサーランクデータ
						JsonData jsonTmp;
						jsonTmp = json["user_ranking_data_now"];
                        if (jsonTmp != null && !jsonTmp.IsBoolean && jsonTmp.Keys.Contains("rank") && jsonTmp["rank"] != null)
                        {
                            int myNowNumber = jsonTmp["rank"].ToInt();
                            tempData.myNowFanRank = myNowNumber;
                        }

                        else
                        {
                            // When the key is present but the rank cannot be read, the page is
                            // still allowed and only the rank falls back to -1.
                            tempData.myNowFanRank = -1;
                        }

                        // プロデューサーランクの集計ページを表示できる状態なのでON
                        tempData.isDisplayRankTopPageObj = true;

                        // 集計ページを表示できる状態の場合、現在日時をTempへ保持しておく
                        DateTime nowDateTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
                        tempData.nowMonth = nowDateTime.Month;
					}
				}

			}

			return ret;
		}

	}
}
