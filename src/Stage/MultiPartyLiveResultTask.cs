/*
 * Handles the end of a party live. It tells the server this client finished, reports that the
 * score screen was confirmed, and writes the server's replies into each member's PartyUserInfo in
 * the TempData singleton's liveTemp._partyUserList. A member's userStatus moves to 2 once their
 * score arrives and to 3 once their confirmation is reported. Any other response URI is ignored,
 * and every call returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LitJson;
using UnityEngine;

namespace Stage
{
	public class MultiPartyLiveResultTask : SocketIOBaseTask
	{
		public MultiPartyLiveResultTask() : base( SocketIODefine.eNameSpaceType.ROOT )
		{
			eventName = "live_result";
		}

		public override bool OnRecvData( SocketIODefine.eResponseUri uri, int userId, JsonData responseData )
		{
			switch ( uri ) {
				// ライブ結果表示依頼
				case SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH:
				// Both finish notices run the same update, whether the finish came from this user
				// or from another member.
				case SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_OTHER_USER_LIVE_FINISH:
					{
						TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

						// score_list
						if ( responseData.Keys.Contains( "score_list" ) ) {
							JsonData scoreList = responseData[ "score_list" ];
							// max_combo_list is read without a presence check, so it must have an
							// entry for every key of score_list.
							JsonData comboList = responseData[ "max_combo_list" ];
							foreach ( System.Collections.DictionaryEntry element in (System.Collections.IDictionary) scoreList ) {
								string key = element.Key as string;
								JsonData value = element.Value as JsonData;

								// Keys are user ids written as strings, and ids not in the party
								// list are skipped.
								int _userId = System.Convert.ToInt32( key );
								if ( liveTempData._partyUserList.ContainsKey( _userId ) == false ) {
									continue;
								}

								TempData.LiveTempData.PartyUserInfo info = liveTempData._partyUserList[ _userId ];

								// A member already at 2 or 3 keeps the score already stored. A
								// repeated list can't overwrite that score or pull status 3 back
								// to 2.
								if ( (int) info.userStatus == 2 || (int) info.userStatus == 3 ) {
									continue;
								}

								info.score = value.ToInt();
								info.maxCombo = comboList[ key ].ToInt();
								info.userStatus = 2;

								liveTempData._partyUserList[ _userId ] = info;
							}
						}

						// Only the value 1 changes the mode. Any other value leaves
						// _isPartySingleMode as it was.
						if ( responseData.Keys.Contains( "single_flag" ) ) {
							int singleFlag = responseData[ "single_flag" ].ToInt();
						
							// フレンドライブ
							if ( singleFlag == 1 ) {
								SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode = true;
							}
						}
						
						TempData.LiveResultTempData liveResult = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
						// This is set for both finish URIs, even when neither list key was
						// present.
						liveResult._resultType = 4;
					} break;
				// スコア確認結果
				case SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_SCORE_CONFIRM:
					{
						TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

						// result_completion_list
						if ( responseData.Keys.Contains( "result_completion_list" ) ) {
							JsonData resultCompletionList = responseData[ "result_completion_list" ];
							foreach ( System.Collections.DictionaryEntry element in (System.Collections.IDictionary) resultCompletionList ) {
								string key = element.Key as string;
								JsonData value = element.Value as JsonData;
								int _userId = System.Convert.ToInt32( key );
								int status = value.ToInt();

								if ( liveTempData._partyUserList.ContainsKey( _userId ) == false ) {
									continue;
								}

								TempData.LiveTempData.PartyUserInfo info = liveTempData._partyUserList[ _userId ];

								// Status 1 marks the member as confirmed (3). Any other status
								// returns a confirmed member to 2 and leaves lower statuses alone.
								// For example, a member at 2 who receives 1 goes to 3, then
								// receiving 0 sends them back to 2.
								if ( status == 1 ) {
									info.userStatus = 3;
									liveTempData._partyUserList[ _userId ] = info;
								} else if ( (int) info.userStatus == 3 ) {
									info.userStatus = 2;
									liveTempData._partyUserList[ _userId ] = info;
								}
							}
						}
					} break;
				default:
					break;
			}

			return true;
		}


		// ライブ終了依頼
		public void EmitLiveFinish()
		{
			// No fields are sent with the finish request, so Clear leaves only the URI.
			_sendData.Clear();
			SetURI( SocketIODefine.eRequestUri.PARTY_LIVE_RESULT_EMIT_LIVE_FINISH );
			EmitAck( eventName );
		}

		// スコア確認終了
		public void EmitScoreConfirm()
		{
			_sendData.Clear();
			SetURI( SocketIODefine.eRequestUri.PARTY_LIVE_RESULT_SCORE_CONFIRM );
			Emit( eventName );
		}
	}
}
