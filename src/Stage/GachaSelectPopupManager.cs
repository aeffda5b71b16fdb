/*
 * Runs the gacha selection popups. Awake clones a small and a large titled popup plus a hidden
 * switch-button template under this object, and wires the large popup's two buttons to handlers
 * named by string. A run counts as in progress while either popup is active or _type is not None.
 * StartPopupPlatinumDetail therefore does nothing while a run is in progress. Close shuts
 * whichever popup is open, checking the small one first, fires any pending _addAction once, and
 * returns state to None through ResetType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class GachaSelectPopupManager : MonoBehaviour
	{
		/// <summary>
		/// None marks that no popup run is in progress, and IsRun depends on that.
		/// </summary>
		public enum eType
		{
			None,
			Platinum,
			PlatinumDetail,
			PlatinumMore,
			LocalFree,
			LocalFriend,
			Tutorial
		}

		[SerializeField]
		private GameObject _popupTitleSObjOrigin;

		[SerializeField]
		private GameObject _popupTitleLObjOrigin;

		[SerializeField]
		private GameObject _popupObj;

		[SerializeField]
		private GameObject _switchButtonObjOrigin;

		[SerializeField]
		private PopupLabelOnly _popupObjLabelOnly;

		[SerializeField]
		private GachaSelectPopupAddIdolInfoManager _popupObjAddIconInfoManager;

		[SerializeField]
		private GachaSelectPopupAddRasioInfoManager _popupObjAddRasioInfoManager;

		/// <summary>
		/// Runtime instances cloned in Awake from the serialized origin objects above.
		/// </summary>
		private GameObject _popupTitleSObj;

		private GameObject _popupTitleLObj;

		private GameObject _switchButtonObj;

		private Popup _popupTitleS;

		private Popup _popupTitleL;

		private GachaSelectPopupManager.eType _type;

		private PopupLabelOnly _popupLabelOnly;

		private GachaSelectPopupAddIdolInfoManager _addIdolInfoManager;

		private GachaSelectPopupAddRasioInfoManager _addRasioInfoManager;

		/// <summary>
		/// Runs once when the active popup closes and is then cleared, so it cannot fire twice.
		/// </summary>
		private Action _addAction;

		/// <summary>
		/// Not set to true anywhere in this class, so loadFlag reports false unless something
		/// outside changes it.
		/// </summary>
		private bool _loadFlag;

		public bool loadFlag
		{
			get
			{
				return this._loadFlag;
			}
		}

		private void Awake()
		{
			this._popupTitleSObj = NGUITools.AddChild(base.gameObject, this._popupTitleSObjOrigin);
			this._popupTitleLObj = NGUITools.AddChild(base.gameObject, this._popupTitleLObjOrigin);
			this._popupTitleS = this._popupTitleSObj.GetComponent<Popup>();
			this._popupTitleL = this._popupTitleLObj.GetComponent<Popup>();
			// The string names are resolved by NGUI's EventDelegate, so renaming those methods
			// silently breaks the buttons.
			this._popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, new EventDelegate(this, "PushLeftButtonL"));
			this._popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, new EventDelegate(this, "PushRightButtonL"));
			this._switchButtonObj = NGUITools.AddChild(base.gameObject, this._switchButtonObjOrigin);
			// The template stays inactive; the platinum detail flow clones it and activates only
			// the clone.
			this._switchButtonObj.SetActive(false);
			this._popupObj.SetActive(false);
		}

		private void SetType(GachaSelectPopupManager.eType type)
		{
			this._type = type;
		}

		/// <summary>
		/// Clears the large popup's children and every per-run reference so that IsRun can become
		/// false again.
		/// </summary>
		private void ResetType()
		{
			this._popupTitleL.RemoveChild();
			this._addIdolInfoManager = null;
			this._addRasioInfoManager = null;
			this._popupLabelOnly = null;
			this._addAction = null;
			this._type = GachaSelectPopupManager.eType.None;
		}

		public bool IsRun()
		{
			return this._popupTitleS.IsActive() || this._popupTitleL.IsActive() || this._type != GachaSelectPopupManager.eType.None;
		}

		public bool Close()
		{
			if (this._popupTitleS.IsActive())
			{
				this._popupTitleS.Close();
				// For the small popup the action runs after Close, but for the large popup it runs
				// before Close.
				if (this._addAction != null)
				{
					this._addAction();
					this._addAction = null;
				}
				this.ResetType();
				return true;
			}
			if (this._popupTitleL.IsActive())
			{
				if (this._addAction != null)
				{
					this._addAction();
					this._addAction = null;
				}
				this._popupTitleL.Close();
				// ResetType is deferred until the large popup has finished closing, so its
				// children are removed only then.
				this._popupTitleL.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.ResetType));
				return true;
			}
			return false;
		}

		/// <summary>
		/// A negative addValue always counts as over. Otherwise, with 95 members, 10 added and a
		/// maximum of 100, 105 &gt; 100 gives true, while 90 + 10 = 100 gives false.
		/// </summary>
		private bool IsCardOver(int addValue)
		{
			if (addValue < 0)
			{
				return true;
			}
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			return instance.cardData.GetMemberCount() + addValue > (int)instance.userData.userData.cardMaxNum;
		}

		public void StartPopupPlatinumDetail()
		{
			if (this.IsRun())
			{
				return;
			}
			this.SetType(GachaSelectPopupManager.eType.PlatinumDetail);
			this.LoadStartPlatinumDetail();
		}

		private void LoadStartPlatinumDetail()
		{
		}

		private void LoadEndStartPlatinumDetail(List<MasterGachaAvailable.GachaAvailable> listAvailableRecommend)
		{
			// The clone copies the inactive template, so it has to be activated explicitly.
			GameObject switchButtonObject = UnityEngine.Object.Instantiate<GameObject>(this._switchButtonObj);
			switchButtonObject.gameObject.SetActive(true);
			SwitchButton switchButton = switchButtonObject.GetComponent<SwitchButton>();
			switchButton.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0036));
			switchButton.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0037));
			// Index 0 shows the idol view and index 1 the ratio view, matching the labels set just
			// above.
			switchButton.SetCallbackFunc(0, new EventDelegate(this, "ChangeViewAddIdol"));
			switchButton.SetCallbackFunc(1, new EventDelegate(this, "ChangeViewInfoRasio"));
			switchButton.Init();
			switchButton.SetEnable(true);
			GameObject labelOnlyPopupObject = UnityEngine.Object.Instantiate<GameObject>(this._popupObjLabelOnly.gameObject);
			PopupLabelOnly labelOnlyPopup = labelOnlyPopupObject.GetComponent<PopupLabelOnly>();
			this._popupLabelOnly = labelOnlyPopup;
			// The label starts on the index 0 text, in step with the switch button's first option.
			labelOnlyPopup.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0036));
			labelOnlyPopupObject.SetActive(true);
			// Both info panels are cloned from serialized prefabs; the ChangeView handlers toggle
			// which one is active.
			this._addIdolInfoManager = UnityEngine.Object.Instantiate<GameObject>(this._popupObjAddIconInfoManager.gameObject).GetComponent<GachaSelectPopupAddIdolInfoManager>();
			this._addRasioInfoManager = UnityEngine.Object.Instantiate<GameObject>(this._popupObjAddRasioInfoManager.gameObject).GetComponent<GachaSelectPopupAddRasioInfoManager>();
		}

		/// <summary>
		/// Switch-button callback that shows the idol panel, hides the ratio panel and retitles the
		/// label.
		/// </summary>
		private void ChangeViewAddIdol()
		{
			this._popupLabelOnly.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0036));
			this._addIdolInfoManager.gameObject.SetActive(true);
			this._addRasioInfoManager.gameObject.SetActive(false);
		}

		private void ChangeViewInfoRasio()
		{
			this._popupLabelOnly.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0037));
			this._addIdolInfoManager.gameObject.SetActive(false);
			this._addRasioInfoManager.gameObject.SetActive(true);
		}
	}
}
