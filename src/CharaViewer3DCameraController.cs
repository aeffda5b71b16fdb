/*
 * Turns touch input from the TouchManager singleton into calls on a CharaViewer3DCamera through a
 * small state machine run in Update. From the idle routine, a touch inside _inputLimit starts one
 * of two routines. The pinch routine feeds the pinch length to CameraDistance. The rotation
 * routine sorts each drag step by direction: steps close to the reference axis rotate the camera,
 * and the others go to UpdateMove to shift it. Portrait orientation swaps the screen axes before
 * they are used, and _controllLockFlags masks out single axes or the pinch.
 */
using UnityEngine;
using Stage;

public class CharaViewer3DCameraController : MonoBehaviour 
{
	/// <summary>
	/// Minimum |cos| between a drag step and the reference axis for the step to count as rotation;
	/// 0.8 admits steps within about 36.9° of the axis.
	/// </summary>
	private const float ROTATE_CAN_DOT = 0.8f;

	/// <summary>
	/// Bit flags; isLockControll treats a composite as locked when any of its bits is set.
	/// </summary>
	public enum ControllType
	{
		None				= 0 << 0,						// ロックしない
		RotateUp			= 1 << 0,						// 上に回転ロック
		RotateDown			= 1 << 1,						// 下
		RotateRight			= 1 << 2,						// 右
		RotateLeft			= 1 << 3,						// 左
		MoveVertical		= 1 << 4,						// 垂直移動ロック
		MoveHorizon			= 1 << 5,						// 水平移動ロック
		Pinch				= 1 << 6,						// ピンチ操作ロック

		//複合
		RotateVertical		= RotateUp | RotateDown,		// 垂直回転ロック
		RotateHorizon		= RotateRight | RotateLeft,		// 水平回転ロック
		RotateAll			= RotateUp | RotateDown | RotateRight | RotateLeft,
		MoveAll				= MoveVertical | MoveHorizon,
		All					= MoveAll | RotateAll | Pinch,
	};

	// 操作処理
	private enum eRoutine
	{
		None,							// 未操作
		Rotation,						// カメラの回転(一次元移動)
		Pinch,							// ピンチ
		Move,							// カメラの移動(二次元移動)
	}

	[SerializeField]
	private int _controllLockFlags = 0;

	[SerializeField]
	private float _rotateSensitivity = 1.0f;		// 回転感度
	[SerializeField]
	private float _moveSensitivity = 1.0f;		// 移動感度
	[SerializeField]
	private float _pinchSensitivity = 1.0f;	// ピンチ感度
	[SerializeField]
	private CharaViewer3DCamera _viewCamera;

	//入力OKな範囲
	private Rect _inputLimit = new Rect();

	private eRoutine _routine = eRoutine.None;		//処理ルーチン
	/// <summary>
	/// Screen position from the previous step; drag deltas are measured against it, and it is
	/// updated after each applied step.
	/// </summary>
	private Vector3 _inputPosition;					//タッチ座標

	/// <summary>
	/// When true, every drag in the rotation routine rotates, whatever its direction.
	/// </summary>
	private bool _isSimpleMode = false;

	public int controllLockFlags
	{
		set { _controllLockFlags = value; }
		get { return _controllLockFlags; }
	}

	public CharaViewer3DCamera viewCamera	
	{
		get { return _viewCamera; }
		set { _viewCamera = value; }
	}

	public Rect inputLimit
	{
		set { _inputLimit = value; }
	}

	public float rotateSensitivity
	{
		get { return _rotateSensitivity; }
		set 
		{
			_rotateSensitivity = value;
		}
	}
	
	public float moveSensitivity
	{
		get { return _moveSensitivity; }
		set 
		{
			_moveSensitivity = value;
		}
	}

	public float pinchSensitivity
	{
		get { return _pinchSensitivity; }
		set 
		{
			_pinchSensitivity = value;
		}
	}

	public bool isSimpleMode
	{
		set { _isSimpleMode = value; }
	}


	/// <summary>
	/// ルーチン設定
	/// </summary>
	private void SetRoutine( eRoutine routine )
	{
		_routine = routine;
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		switch( _routine )
		{
			case eRoutine.None:
				UpdateNone();
			break;
			case eRoutine.Pinch:
				UpdatePinch();
			break;
			case eRoutine.Rotation:
				UpdateRotation();
			break;
			case eRoutine.Move:
				UpdateMove();
			break;
			default:
			break;
		}
	}


	/// <summary>
	/// None
	/// </summary>
	private void UpdateNone()
	{
		TouchManager touch_mng = SingletonMonoBehaviour<TouchManager>.instance;

		//タッチされていなければ抜ける
		if( touch_mng.IsNone() )
        {
            return;
        }

		//入力できる範囲を超えていれば無視
		var input_pos = touch_mng.GetTouchPos (0);
		// Only the first touch's position is tested.
		if (!_inputLimit.Contains (input_pos)) 
		{
			return;
		}

		//ピンチ操作
		if( touch_mng.IsPinch() )
		{
			// Pinch takes priority when both pinch and press are reported.
			SetRoutine(eRoutine.Pinch);
		}
		//ドラッグ操作
		else if( touch_mng.IsPress() )
		{
			// Seeded here so the first rotation step measures from the touch-down point.
			_inputPosition = input_pos;
			
			SetRoutine( eRoutine.Rotation );
		}
	}


