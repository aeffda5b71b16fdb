/*
 * Queues load objects by priority and runs them one at a time from a single coroutine. Load flags
 * an object as in use, appends it to the High, Normal or Low list and starts Run when idle. Run
 * takes the oldest entry from the highest non-empty list, drops objects without Init, pauses while
 * the room tutorial popup is open, then runs the object's own coroutine and its end callback. The
 * stop methods cancel by group, by object or everything, and a table of per-group release actions
 * lets all other groups be stopped and released at once. The object base class tracks its
 * lifecycle in Use, Init and Stop bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// LoadObject管理クラス
    /// </summary>
    public class StageRoomLoadManager : MonoBehaviour
    {
        /// <summary>
        /// High, Normal and Low index the three demand lists, and lower values are served first;
        /// Max equals the list count and is not a valid priority for Load.
        /// </summary>
        public enum eRunPriority
        {
            High = 0,

            Normal,

            Low,

            Max,

            Default = Normal,
        }

        // ロードの無限ループを避ける為の上限値
        private const int LOAD_DEMAND_LIST_COUNT = 32;

        /// <summary>
        /// The object whose Run coroutine is in progress; the stop methods set it to null, which
        /// tells Run to skip that object's end callback.
        /// </summary>
        private StageRoomLoadObjectBase _runLoadObject;

        /// <summary>
        /// Holds Run while the queue is being drained; null means idle, which IsRun reports and
        /// Load checks before starting Run.
        /// </summary>
        private Coroutine _runCoroutine;

        /// <summary>
        /// The current object's own Run coroutine, kept separately so StopLoadAll can stop it as
        /// well as the outer coroutine.
        /// </summary>
        private Coroutine _runObjectCoroutine;

        /// <summary>
        /// One first-in, first-out list per priority, indexed by (int)eRunPriority; its three lists
        /// match High, Normal and Low.
        /// </summary>
        private List<StageRoomLoadObjectBase>[] _demandListArray = new List<StageRoomLoadObjectBase>[]{
            new List<StageRoomLoadObjectBase>(),
            new List<StageRoomLoadObjectBase>(),
            new List<StageRoomLoadObjectBase>()
        };

        /// <summary>
        /// Maps a group id to the action that releases that group; each id can be registered only
        /// once.
        /// </summary>
        private Dictionary<int, Action> _releaseProcessDictionary = new Dictionary<int, Action>();

        #region Singleton
        private static StageRoomLoadManager _instance = null;

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Awake(){
            // The first instance wins; a later one is ignored.
            if( _instance == null )
            {
                _instance = this;
            }
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        void OnDestroy(){		
            if( _instance == this )
            {
                _instance = null;
            }
        }

        /// <summary>
        /// インスタンスを取得.
        /// </summary>
        ///
        public static StageRoomLoadManager GetInstance(){
            return _instance;
        }
        #endregion


        //グループIdと破棄処理をリストに登録
        public void AddReleaseProcess( int groupId, Action action )
        {
            // Dictionary.Add throws ArgumentException when the group id is already registered, so
            // RemoveReleaseProcess must run before the same id is registered again.
            _releaseProcessDictionary.Add( groupId, action );
        }

        //登録解除
        public void RemoveReleaseProcess( int groupId )
        {
            _releaseProcessDictionary.Remove( groupId );
        }

        //ロード中止＆登録されたリリース処理を実行
        //引数指定で、指定したグループのロードは中止しない
        public void AllStopAndReleaseOtherGroup( int otherGroupId )
        {
            // For every registered group except otherGroupId, that group's loads are stopped and
            // its release action invoked; release runs even when nothing is loading, as
            // StopLoadGroup then just returns false. Entries stay registered, and release actions
            // must not add or remove entries while this loop enumerates the dictionary.
            foreach( KeyValuePair<int, Action> keyPair in _releaseProcessDictionary )
            {
                if( keyPair.Key == otherGroupId ) continue;

                StopLoadGroup( keyPair.Key );

                keyPair.Value.Invoke();
            }
        }


        /// <summary>
        /// 実行中かどうか
        /// </summary>
        public bool IsRun()
        {
            return (_runCoroutine == null) == false;
        }

        /// <summary>
        /// 読み込み処理
        /// </summary>
        public void Load( StageRoomLoadObjectBase loadObject, eRunPriority priority = eRunPriority.Normal )
        {
            // 二重登録防止
            if ( loadObject.IsBitFlg( StageRoomLoadObjectBase.eBit.Use ) )
            {
                // The Use flag set below stays on until the object ends, stops or resets, so
                // loading an object that is already queued or running is ignored.
                return;
            }

            List<StageRoomLoadObjectBase> demandList = GetDemandList( priority );

            loadObject.SetUseEnable();
            demandList.Add( loadObject );

            // Run is started only when idle; otherwise the running loop picks the new object up on
            // a later pass.
            if ( _runCoroutine == null)
            {
                _runCoroutine = StartCoroutine( Run() );
            }
        }

        /// <summary>
        /// ロード中断処理　グループID指定
        /// </summary>
        public bool StopLoadGroup( int groupId )
        {
            if ( !IsRun() )
            {
                return false;
            }

            // Stopping the current object calls its Stop but leaves its coroutine running; Run
            // waits for that coroutine to end and then skips RunEndCallback because _runLoadObject
            // is null.
            if( _runLoadObject != null &&
                _runLoadObject.groupId == groupId )
            {
                _runLoadObject.Stop();
                _runLoadObject = null;
            }
            
            for ( int priority = 0; priority < _demandListArray.Length; ++priority )
            {
                List<StageRoomLoadObjectBase> demandList = _demandListArray[ priority ];

                if ( demandList.Count > 0 )
                {
                    // Walking backwards keeps the remaining indexes valid while entries are
                    // removed, and Remove finds this same entry because the Use flag keeps an
                    // object from being queued twice.
                    for( int i = demandList.Count - 1; i >= 0; --i )
                    {
                        if( demandList[i].groupId != groupId ) continue;

                        // Queued objects are Reset rather than stopped, so StopOverride is not
                        // called and their Stop flag is left as it was.
                        demandList[i].Reset();
                        demandList.Remove( demandList[i] );                        
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// ロード中断処理　オブジェクト指定
        /// </summary>
        public bool StopLoadObject( StageRoomLoadObjectBase loadObject )
        {
            if ( !IsRun() )
            {
                return false;
            }
            
            // Returns true when the object was the running one or was found in a queue, and false
            // when idle or not found.
            if ( _runLoadObject == loadObject )
            {
                _runLoadObject.Stop();
                _runLoadObject = null;

                return true;
            }

            for ( int priority = 0; priority < _demandListArray.Length; ++priority )
            {
                List<StageRoomLoadObjectBase> demandList = _demandListArray[ priority ];

                if ( demandList.Count > 0 )
                {
                    for( int i = demandList.Count - 1; i >= 0; --i )
                    {
                        if( demandList[i] != loadObject ) continue;

                        demandList[i].Reset();
                        demandList.Remove( demandList[i] );

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ロード中断処理　全て
        /// </summary>
        public bool StopLoadAll()
        {
            if ( !IsRun() )
            {
                return false;
            }

            // Stopping Run alone would leave the object's own coroutine going, so that coroutine
            // is stopped separately below.
            StopCoroutine( _runCoroutine );
            _runCoroutine = null;

            bool objectRunHadFlg = false;

            if ( _runLoadObject != null )
            {
                
                if ( _runObjectCoroutine != null )
                {
                    StopCoroutine( _runObjectCoroutine );
                    _runObjectCoroutine = null;
                    
                    objectRunHadFlg = true;
                }

                _runLoadObject.Stop();
                _runLoadObject = null;
            }

            for ( int priority = 0; priority < _demandListArray.Length; ++priority )
            {
                List<StageRoomLoadObjectBase> demandList = _demandListArray[ priority ];

                if ( demandList.Count > 0 )
                {
                    for ( int i = 0; i < demandList.Count; ++i )
                    {
                        demandList[ i ].Reset();
                    }

                    demandList.Clear();
                }
            }

            // The result is true only when an object's coroutine was actually interrupted, not
            // merely when the queue was running.
            return objectRunHadFlg;
        }

        /// <summary>
        /// 実行処理
        /// </summary>
        private IEnumerator Run()
        {
            // Each pass takes the oldest entry of the highest non-empty priority; for example,
            // with Normal A, Normal B and High C queued, the order is C, A, B.
            List<StageRoomLoadObjectBase> demandList = SearchNextDemandList();

            bool stop = false;

            while ( demandList != null)
            {
                _runLoadObject = demandList[0];

                demandList.Remove( _runLoadObject );

                // An object that was never given Init, or was reset after loading, is discarded
                // with Stop and not run.
                if( !_runLoadObject.IsBitFlg( StageRoomLoadObjectBase.eBit.Init ) )
                {
                    _runLoadObject.Stop();

                    _runLoadObject = null;
                }
                else
                { 
                    // While the tutorial popup is open, loading waits one frame at a time; a stop
                    // call during the wait can clear _runLoadObject, which the next line checks.
                    while( IsRunWait() )
                    {
                        yield return null;
                    }

                    _runObjectCoroutine = _runLoadObject != null ? StartCoroutine( _runLoadObject.Run() ) : null;

                    if ( _runObjectCoroutine != null )
                    {
                        yield return _runObjectCoroutine;
                    }

                    if( _runLoadObject != null )
                    {
                        // RunEndCallback clears Init and Use, so the object must be given Init
                        // again before it can be loaded next time.
                        _runLoadObject.RunEndCallback();

                        _runLoadObject = null;

                        stop = true;
                    }

                    _runObjectCoroutine = null;
                }

                // After a normal finish the next object starts in the same frame; after a discard
                // or an external stop the loop waits one frame first.
                if( !stop )
                { 
                    yield return null;
                }

                stop = false;

                demandList = SearchNextDemandList();
            }

            // Clearing the handle once every list is empty lets the next Load start a new Run.
            _runCoroutine = null;
        }

        private bool IsRunWait()
        {
            // チュートリアル等ポップアップ表示中の場合
            if ( SingletonMonoBehaviour<RoomUIManager>.instance.tutorialManager == null )
            { 
                // Without a tutorial manager there is no popup to wait for.
                return false;
            }

            return SingletonMonoBehaviour<RoomUIManager>.instance.tutorialManager.IsOpen();
        }

        /// <summary>
        /// 優先度に応じたロードリストを返す
        /// </summary>
        private List<StageRoomLoadObjectBase> GetDemandList( eRunPriority priority )
        {
            return _demandListArray[ (int)priority ];
        }

        /// <summary>
        /// 次のロードリストを返す
        /// </summary>
        private List<StageRoomLoadObjectBase> SearchNextDemandList()
        {
            for ( int priority = 0; priority < _demandListArray.Length; ++priority )
            {
                List<StageRoomLoadObjectBase> demandList = _demandListArray[ priority ];

                if ( demandList.Count > 0 )
                {
                    return demandList;
                }
            }

            return null;
        }
    }
    
    /// <summary>
    /// LoadObject基底クラス
    /// </summary>
    public abstract class StageRoomLoadObjectBase
    {
        /// <summary>
        /// Use marks an object as queued or running, Init as ready to run, and Stop as halted until
        /// the next Init; Max is the flag count.
        /// </summary>
        public enum eBit
        {
            Use = 0,
            Init,
            Stop,

            Max
        }

        /// <summary>
        /// All three flags start false, so a new object must be given Init before it is loaded, or
        /// Run discards it.
        /// </summary>
        private System.Collections.BitArray _bitFlg = new System.Collections.BitArray( (int)eBit.Max, false );

        private int _groupId = 0;

        #region Protperty
        public int groupId{ get{ return _groupId; } }
        #endregion


        public bool IsBitFlg( eBit bit )
        {
            return _bitFlg[ (int)bit ];
        }

        public void SetUseEnable()
        {
            SetBitFlg( eBit.Use, true );
        }

        private void SetBitFlg( eBit bit, bool enable )
        {
            _bitFlg[ (int)bit ] = enable;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init( int groupId )
        {
            // Init does nothing while the Init flag is set, so the group id can change only after
            // the object has ended, stopped or been reset.
            if( IsBitFlg( eBit.Init ) )
            {
                return;
            }

            _groupId = groupId;

            // InitOverride runs before the flags change; Stop is then cleared so RunEndCallback
            // can run again.
            InitOverride();

            SetBitFlg( eBit.Stop, false );
            SetBitFlg( eBit.Init, true );
        }

        /// <summary>
        /// 実行終了時のコールバック
        /// </summary>
        public void RunEndCallback()
        {
            // Once stopped, the end callback does not run until Init clears the Stop flag.
            if ( IsBitFlg( eBit.Stop ) )
            {
                return;
            }

            // If Init has been cleared, for example by Reset, the object is stopped instead of
            // running RunEndCallbackOverride.
            if ( !IsBitFlg( eBit.Init ) )
            {
                Stop();
                return;
            }

            RunEndCallbackOverride();

            SetBitFlg( eBit.Init, false );
            SetBitFlg( eBit.Use,  false );
        }

        /// <summary>
        /// 停止処理
        /// </summary>
        public void Stop()
        {
            StopOverride();

            SetBitFlg( eBit.Init, false );
            SetBitFlg( eBit.Use,  false );
            // Stop alone sets the Stop flag, which blocks RunEndCallback until the next Init; Reset
            // leaves it unchanged.
            SetBitFlg( eBit.Stop, true );
        }

        /// <summary>
        /// 使用可能状態にする処理
        /// </summary>
        public void Reset()
        {
            ResetOverride();

            SetBitFlg( eBit.Init, false );
            SetBitFlg( eBit.Use,  false );
        }

        /// <summary>
        /// 読み込み処理
        /// </summary>
        abstract public IEnumerator Run();


        #region virtual Function
        
        virtual protected void InitOverride()
        {
        }

        virtual protected void RunEndCallbackOverride()
        {
        }

        virtual protected void StopOverride()
        {
        }

        virtual protected void ResetOverride()
        {
        }
        #endregion
    }
} // namespace Stage
