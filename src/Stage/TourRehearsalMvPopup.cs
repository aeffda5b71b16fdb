/*
 * Runs a popup with two tabs, rehearsal and MV, chosen by a switch button that it instantiates
 * itself. Init must run first: it sets the title, creates the switch button, shows the rehearsal
 * content and picks tour data from the open events. InitRehearsal fills in the ticket counts, but
 * only when Init found tour data. The two tab handlers swap the visible content, rebuild the
 * assigned Popup's buttons if one was given, and record the tab in state. SetJacket, SetTitle and
 * SetAttributeIcon write the same value into both tabs, so each tab shows the same music.
 */
namespace Stage
{
	using System.Collections.Generic;
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

public class TourRehearsalMvPopup : MonoBehaviour
{
	/// <summary>
	/// Indexes into the EventTour category of the master strings; each one is only passed to
	/// GetText.
	/// </summary>
	private const int INDEX_STR_POPUP_TITLE = 31;
	private const int INDEX_STR_SELECT_DIFFICULTY = 30;
	private const int INDEX_STR_PLAY_MV = 28;
	private const int INDEX_STR_ATTENTION_MV = 29;
	private const int INDEX_STR_TAB_REHEARSAL = 24;
	private const int INDEX_STR_AFTER_TICKET = 25;
	private const int INDEX_STR_ATTENTION_REHEARSAL_1 = 26;
	private const int INDEX_STR_ATTENTION_REHEARSAL_2 = 27;
	/// <summary>
	/// Local x and y given to the instantiated switch button; its z is left as instantiated.
	/// </summary>
	private const float SWITCH_BUTTON_POS_X = 322f;
	private const float SWITCH_BUTTON_POS_Y = 207f;
	private const float DIFFICULTY_ATTENTION_ICON_POS_X = -128f;
	private const float DIFFICULTY_ATTENTION_ICON_POS_Y = 0f;
	private const float DIFFICULTY_ATTENTION_TEXT_POS_X = 220f;
	private const float DIFFICULTY_ATTENTION_TEXT_POS_Y = 8f;
	/// <summary>
	/// OnClickMvButton writes these into the attention icon and text each time the MV tab opens,
	/// keeping their z.
	/// </summary>
	private const float MV_ATTENTION_ICON_POS_X = -200f;
	private const float MV_ATTENTION_ICON_POS_Y = 28f;
	private const float MV_ATTENTION_TEXT_POS_X = 270f;
	private const float MV_ATTENTION_TEXT_POS_Y = 8f;
	/// <summary>
	/// Both placeholders take the same argument padded to four digits, so jacketId 12 gives
	/// "Jacket/0012/jacket_0012_m".
	/// </summary>
	private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";
	/// <summary>
	/// Pads to two digits, so musicType 3 gives "icon_type_03".
	/// </summary>
	private const string ICON_SPRITE_NAME = "icon_type_{0:D2}";

	/// <summary>
	/// Records which tab the click handlers last showed.
	/// </summary>
	public enum State
	{
		STATE_REHEARSAL = 0,
		STATE_MV = 1,
	}

	/// <summary>
	/// Reset to 0 in Init and read by SetDifficulty as _selectIndex + 1.
	/// </summary>
	private int _selectIndex;
	/// <summary>
	/// Tour data chosen by Init; it stays null when no open tour event has a master entry, and
	/// InitRehearsal then does nothing.
	/// </summary>
	private MasterTourData.TourData _tourData;
	/// <summary>
	/// Init resets this to false.
	/// </summary>
	private bool _isEnablePlay;

	public bool isEnablePlay
	{
		get
		{
			return _isEnablePlay;
		}
	}

	[SerializeField]
	private UILabel _popupTitleText;

	[SerializeField]
	private GameObject _switchButtonPrefab;
	/// <summary>
	/// Created by CreateSwitchButton, so SetOpenRehearsalPopup needs Init to have run first.
	/// </summary>
	private SwitchButton _switchButton;

	[SerializeField]
	private UILabel _attentionText;
	[SerializeField]
	private GameObject _attentionIcon;

