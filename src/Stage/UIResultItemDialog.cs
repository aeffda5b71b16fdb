/*
 * Result popup shown after one item use. Init shows the item count and stamina before and after,
 * with the gain as the difference, and picks between the continue and finish button sets. OK
 * closes the popup and opens a fresh use dialog for the same item under the same parent. Cancel
 * closes it and runs the finish action, if one was set.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class UIResultItemDialog : PopupDialog
	{
		[SerializeField] UILabel _labelCommentItem;
		[SerializeField] UILabel _labelBeforeShojisuu;
		[SerializeField] UILabel _labelAfterShojisuu;
		[SerializeField] UILabel _labelBeforeStamina;
		[SerializeField] UILabel _labelAfterStamina;
		[SerializeField] UILabel _labelExplain;

		[SerializeField] GameObject _useContinueObjects;
		[SerializeField] GameObject _useEndObject;
		[SerializeField] GameObject _prefabUIUseItemDialog;

		WorkItemData.ItemData _itemData;
		UIListItem _uiListItem;

		System.Action _actionFinishResultItem;

		int _beforeStamina;
		int _beforeNumItem;

		public System.Action actionFinishResultItem {
			set { _actionFinishResultItem = value; }
		}

		public void Init(WorkItemData.ItemData itemData, UIListItem uiListItem, int beforeStamina, int beforeNumItem, bool disableUseContinuity)
		{
			MasterDataManager masterDataManager = MasterDataManager.instance;
			// Cleared here, so callers assign actionFinishResultItem after Init.
			_actionFinishResultItem = null;
			_beforeStamina = beforeStamina;
			_beforeNumItem = beforeNumItem;

			_labelExplain.text = masterDataManager.GetStaticText(StaticText.TextId.Item0037);

			_itemData = itemData;
			int nowStamina = WorkDataManager.instance.userData.userData.GetStamina();
			// The gain is live stamina minus the value captured before the request; for example,
			// 40 - 25 shows 15.
			_labelCommentItem.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Item0022), _itemData.GetName(), (nowStamina - _beforeStamina).ToString());

			// Continuing is offered only while stamina is below maximum, items remain, and the
			// caller allowed it.
			if (nowStamina >= WorkDataManager.instance.userData.userData.staminaMax || _itemData.num == 0 || disableUseContinuity)
			{
				_useContinueObjects.SetActive(false);
				_useEndObject.SetActive(true);
			}
			else
			{
				_useContinueObjects.SetActive(true);
				_useEndObject.SetActive(false);
			}


			_labelBeforeShojisuu.text = _beforeNumItem.ToString();
			_labelBeforeStamina.text = _beforeStamina.ToString();
			_labelAfterShojisuu.text = _itemData.num.ToString();

			_labelAfterStamina.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Common0078), nowStamina, nowStamina - beforeStamina);

			_uiListItem = uiListItem;
		}

		public void OnButtonPressed(UnityEngine.Object button)
		{
			switch (button.name)
			{
				case "ButtonCancel":
					if (_actionFinishResultItem == null)
					{
						CloseDialog();
					}
					else
					{
						CloseDialog(_actionFinishResultItem);
					}
					break;
				case "ButtonOK":
					CloseDialog(() => {
						// Runs from OnClose before Destroy, so the parent is still reachable. The
						// new dialog gets no finish action or continuity flag, which leaves both
						// at Init's defaults.
						GameObject go = NGUITools.AddChild(transform.parent.gameObject, _prefabUIUseItemDialog);
						UIUseItemDialog dialog = go.GetComponent<UIUseItemDialog>();
						dialog.Init(_itemData, _uiListItem);
					});
					break;
			}
		}
	}
}
