/*
 * Shows the song banner at the start of a live, either title, lyricist, composer and a difficulty
 * ribbon, or a tour title frame instead. It fades the banner by driving alpha from AnimationCurves
 * in Update. Appear fills the labels, resets the timer and starts playback; Update then advances
 * _animationTime, and when the timeline ends, EndInfo hides the panel and calls
 * LiveController.PlayReady. Tour mode needs InitTourTitle called before Appear, because Appear
 * uses the frames it caches. Pause and Resume only stop and restart the timer.
 */
using UnityEngine;
using Cute;

namespace Stage
{
    public class MusicInfo : MonoBehaviour
    {
        [SerializeField]
		private UISprite _frame;
		[SerializeField]
		private UISprite _difficulty;

        [SerializeField]
        private UILabel _nameLabel;
        [SerializeField]
		private UILabel _lyricistLabel;
        [SerializeField]
		private UILabel _composerLabel;

        [SerializeField]
        private GameObject textParentObject;

        [SerializeField]
        private GameObject _tourFramePositionObject;

        [SerializeField]
        private GameObject _tourLiveTitleObject;
        
        private UIPanel _panel;

		private bool _play;
		private bool _finishPlay;

		private float _animationTime;

		private bool _tourFlag;
		private bool _firstFlag;

		private GameObject _tourFirstFrame;
		private GameObject _tourSecondFrame;
		private UISprite _tourFrame;
        private TourLiveTitle _tourLiveTitleScript;

