/*
 * Fills the title, explanation and attention labels of a popup shown when an event item is not
 * held. All three texts come from the EventAtapon master string category.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ライブ選択ポップアップアバロンホイヤー不所持クラス
	/// </summary>
	public class LiveSelectNotHaveEventItemPopup : MonoBehaviour
	{
		/// <summary>
		/// The title index is out of order with the other two: title 59, explanation 57, attention
		/// 58.
		/// </summary>
		private const Int32		INDEX_STR_TITLE		= 59;
		private const Int32		INDEX_STR_EXPLAIN	= 57;
		private const Int32 	INDEX_STR_ATTENTION	= 58;
		
		[SerializeField] UILabel _titleText;
		[SerializeField] UILabel _explainText;
		[SerializeField] UILabel _attentionText;

		/// <summary> 初期化 </summary>
		public void Init()
		{
			// Each text is read fresh on every Init call, so calling Init again refreshes the
			// labels from the current master data.
			_titleText.text		= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_TITLE );
			_explainText.text	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventAtapon, INDEX_STR_EXPLAIN );
			_attentionText.text	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventAtapon, INDEX_STR_ATTENTION );
		}
	}
}
