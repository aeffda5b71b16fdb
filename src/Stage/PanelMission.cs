/*
 * Drives the panel-mission board, built from flash animations loaded into twelve manager slots:
 * nine panels, a seat, a gray seat overlay and an unlock overlay. Awake loads the prefabs and
 * Start's Build parents them, sets sort offsets, finds their motions and hooks sound-effect
 * labels. UpdatePanel redraws the board for one rap from WorkDataManager's panel mission data. It
 * chooses seat frames, gray and unlock overlays, panel visibility and collider state, and records
 * whether the rap is locked. PlayPanelAnime and StopPanelAnime share
 * _curPanelOperate/_curPanelCallback so an open animation can be cut short and its callback still
 * fired. OnClickPanel maps a tapped panel to a view through _targetViewId.
 */
using UnityEngine;

namespace Stage
{
	public class PanelMission : MonoBehaviour
	{
		/// <summary>
		/// Slot indexes in _flashOperateStageManager. PANEL_00–PANEL_08 are the nine panels, and
		/// the twelve entries before MAX_INDEX match MAX_PREFAB_COUNT.
		/// </summary>
		public enum eIdxPrefab
		{
			PANEL_00,
			PANEL_01,
			PANEL_02,
			PANEL_03,
			PANEL_04,
			PANEL_05,
			PANEL_06,
			PANEL_07,
			PANEL_08,

			SEAT,
			SEAT_GRAY,

			UNLOCK,

			MAX_INDEX,
		}

		/// <summary>
		/// Motion slot indexes for a panel prefab. MAX_INDEX is the slot count passed to
		/// CreateMotion in Build, and the same holds for the seat and unlock enums below.
		/// </summary>
		public enum eIdxPanelMotion
		{
			ROOT,
			PANEL,

			MAX_INDEX,
		}

		public enum eIdxSeatMotion
		{
			ROOT,
			MAIN_PANEL,

			MAX_INDEX,
		}

		public enum eIdxUnlockMotion
		{
			ROOT,
			TEXT,

			MAX_INDEX,
		}

		/// <summary>
		/// Sort offsets given in Build, rising in the order seat, gray seat, panel, unlock.
		/// </summary>
		private enum eSortOffset
		{
			SEAT = 5000,
			SEAT_GRAY = 5001,
			PANEL = 5002,
			UNLOCK = 5003,
		}

		/// <summary>
		/// Equals the number of eIdxPrefab entries before MAX_INDEX (9 + 2 + 1). Awake loads
		/// exactly those slots.
		/// </summary>
		const int MAX_PREFAB_COUNT = 12;

		public static string SE_SHEET_NAME = "se_common_dl";

		[SerializeField] private FlashOperateStageManager		_flashOperateStageManager;

		[SerializeField] private UIWidget						_nodeSeat;
		[SerializeField] private GameObject						_rootPanelNode;
		/// <summary>
		/// Indexed by panel prefab index 0–8 in Build. UpdatePanel walks every entry to set its
		/// collider.
		/// </summary>
		[SerializeField] private UIWidget[]						_nodePanel;		// 12

		[SerializeField] private UIWidget						_nodeUnlock;

		/// <summary>
		/// Set by PlayPanelAnime. Cleared by StopPanelAnime before it fires the callback, and by
		/// UpdatePanel.
		/// </summary>
		private FlashOperateStage					_curPanelOperate;
		private System.Action<GameObject>			_curPanelCallback;

