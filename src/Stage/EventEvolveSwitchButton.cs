/*
 * Two-tab switch between the before-evolution and after-evolution views. Each button part forwards
 * a press with its tag to OnClick. OnClick tells the idol list to redraw in that mode, then
 * SetDispType updates which tab shows its "on" image and plays the enter sound. Start tags the
 * parts and selects Before without a sound.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 覚醒前後で表示内容を切り替えるスイッチボタン
	/// </summary>
	public class EventEvolveSwitchButton : MonoBehaviour
	{
		public enum eDispType
		{
			Before,
			After,
		}

		[SerializeField]
		private EventRewardIdolList _idolList;

		[SerializeField]
		private EventEvolveSwitchButtonParts _button1;

		[SerializeField]
		private EventEvolveSwitchButtonParts _button2;

		/// <summary>
		/// Starts at the default value Before.
		/// </summary>
		private eDispType _currentType;

		void Start ()
		{
			_button1.SetTag((int)eDispType.Before);
			_button2.SetTag((int)eDispType.After);

			// Forced because _currentType already equals Before by default, which would otherwise
			// skip the update. Forcing also keeps the sound from playing at start.
			SetDispType(eDispType.Before, true);
		}

		public void SetDispType(eDispType type, bool isForce = false)
		{
			// Selecting the current tab again changes nothing and plays no sound. OnClick has
			// still made the idol list redraw before reaching this point.
			if (!isForce && type == _currentType)
			{
				return;
			}

			switch (type)
			{
			case eDispType.Before:
				_button1.SetState(true);
				_button2.SetState(false);
				break;
			
			case eDispType.After:
				_button1.SetState(false);
				_button2.SetState(true);
				break;
			}

			_currentType = type;
			if (!isForce)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
			}
		}
				
		
		public void OnClick(int type)
		{
			switch ((eDispType)type)
			{
			case eDispType.Before:
				_idolList.OnClickBeforeButton();
				break;
			case eDispType.After:
				_idolList.OnClickAfterButton();
				break;
			}
			// The tag is cast straight to eDispType. A value other than Before or After triggers
			// no list call and no button change, but it is still stored as the current type.
			SetDispType((eDispType)type);
		}

		public void SetTabBefore()
		{
			// Toggles the first button's object off and on, and its state off and on, ending with
			// it shown as selected. It changes neither _currentType nor the second button.
			_button1.gameObject.SetActive(false);
			_button1.gameObject.SetActive(true);
			_button1.SetState(false);
			_button1.SetState(true);
		}
	}
}
