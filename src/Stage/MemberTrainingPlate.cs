using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Member training plate.
	/// メンバー育成のポップ用.
	/// </summary>
	public class MemberTrainingPlate : MonoBehaviour {
		//デリゲート========================================
		/// <summary>
		///Membertraining.
		///デリゲート.
		/// </summary>
		public	delegate void CallbackClickFunc();
		/// <summary>
		/// Handler for CallbackClick.
		/// </summary>
		public CallbackClickFunc	CallbackClick;
		//変数など==========================================
		private bool	_plateFlag	= false;	//!< ポップが押せるかどうかの判定.
		//==============================
		
		/// <summary>
		/// ポップを押せるようにする.
		/// </summary>
		public void	SetPlateOn()
		{
			_plateFlag = true;
		}
		/// <summary>
		/// 画面をタッチするとデリゲートを投げる.
		/// </summary>
		private void	OnClick()
		{
			// Taps before SetPlateOn, or after the first handled tap, are ignored, so the callback
			// never fires twice for one arming.
			if(_plateFlag)
			{
				if(CallbackClick != null)
				{
					CallbackClick();
				}
				_plateFlag = false;
			}
		}
	}
}
