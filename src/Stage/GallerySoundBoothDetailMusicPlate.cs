/*
 * Drives one song row of the sound booth: name, elapsed and total time, a play/stop/download
 * button, a purchase price and an equalizer animation. Init runs once per instance, then
 * SetAllData loads a live entry and its flags. OnClickButton either toggles playback or, for a
 * song not yet downloaded, asks the owner to open the download, which reports back through
 * OnFinishDL. PlayMusic saves the current BGM name in TempData before a song starts on the shared
 * AudioManager, and StopMusic replays that BGM. The owner pushes elapsed time through
 * UpdateMusicTime and learns of resets, playback changes and BGM switches through the delegates.
 */
using UnityEngine;

namespace Stage
{
	public class GallerySoundBoothDetailMusicPlate : MonoBehaviour
	{
		//BGMの再生、停止を切り替える
		public delegate void ChangeBGM(int _playMusicId);
		/// <summary>
		/// Stays null in the tutorial view; otherwise it is called with the started song's music
		/// id, or with PLAY_BGM_ID when the song stops.
		/// </summary>
		private  ChangeBGM _callbacChangeBGM;
		
		public delegate void FinishMusicDL(WorkLiveData.LiveData liveData);
		/// <summary>
		/// Stays null in the tutorial view; otherwise it is called with the row's live data once a
		/// download finishes.
		/// </summary>
		private FinishMusicDL _callbackFinishMusicDL;
		
		public delegate void CallbackDownloadMusicOpenFunc(WorkLiveData.LiveData liveData, System.Action callback);
		/// <summary>
		/// Receives the live data and OnFinishDL, which the owner must invoke when the download
		/// completes so the row becomes playable.
		/// </summary>
		public CallbackDownloadMusicOpenFunc CallbackDownloadMusicOpen = null;
		
		public delegate void CallbackPlayMusicFunc(bool flag);
		public CallbackPlayMusicFunc CallbackPlayMusic = null;
		
		public delegate void CallbackSetInvokeFunc();
		public CallbackSetInvokeFunc CallbackSetInvoke = null;
		
		public delegate void CallbackTimeResetFunc();
		public CallbackTimeResetFunc CallbackTimeReset = null;
		
		[SerializeField] private UILabel	_labelTime;
		[SerializeField] private StageButton2D	_button;
		[SerializeField] private UILabel	_labelMusicName;
		
		[SerializeField] private GameObject _parentIqualizer;
		
		[SerializeField] private UILabel	_labelMoney	;		//値段
		[SerializeField] private UILabel	_labelRoom;				//部屋
		[SerializeField] private StageButton2D _buttonBuyMusic;		//購入ボタン
		
		private int _liveId = -1;
		private int _musicId = -1;
		private WorkLiveData.LiveData _liveData;
		/// <summary>
		/// _isPlay is this row's play/stop toggle, while _isMusicPlay tracks whether a song was
		/// started on AudioManager and is the value CallbackPlayMusic reports.
		/// </summary>
		private bool 	_isPlay = false;
		private bool	_isDownload = false;
		private bool	_isUnplayablePurchase = false;
		
		private const string MUSIC_INDEX = "{0:00}.";
		/// <summary>
		/// Elapsed minutes and seconds, then total; e.g. 1:05 into a 3:42 song shows 01:05/03:42.
		/// </summary>
		private const string MUSIC_TIME = "{0:00}:{1:00}/{2:00}:{3:00}";
		
		private const string BUTTON_NAME_PLAY = "button_cd_01";
		private const string BUTTON_NAME_STOP = "button_cd_02";
		private const string BUTTON_NAME_DL = "button_cd_03";
		
		private const int ONE_MINUTE = 60;
		
		private RoomFlashAnimation	_IqualizerAnime = new RoomFlashAnimation();
		private const string IQUALIZER_ANIME_FILE = "Anime/Room/pf_fl_rom_equalizer_00";
		private const int IQUALIZER_ANIME_SORT_ORDER = 11500;
		