		/// <summary>
		/// Three rows of nine target views. OnClickPanel picks the row with the campaign's current
		/// rap minus 1 and the column with the tapped panel index, e.g. rap 2 and panel 8 give
		/// Home.
		/// </summary>
		private StageSceneDefine.eViewId[,]			_targetViewId = 
			{
				{
					StageSceneDefine.eViewId.Live_Select,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Story_Select_MainCommu,
					StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary,
					StageSceneDefine.eViewId.Gacha_Select,
					StageSceneDefine.eViewId.Friend_Top,
					StageSceneDefine.eViewId.Profile_Top,
					StageSceneDefine.eViewId.Room_Mine,
				},
				{
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Room_Mine,
					StageSceneDefine.eViewId.Friend_Top,
					StageSceneDefine.eViewId.Room_Mine,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Live_Select,
					StageSceneDefine.eViewId.Story_Select_MainCommu,
					StageSceneDefine.eViewId.Live_Select,
					StageSceneDefine.eViewId.Home,
				},
				{
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Member_Top,
					StageSceneDefine.eViewId.Live_Select,
					StageSceneDefine.eViewId.Menu_Top,
					StageSceneDefine.eViewId.Story_Select_MainCommu,
					StageSceneDefine.eViewId.Gacha_Select,
				},
			};
		/// <summary>
		/// One-based rap currently on display, set by UpdatePanel and used by SetUnlock to pick the
		/// unlock text frame.
		/// </summary>
		private int								_selectedRap			= 1;
		private float							_aniSpeed 				= 1.0f;

		//-----------------------------------
		// property
		//-----------------------------------
		public bool lockChangeView
		{
			// The root panel node's BoxCollider, when present, is enabled exactly while the view
			// is locked, so taps on it reach OnClickPanel only in that state.
			get { return _lockChangeView; }
			set 
			{ 
				_lockChangeView = value;
				if( _rootPanelNode != null )
				{
					BoxCollider collider = _rootPanelNode.GetComponent<BoxCollider>();
					if( collider != null )
					{
						collider.enabled = value;
					}
				}
			}
		}
		public float aniSpeed
		{
			get	{ return _aniSpeed; }
			// Speeds below 1 are raised to 1, e.g. setting 0.5 stores 1.0. Every animation started
			// here uses this value.
			set 
			{ 
				_aniSpeed = value; 
				if( _aniSpeed < 1.0f )
				{
					_aniSpeed = 1.0f;
				}
			}
		}

		#region MonoBehavior functions
		void Awake()
		{
			// The manager is sized to the twelve slots before any LoadPrefab call uses them.
			_flashOperateStageManager.Init( MAX_PREFAB_COUNT );
			// All nine panels load the same prefab into their own slots, each named with a
			// two-digit index ({0:00}: 3 becomes 03).
			for( int i = 0; i <= (int)eIdxPrefab.PANEL_08; ++i )
			{
				_flashOperateStageManager.LoadPrefab(
					i,
					"Anime/PanelMission/pf_fl_pnl_panel_00",
					string.Format( "panelMission_panel_{0:00}", i ),
					true,
					false );
			}
			_flashOperateStageManager.LoadPrefab(
				(int)eIdxPrefab.SEAT,
				"Anime/PanelMission/pf_fl_pnl_seat_00",
				"panelMission_sheat",
				true,
				false );
			// The gray seat loads the same seat prefab as SEAT into a separate slot. Build tells
			// them apart by frame and sort offset.
			_flashOperateStageManager.LoadPrefab(
				(int)eIdxPrefab.SEAT_GRAY,
				"Anime/PanelMission/pf_fl_pnl_seat_00",
				"panelMission_sheat",
				true,
				false );
			_flashOperateStageManager.LoadPrefab(
				(int)eIdxPrefab.UNLOCK,
				"Anime/PanelMission/pf_fl_pnl_unlock_00",
				"panelMission_unlock",
				true,
				false );
		}

		void Start()
		{
			// Unity runs Start after this object's Awake, so Build finds the prefabs Awake loaded.
			Build();
		}

		void Update()
		{
		}

		#endregion MonoBehavior functions

		void SetSE( MELVEFEN.Main.FlMotion motion, string strPrefix )
		{
			// The callback plays, from the SE_SHEET_NAME sheet, the sound named by the string it
			// receives. SetSE passes it with the prefix and the Start action type to
			// FlashOperate.SetLabelCallBackAllStr.
			System.Action< string > fn = ( string name ) =>
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( SE_SHEET_NAME, name );
			};
			FlashOperate.SetLabelCallBackAllStr( motion, fn, MELVEFEN.Main.FlMotionActionTypes.Start, strPrefix );
		}

