/*
 * Runs a timing calibration on a single bundled score in three phases. First a preview plays the
 * song with hidden notes. Then a tapping pass with hidden notes averages the player's timing
 * errors into AudioManager.delayTime. Last, a graded test play runs with visible notes. SetStep
 * stores the phase in the shared _step and runs Exec, while Close and EndOpenClose animate the
 * panel away and then advance to the step that Close saved. Each frame, Update reads a song clock
 * chosen by the phase, spawns notes from the score into a fixed pool of ten, advances them, and
 * turns taps into gap samples or grades. InitScene must run before StartTest, because the later
 * steps use the score, sprite collections and note pool it builds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// One active instance is kept; Awake removes any other copy of this component, and the static
    /// instance is what the rest of the game calls.
    /// </summary>
    public class SoundGapTestController : SingletonMonoBehaviour<SoundGapTestController>
    {
        /// <summary>
        /// Note travel time used in the calibration phases (every step except Open and
        /// PlayMusic_WithScore), giving notes two seconds more lead than in play.
        /// </summary>
        private const float NUM_NOTEUSETIME_SETTING = 4.7f;
        /// <summary>
        /// Note travel time in the preview and the graded test play; also the initial value of
        /// _noteUseTime.
        /// </summary>
        private const float NUM_NOTEUSETIME_TESTPLAY = 2.7f;
        /// <summary>
        /// Size of the note pool; CreateNote fills exactly this many and every loop over
        /// _musicNotes indexes up to it, so the list must never hold fewer.
        /// </summary>
        private const int NUM_NOTE_MAX = 10;
        private const int BG_WIDTH = 1280;
        private const int BG_HEIGHT = 824;
        private const int USE_MUSIC_SCORENO = 0;
        /// <summary>
        /// Bound for one gap sample: each tap's measured error is clamped to [-0.5, 0.5], which
        /// keeps the averaged delayTime within [-50, 50].
        /// </summary>
        private const float GAP_MAX = 0.5f;

        [SerializeField]
        private GameObject _uiObject;
        [SerializeField]
        private tk2dSprite _bgImage;
        [SerializeField]
        private UIAtlas _uiAtlas_Common;

        [SerializeField]
        private UITexture _icon;
        [SerializeField]
        private UITexture _circle;

        [SerializeField]
        private UILabel _messageTitleLabel;
        [SerializeField]
        private UILabel _messageLabel;
        [SerializeField]
        private UILabel _messageStartLabel;
        [SerializeField]
        private UILabel _messageSkipLabel;

        [SerializeField]
        private TweenScale _tweenScale;
        [SerializeField]
        private TweenAlpha _tweenAlpha_Mask;

        [SerializeField]
        private GameObject _notePanel;

        [SerializeField]
        private tk2dSprite _noteLineAdd;
        [SerializeField]
        private tk2dSprite _noteLine;

        [SerializeField]
        private GradeEffect _grade;

        [SerializeField]
        private StageButton2D _pauseButton;

        [SerializeField]
        private SoundGapSetting _setting;

        [SerializeField]
        private LiveSimplePopup _popup;

        [SerializeField]
        private tk2dSprite _text1;
        [SerializeField]
        private tk2dSprite _text2;
        [SerializeField]
        private tk2dSprite _text3;

        private MelvefenPlayer _touchAnime;
        private List<Note> _musicNotes = new List<Note>();
        private MusicScore _musicScore = new MusicScore();
        /// <summary>
        /// Lead time between a note spawning and its music time; Update_MusicScore resets it every
        /// frame from the current step.
        /// </summary>
        private float _noteUseTime = NUM_NOTEUSETIME_TESTPLAY;
        private float _musicTime;
        /// <summary>
        /// Clamped timing errors from the PlayMusic_NoScore pass; cleared when the Open and
        /// PlayMusic_WithScore steps start and averaged by MakeGap.
        /// </summary>
        private List<float> _gaps = new List<float>();
        /// <summary>
        /// True while the panel is shown or opening; Close sets it false so EndOpenClose knows to
        /// hide the panel and advance.
        /// </summary>
        private bool _open = true;
        /// <summary>
        /// Step to enter once the closing animation finishes, set by Close and consumed by
        /// EndOpenClose.
        /// </summary>
        private eGapTestExecType _next;
        /// <summary>
        /// Single mutable step object; SetStep overwrites its _execType in place rather than
        /// replacing it.
        /// </summary>
        private GapTestStep _step = new GapTestStep();
        private Texture _bgTexture;
        private tk2dSpriteCollectionData _bgCollection;

        private tk2dSpriteCollectionData _liveUICollection;
        private tk2dSpriteCollectionData _liveUIAddCollection;
        /// <summary>
        /// Guards the end-of-song check so MusicEnd is scheduled once per pass; reset by the two
        /// play steps.
        /// </summary>
        private bool _isEndMusic;

        /// <summary>
        /// Whether newly spawned notes render; false in the preview and calibration pass, so only
        /// the graded play shows notes.
        /// </summary>
        private bool _noteVisible;
        private int _liveSeType;

        private GapTestStep currentStep
        {
            get { return _step; }
        }

        /// <summary>
        /// Set true when the panel tween starts and cleared by the tween's finished callback added
        /// in Start; the back button is ignored while it is true.
        /// </summary>
        public bool isRunningAnimation { get; private set; }

        void Awake()
        {
            // Destroy(this) removes only this component, leaving the GameObject in place.
            if(this != SingletonMonoBehaviour<SoundGapTestController>.instance)
            {
                GameObject.Destroy(this);
                return;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Timing measurements and note movement are sampled per frame, so the frame rate is
            // pinned at 60.
            Application.targetFrameRate = 60;

            _text1.gameObject.SetActive(false);
            _text2.gameObject.SetActive(false);
            _text3.gameObject.SetActive(false);

            isRunningAnimation = false;
            if(_tweenScale != null)
            {
                // Clears the flag for both directions, since Open plays the tween forward and
                // Close plays it in reverse.
                _tweenScale.AddOnFinished(delegate ()
                {
                    isRunningAnimation = false;
                });
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Resized every frame, before the popup check, so the atlas stays fitted even while a
            // popup pauses everything else.
            ResourcesManager.resizeUIAtlas(_uiAtlas_Common, gameObject);

            // While a popup is up, no notes spawn or move and taps are ignored.
            if(_popup.IsActive())
            {
                return;
            }

            Update_MusicScore();
            Update_Notes();

            if(Input.GetMouseButtonDown(0))
            {
                // Unity measures mouse y from the bottom, so only taps below 73% of the screen
                // height count; taps on the upper strip, where the pause button sits, are ignored.
                if(Input.mousePosition.y < Screen.height * 0.73)
                {
                    if(currentStep._execType == eGapTestExecType.PlayMusic_NoScore)
                    {
                        var nowTouchableNote = GetCurrentTouchableNotes();
                        int noteCount = nowTouchableNote.Count;
                        for(int i = 0; i < noteCount; i++)
                        {
                            var note = nowTouchableNote[i];
                            // The signed error of every touchable note is sampled. Notes are not
                            // ended here, so a note still touchable at a later tap is sampled
                            // again.
                            float gap = note.CheckTimingForSoundGapTest(GetCurrentMusicScoreTime());

                            // Example: a raw gap of 0.8 is stored as 0.5 and -0.7 as -0.5, so one
                            // wild tap shifts the average by a bounded amount.
                            if(gap > GAP_MAX) {
                                gap = GAP_MAX;
                            }
                            else if(gap < -GAP_MAX) {
                                gap = -GAP_MAX;
                            }

                            _gaps.Add(gap);
                        }
                        // The tap effect always shows "perfect" in this pass, so the player gets
                        // no feedback that would bias later taps.
                        _touchAnime.Play("perfect");
                    }
                    else if(currentStep._execType == eGapTestExecType.PlayMusic_WithScore)
                    {
                        var nowTouchableNote = GetCurrentTouchableNotes();
                        int noteCount = nowTouchableNote.Count;
                        for(int i = 0; i < noteCount; i++)
                        {
                            var note = nowTouchableNote[i];
                            float gap = 0.0f;
                            // Notes are checked in ascending key id order, so the earliest
                            // touchable note is graded first.
                            var grade = note.CheckGrade(GetCurrentMusicScoreTime(), 1, out gap);
                            CheckTouchEffect(grade);
                            _grade.Appear(grade, -1);
                            // Any grade ordered below Miss shows the early or late comment. A
                            // negative gap selects _text2 and zero or positive selects _text3.
                            if(grade < Note.eGradeLevel.Miss)
                            {
                                if(gap < 0)
                                {
                                    AppearSpeedComment(true);
                                }
                                else
                                {
                                    AppearSpeedComment(false);
                                }
                            }
                            // A grade at or above Nice consumes the note and stops the loop, so
                            // one tap clears at most one such note. Lower grades fall through to
                            // the next touchable note.
                            if(grade >= Note.eGradeLevel.Nice) {
                                note.EndKey();
                                break;
                            }
                        }
                    }
                }
            }

        }

        void Update_MusicScore()
        {
            // Nothing spawns, and the end-of-song check does not run, unless a song is playing;
            // this also stops both while the song is stopped after a pause.
            if(!SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
            {
                return;
            }
            // Each phase reads a different AudioManager clock. The graded play uses songTime, the
            // preview songNotGapTime, and every other step songSoundGapTime. Together with
            // _noteUseTime, this sets both note position and the time taps are judged against.
            if(currentStep._execType == eGapTestExecType.PlayMusic_WithScore)
            {
                _musicTime = SingletonMonoBehaviour<AudioManager>.instance.songTime;
                _noteUseTime = NUM_NOTEUSETIME_TESTPLAY;
            }
            else if(currentStep._execType == eGapTestExecType.Open)
            {
                _musicTime = SingletonMonoBehaviour<AudioManager>.instance.songNotGapTime;
                _noteUseTime = NUM_NOTEUSETIME_TESTPLAY;
            }
            else
            {
                _musicTime = SingletonMonoBehaviour<AudioManager>.instance.songSoundGapTime;
                _noteUseTime = NUM_NOTEUSETIME_SETTING;
            }

            float appearTime = GetAppearMusicScoreTime();
            // BornMusicKey is asked repeatedly with the lookahead time until it returns null, so
            // several keys can spawn in one frame. Example: in a calibration step with _musicTime
            // 10.0 the lookahead is 14.7.
            for(var key = _musicScore.BornMusicKey(appearTime, _noteUseTime); key != null; key = _musicScore.BornMusicKey(GetAppearMusicScoreTime(), _noteUseTime))
            {
                // Only Normal keys become notes; other key types are consumed and dropped.
                var key_type = key._type;
                if(key_type != MusicScoreKey.eKeyType.Normal)
                {
                    continue;
                }

                // The graded play skips keys with _id below 7, so it starts later in the score
                // than the other phases.
                if(currentStep._execType == eGapTestExecType.PlayMusic_WithScore)
                {
                    if(key._id < 7)
                    {
                        continue;
                    }
                }

                // SetNote returns null when all ten pool notes are live; that key is dropped, not
                // retried.
                var note = SetNote(key);
                if(note == null)
                {
                    continue;
                }
                continue;
            }
            // The preview never ends on its own; only the two play steps schedule MusicEnd, and
            // only once, after the clock passes the score's end time.
            if(!_isEndMusic && _musicTime > _musicScore.endTime && currentStep._execType != eGapTestExecType.Open)
            {
                _isEndMusic = true;
                _pauseButton.isEnabled = false;
                // The pause button is disabled first so a pause cannot interrupt the delayed
                // transition.
                NGUISurpport.Timer(this, 1, MusicEnd);
            }
        }

        void MusicEnd()
        {
            // Acts only if the step is still one of the play steps when the timer fires; otherwise
            // it does nothing.
            if(currentStep._execType == eGapTestExecType.PlayMusic_NoScore)
            {
                MakeGap();
                SetStep(eGapTestExecType.OpenSetting);
            }
            else if(currentStep._execType == eGapTestExecType.PlayMusic_WithScore)
            {
                // The graded play ends in the TryAgain popup rather than returning to settings
                // directly.
                SetStep(eGapTestExecType.TryAgain);
            }
        }

        void Update_Notes()
        {
            if(!SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
            {
                return;
            }
            // Every pool note is advanced each frame, live or not, using the same clock
            // Update_MusicScore chose.
            for(int idx = 0 ; idx < NUM_NOTE_MAX; idx++)
            {
                if(_musicNotes[idx].UpdateNote(GetCurrentMusicScoreTime()))
                {
                    // In the preview only, the tap effect plays each time a note reports true,
                    // showing the player the rhythm without notes on screen.
                    if(currentStep._execType == eGapTestExecType.Open)
                    {
                        _touchAnime.Play("perfect");
                    }
                }
            }
        }

        public void Finish()
        {
            // 設定の保存
            SingletonMonoBehaviour<LocalData>.instance.option.delayTime = SingletonMonoBehaviour<AudioManager>.instance.delayTime;
            // Reads the saved value back into AudioManager as an int, so both hold the same stored
            // value.
            SingletonMonoBehaviour<AudioManager>.instance.delayTime = (int)SingletonMonoBehaviour<LocalData>.instance.option.delayTime;
            SingletonMonoBehaviour<LocalData>.instance.option.Save(); // 設定値を保存

            // Resumed before stopping, matching the End step and FinishCancel, so a paused song is
            // also stopped.
            SingletonMonoBehaviour<AudioManager>.instance.ResumeSong();
            SingletonMonoBehaviour<AudioManager>.instance.StopSong();

            ChangeView();
        }

        public void FinishCancel()
        {
            // Discards the measured delay by restoring the last saved option value; nothing is
            // written to LocalData.
            SingletonMonoBehaviour<AudioManager>.instance.delayTime = (int)SingletonMonoBehaviour<LocalData>.instance.option.delayTime;

            SingletonMonoBehaviour<AudioManager>.instance.ResumeSong();
            SingletonMonoBehaviour<AudioManager>.instance.StopSong();

            ChangeView();
        }

        void ChangeView()
        {
            var tutorial = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            // Players still in the tutorial always return to the Tutorial view. Otherwise any of
            // the three live-select views leads to Live_Select_Party_Select and anything else to
            // Menu_Top.
            if(tutorial.step == TutorialDefine.eTutorialStep.Finish)
            {
                if(SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select ||
                    SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Party_Select ||
                    SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Guest_Select)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select_Party_Select);
                }
                else
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Menu_Top);
                }
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial);
            }
        }

        /// <summary>
        /// Right button of the TryAgain popup; returns to the settings screen with the measured
        /// delay still applied.
        /// </summary>
        private void Continue()
        {
            SetStep(eGapTestExecType.OpenSetting);
        }

        public float GetAppearMusicScoreTime()
        {
            // Example: _musicTime 10.0 in the graded play gives 12.7; in a calibration step it
            // gives 14.7.
            return _musicTime + _noteUseTime;
        }

        public enum eGapTestExecType
        {
            Open,
            PlayMusic_NoScore,
            OpenSetting,
            PlayMusic_WithScore,
            TryAgain,
            End,
        }

        public class GapTestStep
        {
            public eGapTestExecType _execType;
        }

        public void SetStep(eGapTestExecType type)
        {
            // Mutates the shared step before Exec so Exec and any later frame see the new phase.
            _step._execType = type;
            Exec();
        }

        public void MakeLoadAssetBundleList(ref List<string> downloadList)
        {
            // The asset names here need to match what LoadMelveFen, LoadTk2DCollection and Load2DBg
            // load. The tap effect variant follows the same quality check in both places.
            LocalData.OptionData.eQualityType playModeQuality = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;

            // Names here must match what InitScene loads: the two live UI atlases, the common
            // atlas and score 0 as musicscores_m000.bdb.
            downloadList.Add("live_atlas_liveui.unity3d");
            downloadList.Add("live_atlas_liveuiadd.unity3d");
            downloadList.Add("atlas_commonnew.unity3d");
            downloadList.Add(string.Format("musicscores_m{0:D3}.bdb", USE_MUSIC_SCORENO));

            if(playModeQuality == LocalData.OptionData.eQualityType.Quality3D_Normal ||
                playModeQuality == LocalData.OptionData.eQualityType.Quality3D_Light)
            {
                downloadList.Add("anime_fl_liv_tap_02.unity3d");
            }
            else
            {
                downloadList.Add("anime_fl_liv_tap_03.unity3d");
            }
            downloadList.Add("anime_fl_liv_notes_star_00.unity3d");

            // Background 0 becomes live_bg2d_bg_live_0000.unity3d, the same id Load2DBg uses.
            int _bgId = 0;
            downloadList.Add(string.Format("live_bg2d_bg_live_{0:D4}.unity3d", _bgId));
        }

        public void MakeLoadSoundList(ref List<string> downloadList)
        {
            // 楽曲とSE
            downloadList.Add(string.Format("l/song_{0:D4}.acb", 1));
            // The SE sheet follows the saved liveSeType, the same value LoadNoteIcon caches for
            // CheckTouchEffect.
            downloadList.Add(string.Format("s/se_live_{0:D2}.acb", SingletonMonoBehaviour<LocalData>.instance.option.liveSeType));
        }

        public void InitScene()
        {
            SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(1, false);
            SingletonMonoBehaviour<AudioManager>.instance.AddSeLiveCueSheet();

            // LoadTk2DCollection must run before CreateNote, which builds every pool note from
            // _liveUICollection.
            LoadTk2DCollection();
            Load2DBg();
            LoadNguiAtlas();
            LoadMusicScore();
            LoadMelveFen();
            LoadNoteIcon();
            CreateNote();

            // Fade-out starts only after all synchronous loading above has finished.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
        }

        public void StartTest()
        {
            SetStep(eGapTestExecType.Open);
        }

        void LoadTk2DCollection()
        {
            GameObject obj = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Live/Atlas/LiveUI/LiveUI")) as GameObject;
            _liveUICollection = obj.GetComponent<tk2dSpriteCollectionData>();

            GameObject objAdd = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Live/Atlas/LiveUIAdd/LiveUIAdd")) as GameObject;
            _liveUIAddCollection = objAdd.GetComponent<tk2dSpriteCollectionData>();

            _noteLineAdd.SetSprite(_liveUIAddCollection, string.Format("note_line_{0}_{1:D2}", 4, 3));
            _noteLine.SetSprite(_liveUICollection, string.Format("note_line_{0}_{1:D2}", 4, 4));
            _text1.SetSprite(_liveUICollection, "frame_timing_1");
            _text2.SetSprite(_liveUICollection, "frame_timing_2");
            _text3.SetSprite(_liveUICollection, "frame_timing_3");
            _grade.StartInit(_liveUICollection);
        }

        void Load2DBg()
        {
            // Fixed background 0, matching the bundle requested in MakeLoadAssetBundleList.
            int _bgId = 0;

            _bgTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Live/Bg2D/bg_live_{0:D4}", _bgId)) as Texture;
            string[] spriteNames = new string[] { "bg" };
            var textureRect = new Rect(0.0f, 0.0f, _bgTexture.width, _bgTexture.height);
            var rects = new Rect[] { textureRect };
            // Pivot is at half the texture width and the full texture height.
            var spritePivots = new Vector2[] { new Vector2(_bgTexture.width / 2, _bgTexture.height) };
            _bgCollection = tk2dSpriteCollectionData.CreateFromTexture(_bgTexture, tk2dSpriteCollectionSize.ForTk2dCamera(), spriteNames, rects, spritePivots);
            // The generated collection object is only a data holder, so it is deactivated.
            _bgCollection.gameObject.SetActive(false);
            _bgImage.SetSprite(_bgCollection, "bg");
            // Stretches the texture to 1280x824; for a 1024x512 texture the scale is (1.25, 1.609,
            // 1).
            _bgImage.transform.localScale = new Vector3((float)BG_WIDTH / _bgTexture.width, (float)BG_HEIGHT / _bgTexture.height, 1.0f);
        }

        void LoadNoteIcon()
        {
            _liveSeType = (int)SingletonMonoBehaviour<LocalData>.instance.option.liveSeType;
        }

        void LoadNguiAtlas()
        {
            _uiAtlas_Common.spriteMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>(string.Format("Atlas/CommonNew/CommonAtlas1"));
            var tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>("SoundGapTest/note_line_4_04");
            _circle.mainTexture = tex;
            _circle.width = tex.width;
            _circle.height = tex.height;

            // Toggling the button off and on reruns its OnDisable and OnEnable handlers after the
            // atlas material is assigned.
            _pauseButton.gameObject.SetActive(false);
            _pauseButton.gameObject.SetActive(true);
        }

        void LoadMusicScore()
        {
            _musicScore.LoadScore(USE_MUSIC_SCORENO, 1);
        }

        void CreateNote()
        {
            // The pool is allocated once; notes are recycled through SetNote and EndKey.
            for(int i = 0; i < NUM_NOTE_MAX; ++i)
            {
                Note note = (GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Live/Note")) as GameObject).GetComponent<Note>();
                note.CreateNote(_liveUICollection, 0);
                GameObjectUtility.SetTransformParent(note.gameObject, _notePanel.transform);
                // Idle notes are parked at LiveDefine.outOfMonitor until a key is assigned.
                note.transform.localPosition = LiveDefine.outOfMonitor;
                _musicNotes.Add(note);
            }
        }

        void LoadMelveFen()
        {
            LocalData.OptionData.eQualityType playModeQuality = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
            GameObject prefabObj = null;
            if(playModeQuality == LocalData.OptionData.eQualityType.Quality3D_Normal ||
                playModeQuality == LocalData.OptionData.eQualityType.Quality3D_Light)
            {
                prefabObj = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Live/Common/pf_fl_liv_tap_02")) as GameObject;
            }
            else
            {
                prefabObj = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Live/Common/pf_fl_liv_tap_03")) as GameObject;
            }

            _touchAnime = prefabObj.GetComponent<MelvefenPlayer>();
            // Adds a MelvefenPlayer if the prefab has none, so _touchAnime is never null after
            // this.
            if(_touchAnime == null)
            {
                prefabObj.AddComponent(typeof(MelvefenPlayer));
                _touchAnime = prefabObj.GetComponent<MelvefenPlayer>();
            }
            // Parented to this object first, then to _noteLine below, where the play steps expect
            // it; Open later moves it to _icon.
            GameObjectUtility.SetTransformParent(_touchAnime.gameObject, transform);
            // Raised sort order so the effect draws above the notes.
            _touchAnime.sortOffset = 300;
            _touchAnime.gameObject.SetActive(false);

            GameObjectUtility.SetTransformParent(_touchAnime.gameObject, _noteLine.transform);
        }

        // Note生成
        Note SetNote(MusicScoreKey scoreKey)
        {
            for(int i = 0; i < NUM_NOTE_MAX; ++i)
            {
                // 使用中のは除く
                if(_musicNotes[i].life != true)
                {
                    // Takes the first free note; the current _noteUseTime and _noteVisible are
                    // applied at spawn time, so a phase change affects only later notes.
                    _musicNotes[i].SetMusicScoreKey(scoreKey, _noteUseTime);
                    _musicNotes[i].SetEnableNoteRenderer(_noteVisible);
                    return _musicNotes[i];
                }
            }
            return null;
        }

        List<Note> GetCurrentTouchableNotes()
        {
            List<Note> notes = new List<Note>();
            float currentTime = GetCurrentMusicScoreTime();
            for(int i = 0; i < NUM_NOTE_MAX; ++i)
            {
                Note note = _musicNotes[i];
                // Every pool note is tested at the same time value, so all notes touchable at the
                // same moment are returned together.
                bool isTouchable = note.IsPushableKey(currentTime, 0); // キーが上から降ってくるかチェック.
                if(isTouchable)
                {
                    notes.Add(note);
                }
            }
            // Ascending key id puts the earliest scored note first; the graded loop relies on this
            // order.
            notes.Sort((a, b) =>
            {
                return a.musicScoreKey._id - b.musicScoreKey._id; // 小さい順.
            });
            return notes;
        }

        private void CheckTouchEffect(Note.eGradeLevel level)
        {
            // Only Nice, Great and Perfect get a sound and effect; any other grade plays neither.
            switch(level)
            {
                case Note.eGradeLevel.Nice:
                    SingletonMonoBehaviour<AudioManager>.instance.PlayLiveSeFromId(SoundDefine.eSeId.Live_Tap_Nice, _liveSeType);
                    _touchAnime.Play("nice");
                    break;

                case Note.eGradeLevel.Great:
                    SingletonMonoBehaviour<AudioManager>.instance.PlayLiveSeFromId(SoundDefine.eSeId.Live_Tap_Great, _liveSeType);
                    _touchAnime.Play("great");
                    break;

                case Note.eGradeLevel.Perfect:
                    SingletonMonoBehaviour<AudioManager>.instance.PlayLiveSeFromId(SoundDefine.eSeId.Live_Tap_Perfect, _liveSeType);
                    _touchAnime.Play("perfect");
                    break;
            }
        }

        public void Open()
        {
            _uiObject.gameObject.SetActive(true);
            _pauseButton.isEnabled = false;

            _messageTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0030);
            _messageLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0024);
            _messageStartLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0028);
            _messageSkipLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0029);

            // The tap effect is shown on the icon during the preview; the play steps move it back
            // to _noteLine.
            GameObjectUtility.SetTransformParent(_touchAnime.gameObject, _icon.transform);

            _tweenScale.enabled = true;
            _tweenScale.PlayForward();
            // Blocks the back button until the opening tween reports finished.
            isRunningAnimation = true;

            _tweenAlpha_Mask.enabled = true;
            _tweenAlpha_Mask.PlayForward();

            _open = true;

            // Score and pool are reset before PlaySong so no notes survive from an earlier run.
            _musicScore.InitScore();
            EndNotes();

            SingletonMonoBehaviour<AudioManager>.instance.PlaySong(0.0f);
        }

        public void OnPushBackButton()
        {
            // During play the back button acts as the pause button, opening the pause popup.
            if(_pauseButton.isEnabled)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
                OnPauseButton();
            }
            else if(!isRunningAnimation && !_setting.isRunningAnimation)
            {
                // Only the preview and settings steps react; in the preview, back skips straight
                // to the settings screen.
                switch(currentStep._execType)
                {
                    case eGapTestExecType.Open:
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
                        SingletonMonoBehaviour<AudioManager>.instance.StopSong();
                        EndNotes();
                        Close(eGapTestExecType.OpenSetting);
                        break;

                    case eGapTestExecType.OpenSetting:
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
                        _setting.OnPushBackButton();
                        break;
                }

                // Runs on every accepted back press in this branch, whatever the step, so an open
                // popup also receives it.
                _popup.OnPushBackButton();
            }
        }

        public void Close(eGapTestExecType next)
        {
            // The next step is applied only when EndOpenClose runs after the reverse tween.
            _next = next;

            _tweenScale.enabled = true;
            _tweenScale.PlayReverse();
            isRunningAnimation = true;

            _tweenAlpha_Mask.enabled = true;
            _tweenAlpha_Mask.PlayReverse();
            // Marks the panel closed so EndOpenClose hides it and runs the saved step.
            _open = false;
        }

        public void EndOpenClose()
        {
            // After an opening tween _open is true and this does nothing; only a close advances
            // the step.
            if(_open == false)
            {
                _uiObject.gameObject.SetActive(false);
                SetStep(_next);
            }
        }

        private void Exec()
        {
            switch(currentStep._execType)
            {
                case eGapTestExecType.Open:
                    _noteVisible = false;
                    // Each new test starts from the saved delay, discarding any unsaved
                    // measurement.
                    SingletonMonoBehaviour<AudioManager>.instance.delayTime = (int)SingletonMonoBehaviour<LocalData>.instance.option.delayTime;
                    _gaps.Clear();
                    Open();
                    break;

                case eGapTestExecType.End:
                    SingletonMonoBehaviour<AudioManager>.instance.ResumeSong();
                    SingletonMonoBehaviour<AudioManager>.instance.StopSong();
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
                    break;

                case eGapTestExecType.PlayMusic_NoScore:
                    _text1.gameObject.SetActive(true);
                    GameObjectUtility.SetTransformParent(_touchAnime.gameObject, _noteLine.transform);
                    _noteVisible = false;
                    // Delay is zeroed for the calibration pass so the gaps measure the full raw
                    // timing error.
                    SingletonMonoBehaviour<AudioManager>.instance.delayTime = 0;
                    _musicScore.InitScore();
                    EndNotes();
                    _pauseButton.isEnabled = true;
                    _isEndMusic = false;
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySong(0.0f);
                    break;

                case eGapTestExecType.PlayMusic_WithScore:
                    GameObjectUtility.SetTransformParent(_touchAnime.gameObject, _noteLine.transform);
                    // The graded play keeps the delayTime left by MakeGap or the settings screen,
                    // which is what the player is testing.
                    _noteVisible = true;
                    _musicScore.InitScore();
                    // Gaps are cleared again here because taps in this step are graded, not
                    // sampled.
                    _gaps.Clear();
                    EndNotes();
                    _pauseButton.isEnabled = true;
                    _isEndMusic = false;
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySong(0.0f);
                    break;

                case eGapTestExecType.OpenSetting:
                    _pauseButton.isEnabled = false;
                    _text1.gameObject.SetActive(false);
                    _setting.Appear();
                    break;

                case eGapTestExecType.TryAgain:
                    _popup.SetRightButtonCallback(Continue);
                    _popup.SetLeftButtonCallback(Finish);
                    // The right button (Continue) returns to settings; the left (Finish) saves and
                    // leaves.
                    _popup.ShowInfoMark(true, POS_INFO_MARK_RETRY);
                    _popup.ActivePopup(
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0054), 
                        SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0025), 
                        Popup.eButtonType.YES_NO);
                    break;
            }
        }

        public void TestLive()
        {
            SetStep(eGapTestExecType.PlayMusic_WithScore);
        }

        private void EndNotes()
        {
            for(int idx = 0; idx < NUM_NOTE_MAX; ++idx)
            {
                _musicNotes[idx].EndKey();
            }
        }

        private void MakeGap()
        {
            // With no samples delayTime keeps the 0 set when PlayMusic_NoScore started.
            int count = _gaps.Count;
            if(count == 0)
            {
                return;
            }
            float gap = 0;
            for(int i = 0; i < count; ++i)
            {
                gap += _gaps[i];
            }
            // Plain mean of the clamped samples; for 0.12, 0.08 and 0.10 it is 0.10.
            gap /= count;
            
            // Mean 0.10 gives (int)10.5 = 10. The cast truncates toward zero, so a mean of -0.034
            // gives (int)(-2.9) = -2.
            SingletonMonoBehaviour<AudioManager>.instance.delayTime = (int)((gap * 100.0f) + 0.5f);
        }

        private void AppearSpeedComment(bool isFast)
        {
            if(isFast)
            {
                _text2.gameObject.SetActive(true);
            }
            else
            {
                _text3.gameObject.SetActive(true);
            }
            // Both comments are hidden by one timer, so a new tap shows its comment on top of any
            // still visible.
            NGUISurpport.Timer(this, 1, HideComment);
        }

        private void HideComment()
        {
            // Hides both because AppearSpeedComment does not record which one it showed.
            _text2.gameObject.SetActive(false);
            _text3.gameObject.SetActive(false);
        }

        public void Retry()
        {
            // Left pause-popup button; restarts from the preview, which clears the gaps and
            // restores the saved delay.
            SetStep(eGapTestExecType.Open);
        }

        public void OnSettingStart()
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopSong();
            EndNotes();
            // Stops the preview song and clears notes before closing, so the calibration pass
            // starts from a clean pool.
            Close(eGapTestExecType.PlayMusic_NoScore);
        }

        public void OnSettingSkip()
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopSong();
            EndNotes();
            // Skipping measurement goes to the settings screen with the current delayTime.
            Close(eGapTestExecType.OpenSetting);
        }

        public void OnPauseButton()
        {
            // Disabling the button first makes repeated presses do nothing until a play step
            // re-enables it.
            if(_pauseButton.isEnabled == false)
            {
                return;
            }
            else
            {
                _pauseButton.isEnabled = false;
            }

            SingletonMonoBehaviour<AudioManager>.instance.StopSong();
            EndNotes();
            // Right button cancels without saving; left retries the whole test.
            _popup.SetRightButtonCallback(FinishCancel);
            _popup.SetLeftButtonCallback(Retry);
            _popup.ShowInfoMark(true, POS_INFO_MARK_CANCEL);

            var tutorial = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            // Tutorial players see the Live0057 message, everyone else Live0023; buttons and
            // callbacks are identical.
            if(tutorial.step == TutorialDefine.eTutorialStep.Finish)
            {
                _popup.ActivePopup(
                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0027),
                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0023),
                    Popup.eButtonType.OK_CANCEL);
            }
            else
            {
                _popup.ActivePopup(
                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0027),
                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0057),
                    Popup.eButtonType.OK_CANCEL);
            }
        }

        /// <summary>
        /// Offsets for the popup info mark: this one for TryAgain, the next for the pause popup.
        /// </summary>
        Vector3 POS_INFO_MARK_RETRY = new Vector3(-130, 0, 0);
        Vector3 POS_INFO_MARK_CANCEL = new Vector3(-190, 20, 0);
        /// <summary>
        /// Returns the clock chosen by Update_MusicScore for the current step, so taps are judged
        /// on the same timeline the notes move on.
        /// </summary>
        public float GetCurrentMusicScoreTime()
        {
            return _musicTime;
        }
    }
}
