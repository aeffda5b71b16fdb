/*
 * Prepares and starts a live performance for LiveController. InitLive reads the shared TempData,
 * LocalData and AudioManager singletons, picks a note speed, builds note meshes, and loads art,
 * audio cue sheets and character parameters. It then decides whether to resume an interrupted play
 * from saved LocalData. MakeParameter fills _characterParams for most modes and MakePartyParameter
 * for multi_party; both sum _hpMax and _totalAppear. LoadComplete records load progress in two
 * _loadComplete slots and starts the scene fade-out once both are set. StartLive then picks a
 * start path by play mode, and StartGame runs a coroutine that waits for note creation and then
 * either shows the music info or restores the resumed song position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using UnityEngine;

namespace Stage
{
    public partial class LiveController : SingletonMonoBehaviour<LiveController> 
	{
        /// <summary>
        /// Runs the whole setup in a fixed order: note speed and score, meshes and assets, audio
        /// cue sheets, parameters, the resume check, and finally LoadComplete(true). The resume
        /// check counts notes through _musicScore, which the default branch loads at the top.
        /// Parameters and the note count are therefore only valid after the steps above them.
        /// </summary>
        private void InitLive()
        {
            TempData tempData = SingletonMonoBehaviour<TempData>.instance;
            TempData.LiveTempData liveTempData = tempData.liveTemp;
            LocalData lcalData = SingletonMonoBehaviour<LocalData>.instance;
            AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;

            switch (liveTempData._playMode)
            {
                // tutorial_type_1 does not call LoadScore here and only chooses the note speed
                // from option settings.
                case (TempData.LiveTempData.eLivePlayMode.tutorial_type_1):
                    {
                        LocalData.TutorialData tutorialData = lcalData.tutorialData;
                        // The global allSongSpeed option is used when no live is selected, the
                        // tutorial is not finished, or an old MV is played. Otherwise the per-song
                        // speed stored for _selectLiveDetailId is used.
                        if (_selectLiveId == 0 || tutorialData.step != TutorialDefine.eTutorialStep.Finish || liveTempData.isPlayOldMV)
                        {
                            // 通常動かん
                            if (lcalData.option.allSongSpeed == 0)
                            {
                                // An allSongSpeed of 0 picks the first table entry directly,
                                // without going through GetNotesSpeedValue.
                                _noteUseTime = NUM_NOTESPEED[0];
                            }
                            else
                            {
                                int i = lcalData.option.allSongSpeed;
                                i = LiveUtils.GetNotesSpeedValue(i);
                                // The value from GetNotesSpeedValue is 10 above the NUM_NOTESPEED
                                // index, so a result of 10 selects entry 0 and a result of 12
                                // selects entry 2.
                                _noteUseTime = NUM_NOTESPEED[i - 10];
                            }
                        }
                        else
                        {
                            int index = LiveUtils.GetNotesSpeedValue(lcalData.option.songSpeedDictionary[_selectLiveDetailId]);
                            _noteUseTime = NUM_NOTESPEED[index - 10];
                        }
                    }
                    break;

                default:
                    {
                        // Every mode other than tutorial_type_1 loads the score by live id and
                        // difficulty type before the speed lookup. CreateNote and the note counts
                        // further down then read this loaded score.
                        _musicScore.LoadScore((int)_liveData.GetId(), (int)_liveDetailData.GetDifficultyType());

                        // Here the speed key is liveTempData._liveDetailId, not
                        // _selectLiveDetailId as in the tutorial branch.
                        int sId = LiveUtils.GetNotesSpeedValue(lcalData.option.songSpeedDictionary[(int)liveTempData._liveDetailId]);
                        _noteUseTime = NUM_NOTESPEED[sId - 10];
                    }
                    break;
            }

            // Notes, ribbon mesh and flick mesh are created here. Before play begins, the
            // coroutines started by StartGame poll _createFinishNote, _createFinishRibbon and
            // _createFinishFlickMesh for these objects.
            CreateNote();
            CreateRibonMesh();
            CreateFlickMesh();
            // The slide ribbon is initialised with the note collection only when the score
            // contains slide notes. Otherwise its object is deactivated so nothing is drawn for
            // it.
            if (_musicScore != null && _musicScore.isExistSlideNote())
            {
                _slideNoteRibbon.Init(_liveNoteCollection);
            }
            else if (_slideNoteRibbon != null)
                ((Component)_slideNoteRibbon).gameObject.SetActive(false);

            // Both tutorial modes load the tutorial files; StartLive later calls
            // _tutorial.InitData and Open for the same two modes.
            if (TempData.LiveTempData.eLivePlayMode.tutorial_type_1 == liveTempData._playMode || 
                TempData.LiveTempData.eLivePlayMode.tutorial_type_2 == liveTempData._playMode)
                this._tutorial.LoadFiles();

            this.LoadCutinCharacter();
            this.LoadCard();
            this.Load2DBg();
            this.Load2DCharacter();
            this.LoadSkill();
            this.CreateFlashEffect();

            // Resuming from the pause menu goes to EndResume, and resuming from the continue
            // prompt goes to ContinuePlay.
            this._pose.SetResumeCallback(new Action(this.EndResume));
            this._pose.SetMusicTitle((string)liveData.GetMusicName());
            this._continue.SetResumeCallback(new Action(this.ContinuePlay));
            this._noteLine.Init();

            // In multi_party mode a LiveMultiParty instance is created from _multiPartyObject and
            // given the music info object, and the back key is disabled.
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
            {
                GameObject liveMultiPartyObj = Instantiate(_multiPartyObject);
                _liveMultiParty = liveMultiPartyObj.GetComponent<LiveMultiParty>();
                _liveMultiParty.Init(_musicInfo.gameObject);

                // SetParent keeps the world position by default, so localPosition is reset
                // afterwards to put the object at the upper UI parent's origin.
                liveMultiPartyObj.transform.SetParent(_liveUIParent_Upper.transform);
                liveMultiPartyObj.transform.localPosition = Vector3.zero;
                SetBackkeyStatus(false);
            }
            this._scoreGauge.InitEffect();

            // The 2D background is shown when _playModeQuality has the value 0 or during
            // rehearsal, and hidden for every other quality setting.
            if ((int)this._playModeQuality == 0 || SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal)
                this._2dBg.gameObject.SetActive(true);
            else
                this._2dBg.gameObject.SetActive(false);
            // Init_2DLive returns early unless the quality is Quality2D outside rehearsal.
            this.Init_2DLive();
            audioManager.ResumeSong();

            // Music Loadは最後
            audioManager.StopSong();
            // The song is stopped and its volume reset to full before this live's cue sheet is
            // added, so music loading comes last as the original comment says.
            audioManager.SetSongVolume(1.0f, true);

            // tutorial_type_1 adds no song cue sheet here. Other modes add either a solo cue sheet
            // for the music and center character, or the song cue sheet with the flag true for
            // songCode and false for any other sound type.
            if (liveTempData._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                if (liveTempData._soundType == TempData.LiveTempData.eSoundType.songSolo)
                {
                    // The character of the first unit card is passed as the center character for
                    // the solo cue sheet.
                    int centerChara = (int)liveTempData._unitCardData[0].GetCharaId();
                    audioManager.AddSoloSongCueSheet((int)liveData.GetMusicId(), centerChara);
                }
                else if (SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType == TempData.LiveTempData.eSoundType.songCode)
                {
                    SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet((int)liveData.GetMusicId(), true);
                }
                else
                    audioManager.AddSongCueSheet((int)liveData.GetMusicId(), false);
            }
            // The live sound-effect cue sheet is added in every mode, tutorial_type_1 included.
            audioManager.AddSeLiveCueSheet();

            // Parameter
            int musicType = (int)this._liveData.GetType();
            // multi_party builds parameters from the party user list through MakePartyParameter.
            // Every other mode uses MakeParameter with the unit cards and the supporter.
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
                this.MakePartyParameter(musicType);
            else
                this.MakeParameter(musicType);

            // 途中参戦を使用するかどうか
            _useContinueDataFlag = false;
            LocalData.LivePlayData livePlayData = lcalData.livePlay;
            // A positive saved playMusicTime means an earlier play stopped mid-song without its
            // data being cleared. This block decides whether to resume from that saved data.
            if (lcalData.livePlay.playMusicTime > 0.0f)
            {
                // エラーなどでリセットした場合 DataをNULLにしていない
                int i = (int)_liveDetailData.GetDifficultyType() - 1;
                int noteCount = _musicScore.GetMusicTimeNotesCount((float)lcalData.livePlay.playMusicTime + Note._checkTimeLongFlick[i, (int)Note.eCheckTimeLongFlick.VIEW]);
                // In a medley that is not a rehearsal and has not reached END, the saved note
                // counts of earlier songs are added. For example, at _medleyStep 3 the loop adds
                // medleyNotesNumArray[0] and [1].
                if (TempData.LiveTempData.eLivePlayMode.medley == liveTempData._playMode && (int)TempData.LiveTempData.eMedleyStep.END != liveTempData._medleyStep && !liveTempData._isRehearsal)
                {
                    for (int mscd = 0; mscd < ((int)liveTempData._medleyStep - 1); mscd++)
                        noteCount += (int)livePlayData.medleyNotesNumArray[mscd];
                }

                // Resume is allowed only when the judged total does not exceed the notes reachable
                // by the saved time. For example, with 120 reachable notes, 118 judgements resume
                // but 121 do not.
                int livePlayDataCount = (int)livePlayData.perfect + (int)livePlayData.great + (int)livePlayData.nice + (int)livePlayData.bad + (int)livePlayData.miss;
                if (noteCount >= livePlayDataCount)
                {
                    // medley, tour and normal resume whenever the count check passes. multi_party
                    // resumes only when LiveMultiParty is in single play mode, and every other
                    // mode starts fresh.
                    switch (liveTempData._playMode)
                    {
                        case TempData.LiveTempData.eLivePlayMode.medley:
                        case TempData.LiveTempData.eLivePlayMode.tour:
                        case TempData.LiveTempData.eLivePlayMode.normal:
                            this._useContinueDataFlag = true;
                            this.LoadPlayingData();
                            break;
                        case TempData.LiveTempData.eLivePlayMode.multi_party:
                            if (_liveMultiParty != null && _liveMultiParty.isSinglePlayMode)
                            {
                                this._useContinueDataFlag = true;
                                this.LoadPlayingData();
                                // The party object is told it is continuing, so StartLive can skip
                                // SendLivePrepared and start at once.
                                _liveMultiParty.SetContinuePlay();
                            }
                            break;
                    }
                }
            }

            // Fresh start. InitScore is skipped only in a non-rehearsal medley, where liveTempData
            // keeps its existing score across songs.
            if (this._useContinueDataFlag == false)
            {
                if (liveTempData._playMode != TempData.LiveTempData.eLivePlayMode.medley || liveTempData._isRehearsal)
                    liveTempData.InitScore();

                // 無敵
                lcalData.livePlay.invincibleMusicTime = 0.0f;
                // Clientだけ進んでも意味がないので他データはInitを呼ぶまで待つ
                if (!LocalDataManager.IsInstanceEmpty())
                {
                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localLiveData.invincibleMusicTime = 0.0f;
                }

                // Music time, timing-ignored music time and combo start at zero only on a fresh
                // start. A resumed play keeps what LoadPlayingData restored.
                this._musicTime = 0.0f;
                _musicTimeIgnoredTimingAdjust = 0.0f;
                this._combo = 0;
            }

            // These gauge, HP, score and combo resets run whether or not resume data was loaded.
            this._comboDisplay.StartInit(this._liveUICollection);
            this._scoreGauge.StartInit();
            this._finishedContinueLastNote = false;

            this._scoreGauge.InitMusicScore();
            this.RecoverHP();
            this.ResetScore();
            this.ResetCombo(false);
            this.musicScore.InitScore();

            // The detail data's note count is copied from the score after InitScore.
            this._liveDetailData.notesNumber = this.musicScore.notesCount;

            // Pending erase keys and the long-note start slots are cleared: 5 slots for long notes
            // and 32 for slide notes, so no entry from a previous setup stays in them.
            _reserveEraseKey.Clear();
            for (int si = 0; si < 5; si++) _longMusiScoreKeyStart[si] = null;
            for (int si = 0; si < 32; si++) _longSlideMusiScoreKeyStart[si] = null;

            // The pause button and all three skill boards stay off until play actually starts.
            this.EnablePauseButton(false);
            this._skillBoard_Life.gameObject.SetActive(false);
            this._skillBoard_Score.gameObject.SetActive(false);
            this._skillBoard_Combo.gameObject.SetActive(false);

            // MV mode hides both UI layers, and multi_party hides the pause button. Both modes
            // save Screen.sleepTimeout in _sleepTimeOut and set it to -1, Unity's never-sleep
            // value, so the screen stays on during playback.
            if (liveTempData.isMV)
            {
                _liveUIParent_Upper.SetActive(false);
                _liveUIParent_Lower.SetActive(false);
                _sleepTimeOut = Screen.sleepTimeout;
                Screen.sleepTimeout = -1;
            }
            else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
            {
                _pauseButton.gameObject.SetActive(false);
                _sleepTimeOut = Screen.sleepTimeout;
                Screen.sleepTimeout = -1;
            }

            // Sound
            audioManager.VolumeUpdate_Bgm((int)lcalData.option.bgmVolume_Live, lcalData.option.muteBgm_Live);
            audioManager.VolumeUpdate_Se((int)lcalData.option.seVolume_Live, lcalData.option.muteSe_Live);

            audioManager.ReserveLiveSE(this._liveSeType);

            // Only the 2D slot is marked here. Outside rehearsal, the fade-out still waits for a
            // LoadComplete(false) call to set the second slot.
            LoadComplete(true);
        }
        /// <summary>
        /// Runs only for Quality2D outside rehearsal. It loads the 2D animation score by live id
        /// and the 2D background animation, then initialises the characters for MemberUnitNumber.
        /// The ref parameter lets Initialize assign _2dCharacterAnime.
        /// </summary>
        private void Init_2DLive()
        {
            if (this._playModeQuality != LocalData.OptionData.eQualityType.Quality2D || SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal)
                return;
            this._live2dAnimeScore.LoadScore((int)this._liveData.GetId());
            this._bg2DAnime.Load();
            Live2DCharacter.Initialize(ref this._2dCharacterAnime, this.MemberUnitNumber);
        }

        /// <summary>
        /// Moves the pause button between the tutorial camera anchor and the normal upper-center
        /// anchor. The tk2dButton viewCamera is switched to match, so touches are tested against
        /// the camera that now renders the button. The tutorial camera object is turned on or off
        /// along with the move.
        /// </summary>
        public void ChangeParentPoseButton(bool isTutorial)
        {
            if (isTutorial)
            {
                this._tutorialTk2dCamera.gameObject.SetActive(true);
                tk2dButton ptk2dButton = this._pauseButton.GetComponent<tk2dButton>();
                ptk2dButton.viewCamera = this._tutorialTk2dCamera.ScreenCamera;
                GameObjectUtility.SetTransformParent(this._pauseButton.gameObject, this._tutorialTk2dCameraAnchor.transform);
            }
            else
            {
                //戻し処理
                this._tutorialTk2dCamera.gameObject.SetActive(false);
                tk2dButton ptk2dButton = this._pauseButton.GetComponent<tk2dButton>();
                ptk2dButton.viewCamera = this._tk2dCamera.ScreenCamera;
                GameObjectUtility.SetTransformParent(this._pauseButton.gameObject, this._upperCenterAnchor.transform);
            }
        }

        // マルチパーティ時にIP状態を画面に反映.
        public void SetPartyMyIdolIcon(int index, tk2dSprite myIdolIconSprite)
        {
            // index is a party position, mapped through LiveDefine.NUM_CHARACTER_POSITION to the
            // matching character button on the note line.
            _noteLine.characterButtons[LiveDefine.NUM_CHARACTER_POSITION[index]].SetPartyMyIdolIcon(myIdolIconSprite);
        }

        /// <summary>
        /// 演奏に必要なパラメータを作る
        /// </summary>
        private void MakeParameter(int musicType)
        {
            TempData tempData = SingletonMonoBehaviour<TempData>.instance;
            TempData.LiveTempData liveTempData = tempData.liveTemp;

            // supporterCard[0] is the first unit card and supporterCard[1] is the chosen
            // supporter. tutorial_type_1, medley and tour replace the supporter with a new empty
            // CardData, which then fills slot 5.
            WorkCardData.CardData[] supporterCard = new WorkCardData.CardData[2];
            supporterCard[0] = liveTempData._unitCardData[0];
            supporterCard[1] = liveTempData._selectSupporterInfo.cardData;

            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1 ||
                liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley ||
                liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
                supporterCard[1] = new WorkCardData.CardData();

            // メドレー
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley) 
                musicType = (int)liveTempData._medleyType;

            // Slots 0 to 4 come from the unit cards and slot 5 from the supporter.
            for (int i = 0; i < 6; i++)
            {
                if (i == 5)
                    this._characterParams[5].SetParam(supporterCard[1]);
                else
                    this._characterParams[i].SetParam(liveTempData._unitCardData[i]);
            }

            // リーダースキル
            for (int j = 1; j >= 0; j--)
            {
                // The supporter (j = 1) runs first and the leader (j = 0) last, so the leader's
                // attribute wins on overlapping slots. Skill type 10 overwrites slots 0 to 2 and
                // type 12 slots 0 to 5. For example, a supporter of type 12 sets all six slots,
                // then a leader of type 10 overwrites slots 0 to 2.
                if (supporterCard[j] == null || supporterCard[j].leaderSkillData == null)
                    continue;
                int votesFrom = 0;
                if (supporterCard[j].leaderSkillData.GetSkillType() == 10)
                    votesFrom = 3;
                else if (supporterCard[j].leaderSkillData.GetSkillType() == 12)
                    votesFrom = 6;
                for (int i = 0; i < votesFrom; i++)
                    this._characterParams[i].attribute = (int)supporterCard[j].GetAttribute();
            }

            //とりあえず属性UP入れる場所もここ
            int[] attriuteArray = new int[5];
            // A slot whose attribute equals musicType gets +30 on vocal, dance, visual and skill
            // scale, and musicType 4 gives this to every slot. A medley also adds its per-stat
            // bonus percents, and the attribute is counted into attriuteArray for the leader
            // checks below.
            for (int i = 0; i < 6; i++)
            {
                if (_characterParams[i].attribute == musicType || musicType == 4)
                {
                    _characterParams[i].vocalScale += 30;
                    _characterParams[i].danceScale += 30;
                    _characterParams[i].visualScalel += 30;
                    _characterParams[i].skillScale += 30;
                }

                if (TempData.LiveTempData.eLivePlayMode.medley == liveTempData._playMode)
                {
                    _characterParams[i].vocalScale += (int)liveTempData._medleyVocalBonusPercent;
                    _characterParams[i].danceScale += (int)liveTempData._medleyDanceBonusPercent;
                    _characterParams[i].visualScalel += (int)liveTempData._medleyVisualBonusPercent;
                }

                // リーダースキルの属性人数加算用
                LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType)_characterParams[i].attribute, ref attriuteArray);
            }

            //リーダスキルトップレベル必要人数を修正
            for (int j = 1; j >= 0; j--)
            {
                // Cards without a leader skill are skipped.
                if (supporterCard[j] == null || (supporterCard[j].leaderSkillData == null))
                    continue;
                int tmpNeedCute = supporterCard[j].leaderSkillData.GetNeedCute();
                int tmpNeedCool = supporterCard[j].leaderSkillData.GetNeedCool();
                int tmpNeedPassion = supporterCard[j].leaderSkillData.GetNeedPassion();
                // When slot 5's attribute is 0, the first requirement of 6 found, checked in cute,
                // cool, passion order, is lowered to 5. For example, NeedCute 6 with five cute
                // members then passes.
                if (_characterParams[5].attribute == 0)
                {
                    if (tmpNeedCute == 6)
                        tmpNeedCute--;
                    else if (tmpNeedCool == 6)
                        tmpNeedCool--;
                    else if (tmpNeedPassion == 6)
                        tmpNeedPassion--;
                }
                // All three attribute counts must meet their requirements; otherwise this card's
                // leader skill is skipped.
                if (attriuteArray[(int)GameDefine.eAttributeType.CUTE] >= tmpNeedCute && attriuteArray[(int)GameDefine.eAttributeType.COOL] >= tmpNeedCool &&
                    attriuteArray[(int)GameDefine.eAttributeType.PASSION] >= tmpNeedPassion)
                {
                }
                else
                    continue;
                // Bonuses apply only when the skill type equals NUM_RIBONMESH_COUNT. They go to
                // each slot whose attribute matches the target attribute, or to every slot when
                // the target is ALL. AllParam raises vocal, dance and visual but neither hp nor
                // skill.
                if (supporterCard[j].leaderSkillData.GetSkillType() == NUM_RIBONMESH_COUNT)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        if (_characterParams[i].attribute == (byte)supporterCard[j].leaderSkillData.GetTargetAttribute() ||
                            (byte)supporterCard[j].leaderSkillData.GetTargetAttribute() == (byte)GameDefine.eAttributeType.ALL)
                        {
                            switch ((GameDefine.eLeaderSkillTargetParam)(int)supporterCard[j].leaderSkillData.GetTargetParam())
                            {
                                case GameDefine.eLeaderSkillTargetParam.Hp:
                                    this._characterParams[i].hpScale += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    break;
                                case GameDefine.eLeaderSkillTargetParam.Vocal:
                                    this._characterParams[i].vocalScale += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    break;
                                case GameDefine.eLeaderSkillTargetParam.Dance:
                                    this._characterParams[i].danceScale += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    break;
                                case GameDefine.eLeaderSkillTargetParam.Visual:
                                    this._characterParams[i].visualScalel += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    break;
                                case GameDefine.eLeaderSkillTargetParam.AllParam:
                                    this._characterParams[i].vocalScale += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    this._characterParams[i].danceScale += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    this._characterParams[i].visualScalel += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    break;

                                case GameDefine.eLeaderSkillTargetParam.SkillProbability:
                                    this._characterParams[i].skillScale += (int)supporterCard[j].leaderSkillData.GetUpValue();
                                    break;
                            }
                        }
                    }
                }
            }


            // パーティスキルここから
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                // tutorial_type_1 fixes HP at 150, sums the parameters and returns before any room
                // or supporter bonus.
                this._hpMax = 150; // チュートリアルは150固定
                this._totalAppear = 0;
                for (int i = 0; i < 6; i++)
                    this._totalAppear += this._characterParams[i].GetTotalParam();
                return;
            }

            // Room bonuses are looked up by each slot's attribute as the index into
            // liveParameterArray.
            TempData.RoomTempData roomTempData = tempData.roomTemp;

            // 部屋ボーナス
            for (int i = 0; i < 6; i++)
            {
                this._characterParams[i].vocalScale += roomTempData.liveParameterArray[this._characterParams[i].attribute].percentVocal;
                this._characterParams[i].danceScale += roomTempData.liveParameterArray[this._characterParams[i].attribute].percentDance;
                this._characterParams[i].visualScalel += roomTempData.liveParameterArray[this._characterParams[i].attribute].percentVisual;
            }

            // HP and total appeal are summed over all six slots after the room bonuses are added.
            this._hpMax = 0;
            this._totalAppear = 0;
            for (int i = 0; i < 6; i++)
            {
                this._hpMax += this._characterParams[i].hp;
                this._totalAppear += this._characterParams[i].GetTotalParam();
            }

            // Serial ids not found in WorkCardData are left out of the card list. A medley passes
            // detail id 0, the medley flag and musicType. normal, multi_party and tour pass the
            // live detail id with music type 0. Any other mode passes no card list.
            ObscuredInt[] sp;
            // サポーターボーナス
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley)
            {
                List<WorkCardData.CardData> listCardData = new List<WorkCardData.CardData>();
                WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                for (int i = 0; i < liveTempData._supporterSerialIdList.Count; i++)
                {
                    if (workCardData.ContainsSerialId((int)liveTempData._supporterSerialIdList[i]))
                        listCardData.Add(workCardData.GetCardDataWithSerial((int)liveTempData._supporterSerialIdList[i]));
                }
                sp = WorkDataUtil.GetSupporterLiveParameter(0, true, null, musicType, listCardData);

            }
            else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.normal ||
                liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.multi_party ||
                liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
            {
                // 本番用
                List<WorkCardData.CardData> listCardData = new List<WorkCardData.CardData>();
                WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                for (int i = 0; i < liveTempData._supporterSerialIdList.Count; i++)
                {
                    if (workCardData.ContainsSerialId((int)liveTempData._supporterSerialIdList[i]))
                        listCardData.Add(workCardData.GetCardDataWithSerial((int)liveTempData._supporterSerialIdList[i]));
                }

                sp = WorkDataUtil.GetSupporterLiveParameter((int)this._liveDetailData.GetId(), false, null, 0, listCardData);
            }
            else
            {
                // チュートリアル
                sp = WorkDataUtil.GetSupporterLiveParameter((int)this._liveDetailData.GetId(), false, null, 0, null);
            }

            // Only entries 1 to 3 of the supporter result are added to the total; entry 0 is not
            // used here.
            this._totalAppear += (int)sp[1];
            this._totalAppear += (int)sp[2];
            this._totalAppear += (int)sp[3];


            // The room's total up values for attribute indices 1 to 3 are added on top of the
            // supporter result.
            this._totalAppear += roomTempData.liveParameterArray[1].GetTotalUpParameter();
            this._totalAppear += roomTempData.liveParameterArray[2].GetTotalUpParameter();
            this._totalAppear += roomTempData.liveParameterArray[3].GetTotalUpParameter();
        }

        /// <summary>
        /// 演奏に必要なパラメータを作る ( for パーティライブ )
        /// </summary>
        private void MakePartyParameter(int musicType)
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Slot 5 is cleared because party slots come only from the party user list.
            this._characterParams[5].SetParam(null); // please not target

            // partyUserData can be null when no result screen came before. It is created here, and
            // its eventId is set from the open, playable party events. If several events match,
            // the last one in the list wins because the loop does not break.
            if (SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData == null)
            {
                // リザルトを挟まない場合はnullの可能性があるので。
                SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();

                List<WorkEventData.OpenEventInfo> eventDataList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
                if (eventDataList != null)
                {
                    for (int i = 0; i < eventDataList.Count; i++)
                    {
                        if (eventDataList[i].eventType == (int)WorkEventData.EventType.Party && eventDataList[i].GetIsPlayable() == true)
                        {
                            WorkPartyUserData.PartyUserData data = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
                            data.eventId = eventDataList[i].eventId;
                        }
                    }
                }
            }
            // The party event id is read only after the block above, so a freshly created
            // partyUserData is already filled in. The master live data is looked up by the live
            // id.
            int partyEventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
            // パーティスキル有効かのチェック
            MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)liveTempData._liveId];

            //計算避けるため最初に半分ぐらい合算しちまう
            int[] attributeArray = new int[5];
            // Attributes of all members with a card are counted first, so each member's bonus and
            // leader checks see the whole team.
            foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> pair in liveTempData._partyUserList)
            {
                if (pair.Value.cardData == null) continue;

                WorkCardData.CardData tmpCard = pair.Value.cardData;
                LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType)(int)tmpCard.GetAttribute(), ref attributeArray);
            }

            foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> pair in liveTempData._partyUserList)
            {
                // SetParam runs even for a null card so that slot is reset; the member is then
                // skipped.
                this._characterParams[pair.Value.position].SetParam(pair.Value.cardData);
                if (pair.Value.cardData == null) continue;

                // パーティスキル各パラメータ処理
                ObscuredInt[] sp = WorkDataUtil.GetEventPartyParameter(partyEventId, liveData.type, pair.Value.position, pair.Value,attributeArray, true);
                // The event party bonus for this position is applied through SetParamInBonus with
                // the four returned values.
                this._characterParams[pair.Value.position].SetParamInBonus(sp[0], sp[1], sp[2], sp[3]);
                
                // リーダー+のSkillProbブースト
                float skillProbRate = 1000;

                if (pair.Value.cardData.leaderSkillData != null)
                {
                    MasterLeaderSkillBoostRate masterLeaerSkillBoostRate = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillBoostRate;

                    // The boost table is keyed by position + 1, so party slot 0 queries position
                    // 1. Rarity is compared without its plus form.
                    int currentCharaPosition = pair.Value.position + 1;
                    int noPlusRarity = StageUtil.GetNoPlusRarity(pair.Value.cardData.GetRarity());
                    List<MasterLeaderSkillBoostRate.LeaderSkillBoostRate> listPositionElements = masterLeaerSkillBoostRate.GetListWithPositionOrderByPositionAsc(currentCharaPosition);
                    MasterLeaderSkillBoostRate.LeaderSkillBoostRate boostRateElement = null;

                    // The first entry matching both the leader skill id and the rarity is used;
                    // with no match, the rate stays 1000.
                    for (int i = 0; i < listPositionElements.Count; i++)
                    {
                        if (listPositionElements[i].leaderSkillId == pair.Value.cardData.leaderSkillData.GetId() &&
                            listPositionElements[i].rarity == noPlusRarity)
                        {
                            boostRateElement = listPositionElements[i];
                            break;
                        }
                    }

                    if (boostRateElement != null)
                    {
                        skillProbRate = boostRateElement.boostRate;
                    }
                }

                skillProbRate *= 0.001f;

                // A special leader skill takes precedence, and the normal leader skill is used
                // only when there is none. Here any requirement of 6 is lowered to 5
                // unconditionally. A failed requirement continues to the next member, which also
                // skips the music-type bonus further down.
                if (pair.Value.cardData.specialLeaderSkillData != null)
                {
                    if (this._characterParams[pair.Value.position].attribute == (byte)pair.Value.cardData.specialLeaderSkillData.GetTargetAttribute() ||
                        (byte)pair.Value.cardData.specialLeaderSkillData.GetTargetAttribute() == (byte)GameDefine.eAttributeType.ALL)
                    {
                        int tmpNeedCute = pair.Value.cardData.specialLeaderSkillData.GetNeedCute();
                        int tmpNeedCool = pair.Value.cardData.specialLeaderSkillData.GetNeedCool();
                        int tmpNeedPassion = pair.Value.cardData.specialLeaderSkillData.GetNeedPassion();

                        if (tmpNeedCute == 6)
                            tmpNeedCute--;
                        else if (tmpNeedCool == 6)
                            tmpNeedCool--;
                        else if (tmpNeedPassion == 6)
                            tmpNeedPassion--;
                        
                        if (attributeArray[(int)GameDefine.eAttributeType.CUTE] < tmpNeedCute)
                        {
                            continue;
                        }
                        if (attributeArray[(int)GameDefine.eAttributeType.COOL] < tmpNeedCool)
                        {
                            continue;
                        }
                        if (attributeArray[(int)GameDefine.eAttributeType.PASSION] < tmpNeedPassion)
                        {
                            continue;
                        }

                        switch ((GameDefine.eLeaderSkillTargetParam)(int)pair.Value.cardData.specialLeaderSkillData.GetTargetParam())
                        {
                            case GameDefine.eLeaderSkillTargetParam.SkillProbability:
                                // Only the SkillProbability target has an effect. For example, an
                                // up value of 25 with a rate of 1.2 adds RoundToInt(30) = 30 to
                                // skillScale.
                                this._characterParams[pair.Value.position].skillScale += (Mathf.RoundToInt((int)pair.Value.cardData.specialLeaderSkillData.GetUpValue() * skillProbRate));
                                break;
                        }
                    }
                }
                else if (pair.Value.cardData.leaderSkillData != null)
                {
                    if (this._characterParams[pair.Value.position].attribute == (byte)pair.Value.cardData.leaderSkillData.GetTargetAttribute() ||
                        (byte)pair.Value.cardData.leaderSkillData.GetTargetAttribute() == (byte)GameDefine.eAttributeType.ALL)
                    {
                        int tmpNeedCute = pair.Value.cardData.leaderSkillData.GetNeedCute();
                        int tmpNeedCool = pair.Value.cardData.leaderSkillData.GetNeedCool();
                        int tmpNeedPassion = pair.Value.cardData.leaderSkillData.GetNeedPassion();

                        if (tmpNeedCute == 6)
                            tmpNeedCute--;
                        else if (tmpNeedCool == 6)
                            tmpNeedCool--;
                        else if (tmpNeedPassion == 6)
                            tmpNeedPassion--;

                        if (attributeArray[(int)GameDefine.eAttributeType.CUTE] < tmpNeedCute)
                        {
                            continue;
                        }
                        if (attributeArray[(int)GameDefine.eAttributeType.COOL] < tmpNeedCool)
                        {
                            continue;
                        }
                        if (attributeArray[(int)GameDefine.eAttributeType.PASSION] < tmpNeedPassion)
                        {
                            continue;
                        }

                        switch ((GameDefine.eLeaderSkillTargetParam)(int)pair.Value.cardData.leaderSkillData.GetTargetParam())
                        {
                            case GameDefine.eLeaderSkillTargetParam.SkillProbability:
                                this._characterParams[pair.Value.position].skillScale += (Mathf.RoundToInt((int)pair.Value.cardData.leaderSkillData.GetUpValue() * skillProbRate));
                                break;
                        }
                    }
                }

                // Unlike MakeParameter, a matching attribute or the ALL music type adds +30 to
                // skillScale only.
                if (_characterParams[pair.Value.position].attribute == musicType || musicType == (int)GameDefine.eMusicType.ALL)
                {
                    _characterParams[pair.Value.position].skillScale += 30;
                }
            }

            // Totals cover all six slots, including the cleared slot 5 and any slot with no party
            // member.
            _hpMax = 0;
            _totalAppear = 0;
            for (int i = 0; i < 6; i++)
            {
                _hpMax += this._characterParams[i].hp;
                _totalAppear += this._characterParams[i].GetTotalParam();
            }
        }

        /// <summary>
        /// Outside rehearsal, slot 0 marks the 2D load and slot 1 the other load; rehearsal only
        /// ever sets slot 0. Once both slots are true, a garbage collection is forced and the scene
        /// fade-out starts after 0.5 seconds through NGUISurpport.Timer.
        /// </summary>
        public void LoadComplete(bool is2D)
        {
            if (!SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal)
            {
                if (is2D)
                    this._loadComplete[0] = true;
                else
                    this._loadComplete[1] = true;
            }
            else
                this._loadComplete[0] = true;
                
            if (this.IsLoadComplete())
            {
                System.GC.Collect();
                NGUISurpport.Timer(this, 0.5f, new Action(SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut));
            }
        }

        /// <summary>
        /// ロード完了したか確認する
        /// </summary>
        /// <returns></returns>
        public bool IsLoadComplete()
        {
            if (_loadComplete[0] && _loadComplete[1])
                return true;
            return false;
        }

        /// <summary>
        /// 楽曲終了フラグを下す
        /// </summary>
        public void ResetEndMusicFlag()
        {
            _endMusic = false;
        }

        public void ResetReserveEraseKey()
        {
            _reserveEraseKey.Clear();
        }

        public void EndNote()
        {
            // Calls EndKey on every note object up to NUM_NOTE_MAX.
            for (int i = 0; i < NUM_NOTE_MAX; i++)
            {
                _musicNotes[i].EndKey();
            }
        }

        /// <summary>
        /// ライブ開始
        /// </summary>
        public void StartLive()
        {
            // Chooses how play begins by mode. commu modes hide the gauges, show the skip icon and
            // start at once. Tutorials open the tutorial after 0.5 seconds without calling
            // StartGame here. multi_party starts at once only when resuming, and otherwise reports
            // itself prepared instead.
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;

            // TopInfo
            switch (liveTempData._playMode)
            {
                case (TempData.LiveTempData.eLivePlayMode.commu):
                case (TempData.LiveTempData.eLivePlayMode.commu_musicvideo):
                    {
                        this._hpGauge.gameObject.SetActive(false);
                        this._scoreGauge.gameObject.SetActive(false);
                        this._pauseIcon.SetSprite(STR_SKIP_ICON);

                        StartGame();
                    }
                    break;

                case (TempData.LiveTempData.eLivePlayMode.tutorial_type_1):
                case (TempData.LiveTempData.eLivePlayMode.tutorial_type_2):
                    {
                        this._tutorial.InitData();
                        NGUISurpport.Timer(this, 0.5f, new Action(this._tutorial.Open));
                        this._pauseIcon.SetSprite(STR_SKIP_ICON);
                        this._musicInfo.gameObject.SetActive(false);
                    }
                    break;

                case TempData.LiveTempData.eLivePlayMode.multi_party:
                    if (_useContinueDataFlag)
                    {
                        // A resumed party play is set to NowPlaying directly, since
                        // LoadPlayingData already restored its progress.
                        _liveMultiParty.state = LiveMultiParty.eLiveState.NowPlaying;
                        StartGame();
                    }
                    else
                    {
                        _liveMultiParty.SendLivePrepared();
                    }
                    break;

                default:
                    {
                        // Other modes show the normal pause icon and start immediately.
                        this._pauseIcon.SetSprite("icon_symbol_05");
                        StartGame();
                    }
                    break;

            }

            // Touch resolution and sound mode are refreshed after every branch, including those
            // that do not start the game yet.
            SingletonMonoBehaviour<TouchEventManager>.instance.UpdateTouchResolution();
            audioManager.CheckSoundMode();
        }

        public void StartGame()
        {
            // The loading display is turned off and a collection is forced before waiting.
            // Coroutines are started by name so that StopCoroutine with the same string can end
            // them.
            SingletonMonoBehaviour<SceneManager>.instance.SetLoadingEnable(false);
            System.GC.Collect();

            // コルーチンで回さないと処理が止まるのでコルーチンにする
            if (this._useContinueDataFlag)
                StartCoroutine("WaitCreateFinish");
            else
                StartCoroutine("WaitNotesCreateFinish");
        }

        /// <summary>
        /// ノーツ作成終了待ち
        /// </summary>
        private IEnumerator WaitNotesCreateFinish()
        {
            // Elapsed time is measured with server timestamps against WAIT_CREATE_TIME_OUT. Past
            // the limit, the load error popup is shown and this coroutine is stopped by name.
            long startTime = TimeUtil.GetServerTimeStamp();
            while (true)
            {
                // 作成終了
                if (this._createFinishNote && this._createFinishRibbon && this._createFinishFlickMesh)
                    break;

                if (TimeUtil.GetServerTimeStamp() - startTime > WAIT_CREATE_TIME_OUT)
                {
                    MakeLoadErrorPopup();
                    StopCoroutine("WaitNotesCreateFinish");
                }
                yield return null;
            }

            // ここからライブ開始
            this._isAppearMusicInfo = true;
            this._touchSound = true;
            this.EnablePauseButton(false);

            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tour && !liveTempData._isRehearsal && !liveTempData.isMV)
            {
                _musicInfo.InitTourTitle();
            }

            this._musicInfo.Appear();
        }

        /// <summary>
        /// 作成終了待ち
        /// </summary>
        private IEnumerator WaitCreateFinish()
        {
            // Resume path: the music info is put straight into its finished state instead of
            // appearing, and then note creation is awaited with the same timeout as the fresh
            // path.
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            long startTime = TimeUtil.GetServerTimeStamp();

            this._isAppearMusicInfo = true;
            this._touchSound = true;
            this._musicInfo.SetFinish();
            while (true)
            {
                if (this._createFinishNote && this._createFinishRibbon && this._createFinishFlickMesh)
                    break;

                if (TimeUtil.GetServerTimeStamp() - startTime > WAIT_CREATE_TIME_OUT)
                {
                    MakeLoadErrorPopup();
                    StopCoroutine("WaitCreateFinish");
                }
                yield return null;
            }

            LocalData lcalData = SingletonMonoBehaviour<LocalData>.instance;

            // Music
            lcalData.option.muteBgm_Live = true;

            AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
            audioManager.VolumeUpdate_Live();

            // The saved _musicTime is adjusted by GetPlusSoundGapTime, and the same adjusted time
            // is given to the note line so notes and audio line up.
            var songTime = audioManager.GetPlusSoundGapTime(_musicTime);
            audioManager.PlaySong(songTime, false);
            audioManager.PauseSong();
            
            if (_noteLine != null)
                _noteLine.SetPastMusicTime(songTime);
            
            lcalData.option.muteBgm_Live = false;

            // Sound
            audioManager.VolumeUpdate_Live();
            // isContinuePlay is true only while CreateKey and Update_Notes rebuild the notes for
            // the resumed time.
            this._musicScore.isContinuePlay = true;
            CreateKey(true);
            Update_Notes(true);

            // Life at or below zero outside rehearsal and multi_party opens the continue prompt.
            // Otherwise the pause button is enabled and OnTouchPauseButton is called, so the
            // resumed play starts paused.
            if ((int)liveTempData._life <= 0 && !liveTempData._isRehearsal && liveTempData._playMode != TempData.LiveTempData.eLivePlayMode.multi_party)
                this._continue.SetContinue();
            else
            {
                this.EnablePauseButton(true);
                this.OnTouchPauseButton();
            }
            this._musicScore.isContinuePlay = false;
            // The flag is cleared so a later StartGame takes the fresh-start path.
            this._useContinueDataFlag = false;
        }
    }
}
