/*
 * Turns raw touch input into per-frame gesture state for up to two fingers. Each Update runs
 * Touch, Drag and CheckLayerMask in that order. Touch fills _touchParams, keyed by finger id and
 * packed from slot 0. Drag derives the drag, long-press and pre-drag flags from slot 0, its start
 * position and the time held. CheckLayerMask clears all of that while a new touch has hit the
 * masked layers. The flags live in one BitArray indexed by eFlag, and callers read them and the
 * positions through the public getters.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	/// <summary>
	/// タッチマネージャ
	/// ギャラリー等で想定するタッチの種類を検出したりする
	/// </summary>
	public class TouchManager : SingletonMonoBehaviour<TouchManager>
	{
        //-----------------------------------
        //定数
        //-----------------------------------
        // ドラッグを判定開始します時間（秒）
        private const float PREV_DRAG_SEC = ( 1.0f * 6 );
        // 長押しを判定開始する時間（秒）
        private const float LONG_PRESS_SEC = ( 0.5f );
        // ドラッグとして判定開始する移動距離（ピクセル値）
        private const float MIN_DRAG_LENGTH = 10f;
        // ドラッグの左右上下を判定する際に無視する動作の大きさ（ピクセル値）
        private const float BAN_MOVE_VEC = 30f;
        
        // タッチ数の最大
        public const int TOUCH_MAX = 2;
        

        // テーブル値
        private readonly Vector3 NONE_POS = new Vector3( -10000.0f, -10000.0f, 0.0f );
        // フラグ管理
        enum eFlag : int
        {
            /// <summary>
            /// Set when two touches are tracked this frame, or when the mouse wheel turns in Mouse.
            /// </summary>
            Pinch,          // ピンチ
            Drag,           // ドラッグ
            PrevDrag,       // プレドラッグ（一定時間動いている）
            PrevDragNoTime, // タイマー無しのプレドラッグ
            LongPress,      // ロングプレス
			
			NotLongPress,	// ロングプレスをスキップするフラグ（スクロールMAX時押し続けて長押しと認識しないようにする）
			
            /// <summary>
            /// Set when a newly begun touch hits a collider in _layerMask. While set, the touch
            /// state is wiped every frame.
            /// </summary>
            LayerMask,      // レイヤーマスク
            /// <summary>
            /// Not a flag. The BitArray is created with 7 bits, one for each member above this.
            /// </summary>
            Max
        }
        //-----------------------------------
        // publicメンバ変数（インスペクター公開用）
        //-----------------------------------
		[SerializeField]
		private GameObject		_cameraGameObject		= null;			// レイキャスト用カメラ
        
        //-----------------------------------
        // privateメンバ変数
        //-----------------------------------
        private BitArray _flag = new BitArray ( 7 );                //  フラグ管理

        /// <summary>
        /// UI is 1 &lt;&lt; 5 = 32, the bit for layer 5. All is 0xFFFF, which covers layers 0 to
        /// 15.
        /// </summary>
        public enum eLayer : int
        {
            None    = 0,                                            // なし
            UI      =  1 << 5,                                      // UI
            All     = 0xFFFF,                                       // 全て
        }

        /// <summary>
        /// Only the value in slot 0 drives Drag and the Is* getters.
        /// </summary>
        public enum eTouch : int
        {
            None,
            Press,
            Down,                                                   // Down  タッチした時
            Up,                                                     // Up    離れた時
            Stay,                                                   // stay  止まっている時
            Max
        }

        /// <summary>
        /// Indexed by (int)touch.phase, so Unity's order Began, Moved, Stationary, Ended, Canceled
        /// maps to Down, Press, Stay, Up, None.
        /// </summary>
        private readonly eTouch[] TOUCH_TABLE = new eTouch[]
        {
            eTouch.Down ,
            eTouch.Press , 
            eTouch.Stay , 
            eTouch.Up ,
			eTouch.None
        };

        /// <summary>
        /// A struct, so code edits it in place through the array index. Assigning one element to
        /// another copies it.
        /// </summary>
        public struct TouchParam
        {
            public eTouch _type;            // タップの種類
            public Vector3 _pos;            // 座標
            public Vector3 _oldPos;         // 一フレーム前の位置
            public int _fingerID;           // フィンガーID
        }

        /// <summary>
        /// Slot 0 is the primary finger. A fingerID of -1 marks a free slot.
        /// </summary>
        private TouchParam[] _touchParams = new TouchParam[ TOUCH_MAX ];
        /// タップした最初の位置
        Vector3 _touchFirstPos = Vector3.one;

        //---------------------------------
        // property
        //---------------------------------
        public bool EnableMouseScrollWheel { set { _enableMouseScrollWheel = value; } }

        /// <summary>
        /// Bitmask of physics layers that block touch input. Zero turns the check off.
        /// </summary>
        public int layerMask { get { return _layerMask; } }

        /// <summary>
        /// Seconds that slot 0 has been held. It resets when slot 0 reports None.
        /// </summary>
        public float draggingSec { get { return _draggingSec; } }

        //-----------------------------------
		// publicメソッド(MonoBehavior)
		//-----------------------------------
        void Awake()
        {
            // The camera lookup runs only once. _cameraGameObject must be assigned, or
            // GetComponent fails.
            if( _init == false )
			{
				_init = true;
				_camera = _cameraGameObject.GetComponent<Camera>();
			
				for ( int i = 0; i < TOUCH_MAX; i++ )
				{
					_touchParams[ i ] = new TouchParam();
				}
			}
			
			// Runs on every Awake, so each activation starts with no touches and cleared flags.
			Init();
        }

        void Update()
        {
            // Drag reads what Touch just stored, and CheckLayerMask may then wipe both.
            Touch();
            Drag();
            CheckLayerMask();
        }

		//----------------------------------
		// privateメソッド
		//----------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Unlike InitParam, this also clears the LayerMask flag, both touch counts and the
            // held time.
            _flag.SetAll( false );

            for ( int i = 0; i < TOUCH_MAX; i++ )
            {
                _touchParams[ i ]._type = eTouch.None;
                _touchParams[ i ]._pos = NONE_POS;
                _touchParams[ i ]._oldPos = NONE_POS;
                _touchParams[ i ]._fingerID = -1;
            }

            _touchFirstPos = NONE_POS;
            _touchCount = 0;
            _oldTouchCount = 0;
            _draggingSec = 0f;
        }

        /// <summary>
        /// パラメータ初期化
        /// </summary>
        private void InitParam()
        {
            // フラグ
            _flag.Set( (int)eFlag.Pinch, false );
            // Leaves the LayerMask flag, the counts and _draggingSec as they are, so a blocked
            // touch stays blocked until it lifts.
            _flag.Set( (int)eFlag.Drag, false );
            _flag.Set( (int)eFlag.PrevDrag, false );
            _flag.Set( (int)eFlag.PrevDragNoTime, false );
            _flag.Set( (int)eFlag.LongPress, false );
			_flag.Set( (int)eFlag.NotLongPress, false );

            for ( int i = 0; i < TOUCH_MAX; i++ )
            {
                _touchParams[ i ]._type     = eTouch.None;
                _touchParams[ i ]._pos      = NONE_POS;
                _touchParams[ i ]._oldPos   = NONE_POS;
                _touchParams[ i ]._fingerID = -1;
            }

            _touchFirstPos = NONE_POS;
        }
        
        /// <summary>
        /// マウス検出
        /// </summary>
        void Mouse()
        {
            // タッチ優先
            if ( _touchCount != 0 )
            {
                // Mouse input is read only when no real touch was found.
                return;
            }

            _touchCount = 0;

            // フラグ
            _flag.Set( (int)eFlag.Pinch, false );

            // Only one state is taken per frame, in the order down, up, held.
            if ( Input.GetMouseButtonDown( 0 ) )
            {
                _touchCount++;
                // Down
                _touchParams[ 0 ]._pos = Input.mousePosition;
                _touchParams[ 0 ]._type = eTouch.Down;
                _touchFirstPos = _touchParams[ 0 ]._pos;
            }
            else if ( Input.GetMouseButtonUp( 0 ) )
            {
                _touchCount++;
                // Up
                _touchParams[ 0 ]._pos = Input.mousePosition;
                _touchParams[ 0 ]._type = eTouch.Up;
            }
            else if ( Input.GetMouseButton( 0 ) )
            {
                _touchCount++;
                // Press
                _touchParams[ 0 ]._pos = Input.mousePosition;
                _touchParams[ 0 ]._type = eTouch.Press;
            }

            // マウスホイール
			if ( Input.GetAxis("Mouse ScrollWheel") != 0 && _enableMouseScrollWheel == true ) 
			{
                // A wheel turn is reported as two fingers down at the same point, so the pinch
                // distance is 0.
                _touchParams[ 0 ]._type = eTouch.Down;
                _touchParams[ 1 ]._type = eTouch.Down;

                _touchParams[ 0 ]._pos = Input.mousePosition;
                _touchParams[ 1 ]._pos = Input.mousePosition;

                _flag.Set( (int)eFlag.Pinch, true );
				_flag.Set( (int)eFlag.NotLongPress, true );
            }
        }

        /// <summary>
        /// タッチ
        /// </summary>
        public void Touch()
        {
            // Types are cleared each frame, but positions are kept so they can become oldPos.
            for ( int i = 0; i < TOUCH_MAX; i++ )
            {
                _touchParams[ i ]._type = eTouch.None;
            }

            // The previous positions are copied only for slots that were active last frame.
            _oldTouchCount = _touchCount;

            for ( int i = 0; i < _oldTouchCount; i++ )
            {
                _touchParams[ i ]._oldPos = _touchParams[ i ]._pos;
            }

            _touchCount = 0;

            // フラグ
            _flag.Set( (int)eFlag.Pinch, false );

            // Holds the finger claimed most recently this frame, so the next slot skips it.
            int fingerIDCheck = -1;

            for ( int i = 0 ; i < TOUCH_MAX ; ++i )
            {
                // FingerIDが-1ならば新規取得
                if ( _touchParams[ i ]._fingerID == -1 )
                {
                    for ( int j = 0 ; j < Input.touchCount ; ++j )
                    {
                        Touch touch = Input.touches[ j ];

                        // const skip
                        if ( fingerIDCheck == touch.fingerId )
                        {
                            continue;
                        }

                        //Down
                        if ( touch.phase == TouchPhase.Began )
                        {
                            // Writes at index _touchCount, not i, so the filled slots stay packed
                            // from 0. For example, slot 0 keeps finger 3 (count 1), then a new
                            // finger 5 goes into slot 1 (count 2).
                            _touchParams[ _touchCount ]._type = eTouch.Down;
                            _touchParams[ _touchCount ]._pos = touch.position;
                            _touchParams[ _touchCount ]._fingerID = touch.fingerId;

                            fingerIDCheck = touch.fingerId;

                            if ( _touchCount == 0 )
                            {
                                // Only the first slot sets the drag origin that
                                // GetFirstTouchLength measures from.
                                _touchFirstPos = _touchParams[ _touchCount ]._pos;
                            }

                            _touchCount++;

                            break;
                        }
                    }
                }
                else
                {
                    // FingerIDと一致したら検出
                    for ( int j = 0 ; j < Input.touchCount ; ++j )
                    {
                        Touch touch = Input.touches[ j ];

                        // const skip
                        if ( fingerIDCheck == touch.fingerId )
                        {
                            continue;
                        }

                        // 検出
                        if ( _touchParams[ _touchCount ]._fingerID == touch.fingerId )
                        {
                            // Converts the Unity phase through TOUCH_TABLE; a cancelled touch
                            // becomes None.
                            _touchParams[ _touchCount ]._type = TOUCH_TABLE[ (int)touch.phase ]; 
                            _touchParams[ _touchCount ]._pos = touch.position;

                            fingerIDCheck = touch.fingerId;

                            _touchCount++;

                            break;
                        }
                    }
                }
            }

            //「Input.touchCount」で取得出来るタッチ数と「_touchCount」が異なる場合があるらしく
            //「_touchCount」が２以上の時はピンチフラグをTrueにするようにする
            if ( _touchCount == 2 )
            {
                _flag.Set( (int)eFlag.Pinch, true );
				_flag.Set( (int)eFlag.NotLongPress, true );
            }
            else
            {
                // Slots with no touch get NONE_POS so their distances read as far away.
                for ( int i = _touchCount; i < TOUCH_MAX; i++ )
                {
                    // 検出しなかったものはNONE座標
                    _touchParams[ i ]._pos = NONE_POS;
                }
            }

            for ( int i = 0; i < TOUCH_MAX; i++ )
            {
                // UPの場合は初期化
                if ( _touchParams[ i ]._type == eTouch.Up )
                {
                    // A lifted finger frees its slot for the next frame, after reporting Up this
                    // frame.
                    _touchParams[ i ]._fingerID = -1;
                }
            }

            // 1本目がいなくなった場合は2本目を1本目にする
            if ( ( _touchParams[ 0 ]._fingerID == -1 )
                &&
                 ( _touchParams[ 1 ]._fingerID != -1 ) )
            {
                // Copies the second finger into slot 0 so that a surviving finger always sits in
                // slot 0.
                _touchParams[ 0 ] = _touchParams[ 1 ];
                _touchParams[ 1 ]._fingerID = -1;
            }
        }

        /// <summary>
        /// ドラッグ
        /// </summary>
        private void Drag()
        {
            // 物理
            switch ( _touchParams[ 0 ]._type )
            {
                case eTouch.None:
                {
                    // With no touch, all gesture flags and the held time reset.
                    _draggingSec = 0f;
                    _flag.Set( (int)eFlag.Drag, false );
                    _flag.Set( (int)eFlag.PrevDrag, false );
                    _flag.Set( (int)eFlag.PrevDragNoTime, false );
                    _flag.Set( (int)eFlag.LongPress, false );
					_flag.Set( (int)eFlag.NotLongPress, false );
                }
                break;

                case eTouch.Press:
                case eTouch.Down:
                case eTouch.Stay:
                {
                    // Adds the frame time so the long-press check can compare it against
                    // LONG_PRESS_SEC.
                    _draggingSec += Time.deltaTime;

                    _flag.Set( (int)eFlag.Drag, true );

                    // GetFirstTouchLength returns 0 below 30 px, so this check passes only after
                    // at least 30 px of movement. For example, a 20 px move returns 0 and does not
                    // block a long press.
                    if ( GetFirstTouchLength() >= MIN_DRAG_LENGTH )
                    {
                        _flag.Set( (int)eFlag.NotLongPress, true );
                    }

                    // A long press needs more than 0.5 s held, no pinch, and effectively less than
                    // 30 px of movement.
                    if ( ( _flag.Get( (int)eFlag.NotLongPress ) == false ) &&
                         ( GetFirstTouchLength() < MIN_DRAG_LENGTH ) &&
                         ( _draggingSec > LONG_PRESS_SEC ) )
                    {
                        _flag.Set( (int)eFlag.LongPress, true );
                    }
                }
                break;

                case eTouch.Up:
                {
                    // The release frame still adds time, so a press that crosses 0.5 s here can
                    // still become a long press.
                    _draggingSec += Time.deltaTime;

                    _flag.Set( (int)eFlag.Drag, false );

                    if ( GetFirstTouchLength() >= MIN_DRAG_LENGTH )
                    {
                        _flag.Set( (int)eFlag.NotLongPress, true );
                    }

                    if ( ( _flag.Get( (int)eFlag.NotLongPress ) == false ) &&
                         ( GetFirstTouchLength() < MIN_DRAG_LENGTH ) &&
                         ( _draggingSec > LONG_PRESS_SEC ) )
                    {
                        _flag.Set( (int)eFlag.LongPress, true );
                    }

                    // ドラッグ
                    if ( GetFirstTouchLength() > MIN_DRAG_LENGTH )
                    {
                        _flag.Set( (int)eFlag.PrevDragNoTime, true );

                        // ドラッグ
                        if ( _draggingSec > ( PREV_DRAG_SEC * Time.deltaTime ) ) 
                        {
                            _flag.Set( (int)eFlag.PrevDrag, true );
                        }
                    }
                }
                break;
            }
        }
        
        /// <summary>
        /// レイヤーマスク判定
        /// </summary>
        private void CheckLayerMask()
        {
            // With no mask set, the raycast is skipped and the flag is left as it is.
            if ( _layerMask == (int)eLayer.None )
            {
                return;
            }

            for ( int i = 0; i < Input.touchCount; i++ )
            {
                Touch touch = Input.touches[ i ];

                // 座標取得
                if ( touch.phase == TouchPhase.Began )
                {
                    // Only touches that began this frame are cast against the mask.
                    Ray ray = _camera.ScreenPointToRay( touch.position );
                    
                    if ( Physics.Raycast( ray, Mathf.Infinity, _layerMask ) )
                    {
                        _flag.Set( (int)eFlag.LayerMask, true );
                        break;
                    }
                }
            }

            // レイヤーマスク
            if ( _flag.Get( (int)eFlag.LayerMask ) == true )
            {
                // The flag stays set until no touch remains, and InitParam clears slot data every
                // frame until then. Because InitParam frees the finger ids, the blocked finger is
                // not picked up again.
                if ( _touchCount == 0 )
                {
                    _flag.Set( (int)eFlag.LayerMask, false );
                }
                InitParam();
            }
        }
		
		//-----------------------------------
		// publicメソッド
		//-----------------------------------
        /// <summary>
        /// 有効無効切り替え
        /// </summary>
        public void SetActive( bool active )
        {
            // Clears all state before the object is toggled, so no gesture carries over.
            Init();
            this.gameObject.SetActive( active );
        }
        
        /// <summary>
        /// タッチ有効無効
        /// </summary>
        public void InitLayerMask()
        {
            // Turns off blocking and releases any touch that is currently blocked.
            _layerMask = (int)eLayer.None;
            _flag.Set ( (int)eFlag.LayerMask, false );
        }

        /// <summary>
        /// 有効無効切り替え
        /// </summary>
        /// <param name="layerMask"></param>
        public void SetLayerMask( int layerMask )
        {
            _layerMask = layerMask;
            // Setting a non-zero mask keeps a current block; zero releases it.
            if ( layerMask == (int)eLayer.None )
            {
                _flag.Set ( (int)eFlag.LayerMask, false );
            }
        }

        public void SetMultiTouchOn()
        {
            Init();
            // Init first, so slot data from the old touch mode is not reused.
            Input.multiTouchEnabled = true;
        }

        public void SetMultiTouchOff()
        {
            Init();
            Input.multiTouchEnabled = false;
        }

        /// <summary>
        /// 2点座標ベクトル取得
        /// </summary>
        /// <returns></returns>
        private Vector3 GetVec()
        {
            // Offset of slot 0 from where the first touch began.
            return _touchParams[ 0 ]._pos - _touchFirstPos;
        }

        /// <summary>
        /// タッチ距離（ピクセル値）
        /// </summary>
        /// <returns></returns>
        public float GetTouchLength()
        {
            // If slot 1 is empty it holds NONE_POS, so the result is a large distance rather than
            // 0.
            return Vector3.Distance( _touchParams[ 0 ]._pos, _touchParams[ 1 ]._pos );
        }

        /// <summary>
        /// 1フレーム前とのタッチ間距離の変化量（ピンチ用）
        /// </summary>
        /// <returns>１フレーム前と今との移動量（ピンチ中でない場合は0）</returns>
        public float GetTouchLengthEx()
        {
            // Needs two touches in both this frame and the last; otherwise 0.
            if ( _touchCount < TOUCH_MAX || _oldTouchCount < TOUCH_MAX )
            {
                return 0.0f;
            }

            // Positive when the fingers spread apart, negative when they close.
            return Vector3.Distance( _touchParams[ 0 ]._pos, _touchParams[ 1 ]._pos ) -
                   Vector3.Distance( _touchParams[ 0 ]._oldPos, _touchParams[ 1 ]._oldPos );
        }

        /// <summary>
        /// ドラッグ座標ベクトル
        /// </summary>
        /// <returns></returns>
        public Vector3 GetTouchVec()
        {
            // 2点以上ドラッグしていた場合は0
            if ( _touchCount != 1 || _oldTouchCount != 1 )
            {
                // Only a single touch held across two frames gives a vector.
                return Vector3.zero;
            }

            float length = Vector3.Distance( _touchParams[ 0 ]._pos, _touchParams[ 1 ]._oldPos );
            if ( length < BAN_MOVE_VEC )
            {
                return Vector3.zero;
            }

            // Movement of slot 0 since the previous frame.
            return _touchParams[ 0 ]._pos - _touchParams[ 0 ]._oldPos;
        }

        /// <summary>
        /// ドラッグ座標ベクトル
        /// </summary>
        /// <returns></returns>
        public Vector3 GetFirstTouchVec()
        {
            // 面変換しない
            if ( _touchCount == 0 )
            {
                return Vector3.zero;
            }

            // Movement of under 30 px from the start gives a zero vector.
            float length = Vector3.Distance( _touchParams[ 0 ]._pos, _touchFirstPos );
            if ( length < BAN_MOVE_VEC )
            {
                return Vector3.zero;
            }

            return _touchParams[ 0 ]._pos - _touchFirstPos;
        }

        /// <summary>
        /// ドラッグ距離
        /// </summary>
        /// <returns></returns>
        public float GetFirstTouchLength()
        {
            // 面変換しない
            if ( _touchCount == 0 )
            {
                return 0.0f;
            }

            // Below 30 px this returns 0, so callers see either 0 or at least 30.
            float length = Vector3.Distance( _touchParams[ 0 ]._pos, _touchFirstPos );

            if ( length < BAN_MOVE_VEC )
            {
                return 0.0f;
            }

            return length;
        }

        /// <summary>
        /// タッチ座標
        /// </summary>
        /// <returns></returns>
        public Vector3 GetTouchPos( int index = 0 )
        {
            // Only 0 and 1 are valid; any other index throws IndexOutOfRangeException.
            return _touchParams[ index ]._pos;
        }
        
        //-----------------------------------
		// bool型取得メソッド
		//-----------------------------------
        /// <summary>
        /// 無判定
        /// </summary>
        /// <returns></returns>
        public bool IsNone()
        {
            // This and the following state checks read slot 0 only.
            if ( _touchParams[ 0 ]._type == eTouch.None )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// プレス
        /// </summary>
        /// <returns></returns>
        public bool IsPress() 
        { 
            if ( _touchParams[ 0 ]._type == eTouch.Press )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ダウン
        /// </summary>
        /// <returns></returns>
        public bool IsDown() 
        { 
            if ( _touchParams[ 0 ]._type == eTouch.Down )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// アップ
        /// </summary>
        /// <returns></returns>
        public bool IsUp() 
        { 
            if ( _touchParams[ 0 ]._type == eTouch.Up )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// タッチ中
        /// </summary>
        /// <returns></returns>
        public bool IsStay()
        {
            if ( _touchParams[ 0 ]._type == eTouch.Stay )
            {
                return true;
            }
            return false;
        }
        
        //-----------------------------------
		// フラグ取得メソッド
		//-----------------------------------
        /// <summary>
        /// ピンチ
        /// </summary>
        /// <returns></returns>
        public bool IsPinch()
        {
            // The flag getters return the values set during this frame's Update.
            return _flag.Get( (int)eFlag.Pinch );
        }

        /// <summary>
        /// ドラッグ
        /// </summary>
        /// <returns></returns>
        public bool IsDrag()
        {
            return _flag.Get( (int)eFlag.Drag );
        }

        /// <summary>
        /// プレドラッグ
        /// </summary>
        /// <returns></returns>
        public bool IsPrevDrag()
        {
            return _flag.Get( (int)eFlag.PrevDrag );
        }

        /// <summary>
        /// プレドラッグ（タイマーなし）
        /// </summary>
        /// <returns></returns>
        public bool IsPrevDragNoTime()
        {
            return _flag.Get( (int)eFlag.PrevDragNoTime );
        }

        /// <summary>
        /// 長押し
        /// </summary>
        /// <returns></returns>
        public bool IsLongPress()
        {
            return _flag.Get( (int)eFlag.LongPress );
        }

		//-----------------------------------
		// privateメンバ変数
		//-----------------------------------
		private bool			_init		= false;
		private Camera			_camera;		// レイキャスト用カメラ
		
		/// <summary>
		/// Number of slots filled this frame, from 0 to TOUCH_MAX.
		/// </summary>
		private int _touchCount;            // タッチ数
        private int _oldTouchCount;         // 一フレーム前のタッチ数
        private int _layerMask;             // 無効にするレイヤーマスク
        /// <summary>
        /// Grows by Time.deltaTime while slot 0 is down or released.
        /// </summary>
        private float _draggingSec;         // 押している時間
        /// <summary>
        /// Read only by Mouse, where it gates the wheel-pinch emulation.
        /// </summary>
        private bool _enableMouseScrollWheel = true;        // マウスホイール有効
	}
}
