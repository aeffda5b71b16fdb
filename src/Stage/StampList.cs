/*
 * Shows every master stamp with an id above zero in a recycled grid. CreateStampDataList builds
 * the id list, sizes the rows and hands InitPlate and SetPlateData to the WrapScrollManager, which
 * builds and fills the plates. The icon at row r, column c shows the id at position r*_xNum+c.
 * Callers push setting, selectable and selected state afterwards, and the Set methods repaint the
 * live plates.
 */
namespace Stage
{
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static WorkUserData;

public class StampList : ViewBase {
	public delegate void CallbackIndexFunc(int index);
	public delegate void CallbackSerialFunc(int index, int stampId);

	[SerializeField] private GameObject _stampIcon;
	[SerializeField] private WrapScrollManager _wrapScrollManager;
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private UILabel _numberText;

	private int  _xNum;
	private int  _wrapNumber;
	/// <summary>
	/// Only InitPlate reads this, so it must be set before the plates are created for icons to get
	/// click handlers.
	/// </summary>
	private bool _clickFlag = true;
	public CallbackIndexFunc CallbackCardIndex;
	public CallbackSerialFunc CallbackStamp;

	private int[] _selectedList;

	private int _stampListCount;
	/// <summary>
	/// Plates are keyed 0, 1, 2 in creation order. The Set methods index it from 0 to Count-1 and
	/// rely on these consecutive keys.
	/// </summary>
	private Dictionary<int, GameObject> _plateList = new Dictionary<int, GameObject>();
	private int _tempMemberListCount;
	/// <summary>
	/// Id of the single highlighted stamp, where 0 means none. This cannot collide with a real
	/// stamp, because the list only keeps ids above zero.
	/// </summary>
	private int _selectedStampId;
	private List<int> _settingFrameList = new List<int>();
	private List<int> _selectableList = new List<int>();
	private List<int> _masterStampIndexList;
	private List<int> _selectedFrameList;
	private int _serialId;
	private int _selectRibbonUnitId;
	private int _selectEventRibbonUnitId;
	private bool _numFlag;
	private bool _editFlag;

	private bool _ribbonFlag = true;
	private bool _ribbonBlackFlag = true;


	public WrapScrollManager wrapScrollManager {
		get {
			return this._wrapScrollManager;
		}
	}

	public int serialId {
		get {
			return this._serialId;
		}

		set {
			this._serialId = value;
		}
	}

	public int selectRibbonUnitId {
		get {
			return this._selectRibbonUnitId;
		}

		set {
			this._selectRibbonUnitId = value;
		}
	}

	public int selectEventRibbonUnitId {
		get {
			return this._selectEventRibbonUnitId;
		}

		set {
			this._selectEventRibbonUnitId = value;
		}
	}

	public bool numFlag {
		get {
			return this._numFlag;
		}

		set {
			this._numFlag = value;
		}
	}

	public bool clickFlag {
		get {
			return this._clickFlag;
		}

		set {
			this._clickFlag = value;
		}
	}


	public bool editFlag {
		get {
			return this._editFlag;
		}

		set {
			this._editFlag = value;
		}
	}


	public bool ribbonFlag {
		get {
			return this._ribbonFlag;
		}

		set {
			this._ribbonFlag = value;
		}
	}

	public bool ribbonBlackFlag {
		get {
			return this._ribbonBlackFlag;
		}

		set {
			this._ribbonBlackFlag = value;
		}
	}


