/*
 * Fills one reward row with an icon and two texts. SetIcon takes the texture by name from
 * LiveResultDownloadManager when that singleton exists, otherwise from LiveSelectDownloadManager,
 * and changes nothing when neither exists. The two text setters only assign their labels and can
 * be called in any order.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 報酬情報アイテム
    /// </summary>
    public class LiveResultRewardItem : MonoBehaviour
    {
        [SerializeField] private UITexture _icon;

        [SerializeField] private UILabel _explainText;
        [SerializeField] private UILabel _conditionText;

        /// <summary>
        /// アイコンセット
        /// </summary>
        public void SetIcon(string iconPath)
        {
            Texture2D texture = null;

            // The result-screen manager is checked first, so it is used when both managers exist.
            if (!SingletonMonoBehaviour<LiveResultDownloadManager>.IsInstanceEmpty())
            {
                texture  = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(iconPath);
            }
            else if (!SingletonMonoBehaviour<LiveSelectDownloadManager>.IsInstanceEmpty())
            {
                texture  = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureByName(iconPath);
            }
            else
            {
                // どちらもない場合は何もしない
                return;
            }
            _icon.mainTexture = texture;

            // アイコンが生成されたあと、描画がされないので再描画させる
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 説明テキストをセットする
        /// </summary>
        public void SetExplainText(string text)
        {
            _explainText.text = text;
        }

        /// <summary>
        /// 条件テキストをセットする
        /// </summary>
        public void SetConditionText(string text)
        {
            _conditionText.text = text;
        }
    }
}
