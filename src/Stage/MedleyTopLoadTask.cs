/*
 * Loads the medley top screen data. SetParameter requests effect info only while room temp has no
 * live parameters. On success, Parse makes sure the medley work data exists and copies the event
 * type, points, score and two ranks into it. It then clears the medley part of live temp data and
 * applies the optional stat rate bonuses, login present and effect info.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage
{
	/**
	 * @brief メドレーTOPロード
	 */
	public class MedleyTopLoadTask : BaseTask
	{
		public MedleyTopLoadTask()
		{
			type = ApiType.Type.MedleyTop;
		}

		public void SetParameter()
		{
			{
				MedleyTopLoadTaskParam t_param = new MedleyTopLoadTaskParam();

				//ライブパラメータが未設定の場合のみエフェクト情報を要求する
				if (SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter)
				{
					t_param.get_effect_info = 0;
				}
				else
				{
					t_param.get_effect_info = 1;
				}
				Params = t_param;
			}
		}

		/**
		 * @brief レスポンス解析
		 */
		protected override int Parse()
		{
			int t_ret = base.Parse();
			if (t_ret != (int)ResultCode.SUCCESS)
			{
				return t_ret;
			}

			//ワークデータ用オブジェクト
			WorkMedleyUserData t_work = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData;

			//レスポンスデータのデータ
			JsonData t_data = ResponseData["data"];

			//ワークデータがない時は作成する
			if (t_work == null)
			{
				// Creates the work data and reads it back, so the field writes below always have a
				// target.
				SingletonMonoBehaviour<WorkDataManager>.instance.CreateMedleyWorkData();
				t_work = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData;
			}

			//ワーク格納用のデータ
			WorkMedleyUserData.MedleyUserData t_send = t_work.medleyUserData;

			//イベント情報
			//イベント期間タイプ
			t_send.eventPeriodType = t_data["event_period_type"].ToInt();
			//イベント種別ID
			t_send.eventId = t_data["event_id"].ToInt();

			//ドリームエクスチェンジ引き換え用ポイント
			t_send.userEventPoint = t_data["user_event_point"].ToInt();
			//ドリームライブ中獲得したスコア
			t_send.userEventScore = t_data["user_event_score"].ToInt();
			//ドリームランキング順位(ポイント)
			t_send.pointRank = t_data["point_rank"].ToInt();
			//ドリームランキング順位(スコア)
			t_send.scoreRank = t_data["score_rank"].ToInt();

			TempData.LiveTempData t_temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			//メドレー用のtempDataのみを初期化する
			t_temp.MedleyDataClear();
			if (t_data.Keys.Contains("param_rate_info"))
			{
				JsonData t_param_rate_info = t_data["param_rate_info"];

				int t_vocal_rate = t_param_rate_info["vocal_rate"].ToInt();
				int t_dance_rate = t_param_rate_info["dance_rate"].ToInt();
				int t_visual_rate = t_param_rate_info["visual_rate"].ToInt();

				//(1000 = 100%)
				t_temp._medleyVocalBonusPercent = (ObscuredInt)((t_vocal_rate - 1000) / 10);
				t_temp._medleyDanceBonusPercent = (ObscuredInt)((t_dance_rate - 1000) / 10);
				t_temp._medleyVisualBonusPercent = (ObscuredInt)((t_visual_rate - 1000) / 10);
			}

			//data.login_present
			if (t_data.Keys.Contains("login_present"))
			{
				JsonData t_bonus = t_data["login_present"];
				// The login present block is handed unchanged to the event login bonus data.
				SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Convert(t_bonus);
			}

			//liveparam
			//data.live_param
			if (t_data.Keys.Contains("effect_info"))
			{
				JsonData t_effect_info = t_data["effect_info"];
				SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(t_effect_info);
			}

			return t_ret;
		}
	}
} // namespace Stage
