/*
 * Shows one potential type as a level, four per-rarity parameter values and a pending level
 * increase, driven by plus and minus buttons. Init must run first because it stores the type and
 * master data manager that GetPotentialParamerter reads. SetPotentialData then sets the baseline
 * level and values and resets the pending increase. Each button press recomputes the values for
 * baseline plus pending, highlights any that exceed the baseline, and passes the type and
 * resulting level to the matching callback. The total is capped at 10.
 */
using UnityEngine;
using System;

namespace Stage{
public class MemberPotentialPlate : MonoBehaviour {
		
	/// <summary>
	/// Icon sprite name built from the potential type plus one in two digits: an enum value of 2
	/// gives icon_potential_03_01.
	/// </summary>
	private const string PATH_ICON = "icon_potential_{0:00}_01";
	private const string TEXT_RESET_LEVEL = "0";
	private const string TEXT_DEFAULT_PARAM = "[2D2D2D]+{0}[-]";
	private const string TEXT_UP_PARAM = "[2D2D2D]+[-][3DA1FE]{0}[-]";
	private const string TEXT_ADD_LEVEL = "+{0}";
	private const int MINIMUM_POTENTIAL_LEVEL = 0;

	[SerializeField] 
	UISprite _spriteIcon;

	[SerializeField] 
	UILabel _labelLevel;
	
	[SerializeField] 
	UILabel _labelNStatus;
	
	[SerializeField] 
	UILabel _labelRStatus;
	
	[SerializeField] 
	UILabel _labelSrStatus;
	
	[SerializeField] 
	UILabel _labelSsrStatus;
	
	[SerializeField] 
	UILabel _labelAddLevel;
	
	[SerializeField] 
	StageButton2D _buttonMinus;
	
	[SerializeField] 
	StageButton2D _buttonPlus;

	GameDefine.ePotentialType _potentialType;
	int _currentLevel;
	int _addLevel;
	
	Action<GameDefine.ePotentialType,int> _callbackPlus = null;
	Action<GameDefine.ePotentialType,int> _callbackMinus = null;

	MasterDataManager _masterDataManager;
	/// <summary>
	/// Baseline values at the current level; SetParamLabel compares against them to decide which
	/// values are highlighted.
	/// </summary>
	int _currentParamRare1;
	int _currentParamRare3;
	int _currentParamRare5;
	int _currentParamRare7;

	MemberPotentialManager.MemberPotentialData _memberPotentialData;

	public int addLevel{get{return _addLevel;}}

	public void Init(GameDefine.ePotentialType pType,Action<GameDefine.ePotentialType,int> callbackPlus,Action<GameDefine.ePotentialType,int> callbackMinus)
	{
		_potentialType = pType;
		_callbackPlus = callbackPlus;
		_callbackMinus = callbackMinus;

		_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

		string path = string.Format(PATH_ICON,(int)_potentialType + 1);

		_spriteIcon.spriteName = path;
		ResourcesManager.ResizeUISprite(_spriteIcon);
		
		_labelLevel.text = TEXT_RESET_LEVEL;
		
		// Types other than the four listed keep the label's existing outline color.
		switch(_potentialType)
		{
			case GameDefine.ePotentialType.Vocal:
				_labelLevel.effectColor = TextDefine.GetColorData(TextDefine.eFontColor.OutLineRed);
				break;
			case GameDefine.ePotentialType.Dance:
				_labelLevel.effectColor = TextDefine.GetColorData(TextDefine.eFontColor.OutLineBlue);
				break;
			case GameDefine.ePotentialType.Visual:
				_labelLevel.effectColor = TextDefine.GetColorData(TextDefine.eFontColor.OutLineYellow);
				break;
			case GameDefine.ePotentialType.Life:
				_labelLevel.effectColor = TextDefine.GetColorData(TextDefine.eFontColor.OutLineGreen);
				break;
		}

		// With no arguments every value is 0, which never exceeds a baseline of 0 or more, so all
		// four labels read +0 unhighlighted.
		SetParamLabel();
	}

