/*
 * One grid row of costume panels. Init stores the parent popup and panel count, CreateLine
 * instantiates that many panels, and SetData maps a row index onto the shared costume list, hiding
 * panels past its end.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class CostumeSelectPanelLine : MonoBehaviour
	{
		[SerializeField]
		private GameObject _prefabSelectCostumePanel;

		[SerializeField]
		private UIGrid _uiGrid;

		private CostumeSelectPopup _parentPopup;

		private int _maxPanelNum;

		public void Init(CostumeSelectPopup popup, int panel_num)
		{
			_parentPopup = popup;
			_maxPanelNum = panel_num;
		}

		/// <summary>
		/// Relies on Init having run, since the panel count and parent come from it; Reposition
		/// lays out the new children.
		/// </summary>
		public void CreateLine()
		{
			for (int i = 0; i < _maxPanelNum; i++)
			{
				GameObject obj = NGUITools.AddChild(_uiGrid.gameObject, _prefabSelectCostumePanel);
				CostumeSelectPanel component = obj.GetComponent<CostumeSelectPanel>();
				if (!(component == null))
				{
					component.parentPopup = _parentPopup;
				}
			}
			_uiGrid.Reposition();
		}

		/// <summary>
		/// Returns at once on a null list; otherwise every child panel is either hidden or
		/// refilled.
		/// </summary>
		public void SetData(List<ObscuredInt> costume_id_list, int line_index, int unit_id, int serial_index, int select_costume_id)
		{
			if (costume_id_list == null)
			{
				return;
			}
			for (int i = 0; i < _uiGrid.transform.childCount; i++)
			{
				Transform child = _uiGrid.transform.GetChild(i);
				if (!(child == null))
				{
					CostumeSelectPanel component = child.GetComponent<CostumeSelectPanel>();
					if (!(component == null))
					{
						// Flat index into the list, e.g. 4 panels per row, row 2, child 1 gives 9;
						// rows past the list end hide all their panels.
						int costumeIndex = _maxPanelNum * line_index + i;
						if (costumeIndex >= costume_id_list.Count)
						{
							component.gameObject.SetActive(false);
							continue;
						}
						component.gameObject.SetActive(true);
						int costumeId = costume_id_list[costumeIndex];
						// The parent popup handles the selected panel, including its set icon;
						// other panels have the icon turned off.
						if (select_costume_id == costumeId)
						{
							_parentPopup.ChangeSelectPanel(component);
						}
						else
						{
							component.SetActiveSetIcon(false);
						}
						MasterDressData.DressData dressData = SingletonMonoBehaviour<MasterDataManager>.instance.masterDressData.Get(costumeId);
						component.unitId = unit_id;
						component.unitSerialIndex = serial_index;
						component.costumeId = costumeId;
						component.SetCostumeName(dressData.name);
						component.SetThumbnail(SingletonMonoBehaviour<CostumeSelectManager>.instance.GetCostumeIcon(costumeId));
					}
				}
			}
		}
	}
}
