/*
 * Drives a wrapping scroll list of costume icons laid out four to a row. Init registers InitPlate
 * and SetPlateData as the scroll manager's row callbacks, and RecreateScrollView sizes the list
 * from the manager's visible costume IDs. SetInfo stores the unit and selected costume that every
 * row receives when SetPlateData fills it, so it should be called before rows are refreshed.
 * ChangeSelectPanel keeps a single highlighted panel by restoring the previous one.
 */
namespace Stage
{
	using System.Collections.Generic;
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

	public class CostumeSelectPopup : MonoBehaviour
	{
		//--------------------------------------------------
		// member
		//--------------------------------------------------
		private const int LINE_ICON_NUM = 4; 

		[SerializeField]
		private WrapScrollManager _wrapScrollManager;

		private CostumeSelectPanel _prevSelectPanel = null;
		private int _selectUnitId;
		private int _unitSerialIndex;
		private int _selectCostumeId;

		//--------------------------------------------------
		// public method
		//--------------------------------------------------
		public void Init()
		{
			CreateScrollList();
		}

		private void CreateScrollList()
		{
			// Hands the scroll manager the two callbacks it uses for row objects: one to build a
			// row, one to bind data to it.
			_wrapScrollManager.CreateList(
				1,
				new WrapScrollManager.InitPlate(InitPlate),
				new WrapScrollManager.PlateSetData(SetPlateData)
			);
		}

		public void InitPlate(GameObject plate)
		{
			CostumeSelectPanelLine costumePanelLine = plate.GetComponent<CostumeSelectPanelLine>();
			// Plates without the line component are left untouched.
			if (costumePanelLine == null) return;

			costumePanelLine.Init(this, LINE_ICON_NUM);
			costumePanelLine.CreateLine();
		}

		public void SetPlateData(GameObject plate, int index)
		{
			CostumeSelectPanelLine costumePanelLine = plate.GetComponent<CostumeSelectPanelLine>();
			if (costumePanelLine == null) return;

			List<ObscuredInt> costumeIdList = SingletonMonoBehaviour<CostumeSelectManager>.instance.visibleCostumeIdList;
			// Each row gets the whole visible list plus its own row index, together with the
			// stored unit and costume selection.
			costumePanelLine.SetData(costumeIdList, index, _selectUnitId, _unitSerialIndex, _selectCostumeId);
		}

		/// <summary>
		/// 初期情報設定
		/// </summary>
		public void SetInfo(int unit_id, int unit_serial_index, int select_costume_id)
		{
			_selectUnitId = unit_id;
			_unitSerialIndex = unit_serial_index;
			SetCostumeId(select_costume_id);
		}

		/// <summary>
		/// 制御下リスト表示を更新する
		/// </summary>
		public void RecreateScrollView()
		{
			// Rows needed for all icons, rounded up: 10 costumes / 4 = 2.5, so 3 rows. The float
			// cast matters, since integer division would give 2 and drop the last two icons. An
			// empty list gives 0 rows.
			int scrollItemNum = Mathf.CeilToInt(SingletonMonoBehaviour<CostumeSelectManager>.instance.visibleCostumeIdList.Count / (float)(LINE_ICON_NUM));
			_wrapScrollManager.RecreateScrollView(scrollItemNum);
		}

		/// <summary>
		/// 衣装ID設定
		/// </summary>
		public void SetCostumeId(int costume_id)
		{
			// Stores the converted ID rather than the raw one passed in, so rows compare against
			// the converted value.
			_selectCostumeId = DressUtil.ConvertRealCostumeId(costume_id);
		}

		/// <summary>
		/// 表示している衣装を切り替える
		/// </summary>
		public void ChangeSelectPanel(CostumeSelectPanel panel)
		{
			// Null on the first selection, so there is nothing to restore yet.
			if (_prevSelectPanel != null)
			{
				_prevSelectPanel.SetActiveSetIcon(false);
				_prevSelectPanel.SetButtonEnable(true);
			}
			_prevSelectPanel = panel;
			// The new panel shows its set icon and has its button disabled until another panel
			// replaces it.
			panel.SetActiveSetIcon(true);
			panel.SetButtonEnable(false);
		}
	}
}