	public void SetPotentialData(int level,MemberPotentialManager.MemberPotentialData memberPotentialData)
	{
		_currentLevel = level;
		_memberPotentialData = memberPotentialData;

		_labelLevel.text = level.ToString();
		
		
		// The baseline is written to the fields before SetParamLabel, so these values compare
		// equal and show unhighlighted.
		GetPotentialParamerter(_currentLevel,out _currentParamRare1,out _currentParamRare3,out _currentParamRare5,out _currentParamRare7);

		SetParamLabel(
			_currentParamRare1,
			_currentParamRare3,
			_currentParamRare5,
			_currentParamRare7
		);

		// Must follow the assignment of _memberPotentialData, because the plus-button check reads
		// it.
		ResetAddPotentialLevelLabel();
	}

	public int GetAllReleaseLevel()
	{
		return _currentLevel + _addLevel;
	}

	public void OnClickPlus()
	{
		// Only the fixed ceiling of 10 is checked here; the releasable-level check in
		// SetPlusButton runs only on reset, and SetEnabledPlusButton lets the caller switch the
		// button.
		if(_currentLevel + _addLevel >= 10)
		{
			_buttonPlus.isEnabled = false;
			return;
		}

		if(!_buttonMinus.isEnabled)
		{
			_buttonMinus.isEnabled = true;
		}

		_addLevel++;

		// Example: baseline 8 with one pending level; a press makes pending 2, looks up level 10,
		// shows +2, disables plus and reports level 10.
		int nextLevel = _currentLevel + _addLevel;

		int param_rare1;
		int param_rare3;
		int param_rare5;
		int param_rare7;

		GetPotentialParamerter(nextLevel,out param_rare1,out param_rare3,out param_rare5,out param_rare7);
		SetParamLabel(param_rare1,param_rare3,param_rare5,param_rare7);
		
		_labelAddLevel.text = string.Format(TEXT_ADD_LEVEL, _addLevel);

		if(nextLevel >= 10)
		{
			_buttonPlus.isEnabled = false;
		}

		if(_callbackPlus != null) _callbackPlus(_potentialType,nextLevel);
	}

	public void OnClickMinus()
	{
		// With nothing pending, the press only disables the button, so pending never goes below 0.
		if(_addLevel <= MINIMUM_POTENTIAL_LEVEL)
		{
			_buttonMinus.isEnabled = false;
			return;
		}

		if(!_buttonPlus.isEnabled)
		{
			_buttonPlus.isEnabled = true;
		}

		_addLevel--;
		// Example: pending 1 drops to 0, so the values return to the baseline level, the label
		// reads 0, minus is disabled and the baseline level is reported.
		int nextLevel = _currentLevel + _addLevel;


		int param_rare1;
		int param_rare3;
		int param_rare5;
		int param_rare7;

		GetPotentialParamerter(nextLevel,out param_rare1,out param_rare3,out param_rare5,out param_rare7);
		
		SetParamLabel(param_rare1,param_rare3,param_rare5,param_rare7);
		if(_addLevel <= MINIMUM_POTENTIAL_LEVEL)
		{
			_labelAddLevel.text = TEXT_RESET_LEVEL;
		}
		else
		{
			_labelAddLevel.text = string.Format(TEXT_ADD_LEVEL,_addLevel);
		}

		if(_addLevel == MINIMUM_POTENTIAL_LEVEL)
		{
			_buttonMinus.isEnabled = false;
		}

		if(_callbackMinus != null) _callbackMinus(_potentialType,nextLevel);
	}

	//ボタンのOnOffを管理する
	public void SetEnabledPlusButton(bool enabled)
	{
		_buttonPlus.isEnabled = enabled;
	}


