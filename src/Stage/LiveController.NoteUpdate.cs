/*
 * Builds and drives the note lane of a live: it spawns the result animations and pre-allocates
 * pools of notes, ribbon meshes and flick meshes across frames. Each frame, Update_MusicScore
 * reads the song time, calls CreateKey to place notes whose keys become due, and runs the
 * end-of-song flow once the score's end time passes. The end-of-song flow picks a voice line and
 * the next view, then starts the matching end API. EraseLongKey removes the parts of long and
 * slide notes that are on screen, and adds parts not yet spawned to _reserveEraseKey. CreateKey
 * later skips those reserved keys and uses them to detect the final key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using STAGE = Stage.StageSceneDefine;

namespace Stage
{
	public partial class LiveController : SingletonMonoBehaviour<LiveController>
	{
		#region Mathoda

		/// <summary>
		/// フラッシュアニメーションエフェクトを生成する
		/// </summary>
		private void CreateFlashEffect()
		{
			// Read once here so the branch below can test play mode, medley step, combo and
			// rehearsal together.
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Each effect is cloned, parented to the lower-centre anchor, given the same sort
			// offset and hidden until the live calls Play on it.
			GameObject obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_ready_00.unity3d", "Anime/Live/Common/pf_fl_liv_ready_00"));
			_ready = obj.GetComponent<MelvefenPlayer>();
			GameObjectUtility.SetTransformParent(_ready.gameObject, _lowerCenterAnchor.transform);
			_ready.sortOffset = NUM_READY_SORT;
			_ready.gameObject.SetActive(false);

			// Medley step 3 uses the perfect-combo animation when the notes remaining after the
			// earlier medley combo equal this score's count; the prefab may lack a MelvefenPlayer,
			// so one is added and set to loop.
			if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley &&
				liveTempData._medleyStep == (int)TempData.LiveTempData.eMedleyStep.ThirdLive &&
				((int)liveTempData._medleyTotalNotes - (int)liveTempData._combo) == _musicScore.notesCount &&
				!liveTempData._isRehearsal) {
				// メドレーステップ3AP時
				obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_perfectcombo_00.unity3d", "Anime/Live/Common/pf_fl_liv_perfectCombo_00"));
				// The perfect-combo prefab is not assumed to carry a MelvefenPlayer. When it does
				// carry one, that player's existing isOneShot setting is left as it is.
				_fullCombo = obj.GetComponent<MelvefenPlayer>();
				if (_fullCombo == null) {
					_fullCombo = obj.AddComponent<MelvefenPlayer>();
					_fullCombo.isOneShot = false;
				}
			}
			else {
				// 通常AP時
				obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_fullcombo_00.unity3d", "Anime/Live/Common/pf_fl_liv_fullCombo_00"));
				_fullCombo = obj.GetComponent<MelvefenPlayer>();
			}
			// _fullCombo is set on both branches, so these setup steps apply to whichever
			// full-combo variant was loaded.
			GameObjectUtility.SetTransformParent(_fullCombo.gameObject, _lowerCenterAnchor.transform);
			_fullCombo.sortOffset = NUM_READY_SORT;
			_fullCombo.gameObject.SetActive(false);

			// リハーサル
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal == true) {
				obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_rehearsalexit_00.unity3d", "Anime/Live/Common/pf_fl_liv_rehearsalExit_00"));
			}
			else {
				obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_liveclear_00.unity3d", "Anime/Live/Common/pf_fl_liv_liveClear_00"));
			}
			_liveClear = obj.GetComponent<MelvefenPlayer>();
			GameObjectUtility.SetTransformParent(_liveClear.gameObject, _lowerCenterAnchor.transform);
			_liveClear.sortOffset = NUM_READY_SORT;
			_liveClear.gameObject.SetActive(false);

			obj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_failure_00.unity3d", "Anime/Live/Common/pf_fl_liv_failure_00"));
			_liveFailure = obj.GetComponent<MelvefenPlayer>();
			GameObjectUtility.SetTransformParent(_liveFailure.gameObject, _lowerCenterAnchor.transform);
			_liveFailure.sortOffset = NUM_READY_SORT;
			_liveFailure.gameObject.SetActive(false);

		}

		/// <summary>
		/// ノーツを作る。動的確保し、配置する。
		/// </summary>
		private void CreateNote()
		{
			// Other code can poll this flag; it stays false until the coroutine has cloned all
			// NUM_NOTE_MAX notes.
			_createFinishNote = false;
			StartCoroutine(CreateNoteCoroutine());
		}

		private IEnumerator CreateNoteCoroutine()
		{
			// The prefab is activated for cloning so that clones start active, and it is hidden
			// again once the pool is full.
			if (!_notePrefab.gameObject.activeSelf) {
				_notePrefab.gameObject.SetActive(true);
			}

			// One note is cloned per frame (yield null), which spreads the instantiation cost over
			// NUM_NOTE_MAX frames.
			for (int i = 0; i < NUM_NOTE_MAX; i++) {
				Note note = Instantiate<Note>(_notePrefab).GetComponent<Note>();

				int diff = (int)liveDetailData.GetDifficultyType();
				// _liveNoteType 0 builds the notes from the UI collection; any other value uses
				// the note collection.
				if (_liveNoteType == 0) {
					note.CreateNote(liveUICollection, diff);
				}
				else {
					note.CreateNote(liveNoteCollection, diff);
				}
				GameObjectUtility.SetTransformParent(note.gameObject, _notePanel.transform);
				// Pooled notes wait off-screen until SetNote assigns them a key.
				note.transform.localPosition = LiveDefine.outOfMonitor;
				_musicNotes.Add(note);

				//生成された一つ目のノーツから、スライドジャッジ表示用のposY配列を生成する
				if (i == 0 && _musicScore != null && _musicScore.isExistSlideNote() == true) {
					// The array is indexed by grade: 1 to 4 run from Bad to Perfect, and slot 0 is
					// fixed at 0.0f.
					_slideJudgeCheckPosYArray = new float[5];
					_slideJudgeCheckPosYArray[4] = note.GetSlideNoteJudgePos(_noteUseTime, diff, Note.eGradeLevel.Perfect);
					_slideJudgeCheckPosYArray[3] = note.GetSlideNoteJudgePos(_noteUseTime, diff, Note.eGradeLevel.Great);
					_slideJudgeCheckPosYArray[2] = note.GetSlideNoteJudgePos(_noteUseTime, diff, Note.eGradeLevel.Nice);
					_slideJudgeCheckPosYArray[1] = note.GetSlideNoteJudgePos(_noteUseTime, diff, Note.eGradeLevel.Bad);
					_slideJudgeCheckPosYArray[0] = 0.0f;

					_slideJudgeJointCheckPosY = note.GetSlideNoteJointJudgePos(_noteUseTime, diff);
				}
				yield return null;
			}

			_createFinishNote = true;
			_notePrefab.gameObject.SetActive(false);
		}


		/// <summary>
		/// リボンメッシュを作る
		/// </summary>
		private void CreateRibonMesh()
		{
			_createFinishRibbon = false;
			StartCoroutine(CreateRibonMeshCoroutine());
		}
		private IEnumerator CreateRibonMeshCoroutine()
		{
			// 2D quality uses the light ribbon prefab; every other quality uses the full one.
			RibonMesh ribonPrefab;

			if (_playModeQuality == LocalData.OptionData.eQualityType.Quality2D) {
				ribonPrefab = _ribonLightPrefab;
			}
			else {
				ribonPrefab = _ribonPrefab;
			}

			if (!ribonPrefab.gameObject.activeSelf) {
				ribonPrefab.gameObject.SetActive(true);
			}

			// As with notes, one ribbon is created per frame, and _createFinishRibbon marks the
			// point when the pool is complete.
			for (int i = 0; i < NUM_RIBONMESH_COUNT; i++) {
				RibonMesh ribon = Instantiate<RibonMesh>(ribonPrefab).GetComponent<RibonMesh>();
				ribon.Create();
				_ribons.Add(ribon);
				yield return null;
			}

			_createFinishRibbon = true;
			// Both prefabs are hidden, whichever one was cloned.
			_ribonLightPrefab.gameObject.SetActive(false);
			_ribonPrefab.gameObject.SetActive(false);
		}

		/// <summary>
		/// フリックメッシュを作る
		/// </summary>
		private void CreateFlickMesh()
		{
			_createFinishFlickMesh = false;
			StartCoroutine(CreateFlickMeshCoroutine());
		}

		private IEnumerator CreateFlickMeshCoroutine()
		{
			FlickMesh flickPrefab;

			flickPrefab = _flickPrefab;

			if (!flickPrefab.gameObject.activeSelf) {
				flickPrefab.gameObject.SetActive(true);
			}

			// The flick pool fills at one mesh per frame, and _createFinishFlickMesh reports
			// completion.
			for (int i = 0; i < NUM_FLICKMESH_COUNT; i++) {
				FlickMesh flick = Instantiate<FlickMesh>(flickPrefab).GetComponent<FlickMesh>();
				flick.Create();
				_flicks.Add(flick);
				yield return null;
			}

			_createFinishFlickMesh = true;
			_flickLightPrefab.gameObject.SetActive(false);
			_flickPrefab.gameObject.SetActive(false);
		}

		//musicscoreの等倍が変のため。。ミリ秒レベル
		/// <summary>
		/// 現在時刻取得
		/// </summary>
		public long GetCurrentTime()
		{
			// Builds a millisecond-level counter from the wall clock. Hour is multiplied by
			// NUM_TARGETFRAMERATE twice and by 1000, minute is multiplied by it once and by 1000,
			// and seconds and milliseconds are added as they are.
			return DateTime.Now.Hour * NUM_TARGETFRAMERATE * NUM_TARGETFRAMERATE * 1000 +
				DateTime.Now.Minute * NUM_TARGETFRAMERATE * 1000 +
				DateTime.Now.Second * 1000 +
				DateTime.Now.Millisecond;
		}

		/// <summary>
		/// 音楽譜面の更新
		/// </summary>
		private void Update_MusicScore()
		{
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
			// Nothing advances while the song is stopped, so neither notes nor the end check move
			// during loading or a pause.
			if (!am.IsPlayingSong()) {
				return;
			}
			_musicTime = am.songTime;
			// The director time ignores the timing adjustment and is used for staging; _musicTime
			// drives note placement.
			_musicTimeIgnoredTimingAdjust = am.songTimeForDirector;

			// Notes are spawned before the end check, so keys falling due on the last frame are
			// still placed.
			CreateKey();
			// _endMusic latches, so the end-of-song handling below runs only on the first frame
			// after the score's end time.
			if (!_endMusic && _musicScore.endTime < _musicTime) {
				_endMusic = true;
				EnablePauseButton(false);

				_comboDisplay.Appear(0);
				SetUICameraEnable(true);

				bool playVoice = false;
				// Voice lines come from the first card of the unit.
				WorkCardData.CardData cardData = liveTempData._unitCardData[0];

				switch (liveTempData._playMode) {
				case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
					//チュートリアルでは、mp3を繰り返し再生したいため曲は終了しない
					//ただし、判定結果は表示してあげたい。
					_tutorial.CheckResult();
					break;
				case TempData.LiveTempData.eLivePlayMode.musicvideo:
					//ライブ終了と同時に演出シーンへ
					//最後の曲がミスしてもまいっか☆単一曲コミュの間のコミュライブ対応も必要性なっしんぐ☆
					_endCheck[2] = true;
					am.PlayLiveSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Wow, _liveSeType, 4.0f, 1.0f);
					playVoice = am.PlayVoiceCard((int)cardData.GetCardId(), SoundDefine.GetLiveClearVoice());
					// When no voice starts, the voice flag is set at once; otherwise it waits for
					// the AudioManager's voice-end callback.
					if (playVoice) {
						am.callbackVoiceEnd = EndLiveVoice;
					}
					else {
						_endCheck[0] = true;
					}
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp.isReturnEventView()) {
						_nextViewId = SingletonMonoBehaviour<TempData>.instance.liveTemp._returnView;
					}
					else {
						_nextViewId = STAGE.eViewId.Live_Select;
					}
					// EndWait runs 4 seconds later, matching the 4.0 second fade of the cheer SE.
					NGUISurpport.Timer (this, 4.0f, () => EndWait ());
					break;
				case TempData.LiveTempData.eLivePlayMode.normal:
				case TempData.LiveTempData.eLivePlayMode.commu:
				case TempData.LiveTempData.eLivePlayMode.tutorial_type_2:
				case TempData.LiveTempData.eLivePlayMode.medley:
				case TempData.LiveTempData.eLivePlayMode.multi_party:
				case TempData.LiveTempData.eLivePlayMode.commu_musicvideo:
				case TempData.LiveTempData.eLivePlayMode.tour:
					_liveClear.Play("In");

					// A full-combo line plays only when the combo equals the score's note count,
					// for example 812 of 812. Otherwise medley steps other than medley_4 outside
					// rehearsal play a random medley voice, and all other cases play the card's
					// clear voice.
					if (_combo == _musicScore.notesCount) {
						playVoice = am.PlayVoiceChara((int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_FullCombo);
					}
					else if (liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.medley &&
						liveTempData._medleyStep != (int)TempData.LiveTempData.eMedleyStep.medley_4 &&
						!liveTempData._isRehearsal) {
						// ミスがあり、メドレー（総合ライブ含む通常楽曲の最後以外）＆リハーサルでない場合、妥協CVに差し替える。
						// ミス無しエンドのアサルトではフルコン最終曲セリフを再生。
						playVoice = MedleyUtil.PlayRndVoiceWithAction(false);
					}
					else {
						playVoice = am.PlayVoiceCard((int)cardData.GetCardId(), SoundDefine.GetLiveClearVoice());
					}

					if (playVoice) {
						am.callbackVoiceEnd = EndLiveVoice;
					}
					else {
						_endCheck[0] = true;
					}
					am.PlayLiveSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Wow, _liveSeType, 4.0f, 1.0f);

					// The next view and the end API depend on the mode; every branch except
					// tutorial type 1 ends by scheduling EndWait after 4 seconds.
					switch (liveTempData._playMode) {
					case TempData.LiveTempData.eLivePlayMode.commu:
					case TempData.LiveTempData.eLivePlayMode.commu_musicvideo:
						_nextViewId = STAGE.eViewId.Story_Anim;
						_endCheck[2] = true;
						NGUISurpport.Timer (this, 4.0f, () => EndWait ());
						break;
					case TempData.LiveTempData.eLivePlayMode.tutorial_type_2:
						// チュートリアル2はここで終了。
						_nextViewId = STAGE.eViewId.Live_Result_Evaluation;
						StartCoroutine(StartTutorialLive2EndApi());
						NGUISurpport.Timer (this, 4.0f, () => EndWait ());
						break;
					case TempData.LiveTempData.eLivePlayMode.normal:
						// 通常ライブ
						_nextViewId = STAGE.eViewId.Live_Result_Evaluation;
						// End data is saved before the end API coroutine starts, whether the live
						// is a rehearsal or not.
						SaveEndData();
						if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal) {
							// リハーサル
							StartCoroutine(StartRehearsalEndApi());
						}
						else {
							StartCoroutine(StartLiveEndApi());
						}
						NGUISurpport.Timer (this, 4.0f, () => EndWait ());
						break;
                    case TempData.LiveTempData.eLivePlayMode.multi_party:	// パーティライブ
						_nextViewId = STAGE.eViewId.Party_Result;	// パーティ戦結果表示

						// Party lives notify the multiplayer session of the end before the end
						// data is saved.
						_liveMultiParty.SendLiveEnd();
						SaveEndData();
						NGUISurpport.Timer (this, 4.0f, () => EndWait ());
                        break;
						case TempData.LiveTempData.eLivePlayMode.medley:
						SaveEndData();
						// In medley and tour, only rehearsals set the result view here and use the
						// rehearsal end API.
						if (liveTempData._isRehearsal) {
							// リハーサル
							_nextViewId = STAGE.eViewId.Live_Result_Evaluation;
							StartCoroutine(StartRehearsalEndApi());
						}
						else {
							StartCoroutine(StartLiveMedleyEndApi());
						}
						NGUISurpport.Timer (this, 4.0f, () => EndWait ());
						break;

						case TempData.LiveTempData.eLivePlayMode.tour:
						SaveEndData();
						if (liveTempData._isRehearsal) {
							// リハーサル
							_nextViewId = STAGE.eViewId.Live_Result_Evaluation;
							StartCoroutine(StartRehearsalEndApi());
						}
						else {
							StartCoroutine(StartLiveTourEndApi());
						}
						NGUISurpport.Timer (this, 4.0f, () => EndWait ());
                    break;
					}
					break;
				}
			}

			// 解析用
			else if(_musicTime>=30.0f && SingletonMonoBehaviour<TempData>.instance.analyzeData.IsEnableAdd()) {
				_analyzeCounter++;
				// The counter thins sampling to every third qualifying frame; for example, frames
				// 3, 6 and 9 record a sample.
				if(_analyzeCounter>=3) {
					_analyzeCounter = 0;
					// 端末の加速度データ
					Vector3 a = Input.acceleration;
					SingletonMonoBehaviour<TempData>.instance.analyzeData.AddData(_musicTime, a.x, a.y, a.z);
				}
			}
				
		}

		/// <summary>
		/// ノートのキーを生成する
		/// </summary>
		/// <param name="force">If set to <c>true</c> force.</param>
		private void CreateKey(bool force = false)
		{
			// BornMusicKey returns the next key due at the appear time, or null; the loop drains
			// every key that becomes due in this frame.
			MusicScoreKey key = _musicScore.BornMusicKey(GetAppearMusicScoreTime(), _noteUseTime);
			Note cachedSyncNote = null;
			while (key != null) {
				bool dontBorn = false;
				// A key found in _reserveEraseKey was already erased by EraseLongKey before it
				// could spawn. It is removed from the list and not spawned.
				for (int i = 0, e = _reserveEraseKey.Count; i < e; i++) {
					MusicScoreKey reserveEraseKey = _reserveEraseKey[i];
					if (reserveEraseKey._id == key._id) {
						// If the reserved key is the final key or the final sync key, the score
						// may be over. CheckLastKeyAllReserveErase decides, and otherwise marks
						// that one sync partner is already gone.
						if (key._id == SingletonMonoBehaviour<LiveController>.instance.musicScore.lastKeyId) {
							if (_useContinueDataFlag) {
								_finishedContinueLastNote = true;
							}
							if (CheckLastKeyAllReserveErase(key)) {
								_endMusicScore = true;
								EnablePauseButton(false);
							}
							else {
								_lastSyncNotesReserveErased = true;
							}
						}
						else if (_musicScore.lastSyncKeyId > 0 && _musicScore.lastSyncKeyId == key._id) {
							
							if (CheckLastKeyAllReserveErase(key)) {
								_endMusicScore = true;
								EnablePauseButton(false);
							}
							else {
								_lastSyncNotesReserveErased = true;
							}
						}
						// Removing from the list is safe here because the loop breaks right after.
						_reserveEraseKey.Remove(reserveEraseKey);
						dontBorn = true;
						break;
					}
				}

				// コンティニュー終わり直後にForceで読んだ時にロングは長すぎるから、もっかい消す
				if (force && !dontBorn
							&& (GetCurrentMusicScoreTime() - key._sec) > (_noteUseTime * 0.165f)
						) {
					dontBorn = true;
					EraseLongKey(key, true);
				}

				if (dontBorn) {
					key = _musicScore.BornMusicKey(GetAppearMusicScoreTime(), _noteUseTime);
					continue;
				}

				switch (key._type) {
				case MusicScoreKey.eKeyType.Normal:
				case MusicScoreKey.eKeyType.Long:
				case MusicScoreKey.eKeyType.Slide:
					// SetNote can return null, for example when no pooled note is free; the key is
					// then consumed without a note or its meshes.
					Note note = SetNote(key);
					if (note == null) {
						break;
					}

					switch (key._type) {
					case MusicScoreKey.eKeyType.Long:
						// A negative partner id means the pair has not been linked yet. The start
						// and end keys are linked in both directions, and the end key is forced to
						// type Long.
						if (key._longPushPartnerId < 0) {
							MusicScoreKey endKey = _musicScore.FindEndLongPush(key._id);
							key._longPushPartnerId = endKey._id;
							endKey._longPushPartnerId = key._id;
							endKey._type = MusicScoreKey.eKeyType.Long;

						}
						// Only the start of a long note draws the ribbon, which reaches from this
						// key to the key indexed by the partner id.
						if (note.musicScoreKey.IsLongStartKey()) {
							RibonMesh ribon = SetRibon();
							ribon.SetKey(note.musicScoreKey, _musicScore.keys[(int)note.musicScoreKey._longPushPartnerId]);
						}
						// フリック誘導矢印
						if (key._groupId != 0 && key._status != (int)MusicScoreKey.eKeyStatus.Start) {
							MusicScoreKey arrowKey = _musicScore.SearchNextGroupKey(key);
							if (arrowKey != null) {
								FlickMesh flick = SetFlick();
								flick.SetKey(key, arrowKey);
							}
						}
						break;

					case MusicScoreKey.eKeyType.Slide:
						// A slide key that is not the last of its group gets a ribbon to the next
						// slide key; the last key instead gets the flick arrow.
						if (!_musicScore.IsFinishSlideKey(note.musicScoreKey._groupId, note.musicScoreKey._id)) {
							MusicScoreKey endKey = _musicScore.GetNextSlideKey(note.musicScoreKey);
							if (endKey != null) {
								RibonMesh ribon = SetRibon();
								ribon.SetKey(note.musicScoreKey, endKey);
							}
						}
						else {
							// フリック誘導矢印
							if (key._groupId != 0 && key._status != (int)MusicScoreKey.eKeyStatus.Start) {
								MusicScoreKey arrowKey = _musicScore.SearchNextGroupKey(key);
								if (arrowKey != null) {
									FlickMesh flick = SetFlick();
									flick.SetKey(key, arrowKey);
								}
							}
						}
						break;

					default:
						// フリック誘導矢印
						if (key._groupId != 0 && key._status != (int)MusicScoreKey.eKeyStatus.Start) {
							MusicScoreKey arrowKey = _musicScore.SearchNextGroupKey(key);
							if (arrowKey != null) {
								FlickMesh flick = SetFlick();
								flick.SetKey(key, arrowKey);
							}
						}
						break;
					}
					// Sync notes are paired two at a time by equal _sec. With three sync notes at
					// the same second, the first is cached, the second pairs with it and clears
					// the cache, and the third is cached again.
					if (key._sync != 0) {
						if (cachedSyncNote == null) {
							cachedSyncNote = note;

						}
						else {
							if (cachedSyncNote.musicScoreKey._sec != note.musicScoreKey._sec) {
								cachedSyncNote = note;
							}
							else {
								cachedSyncNote.sameTimingPartnerNote = note;
								note.sameTimingPartnerNote = cachedSyncNote;
								cachedSyncNote = null;
							}
						}
					}
					break;

				}

				key = _musicScore.BornMusicKey(GetAppearMusicScoreTime(), _noteUseTime);
			}
		}

		/// <summary>
		/// 最終キーしか残ってない返し済みか。同時押し対策。
		/// </summary>
		/// <returns><c>true</c>, if all reserve erase was checked, <c>false</c> otherwise.</returns>
		private bool CheckLastKeyAllReserveErase(MusicScoreKey key)
		{
			// While continue data is in use, the end of the score is never detected here.
			if (_useContinueDataFlag) {
				return false;
			}

			// For a sync key, the end is reached only when it is the final key or the final sync
			// key and its partner was already reserve-erased. For a single key, being the final
			// key is enough.
			if (key._sync == 1) {
				if (key._id != _musicScore.lastKeyId && key._id != _musicScore.lastSyncKeyId) {
					return false;
				}
				else {
					if (_lastSyncNotesReserveErased) {
						return true;
					}
				}
			}
			else {
				if (key._id == _musicScore.lastKeyId) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 2Dアニメスコアの更新
		/// </summary>
		private void Update_2DAnimeScore()
		{
			// 2D anime keys are consumed only in 2D quality, using director time so that the
			// timing adjustment does not shift the motions.
			if (_playModeQuality == LocalData.OptionData.eQualityType.Quality2D) {
				Live2DAnimeScoreKey key = _live2dAnimeScore.BornCharacterKey(GetMusicTimeIgnoredTimingAdjust());
				while (key != null) {
					// The rhythm index carries a BPM in _motion1; int.Parse throws if that text is
					// not an integer.
					if (key._targetIndex == Live2DAnimeScore.RHYTHM_INDEX) {
						_bg2DAnime.SetBpm(int.Parse(key._motion1));
					}
					else if (key._targetIndex < 100) {
						// Targets below 100 are characters numbered from 1, so target 3 drives
						// _2dCharacterAnime[2]. Indexes at or above MemberUnitNumber are ignored.
						int index = key._targetIndex - 1;
						if (index < MemberUnitNumber) {
							_2dCharacterAnime[index].PlayMotion(key);
						}
					}
					else {
						// Targets of 100 and above go to the background animation.
						_bg2DAnime.PlayMotion(key);
					}

					key = _live2dAnimeScore.BornCharacterKey(GetMusicTimeIgnoredTimingAdjust());
				}
			}

		}

		/// <summary>
		/// ライブ終了ボイス終了コールバック
		/// </summary>
		private void EndLiveVoice()
		{
			// Marks the voice part of the end conditions as done and lets EndCheck re-evaluate.
			_endCheck[0] = true;
			EndCheck();
		}
		

		/// <summary>
		/// notesの更新・ロングノーツの場合終わり方が特殊なのでスクリプト側で管理している
		/// </summary>
		/// <param name="force">If set to <c>true</c> force.</param>
		private void Update_Notes(bool force = false)
		{
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
			if (!am.IsPlayingSong() || am.IsPauseSong()) {
				// force lets a caller update notes while the song is paused or stopped, for
				// example to settle positions after a continue.
				if (!force) {
					return;
				}
			}

			// This expects the note pool to be complete, with NUM_NOTE_MAX entries in _musicNotes.
			for (int i = 0; i < NUM_NOTE_MAX; i++) {
				_musicNotes[i].UpdateNote(GetCurrentMusicScoreTime(), force);
			}
		}

		/// <summary>
		/// ロングノーツを消す
		/// </summary>
		/// <param name="musicScoreKey">Music score key.</param>
		/// <param name="useContinueFlag">If set to <c>true</c> use continue flag.</param>
		public void EraseLongKey(MusicScoreKey musicScoreKey, bool useContinueFlag = false)
		{
			switch (musicScoreKey._type) {
			case MusicScoreKey.eKeyType.Long:
				// This uses the same lazy pairing as CreateKey, so the partner id is valid for the
				// lookups below.
				if (musicScoreKey._longPushPartnerId < 0) {
					MusicScoreKey endKey = _musicScore.FindEndLongPush(musicScoreKey._id);
					musicScoreKey._longPushPartnerId = endKey._id;
					endKey._longPushPartnerId = musicScoreKey._id;
				}
				if (musicScoreKey.IsLongStartKey()) {
					// A visible end note is ended at once. An end key not yet on screen is
					// reserved so that CreateKey skips it when it falls due.
					Note targetNote = FindNoteFromId(musicScoreKey._longPushPartnerId);
					if (targetNote != null) {
						targetNote.EndKey();
						EraseFlick(targetNote.musicScoreKey);//対象になるメッシュは1つの予定だけど、検索方式にしちゃったからこうなった
					}
					else {
						_reserveEraseKey.Add(_musicScore.keys[musicScoreKey._longPushPartnerId]);
					}
					EraseRibon(musicScoreKey);
				}
				break;

			case MusicScoreKey.eKeyType.Slide:
				// コンティニュー始点で使うフラグ
				// コンティニュー開始ノーツ判定直後だと、削除時にスライドノーツスタートー終点間が既に終わってて削除されないケース
				// 始点で削除されないため、終点で再生すると終点判定がおかしな事になるため、その対策フラグ
				if (!useContinueFlag && !_musicScore.IsStartSlideKey(musicScoreKey._groupId, musicScoreKey._id) && !_musicScore.IsFinishSlideKey(musicScoreKey._groupId, musicScoreKey._id)) {
					break;
				}

				// スライドノーツ専用
				// Key にひも付けて、key 消す方式にしているため、スライド始点をノーツあがり直後で消しても
				// ジャッジが落ちない。ので暫定解決でスライド始点とメッシュを同じ扱いにして再丁度で消してみる。
				List<MusicScoreKey> slideGroupList = _musicScore.GetSlideGroupList(musicScoreKey);
				// Every key from this one to the end of its group is erased. Each one is marked
				// judged so that later judging does not treat it as unseen.
				int target = slideGroupList.IndexOf(musicScoreKey);
				for (int i = target; i < slideGroupList.Count; i++) {
					int targetId = slideGroupList[i]._id;
					// スライドノーツをジャッジしたけれど、誤って上げてしまって続くノーツが消えないケース対応
					// 初見扱い確定にする
					slideGroupList[i]._isSlideJudged = true;

					// 含まれる全てのノーツを消している
					Note targetNote = FindNoteFromId(targetId);
					if (targetNote != null) {
						targetNote.EndKey();
					}
					else {
						// 消さないで残ってるリストに入れる。解放のみ先に行って良いのはスライド系だけだから。
						MusicScoreKey slideKey = _musicScore.keys[targetId];
						// A missing note is reserved only if its time is still ahead, because keys
						// already past will never be born by CreateKey.
						if (GetCurrentMusicScoreTime() < slideKey._sec) {
							_reserveEraseKey.Add(slideKey);
						}
					}
					// The ribbon attached to each key in the group is removed whether or not its
					// note was on screen.
					EraseRibon(slideGroupList[i]);
				}


				break;
			}
		}
		#endregion
	}
}
