/*
 * Wraps an event reward idol list and an evolve switch button in one popup, forwarding the card
 * recommendation calls to the list.
 */
using UnityEngine;

namespace Stage
{
	/**
	* class EventRewardIdolPopup
	* note イベント報酬アイドルポップアップ
	**/
	public class EventRewardIdolPopup : MonoBehaviour
	{
		public enum eDispType
		{
			Idol = 0,
			Rate,
		};
		
		[SerializeField]
		private EventRewardIdolList _rootIdol;
		[SerializeField]
		private EventEvolveSwitchButton _switchButton;

		public void Start ()
		{
		}

		/// <summary>
		/// Creates the list objects, fills their data and shows the list, and only then sets the
		/// event type.
		/// </summary>
		public void SetIdolInfo(EventDefine.eEventType eventType)
		{		
			_rootIdol.CreateObj();
			_rootIdol.SetIdolInfoData();
			_rootIdol.gameObject.SetActive(true);
			_rootIdol.SetEventType(eventType);
		}
	
		public void SetRecommendCardId(int order, int cardId)
		{
			_rootIdol.SetRecommendCardId(order, cardId);
		}

		public void ResetRecommendCardId()
		{
			_rootIdol.ResetRecommendCardId();
		}
		
		/// <summary>
		/// Switches the button to its before tab, then repositions the list's warning.
		/// </summary>
		public void SetTabBefore()
		{
			_switchButton.SetTabBefore();

			_rootIdol.SetWarningPosition();
		}
	}
}