		void Build()
		{
			// Runs fn only when the slot holds a FlashOperate, so an empty slot is skipped
			// silently.
			System.Action< int, System.Action< FlashOperate > > forEachPrefab = 
				( int idx, System.Action< FlashOperate > fn ) =>
				{
					var flashOperate = _flashOperateStageManager.GetFlashOperate( idx );
					if( flashOperate != null )
					{
						fn( flashOperate );
					}
				};

			// forEachPrefab でビルド
			for( int idxPrefab = (int)eIdxPrefab.PANEL_00; idxPrefab <= (int)eIdxPrefab.PANEL_08; ++idxPrefab )
			{
				// The lambda runs at once inside forEachPrefab, so idxPrefab still holds this
				// iteration's value. Each panel starts paused on frame idxPrefab and hidden until
				// UpdatePanel shows it.
				forEachPrefab( idxPrefab, 
					( FlashOperate operate ) =>
					{
						operate.gameObject.transform.SetParent( _nodePanel[ idxPrefab ].gameObject.transform, false );
						operate.sortOffset = (int)eSortOffset.PANEL;
						operate.CreateMotion( (int)eIdxPanelMotion.MAX_INDEX );
						operate.SearchMotion( (int)eIdxPanelMotion.ROOT, "MOT_root", false );
						operate.SearchMotion( (int)eIdxPanelMotion.PANEL, "MOT_dum_panel_00", false );

						MELVEFEN.Main.FlMotion anchor = operate.GetMotion( (int)eIdxPanelMotion.ROOT );
						SetSE( anchor, "se_" );

						MELVEFEN.Main.FlMotion motion = operate.GetMotion( (int)eIdxPanelMotion.PANEL );
						motion.SetResetModeType( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
						motion.SetMotionPlay( idxPrefab );
						motion.SetMotionPause();

						// とりあえず非アクティブ
						operate.gameObject.SetActive( false );
					} );
			}
			// Unlike the other prefabs, the seat is left active after setup, since it is the
			// board's base.
			forEachPrefab( (int)eIdxPrefab.SEAT, 
				( FlashOperate operate ) =>
				{
					operate.gameObject.transform.SetParent( _nodeSeat.gameObject.transform, false );
					operate.sortOffset = (int)eSortOffset.SEAT;
					operate.CreateMotion( (int)eIdxSeatMotion.MAX_INDEX );
					operate.SearchMotion( (int)eIdxSeatMotion.ROOT, "MOT_root", false );
					operate.SearchMotion( (int)eIdxSeatMotion.MAIN_PANEL, "MOT_mainPanel", false );

					MELVEFEN.Main.FlMotion anchor = operate.GetMotion( (int)eIdxSeatMotion.ROOT );
					SetSE( anchor, "se_" );

					MELVEFEN.Main.FlMotion motion = operate.GetMotion( (int)eIdxSeatMotion.MAIN_PANEL );
					motion.SetResetModeType( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
					motion.SetMotionPlay( 0 );
					motion.SetMotionStop();
				} );
			forEachPrefab( (int)eIdxPrefab.SEAT_GRAY, 
				( FlashOperate operate ) =>
				{
					operate.gameObject.transform.SetParent( _nodeSeat.gameObject.transform, false );
					operate.sortOffset = (int)eSortOffset.SEAT_GRAY;
					operate.CreateMotion( (int)eIdxSeatMotion.MAX_INDEX );
					operate.SearchMotion( (int)eIdxSeatMotion.ROOT, "MOT_root", false );
					operate.SearchMotion( (int)eIdxSeatMotion.MAIN_PANEL, "MOT_mainPanel", false );

					MELVEFEN.Main.FlMotion motion = operate.GetMotion( (int)eIdxSeatMotion.MAIN_PANEL );
					motion.SetResetModeType( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
					// Frame 3 is the gray-seat frame that SetGrayLayer also uses when showing the
					// overlay.
					motion.SetMotionPlay( FRAME_GRAY_SEAT );
					motion.SetMotionStop();

					// とりあえず非アクティブ
					operate.gameObject.SetActive( false );
				} );
			forEachPrefab( (int)eIdxPrefab.UNLOCK, 
				( FlashOperate operate ) =>
				{
					operate.gameObject.transform.SetParent( _nodeUnlock.gameObject.transform, false );
					operate.sortOffset = (int)eSortOffset.UNLOCK;
					operate.CreateMotion( (int)eIdxUnlockMotion.MAX_INDEX );
					operate.SearchMotion( (int)eIdxUnlockMotion.ROOT, "MOT_root", false );
					operate.SearchMotion( (int)eIdxUnlockMotion.TEXT, "MOT_unlockWindow_", false );

					MELVEFEN.Main.FlMotion motion = operate.GetMotion( (int)eIdxUnlockMotion.TEXT );
					motion.SetResetModeType( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
					motion.SetMotionPlay( 0 );
					motion.SetMotionStop();

					// とりあえず非アクティブ
					operate.gameObject.SetActive( false );
				} );
		}

		/// <summary>
		/// Activates the prefab even when the motion index finds nothing. Otherwise it resets the
		/// motion, jumps to frame and pauses, so the caller gets a still image.
		/// </summary>
		public void SetMotionFrame( eIdxPrefab idxPrefab, int idxMotion, int frame = 0 )
		{
			FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( (int)idxPrefab );
			if( flashOperate != null )
			{
				flashOperate.gameObject.SetActive( true );
				MELVEFEN.Main.FlMotion motion = flashOperate.GetMotion( idxMotion );
				if( motion != null )
				{
					motion.SetMotionReset();
					motion.SetMotionPlay( frame );
					motion.SetMotionPause();
				}
			}
		}

		/// <summary>
		/// disp_order is one-based and values below 1 are raised to 1, e.g. 0 and 1 both play
		/// PANEL_00 and 3 plays PANEL_02.
		/// </summary>
		public void PlayPanelAnime( int disp_order, System.Action< GameObject > callback )
		{
			if( disp_order < 1 )
			{
				disp_order = 1;
			}
			FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( disp_order - 1 );
			if( flashOperate != null )
			{
				_curPanelOperate = flashOperate;
				_curPanelCallback = callback;

				flashOperate.gameObject.SetActive( true );
				// The old End callback on the label is cleared first, so replaying the same panel
				// registers only the new callback.
				flashOperate.ResetActionCallBack( ANI_KEY_PANEL_OPEN_END, MELVEFEN.Main.FlMotionActionTypes.End );
				flashOperate.SetActionCallBack<GameObject>( ANI_KEY_PANEL_OPEN_END, callback,
					flashOperate.gameObject, MELVEFEN.Main.FlMotionActionTypes.End  );
				MELVEFEN.Main.FlMotion motion = flashOperate.GetMotion( (int)eIdxPanelMotion.ROOT );
				if( motion != null )
				{
					motion.SetMotionReset();
					motion.SetMotionPlay( ANI_KEY_PANEL_OPEN );
					motion.SetMotionSpeed( aniSpeed, false );
				}
			}
		}

		/// <summary>
		/// Fires the pending callback at once instead of waiting for the End label. Nothing happens
		/// when no panel animation is recorded, the root motion is missing or no callback was
		/// stored.
		/// </summary>
		public void StopPanelAnime()
		{
			var operate = _curPanelOperate;
			var callback = _curPanelCallback;

			if( _curPanelOperate != null )
			{
				operate.ResetActionCallBack( ANI_KEY_PANEL_OPEN_END, MELVEFEN.Main.FlMotionActionTypes.End );
				MELVEFEN.Main.FlMotion motion = operate.GetMotion( (int)eIdxPanelMotion.ROOT );
				if( motion != null )
				{
					motion.SetMotionStop();
					if( _curPanelCallback != null )
					{
						// The fields are cleared before the callback runs, so a call back into
						// StopPanelAnime from that callback finds nothing to stop.
						_curPanelOperate = null;
						_curPanelCallback = null;
						callback( operate.gameObject );
					}
				}
			}
		}

		/// <summary>
		/// Hides the gray overlay, then plays the seat's missionComplete animation and calls fnEnd
		/// when the End action of its end label fires.
		/// </summary>
		public void PlaySeatAnime( System.Action fnEnd )
		{
			FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( (int)eIdxPrefab.SEAT );
			if( flashOperate != null )
			{
				SetGrayLayer( false );
				flashOperate.ResetActionCallBack( ANI_KEY_SEAT_MISSION_COMPLETE_END, MELVEFEN.Main.FlMotionActionTypes.End );
				flashOperate.SetActionCallBack( ANI_KEY_SEAT_MISSION_COMPLETE_END, fnEnd, MELVEFEN.Main.FlMotionActionTypes.End  );
				MELVEFEN.Main.FlMotion anchor = flashOperate.GetMotion( (int)eIdxSeatMotion.ROOT );
				if( anchor != null )
				{
					anchor.SetMotionReset();
					anchor.SetMotionPlay( ANI_KEY_SEAT_MISSION_COMPLETE );
					anchor.SetMotionSpeed( aniSpeed, false );
				}
			}
		}

		static string ANI_KEY_SEAT_MISSION_COMPLETE			= "missionComplete";
		static string ANI_KEY_SEAT_MISSION_COMPLETE_END		= "se_panel_complete_1_00";
		static string ANI_KEY_PANEL_IN						= "in";
		static string ANI_KEY_PANEL_OPEN					= "open";
		static string ANI_KEY_PANEL_OPEN_END				= "se_panel_open_3_00";

		/// <summary>
		/// Root frame UpdatePanel jumps to for a finished rap.
		/// </summary>
		static int FRAME_SEAT_MISSION_COMPLETE				= 73;
		static int FRAME_GRAY_SEAT							= 3;

		private bool _lockChangeView;
		private bool _bLockedRap;
		/// <summary>
		/// true activates the unlock overlay and plays its in animation, and false hides it.
		/// UpdatePanel passes whether the rap is locked.
		/// </summary>
		void SetUnlock( bool bLock )
		{
			FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( (int)eIdxPrefab.UNLOCK );
			flashOperate.gameObject.SetActive( bLock );
			if( bLock )
			{
				MELVEFEN.Main.FlMotion anchor = flashOperate.GetMotion( (int)eIdxUnlockMotion.ROOT );
				anchor.SetMotionReset();
				anchor.SetMotionPlay( "in" );
				anchor.SetMotionSpeed( aniSpeed, false );
				// The text frame is the rap minus 2, e.g. rap 3 shows text frame 1.
				SetMotionFrame( PanelMission.eIdxPrefab.UNLOCK, (int)eIdxUnlockMotion.TEXT, ( _selectedRap - 2 ) );
			}
		}

		/// <summary>
		/// Shows or hides the gray seat. When shown, it is set active and paused on frame 3.
		/// </summary>
		void SetGrayLayer( bool bShow )
		{
			FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( (int)eIdxPrefab.SEAT_GRAY );
			flashOperate.gameObject.SetActive( bShow );
			if( bShow )
			{
				SetMotionFrame( PanelMission.eIdxPrefab.SEAT_GRAY, (int)eIdxSeatMotion.MAIN_PANEL, FRAME_GRAY_SEAT );
			}
		}

		/// <summary>
		/// rap is one-based, and campaign[rap] and panelRap[i + 1] are indexed from 1. The rap is
		/// locked when it is above the campaign's current rap, e.g. current 1 and rap 2 is locked.
		/// </summary>
		public void UpdatePanel( int rap )
		{
			_selectedRap = rap;

			WorkPanelMissionData data = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
			WorkPanelMissionData.Campaign campaign = data.GetCampaign( (int)data.selectedCampaign );
			WorkPanelMissionData.Rap panelRap = campaign[ rap ];
			_bLockedRap = ( (int)campaign.curRap < rap );

			_curPanelOperate = null;
			_curPanelCallback = null;

			// The seat's main panel frame is rap - 1, so rap 1 shows frame 0.
			SetMotionFrame( PanelMission.eIdxPrefab.SEAT, (int)eIdxSeatMotion.MAIN_PANEL, ( rap - 1 ) );

			// 終了していたら、終了演出のために、
			// パネルは表示しない
			if( panelRap.state == WorkPanelMissionData.eState.DONE )
			{
				SetGrayLayer( false );
				// A finished rap puts the seat root on frame 73 with no gray overlay. An
				// unfinished one uses frame 0 with the overlay.
				SetMotionFrame( PanelMission.eIdxPrefab.SEAT, (int)eIdxSeatMotion.ROOT, FRAME_SEAT_MISSION_COMPLETE );
			}
			else
			{
				SetGrayLayer( true );
				SetMotionFrame( PanelMission.eIdxPrefab.SEAT, (int)eIdxSeatMotion.ROOT, 0 );
			}

			// Nine panels per rap, and each rap's panel frames start at (rap - 1) * 9, e.g. rap 2
			// starts at 9.
			int eForRap = 9;
			int offset = ( rap - 1 ) * eForRap;
			for( int i = 0; i < eForRap; ++i )
			{
				FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( i );
				// A panel is hidden when the whole rap is done or when its own mission (1-based
				// index i + 1) is done.
				if( (panelRap.state == WorkPanelMissionData.eState.DONE || panelRap[ i + 1 ].state == WorkPanelMissionData.eState.DONE) )
				{
					flashOperate.gameObject.SetActive( false );
				}
				else
				{
					flashOperate.gameObject.SetActive( true );
					MELVEFEN.Main.FlMotion anchor = flashOperate.GetMotion( (int)eIdxPanelMotion.ROOT );
					anchor.SetMotionReset();
					anchor.SetMotionPlay( PanelMission.ANI_KEY_PANEL_IN );
					anchor.SetMotionPause();
					// Panel i of rap 2 goes to frame i + 9, e.g. panel 4 shows frame 13.
					SetMotionFrame( ( PanelMission.eIdxPrefab )i, (int)eIdxPanelMotion.PANEL, ( i + offset ) );
				}
			}

			foreach( var p in _nodePanel )
			{
				var collider = p.gameObject.GetComponent<BoxCollider>();
				if( collider != null )
				{
					// Panel colliders accept taps only when the rap is unlocked and not finished.
					collider.enabled = ( ! _bLockedRap && ! ( panelRap.state == WorkPanelMissionData.eState.DONE ) ); 
				}
			}

			SetUnlock( _bLockedRap );
		}

		/// <summary>
		/// Clicks arrive both from the root node (object name "nodePanel") and from individual
		/// panels.
		/// </summary>
		public void OnClickPanel( GameObject obj )
		{
			if( lockChangeView || _bLockedRap )
			{
				// While locked, a tap on the root node ends the running open animation early
				// through StopPanelAnime. Any other tap while locked, or while the rap is locked,
				// is ignored.
				if( lockChangeView && obj.name == "nodePanel" )
				{
					StopPanelAnime();
				}
				return;
			}


			// A root-node tap with nothing locked releases the view lock and does not navigate.
			if( obj.name == "nodePanel" )
			{
				lockChangeView = false;
				return;
			}

			// 向き先リソース用意
			WorkPanelMissionData data = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
			WorkPanelMissionData.Campaign campaign = data.GetCampaign( (int)data.selectedCampaign );

			string strIdx = obj.name;
			// The panel index is the last two characters of the object name, e.g. a name ending in
			// 05 gives slot 5.
			int idx = int.Parse( strIdx.Substring( strIdx.Length - 2, 2 ) );
			// Any exception thrown inside this block, such as a column or row outside the 3×9
			// table, ends the click without navigating.
			try
			{
				FlashOperateStage flashOperate = _flashOperateStageManager.GetFlashOperate( idx );
				if( flashOperate != null && flashOperate.gameObject.activeInHierarchy )
				{
					// The row comes from the campaign's current rap, not from _selectedRap.
					var toViewId = _targetViewId[ ( (int)campaign.curRap - 1 ) , idx ];

					//------------------------------------------------------------------------------------
					// Profile TOPのみ特殊遷移
					//------------------------------------------------------------------------------------
					if( toViewId == StageSceneDefine.eViewId.Profile_Top )
					{
						// Before opening Profile_Top, the profile temp data is set with Menu_Top.
						SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile( StageSceneDefine.eViewId.Menu_Top );
					}

					// その後遷移
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView( toViewId );


				}
			}
			catch( System.Exception )
			{
				// できない時は押さないらしい。
				return;
			}
		}
	}
}