		public const int PLAY_BGM_ID = -1;			//BGM再生用
		
		private int _maxMusicTimeMin = 0;
		private int _maxMusicTimeSec = 0;
		/// <summary>
		/// Copied from the total length when playback starts. UpdateMusicTime therefore compares
		/// against the song actually playing, even if SetAllData later reads another length.
		/// </summary>
		private int _maxPlayMusicTimeMin = 0;
		private int _maxPlayMusicTimeSec = 0;
		private int _currentMusicTimeMin = 0;
		private int _currentMusicTimeSec = 0;
		private const float ONE_SEC = 1.0f;
		
		private bool _isInit = false;
		private bool _isMusicPlay = false;

		private enum eIqualizerAnimeType
		{
			ON = 0,
			OFF,
		}
		
		private const StaticText.TextId STATIC_TEXT_ROOM = StaticText.TextId.Gallery0025;
		
		public void Init(ChangeBGM callback1, FinishMusicDL callback2)
		{
			// A second call returns at once, so the equalizer setup, click handler registration
			// and time reset happen once per instance.
			if (_isInit)
			{
				return;
			}
			
			_IqualizerAnime.Init( IQUALIZER_ANIME_FILE, _parentIqualizer , IQUALIZER_ANIME_SORT_ORDER , 0 , 0);
			_IqualizerAnime.SetAnimeName((int)eIqualizerAnimeType.ON , "on");
			_IqualizerAnime.SetAnimeName((int)eIqualizerAnimeType.OFF, "off");
			_IqualizerAnime.Play((int)eIqualizerAnimeType.OFF);
			
			_labelRoom.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ROOM);
			
			_maxMusicTimeMin = 0;
			_maxMusicTimeSec = 0;
			
			_maxPlayMusicTimeMin = 0;
			_maxPlayMusicTimeSec = 0;
			// The reset is reported before the first label is drawn, which shows 00:00/00:00
			// because both lengths are zero here.
			if ( CallbackTimeReset != null)
			{
				CallbackTimeReset();
			}
			
			SetMusicTime();
			
			EventDelegate cbOnclick = new EventDelegate(this, "OnClickButton");
			_button.onClick.Add(cbOnclick);
			
			//チュートリアルで必要ないので分ける
			if ( SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Room_Tutorial )
			{
				_callbacChangeBGM = callback1;
				_callbackFinishMusicDL = callback2;
			}
			_isInit = true;
		}

		
		public void SetAllData( WorkLiveData.LiveData liveData, bool isPlay, bool isDownload, bool isUnplayablePurchase, int musicIndex = 1)
		{
			//MUSIC_INDEXでやる予定なので現在未使用
			_liveData = liveData;
			
			_liveId = (int)liveData.GetId();
			_musicId = ( int )liveData.GetMusicId();
			
			_isPlay = isPlay;
			_isDownload = isDownload;
			_isUnplayablePurchase=isUnplayablePurchase;
			
			// A song that must be bought first shows the price from the room item linked to this
			// live id, in place of the play button and time.
			if(_isUnplayablePurchase)
			{
				_buttonBuyMusic.gameObject.SetActive(true);
				_labelMoney.gameObject.SetActive(true);
				_button.gameObject.SetActive(false);
				_labelTime.gameObject.SetActive(false);
				MasterRoomItem.RoomItem roomItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromLiveDataId(_liveId);
				_labelMoney.text = string.Format("{0}",roomItemData.costItemNum);
			}
			else
			{
				_buttonBuyMusic.gameObject.SetActive(false);
				_labelMoney.gameObject.SetActive(false);
				_button.gameObject.SetActive(true);
				_labelTime.gameObject.SetActive(true);
			}
			// The button and equalizer follow the new flags, and the length is read before
			// SetMusicTime draws it.
			SetButtonData();
			SetMusicName( ( string )liveData.GetMusicName());
			SetMaxMusicTime();
			SetMusicTime();
			SetIqualizerAnime();
		}
		
