/*
 * Item detail popup. Init fills the name and comment labels and requests the item icon
 * asynchronously. The cancel button closes the popup and runs the close action set from outside,
 * if there is one.
 */
using System;
using UnityEngine;

namespace Stage
{
	public class UIDetailItemDialog : PopupDialog
	{

		IconDownloadManager iconDownloadManager;

		[SerializeField] UILabel _labelCommentItem;
		[SerializeField] UILabel _labelNameItem;
		[SerializeField] UI2DSprite _spriteThumbItem;

		System.Action _actionClosePopup;

		/// <summary>
		/// Resolved lazily from the scene object named IconDownloadManager and cached in the field.
		/// </summary>
		IconDownloadManager IconDownloadManager {
			get {
				if (iconDownloadManager == null) {
					GameObject go = GameObject.Find("IconDownloadManager");
					iconDownloadManager = go.GetComponent<IconDownloadManager>();
				}
				return iconDownloadManager;
			}
		}

		public Action actionClosePopup {
			set { _actionClosePopup = value; }
		}

		public void Init(WorkItemData.ItemData item)
		{
			_labelNameItem.text = item.GetName();
			_labelCommentItem.text = item.GetComment2();
			int iconId = item.GetId();

			IconDownloadManager.RequestGetSprite2(iconId, IconDownloadManager.DownloadType.ItemIcon, (sprite, id) => {
				// Ignores a callback for a different id, so a late download cannot overwrite this
				// dialog's icon.
				if (iconId == id)
				{
					_spriteThumbItem.sprite2D = sprite;
				}
			});
		}

		public void OnButtonPressed(UnityEngine.Object button)
		{
			switch (button.name)
			{
				case "ButtonCancel":
					if (_actionClosePopup != null)
					{
						CloseDialog(_actionClosePopup);
					}
					else
					{
						CloseDialog();
					}

					break;
			}
		}
	}
}
