/*
 * Drives the accepted-friends list view: it fetches the list from the server, lets the user remove
 * a friend or accept all pending requests at once, and sets up the title bar and popups. A button
 * press stores the chosen friend in TempData.selectFriendTemp and opens a confirmation popup. The
 * confirm handler then starts a network coroutine, and its callbacks close that popup and chain
 * the next popup through the after-close callback. The inherited _isActive flag blocks a second
 * request while one is pending. _isReload marks the list as stale, and the list is fetched again
 * when a popup's cancel button is pressed.
 */
using Cute;
using System.Collections;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// フレンドリストシーン
	/// </summary>
	public class FriendList : FriendListBase
	{
		//-------------------------------------------------------------------------------
		// 定数.
		//-------------------------------------------------------------------------------

		/// <summary>タイトルバー-タイトル</summary>
		private const StaticText.TextId TITLE_BAR_TITLE = StaticText.TextId.Friend0009;
		/// <summary>タイトルバー-説明文</summary>
		private const StaticText.TextId TITLE_BAR_EXPLAIN = StaticText.TextId.Friend0010;
		/// <summary>タイトルバー-ver2.5_説明2</summary>
		private const StaticText.TextId TITLE_BAR_EXPLAIN_250 = StaticText.TextId.Friend0076;

		/// <summary>タイトル-ポップアップフレンド申請</summary>
		private const StaticText.TextId TITLE_POPUP_NAMECARD = StaticText.TextId.Friend0078;
		/// <summary>説明文-ポップアップフレンド申請</summary>
		private const StaticText.TextId POPUP_NAMECARD_EXPLAIN = StaticText.TextId.Friend0079;
		/// <summary>説明文-ポップアップフレンド申請結果</summary>
		private const StaticText.TextId POPUP_NAMECARD_RESULT = StaticText.TextId.Friend0080;


		//-------------------------------------------------------------------------------
		// 継承メソッド.

		/// <summary>
		/// ビュー開始
		/// </summary>
		public override void StartViewProcess()
		{
			base.StartViewProcess();
			// Opening this view clears the stored new-friend count, after the base start-up has
			// run.
			SingletonMonoBehaviour<TempData>.instance.friendTopTemp.newFriendCount = 0;
		}


		//-------------------------------------------------------------------------------
		// protected メソッド.

		/// <summary>
		/// リスト取得処理
		/// </summary>
		protected override void GetList()
		{
			// The fetch runs as a coroutine; the list is built in the success callback, not here.
			StartCoroutine(StartFriendListApi());
		}

		/// <summary>
		/// フレンドリスト取得API送信
		/// </summary>
		private IEnumerator StartFriendListApi()
		{
			FriendListTask task = new FriendListTask();
			// Connect is given three handlers: one for success, one for failure and one that takes
			// an int result code.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendListApi, CallbackFailureFriendListApi, CallbackResultFriendListApi));
		}

		/// <summary>
		/// フレンドリスト取得API成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendListApi(NetworkTask.ResultCode result)
		{
			// A successful delete sets _isReload. The first fetch builds the list with InitFriend,
			// while a fetch after a delete clears the flag and calls Reload instead.
			if (_isReload)
			{
				_isReload = false;
				Reload();
			}
			else
			{
				InitFriend();
			}
		}

		/// <summary>
		/// フレンドリスト取得API失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendListApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンドリスト取得API結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendListApi(int code)
		{
			// エラーポップアップ-フレンドトップに戻る.
			_popupManager.OpenErrorResultPopup(code, () => SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Top, false));
		}

		/// <summary>
		/// フレンド削除API送信
		/// </summary>
		private IEnumerator StartFriendDeleteApi(Popup popup)
		{
			// Guards against double submission: a second confirm while a request is pending does
			// nothing, because _isActive stays false until a result popup is scheduled.
			if (_isActive)
			{
				_isActive = false;
				// The popup is kept in a field because the network callbacks get no popup argument
				// but must close it later.
				_closePopupTemp = popup;    // 一時的に保持.
				FriendDeleteTask task = new FriendDeleteTask();
				// The friend chosen in OnPushFriendRemoveButton is read back from TempData, and
				// its viewer_id is narrowed to int for the task parameter.
				int friend_id = (int)SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id;
				task.SetParameter(friend_id);
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendDeleteApi, CallbackFailureFriendDeleteApi, CallbackResultFriendDeleteApii));
			}
		}

		/// <summary>
		/// フレンド削除API成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendDeleteApi(NetworkTask.ResultCode result)
		{
			FriendDeleteApiComplate(_closePopupTemp);
		}

		/// <summary>
		/// フレンド削除API失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendDeleteApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンド削除API結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendDeleteApii(int code)
		{
			// The error popup and the re-enabling of _isActive wait until the confirmation popup
			// has finished closing, so the two popups never overlap. The callback is registered
			// before Close is called.
			_closePopupTemp.SetCallbackFuncAfterClosingPopup(() => {
				_popupManager.OpenErrorResultPopup(code, null);
				_isActive = true;
			});
			_closePopupTemp.Close();
		}


		/// <summary>
		/// タイトルバー設定
		/// </summary>
		protected override void SetTitleBar()
		{
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_TITLE));
			sceneManager.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_EXPLAIN));
			
			// Ver.2.5_TypeH対応 専用説明文
			SingletonMonoBehaviour<TempData>.instance.nameCardTempData.CheckEnableV250();
			if (NameCardDefine.VER_250_ENABLE)
			{
				// When the flag is on, the title bar is shortened and the generic explanation set
				// above is overwritten with the dedicated one.
				sceneManager.SetLengthType(TitleBar.eLengthType.Short);
				sceneManager.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_EXPLAIN_250));
			}
		}


		/// <summary>
		/// ポップアップ生成
		/// </summary>
		protected override void CreatePopup()
		{
			base.CreatePopup();

			// The three extra popups are built after the base ones. Their handlers are bound by
			// method name, so renaming a handler silently unbinds its button.
			CreateRemovePopup();
			CreateNameCardRequestPopup();
			CreateNameCardRequestResultPopup();
		}

		/// <summary>
		/// フレンド1枚目のプレートコールバックセット
		/// </summary>
		/// <param name="friendPlate"></param>
		protected override void SetCallBackFriendPlate(FriendPlate friendPlate)
		{
			base.SetCallBackFriendPlate(friendPlate);

			// 削除ボタン
			EventDelegate ed_r = new EventDelegate(this, "OnPushFriendRemoveButton");
			// The NGUI EventDelegate binds the method by its name string; filling parameters[0]
			// with the plate makes a click pass this plate to OnPushFriendRemoveButton.
			ed_r.parameters[0].value = friendPlate;
			friendPlate.SetCallBackFuncForRightButton(ed_r);
		}

		/// <summary>
		/// ポップアップコールバック-並び替え ラジオボタン決定ボタン
		/// </summary>
		/// <param name="radioButton">ラジオボタン</param>
		/// <param name="popup">対象ポップアップ</param>
		protected override void OnPushSortPopupDecisionButton(RadioButton radioButton, Popup popup)
		{
			// Maps the radio index to a sort key; for example, index 3 sorts by eSortType.PRP. Any
			// other index leaves the order unchanged, but the popup is still closed.
			switch (radioButton.selectIndex)
			{
				case 0:		// ユーザーランク
					SortFriendList(eSortType.USER_LEVEL);
					break;
				case 1:     // 最終ログイン
					SortFriendList(eSortType.LAST_LOGIN);
					break;
				case 2:     // 並び替え-追加順
					SortFriendList(eSortType.CREATE_DATE);
					break;
                case 3:     // 並び替え-戦闘力
                    SortFriendList(eSortType.PRP);
                    break;
				default:
					break;
			}
			popup.Close();
		}

		/// <summary>
		/// フレンド削除ポップアップ生成
		/// </summary>
		private void CreateRemovePopup()
		{
			EventDelegate[] eds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushRemovePopupYesButton")
			};

			// Slot 0 is bound to OnPushCancelButton, which may refetch the list, and slot 1 to the
			// confirm handler that starts the delete.
			_popupManager.CreatePopupRemove(eds);
		}

		/// <summary>
		/// フレンド削除ボタン押下
		/// </summary>
		private void OnPushFriendRemoveButton(FriendPlate friendPlate)
		{
			// Stores the tapped friend so that StartFriendDeleteApi can read its viewer_id after
			// the user confirms.
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = friendPlate.tempFriendData;
			_popupManager.Open(FriendListPopupManager.ePopupType.REMOVE);
		}

		/// <summary>
		/// フレンド削除ポップアップ-決定
		/// </summary>
		private void OnPushRemovePopupYesButton(Popup popup)
		{
			StartCoroutine(StartFriendDeleteApi(popup));
		}

		/// <summary>
		/// フレンド削除API成功
		/// </summary>
		private void FriendDeleteApiComplate(Popup popup)
		{
			// Marks the list as stale; the refetch happens later, when the success popup's cancel
			// handler runs, and the fetch's success callback then takes the Reload path.
			_isReload = true;
			popup.SetCallbackFuncAfterClosingPopup(() => {
				_popupManager.Open(FriendListPopupManager.ePopupType.REMOVE_SUCCESS);
				_isActive = true;
			});
			// The close is deferred by 0.15 through NGUISurpport.Timer; the after-close callback
			// above then opens the success popup and re-enables input.
			NGUISurpport.Timer(this, 0.15f, popup.Close);
		}


		/// <summary>
		/// フレンドポップアップコールバック-キャンセルボタン
		/// </summary>
		/// <param name="popup"></param>
		public override void OnPushCancelButton(Popup popup)
		{
			// The popups created in this class share this handler. For example, a delete succeeds
			// and sets _isReload to true; the success popup's cancel then starts
			// StartFriendListApi, whose success callback clears the flag and calls Reload. The
			// base cancel handling runs afterwards in every case.
			if (_isReload)
			{
				StartCoroutine(StartFriendListApi());
			}
			base.OnPushCancelButton(popup);
		}


		/// <summary>
		/// フレンド申請許可ポップアップ生成
		/// </summary>
		public void OnPushNameCardRequestButton()
		{
			// Opens the accept-all confirmation that CreateNameCardRequestPopup built.
			_popupManager.Open(FriendListPopupManager.ePopupType.NAMECARD_REQUEST);
		}


		/// <summary>
		/// フレンド申請許可ポップアップ-フレンド申請許可ポップアップ生成
		/// </summary>
		private void CreateNameCardRequestPopup()
		{
			EventDelegate[] eds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushAllApplySendButton")
			};
			_popupManager.CreatePopupNameCardRequest(eds);
		}

		/// <summary>
		/// フレンド申請許可ポップアップ-フレンド申請許可ポップアップ-決定
		/// </summary>
		private void OnPushAllApplySendButton()
		{
			// Ignored while a view change is in progress, and also while another request holds
			// _isActive at false.
			if (_isViewChange)
			{
				return;
			}

			if (_isActive)
			{
				_isActive = false;
				// The confirmation is closed before the request is sent, so the result or error
				// popup opens with nothing underneath it.
				_popupManager.ClosePopup();
				base.StartCoroutine(SendAllApplyApi());
			}
		}

		/// <summary>
		/// フレンド申請全許可API
		/// </summary>
		/// <returns></returns>
		private IEnumerator SendAllApplyApi()
		{
			NameCardAllApplyTask applyTask = new NameCardAllApplyTask();
			applyTask.SetParameter();
			// The success, failure and connect-error handlers each set _isActive back to true.
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(applyTask, CallbackSuccessAllApply, CallbackFailureAllApply, CallbackConnectErrorAllApply));
		}

		/// <summary>
		/// フレンド申請全許可API成功
		/// </summary>
		private void CallbackSuccessAllApply(NetworkTask.ResultCode result)
		{
			_isActive = true;
			// フレンド申請-送信成功ポップアップ
			_popupManager.Open(FriendListPopupManager.ePopupType.NAMECARD_RESULT);
		}

		/// <summary>
		/// フレンド申請全許可API失敗
		/// </summary>
		private void CallbackFailureAllApply(NetworkTask.ResultCode result)
		{
			_isActive = true;
		}

		/// <summary>
		/// Handles server result codes for accept-all. Each path first re-enables input and then
		/// picks a message. The three listed codes show a specific text with a close button; any
		/// other code shows the generic System0047 text with a title button whose press resets the
		/// software.
		/// </summary>
		private void CallbackConnectErrorAllApply(int result)
		{
			_isActive = true;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			SceneManager sceneMannager = SingletonMonoBehaviour<SceneManager>.instance;

			string _title = masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string _msg = masterDataManager.GetStaticText(StaticText.TextId.System0047);
			// The System0005 title is shared by every case; only _msg changes per code, and the
			// default case keeps the generic text set above.
			switch (result)
			{
				// フレンド申請受付を拒否しているユーザー（HIDE_APPLY_TABがオンの場合）
				case 3258:
					_msg = masterDataManager.GetStaticText(StaticText.TextId.NameCard0152);
					sceneMannager.OpenErrorPopup(_title, _msg, Popup.eButtonType.CLOSE, null, null, true);
					break;
				// フレンド上限到達状態（NAMECARD_LIMIT_OVER（エラーコード3261））
				case 3261:
					_msg = masterDataManager.GetStaticText(StaticText.TextId.NameCard0105);
					sceneMannager.OpenErrorPopup(_title, _msg, Popup.eButtonType.CLOSE, null, null, true);
					break;
				// フレンド申請受付待機中ユーザー（NAMECARD_APPLY_LIMIT_OVER（エラーコード3268））
				case 3268:
					_msg = masterDataManager.GetStaticText(StaticText.TextId.NameCard0150);
					sceneMannager.OpenErrorPopup(_title, _msg, Popup.eButtonType.CLOSE, null, null, true);
					break;
				default:
					// 想定外のエラー
					sceneMannager.OpenErrorPopup(_title, _msg, Popup.eButtonType.TITLE, null,
					delegate{
						ISoftwareReset.SoftwareReset();
					}, true);
					break;
			}
		}



		/// <summary>
		/// フレンド申請許可ポップアップ-申請完了ポップアップ生成
		/// </summary>
		private void CreateNameCardRequestResultPopup()
		{
			// Slot 1 is null, so this result popup gets only the cancel handler.
			EventDelegate[] eds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				null
			};
			_popupManager.CreatePopupNameCardRequestResult(eds);
		}

	}
}