		/// <summary>
		/// Switches the row from the purchase view back to the play/download view; the stored
		/// download and play flags still decide the button sprite.
		/// </summary>
		public void SetDataAfterBuyingMusic()
		{
			_buttonBuyMusic.gameObject.SetActive(false);
			_labelMoney.gameObject.SetActive(false);
			_button.gameObject.SetActive(true);
			_labelTime.gameObject.SetActive(true);
			SetButtonData();
		}


		private void SetMusicTime()
		{
			if ( _isPlay )
			{
				_labelTime.text = string.Format( MUSIC_TIME, _currentMusicTimeMin , _currentMusicTimeSec , _maxMusicTimeMin , _maxMusicTimeSec);
			}
			else
			{
				_labelTime.text = string.Format( MUSIC_TIME, 0 , 0 , _maxMusicTimeMin , _maxMusicTimeSec);
			}
		}

		/// <summary>
		/// Parameters come seconds first, then minutes. When the elapsed time equals the length
		/// captured at play start, the owner's timer is reset and the time returns to 00:00. The
		/// label is only redrawn while this row is playing.
		/// </summary>
		public void UpdateMusicTime(int currentMusicTimeSec , int currentMusicTimeMin)
		{
			_currentMusicTimeSec = currentMusicTimeSec;
			_currentMusicTimeMin = currentMusicTimeMin;
			
			if (  _currentMusicTimeSec == _maxPlayMusicTimeSec && _currentMusicTimeMin == _maxPlayMusicTimeMin )
			{
				if ( CallbackTimeReset != null)
				{
					CallbackTimeReset();
				}
				_currentMusicTimeSec = 0;
				_currentMusicTimeMin = 0;
			}
			
			if(_isPlay)
			{
				SetMusicTime();
			}
		}

		private void SetMusicName( string name )
		{
			_labelMusicName.text = name;
		}

		private void SetMaxMusicTime()
		{
			//曲の長さを取得する
			_maxMusicTimeMin = 0;
			_maxMusicTimeSec = 0;
			// musicId 12 checks l/song_0012.acb and then reads cue song_12. If the file is missing
			// or the length comes back as -1, the time stays 0:00.
			string cue_sheet_name = string.Format("l/song_{0:D4}.acb" , _musicId );
			if ( SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(cue_sheet_name) )
			{
				SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(_musicId);
				long _maxMusicTime = SingletonMonoBehaviour<AudioManager>.instance.GetMusicLength(string.Format("song_{0}",_musicId));
			
				//エラーが出た場合
				//取得出来ないからそのままリターン
				if ( _maxMusicTime == -1 )
				{
					return;
				}
			
				// The length is in milliseconds: 222500 becomes 222 seconds, which is 3 minutes 42
				// seconds.
				int time = ( int )_maxMusicTime / 1000;
				_maxMusicTimeMin = time / ONE_MINUTE;
				_maxMusicTimeSec = time % ONE_MINUTE;
			}
		}

		private void SetIqualizerAnime()
		{
			if ( _isPlay)
			{
				_IqualizerAnime.Play((int)eIqualizerAnimeType.ON);
			}
			else
			{
				_IqualizerAnime.Play((int)eIqualizerAnimeType.OFF);
			}
		}

		private void SetButtonData()
		{
			string button_sprite;
			
			// Rows not yet downloaded show the download sprite; downloaded ones show stop while
			// playing and play otherwise.
			if ( _isDownload )
			{
				if ( _isPlay )
				{
					button_sprite = BUTTON_NAME_STOP;
				}
				else
				{
					button_sprite = BUTTON_NAME_PLAY;
				}
			}
			else
			{
				button_sprite = BUTTON_NAME_DL;
			}
			_button.normalSprite = button_sprite;
			
			SetIqualizerAnime();
		}

