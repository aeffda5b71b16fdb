/*
 * Prepares and parses the request that starts the next medley song. SetParameter picks the live
 * detail id for the current step, copies it with the step and difficulty into the saved play
 * record marked MedleyStart, and builds the request. Parse fills the unit card and dress arrays
 * from the reply, counts a play for the event live at step 4, and restores life and, before step
 * 4, the score counters from live_datas.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyNextTask : BaseTask
	{
		public MedleyNextTask() 
		{
			type = ApiType.Type.MedleyNext;
		}

		public void SetParameter( bool resendFlag = false )
		{
			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;
			LocalData.LivePlayData localLivePlay= LocalData.instance.livePlay;

			// Step 4 does not use the lot list: it takes the medley event's live from master data
			// at the selected difficulty and clears the scores, resetting the saved records only
			// on a first send.
			if( liveTemp._medleyStep == 4 )
			{
				// メドレー終了後は、難易度を変える可能性がある
				WorkMedleyUserData.MedleyUserData medleyUserData = WorkDataManager.instance.medleyUserData.medleyUserData;
				MasterMedleyData.MedleyData medleyData = MasterDataManager.instance.masterMedleyData.Get( (int)medleyUserData.eventId );

				MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[ medleyData.eventLiveId ] ;
				// The player's selected difficulty chooses which live detail of the event live is
				// played.
				MasterLiveDetail.LiveDetail liveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[ liveData.GetDifficulty( liveTemp._selectDifficulty ) ] ;

				liveTemp._liveDetailId	= liveDetail.id;
				liveTemp._liveId			= liveData.id ;
				TempData.instance.liveTemp.InitScore() ;
				if( resendFlag == false ) 
				{
					localLivePlay.ResetScore () ;
					if( LocalDataManager.IsInstanceEmpty() == false )
					{
						LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
						localLiveData.ResetScore();
					}
				}
			}
			else
			{
				// 全てローカルに保持しているので、マスターを単純参照する
				int liveDetailId = (int)liveTemp._medleyLiveDetailIdList[ liveTemp._medleyStep - 1 ];
				// The id above uses the step as a one-based index into the lot list: step 1 reads
				// entry 0, step 3 reads entry 2; its master entry then supplies the live id.
				MasterLiveDetail.LiveDetail masterLiveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[ liveDetailId ] ;
				liveTemp._liveDetailId	= liveDetailId;
				liveTemp._liveId			= masterLiveDetail.liveDataId ;
			}

			localLivePlay.liveId 			= liveTemp._liveId ;
			localLivePlay.liveDetailId 	= liveTemp._liveDetailId ;
			localLivePlay.medleyStep		= liveTemp._medleyStep ;
			localLivePlay.selectDifficulty 	= (int)liveTemp._selectDifficulty ;
			localLivePlay.step 			= LocalData.LivePlayData.eStep.MedleyStart ;

			MedleyNextTaskParam param = new MedleyNextTaskParam();
			param.live_detail_id = (int)liveTemp._liveDetailId;
			// A resend sends client_state 31 with the saved start token; a first send sends 0 for
			// both.
			if( resendFlag ) 
			{
				param.client_state = 31;
				param.live_start_token = (int)localLivePlay.liveStartToken;
			}else{
				param.client_state = 0;
				param.live_start_token = 0;
			}

			// Mirror mode in the options sends live_play_mode 2, otherwise 0.
			if( LocalData.instance.option.isMirror ) 
			{
				param.live_play_mode = 2;
			}
			else 
			{
				param.live_play_mode = 0;
			}
			param.medley_step 		= (int)liveTemp._medleyStep;
			param.live_setting		= (int)liveTemp.playModeQuality;

			param.difficulty_type	= (int)liveTemp._selectDifficulty ;

			this.Params = param ;

			// ローカルファイルを保存
			localLivePlay.Save();

			if( LocalDataManager.IsInstanceEmpty() == false )
			{
				LocalLiveData localLiveData = LocalDataManager.instance.localLiveData ;
				localLiveData.liveId 			= liveTemp._liveId ;
				localLiveData.liveDetailId 		= liveTemp._liveDetailId ;
				localLiveData.medleyStep		= liveTemp._medleyStep ;
				localLiveData.selectDifficulty 	= (int)liveTemp._selectDifficulty ;
				localLiveData.step 				= LocalData.LivePlayData.eStep.MedleyStart ;
				localLiveData.Save();
			}
		}

		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}

			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;

			WorkUnitData.UnitData selectUnitData = null ;
			// Costumes come from the selected unit only when its id is in the unit dictionary;
			// otherwise every dress id stays 0.
			if( WorkDataManager.instance.unitData.dictionary.ContainsKey( (int)liveTemp._selectUnitId ) )
			{
				selectUnitData = WorkDataManager.instance.unitData.dictionary[ liveTemp._selectUnitId ] ;
			}

			// エラーなし
			liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
			liveTemp._isAudience = true;
			liveTemp._playMode	= TempData.LiveTempData.eLivePlayMode.medley;

			// ライブメンバー更新
			JsonData members = ResponseData [ "data" ] [ "live_unit_member" ] ;
			// One slot is written per member in the reply, so the card and dress arrays need at
			// least as many entries as live_unit_member has.
			for( int i = 0 ; i < members.Count ; i ++ )
			{
				liveTemp._unitCardId[ i ] = members[ i ].ToInt() ;
				liveTemp._dressID [ i ] = 0;
				if( selectUnitData != null )
				{
					liveTemp._dressID [ i ] = (int)selectUnitData.GetCostumeId( i ) ;
				}
			}

			// プレイ数の更新
			if( liveTemp._medleyStep == 4 )
			{
				WorkLiveDetailData liveDetailData = WorkDataManager.instance.liveDetailData;
				WorkLiveDetailData.LiveDetailData workData = null;
				if ( liveDetailData.dicitionary.ContainsKey ( ( int )liveTemp._liveDetailId ) ) 
				{
					workData = liveDetailData.dicitionary [ liveTemp._liveDetailId ];
				} else 
				{
					workData = liveDetailData.AddLiveDetailData( liveTemp._liveDetailId );
				}

				if( workData != null && WorkDataManager.instance.medleyUserData != null )
				{
					WorkMedleyUserData.MedleyUserData medleyUserData = WorkDataManager.instance.medleyUserData.medleyUserData;
					MasterMedleyData.MedleyData medleyData = MasterDataManager.instance.masterMedleyData.Get( (int)medleyUserData.eventId );
					if( medleyData != null && medleyData.eventLiveId == workData.GetLiveDataId() )
					{
						workData.playNumber++ ;
					}
				}
			}


			// ライブの値初期化
			if (ResponseData [ "data" ].Keys.Contains ("live_datas")) 
			{
				JsonData liveDatas = ResponseData [ "data" ] [ "live_datas" ] ;
				if( liveDatas.Count > 0 )
				{
					liveTemp._life	= liveDatas [ "life" ].ToInt();
					// At step 4 only life is taken, so the scores cleared in SetParameter are
					// kept; the vibrartion keys are optional and old values stay when they are
					// absent.
					if( liveTemp._medleyStep != 4 )
					{
						liveTemp._score	= liveDatas [ "score" ].ToInt();
						liveTemp._combo	= liveDatas [ "combo" ].ToInt();
						if( liveDatas.Keys.Contains("vibrartion")) liveTemp._hakoyure		= liveDatas [ "vibrartion" ].ToInt();
						if( liveDatas.Keys.Contains("vibrartion_value")) liveTemp._hakoyureValue		= liveDatas [ "vibrartion_value" ].ToInt();
						liveTemp._perfect	= liveDatas [ "perfect" ].ToInt();
						liveTemp._great	= liveDatas [ "great" ].ToInt();
						liveTemp._nice	= liveDatas [ "nice" ].ToInt();
						liveTemp._bad		= liveDatas [ "bad" ].ToInt();
						liveTemp._miss		= liveDatas [ "miss" ].ToInt();
					}
				}
			}

			return resultCode;
		}
	}
}
