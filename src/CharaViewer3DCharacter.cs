/*
 * A character built on Character3DBase that steers an eye target and adds a head and neck pitch
 * each frame. Update runs the base update and then UpdateEye, which moves _eyeTargetTrans based on
 * where the camera sits relative to the head. With AvertOnesEye behavior data, it snaps the target
 * to a left or right side point. Otherwise it tracks the camera at head height or, past the
 * give-up angle, looks straight ahead. AlterLateUpdate adds the LookDownOn pitch before the base
 * late update, SetupFace configures the lip sync controller, and GetLookAtPosition finds a named
 * child of the body mesh.
 */
using UnityEngine;

public class CharaViewer3DCharacter : Character3DBase
{

	/// <summary>
	/// Bits 0, 1 and 2 (value 7), passed to SetMouthFlag in SetupFace.
	/// </summary>
	private const int USE_MOUTH_FLAG = (1 << 0) | (1 << 1) | (1 << 2);

	/// <summary>
	/// カメラ位置
	/// </summary>
	private Transform _targetCameraTransform = null;

	/// <summary>
	/// 目線の振り位置設定
	/// </summary>
	private Stage.Master3DCharaData.Behavior _behavior = null;

	/// <summary>
	/// Added to _eyeTrackDefaultPos for the side targets; the vertical offsets are multiplied by 10
	/// when used, giving ±30.
	/// </summary>
	private static readonly Vector3 kEyeTargetStageLeftOffset = new Vector3( 100.0f, 0.0f, 0.0f );
	private static readonly Vector3 kEyeTargetStageRightOffset = new Vector3( -100.0f, 0.0f, 0.0f );
	private static readonly Vector3 kEyeTargetStageUpOffset = new Vector3( 0.0f, 3.0f, 0.0f );
	private static readonly Vector3 kEyeTargetStageDownOffset = new Vector3( 0.0f, -3.0f, 0.0f );

	private CharacterObject.EyeTargetVerticalPos _eyeTrackTargetVPos = CharacterObject.EyeTargetVerticalPos.Center;// 目線の縦位置

	/// <summary>
	/// Horizontal angle in degrees between the face's forward direction and the camera direction at
	/// or beyond which CheckGiveupTrace makes the eyes look straight ahead.
	/// </summary>
	[SerializeField]
	private float _eyeTraceGiveupAngle = 35.0f;					//視線追跡諦める度合

	private Transform _eyeTargetTrans = null;					//視線ターゲット
	/// <summary>
	/// Side chosen last frame; AvertOnesEyes starts from it, which makes the side choice sticky.
	/// </summary>
	private Cutt.FacialEyeTrackTarget _curAvertOnesEyeTarget = Cutt.FacialEyeTrackTarget.None;	//目線の振り位置
	private Cutt.FacialEyeTrackTarget _eyeTrackTargetType = Cutt.FacialEyeTrackTarget.None;		// 目線の振り位置
	
	private Vector3 _eyeTrackDefaultPos = Vector3.zero;										// 目線やデフォルト位置

	public Transform targetCameraTransform
	{
		get { return _targetCameraTransform; }
		set { _targetCameraTransform = value; }
	}

	public Stage.Master3DCharaData.Behavior Behavior
	{
		get { return _behavior; }
		set { _behavior = value; }
	}

	public Transform eyeTargetTrans
	{
		get { return _eyeTargetTrans; }
		set { _eyeTargetTrans = value; }
	}


	protected override void Awake()
	{
		base.Awake();
		//名前
		base.name = "ViewCharacter";
		_isMeshActiveAuto = false;
	}

	protected override void Update()
	{
		base.Update();

		// The eye target is set after the base update each frame.
		UpdateEye();
	}

	/// <summary>
	/// LateUpdate
	/// </summary>
	public override void AlterLateUpdate ()
	{
		// The pitch is added before the base late update runs.
		LookDownOn();

		base.AlterLateUpdate();
	}

