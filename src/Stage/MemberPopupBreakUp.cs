/*
 * Hands out its serialized unit label to callers.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPopupBreakUp : MonoBehaviour {

		[SerializeField] UILabel _breakUpUnitLabel;
		
		public UILabel GetUnitLabel()
		{
			return _breakUpUnitLabel;
		}
	}
}
