/*
 * Restores a saved live performance and routes touch input to note judgement for LiveController.
 * LoadPlayingData copies the persisted LocalData.livePlay snapshot into the shared
 * TempData.liveTemp record and into controller fields, and writes a resume step chosen by play
 * mode. EndResume then restarts music, UI and animations, and it re-enables the pause button after
 * a delay. ContinuePlay, RecoverHP, ResetScore and ResetCombo rebuild gauge state from liveTemp
 * after a continue or restart. CheckButton matches a button action against the currently touchable
 * notes and grades the first match. It keeps held long and slide starts in per-button and
 * per-finger arrays, so that a release with no matching note can cancel the rest of the held note.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    public partial class LiveController : SingletonMonoBehaviour<LiveController>
    {
		/// <summary>
		/// Pulls the saved play snapshot back into the live session. The switch only writes a step
		/// marker for the restart. Judgement counts, music time, combo, score, life and tension are
		/// copied afterwards in every case, so modes that match no case still get their counters
		/// restored.
		/// </summary>
		void LoadPlayingData()
        {
            LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
            LocalData.LivePlayData localPlayData = localData.livePlay;
            TempData.LiveTempData tempLiveData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Each branch writes a step to LocalData.livePlay and, when a LocalDataManager
            // instance exists, to its localLiveData as well, so both stores record where a restart
            // should begin.
            switch(tempLiveData._playMode)
            {
            case TempData.LiveTempData.eLivePlayMode.medley:
                // Medley rehearsal only records the rehearsal step. A real medley restores its
                // medley-only fields instead and leaves the saved step as it was.
                if(tempLiveData._isRehearsal)
                {
                    localPlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localLiveData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    }
                }
                else {
                    // These box-shake and medley max combo values are copied only for a
                    // non-rehearsal medley, because the common block below does not carry them.
                    tempLiveData._hakoyure = localPlayData.hakoyure;
                    tempLiveData._hakoyureValue = localPlayData.hakoyureValue;
                    tempLiveData._medleyMaxCombo = localPlayData.medleyMaxCombo;
                }
                    break;
            case TempData.LiveTempData.eLivePlayMode.tour:
                if (tempLiveData._isRehearsal)
                {
                    localPlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localLiveData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    }
                }
                else
                {
                    // A non-rehearsal tour always resumes from TourStart.
                    localPlayData.step = LocalData.LivePlayData.eStep.TourStart;
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localLiveData.step = LocalData.LivePlayData.eStep.TourStart;
                    }
                }
                break;
            case TempData.LiveTempData.eLivePlayMode.normal:
                if (tempLiveData._isRehearsal)
                {
                    localPlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localLiveData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
                    }
                }
                else if (tempLiveData._isPinyaRandomSelect)
                {
                    localPlayData.step = LocalData.LivePlayData.eStep.LiveStart;
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localLiveData.step = LocalData.LivePlayData.eStep.PinyaRandomLiveStart;
                    }
                }
                else
                {
                    localPlayData.step = LocalData.LivePlayData.eStep.LiveStart;
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                        localLiveData.step = LocalData.LivePlayData.eStep.LiveStart;
                    }
                }
                break;
            }

            // Judgement counts are restored in every mode, rehearsal included.
            tempLiveData._miss = localPlayData.miss;
            tempLiveData._bad = localPlayData.bad;
            tempLiveData._nice = localPlayData.nice;
            tempLiveData._great = localPlayData.great;
            tempLiveData._perfect = localPlayData.perfect;

            // Both clocks are set from the same saved time, so on resume the timing-adjusted and
            // unadjusted music times start equal. For example, a save at 42.5 seconds puts both at
            // 42.5f.
            _musicTime = (float)localPlayData.playMusicTime;
            _musicTimeIgnoredTimingAdjust = (float)localPlayData.playMusicTime;

            tempLiveData._combo = localPlayData.combo;
            // _combo is the running on-screen counter, while tempLiveData._combo is a separate
            // saved value. ResetCombo later chooses between them for medley.
            _combo = (int)localPlayData.nowCombo;
            tempLiveData._score = localPlayData.score;
            // A save made after a successful continue resumes with full life (_hpMax) rather than
            // the stored life, which matches ContinuePlay refilling life.
            if (localPlayData.isSuccessContinue) {
                tempLiveData._life = _hpMax;

            } else {
                tempLiveData._life = localPlayData.life;
            }
            tempLiveData._tention = localPlayData.tention;
        }

        /// <summary>
        /// Undoes a pause. It sets the UI camera state, resets the now-playing status according to
        /// mode, and resumes the music info, ready, cut-in, song and note line. Only if the song is
        /// then playing, or the tutorial popup is open, does it schedule the pause button and
        /// resume the 2D animations.
        /// </summary>
        void EndResume()
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
            LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

            // The UI camera stays on only in music video mode with the lyrics option; every other
            // mode switches it off here.
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.musicvideo && localData.option.mv_lyrics)
            {
                SetUICameraEnable(true);
            }
            else
            {
                SetUICameraEnable(false);
            }

            // ResetNowPlayingStatus receives true only for multi_party and false for normal,
            // medley and tour. Other modes, such as musicvideo or the tutorials, skip the call
            // entirely.
            if(liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.normal 
                || liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley
                || liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
            {
                ResetNowPlayingStatus(false);
            }else if(liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
            {
                ResetNowPlayingStatus(true);
            }
            _musicInfo.Resume();

            // _ready may be null, so it is guarded, whereas _musicInfo and _cutin are resumed
            // directly.
            if (_ready != null)
            {
                _ready.Resume();
            }

            _cutin.Resume();

            // The song resumes before the playing check below, so IsPlayingSong reflects the
            // resumed audio.
            am.ResumeSong();
            _noteLine.ResumeCheck();

            // If the song is not playing and no tutorial popup is open, the pause button and the
            // 2D animations are left as they were.
            if (am.IsPlayingSong() ||
                (liveTempData.isTutorial && _tutorial.open))
            {
                // When _finishedContinueLastNote is set, the delayed pause-button enable is not
                // scheduled.
                if (!_finishedContinueLastNote)
                {
                    // Started by its name string so that EnablePauseButton(false) can cancel it
                    // with StopCoroutine of the same name. A coroutine started by name can only be
                    // stopped that way.
                    StartCoroutine("WaitEnablePauseButton");
                }

                // 2D character and background animations are resumed only in Quality2D mode and
                // only outside rehearsal.
                if (_playModeQuality == LocalData.OptionData.eQualityType.Quality2D &&
                    !SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal)
                {
                    // Expects _2dCharacterAnime to hold at least MemberUnitNumber entries.
                    for (int i = 0; i < MemberUnitNumber; ++i)
                    {
                        _2dCharacterAnime[i].Resume();
                    }
                    _bg2DAnime.Resume();
                }
            }
        }

        /// <summary>
        /// Re-enables the pause button after WAIT_TIME_ENABLE_PAUSE_BUTTON seconds. If
        /// EnablePauseButton(false) runs first, StopCoroutine cancels this wait and the button
        /// stays disabled.
        /// </summary>
        IEnumerator WaitEnablePauseButton()
        {
            yield return new WaitForSeconds(WAIT_TIME_ENABLE_PAUSE_BUTTON);
            EnablePauseButton(true);
        }

        /// <summary>
        /// Handles a continue after failure. It picks the restart step by mode, refills the saved
        /// life, clears continueHash and saves both stores. It then hides the failure screen,
        /// refills HP, restarts the ready sequence and grants three seconds of invincibility.
        /// </summary>
        void ContinuePlay()
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
            LocalData.LivePlayData localPlayData = localData.livePlay;

            // Medley and tour are checked before the random-select flag, so only the remaining
            // modes can reach PinyaRandomLiveStart.
            if(liveTempData._playMode ==  TempData.LiveTempData.eLivePlayMode.medley)
            {
                localPlayData.step = LocalData.LivePlayData.eStep.MedleyStart;
            }else if(liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
            {
                localPlayData.step = LocalData.LivePlayData.eStep.TourStart;
            }else if (liveTempData._isPinyaRandomSelect)
            {
                localPlayData.step = LocalData.LivePlayData.eStep.PinyaRandomLiveStart;
            }
            else
            {
                localPlayData.step = LocalData.LivePlayData.eStep.LiveStart;
            }
            localPlayData.life = _hpMax;
            // continueHash is emptied in both stores before saving, so the saved data no longer
            // holds the previous hash after the continue.
            localPlayData.continueHash = string.Empty;
            localPlayData.Save();

            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
            {
                LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                // localLiveData copies whichever step was chosen above. Here, unlike in
                // LoadPlayingData, both stores end up with the same step.
                localLiveData.step = localPlayData.step;
                localLiveData.life = _hpMax;
                localLiveData.continueHash = string.Empty;
                localLiveData.Save();
            }

            _liveFailure.gameObject.SetActive(false);

            // liveTemp life is set before RecoverHP, because RecoverHP reads it in its medley and
            // continue-data branches.
            liveTempData._life = _hpMax;
            RecoverHP();
            _hpGauge.InvincibleMode();
            PlayReady();
            // The fixed 3.0 seconds overrides any remaining invincibility that RecoverHP may have
            // just computed from the saved times.
            _invincibleTime = 3.0f;
        }

        /// <summary>
        /// Shows a yes/no popup offering a tutorial retry. The pause button is disabled and
        /// touchSound cleared before the popup opens. ResetOpen runs before the callbacks are
        /// wired. The right button calls _tutorial.RetryTutorial, the left calls
        /// _tutorial.NextStep, and closing calls _tutorial.OnClosePopUp.
        /// </summary>
        public void OpenPopup_RetryTutorial()
        {
            EnablePauseButton(false);
            touchSound = false;

            _liveSimplePopup.ResetOpen();
            _liveSimplePopup.SetRightButtonCallback(_tutorial.RetryTutorial);
            _liveSimplePopup.SetLeftButtonCallback(_tutorial.NextStep);
            _liveSimplePopup.SetOnPopUpCloseCallback(_tutorial.OnClosePopUp);
            _liveSimplePopup.ActivePopup(
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0027),
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0020),
                Popup.eButtonType.YES_NO);
        }
        /// <summary>
        /// Switches the pause button and its icon. Disabling first stops any pending
        /// WaitEnablePauseButton, so a delayed enable cannot override it. The colour tween runs
        /// only when the state actually changes: it fades white to gray when disabling and gray to
        /// white when enabling, over 0.25 seconds with no delay. Calling with the current state
        /// only reassigns enabled.
        /// </summary>
        public void EnablePauseButton(bool enable)
        {
            if (!enable)
            {
                StopCoroutine("WaitEnablePauseButton");
            }

            if (enable != _pauseButton.enabled)
            {
                // tweenエフェクト処理が行われていない状態で値が取得されている場合は色が変化して
                // いないので、enableに応じて色をあらかじめ変更しておく
                if (!enable)
                {
                    Tk2dToolKitSurpport.ColorTween(_pauseButton.GetComponent<tk2dSprite>(), 0.25f, 0.0f
                        , SIMPLE_CURVE, Color.white, Color.gray, false, null);
                    Tk2dToolKitSurpport.ColorTween(_pauseIcon, 0.25f, 0.0f
                        , SIMPLE_CURVE, Color.white, Color.gray, false, null);
                }
                else
                {
                    Tk2dToolKitSurpport.ColorTween(_pauseButton.GetComponent<tk2dSprite>(), 0.25f, 0.0f
                        , SIMPLE_CURVE, Color.gray, Color.white, false, null);
                    Tk2dToolKitSurpport.ColorTween(_pauseIcon, 0.25f, 0.0f
                        , SIMPLE_CURVE, Color.gray, Color.white, false, null);
                }
            }

            _pauseButton.enabled = enable;
        }

        /// <summary>
        /// Sets the HP gauge from liveTemp. A non-rehearsal medley refills life only on its first
        /// step when not continuing; on other steps it carries the current life over. Other modes
        /// keep the saved life when continuing and refill it otherwise. For example, medley step 2
        /// with life 30 and max 100 shows 30/100.
        /// </summary>
        public void RecoverHP()
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData localeData = SingletonMonoBehaviour<LocalData>.instance;
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley && !liveTempData._isRehearsal)
            {
                if (liveTempData._medleyStep == (int)TempData.LiveTempData.eMedleyStep.medley_1
                        && _useContinueDataFlag == false)
                {
                    liveTempData._life = _hpMax;
                    _hpGauge.InitParam(_hpMax, _hpMax);
                }
                else
                {
                    _hpGauge.InitParam((int)liveTempData._life, _hpMax);
                }
            }
            else if (_useContinueDataFlag)
            {
                _hpGauge.InitParam((int)liveTempData._life, _hpMax);
            }
            else
            {
                liveTempData._life = _hpMax;
                _hpGauge.InitParam(_hpMax, _hpMax);
            }

            // When continuing, the remaining invincibility is the saved invincibility end time
            // minus the saved playback time. For example, 48.0 minus 45.5 leaves 2.5 seconds. No
            // invincibility is granted if the difference is zero or negative.
            if (_useContinueDataFlag && localeData.livePlay.invincibleMusicTime - localeData.livePlay.playMusicTime > 0.0f)
            {
                LocalData.LivePlayData localPlayData = localeData.livePlay;
                _hpGauge.InvincibleMode();
                _invincibleTime = localPlayData.invincibleMusicTime - localPlayData.playMusicTime;
            }
        }

        /// <summary>
        /// Sets the score gauge's current value and its maximum according to mode. tutorial_type_1
        /// resets the score to 0 and uses a fixed maximum of 15000. Multi_party uses
        /// _liveMultiParty.rankSCondition only when _liveMultiParty exists; otherwise it falls
        /// through to the last branch, which uses the plain rank S condition.
        /// </summary>
        public void ResetScore()
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                liveTempData._score = 0;
                _scoreGauge.InitParam((int)liveTempData._score, 15000);
            } else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley && liveTempData._medleyStep != (int)TempData.LiveTempData.eMedleyStep.medley_4 && !liveTempData._isRehearsal)
            {
                //メドレーライブの場合Sランクに届く時点でスコアは止める
                _scoreGauge.InitParam((int)liveTempData._score, (int)liveTempData._medleySRankScore);
                _scoreGauge.InitHakoyureParam((int) liveTempData._hakoyure,
                    240);
                _scoreGauge.playAnime = false;
                _scoreGauge.hakoyurePlayAnime = false;
            } else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party && _liveMultiParty != null)
            {
                _scoreGauge.InitParam((int)liveTempData._score, _liveMultiParty.rankSCondition);
            }
            else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
            {
                // ツアーライブの場合はスコアレートを加算
                WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;

                MasterTourLiveCorrection.TourLiveCorrection tourLiveCorrection = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveCorrection.GetWithEventIdAndDifficulty(tourUserData.eventId, (int)_liveDetailData.GetDifficultyType());
                // scoreRate is cast to int and then scaled by 0.001. For example, a rate of 1200
                // with a rank S condition of 500000 gives a gauge maximum of 600000.
                float correctionRate = ((int)tourLiveCorrection.scoreRate * 0.001f);
                _scoreGauge.InitParam((int)liveTempData._score, (int)((int)_liveDetailData.GetRankSCondition() * correctionRate));
            }
            else
            {
                _scoreGauge.InitParam((int)liveTempData._score, (int)_liveDetailData.GetRankSCondition());
            }
        }

        /// <summary>
        /// In a non-rehearsal medley before medley_4, the combo is shown frozen with its animation
        /// off. When not continuing, the value comes from liveTemp; when continuing, the _combo set
        /// by LoadPlayingData is kept. Otherwise the current _combo is shown, reset to 0 first only
        /// when isTutorial is true.
        /// </summary>
        public void ResetCombo(bool isTutorial = false)
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley && liveTempData._medleyStep != (int)TempData.LiveTempData.eMedleyStep.medley_4 && !liveTempData._isRehearsal)
            {
                //メドレーライブの場合コンボの加算を止める
                // ただし途中から始めた場合はデータを引き継がないといけないのでその場合は初期化時に引き継いでる
                if (_useContinueDataFlag == false)
                {
                    _combo = liveTempData._combo;
                }
                _comboDisplay.Appear(_combo);
                _comboDisplay.playAnime = false;
            }
            else
            {
                if(isTutorial)
                {
                    _combo = 0;
                }
                _comboDisplay.Appear(_combo);
            }
        }

        /// <summary>
        /// Leaves the live scene for the story animation view.
        /// </summary>
        private void SkipCommu()
        {
            EndLiveScene(StageSceneDefine.eViewId.Story_Anim);
        }

        /// <summary>
        /// For tutorial_type_1, a tutorial already at Finish returns either to the selection flow
        /// or to the menu top; an unfinished one starts the first tutorial end API coroutine. Other
        /// tutorials set both end-check flags and make result evaluation the next view before
        /// starting the second end API.
        /// </summary>
        private void SkipTutorial()
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			// チュートリアル終了
            ChangeParentPoseButton( false );

            if ( liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                LocalData.TutorialData td = localData.tutorialData;
                if (td.step == TutorialDefine.eTutorialStep.Finish)
                {
                    // Any of the four live-select views counts as coming from live select. In that
                    // case the mode, detail id and live id saved in the _old fields are restored,
                    // along with the selected quality, and the scene returns to party select.
                    if (SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select
                        || SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Party_Select
                        || SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Member_Edit
                        || SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Live_Select_Guest_Select)
                    {

                        liveTempData._playMode = liveTempData._oldPlayMode;
                        liveTempData._liveDetailId = liveTempData._oldLiveDetailId;
                        liveTempData._liveId = liveTempData._oldLiveId;
                        liveTempData.playModeQuality = _selectQualityType;
                        EndLiveScene(StageSceneDefine.eViewId.Live_Select_Party_Select);
                    }
                    else
                    {
                        EndLiveScene(StageSceneDefine.eViewId.Menu_Top);
                    }
                }
                else
                {
                    StartCoroutine(StartTutorialLive1EndApi());
                }
            }
            else
            {
                _endCheck[1] = true;
                _endCheck[0] = true;
                _nextViewId = StageSceneDefine.eViewId.Live_Result_Evaluation;
                StartCoroutine(StartTutorialLive2EndApi());
            }
        }

        /// <summary>
        /// Returns the current music time shifted ahead by _noteUseTime; for example, 10.0 plus 1.5
        /// gives 11.5.
        /// </summary>
        public float GetAppearMusicScoreTime()
        {
            return _musicTime + _noteUseTime;
        }

        public float GetCurrentMusicScoreTime()
        {
            // CheckButton grades notes and detects early slide keys against this time.
            return _musicTime;
        }

        public float GetMusicTimeIgnoredTimingAdjust()
        {
            return _musicTimeIgnoredTimingAdjust;
        }

        public GameDefine.eScoreRank GetCurrentScoreRank()
        {
            // The score gauge's tensionLv is returned as the score rank.
            return _scoreGauge.tensionLv;
        }

        /// <summary>
        /// Convenience overload that discards whether any touchable note was on the button.
        /// </summary>
        public Note.eGradeLevel CheckButton(int buttonId, CharacterButton.eButtonActionType action, out Note hitNote, int fingerId = -1)
        {
            bool hasTouchableNote;
            return CheckButton(buttonId, action, out hitNote, out hasTouchableNote, fingerId);
        }
        
        /// <summary>
        /// Scans the touchable notes in list order and grades only the first one whose lane matches
        /// and whose action-specific checks pass; later notes are not examined. If no note is
        /// graded, a TouchUp or TouchUpSlide release may instead cancel a held long or slide note.
        /// Returns None whenever nothing is graded.
        /// </summary>
        public Note.eGradeLevel CheckButton(int buttonId, CharacterButton.eButtonActionType action, out Note hitNote, out bool hasTouchableNote, int fingerId = -1)
        {
            hitNote = null;
            int characterButtonId = buttonId;
            List<Note> notes = GetCurrentTouchableNotes();
            int noteCnt = notes.Count;
            hasTouchableNote = false;

            for (int i = 0; i < noteCnt; ++i)
            {
                Note note = notes[i];
                // _finishPos is 1-based while buttonId is 0-based, so button 0 matches lane 1.
                if (note.musicScoreKey._finishPos != buttonId + 1)
                {
                    continue;
                }

                // hasTouchableNote is set as soon as the lane matches, even if the action checks
                // later reject the note.
                hasTouchableNote = true;

                switch (action)
                {
                    // TouchDown accepts normal notes, long start keys and slide start keys. Long
                    // starts are remembered per button so that a bare release can cancel the end.
                    // Slide starts are remembered per finger, and only when a finger id is given.
                    case CharacterButton.eButtonActionType.TouchDown:
                        {
                            if (note.musicScoreKey._status != (int)MusicScoreKey.eKeyStatus.Start)
                            {
                                continue;
                            }

                            if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Normal ||
                                    (note.musicScoreKey._type == MusicScoreKey.eKeyType.Long && note.musicScoreKey.IsLongStartKey()))
                            {
                                if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Long)
                                {
                                    _longMusiScoreKeyStart[characterButtonId] = note.musicScoreKey;
                                }
                            }
                            else if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
                            {
                                if (!_musicScore.IsStartSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id))
                                {
                                    continue;
                                }
                                // Marking the slide start as judged lets the later keys in its
                                // group pass their preKey._isSlideJudged checks.
                                _musicScore.SetSlideJudge(note.musicScoreKey);
                                if (fingerId >= 0)
                                {
                                    _longSlideMusiScoreKeyStart[fingerId] = note.musicScoreKey;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                    // TouchUp grades only the end key of a long note; normal notes and long starts
                    // are skipped.
                    case CharacterButton.eButtonActionType.TouchUp:
                        {
                            if (note.musicScoreKey._status != (int)MusicScoreKey.eKeyStatus.Start)
                            {
                                continue;
                            }

                            if (!(note.musicScoreKey._type == MusicScoreKey.eKeyType.Long && !note.musicScoreKey.IsLongStartKey()))
                            {
                                continue;
                            }
                        }
                        break;
                    // A slide end is graded on release only if the key before it was already
                    // judged, so the chain of slide keys must have been followed up to this point.
                    case CharacterButton.eButtonActionType.TouchUpSlide:
                        {
                            if (note.musicScoreKey._status != (int)MusicScoreKey.eKeyStatus.Start)
                            {
                                continue;
                            }

                            if (note.musicScoreKey._type != MusicScoreKey.eKeyType.Slide)
                            {
                                continue;
                            }

                            if (!_musicScore.IsFinishSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id))
                            {
                                continue;
                            }

                            MusicScoreKey preKey = _musicScore.GetPreSlideKey(note.musicScoreKey);
                            if (!preKey._isSlideJudged)
                            {
                                continue;
                            }
                            _musicScore.SetSlideJudge(note.musicScoreKey);
                        }
                        break;
                    // The status must match the flick direction. A slide flick needs its preceding
                    // key judged. A long-end flick returns None at once while its partner note can
                    // still be found. A plain flick with a finger id is skipped when that finger
                    // holds a slide ending later.
                    case CharacterButton.eButtonActionType.FlickL:
                        {

                            if (note.musicScoreKey._status != (int)MusicScoreKey.eKeyStatus.FlickL)
                            {
                                continue;
                            }

                            if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
                            {
                                MusicScoreKey preKey = _musicScore.GetPreSlideKey(note.musicScoreKey);
                                if (!preKey._isSlideJudged)
                                {
                                    continue;
                                }
                                _musicScore.SetSlideJudge(note.musicScoreKey);
                            }else if(note.musicScoreKey._type == MusicScoreKey.eKeyType.Long
                                        && !note.musicScoreKey.IsLongStartKey())
                            {
                                Note longFlickEndNote = FindNoteFromId(note.musicScoreKey._longPushPartnerId);
                                if (longFlickEndNote != null)
                                {
                                    return Note.eGradeLevel.None;
                                }
                            }
                            else if(fingerId >= 0)
                            {
                                //始点がスライド中なら優先する
                                CharacterButton characterButton;
                                // _finishPos - 1 converts the 1-based lane back to a button index.
                                characterButton = _noteLine.characterButtons[note.musicScoreKey._finishPos-1];
                                if(characterButton.longSlideTouchFingerId[fingerId])
                                {
                                    int startNoteId = -1;
                                    // Searches the five character buttons in order and takes the
                                    // first that reports a slide start for this finger.
                                    for(int j = 0;j < 5;j++)
                                    {
                                        int noteId;
                                        noteId = _noteLine.characterButtons[j].GetStartSlideNoteId(fingerId);
                                        if(noteId >= 0)
                                        {
                                            characterButton = _noteLine.characterButtons[j];
                                            startNoteId = noteId;
                                            break;
                                        }
                                    }
                                    if (startNoteId > 0)
                                    {
                                        MusicScoreKey endKey;
                                        endKey = _musicScore.GetEndSlideKey(startNoteId);

                                        // If the held slide ends after this flick's time, the
                                        // flick is skipped and the loop moves on. For example, a
                                        // slide end at 12.0 with a flick at 11.5 is skipped.
                                        if (endKey != null && endKey._sec > note.musicScoreKey._sec)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    // Mirrors the FlickL case, using the right-flick status.
                    case CharacterButton.eButtonActionType.FlickR:
                        {


                            if (note.musicScoreKey._status != (int)MusicScoreKey.eKeyStatus.FlickR)
                            {
                                continue;
                            }

                            if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
                            {
                                MusicScoreKey preKey = _musicScore.GetPreSlideKey(note.musicScoreKey);
                                if (!preKey._isSlideJudged)
                                {
                                    continue;
                                }
                                _musicScore.SetSlideJudge(note.musicScoreKey);
                            }
                            else if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Long
                                        && !note.musicScoreKey.IsLongStartKey())
                            {
                                Note longFlickEndNote = FindNoteFromId(note.musicScoreKey._longPushPartnerId);
                                if (longFlickEndNote != null)
                                {
                                    return Note.eGradeLevel.None;
                                }
                            }
                            else if (fingerId >= 0)
                            {
                                //始点がスライド中なら優先する
                                CharacterButton characterButton;
                                characterButton = _noteLine.characterButtons[note.musicScoreKey._finishPos - 1];
                                if (characterButton.longSlideTouchFingerId[fingerId])
                                {
                                    int startNoteId = -1;
                                    for (int j = 0; j < 5; j++)
                                    {
                                        int noteId;
                                        noteId = _noteLine.characterButtons[j].GetStartSlideNoteId(fingerId);
                                        if(noteId >= 0)
                                        {
                                            characterButton = _noteLine.characterButtons[j];
                                            startNoteId = noteId;
                                            break;
                                        }
                                    }
                                    if (startNoteId > 0)
                                    {
                                        MusicScoreKey endKey;
                                        endKey = _musicScore.GetEndSlideKey(startNoteId);

                                        if (endKey != null && endKey._sec > note.musicScoreKey._sec)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Dragging judges only the middle keys of a slide; start and end keys are
                    // handled by TouchDown, TouchUpSlide and the flick cases.
                    case CharacterButton.eButtonActionType.OnSlideTouch:
                        {
                            if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Slide)
                            {
                                // 始点と終点だけは他のフリックやロングと同様に始点からスタートするので除く
                                if (_musicScore.IsStartSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id)
                                    || _musicScore.IsFinishSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id))
                                {
                                    continue;
                                }
                                _musicScore.SetSlideJudge(note.musicScoreKey);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                }

                // The grade is computed from the current time and difficulty before the
                // early-slide check. That lets an early middle key record its grade through
                // RegistAlreadyJudge even though the call returns None.
                Note.eGradeLevel grade = note.CheckGrade(GetCurrentMusicScoreTime(), (int)_liveDetailData.GetDifficultyType());


                // スライド系で始点以外で早い位置で判定が始まった場合は判定終了
                if(note.musicScoreKey._type == MusicScoreKey.eKeyType.Slide
                    && !_musicScore.IsStartSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id)
                    && !_musicScore.IsFinishSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id)
                    && note.musicScoreKey._sec > GetCurrentMusicScoreTime()
                    )
                {
                    note.RegistAlreadyJudge(grade);
                    return Note.eGradeLevel.None;
                }
                // CheckGrade takes grade by ref, so the value returned below is whatever it leaves
                // there.
                CheckGrade(note, ref grade, note.musicScoreKey);
                hitNote = note;


                // Grading a long end clears the held start for this button, so a later bare
                // release finds nothing to cancel.
                if (note.musicScoreKey._type == MusicScoreKey.eKeyType.Long && !note.musicScoreKey.IsLongStartKey())
                {
                    _longMusiScoreKeyStart[characterButtonId] = null;
                }

                return grade;
            }

            // ノーツが無いのにデバイスのボタンを離した時の処理
            if (action == CharacterButton.eButtonActionType.TouchUp){
                MusicScoreKey startKey = _longMusiScoreKeyStart[characterButtonId];
                if (startKey != null)
                {
                    // If the end note is on screen, it is missed and its flick mesh erased.
                    // Otherwise, if the end key is still ahead of the music time, it is added to
                    // _reserveEraseKey and a Miss is registered through CheckGrade with no note.
                    Note endNote = FindNoteFromId(startKey._longPushPartnerId);
                    if(endNote != null)
                    {
                        //終点ノーツを消す
                        endNote.MissKey();
                        EraseFlick(endNote.musicScoreKey);
                    }
                    else
                    {
                        MusicScoreKey endKey = _musicScore.keys[startKey._longPushPartnerId];
                        if (GetCurrentMusicScoreTime() < endKey._sec)
                        {
                            _reserveEraseKey.Add(endKey);

                            Note.eGradeLevel grade = Note.eGradeLevel.Miss;
                            CheckGrade(null, ref grade, endKey);
                        }
                       
                    }
                    {
                        //アタッチリボンを消す
                        EraseRibon(startKey);
                    }
                    // Clearing the entry stops a second release from repeating the cancellation.
                    _longMusiScoreKeyStart[characterButtonId] = null;
                }
            }else if(action == CharacterButton.eButtonActionType.TouchUpSlide && fingerId >= 0)
            {
                if (_longSlideMusiScoreKeyStart[fingerId] != null)
                {
                    MusicScoreKey slideStartKey = _longSlideMusiScoreKeyStart[fingerId];

                    // スライドの場合はグループ全部消さないといけない
                    if (slideStartKey._type == MusicScoreKey.eKeyType.Slide)
                    {
                        List<MusicScoreKey> slideKeys = _musicScore.GetSlideGroupList(slideStartKey);
                        int startNoteId = slideKeys.IndexOf(slideStartKey);
                        int judgeStartIndex = -1;

                        // Walks from the start key to the end of the group. For example, in a
                        // group of five keys whose first two are already judged, judgeStartIndex
                        // becomes 2 and all five end up judged.
                        for (int j = startNoteId; j < slideKeys.Count; ++j)
                        {
                            // 消えるキーのidを保持
                            int eraseKeyId = slideKeys[j]._id;

                            if(judgeStartIndex < 0 && slideKeys[j]._isSlideJudged == false)
                            {
                                judgeStartIndex = j;
                            }
                            slideKeys[j]._isSlideJudged = true;


                            // Keys already on screen are ended. Keys not yet shown but still ahead
                            // of the music time are added to _reserveEraseKey.
                            Note note = FindNoteFromId(eraseKeyId);
                            if (note != null)
                            {
                                note.EndKey();
                            }
                            else
                            {
                                MusicScoreKey key = _musicScore.keys[eraseKeyId];
                                if (GetCurrentMusicScoreTime() < key._sec)
                                {
                                    _reserveEraseKey.Add(key);
                                }
                            }
                            //アタッチリボンを消す
                            EraseRibon(slideKeys[j]);
                        }
                        // A single Miss is registered against the slide start key, and only if at
                        // least one key in the range was still unjudged; releasing after the whole
                        // slide was judged adds no Miss.
                        if (judgeStartIndex >= 0)
                        {
                            Note.eGradeLevel grade = Note.eGradeLevel.Miss;
                            CheckGrade(null, ref grade, slideStartKey);
                        }
                    }

                    _longSlideMusiScoreKeyStart[fingerId] = null;
                }

            }
            return Note.eGradeLevel.None;
        }

        /// <summary>
        /// Forgets the remembered long start for one button, so a later TouchUp on it cancels
        /// nothing.
        /// </summary>
        public void ResetLongMusicScoreKeyArray(int buttonId)
        {
            _longMusiScoreKeyStart[buttonId] = null;
        }

        /// <summary>
        /// Compares by reference through object casts, so only the ribbon attached to this exact
        /// key is reset. The search stops at the first match among NUM_RIBONMESH_COUNT entries.
        /// </summary>
        private void EraseRibon(MusicScoreKey key)
        {
            for (int i = 0; i < NUM_RIBONMESH_COUNT; ++i)
            {
                if ((object)_ribons[i].startKey == (object)key)
                {
                    _ribons[i].ResetJoint();
                    break;
                }
            }
        }
		
		/// <summary>
		/// Asks each of the NUM_FLICKMESH_COUNT flick meshes in turn to erase the key, and stops at
		/// the first that reports it did.
		/// </summary>
		private void EraseFlick(MusicScoreKey key)
        {
            for (int i = 0; i < NUM_FLICKMESH_COUNT; ++i)
            {
				if (_flicks[i].CheckEraseKey(key))
				{
					break;
				}
            }
        }
	}
}
