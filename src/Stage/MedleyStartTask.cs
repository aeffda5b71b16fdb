/*
 * Builds and parses the medley start request. SetParameter moves the saved step to MedleyPrepSend
 * and fills the param with the stored start token, the chosen difficulty and the current medley
 * step. It asks for effect info only while room temp has no live parameters, then saves both local
 * stores. On success, Parse resets live temp state for medley play, sets the medley step back to 0
 * and moves both saved steps to MedleyPrep with the groove flag set. It then reloads the medley
 * type, the detail ID list and the optional effect, lot and retry cost values, and refreshes the
 * displayed user data.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage
{
	/**
	 * @brief メドレースタート
	 */
	public class MedleyStartTask : BaseTask
	{
		public MedleyStartTask()
		{
			type = ApiType.Type.MedleyStart;
		}

		public void SetParameter(bool resendFlag = false)
		{
			TempData.LiveTempData t_temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData t_local = SingletonMonoBehaviour<LocalData>.instance.livePlay;

			//緑ライブ中のステップ設定
			t_local.step = LocalData.LivePlayData.eStep.MedleyPrepSend; //ドリームライブ中のステップを切り替える

			//画面に表示している曲をスタート
			{
				MedleyStartTaskParam t_param = new MedleyStartTaskParam();

				// Sends the token kept in the local save, which the unit-setting task also reads
				// on resend.
				t_param.live_start_token = (int)t_local.liveStartToken;
				t_param.difficulty_type = (int)t_temp._selectDifficulty;

				if (resendFlag)
				{
					t_param.client_state = 35; //スキップ再送している所
				}
				else
				{
					t_param.client_state = 0;
				}
				t_param.medley_step = (int)t_temp._medleyStep;

				//最初にparamを代入してからセーブ関数を呼び出す。
				if (SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter)
				{
					// Requests effect info (1) only when room temp has no live parameters yet;
					// otherwise it sends 0.
					t_param.get_effect_info = 0;
				}
				else
				{
					t_param.get_effect_info = 1;
				}

				Params = t_param;
			}

			//SaveFile

			t_local.Save();

			//アプリが切り替わる可能性を考慮して、アプリ専用ローカルデータにも保存しておく
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				// Only the step is copied here; the other app local fields keep what earlier tasks
				// saved.
				LocalLiveData t_app_local = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;

				t_app_local.step = LocalData.LivePlayData.eStep.MedleyPrepSend;
				t_app_local.Save();
			}
		}

		/**
		 * @brief レスポンス解析
		 */
		protected override int Parse()
		{
			// A non-success result returns before any temp or saved state changes.
			int t_ret = base.Parse();
			if (t_ret != (int)ResultCode.SUCCESS)
			{
				return t_ret;
			}

			TempData.LiveTempData t_temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			//エラーを初期化しておく
			t_temp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

			//ドリームライブのみ　観戦モードかフラグをtrueに変更
			t_temp._isAudience = true;

			//ドリームライブのPlayModeをせってい
			t_temp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
			// Sets the step back to 0, where the unit-setting task had set it to 1.
			t_temp._medleyStep = (ObscuredInt)0;

			//ローカルデータのステップをグルーヴ選択を表示するステップに変更
			SingletonMonoBehaviour<LocalData>.instance.livePlay.step = LocalData.LivePlayData.eStep.MedleyPrep;//ドリームライブ中のステップを切り替える
			// The saved step and groove flag are written to disk before the response's detail IDs
			// are read.
			SingletonMonoBehaviour<LocalData>.instance.livePlay.isMedleySelectedGroove = 1;
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Save();

			//アプリが切り替わる可能性を考慮して、アプリ専用ローカルデータにも保存しておく
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData t_app_local = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				t_app_local.step = LocalData.LivePlayData.eStep.MedleyPrep;
				t_app_local.isMedleySelectedGroove = 1;
				t_app_local.Save();
			}

			//詳細ID郡
			t_temp._medleyType = (ObscuredInt)ResponseData["data"]["type"].ToInt();
			// Clearing first keeps entries from an earlier response from remaining; the new count
			// follows the response array, and the unit-setting task later reads indices 0 to 2.
			t_temp._medleyLiveDetailIdList.Clear();

			JsonData t_livedetail_ids = ResponseData["data"]["live_detail_ids"];
			for (int t_i = 0; t_i < t_livedetail_ids.Count; t_i++)
			{
				t_temp._medleyLiveDetailIdList.Add(t_livedetail_ids[t_i].ToInt());
			}

			//liveparam
			//data.medley.live_param
			if (ResponseData["data"].Keys.Contains("effect_info"))
			{
				// Effect info is applied only when the response carries it, matching the
				// get_effect_info request flag.
				JsonData t_effect_info = ResponseData["data"]["effect_info"];
				SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(t_effect_info);
			}

			// 組み合わせメドレーで追加された
			// ユーザーによるリトライ回数によって数値が変わる
			// grooveの乱数値が保存された
			if (ResponseData["data"].Keys.Contains("lot_num"))
			{
				// When the key is absent, the lot number left in temp data from before is kept.
				t_temp._medleyGrooveLotNum = ResponseData["data"]["lot_num"].ToInt();
			}

			// 組み合わせメドレーで追加された
			// ユーザーによるリトライ回数によって数値が変わる
			// 上記の乱数値によるグルーヴ変更に必要なjewel数が保存された
			if (ResponseData["data"].Keys.Contains("next_retry_cost_value"))
			{
				// Like lot_num, this is only overwritten when present in the response.
				t_temp._medleyGrooveChangeNeedMoney = ResponseData["data"]["next_retry_cost_value"].ToInt();
			}

			//UI反映
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

			return t_ret;
		}
	}
} // namespace Stage
