/*
 * Shows the level-up error popup. Init sets the title and error text, then moves the "Top" and
 * "Center" children to fixed y positions.
 */
using UnityEngine;
namespace Stage
{
	public class RoomPopupLevelupError : MonoBehaviour {
	
		private const string OBJ_TOP = "Top";
		private const string OBJ_CENTER = "Center";
		
		private const float TOP_POSITION = 12f;
		private const float CENTER_POSITION = 18f;

		[SerializeField] private UILabel _labelTitle;
		[SerializeField] private UILabel _labelError;

		public void Init()
		{
			_labelTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0056);
			_labelError.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0093);
			
			// FindChild looks the child up by name each time. Copying through a Vector2 keeps x
			// and sets y, and writing it back sets z to 0.
			Vector2 topPos = base.gameObject.transform.FindChild(OBJ_TOP).localPosition;
			topPos.y = TOP_POSITION;
			base.gameObject.transform.FindChild(OBJ_TOP).localPosition = topPos;
			
			Vector2 centerPos = base.gameObject.transform.FindChild(OBJ_CENTER).localPosition;
			centerPos.y = CENTER_POSITION;
			base.gameObject.transform.FindChild(OBJ_CENTER).localPosition = centerPos;
		}
	}
}
