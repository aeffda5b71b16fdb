/*
 * Runs one StateBase component at a time on this GameObject, picked by comparing each component's
 * full type name with ActiveState. Changes are deferred: ChangeState only records names and swaps
 * the per-frame step, and the next Update calls Exit on the old state and Enter on the new one,
 * after which Exec runs every frame. Nothing runs until Toolbox has a boot system or boot network.
 */
using UnityEngine;

/// <summary>
/// ステートマシンです。
/// ステートの制御を行います。
/// </summary>
public class StateMachine : MonoBehaviour
{
    public string[] StateTypes = null;      // ステートを変更するときに、何に変更するかの候補になります。
    public string BeforeState;              // ひとつ前のステートを保持します。
    public string ActiveState;              // 現在のステートを保持します。

    private System.Action state_ = null;
    private StateBase[] base_state_list_ = null;
    public StateMachine() { }
    /// <summary>
    /// Every state starts disabled; StateChange enables only the active one.
    /// </summary>
    private void Awake() { base_state_list_ = gameObject.GetComponents<StateBase>();
        foreach (StateBase work_state_base in base_state_list_) {
            work_state_base.enabled = false;
        }
    }
    /// <summary>
    /// Skipped when ChangeState ran before Start, so a state requested early is not replaced by the
    /// initial one.
    /// </summary>
    private void Start()         { if (state_ == null) state_ = StateInitialize; }
    private void Update() {
        if(Cute.Toolbox.BootSystem != null || Cute.Toolbox.BootNetwork != null) {
            if (!System.Object.ReferenceEquals(state_, null)) state_();
        }
    }

    /// <summary>
    /// 初期化処理
    /// ステートマシン初期値で設定されているステートにステートを変更します。
    /// </summary>
    void StateInitialize() {
        // ActiveState is both old and new here, so the initial state gets Exit and then Enter:
        // with ActiveState "A", Exit("A") runs, then Enter("A").
        ChangeState(ActiveState);
    }

    /// <summary>
    /// ステートの通常処理です。
    /// </summary>
    void StateUpdate() {
        foreach (StateBase work_state_base in base_state_list_) {
            // GetType().ToString() gives the namespace-qualified name, so class Foo in namespace
            // Bar matches only "Bar.Foo"; every matching component runs, not just the first.
            if (work_state_base.GetType().ToString().Equals(ActiveState)) work_state_base.Exec();
        }
    }

    /// <summary>
    /// ステートの変更処理です。
    /// </summary>
    void StateChange() {
        // The exit pass runs fully before the enter pass, so the old state is disabled before the
        // new one is enabled.
        foreach (StateBase work_state_base in base_state_list_) {
            if(work_state_base.GetType().ToString().Equals(BeforeState)) {
                work_state_base.Exit(ActiveState);
                work_state_base.enabled = false;
            }
        }

        foreach (StateBase work_state_base in base_state_list_) {
            if (work_state_base.GetType().ToString().Equals(ActiveState)) {
                work_state_base.enabled = true;
                work_state_base.Enter(BeforeState);
            }
        }

        state_ = StateUpdate;
    }

    /// <summary>
    /// ステートを変更します。
    /// 変更先のステートはメソッドの引数で指定してください。
    /// </summary>
    /// <param name="next_state">次に設定するステートの名称を指定してください。</param>
    public void ChangeState(string next_state) {
        BeforeState     = ActiveState;
        ActiveState     = next_state;

        // Only the last call before the next Update counts, since each call overwrites both names.
        state_ = StateChange;
    }

    public void ChangeScene(string scene_name) {
        foreach (StateBase work_state_base in base_state_list_) {
            if (work_state_base.GetType().ToString().Equals(ActiveState)) {
                work_state_base.Exit(string.Empty);
                work_state_base.enabled = false;
            }
        }
        Cute.Toolbox.SceneManager.ChangeScene(scene_name);
    }

    public void FinishState() {
        foreach (StateBase work_state_base in base_state_list_) {
            if (work_state_base.GetType().ToString().Equals(ActiveState)) {
                work_state_base.Exit(string.Empty);
                work_state_base.enabled = false;
            }
        }
    }
}
