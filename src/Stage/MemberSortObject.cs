/*
 * Holds inspector references to a sort popup, its sort and order buttons and their two labels, and
 * returns each one through a getter with no other logic.
 */
using UnityEngine;

namespace Stage
{
	public class MemberSortObject : MonoBehaviour 
	{
		[SerializeField]
		private GameObject _memberPopupSort;
		[SerializeField]
		private GameObject _sortButton;
		[SerializeField]
		private GameObject _orderButton;
		[SerializeField]
		private UILabel _sortLabel;
		[SerializeField]
		private UILabel _orderLabel;

		public GameObject GetPopupSort()
		{
			return _memberPopupSort;
		}

		public GameObject GetSortButton()
		{
			return _sortButton;
		}

		public GameObject GetOrderButton()
		{
			return _orderButton;
		}

		public UILabel GetSortLabel()
		{
			return _sortLabel;
		}

		public UILabel GetOrderLabel()
		{
			return _orderLabel;
		}
	}
}
