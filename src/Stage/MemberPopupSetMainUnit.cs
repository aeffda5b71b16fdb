/*
 * Holds a serialized label for a unit name and hands it to callers, who set its text.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPopupSetMainUnit : MonoBehaviour
	{
		[SerializeField] private UILabel _unitNameLabel;

		public UILabel GetUnitNameLabel(){return _unitNameLabel;}

	}
}
