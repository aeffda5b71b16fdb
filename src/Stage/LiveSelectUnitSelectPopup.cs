/*
 * Shows a scrolling list of nine unit plates plus a row of group buttons, so the player can pick
 * one unit for the current live. Init must run first: it resolves the live's work data, builds the
 * nine plates and creates the group switch that SetInfo then writes to. SetInfo picks the
 * nine-unit group for an ID, and Open scrolls to that unit's slot. Plates are filled through
 * SetPlateData, which reads _selectUnitGroup, so changing the group and resetting plate positions
 * shows the new nine units. A decided unit is passed on to the popup manager's unitSelectAction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ユニット選択ポップアップクラス
	/// </summary>
	public class LiveSelectUnitSelectPopup : MonoBehaviour
	{
		/// <summary>
		/// グループ毎に並べるデータの個数(9固定)
		/// </summary>
		private const byte GROUP_DATA_NUM = 9;

		//-----------------------------------<クラス変数>--------------------------------------

		[SerializeField]
		private WrapScrollManager _wrapScrollManager;
		[SerializeField]
		private GameObject _switchButtonPrefab;
		[SerializeField]
		private GameObject _switchButtonRoot;

		/// <summary>ポップアップマネージャクラス</summary>
		private LiveSelectPartyPopupManager _popupManager;
		/// <summary>編成状態</summary>
		private LiveSelectParty.eLiveStatus _liveStatus;
		/// <summary>ユニットアイコンのTexture</summary>
		private Dictionary<int, Texture2D> _cardIconTextures;
		/// <summary>ユニットグループ切り替えボタン</summary>
		private SwitchButton _unitGroupSwitch;
		/// <summary>参照を保持しておくワークライブデータ</summary>
		private WorkLiveData.LiveData _workLiveData;

		/// <summary>現在選択しているユニットグループ</summary>
		private int _selectUnitGroup;

		/// <summary>ポップアップマネージャクラス参照用</summary>
		public LiveSelectPartyPopupManager popupManager
		{
			get { return _popupManager; }
		}

		/// <summary>ユニットアイコンのTexture</summary>
		public Dictionary<int, Texture2D> cardIconTextures
		{
			set { _cardIconTextures = value; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init( LiveSelectPartyPopupManager popup_manager, LiveSelectParty.eLiveStatus live_status )
		{
			_popupManager = popup_manager;
			_liveStatus = live_status;

			WorkDataManager workMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			//ライブ情報参照セット
			if ( workMgr.liveData.dicitionary.ContainsKey( (int)liveTemp._liveId ) )
			{
				// Uses the live's existing work data when the live ID has an entry in the work
				// dictionary.
				_workLiveData = workMgr.liveData.dicitionary[(int)liveTemp._liveId];
			}
			else
			{
				// Otherwise a fresh LiveData carrying only the ID is built for the plates to read;
				// it is kept here and not added to the dictionary.
				_workLiveData = new WorkLiveData.LiveData();
				_workLiveData.SetId( (int)liveTemp._liveId, false, false, 0 );
			}

			// The scroll list is built before the switch button, and both must exist before
			// SetInfo or Open is called.
			InitWrapScrollManager();
			InitSwitchButton();
		}

		/// <summary>
		/// 外部から情報をセット
		/// </summary>
		public void SetInfo( int unitId )
		{
			// Converts a 1-based unit ID to a group index by integer division, e.g. ID 10 gives
			// (10 - 1) / 9 = 1, the second group.
			_selectUnitGroup = ( unitId - 1 ) / GROUP_DATA_NUM;
			_unitGroupSwitch.activeIndex = _selectUnitGroup;
		}

		/// <summary>
		/// ポップアップを開く時のアクション
		/// </summary>
		public void Open( int unitId )
		{
			// Slot inside the group for the same ID, e.g. ID 10 gives (10 - 1) % 9 = 0, the top
			// plate.
			int unit_idx = ( unitId - 1 ) % GROUP_DATA_NUM;

			_wrapScrollManager.ResetPlatePosition();
			_wrapScrollManager.SetVScrollPosition( unit_idx );
		}

		/// <summary>
		/// ユニット確定処理
		/// </summary>
		/// <param name="unitId"></param>
		public void DecideUnit( int unitId )
		{
			_popupManager.unitSelectAction( unitId );
		}

		/// <summary>
		/// wrapScrollManagerの初期化
		/// </summary>
		private void InitWrapScrollManager()
		{
			int unit_plate_num = GROUP_DATA_NUM;
			// Always nine plates; InitPlate runs once per plate and SetPlateData fills a plate for
			// its slot index.
			_wrapScrollManager.CreateList( unit_plate_num, InitPlate, SetPlateData );
		}

		/// <summary>
		/// セレクトボタンの初期化
		/// </summary>
		private void InitSwitchButton()
		{
			GameObject switch_obj = Instantiate( _switchButtonPrefab );
			switch_obj.transform.SetParent( _switchButtonRoot.transform );
			switch_obj.transform.localPosition = Vector3.zero;
			switch_obj.transform.localScale = Vector3.one;
			_unitGroupSwitch = switch_obj.GetComponent<SwitchButton>();
			_unitGroupSwitch.defaultActiveIndex = 0;
			_unitGroupSwitch.Init();
			// One button per full group of nine; integer division drops any remainder, so units
			// past the last full group get no button.
			for ( int i = 0; i < StageUtil.GetUnitMaxNum() / GROUP_DATA_NUM ; ++i )
			{
				// Label shows the group's 1-based range, e.g. i = 1 gives "10～18"; the literal 9
				// matches GROUP_DATA_NUM.
				_unitGroupSwitch.SetText( i, string.Format( "{0}～{1}", i * 9 + 1, i * 9 + 9 ) );
				// The handler is bound by its method name as a string, so renaming
				// OnClickSwitchButton breaks these buttons.
				EventDelegate ev = new EventDelegate( this, "OnClickSwitchButton" );
				ev.parameters[0].value = i;
				_unitGroupSwitch.SetCallbackFunc( i, ev );
			}
		}

		/// <summary>
		/// プレートの初期化
		/// </summary>
		private void InitPlate( GameObject plateObject )
		{
			LiveSelectUnitSelectPlate plate_script = plateObject.GetComponent<LiveSelectUnitSelectPlate>();
			plate_script.Init( this );
		}

		/// <summary>
		/// プレートにデータを設定
		/// </summary>
		private void SetPlateData( GameObject plateObject, int index )
		{
			LiveSelectUnitSelectPlate plate_script = plateObject.GetComponent<LiveSelectUnitSelectPlate>();

			if ( plate_script == null )
			{
				return;
			}

			// Slot index within the group becomes a 1-based unit ID, e.g. group 1, index 2 gives 1
			// * 9 + 2 + 1 = 12.
			int unit_id = _selectUnitGroup * GROUP_DATA_NUM + index + 1;

			plate_script.SetData( unit_id, _cardIconTextures, _liveStatus, _workLiveData );
		}

		/// <summary>
		/// セレクトボタンのクリックコールバック
		/// </summary>
		private void OnClickSwitchButton( int index )
		{
			// Only the group changes here; SetPlateData uses the new value for any plate filled
			// after the positions are reset.
			_selectUnitGroup = index;
			_wrapScrollManager.ResetPlatePosition();
		}
	}
}
