/*
 * Lets the user choose one of four display qualities and turn touch sound on or off. Depending on
 * where the popup was opened from, it reads and writes either the per-live temporary data or the
 * saved options. InitParam records that origin, loads the current values and redraws; the touch
 * handlers change only the working fields _selectQuality and _isTouchSound, and OnPressOk writes
 * them back. Start fills the quality button texts and, outside Commu, hides the Commu warning and
 * scrolling. QualityButton handles one radio button's sprite and gray-out, and TouchSoundSetting
 * handles the sound tabs.
 */
using UnityEngine;

namespace Stage
{
public class QualitySetting : SettingBase
{
	[System.Serializable]
	public class QualityButton
	{
		private const string OFF_BUTTON = "button_radio_off";
		private const string OFF_BUTTON_PRESSED = "button_radio_off_black";
		private const string ON_BUTTON = "button_radio_on";
		private const string ON_BUTTON_PRESSED = "button_radio_on_black";
		
		[SerializeField]
		private UILabel _nameLabel;
		[SerializeField]
		private StageButton2D _button;
		[SerializeField]
		private UILabel _title;
		[SerializeField]
		private UILabel _explain;
		
		/// <summary>
		/// Sets only the name and the explanation; the title label's text is left as it is, and
		/// Enable only recolors it.
		/// </summary>
		public void Init(string name, string explain)
		{
			this._nameLabel.text = name;
			this._explain.text = explain;
		}
		
		public void Enable(bool enable)
		{
			// Disabling turns off the button component and grays its sprite, title and
			// explanation; enabling restores them to white.
			this._button.enabled = enable;
			UISprite sprite = _button.GetComponent<UISprite>();
			Color color = Color.gray;
			if(enable)
			{
				color = Color.white;
			}
			sprite.color = color;
			this._title.color = color;
			this._explain.color = color;
		}
		
		public void CheckButton(bool check)
		{
			if(check)
			{
				this._button.normalSprite = ON_BUTTON;
				this._button.pressedSprite = ON_BUTTON_PRESSED;
			}
			else
			{
				this._button.normalSprite = OFF_BUTTON;
				this._button.pressedSprite = OFF_BUTTON_PRESSED;
			}
			// Right after the sprite change the GameObject is deactivated and reactivated, which
			// runs the button's OnDisable and OnEnable.
			this._button.gameObject.SetActive(false);
			this._button.gameObject.SetActive(true);
		}
	}
	
	[System.Serializable]
	public class TouchSoundSetting
	{
		[SerializeField]
		private GameObject _rootObject;
		[SerializeField]
		private UILabel _titleLabel;
		[SerializeField]
		private UILabel _explainLabel;
		[SerializeField]
		private StageButton2D _tab1Button;
		[SerializeField]
		private StageButton2D _tab2Button;
		
		public void Init()
		{
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			
			// The whole touch-sound block is hidden when the live is an MV and the current view is
			// not Menu_Top.
			if (tempData.liveTemp.isMV && (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Menu_Top) && _rootObject != null)
			{
				_rootObject.SetActive (false);	
			}

			// Without a first tab button the labels stay unset, and SelectTab does nothing either.
			if (_tab1Button == null)
			{
				return;
			}
			
			this._titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0030);
			this._explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0031);
		}
		
