using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ用の1画面タッチ処理クラス
	/// </summary>
	public class RoomGachaMask : MonoBehaviour {
	    
        /// <summary>
	    /// UI有効無効制御用のwidget
	    /// </summary>
        [SerializeField] UIWidget _uiWidget;

		/// <summary>
	    /// タッチ処理用のブロックコライダー
	    /// </summary>
        [SerializeField] BoxCollider _boxCollider;

        /// <summary>
	    /// ガチャを消す処理のコールバック名
	    /// </summary>
	    private System.Action _pressCallback;

        /// <summary>
        /// UIWidgetを取得.
        /// </summary>
        public UIWidget uiWidget
        {
            get
            {
                return _uiWidget;
            }
        }

		/// <summary>
		/// BoxColliderを取得.
		/// </summary>
        public BoxCollider boxCollider
        {
            get
            {
                return _boxCollider;
            }
        }

		/// <summary>
		/// タッチイベントのセット.
		/// </summary>
        public System.Action pressCallback
        {
            set
            {
                _pressCallback = value;
            }
        }

		/// <summary>
		/// 初期化.
		/// </summary>
        private void Awake()
        {
            // The layer is set in Awake, Start and OnEnable, so the mask is on the "Room" layer
            // from creation onward and after every re-activation.
            gameObject.layer = LayerMask.NameToLayer("Room");
        }

		/// <summary>
		/// 開始時.
		/// </summary>
        private void Start()
        {
            gameObject.layer = LayerMask.NameToLayer("Room");
        }

		/// <summary>
		/// アクティブ有効時.
		/// </summary>
        private void OnEnable()
        {
            gameObject.layer = LayerMask.NameToLayer("Room");
        }

        /// <summary>
		/// 初期化.
		/// </summary>
        public void Init()
        {
            // A very high depth puts this widget above the other room UI, so the full-screen
            // collider takes the touch first.
            _uiWidget.depth = 20000;
        }

        /// <summary>
        /// タッチしたとき
        /// </summary>
        private void OnPress()
        {
            // Touches are ignored until a callback is assigned; NGUI sends OnPress both on press
            // and on release, and both invoke it.
            if (_pressCallback != null)
            {
                _pressCallback();
            }
        }
	}
}
