/*
 * Acts as an intermediate view that loads and then immediately sends the player on to another
 * gacha view. Start asks the scene manager to begin loading. StartViewProcess, an override of
 * ViewBase, reads the isGachaResult flag from the shared temp data and switches to the gacha
 * result view or back to gacha selection.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// エラー処理ビュー
    /// ガチャ選択からガチャ結果
    /// 結果、ガチャ選択を挟む中間ビュー
    /// </summary>
    public class GachaSelectError : ViewBase
    {
        //--------------------------------------------------------------------
        #region unity

        void Start()
        {
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }
        #endregion

        //--------------------------------------------------------------------
        #region ビュースタート
        public override void StartViewProcess()
        {
            TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
            // The destination is decided by whatever value the flag holds when the view starts;
            // false sends the player back to selection.
            if (gachaSelectTemp.isGachaResult)
            {
                // ガチャ結果
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Result, false);
            }
            else
            {
                // ガチャ選択
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Select, false);
            }
        }
        #endregion

    }
}
