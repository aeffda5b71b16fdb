/*
 * Wraps one BestHTTP Socket.IO SocketManager as a singleton that survives scene loads and is bound
 * to a single namespace. Connect builds the manager lazily with device and viewer query
 * parameters, registers the connection and error handlers once, then opens it; later calls only
 * open it again. Emits wait in a coroutine until the manager reports Open. Error events are routed
 * to OpenErrorPopup and the reconnect hooks, which are empty here for derived classes to override.
 * SetEventCallback, GetSocket and the reconnect setters depend on state that Connect creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Stage;

namespace Cute
{
    public class SocketIOManager : SingletonMonoBehaviour<SocketIOManager>
    {
        /// <summary>
        /// Number of frames CheckConnectErrorCallback waits for the library to enter Reconnecting
        /// before it treats a connect_error as final.
        /// </summary>
        protected const int DELAY_FRAME_DISCONNECT = 2;
          
        /// <summary>
        /// Assigned only in CreateSocketManager. Disconnect closes it without clearing the field,
        /// so a later Connect calls Open on the same instance and skips handler registration.
        /// </summary>
        private BestHTTP.SocketIO.SocketManager _socketManager = null;

        /// <summary>
        /// When true, the next connect runs Resume, and OnConnected clears it after every connect.
        /// Nothing here sets it true; derived classes can, since it is protected.
        /// </summary>
        protected bool _isResume = false;

        private string _uri = string.Empty;
        /// <summary>
        /// Empty until the first Connect, and SetEventCallback treats empty as not yet connected.
        /// </summary>
        protected string _nameSpace = string.Empty;

        #region UnityMethod

        /// <summary>
        /// DontDestroyOnLoad keeps the connection alive across scene loads.
        /// </summary>
        public virtual void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

         public virtual void OnDestroy()
        {
            Disconnect();
        }

        #endregion

        #region Socket 作成系

        /// <summary>
        /// The null guard means the manager and its query parameters are built once, so later
        /// changes to the viewer or device values are not sent. AutoConnect is off, so nothing
        /// connects until Connect calls Open.
        /// </summary>
        protected void CreateSocketManager()
        {
            if(_socketManager != null){
                return;
            }
            
            // The server URL is used as a plain prefix, so it needs a trailing slash for
            // "socket.io/" to join as a path segment.
            _uri = string.Format("{0}{1}", CustomPreference.GetNodeServerURL(), "socket.io/");
            var options = new BestHTTP.SocketIO.SocketOptions();
            options.AutoConnect = false;
            options.AdditionalQueryParams = new Dictionary<string, string>(); 
            options.AdditionalQueryParams.Add("User-Agent", Toolbox.DeviceManager.GetDeviceUniqueIdentifier());
            options.AdditionalQueryParams.Add("DEVICE_NAME",Toolbox.DeviceManager.GetDeviceName());
            options.AdditionalQueryParams.Add("PLATFORM_OS_VERSION",Toolbox.DeviceManager.GetOsVersion());
            options.AdditionalQueryParams.Add("CARRIER",Toolbox.DeviceManager.GetCarrier());
            options.AdditionalQueryParams.Add("VIEWER_ID",Certification.ViewerId.ToString());

            _socketManager = new BestHTTP.SocketIO.SocketManager(new Uri(_uri), options);

        }

        /// <summary>
        /// Returns true for every state except Closed, so Opening and Reconnecting count as
        /// connected and make Connect return early.
        /// </summary>
        public virtual bool IsConnect()
        {
            if(_socketManager != null && _socketManager.State != BestHTTP.SocketIO.SocketManager.States.Closed)
            {
                return true;
            }
            return false;
        }
     
        public virtual void Connect(string nameSpace = "/")
        {
            if(IsConnect())
            {
                return;
            }

            // socketManager未生成の場合の初期処理
            if(_socketManager == null)
            {
                // Adds a slash only when none appears anywhere: "room1" becomes "/room1", while
                // "/room1" and "a/b" are kept as they are. The namespace is fixed at this first
                // call, and later Connect calls keep using it.
                _nameSpace = nameSpace.IndexOf("/") < 0 ? "/" + nameSpace : nameSpace;
                
                CreateSocketManager();//Socket生
                BestHTTP.SocketIO.Socket socket = GetSocket(_nameSpace);//namespaceはルームごとに変える 
                
                //CommonCallback登録
                _socketManager.eventEmitCallback = eventName =>{
                    // Receives every emitted event name. On "error", the popup opens only when the
                    // scene manager is not already showing one. On connect_error, a coroutine
                    // takes over so that a pending automatic reconnect can cancel the popup.
                    if (eventName == "error")
                    {
                        Stage.SceneManager sceneMng = Stage.SceneManager.instance;
                        if (false == sceneMng.IsErrorPopup())
                        {
                            this.OpenErrorPopup();
                        }
                    }
                    else if (eventName == "connect_error")
                    {
                        this.StartCoroutine("CheckConnectErrorCallback");
                    }
                    else if(eventName == "reconnect")
                    {
                        this.OnReconnect();
                    }
                    else if(eventName == "reconnect_failed")
                    {
                        this.OnReconnectFailed();
                    }
                };

                // Connect/Disconnect用callback登録
                socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Connect, OnConnected);
                // Registered only in the creation branch, so opening the same manager again does
                // not attach duplicate handlers.
                socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Disconnect, OnDisconnect);
                socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Error, OnError);
            }

            // socket接続
            _socketManager.Open();

        }

        /// <summary>
        /// Returns silently before the first Connect, so handlers registered earlier are lost.
        /// </summary>
        protected void SetEventCallback(string eventName, BestHTTP.SocketIO.Events.SocketIOCallback callback)
        {
            if( _nameSpace == string.Empty) 
            {
                return;//Socketマネージャー作成前はCallback設定ができないので空リターン
            }
            BestHTTP.SocketIO.Socket socket = GetSocket(_nameSpace);//namespaceはルームごとに変える 
            socket.On(eventName, callback);
        }
        
        /// <summary>
        /// Dereferences _socketManager without a check, so it throws before Connect has created it.
        /// </summary>
        public BestHTTP.SocketIO.Socket GetSocket(string nameSpace = "/")
        {
            return _socketManager.GetSocket(nameSpace);//namespaceはルームごとに変える 
        }

        protected virtual void Resume()
        {
            //本クラス単体では実行しないので空の関数
        }

        /// <summary>
        /// Queued through ExecAfterConnect, so a call made while Opening or Reconnecting is sent
        /// once the manager reaches Open.
        /// </summary>
        public virtual void EmitData(string eventName, string data)
        {               
            StartCoroutine(ExecAfterConnect(()=>{
                this._socketManager.GetSocket(_nameSpace).Emit(eventName, data); 
            }));
        }

        public virtual void EmitAckData(string eventName, string data)
        {
            StartCoroutine(ExecAfterConnect(()=>{
                this._socketManager.GetSocket(_nameSpace).Emit(eventName, OnEmitAck, data);
            }));
        }


        /// <summary>
        /// The guards make calls before Connect, and repeated calls, return without effect.
        /// </summary>
        public virtual void Disconnect()
        {            
            if(_socketManager == null || GetSocket(_nameSpace) == null) 
            {
                return;//socketManagerを利用していないviewの場合は空で帰す
            }

            if(GetSocketState() == BestHTTP.SocketIO.SocketManager.States.Closed)
            {
                return;//既にSocketを切断している場合は処理しない
            }

            if( _socketManager != null )
            {
                _socketManager.Close();
            }
        }

        /// <summary>
        /// This setter and SetReconnectNum write to the manager's options, so Connect must have
        /// created the manager first.
        /// </summary>
        public void SetExecReconnect(bool enable)
        {
            _socketManager.Options.Reconnection = enable;            
        }

        public void SetReconnectNum(int num)
        {
            _socketManager.Options.ReconnectionAttempts = num;            
        }

        /// <summary>
        /// Polls once per frame and runs the callback on the first frame the state is Open.
        /// </summary>
        private System.Collections.IEnumerator ExecAfterConnect(Action callbackFunc)
        {
            while(_socketManager.State != BestHTTP.SocketIO.SocketManager.States.Open)
            {
                yield return null;
            }

            callbackFunc();
        }

        public BestHTTP.SocketIO.SocketManager.States GetSocketState()
        {
            if(_socketManager == null)
            {
                return BestHTTP.SocketIO.SocketManager.States.Closed;               
            }
            return _socketManager.State;
        }

        public bool IsOpen()
        {
            if(_socketManager == null )
            {
                return false;
            }

            if(_socketManager.State == BestHTTP.SocketIO.SocketManager.States.Open )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends "key : value, " for each entry, so {a:1, b:2} gives "a : 1, b : 2, " with a
        /// trailing separator, and an empty dictionary gives an empty string.
        /// </summary>
        protected string ToStringData(Dictionary<string, object> data)
        {
            string strData = string.Empty;
          foreach(var item in data){
             strData += string.Format("{0} : {1}, ", item.Key, item.Value);
           }
           return strData;
        }
        #endregion

        #region エラーー発生時に呼び出される関数

        /// <summary>
        /// Empty here. It is called for "error" events and after a final connect_error, so derived
        /// classes supply the popup.
        /// </summary>
        public virtual void OpenErrorPopup(
            string title = "", 
            string message = "", 
            bool isDataReset = false, 
            Stage.Popup.eButtonType buttonType = Stage.Popup.eButtonType.OK, 
            Action callback = null)
        {

        }

        #endregion

        #region 接続エラーの際に呼ばれるコールバック

        /// <summary>
        /// With 2 frames, it checks, yields, checks, yields, then goes on. Seeing Reconnecting at
        /// any check ends it quietly and leaves recovery to the library.
        /// </summary>
        private IEnumerator CheckConnectErrorCallback()
        {
            for(int count = 0; count < DELAY_FRAME_DISCONNECT; count++)
            {
                if(this.GetSocketState() == BestHTTP.SocketIO.SocketManager.States.Reconnecting)
                {
                    yield break;
                }

                yield return null;
            }

            // On the title view, live play data in both stores is reset before the popup, and the
            // LocalDataManager copy is reset only when that instance exists.
            if(Stage.SceneManager.instance.GetCurrentViewId() == Stage.StageSceneDefine.eViewId.Title)
            {
                SingletonMonoBehaviour<Stage.LocalData>.instance.livePlay.ResetPartyPlayData(false);
                SingletonMonoBehaviour<Stage.LocalData>.instance.livePlay.Reset();

                if(false == Stage.LocalDataManager.IsInstanceEmpty())
                {
                    Stage.LocalLiveData localLiveData = Stage.LocalDataManager.instance.localLiveData;
                    localLiveData.ResetPartyPlayData(false);
                    localLiveData.Reset();
                }
            }

            OpenErrorPopup();
        }

        #endregion

        #region Callback

        /// <summary>
        /// Resume runs only for connects flagged by _isResume, and clearing the flag makes an
        /// ordinary reconnect skip it.
        /// </summary>
        virtual protected void OnConnected(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args) {
            if( _isResume == true) {
                Resume();
            }
            _isResume = false;
        }

        virtual public void OnEmitAck(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args) 
        {
        }        

        /// <summary>
        /// A disconnect on the namespace socket closes the whole manager. The same guards as
        /// Disconnect skip this when no manager exists or it is already Closed.
        /// </summary>
        public virtual void OnDisconnect(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args) {
 
            if(_socketManager == null || GetSocket(_nameSpace) == null)
            {
                return;//socketManagerを利用していないviewの場合は空で帰す
            }   

            if(GetSocketState() == BestHTTP.SocketIO.SocketManager.States.Closed) 
            {
                return;//既にSocketを切断している場合は処理しない
            }

            _socketManager.Close();
        }

        virtual protected void OnError(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args) {
        }

        /// <summary>
        /// Empty hooks, called from the eventEmitCallback for "reconnect" and "reconnect_failed",
        /// for derived classes to override.
        /// </summary>
        virtual public void OnReconnect()
        {
        }

        virtual public void OnReconnectFailed()
        {
        }
        #endregion

    }

}