	/// <summary>
	/// xNum is the number of icons per row. Example: 23 valid stamps and xNum 5 give 4.6, which
	/// rounds up to 5 rows, and the last row holds 3 icons. The label shows that count over
	/// userData.cardMaxNum.
	/// </summary>
	public void CreateStampDataList(int xNum) {
		this._xNum = xNum;

		this._tempMemberListCount = 0;

		this._masterStampIndexList = new List<int>();
		this._selectedFrameList = new List<int>();

		MasterStampData masterStampData = MasterDataManager.instance.masterStampData;
		// The index list below keeps only ids above zero, and the count is taken from that list
		// so every grid slot maps to an entry in it.
		this._stampListCount = masterStampData.dictionary.Count;

		foreach (var pair in masterStampData.dictionary) {
			if ((int)pair.Value.id > 0) {
				this._masterStampIndexList.Add((int)pair.Value.id);
			}
		}

		this._stampListCount = this._masterStampIndexList.Count;

		float xNumFloat = (float)this._stampListCount / (float)this._xNum;

		this._wrapNumber = Mathf.CeilToInt(xNumFloat);

		this._wrapScrollManager.CreateList(this._wrapNumber, InitPlate, SetPlateData);

		UserData userData = WorkDataManager.instance.userData.userData;

		int deck_total = this._stampListCount;

		this._numberText.text = deck_total.ToString() + "/" + userData.cardMaxNum.ToString() ;
	}

	/// <summary>
	/// Adds _xNum icon clones to a new plate and hides all their parts until SetPlateData fills
	/// them. Each clone is linked to the scroll view, so dragging an icon scrolls the list.
	/// </summary>
	private void InitPlate(GameObject plate) {
		for (int i = 0; i < this._xNum; i++) {
			GameObject clone = NGUITools.AddChild(plate, this._stampIcon);
			clone.GetComponent<UIDragScrollView>().scrollView = this._scrollView;
			StampIcon session = clone.GetComponent<StampIcon>();
			session.SetActiveAll (false);
			// Icons made while clickFlag is false never get a click handler, even if the flag is
			// turned on later.
			if (this.clickFlag) {
				session.CallbackOnClick = OnClickCardSprite;
				session.touchSeFlag = true;
			}
		}

		this._plateList.Add(this._tempMemberListCount, plate);
		this._tempMemberListCount++;
	}

