/*
 * Confirmation popup for spending one stamina item. Init previews the recovery and loads the icon.
 * OK locks both buttons and sends a use request through NetworkManager.Connect, and the callbacks
 * close the dialog before acting. On success, the list row's count is refreshed, the list rechecks
 * maximum stamina, and a result dialog opens with the before values the task reported. On certain
 * error codes, the item list opens a warning popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Stage
{
	public class UIUseItemDialog : PopupDialog
	{

		IconDownloadManager iconDownloadManager;

		[SerializeField] WorkItemData.ItemData _itemData;

		[SerializeField] UILabel _labelNameItem;
		[SerializeField] UILabel _labelCommentItem;
		[SerializeField] UILabel _labelShojisuu;
		[SerializeField] UILabel _labelBeforeStamina;
		[SerializeField] UILabel _labelAfterStamina;
		[SerializeField] UI2DSprite _spriteIcon;

		[SerializeField] UIButton _buttonOk;
		[SerializeField] UIButton _buttonCancel;

		[SerializeField] GameObject _prefabUIResultItemDialog;

		[SerializeField] UILabel _labelExplainLine1;
		[SerializeField] UILabel _labelExplainLine2;

		UIListItem _uiListItem;
		System.Action _actionFinishResultItem;
		bool _disableUseContinuity = false;

		int _beforeStamina;
		int _beforeNumItem;

		IconDownloadManager IconDownloadManager {
			get {
				if (iconDownloadManager == null) {
					GameObject go = GameObject.Find("IconDownloadManager");
					iconDownloadManager = go.GetComponent<IconDownloadManager>();
				}
				return iconDownloadManager;
			}
		}

		public Action actionFinishResultItem {
			set { _actionFinishResultItem = value; }
		}

		public bool disableUseContinuity {
			set { _disableUseContinuity = value; }
		}

		public void Init(WorkItemData.ItemData item, UIListItem uiListItem)
		{
			WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;
			_actionFinishResultItem = null;
			// Resets caller settings, so actionFinishResultItem and disableUseContinuity must be
			// assigned after Init.
			_disableUseContinuity = false;

			_itemData = item;
			_labelNameItem.text = item.GetName();

			MasterDataManager masterDataManager = MasterDataManager.instance;
			_labelExplainLine1.text = masterDataManager.GetStaticText(StaticText.TextId.Item0035);
			_labelExplainLine2.text = masterDataManager.GetStaticText(StaticText.TextId.Item0036);

			// Stays empty for effect types other than the two stamina kinds, which leaves the
			// placeholder blank and the after-stamina label unchanged.
			string effectStr = string.Empty;
			if (item.GetEffectType1() == (int)GameDefine.eItemEffectType.Stamina_Plus_Absolute)
			{
				effectStr = item.GetEffectValue1().ToString();
			}
			else if (item.GetEffectType1() == (int)GameDefine.eItemEffectType.Stamina_Plus_Percent)
			{
				effectStr = item.GetEffectValue1().ToString() + "%";
			}

			_labelCommentItem.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Item0021), effectStr);
			_labelShojisuu.text = item.num + "個";
			_labelBeforeStamina.text = userData.GetStamina().ToString();

			if (item.GetEffectType1() == (int)GameDefine.eItemEffectType.Stamina_Plus_Absolute)
			{
				// The preview is current stamina plus the flat value; no cap at the maximum is
				// applied here.
				int nowVal = userData.GetStamina() + item.GetEffectValue1();
				_labelAfterStamina.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Common0078), nowVal, item.GetEffectValue1());
			}
			else if (item.GetEffectType1() == (int)GameDefine.eItemEffectType.Stamina_Plus_Percent)
			{
				// Percent effects scale the maximum and round up: a maximum of 75 at 10% gives
				// ceil(7.5) = 8, shown as current stamina plus 8.
				int recoveryQuantity = Mathf.CeilToInt(userData.staminaMax * item.GetEffectValue1() * 0.01f);
				int nowVal = userData.GetStamina() + recoveryQuantity;
				_labelAfterStamina.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Common0078), nowVal, recoveryQuantity);
			}

			int iconId = item.GetId();
			IconDownloadManager.RequestGetSprite2(iconId, IconDownloadManager.DownloadType.ItemIcon, (sprite, id) => {
				if (iconId == id)
				{
					_spriteIcon.sprite2D = sprite;
				}
			});

			_uiListItem = uiListItem;
		}

		public void OnButtonPressed(UnityEngine.Object button)
		{
			switch (button.name)
			{
				case "ButtonCancel":
					CloseDialog();
					break;
				case "ButtonOK":
					// Buttons are disabled so a second tap cannot start another request while the
					// first is pending.
					StartCoroutine(StartItemUseApi());
					_buttonOk.isEnabled = false;
					_buttonCancel.isEnabled = false;
					break;
			}
		}

		IEnumerator StartItemUseApi()
		{
			// Blocks back-key closes until the task reports the before values; other closes still
			// work.
			_closable = false;

			ItemUseRecoveryTask task = new ItemUseRecoveryTask((beforeNumItem, beforeStamina) => {
				_beforeNumItem = beforeNumItem;
				_beforeStamina = beforeStamina;
				_closable = true;
			});
			task.SetParameter(_itemData.GetId(), 1);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
				task,
				this.CallbackSuccessItemUseApi,
				null,
				this.CallbackErrorItemUseApi
			));
		}

		void CallbackSuccessItemUseApi(Cute.NetworkTask.ResultCode result)
		{
			// The close callback runs after the reverse tween. It then refreshes the row, rechecks
			// the list, and opens the result under the same parent.
			CloseDialog(() => {
				_uiListItem.UpdateNum(_itemData.num);

				ItemList itemList = FindObjectOfType<ItemList>();
				itemList.CheckStaminaMax();

				GameObject go = NGUITools.AddChild(transform.parent.gameObject, _prefabUIResultItemDialog);
				UIResultItemDialog dialog = go.GetComponent<UIResultItemDialog>();
				// The before values come from the task callback; assigning the finish action after
				// Init keeps it from being cleared.
				dialog.Init(_itemData, _uiListItem, _beforeStamina, _beforeNumItem, _disableUseContinuity);
				dialog.actionFinishResultItem = _actionFinishResultItem;
			});
		}

		void CallbackFailItemUseApi(Cute.NetworkTask.ResultCode error)
		{
			CloseDialog();
		}

		void CallbackErrorItemUseApi (int errorCode)
		{
			CloseDialog(() => {
				// Code 2102 opens the stamina-max warning and 2053 the use-limit error; any other
				// code just closes the dialog.
				if (errorCode == 2102)
				{
					_uiListItem.ItemList.OpenPopupStaminaMaxWarning();
				}
				else if (errorCode == 2053)
				{
					_uiListItem.ItemList.OpenPopupUseLimitOverError();
				}
			});
		}
	}
}
