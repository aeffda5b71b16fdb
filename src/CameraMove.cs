/*
 * Plays a looping camera path built from a list of segments. Each frame, the active CameraMoveItem
 * advances its own timer and interpolates a position and a look-at point, and CameraMove copies
 * them onto the camera. When the active item reports it has finished, the index moves to the next
 * item, wrapping to the first, and that item is re-initialized. Pause and Resume gate the whole
 * Update, and Reset rewinds to the first item and clears every item's timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraMove: MonoBehaviour
{
    [SerializeField]
    public Camera _camera;
    [SerializeField]
    GameObject _cameraTarget;
    [SerializeField]
    List<CameraMoveItem> _moveItemList;
    int _currentMoveItemIndex = 0;

    bool _isPausing = false;

    void Start()
    {
        Reset();
    }

    void Update()
    {
        // ポーズ中は止める
        if (_isPausing)
        {
            return;
        }

        // The item's Update must run first, because it computes this frame's position and look
        // point that the next two lines read; an empty list throws here.
        _moveItemList[_currentMoveItemIndex].Update();
        _camera.transform.position = _moveItemList[_currentMoveItemIndex].CurrentPositon;
        _camera.transform.LookAt(_moveItemList[_currentMoveItemIndex].CurrentLookPosition);

        // カメラターゲット用のもの置いてるが、2.5mくらい先にターゲットをおいています
        if(_cameraTarget != null)
        {
            // Puts the target 2.5 units along the unit direction from the camera toward the look
            // point; for example, a camera at (0,0,0) looking at (0,0,10) puts it at (0,0,2.5).
            _cameraTarget.transform.position = _moveItemList[_currentMoveItemIndex].CurrentDirection * 2.5f + _camera.transform.position;
        }

        // 移動完了したら次の移動へ(ループ)
        if (_moveItemList[_currentMoveItemIndex].IsMoved)
        {
            // With three items, the index runs 0, 1, 2 and then wraps back to 0.
            _currentMoveItemIndex++;

            // ループ
            if(_currentMoveItemIndex >= _moveItemList.Count){
                _currentMoveItemIndex = 0;
            }

            // Re-initializing clears the timer and the finished flag; without this, an item
            // revisited after a loop would still report IsMoved and be skipped on its first frame.
            _moveItemList[_currentMoveItemIndex].Initialize();
        }

    }


    void OnValidate()
    {
        foreach (var item in _moveItemList)
        {
            item.GetCurrentCameraPosition();
        }
    }



    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        _currentMoveItemIndex = 0;
        foreach (var item in _moveItemList)
        {
            item.Initialize();
        }
    }

    /// <summary>
    /// カメラ演出を一時停止する
    /// </summary>
    public void Pause()
    {
        _isPausing = true;
    }

    /// <summary>
    /// カメラ演出をを再開する
    /// </summary>
    public void Resume()
    {
        _isPausing = false;
    }

}

[System.Serializable]
public class CameraMoveItem
{
    enum cameraMoveTypes
    {
        Move = 0,
        Turn,
    }

    [SerializeField]
    Vector3 _startPosition;
    [SerializeField]
    Vector3 _startLookPosition;
    [SerializeField]
    Vector3 _endPosition;
    [SerializeField]
    Vector3 _endLookPosition;
    [SerializeField]
    float _moveTime;
    [SerializeField]
    bool _getStartPos;
    [SerializeField]
    bool _getEndPos;
    float _currentTime = 0;
    bool _isMoved = false;

    Vector3 _currentPosition;
    Vector3 _currentLookPosition;
    /// <summary>移動が完了したかどうか</summary>
    public bool IsMoved
    {
        get { return _isMoved; }
    }
    /// <summary>カメラ位置</summary>
    public Vector3 CurrentPositon
    {
        get {return _currentPosition;}
    }
    /// <summary>カメラ注視点</summary>
    public Vector3 CurrentLookPosition
    {
        get{return _currentLookPosition;}
    }
    /// <summary>カメラ注視点への方向</summary>
    public Vector3 CurrentDirection
    {
        get
        {
            // If the camera sits exactly on the look point, Unity's normalized gives the zero
            // vector, which puts the camera target on the camera itself.
            return(_currentLookPosition - _currentPosition).normalized;
        }
    }
    /// <summary>初期化</summary>
    public void Initialize()
    {
        _currentTime = 0;
        _isMoved = false;
    }
    /// <summary>更新</summary>
    public void Update()
    {
        // The finish check runs before interpolation, so the last pose drawn uses the last elapsed
        // time not above _moveTime; for example, _moveTime 1 with 0.4 s frames interpolates at 0,
        // 0.4 and 0.8, and then sets IsMoved.
        if(_currentTime > _moveTime)
        {
            _isMoved = true;
            return;
        }

        _currentPosition = Vector3.Lerp(_startPosition, _endPosition, _currentTime/_moveTime);
        _currentLookPosition = Vector3.Lerp(_startLookPosition, _endLookPosition, _currentTime/_moveTime);
        _currentTime+=Time.deltaTime;
    }

    public void GetCurrentCameraPosition()
    {
    }
}
