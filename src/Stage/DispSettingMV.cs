/*
 * Shows the MV display options (lyrics, confetti, image filter and frame rate), fills them from
 * the stored option data on first open, and writes the chosen values back when OK is pressed.
 * InitParam loads the widgets once; after that _isOpen blocks reloading until OnPressCancel clears
 * it, so repeated opens keep what the user has touched. The touch handlers only change widget
 * state, and nothing reaches LocalData until OnPressOk, and then only while _isOpen is set.
 * Confetti and image filter are disabled by the GPU quality level or when the stored MV quality is
 * not the 3D type.
 */
using UnityEngine;

namespace Stage
{
public class DispSettingMV : SettingBase
{
	/// <summary>
	/// Indexes into each setting's userCtrlGameObjects; both enums use the same values, so each
	/// list must hold the 3D-default info object at slot 0 and the unsupported-model info object at
	/// slot 1.
	/// </summary>
	private enum ConfettiWidget : int
	{	InfoText3DDefault = 0
	,	InfoTextNoSupportModel
	}

	private enum ImageFilterWidget : int
	{	InfoText3DDefault = 0
	,	InfoTextNoSupportModel
	}
	
	private const float HEIGHT_OFFSET = 358f;

	[SerializeField]
	private UIScrollBar _scrollBar;
	[SerializeField]
	private SwitchSetting _lyricsSetting;
	[SerializeField]
	private SwitchSetting _confettiSetting;
	[SerializeField]
	private RadioSetting _imageFilterSetting;
	[SerializeField]
	private RadioSetting _fpsSetting;

	//Parent側で複数回OpenPopupされている間、SettingがSetされない仕様のため.
	private bool _isOpen;

	void OnEnable()
	{
		// The scroll position goes back to its start each time the panel is enabled.
		_scrollBar.value = 0f;
	}

	/// <summary>
	/// パラメータ初期化.
	/// </summary>
	public override void InitParam(SettingPopup popup)
	{
		base.InitParam(popup);

		SetParamFromLocalData(popup);
	}

	/// <summary>
	/// 初期値の取得.
	/// </summary>
	private void SetParamFromLocalData(SettingPopup popup)
	{
		if (_isOpen)
		{
			return;
		}

		//初期値の取得
		LocalData.OptionData data = SingletonMonoBehaviour<LocalData>.instance.option;
		Cute.QualityManager.GPUQualityLevel level = Cute.QualityManager.GetGPUQualityLevel();

		//Button setSprite
		_lyricsSetting.setDefaultText(SwitchSetting.TextType.LyricsText);
		_confettiSetting.setDefaultText(SwitchSetting.TextType.ConfettiText);
		_imageFilterSetting.setDefaultText(RadioSetting.TextType.FilterText);
		_fpsSetting.setDefaultText(RadioSetting.TextType.FpsText);

		//Confetti
		if(level == Cute.QualityManager.GPUQualityLevel.Level_0)
		{
			// Level_0 disables the switch and hides the 3D-default info object, which leaves the
			// unsupported-model info visible. A non-3D MV quality disables it and hides the other
			// object instead. Otherwise both info objects are hidden and the switch stays enabled.
			_confettiSetting.setEnable(false);
			_confettiSetting.userCtrlGameObjects[(int)ConfettiWidget.InfoText3DDefault].SetActive(false);
		}
		else if(data.mv_quality != LocalData.OptionData.eQualityType.Quality3D)
		{
			_confettiSetting.setEnable(false);
			_confettiSetting.userCtrlGameObjects[(int)ConfettiWidget.InfoTextNoSupportModel].SetActive(false);
		}
		else
		{
			_confettiSetting.userCtrlGameObjects[(int)ConfettiWidget.InfoText3DDefault].SetActive(false);
			_confettiSetting.userCtrlGameObjects[(int)ConfettiWidget.InfoTextNoSupportModel].SetActive(false);
		}

		//Quality design
		if(
		   level == Cute.QualityManager.GPUQualityLevel.Level_0
		   || level == Cute.QualityManager.GPUQualityLevel.Level_2
		   || !Cute.QualityManager.isAvailablePostEffect())
		{
			// The filter also takes this first branch at Level_2 or when post effects are
			// unavailable, which the confetti check does not consider. Each branch hides the info
			// objects in the same way as for confetti.
			_imageFilterSetting.userCtrlGameObjects[(int)ImageFilterWidget.InfoText3DDefault].SetActive(false);
			_imageFilterSetting.setEnable(false);
		}
		else if(data.mv_quality != LocalData.OptionData.eQualityType.Quality3D)
		{
			_imageFilterSetting.userCtrlGameObjects[(int)ImageFilterWidget.InfoTextNoSupportModel].SetActive(false);
			_imageFilterSetting.setEnable(false);
		}
		else
		{
			_imageFilterSetting.userCtrlGameObjects[(int)ImageFilterWidget.InfoText3DDefault].SetActive(false);
			_imageFilterSetting.userCtrlGameObjects[(int)ImageFilterWidget.InfoTextNoSupportModel].SetActive(false);
		}

		//Set selected button
		_lyricsSetting.selectTab(data.mv_lyrics);
		_confettiSetting.selectTab(data.mv_confetti);
		// Stored filter values run one above the radio indices, so a stored value of 2 checks
		// button 1, the soft filter, and OnPressOk adds the one back. Frame rate maps directly, so
		// eFpsType 0 checks button 0, the 60 fps button.
		_imageFilterSetting.checkButton((int)data.mv_image_filter - 1);
		_fpsSetting.checkButton((int)data.mv_fps);

		_isOpen = true;
	}

	/// <summary>
	/// デフォルトボタンを押した時の処理
	/// </summary>
	public void OnTouchResetButton()
	{
	}

	public void OnTouchLyricsOnButton()
	{
		_lyricsSetting.selectTab(true);
	}

	public void OnTouchLyricsOffButton()
	{
		_lyricsSetting.selectTab(false);
	}

	public void OnTouchConfettiOnButton()
	{
		_confettiSetting.selectTab(true);
	}

	public void OnTouchConfettiOffButton()
	{
		_confettiSetting.selectTab(false);
	}

	public void OnTouchImageFitlerDefaultButton()
	{
		_imageFilterSetting.checkButton(0);
	}

	public void OnTouchImageFitlerSoftButton()
	{
		_imageFilterSetting.checkButton(1);
	}

	public void OnTouchFps60Button()
	{
		_fpsSetting.checkButton(0);
	}

	public void OnTouchFps30Button()
	{
		_fpsSetting.checkButton(1);
	}
	
	/// <summary>
	/// 確定ボタンが押された時の処理
	/// </summary>
	public override void OnPressOk()
	{
		if (_isOpen)
		{
			LocalData.OptionData data = SingletonMonoBehaviour<LocalData>.instance.option;

			//入力された値をLocalData情報へ入れる
			data.mv_lyrics = _lyricsSetting.flag;
			data.mv_confetti = _confettiSetting.flag;
			data.mv_image_filter = (PostEffectLive3D.FilterType)(_imageFilterSetting.id + 1);
			data.mv_fps = (LocalData.OptionData.eFpsType)_fpsSetting.id;
		}

		base.OnPressOk();
	}
	
	/// <summary>
	/// キャンセルボタンが押された時の処理
	/// </summary>
	public override void OnPressCancel()
	{
		_isOpen = false;
		base.OnPressCancel();
	}
}
}