	/// <summary>
	/// ピンチ
	/// </summary>
	private void UpdatePinch()
	{
		TouchManager touch_mng = SingletonMonoBehaviour<TouchManager>.instance;

		//非ピンチなら終了する
		if( !touch_mng.IsPinch() )
		{
			SetRoutine(eRoutine.None);
			return;
		}

		//ロック判定
		if (isLockControll(ControllType.Pinch)) 
		{
			// A locked pinch stays in the Pinch routine, doing nothing, until the pinch ends.
			return;
		}
		
		//入力値
		float input = touch_mng.GetTouchLengthEx() * _pinchSensitivity;

		//距離適用
		_viewCamera.CameraDistance(input);
	}


	/// <summary>
	/// カメラ回転
	/// </summary>
	private void UpdateRotation()
	{
		//回転ロック判定
		if (isLockControll(ControllType.RotateVertical) && 
		    isLockControll(ControllType.RotateHorizon))
		{
			// Leaves only when both rotation axes are locked; a single locked axis is zeroed below
			// instead.
			SetRoutine(eRoutine.None);
			return;
		}

		TouchManager touch_mng = SingletonMonoBehaviour<TouchManager>.instance;

		//カメラが設定されていない場合 or タッチが無い場合、回転を止める
		if ((_viewCamera == null) || 
			(touch_mng.IsNone()) )
		{
			SetRoutine(eRoutine.None);
			return;
		}
		

		//ピンチ操作
		if (touch_mng.IsPinch())
		{
			SetRoutine(eRoutine.Pinch);
		}
		//ドラッグ操作
		else if (touch_mng.IsPress())
		{
			//現在のタッチ座標
			Vector3 input_position = touch_mng.GetTouchPos(0);

			//入力値
			float distanceY = input_position.y - _inputPosition.y;
			float distanceX = input_position.x - _inputPosition.x;
			// For example, a step from (100,100) to (130,105) gives dx 30, dy 5 and a dot with
			// right of about 0.99, so it rotates by (5, 30, 0) times the sensitivity.
			Vector3 normalized = (input_position - _inputPosition).normalized;
			Vector3 baseNormal = Vector3.right;
			//縦持ちの場合は逆方向に沿わせる
			if (_viewCamera.currentOrientation == CharaViewer3DCamera.Orientation.Portrait)
			{
				//横移動を前後移動にする。
				float tmp = distanceY;
				// In Portrait, screen y becomes yaw input and negated screen x becomes pitch
				// input, with up as the reference axis.
				distanceY = -distanceX;
				distanceX = tmp;
				//入力方向移動ベクトルを垂直方向移動ベクトルに置き換える
				baseNormal = Vector3.up;
			}

			//移動制御ベクトルと現在の入力ベクトルの内積を計算
			float dot = Vector3.Dot(normalized, baseNormal);
			//どちらかというと横方向の入力なら回転、それ以外は移動とする
			if (_isSimpleMode || Mathf.Abs(dot) >= ROTATE_CAN_DOT)
			{
				//回転適用
				//X軸とY軸方向への回転を反映させる
				Vector3 move_rotation = new Vector3(distanceY, distanceX, 0f);

				//軸単位でロック
				if (isLockControll(ControllType.RotateVertical))
				{
					move_rotation.x = 0f;
				}
				if (isLockControll(ControllType.RotateHorizon))
				{
					move_rotation.y = 0f;
				}

				//実質
				_viewCamera.CameraRotation(move_rotation * _rotateSensitivity);
			}
			else
			{
				// Passes the step to UpdateMove, which reads the same stored start point while the
				// routine stays Rotation.
				UpdateMove();
			}
			_inputPosition = input_position;
		} 
	}


	/// <summary>
	/// カメラ移動
	/// </summary>
	private void UpdateMove()
	{
		//移動ロック判定
		if (isLockControll(ControllType.MoveHorizon) && isLockControll(ControllType.MoveVertical))
		{
			// With both move axes locked, return to idle.
			SetRoutine(eRoutine.None);
			return;
		}

		TouchManager touch_mng = SingletonMonoBehaviour<TouchManager>.instance;

		//ドラッグ操作
		bool up_move = touch_mng.IsDrag();
		Vector3 inputPosition = touch_mng.GetTouchPos(0);
		
		//タッチ中でもあり、上下いずれかの移動入力があったら
		if ( up_move )
		{
			//入力値
			float move_x = inputPosition.x - _inputPosition.x;
			float move_y = inputPosition.y - _inputPosition.y;

			//縦持ちならいつもの前後と上下を繋げ、左右の動きとする
			if (_viewCamera.currentOrientation == CharaViewer3DCamera.Orientation.Portrait)
			{
				float tmp = move_x;
				move_x = move_y;
				// In Portrait, screen y drives x movement and negated screen x drives y.
				move_y = -tmp;
			}

			// Screen y is negated, so the y that reaches CameraMovePosition has the opposite sign
			// to the screen delta.
			Vector3 move_position = new Vector3(move_x, -move_y, 0);

			//ロック判定をして
			//カメラ位置に変化値を送る
			if (isLockControll(ControllType.MoveVertical))
			{
				move_position.y = 0f;
			}
			if (isLockControll(ControllType.MoveHorizon))
			{
				move_position.x = 0f;
			}
			_viewCamera.CameraMovePosition(move_position * _moveSensitivity);
			
			//クリック位置設定
			_inputPosition = inputPosition;
		}
	}

	
	/// <summary>
	/// 操作をロックされているかどうか
	/// </summary>
	public bool isLockControll( ControllType controll_type )
	{
		// Any overlap counts: with RotateUp set, asking about RotateVertical (Up|Down) returns
		// true.
		if ((_controllLockFlags & (int)controll_type) == 0)
		{
			return false;
		}

		return true;
	}
}
