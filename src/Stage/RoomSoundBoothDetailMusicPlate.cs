/*
 * Drives one row of a music list: a name label, an elapsed/total time label, a single
 * play/stop/download button, and an alternative buy button with a price label. Init wires the
 * button events once and registers RoomController callbacks (download finished, per-tick time
 * update) to this plate, except in the tutorial view. SetAllData then loads a song's state, and
 * OnClickButton, UpdateMusicTime and OnFinishDL advance it. _isPlay and _isDownload are shared by
 * all of these, and SetButtonData, SetMusicTime and SetIqualizerAnime read them to redraw the
 * sprite, the time text and the equalizer.
 */
using UnityEngine;

namespace Stage {

    ///--------------------------------------------------------------------------------------------
    /// @brief  楽曲再生・ダウンロード可否画面_更新物_1楽曲一覧関連
    ///--------------------------------------------------------------------------------------------
    public class RoomSoundBoothDetailMusicPlate : MonoBehaviour {

        [SerializeField] private UILabel _labelTime;                // 経過時間
        [SerializeField] private StageButton2D _button;             // 再生・DLボタン
        [SerializeField] private UILabel _labelMusicName;           // 曲名
        [SerializeField] private GameObject _parentIqualizer;       // イコライザアニメ

        /// <summary>
        /// The price label and buy button are the alternative to _labelTime and _button: SetAllData
        /// shows one pair and hides the other according to _isUnplayablePurchase.
        /// </summary>
        [SerializeField] private UILabel _labelMoney;               // 金額
        [SerializeField] private StageButton2D _buttonBuyMusic;     // 購入ボタン
        
        // 変数
        private int _liveId = -1;                                   // lliveId
        /// <summary>
        /// Stays -1 until SetAllData runs, so a click before that plays or opens a popup for id -1.
        /// </summary>
        private int _musicId = -1;                                  // musicId
        /// <summary>
        /// Kept only to pass back through _callbackFinishMusicDL when a download completes.
        /// </summary>
        private WorkLiveData.LiveData _liveData;                    // ライブ情報

        /// <summary>
        /// _isPlay selects the stop sprite, the live elapsed time in the label, and the equalizer
        /// "on" animation.
        /// </summary>
        private bool _isPlay;                                       // 再生中かどうか
        private bool _isDownload;                                   // DL済みかどうか
        private bool _isUnplayablePurchase;                         // おねだり解放かどうか

        /// <summary>
        /// Both delegates stay null in the tutorial view, because Init skips assigning them there;
        /// OnClickButton checks _callbacChangeBGM for null before calling it.
        /// </summary>
        private RoomSoundBoothDetailMusicPlate.ChangeBGM _callbacChangeBGM;                         // BGM変更のコールバック
        private RoomSoundBoothDetailMusicPlate.FinishMusicDL _callbackFinishMusicDL;                // DL完了のコールバック

        /// <summary>
        /// Length of the currently set song in whole minutes and seconds, filled by
        /// SetMaxMusicTime; stays 0:00 when the sound file or its length is unavailable.
        /// </summary>
        private int _maxMusicTimeMin;                               // 曲の合計時間
        private int _maxMusicTimeSec;

        /// <summary>
        /// Snapshot of the length taken when playback starts, used as the wrap point in
        /// UpdateMusicTime, so re-running SetMaxMusicTime afterwards does not move the wrap point
        /// of the current playback.
        /// </summary>
        private int _maxPlayMusicTimeMin;                           // 再生開始時の曲の合計時間
        private int _maxPlayMusicTimeSec;

        /// <summary>
        /// Elapsed time, advanced by one second per UpdateMusicTime call and reset to 0:00 on play,
        /// on stop and on reaching the snapshot length.
        /// </summary>
        private int _currentMusicTimeMin;                           // 経過時間
        private int _currentMusicTimeSec;

        private RoomFlashAnimation _IqualizerAnime = new RoomFlashAnimation();  // イコライザーアニメ

