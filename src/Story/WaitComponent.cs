/*
 * Counts frames in Update and, once the count passes _maxTimeCount, fires _waitComplete through
 * NGUISurpport.Timer; a _maxTimeCount of 0 means idle.
 */
using UnityEngine;

namespace Story
{
	namespace Command
	{
		public class WaitComponent : MonoBehaviour
		{
			public int _timeCount;
			public int _maxTimeCount;
			
			public WaitCompleteDelegate _waitComplete;

			public void Update()
			{
				if (_maxTimeCount == 0) return;

				_timeCount++;

				if (_timeCount > _maxTimeCount)
				{
					_maxTimeCount = 0;
					if (_waitComplete != null)
					{
						// The timer closure holds this local copy, so clearing the field below
						// does not lose the callback.
						WaitCompleteDelegate callback = _waitComplete;
						NGUISurpport.Timer(this,0.01f,delegate() {
							callback.Invoke();
						});
						_waitComplete = null;
					}
				}
			}
			
		}
	}
}
