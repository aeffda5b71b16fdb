/*
 * Base for the gacha popups; SetTitle writes the title label and SetConf writes the explanation
 * label, which subclasses fill with formatted cost text.
 */
using UnityEngine;

namespace Stage
{
	public class GachaSelectPopupGachaBase : MonoBehaviour 
	{
		#region SerializeField

		/// <summary>
		/// 種類タイトル
		/// </summary>
		[SerializeField]
		private UILabel _labelTitle = null;

		/// <summary>
		/// 説明テキスト
		/// </summary>
		[SerializeField]
		private UILabel _labelConf = null;

		#endregion

		public void SetTitle(string title)
		{
			_labelTitle.text = title;
		}

		public void SetConf(string title)
		{
			_labelConf.text = title;
		}
	}
}