        /// <summary>
        /// Alpha rises from 0 to 1 over the first second, holds until 2.5 seconds and falls back to
        /// 0 at 4.0; the tour first curve is identical.
        /// </summary>
        private AnimationCurve _curve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f), new Keyframe(2.5f, 1.0f), new Keyframe(4.0f, 0.0f));
        private AnimationCurve _tourFirstCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f), new Keyframe(2.5f, 1.0f), new Keyframe(4.0f, 0.0f));
        /// <summary>
        /// The same shape shifted 4 seconds later (in by 5.0, held to 6.5, out by 8.0), sampled
        /// with the same running time.
        /// </summary>
        private AnimationCurve _tourSecondCurve = new AnimationCurve(new Keyframe(4.0f, 0.0f), new Keyframe(5.0f, 1.0f), new Keyframe(6.5f, 1.0f), new Keyframe(8.0f, 0.0f));

        private const float NUM_DELAY_TIME = 0.0f;
        private const float NUM_FADEIN_TIME = 1.0f;
        private const float NUM_WAIT_TIME =  2.5f;
        private const float NUM_FADEOUT_TIME = 4.0f;
        
        private const float MV_MODE_OFFSET_Y = 16.0f;

		/// <summary>
		/// The difficulty number is formatted to two digits, so difficulty 3 gives
		/// icon_ribbon_difficulty_03_3.
		/// </summary>
		private const string STR_DIFFICULTY_IMAGENAME = "icon_ribbon_difficulty_{0:D2}_3";

		private const float NUM_TORU_FIRST_DELAY_TIME = 0.0f;
		private const float NUM_TOUR_FIRST_FADEIN_TIME = 1.0f;
		private const float NUM_TOUR_FIRST_WAIT_TIME =  2.5f;
		private const float NUM_TOUR_FIRST_FADEOUT_TIME = 4.0f;
		/// <summary>
		/// The second tour segment's times are the first segment's times plus its 4.0 fade-out
		/// time: 4.0, 5.0, 6.5 and 8.0.
		/// </summary>
		private const float NUM_TORU_SECOND_DELAY_TIME = NUM_TOUR_FIRST_FADEOUT_TIME;
		private const float NUM_TOUR_SECOND_FADEIN_TIME = NUM_TOUR_FIRST_FADEOUT_TIME+NUM_TOUR_FIRST_FADEIN_TIME;
		private const float NUM_TOUR_SECOND_WAIT_TIME =  NUM_TOUR_FIRST_FADEOUT_TIME+NUM_TOUR_FIRST_WAIT_TIME;
		private const float NUM_TOUR_SECOND_FADEOUT_TIME = NUM_TOUR_FIRST_FADEOUT_TIME+NUM_TOUR_FIRST_FADEOUT_TIME;
		
		private const int LOW_SPRITE_WIDTH = 256;
		private const int LOW_SPRITE_HEIGHT = 36;
		
		private void Awake()
        {
			_play = false;
            _panel = GetComponent<UIPanel>();
            // Stays invisible until Appear fades it in.
            _frame.alpha = 0.0f;
		}

        public void InitTourTitle()
        {
            // Instantiates the tour title object under the position object and keeps it hidden
            // until Appear.
            GameObject obj = NGUITools.AddChild( _tourFramePositionObject, _tourLiveTitleObject );
            _tourFrame = obj.GetComponent<UISprite>();
            _tourFrame.gameObject.SetActive(false);
            _tourLiveTitleScript = obj.GetComponent<TourLiveTitle>();
            _tourFirstFrame = _tourLiveTitleScript.GetTourFirstFrame();
            _tourSecondFrame = _tourLiveTitleScript.GetTourSecondFrame();
        }

		public void Appear()
        {
			WorkLiveData.LiveData liveData = SingletonMonoBehaviour<LiveController>.instance.liveData;
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            
			// PV非表示
            if (temp._playMode == TempData.LiveTempData.eLivePlayMode.tour && 
			    temp._isRehearsal == false && 
			    temp.isMV == false )
            {
				_tourFlag = true;
			}
			// MV plays hide the difficulty ribbon and raise the text block by MV_MODE_OFFSET_Y.
			if(temp.isMV) {
                _difficulty.gameObject.SetActive( false );
                Vector3 pos = textParentObject.transform.localPosition;
                pos.y += MV_MODE_OFFSET_Y;
                textParentObject.transform.localPosition = pos;
			}
			else {
				NGUISurpport.ChangeSprite(_difficulty, string.Format(STR_DIFFICULTY_IMAGENAME, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty));
				// At the lowest asset quality level the ribbon is forced to 256 × 36.
				if(QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1) {
					_difficulty.width = LOW_SPRITE_WIDTH;
					_difficulty.height = LOW_SPRITE_HEIGHT;
				}
			}

			string musicName = StageUtil.ReplaceNewLine((string)liveData.GetMusicName());
			_animationTime = 0.0f;
			if(_tourFlag) {
			    _tourFrame.alpha = 0.0f;
			    _tourFrame.gameObject.SetActive(true);
				_tourSecondFrame.SetActive( false );
			    _tourLiveTitleScript.SetTitleText();
			    _firstFlag = true;
				// Tour steps after the first start the timer at 4.0, so only the second frame's
				// segment plays, lasting 4 seconds.
				if(temp._tourStep > TempData.LiveTempData.eLiveTourStep.First) {
					_animationTime = NUM_TOUR_FIRST_FADEOUT_TIME;
				}
			}
			else {
			    _frame.alpha = 0.0f;
			    _frame.gameObject.SetActive(true);
                _nameLabel.text = musicName;
			    _lyricistLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0016 ) + (string)liveData.GetMusicLyricist();
			    _composerLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0017 ) + (string)liveData.GetMusicComposer();
			}

			_panel.gameObject.SetActive(true);
			_finishPlay = false;
			_play = true;
		}

		private void Update()
        {
            // Does nothing while paused or after finishing, so Resume cannot restart a finished
            // banner.
            if (!_play || _finishPlay)
                return;

            _animationTime += Time.deltaTime;
            
			if(_tourFlag) {
				// Past 8.0 the tour banner ends. Past 4.0 the frames are swapped once, guarded by
				// _firstFlag, before the second curve takes over.
				if(_animationTime > NUM_TOUR_SECOND_FADEOUT_TIME) {
					EndInfo();
				}
				else if(_animationTime > NUM_TOUR_FIRST_FADEOUT_TIME) {
					if(_firstFlag == true) {
                        _tourSecondFrame.SetActive( true );
						_tourFirstFrame.SetActive( false );
						_firstFlag = false;
					}
					_tourFrame.alpha = _tourSecondCurve.Evaluate(_animationTime);
				}
				else {
					_tourFrame.alpha = _tourFirstCurve.Evaluate(_animationTime);
				}
			}
			else {
	            _frame.alpha = _curve.Evaluate(_animationTime);
                // Alpha is set before the end check, so the last frame samples the curve at or
                // near 0.
                if (_animationTime > NUM_FADEOUT_TIME) {
                    EndInfo();
                }
			}
        }

		private void EndInfo()
        {
			// Finishing first sets _finishPlay, so later Updates do not repeat EndInfo or
			// PlayReady.
			SetFinish();
            SingletonMonoBehaviour<LiveController>.instance.PlayReady();
		}

		public void Pause()
        {
			_play = false;
		}

		public void Resume()
        {
			_play = true;
		}

		/// <summary>
		/// Can be called directly to cut the banner short; unlike EndInfo, it does not call
		/// PlayReady.
		/// </summary>
		public void SetFinish()
        {
			_finishPlay = true;
			_panel.gameObject.SetActive(false);
		}
    }
}
