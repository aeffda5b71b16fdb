/*
 * Lets the user toggle four kinds of push notice, working on local copies of the stored flags
 * until OK is pressed. InitParam fills the labels, copies the flags and sets each checkbox sprite;
 * the touch handlers flip a copy and redraw its sprite. On OK, a changed guerrilla flag is first
 * sent to the server through OptionTask, and the flags are saved in the connection callback;
 * otherwise they are saved at once. Cancel leaves the stored flags untouched, and the next
 * InitParam copies them again.
 */
using UnityEngine;

namespace Stage
{
public class NoticeSetting : SettingBase
{
	[SerializeField]
	private UIScrollBar _scrollBar;
	[SerializeField]
	private UILabel _titleText;
	[SerializeField]
	private StageButton2D _noticeGuerrillaButton;
	[SerializeField]
	private StageButton2D _noticeStaminaButton;
	[SerializeField]
	private StageButton2D _noticeRoomButton;
	[SerializeField]
	private StageButton2D _noticeEventButton;
	[SerializeField]
	private UILabel _noticeGuerrillaButtonText;
	[SerializeField]
	private UILabel _noticeStaminaButtonText;
	[SerializeField]
	private UILabel _noticeRoomButtonText;
	[SerializeField]
	private UILabel _noticeEventButtonText;
	[SerializeField]
	private UILabel _noticeGuerrillaExplainText;
	[SerializeField]
	private UILabel _noticeStaminaExplainText;
	[SerializeField]
	private UILabel _noticeRoomExplainText;
	[SerializeField]
	private UILabel _noticeEventExplainText;
	[SerializeField]
	private UILabel _noticeInfoText;

	/// <summary>
	/// Working copies of the notice flags; the stored option data changes only when OK saves them.
	/// </summary>
	private bool _flagGuerrilla;
	private bool _flagStamina;
	private bool _flagRoom;
	private bool _flagEvent;
	

	void OnEnable()
	{
		_scrollBar.value = 0f;
	}
	
	/// <summary>
	/// パラメータ初期化.
	/// </summary>
	public override void InitParam(SettingPopup popup)
	{
		base.InitParam(popup);
		
		_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0037);
		
		_noticeGuerrillaButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0065);
		_noticeStaminaButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0038);
		_noticeRoomButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0039);
		_noticeEventButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0040);
		_noticeGuerrillaExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0066);
		_noticeStaminaExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0041);
		_noticeRoomExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0042);
		_noticeEventExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0043);
		_noticeInfoText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Setting0044);
		
		_flagGuerrilla = SingletonMonoBehaviour<LocalData>.instance.option.isNoticeGuerrilla;
		_flagStamina = SingletonMonoBehaviour<LocalData>.instance.option.isNoticeStamina;
		_flagRoom = SingletonMonoBehaviour<LocalData>.instance.option.isNoticetRoom;
		_flagEvent = SingletonMonoBehaviour<LocalData>.instance.option.isNoticeEvent;
		
		UpDateButton(_flagGuerrilla, _noticeGuerrillaButton);
		UpDateButton(_flagStamina, _noticeStaminaButton);
		UpDateButton(_flagRoom, _noticeRoomButton);
		UpDateButton(_flagEvent, _noticeEventButton);
		// The event row's button is hidden after its sprite is set, so the event flag is normally
		// written back as it was loaded.
		this._noticeEventButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// 確定ボタンが押された時の処理
	/// </summary>
	public override void OnPressOk()
	{
		// The check compares against the stored value, so toggling guerrilla twice counts as
		// unchanged and skips the server call. Only the guerrilla flag triggers the call; the
		// other three are saved locally either way.
		if (SingletonMonoBehaviour<LocalData>.instance.option.isNoticeGuerrilla != _flagGuerrilla)
		{
			StartConnectPush();
		}
		else
		{
			SingletonMonoBehaviour<LocalData>.instance.option.isNoticeGuerrilla = _flagGuerrilla;
			SingletonMonoBehaviour<LocalData>.instance.option.isNoticeStamina = _flagStamina;
			SingletonMonoBehaviour<LocalData>.instance.option.isNoticetRoom = _flagRoom;
			SingletonMonoBehaviour<LocalData>.instance.option.isNoticeEvent = _flagEvent;
			// These are the same store, refresh and save steps as in CallbuckConnectPush, and then
			// the popup closes.
			SingletonMonoBehaviour<PushNotificationManager>.instance.UpdateNotificationSettings();
			SingletonMonoBehaviour<LocalData>.instance.option.Save();

			base.OnPressOk();
		}
	}
	
	/// <summary>
	/// キャンセルボタンが押された時の処理
	/// </summary>
	public override void OnPressCancel()
	{
		base.OnPressCancel();
	}

	public void OnTouchNoticeGuerrilla()
	{
		// Each toggle flips only the working copy and redraws its checkbox.
		_flagGuerrilla = !_flagGuerrilla;
		UpDateButton(_flagGuerrilla, _noticeGuerrillaButton);
	}

	public void OnTouchNoticeStamina()
	{
		_flagStamina = !_flagStamina;
		UpDateButton(_flagStamina, _noticeStaminaButton);
	}

	public void OnTouchNoticeRoom()
	{
		_flagRoom = !_flagRoom;
		UpDateButton(_flagRoom, _noticeRoomButton);
	}

	public void OnTouchNoticeEvent()
	{
		_flagEvent = !_flagEvent;
		UpDateButton(_flagEvent, _noticeEventButton);
	}

	private void UpDateButton(bool check, StageButton2D button)
	{
		if (check)
		{
			// Sprite names for the checked and unchecked states; the _black variants are shown
			// while the button is pressed.
			button.normalSprite = "button_check_on";
			button.pressedSprite = "button_check_on_black";
		}
		else
		{
			button.normalSprite = "button_check_off";
			button.pressedSprite = "button_check_off_black";
		}
	}
	
	/// <summary>
	/// ゲリラライブの設定変更をサーバに通知する.
	/// </summary>
	public void StartConnectPush()
	{
		OptionTask task = new OptionTask();
		// Only the new guerrilla flag is sent, and the popup stays open until the callback runs.
		task.SetParameter(this._flagGuerrilla);
		StartCoroutine
			(
				 Cute.Toolbox.NetworkManager.Connect
				 (
					 task
					,CallbuckConnectPush
				 )
			);
	}
	
	/// <summary>
	/// Runs when the connection coroutine finishes. It stores all four flags, refreshes the push
	/// settings, saves, and then closes through the base OK handler.
	/// </summary>
	private void CallbuckConnectPush(Cute.NetworkTask.ResultCode error)
	{
		// 通信が完了したら、データ保存.
		SingletonMonoBehaviour<LocalData>.instance.option.isNoticeGuerrilla = _flagGuerrilla;
		SingletonMonoBehaviour<LocalData>.instance.option.isNoticeStamina = _flagStamina;
		SingletonMonoBehaviour<LocalData>.instance.option.isNoticetRoom = _flagRoom;
		SingletonMonoBehaviour<LocalData>.instance.option.isNoticeEvent = _flagEvent;
		SingletonMonoBehaviour<PushNotificationManager>.instance.UpdateNotificationSettings();
		SingletonMonoBehaviour<LocalData>.instance.option.Save();
		// 閉じる
		base.OnPressOk();
	}
	
}
}
