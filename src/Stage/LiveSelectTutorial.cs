/*
 * Runs a one-page explanation on the live selection screen before the first live is chosen. Init
 * resets the user's level, experience and stamina, lowers money by LIVE_RESULT_GET_GOLD and
 * redraws the user data; GetPlayableData builds a stand-alone list holding only live id 1.
 * SetObject locks the decide button, StartTutorial shows the overlay after 0.6 seconds, and the
 * next button then unlocks the decide button and hides this object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class LiveSelectTutorial : MonoBehaviour
	{
		private const float TUTORIAL_START_DELAY_TIME = 0.6f;
		private const int MAX_TEXT_NUMBER = 1;
		/// <summary>
		/// Subtracted from money in Init; a balance of 1500 becomes 1000.
		/// </summary>
		private const int LIVE_RESULT_GET_GOLD = 500;
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.LiveSelect0029;
		private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;
		private const StaticText.TextId STATIC_TEXT_BUTTON = StaticText.TextId.Common0007;

		[SerializeField]
		private GameObject _mask;
		[SerializeField]
		private GameObject _tutorialObject;
		[SerializeField]
		private StageButton2D _nextButton;
		[SerializeField]
		private UILabel _mainText;
		[SerializeField]
		private UILabel _numberText;
		[SerializeField]
		private UILabel _nextButtonText;

		private StageButton2D _decideButton;

		private eTutorialStep _nowState;


		public void Init()
		{
			_nowState = eTutorialStep.Wait;

			// Bound by method name; each Init call adds one more handler.
			EventDelegate ed = new EventDelegate( this, "PushNextButton" );
			_nextButton.onClick.Add( ed );

			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0007 );
			NGUISurpport.SetTextFormat( _nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			NGUISurpport.SetTextFormat( _mainText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal );

			_mask.SetActive( false );
			_tutorialObject.SetActive( false );

			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			userData.level = 1;
			userData.SetExpData( 0 );
			userData.stamina = userData.staminaMax;
			userData.money = (int)userData.money - LIVE_RESULT_GET_GOLD;
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
		}

		/// <summary>
		/// The list is built fresh rather than read from the work data, and holds a single live
		/// entry.
		/// </summary>
		public List<WorkLiveData.LiveData> GetPlayableData()
		{
			List<WorkLiveData.LiveData> playableDataList = new List<WorkLiveData.LiveData>();

			// Id=1のみのリストデータ
			WorkLiveData.LiveData liveData = new WorkLiveData.LiveData();
			liveData.SetId( 1, true, false, 0 );
			WorkLiveDetailData.LiveDetailData[] liveDetailData = liveData.GetLiveDetailDataList();
			for( int i = 0; i < liveDetailData.Length; i++ )
			{
				// Slot 0 is replaced by a new detail with the same id and status 1; every other
				// slot becomes null, so a three-slot array ends as new, null, null and readers
				// must skip null entries.
				if( i == 0 )
				{
					int id = (int)liveDetailData[ i ].GetId();
					liveDetailData[ i ] = new WorkLiveDetailData.LiveDetailData();
					liveDetailData[ i ].SetId( id );
					liveDetailData[ i ].status = 1;
				}
				else
				{
					liveDetailData[ i ] = null;
				}
			}
			liveData.playableStatus = LiveDefine.eLivePlayableStatus.Normal;
			playableDataList.Add( liveData );

			return playableDataList;
		}

		public void SetObject(StageButton2D decideButton)
		{
			_decideButton = decideButton;

			// Both the component and its collider stay off until the Text_1 step turns them on.
			_decideButton.enabled = false;
			_decideButton.GetComponent<BoxCollider>().enabled = false;
		}

		public void StartTutorial()
		{
			_nowState = eTutorialStep.Start;
			NGUISurpport.Timer( this, TUTORIAL_START_DELAY_TIME, FinishDelayTime );
		}

		/// <summary>
		/// Start moves to Text_1 and fills the text with counter 1 of 1; Text_1 unlocks the decide
		/// button, hides this object and ends in Finish; Wait and Finish do nothing.
		/// </summary>
		private void ChangeState()
		{
			if( _nowState == eTutorialStep.Start )
			{
				_nowState = eTutorialStep.Text_1;

				_mainText.text		= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.LiveSelect0029 );
				_numberText.text	= string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0080 ), 1, 1 );
			}
			else if( _nowState == eTutorialStep.Text_1 )
			{
				_decideButton.GetComponent<BoxCollider>().enabled = true;
				_decideButton.enabled = true;

				gameObject.SetActive( false );
				_nowState = eTutorialStep.Finish;
			}
		}

		private void FinishDelayTime()
		{
			_mask.SetActive( true );
			// The overlay stays hidden from Init until this delayed call, which then shows the
			// first page.
			_tutorialObject.SetActive( true );

			ChangeState();
		}

		private void PushNextButton()
		{
			ChangeState();
		}


		enum eTutorialStep
		{
			Wait,
			Start,

			Text_1,

			Finish,
		}
	}
}
