/*
 * Applies the producer rank ranking info response to temporary ranking state, user data and local
 * save data. After the base parse succeeds, a boolean or empty data value ends parsing. Otherwise
 * each optional key is applied on its own: the totaling end time, a new producer rank, and the
 * flag that decides whether the rank animation plays.
 */
using System;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
		/// <summary>
		/// プロデューサーランク ランキング情報取得
		/// </summary>
		public class ProducerRankRankingInfoTask : BaseTask
		{
			/// <summary>
			/// プロデューサーランク ランキング情報取得
			/// </summary>
			public ProducerRankRankingInfoTask()
				: base()
			{
				this.type = ApiType.Type.ProducerRankRankingInfo;
			}

			/// <summary>
			/// レスポンス解析
			/// </summary>
			/// <returns>結果</returns>
			protected override int Parse()
			{
				//buffer
				int ret = base.Parse();
				if( ret != Error.NONE )
				{
					return ret;
				}

				JsonData json = this.ResponseData["data"];
				// A boolean or empty data value leaves all state as it was and still returns
				// success.
				if(json.IsBoolean || json.Count == 0)
				{
					// dataが配列やnullの場合
					return ret;
				}

				TempData.ProducerFanRankingTempData fanRankingTemp = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;

				// 集計日時
				if(json.Keys.Contains("totaling_end_time"))
				{
					fanRankingTemp.rankSSSResultTime = json["totaling_end_time"].ToString();
				}

				// プロデューサーのランクが更新される場合、その値
				if(json.Keys.Contains("producer_rank"))
				{
					int producerRank = json["producer_rank"].ToInt();
					//プロデューサー情報に反映させる。
					WorkUserData.UserData workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
					workUserData.producerRank = producerRank;
				}

				if(json.Keys.Contains("load_flag"))
				{
					// RankSSSアニメ再生フラグを保持。
					fanRankingTemp.isPlayRankSSSAnime = (json["load_flag"].ToInt() == (int)ApiDefine.IsPlayRankSSSAnimeFlag.On);
					// RankSSSアニメを見たので、現在の年月を保持
					if(!fanRankingTemp.isPlayRankSSSAnime)
					{
						//害のないローカルファイルに最後にアニメを見た時間を保存。
						LocalData.ProducerRankLocalData producerRankLocalData = SingletonMonoBehaviour<LocalData>.instance.producerRankLocalData;
						// When the animation is not to play, the current server-based Japan time
						// is recorded. yyyymm is the year times 100 plus the month, so the month
						// fills the last two digits and values compare in calendar order.
						DateTime dateTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
						int yyyymm = dateTime.Year * 100 + dateTime.Month;
						producerRankLocalData.lastAnimeWatchTime = yyyymm;
						producerRankLocalData.Save();
					}
				}

				return ret;
			}
		}
}
