/*
 * Shows touch feedback: a one-shot ripple when a finger goes down and a star sprite that follows a
 * held finger. Each frame, Update moves the star with the tracked finger, starts new effects on a
 * fresh touch, or counts the star's lingering frames after it stops moving. On a new touch it
 * raycasts from the mouse position to choose between button ripples and plain ripples, taking each
 * pool in turn. Both effects are placed at the touch point converted into camera-local space. Live
 * and sound-test views and a TempData setting turn the effects off.
 */
using UnityEngine;

public class TapEffectCtr : MonoBehaviour
{
    /// <summary>
    /// タップエフェクト用のカメラ
    /// </summary>
    [SerializeField]
    UnityEngine.Camera _camera;

    /// <summary>
    /// 波紋エフェクト
    /// </summary>
    [SerializeField]
    UnityEngine.GameObject[] _tapWaveEffect;

    /// <summary>
    /// UIボタン用タップエフェクト
    /// </summary>
    [SerializeField]
    UnityEngine.GameObject[] _buttonTapEffect;

    /// <summary>
    /// タップを押しっぱなしの状態で使う、星の軌跡を出す用のゲームオブジェクト
    /// </summary>
    [SerializeField]
    UnityEngine.GameObject _tapStarEffect;

    /// <summary>
    /// デプス
    /// </summary>
    const int TAP_EFFECT_DEPTH = 30000;
    /// <summary>
    /// タップを押しているかどうか
    /// </summary>
    bool _isPress = false;

    /// <summary>
    /// 今回使うタップのエフェクト
    /// </summary>
    UnityEngine.GameObject _nowTapEffect = null;

    /// <summary>
    /// 次に使う波紋エフェクトの番号
    /// </summary>
    int _useTapIndex = 0;
    /// <summary>
    /// 次に使うボタン用エフェクトの番号
    /// </summary>
    int _useButtonTapIndex = 0;

    /// <summary>
    /// タップ用エフェクトのスケール
    /// </summary>
    readonly Vector2 TAP_SCAL = new Vector2(0.7f, 0.7f);

    /// <summary>
    /// 星の残り香が出る数
    /// </summary>
    const int _maxTapStarEchoesCount = 15;
    /// <summary>
    /// 残っている星の残り香の数
    /// </summary>
    int _tapStarEchoesCount = 0;

    /// <summary>
    /// タップ位置の座標保持用
    /// </summary>
    Vector3 _touchPos = Vector3.zero;

    /// <summary>
    /// 最後にタッチしていた指
    /// </summary>
    int _lastTouchFingerId = -1;

    /// <summary>
    /// 波紋エフェクト
    /// </summary>
    public GameObject[] tapWaveEffect { get { return _tapWaveEffect; } }
    /// <summary>
    /// ボタン波紋エフェクト
    /// </summary>
    public GameObject[] buttonTapEffect { get { return _buttonTapEffect; } }

    /// <summary>
    /// 必要なエフェクトを取得する
    /// </summary>
    UnityEngine.GameObject GetNowEffect()
    {
        // マウス位置から
        Ray ray = _camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
        RaycastHit hit;
        // A hit counts as a button when the collider has a UIButton or carries the tag "button".
        // Either one is enough.
        bool isHit = false;
        // 当たり判定を行う
        if (UnityEngine.Physics.Raycast(ray, out hit))
        {
            // UIボタンが取れたかどうか
            UIButton button = hit.collider.GetComponent<UIButton>();

            // UIボタンがnullでない場合
            if (button != null)
            {
                isHit = true;
            }

			// ボタンタグかどうか
			if ( hit.collider.tag == "button" ) {
				isHit = true;
			}
        }

        if (isHit)
        {
            // The index advances before use, so with 3 effects the picks run 1, 2, 0, 1. An empty
            // array makes the modulo throw DivideByZeroException.
            _useButtonTapIndex = (_useButtonTapIndex + 1) % _buttonTapEffect.Length;
            return _buttonTapEffect[_useButtonTapIndex];
        }
        else
        {
            // Same round-robin over the ripple pool, with its own counter.
            _useTapIndex = (_useTapIndex + 1) % _tapWaveEffect.Length;
            return _tapWaveEffect[_useTapIndex];
        }
    }

