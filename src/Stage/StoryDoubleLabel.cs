using UnityEngine;

namespace Stage {
	/// <summary>
	/// ストーリー用　二重になったテキスト表示
	/// </summary>
	public class StoryDoubleLabel : MonoBehaviour {
		[SerializeField]
		private UILabel	_baseTextLabel;	// 表示しているテキストラベル
		[SerializeField]
		private UILabel	_doubleLabel;	// _baseTextLabelの下にあるラベル
		
		#region MonoBehaviourのメソッド
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start() {
			// Do Nothing
		}

		/// <summary>
		/// フレームの更新処理
		/// </summary>
		private void Update() {
			// The text is copied every frame, so any text set directly on _doubleLabel is
			// overwritten on the next frame.
			_doubleLabel.text = _baseTextLabel.text; // 表示しているテキストにあわせてテキストを変更
		}
		#endregion
	}
}
