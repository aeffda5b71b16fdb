/*
 * Forwards drag start, drag movement (as a delta) and drag end to whichever public delegates are
 * assigned and ignores unassigned ones; nothing in the class calls the private handlers, so they
 * are reached by method name through the drag events.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSelectTouchArea : MonoBehaviour
	{
		public delegate void OnDragNotification(Vector2 pos);
		public delegate void OnDragStartEndNotification();
		public OnDragStartEndNotification _onDragStartCallBack;
		public OnDragNotification _onDragCallBack;
		public OnDragStartEndNotification _onDragEndCallBack;

		private void OnDragStart()
		{
			if ( _onDragStartCallBack != null ){ _onDragStartCallBack(); }
		}

		private void OnDrag( Vector2 delta )
		{
			if ( _onDragCallBack != null ){ _onDragCallBack( delta ); }
		}

		private void OnDragEnd()
		{
			if ( _onDragEndCallBack != null ){ _onDragEndCallBack(); }
		}
	}
}