    /// <summary>
    /// 触り始めた瞬間かどうかを調べる
    /// </summary>
    bool IsTapDown()
    {
        // 触っている指の数、0の場合は触っていない
        int touchCount = UnityEngine.Input.touchCount;
        // With multi-touch, every finger that began this frame is checked and the last one in
        // touch order becomes the tracked finger. With single touch, only touch 0 is checked and
        // _lastTouchFingerId is not updated.
        if (touchCount > 0)
        {
            // 今回新しい場合
            bool isNewTouch = false;
            // マルチタッチがOKかどうか
            if (UnityEngine.Input.multiTouchEnabled)
            {
                // どこかに押しているかを調べる
                for (int idx = 0; idx < touchCount; ++idx)
                {
                    Touch nowTouch = UnityEngine.Input.GetTouch(idx);
                    // 開始しているとき
                    if (nowTouch.phase == TouchPhase.Began)
                    {
                        isNewTouch = true;
                        // 触り始めた指を記録する
                        _lastTouchFingerId = nowTouch.fingerId;
                    }
                }
            }
            else
            {
                // フェーズが指定のものであれば
                if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    isNewTouch = true;
                }
            }
            return isNewTouch;
        }
        return false;
    }
    /// <summary>
    /// 指がどれか押されているかどうかを調べる
    /// </summary>
    bool IsPress(TouchPhase checkPhase = TouchPhase.Moved)
    {
        // 触っている指の数、0の場合は触っていない
        int touchCount = UnityEngine.Input.touchCount;
        // With multi-touch this checks only the tracked finger. If that finger is Stationary while
        // checkPhase is Moved, the result is false even though the finger is down.
        if (touchCount != 0)
        {
            bool isNewTouch = false;
            // マルチタッチがOKかどうか
            if (UnityEngine.Input.multiTouchEnabled)
            {
                // どこかに押しているかを調べる
                for (int idx = 0; idx < touchCount; ++idx)
                {
                    Touch nowTouch = UnityEngine.Input.GetTouch(idx);
                    // 指定のフェーズのとき
                    if (nowTouch.phase == checkPhase && nowTouch.fingerId == _lastTouchFingerId)
                    {
                        isNewTouch = true;
                        break;
                    }
                }
            }
            else
            {
                // フェーズが指定のものであれば
                if (UnityEngine.Input.GetTouch(0).phase == checkPhase)
                {
                    isNewTouch = true;
                }
            }
            return isNewTouch;
        }
        return false;
    }

    void UpdatePos()
    {
        // 触っている指の数、0の場合は触っていない
        int touchCount = UnityEngine.Input.touchCount;
        if (touchCount != 0)
        {
            if (UnityEngine.Input.multiTouchEnabled)
            {
                // どこかに押しているかを調べる
                for (int idx = 0; idx < touchCount; ++idx)
                {
                    Touch nowTouch = UnityEngine.Input.GetTouch(idx);
                    if (nowTouch.fingerId == _lastTouchFingerId)
                    {
                        _touchPos = nowTouch.position;
                        break;
                    }
                }
            }
            else
            {
                _touchPos = UnityEngine.Input.GetTouch(0).position;
            }
        }

        // Converts screen pixels to world space and then into the camera's local space. The
        // effects' localPosition is set from this value.
        _touchPos = _camera.ScreenToWorldPoint(_touchPos);
        _touchPos = _camera.transform.InverseTransformPoint(_touchPos);
    }

    void Update()
    {
        // 押している場合
        if (_isPress && IsPress(TouchPhase.Moved))
        {
            // While the tracked finger moves, the star is shown again if it was hidden and follows
            // the finger. A finger held still falls through to the last branch.
            if (_tapStarEffect.activeSelf == false)
            {
                _tapStarEffect.SetActive(true);
            }
            UpdatePos();
            _tapStarEffect.transform.localPosition = _touchPos;
        }
        // タップを開始
        else if (IsTapDown())
        {
            // Effects are suppressed in the live and sound gap test views. Clearing _isPress keeps
            // the follow branch off there.
            Stage.StageSceneDefine.eViewId view = Stage.SceneManager.instance.GetCurrentViewId();
            if (view == Stage.StageSceneDefine.eViewId.Live_Single ||
                view == Stage.StageSceneDefine.eViewId.Live_Multi ||
                view == Stage.StageSceneDefine.eViewId.SoundGapTest
                )
            {
                _isPress = false;
                return;
            }

            // タップエフェクトが無効な場合
            if (Stage.TempData.instance.isTapEffect == false)
            {
                return;
            }

            // Reads the touch point of the finger that just began before either effect is placed.
            UpdatePos();

            // タップを開始
            _isPress = true;

            // 今回使うエフェクト
            _nowTapEffect = GetNowEffect();

            // 非表示にしておく
            _nowTapEffect.SetActive(false);
            // 設定を行う
            _nowTapEffect.transform.localScale = TAP_SCAL;

            // 位置を設定する
            _nowTapEffect.transform.localPosition = _touchPos;

            // デプスを設定する
            _nowTapEffect.GetComponent<Renderer>().material.renderQueue = TAP_EFFECT_DEPTH;

            // あとで表示する
            _nowTapEffect.SetActive(true);

            // 星エフェクトは非表示にしておく
            _tapStarEffect.SetActive(false);
            // 設定を行う
            _tapStarEffect.transform.localScale = TAP_SCAL;

            // 位置を設定する
            _tapStarEffect.transform.localPosition = _touchPos;
            // ランダムで角度を回転させる
            _tapStarEffect.transform.localRotation = UnityEngine.Quaternion.AngleAxis(Random.Range(0f, 180f), UnityEngine.Vector3.forward);


            // あとで表示する
            _tapStarEffect.SetActive(true);
            // デプスを設定する
            _tapStarEffect.GetComponent<Renderer>().material.renderQueue = TAP_EFFECT_DEPTH;
        }
        else
        {
            // 星エフェクトが表示されていれば
            if (_tapStarEffect.activeSelf)
            {
                // Until the counter reaches _maxTapStarEchoesCount (15), the star stays visible
                // only while the tracked finger is Stationary. From 15 on, this branch hides it
                // straight away.
                if (_tapStarEchoesCount < _maxTapStarEchoesCount)
                {
                    _tapStarEchoesCount++;
                    // 押していない場合は終了
                    if (IsPress(TouchPhase.Stationary) == false)
                    {
                        _tapStarEffect.SetActive(false);
                    }
                }
                else
                {
                    _tapStarEffect.SetActive(false);
                }
            }
        }
    }
}
