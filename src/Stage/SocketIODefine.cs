/*
 * Holds the static lookup tables, enums and timing constants for the socket layer.
 * GetTaskTypeFromURI resolves an eResponseUri code through _responseTaskDic to the eSocketTaskType
 * group it belongs to: matching, live, live result, chat or common. namespaceList gives the path
 * string for each eNameSpaceType. Request codes, response codes, result codes, and disconnect and
 * reconnect kinds are declared as nested enums. Every member is static or a nested type, so the
 * class keeps no per-instance state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
    public class SocketIODefine
    {
        /// <summary>
        /// Maps ROOT to "/" and COOP_PARTY to "/battle". Both eNameSpaceType members have an entry,
        /// so an indexer lookup with a named member does not throw.
        /// </summary>
        public static Dictionary<eNameSpaceType, string> namespaceList = new Dictionary<eNameSpaceType, string>()
        {
            { eNameSpaceType.ROOT, "/" },
            { eNameSpaceType.COOP_PARTY, "/battle" },
        };

        /// <summary>
        /// 応答URIからタスクタイプ取得
        /// </summary>
        /// <returns>The task type </returns>
        /// <param name="responseUri">Response URI.</param>
        public static eSocketTaskType GetTaskTypeFromURI(eResponseUri responseUri)
        {
            // ContainsKey is checked before indexing, so an unmapped code yields None (-1) rather
            // than a KeyNotFoundException. Every named eResponseUri member has an entry, so None
            // arises only for a raw integer cast to the enum. For example, (eResponseUri)1503
            // gives None, while (eResponseUri)4001 gives Party_Chat.
            if (_responseTaskDic.ContainsKey(responseUri))
            {
                return _responseTaskDic[responseUri];
            }

            return eSocketTaskType.None;
        }

        /// <summary>
        /// The table is many-to-one: eight codes route to Party_Matching, six to Party_Live, five
        /// to Party_Live_Result, one to Party_Chat and three to Common. A new eResponseUri member
        /// without an entry here resolves to None. A duplicate key in this initializer throws when
        /// the class is first used.
        /// </summary>
        public static readonly Dictionary<eResponseUri, eSocketTaskType> _responseTaskDic = new Dictionary<eResponseUri, eSocketTaskType>()
        {
            /*-------------------------------------------------------------------------------------------*/
            /* Response */
            /*-------------------------------------------------------------------------------------------*/
            { eResponseUri.PARTY_MATCHING_JOIN_ROOM, eSocketTaskType.Party_Matching },
            { eResponseUri.PARTY_MATCHING_CANCEL, eSocketTaskType.Party_Matching },
            { eResponseUri.PARTY_MATCHING_NEW_MEMBER_JOIN, eSocketTaskType.Party_Matching },
            { eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA , eSocketTaskType.Party_Matching},
            { eResponseUri.PARTY_MATCHING_RECIEVE_MATCHING_DATA, eSocketTaskType.Party_Matching },            
            { eResponseUri.PARTY_MATCHING_CHANGE_HOST , eSocketTaskType.Party_Matching},
            { eResponseUri.PARTY_MATCHING_FINISH, eSocketTaskType.Party_Matching },
            { eResponseUri.PARTY_MATCHING_CONNECTION_LIST, eSocketTaskType.Party_Matching },

            { eResponseUri.PARTY_LIVE_RECV_PREPARED_FINISH, eSocketTaskType.Party_Live },
            { eResponseUri.PARTY_LIVE_FINISH_PREPARED_SYNC, eSocketTaskType.Party_Live },
            { eResponseUri.PARTY_LIVE_CHECK_FINISH_PREPARED, eSocketTaskType.Party_Live },
            { eResponseUri.PARTY_LIVE_FINISH_LOADING_SYNC, eSocketTaskType.Party_Live },            
            { eResponseUri.PARTY_LIVE_RECV_LIVE_DATA, eSocketTaskType.Party_Live },
            { eResponseUri.PARTY_LIVE_CONNECTION_LIST, eSocketTaskType.Party_Live },

            { eResponseUri.PARTY_LIVE_RESULT_RECV_SCORE_CONFIRM, eSocketTaskType.Party_Live_Result },
            { eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH, eSocketTaskType.Party_Live_Result },
            { eResponseUri.PARTY_LIVE_RESULT_RECV_OTHER_USER_LIVE_FINISH, eSocketTaskType.Party_Live_Result },
            { eResponseUri.PARTY_LIVE_RESULT_SCORE_CONFIRM_FINISH, eSocketTaskType.Party_Live_Result },          
            { eResponseUri.PARTY_LIVE_RESULT_CONNECTION_LIST, eSocketTaskType.Party_Live_Result },

            { eResponseUri.PARTY_CHAT_MESSAGE, eSocketTaskType.Party_Chat },

            {eResponseUri.COMMON_SEND_LOG, eSocketTaskType.Common },
            {eResponseUri.COMMON_STATUS_CHECK, eSocketTaskType.Common },
            {eResponseUri.COMMON_ERROR, eSocketTaskType.Common },

        };


        /// <summary>
        /// 接続直後エラーの場合に試行する再接続回数
        /// </summary>
        public static int RECONNECT_NUM = 3;

        /// <summary>
        /// Declared const float, unlike the static int millisecond timeouts below, so it is fixed
        /// at compile time and its name carries no unit.
        /// </summary>
        public const float WAIT_EMITACK_TIMEOUT = 20f;

        /// <summary>
        /// 起動中状態かチェックする間隔
        /// </summary>
        public const float ROUTINE_CHECK_STATUS = 10f;

        /// <summary>
        /// マッチング者、待機者が開始準備に入ってからの時間(ms) 
        /// 連絡なしで時間を過ぎたら、5回接続でも失敗した時と同じステータスにする 
        /// </summary>
        public static int LIVE_PREPARED_TIMEOUT = 30000;


        /// <summary>
        /// ライブスタートしてロード処理に入ったタイミングから、マッチング者、待機者が演奏準備に入ってからの時間(ms) 
        /// 連絡なしで時間を過ぎたら、ルームメンバーが抜けたと判定する
        /// </summary>
        public static int LIVE_LOADING_TIMEOUT = 30000;


        /// <summary>
        /// ライブ終了の結果画面から、全員の失敗・成功のボタン処理を受信してからの時間(ms) 
        /// 連絡なしで時間を過ぎたら、5回接続でも失敗した時と同じステータスにする 
        /// </summary>
        public static int LIVE_RESULT_SCORE_TIMEOUT = 30000;


        /// <summary>
        /// The codes fall in bands: 700 for success, 1xx server and connection failures, 2xx
        /// rejections of the request, and 1001 to 1005 for client-side conditions. Success is 700,
        /// not 0, so a zero or default(eResultCode) is not a success value.
        /// </summary>
        public enum eResultCode : int
        {
            RESULT_CODE_OK = 700,                        // 正常

            RESULT_CODE_DB = 100,                        // DB更新に失敗
            RESULT_CODE_MAINTENANCE = 101,               // メンテナンス中
            RESULT_CODE_SERVER = 102,                    // サーバエラー
            
            RESULT_CODE_CONNECT_DB = 103,                // DBに接続できない
            RESULT_CODE_MAX_CONNECTION = 104,            // 最大接続数エラー


            RESULT_CODE_PARAM = 201,                     // パラメータが正しくない

            RESULT_CODE_URI = 202,                       // URIがルーティングできない

            RESULT_CODE_MULTI_ACCESS = 203,              // マルチアクセス
            
            RESULT_CODE_ILLEGAL_HOST = 204,              // ホストじゃないのにライブデータ送信

            RESULT_CODE_ILLEGAL_STAMINA = 205,              // スタミナがない


            RESULT_CODE_MAX_RETRY = 1001,                // 最大リトライ回数エラー
            
            RESULT_CODE_TIMEOUT = 1002,                  // タイムアウトエラー

            RESULT_CODE_HOST_DISCONNECT = 1003,          // マッチング者or待機者切断

            RESULT_CODE_CLOSE = 1004,                    // 閉鎖エラー

            RESULT_CODE_DATA_LACK = 1005,                // データ欠損



        }

        /// <summary>
        /// None is pinned to -1, so the rest number from 0: Party_Matching 0, Party_Chat 1,
        /// Party_Live 2, Party_Live_Result 3, Common 4.
        /// </summary>
        public enum eSocketTaskType
        {
            None = -1,

            Party_Matching,
            Party_Chat,
            Party_Live,
            Party_Live_Result,
            Common
        }

        /// <summary>
        /// NONE is 0, so a default-initialized value means no disconnect kind. TITLE, EVENT_PARTY
        /// and EVENT_PARTY_END follow as 1, 2 and 3.
        /// </summary>
        public enum eDisconnectType
        {
            NONE = 0,
            TITLE,
            EVENT_PARTY,
            EVENT_PARTY_END
        }

        /// <summary>
        /// default(eReconnectType) is NONE (0), and EVENT_PARTY is 1.
        /// </summary>
        public enum eReconnectType
        {
            NONE = 0,
            EVENT_PARTY,
        }

        /// <summary>
        /// Key type of namespaceList: ROOT is 0 and COOP_PARTY is 1.
        /// </summary>
        public enum eNameSpaceType
        {
            ROOT = 0,
            COOP_PARTY,
        }

        /// <summary>
        /// Request and response codes are separate enums whose numbers overlap under different
        /// names. For example, 2001 is PARTY_LIVE_FINISH_PREPARED here but
        /// PARTY_LIVE_RECV_PREPARED_FINISH in eResponseUri, so a bare number must be read with its
        /// enum. The thousands digit groups them: 1xxx matching, 2xxx live, 3xxx live result, 4xxx
        /// chat, 9xxx common.
        /// </summary>
        public enum eRequestUri
        {
            PARTY_MATCHING_JOIN_ROOM = 1001,
            PARTY_MATCHING_CANCEL = 1004,
            PARTY_MATCHING_GET_MATCHING_DATA = 1010,
            PARTY_MATCHING_RECONNECT_MATCHING_DATA = 1012,

            PARTY_LIVE_FINISH_PREPARED = 2001,
            PARTY_LIVE_CHECK_FINISH_PREPARED = 2003,
            PARTY_LIVE_FINISH_LOADING = 2011,
            PARTY_LIVE_EMIT_LIVE_DATA = 2101,

            PARTY_LIVE_RESULT_EMIT_LIVE_FINISH = 3001,
            PARTY_LIVE_RESULT_SCORE_CONFIRM = 3011,

            PARTY_CHAT_MESSAGE = 4001,

            COMMON_SEND_LOG = 9001,
            COMMON_STATUS_CHECK = 9002,
        }

        /// <summary>
        /// Only this enum keys _responseTaskDic. It adds response-only codes such as
        /// PARTY_MATCHING_NEW_MEMBER_JOIN (1011) and the three connection lists (1504, 2505, 3504),
        /// plus COMMON_ERROR at 9999, which routes to Common.
        /// </summary>
        public enum eResponseUri
        {
            PARTY_MATCHING_JOIN_ROOM = 1001,
            PARTY_MATCHING_CANCEL = 1004,
            PARTY_MATCHING_NEW_MEMBER_JOIN = 1011,
            PARTY_MATCHING_RECONNECT_MATCHING_DATA = 1012,
            PARTY_MATCHING_RECIEVE_MATCHING_DATA = 1201,
            PARTY_MATCHING_CHANGE_HOST = 1202,
            PARTY_MATCHING_FINISH = 1210,
            PARTY_MATCHING_CONNECTION_LIST = 1504,

            PARTY_LIVE_RECV_PREPARED_FINISH = 2001,
            PARTY_LIVE_FINISH_PREPARED_SYNC = 2002,
            PARTY_LIVE_CHECK_FINISH_PREPARED = 2003,
            PARTY_LIVE_FINISH_LOADING_SYNC = 2012,
            PARTY_LIVE_RECV_LIVE_DATA = 2101,
            PARTY_LIVE_CONNECTION_LIST = 2505,

            PARTY_LIVE_RESULT_RECV_SCORE_CONFIRM = 3011,
            PARTY_LIVE_RESULT_RECV_LIVE_FINISH = 3501,
            PARTY_LIVE_RESULT_RECV_OTHER_USER_LIVE_FINISH = 3502,
            PARTY_LIVE_RESULT_SCORE_CONFIRM_FINISH = 3511,
            PARTY_LIVE_RESULT_CONNECTION_LIST = 3504,

            PARTY_CHAT_MESSAGE = 4001,

            COMMON_SEND_LOG = 9001,
            COMMON_STATUS_CHECK = 9002,

            /*-------------------------------------------------------------------------------------------*/

            COMMON_ERROR = 9999

        }

        
    }

}