        private const string MUSIC_INDEX = "{0:00}.";               // 楽曲番号の文字列
        /// <summary>
        /// For example, 1 min 5 s of a 3 min 35 s song renders as "01:05/03:35".
        /// </summary>
        private const string MUSIC_TIME = "{0:00}:{1:00}/{2:00}:{3:00}";    // 楽曲の再生時間文字列
        private const string BUTTON_NAME_PLAY = "button_cd_01";     // 再生ボタン名
        private const string BUTTON_NAME_STOP = "button_cd_02";     // 停止ボタン名
        private const string BUTTON_NAME_DL = "button_cd_03";       // DLボタン名

        private const int ONE_MINUTE = 60;

        private const string IQUALIZER_ANIME_FILE = "Anime/Room/pf_fl_rom_equalizer_00";        // Flaisfileパス
        private const int IQUALIZER_ANIME_SORT_ORDER = 11500;

        /// <summary>イコライザアニメのタイプ</summary>
        private enum eIqualizerAnimeType {
            ON,
            OFF,
        }

        private EventDelegate _callbackBuyButtonClick;              // 購入ボタンのコールバック

        // BGM変更
        public delegate void ChangeBGM(int _playMusicId);

        // DL完了
        public delegate void FinishMusicDL(WorkLiveData.LiveData liveData);
        
        /// <summary>再生停止を表す定数</summary>
        public const int PLAY_BGM_ID = -1;

