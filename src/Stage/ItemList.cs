/*
 * Lists the player's owned items for one item view as a wrapping scroll list. Init prunes
 * zero-count entries from the shared item dictionary, filters and sorts the rest by view type,
 * downloads each item's icon bundle, sets the title bar and builds plates through the InitPlate
 * and SetPlateData callbacks. InitForHealStamina and ResetScrollView rebuild the same filtered
 * list for other entry points. The filter pass also caches the user data that CheckStaminaMax
 * reads, so a filter must run before any stamina check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class ItemList : MonoBehaviour
	{
		/// <summary>
		/// Indexed by (int)_itemViewType, so its order must follow ItemViewType; for example
		/// Training (1) selects Lesson.
		/// </summary>
		private GameDefine.eItemCategory[] _itemCategories = new GameDefine.eItemCategory[]
		{
			GameDefine.eItemCategory.Heal, 
			GameDefine.eItemCategory.Lesson, 
			GameDefine.eItemCategory.Ticket, 
			GameDefine.eItemCategory.Lesson_Ticket,
			GameDefine.eItemCategory.Event,
			GameDefine.eItemCategory.Rehearsal_Ticket
		};
		/// <summary>
		/// Read by Init and by each filter pass to index the per-view category and title arrays.
		/// </summary>
		public ItemViewType _itemViewType;

		private List<WorkItemData.ItemData> _filterdItemData = new List<WorkItemData.ItemData>();
		private WorkUserData _workUserData;
		private WorkItemData _workItemData;

		[SerializeField]
		private UILabel _noPresentText;
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;
		[SerializeField]
		private Popup _instancePopupStaminaMaxWarning;

		/// <summary>
		/// Handed to every plate in InitPlate, so it must be set before the list is created.
		/// </summary>
		private System.Action _actionFinishUseItem;
		private bool _disableUseContinuity;

		private const float SCROLLBAR_POS_Y_ON_HEAL_STAMINA = 25f;
		private const int SCROLLBAR_HEIGHT_ON_HEAL_STAMINA = 390;
		private const int HEIGHT_POPUP_STAMINA_MAX_WARNING = 282;

		/// <summary>
		/// Holds one entry per ItemViewType, indexed by (int)_itemViewType; Rehearsal shares the
		/// ticket texts of Chicket.
		/// </summary>
		private StaticText.TextId[] _titleBarTitleStrings = new StaticText.TextId[6]
		{
			StaticText.TextId.Item0003,   // 消費アイテム
			StaticText.TextId.Item0004,   // トレーニング
			StaticText.TextId.Item0031,   // ならののみち
			StaticText.TextId.Item0028,   // 特訓/引退式
			StaticText.TextId.Item0031,
			StaticText.TextId.Item0031
		};   // ならののみち

		/// <summary>
		/// Parallel to _titleBarTitleStrings and indexed the same way.
		/// </summary>
		private StaticText.TextId[] _titleBarExplainStrings = new StaticText.TextId[6]
		{
			StaticText.TextId.Item0007,   // 消費アイテムの説明文
			StaticText.TextId.Item0014,   // シナリオを解放する　など
			StaticText.TextId.Item0032,   // ならののチケットの説明文 
			StaticText.TextId.Item0029,   // 特訓/引退式の説明文
			StaticText.TextId.Item0032,
			StaticText.TextId.Item0032
		};   // ならののチケットの説明文

		/// <summary>
		/// Pads the item id to five digits, for example 42 gives item_00042_s.unity3d.
		/// </summary>
		private const string ITEM_ASSET_NAME = "item_{0:00000}_s.unity3d";

		public IEnumerator Init()
		{
			// Cleared so a list built by Init does not carry over a heal-stamina callback.
			_actionFinishUseItem = null;
			_disableUseContinuity = false;


			/*----------------------------------------------------------------*/

			// 所持数で０の場合は、リストから除外する
			List<int> deleteList = new List<int>();

			// Ids are collected first and removed in a second loop, because removing from a
			// Dictionary while enumerating it throws.
			foreach (var data in SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary)
			{
				// The removal in the next loop acts on the shared WorkDataManager dictionary, not
				// only on this list.
				if (data.Value.num <= 0)
				{
					deleteList.Add(data.Value.GetId());
				}
			}

			foreach (var data in deleteList)
			{
				SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.Remove(data);
			}


			/*----------------------------------------------------------------*/

			UpdateFilterdItemData();

			// ダウンロードする画像の一覧を求める
			List<int> downloadAssetIds = new List<int>();

			for (int i = 0; i < _filterdItemData.Count; ++i)
			{
				// Keeps ids unique so each bundle is requested once.
				if (!downloadAssetIds.Contains(_filterdItemData[i].GetId()))
				{
					downloadAssetIds.Add(_filterdItemData[i].GetId());
				}
			}

			// アイテム画像をダウンロードする
			var requestList = new List<string>();

			for (int i = 0; i < downloadAssetIds.Count; ++i)
			{
				requestList.Add(string.Format(ITEM_ASSET_NAME, downloadAssetIds[i]));
			}

			// Waits for every bundle before building plates so each plate can load its icon.
			yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(requestList));

			// タイトルの置き換え
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			if (sceneManager)
			{
				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				sceneManager.SetTitleBarTitle(masterDataManager.GetStaticText(_titleBarTitleStrings[(int)_itemViewType]));
				sceneManager.SetTitleBarExplain(masterDataManager.GetStaticText(_titleBarExplainStrings[(int)_itemViewType]));
			}

			_wrapScrollManager.CreateList(_filterdItemData.Count, InitPlate, SetPlateData);

			if (_filterdItemData.Count == 0)
			{
				_noPresentText.gameObject.SetActive(true);
			}
			else
			{
				_noPresentText.gameObject.SetActive(false);
			}

			// Runs after CreateList so the plates exist for FindObjectsOfType to find.
			CheckStaminaMax();
		}

		private void UpdateFilterdItemData(bool isRemoveOpenStoryItem = false)
		{
			_filterdItemData.Clear();
			// Refreshes the cached user data that CheckStaminaMax reads.
			_workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData;
			_workItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

			// アイテムの種類で抽出する
			GameDefine.eItemCategory filterItemCategory = _itemCategories[(int)_itemViewType];
			
			foreach (KeyValuePair<int, WorkItemData.ItemData> workItemData in _workItemData.dictionary)
			{
				int category = (int)workItemData.Value.GetCategory();
				
				// 有効期限切れはスキップ
				if (workItemData.Value.IsOverUseLimitDate())
				{
					continue;
				}

				// のどかメモの使用時は物語解放アイテムは除く
				if (isRemoveOpenStoryItem 
					&& (int)workItemData.Value.GetEffectType1() == (int)GameDefine.eItemEffectType.Story_Open
					&& SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Item_Consume)
				{
					// Story_Open items are dropped only when asked and the current view is not
					// Item_Consume.
					continue;
				}

				switch (_itemViewType)
				{
				// Chicket and Rehearsal both accept Ticket (index 2) and Rehearsal_Ticket (index
				// 5); other views take only the category at their own index.
				case ItemViewType.Chicket:
					if (category == (int)_itemCategories[2] 
					||  category == (int)_itemCategories[5])
					{
						_filterdItemData.Add(workItemData.Value);
					}
					break;

				case ItemViewType.Rehearsal:
					if (category == (int)_itemCategories[2] 
					||  category == (int)_itemCategories[5])
					{
						_filterdItemData.Add(workItemData.Value);
					}
					break;

				default:
					if (category == (int)filterItemCategory)
					{
						_filterdItemData.Add(workItemData.Value);
					}
					break;
				}
			}

			// Sorts ascending by display order, so an item with order 3 comes before one with 7.
			_filterdItemData.Sort((WorkItemData.ItemData a, WorkItemData.ItemData b) =>
			                       {
				return (int)a.GetDispOrder( ) - (int)b.GetDispOrder( );
			});
		}

		private void InitPlate( GameObject plate )
		{
			UIListItem listItem = plate.GetComponent<UIListItem>();
			listItem.Init();

			// These values are copied onto the plate when it is initialised.
			listItem.actionFinishResultItem = _actionFinishUseItem;
			listItem.disableUseContinuity = _disableUseContinuity;

			// Only training plates get dialog callbacks, which freeze the scroll view while a
			// dialog is open.
			if (_itemViewType == ItemViewType.Training)
			{
				listItem.actionCloseDialog = CallbackCloseDialog;
				listItem.SetOpenCallback(CallbackOpenDialog);
			}
		}

		private void SetPlateData( GameObject obj, int index )
		{
			UIListItem listItem = obj.GetComponent<UIListItem>();

			int itemId = _filterdItemData[index].GetId();

			listItem.SetItemData(itemId);

			if (_filterdItemData.Count > 0)
			{
				// Derives the plate's view type as the category value minus one, for example
				// category value 3 gives ItemViewType value 2, Chicket.
				ItemViewType viewType = (ItemViewType)(_filterdItemData[index].GetCategory() - 1);
				int type = (int)_filterdItemData[index].GetEffectType1();
				GameDefine.eItemEffectType effectType = (GameDefine.eItemEffectType)type;

				listItem.SetPlateType(viewType, effectType);
			}
		}

		public bool CheckStaminaMax()
		{
			// Needs _workUserData from a prior filter pass; at or above maximum stamina, use
			// buttons are disabled.
			if (_workUserData.userData.GetStamina() >= (int)_workUserData.userData.staminaMax)
			{
				UIListItem[] listItemObjs = FindObjectsOfType<UIListItem>();
				foreach (UIListItem listItemObj in listItemObjs)
				{
					// The scan stops at the first Story_Open plate it reaches, and plates not yet
					// visited keep their button state.
					if(listItemObj.effectType == GameDefine.eItemEffectType.Story_Open)
					{
						break;
					}
					listItemObj.SetEnableUseButton(false);
				}
				// True tells the caller stamina is full.
				return true;
			}
			return false;
		}

		public void ResetScrollView(System.Action callBack = null)
		{
			// Passes true so Story_Open items drop out unless the current view is Item_Consume.
			UpdateFilterdItemData(true);
			_wrapScrollManager.RecreateScrollView(_filterdItemData.Count, true, callBack);

			if (_filterdItemData.Count == 0)
			{
				_noPresentText.gameObject.SetActive(true);
			}
			else
			{
				_noPresentText.gameObject.SetActive(false);
			}

		}

		/// <summary>
		/// Reuses this list as the stamina-heal picker: forces the Consume view, stores the
		/// callbacks before CreateList so InitPlate hands them to plates, then resizes both scroll
		/// bar widgets.
		/// </summary>
		public void InitForHealStamina(System.Action action, bool disableUseContinuity)
		{
			_actionFinishUseItem = action;
			_disableUseContinuity = disableUseContinuity;

			_itemViewType = ItemViewType.Consume;
			UpdateFilterdItemData(true);

			_wrapScrollManager.CreateList(_filterdItemData.Count, InitPlate, SetPlateData);

			UIScrollView scrollview = _wrapScrollManager.GetScrollView();

			UIWidget vScrollBarFore = scrollview.verticalScrollBar.foregroundWidget;
			Vector3 pos = vScrollBarFore.transform.localPosition;
			// Foreground and background get the same y of 25 and height of 390 so they stay
			// aligned.
			pos.y = SCROLLBAR_POS_Y_ON_HEAL_STAMINA;
			vScrollBarFore.transform.localPosition = pos;
			vScrollBarFore.height = SCROLLBAR_HEIGHT_ON_HEAL_STAMINA;

			UIWidget vScrollBarback = scrollview.verticalScrollBar.backgroundWidget;
			pos = vScrollBarback.transform.localPosition;
			pos.y = SCROLLBAR_POS_Y_ON_HEAL_STAMINA;
			vScrollBarback.transform.localPosition = pos;
			vScrollBarback.height = SCROLLBAR_HEIGHT_ON_HEAL_STAMINA;

			if (_filterdItemData.Count == 0)
			{
				_noPresentText.gameObject.SetActive(true);
			}
			else
			{
				_noPresentText.gameObject.SetActive(false);
			}

			_noPresentText.color = Color.white;
			CheckStaminaMax();
		}

		public void OpenPopupStaminaMaxWarning()
		{
			_instancePopupStaminaMaxWarning.height = HEIGHT_POPUP_STAMINA_MAX_WARNING;
			_instancePopupStaminaMaxWarning.buttonType = Popup.eButtonType.CLOSE;

			// Binds the popup's own Close method by name as the button handler.
			EventDelegate eventOk = new EventDelegate(_instancePopupStaminaMaxWarning, "Close");

			_instancePopupStaminaMaxWarning.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventOk);
			_instancePopupStaminaMaxWarning.Open();
		}

		// 使用回数制限エラーが起きた際の特別ポップアップを開く
		public void OpenPopupUseLimitOverError()
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			string title = masterDataManager.GetStaticText(StaticText.TextId.System0115);
			string message = masterDataManager.GetStaticText(StaticText.TextId.System0116);

			// Passes a callback that triggers a software reset instead of returning to this list.
			SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, (() => { 
				Cute.ISoftwareReset.SoftwareReset();
			}), true);
		}

		/// <summary>
		/// Its values index _itemCategories and both title arrays, so its six members must keep
		/// this order.
		/// </summary>
		public enum ItemViewType
		{
			Consume,
			Training,
			Chicket,
			Trainer,
			EventItem,
			Rehearsal,
		};

		#region callback_function
		/// <summary>
		/// Disables scrolling while a training plate's dialog is open; CallbackCloseDialog
		/// re-enables it.
		/// </summary>
		public void CallbackOpenDialog()
		{
			UIScrollView scrollview = _wrapScrollManager.GetScrollView();
			scrollview.enabled = false;
		}
		public void CallbackCloseDialog()
		{
			UIScrollView scrollview = _wrapScrollManager.GetScrollView();
			scrollview.enabled = true;			
		}

		#endregion
	}
}
