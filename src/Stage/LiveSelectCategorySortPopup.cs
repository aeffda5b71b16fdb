/*
 * Filter popup with four category buttons that lets the player pick one live data type and
 * highlights the picked button. Init captions the buttons and binds each click to PushButton with
 * that button's data type. PushButton restyles the buttons through SetNowDataType and then
 * notifies the owner through the callback given to SetPushButtonCallback. The fourth button has
 * two roles: on a Tour screen it stands for All, otherwise for MasterPlus. Set liveSelectType
 * before Init and SetNowDataType, since both branch on it.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSelectCategorySortPopup : MonoBehaviour
	{
		/// <summary>
		/// Sprite names that SetButtonImage puts into a button's normal and pressed states; every
		/// button whose type differs from the current one gets the unselected pair.
		/// </summary>
		private const string NON_SELECT_BUTTON_NAME = "button_white_star_03";
		private const string NON_SELECT_BUTTON_PUSH_NAME = "button_white_star_03_black";
		private const string SELECT_BUTTON_NAME = "button_red_star_04";
		private const string SELECT_BUTTON_PUSH_NAME = "button_red_star_04_black";

		[SerializeField] StageButton2D _normalButton;
		[SerializeField] StageButton2D _limitButton;
		[SerializeField] StageButton2D _eventButton;
		[SerializeField] StageButton2D _masterPlusButton;
		[SerializeField] UILabel _popupTitleText;
		[SerializeField] UILabel _normalButtonText;
		[SerializeField] UILabel _limitButtonText;
		[SerializeField] UILabel _eventButtonText;
		[SerializeField] UILabel _masterPlusButtonText;

		/// <summary>
		/// Type passed to the latest SetNowDataType or PushButton; before any call it holds the
		/// enum's default value.
		/// </summary>
		private LiveSelectJacketManager.eDataType _nowSelectDataType;
		private System.Action _buttonPushCallback;
		private LiveSelectJacketManager.eLiveSelectType _liveSelectType;

		public LiveSelectJacketManager.eLiveSelectType liveSelectType
		{
			set { _liveSelectType = value; }
		}

		public void Init()
		{
			var masterDataManager = MasterDataManager.instance;
			_popupTitleText.text = masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0139 );		// 絞り込みタイトル
			_normalButtonText.text = masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0019 );	// ノーマルテキスト
			_limitButtonText.text = masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0020 );		// リミテッドテキスト
			_eventButtonText.text = masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0082 );		// イベントテキスト
			// Each delegate names PushButton by string and stores the button's data type as its
			// first argument, so renaming PushButton or changing its parameters breaks every
			// binding without a compile error.
			EventDelegate normalButtonEvent = new EventDelegate( this, "PushButton" );
			normalButtonEvent.parameters[ 0 ].value = LiveSelectJacketManager.eDataType.Normal;
			_normalButton.onClick.Add( normalButtonEvent );
			EventDelegate spButtonEvent = new EventDelegate( this, "PushButton" );
			spButtonEvent.parameters[ 0 ].value = LiveSelectJacketManager.eDataType.Sp;
			_limitButton.onClick.Add( spButtonEvent );
			EventDelegate eventButtonEvent = new EventDelegate( this, "PushButton" );
			eventButtonEvent.parameters[ 0 ].value = LiveSelectJacketManager.eDataType.Event;
			_eventButton.onClick.Add( eventButtonEvent );

			// In Tour mode the fourth button is always shown. Outside Tour its visibility follows
			// GameDefine.MASTER_PLUS_ENABLE, but its click binding is added either way.
			if( _liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour )
			{
				_masterPlusButtonText.text = masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0142 );
				EventDelegate masterPlusButtonEvent = new EventDelegate( this, "PushButton" );
				masterPlusButtonEvent.parameters[ 0 ].value = LiveSelectJacketManager.eDataType.All;
				_masterPlusButton.onClick.Add( masterPlusButtonEvent );
				_masterPlusButton.gameObject.SetActive( true );
			}
			else
			{
				_masterPlusButtonText.text = masterDataManager.GetStaticText( StaticText.TextId.Common0155 );	// マスター＋テキスト
				EventDelegate masterPlusButtonEvent = new EventDelegate( this, "PushButton" );
				masterPlusButtonEvent.parameters[ 0 ].value = LiveSelectJacketManager.eDataType.MasterPlus;
				_masterPlusButton.onClick.Add( masterPlusButtonEvent );

				if( GameDefine.MASTER_PLUS_ENABLE )
				{
					_masterPlusButton.gameObject.SetActive( true );
				}
				else
				{
					_masterPlusButton.gameObject.SetActive( false );
				}
			}
		}

		/// <summary>
		/// Records the type and restyles all four buttons, so at most one ends up highlighted; it
		/// never calls the push callback. Example: Sp highlights only the limit button, while All
		/// outside Tour mode matches none of the four and leaves every button unselected.
		/// </summary>
		public void SetNowDataType( LiveSelectJacketManager.eDataType dataType )
		{
			_nowSelectDataType = dataType;

			SetButtonImage( LiveSelectJacketManager.eDataType.Normal, _normalButton, _normalButtonText );
			SetButtonImage( LiveSelectJacketManager.eDataType.Sp, _limitButton, _limitButtonText );
			SetButtonImage( LiveSelectJacketManager.eDataType.Event, _eventButton, _eventButtonText );
			if( _liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour )
			{
				SetButtonImage( LiveSelectJacketManager.eDataType.All, _masterPlusButton, _masterPlusButtonText );
			}
			else
			{
				SetButtonImage( LiveSelectJacketManager.eDataType.MasterPlus, _masterPlusButton, _masterPlusButtonText );
			}
		}

		public void SetPushButtonCallback( System.Action callback )
		{
			_buttonPushCallback = callback;
		}

		/// <summary>
		/// MasterPlus and All both reach the fourth button, because that button plays whichever
		/// role the mode gives it; any other type changes nothing.
		/// </summary>
		public void SetButtonEnable( LiveSelectJacketManager.eDataType dataType, bool enable )
		{
			switch( dataType )
			{
			case LiveSelectJacketManager.eDataType.Normal:
				_normalButton.isEnabled = enable;
				break;
			case LiveSelectJacketManager.eDataType.Sp:
				_limitButton.isEnabled = enable;
				break;
			case LiveSelectJacketManager.eDataType.Event:
				_eventButton.isEnabled = enable;
				break;
			case LiveSelectJacketManager.eDataType.MasterPlus:
			case LiveSelectJacketManager.eDataType.All:
				_masterPlusButton.isEnabled = enable;
				break;
			}
		}

		public LiveSelectJacketManager.eDataType GetSelectType()
		{
			return _nowSelectDataType;
		}


		/// <summary>
		/// The state is updated before the callback runs, so a callback that reads GetSelectType
		/// already sees the pushed type. If no callback is registered, only the highlight changes.
		/// </summary>
		public void PushButton( LiveSelectJacketManager.eDataType dataType )
		{
			SetNowDataType( dataType );
			if( _buttonPushCallback != null )
			{
				_buttonPushCallback();
			}
		}

		/// <summary>
		/// A selected button gets the red sprite pair with white pink-button text, and any other
		/// button gets the white pair with black white-button text; the font size is the same in
		/// both cases.
		/// </summary>
		private void SetButtonImage( LiveSelectJacketManager.eDataType dataType, StageButton2D button, UILabel label )
		{
			if( dataType == _nowSelectDataType )
			{
				button.normalSprite = SELECT_BUTTON_NAME;
				button.pressedSprite = SELECT_BUTTON_PUSH_NAME;
				NGUISurpport.SetTextFormat( label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button );
			}
			else
			{
				button.normalSprite = NON_SELECT_BUTTON_NAME;
				button.pressedSprite = NON_SELECT_BUTTON_PUSH_NAME;
				NGUISurpport.SetTextFormat( label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			}
		}
	}
}