        ///--------------------------------------------------------------------------------------------
        /// @brief  初期化
        ///--------------------------------------------------------------------------------------------
		private bool _isInit;
        public void Init(
            RoomSoundBoothDetailMusicPlate.ChangeBGM callback1,      // BGM変更のコールバック
            RoomSoundBoothDetailMusicPlate.FinishMusicDL callback2,  // DL完了のコールバック
            EventDelegate callback3                                  // 購入ボタンのコールバック
            ) {
	        // Repeated calls return here, so the click handler is added to _button.onClick only
	        // once and the RoomController callbacks are not reassigned.
	        if(_isInit){
		        return;
	        }
            // イコライザーアニメを生成
            if (IsRoomMine()) {
                // The equalizer is created only in the player's own room; every later Play on it
                // is guarded by IsRoomMine so it is never touched elsewhere.
                _IqualizerAnime.Init(IQUALIZER_ANIME_FILE, _parentIqualizer, IQUALIZER_ANIME_SORT_ORDER, 0, 0);
                _IqualizerAnime.SetAnimeName((int)eIqualizerAnimeType.ON, "on");
                _IqualizerAnime.SetAnimeName((int)eIqualizerAnimeType.OFF, "off");
                _IqualizerAnime.Play((int)eIqualizerAnimeType.OFF);
            }

            // 変数の初期化
            _maxMusicTimeMin = 0;
            _maxMusicTimeSec = 0;
            _maxPlayMusicTimeMin = 0;
            _maxPlayMusicTimeSec = 0;
            _currentMusicTimeMin = 0;
            _currentMusicTimeSec = 0;
            // _isPlay is still false here, so the label starts as "00:00/00:00".
            SetMusicTime();

            // 再生・DL用のボタンのタッチ登録
            var eventDelegate = new EventDelegate (this, "OnClickButton");
            // The handler is bound by the method name string, so renaming OnClickButton would
            // break this registration without a compile error.
            _button.onClick.Add (eventDelegate);

            // TUTORIALの研修時に、以下の3つはnullになるので念のため
            if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Room_Tutorial) {
                // Outside the tutorial the three callbacks are stored; in the tutorial they are
                // left null and the buy button and RoomController callbacks are not wired.
                _callbacChangeBGM = callback1;
                _callbackFinishMusicDL = callback2;
                _callbackBuyButtonClick = callback3;

                // 購入ボタンのタッチ登録
                _buttonBuyMusic.onClick.Add (_callbackBuyButtonClick);

                // コールバックを設定
                RoomController.instance.callbackFinishDL = OnFinishDL;
                // From here on RoomController reports download completion to OnFinishDL and time
                // ticks to UpdateMusicTime of this plate.
                RoomController.instance.callbackUpdateTime = UpdateMusicTime;
            }
			// Set last, so an early return cannot occur after partial wiring.
			_isInit = true;
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  設定
        /// @param  liveData            ライブ情報
        /// @param  isPlay              再生中かどうか
        /// @param  isDownload          DL済みかどうか
        /// @param  isUnplayablePurchase おねだり解放があるかどうか
        /// @param  musicIndex          曲の番号
        ///--------------------------------------------------------------------------------------------
        public void SetAllData(
            WorkLiveData.LiveData liveData,
            bool isPlay,
            bool isDownload,
            bool isUnplayablePurchase,
            int musicIndex = 1
            ) {
            // Every call overwrites the ids and flags, so one plate can be refilled with a
            // different song without re-running Init.
            _liveData = liveData;
            _liveId = (int)liveData.GetId();
            _musicId = (int)liveData.GetMusicId();
            _isPlay = isPlay;
            _isDownload = isDownload;
            _isUnplayablePurchase = isUnplayablePurchase;

            // おねだり解放かどうかで表示を制御
            if (_isUnplayablePurchase) {
                // In purchase mode the buy button and price replace the play/DL button and time
                // label; the else branch restores the opposite visibility.
                _buttonBuyMusic.gameObject.SetActive(true);
                _labelMoney.gameObject.SetActive(true);
                _button.gameObject.SetActive(false);
                _labelTime.gameObject.SetActive(false);

                // おねだり用のデータ
                MasterRoomItem.RoomItem roomItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromLiveDataId(_liveId);
                // Shows the cost of the room item tied to this live id.
                _labelMoney.text = string.Format("{0}", roomItem.costItemNum);

                // TUTORIAL時はnullの場合があるので処理しない.
                if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Room_Tutorial) {
                    // Writes this row's room item into the buy delegate's first parameter, so the
                    // shared purchase handler knows which item was pressed; the delegate given to
                    // Init must have at least one parameter.
                    _callbackBuyButtonClick.parameters[0].value = roomItem;
                    // The default colour is cached before isEnabled changes, so UpdateColor has
                    // the base colour to restore from.
                    _buttonBuyMusic.CacheDefaultColor();

                    // ゴールド所持数がコストを下回っている場合は変更
                    if (roomItem.costItemNum > SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money) {
                        // Disabled only when the cost is strictly greater than the player's money;
                        // with cost 500 and money 500 the button stays enabled.
                        _buttonBuyMusic.isEnabled=false;
                        _buttonBuyMusic.UpdateColor (true);
                    }else{
                        _buttonBuyMusic.isEnabled=true;
                        _buttonBuyMusic.UpdateColor (true);
                    }
                }
            } else {
                _buttonBuyMusic.gameObject.SetActive(false);
                _labelMoney.gameObject.SetActive(false);
                _button.gameObject.SetActive(true);
                _labelTime.gameObject.SetActive(true);
            }
            
            // 再生状態・DL状態によってボタンの表示を変更
            SetButtonData();

            // 楽曲名
            SetMusicName(liveData.GetMusicNameAdaptLineFeed());

            // 経過時間を併記
            SetMaxMusicTime();
            // SetMaxMusicTime runs first so the label shows the new song's length rather than the
            // previous one.
            SetMusicTime();

