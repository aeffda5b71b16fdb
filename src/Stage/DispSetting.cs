/*
 * Drives the display and play-options section of a settings popup: a SettingBase subclass whose
 * nested serializable groups (speed, mirror, cut-in, effect and combo, timing delay, note type,
 * tutorial, note line, back key, idol display) each wrap their own UI widgets. Init runs once and
 * fills label texts, then shows or hides sections according to the setting type and records their
 * base positions, which AlignUIObject also fills for the lower sections. InitParam copies the
 * saved LocalData option values into local fields on the first open only, button handlers change
 * just those fields and their widgets, and OnPressOk writes them back. OnPressCancel clears the
 * open flag, so the next InitParam reloads the saved values and drops unconfirmed edits.
 * SetLiveDatailId and SetMenuType reposition the sections from the recorded base positions, so
 * both Init and AlignUIObject have to run before them.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Owns the per-section helper objects and the working copies of every option; nothing reaches
	/// LocalData until OnPressOk, except the note-type fallback in NoteTypeSetting.CreateType and a
	/// confirmed speed reset.
	/// </summary>
	public class DispSetting : SettingBase
	{
		/// <summary>
		/// Speed section: sets its texts per setting type and shows the speed, which is held as an
		/// integer in thousandths, with one decimal place when needed.
		/// </summary>
		[Serializable]
		public class SpeedSetting
		{
			/// <summary>
			/// Upward shifts applied in Speend_Only mode, where the title row is hidden and the
			/// explanation, reset button and frame move up into its space.
			/// </summary>
			const float FRAME_HEIGHT_OFFSET = 48.0f;
			const float RESET_BUTTON_HEIGHT_OFFSET = 69f;
			const float EXPLAIN_TEXT_HEIGHT_OFFSET = 38f;
			[SerializeField] GameObject _titleObject;
			[SerializeField] UILabel _titleLabel;
			[SerializeField] GameObject _frameObject;
			[SerializeField] UILabel _explainLabel;
			[SerializeField] UILabel _levelLabel;
			[SerializeField] UILabel _everythingLabel;
			[SerializeField] UILabel _popupDisplayLabel;
			[SerializeField] UILabel _resetButtonLabel;
			[SerializeField] StageButton2D _resetButton;
			[SerializeField] StageButton2D _everythingButton;
			[SerializeField] StageButton2D _popupDisplayButton;
			[SerializeField] GameObject _attentionObject;
			[SerializeField] UILabel _attentionLabel;

			public void Init( SettingPopup.eDispSettingType settingType )
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				switch(settingType) {
					// Speed-only layout: the title is hidden, the attention note is shown, and
					// three elements are raised by their offsets relative to the positions they
					// had in the scene.
					case SettingPopup.eDispSettingType.Speend_Only:
						_titleObject.SetActive(false);
						_attentionObject.SetActive(true);
						_attentionLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0078);
						Vector3 explainLabelPos = _explainLabel.transform.localPosition;
						explainLabelPos.y += EXPLAIN_TEXT_HEIGHT_OFFSET;
						_explainLabel.transform.localPosition = explainLabelPos;
						Vector3 resetButtonLabelPos = _resetButton.transform.localPosition;
						resetButtonLabelPos.y += RESET_BUTTON_HEIGHT_OFFSET;
						_resetButton.transform.localPosition = resetButtonLabelPos;
						Vector3 frameObjPos = _frameObject.transform.localPosition;
						frameObjPos.y += FRAME_HEIGHT_OFFSET;
						_frameObject.transform.localPosition = frameObjPos; 
						// In tour play mode the attention note is hidden again even in speed-only
						// layout.
						if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour) {
							_attentionObject.SetActive(false);
						}
						break;
					default:
						_titleObject.SetActive(true);
						_attentionObject.SetActive(false);
						if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour) {
							// A negative tour step leaves the title label as it is; for steps 0
							// and 1 both, the formatted number is 1.
							if(liveTemp._tourStep >= 0) {

								if(liveTemp._tourStep == 0) // 開幕固定
								{
									// Step 0 is shown as step+1, so step 0 gives 1.
									_titleLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventTour, MASTER_STRING_SPEED_SETTING ), liveTemp._tourStep + 1 );
								}
								else
								{
									// Later steps are shown unchanged: step 1 gives 1, step 2
									// gives 2.
									_titleLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventTour, MASTER_STRING_SPEED_SETTING ), liveTemp._tourStep );
								}
							}
						}
						else {
							_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0011);
						}
						break;
				}
				// These four texts are set for every setting type, after the switch.
				_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0012);
				_everythingLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0013);
				_resetButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0007);
				_popupDisplayLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0077);
			}

			/// <summary>
			/// Converts thousandths to a display value: 3000 is a multiple of
			/// SET_SPEED_POINT_BORDER and shows as "3", while 3500 shows as "3.5".
			/// </summary>
			public void UpdateSpeedLabel( int speed )
			{
				float sp = speed * 0.001f;
				string text;
				if( speed % SET_SPEED_POINT_BORDER == 0 ) {
					text = sp.ToString( "0" );
				}
				else {
					text = sp.ToString( "0.0" );
				}
				_levelLabel.text = text;
			}

			/// <summary>
			/// Swaps the check-box sprite names to the on or off pair, with a darker pressed
			/// variant for each.
			/// </summary>
			public void OnTouchEverythingButton( bool mode )
			{
				if( mode ) {
					_everythingButton.normalSprite = "button_check_on";
					_everythingButton.pressedSprite = "button_check_on_black";
				}
				else {
					_everythingButton.normalSprite = "button_check_off";
					_everythingButton.pressedSprite = "button_check_off_black";
				}

				// Cycles the object inactive then active so its disable and enable handling runs
				// again after the sprite names change.
				_everythingButton.gameObject.SetActive( false );
				_everythingButton.gameObject.SetActive( true );
			}

			/// <summary>
			/// Same check-box sprite swap as the everything button; the caller passes the inverse
			/// of the popup-display flag.
			/// </summary>
			public void OnTouchPopupDisplayButton( bool mode )
			{
				if( mode ) {
					_popupDisplayButton.normalSprite = "button_check_on";
					_popupDisplayButton.pressedSprite = "button_check_on_black";
				}
				else {
					_popupDisplayButton.normalSprite = "button_check_off";
					_popupDisplayButton.pressedSprite = "button_check_off_black";
				}

				_popupDisplayButton.gameObject.SetActive( false );
				_popupDisplayButton.gameObject.SetActive( true );
			}
		}

		/// <summary>
		/// Timing-delay slider: maps an integer delay in the range -50..50 onto a slider value in
		/// the range 0..1 and keeps the slider, the label and the audio cue in step.
		/// </summary>
		[Serializable]
		public class DalaySlider
		{
			const int NUM_VOLUMELEVELMAX = 10;
			/// <summary>
			/// Sentinel that means no delay has been shown yet; while _lastSlider holds it, a
			/// change gives no sound effect.
			/// </summary>
			const int FIRST_SLIDER = -999;
			[SerializeField] UILabel _titleLabel;
			[SerializeField] UILabel _explainLabel;
			[SerializeField] UILabel _resetButtonLabel;
			[SerializeField] UILabel _settingButtonLabel;
			[SerializeField] UISlider _slider;
			[SerializeField] UILabel _levelLabel;
			[SerializeField] Vector3 _startPosition; // 画面幅が変わっても調整されないスライダーのつまみをスタート位置に戻すための変数

			/// <summary>
			/// Delay value that OnPressOk saves to the options.
			/// </summary>
			public int delayTime { get { return _delayTime; } }

			int _delayTime;

			/// <summary>
			/// Set after code moves the slider, so the next OnChangeGauge keeps _delayTime and does
			/// not re-derive it from the slider position.
			/// </summary>
			bool _isControlled;

			/// <summary>
			/// Last delay shown, used to play the confirm sound only when the value really changes.
			/// </summary>
			int _lastSlider = FIRST_SLIDER;

			public void Init()
			{
				_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0017 );
				_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0018 );
				_resetButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0020 );
				_settingButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0019 );
			}

			/// <summary>
			/// Loads a saved delay: level 10 gives (10/50+1)*0.5 = 0.6, and level -50 gives 0.
			/// </summary>
			public void InitParam( int level )
			{
				_delayTime = level;
				_lastSlider = level;
				_isControlled = true;

				// Same mapping as UpDateSlider, (level+50)/100 written another way.
				float sliderValue = ( level / 50.0f + 1.0f ) * 0.5f;
				_slider.value = sliderValue;

				// 画面幅が変わる前のスタート位置を保持する
				_startPosition = _slider.thumb.transform.localPosition;
			}

			/// <summary>
			/// ゲージ値が変化した時のコールバック（スライダー推し付けに伴うゲージ変化は除外する）
			/// </summary>
			public void OnChangeGauge()
			{
				// A user drag rereads the level from the slider; the change that follows a
				// programmatic set is skipped once via _isControlled.
				if( !_isControlled ) {
					_delayTime = GetLevel();
				}
				// Cleared on every call, so only one gauge change after a programmatic set is
				// ignored.
				_isControlled = false;

				UpdateDelay();
			}

			/// <summary>
			/// Refreshes the number label and plays the confirm sound when the delay differs from
			/// the last one shown.
			/// </summary>
			void UpdateDelay()
			{
				_levelLabel.text = string.Format( "{0}", _delayTime );

				if( _delayTime != _lastSlider ) {
					// _lastSlider holds the sentinel only until InitParam sets it, so changes made
					// before the first load stay silent.
					if( _lastSlider != FIRST_SLIDER ) {
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
					}
					_lastSlider = _delayTime;
				}
			}

			/// <summary>
			/// Sets the delay to 0 and centres the slider.
			/// </summary>
			public void Reset()
			{
				// When the delay is already 0, UpdateDelay sees no change and stays silent, so the
				// sound is played here to give the press an audible response.
				if( _delayTime == 0 ) {
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
				}

				// 0.5 is the slider position for a delay of 0.
				_slider.value = 0.5f;
				_delayTime = 0;
				UpdateDelay();
			}

			/// <summary>
			/// Inverse of the slider mapping with half-up rounding: value 0.6 gives
			/// (int)(60+0.5)-50 = 10, and 0.35 gives (int)35.5-50 = -15.
			/// </summary>
			public int GetLevel()
			{
				return (int)(_slider.value * 50.0f * 2.0f + 0.5f) - 50;
			}

			// 画面スケーリング時にスライダー位置を揃える
			public void OnScaling()
			{
				// Puts the thumb back at the position captured in the last InitParam; the slider's
				// current value is not used to recompute it.
				_slider.thumb.transform.localPosition = _startPosition;
			}

			/// <summary>
			/// One-step increase, capped at 50, then the slider and the label follow.
			/// </summary>
			public void Add()
			{
				_delayTime++;
				if( _delayTime > 50 ) {
					_delayTime = 50;
				}

				UpDateSlider();
				UpdateDelay();
			}

			/// <summary>
			/// One-step decrease, floored at -50.
			/// </summary>
			public void Sub()
			{
				_delayTime--;
				if( _delayTime < -50 ) {
					_delayTime = -50;
				}

				UpDateSlider();
				UpdateDelay();
			}

			/// <summary>
			/// Moves the slider to match _delayTime and flags the move as programmatic so
			/// OnChangeGauge does not round it back.
			/// </summary>
			void UpDateSlider()
			{
				_isControlled = true;
				// Example: a delay of -20 gives (−20+50)/100 = 0.3.
				_slider.value = (_delayTime + 50) / 100.0f;
			}
		}

		/// <summary>
		/// Mirror section: texts plus a two-button tab pair.
		/// </summary>
		[Serializable]
		public class MirrorSetting
		{
			[SerializeField] UILabel _titleLabel;
			[SerializeField] UILabel _explainLabel;
			[SerializeField] StageButton2D _tab1Button;
			[SerializeField] StageButton2D _tab2Button;

			public void Init()
			{
				_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0083 );
				_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0084 );
			}

			/// <summary>
			/// Exactly one of the two tab buttons stays active: 1 hides button 1 and shows button
			/// 2, and any other value does the reverse.
			/// </summary>
			public void SelectTab( int tab )
			{
				if( tab == 1 ) {
					_tab1Button.gameObject.SetActive( false );
					_tab2Button.gameObject.SetActive( true );
				}
				else {
					_tab2Button.gameObject.SetActive( false );
					_tab1Button.gameObject.SetActive( true );
				}
			}
		}

		/// <summary>
		/// Direction section holding three tab pairs (cut-in, effect, combo) that work like
		/// MirrorSetting.SelectTab.
		/// </summary>
		[Serializable]
		public class DirectorSetting
		{
			[SerializeField] UILabel _titleLabel;
			[SerializeField] UILabel _cutinTitleLabel;
			[SerializeField] UILabel _cutinExplainLabel;
			[SerializeField] UILabel _cutinExtraExplainLabel;
			[SerializeField] StageButton2D _tab1Button;
			[SerializeField] StageButton2D _tab2Button;
			[SerializeField] UILabel _effectTitleLabel;
			[SerializeField] UILabel _effectExplainLabel;
			[SerializeField] StageButton2D _effectTab1Button;
			[SerializeField] StageButton2D _effectTab2Button;
			[SerializeField] UILabel _comboTitleLabel;
			[SerializeField] UILabel _comboExplainLabel;
			[SerializeField] StageButton2D _comboTab1Button;
			[SerializeField] UILabel _comboTab1OnLabel;
			[SerializeField] UILabel _comboTab1OffLabel;
			[SerializeField] StageButton2D _comboTab2Button;
			[SerializeField] UILabel _comboTab2OnLabel;
			[SerializeField] UILabel _comboTab2OffLabel;

			public void Init()
			{
				MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
				_titleLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0014 );
				_cutinTitleLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0015 );
				_cutinExplainLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0016 );
				_cutinExtraExplainLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0034 );
				_effectTitleLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0056 );
				_effectExplainLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0057 );
				_comboTitleLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0112 );
				_comboExplainLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0113 );
				// Each on/off label pair gets the same text, so a tab reads the same in both
				// states.
				_comboTab1OnLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0087 );
				_comboTab1OffLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0087 );
				_comboTab2OnLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0114 );
				_comboTab2OffLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0114 );
			}

			public void SelectCutInTab( int tab )
			{
				if( tab == 1 ) {
					_tab1Button.gameObject.SetActive( false );
					_tab2Button.gameObject.SetActive( true );
				}
				else {
					_tab2Button.gameObject.SetActive( false );
					_tab1Button.gameObject.SetActive( true );
				}
			}

			public void SelectEffectTab( int tab )
			{
				if( tab == 1 ) {
					_effectTab1Button.gameObject.SetActive( false );
					_effectTab2Button.gameObject.SetActive( true );
				}
				else {
					_effectTab2Button.gameObject.SetActive( false );
					_effectTab1Button.gameObject.SetActive( true );
				}
			}

			public void SelectComboTab( int tab )
			{
				if( tab == 1 ) {
					_comboTab1Button.gameObject.SetActive( false );
					_comboTab2Button.gameObject.SetActive( true );
				}
				else {
					_comboTab2Button.gameObject.SetActive( false );
					_comboTab1Button.gameObject.SetActive( true );
				}
			}

			public void InitSetting( SettingPopup popup )
			{

			}
		}

		/// <summary>
		/// Note-type section: counts the available note-type asset bundles and builds one
		/// selectable entry per type.
		/// </summary>
		[Serializable]
		public class NoteTypeSetting
		{
			[SerializeField] UILabel _lbTitle;
			[SerializeField] UILabel _lbExplain;
			[SerializeField] GameObject _objNoteTypeList;
			[SerializeField] GameObject _prefabNoteType;
			[SerializeField] BoxCollider _boxCollider;

			/// <summary>
			/// Number of consecutive note-type bundles found from index 0; set by Init.
			/// </summary>
			int _noteTypeCount;
			/// <summary>
			/// Entries built by CreateTypeList; an entry's position here matches its index.
			/// </summary>
			List<NoteType> _lstNoteTypeSibling = new List<NoteType>();

			public void Init()
			{
				_lbTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0079 );
				_lbExplain.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0080 );

				ResourcesManager resMgr = SingletonMonoBehaviour<ResourcesManager>.instance;
				_noteTypeCount = 0;
				// Probes indices 0, 1, 2… and stops at the first missing bundle, so a gap ends the
				// count: if 0, 1 and 3 exist, the count is 2.
				while( true ) {
					if( resMgr.ExistsAssetBundleManifest( NoteType.GetAssetName( _noteTypeCount ) ) ) {
						_noteTypeCount++;
					}
					else {
						break;
					}
				}
			}

			/// <summary>
			/// The stored note type is 1-based, and 0 means none.
			/// </summary>
			public void CreateType()
			{
				CreateTypeList();

				int type = (int)SingletonMonoBehaviour<LocalData>.instance.option.liveNoteType;
				// A stored 0, or a value above the list size, falls back to type 1 and is written
				// straight to LocalData: with 2 types, a stored 3 becomes 1.
				if( type > _lstNoteTypeSibling.Count || type == 0 ) {
					type = 1;
					SingletonMonoBehaviour<LocalData>.instance.option.liveNoteType = type;
				}
				// The 1-based type minus one selects the list entry.
				_lstNoteTypeSibling[type - 1].SelectRadioButton( true );
			}

			/// <summary>
			/// Instantiates one prefab per counted type under the list object and initialises each
			/// with its index.
			/// </summary>
			void CreateTypeList()
			{
				_lstNoteTypeSibling.Clear();

				for( int i = 0; i < _noteTypeCount; i++ ) {
					GameObject obj = NGUITools.AddChild( _objNoteTypeList, _prefabNoteType );
					NoteType script = obj.GetComponent<NoteType>();
					script.Init( i );
					_lstNoteTypeSibling.Add( script );
				}

				// The entries are registered together, so the contents-height calls below work
				// from this set.
				NoteType.SetSibling( _lstNoteTypeSibling );

				// The collider is fitted to the list so it covers all the generated entries.
				if( _boxCollider != null ) {
					Vector3 size = _boxCollider.size;
					Vector3 center = _boxCollider.center;
					size.y = NoteType.GetContentsHeight();
					center.y = NoteType.GetContentsCenter();

					_boxCollider.size = size;
					_boxCollider.center = center;
				}
			}

			/// <summary>
			/// Saves the first selected entry as index+1; if none is selected, the option keeps its
			/// current value.
			/// </summary>
			public void OnPushOK()
			{
				for( int i = 0; i < _lstNoteTypeSibling.Count; i++ ) {
					if( _lstNoteTypeSibling[i].IsSelect() ) {
						SingletonMonoBehaviour<LocalData>.instance.option.liveNoteType = _lstNoteTypeSibling[i].index + 1;
						break;
					}
				}
			}

			public int GetNoteTypeCount()
			{
				return _noteTypeCount;
			}
		}

		/// <summary>
		/// Tutorial section: texts only; the title and button share one text.
		/// </summary>
		[Serializable]
		public class TutorialLive
		{
			[SerializeField] UILabel _titleLabel;
			[SerializeField] UILabel _explainLabel;
			[SerializeField] UILabel _buttonLabel;

			public void Init()
			{
				_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0052 );
				_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0053 );
				_buttonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0052 );
			}
		}

		/// <summary>
		/// Note-line section: texts plus a two-button tab pair; each on/off label pair gets the
		/// same text.
		/// </summary>
		[Serializable]
		public class LiveNoteLineSetting
		{
			[SerializeField] UILabel _titleLabel;
			[SerializeField] UILabel _explainLabel;
			[SerializeField] StageButton2D _tab1Button;
			[SerializeField] UILabel _tab1ButtonOnLabel;
			[SerializeField] UILabel _tab1ButtonOffLabel;
			[SerializeField] StageButton2D _tab2Button;
			[SerializeField] UILabel _tab2ButtonOnLabel;
			[SerializeField] UILabel _tab2ButtonOffLabel;

			public void Init()
			{
				_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0085 );
				_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0086 );
				_tab1ButtonOnLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0087 );
				_tab1ButtonOffLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0087 );
				_tab2ButtonOnLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0088 );
				_tab2ButtonOffLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0088 );
			}

			/// <summary>
			/// Same exclusive switch as MirrorSetting.SelectTab.
			/// </summary>
			public void SelectTab( int tab )
			{
				if( tab == 1 ) {
					_tab1Button.gameObject.SetActive( false );
					_tab2Button.gameObject.SetActive( true );
				}
				else {
					_tab2Button.gameObject.SetActive( false );
					_tab1Button.gameObject.SetActive( true );
				}
			}
		}

		/// <summary>
		/// Back-key section: two buttons where the active choice is shown highlighted and cannot be
		/// pressed.
		/// </summary>
		[Serializable]
		public class AndroidBackKeySwitch
		{
			[SerializeField] UILabel _lbTitle;
			[SerializeField] UILabel _lbExplain;
			[SerializeField] StageButton2D _btnOn;
			[SerializeField] StageButton2D _btnOff;
			[SerializeField] UILabel _lbBtnOn;
			[SerializeField] UILabel _lbBtnOff;

			/// <summary>
			/// Current choice; OnPressOk saves it.
			/// </summary>
			public bool status { get; set; }

			//********************************
			//! @brief	戻るキー押下状態の処理を切替する
			//! @param	bSwitch		戻るキーの処理
			//!					true		可能
			//!					false		無効
			//********************************
			public void AndroidBackKeySwitching( bool bSwitch )
			{
				// Title and explanation change only when the master text is non-empty, otherwise
				// the existing label text stays.
				string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0089 );
				if( !string.IsNullOrEmpty( title ) ) {
					_lbTitle.text = title;
				}
				string expl = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0090 );
				if( !string.IsNullOrEmpty( expl ) ) {
					_lbExplain.text = expl;
				}

				status = bSwitch;

				// button
				System.Action<StageButton2D, UILabel, bool> setting = (btn, lb, sw) => {
					// The chosen button (sw true) is disabled and its collider switched off, so it
					// cannot be pressed again; the other stays pressable.
					btn.isEnabled = !sw;
					btn.GetComponent<BoxCollider>().enabled = !sw;
					// Scales 0–255 channel values into the 0–1 range that Color uses.
					float dash = 1.0f / 255.0f;
					if( sw ) {
						lb.color = Color.white;
						lb.effectStyle = UILabel.Effect.Outline8;
						lb.effectColor = new Color( dash * 78.0f, dash * 15.0f, dash * 64.0f, 1f );
					}
					else {
						lb.color = new Color( dash * 45.0f, dash * 45.0f, dash * 45.0f, 1f );
						lb.effectStyle = UILabel.Effect.None;
					}
				};			
				// On gets bSwitch and Off gets its inverse, so exactly one of the two is
				// highlighted.
				setting( _btnOn, _lbBtnOn, bSwitch );
				setting( _btnOff, _lbBtnOff, !bSwitch );
			}
		}

		/// <summary>
		/// Idol-display section: a single check box drawn with the same sprite swap as the speed
		/// check boxes.
		/// </summary>
		[Serializable]
		public class IdolDisplay
		{
			[SerializeField] UILabel _titleLabel;
			[SerializeField] UILabel _centerLabel;
			[SerializeField] StageButton2D _centerButton;

			public void Init()
			{
				MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
				_titleLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0115 );
				_centerLabel.text = mdm.GetStaticText( StaticText.TextId.Setting0116 );
			}

			public void OnTouchCenterButton( bool mode )
			{
				if( mode ) {
					_centerButton.normalSprite = "button_check_on";
					_centerButton.pressedSprite = "button_check_on_black";
				}
				else {
					_centerButton.normalSprite = "button_check_off";
					_centerButton.pressedSprite = "button_check_off_black";
				}
				_centerButton.gameObject.SetActive( false );
				_centerButton.gameObject.SetActive( true );
			}
		}

		/// <summary>
		/// Section helpers and their root objects; the roots are shown, hidden and moved as whole
		/// blocks.
		/// </summary>
		[SerializeField] UIScrollView _scrollView;
		[SerializeField] UIScrollBar _scrollBar;
		[SerializeField] SpeedSetting _speedSetting;
		[SerializeField] MirrorSetting _mirrorSetting;
		[SerializeField] DirectorSetting _directorSetting;
		[SerializeField] DalaySlider _delaySlider;
		[SerializeField] NoteTypeSetting _noteTypeSetting;
		[SerializeField] TutorialLive _tutorialLive;
		[SerializeField] LiveNoteLineSetting _noteLineSetting;
		[SerializeField] AndroidBackKeySwitch _androidBackKeySwitch;
		[SerializeField] IdolDisplay _idolDisplay;

		[SerializeField] GameObject _speedObject;
		[SerializeField] GameObject _mirrorObject;
		[SerializeField] GameObject _cutInObject;
		[SerializeField] GameObject _timingObject;
		[SerializeField] GameObject _noteTypeObject;
		[SerializeField] GameObject _tutorialObject;
		[SerializeField] GameObject _timingSettingButton;
		[SerializeField] GameObject _noteLineObject;
		[SerializeField] GameObject _backKeySwitchObject;
		[SerializeField] GameObject _idolDisplayObject;

		/// <summary>
		/// Upward shift for every section when the speed block is hidden in menu mode.
		/// </summary>
		const float HEIGHT_OFFSET = 358.0f;
		/// <summary>
		/// Upward shift for the note-line and back-key blocks when the tutorial block is hidden.
		/// </summary>
		const float TUTORIAL_HEIGHT_OFFSET = 110.0f;
		const int POPUP_DEPTH = 3000;
		const int POPUP_SORT_ORDER = 10500;
		/// <summary>
		/// Speed limits in thousandths: one step is 1000, and the maximum is 10 × 1000 = 10000.
		/// </summary>
		public const int SET_SPEED_MAX = 10;
		public const int SET_SPEED_POINT_BORDER = 1000;
		public const float SET_SPEED_STEP = 0.5f;
		const int MASTER_STRING_SPEED_SETTING = 128; // TourStringSpeedSetting

		/// <summary>
		/// Working speed in thousandths for _liveDetailId.
		/// </summary>
		int _currentSpeed;
		/// <summary>
		/// When set, a confirmed speed or a reset applies to every song instead of only the current
		/// one.
		/// </summary>
		bool _everythingMode;
		/// <summary>
		/// 0 means menu mode with no song, and OnPressOk then skips saving the speed.
		/// </summary>
		int _liveDetailId;
		/// <summary>
		/// Makes Init a one-time call.
		/// </summary>
		bool _isInit;

		/// <summary>
		/// Base positions captured by Init and AlignUIObject; the layout methods always start from
		/// these, so repeated calls do not add up.
		/// </summary>
		Vector3 _speedObjectPosition;
		Vector3 _mirrorObjectPosition;
		Vector3 _cutInObjectPosition;
		Vector3 _timingObjectPosition;
		Vector3 _noteTypePosition;
		Vector3 _tutorialObjectPosition;
		Vector3 _noteLineObjectPosition;
		Vector3 _backKeySwitchPosition;
		Vector3 _idolDisplayPosition;

		/// <summary>
		/// Working copies of the options, loaded by SetParamFromLocalData and saved by OnPressOk.
		/// </summary>
		bool _mirror;
		bool _isOpen;
		/// <summary>
		/// These start true but are overwritten from LocalData on the first open.
		/// </summary>
		bool _cutin = true;
		bool _effect = true;
		bool _combo = true;
		bool _smallNoteLine;
		bool _idolCenter;
		/// <summary>
		/// The type from the first Init call; later calls return early and do not change it.
		/// </summary>
		SettingPopup.eDispSettingType _settingType;

		/// <summary>
		/// True means the speed popup is shown; its check box is drawn with the inverse value.
		/// </summary>
		bool _isDisplaySpeedPopup;

		public SettingPopup.eDispSettingType settingType { get { return _settingType; } }

		/// <summary>
		/// 表示オブジェが追加された時に重なって表示されないようにする
		/// </summary>
		public void AlignUIObject()
		{
			// Places bottom directly below top: bottom.y = top.y − the height of top's collider,
			// so top y -400 with height 120 puts bottom at -520. It does nothing if either object
			// is null, and top must carry a BoxCollider.
			System.Action<GameObject, GameObject> cmg = ( top, bottom ) => {
				if( top == null || bottom == null ) { return; }
				Vector3 topPos = top.transform.localPosition;
				Vector3 bottomPos = bottom.transform.localPosition;
				Vector3 topSize = top.GetComponent<BoxCollider>().size;
				// Only y changes; x and z of the lower block stay as they are.
				bottomPos.y = topPos.y - topSize.y; 
				bottom.transform.localPosition = bottomPos;
			};
			// Chained in order, so each block is placed after the one above it has moved; each
			// result is recorded as that block's base position.
			cmg( _noteTypeObject, _tutorialObject );
			_tutorialObjectPosition = _tutorialObject.transform.localPosition;
			cmg( _tutorialObject, _noteLineObject );
			_noteLineObjectPosition = _noteLineObject.transform.localPosition;
			cmg( _noteLineObject, _backKeySwitchObject );
			_backKeySwitchPosition = _backKeySwitchObject.transform.localPosition;
		}

		/// <summary>
		/// Fills texts, sets which sections show for the given type, then records base positions;
		/// only the first call has any effect.
		/// </summary>
		public void Init( SettingPopup.eDispSettingType settingType = SettingPopup.eDispSettingType.Normal )
		{
			if( _isInit ) {
				return;
			}
			_isInit = true;

			_speedSetting.Init( settingType );
			_mirrorSetting.Init();
			_directorSetting.Init();
			_delaySlider.Init();
			_noteTypeSetting.Init();
			_noteLineSetting.Init();
			_idolDisplay.Init();

			// Everything is enabled first, then the switch hides whatever the type does not use.
			_scrollView.enabled = true;
			_scrollBar.gameObject.SetActive( true );
			_cutInObject.SetActive( true );
			_mirrorObject.SetActive( true );
			_timingObject.SetActive( true );
			_tutorialObject.SetActive( true );
			_noteTypeObject.SetActive( true );
			_noteLineObject.SetActive( true );
			_idolDisplayObject.SetActive( true );

			// Loaded here as well as on open, so the check box is right before InitParam runs.
			_isDisplaySpeedPopup = SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup;
			_speedSetting.OnTouchPopupDisplayButton( !_isDisplaySpeedPopup );

			_settingType = settingType;
			// Speend_Only hides every other section and locks scrolling; the two in-scene types
			// hide the tutorial and the timing-setting button; only the default type fills the
			// tutorial texts.
			switch( settingType ) {
			case SettingPopup.eDispSettingType.Speend_Only:
				_scrollView.enabled = false;
				_scrollBar.gameObject.SetActive( false );
				_mirrorObject.SetActive( false );
				_cutInObject.SetActive( false );
				_timingObject.SetActive( false );
				_tutorialObject.SetActive( false );
				_noteTypeObject.SetActive( false );
				_noteLineObject.SetActive( false );
				_backKeySwitchObject.SetActive( false );
				_idolDisplayObject.SetActive( false );
				break;
			case SettingPopup.eDispSettingType.Disable_Scene_Change:
				_tutorialObject.SetActive( false );
				_timingSettingButton.SetActive( false );
				_idolDisplayObject.SetActive( false );
				break;
			case SettingPopup.eDispSettingType.IdolDisp:
				_tutorialObject.SetActive( false );
				_timingSettingButton.SetActive( false );
				_idolDisplayObject.SetActive( true );
				break;
			default:
				_tutorialLive.Init();
				_idolDisplayObject.SetActive( false );
				break;
			}

			// Captured after the switch; the internal shifts done by SpeedSetting move child
			// widgets, not _speedObject itself.
			_mirrorObjectPosition = _mirrorObject.transform.localPosition;
			_speedObjectPosition = _speedObject.transform.localPosition;
			_cutInObjectPosition = _cutInObject.transform.localPosition;
			_timingObjectPosition = _timingObject.transform.localPosition;
			_noteTypePosition = _noteTypeObject.transform.localPosition;
			_idolDisplayPosition = _idolDisplayObject.transform.localPosition;
		}

		public void ResetScrollView()
		{
			_scrollView.ResetPosition();
		}

		/// <summary>
		/// Scrolls back to the top each time the panel is enabled.
		/// </summary>
		void OnEnable()
		{
			_scrollBar.value = 0.0f;
		}

		/// <summary>
		/// Opening entry point: base setup first, then the working copies are loaded.
		/// </summary>
		public override void InitParam( SettingPopup popup )
		{
			base.InitParam( popup );

			SetParamFromLocalData( popup );
		}

		void SetParamFromLocalData( SettingPopup popup )
		{
			// Values load only while the section is not open; OK leaves _isOpen true, and the
			// fields already match what was saved, while Cancel clears it so the next open
			// reloads.
			if( !_isOpen ) {
				_mirror = SingletonMonoBehaviour<LocalData>.instance.option.isMirror;
				SelectMirrorTab( _mirror );

				_smallNoteLine = SingletonMonoBehaviour<LocalData>.instance.option.isSmallNoteLine;
				SelectNoteLineTab( _smallNoteLine );

				LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
				_cutin = option.showCutin;
				SelectCutInTab( _cutin );

				_effect = option.isEffect;
				SelectEffectTab( _effect );

				_combo = option.isComboNormal;
				SelectComboTab( _combo );

				// Also resets the slider bookkeeping, so the load itself makes no sound.
				_delaySlider.InitParam( SingletonMonoBehaviour<LocalData>.instance.option.delayTime );

				_androidBackKeySwitch.AndroidBackKeySwitching( SingletonMonoBehaviour<LocalData>.instance.option.isAndroidBackKey );

				_idolCenter = SingletonMonoBehaviour<LocalData>.instance.option.isIdolCenter;
				_idolDisplay.OnTouchCenterButton( _idolCenter );
			}

			// Runs on every open, whatever the _isOpen state.
			_directorSetting.InitSetting( popup );

			_isOpen = true;
		}

		/// <summary>
		/// Song mode: shows the speed block, puts all sections back at their base positions, then
		/// loads this song's stored speed.
		/// </summary>
		public void SetLiveDatailId( int liveDatailId )
		{
			_speedObject.gameObject.SetActive( true );

			// その他設定を上に戻す
			_speedObject.transform.localPosition = _speedObjectPosition;
			// Each section starts again from its base, which undoes any earlier SetMenuType shift.
			_mirrorObject.transform.localPosition = _mirrorObjectPosition;
			_cutInObject.transform.localPosition = _cutInObjectPosition;
			_timingObject.transform.localPosition = _timingObjectPosition;
			_noteTypeObject.transform.localPosition = _noteTypePosition;
			_tutorialObject.transform.localPosition = _tutorialObjectPosition;
			_noteLineObject.transform.localPosition = _noteLineObjectPosition;
			_backKeySwitchObject.transform.localPosition = _backKeySwitchPosition;
			_idolDisplayObject.transform.localPosition = _idolDisplayPosition;

			// 再計算して表示内容により表示位置を変更する
			System.Action<GameObject, Vector3> cmb = ( GameObject obj, Vector3 originPos ) => {
				// Raises an object by TUTORIAL_HEIGHT_OFFSET from its base position, and does
				// nothing for null.
				if( obj != null ) {
					Vector3 pos = originPos;
					pos.y += TUTORIAL_HEIGHT_OFFSET;
					obj.transform.localPosition = pos;
				}
			};
			// These types hide the tutorial block, so the two blocks under it move up to close the
			// gap.
			if( _settingType == SettingPopup.eDispSettingType.Disable_Scene_Change || _settingType == SettingPopup.eDispSettingType.IdolDisp ) {
				cmb( _noteLineObject, _noteLineObjectPosition );
				cmb( _backKeySwitchObject, _backKeySwitchPosition );
			}

			_liveDetailId = liveDatailId;
			// The stored speed for this song is passed through
			// LiveUtils.GetNotesSpeedThousandValue before it is shown or edited.
			_currentSpeed = SingletonMonoBehaviour<LocalData>.instance.option.songSpeedDictionary[liveDatailId];
			_currentSpeed = LiveUtils.GetNotesSpeedThousandValue( _currentSpeed );
			UpdateSpeedLabel();
		}

		/// <summary>
		/// Menu mode: no song, so the speed block is hidden and every other section moves up by
		/// HEIGHT_OFFSET from its base position.
		/// </summary>
		public void SetMenuType()
		{
			_liveDetailId = 0;
			_speedObject.gameObject.SetActive( false );

			// 再計算して表示内容により表示位置を変更する
			System.Action<GameObject, Vector3> cmb = ( GameObject obj, Vector3 originPos ) => {
				if( obj != null ) {
					Vector3 pos = originPos;
					pos.y += HEIGHT_OFFSET;
					obj.transform.localPosition = pos;
				}
			};
			// Each block is placed at base + 358, so calling this more than once gives the same
			// layout.
			cmb( _mirrorObject, _mirrorObjectPosition );
			cmb( _cutInObject, _cutInObjectPosition );
			cmb( _timingObject, _timingObjectPosition );
			cmb( _noteTypeObject, _noteTypePosition );
			cmb( _tutorialObject, _tutorialObjectPosition );
			cmb( _noteLineObject, _noteLineObjectPosition );
			cmb( _backKeySwitchObject, _backKeySwitchPosition );
			cmb( _idolDisplayObject, _idolDisplayPosition );
		}

		public void CreateNoteTypeList()
		{
			_noteTypeSetting.CreateType();
		}

		public int GetNoteTypeCount()
		{
			return _noteTypeSetting.GetNoteTypeCount();
		}

		public void OnTouchAddPointButon()
		{
			// Fine step of one tenth of a unit (100); 9950 becomes 10050 and is capped at 10000.
			_currentSpeed += SET_SPEED_POINT_BORDER / 10;
			// The cap holds the speed at 10000 or below.
			if( _currentSpeed >= SET_SPEED_POINT_BORDER * SET_SPEED_MAX || _currentSpeed == SET_SPEED_MAX ) {
				_currentSpeed = SET_SPEED_POINT_BORDER * SET_SPEED_MAX;
			}
			UpdateSpeedLabel();
		}

		public void OnTouchAddButon()
		{
			_currentSpeed += SET_SPEED_POINT_BORDER;
			if( _currentSpeed >= SET_SPEED_POINT_BORDER * SET_SPEED_MAX || _currentSpeed == SET_SPEED_MAX ) {
				_currentSpeed = SET_SPEED_POINT_BORDER * SET_SPEED_MAX;
			}
			UpdateSpeedLabel();
		}

		/// <summary>
		/// Lowers the speed by 100 with a floor of 1000, so the range is 1000–10000, shown as 1 to
		/// 10.
		/// </summary>
		public void OnTouchSubPointButon()
		{
			_currentSpeed -= SET_SPEED_POINT_BORDER / 10;
			// Example: 1050 − 100 = 950, which is raised back to 1000.
			if( SET_SPEED_POINT_BORDER >= _currentSpeed ) {
				_currentSpeed = SET_SPEED_POINT_BORDER;
			}
			UpdateSpeedLabel();
		}

		public void OnTouchSubButton()
		{
			_currentSpeed -= SET_SPEED_POINT_BORDER;
			if( SET_SPEED_POINT_BORDER >= _currentSpeed ) {
				_currentSpeed = SET_SPEED_POINT_BORDER;
			}
			UpdateSpeedLabel();
		}

		void UpdateSpeedLabel()
		{
			_speedSetting.UpdateSpeedLabel( _currentSpeed );
		}

		/// <summary>
		/// Switches between applying speed to every song and to this song only, and redraws the
		/// check box.
		/// </summary>
		public void OnTouchEverythingButton()
		{
			_everythingMode = !_everythingMode;

			_speedSetting.OnTouchEverythingButton( _everythingMode );
		}

		/// <summary>
		/// The check box is drawn with the inverse of the display flag: checked means the popup is
		/// not shown.
		/// </summary>
		public void OnTouchPopupDisplayButton()
		{
			_isDisplaySpeedPopup = !_isDisplaySpeedPopup;

			_speedSetting.OnTouchPopupDisplayButton( !_isDisplaySpeedPopup );
		}

		/// <summary>
		/// Asks for confirmation and passes ResetSpeed to the popup as its callback.
		/// </summary>
		public void OnTouchResetButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0027 ),
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0060 ),
				Popup.eButtonType.OK_CANCEL, 2500, POPUP_SORT_ORDER, ResetSpeed );
		}

		/// <summary>
		/// Sets the speed back to this song's master default and saves straight away, without
		/// waiting for OK.
		/// </summary>
		void ResetSpeed()
		{
			// Looked up by the current _liveDetailId.
			_currentSpeed = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[_liveDetailId].speed;
			_currentSpeed = LiveUtils.GetNotesSpeedThousandValue( _currentSpeed );
			// In everything mode all songs are reset through the option, not only this one.
			if( _everythingMode ) {
				SingletonMonoBehaviour<LocalData>.instance.option.ResetSongSpeed();
			}
			else {
				SingletonMonoBehaviour<LocalData>.instance.option.songSpeedDictionary[_liveDetailId] = _currentSpeed;
			}
			SingletonMonoBehaviour<LocalData>.instance.option.SaveSpeedSetting();
			UpdateSpeedLabel();
		}

		//********************************
		//! @brief	ミラー設定のタブを切り替える
		//********************************
		void SelectMirrorTab( bool show )
		{
			// true maps to tab 1 and false to tab 2; the cut-in, effect and combo helpers use the
			// same mapping.
			if( show ) {
				_mirrorSetting.SelectTab( 1 );
			}
			else {
				_mirrorSetting.SelectTab( 2 );
			}
		}

		//********************************
		//! @brief	ミラーのオンボタン押下時
		//********************************
		public void OnTouchMirrorOnButton()
		{
			_mirror = true;
			SelectMirrorTab( _mirror );
		}

		//********************************
		//! @brief	ミラーのオフボタン押下時
		//********************************
		public void OnTouchMirrorOffButton()
		{
			_mirror = false;
			SelectMirrorTab( _mirror );
		}

		//********************************
		//! @brief	カットイン設定のタブを切り替える
		//********************************
		void SelectCutInTab( bool show )
		{
			if( show ) {
				_directorSetting.SelectCutInTab( 1 );
			}
			else {
				_directorSetting.SelectCutInTab( 2 );
			}
		}

		//********************************
		//! @brief	ノーツライン設定のタブを切り替える
		//********************************
		void SelectNoteLineTab( bool show )
		{
			// Inverted mapping: a small note line (true) selects tab 2.
			if( show ) {
				_noteLineSetting.SelectTab( 2 );
			}
			else {
				_noteLineSetting.SelectTab( 1 );
			}
		}

		//********************************
		//! @brief	ノーツラインのオンボタン押下時
		//********************************
		public void OnTouchNoteLineOnButton()
		{
			// The On button turns off the small line, and the Off button turns it on.
			_smallNoteLine = false;
			SelectNoteLineTab( _smallNoteLine );
		}

		//********************************
		//! @brief	ノーツラインのオフボタン押下時
		//********************************
		public void OnTouchNoteLineOffButton()
		{
			_smallNoteLine = true;
			SelectNoteLineTab( _smallNoteLine );
		}

		//********************************
		//! @brief	カットインのオンボタン押下時
		//********************************
		public void OnTouchCutInOnButton()
		{
			_cutin = true;
			SelectCutInTab( _cutin );
		}

		//********************************
		//! @brief	カットインのオフボタン押下時
		//********************************
		public void OnTouchCutInOffButton()
		{
			_cutin = false;
			SelectCutInTab( _cutin );
		}

		//********************************
		//! @brief	エフェクト設定のタブを切り替える
		//********************************
		void SelectEffectTab( bool show )
		{
			if( show ) {
				_directorSetting.SelectEffectTab( 1 );
			}
			else {
				_directorSetting.SelectEffectTab( 2 );
			}
		}

		//********************************
		//! @brief	エフェクトのオンボタン押下時
		//********************************
		public void OnTouchEffectOnButton()
		{
			_effect = true;
			SelectEffectTab( _effect );
		}

		//********************************
		//! @brief	エフェクトのオフボタン押下時
		//********************************
		public void OnTouchEffectOffButton()
		{
			_effect = false;
			SelectEffectTab( _effect );
		}

		//********************************
		//! @brief	コンボ表示設定のタブを切り替える
		//********************************
		void SelectComboTab( bool show )
		{
			if( show ) {
				_directorSetting.SelectComboTab( 1 );
			}
			else {
				_directorSetting.SelectComboTab( 2 );
			}
		}

		//********************************
		//! @brief	コンボ表示のオンボタン押下時
		//********************************
		public void OnTouchComboNormalOnButton()
		{
			_combo = true;
			SelectComboTab( _combo );
		}

		//********************************
		//! @brief	コンボ表示のオフボタン押下時
		//********************************
		public void OnTouchComboNormalOffButton()
		{
			_combo = false;
			SelectComboTab( _combo );
		}

		/// <summary>
		/// The base scaling runs first, then the slider thumb goes back to its recorded position.
		/// </summary>
		public override void OnScaling()
		{
			base.OnScaling();
			_delaySlider.OnScaling();
		}

		/// <summary>
		/// Delay steps go through DalaySlider, which clamps to ±50 and plays the change sound.
		/// </summary>
		public void OnTouchAddDelay()
		{
			_delaySlider.Add();
		}

		public void OnTouchSubDelay()
		{
			_delaySlider.Sub();
		}

		/// <summary>
		/// Uses _popup from SettingBase.
		/// </summary>
		public void OnTouchTutorial()
		{
			_popup.GotoTutolialLive();
		}

		//********************************
		//! @brief	スライダーの値が変わった時に呼ばれる
		//! @param	なし
		//********************************
		public void OnChangeVolume()
		{
			_delaySlider.OnChangeGauge();
		}

		//********************************
		//! @brief	オートチューニング画面へ
		//! @param	なし
		//********************************
		public void OnTouchSettingDelay()
		{
			LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;

			// If any volume is zero or muted, a confirmation popup comes first and the sound test
			// opens from its callback; otherwise it opens straight away.
			if( option.bgmVolume == 0 || option.seVolume == 0 || option.muteBgm || option.muteSe ) {
				string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0027 );
				string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0059 );

				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup( title, message, Popup.eButtonType.OK_CANCEL,
					POPUP_DEPTH, POPUP_SORT_ORDER, () => { _popup.GotoSoundGapTest(); } );
			}
			else {
				_popup.GotoSoundGapTest();
			}
		}

		public void OnTouchResetDalay()
		{
			_delaySlider.Reset();
		}

		//********************************
		//! @brief	OKボタンを押された時に呼び出される
		//! @param	なし
		//********************************
		public override void OnPressOk()
		{
			// Writes only after the section has been opened; otherwise only the base handling
			// runs.
			if( _isOpen ) {
				LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;

				// Speed is saved only in song mode: everything mode applies it to all songs,
				// otherwise only this song's entry is set.
				if( _liveDetailId != 0 ) {
					if( _everythingMode ) {
						option.SetSongSpeedAll( _currentSpeed );
					}
					else {
						option.songSpeedDictionary[_liveDetailId] = _currentSpeed;
					}
				}

				option.isMirror = _mirror;
				
				option.showCutin = _cutin;

				option.isEffect = _effect;

				option.isComboNormal = _combo;

				option.isSmallNoteLine = _smallNoteLine;

				// The note type is saved by the helper from whichever entry is selected.
				if( _noteTypeSetting != null ) {
					_noteTypeSetting.OnPushOK();
				}

				option.isDisplaySpeedPopup = _isDisplaySpeedPopup;

				// The delay is saved and then read back from the option into AudioManager as an
				// int.
				option.delayTime = _delaySlider.delayTime;
				SingletonMonoBehaviour<AudioManager>.instance.delayTime = (int)SingletonMonoBehaviour<LocalData>.instance.option.delayTime;

				option.isAndroidBackKey = _androidBackKeySwitch.status;

				option.isIdolCenter = _idolCenter;
			}

			// Base handling runs last, after every option field has been written.
			base.OnPressOk();
		}

		public override void OnPressCancel()
		{
			// Clearing the flag makes the next InitParam reload the saved options, which discards
			// the unsaved edits.
			_isOpen = false;
			base.OnPressCancel();
		}

		//********************************
		//! @brief	戻るキー押下状態の処理を切替する
		//! @param	obj		押されたボタン
		//********************************
		public void OnClickAndroidBackKeySwitch( GameObject obj )
		{
			// Only the object named "_btnOn" selects on; any other object name selects off.
			if( obj != null && _androidBackKeySwitch != null ) {
				_androidBackKeySwitch.AndroidBackKeySwitching( obj.name == "_btnOn" );
			}
		}
		
		/// <summary>
		/// Inverts the local flag and redraws the check box; it is saved only on OK.
		/// </summary>
		public void OnTouchCenterButton()
		{
			_idolCenter = !_idolCenter;
			_idolDisplay.OnTouchCenterButton( _idolCenter );
		}
	}
}
