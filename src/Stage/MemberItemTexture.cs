/*
 * Turns UI press events into a click relay and a one-second long-press relay for the owning icon.
 */
using UnityEngine;

namespace Stage{
	//メンバ画面でストーリーからアイテム化する際、ストーリー共通のImageScrollViewを使用するためアイテムにOnClickをもたせるスクリプト
	public class MemberItemTexture : MonoBehaviour {
		public delegate void CallbackOnClickFunc();
		public CallbackOnClickFunc CallbackOnClick;

		public delegate void CallbackOnPressFunc();
		public CallbackOnPressFunc CallbackOnPress;

		private bool _pressFlag = false;
		private float _timer = 0;

		private bool _pushEnableFlag = true;

		private void OnClick()
		{
			if(CallbackOnClick != null)	CallbackOnClick();
		}

		void OnPress(bool flag)
		{
			_pressFlag = flag;
			_timer = 0;
		}

		void Update()
		{
			if(_pressFlag && _pushEnableFlag)
			{
				_timer += Time.deltaTime;
				// After a full second of holding, the long press fires once and the flag is
				// cleared, so holding longer does not repeat it; a release or drag before then
				// cancels it.
				if(_timer >= 1f)
				{
					if(CallbackOnPress != null)
					{
						CallbackOnPress();
					}
					_pressFlag = false;
					_timer = 0;
				}
			}
		}

		void OnDragStart()
		{
			_pressFlag = false;
		 	_timer = 0;
		}

		void OnDragOut()
		{
			_pressFlag = false;
			_timer = 0;
		}
	}
}
