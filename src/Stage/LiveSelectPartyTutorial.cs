/*
 * Runs a three-page guided explanation on the live party selection screen, then hands off to the
 * tutorial live. Init seeds the temporary live unit from unit 1 and pulls the cards whose ids are
 * in LIVE_RESULT_DROP_CARD out of the working card data. SetObject must run next, before
 * StartTutorial: it stores the screen objects and locks the live-start button, the support button
 * and the parameter tab. After a short delay, each press of the next button moves _nowState one
 * step and reparents the highlighted object under this object, then back. Live start opens a
 * quality popup; its OK restores the removed cards, reports progress, then saves the tutorial step
 * and changes view.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Stage
{
	public class LiveSelectPartyTutorial : MonoBehaviour
	{
		private const string NEXT_BUTTON_NORMAL_PATH = "button_white_star_02";
		private const string NEXT_BUTTON_NORMAL_PUSH_PATH = "button_white_star_02_black";
		private const string NEXT_BUTTON_DECIDE_PATH = "button_red_star_03";
		private const string NEXT_BUTTON_DECIDE_PUSH_PATH = "button_red_star_03_black";
		private const float TUTORIAL_START_DELAY_TIME = 0.3f;
		private const int DEFAULT_UNIT_ID = 1;
		/// <summary>
		/// Denominator of the page counter; on the second page the counter text is formatted with 2
		/// and 3.
		/// </summary>
		private const int MAX_TEXT_NUMBER = 3;
		/// <summary>
		/// Init copies unit positions 0 through 4 into the live temporary data.
		/// </summary>
		private const int UNIT_MEMBER_COUNT = 5;
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.LiveSelect0030;
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_2 = StaticText.TextId.LiveSelect0031;
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_3 = StaticText.TextId.LiveSelect0032;
		private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;
		private const StaticText.TextId STATIC_TEXT_BUTTON_NEXT = StaticText.TextId.Common0092;
		private const StaticText.TextId STATIC_TEXT_BUTTON_CLOSE = StaticText.TextId.Common0007;

		[SerializeField]
		private GameObject _mask;
		[SerializeField]
		private GameObject _tutorialObject;
		[SerializeField]
		private GameObject _centerSkillFrame;
		[SerializeField]
		private GameObject _parameterFrame;
		[SerializeField]
		private StageButton2D _nextButton;
		[SerializeField]
		private UILabel _nextButtonText;
		[SerializeField]
		private UILabel _mainText;
		[SerializeField]
		private UILabel _numberText;
		[SerializeField]
		private UIAnchor _upAnchor;

		private GameObject _centerSkillObject;
		private GameObject _parameterObject;
		/// <summary>
		/// Original parent of the center skill object, captured in SetObject; reparented objects
		/// are returned here when their page ends.
		/// </summary>
		private GameObject _objectParent;

		private StageButton2D _liveStartButton;
		private StageButton2D _supportButton;
		private SwitchButton _parameterTabButton;

		/// <summary>
		/// Cards removed from the working data in Init and added back by serial in StartConnect.
		/// </summary>
		private List<WorkCardData.CardData> _liveResultDropDataList;

		/// <summary>
		/// Page number shown in the counter; 0 before the first page, then 1 to 3.
		/// </summary>
		private int _nowTextStep = 0;

		/// <summary>
		/// Local position of the parameter frame, applied after it is parented to the parameter
		/// object.
		/// </summary>
		private Vector3 PARAMETER_FRAME_POS_OFFSET = new Vector3( -175.8f, -98f, 0f );

		/// <summary>
		/// Card ids compared against GetCardId of every member card in Init.
		/// </summary>
		private int[] LIVE_RESULT_DROP_CARD = new int[]
		{
			100009, 200005, 300007
		};

		private eTutorialStep _nowState;


		private void Awake()
		{
			// The top anchor measures its position against the scene manager's main camera.
			_upAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
		}


		public void Init()
		{
			_nowState = eTutorialStep.Wait;

			_nowTextStep = 0;

			// The handler is bound by method name, so renaming PushNextButton breaks the binding;
			// each Init call adds one more handler.
			EventDelegate ed = new EventDelegate( this, "PushNextButton" );
			_nextButton.onClick.Add( ed );

			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0092 );
			NGUISurpport.SetTextFormat( _nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			NGUISurpport.SetTextFormat( _mainText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal );

			// Mask and overlay stay hidden until FinishDelayTime shows them.
			_mask.SetActive( false );
			_tutorialObject.SetActive( false );

			// 初回起動時ユニットのみに設定する
			WorkUnitData workUnitData		= SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
			WorkUnitData.UnitData unitData	= workUnitData.dictionary[ DEFAULT_UNIT_ID ];
			WorkCardData workCardData		= SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			for( int i = 0; i < UNIT_MEMBER_COUNT; i++ )
			{
				// Each unit slot holds a card serial, which is resolved to card data before being
				// stored in the live temporary data.
				WorkCardData.CardData cardData = workCardData.GetCardDataWithSerial( (int)unitData.GetUnitSerial( i ) );
				SingletonMonoBehaviour<TempData>.instance.liveTemp.SetUnitCardData( i, cardData );
			}
			SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId = DEFAULT_UNIT_ID;

			_liveResultDropDataList = new List<WorkCardData.CardData>();
			WorkCardData temp = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			List<WorkCardData.CardData> workData = temp.GetMemberList();
			// Every member card whose id matches is collected, so two owned copies of one listed
			// id are both removed and later restored.
			for( int i = 0; i < LIVE_RESULT_DROP_CARD.Length; i++ )
			{
				for( int j = 0; j < workData.Count; j++ )
				{
					if( (int)workData[ j ].GetCardId() == LIVE_RESULT_DROP_CARD[ i ] )
					{
						_liveResultDropDataList.Add( workData[ j ] );
					}
				}
			}
			// Deletion runs as a separate pass after matching; the collected references stay in
			// the list so StartConnect can re-add them.
			for( int i = 0; i < _liveResultDropDataList.Count; i++ )
			{
				temp.DeleteCardData( (int)_liveResultDropDataList[ i ].serialId );
			}

			_centerSkillFrame.SetActive( false );
			_parameterFrame.SetActive( false );
		}

		/// <summary>
		/// centerSkillObject must have a parent, since that parent becomes the return target for
		/// every reparented object.
		/// </summary>
		public void SetObject(GameObject centerSkillObject, GameObject parameterObject, StageButton2D liveStartButton,
			StageButton2D supportButton, SwitchButton parameterTabButton)
		{
			_objectParent = centerSkillObject.transform.parent.gameObject;

			_centerSkillObject = centerSkillObject;
			_parameterObject = parameterObject;
			_liveStartButton = liveStartButton;
			_supportButton = supportButton;

			// Both the component and its collider are switched off; the Text_3 step turns both
			// back on.
			_liveStartButton.enabled = false;
			_liveStartButton.GetComponent<BoxCollider>().enabled = false;
			_supportButton.enabled = false;
			_supportButton.GetComponent<BoxCollider>().enabled = false;

			_parameterTabButton = parameterTabButton;
			_parameterTabButton.SetEnable( false );

			// The live start handler is attached now but can fire only after the Text_3 step
			// re-enables the button.
			EventDelegate ed = new EventDelegate( this, "PushLiveStartButton" );
			_liveStartButton.onClick.Add( ed );
		}


		public void StartTutorial()
		{
			gameObject.SetActive( true );

			_nowState = eTutorialStep.Start;
			// FinishDelayTime then shows the overlay and calls ChangeState, which moves Start to
			// Text_1.
			NGUISurpport.Timer( this, TUTORIAL_START_DELAY_TIME, FinishDelayTime );
		}

		/// <summary>
		/// Each call advances exactly one step; in Wait or Finish nothing matches, so extra next
		/// presses do nothing.
		/// </summary>
		private void ChangeState()
		{
			if( _nowState == eTutorialStep.Start )
			{
				gameObject.SetActive( true );

				// Counter goes from 0 to 1, so the first page shows 1 and 3.
				_nowTextStep++;
				_nowState = eTutorialStep.Text_1;

				_mainText.text		= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXPLAIN_1 );
				_numberText.text	= string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_NUMBER ), _nowTextStep, MAX_TEXT_NUMBER );
			}
			else if( _nowState == eTutorialStep.Text_1 )
			{
				// The frame is placed under the center skill object; switching it off then on
				// re-runs its enable handling under the new parent, as is done after each reparent
				// below.
				_centerSkillFrame.transform.parent	= _centerSkillObject.transform;
				_centerSkillFrame.SetActive( false );
				_centerSkillFrame.SetActive( true );

				// The support button, moved under this object in FinishDelayTime, goes back to its
				// original parent while the center skill object takes its place under this object.
				_supportButton.gameObject.transform.parent = _objectParent.transform;
				_centerSkillObject.transform.parent = this.gameObject.transform;
				_supportButton.gameObject.SetActive( false );
				_supportButton.gameObject.SetActive( true );
				_centerSkillObject.SetActive( false );
				_centerSkillObject.SetActive( true );

				_nowTextStep++;
				_nowState = eTutorialStep.Text_2;

				_mainText.text		= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXPLAIN_2 );
				_numberText.text	= string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_NUMBER ), _nowTextStep, MAX_TEXT_NUMBER );
			}
			else if( _nowState == eTutorialStep.Text_2 )
			{
				// The center skill frame returns to the overlay hidden, and the center skill
				// object returns to its original parent.
				_centerSkillFrame.transform.parent	= _tutorialObject.transform;
				_centerSkillFrame.SetActive( false );

				_parameterFrame.transform.parent = _parameterObject.transform;
				// Set after parenting, so the offset is relative to the parameter object.
				_parameterFrame.transform.localPosition = PARAMETER_FRAME_POS_OFFSET;
				_parameterFrame.SetActive( false );
				_parameterFrame.SetActive( true );

				_centerSkillObject.transform.parent = _objectParent.transform;
				_parameterObject.transform.parent = gameObject.transform;
				_parameterObject.gameObject.SetActive( false );
				_parameterObject.gameObject.SetActive( true );
				_centerSkillObject.SetActive( false );
				_centerSkillObject.SetActive( true );

				_nowTextStep++;
				_nowState = eTutorialStep.Text_3;

				_mainText.text		= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXPLAIN_3 );
				_numberText.text	= string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_NUMBER ), _nowTextStep, MAX_TEXT_NUMBER );
				// On the last page the next button shows the same text id as
				// STATIC_TEXT_BUTTON_CLOSE.
				_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0007 );
			}
			else if( _nowState == eTutorialStep.Text_3 )
			{
				// Final press: objects go back to their original parents, the controls locked in
				// SetObject are unlocked and the overlay is hidden; _nowTextStep stays at 3.
				_parameterFrame.transform.parent	= _tutorialObject.transform;
				_parameterObject.transform.parent = _objectParent.transform;

				_parameterObject.SetActive( false );
				_parameterObject.SetActive( true );

				_nowState = eTutorialStep.Finish;

				_liveStartButton.GetComponent<BoxCollider>().enabled = true;
				_liveStartButton.enabled = true;

				_supportButton.GetComponent<BoxCollider>().enabled = true;
				_supportButton.enabled = true;

				_parameterTabButton.SetEnable( true );

				_mask.SetActive( false );
				_tutorialObject.SetActive( false );
			}
		}

		private void FinishDelayTime()
		{
			_mask.SetActive( true );
			_tutorialObject.SetActive( true );

			// The support button is moved under this object for the first page, and this object is
			// toggled so its children re-enable.
			_supportButton.gameObject.transform.parent = gameObject.transform;
			gameObject.SetActive( false );
			gameObject.SetActive( true );

			ChangeState();
		}

		private void PushNextButton()
		{
			ChangeState();
		}

		private void PushLiveStartButton()
		{
			// Reachable only after Finish, since the live start button stays disabled until then.
			SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopupTutorial( PushOkButton, null, null );
		}

		private void PushOkButton()
		{
			// Started by name, so the coroutine can also be stopped by that name.
			StartCoroutine( "StartConnect" );
		}

		private IEnumerator StartConnect()
		{
			TutorialTask task = new TutorialTask();
			task.SetParameter( TutorialDefine.eTutorialServerStep.Live_2, false );

			// The loop runs over a fresh list holding the same card references collected in Init.
			_liveResultDropDataList = new List<WorkCardData.CardData>( _liveResultDropDataList );
			WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			for( int i = 0; i < _liveResultDropDataList.Count; i++ )
			{
				// Each card is re-created by serial and then filled from the saved data, undoing
				// the deletion made in Init.
				workCardData.AddCardData( (int)_liveResultDropDataList[ i ].serialId );
				workCardData.GetCardDataWithSerial( (int)_liveResultDropDataList[ i ].serialId ).SetData( _liveResultDropDataList[ i ] );
			}

			// Completion is handled by the two callbacks, which both end by changing view.
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, OnEndConnectSuccess, OnEndConnectError, null ) );
		}

		public void OnEndConnectSuccess( NetworkTask.ResultCode error )
		{
			LocalData.TutorialData setData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			// Looks up the card in position 0 of unit 1, whose voice is registered as kept and
			// played as the live start line.
			int cardSerial = (int)SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[ DEFAULT_UNIT_ID ].GetUnitSerial( 0 );
			int cardId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( cardSerial ).GetCardId();

			LiveSelectDownloadManager liveSelectDownloadManager = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;
			liveSelectDownloadManager.RegistNotRemoveAsset( string.Format("v/card_{0}.acb", cardId ) );
			SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard( cardId, SoundDefine.eCardVoiceCueId.Live_Start1, false );

			setData.step  = TutorialDefine.eTutorialStep.Live;
			setData.Save();
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tutorial, false );
		}

		public void OnEndConnectError( NetworkTask.ResultCode error )
		{
			// The error path saves the same step and changes to the same view as success, skipping
			// only the voice.
			LocalData.TutorialData setData	= SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			setData.step				= TutorialDefine.eTutorialStep.Live;
			setData.Save();
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tutorial, false );
		}


		/// <summary>
		/// ChangeState compares states only by equality, so the numeric order of these members is
		/// not used.
		/// </summary>
		enum eTutorialStep
		{
			Wait,
			Start,

			Text_1,
			Text_2,
			Text_3,

			Finish,
		}
	}
}
