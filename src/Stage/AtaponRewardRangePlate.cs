/*
 * Shows the rank range label for a group of rank rewards and switches on the one frame that
 * matches how many rewards the group holds, and reports that frame's height for layout.
 */
using UnityEngine;using System.Collections;

namespace Stage{

	/// <summary>
	/// あたぽんのプレゼントの範囲プレート
	/// </summary>
	public class AtaponRewardRangePlate : MonoBehaviour {
		
		[SerializeField] private UILabel _rankLabel;										//範囲順位スプライト
		[SerializeField] private GameObject[] _frame;										//1位〜3位のフレーム
		private const int STRING_INDEX_RANKRANGE = 35;
		private int _currentFrameIndex = 0;

		/// <summary>
		/// 範囲ラベルを変える
		/// </summary>
		public void SetRankRangeLabel( int min, int max ){
			string text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventAtapon, STRING_INDEX_RANKRANGE );
			if( text != null ){
				// A missing string leaves the label unchanged; otherwise min and max fill the
				// first two slots, for example 4 and 10.
				_rankLabel.text = string.Format( text, min, max );
			}
		}

		/// <summary>
		/// プレゼントのアイテム数によるフレーム表示
		/// </summary>
		public void SetFrameByItemNumber( int number ){
			for( int i = 0; i < _frame.Length; i++ ){
				// A count of 2 shows _frame[1] and hides the others; a count outside 1 to the
				// array length hides every frame and leaves _currentFrameIndex at its previous
				// value.
				if( number == i + 1 ){
					_frame[ i ].gameObject.SetActive( true );
					_currentFrameIndex = i;
				}else{
					_frame[ i ].gameObject.SetActive( false );
				}
			}
		}

		/// <summary>
		/// 現在アクティブになっているフレームの高さを返す
		/// </summary>
		public float GetFrameHeight(){
			// The height is read from the UISprite on the frame chosen last, or the first frame if
			// none has been chosen.
			return _frame[ _currentFrameIndex ].GetComponent< UISprite >().height;
		}
	}

}