    /// <summary>
    /// 目線の更新
    /// </summary>
    private void UpdateEye()
	{
		//カメラ位置が設定されてなければ処理しない
		if (_targetCameraTransform == null || _eyeTargetTrans == null  || _faceNodeHead == null) 
		{
			return;
		}

		//視線を生成
		Vector3 direction = (_targetCameraTransform.position - _faceNodeHead.position).normalized;
		// Behavior data for averting the eyes takes priority over the give-up and tracking paths.
		if( Behavior != null && Behavior.AvertOnesEye != null )
		{
			_eyeTrackTargetType = AvertOnesEyes( _targetCameraTransform, direction );	// 振り向くかどうかの判定
			// Stored so that next frame's AvertOnesEyes compares against this choice.
			_curAvertOnesEyeTarget = _eyeTrackTargetType;
			switch( _eyeTrackTargetType )
			{
				case Cutt.FacialEyeTrackTarget.StageLeftSide:	// 左向き
					// The side target sits 100 units along x from the default point; any other
					// result leaves the target where it was.
					_eyeTargetTrans.position = _eyeTrackDefaultPos + kEyeTargetStageLeftOffset;
					switch( _eyeTrackTargetVPos )
					{
						case CharacterObject.EyeTargetVerticalPos.Up:	// 上かどうかの判定
							_eyeTargetTrans.position += ( kEyeTargetStageUpOffset * 10.0f );
						break;
						case CharacterObject.EyeTargetVerticalPos.Down:	// 下かどうかの判定
							_eyeTargetTrans.position += ( kEyeTargetStageDownOffset * 10.0f );
						break;
					}
				break;
				case Cutt.FacialEyeTrackTarget.StageRightSide:// 右向き
					_eyeTargetTrans.position = _eyeTrackDefaultPos + kEyeTargetStageRightOffset;
					switch( _eyeTrackTargetVPos )
					{
					case CharacterObject.EyeTargetVerticalPos.Up:	// 上かどうかの判定
						_eyeTargetTrans.position += ( kEyeTargetStageUpOffset * 10.0f );
						break;
					case CharacterObject.EyeTargetVerticalPos.Down:	// 下かどうかの判定
						_eyeTargetTrans.position += ( kEyeTargetStageDownOffset * 10.0f );
						break;
				}
				break;
			}
		}
		else if(CheckGiveupTrace(_targetCameraTransform, direction))
		{
			//あきらめるとき
			_eyeTargetTrans.position = base.transform.position + base.transform.forward * 100f;
		}
		else
		{
			//反転してはいけないときはカメラを追い続ける
			Vector3 tmp = _targetCameraTransform.position;
			// The camera position is flattened to head height, so the eyes follow it horizontally
			// only.
			tmp.y = _faceNodeHead.position.y;
			_eyeTargetTrans.position = tmp;
		}

	}

	/// <summary>
	/// 目線を振り向かせるか判定
	/// </summary>
	/// <param name="tmMainCam">カメラ位置</param>
	/// <param name="vecCamDir">方向</param>
	/// <returns>Cutt.FacialEyeTrackTarget</returns>
	private Cutt.FacialEyeTrackTarget AvertOnesEyes(Transform tmMainCam, Vector3 vecCamDir)
	{
		//目線の弾く方向
		Cutt.FacialEyeTrackTarget eTracketTarget = _curAvertOnesEyeTarget;

		//顔ノードの位置からカメラへのベクトル
		float distTmp = _faceNodeHead.position.x - tmMainCam.position.x;

		//ある程度近くならばタゲラー切り替え
		float distEps = Behavior.AvertOnesEye.DistEpsilon;

		// The face's forward direction and the camera direction are both projected onto the
		// horizontal plane before the angle is taken.
		Vector3 vecFace = _faceNodeHead.TransformDirection(Vector3.forward).normalized;
		vecFace.y = 0.0f;
		vecFace.Normalize();

		vecCamDir.y = 0.0f;
		vecCamDir.Normalize();

		//顔とカメラの向きのなす角
		float theta = Mathf.Acos(Vector3.Dot(vecCamDir, vecFace)) * Mathf.Rad2Deg;

		//弾く限界角度をある程度見てから
		float degEpsilon = Behavior.AvertOnesEye.DegEpsilon;

		// Beyond degEpsilon, the side comes from the sign of the cross product's y: negative gives
		// StageLeftSide, otherwise StageRightSide. Within degEpsilon, an existing side choice is
		// kept.
		if (theta >= degEpsilon)
		{
			//顔の向きを更新して外積計算
			vecFace = _faceNodeHead.TransformDirection(Vector3.forward).normalized;
			//外積計算して左右どっちに傾いているか計算
			Vector3 vecCross = Vector3.Cross(vecFace, vecCamDir);
			//左右どちらから見てゾーンにするかの計算
			//yの値でどっち回りに回っているかを見ている
			if (vecCross.y < 0)
			{
				//左
				if (distTmp < distEps)
				{
					if (_curAvertOnesEyeTarget != Cutt.FacialEyeTrackTarget.StageLeftSide)
					{
						eTracketTarget = Cutt.FacialEyeTrackTarget.StageLeftSide;
					}
				}
				else
				{
					eTracketTarget = Cutt.FacialEyeTrackTarget.StageLeftSide;
				}
			}
			else
			{
				//右
				if (distTmp > -distEps)
				{
					if (_curAvertOnesEyeTarget != Cutt.FacialEyeTrackTarget.StageRightSide)
					{
						eTracketTarget = Cutt.FacialEyeTrackTarget.StageRightSide;
					}
				}
				else
				{
					eTracketTarget = Cutt.FacialEyeTrackTarget.StageRightSide;
				}
			}
		}
		else
		{
			// 振り向いていない状態表現。
			if (_curAvertOnesEyeTarget != Cutt.FacialEyeTrackTarget.StageLeftSide && 
				_curAvertOnesEyeTarget != Cutt.FacialEyeTrackTarget.StageRightSide) 
			{
				// With no side chosen yet, a camera within distEps of the head along x picks
				// StageRightSide, and a farther one picks StageLeftSide. For example, with distEps
				// 0.5, head x 0 and camera x 0.3 give distTmp -0.3, so the result is right.
				if (distTmp < distEps && distTmp > -distEps)
				{
					eTracketTarget = Cutt.FacialEyeTrackTarget.StageRightSide;
				}
				else 
				{
					eTracketTarget = Cutt.FacialEyeTrackTarget.StageLeftSide;
				}
			}
		}

		return eTracketTarget;
	}


