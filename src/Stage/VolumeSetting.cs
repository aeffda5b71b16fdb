/*
 * Drives the sound tab of the settings popup in one of two modes chosen by _isLive. Live mode
 * edits the *_Live volume and mute fields and the live SE type, and downloads live SE test files
 * on demand. Normal mode also edits screen direction, sound quality, asset quality and the voice
 * download tab. Slider changes go to AudioManager at once, but the LocalData option fields are
 * written only on OK, on a confirmed reset or on a confirmed quality change. A quality change adds
 * a confirmation popup that clears caches, saves and resets the software.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ボリューム設定.
	/// </summary>
	public class VolumeSetting : SettingBase
	{
		/// <summary>
		/// Reset to the top by OnEnable, but only in normal mode.
		/// </summary>
		[SerializeField] UIScrollBar _scrollBar;
		/// <summary>
		/// Set in the inspector, this flag picks which option fields, labels and popup texts every
		/// method below uses.
		/// </summary>
		[SerializeField] bool _isLive;
		[SerializeField] UILabel _titleText;
		[SerializeField] UILabel _bgmText;
		[SerializeField] UILabel _seText;
		[SerializeField] UILabel _voiceText;
		[SerializeField] UILabel _resetButtonText;
		[SerializeField] UILabel _screenSettingTitleText;
		[SerializeField] UILabel _soundQualityTitleText;
		[SerializeField] UILabel _spriteQualityTitleText;
		[SerializeField] UILabel _screenSettingExplainText;
		[SerializeField] LiveSeSetting _liveSeSetting;
		[SerializeField] GameObject _mask;

		[SerializeField] VolumeSlider _bgmSlider;
		[SerializeField] VolumeSlider _seSlider;
		[SerializeField] VolumeSlider _voiceSlider;
		[SerializeField] RadioButton _radioScreenDirection;
		[SerializeField] RadioButton _radioSoundQuality;
		[SerializeField] RadioButton _radioAssetQuality;
		[SerializeField] VoiceDownloadSetting _voiceDownloadSetting;

		/// <summary>
		/// The first SetParamFromLocalData call fills labels and sliders from LocalData and sets
		/// this to true. Later calls only push the current BGM and SE slider levels to
		/// AudioManager. OnPressOk writes values back only when this is true.
		/// </summary>
		bool _hasOpened = false;
		/// <summary>
		/// A value of -1 means no level has been recorded yet, so the first level change is stored
		/// without playing the click sound. InitParam seeds _lastSeLevel, so only BGM and voice
		/// start from -1.
		/// </summary>
		int _lastBgmLevel = -1;
		int _lastSeLevel = -1;
		int _lastVoiceLevel = -1;
		/// <summary>
		/// Depth and sort order passed to every confirmation popup this panel opens.
		/// </summary>
		int SIMPLE_POPUP_DEPTH = 2500;
		int SIMPLE_POPUP_SORT_ORDER = 10500;
		/// <summary>
		/// Zero-based radio indices. LocalData stores quality one-based: a stored 2 becomes index
		/// 1, and OnDecideQuality adds 1 back. A stored value of 0 or less leaves the field at its
		/// current value.
		/// </summary>
		int _nAssetQualityLevel;
		int _nSoundQualityLevel;
		LocalData.OptionData.eScreenDirection _screenDirection;

		/// <summary>
		/// The pending voice download choice. It is written to option.downloadVoice only on OK in
		/// normal mode.
		/// </summary>
		bool _isVoiceDownload = true;
		/// <summary>
		/// Holds only the files for the download currently in flight and is cleared in its
		/// callback. _alreadyDownloadList keeps every requested file, both to skip repeat downloads
		/// and so RemoveAsset can release them.
		/// </summary>
		List<string> _downloadList = new List<string>();
		List<string> _alreadyDownloadList = new List<string>();
		/// <summary>
		/// Ensures _liveSeSetting.Init runs only on the first InitParam call.
		/// </summary>
		bool _isInit = false;

		/// <summary>
		/// Unity calls this each time the object is enabled.
		/// </summary>
		void OnEnable()
		{
			if (_isLive == false)
			{
				_scrollBar.value = 0f;
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="popup">設定画面.</param>
		public override void InitParam(SettingPopup popup)
		{
			// SetParamFromLocalData must run before the SE level is read below, so that
			// _lastSeLevel matches the slider's loaded level.
			base.InitParam(popup);
			SetParamFromLocalData();

			// Voice キャッシュしておく
			SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoice(0);

			// After the voice slider is released, a sample voice plays at the new volume.
			_voiceSlider.slider.onDragFinished = OnDragFinishedVoice;

			_voiceDownloadSetting.Init();
			// Each InitParam restores the saved tab, dropping any unconfirmed tab change.
			_isVoiceDownload = SingletonMonoBehaviour<LocalData>.instance.option.downloadVoice;
			SelectTab(_isVoiceDownload);

			_lastSeLevel = _seSlider.GetLevel();

			if (_isLive == true && _isInit == false)
			{
				_liveSeSetting.Init();
			}

			_isInit = true;
		}

		/// <summary>
		/// Random.Range with ints excludes the upper bound, so 0–4 is drawn and mapped to one of
		/// five voice IDs. For example, a draw of 2 plays voice 8.
		/// </summary>
		public void OnDragFinishedVoice()
		{
			int voiceId = UnityEngine.Random.Range(0, 5);
			switch (voiceId)
			{
			case 0: voiceId = 1; break;
			case 1: voiceId = 2; break;
			case 2: voiceId = 8; break;
			case 3: voiceId = 11; break;
			case 4: voiceId = 3; break;
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi(1, voiceId);
		}

		/// <summary>
		/// ローカルデータ内容を反映
		/// </summary>
		private void SetParamFromLocalData()
		{
			// The first-open branch loads every value from LocalData. The else branch re-applies
			// what the sliders currently hold.
			if (_hasOpened == false)
			{
				_hasOpened = true;
				if (_isLive == true)
				{
					// Live mode uses its own title and BGM label, and reads the *_Live volume and
					// mute fields.
					_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0058);
					_bgmText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0008);
					_bgmSlider.InitParam(
						SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume_Live,
						SingletonMonoBehaviour<LocalData>.instance.option.muteBgm_Live
					);
					_seSlider.InitParam(
						SingletonMonoBehaviour<LocalData>.instance.option.seVolume_Live,
						SingletonMonoBehaviour<LocalData>.instance.option.muteSe_Live
					);
					_voiceSlider.InitParam(
						SingletonMonoBehaviour<LocalData>.instance.option.voiceVolume_Live,
						SingletonMonoBehaviour<LocalData>.instance.option.muteVoice_Live
					);
					// Applies the just-loaded live volumes to playback.
					SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Live();
				}
				else
				{
					_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0002);
					_bgmText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0003);
					_bgmSlider.InitParam(
						SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume,
						SingletonMonoBehaviour<LocalData>.instance.option.muteBgm
					);
					_seSlider.InitParam(
						SingletonMonoBehaviour<LocalData>.instance.option.seVolume,
						SingletonMonoBehaviour<LocalData>.instance.option.muteSe
					);
					_voiceSlider.InitParam(
						SingletonMonoBehaviour<LocalData>.instance.option.voiceVolume,
						SingletonMonoBehaviour<LocalData>.instance.option.muteVoice
					);

					// Converts the one-based stored quality to a radio index. The same -1/+1 pair
					// appears in OnDecideQuality.
					if ((int)SingletonMonoBehaviour<LocalData>.instance.option.GetAssetQuality() > 0)
					{
						_nAssetQualityLevel = (int)SingletonMonoBehaviour<LocalData>.instance.option.GetAssetQuality() - 1;
					}
					if ((int)SingletonMonoBehaviour<LocalData>.instance.option.GetSoundQuality() > 0)
					{
						_nSoundQualityLevel = (int)SingletonMonoBehaviour<LocalData>.instance.option.GetSoundQuality() - 1;
					}
					_radioSoundQuality.Init(_nSoundQualityLevel);
					_radioAssetQuality.Init(_nAssetQualityLevel);

					_screenSettingExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0071);
					_screenSettingTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0111);
					_soundQualityTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0111);
					_spriteQualityTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0109);

					// The screen direction enum value is used directly as the radio index.
					// SetScreenDirection casts it back the same way.
					_screenDirection = SingletonMonoBehaviour<LocalData>.instance.option.screenDirection;
					_radioScreenDirection.Init((int)_screenDirection);
				}

				// These labels are shared by both modes.
				_seText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0004);
				_voiceText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0005);
				_resetButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0007);
			}
			else
			{
				// Only BGM and SE levels are pushed here. Voice volume is not re-applied on this
				// path.
				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Bgm(_bgmSlider.GetLevel(), _bgmSlider.mute);
				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Se(_seSlider.GetLevel(), _seSlider.mute);
			}
		}

		/// <summary>
		/// bgm 音量変更
		/// </summary>
		public void OnChangeBgmVolume()
		{
			// The volume is applied on every gauge event, but the click plays only when the
			// integer level changes. Example: with _lastBgmLevel at -1, a first move to 5 records
			// 5 silently, and a later move to 6 plays Common_Enter.
			_bgmSlider.OnChangeGauge();
			int level = _bgmSlider.GetLevel();

			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Bgm(level, _bgmSlider.mute);
			if (_lastBgmLevel != level)
			{
				if (_lastBgmLevel >= 0)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
				}
				_lastBgmLevel = level;
			}
		}

		/// <summary>
		/// se 音量変更
		/// </summary>
		public void OnChangeSeVolume()
		{
			// Same pattern as BGM. Because _lastSeLevel was seeded in InitParam, the first SE
			// level change already plays the click.
			_seSlider.OnChangeGauge();
			int level = _seSlider.GetLevel();

			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Se(level, _seSlider.mute);
			if (_lastSeLevel != level)
			{
				if (_lastSeLevel >= 0)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
				}
				_lastSeLevel = level;
			}
		}

		/// <summary>
		/// ボイス音量の変更.
		/// </summary>
		public void OnChangeVoiceVolume()
		{
			_voiceSlider.OnChangeGauge();
			int level = _voiceSlider.GetLevel();

			// Unlike BGM and SE, the click check runs before the volume update. Both always run
			// when the level changes.
			if (_lastVoiceLevel != level)
			{
				if (_lastVoiceLevel >= 0)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
				}
				_lastVoiceLevel = level;
			}
			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Voice(level, _voiceSlider.mute);
		}

		/// <summary>
		/// bgmミュート変更
		/// </summary>
		public void OnChangeMuteBgm()
		{
			// Toggles the slider's mute state, then applies it with the unchanged level.
			_bgmSlider.OnChangeMute();
			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Bgm(_bgmSlider.GetLevel(), _bgmSlider.mute);
		}

		/// <summary>
		/// seミュート変更
		/// </summary>
		public void OnChangeMuteSe()
		{
			_seSlider.OnChangeMute();
			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Se(_seSlider.GetLevel(), _seSlider.mute);
		}

		/// <summary>
		/// ボイスのミュート変更.
		/// </summary>
		public void OnChangeMuteVoice()
		{
			_voiceSlider.OnChangeMute();
			// Any playing voice is stopped before the voice mute state is applied.
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Voice(_voiceSlider.GetLevel(), _voiceSlider.mute);
		}

		/// <summary>
		/// ボイスあり版に切り替え.
		/// </summary>
		public void OnTouchVoiceDownloadOn()
		{
			// The tab buttons only change the displayed tab and the pending flag. Nothing is
			// persisted here.
			_isVoiceDownload = true;
			SelectTab(_isVoiceDownload);
		}

		/// <summary>
		/// ボイスなし版に切り替え.
		/// </summary>
		public void OnTouchVoiceDownloadOff()
		{
			_isVoiceDownload = false;
			SelectTab(_isVoiceDownload);
		}

		/// <summary>
		/// Forwards to the nested setting, which ignores the call when its tab buttons are not
		/// assigned.
		/// </summary>
		private void SelectTab(bool isOn)
		{
			_voiceDownloadSetting.SelectTab(isOn);
		}

		/// <summary>
		/// 画質キャンセル時
		/// </summary>
		public void OnCancelQuality()
		{
			// Puts the radios back to the loaded levels, so the declined change no longer counts
			// as pending. In live mode nothing happens.
			if(_isLive == false)
			{
				_radioSoundQuality.selectIndex = _nSoundQualityLevel;
				_radioAssetQuality.selectIndex = _nAssetQualityLevel;
			}
		}

		/// <summary>
		/// 画質タップ(決定)
		/// </summary>
		public void OnDecideQuality()
		{
			// Only categories whose index changed clear their cache and store the new one-based
			// level. Save and the software reset run whether or not anything changed.
			if (_nSoundQualityLevel != _radioSoundQuality.selectIndex)
			{
				Cute.Toolbox.AssetManager.ClearSoundFileAll();
				SingletonMonoBehaviour<LocalData>.instance.option.SetSoundQuality(_radioSoundQuality.selectIndex + 1);
			}
			if (_nAssetQualityLevel != _radioAssetQuality.selectIndex)
			{
				Cute.Toolbox.AssetManager.ClearAssetBundleAll(true);
				SingletonMonoBehaviour<LocalData>.instance.option.SetAssetQuality(_radioAssetQuality.selectIndex + 1);
			}
			// 設定保存
			SingletonMonoBehaviour<LocalData>.instance.option.Save();

			// ゲーム再起動
			Cute.ISoftwareReset.SoftwareReset();
		}

		/// <summary>
		/// ボリューム初期化押下時
		/// </summary>
		public void OnTouchResetButton()
		{
			// Both modes show the same title with a different explanation. OK runs ResetVolume,
			// and cancel has no callback.
			if (_isLive == true)
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
					title: SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0027),
					explain: SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0059),
					buttonType: Popup.eButtonType.OK_CANCEL,
					depth: SIMPLE_POPUP_DEPTH,
					order: SIMPLE_POPUP_SORT_ORDER,
					rightCallbackFunc: ResetVolume,
					leftCallbackFunc: null
				);
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
					title: SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0027),
					explain: SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0061),
					buttonType: Popup.eButtonType.OK_CANCEL,
					depth: SIMPLE_POPUP_DEPTH,
					order: SIMPLE_POPUP_SORT_ORDER,
					rightCallbackFunc: ResetVolume,
					leftCallbackFunc: null
				);
			}
		}

		/// <summary>
		/// The next, previous and test buttons forward to the live SE setting. The tap test and
		/// flick test differ only in the isFlick flag.
		/// </summary>
		public void OnTouchNextButon()
		{
			_liveSeSetting.NextSe();
		}

		public void OnTouchPreButon()
		{
			_liveSeSetting.PreSe();
		}

		public void OnTouchTapTestButon()
		{
			CheckDownloadSe(false);
		}

		public void OnTouchFlickTestButon()
		{
			CheckDownloadSe(true);
		}

		/// <summary>
		/// Builds the file path from seType padded to two digits: seType 3 gives
		/// "s/se_live_03.acb". A file already in _alreadyDownloadList plays at once. Otherwise it
		/// is added to both lists at request time, so a later request for the same type plays
		/// without requesting again. The mask stays shown until the download callback hides it,
		/// clears the queue and plays the SE.
		/// </summary>
		private void CheckDownloadSe(bool isFlick)
		{
			string addData = string.Format("s/se_live_{0:D2}.acb", _liveSeSetting.seType);
			if (_alreadyDownloadList.Contains(addData))
			{
				_liveSeSetting.PlaySe(isFlick);
			}
			else
			{
				_downloadList.Add(addData);
				_alreadyDownloadList.Add(addData);
				_mask.SetActive(true);
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_downloadList, () =>
				{
					_mask.SetActive(false);
					_downloadList.Clear();
					_liveSeSetting.PlaySe(isFlick);
				}, true, false));
			}
		}

		/// <summary>
		/// ボリューム初期化
		/// </summary>
		private void ResetVolume()
		{
			// Resets each slider, then writes the results into the option fields of the active
			// mode and applies them.
			_bgmSlider.Reset();
			_seSlider.Reset();
			_voiceSlider.Reset();
			if(_isLive == false)
			{
				SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume = _bgmSlider.GetLevel();
				SingletonMonoBehaviour<LocalData>.instance.option.seVolume = _seSlider.GetLevel();
				SingletonMonoBehaviour<LocalData>.instance.option.voiceVolume = _voiceSlider.GetLevel();
				SingletonMonoBehaviour<LocalData>.instance.option.muteBgm = _bgmSlider.mute;
				SingletonMonoBehaviour<LocalData>.instance.option.muteSe = _seSlider.mute;
				SingletonMonoBehaviour<LocalData>.instance.option.muteVoice = _voiceSlider.mute;

				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
			}
			else
			{
				SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume_Live = _bgmSlider.GetLevel();
				SingletonMonoBehaviour<LocalData>.instance.option.seVolume_Live = _seSlider.GetLevel();
				SingletonMonoBehaviour<LocalData>.instance.option.voiceVolume_Live = _voiceSlider.GetLevel();
				// In live mode the voice slider's SetMute runs after the reset and before its mute
				// state is read, so the saved live voice mute reflects SetMute.
				_voiceSlider.SetMute();
				SingletonMonoBehaviour<LocalData>.instance.option.muteBgm_Live = _bgmSlider.mute;
				SingletonMonoBehaviour<LocalData>.instance.option.muteSe_Live = _seSlider.mute;
				SingletonMonoBehaviour<LocalData>.instance.option.muteVoice_Live = _voiceSlider.mute;

				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Live();
			}
			// Persists the volume settings in both modes.
			SingletonMonoBehaviour<LocalData>.instance.option.SaveVolumeSetting();
		}

		/// <summary>
		/// 画面の向きを変更する
		/// </summary>
		private void SetScreenDirection()
		{
			// Does nothing when the selection matches the cached direction. Otherwise it stores
			// the new direction, applies it, and updates the cache so a repeat call is a no-op.
			if((int)_screenDirection == _radioScreenDirection.selectIndex)
			{
				return;
			}

			SingletonMonoBehaviour<LocalData>.instance.option.screenDirection = (LocalData.OptionData.eScreenDirection) _radioScreenDirection.selectIndex;
			SingletonMonoBehaviour<LocalData>.instance.option.SetScreenDirection();
			_screenDirection = (LocalData.OptionData.eScreenDirection) _radioScreenDirection.selectIndex;
		}

		/// <summary>
		/// 解像度変更
		/// </summary>
		public override void OnScaling()
		{
			// Passes the resolution change on to each slider after the base handling.
			base.OnScaling();
			_bgmSlider.OnScaling();
			_seSlider.OnScaling();
			_voiceSlider.OnScaling();
		}

		/// <summary>
		/// 決定押下時
		/// </summary>
		public override void OnPressOk()
		{
			// Stops any playing sample voice before anything else.
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

			if (_hasOpened == true)
			{
				// Normal mode writes volumes, mutes, the voice download choice and the screen
				// direction. Live mode writes the live fields and the SE type, then releases the
				// downloaded test SE files.
				if(_isLive == false)
				{
					SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume = _bgmSlider.GetLevel();
					SingletonMonoBehaviour<LocalData>.instance.option.seVolume = _seSlider.GetLevel();
					SingletonMonoBehaviour<LocalData>.instance.option.voiceVolume = _voiceSlider.GetLevel();
					SingletonMonoBehaviour<LocalData>.instance.option.muteBgm = _bgmSlider.mute;
					SingletonMonoBehaviour<LocalData>.instance.option.muteSe = _seSlider.mute;
					SingletonMonoBehaviour<LocalData>.instance.option.muteVoice = _voiceSlider.mute;
					SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
					SingletonMonoBehaviour<LocalData>.instance.option.downloadVoice = _isVoiceDownload;
					SetScreenDirection();
				}
				else
				{
					SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume_Live = _bgmSlider.GetLevel();
					SingletonMonoBehaviour<LocalData>.instance.option.seVolume_Live = _seSlider.GetLevel();
					SingletonMonoBehaviour<LocalData>.instance.option.voiceVolume_Live = _voiceSlider.GetLevel();
					SingletonMonoBehaviour<LocalData>.instance.option.muteBgm_Live = _bgmSlider.mute;
					SingletonMonoBehaviour<LocalData>.instance.option.muteSe_Live = _seSlider.mute;
					SingletonMonoBehaviour<LocalData>.instance.option.muteVoice_Live = _voiceSlider.mute;
					SingletonMonoBehaviour<LocalData>.instance.option.liveSeType = _liveSeSetting.seType;

					RemoveAsset();
				}
			}
			if (_isLive == false)
			{
				// If either quality index changed, OK opens a confirmation popup instead of
				// calling base.OnPressOk. The popup's OK runs OnDecideQuality and its cancel runs
				// OnCancelQuality.
				if (_nSoundQualityLevel != _radioSoundQuality.selectIndex
					|| _nAssetQualityLevel != _radioAssetQuality.selectIndex)
				{
					SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0051),
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0050),
						Popup.eButtonType.OK_CANCEL,
						SIMPLE_POPUP_DEPTH,
						SIMPLE_POPUP_SORT_ORDER,
						OnDecideQuality,
						OnCancelQuality,
						true);
				}
				else
				{
					base.OnPressOk();
				}
			}
			else
			{
				// Live mode calls the general VolumeUpdate before closing.
				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
				base.OnPressOk();
			}
		}

		/// <summary>
		/// キャンセル押下時
		/// </summary>
		public override void OnPressCancel()
		{
			// After the first open, this call only re-applies the current BGM and SE slider
			// levels. It does not reload them from LocalData.
			SetParamFromLocalData();
			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			// Releases any live test SE files. In normal mode this does nothing.
			RemoveAsset();
			base.OnPressCancel();
		}

		/// <summary>
		/// Live mode only. Releases every SE file requested through CheckDownloadSe and empties the
		/// list, so the next test downloads again.
		/// </summary>
		public void RemoveAsset()
		{
			if (_isLive == true)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_alreadyDownloadList);
				_alreadyDownloadList.Clear();
			}
		}

		/// <summary>
		///  設定画面のタブが変更された時の処理.
		/// </summary>
		public override void OnPressTab()
		{
			// Live mode refreshes volumes on a tab change. Both modes stop any playing voice.
			if (_isLive == true)
			{
				SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();
			}
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
		}

		/// <summary>
		/// 音声DL
		/// </summary>
		[Serializable]
		public class VoiceDownloadSetting
		{
			/// <summary>
			/// Both methods treat a null _tab1Button as a sign that the block is absent and return
			/// without touching any field.
			/// </summary>
			[SerializeField] private UILabel _titleLabel;
			[SerializeField] private UILabel _explainLabel;
			[SerializeField] private StageButton2D _tab1Button;
			[SerializeField] private StageButton2D _tab2Button;

			/// <summary>
			/// 初期化
			/// </summary>
			public void Init()
			{
				if(_tab1Button == null)
				{
					return;
				}
				_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0054);
				_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0055);
			}

			/// <summary>
			/// タブ選択
			/// </summary>
			/// <param name="isOn"></param>
			public void SelectTab(bool isOn)
			{
				if (_tab1Button == null)
				{
					return;
				}
				// The first tab object shows when voice download is off and the second when it is
				// on, so exactly one is active.
				_tab1Button.gameObject.SetActive(!isOn);
				_tab2Button.gameObject.SetActive(isOn);
			}
		}
	}

}
