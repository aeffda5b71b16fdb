/*
 * Records each opened popup in the scene's ViewBaseWithPopupManage list, when one exists, then
 * opens it.
 */
namespace Stage
{
	public class PopupManage : Popup
	{
		public override void Open ()
		{
			ViewBaseWithPopupManage popupManage = FindObjectOfType<ViewBaseWithPopupManage> ();
			if (popupManage) {
				popupManage._openPopupList.Add (this);
			}
			base.Open ();
		}
	}
}
