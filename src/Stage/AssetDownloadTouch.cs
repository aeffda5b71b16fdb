/*
 * Receives NGUI drag messages by method name and forwards each to the matching public callback,
 * doing nothing when none is assigned.
 */
using UnityEngine;

namespace Stage
{
	public class AssetDownloadTouch : MonoBehaviour
	{
		public delegate void OnDragNotification(Vector2 pos);
		public delegate void OnDragStartEndNotification();

		/// <summary>
		/// Owners assign these fields directly; OnDrag passes along the drag delta it receives.
		/// </summary>
		public OnDragStartEndNotification _onDragStartCallBack;
		public OnDragNotification _onDragCallBack;
		public OnDragStartEndNotification _onDragEndCallBack;

		void OnDragStart()
		{
			if (_onDragStartCallBack != null)
			{
				_onDragStartCallBack.Invoke();
			}
		}

		void OnDrag(Vector2 delta)
		{
			if (_onDragCallBack != null)
			{
				_onDragCallBack.Invoke(delta);
			}
		}

		void OnDragEnd()
		{
			if (_onDragEndCallBack != null)
			{
				_onDragEndCallBack.Invoke();
			}
		}
	}
}