	/// <summary>
	/// 見下ろす方向の更新
	/// </summary>
	private void LookDownOn()
	{
		if (_bodyNodeHead == null || _bodyNodeNeck == null)
		{
			return;
		}

		//弾く方向の変更
		if (Behavior != null && Behavior.LookDownOn != null)
		{
			// The pitch is scaled by clamp(1 - unit × theta, 0, 1), with backwardUnit used when
			// the head rotation's quaternion x is negative. For example, theta 20° and a unit of
			// 0.02 give 0.6, so a head angle of 10 becomes 6°; at 50° or more the factor is 0.
			float headAngle = Behavior.LookDownOn.HeadAngle;
			float neckAngle = Behavior.LookDownOn.NeckAngle;
			float forwardUnit = Behavior.LookDownOn.ForwardUnit;
			float backwardUnit = Behavior.LookDownOn.BackwardUnit;


			//前向きをx軸のみ伸ばしたベクトルを作る。
			Vector3 vup = bodyNodeHead.TransformDirection(Vector3.up);
			// Zeroing x projects the head's up vector onto the YZ plane, so theta measures only
			// the rotation about the x axis.
			vup.x = 0;
			vup = vup.normalized;
	
			//絶対に上方向のベクトルとの内積を取って角度を求める。
			//0耐えに近いほど減で90度なら0。
			float innerVal = Vector3.Dot(vup, Vector3.up);

			//cosのthetaを計算
			float theta = Mathf.Acos(innerVal) * Mathf.Rad2Deg;
        
			//前後で値を変える。
			//上向きの程度を算出
			float goValue = bodyNodeHead.rotation.x < 0 ? backwardUnit : forwardUnit;
			
			//計算式を適用
			float cos = Mathf.Clamp(1f - goValue * theta, 0, 1f);
		
			//COSから角度を弾き方向を算出
			headAngle *= cos;
			neckAngle *= cos;

			//体の移動
			Vector3 rotTmp = Vector3.zero;

			// The angles are added to each node's current world euler x, on top of the pose
			// already there this frame.
			rotTmp = _bodyNodeHead.eulerAngles;
			rotTmp.x += headAngle;
			_bodyNodeHead.eulerAngles = rotTmp;

			//首の移動
			rotTmp = _bodyNodeNeck.eulerAngles;
			rotTmp.x += neckAngle;
			_bodyNodeNeck.eulerAngles = rotTmp;
		}
	}
	
	/// <summary>
	/// 首回転を諦めて正面を見続けるかどうか
	/// </summary>
	/// <param name="tmMainCam">カメラ位置</param>
	/// <param name="vecCamDir">方向</param>
	/// <returns>角度の状態によって返すのをチェンジ</returns>
	private bool CheckGiveupTrace (Transform tmMainCam, Vector3 vecCamDir)
	{
		Vector3 vecFace = _faceNodeHead.TransformDirection(Vector3.forward).normalized;
		vecFace.y = 0.0f;
		vecFace.Normalize();
		
		vecCamDir.y = 0.0f;
		vecCamDir.Normalize();
		
		//顔とカメラの向きのなす角
		float theta = Mathf.Acos(Vector3.Dot(vecCamDir, vecFace)) * Mathf.Rad2Deg;
		// For example, with the default of 35, a camera 40° off the face direction gives true.
		if (theta >= _eyeTraceGiveupAngle)
		{
			//あきらめる様に
			return true;
		}
		//あきらめないように
		return false;
	}

	
	/// <summary>
	/// モーション再生前の事前準備
	/// </summary>
	public void SetupFace()
	{
		if( _lipSyncController == null )
		{
			return;
		}

		// 目線速度タイプをリセットは一旦 0 にしておく
		_lipSyncController.SetEyeSpeedFlag( (int)LipSyncController.EyeSpeedFlag.NONE );

		//目線とリップシンクの設定
		_lipSyncController.SetMouthFlag( USE_MOUTH_FLAG );

		//目パチを無効にする
		_lipSyncController.autoBlinkCap = 0f;

		//モーションに付随しているインデックス番号を無視する
		_lipSyncController.isUseMusicDelta = false;
	}

	// 見たいターゲットを対象にしたポジションを取得する
	public Vector3 GetLookAtPosition( string name )
	{
		// A missing mesh and a missing child both return Vector3.zero, which callers can't tell
		// apart from a real target at the origin.
		if( _bodyMesh == null )
		{
			return Vector3.zero;
		}

		// Meshの子を検索している
		Transform target = GameObjectUtility.FindChild( name, _bodyMesh.transform );

		// 見つからない場合はゼロを返す
		if( target == null )
		{
			return Vector3.zero;
		}
		return target.position;
	}
}
