/*
 * Fills a reward information panel's title, explanation and attention labels from
 * ProducerRankCommon master strings 17 to 19 in Init, and SetIconPos later lines up the attention
 * icon with the edge of the text.
 */
using UnityEngine;

namespace Stage
{
	/*
	 *	@brief		ランク報酬情報ポップアップクラス
	 */
	public class ProducerRankSSSRewardPopup : MonoBehaviour
	{
		// 表示する文字列のインデックス
		private const int INDEX_STR_TITLE		= 17;
		private const int INDEX_STR_EXPLAIN		= 18;
		private const int INDEX_STR_ATTENTION	= 19;

        #region プロパティ
        // パーツ
        [SerializeField]
        private UILabel _titleText;

        [SerializeField]
        private UILabel _explainText;

        [SerializeField]
        private UILabel _attentionText;

        [SerializeField]
        private UISprite _attentionIcon;
        #endregion

		/*
		 * @brief	初期化
		 */
		public void Init()
		{
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_titleText.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_STR_TITLE);
			_explainText.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_STR_EXPLAIN);
			_attentionText.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_STR_ATTENTION);
		}

		/*
		 * @brief	アイコンの表示位置を調整
		 */
		public void SetIconPos()
		{
			// 座標取得
			Vector3 pos = _attentionIcon.transform.localPosition;

			// テキストの端に合わせて座標セット
			float attensionHalfWidth = _attentionText.width * 0.5f;
			// Moves the icon left by half the label width, so a 300-wide label shifts it by 150;
			// each call subtracts again from the current position, so repeated calls keep moving
			// it.
			pos.x -= attensionHalfWidth;
			_attentionIcon.transform.localPosition = pos;
		}
	}
}
