/*
 * Runs the start and play phase of a party live on the root "live" event. The Emit methods send
 * this client's ready state, its loading settings, and its running score and combo. OnRecvData
 * writes what the server relays into each member's PartyUserInfo in liveTemp._partyUserList.
 * There, userStatus 1 means the member reported ready and 0 means not ready, while play data
 * packets refresh score and combo. Each emit clears _sendData, sets the URI, adds its fields and
 * then sends, so nothing from an earlier send carries over.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LitJson;
using UnityEngine;

namespace Stage
{
	public class MultiPartyLiveTask : SocketIOBaseTask
	{
		public MultiPartyLiveTask() : base( SocketIODefine.eNameSpaceType.ROOT )
		{
			eventName = "live";
		}

		public override bool OnRecvData( SocketIODefine.eResponseUri uri, int userId, JsonData responseData )
		{
			switch ( uri ) {
				// ライブ準備完了同期
				case SocketIODefine.eResponseUri.PARTY_LIVE_RECV_PREPARED_FINISH:
					{
						TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

						// completion_list
						if ( responseData.Keys.Contains( "completion_list" ) ) {
							JsonData completionList = responseData[ "completion_list" ];
							foreach ( System.Collections.DictionaryEntry element in (System.Collections.IDictionary) completionList ) {
								string key = element.Key as string;
								JsonData value = element.Value as JsonData;
								int partyUserId = System.Convert.ToInt32( key );
								int result = value.ToInt();

								if ( liveTempData._partyUserList.ContainsKey( partyUserId ) == false ) {
									continue;
								}

								// 各パーティーメンバーの準備完了状況を格納
								if ( result == 1 ) {
									TempData.LiveTempData.PartyUserInfo info = liveTempData._partyUserList[ partyUserId ];
									info.userStatus = 1;
									liveTempData._partyUserList[ partyUserId ] = info;
								} else {
									TempData.LiveTempData.PartyUserInfo info = liveTempData._partyUserList[ partyUserId ];
									info.userStatus = 0;
									liveTempData._partyUserList[ partyUserId ] = info;
								}
							}
						}
					} break;
				// 準備完了済み確認結果
				case SocketIODefine.eResponseUri.PARTY_LIVE_CHECK_FINISH_PREPARED:
					{
						if ( responseData.Keys.Contains( "single_flag" ) ) {
							int singleFlag = responseData[ "single_flag" ].ToInt();
						
							// フレンドライブ
							if ( singleFlag == 1 ) {
								SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode = true;
							}
						}
					} break;
				// パーティー中のユーザーのプレイデータ反映
				case SocketIODefine.eResponseUri.PARTY_LIVE_RECV_LIVE_DATA:
					{
						// 自分は適用しないので
						TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
						// userId is the sender of the relayed packet, and a sender missing from
						// the party list is ignored.
						if ( liveTempData._partyUserList.ContainsKey( userId ) == false ) {
							return true;
						}

						TempData.LiveTempData.PartyUserInfo info = liveTempData._partyUserList[ userId ];
						// Each key is read only when present, since EmitPlayData can leave either
						// one out. A packet relayed without it would not contain the key.
						if ( responseData.Keys.Contains( "live_score" ) ) {
							info.score = responseData[ "live_score" ].ToInt();
						}
						if ( responseData.Keys.Contains( "live_combo" ) ) {
							info.combo = responseData[ "live_combo" ].ToInt();
						}
						// The entry is stored back under the same key once both optional fields
						// have been applied.
						liveTempData._partyUserList[ userId ] = info;
					} break;

				// ロードが終わった時
				case SocketIODefine.eResponseUri.PARTY_LIVE_FINISH_LOADING_SYNC:
					// The loading sync notice needs no local change and falls through to return
					// true.
					break;
			}

			return true;
		}


		// 準備完了通知
		public void EmitFinishPrepared()
		{
			_sendData.Clear();
			SetURI( SocketIODefine.eRequestUri.PARTY_LIVE_FINISH_PREPARED );
			// This is sent with EmitAck, unlike the plain Emit used by the check request below.
			EmitAck( eventName );
		}
		// 全員が準備完了しているかどうか
		public void EmitCheckFinishPrepared()
		{
			_sendData.Clear();
			SetURI( SocketIODefine.eRequestUri.PARTY_LIVE_CHECK_FINISH_PREPARED );
			Emit( eventName );
		}

		// ライブがロードし始めた時に送る
		public void EmitFinishLoad()
		{
			_sendData.Clear();
			SetURI( SocketIODefine.eRequestUri.PARTY_LIVE_FINISH_LOADING );

			// ライブ設定
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.OptionData optionData = SingletonMonoBehaviour<LocalData>.instance.option;
			// playModeQuality is sent as its integer value.
			_sendData.Add( "live_setting", (int) liveTempData.playModeQuality );
			// センター演出
			int centerProduction = 0;
			// isIdolCenter is sent under idol_center as 1 when set and 0 otherwise.
			if ( optionData.isIdolCenter == true ) {
				centerProduction = 1;
			} else {
				centerProduction = 0;
			}
			_sendData.Add( "idol_center", centerProduction );

			Emit( eventName );						
		}

		// プレイ中データを送る
		public void EmitPlayData( int score = -1, int combo = -1 )
		{
			_sendData.Clear();
			SetURI( SocketIODefine.eRequestUri.PARTY_LIVE_EMIT_LIVE_DATA );

			if ( score != -1 ) {
				_sendData.Add( "live_score", score );
			}

			if ( combo != -1 ) {
				_sendData.Add( "live_combo", combo );
			}

			Emit( eventName );
		}
	}
}
