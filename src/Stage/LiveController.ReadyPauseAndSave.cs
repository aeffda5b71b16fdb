/*
 * Chooses which skill boards to show for the characters' active skills, hands out free pooled
 * note, ribbon and flick objects, and runs the ready sequence that either starts the song or
 * resumes it after a pause. Unity's focus and pause messages are routed by play mode: multi_party
 * saves progress directly and returns, while medley, tour and normal may save end results and then
 * continue into ApplicationPause, which pauses audio and opens either a tutorial popup or the
 * pause menu. Progress goes to two stores that are kept in step: LocalData.livePlay and, when a
 * LocalDataManager instance exists, its localLiveData. SavePlayingData records a resumable
 * snapshot under a ...Start step, ResetNowPlayingStatus marks the run as ...Playing with the
 * continue data cleared, and SaveEndData writes results under an ...End step, returning before the
 * copy if that step is already stored.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public partial class LiveController : SingletonMonoBehaviour<LiveController> {

		/// <summary>
		/// Recomputes which active skills get a board, excluding hideButton. Skills compete in
		/// three categories (score, combo, and the life/chance group), and the comparisons use
		/// boosted values. AppearSkillBoard is called for each button that becomes the new best in
		/// its category, in button order. Because of this, the last call in a category comes from
		/// the strongest skill. For example, score values 20 then 30 call it twice, ending with the
		/// 30 button, while 30 then 20 call it once.
		/// </summary>
		public void UpdateSkillBoard_Static(CharacterButton hideButton)
		{
			//全てのスキルボードを解除する
			_skillBoard_Life.gameObject.SetActive( false );
			// All three boards are hidden first, so only the skills that win below are shown
			// again.
			_skillBoard_Score.gameObject.SetActive( false );
			_skillBoard_Combo.gameObject.SetActive( false );

			//メンバー数分ループ
			int buttonCnt = _noteLine.characterButtons.Length;

			//比較用の値
			int beforeScore = -1;
			// The best values start at -1, so the first active skill in a category with a value of
			// 0 or more always becomes the current best.
			int beforeComboScore = -1;
			int beforeChance = -1;


			int lastScoreOrder = 0;
			// These hold the order value of the current best score and combo skill, and are used
			// only to break ties in value.
			int lastComboOrder = 0;


			// A negative id means no boost applies. Otherwise the id is the first key into
			// _noteLine.skillBoostDic, and each button's buttonId is the second key.
			int boostCharaId = GetMaxSkillBoostButtonId( hideButton );
			
			for( int i = 0; i < buttonCnt; ++i )
			{
				// hideButton is compared by reference and skipped, so the button that passed it in
				// never competes.
				CharacterButton button = _noteLine.characterButtons[ i ];

				//スキル発動ボタンだったら無視
				if( hideButton == button )
					continue;

				//スキルが発動しているか
				if( button.IsSkillAppear() )
				{
					//スキルタイプ収得
					GameDefine.eSkillType type = (GameDefine.eSkillType)button.useSkillData.GetSkillType();

					//スキルタイプごとに処理
					switch( type )
					{
						// スコア系.
						case GameDefine.eSkillType.Perfect_Score:
						// Score group: value alone is compared against beforeScore, and a strictly
						// larger value always takes over.
						case GameDefine.eSkillType.Great_Score:
						case GameDefine.eSkillType.Nice_Score:
						case GameDefine.eSkillType.Sacrifice:
						case GameDefine.eSkillType.Perfect_Ellegant:
						{
							// The skill value is truncated to int before boosting, so 12.9 becomes
							// 12. Passing true to GetSkillBoostValue selects the handling for the
							// primary value; value2 uses false elsewhere.
							int buffValue = (int)button.useSkillData.value;
							int order = LiveUtils.GetSkillScoreOrder(type);

							//データ変動
							if( boostCharaId >= 0 )
							{
								// This lookup needs an entry for boostCharaId and for every
								// skilled buttonId. If the id is missing, the dictionary indexer
								// throws.
								MasterSkillBoostType.SkillBoostType boostType = _noteLine.skillBoostDic[ boostCharaId ][ button.buttonId ];
								buffValue = LiveUtils.GetSkillBoostValue( buffValue, type, boostType, true );
							}

							//スキル値が比較対象よりも大きい
							if( beforeScore < buffValue )
							{
								//入れ替え
								beforeScore = buffValue;

								// The winner's order is recorded so that a later tie can be judged
								// against it.
								lastScoreOrder = order;

								//スキルボード起動
								AppearSkillBoard( button, false );
							}
							//スキル値が同じ
							else if( beforeScore == buffValue )
							{
								// On equal values only Perfect_Ellegant and Sacrifice can take
								// over, and only if their order is greater than or equal to the
								// current one. A tie from Perfect, Great or Nice_Score keeps the
								// earlier button.
								if( type == GameDefine.eSkillType.Perfect_Ellegant )
								{
									//起動順が遅い
									if( lastScoreOrder <= order )
									{
										//入れ替え
										lastScoreOrder = order;

										//スキルボード起動
										AppearSkillBoard( button, false );
									}
								}
								else if( type == GameDefine.eSkillType.Sacrifice )
								{
									//起動順が遅い
									if( lastScoreOrder <= order )
									{
										//入れ替え
										lastScoreOrder = order;

										//スキルボード起動
										AppearSkillBoard( button, false );
									}
								}
							}
							
						}
						break;

						//コンボ系.
						case GameDefine.eSkillType.Combo_Score:
						{
							// Combo group: value is compared against beforeComboScore. On a tie
							// the later button wins whenever its order is greater than or equal to
							// lastComboOrder.
							int buffValue = (int)button.useSkillData.value;
							int order = LiveUtils.GetSkillComboOrder(type);

							//データ変動
							if( boostCharaId >= 0 )
							{
								MasterSkillBoostType.SkillBoostType boostType = _noteLine.skillBoostDic[ boostCharaId ][ button.buttonId ];
								buffValue = LiveUtils.GetSkillBoostValue( buffValue, type, boostType, true );
							}

							//スキル値が比較対象よりも大きい
							if( beforeComboScore < buffValue )
							{
								//入れ替え
								beforeComboScore = buffValue;
								
								// This is kept for the tie test above. The Deep skills below also
								// read and write it.
								lastComboOrder = order;
								
								//スキルボード起動
								AppearSkillBoard( button, false );
							}
							//スキル値が同じ
							else if( beforeComboScore == buffValue )
							{
								//起動順が遅い
								if( lastComboOrder <= order )
								{
									//入れ替え
									lastComboOrder = order;
									
									//スキルボード起動
									AppearSkillBoard( button, false );
								}
							}	
						}
						break;

						// デコ系.
						case GameDefine.eSkillType.Deep_Cute:
						case GameDefine.eSkillType.Deep_Cool:
						case GameDefine.eSkillType.Deep_Passion:
						{
							// Deep skills compete twice. value enters the score group and value2
							// enters the combo group, each boosted separately with its own flag.
							int buffValue = (int)button.useSkillData.value;
							int buffValue2 = (int)button.useSkillData.value2;

							// The score-group order for this type is taken before boosting and
							// used only for the score comparison.
							int scoreOrder = LiveUtils.GetSkillScoreOrder(type);

							//データ変動
							if( boostCharaId >= 0 )
							{
								MasterSkillBoostType.SkillBoostType boostType = _noteLine.skillBoostDic[ boostCharaId ][ button.buttonId ];
								buffValue = LiveUtils.GetSkillBoostValue( buffValue, type, boostType, true );
								buffValue2 = LiveUtils.GetSkillBoostValue( buffValue2, type, boostType, false );
							}

							//スキル値が比較対象よりも大きい
							if( beforeScore < buffValue )
							{
								//入れ替え
								beforeScore = buffValue;
								
								// The score board is requested with true here, while the combo
								// board below is requested with false.
								lastScoreOrder = scoreOrder;
								
								//スキルボード起動
								AppearSkillBoard( button, true );
							}
							//スキル値が同じ
							else if( beforeScore == buffValue )
							{
								//起動順が遅い
								if( lastScoreOrder < scoreOrder )
								{
									//入れ替え
									lastScoreOrder = scoreOrder;
									
									//スキルボード起動
									AppearSkillBoard( button, true );
								}
							}


							// The combo-group order for the same type is looked up separately from
							// its score order.
							int comboOrder = LiveUtils.GetSkillComboOrder(type);

							//スキル値が比較対象よりも大きい
							if( beforeComboScore < buffValue2 )
							{
								//入れ替え
								beforeComboScore = buffValue2;
								
								lastComboOrder = comboOrder;
								
								//スキルボード起動
								AppearSkillBoard( button, false );
							}
							//スキル値が同じ
							else if( beforeComboScore == buffValue2 )
							{
								//起動順が遅い
								if( lastComboOrder < comboOrder )
								{
									//入れ替え
									lastComboOrder = comboOrder;
									
									//スキルボード起動
									AppearSkillBoard( button, false );
								}
							}	

						}
						break;
						
						//全回復
						case GameDefine.eSkillType.All_Round:
						{
							// All_Round puts value into the combo group and value2 into the chance
							// group. It has no order tie-break: only a strictly larger value takes
							// over in either group.
							int buffValue = (int)button.useSkillData.value;
							int buffValue2 = (int)button.useSkillData.value2;

							//データ変動
							if( boostCharaId >= 0 )
							{
								MasterSkillBoostType.SkillBoostType boostType = _noteLine.skillBoostDic[ boostCharaId ][ button.buttonId ];
								buffValue = LiveUtils.GetSkillBoostValue( buffValue, type, boostType, true );
								buffValue2 = LiveUtils.GetSkillBoostValue( buffValue2, type, boostType, false );
							}

							//スキル値が比較対象よりも大きい
							if( beforeComboScore < buffValue )
							{
								//入れ替え
								beforeComboScore = buffValue;
								
								//スキルボード起動
								AppearSkillBoard( button, true );
							}

							//スキル値が比較対象よりも大きい
							if( beforeChance < buffValue2 )
							{
								//入れ替え
								beforeChance = buffValue2;
								
								//スキルボード起動
								AppearSkillBoard( button, false );
							}
						}
						break;

						//回復系.
						case GameDefine.eSkillType.Life_Recovery:
						case GameDefine.eSkillType.Perfect_Heal:
						case GameDefine.eSkillType.Great_Heal:
						case GameDefine.eSkillType.Nice_Heal:
						{
							// Heal skills compare value against beforeChance using <=. An equal
							// value therefore passes the board to the later button in array order,
							// whatever the order values are.
							int buffValue = (int)button.useSkillData.value;

							//データ変動
							if( boostCharaId >= 0 )
							{
								MasterSkillBoostType.SkillBoostType boostType = _noteLine.skillBoostDic[ boostCharaId ][ button.buttonId ];
								buffValue = LiveUtils.GetSkillBoostValue( buffValue, type, boostType, true );
							}

							//スキル値が比較対象よりも大きい
							if( beforeChance <= buffValue )
							{
								//入れ替え
								beforeChance = buffValue;
								
								//スキルボード起動
								AppearSkillBoard( button, false );
							}	
						}
						break;

						//それ以外
						default:
						{
							// Any other skill type always gets its board and leaves all comparison
							// state unchanged.
							AppearSkillBoard( button, false );	
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Scans the fixed pool of NUM_NOTE_MAX notes and uses the first one with life false. It
		/// loads that note with the key and the current _noteUseTime, then returns it. When every
		/// note is live it returns null and the key is not placed, so callers must handle null.
		/// </summary>
		private Note SetNote( MusicScoreKey key )
		{
			for( int i = 0; i < NUM_NOTE_MAX; ++i )
			{
				if( _musicNotes[ i ].life == false )
				{
					_musicNotes[ i ].SetMusicScoreKey( key, _noteUseTime );
					return _musicNotes[ i ];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first ribbon in the pool with life false, without initializing it, or null
		/// when all NUM_RIBONMESH_COUNT ribbons are live.
		/// </summary>
		private RibonMesh SetRibon()
		{
			for( int i = 0; i < NUM_RIBONMESH_COUNT; ++i )
			{
				if( _ribons[ i ].life == false )
				{
					return _ribons[ i ];
				}
			}
			return null;
		}
		/// <summary>
		/// Same scan over the flick pool: returns the first FlickMesh with life false without
		/// setting it up, or null when all NUM_FLICKMESH_COUNT flicks are in use.
		/// </summary>
		private FlickMesh SetFlick()
		{
			for( int i = 0; i < NUM_FLICKMESH_COUNT; ++i )
			{
				if( _flicks[ i ].life == false )
				{
					return _flicks[ i ];
				}
			}
			return null;
		}

		/// <summary>
		/// Does nothing when _ready is null. In a music video, EndReady runs immediately. Otherwise
		/// the ready effect is shown and EndReady is passed as its completion callback, so the song
		/// starts only after the effect finishes.
		/// </summary>
		public void PlayReady()
		{
			if( _ready != null )
			{
				TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

				//ミュージックビデオだったら
				if( temp.isMV )
				{
					//即座に終了
					EndReady();
				}
				//演出を流す
				else
				{
					_ready.gameObject.SetActive( true );
					_ready.Play( EndReady );
				}
			}
		}

		/// <summary>
		/// Finishes the ready phase. If the song is paused, it resumes the song, cutin and note
		/// line, then resets the saved status. If not, it records the playing step for the current
		/// mode in both stores and starts the song from time 0.
		/// </summary>
		private void EndReady()
		{
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			AudioManager audio = SingletonMonoBehaviour<AudioManager>.instance;

			// _ready is dereferenced without a null check. PlayReady guards it, but any other
			// caller must make sure it is set.
			_ready.gameObject.SetActive( false );
			
			//MV、コミュ、トレーニングは描画しない
			if( ( temp._playMode == TempData.LiveTempData.eLivePlayMode.musicvideo ||
			     temp._playMode == TempData.LiveTempData.eLivePlayMode.commu_musicvideo
				))
			{
				// In both music-video modes, the UI camera follows the mv_lyrics option. Every
				// other mode turns it off for play.
				SetUICameraEnable( localData.option.mv_lyrics );
			}
			else
			{
				SetUICameraEnable( false );
			}

			EnablePauseButton( true );
			
			// A paused song means EndReady is closing a resume sequence rather than a first start.
			if( audio.IsPauseSong() )
			{
				audio.ResumeSong();
				_cutin.Resume();
				// ResumeCheck is called only after audio and cutin resume, so judging restarts
				// together with the song.
				_noteLine.ResumeCheck();//再開中
				
				//開始時のステータスに戻す
				ResetNowPlayingStatus();
			}
			else
			{
				{
					// The live voice volume and mute settings are applied before the song starts.
					audio.VolumeUpdate_Voice( (int)localData.option.voiceVolume_Live, localData.option.muteVoice_Live );
				}

				// Only medley, normal, multi_party and tour save a step. Other modes, such as
				// music video, commu and tutorial, skip saving, but the song still starts below.
				switch( temp._playMode )
				{
					case TempData.LiveTempData.eLivePlayMode.medley:
					{
						// Rehearsal takes priority over the mode-specific step. For example, a
						// rehearsal medley saves LiveRehearsalPlaying, not MedleyPlaying.
						if ( temp._isRehearsal )
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.LiveRehearsalPlaying;
						}
						else
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.MedleyPlaying;
						}

						// The LocalDataManager copy is written only when that singleton exists. In
						// this case it is saved before livePlay, while the other cases save
						// livePlay first.
						if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
						{
							//仮データにも設定しておく
							LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							st_Data.step = localData.livePlay.step;
							st_Data.Save();
						}

						localData.livePlay.Save();
					}
					break;

					case TempData.LiveTempData.eLivePlayMode.normal:
					{
						// Checked in this order: rehearsal, then the Pinya random selection, then
						// the plain live step.
						if ( temp._isRehearsal )
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.LiveRehearsalPlaying;
						}
						else if ( temp._isPinyaRandomSelect )
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.PinyaRandomLivePlaying;
						}
						else
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.LivePlaying;
						}

						localData.livePlay.Save();

						if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
						{
							//仮データにも設定しておく
							LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							st_Data.step = localData.livePlay.step;
							st_Data.Save();
						}
					}
					break;
                    
					case TempData.LiveTempData.eLivePlayMode.multi_party:
					{
						// Party play has no rehearsal or random variant, so its step is fixed.
						localData.livePlay.step = LocalData.LivePlayData.eStep.PartyLivePlaying;
						localData.livePlay.Save();

						if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
						{
							//仮データにも設定しておく
							LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							st_Data.step = localData.livePlay.step;
							st_Data.Save();
						}
					}
					break;
                    
					case TempData.LiveTempData.eLivePlayMode.tour:
					{
						// Tour uses the same rehearsal override as medley and normal.
						if ( temp._isRehearsal )
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.LiveRehearsalPlaying;
						}
						else
						{
							localData.livePlay.step = LocalData.LivePlayData.eStep.TourPlaying;
						}

						localData.livePlay.Save();
						
						if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
						{
							//仮データにも設定しておく
							LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							st_Data.step = localData.livePlay.step;
							st_Data.Save();
						}
					}
					break;
				}
				
				
				//曲スタート
				audio.PlaySong( 0f, false );
			}
		}

		//ゲームがアクティブになった時
		void OnApplicationFocus( bool focusStatus )
		{
			//終了していたらスルー
			if( _endMusic )
				return;

			// Unity calls this on focus changes. focusStatus false means losing focus, and
			// _endMusic above makes every call a no-op once the music has ended.
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			switch( temp._playMode )
			{
				// In multi_party this case always returns, so ApplicationPause and the pause menu
				// are never reached in party play.
				case TempData.LiveTempData.eLivePlayMode.multi_party:
				{
					//パフォーマンスボードでDisableする時は計算まで終わっている
					if( focusStatus == false )
					{
					    // Losing focus saves end results if scoring has finished, or otherwise a
					    // resumable snapshot.
					    if ( _endMusicScore )
					    {
							SaveEndData();
						}
						else
						{
							SavePlayingData();
						}
						return;
					}
					//EnableはEnterする時が起こる
					else
					{
						//終わっていない
						if( !_endMusicScore )
						{
							//再開用の時間をセット
							SingletonMonoBehaviour<AudioManager>.instance.SetSongSubTime();

							//時間をある程度やり直す
							ResetNowPlayingStatus();
						}
					}
				}
				// Leaving here keeps party play from running the shared pause handling at the
				// bottom.
				return;
				//プレイ時間をローカルに保存する
				case TempData.LiveTempData.eLivePlayMode.medley:
				// For these modes only the post-score loss of focus is saved. Mid-song progress is
				// instead handled by ApplicationPause, which opens the pause menu.
				case TempData.LiveTempData.eLivePlayMode.tour:
				case TempData.LiveTempData.eLivePlayMode.normal:
				{
					//スコア計算後でDisableされたら結果データを更新する
					if( ( _endMusicScore && focusStatus == false ) )
					{
						SaveEndData();
					}
				}
				break;
			}

			//オンライン以外
			ApplicationPause( !focusStatus );
		}
		/// <summary>
		/// Unity calls this when the app is suspended (true) or resumed (false). The routing
		/// mirrors OnApplicationFocus, with the flag meaning the opposite, so the same cases save
		/// or reset.
		/// </summary>
		void OnApplicationPause( bool pauseStatus )
		{
			//終了していたらスルー
			if( _endMusic )
				return;

			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			
			switch( temp._playMode )
			{
			case TempData.LiveTempData.eLivePlayMode.multi_party:
				{
					//パフォーマンスボードでPauseする時は計算まで終わっている
					if( pauseStatus == true )
					{
						// A finished score saves results, and an unfinished one saves a resumable
						// snapshot. In both cases the method returns before ApplicationPause.
						if ( _endMusicScore )
						{
							SaveEndData();
						}
						else
						{
							SavePlayingData();
						}
						return;
					}
					//EnableはReseumeする時が起こる
					else
					{
						//終わっていない
						if( !_endMusicScore )
						{
							//再開用の時間をセット
							SingletonMonoBehaviour<AudioManager>.instance.SetSongSubTime();

							// This resets the status only while scoring is unfinished.
							// ResetNowPlayingStatus still applies its own multi_party guards,
							// because forceReset is false.
							ResetNowPlayingStatus();
						}
					}
				}
				return;
				//プレイ時間をローカルに保存する
			case TempData.LiveTempData.eLivePlayMode.medley:
			case TempData.LiveTempData.eLivePlayMode.tour:
			case TempData.LiveTempData.eLivePlayMode.normal:
				{
					//スコア計算後でPauseされたら結果データを更新する
					if( _endMusicScore && pauseStatus == true )
					{
						// Only after scoring has finished does a pause write end data. Before
						// that, ApplicationPause handles the pause.
						SaveEndData();
					}
				}
				break;
			}
			
			//オンライン以外
			ApplicationPause( pauseStatus );
		}

		//ゲームがアクティブになった時
		private void ApplicationPause( bool pauseStatus )
		{
			// The guards below make this a no-op after the music ends, before the music info has
			// appeared, while the song is already paused or preparing, or while the simple popup
			// is open.
			AudioManager audio = SingletonMonoBehaviour<AudioManager>.instance;

			//音楽が終わっていたらスルー
			if( _endMusic || _isAppearMusicInfo == false )
				return;
			
			//曲が一時停止中だったら
			if( audio.IsPauseSong() || audio.IsSongStatusPrep() )
				return;

			//Popupとかが開いている状態だったら無視する
			if( _liveSimplePopup.IsActive() )
				return;

			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			
			//ポーズ
			if( pauseStatus == true )
			{
				// _musicInfo is paused before the tutorial checks, so the early returns below
				// leave it paused without pausing the song.
				_musicInfo.Pause();
				
				//チュートリアルだったら
				if( temp.isTutorial == true )
				{
					//ダウンロードデータがにゅるにゅるしていたら無視
					if( _tutorial.open == true )
					{
					}
					else
					{
						//終了時は無視
						switch( _tutorial.currentStep._execType )
						{
							// At the LessonClear and Close steps, nothing beyond pausing
							// _musicInfo happens.
							case LiveTutorial.eLiveTutorialExecType.LessonClear:
							{
								return;
							}
						
							//時間経過は無視
							case LiveTutorial.eLiveTutorialExecType.Close:
							{
								return;
							}
						}

						if( _ready != null )
						{
							_ready.Pause();
						}
						
						// The pause button is disabled while the popup is up. This also makes
						// OnTouchPauseButton return early until it is enabled again.
						EnablePauseButton( false );
						
						audio.PauseSong();
						_noteLine.PauseCheck();//中断中
						
						// Both popup buttons route to EndResume, so the popup only offers a way to
						// continue.
						_liveSimplePopup.SetRightButtonCallback( EndResume );
						_liveSimplePopup.SetLeftButtonCallback( EndResume );
						
						// tutorial_type_1 gets its own message text, and every other tutorial mode
						// shares one.
						if( temp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1 )
						{
							_liveSimplePopup.ActivePopup(
								textId  : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0001 ),
								message : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0051 ),
								buttonType : Popup.eButtonType.OK
								);
						}
						else
						{
							_liveSimplePopup.ActivePopup(
								textId  : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0001 ),
								message : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0052 ),
								buttonType : Popup.eButtonType.OK
								);
						}
					}
				}
				else
				{
					// Outside tutorials, the ready effect is paused and the regular pause menu is
					// opened.
					if( _ready != null )
					{
						_ready.Pause();
					}
					
					//ポーズ画面呼ぶ
					OnTouchPauseButton();
				}
			}
			//再開
			else
			{
				// Regaining focus resumes only the visual effects. The song stays paused until the
				// pause menu or popup resumes it.
				if( temp.isTutorial == false )
				{
					_musicInfo.Resume();

					if( _ready != null )
					{
						_ready.Resume();
					}
				}
				//チュートリアルの場合で、
				else 
				{
					// In a tutorial, _ready resumes only when no tutorial panel is open, and
					// _musicInfo is not resumed on this path.
					if( temp.isTutorial == true &&
					   _tutorial.open == false )
					{
						if( _ready != null )
						{
							_ready.Resume();
						}
					}
				}
			}
		}

		//ポーズボタンを押したとき
		public void OnTouchPauseButton()
		{
			//遷移中は届かない
			if( !_pauseButton.enabled )
				return;
			
			// Reaching here means the pause button was enabled, which the guard above also uses to
			// ignore presses during transitions.
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			AudioManager audio = SingletonMonoBehaviour<AudioManager>.instance;

			// The UI camera is turned on so the pause popup or menu is visible even in modes that
			// hide it during play.
			SetUICameraEnable( true );

			_cutin.Pause();
			_noteLine.PauseCheck();//中断中

			EnablePauseButton( false );

			//演出止める
			Pause2DAnime();

			//使用しないときだけSE
			if( _useContinueDataFlag == false )
			{
				if( _isUseLiveCommonSe == true )
				{
					audio.PlaySeFromId( SoundDefine.eSeId.Live_Common_Enter, false );
				}
				else
				{
					audio.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
				}
			}
			// The song is paused in every mode, before the mode-specific popup is chosen.
			audio.PauseSong();

			switch( temp._playMode )
			{
				case TempData.LiveTempData.eLivePlayMode.commu:
				case TempData.LiveTempData.eLivePlayMode.commu_musicvideo:
				{
					// In commu modes, the right button skips the commu and the left button
					// resumes.
					_liveSimplePopup.SetRightButtonCallback( SkipCommu );
					_liveSimplePopup.SetLeftButtonCallback( EndResume );						

					_liveSimplePopup.ActivePopup(
						textId  : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0027 ),
						message : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0018 ),
						buttonType : Popup.eButtonType.OK_CANCEL
						);
				}
				break;

				case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
				{
					// In tutorials, the right button skips the tutorial and the left button
					// resumes.
					_liveSimplePopup.SetRightButtonCallback( SkipTutorial );
					_liveSimplePopup.SetLeftButtonCallback( EndResume );

					LocalData.TutorialData tutorial = localData.tutorialData;
					//miniでの強制終了はチュートリアル終了になる
					if( tutorial.step == TutorialDefine.eTutorialStep.Finish )
					{
						_liveSimplePopup.ActivePopup(
							textId  : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0027 ),
							message : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0053 ),
							buttonType : Popup.eButtonType.OK_CANCEL
							);
					}
					else
					{
						_liveSimplePopup.ActivePopup(
							textId  : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0027 ),
							message : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0019 ),
							buttonType : Popup.eButtonType.OK_CANCEL
							);
					}
				}
				break;

				case TempData.LiveTempData.eLivePlayMode.tutorial_type_2:
				{
					_liveSimplePopup.SetRightButtonCallback( SkipTutorial );
					_liveSimplePopup.SetLeftButtonCallback( EndResume );

					_liveSimplePopup.ActivePopup(
						textId  : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0027 ),
						message : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0047 ),
						buttonType : Popup.eButtonType.OK_CANCEL
						);
				}
				break;

				// All other modes save a resumable snapshot, except musicvideo, and then open the
				// pause screen through _pose.
				default:
				{
					//MV再生中は曲情報の位置戻す必要なし
					if( temp._playMode != TempData.LiveTempData.eLivePlayMode.musicvideo )
					{
						//プレイ中のステータスをTempに保存
						SavePlayingData();
					}

					//シーンからボタンを取得して押せなくしておく
					_pose.SetPose();
				}
				break;
			}
		}

		/// <summary>
		/// Marks the stored run as ...Playing for the current mode and clears its continue data and
		/// play time in both stores. Modes other than medley, tour, normal and multi_party return
		/// without saving. forceReset matters only for multi_party.
		/// </summary>
		private void ResetNowPlayingStatus( bool forceReset = false )
		{
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			LocalData.LivePlayData livePlayData = localData.livePlay;
			
			switch( temp._playMode )
			{
				case TempData.LiveTempData.eLivePlayMode.medley:
				{
					// The same rehearsal and mode rules as EndReady choose the step here.
					if( temp._isRehearsal )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalPlaying;
					}
					else
					{
						livePlayData.step = LocalData.LivePlayData.eStep.MedleyPlaying;
					}
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.tour:
				{
					if( temp._isRehearsal )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalPlaying;
					}
					else
					{
						livePlayData.step = LocalData.LivePlayData.eStep.TourPlaying;
					}
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.normal:
				{
					if( temp._isRehearsal )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalPlaying;
					}
					else if( temp._isPinyaRandomSelect )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.PinyaRandomLivePlaying;
					}
					else
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LivePlaying;
					}
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.multi_party:
				{
					// Without forceReset, party play resets only mid-song: the music must be
					// playing and not finished or prepping, scoring must be unfinished, and the
					// pause button must be enabled.
					AudioManager audio = SingletonMonoBehaviour<AudioManager>.instance;

					//強制で無い場合条件維持
					if( forceReset == false )
					{
						//音楽が終わっていたらスルー
						if( _endMusic || !_isAppearMusicInfo )
							return;

						if( _endMusicScore )
							return;
						
						//曲が一時停止中だったら
						if( audio.IsSongStatusPrep() )
							return;
						
						if( !_pauseButton.enabled )
							return;
					}

					livePlayData.step = LocalData.LivePlayData.eStep.PartyLivePlaying;
				}
				break;
				default:
					return;
			}
			
			//ライブ復帰を失敗状態にする
			livePlayData.continueHash = string.Empty;
			livePlayData.isSuccessContinue = false;

			//時間を0にしておく
			livePlayData.playMusicTime = 0f;
			
			// livePlay is saved before the LocalDataManager copy receives the same step and
			// cleared values.
			livePlayData.Save();
			
			if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
			{
				//仮データにも設定しておく
				LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				st_Data.step = livePlayData.step;
				
				//コンティニュー失敗
				st_Data.continueHash = string.Empty;
				st_Data.isSuccessContinue = false;
				
				//再生時間を保存しておく
				st_Data.playMusicTime = 0f;
				st_Data.Save();
			}
		}

		//プレイ中のデータ保存
		private void SavePlayingData()
		{
			// Stores a snapshot of the current run, with a ...Start step for medley, tour and
			// normal, and PartyMatchingExec for multi_party. The snapshot holds judgement counts,
			// combo, score, life, tension and the current music time, written to livePlay and, if
			// present, the LocalDataManager copy.
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			LocalData.LivePlayData livePlayData = localData.livePlay;
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			switch( temp._playMode )
			{
				case TempData.LiveTempData.eLivePlayMode.medley:
				{
					if( temp._isRehearsal )
					{
						// Rehearsal medley stores only the step and the shared fields. The gauge
						// and medley combo fields are saved only outside rehearsal.
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
					}
					else
					{
						livePlayData.step = LocalData.LivePlayData.eStep.MedleyStart;

						livePlayData.hakoyure = _scoreGauge.hakoyureLv;
						livePlayData.hakoyureValue = _scoreGauge.hakoyure;
						livePlayData.medleyMaxCombo = temp._medleyMaxCombo;
						livePlayData.notesNumber = _musicScore.appearKeyIndex;
					}
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.tour:
				{
					if( temp._isRehearsal )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
					}
					else
					{
						livePlayData.step = LocalData.LivePlayData.eStep.TourStart;
					}

					// notesNumber records the index of the next key to appear, for use on resume.
					livePlayData.notesNumber = _musicScore.appearKeyIndex;
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.normal:
				{
					if( temp._isRehearsal )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalStart;
					}
					else if( temp._isPinyaRandomSelect )
					{
						livePlayData.step = LocalData.LivePlayData.eStep.PinyaRandomLiveStart;
					}
					else
					{
						livePlayData.step = LocalData.LivePlayData.eStep.LiveStart;
					}

					livePlayData.notesNumber = _musicScore.appearKeyIndex;
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.multi_party:
				{
					// Party play saves only mid-song, with the music info shown, audio neither
					// paused nor prepping, and the pause button enabled. Otherwise nothing is
					// written.
					if( _endMusic || !_isAppearMusicInfo )
						return;

					AudioManager audio = SingletonMonoBehaviour<AudioManager>.instance;
					
					//曲が一時停止中だったら
					if( audio.IsPauseSong() || audio.IsSongStatusPrep() )
						return;

					if( !_pauseButton.enabled )
						return;

					livePlayData.step = LocalData.LivePlayData.eStep.PartyMatchingExec;

					livePlayData.notesNumber = _musicScore.appearKeyIndex;

					//次の演出をするためのデータ
					livePlayData.SavePartyPlayData(false);
				}
				break;
				default:
					// Modes not listed return here without saving anything.
					return;
			}

			//一応パーティでも保存
			livePlayData.miss = temp._miss;
			livePlayData.bad = temp._bad;
			livePlayData.nice = temp._nice;
			livePlayData.great = temp._great;
			livePlayData.perfect = temp._perfect;
			// The time is read from the music score, not the audio clock.
			livePlayData.playMusicTime = GetCurrentMusicScoreTime();

			// An invincibility time that has already passed is cleared. With invincibleMusicTime
			// 40 and playMusicTime 55, it becomes 0; with 60 it is kept.
			if( livePlayData.invincibleMusicTime - livePlayData.playMusicTime < 0 )
				livePlayData.invincibleMusicTime = 0f;

			//コンボはこっちで復帰
			livePlayData.combo = temp._combo;
			// temp._combo and the controller's live _combo are stored in separate fields.
			livePlayData.nowCombo = _combo;

			livePlayData.score = temp._score;
			livePlayData.life = temp._life;
			// Tension is stored as a truncated percentage of the note count. For example, tension
			// 150 over 600 notes gives (int)25.0 = 25.
			livePlayData.tention = (int)( (float)_scoreGauge.tension / (float)_musicScore.notesCount * 100f );

			livePlayData.Save();
			
			// The LocalDataManager copy gets the same snapshot, plus the mode-specific fields that
			// livePlay set inside the switch above.
			if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
			{
				//仮で残してるローカルデータも残しておかないと困る
				LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				st_Data.step = livePlayData.step;
				st_Data.notesNumber = _musicScore.appearKeyIndex;
				
				st_Data.miss = temp._miss;
				st_Data.bad = temp._bad;
				st_Data.nice = temp._nice;
				st_Data.great = temp._great;
				st_Data.perfect = temp._perfect;
				st_Data.playMusicTime = GetCurrentMusicScoreTime();
				
				if( st_Data.invincibleMusicTime - st_Data.playMusicTime < 0 )
					st_Data.invincibleMusicTime = 0f;

				//コンボはこっちで復帰
				st_Data.combo = temp._combo;
				st_Data.nowCombo = _combo;

				
				st_Data.score = temp._score;
				st_Data.life = temp._life;
				st_Data.tention = (int)( (float)_scoreGauge.tension / (float)_musicScore.notesCount * 100f );
				
				// The medley extras match what livePlay received above, again only outside
				// rehearsal.
				if( temp._playMode == TempData.LiveTempData.eLivePlayMode.medley && !temp._isRehearsal )
				{
					st_Data.hakoyure = _scoreGauge.hakoyureLv;
					st_Data.hakoyureValue = _scoreGauge.hakoyure;
					st_Data.medleyMaxCombo = temp._medleyMaxCombo;
				}
                else if( temp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party )
				{
					st_Data.SavePartyPlayData(false);
				}
				
				st_Data.Save();
			}
		}

		//最後に通るであろうプレイ後の結果データ保存
		public void SaveEndData()
		{
			// Writes final results with an ...End step, or PartyResultSend for party play. Each
			// case returns early if that step is already stored, so repeated calls from focus and
			// pause events write the results only once.
			LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			switch( temp._playMode )
			{
				case TempData.LiveTempData.eLivePlayMode.medley:
				{
					if( temp._isRehearsal )
					{
						// This is the early return that prevents results from being saved twice.
						if( livePlayData.step == LocalData.LivePlayData.eStep.LiveRehearsalEnd )
							return;

						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalEnd;
					}
					else
					{
						// For non-rehearsal medley, temp receives the final gauge, tension, life
						// and max life before the duplicate check. Those temp updates happen even
						// on a repeated call.
						temp._hakoyureValue = _scoreGauge.hakoyure;
						temp._hakoyure = _scoreGauge.hakoyureLv;
						temp._tention = (int)( (float)_scoreGauge.tension / (float)_musicScore.notesCount * 100f );
						
						//最終ステータスだったら
						if( temp._medleyStep != (int)TempData.LiveTempData.eMedleyStep.CharaStory )
						{
							temp._combo = _combo;
						}

						// Life is read from the HP gauge parameter, and the max life from _hpMax.
						temp._life = _hpGauge.param;
						temp._lifeMax = _hpMax;

						if( livePlayData.step == LocalData.LivePlayData.eStep.MedleyEnd )
							return;
						
						livePlayData.step = LocalData.LivePlayData.eStep.MedleyEnd;
					}

					//一般データコピー
					livePlayData.notesNumber = _musicScore.appearKeyIndex;
					
					// Life, gauge and tension values come from temp, so a rehearsal medley copies
					// whatever temp already holds.
					livePlayData.life = temp._life;
					livePlayData.lifeMax = temp._lifeMax;
					livePlayData.hakoyure = temp._hakoyure;
					livePlayData.hakoyureValue = temp._hakoyureValue;
					livePlayData.medleyMaxCombo = temp._medleyMaxCombo;
					// medleyRetireFlag is cleared because the results are now fully stored.
					livePlayData.tention = temp._tention;

					//ここで完全に戻したのでプレイ中のリタイア損害チェックは0にしておく
					livePlayData.medleyRetireFlag = 0;

				}
				break;
				
				case TempData.LiveTempData.eLivePlayMode.tour:
				{
					if( temp._isRehearsal )
					{
						if( livePlayData.step == LocalData.LivePlayData.eStep.LiveRehearsalEnd )
							return;
						
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalEnd;
					}
					else
					{
						if( livePlayData.step == LocalData.LivePlayData.eStep.TourEnd )
							return;
						
						livePlayData.step = LocalData.LivePlayData.eStep.TourEnd;
					}

					//一般データコピー
					livePlayData.notesNumber = _musicScore.appearKeyIndex;

					// Tour copies life from temp, and tour-specific data is saved through
					// SaveTourPlayData.
					livePlayData.life = temp._life;

					livePlayData.SaveTourPlayData(false);
				}
				break;

				case TempData.LiveTempData.eLivePlayMode.normal:
				{
					if( temp._isRehearsal )
					{
						if( livePlayData.step == LocalData.LivePlayData.eStep.LiveRehearsalEnd )
							return;
						
						livePlayData.step = LocalData.LivePlayData.eStep.LiveRehearsalEnd;
					}
					else if( temp._isPinyaRandomSelect )
					{
						if( livePlayData.step == LocalData.LivePlayData.eStep.PinyaRandomLiveEnd )
							return;

						livePlayData.step = LocalData.LivePlayData.eStep.PinyaRandomLiveEnd;
					}
					else
					{
						if( livePlayData.step == LocalData.LivePlayData.eStep.LiveEnd )
							return;
						
						livePlayData.step = LocalData.LivePlayData.eStep.LiveEnd;
					}

					//一般データコピー
					livePlayData.notesNumber = _musicScore.appearKeyIndex;
				}
				break;
				case TempData.LiveTempData.eLivePlayMode.multi_party:
				{
					//パフォーマンスボードでDisableする時は計算まで終わっている
					
					if( livePlayData.step == LocalData.LivePlayData.eStep.PartyResultSend )
						return;
					
					livePlayData.step = LocalData.LivePlayData.eStep.PartyResultSend;

					// Party play also advances nodeStep to PartyLiveResultSend, and this step is
					// mirrored into the LocalDataManager copy below.
					livePlayData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyLiveResultSend;

					livePlayData.notesNumber = _musicScore.appearKeyIndex;
					
					//次の演出をするためのデータ
					livePlayData.SavePartyPlayData(false);
				}
				break;
				default:
					// Other modes return without saving results.
					return;
			}

			//一応パーティでも保存
			livePlayData.miss = temp._miss;
			livePlayData.bad = temp._bad;
			livePlayData.nice = temp._nice;
			livePlayData.great = temp._great;
			livePlayData.perfect = temp._perfect;
			livePlayData.combo = temp._combo;
			livePlayData.score = temp._score;
			// livePlay is saved once, after the shared judgement counts, combo and score are
			// copied from temp.
			livePlayData.Save();
			
			// The LocalDataManager copy is written only when that singleton exists, with the same
			// step and totals.
			if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
			{
				//仮で残してるローカルデータも残しておかないと困る
				LocalLiveData st_Data = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				st_Data.step = livePlayData.step;
				st_Data.notesNumber = _musicScore.appearKeyIndex;

				st_Data.miss = temp._miss;
				st_Data.bad = temp._bad;
				st_Data.nice = temp._nice;
				st_Data.great = temp._great;
				st_Data.perfect = temp._perfect;
				st_Data.combo = temp._combo;
				st_Data.score = temp._score;
				
				// Only non-rehearsal medley copies life, gauge, tension and the retire flag reset
				// into this store.
				if( temp._playMode == TempData.LiveTempData.eLivePlayMode.medley && !temp._isRehearsal )
				{
					st_Data.life = temp._life;
					st_Data.lifeMax = temp._lifeMax;
					st_Data.hakoyure = temp._hakoyure;
					st_Data.hakoyureValue = temp._hakoyureValue;
					st_Data.medleyMaxCombo = temp._medleyMaxCombo;
					st_Data.tention = temp._tention;
					//ここで完全に戻したのでプレイ中のリタイア損害チェックは0にしておく
					st_Data.medleyRetireFlag = 0;
				}
				else if( temp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party )
				{
					// Party results also mirror the nodeStep and party data into the copy before
					// it is saved.
					st_Data.nodeStep = LocalData.LivePlayData.eNodeStep.PartyLiveResultSend;

					st_Data.SavePartyPlayData(false);
				}

				st_Data.Save();
			}
		}
	}
}
