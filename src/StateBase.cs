using UnityEngine;

/// <summary>
/// Subclasses are driven by StateMachine, which finds them by full type name and sets enabled
/// around Enter and Exit.
/// </summary>
public abstract class StateBase : MonoBehaviour
{
    protected System.Action SubState_ = null;

    /// <summary>
    /// ステート開始時に呼ばれます。
    /// enabled == trueの時に１度だけ呼ばれます。
    /// </summary>
    public abstract void Enter(string before);

    /// <summary>
    /// 通常時のメイン処理です。
    /// Updateと同様なに毎フレーム呼ばれます。
    /// </summary>
    public abstract void Exec();

    /// <summary>
    /// ステート終了時に呼ばれます。
    /// enabled == falseの時に１度だけ呼ばれます。
    /// </summary>
    public abstract void Exit(string next);
    
    #region MonoBehaviour Method
    private void Awake() { }
    private void Start() { }
    private void Update() { }
    #endregion
}