		public void SelectTab(int tab)
		{
			if (_tab1Button == null)
			{
				return;
			}
			// Tab 1 hides the first button and shows the second; any other value shows the first
			// and hides the second.
			if (tab == 1)
			{
				this._tab1Button.gameObject.SetActive(false);
				this._tab2Button.gameObject.SetActive(true);
			}
			else
			{
				this._tab2Button.gameObject.SetActive(false);
				this._tab1Button.gameObject.SetActive(true);
			}
		}
	}
	
	[SerializeField]
	private bool _isTutolial;
	[SerializeField]
	private UILabel _qualityTitleLabel;
	[SerializeField]
	private QualityButton[] _buttons;
	[SerializeField]
	private UILabel _tutorialTopLabel;
	[SerializeField]
	private UILabel _tutorialInfoLabel;
	[SerializeField]
	private TouchSoundSetting _touchSoundSettings;
	[SerializeField]
	private UILabel _commuQualityWarningLabel;
	[SerializeField]
	private GameObject _commuQualityWarning;
	[SerializeField]
	private UIScrollView _scrollview;
	[SerializeField]
	private UIScrollBar _scrollbar;
	
	private SettingPopup.eDispFrom _dispFrom;
	/// <summary>
	/// These hold 3D and touch sound on until InitParam reads the real values.
	/// </summary>
	private LocalData.OptionData.eQualityType _selectQuality = LocalData.OptionData.eQualityType.Quality3D;
	private bool _isTouchSound = true;
	
	/// <summary>
	/// Expects at least four entries in _buttons, in the order 3D, 3D light, 2D, 2D light, matching
	/// the slots in UpdateQuality. _dispFrom is read here, so the Commu check depends on InitParam
	/// having run; before that, _dispFrom holds the enum's default value.
	/// </summary>
	private void Start()
	{
		this._qualityTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0021);
		
		this._buttons[0].Init(
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0022),
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0026)
			);
		this._buttons[1].Init(
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0023),
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0027)
			);
		this._buttons[2].Init(
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0024),
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0028)
			);
		this._buttons[3].Init(
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0025),
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0029)
			);
		_touchSoundSettings.Init();

		//Commu only.
		if(_dispFrom != SettingPopup.eDispFrom.Commu)
		{
			// Outside Commu the warning, scroll bar and scroll view are switched off.
			if(_commuQualityWarning != null)
			{
				_commuQualityWarning.SetActive(false);
			}
			
			if(_scrollbar != null)
			{
				_scrollbar.gameObject.SetActive(false);
			}
			
			if(_scrollview != null)
			{
				_scrollview.enabled = false;
			}
		}
	}
	
	public override void InitParam(SettingPopup popup)
	{
		base.InitParam(popup);
		
		this._dispFrom = popup.dispFrom;
		
		//Commu only.
		if(_dispFrom == SettingPopup.eDispFrom.Commu)
		{
			// Commu always starts with touch sound on and writes that straight to the temporary
			// live data, not to the saved options.
			_commuQualityWarning.SetActive(true);
			_commuQualityWarningLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0091);
			_scrollview.enabled = true;
			_scrollbar.gameObject.SetActive(true);
			StageUtil.SetCommuLiveQuality();
			_isTouchSound = true;
			SingletonMonoBehaviour<TempData>.instance.liveTemp._isTouchSound = _isTouchSound;
			this.SelectTab(_isTouchSound);
		}
		else
		{
			_isTouchSound = SingletonMonoBehaviour<LocalData>.instance.option.isTouchSound;
			this.SelectTab(_isTouchSound);
		}
		
		// Live and Commu read the per-play quality from TempData, and any other origin reads the
		// saved option; OnPressOk writes back to the same place.
		if(_dispFrom == SettingPopup.eDispFrom.Live || _dispFrom == SettingPopup.eDispFrom.Commu)
		{
			this._selectQuality = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
		}
		else
		{
			this._selectQuality = SingletonMonoBehaviour<LocalData>.instance.option.quality;
		}
		
		if(_tutorialTopLabel != null)
		{
			// The quality name reuses the button text ids, and a value outside the four cases
			// leaves it empty.
			string quality = string.Empty;
			switch(_selectQuality)
			{
			case LocalData.OptionData.eQualityType.Quality2D:
				quality = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0024);
				break;
			case LocalData.OptionData.eQualityType.Quality2D_Light:
				quality = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0025);
				break;
			case LocalData.OptionData.eQualityType.Quality3D:
				quality = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0022);
				break;
			case LocalData.OptionData.eQualityType.Quality3D_Light:
				quality = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0023);
				break;
			}
			this._tutorialTopLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0032), quality);
			this._tutorialInfoLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0033);
		}

		UpdateQuality();
	}
	
	private void UpdateQuality()
	{
		// Maps the enum to a button slot. For example, Quality2D gives 2, so button 2 is checked
		// and buttons 0, 1 and 3 are unchecked. An unknown value falls back to slot 0.
		int selectQualityIndex = 0;
		switch(_selectQuality)
		{
		case LocalData.OptionData.eQualityType.Quality3D:
			selectQualityIndex = 0;
			break;
		case LocalData.OptionData.eQualityType.Quality3D_Light:
			selectQualityIndex = 1;
			break;
		case LocalData.OptionData.eQualityType.Quality2D:
			selectQualityIndex = 2;
			break;
		case LocalData.OptionData.eQualityType.Quality2D_Light:
			selectQualityIndex = 3;
			break;
		}
		
		int count = this._buttons.Length;
		for(int i=0; i<count; ++i)
		{
			if(selectQualityIndex == i)
			{
				this._buttons[i].CheckButton(true);
				// In tutorial mode only the selected button stays enabled, and the rest are grayed
				// out.
				if(this._isTutolial)
				{
				this._buttons[i].Enable(true);
				}
			}
			else
			{
				this._buttons[i].CheckButton(false);
				if(this._isTutolial)
				{
				this._buttons[i].Enable(false);
				}
			}
		}
	}
	
	public void OnTouchQuality3D()
	{
		this._selectQuality = LocalData.OptionData.eQualityType.Quality3D;
		this.UpdateQuality();
	}
	
	public void OnTouchQuality3DLight()
	{
		this._selectQuality = LocalData.OptionData.eQualityType.Quality3D_Light;
		this.UpdateQuality();
	}
	
	public void OnTouchQuality2D()
	{
		this._selectQuality = LocalData.OptionData.eQualityType.Quality2D;
		this.UpdateQuality();
	}
	
	public void OnTouchQuality2DLight()
	{
		this._selectQuality = LocalData.OptionData.eQualityType.Quality2D_Light;
		this.UpdateQuality();
	}
	
	public LocalData.OptionData.eQualityType GetSelectQuality()
	{
		return this._selectQuality;
	}
	
	public void OnTouchTouchSoundOn()
	{
		_isTouchSound = true;
		this.SelectTab(_isTouchSound);
	}
	
	public void OnTouchTouchSoundOff()
	{
		_isTouchSound = false;
		this.SelectTab(_isTouchSound);
	}
	
	/// <summary>
	/// On maps to tab 1 and off maps to tab 2, so turning touch sound on hides _tab1Button and
	/// shows _tab2Button.
	/// </summary>
	private void SelectTab(bool show)
	{
		if(show)
		{
			_touchSoundSettings.SelectTab(1);
		}
		else
		{
			_touchSoundSettings.SelectTab(2);
		}
	}
	
	public override void OnPressOk()
	{
		if(_dispFrom == SettingPopup.eDispFrom.Live || _dispFrom == SettingPopup.eDispFrom.Commu)
		{
			SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality = this._selectQuality;
		}
		else
		{
			SingletonMonoBehaviour<LocalData>.instance.option.quality = this._selectQuality;
		}
		
		// Touch sound goes to TempData only for Commu. A Live origin saves it to the options, even
		// though its quality went to TempData.
		if(_dispFrom == SettingPopup.eDispFrom.Commu)
		{
			SingletonMonoBehaviour<TempData>.instance.liveTemp._isTouchSound = _isTouchSound;
		}
		else
		{
			SingletonMonoBehaviour<LocalData>.instance.option.isTouchSound = _isTouchSound;
		}
		
		base.OnPressOk();
	}
	
	public override void OnPressCancel()
	{
		// Nothing is written back, so the stored quality and touch sound stay as they were;
		// InitParam reloads them the next time.
		base.OnPressCancel();
	}
}
}
