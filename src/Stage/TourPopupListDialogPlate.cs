/*
 * Holds one serialized UILabel, and its two methods write that label's text and colour directly.
 */
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// ツアー用ポップアップ表示
	/// </summary>
	public class TourPopupListDialogPlate : MonoBehaviour 
	{
		/// <summary>
		/// テキスト
		/// </summary>
		[SerializeField]
		private UILabel _label = null;


		public void SetTextLabel(string label)
		{
			_label.text = label;
		}

		public void SetColor(Color32 color)
		{
			_label.color = color;
		}
	}
}