	[SerializeField]
	private UITexture _mvJacket;
	[SerializeField]
	private UISprite _mvAttributeIcon;
	[SerializeField]
	private UILabel _mvTitle;

	[SerializeField]
	private GameObject _mvRoot;
	[SerializeField]
	private GameObject _contentObject;

	[SerializeField]
	private GameObject _rehearsalObject;

	[SerializeField]
	private UISprite _rehearsalAttributeIcon;

	[SerializeField]
	private UILabel _rehearsalMusicNameText;

	[SerializeField]
	private UITexture _rehearsalJacket;

	[SerializeField]
	private UILabel _beforeTicketText;

	[SerializeField]
	private UILabel _afterTicketText;

	[SerializeField]
	private UILabel _rehearsalAttention1Text;

	[SerializeField]
	private UILabel _rehearsalAttention2Text;

	private State _state;

	public State state
	{
		get { return _state; }
		set { _state = value; }
	}

	/// <summary>
	/// Optional; while it is null, the tab handlers change only this object's content and state and
	/// leave the buttons alone.
	/// </summary>
	private Popup _popup;

	/// <summary>
	/// Write-only; assign it before either tab handler runs, or the popup buttons are not
	/// configured.
	/// </summary>
	public Popup popup
	{
		set { _popup = value; }
	}

	/// <summary>
	/// Each call instantiates another switch button, so call it once per popup.
	/// </summary>
	public void Init()
	{
		var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

		_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_POPUP_TITLE);
		CreateSwitchButton();

		// Starts on the rehearsal content; _state is left at its default, which is
		// STATE_REHEARSAL.
		_contentObject.SetActive(false);
		_rehearsalObject.SetActive(true);

		List<WorkEventData.OpenEventInfo> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
		if (openEventList != null)
		{
			var masterTourData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData;
			// The loop does not stop at a match, so the last tour event with a master entry wins;
			// a later event without an entry is skipped and does not clear an earlier match.
			for (int i = 0; i < openEventList.Count; i++)
			{
				if (openEventList[i].eventType == (int)MasterEventData.eEventType.tour)
				{
					if (masterTourData.Get((int)openEventList[i].eventId) == null) continue;
					_tourData = masterTourData.Get((int)openEventList[i].eventId);
				}
			}
		}

		_isEnablePlay = false;

		_selectIndex = 0;
	}

