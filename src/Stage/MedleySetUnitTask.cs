/*
 * Builds and sends the medley unit-setting request, then stores the result. SetParameter sets the
 * medley step to 1 and gathers the five main members' serial IDs and costume IDs from live temp
 * data. It copies the live setup into the local save, and into app-specific local data when that
 * manager exists, and fills MedleySetUnitTaskParam as Params. Supporters are looked up only on a
 * first send; a resend reuses the stored start token and the supporter list already held in temp
 * data. Parse, after a successful response, resets live temp state for medley play and stores the
 * returned unit member card IDs in temp data and both local stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;


namespace Stage
{
	/**
	 * @brief メドレースタンバイ編成
	 */
	public class MedleySetUnitTask : BaseTask
	{
		public MedleySetUnitTask()
		{
			type = ApiType.Type.MedleySetUnit;
		}

		/// <summary>
		/// When resendFlag is true the supporter lookup is skipped, so the back member array is
		/// built from t_temp._supporterSerialIdList as an earlier call left it.
		/// </summary>
		public void SetParameter(bool resendFlag = false)
		{
			TempData.LiveTempData t_temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData t_local = SingletonMonoBehaviour<LocalData>.instance.livePlay;

			//ドリームライブそのもののステップ設定
			t_temp._medleyStep = (ObscuredInt)1;

			//編成メンバーシリアルID（サーバーに送る順で上を保存して、下の編成メンバー格納用のリストに保存する）
			List<ObscuredInt> t_member_serial_id = new List<ObscuredInt>();

			//着用衣装情報のため、ユニットデータを取得しておく
			WorkUnitData.UnitData t_unit_data = null;
			// If the selected unit ID is not in the dictionary, t_unit_data stays null and all
			// five dress IDs fall back to 0.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary.ContainsKey((int)t_temp._selectUnitId))
			{
				t_unit_data = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[(int)t_temp._selectUnitId];
			}

			// Works on five fixed slots, so _unitCardData and _dressID need at least five entries.
			// Serial IDs are gathered in slot order, and that order is reused for the local save
			// and the request.
			for (int t_i = 0; t_i < 5; t_i++)
			{
				//編成メンバーシリアル
				t_member_serial_id.Add(t_temp._unitCardData[t_i].serialId);

				//unitDataが入ってなければデフォルト衣装
				t_temp._dressID[t_i] = 0;
				if (t_unit_data != null)
				{
					//着用衣装
					t_temp._dressID[t_i] = (int)t_unit_data.GetCostumeId(t_i);
				}
			}

			//ローカルセーブに保存
			t_local.liveId = t_temp._liveId;
			t_local.liveDetailId = t_temp._liveDetailId;
			t_local.medleyStep = t_temp._medleyStep;
			// Reads indices 0 to 2, so _medleyLiveDetailIdList must already hold at least three
			// entries.
			t_local.medleyLiveDetailId1 = t_temp._medleyLiveDetailIdList[0];
			t_local.medleyLiveDetailId2 = t_temp._medleyLiveDetailIdList[1];
			t_local.medleyLiveDetailId3 = t_temp._medleyLiveDetailIdList[2];
			t_local.selectUnitId = t_temp._selectUnitId;
			t_local.SetMedleyUnitMemberSerialId(t_member_serial_id);
			t_local.medleyTotalNotes = t_temp._medleyTotalNotes;
			t_local.medleySRankScore = t_temp._medleySRankScore;
			t_local.medleyMaxHakoyure = t_temp._medleyMaxHakoyure;
			t_local.medleyType = t_temp._medleyType;
			// These fields are only set in memory here; they are written to disk by the Save call
			// near the end of this method.
			t_local.isRehearsalPlay = false;
			t_local.step = LocalData.LivePlayData.eStep.MedleyStart;

			{
				MedleySetUnitTaskParam t_param = new MedleySetUnitTaskParam();

				//編成メンバーシリアル
				List<int> t_member_serial_id_send = new List<int>();
				// Turns the obscured serial IDs into plain ints for the supporter lookup.
				for (int t_i = 0; t_i < t_member_serial_id.Count; t_i++)
				{
					t_member_serial_id_send.Add((int)t_member_serial_id[t_i]);
				}

				t_param.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;

				if (resendFlag)
				{
					t_param.client_state = 31;
					t_param.live_start_token = (int)t_local.liveStartToken;//クエストを受けている
				}
				else
				{
					t_param.client_state = 0;
					t_param.live_start_token = 0;

					//サポート
					List<WorkCardData.CardData> t_supporter_card_list = WorkDataUtil.GetSupporterListWithEventBonus(
						t_member_serial_id_send,
						(int)t_temp._medleyType,
						EventDefine.eEventType.Medley);

					// 受け取ったサポートメンバーをSerialIdListに変換し、tempDataに保存
					List<ObscuredInt> t_support_member_serial_id = new List<ObscuredInt>();
					for (int i = 0; i < t_supporter_card_list.Count; i++)
					{
						t_support_member_serial_id.Add(t_supporter_card_list[i].serialId);
					}
					// Replaces the temp list so that the back member array built below uses the
					// newly chosen supporters.
					t_temp._supporterSerialIdList = t_support_member_serial_id;

					//ローカルに保存
					t_local.SetSupporterMemberSerialId(t_support_member_serial_id);

					//アプリ専用ローカルデータにも保存しておく
					if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						// The app local data gets the supporters without a Save here; when the
						// manager exists, the Save at the end of this method writes them along
						// with the other fields.
						LocalLiveData t_app_local_supporter = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						t_app_local_supporter.SetSupporterMemberSerialId(t_support_member_serial_id);
					}
				}

				//ミラー設定
				if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
				{
					t_param.live_play_mode = 2;
				}
				else
				{
					t_param.live_play_mode = 0;
				}
				t_param.medley_step = (int)t_temp._medleyStep;
				t_param.unit_id = (int)t_temp._selectUnitId;
				// Both arrays have fixed length 5, matching the loop above. Dress types are read
				// from _dressID, so that loop must run before this one.
				t_param.mainmember_serial_ids = new int[5];
				t_param.mainmember_dress_types = new int[5];
				for (int t_i = 0; t_i < 5; t_i++)
				{
					t_param.mainmember_serial_ids[t_i] = (int)t_temp._unitCardData[t_i].serialId;
					t_param.mainmember_dress_types[t_i] = t_temp._dressID[t_i];
				}
				// Length follows the supporter count, so an empty supporter list gives an empty
				// array.
				t_param.backmember_serial_ids = new int[t_temp._supporterSerialIdList.Count];
				for (int t_i = 0; t_i < t_temp._supporterSerialIdList.Count; t_i++)
				{
					t_param.backmember_serial_ids[t_i] = (int)t_temp._supporterSerialIdList[t_i];
				}

				Params = t_param;
			}

			//SaveFile
			t_local.Save();

			//アプリが切り替わる可能性を考慮して、アプリ専用ローカルデータにも保存しておく
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				// Mirrors the same fields as the local save except isRehearsalPlay, so the saved
				// state survives in either store.
				LocalLiveData t_app_local = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;

				t_app_local.liveId = t_temp._liveId;
				t_app_local.liveDetailId = t_temp._liveDetailId;
				t_app_local.medleyStep = t_temp._medleyStep;
				t_app_local.medleyLiveDetailId1 = t_temp._medleyLiveDetailIdList[0];
				t_app_local.medleyLiveDetailId2 = t_temp._medleyLiveDetailIdList[1];
				t_app_local.medleyLiveDetailId3 = t_temp._medleyLiveDetailIdList[2];
				t_app_local.selectUnitId = t_temp._selectUnitId;
				t_app_local.SetMedleyUnitMemberSerialId(t_member_serial_id);
				t_app_local.medleyTotalNotes = t_temp._medleyTotalNotes;
				t_app_local.medleySRankScore = t_temp._medleySRankScore;
				t_app_local.medleyMaxHakoyure = t_temp._medleyMaxHakoyure;
				t_app_local.medleyType = t_temp._medleyType;
				t_app_local.step = LocalData.LivePlayData.eStep.MedleyStart;

				t_app_local.Save();
			}
		}

		/**
		 * @brief レスポンス解析
		 */
		protected override int Parse()
		{
			// On any non-success result, returns at once and leaves temp and local data untouched.
			int t_ret = base.Parse();
			if (t_ret != (int)ResultCode.SUCCESS)
			{
				return t_ret;
			}

			TempData.LiveTempData t_temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData t_local = SingletonMonoBehaviour<LocalData>.instance.livePlay;

			//エラーを初期化しておく
			t_temp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;

			//ドリームライブのみ　観戦モードかフラグをtrueに変更
			t_temp._isAudience = true;

			//ドリームライブのPlayModeをせってい
			t_temp._playMode = TempData.LiveTempData.eLivePlayMode.medley;

			//スコア用オブジェクトの初期化
			t_temp.InitScore();

			//live_unit_member(ユニットメンバーカードID)
			JsonData t_unit_memberll_id = ResponseData["data"]["live_unit_member"];
			List<ObscuredInt> t_unit_id_list = new List<ObscuredInt>();
			// Writes each returned card ID into _unitCardId by index, so that array needs at least
			// as many slots as the response holds.
			for (int t_i = 0; t_i < t_unit_memberll_id.Count; t_i++)
			{
				int t_id = t_unit_memberll_id[t_i].ToInt();
				t_temp._unitCardId[t_i] = t_id;
				t_unit_id_list.Add(t_id);
			}
			// Saved in memory first; the file is written by t_local.Save after the app local copy
			// is saved.
			t_local.SetMedleyUnitMemberCardId(t_unit_id_list);

			//アプリが切り替わる可能性を考慮して、アプリ専用ローカルデータにも保存しておく
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData t_app_local = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				t_app_local.SetMedleyUnitMemberCardId(t_unit_id_list);
				t_app_local.Save();
			}

			//SaveFile
			t_local.Save();

			return t_ret;
		}
	}
}
