using UnityEngine;

namespace Stage{
	/// <summary>
	/// 확률 표시 전환 버튼.
	/// </summary>
	public class GachaRateSwitchButton : MonoBehaviour {
		[SerializeField] private GachaRateList _rateList;				//!< 루트 리스트
		[SerializeField] private GachaRateSwitchButtonParts _button1;	//!< 버튼 1
		[SerializeField] private GachaRateSwitchButtonParts _button2;	//!< 버튼 2

		private GachaRateList.eDispType _currentType;		//!< 현재 표시 타입

		/// <summary>
		/// 초기화 처리.
		/// </summary>
		void Start(){
			// The tags match the enum values Premium (1) and PremiumBonus (2), because OnClick
			// casts the tag straight to eDispType.
			this._button1.SetTag( 1 );
			this._button2.SetTag( 2 );

			// Forced so the first drawing happens even though _currentType starts as Premium's
			// neighbour None, and so no sound plays when the popup opens.
			this.SetDispType( GachaRateList.eDispType.Premium, true );
		}

		/// <summary>
		/// 표시 타입을 설정합니다.
		/// </summary>
		public void SetDispType( GachaRateList.eDispType type, bool isForce = false ){
			// 강제 플래그가 없으면 같은 타입일 경우 중지시킨다.
			if( isForce == false && type == this._currentType ){
				return;
			}

			if( type == GachaRateList.eDispType.Premium ){
				this._button1.SetState( true );
				this._button2.SetState( false );
			}
			else if( type == GachaRateList.eDispType.PremiumBonus ){
				this._button1.SetState( false );
				this._button2.SetState( true );
			}

			this._currentType = type;

			// 강제 플래그가 없으면 사운드 재생.
			if( isForce == false ){
				// Only state changes made by the player play the enter sound; forced refreshes
				// stay silent.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
			}
		}

		/// <summary>
		/// 버튼을 클릭한 경우.
		/// </summary>
		/// <param name="type">타입</param>
		public void OnClick( int type ){
			// 리스트도 실제로 전환.
			if( type == (int)GachaRateList.eDispType.Premium ){
				this._rateList.OnClickNormalButton();
			}
			else if( type == (int)GachaRateList.eDispType.PremiumBonus ){
				this._rateList.OnClickBonusButton();
			}

			// Not forced, so pressing the view that is already active does nothing here and plays
			// no sound.
			this.SetDispType( (GachaRateList.eDispType)type );
		}
	}
}
