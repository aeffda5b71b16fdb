/*
 * Controls a filter popup with two tabs, status and idol name, switched by a button instantiated
 * in Init. The text field's change events report through InputEnableCallback whether the typed
 * text is long enough to search; submitted text is cleaned and cut to LIMIT_INPUT_LENGTH
 * characters. Each tab switch shows one search group and hides the other. GetFilterType turns the
 * selected radio index into a MissionPanel.StatusFilter value.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Cute;

namespace Stage
{
public class MissionFilterPopup : MonoBehaviour {

	/// <summary>
	/// Limit applied on submit. For example, a 12-character entry keeps its first 10 characters.
	/// </summary>
	private const int		LIMIT_INPUT_LENGTH = 10;
	private const int		INPUT_TRANSLATION_BUFFER_SIZE = 10;

	SwitchButton			_switchButtonClass;
	[SerializeField]		GameObject		_switchButton;
	[SerializeField]		GameObject		_switchButtonParent;

	public enum eTabStatus{
		Status,
		IdolName,
	}

	eTabStatus				_nowTabStatus;

	
	//--------------------
	//名前検索
	//--------------------
	[SerializeField]	StageUIInput		_searchInput;
	[SerializeField]	UILabel				_labelFilterString;


	//--------------------
	//ステータス検索
	//--------------------
	[SerializeField]	RadioButton			_filterRadioButton;

	//--------------------
	//対象オブジェクト
	//--------------------
	[SerializeField]	GameObject			_idolNameSearchObjects;
	[SerializeField]	GameObject			_idolStatusSearchObjects;

	/// <summary>
	/// Receives true when searching should be allowed and false when it should not. Assign it
	/// before Reset or a tab switch, because ChangeToStatusTab calls it without a null check.
	/// </summary>
	public CallbackButtonFunc	InputEnableCallback;

	//=================================
	//外部参照用
	//=================================
	public eTabStatus nowTabStatus	{get { return _nowTabStatus; } }
	public string labelFilterString { get { return _labelFilterString.text; } }

	

	//=================================
	//初期化
	//=================================
	public void Init()
	{

		//スイッチボタン
		MasterDataManager md = SingletonMonoBehaviour<MasterDataManager>.instance;
		GameObject button = GameObject.Instantiate(_switchButton);
		button.transform.SetParent(_switchButtonParent.transform);
		button.transform.localScale = Vector3.one;
		button.transform.localPosition = Vector3.zero;
		_switchButtonClass					= button.GetComponent<SwitchButton>();

		// Index 0 is the status tab, matching its text and callback set below and the Status value
		// used by Reset.
		_switchButtonClass.defaultActiveIndex = 0;

		_switchButtonClass.SetText(0, md.GetStaticText(StaticText.TextId.Mission0043));		//ステータス
		_switchButtonClass.SetText(1, md.GetStaticText(StaticText.TextId.Album0012));		//アイドル名

		_switchButtonClass.Init();

		eTabStatus no = eTabStatus.IdolName;
		// The delegate finds the private method by its name, so renaming PushSwitchButton breaks
		// the button without a compile error.
		EventDelegate idolNameTabCallback = new EventDelegate(this, "PushSwitchButton");
		idolNameTabCallback.parameters[0].value = no;
		_switchButtonClass.SetCallbackFunc(1, idolNameTabCallback);

		no = eTabStatus.Status;
		EventDelegate statusTabCallback = new EventDelegate(this, "PushSwitchButton");
		statusTabCallback.parameters[0].value = no;
		_switchButtonClass.SetCallbackFunc(0, statusTabCallback);
		
		//イベントを設定
        EventDelegate ed_change = new EventDelegate(this, "ChangeInputString");
        EventDelegate ed_change_text = new EventDelegate(this, "ChangeText");
        EventDelegate ed_submit = new EventDelegate(this, "SubmitInput");
		// On each change the length check runs first, then the clean-up in ChangeText.
		_searchInput.onChange.Add(ed_change);
		_searchInput.onChange.Add(ed_change_text);
		_searchInput.onSubmit.Add(ed_submit);

		// Reset later selects index 2 of this radio group.
		_filterRadioButton.Init(2);
	}

	//=================================
	/// <summary>
	/// 入力文字列の有効確認
	/// </summary>
	//=================================
	private void CheckText()
	{
		// Converts the text with the shared utility, then removes every newline so the filter
		// stays on one line.
		_searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);

		Regex r = new Regex("\n");
		_searchInput.value = r.Replace(_searchInput.value, string.Empty);
		
	}

	private void ChangeText()
	{
		// Skips cleaning while the field has focus, so typing is not rewritten mid-edit. Cleaning
		// happens once focus is lost or on submit.
		if(_searchInput.isSelected == true) { return; }

		CheckText();
	}
	
	public void SubmitInput()
	{
		// Converted before truncation so the limit applies to the converted text. CheckText
		// afterwards removes newlines, which can shorten it further.
		_searchInput.value = Cute.Utility.ConvertInputText(_searchInput.value);


		if (_searchInput.value.Length > LIMIT_INPUT_LENGTH)
		{
			_searchInput.value = _searchInput.value.Substring(0, LIMIT_INPUT_LENGTH);
		}

		CheckText();
	}

	//=================================
	//スイッチボタンを押したら
	//=================================
	private void PushSwitchButton(eTabStatus tabStatus)
	{
		//同じなら通さない
		if(_nowTabStatus == tabStatus) return;

		_nowTabStatus = tabStatus;

		if(tabStatus == eTabStatus.IdolName){
			ChangeToIdolNameTab();
		}else{
			ChangeToStatusTab();
		}

		SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
	}

	//===================================
	//ステータスタブに表示切り替え
	//===================================
	private void ChangeToStatusTab()
	{
		_idolNameSearchObjects.SetActive(false);
		_idolStatusSearchObjects.SetActive(true);

		InputEnableCallback(true);
	}

	//===================================
	//名前タブに表示切り替え
	//===================================
	private void ChangeToIdolNameTab()
	{
		_idolStatusSearchObjects.SetActive(false);
		_idolNameSearchObjects.SetActive(true);

		// Runs after _nowTabStatus is set to IdolName, so a search text of one character or less
		// disables input at once.
		ResetNameSearch();
	}

	//===================================
	//外部参照用
	//===================================
	//リセット
	public void Reset()
	{
		// Sets the state directly rather than through PushSwitchButton, so no sound plays.
		_nowTabStatus = eTabStatus.Status;
		_switchButtonClass.activeIndex = 0;

		ChangeToStatusTab();
	
		// Has no effect here because the tab is already Status. Only the status radio is actually
		// reset.
		ResetNameSearch();
		ResetStatusSearch();
	}

	//名前検索リセット
	public void ResetNameSearch()
	{
		// Disables input only on the name tab and only when the text has 0 or 1 characters;
		// otherwise the callback's last state is kept.
		if(InputEnableCallback != null && _nowTabStatus == eTabStatus.IdolName && _labelFilterString.text.Length <= 1)
		{
			InputEnableCallback(false);
		}
	}

	//ステータス検索リセット
	private void ResetStatusSearch()
	{
		_filterRadioButton.selectIndex = 2;
	}

	//入力が変更された時に呼ばれる
	private void ChangeInputString()
	{
		// Reads the label rather than the input value. For example, "a" sends false and "ab" sends
		// true.
		if(_labelFilterString.text.Length > 1)
		{
			if(InputEnableCallback != null)
			{
				InputEnableCallback(true);
			}
		}
		else if(InputEnableCallback != null)
		{
			InputEnableCallback(false);
		}
	}
	
	//================================
	//検索・フィルタリング
	//================================
	//ステータスフィルタリング
	public MissionPanel.StatusFilter GetFilterType()
	{
		// Casts the radio index directly, so the radio order must match the StatusFilter values.
		return (MissionPanel.StatusFilter)_filterRadioButton.selectIndex;
	}
	//入力した確定ボタンを押して有効になる検索
	public delegate void CallbackButtonFunc(bool flag);

}

}
