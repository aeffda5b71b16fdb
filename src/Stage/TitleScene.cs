/*
 * Entry point of the title scene. Start runs as a coroutine that waits for the game boot to
 * finish, then initializes the scene manager, registers this scene and chooses the first view. If
 * the manager's next view is already Title, it advances to it; otherwise the Splash view is shown.
 * The header, footer and title bar are hidden in both cases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイトル画面
/// </summary>
namespace Stage {
public class TitleScene : SceneBase {
    private void Awake() {
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        // yield return 0 resumes on the next frame, so this loop polls once per frame until
        // BootGame is set. Nothing after it runs before boot finishes, and it keeps waiting if
        // boot never does.
        while(Cute.Toolbox.BootGame == null) {
            //ブートの終了待ち
            yield return 0;
        }
        // スタート
        base.Start();
        // 初期化
        SceneManager.instance.Initialize();
        // シーンを通知
        SceneManager.instance.SetSceneBase(this);
        // 表示切り替え
        if(SceneManager.instance.GetNextViewId() == StageSceneDefine.eViewId.Title) {
            // Next lets the manager carry out the queued Title transition itself.
            SceneManager.instance.Next();
        } else {
            ChangeView(StageSceneDefine.eViewId.Splash);
        }
        // 表示切り替え
        SceneManager.instance.SetFooterActive(false);
        // These calls run after the view is chosen, in both branches.
        SceneManager.instance.SetHeaderActive(false);
        SceneManager.instance.SetTitleBarActive(false);
    }

    /// <summary>
    /// 画面初期化
    /// </summary>
    public override void InitScene(StageSceneDefine.eViewId viewId) {
    }


    public override void ChangeView(StageSceneDefine.eViewId viewId) {
        base.ChangeView(viewId);
    }
}
}
