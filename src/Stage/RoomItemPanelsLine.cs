/*
 * Keeps a fixed row of four item panels under a grid parent and feeds them item data. Init must
 * run first: it instantiates one panel per slot from the storehouse or gift prefab, initialises
 * each panel and asks the grid to reposition. SetRoomItemDatas then fills the leading slots and
 * hides the rest. The two update methods find panels by item id, with level -1 matching any level,
 * and change their possession counts.
 */
using UnityEngine;

namespace Stage
{
	public class RoomItemPanelsLine : MonoBehaviour 
	{
		private const int MAX_PANEL_NUMBER = 4;

		private RoomItemPanel[] _roomItemPanel = new RoomItemPanel[MAX_PANEL_NUMBER];
		[SerializeField] private GameObject _parentPanel;
		[SerializeField] private GameObject _prefabRoomItemPanel;
		[SerializeField] private GameObject _prefabIdolGiftPanel;
		private RoomPopupStorehouse.ePopupType _popupType = RoomPopupStorehouse.ePopupType.STOREHOUSE;

		void Start()
		{
		}

		public void Init(RoomPopupStorehouse.ePopupType popupType = RoomPopupStorehouse.ePopupType.STOREHOUSE)
		{
			_popupType = popupType;

			for (int i = 0; i < MAX_PANEL_NUMBER; i++) 
			{
				switch (_popupType) 
				{
					case RoomPopupStorehouse.ePopupType.STOREHOUSE: {
						_roomItemPanel[i] = RoomUtil.CreatePrefab(_prefabRoomItemPanel, _parentPanel).GetComponent<RoomItemPanel>();
						break;
					}
					case RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE: {
						_roomItemPanel[i] = RoomUtil.CreatePrefab(_prefabIdolGiftPanel, _parentPanel).GetComponent<RoomItemPanel>();
						break;
					}
				}

			    _roomItemPanel[i].Init();

				// Setting repositionNow on each pass asks the grid to lay out its children again,
				// so it includes the panel just added.
				UIGrid uiGrid = _parentPanel.GetComponent<UIGrid>();
				uiGrid.repositionNow = true;
			}
		}

		public void SetRoomItemDatas(int[] roomItemIds = null, int[] roomItemPossession = null, int[] roomItemLevel = null, RoomPopupStorehouse.ePopupType popupType = RoomPopupStorehouse.ePopupType.NONE, bool isOtherRoomItem = false, short[] roomItemSetFlag = null)
		{
			// Branch order matters. With possession data, panels get counts, an optional level (-1
			// when absent) and a per-item set flag (-1 when absent). With only levels, they get -1
			// possession and a -1 flag. With neither, the whole row is hidden. The supplied arrays
			// must be at least as long as roomItemIds, which holds at most four ids.
			if (roomItemIds != null && roomItemPossession != null)
			{
				gameObject.SetActive(true);

				int itemNum = roomItemIds.Length;
				int setFlag = -1;
				for (int i = 0; i < itemNum; i++) 
				{
					_roomItemPanel[i].SetActive(true);

					setFlag = (roomItemSetFlag != null) ? roomItemSetFlag[i] : -1; 
					if (roomItemLevel == null)
					{
						_roomItemPanel[i].SetAllData(roomItemIds[i], roomItemPossession[i], -1, popupType, isOtherRoomItem, setFlag);
					}
					else
					{
						_roomItemPanel[i].SetAllData(roomItemIds[i], roomItemPossession[i], roomItemLevel[i], popupType, isOtherRoomItem, setFlag);
					}
				}

				// Example: three ids fill slots 0 to 2, and this loop hides slot 3, so data from a
				// longer earlier list does not stay visible.
				for (int i = itemNum; i < _roomItemPanel.Length; i++)
				{
					_roomItemPanel[i].SetActive(false);
				}
			}
			else if (roomItemIds != null && roomItemLevel != null)
			{
				gameObject.SetActive(true);

				int itemNum = roomItemIds.Length;
				for (int i = 0; i < itemNum; i++)
				{
					_roomItemPanel[i].SetActive(true);
					_roomItemPanel[i].SetAllData(roomItemIds[i], -1, roomItemLevel[i], popupType, isOtherRoomItem, -1);
				}

				for (int i = itemNum; i < _roomItemPanel.Length; i++)
				{
					_roomItemPanel[i].SetActive(false);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}

		}

		public void SetActive(bool flag)
		{
			gameObject.SetActive(flag);
			    
			for (int i = 0; i < _roomItemPanel.Length; i++)
			{
				_roomItemPanel[i].SetActive(flag);
			}
		}

		public bool UpdatePanelWithAddPossession(int add, int itemID, int itemLv = -1)
		{
			// Adds the delta to the first matching panel's count, so a count of 3 with add -1
			// becomes 2. Returns false when no panel matches.
			RoomItemPanel panel = SearchPanel(itemID, itemLv);
			if (panel != null)
			{
				panel.UpdatePossessionNum(panel.roomItemPossessionNum + add);
                return true;
            }
            return false;
		}

		public void UpdateAllPanelWithSetPossession(int num, int itemID, int itemLv = -1)
		{
			// Unlike SearchPanel, this skips hidden panels. Matching visible panels receive the
			// absolute count num, and every other visible panel gets PanelUpdateForShop instead.
			int count = _roomItemPanel.Length;
			for (int i = 0; i < count; i++)
			{
				if (!_roomItemPanel[i].gameObject.activeSelf)
				{
					continue;
				}

				if (itemID == _roomItemPanel[i].roomItemId)
				{
					if (	(itemLv == -1)
							||
							(itemLv == _roomItemPanel[i].roomItemLevel)
							)
					{
						_roomItemPanel[i].UpdatePossessionNum(num);
						continue;
					}
				}

				_roomItemPanel[i].PanelUpdateForShop();
			}
		}

		private RoomItemPanel SearchPanel(int itemID, int itemLv = -1)
		{
			// Returns the first match in slot order, including hidden panels.
			int count = _roomItemPanel.Length;
			for (int i = 0; i < count; i++)
			{
				if (itemID == _roomItemPanel[i].roomItemId)
				{
					if (	(itemLv == -1)
					 	||
					 	(itemLv == _roomItemPanel[i].roomItemLevel)
					 	)
					{
						return _roomItemPanel[i];
					}
				}
			}
			
			return null;
		}
	}
}
