/*
 * One row of the story log list: it shows a speaker icon, a name and a text for one log entry and
 * lets the player replay that entry's voice. The popup calls SetupLogData each time it fills this
 * row with an entry, so all per-entry state is reset there. Update advances two frame-counted
 * animations: one cycles the voice icon sprites while a voice plays, and one cycles icon textures
 * when a character has more than one. _playingVoiceIndex lets a refilled row resume the voice
 * animation only if it again shows the entry whose voice is playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Story;

namespace Stage
{
	public class StoryLogContainer : MonoBehaviour
	{
		#region CONST

		/// <summary>
		/// Counted in frames: the counter must exceed 15, so the voice sprite changes every 16th
		/// frame and the icon texture every 61st.
		/// </summary>
		private const int VOICE_ANIM_INTERVAL = 15;
		private const int ICON_ANIM_INTERVAL = 60;

		#endregion

		#region SERIALIZE_FIELD

		[SerializeField] private UITexture _charaIcon;
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _textLabel;
		
		[SerializeField] private StageButton2D _voiceIcon;

		[SerializeField] private UIDragScrollView _draggable;

		#endregion

		#region FIELD

		/// <summary>
		/// -1 means the entry has no voice; taken from the log entry in SetupLogData.
		/// </summary>
		private int _voiceIndex = -1;

		// voice
		private Regex _deleteDoubleQuotation;
		private Regex _userNameImplement;
		private string[] _voiceIconName = {
			"icon_voice_01",
			"icon_voice_02",
			"icon_voice_03",
			"icon_voice_04",
		};
		private int _voiceAnimationCount;
		private int _voiceAnimationCurrent;
		private bool _voiceAnimationPlaying;
		
		/// <summary>
		/// Voice index this row started, or -1; the playback delegate in OnClickVoice resets it.
		/// </summary>
		private int _playingVoiceIndex = -1;

		// icon overlay animation
		private List<Texture2D> _iconTextureList;
		private bool _iconAnimation;
		private int _iconAnimationCount;
		private int _iconAnimIndex = -1;
		//-----

		private StoryLogPopup _logPopupClass;

		#endregion

		public StoryLogPopup logPopupClass
		{
			set { _logPopupClass = value; }
		}

		// Use this for initialization
		void Start ()
		{
		}
		
		void Update()
		{
			if ( _voiceAnimationPlaying )
			{
				++_voiceAnimationCount;

				if ( _voiceAnimationCount > VOICE_ANIM_INTERVAL )
				{
					// Sprite 0 is the idle frame; while playing, the frames cycle 1, 2, 3, 1. From
					// current 3, the last of four, the next is 1.
					_voiceAnimationCurrent = _voiceIconName.Length - 1 == _voiceAnimationCurrent ? 1 : _voiceAnimationCurrent + 1;

					ChangeVoiceIcon( _voiceIconName[_voiceAnimationCurrent] );

					_voiceAnimationCount = 0;
				}
			}

			if ( _iconAnimation )
			{
				++_iconAnimationCount;
				
				if ( _iconAnimationCount > ICON_ANIM_INTERVAL )
				{
					// Wraps to the first texture, e.g. with 3 textures: 0, 1, 2, 0.
					_iconAnimIndex = _iconAnimIndex == _iconTextureList.Count - 1 ? 0 : _iconAnimIndex + 1;

					_charaIcon.mainTexture = _iconTextureList[_iconAnimIndex];
					
					_iconAnimationCount = 0;
				}
			}
		}

		private void SetupIcon( List<Texture2D> iconTextureList )
		{
			_iconTextureList = iconTextureList;

			// A null or empty list clears the icon and stops its animation.
			if ( null != iconTextureList && 0 != iconTextureList.Count )
			{
				_charaIcon.mainTexture = iconTextureList[0];

				_charaIcon.width = ResourcesManager.calcTextureSize( _charaIcon.mainTexture.width );
				_charaIcon.height = ResourcesManager.calcTextureSize( _charaIcon.mainTexture.height );
				if ( 1 < iconTextureList.Count )
				{
					_iconAnimation = true;
					_iconAnimIndex = 0;
					_iconAnimationCount = 0;
				}
				else
				{
					_iconAnimation = false;
					_iconAnimIndex = -1;
				}
			}
			else
			{
				_charaIcon.mainTexture = null;
				_iconAnimation = false;
				_iconAnimIndex = -1;
			}
		}

		public void SetupLogData( LogInfo logInfo, List<Texture2D> iconTextureList )
		{
			// Builds the textures from the character id when none are passed, unless the id is the
			// string "0".
			if ( null == iconTextureList && "0" != logInfo.CharaID )
			{
				 iconTextureList = Manager.Instance.CreateIconTextureList( logInfo.CharaID );
			}

			SetupIcon( iconTextureList );

			string userName = (string)(SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.userName);

			if ( null == _deleteDoubleQuotation )
			{
				// Compiled once per row and reused: the first pattern strips one pair of
				// surrounding double quotes, the second matches the literal {0} placeholder.
				_deleteDoubleQuotation = new Regex( "^\"(.*)\"$" );
				_userNameImplement = new Regex( "\\{0\\}" );
			}
			
			// Quotes are stripped first, then {0} gets the user name, e.g. "\"Hello {0}\"" becomes
			// Hello followed by the name.
			_nameLabel.text = _userNameImplement.Replace( _deleteDoubleQuotation.Replace( logInfo.Name, "$1" ), userName );
			_textLabel.text = StageUtil.ReplaceNewLine( _userNameImplement.Replace( _deleteDoubleQuotation.Replace( logInfo.Text, "$1" ), userName ) );

			_voiceIndex = logInfo.VoiceIndex;

			// ボイス非対応シナリオの場合にはアイコンを表示しない
			if ( -1 == _voiceIndex || Story.Manager.Instance.noVoice )
			{
				_voiceIcon.gameObject.SetActive( false );
			}
			else
			{
				_voiceIcon.gameObject.SetActive( true );
			}

			// The row shows the entry whose voice is still playing, so the animation restarts. The
			// counter starts at the interval, so the next frame switches to sprite 1.
			if (_playingVoiceIndex != -1 &&_playingVoiceIndex == _voiceIndex)
			{
				_voiceAnimationPlaying = true;
				_voiceAnimationCurrent = 0;
				_voiceAnimationCount = VOICE_ANIM_INTERVAL;
			}
			else
			{
				_voiceAnimationPlaying = false;
				ChangeVoiceIcon( _voiceIconName[0] );
			}
		}
		
		public void SetScrollView( UIScrollView scrollView )
		{
			_draggable.scrollView = scrollView;
		}
		
		public void OnClickVoice()
		{
			// Entries without a voice ignore the tap.
			if ( -1 != _voiceIndex )
			{
				AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;

				// Stops any story voice first, including one started from another row.
				am.StopStory();

				if ( null != _logPopupClass )
				{
					// Lets the popup know a log voice was played, so closing it stops the audio.
					_logPopupClass.playedLogVoice = true;
				}
				
				string queName = Manager.Instance.VoiceQueName;

				_voiceAnimationPlaying = true;
				_voiceAnimationCurrent = 0;
				_voiceAnimationCount = VOICE_ANIM_INTERVAL;
				
				_playingVoiceIndex = _voiceIndex;

				// The delegate passed to PlayStory returns the row to idle: first sprite, no
				// animation, no playing index.
				am.PlayStory( queName, _voiceIndex,
				             delegate()
				             {
					ChangeVoiceIcon( _voiceIconName[0] );
								_voiceAnimationPlaying = false;
								_playingVoiceIndex = -1;
				             } );
			}
		}

		private void ChangeVoiceIcon( string iconName )
		{
			// All three states use the same sprite so hover or disabled states show the current
			// animation frame.
			_voiceIcon.normalSprite = iconName;
			_voiceIcon.disabledSprite = iconName;
			_voiceIcon.hoverSprite = iconName;
		}
	}
}