	private void SetPlateData(GameObject obj, int index) {
		TableStampIconRow row = obj.GetComponent<TableStampIconRow>();
		row.index = index;

		MasterStampData masterStampData = MasterDataManager.instance.masterStampData;

		int stampListNum = this._xNum;

		// Trims the last row. With 23 stamps, xNum 5 and index 4, 23 < 25, so stampListNum = 23 -
		// 20 = 3 and children 3 and 4 are hidden.
		if (this._stampListCount < (index + 1) * this._xNum) {
			stampListNum = this._stampListCount - (index * this._xNum);
		}

		for (int i = 0; i < obj.transform.childCount; i++) {
			GameObject go = obj.transform.GetChild (i).gameObject;

			if (i < stampListNum) {
				go.SetActive (true);

				// A slot whose id is not a dictionary key stays active but keeps whatever it
				// showed before.
				if (masterStampData.dictionary.ContainsKey(this._masterStampIndexList[(index * this._xNum) + i])) {
					var data = masterStampData.dictionary [this._masterStampIndexList [(index * this._xNum) + i]];

					StampIcon sprite = go.GetComponent<StampIcon>();

					sprite.stampId = (int)data.id;
					sprite.stampIndex = (index * this._xNum) + i;
					sprite.SetCardFrame (1);

					string path = masterStampData.GetTexturePath ((int)data.id); 

					Texture2D texture = (ResourcesManager.instance.LoadObject(path, true, false) as Texture2D);

					sprite.SetTexture(texture);

					if (this._settingFrameList.Contains(sprite.stampId)) {
						sprite.SetSettingFrame (true);
					} else {
						sprite.SetSettingFrame (false);
					}

					if (this._selectableList.Contains(sprite.stampId)) {
						sprite.SetSelectableFrame (true);
					} else {
						sprite.SetSelectableFrame (false);
					}

					// Only _selectedStampId is checked here, so a refilled row shows the single
					// selection made by SetSelectedFrame, not the list from SetSelectedFrameList.
					if (this._selectedStampId == sprite.stampId) {
						sprite.SetSelectedFrame (true);
					} else {
						sprite.SetSelectedFrame (false);
					}
				}
			} else {
				go.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Returns the 1-based position of id in _selectedList, or 0 when the list is null or does not
	/// contain it.
	/// </summary>
	private int GetSelectedNum(int id) {
		if (this._selectedList != null) {
			for (int i = 0; i < this._selectedList.Length; i++) {
				if (this._selectedList [i] == id) {
					return (i + 1);
				}
			}
		}

		return 0;
	}

	private void CallBackRecreateScrollView(int _wrapNumber = 0) {
		if (!this._scrollView.enabled && _wrapNumber > 1) {
			this.ResetScrollViewPosition();
		}
	}

	/// <summary>
	/// Runs ResetPlatePosition with the scroll view enabled, then restores whatever enabled state
	/// the scroll view had before.
	/// </summary>
	public void ResetScrollViewPosition() {
		bool scrollViewEnable = this._scrollView.enabled;
		this._scrollView.enabled = true;
		this._wrapScrollManager.ResetPlatePosition();
		this._scrollView.enabled = scrollViewEnable;
	}

	public void OnClickCardSprite(int stampIndex, int stampId) {
		if (this.CallbackStamp != null) {
			this.CallbackStamp (stampIndex, stampId);
		}
	}

	/// <summary>
	/// Only stores the list. Visible icons update on the next SetStampSelectableList call, or when
	/// SetPlateData refills a row.
	/// </summary>
	public void SetSettingFrameList(List<int> selectableList) {
		this._settingFrameList = selectableList;
	}

	/// <summary>
	/// Sets the selected frame on every icon of every created plate, hidden icons included, from
	/// whether its id is in the list.
	/// </summary>
	public void SetSelectedFrameList(List<int> selectedList) {
		this._selectedFrameList = selectedList;

		for (int j = 0; j < this._plateList.Count; j++) {
			if (this._plateList [j] != null) {
				GameObject obj = this._plateList [j];

				for (int i = 0; i < obj.transform.childCount; i++) {
					GameObject go = obj.transform.GetChild (i).gameObject;
					StampIcon sprite = go.GetComponent<StampIcon>();

					if (this._selectedFrameList.Contains (sprite.stampId)) {
						sprite.SetSelectedFrame (true);
					} else {
						sprite.SetSelectedFrame (false);
					}
				}
			}
		}
	}

	public void SetStampSelectableList(List<int> settingList) {
		this._selectableList = settingList;

		for (int j = 0; j < this._plateList.Count; j++) {
			if (this._plateList [j] != null) {
				GameObject obj = this._plateList [j];

				for (int i = 0; i < obj.transform.childCount; i++) {
					GameObject go = obj.transform.GetChild (i).gameObject;
					StampIcon sprite = go.GetComponent<StampIcon>();

					// The currently selected icon is skipped, so its selectable and setting frames
					// keep their previous state.
					if (this._selectedStampId == sprite.stampId) {
						continue;
					}

					if (this._selectableList.Contains (sprite.stampId)) {
						sprite.SetSelectableFrame (true);
					} else {
						sprite.SetSelectableFrame (false);
					}

					if (this._settingFrameList.Contains (sprite.stampId)) {
						sprite.SetSettingFrame (true);
					} else {
						sprite.SetSettingFrame (false);
					}
				}
			}
		}
	}

	/// <summary>
	/// A true flag makes stampId the single selection, and a false flag clears it to 0. Only icons
	/// whose stampIndex matches are repainted, so an icon selected earlier keeps its frame until
	/// its row is refilled.
	/// </summary>
	public void SetSelectedFrame(int stampIndex, int stampId, bool flag) {
		if (flag) {
			this._selectedStampId = stampId;
		} else {
			this._selectedStampId = 0;
		}

		for (int j = 0; j < this._plateList.Count; j++) {
			if (this._plateList [j] != null) {
				GameObject obj = this._plateList [j];

				for (int i = 0; i < obj.transform.childCount; i++) {
					GameObject go = obj.transform.GetChild (i).gameObject;
					StampIcon sprite = go.GetComponent<StampIcon>();

					if (sprite.stampIndex == stampIndex) {
						sprite.SetSelectedFrame(flag);	
					}
				}
			}
		}
	}
}
}
