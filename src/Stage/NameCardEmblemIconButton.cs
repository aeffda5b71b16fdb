using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 名刺エンブレム選択アイコンボタン.
	/// </summary>
	public class NameCardEmblemIconButton : EmblemIcon
	{
		[SerializeField] private GameObject _selectFrameObject = null;	// 背景カードフレーム選択オブジェクト
		[SerializeField] private GameObject _equipIconObject   = null;	// 装備中アイコンオブジェクト
		[SerializeField] private GameObject _equipIconObject2  = null;	// 装備中アイコンオブジェクト 2D
		private StageButton2D _button = null;							// 選択ボタン
		private UIDragScrollView _dragScrollView = null;				// ドラッグ処理

		private int _realIndex;
		public int realIndex { get { return _realIndex; } set { _realIndex = value; } }	// index

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			// Runs Init in Awake so the button and drag components are cached before callers set
			// callbacks or scroll views.
			Init();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		override public void Init()
		{
			// Init can run from Awake and from outside callers, so repeat calls return early.
			if(_isInit)
			{
				return;
			}

			base.Init();
			// These may be null when the components are absent; every setter below checks for that
			// and does nothing.
			this._button         = GetComponent<StageButton2D>();
			this._dragScrollView = GetComponent<UIDragScrollView>();
		}

		/// <summary>
		/// ボタンコールバック関数登録.
		/// </summary>
		/// <param name="event_delegate">親からコールバックさせる関数.</param>
		public void SetClickCallback(EventDelegate event_delegate)
		{
			if(_button == null)
			{
				return;
			}

			// Callbacks accumulate, so registering twice makes one click fire twice.
			_button.onClick.Add(event_delegate);
		}

		/// <summary>
		/// スクロールビュー取得処理.
		/// </summary>
		/// <param name="scroll_view">UIスクロールビュー.</param>
		public void SetScrollView(UIScrollView scroll_view)
		{
			if(_dragScrollView == null)
			{
				return;
			}

			_dragScrollView.scrollView = scroll_view;
		}

		/// <summary>
		/// 名刺背景選択アイコンの表示切替.
		/// </summary>
		/// <param name="is_active">是非切替.</param>
		public void SetSelectFrameActive(bool is_active)
		{
			if(_selectFrameObject == null)
			{
				return;
			}

			_selectFrameObject.SetActive(is_active);
		}

		/// <summary>
		/// 装備中アイコン切替.
		/// </summary>
		/// <param name="is_active">是非切替.</param>
		public void SetEquipIconActive(bool is_active)
		{
			if(_equipIconObject == null)
			{
				return;
			}

			_equipIconObject.SetActive(is_active);
		}

		/// <summary>
		/// 装備中アイコン切替 2D.
		/// </summary>
		/// <param name="is_active">是非切替.</param>
		public void SetEquipIconActive2(bool is_active)
		{
			if(_equipIconObject2 == null)
			{
				return;
			}

			_equipIconObject2.SetActive(is_active);
		}

		/// <summary>
		/// ボタンの有効切替.
		/// </summary>
		/// <param name="enable">是非切替.</param>
		public void SetButtonEnable(bool enable)
		{
			if(_button == null)
			{
				return;
			}

			_button.isEnabled = enable;
		}
	}
}
