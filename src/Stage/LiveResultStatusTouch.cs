using UnityEngine;


namespace Stage
{
	/// <summary>
	/// リザルト演出タッチクラス
	/// </summary>
	public class LiveResultStatusTouch : MonoBehaviour
	{
		/// <summary>
		/// フリック方向半径
		/// </summary>
		private const float FLICK_DISTANCE = 100.0f;

		/// <summary>
		/// クリック時のイベント
		/// </summary>
		private System.Action _clickCallBack;

		/// <summary>
		/// ドラック開始時のイベント
		/// </summary>
		private System.Action _onDragStartCallBack;

		/// <summary>
		/// 左フリック時のイベント
		/// </summary>
		private System.Action _onLeftFlickCallback;

		/// <summary>
		/// 右フリック時のイベント
		/// </summary>
		private System.Action _onRightFlickCallback;

		/// <summary>
		/// ドラック中のイベント
		/// </summary>
		private System.Action< Vector2 > _onDragCallBack;

		/// <summary>
		/// ドラック終了時のイベント
		/// </summary>
		private System.Action _onDragEndCallBack;

		/// <summary>
		/// ドラック中の距離
		/// </summary>
		private Vector2 _dragDist = Vector2.zero;

		/// <summary>
		/// 動した状態なのかフラグ
		/// </summary>
		private bool _isMoved;

		/// <summary>
		/// タッチしたかどうかのフラグ
		/// </summary>
		private bool _onTouchFlag;

		/// <summary>
		/// 友情なのか
		/// </summary>
		private bool _isFriend;

		/// <summary>
		/// リザルト表示上のインデックス
		/// </summary>
		private int _index;

		/// <summary>
		/// リザルト表示上のインデックス
		/// </summary>
		public int index
		{
			get{
				return _index;
			}
			set{
				_index = value;
			}
		}

		/// <summary>
		/// 友情なのか
		/// </summary>
		public bool isFriend
		{
			get{
				return _isFriend;
			}
			set{
				_isFriend = value;
			}
		}

		/// <summary>
		/// A new callback replaces the previous one. Passing null disables it.
		/// </summary>
		public void SetClickCallback( System.Action clickCallBack )
		{
			_clickCallBack = clickCallBack;
		}

		public void SetDragStartCallback( System.Action dragStartCallback )
		{
			_onDragStartCallBack = dragStartCallback;
		}

		public void SetLeftFlickCallback( System.Action leftFlickCallback )
		{
			_onLeftFlickCallback = leftFlickCallback;
		}

		public void SetRightFlickCallback( System.Action rightFlickCallback )
		{
			_onRightFlickCallback = rightFlickCallback;
		}

		/// <summary>
		/// ドラック時の処理設定
		/// </summary>
		/// <param name="dragCallback"></param>
		public void SetDragCallback( System.Action<Vector2> dragCallback )
		{
			_onDragCallBack = dragCallback;
		}

		/// <summary>
		/// ドラック終了時の処理設定
		/// </summary>
		/// <param name="dragEndCallback"></param>
		public void SetDragEndCallback( System.Action dragEndCallback )
		{
			_onDragEndCallBack = dragEndCallback;
		}

		/// <summary>
		/// クリック時のイベント
		/// </summary>
		void OnClick()
		{
			if( _clickCallBack != null )
			{
				_clickCallBack();
			}
		}

		/// <summary>
		/// ドラック開始時のイベント
		/// </summary>
		void OnDragStart()
		{
			// Each drag starts from zero distance, so flicks do not carry over between drags.
			_dragDist = Vector2.zero;
			_onTouchFlag = true;
			_isMoved = false;

			if( _onDragStartCallBack != null )
			{
				_onDragStartCallBack();
			}
		}

		/// <summary>
		/// ドラック中のイベント
		/// </summary>
		/// <param name="delta">変数.</param>
		void OnDrag( Vector2 delta )
		{
			// Once a flick fires, or after OnDragEnd, further drag events are ignored until the
			// next OnDragStart. This includes the drag callback.
			if( _isMoved || _onTouchFlag == false )
			{
				return;
			}

			// Only horizontal movement counts. Deltas of -40 and then -70 sum to -110, which
			// reaches -100 and fires one left flick.
			_dragDist.x += delta.x;

			// 左右どちらかに一定距離動いたらフリック
			if( _dragDist.x <= -FLICK_DISTANCE ) {
				_isMoved = true;
				if( _onLeftFlickCallback != null )
				{
					_onLeftFlickCallback();
				}
			}
			else if ( _dragDist.x >= FLICK_DISTANCE ) {
				_isMoved = true;
				if( _onRightFlickCallback != null )
				{
					_onRightFlickCallback();
				}
			}

			// フリック状態の設定コールバックが合ったら設定
			if( _onDragCallBack != null )
			{
				// The drag callback receives the raw delta, including the one that triggered the
				// flick.
				_onDragCallBack( delta );
			}
		}

		/// <summary>
		/// ドラック終了時のイベント
		/// </summary>
		void OnDragEnd()
		{
			// Marking the drag as moved keeps late drag events from firing a flick after release.
			_isMoved = true;
			_onTouchFlag = false;

			if( _onDragEndCallBack != null )
			{
				_onDragEndCallBack();
			}
		}
	}
}