	void SetParamLabel(int rare1 = 0,int rare3 = 0,int rare5 = 0,int rare7 = 0)
	{
		
		// Each value above its baseline uses the highlighted format, and an equal or lower value
		// uses the default one; example: baseline 120 and new value 150 gives +150 with the number
		// highlighted.
		if(rare1 > _currentParamRare1)
		{
			_labelNStatus.text = string.Format(TEXT_UP_PARAM,rare1);
		}
		else
		{
			_labelNStatus.text = string.Format(TEXT_DEFAULT_PARAM,rare1);
		}

		if(rare3 > _currentParamRare3)
		{
			_labelRStatus.text = string.Format(TEXT_UP_PARAM,rare3);
		}
		else
		{
			_labelRStatus.text = string.Format(TEXT_DEFAULT_PARAM,rare3);
		}

		if(rare5 > _currentParamRare5)
		{
			_labelSrStatus.text = string.Format(TEXT_UP_PARAM,rare5);
		}
		else
		{
			_labelSrStatus.text = string.Format(TEXT_DEFAULT_PARAM,rare5);
		}

		if(rare7 > _currentParamRare7)
		{
			_labelSsrStatus.text = string.Format(TEXT_UP_PARAM,rare7);
		}
		else
		{
			_labelSsrStatus.text = string.Format(TEXT_DEFAULT_PARAM,rare7);
		}
	}

	/// <summary>
	/// 強化で指定したポテンシャルを+何上昇させるか表示させる
	/// </summary>
	void ResetAddPotentialLevelLabel()
	{
		_addLevel = MINIMUM_POTENTIAL_LEVEL;
		_labelAddLevel.text = TEXT_RESET_LEVEL;
		_labelAddLevel.color = TextDefine.GetColorData(TextDefine.eFontColor.White);
		SetPlusButton();
		_buttonMinus.isEnabled = false;
	}

	void SetPlusButton()
	{
		// Plus is enabled only when the baseline is below 10 and the character's summed potential
		// is below its releasable level; example: sum 12 and releasable 12 disables it.
		if(_currentLevel >= 10)
		{
			_buttonPlus.isEnabled = false;
			return;
		}

		int allPotential = (int)_memberPotentialData.GetAllPotential();
		int canUpPotential = (int)SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetCanReleasePotentialLevel((int)_memberPotentialData.charaId);

		if(allPotential >= canUpPotential)
		{
			_buttonPlus.isEnabled = false;
			return;
		}

		_buttonPlus.isEnabled = true;
	}

	private void GetPotentialParamerter(int level,out int rare1,out int rare3,out int rare5,out int rare7)
	{
		// Level 0 yields all zeros without a master table lookup; other levels are read from the
		// table for this potential type.
		if(level == MINIMUM_POTENTIAL_LEVEL)
		{
			rare1 = 0;
			rare3 = 0;
			rare5 = 0;
			rare7 = 0;
			return;
		}
		switch(_potentialType)
		{
			case GameDefine.ePotentialType.Vocal:
			{
				var data =	_masterDataManager.masterPotentialValueVo.Get(level);
				rare1 = data.valueRare1;
				rare3 = data.valueRare3;
				rare5 = data.valueRare5;
				rare7 = data.valueRare7;
			}
				break;
			case GameDefine.ePotentialType.Dance:
			{
				var data =	_masterDataManager.masterPotentialValueDa.Get(level);
				rare1 = data.valueRare1;
				rare3 = data.valueRare3;
				rare5 = data.valueRare5;
				rare7 = data.valueRare7;
			}
				break;
			case GameDefine.ePotentialType.Visual:
			{
				var data =	_masterDataManager.masterPotentialValueVi.Get(level);
				rare1 = data.valueRare1;
				rare3 = data.valueRare3;
				rare5 = data.valueRare5;
				rare7 = data.valueRare7;
			}
				break;
			case GameDefine.ePotentialType.Life:
			{
				var data =	_masterDataManager.masterPotentialValueLi.Get(level);
				rare1 = data.valueRare1;
				rare3 = data.valueRare3;
				rare5 = data.valueRare5;
				rare7 = data.valueRare7;
			}
				break;
			// Unlisted types yield zeros, so the out parameters are always assigned.
			default:
				rare1 = 0;
				rare3 = 0;
				rare5 = 0;
				rare7 = 0;
				break;
		}
	}
}
}
