/*
 * Sets the warning text from static text according to the event type: Caravan and Party each have
 * their own text, and any other type leaves the label unchanged.
 */
using UnityEngine;

namespace Stage
{
	public class EventRewardIdowWarningLabel : MonoBehaviour
	{
		[SerializeField]
		private UILabel _warningLabel;
		
		public void SetWarningLabel(EventDefine.eEventType eventType)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			switch (eventType)
			{
			case EventDefine.eEventType.Caravan:
				_warningLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Idle0152);
				break;
				
			case EventDefine.eEventType.Party:
				_warningLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Idle0153);
				break;
			}
		}
	}
}
