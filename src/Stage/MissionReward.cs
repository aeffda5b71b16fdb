/*
 * A singleton that creates the mission reward popup under itself and tracks whether it is showing,
 * so the back key can close it. SetRewardPopupData must run first, because the back-key handler
 * uses the popup while the flag is set.
 */
using UnityEngine;

namespace Stage 
{
	public class MissionReward : SingletonMonoBehaviour<MissionReward>
	{
		[SerializeField]
		private GameObject _prefabMissionRewardPopup;

		private MissionRewardPopup _rewardPopup;
		private bool _isActive=false;

		public bool isActive
		{
			set{ _isActive = value; }
			get{ return _isActive; }
		}

		public void SetRewardPopupData()
		{
			GameObject go = NGUITools.AddChild(gameObject, _prefabMissionRewardPopup);
			_rewardPopup = go.GetComponent<MissionRewardPopup>();
			_rewardPopup.Init();
			_rewardPopup.SetRewardData();
			_isActive = true;
		}

		public void SetOnCloseButtonCallback( System.Action pushCloseButtonCallback )
		{
			if( _rewardPopup != null ) {
				_rewardPopup._onPushCloseButtonCallback = pushCloseButtonCallback;
			}
		}

		public void OnPushBackKey() {
			if( !_isActive ) { return; }
			// The flag is cleared before closing, so a repeated back press does nothing.
			_isActive = false;
			_rewardPopup.OnCloseButton();
		}
	}
}
