/*
 * One row of the item list. SetItemData looks the item up in the work data, fills the thumbnail,
 * labels and limit date, and enables or disables the use button. SetPlateType shows the button
 * group for the list's view type and wires its click once. A click either opens a use or detail
 * dialog as a child of the ItemList object, or switches the scene view. UpdateNum keeps the owned
 * count in step after use; once it reaches zero, it drops the item and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Stage
{
public class UIListItem : MonoBehaviour {

	/// <summary>
	/// Zero-pads the id to five digits, so id 42 loads Item/item_00042_s.
	/// </summary>
	const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";

	[SerializeField] GameObject _prefabUIUseItemDialog;
	[SerializeField] GameObject _prefabUIDetailItemDialog;

	[SerializeField] UIButton _buttonUseItem;
	[SerializeField] UIButton _buttonCommunityItem;
	[SerializeField] UIButton _buttonDetailItem;
	[SerializeField] UIButton _buttonGachaItem;
	[SerializeField] UIButton _buttonRehearsalItem;
	[SerializeField] UIButton _buttonTrainerItem;
	[SerializeField] UILabel _labelItemName;
	[SerializeField] UILabel _labelShojisuu;
	[SerializeField] UILabel _labelComment;
	[SerializeField] UILabel _labelMaxShojisuu;
	[SerializeField] UILabel _labelItemLimitDate;

	[SerializeField] GameObject _objectsConsumeItem;
	[SerializeField] GameObject _objectsTrainingItem;
	[SerializeField] GameObject _objectsGachaItem;
	[SerializeField] GameObject _objectsRehearsalItem;
	[SerializeField] GameObject _objectsTrainerItem;
	[SerializeField] UI2DSprite _spriteThumb;
	[SerializeField] UISprite _plateFrame;

	/// <summary>
	/// Run after the detail dialog is opened; set through SetOpenCallback.
	/// </summary>
	System.Action _openCallback;

	WorkItemData.ItemData _itemData;
	ItemList _itemList;

	System.Action _actionFinishResultItem;
	System.Action _actionCloseDialog;
	/// <summary>
	/// Passed to the use dialog, which carries it into the result dialog.
	/// </summary>
	bool _disableUseContinuity = false;

	GameDefine.eItemEffectType _effectType = GameDefine.eItemEffectType.Exp_Plus;

	public ItemList ItemList
	{
		get { return _itemList; }
	}

	public System.Action actionFinishResultItem {
		set { _actionFinishResultItem = value; }
	}
	public System.Action actionCloseDialog {
		set { _actionCloseDialog = value; }
	}

	public bool disableUseContinuity {
		set { _disableUseContinuity = value; }
	}

	public GameDefine.eItemEffectType effectType {
		get { return _effectType; }
	}

	void Start ()
	{
		// Found in Start; UpdateNum searches again if it is still null when called.
		_itemList = FindObjectOfType<ItemList>();
	}

	public void Init ()
	{
		ResourcesManager.ResizeUISpriteSliced(_plateFrame);
		// Clears the finish callback and continuity flag; callers set them again after Init when
		// needed.
		_actionFinishResultItem = null;
		_disableUseContinuity = false;
	}

	public void SetPlateType (ItemList.ItemViewType itemViewType, GameDefine.eItemEffectType effectType)
	{
		UIButton button = null;
		EventDelegate ed = null;

		this._effectType = effectType;
		// Activates the group and, only when the button has no click handler yet, adds one that
		// calls OnButtonPressed with the button's GameObject, so repeated SetPlateType calls do
		// not add duplicates.
		Action<GameObject, UIButton> SetActiveButton = (obj, btn) => {
			obj.SetActive(true);				
			if (btn.onClick.Count < 1) {
				button = btn;
				ed = new EventDelegate(this,"OnButtonPressed");
				ed.parameters[0] = new EventDelegate.Parameter(button.gameObject, null);
				button.onClick.Add(ed);
			}
		};

		switch (itemViewType)
		{
			case ItemList.ItemViewType.Consume:
				// Story_Open consumables show the community button instead of the use button; both
				// share the consume group.
				if (this._effectType == GameDefine.eItemEffectType.Story_Open)
				{
					_buttonUseItem.gameObject.SetActive(false);
					_buttonCommunityItem.gameObject.SetActive(true);
					SetActiveButton(_objectsConsumeItem, _buttonCommunityItem);
					_objectsTrainingItem.SetActive(false);
					_objectsGachaItem.SetActive(false);
					_objectsRehearsalItem.SetActive(false);
					_objectsTrainerItem.SetActive(false);
				}
				else
				{
					_buttonUseItem.gameObject.SetActive(true);
					_buttonCommunityItem.gameObject.SetActive(false);
					SetActiveButton(_objectsConsumeItem, _buttonUseItem);
					_objectsTrainingItem.SetActive(false);
					_objectsGachaItem.SetActive(false);
					_objectsRehearsalItem.SetActive(false);
					_objectsTrainerItem.SetActive(false);
				}
				break;
			// Training items use the detail button, which opens the detail dialog rather than
			// spending the item.
			case ItemList.ItemViewType.Training:
				SetActiveButton(_objectsTrainingItem, _buttonDetailItem);
				_objectsConsumeItem.SetActive(false);
				_objectsGachaItem.SetActive(false);
				_objectsRehearsalItem.SetActive(false);
				_objectsTrainerItem.SetActive(false);
				break;
			case ItemList.ItemViewType.Chicket:
				SetActiveButton(_objectsGachaItem, _buttonGachaItem);
				_objectsConsumeItem.SetActive(false);
				_objectsTrainingItem.SetActive(false);
				_objectsRehearsalItem.SetActive(false);
				_objectsTrainerItem.SetActive(false);
				break;
			case ItemList.ItemViewType.Rehearsal:
				SetActiveButton(_objectsRehearsalItem, _buttonRehearsalItem);
				_objectsConsumeItem.SetActive(false);
				_objectsTrainingItem.SetActive(false);
				_objectsGachaItem.SetActive(false);
				_objectsTrainerItem.SetActive(false);
				break;
			case ItemList.ItemViewType.Trainer:
				SetActiveButton(_objectsTrainerItem, _buttonTrainerItem);
				_objectsConsumeItem.SetActive(false);
				_objectsTrainingItem.SetActive(false);
				_objectsGachaItem.SetActive(false);
				_objectsRehearsalItem.SetActive(false);
				break;
		}
	}

	public void SetItemData (int itemId)
	{
		WorkDataManager workDataManager = WorkDataManager.instance;
		MasterDataManager masterDataManager = MasterDataManager.instance;

		// An id missing from the dictionary skips all updates below.
		if (workDataManager.itemData.dictionary.TryGetValue(itemId, out _itemData))
		{
			int itemAssetId = _itemData.GetId();
			var tex = ResourcesManager.instance.LoadObject<Texture2D>(string.Format(ITEM_ASSET_PATH, itemAssetId));
			_spriteThumb.sprite2D = Sprite.Create(tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);

			_labelMaxShojisuu.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Item0008), _itemData.GetLimitNum(), masterDataManager.masterItemData.GetAddTextData(itemAssetId));
			_labelItemName.text = _itemData.GetName();
			_labelComment.text = _itemData.GetComment();
			UpdateNum(_itemData.num);

			// Story_Open items stay usable regardless of stamina; for every other item the use
			// button is disabled once stamina is at or above its maximum.
			if (_itemData.GetEffectType1() == (int)GameDefine.eItemEffectType.Story_Open)
			{
				SetEnableUseButton(true);
			}
			else
			{
				WorkUserData.UserData userData = workDataManager.userData.userData;
				if (userData.GetStamina() >= userData.staminaMax)
				{
					SetEnableUseButton(false);
				}
				else
				{
					SetEnableUseButton(true);
				}
			}

			// A positive limit date shows the expiry label in user local time; zero or less hides
			// it.
			if (_itemData.useLimitDate > 0)
			{
				string text = masterDataManager.GetStaticText(StaticText.TextId.Item0038);
				_labelItemLimitDate.gameObject.SetActive(true);
				_labelItemLimitDate.text = string.Format(text, TimeUtil.ToUserLocalTime(_itemData.useLimitDate));
			}
			else
			{
				_labelItemLimitDate.gameObject.SetActive(false);
			}
		}
	}

	public void UpdateNum (int num)
	{

		// Example: num 3 shows 3 followed by the item's unit text from master data.
		if (num > 0)
		{
			_labelShojisuu.text = num + MasterDataManager.instance.masterItemData.GetAddTextData(_itemData.GetId());
		}
		else
		{
			// At zero the item leaves the work dictionary, and the list is rebuilt and then
			// rechecks the stamina maximum.
			WorkDataManager.instance.itemData.dictionary.Remove(_itemData.GetId());

			if (_itemList == null)
			{
				_itemList = FindObjectOfType<ItemList>();
			}
			_itemList.ResetScrollView(() => { _itemList.CheckStaminaMax(); });
		}
	}

	public void SetEnableUseButton (bool enable)
	{
		// Only the use button is affected; the community button used for Story_Open items stays
		// enabled.
		_buttonUseItem.isEnabled = enable;
	}

	public void OnButtonPressed(GameObject button)
	{
		switch (button.name)
		{
			case "ButtonUseItem":

				// Dialogs become children of the ItemList object, so _itemList must be set by
				// Start or UpdateNum before a click.
				GameObject dialogObject = NGUITools.AddChild(_itemList.gameObject, _prefabUIUseItemDialog);
				UIUseItemDialog dialog = dialogObject.GetComponent<UIUseItemDialog>();
				// Init resets the dialog's callback and continuity flag, so these two assignments
				// must come after it.
				dialog.Init(_itemData, this);
				dialog.actionFinishResultItem = _actionFinishResultItem;
				dialog.disableUseContinuity = _disableUseContinuity;
				break;
			case "ButtonDetailItem":
				GameObject obj = NGUITools.AddChild(_itemList.gameObject, _prefabUIDetailItemDialog);
				UIDetailItemDialog detailItemDialog = obj.GetComponent<UIDetailItemDialog>();
				detailItemDialog.Init(_itemData);
				detailItemDialog.actionClosePopup = _actionCloseDialog;
				obj.GetComponent<UIDetailItemDialog>().Init(_itemData);

				if (_openCallback != null)
				{
					_openCallback();
				}
				break;
			// The gacha, rehearsal, trainer and community buttons only change the view; nothing is
			// used from here.
			case "ButtonGachaItem":
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Select);
				break;
			case "ButtonRehearsalItem":
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Select);
				break;
			case "ButtonTrainerItem":
				gameObject.AddComponent<MemberManager>();
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Member_Top);
				break;
			case "ButtonCommunityItem":

				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Special);
				break;
		}
	}

	public void SetOpenCallback(System.Action callback)
	{
		_openCallback = callback;
	}
}
}