	/// <summary>
	/// Returns early when Init found no tour, leaving the labels untouched.
	/// </summary>
	public void InitRehearsal()
	{
		if (_tourData == null) return;
		MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
		MasterString masterString = masterDataManager.masterString;
		_rehearsalAttention1Text.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_ATTENTION_REHEARSAL_1);
		_rehearsalAttention2Text.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_ATTENTION_REHEARSAL_2);

		//消費回数は1固定。
		int beforeTicketCount = WorkDataUtil.GetRehearsalTicketCount();
		// Floors at zero: 3 tickets gives 2, and 0 stays 0, never -1.
		int afterTicketCount = beforeTicketCount > 0 ? (beforeTicketCount - 1) : 0;
		_beforeTicketText.text = beforeTicketCount.ToString();
		// The master text is used as a format string, with afterTicketCount as argument 0.
		_afterTicketText.text = string.Format(masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_AFTER_TICKET), afterTicketCount);
	}

	private void CreateSwitchButton()
	{
		// After parenting, the scale is forced to one and x and y are overwritten, so the button's
		// placement does not depend on the prefab.
		GameObject switchObject = Object.Instantiate(_switchButtonPrefab);
		switchObject.transform.SetParent(gameObject.transform);
		switchObject.transform.localScale = Vector3.one;
		Vector3 switchPos = switchObject.transform.localPosition;
		switchPos.x = SWITCH_BUTTON_POS_X;
		switchPos.y = SWITCH_BUTTON_POS_Y;
		switchObject.transform.localPosition = switchPos;

		var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
		_switchButton = switchObject.GetComponent<SwitchButton>();
		// Index 0 is the rehearsal tab and index 1 the MV tab; the texts and the callbacks must
		// use the same indices.
		_switchButton.SetText(0, masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TAB_REHEARSAL));
		_switchButton.SetText(1, masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_PLAY_MV));
		_switchButton.SetCallbackFunc(0, new EventDelegate(OnClickRehearsalButton));
		_switchButton.SetCallbackFunc(1, new EventDelegate(OnClickMvButton));
	}

	/// <summary>
	/// Shows the rehearsal tab and returns the switch visuals to their default button, so content
	/// and switch agree.
	/// </summary>
	public void SetOpenRehearsalPopup()
	{
		OnClickRehearsalButton();
		_switchButton.DisplayDefaultButton();
	}

	private void OnClickRehearsalButton()
	{
		_contentObject.SetActive(false);
		_rehearsalObject.SetActive(true);

		if (_popup != null)
		{
			_popup.buttonType = Popup.eButtonType.DIFFICULTYSELECT_CANCEL;
			_popup.SetButton();
			// Enables the second button only while at least one rehearsal ticket remains.
			_popup.SetEnabledButton(Popup.eButtonIndex.SECOND, WorkDataUtil.GetRehearsalTicketCount() > 0);
		}
		_state = State.STATE_REHEARSAL;
	}

	private void OnClickMvButton()
	{
		_contentObject.SetActive(true);
		_rehearsalObject.SetActive(false);

		// The attention text and its positions are reapplied on every switch to this tab.
		var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
		_attentionText.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_ATTENTION_MV);

		_mvRoot.gameObject.SetActive(true);
		
		Vector3 attentionIconPos = _attentionIcon.transform.localPosition;
		attentionIconPos.x = MV_ATTENTION_ICON_POS_X;
		attentionIconPos.y = MV_ATTENTION_ICON_POS_Y;
		_attentionIcon.transform.localPosition = attentionIconPos;
		Vector3 attentionTextPos = _attentionText.transform.localPosition;
		attentionTextPos.x = MV_ATTENTION_TEXT_POS_X;
		attentionTextPos.y = MV_ATTENTION_TEXT_POS_Y;
		_attentionText.transform.localPosition = attentionTextPos;

		if (_popup != null)
		{
			// Tour user data is read only when a popup is assigned.
			WorkTourUserData.TourUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
			_popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			_popup.SetButton();
			// The second button follows mvEnable from the tour user data.
			_popup.SetEnabledButton(Popup.eButtonIndex.SECOND, userData.mvEnable);
		}
		_state = State.STATE_MV;
	}

	public void SetDifficulty()
	{
		// Offsets by one, so _selectIndex 0 reads element 1 of the difficulty table.
		SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[_selectIndex + 1];
	}

	public void SetJacket(int jacketId)
	{
		// Loads one texture and assigns it to both jackets, so the tabs share it.
		string path = string.Format(JACKET_M_ASSET_PATH, jacketId);
		Texture2D jacketTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
		_mvJacket.mainTexture = jacketTexture;
		_rehearsalJacket.mainTexture = jacketTexture;
	}

	public void SetTitle(string musicName)
	{
		// Looks for the two-character sequence backslash and n before ReplaceNewLine runs; such
		// titles get font size 18 and others 24.
		bool newLineFlag = musicName.IndexOf("\\n") >= 0 ? true : false;
		string replaceMusicName = StageUtil.ReplaceNewLine(musicName);
		_mvTitle.text = replaceMusicName;
		_rehearsalMusicNameText.text = replaceMusicName;
		if (newLineFlag)
		{
			_mvTitle.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_18);
			_rehearsalMusicNameText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_18);
		}
		else
		{
			_mvTitle.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
			_rehearsalMusicNameText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
		}
	}

	public void SetAttributeIcon(ObscuredInt musicType)
	{
		// Both tabs get the same sprite name built from musicType.
		NGUISurpport.ChangeSprite(_mvAttributeIcon, string.Format(ICON_SPRITE_NAME, musicType), true);
		NGUISurpport.ChangeSprite(_rehearsalAttributeIcon, string.Format(ICON_SPRITE_NAME, musicType), true);
	}
}
}