		private void OnClickButton()
		{
			//ＢＧＭ再生部分
			if (_isDownload)
			{
				// The sprite is applied only after the toggle, so it shows the new state: play
				// once stopped, stop once started.
				string button_sprite;
				//再生中
				if (_isPlay)
				{
					button_sprite = BUTTON_NAME_PLAY;
					// Stopping replays the saved BGM, clears the time and tells the owner
					// PLAY_BGM_ID; _isPlay flips only after the callbacks.
					StopMusic();
					
					//BGMＳＥスタート部分
					_currentMusicTimeMin = 0;
					_currentMusicTimeSec = 0;
				
					SetMusicTime();
				
					if ( _callbacChangeBGM != null)
					{
						_callbacChangeBGM(PLAY_BGM_ID);
					}
					
					_isPlay = false;
				}
				else
				{
					button_sprite = BUTTON_NAME_STOP;
				
					// The length is captured here as the point where UpdateMusicTime resets the
					// elapsed time.
					_maxPlayMusicTimeMin = _maxMusicTimeMin;
					_maxPlayMusicTimeSec = _maxMusicTimeSec;
				
					PlayMusic(_musicId);
				
					if ( CallbackTimeReset != null)
					{
						CallbackTimeReset();
					}
				
					_currentMusicTimeMin = 0;
					_currentMusicTimeSec = 0;
				
					SetMusicTime();
				
					if ( _callbacChangeBGM != null)
					{
						_callbacChangeBGM(_musicId);
					}
					
					_isPlay = true;
				}
				
				//ボタンを再度表示
				_button.normalSprite = button_sprite;
			}
			else
			{
				// The owner opens the download and must call OnFinishDL when it completes.
				if(CallbackDownloadMusicOpen != null)
				{
					CallbackDownloadMusicOpen(_liveData, OnFinishDL);
				}
			}
		}

		public void PlayMusic(int musicId)
		{
			// When switching from another song, the BGM name saved for the first song is kept.
			// Only when no song is playing is the current BGM name saved and the BGM stopped.
			if(SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopSong();
				_isMusicPlay = false;
				if ( CallbackPlayMusic != null) CallbackPlayMusic(_isMusicPlay);
			}
			else
			{
				SingletonMonoBehaviour<TempData>.instance.galleryTempData.currentBgm = SingletonMonoBehaviour<AudioManager>.instance.bgmName;
				SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			}
			
			_IqualizerAnime.Play((int)eIqualizerAnimeType.ON);
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(musicId);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySong( 0.0f, true );
			_isMusicPlay = true;
			if ( CallbackPlayMusic != null) CallbackPlayMusic(_isMusicPlay);
			if ( CallbackSetInvoke != null) CallbackSetInvoke();
		}
		
		/// <summary>
		/// Acts only while a song is playing; it replays the BGM name that PlayMusic stored in
		/// TempData and sets the equalizer to off.
		/// </summary>
		public void StopMusic(bool playBGM = true)
		{
			//BGMを止めている場合は、ＢＧＭを再生せずに止める
			if(SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopSong();
				_isMusicPlay = false;
				if ( CallbackPlayMusic != null) CallbackPlayMusic(_isMusicPlay);
				SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(SingletonMonoBehaviour<TempData>.instance.galleryTempData.currentBgm,false);
				_IqualizerAnime.Play((int)eIqualizerAnimeType.OFF);
			}
		}
		
		private void OnFinishDL()
		{
			// Marks the row downloaded and stopped, redraws the button, reads the length now that
			// the file exists, then tells the owner.
			_isDownload = true;
			_isPlay = false;
			SetButtonData();
			SetMaxMusicTime();
			if (_callbackFinishMusicDL != null)
			{
				_callbackFinishMusicDL(_liveData);
			}
		}
	}
}
