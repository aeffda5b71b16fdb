/*
 * Tracks the current and previous scene types and carries hand-off data to the next scene.
 * ChangeScene fills SceneChangeParameter with the scene being left, the target scene and the
 * requested state, and tells the StateMachine object in the current scene to finish its state. It
 * then updates the tracked scene types and loads "_Blank" rather than the target directly. The
 * string overloads parse a SceneType name first, and the instance registers itself as
 * Toolbox.SceneManager in Start.
 */
using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// シーン遷移の必要情報
	///   シーンを切り替える際に、このクラスに値をセットする
	///   次のシーン側でこのクラスから値を参照する
	/// </summary>
    public class SceneChangeParameter
    {
        public SceneType BeforeScene { get; set; }
        public SceneType NextScene { get; set; }
        /// <summary>
        /// An empty string when ChangeScene was called without a state.
        /// </summary>
        public string NextState { get; set; }
        /// <summary>
        /// ChangeScene resets this to false on every call.
        /// </summary>
        public bool KeepAssets { get; set; }
    }

    public class SceneManager : MonoBehaviour, IManager
    {
        public SceneChangeParameter SceneChangeParameter = new SceneChangeParameter();

        private SceneType beforeSceneType;
        private SceneType activeSceneType;
        private int activeSceneId;

        public int activeQuestId; //現在の"ロビー"シーンで選択しているクエストのID

        /// <summary>
        /// 現在のシーンタイプ
        /// </summary>
        public SceneType ActiveSceneType
        {
            get { return this.activeSceneType; }
        }

        /// <summary>
        /// 一つ前の遷移元のシーンタイプ
        /// </summary>
        public SceneType BeforeSceneType
        {
            get { return this.beforeSceneType; }
        }

        /// <summary>
        /// 現在のシーンのID
        /// クエストを区別するのに使用する
        /// </summary>
        public int ActiveSceneId
        {
            get { return this.activeSceneId; }
        }

        void Start()
        {
            Toolbox.SceneManager = this;
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// 文字列でシーンを変更する
        /// </summary>
        public void ChangeScene(string next_scene)
        {
            // Enum.Parse throws ArgumentException when the name matches no SceneType member, and
            // the match is case-sensitive.
            SceneType type = (SceneType)System.Enum.Parse(typeof(SceneType), next_scene);
            this.ChangeScene(type);
        }

        /// <summary>
        /// ステートも指定して、文字列でシーンを変更する
        /// </summary>
        public void ChangeScene(string next_scene, string active_state)
        {
            SceneType type = (SceneType)System.Enum.Parse(typeof(SceneType), next_scene);
            this.ChangeScene(type, active_state);
        }

        /// <summary>
        /// シーンを変更する
        /// </summary>
        public void ChangeScene(SceneType type, string active_state = "")
        {
            // Captured before activeSceneType is overwritten below, so it holds the scene being
            // left.
            this.SceneChangeParameter.BeforeScene = this.activeSceneType;
            this.SceneChangeParameter.NextScene = type;
            this.SceneChangeParameter.NextState = active_state;
            this.SceneChangeParameter.KeepAssets = false;

            //ステートの終了イベントを送る
            GameObject gameObject = GameObject.Find("StateMachine");
            // With no object named "StateMachine" in the scene, the finish event is skipped.
            if (gameObject != null) {
                StateMachine stateMachine = gameObject.GetComponent<StateMachine>();
                stateMachine.FinishState();  // Stateの終了イベント
            }

            // Updated after FinishState, so a state finishing inside that call still sees the old
            // ActiveSceneType.
            this.beforeSceneType = this.activeSceneType;
            this.activeSceneType = type;

            // _Blank Sceneに一旦シーン遷移し、メモリ解放を促す
            Application.LoadLevel("_Blank");
        }

        /// <summary>
        /// どの状態からきたかどうかを確認する
        /// </summary>
        /// <returns>The state.</returns>
        public string ActiveState()
        {
            GameObject go = GameObject.Find("StateMachine");
            // Returns an empty string when no "StateMachine" object is present.
            if (go == null)
                return string.Empty;

            StateMachine sm = go.GetComponent<StateMachine>();
            return sm.ActiveState;
        }
    }
}
