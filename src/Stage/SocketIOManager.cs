/*
 * Extends the base socket manager with routing of encrypted JSON messages to per-feature tasks,
 * timeouts for acknowledged emits, and the handling of disconnects and errors. CreateTask keeps
 * one task per task type and registers that task's event name with OnRecvData. Outgoing data gets
 * the viewer id, is serialized and encrypted. Incoming data is decrypted, then routed by its uri
 * to the owning task and then to any per-uri callback. A disconnect runs the registered disconnect
 * callback only if no reconnect starts, and only once per Connect. Every failure path goes through
 * OpenErrorPopup, which runs at most once until the next Connect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using LitJson;
using System.Collections;

namespace Stage
{
    /// <summary>
    /// ソケットIO
    /// </summary>
    public class SocketIOManager : Cute.SocketIOManager
    {
        #region member
        /// <summary>
        /// Holds at most one task per type, filled only by CreateTask. OnRecvData treats messages
        /// whose type has no entry here as errors.
        /// </summary>
        private Dictionary<SocketIODefine.eSocketTaskType, SocketIOBaseTask> _taskDic = new Dictionary<SocketIODefine.eSocketTaskType, SocketIOBaseTask>();                    // タスクリスト              
        /// <summary>
        /// Per-uri listeners, called only after the owning task has accepted the message.
        /// </summary>
        private Dictionary<SocketIODefine.eResponseUri, Action<int, JsonData>> _responseCallbackDic = new Dictionary<SocketIODefine.eResponseUri, Action<int, JsonData>>();       // レスポンスコールバックリスト
        /// <summary>
        /// Picks the built-in handler that OnReconnect runs. Only EVENT_PARTY has one; other values
        /// do nothing.
        /// </summary>
        private SocketIODefine.eReconnectType _reconnectCallbackType;                                                   // 再接続リスト
        /// <summary>
        /// Registered disconnect callbacks. Only the one stored under _disconnectCallbackType runs.
        /// </summary>
        private Dictionary<SocketIODefine.eDisconnectType, Action> _disconnectCallbackDic = new Dictionary<SocketIODefine.eDisconnectType, Action>();                    // 切断コールバックリスト
        /// <summary>
        /// Set by SetDisconnectCallback even when no callback is passed, so it can select a
        /// built-in handler on its own.
        /// </summary>
        private SocketIODefine.eDisconnectType _disconnectCallbackType;                                                 // 切断コールバック変更
        private Action<int> _errorCallback;                                                                             // エラーコールバック
        /// <summary>
        /// Set during OnDestroy. OnDisconnect then runs the disconnect callback at once, and
        /// ExecDisconnectCallback clears the callback table afterwards.
        /// </summary>
        private bool _isDestroy = false;                                                                                // 破棄したか
        /// <summary>
        /// Uris still waiting for an ack. All of them share the single WaitEmitAck timer.
        /// </summary>
        private List<int> _emitAckList = new List<int>();                                                               // Emitack待ち
        /// <summary>
        /// Blocks repeated error popups. Only Connect clears it, apart from the silent path in
        /// OpenErrorPopup.
        /// </summary>
        private bool _isError = false;                                                                                  // エラーが起きたか
        /// <summary>
        /// Makes ExecDisconnectCallback fire once per connection, whichever of disconnect,
        /// reconnect failure or error reaches it first.
        /// </summary>
        private bool _isCalledDisconnectCallback = false;                                                               // 切断コールバックを呼んだか
        /// <summary>
        /// When false, OpenErrorPopup shows nothing and only runs the disconnect callback and
        /// disconnects.
        /// </summary>
        private bool _isEnableOpenPopup = true;                                                                         // エラーポップアップが開けるか
        #endregion

        #region property

        /// <summary>
        /// Instance
        /// </summary>
        public static new SocketIOManager instance
        {
            get
            {
                // Hard cast of the base singleton, so it throws InvalidCastException if that
                // singleton is not this subclass.
                return (SocketIOManager)SingletonMonoBehaviour<Cute.SocketIOManager>.instance;
            }
        }

        /// <summary>
        /// These three properties return the live dictionaries, so callers' edits change what the
        /// manager routes to.
        /// </summary>
        public Dictionary<SocketIODefine.eSocketTaskType, SocketIOBaseTask> taskDic { get { return _taskDic; } }
        public Dictionary<SocketIODefine.eResponseUri, Action<int, JsonData>> responseCallbackDic { get { return _responseCallbackDic; } }
        public Dictionary<SocketIODefine.eDisconnectType, Action> disconnectCallbackDic { get { return _disconnectCallbackDic; } }
        #endregion
        #region method
        /// <summary>
        /// 破棄時
        /// </summary>
        public override void OnDestroy()
        {
            // Callbacks and tasks are cleared before disconnecting, but disconnect callbacks are
            // kept so that the final disconnect can still notify them.
            RemoveErrorCallback();
            RemoveReconnectCallback();
            DeleteAllTask();
            RemoveAllUriResponseCallback();

            // Set before Disconnect, so any OnDisconnect that follows skips the reconnect wait and
            // runs the callback immediately.
            _isDestroy = true;
            this.Disconnect();
        }

        /// <summary>
        /// 接続
        /// </summary>
        public override void Connect(string nameSpace = "/")
        {
            // An existing connection is kept, and the error and callback flags are not reset.
            if (this.IsConnect())
            {
                return;
            }

            _isError = false;  // ここでfalseしないと更新か接続を繰り返してしまったらエラー時に処理が動かないかも
            base.Connect(nameSpace);
            // 一応ここで再接続回数をセット
            this.SetReconnectNum(SocketIODefine.RECONNECT_NUM);
            // Re-arms the disconnect callback for this new connection.
            _isCalledDisconnectCallback = false;
        }

        /// <summary>
        /// 切断
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();
        }

        #region Task
        /// <summary>
        /// Task作成
        /// </summary>
        /// <param name="taskType"></param>
        /// <returns></returns>
        public SocketIOBaseTask CreateTask(SocketIODefine.eSocketTaskType taskType)
        {
            // Returns the existing task without registering its event again.
            if (_taskDic.ContainsKey(taskType))
            {
                return _taskDic[taskType];
            }

            SocketIOBaseTask task = null;
            switch (taskType)
            {
                case SocketIODefine.eSocketTaskType.Party_Chat:
                    task = new MultiPartyChatTask();
                    break;
                case SocketIODefine.eSocketTaskType.Party_Matching:
                    task = new MultiPartyMatchingTask();
                    break;
                case SocketIODefine.eSocketTaskType.Party_Live:
                    task = new MultiPartyLiveTask();
                    break;
                case SocketIODefine.eSocketTaskType.Party_Live_Result:
                    task = new MultiPartyLiveResultTask();
                    break;
                case SocketIODefine.eSocketTaskType.Common:
                    task = new SocketIOCommonTask();
                    break;
                default:
                    // Unknown types store nothing and return null, so callers must check the
                    // result.
                    return null;
            }

            _taskDic.Add(taskType, task);

            // Every task's event goes to the same handler; OnRecvData separates them by uri.
            this.SetEventCallback(task.eventName, OnRecvData);
            return task;
        }

        /// <summary>
        /// Task削除
        /// </summary>
        /// <param name="taskType"></param>
        public void DeleteTask(SocketIODefine.eSocketTaskType taskType)
        {
            // The event stays registered, so later messages for a deleted type land in the error
            // branch of OnRecvData.
            if (_taskDic.ContainsKey(taskType))
            {
                // 削除
                _taskDic.Remove(taskType);
            }
        }

        /// <summary>
        /// Task取得(なければ新しく生成)
        /// </summary>
        /// <param name="taskType"></param>
        /// <returns></returns>
        public SocketIOBaseTask GetTask(SocketIODefine.eSocketTaskType taskType)
        {
            // Never returns a missing task as null for known types, because it creates one on
            // demand.
            return CreateTask(taskType);
        }

        /// <summary>
        /// 全て削除
        /// </summary>
        public void DeleteAllTask()
        {
            _taskDic.Clear();
        }
        #endregion

        #region emit
        /// <summary>
        /// Emit
        /// </summary>
        /// <param name="eventName">サーバー控えめ側と合わせているらしい</param>
        /// <param name="data"></param>
        public void EmitData(string eventName, Dictionary<string, object> data)
        {
            // Adds to the caller's dictionary. Dictionary.Add throws if user_id is already
            // present, so a data dictionary cannot be sent twice.
            data.Add("user_id", Cute.Certification.ViewerId);
            string emitData = CreateSendData(data);

            base.EmitData(eventName, emitData);
        }
        /// <summary>
        /// Emit light
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="data"></param>
        public void EmitAckData(string eventName, Dictionary<string, object> data)
        {
            // 20秒内に帰ってこない場合エラー
            int uri = (int)data["uri"];
            // Only the first emit of a uri restarts the timer. Because the timer is shared, a new
            // uri also resets the 20 seconds for uris already pending.
            if (!_emitAckList.Contains(uri))
            {
                // Stopping by name matches the string-based StartCoroutine; a delegate-based stop
                // would not find it.
                StopCoroutine("WaitEmitAck");
                // 20秒待ち
                StartCoroutine("WaitEmitAck");
                _emitAckList.Add(uri);
            }

            data.Add("user_id", Cute.Certification.ViewerId);
            string emitData = CreateSendData(data);
            base.EmitAckData(eventName, emitData);
        }

        private IEnumerator WaitEmitAck()
        {
            // When the wait ends, the error popup opens whichever uri is still outstanding.
            yield return new WaitForSeconds(20f);
            // タイムアウトしたらエラー
            // 20秒待ちは再接続のタイムアウトが20秒なので
            OpenErrorPopup();
        }

        /// <summary>
        /// The ack payload is expected as a dictionary holding the uri that was emitted. Acks for
        /// uris not in the list are ignored.
        /// </summary>
        public override void OnEmitAck(Socket socket, Packet packet, params object[] args)
        {
            Dictionary<string, object> recvData = args[0] as Dictionary<string, object>;
            // uriの確認 
            if (!recvData.ContainsKey("uri"))
            {
                // エラー
                OpenErrorPopup();
                return;
            }

            // Convert.ToInt32 accepts any boxed numeric type the parser produced, unlike the
            // direct cast used on the send side.
            int uri = Convert.ToInt32(recvData["uri"]);
            if (_emitAckList.Contains(uri))
            {
                StopCoroutine("WaitEmitAck");
                _emitAckList.Remove(uri);
            }
        }
        #endregion
        #region recv

        /// <summary>
        /// The base runs first, so the socket state read in CheckDisconnectCallback already
        /// reflects this disconnect.
        /// </summary>
        public override void OnDisconnect(Socket socket, Packet packet, params object[] args)
        {
            base.OnDisconnect(socket, packet, args);

            if (_isDestroy)
            {
                // 再接続しないならすぐ実行
                ExecDisconnectCallback();
            }
            else
            {
                StartCoroutine("CheckDisconnectCallback");
            }
        }

        /// <summary>
        /// Polls the socket state for up to two frames. For example, the state is not Reconnecting
        /// at count 0, the method yields, it is still not Reconnecting at count 1, it yields again,
        /// and the loop exits and runs the callback. If a reconnect is seen, nothing runs here, and
        /// a later OnReconnectFailed runs the callback instead.
        /// </summary>
        private IEnumerator CheckDisconnectCallback()
        {
            int count = 0;
            bool isReconnect = false;
            while (count < 2)
            {
                // 2回待って再接続中でなかったら絶対ダメ
                if (this.GetSocketState() == SocketManager.States.Reconnecting)
                {
                    isReconnect = true;
                    break;
                }
                ++count;
                yield return null;
            }

            if (!isReconnect)
            {
                ExecDisconnectCallback();
            }
        }

        /// <summary>
        /// Runs the built-in handler for the current type and then the registered callback for the
        /// same type.
        /// </summary>
        private void ExecDisconnectCallback()
        {
            if (_isCalledDisconnectCallback)
            {
                return;
            }
            // The flag is set on entry, so a handler that re-enters this method during the calls
            // below returns at once.
            _isCalledDisconnectCallback = true;

            // EVENT_PARTY switches the live data to single mode. EVENT_PARTY_END may open the
            // error popup. NONE and TITLE have no built-in action.
            switch (_disconnectCallbackType)
            {
                case SocketIODefine.eDisconnectType.EVENT_PARTY:
                    OnDisconnectEventPartyCallback();
                    break;
                case SocketIODefine.eDisconnectType.EVENT_PARTY_END:
                    OnDisconnectEventPartyEndCallback();
                    break;
                case SocketIODefine.eDisconnectType.NONE:
                case SocketIODefine.eDisconnectType.TITLE:
                default:
                    break;
            }

            // A callback registered under NONE still runs when the type is NONE.
            if (_disconnectCallbackDic.ContainsKey(_disconnectCallbackType))
            {
                _disconnectCallbackDic[_disconnectCallbackType]();
            }

            if (_isDestroy)
            {
                // After destruction no further disconnects are expected, so the type and all
                // callbacks are dropped.
                RemoveAllDisconnectResponseCallback();
            }
        }

        /// <summary>
        /// 切断コールバックセット
        /// </summary>
        /// <param name="disconnectType"></param>
        /// <param name="callback"></param>
        public void SetDisconnectCallback(SocketIODefine.eDisconnectType disconnectType, Action callback = null)
        {
            // With a null callback, the type changes and any callback already stored for that type
            // stays in place.
            _disconnectCallbackType = disconnectType;
            if (callback != null)
            {
                if (_disconnectCallbackDic.ContainsKey(disconnectType))
                {
                    _disconnectCallbackDic.Remove(disconnectType);
                }

                // Replaces the earlier entry, so each type keeps at most one callback.
                _disconnectCallbackDic.Add(disconnectType, callback);
            }
        }

        /// <summary>
        /// 全て削除
        /// </summary>
        public void RemoveAllDisconnectResponseCallback()
        {
            // Resetting to NONE leaves only a NONE-registered callback able to run.
            _disconnectCallbackType = SocketIODefine.eDisconnectType.NONE;
            _disconnectCallbackDic.Clear();
        }

        /// <summary>
        /// 切断コールバック削除
        /// </summary>
        public void RemoveDisconnectResponseCallback(SocketIODefine.eDisconnectType disconnectType)
        {
            // The active type is reset only if it is the one being removed.
            if (_disconnectCallbackType == disconnectType)
            {
                _disconnectCallbackType = SocketIODefine.eDisconnectType.NONE;
            }

            if (_disconnectCallbackDic.ContainsKey(disconnectType))
            {
                _disconnectCallbackDic.Remove(disconnectType);
            }
        }

        /// <summary>
        /// Needs the TempData singleton. Does nothing while it is empty.
        /// </summary>
        private void OnDisconnectEventPartyCallback()
        {
            if (!TempData.IsInstanceEmpty())
            {
                TempData.instance.liveTemp._isPartySingleMode = true;
            }
        }

        /// <summary>
        /// OpenErrorPopup calls ExecDisconnectCallback again, which returns at once because the
        /// flag is already set.
        /// </summary>
        private void OnDisconnectEventPartyEndCallback()
        {
            // ソロライブになるようにする
            if (!SceneManager.IsInstanceEmpty())
            {
                SceneManager sceneManager = SceneManager.instance;
                // Skips the popup when one is already open or popups are disabled.
                if (!sceneManager.IsErrorPopup() && _isEnableOpenPopup)
                {
                    OpenErrorPopup();
                }
            }
        }

        /// <summary>
        /// 受信時
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="packet"></param>
        /// <param name="args"></param>
        public void OnRecvData(Socket socket, Packet packet, params object[] args)
        {
            // 解析
            string cryptedData = args[0] as string;
            // Reverse of CreateSendData: decrypt first, then parse the JSON.
            JsonData recvData = ParseRecvData(cryptedData);

            // uriの確認 
            if (!recvData.Keys.Contains("uri"))
            {
                // エラー
                OpenErrorPopup();
                return;
            }

            // The numeric uri becomes the response enum, and the owning task type is looked up
            // from it.
            var uri = (SocketIODefine.eResponseUri)(recvData["uri"].ToInt());
            var taskType = SocketIODefine.GetTaskTypeFromURI(uri);
            // A message needs a user_id and a live task for its type; anything else opens the
            // error popup.
            if (recvData.Keys.Contains("user_id") && _taskDic.ContainsKey(taskType))
            {
                if (!recvData.Keys.Contains("result_code"))
                {
                    // エラー
                    OpenErrorPopup();
                    return;
                }

                int result_code = recvData["result_code"].ToInt();
                // The task decides which result codes count as success. On failure only the error
                // callback is told, and no popup opens.
                if (!_taskDic[taskType].CheckResultCode(result_code))
                {
                    // エラーコールバック
                    if (_errorCallback != null)
                    {
                        _errorCallback(result_code);
                    }

                    return;
                }

                int uId = recvData["user_id"].ToInt();
                // A false return from the task means the payload was not usable, which is treated
                // as a fatal error.
                if (!_taskDic[taskType].OnRecvData(uri, uId, recvData))
                {
                    // エラー
                    OpenErrorPopup();
                    return;
                }

                // Per-uri listeners run only after the task has processed the message, so they see
                // the task's updated state.
                if (_responseCallbackDic.ContainsKey(uri))
                {
                    if (_responseCallbackDic[uri] != null)
                    {
                        _responseCallbackDic[uri](uId, recvData);
                    }
                }
            }
            else
            {
                // それ以外はエラー
                OpenErrorPopup();
            }
        }
        #endregion

        #region Response

        /// <summary>
        /// uri別コールバックセット
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="callback"></param>
        public void SetUriResponseCallback(SocketIODefine.eResponseUri uri, Action<int, JsonData> callback)
        {
            // Keeps at most one callback per uri; a later call replaces the earlier one.
            if (_responseCallbackDic.ContainsKey(uri))
            {
                _responseCallbackDic.Remove(uri);
            }

            // A null callback may be stored; OnRecvData checks for null before calling.
            _responseCallbackDic.Add(uri, callback);
        }

        /// <summary>
        /// エラーコールバックセット
        /// </summary>
        /// <param name="callback"></param>
        public void SetErrorCallback(Action<int> callback)
        {
            _errorCallback = callback;
        }

        /// <summary>
        /// エラーコールバック削除
        /// </summary>
        public void RemoveErrorCallback()
        {
            _errorCallback = null;
        }

        /// <summary>
        /// uri別コールバック削除
        /// </summary>
        public void RemoveAllUriResponseCallback()
        {
            _responseCallbackDic.Clear();
        }

        /// <summary>
        /// uri別コールバック削除
        /// </summary>
        /// <param name="uri"></param>
        public void RemoveUriResponseCallback(SocketIODefine.eResponseUri uri)
        {
            if (_responseCallbackDic.ContainsKey(uri))
            {
                _responseCallbackDic.Remove(uri);
            }
        }
        #endregion

        #region reconnect
        /// <summary>
        /// 再接続時
        /// </summary>
        public override void OnReconnect()
        {
            // Types other than EVENT_PARTY add no extra step.
            switch (_reconnectCallbackType)
            {
                case SocketIODefine.eReconnectType.EVENT_PARTY:
                    OnReconnectEventPartyCallback();
                    break;
            }

            // SocketIOのイベントコールバックを再度登録する処理が行われているはずだが、
            // セットされなくなっている実績あり
            // 理由はわからないがここで致命的なため再度設定する
            foreach (var task in _taskDic)
            {
                // Re-registers every current task's event with OnRecvData before the base class
                // finishes its reconnect.
                SetEventCallback(task.Value.eventName, OnRecvData);
            }

            base.OnReconnect();
        }

        public override void OnReconnectFailed()
        {
            base.OnReconnectFailed();
            // No reconnect will follow, so the disconnect callback runs now, at most once as
            // usual.
            ExecDisconnectCallback();
        }

        /// <summary>
        /// 再接続コールバックセット
        /// </summary>
        /// <param name="reconnectType"></param>
        public void SetReconnectCallback(SocketIODefine.eReconnectType reconnectType)
        {
            _reconnectCallbackType = reconnectType;
        }

        /// <summary>
        /// 再接続コールバック削除
        /// </summary>
        public void RemoveReconnectCallback()
        {
            _reconnectCallbackType = SocketIODefine.eReconnectType.NONE;
        }

        private void OnReconnectEventPartyCallback()
        {
            if (!LocalData.IsInstanceEmpty())
            {
                // Creates the common task if it is missing, then asks the server for the current
                // status.
                SocketIOCommonTask task = (SocketIOCommonTask)CreateTask(SocketIODefine.eSocketTaskType.Common);
                task.EmitStatusCheck();
            }
        }

        /// <summary>
        /// エラーポップアップを開けるかセット
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableOpenPopup(bool enable)
        {
            _isEnableOpenPopup = enable;
        }
        #endregion
        #region other
        /// <summary>
        /// エラーポップアップを開く
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public override void OpenErrorPopup(string title = "", string message = "", bool isDataReset = false, Popup.eButtonType buttonType = Popup.eButtonType.OK, Action callback = null)
        {
            // The first error wins; later errors return until Connect or the silent path clears
            // the flag.
            if (_isError)
            {
                // カスタムダイアログのJson不正とかの場合すでに開いて繰り返しの場合もある
                // 処理としてはここで終わらせるほうが良さそう
                return;
            }

            _isError = true;

            SceneManager sceneManager = SceneManager.instance;
            // Silent path: no popup is shown, and _isError is cleared afterwards so that a later
            // error can be handled again.
            if (sceneManager.IsErrorPopup() || !_isEnableOpenPopup)
            {
                // エラー中に切断コールバックは呼びたくないかも
                ExecDisconnectCallback();
                Disconnect();
                _isError = false;
                return;
            }

            MasterDataManager MasterDataMng = MasterDataManager.instance;
            // An empty title replaces both title and message with the default texts, even if a
            // message was passed.
            if (title == string.Empty)
            {
                title = MasterDataMng.GetStaticText(StaticText.TextId.System0008);
                message = MasterDataMng.GetStaticText(StaticText.TextId.System0009);
            }

            if (callback != null)
            {
                // A caller's callback replaces the reset path, so isDataReset has no effect here.
                sceneManager.OpenErrorPopup(title, message, buttonType, null, callback, true);
            }
            else
            {
                // Default close action: optionally clears party play data, both in memory and
                // locally when that manager exists, then resets the software.
                sceneManager.OpenErrorPopup(title, message, buttonType, null, () =>
                {
                    if (isDataReset)
                    {
                        LocalData.LivePlayData livePlay = LocalData.instance.livePlay;
                        livePlay.ResetPartyPlayData(false);
                        livePlay.Reset();
                        if (!LocalDataManager.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.ResetPartyPlayData(false);
                            localLiveData.Reset();
                        }
                    }

                    Cute.ISoftwareReset.SoftwareReset();
                }, true);
            }
            // The popup is already queued, so the disconnect callback and Disconnect run
            // immediately, and _isError stays set until the next Connect.
            ExecDisconnectCallback();
            Disconnect();
        }

        #region crypt
        private string CreateSendData(Dictionary<string, object> data)
        {
            // Serializes to JSON, then encrypts it for the server; ParseRecvData undoes both steps
            // in reverse order.
            string json = JsonMapper.ToJson(data);
            string crypted = Cute.CryptAES.encryptForNode(json);
            return crypted;
        }

        private JsonData ParseRecvData(string cryptedData)
        {
            string decrypted = Cute.CryptAES.decryptForNode(cryptedData);
            return JsonMapper.ToObject(decrypted);
        }
        #endregion
        #endregion

        #endregion
    }
}
