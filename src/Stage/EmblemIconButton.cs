/*
 * Adds list-cell behaviour to the emblem icon: a click callback on its StageButton2D, drag
 * forwarding to a scroll view, a selection frame, an equipped marker and a position in the owning
 * list. Each setter does nothing when its component or object is absent.
 */
using UnityEngine;

namespace Stage
{
	public class EmblemIconButton : EmblemIcon
	{
		[SerializeField]
		private GameObject _selectFrameObject = null;

		[SerializeField]
		private GameObject _equipIconObject = null;

		private StageButton2D _button = null;

		private UIDragScrollView _dragScrollView = null;

		/// <summary>
		/// Index into the owner's visible list, set whenever the cell is filled, so a click can
		/// find its entry.
		/// </summary>
		private int _realIndex = 0;

		public int realIndex
		{
			get
			{
				return this._realIndex;
			}
			set
			{
				this._realIndex = value;
			}
		}

		void Awake()
		{
			Init();
		}

		public override void Init()
		{
			if (this._isInit)
			{
				return;
			}
			
			// base.Init sets _isInit, so the two components below are fetched only on the first
			// call.
			base.Init();
			
			this._button = this.GetComponent<StageButton2D>();
			this._dragScrollView = this.GetComponent<UIDragScrollView>();
		}

		public void SetClickCallback(EventDelegate event_delegate)
		{
			if (this._button == null)
			{
				return;
			}

			this._button.onClick.Add(event_delegate);
		}

		public void SetScrollView(UIScrollView scroll_view)
		{
			if (this._dragScrollView == null)
			{
				return;
			}

			this._dragScrollView.scrollView = scroll_view;
		}

		public void SetSelectFrameActive(bool is_active)
		{
			if (this._selectFrameObject == null)
			{
				return;
			}
			
			this._selectFrameObject.SetActive(is_active);
		}

		public void SetEquipIconActive(bool is_active)
		{
			if (this._equipIconObject == null)
			{
				return;
			}

			this._equipIconObject.SetActive(is_active);
		}

		public void SetButtonEnable( bool enable ){
			if( this._button == null ) return;
			this._button.isEnabled = enable;
		}
	}
}
