namespace Stage
{

	/// <summary>
	/// 編成 - 枠のスイッチ表示クラス.
	/// </summary>
	public class MemberEditSwitch : UnityEngine.MonoBehaviour {
		public enum eEditSwitchType
		{
			/// <summary>
			/// The selected type chooses which position table SetMainSpritePosition reads.
			/// </summary>
			SWITCH_TYPE_MAIN,		//!< メイン編成グループへスイッチ
			SWITCH_TYPE_FAVORITE	//!< お気に入り編成グループへスイッチ
		}

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _mainSprite;

		private eEditSwitchType _type;

		// メイン編成グループへ切り替える時の位置データ
		private float[] _mainPositionX = new float[]
		{
			-367,	//!< 編成 1
			-276,	//!< 編成 2
			-184,	//!< 編成 3
			-92,	//!< 編成 4
			0,		//!< 編成 5
			92,		//!< 編成 6
			184,	//!< 編成 7
			276,	//!< 編成 8
			367		//!< 編成 9
		};

		// お気に入り編成グループへ切り替える時の位置データ
		private float[] _homePositionX =  new float[]
		{
			-45,	//!< 編成 1
			369		//!< 編成 2

		};

		public eEditSwitchType type {
			set { 
				_type = value;
			}
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start () {
			// 自身のUISpriteに合わせてサイズを変更する
			UISprite sprite = _mainSprite.GetComponent<UISprite>();
			// あらかじめ設定するイメージに合わせてピクセルパーフェクトを呼び出しておく.
			sprite.MakePixelPerfect();
		}

		/// <summary>
		/// 「メインアイコン」のX座標を合わせる
		/// </summary>
		/// <param name="buttonNum">Button number.</param>
		public void SetMainSpritePosition(int buttonNum)
		{
			// 押されたボタンの位置に移動
			UnityEngine.Vector3 vect = _mainSprite.transform.localPosition;

			if( _type == eEditSwitchType.SWITCH_TYPE_MAIN ) {
				// buttonNum is zero-based; main accepts 0 to 8, favourite only 0 or 1, and
				// anything else throws.
				vect.x = _mainPositionX[ buttonNum ];
			} else {
				// お気に入り編成グループ.
				vect.x = _homePositionX[ buttonNum ];
			}

			// Only X changes; Y and Z keep their current values.
			_mainSprite.transform.localPosition = vect;
		}

		/// <summary>
		/// 編成タイプ設定.
		/// </summary>
		/// <param name="type">Type.</param>
		public void SetSwitchType( eEditSwitchType type  ) {
			_type = type;
		}

		/// <summary>
		/// 枠スイッチのアクティブを切り替える.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetActiveMainSprite( bool isActive ) {
			_mainSprite.SetActive( isActive );
		}

	}
}
