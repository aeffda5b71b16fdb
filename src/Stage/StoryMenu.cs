/*
 * Slide-in side menu of the story screen. Start places it 840 units to the right and builds a 0.3
 * second position tween back to its original spot; OpenMenu plays the tween forward and CloseMenu
 * plays it back. _isMove blocks the toggle button while the tween runs, and the arrow sprite
 * switches to show the next action. The back and log buttons stop auto play first and act only
 * when their StorySelectButtonSupport is enabled. ChangeAutoButton updates the auto icon and label
 * only after the tutorial is finished.
 */
using UnityEngine;
using Story;

namespace Stage
{
	/// <summary>
	/// Story menu.
	/// </summary>
	public class StoryMenu : MonoBehaviour
	{
		#region CONST

		private const string AUTO_PLAY_ICON_FILE = "icon_symbol_04"; // 右の三角アイコン
		private const string STOP_AUTO_PLAY_ICON_FILE = "icon_symbol_05"; // 左の三角アイコン
		private const string OPEN_BUTTON_SPRITE_NAME = "icon_arrow_03_l";
		private const string CLOSE_BUTTON_SPRITE_NAME = "icon_arrow_03_r";

		#endregion

		#region FIELD
		
		private bool _isOpen;
		private bool _isMove;
		private TweenPosition _openTween;

		#endregion
		
		#region SERIALIZE_FIELD
	
		[SerializeField]
		private StageButton2D _backButton;
		
		[SerializeField]
		private StageButton2D _logButton;

		[SerializeField]
		private StoryLogPopup _logPopup;

		[SerializeField]
		private UISprite _autoIcon;

		[SerializeField]
		private UILabel _autoLabel;

		[SerializeField]
		private StageButton2D _openCloseButton;

		[SerializeField]
		private StoryTitleTelop _storyTitleTelop;
		
		#endregion

		public bool isOpen {
			get { return _isOpen; }
		}

		// Use this for initialization
		void Start ()
		{
			Vector3 basePos = gameObject.transform.localPosition;
			Vector3 outsidePos = basePos;
			// The scene position becomes the open position; the menu starts hidden off to the
			// right.
			outsidePos.x += 840f;
			gameObject.transform.localPosition = outsidePos;

			_isOpen = false;
			_isMove = false;

			// Added at runtime and disabled until first played; its finish handler clears _isMove.
			_openTween = gameObject.AddComponent<TweenPosition>();
			_openTween.duration = 0.3f;
			_openTween.from = outsidePos;
			_openTween.to = basePos;
			_openTween.enabled = false;
			_openTween.SetOnFinished( OnCompleteMove );
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		public void OnClick()
		{
			// Clicks during the slide are ignored, so the tween is never reversed midway.
			if ( _isMove)
				return;

			if (_isOpen) {
				CloseMenu();
			}else {
				OpenMenu();
			}
		}

		private void ChangeButtonSprite( StageButton2D button, string spriteName )
		{
			button.normalSprite = spriteName;
			button.hoverSprite = spriteName;
			button.pressedSprite = spriteName;
			button.disabledSprite = spriteName;
		}

		public void OpenMenu()
		{
			if ( _isOpen )
				return;

			_isOpen = true;
			_isMove = true;
			
			_storyTitleTelop.CutOffBlur();

			_openTween.PlayForward();
			// Once open, the button shows the close arrow.
			ChangeButtonSprite( _openCloseButton, CLOSE_BUTTON_SPRITE_NAME );
		}

		public void CloseMenu()
		{
			if ( !_isOpen )
				return;
			
			_isOpen = false;
			_isMove = true;
			
			_openTween.PlayReverse();
			ChangeButtonSprite( _openCloseButton, OPEN_BUTTON_SPRITE_NAME );
		}

		public void OnCompleteMove()
		{
			_isMove = false;
		}

		public void OnClickBack()
		{
			// Auto play and story audio are stopped even when the back button is disabled.
			Manager.Instance.storyScene.StopAutoPlay();

			SingletonMonoBehaviour<AudioManager>.instance.StopStory();

			// 無効なら再生しない
			if( _backButton.GetComponent<StorySelectButtonSupport>().isEnabled )
			{
				Manager.Instance.BackPrevCommand();
			} 
		}
        
		public void OnClickLog()
		{
			Manager.Instance.storyScene.StopAutoPlay();

			// 無効なら再生しない
			if ( _logButton.GetComponent<StorySelectButtonSupport>().isEnabled &&
			    !StoryChoiceController.Instance.isWaitSelect )
			{
				_logPopup.OpenPopup();
			}
		}

		public void SetBackButtonEnabled( bool enable )
		{
			_backButton.GetComponent<StorySelectButtonSupport>().SetButtonEnabled( enable );
		}

		public void SetLogButtonEnabled( bool enable )
		{
			_logButton.GetComponent<StorySelectButtonSupport>().SetButtonEnabled( enable );
		}

		/// <summary>
		/// 自動ボタンを変更する
		/// </summary>
		/// <param name="isAutoPlay">If set to <c>true</c> is auto play.</param>
		public void ChangeAutoButton( bool isAutoPlay )
		{
			// Until the tutorial reaches Finish, the icon and label are left as they are.
			if ( SingletonMonoBehaviour<LocalData>.instance.tutorialData.step != TutorialDefine.eTutorialStep.Finish )
				return;

			// While auto play is on, the icon shows the stop symbol.
			string spriteName = isAutoPlay ? STOP_AUTO_PLAY_ICON_FILE : AUTO_PLAY_ICON_FILE;
			
			// Icon and label are each optional; a missing one is skipped.
			if ( null != _autoIcon )
			{
				_autoIcon.spriteName = spriteName;
			}
			
			StaticText.TextId labelId = isAutoPlay ? StaticText.TextId.STORY_BTN_AUTO_ON : StaticText.TextId.STORY_BTN_AUTO_OFF;
			string labelValue = StoryStaticText.GetStaticString( labelId );
			if ( null != _autoLabel )
			{
				_autoLabel.text = labelValue;
			}
		}
	}
}
