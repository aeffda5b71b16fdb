/*
 * Runs a tour title input popup. Init sets the keyboard type, turns off validation and fills the
 * labels. Update removes line feeds from the input whenever its length changes. The getters expose
 * the input, the default-name label and the StageUIInput on the frame.
 */
namespace Stage
{
	using System;
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// ツアータイトル入力ポップアップ.
/// </summary>
public class TourTitleEditPopup : MonoBehaviour
{
	private const int MASTER_STRING_TITLE = 132;
	private const int MASTER_STRING_EXPLAIN = 133;
	private const int MASTER_STRING_LIMIT_STRING = 127;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _explainLabel;

	[SerializeField]
	private UIInput _mInput;

	[SerializeField]
	private UILabel _mName;

	[SerializeField]
	private UILabel _limitCharaLabel;

	[SerializeField]
	private GameObject frame;

	private int inputLength;

	public void Init()
	{
		_mInput.keyboardType = UIInput.KeyboardType.Default;
		_mInput.validation = UIInput.Validation.None;

		_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_TITLE);
		_explainLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_EXPLAIN);
		_limitCharaLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_LIMIT_STRING);
	}

	private void Update()
	{
		// Only a length change triggers a scan. Typing "ab" followed by a line feed records 3 and
		// strips the text to "ab"; on the next frame 2 differs from 3, so 2 is recorded and
		// nothing is removed.
		if (inputLength != _mInput.value.Length)
		{
			inputLength = _mInput.value.Length;
			// 改行を弾く
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("\n");
			_mInput.value = r.Replace(_mInput.value, string.Empty);
		}
	}

	public StageUIInput GetStageUIInput()
	{
		// Reads the component from the frame object on each call.
		return frame.GetComponent<StageUIInput>();
	}

	public UIInput GetInput()
	{
		return _mInput;
	}

	public UILabel GetDefaultName()
	{
		return _mName;
	}
}
}
