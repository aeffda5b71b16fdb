/*
 * Judges each hit or missed note and drives the end of a live. CheckGrade lets skills adjust the
 * grade. It then updates counters, combo, HP and score, starts game-over and full-combo effects,
 * and records the last tapped note. The scene ends only when every _endCheck slot is true.
 * SetEndCheck, EndWait and the end-API callbacks each set one slot and call EndCheck, which then
 * calls EndLiveScene with _nextViewId. Medley and tour end requests choose _nextViewId and use
 * per-request flags to block duplicate requests; each flag is cleared in its callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public partial class LiveController : SingletonMonoBehaviour<LiveController>
	{
		#region enum

		/// <summary>
		/// Each value indexes _endCheck and Max is the slot count, so EndCheck treats any value
		/// added before Max as one more required condition.
		/// </summary>
		public enum eLiveEndCheck : int{
			CenterVoice = 0,	// ホスト時のみ
			Wait,				//
			RecvServer,
			Max,
		}

		/// <summary>
		/// Max gives the number of load kinds listed before it.
		/// </summary>
		enum eLoadComplete : int{
			Load2D = 0,
			Load3D,
			Max,
		}

		#endregion

		#region 通信フラグ
		
		/// <summary>
		/// メドレー終了時の各通信のフラグ
		/// </summary>
		public enum eTaskFlag {
			/// <summary>
			/// Indexes _taskRequestFlags: medleyEnd guards the MedleyEndTask request and
			/// medleyBreak guards the MedleyLiveBreakTask request.
			/// </summary>
			medleyEnd,
			medleyBreak,
			Max
		}

		#endregion

		#region ツアー通信フラグ

		/// <summary>
		/// ツアー終了時の各通信のフラグ
		/// </summary>
		public enum eTourTaskFlag{
			/// <summary>
			/// Indexes _tourTaskRequestFlags: tourEnd guards the request on the last tour step and
			/// tourBreak the one on earlier steps; both send a TourEndTask.
			/// </summary>
			tourEnd,
			tourBreak,
			Max
		}

		#endregion

		/// <summary>
		/// level is passed by ref, so a skill upgrade to Perfect is also seen by the caller. Skill
		/// adjustments run before the counters, so the tallies, combo and score all use the
		/// adjusted grade.
		/// </summary>
		public void CheckGrade(Note note, ref Note.eGradeLevel level, MusicScoreKey key)
		{
			TempData.LiveTempData tempLive = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;					
			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
					
			int songDifficulty = (int)_liveDetailData.GetDifficultyType();			// 楽曲の難易度				
			int damage = 0;			// ダメージ量(HP用)				
			int getHeal = 0;		// 回復量
			int effectLevel = -1;	//回復時のエフェクト番号
			
			//スキルによるキーを押したときの処理
			Note.eGradeLevel comboStandardLevel = Note.eGradeLevel.Great;

			//GREATタイミングでPERFECT判定になるスキルが発動するか
			if(Skill_GetGradeToPerfect(level, ref effectLevel)) level = Note.eGradeLevel.Perfect;

			//GREATタイミングでもPERFECT判定のノーツを押す場合
			if(Skill_IsPerfectElegant()) {
				// The combo check below keeps the combo only for grades whose numeric value is at
				// least comboStandardLevel, so raising it here makes fewer grades continue the
				// combo.
				comboStandardLevel = Note.eGradeLevel.Perfect;
			}
			//痛恨の一撃を含むコンボ継続グレード制限
			Skill_GetEasyCombo(level, ref comboStandardLevel, ref effectLevel);

			// 回復処理
			getHeal = Skill_HealFromGrade(level);
			// Healing is applied before any damage from this same note.
			if(getHeal > 0) _hpGauge.Heal(getHeal);
            
            switch (level)
			{
				case Note.eGradeLevel.Perfect:
                	// Perfect, Nice and Great clear the tap-sound flag; Bad and Miss leave it
                	// unchanged.
                	SingletonMonoBehaviour<TouchEventManager>.instance._tapSound = false;
				    tempLive._perfect++;
					break;

				case Note.eGradeLevel.Nice:
                	SingletonMonoBehaviour<TouchEventManager>.instance._tapSound = false;
				    tempLive._nice++;
					break;

				case Note.eGradeLevel.Great:
                	SingletonMonoBehaviour<TouchEventManager>.instance._tapSound = false;
					tempLive._great++;
					break;

				case Note.eGradeLevel.Bad:
					// A Start-status key that is a plain key, or the first or last key of a slide,
					// takes the base table; any other status, and middle slide keys, take the
					// FLICK table. Tables are indexed by songDifficulty - 1, so difficulty 1 reads
					// element 0 and difficulty must be at least 1.
					if( key._type == MusicScoreKey.eKeyType.Slide )
					{
						if( _musicScore.IsStartSlideKey( key._groupId, key._id ) || _musicScore.IsFinishSlideKey( key._groupId, key._id ) )
						{
							if(key._status == (int)MusicScoreKey.eKeyStatus.Start )
								damage = NUM_DAMAGE_BAD[songDifficulty - 1];
							else
								damage = NUM_DAMAGE_BAD_FLICK[songDifficulty - 1];
						}
						else
						{
							damage = NUM_DAMAGE_BAD_FLICK[songDifficulty - 1];
						}
					} else {
						if( key._status == (int)MusicScoreKey.eKeyStatus.Start)
							damage = NUM_DAMAGE_BAD[songDifficulty - 1];
						else
							damage = NUM_DAMAGE_BAD_FLICK[songDifficulty - 1];
					}

					tempLive._bad++;
					break;

				case Note.eGradeLevel.Miss:
					// Same table choice as for Bad, using the MISS tables.
					if( key._type == MusicScoreKey.eKeyType.Slide )
					{
						if( _musicScore.IsStartSlideKey(key._groupId, key._id) || _musicScore.IsFinishSlideKey(key._groupId, key._id ) )
						{
							if(key._status == (int)MusicScoreKey.eKeyStatus.Start)
								damage = NUM_DAMAGE_MISS[songDifficulty - 1];
							else
								damage = NUM_DAMAGE_MISS_FLICK[songDifficulty - 1];
						}
						else
						{
							damage = NUM_DAMAGE_MISS_FLICK[songDifficulty - 1];
						}
					} else {
						if( key._status == (int)MusicScoreKey.eKeyStatus.Start)
							damage = NUM_DAMAGE_MISS[songDifficulty - 1];
						else
							damage = NUM_DAMAGE_MISS_FLICK[songDifficulty - 1];
					}

					// Missing a long-press start also ends its partner end note. If that partner
					// is not currently live (FindNoteFromId gives null), its score key is queued
					// in _reserveEraseKey so it can be removed later.
					if( note != null )
					{
						if( note.musicScoreKey.IsLongStartKey() )	// 長押しなら
						{
							Note partnerNote = FindNoteFromId( note.musicScoreKey._longPushPartnerId );
							if( partnerNote != null )
							{
								partnerNote.EndKey();	// 終了処理
	                            EraseFlick(partnerNote.musicScoreKey);
							}
							else
							{
								_reserveEraseKey.Add( _musicScore.keys[note.musicScoreKey._longPushPartnerId] );
							}
                            EraseRibon(note.musicScoreKey);
						}
						else if( note.musicScoreKey._type == MusicScoreKey.eKeyType.Slide )
						{
							// スライドならここに入る
							EraseLongKey(note.musicScoreKey, false);
						}
					}

					tempLive._miss++;
					break;
			}

			// コンボの更新
			if ((int)comboStandardLevel <= (int)level) {
				++this._combo;
			}
			else {
				this._combo = 0;
			}

			// ライフガード中やInvincible中はダメージを0にする
			if ( Skill_GetLifeGuard() || isInvincible ) {
				// Only damage is cancelled; counters and combo above have already been updated for
				// Bad or Miss.
				damage = 0;
			}

			// HP減少/ダメージ
			bool deadCheck = false;
			// Game over needs HP at or below 0, no rehearsal, a normal, medley or tour play mode,
			// and a failure display that is not already active. The pause menu, cut-in, song and
			// note line are stopped before the failure animation starts.
			if (damage > 0) {
				_hpGauge.Damage( damage );
				if( _hpGauge.param <= 0 && SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal == false  ){
					// ノーマルライブ、メドレーモード、ツアーの時のみ有効
					if( tempLive._playMode == TempData.LiveTempData.eLivePlayMode.normal ||
						tempLive._playMode == TempData.LiveTempData.eLivePlayMode.medley ||
						tempLive._playMode == TempData.LiveTempData.eLivePlayMode.tour ){
						if (!_liveFailure.gameObject.activeSelf){
							// ゲームオーバーになったかどうか。
							deadCheck = true;
							//Action呼ぶ前に止めてる。
							_pose.ForceClose();
							EnablePauseButton( false );
							_cutin.Pause();
							audioManager.PauseSong();
							_noteLine.PauseCheck();

							// The voice and failure animation play only while the continue dialog
							// is hidden. The animation then calls EndMelvefen_Failure, which
							// brings up the continue dialog.
							if (!_continue.gameObject.activeSelf){
								WorkCardData.CardData cardData = tempLive._unitCardData[0];
								audioManager.PlayVoiceChara((int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_GameOver, false);
								_liveFailure.Play("In", this.EndMelvefen_Failure);
							}
   						}
   					}
				}
			}


			// Score is still computed and added on the note that caused game over.
			float scoreTimes = Skill_GetScoreTimes(level);
			// スコアアップ
			float comboTimes = Skill_GetComboTimes();
			int score = LiveUtils.GetScore( _musicScore, level, scoreTimes, _totalAppear, (LiveDefine.eLiveDifficulty)songDifficulty
			                               , _combo,comboTimes);
			_scoreGauge.GradeChack(level);

			// Hakoyure is updated only in a medley that is neither in its music-video step nor a
			// rehearsal.
			if(tempLive._playMode == TempData.LiveTempData.eLivePlayMode.medley
			   && tempLive._medleyStep != TempData.eLiveMedleyStep.MusicVideo
			   && tempLive._isRehearsal == false ) {
				// をコレハコレハ計算
				_scoreGauge.CalculateHakoyure(level,score);
				_scoreGauge.HealHakoyure();
			}
			
			tempLive._score += score;
			_scoreGauge.Heal( score );

			_comboDisplay.Appear( _combo );
			// In a medley outside its video step and not a rehearsal, the full-combo target adds
			// tempLive._combo to this song's note count. For example, 300 notes plus 500 gives a
			// target of 800. In other modes tempLive._combo instead stores the highest combo
			// reached.
			int notesCount = _musicScore.notesCount;
			if(tempLive._playMode == TempData.LiveTempData.eLivePlayMode.medley
			   && tempLive._medleyStep != TempData.eLiveMedleyStep.MusicVideo
			   && tempLive._isRehearsal == false ) {
				notesCount += tempLive._combo;
				if(tempLive._medleyMaxCombo < _combo) tempLive._medleyMaxCombo = _combo;
			} else if(tempLive._combo < _combo) tempLive._combo = _combo;

			// フルコンボチェック
			if(
			   tempLive._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_1 &&
			   _combo == notesCount) {
				// On full combo the combo display is reset to 0 while the full-combo object is
				// shown.
				audioManager.PlayLiveSeFromId( SoundDefine.eSeId.Live_Fullcombo, _liveSeType, false);
				_fullCombo.gameObject.SetActive( true );
				_comboDisplay.Appear( 0 );				
			}

			//ライブプレイデータ保存
			localData.livePlay.SetLastTapNoteId(key._id);
			if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData ld = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				ld.SetLastTapNoteId(key._id);
			}
			
			// グレード演出
			_grade.Appear( level ,effectLevel);

			//判定が出ているノーツは判定が出ているので消す
			if ( note != null )
				note.EndKey();

		    // Playing data is saved only on the game-over note, after score and counters include
		    // that note.
		    if (deadCheck)
		    {
		        SavePlayingData();
		    }
		}


		/// <summary>
		/// 判定が出ていないノーツを判定で消した時に呼ばれる処理
		/// </summary>
		public void EndNotCheckEndNote( Note note )
		{
			// Tells the first five character buttons to drop the note; _noteLine.characterButtons
			// must hold at least five entries.
			for( int i = 0;i < 5;i++) _noteLine.characterButtons[i].EndNote( note );
		}

		/// <summary>
		/// MelvefenのAction
		/// </summary>
		void EndMelvefen_Failure(){
			// Runs when the failure "In" animation finishes; it re-enables the UI camera before
			// showing the continue dialog.
			SetUICameraEnable( true );
			_continue.SetContinue();
		}

		/// <summary>
		/// 指定IDのノートを探す
		/// </summary>
		public Note FindNoteFromId( int id )
		{
			// Scans the first NUM_NOTE_MAX pooled notes and returns the first live one whose score
			// key id matches, or null if none matches.
			for ( int i = 0 ;i < NUM_NOTE_MAX;i++)
			{
				Note note = _musicNotes[i];

				if( note.life && note.musicScoreKey._id == id )
				{
					return note;
				}
			}
			return null;
		}

		/// <summary>
		/// Counts live notes, skipping null entries; returns 0 when the list itself is null.
		/// </summary>
		int GetAliveNoteCount()
		{
			int count = 0;
	        if(_musicNotes == null) return 0;
			for ( int i = 0 ;i < _musicNotes.Count;i++)
			{
				if( _musicNotes[i] == null ) continue;
				if( _musicNotes[i].life )
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Same counting rule as GetAliveNoteCount, applied to ribbons.
		/// </summary>
		int GetAliveRibonCount()
		{
			int count = 0;
            if(_ribons == null) return 0;
			for ( int i = 0 ;i < _ribons.Count;i++)
			{
				if( _ribons[i] == null ) continue;
				if( _ribons[i].life ) count++;
			}
			return count;			
		}

		/// <summary>
		/// Same counting rule as GetAliveNoteCount, applied to flicks.
		/// </summary>
		int GetAliveFlickCount()
		{
			int count = 0;
            if(_flicks == null) return 0;
			for ( int i = 0 ;i < _flicks.Count;i++)
			{
				if( _flicks[i] == null ) continue;
				if( _flicks[i].life ) count++;
			}
			return count;
		}

		/// <summary>
		/// 今押下できるキーを求める
		/// </summary>
		List<Note> GetCurrentTouchableNotes()
		{
			// Returns the shared _checkkeys list itself, so the next call replaces its contents.
			// The list is empty when no song is playing.
			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			
			_checkkeys.Clear();

			// 音楽が再生されていないなら、ここでリターン
			if( audioManager.IsPlayingSong() == false )
				return _checkkeys;

			for( int noteIndex = 0;noteIndex < NUM_NOTE_MAX;++noteIndex)
			{
				Note note = _musicNotes[noteIndex];
				if(note.IsPushableKey(GetCurrentMusicScoreTime(),(int)_liveDetailData.GetDifficultyType() ) )
				{
					_checkkeys.Add( note );
				}
			}

            // Sorts by ascending key id, so ids 12 and 7 come out as 7, 12.
            _checkkeys.Sort ((Note a, Note b)=> 
			{
				return a.musicScoreKey._id - b.musicScoreKey._id;
			});

			return _checkkeys;
		}

		// 遷移可能に設定
		// (シーン終了条件)
		//	非ホスト & 観客	・・・ データ更新 , 演出(フルコンボ) の 終了
		//	非ホスト & 参加	・・・ 演出(フルコンボ) の 終了
		//	ホスト			・・・ 演出(フルコンボ) の 終了 , センターボイス再生 の 終了

		public void SetEndCheck( LiveController.eLiveEndCheck index )
		{
			// Every end condition funnels through EndCheck, so setting the final flag is what
			// starts the transition.
			_endCheck[(int)index] = true;
			EndCheck();
		}

		public void EndWait()
		{
			_endCheck[(int)LiveController.eLiveEndCheck.Wait] = true;
			EndCheck();
		}


		/// <summary>
		/// Returns at the first false slot. Every call made while all slots are true calls
		/// EndLiveScene with the current _nextViewId.
		/// </summary>
		public void EndCheck()
		{
			for( int i = 0; i < (int)LiveController.eLiveEndCheck.Max; i++ )
			{
				if( _endCheck[i] == false )
					return;
			}

			EndLiveScene(_nextViewId);
		}

		/// <summary>
		/// Restores play-mode state before leaving. It then disables the 3D director, ends the note
		/// line, clears the capture callback and stops the song. ChangeView runs last, after all
		/// teardown.
		/// </summary>
		public void EndLiveScene(StageSceneDefine.eViewId nextView)
		{
			TempData.LiveTempData tempLive = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;

			SingletonMonoBehaviour<SceneManager>.instance.SetLoadingEnable( true );

			// 遷移前の初期化。
			TempData.LiveTempData.eLivePlayMode eTLPMode = SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode;
			switch(eTLPMode){
			case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
				// ライブ選択に戻される対応
				tempLive._liveId = _selectLiveId;
				tempLive._liveDetailId = _selectLiveDetailId;
				tempLive.playModeQuality = _selectQualityType;
				break;
			case TempData.LiveTempData.eLivePlayMode.musicvideo:

				//ビデオ終了したら元に戻す
				Screen.sleepTimeout = _sleepTimeOut;

				// When returning to an event view, the pre-selection mode and ids are copied back
				// and then reset to normal and 0.
				if(tempLive.isReturnEventView()){
					tempLive._playMode = tempLive._preSelectPlayMode;
					tempLive._liveId = tempLive._preSelectLiveId;
					tempLive._liveDetailId = tempLive._preSelectLiveDetailId;

					tempLive._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
					tempLive._preSelectLiveId = 0;
					tempLive._preSelectLiveDetailId = 0;

					tempLive.EventReturnDataClear();

				}
				break;
			case TempData.LiveTempData.eLivePlayMode.multi_party:

				//ビデオ終了したら元に戻す
				Screen.sleepTimeout = _sleepTimeOut;
				break;
			// Communication modes switch the stored play mode back to normal so the next live
			// starts in normal mode.
			case TempData.LiveTempData.eLivePlayMode.commu:

				// ノーマルプレイに戻す。
				SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
				break;

			case TempData.LiveTempData.eLivePlayMode.commu_musicvideo:
				//ビデオ終了したら元に戻す
				Screen.sleepTimeout = _sleepTimeOut;

				// ノーマルプレイに戻す。
				SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
				break;
			default:
				break;
			}

			_3dDirector.gameObject.SetActive( false );

			_noteLine.EndLive();

			// Captureのコールバックをクリアする
			SingletonMonoBehaviour<Cute.NativeCallbackReceiver>.instance.ClearCallbackScreenCapture();

			// 音楽再停止再開。
			audioManager.ResumeSong();
			audioManager.StopSong();

			audioManager.ResetSoundMode();

			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( nextView );
		}

		/// <summary>
		/// リハサーサル
		/// </summary>
		IEnumerator StartRehearsalEndApi()
		{
			// タスク作成
			LiveEndRehearsalTask _task = new LiveEndRehearsalTask();
			// The same callback handles both success and the second result callback; errors go to
			// CallbackErrorLiveEndApi.
			_task.SetParameter();
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _task, CallbackLiveEndApi, CallbackLiveEndApi, CallbackErrorLiveEndApi ) );
		}

		/// <summary>
		/// ノーマル終了
		/// </summary>
		IEnumerator StartLiveEndApi()
		{
			// タスク作成
			LiveEndTask _task = new LiveEndTask();
			_task.SetParameter();
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _task, CallbackLiveEndApi, CallbackLiveEndApi, CallbackErrorLiveEndApi ) );
		}
		
		/// <summary>
		/// メドレー終了
		/// </summary>
		IEnumerator StartLiveMedleyEndApi()
		{
			// _nextViewId is set on every call, even when a request is already in flight. The flag
			// only stops a second request from being sent. The wrappers clear the flag before
			// forwarding, so a later call can send again after either outcome.
			TempData.LiveTempData   tempLive = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if(tempLive._medleyStep == TempData.eLiveMedleyStep.Adlib 
			   || tempLive._medleyStep == TempData.eLiveMedleyStep.MusicVideo) {
				// 次の画面はアドリブか映像かいずれかなので、メドレー終了
				_nextViewId	= StageSceneDefine.eViewId.Live_Result_Evaluation;

				if (!_taskRequestFlags[(int)eTaskFlag.medleyEnd]) {
					_taskRequestFlags[(int)eTaskFlag.medleyEnd] = true;
					System.Action< Cute.NetworkTask.ResultCode > fnCallbackLiveEndApi = (code) => {
						_taskRequestFlags[(int)eTaskFlag.medleyEnd] = false;
						CallbackLiveEndApi(code);
					};
					System.Action<int> fnCallbackErrorLiveEndApi = (err) => {
						_taskRequestFlags[(int)eTaskFlag.medleyEnd] = false;
						CallbackErrorLiveEndApi(err);
					};
					// タスク作成
					MedleyEndTask _mTask = new MedleyEndTask();
					_mTask.SetParameter(false, false);
					yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _mTask, fnCallbackLiveEndApi, fnCallbackLiveEndApi, fnCallbackErrorLiveEndApi ) );
				}
			} else {
				// 次の画面はブレイクの場合、単独ライブ終了
				_nextViewId = StageSceneDefine.eViewId.Medley_Break;

				// Steps other than Adlib and MusicVideo lead to the medley break view and send
				// MedleyLiveBreakTask instead of MedleyEndTask.
				if (!_taskRequestFlags[(int)eTaskFlag.medleyBreak]) {
					_taskRequestFlags[(int)eTaskFlag.medleyBreak] = true;
					System.Action< Cute.NetworkTask.ResultCode > fnCallbackLiveEndApi = (code) => {
						_taskRequestFlags[(int)eTaskFlag.medleyBreak] = false;
						CallbackLiveEndApi(code);
					};
					System.Action<int> fnCallbackErrorLiveEndApi = (err) => {
						_taskRequestFlags[(int)eTaskFlag.medleyBreak] = false;
						CallbackErrorLiveEndApi(err);
					};
					MedleyLiveBreakTask _lTask = new MedleyLiveBreakTask();
					_lTask.SetParameter(false);
					yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _lTask, fnCallbackLiveEndApi, fnCallbackLiveEndApi, fnCallbackErrorLiveEndApi ) );
				}
			}

			yield return 0;
		}

		/// <summary>
		/// ツアー終了
		/// </summary>
		IEnumerator StartLiveTourEndApi()
		{
			TempData.LiveTempData   tempLive = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// The tour is over when _tourStep equals _tourLiveNum. In either branch isResultFlag
			// sends play to the evaluation result instead of the tour result or break view.
			if(tempLive._tourStep == tempLive._tourLiveNum) {
				// ツアーライブ終了

				LocalData.TourLocalUserData tourLocalData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;

				if(tourLocalData.isResultFlag){
					_nextViewId = StageSceneDefine.eViewId.Live_Result_Evaluation;
				}
				else{
					_nextViewId	= StageSceneDefine.eViewId.Tour_Result;
				}
				if (!_tourTaskRequestFlags[(int)eTourTaskFlag.tourEnd]) {
					_tourTaskRequestFlags[(int)eTourTaskFlag.tourEnd] = true;
					System.Action< Cute.NetworkTask.ResultCode > fnCallbackLiveEndApi = (code) => {
						_tourTaskRequestFlags[(int)eTourTaskFlag.tourEnd] = false;
						CallbackLiveEndApi(code);
					};
					System.Action<int> fnCallbackErrorLiveEndApi = (err) => {
						_tourTaskRequestFlags[(int)eTourTaskFlag.tourEnd] = false;
						CallbackErrorLiveEndApi(err);
					};
					// タスク作成
					TourEndTask _tTask = new TourEndTask();
					_tTask.SetParameter(false);
					yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _tTask, fnCallbackLiveEndApi, fnCallbackLiveEndApi, fnCallbackErrorLiveEndApi ) );
				}
			} else {
				LocalData.TourLocalUserData tourLocalData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;

				if(tourLocalData.isResultFlag){
					_nextViewId = StageSceneDefine.eViewId.Live_Result_Evaluation;
				}
				else{
					_nextViewId = StageSceneDefine.eViewId.Tour_Break;
				}
				if (!_tourTaskRequestFlags[(int)eTourTaskFlag.tourBreak]) {
					_tourTaskRequestFlags[(int)eTourTaskFlag.tourBreak] = true;
					System.Action< Cute.NetworkTask.ResultCode > fnCallbackLiveEndApi = (code) => {
						_tourTaskRequestFlags[(int)eTourTaskFlag.tourBreak] = false;
						CallbackLiveEndApi(code);
					};
					System.Action<int> fnCallbackErrorLiveEndApi = (err) => {
						_tourTaskRequestFlags[(int)eTourTaskFlag.tourBreak] = false;
						CallbackErrorLiveEndApi(err);
					};
					TourEndTask _tTask = new TourEndTask();
					_tTask.SetParameter(false);
					yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _tTask, fnCallbackLiveEndApi, fnCallbackLiveEndApi, fnCallbackErrorLiveEndApi ) );
				}
			}

			yield return 0;
		}

		/// <summary>
		/// ライブ終了APIのコールバック
		/// </summary>
		void CallbackLiveEndApi( Cute.NetworkTask.ResultCode error )
		{
			// A NonUpdate state consumes one callback: the state is reset and RecvServer stays
			// false. On SUCCESS, local play data is reset except in a non-rehearsal medley or
			// tour. RecvServer is then set and EndCheck is called. Other result codes change
			// nothing here.
			TempData.LiveTempData tempLive = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;	

			if(tempLive._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				tempLive._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}

			tempLive._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

			if( error == Cute.NetworkTask.ResultCode.SUCCESS )
			{
				//リハーサル以外終了時にプレイ中データをリセット
				if( (tempLive._playMode != TempData.LiveTempData.eLivePlayMode.medley && tempLive._playMode != TempData.LiveTempData.eLivePlayMode.tour) || tempLive._isRehearsal)
				{
					localData.livePlay.Reset();
					if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData ld = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						ld.Reset();
					}
				}

				_endCheck[(int)LiveController.eLiveEndCheck.RecvServer] = true;
				EndCheck();
			}
		}

		/// <summary>
		/// ライブ終了APIのエラーコールバック
		/// </summary>
		void CallbackErrorLiveEndApi(int error)
		{

			// 存在していないライブが指定された場合はHOMEに戻す。
			if( error == 11004 )
			{
				// Only error code 11004 is handled here; any other code returns without action.
				string msgtitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041);
				string msgText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004);
				_liveSimplePopup.SetLeftButtonCallback( 
					() => {
						// The popup button clears local play data in both stores before the
						// software reset.
						LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
						localData.livePlay.Reset();
						if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
						{
							LocalLiveData ld = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							ld.Reset();
						}
						Cute.ISoftwareReset.SoftwareReset();
					}
				);
				_liveSimplePopup.ActivePopup( msgtitle, msgText, Popup.eButtonType.TITLE );
			}		
		}

		/// <summary>
		/// チュートリアルライブ1終了
		/// </summary>
		public IEnumerator StartTutorialLive1EndApi()
		{
			// SEを鳴らしているタイミングで遷移すると音が途切れるので、
			// 手前でやめる
			_tutorial.StopSe();

			TutorialTask _task = new TutorialTask();
			_task.SetParameter(TutorialDefine.eTutorialServerStep.Live_1, false);
			// Its callback calls EndLiveScene for any result code, bypassing _endCheck.
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _task, CallbackTutorialLive1EndApi, CallbackTutorialLive1EndApi ));
		}
	
		/// <summary>
		/// チュートリアルライブ1終了のコールバック
		/// </summary>
		void CallbackTutorialLive1EndApi( Cute.NetworkTask.ResultCode error )
		{
			EndLiveScene(StageSceneDefine.eViewId.Live_Result_Evaluation);
		}
	
		/// <summary>
		/// チュートリアルライブ2終了
		/// </summary>
		public IEnumerator StartTutorialLive2EndApi()
		{
			TutorialTask _task = new TutorialTask();
			_task.SetParameter(TutorialDefine.eTutorialServerStep.Live_2_Play , false);
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( _task, CallbackTutorialLive2EndApi, CallbackTutorialLive2EndApi ));
		}
	
		/// <summary>
		/// チュートリアルライブ2終了のコールバック
		/// </summary>
		void CallbackTutorialLive2EndApi( Cute.NetworkTask.ResultCode error )
		{
			// Unlike tutorial 1, this goes through the _endCheck gate and sets RecvServer only on
			// SUCCESS.
			if( error == Cute.NetworkTask.ResultCode.SUCCESS )
			{
				_endCheck[(int)LiveController.eLiveEndCheck.RecvServer] = true;
				EndCheck();
			}
		}

		/// <summary>
		/// シーン終了時のバックキー設定定義判定
		/// </summary>
		/// <param name="value">有効/無効 true / false</param>
		public void SetBackkeyStatus(bool value)
		{
			// Used to turn back-key handling on or off around the end of the scene.
			_isEnablePushBackKey = value;
		}

		/// <summary>
		/// 端末のバックキーが押された時に実行する処理
		/// </summary>
		public void OnPushBackButton()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			// Both the controller flag and the user's Android back-key option must be on.
			if (!(_isEnablePushBackKey && localData.option.isAndroidBackKey)){
				return;
			}

			// 戻るボタン無効フラグ
			_isEnablePushBackKey = false;

			// 再度戻るボタン有効フラグ設定処理
			StartCoroutine("WaitEnableBackKey");

			// ポーズボタン有効状態
			if(_pauseButton.enabled){
				// While the pause button is enabled, the back key acts only as the pause button.
				OnTouchPauseButton();
				return;
			}

			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;

			if(_isUseLiveCommonSe)
			{
				audioManager.PlaySeFromId(SoundDefine.eSeId.Live_Common_Cancel, false);
			}
			else
			{
				audioManager.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
			}
			
			// The press is forwarded in turn to the pause menu, the continue dialog and the simple
			// popup.
			_pose.OnPushBackButton();

			_continue.OnPushBackButton();

			_liveSimplePopup.OnPushBackButton();
		}


		/// <summary>
		/// 一定時間を置いて再度戻るボタン有効フラグ設定処理
		/// </summary>
		IEnumerator WaitEnableBackKey()
		{
			// Started by name from OnPushBackButton, so this method name must stay unchanged; it
			// restores the flag after WAIT_TIME_ENABLE_PAUSE_BUTTON seconds.
			yield return new WaitForSeconds(WAIT_TIME_ENABLE_PAUSE_BUTTON);
			_isEnablePushBackKey = true;
		}
	}
}