            // イコライザーアニメを再生
            SetIqualizerAnime();
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  おねだり解放のアイテムを購入した時のデータの設定
        ///--------------------------------------------------------------------------------------------
        public void SetDataAfterBuyingMusic() {
            // 購入ボタン・金額を非表示
            _buttonBuyMusic.gameObject.SetActive(false);
            // Switches the row from purchase mode to the play/DL pair, the same visibility as the
            // non-purchase branch of SetAllData.
            _labelMoney.gameObject.SetActive(false);

            // 再生・DLボタン・経過時間を表示
            _button.gameObject.SetActive(true);
            _labelTime.gameObject.SetActive(true);

            // Redraws the sprite from the existing _isDownload and _isPlay flags;
            // _isUnplayablePurchase itself is left as it was.
            SetButtonData();
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  楽曲の経過時間を設定
        ///--------------------------------------------------------------------------------------------
        private void SetMusicTime() {
            // While stopped, the elapsed part is always shown as 00:00 whatever the counters hold.
            if (_isPlay) {
                _labelTime.text = string.Format(MUSIC_TIME, _currentMusicTimeMin, _currentMusicTimeSec, _maxMusicTimeMin, _maxMusicTimeSec);
            } else {
                _labelTime.text = string.Format(MUSIC_TIME, 0, 0, _maxMusicTimeMin, _maxMusicTimeSec);
            }
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  部屋のデータが自分の部屋かどうか
        /// @retval true : 自分の部屋
        ///--------------------------------------------------------------------------------------------
        private bool IsRoomMine() {
            // True only in the Room_Mine view; the tutorial and other room views count as not
            // mine.
            return (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine ? true : false);
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  楽曲名を設定
        /// @param  name    ライブ名
        ///--------------------------------------------------------------------------------------------
        private void SetMusicName(string name) {
            _labelMusicName.text = name;
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  楽曲の最大時間を設定する
        ///--------------------------------------------------------------------------------------------
        private void SetMaxMusicTime() {
            // Reset first, so a missing sound file or an unknown length leaves the total at 0:00.
            _maxMusicTimeMin = 0;
            _maxMusicTimeSec = 0;
            // For musicId 12 this checks "l/song_0012.acb" and then asks the length of the cue
            // name "song_12".
            if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}.acb", _musicId))) {
                // The song's cue sheet is added before asking for its length.
                SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(_musicId, false);
                long musicLength = SingletonMonoBehaviour<AudioManager>.instance.GetMusicLength(string.Format("song_{0}", _musicId));
                // A length of -1 means the length is unknown; the total then stays 0:00.
                if (musicLength == -1) {
                    return;
                }
                // The length is in milliseconds: 215000 gives 215 s, then 3 min and 35 s.
                int musicTimeSec = (int)musicLength / 1000;
                _maxMusicTimeMin = musicTimeSec / ONE_MINUTE;
                _maxMusicTimeSec = musicTimeSec % ONE_MINUTE;
            }
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  楽曲の経過時間を更新する
        ///--------------------------------------------------------------------------------------------
        private void UpdateMusicTime() {
            // The counters advance on every tick even while stopped; only the label refresh below
            // depends on _isPlay.
            _currentMusicTimeSec++;
            // Seconds carry into minutes at 60, so 0:59 becomes 1:00.
            if (_currentMusicTimeSec == ONE_MINUTE) {
                ++_currentMusicTimeMin;
                _currentMusicTimeSec = 0;
            }

            // On reaching the length snapshotted at play start, the counters wrap to 0:00; with a
            // 3:35 song the tick that reaches 3:35 resets them, so the label shows 00:00 instead
            // of 03:35.
            if (_currentMusicTimeSec == _maxPlayMusicTimeSec && _currentMusicTimeMin == _maxPlayMusicTimeMin ) {
                _currentMusicTimeSec = 0;
                _currentMusicTimeMin = 0;
            }

            if (_isPlay) {
                SetMusicTime();
            }
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  部屋のデータが自分の部屋だった場合にEQアニメーションの再生
        ///--------------------------------------------------------------------------------------------
        private void SetIqualizerAnime() {
            if (!IsRoomMine()) {
                return;
            }

            if (_isPlay) {
                _IqualizerAnime.Play((int)eIqualizerAnimeType.ON);
            } else {
                _IqualizerAnime.Play((int)eIqualizerAnimeType.OFF);
            }
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  ボタンの表示を再生状態・DL状態によって変更する
        ///--------------------------------------------------------------------------------------------
        private void SetButtonData() {
            // Not downloaded always gives the DL sprite; once downloaded the sprite is stop while
            // playing and play otherwise.
            string buttonName = null;

            if (_isDownload) {
                if (_isPlay) {
                    buttonName = BUTTON_NAME_STOP;
                }else {
                    buttonName = BUTTON_NAME_PLAY;
                }
            } else {
                buttonName = BUTTON_NAME_DL;
            }
            
            // Only the button's sprite name changes; the click handler stays OnClickButton and
            // reads the flags at click time.
            _button.normalSprite = buttonName;
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  再生用・DL用のボタンがクリックされた時の処理
        ///--------------------------------------------------------------------------------------------
        private void OnClickButton() {
            // DL済みの場合は再生処理
            if (_isDownload) {
                // The room's touch manager can refuse the play/stop touch, in which case nothing
                // changes.
                if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchSoundBoothPlayStop()) {
                    return;
                }

                string buttonName = null;
                
                if (_isPlay) {
                    // 再生中の場合は停止する
                    buttonName = BUTTON_NAME_PLAY;
                    // Stop path: the sprite goes back to play, the counters reset to 0:00, and
                    // listeners get PLAY_BGM_ID (-1) to mean nothing is playing.
                    RoomController.instance.StopMusic(true);        // 再生中の楽曲を停止

                    // 経過時間のリセット
                    _currentMusicTimeMin = 0;
                    _currentMusicTimeSec = 0;
                    SetMusicTime();
                    
                    // 再生が停止したので、IDを-1で返す
                    if (_callbacChangeBGM != null) {
                        _callbacChangeBGM(PLAY_BGM_ID);
                    }

                    if (IsRoomMine()) {
                        _IqualizerAnime.Play((int)eIqualizerAnimeType.OFF);
                    }
                    
                    // _isPlay flips only after the callback and equalizer update.
                    _isPlay = false;
                } else {
                    buttonName = BUTTON_NAME_STOP;

                    // 再生開始時の曲の時間を取得
                    _maxPlayMusicTimeMin = _maxMusicTimeMin;
                    _maxPlayMusicTimeSec = _maxMusicTimeSec;

                    // Play path: the song starts, the counters reset, and listeners get this row's
                    // musicId.
                    RoomController.instance.PlayMusic(_musicId);      // 楽曲を再生
                    // 経過時間のリセット
                    _currentMusicTimeMin = 0;
                    _currentMusicTimeSec = 0;
                    SetMusicTime();
                    
                    // 再生したので、IDを返す
                    if (_callbacChangeBGM != null) {
                        _callbacChangeBGM(_musicId);
                    }

                    if (IsRoomMine()) {
                        _IqualizerAnime.Play((int)eIqualizerAnimeType.ON);
                    }
                    
                    _isPlay = true;
                }
                // Same sprite that SetButtonData would pick, since this branch only runs when
                // _isDownload is true.
                _button.normalSprite = buttonName;
            } else {
                // DL用ポップアップを表示
                if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchSoundBoothDL()) {
                    // Not downloaded: after the touch check, the download popup opens for this
                    // live and music id; completion comes back through OnFinishDL registered in
                    // Init.
                    return;
                }

                RoomUIManager sceneUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;
                sceneUIManager.OpenPopup(RoomUIManager.ePopupType.SOUND_BOOTH_MUSIC_DOWNLOAD, _liveId, _musicId);
            }
        }

        ///--------------------------------------------------------------------------------------------
        /// @brief  DLのコールバック
        ///--------------------------------------------------------------------------------------------
        private void OnFinishDL() {
            // A finished download always leaves the row downloaded and stopped, showing the play
            // sprite.
            _isDownload = true;
            _isPlay = false;
            SetButtonData();

            // The sound file now exists, so the total length is read again.
            SetMaxMusicTime();

            // Called without a null check, and it is null in the tutorial view where Init does not
            // store it.
            _callbackFinishMusicDL(_liveData);

            RoomUIManager sceneUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;
            sceneUIManager.ClosePopup(); // DL中ポップアップを閉じる
            // ルームリストボタンのボタンがおされたら、音楽は停止してほしいので。
            sceneUIManager.SetEnablePopupButton(RoomUIManager.ePopup.TITLE_S, true);
        }
    }
}
