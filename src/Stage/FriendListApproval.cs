/*
 * Drives the list of incoming friend requests that await the user's answer: it fetches the list,
 * hides the friend count and offers approve and decline on each plate, each through its own
 * confirmation popup. Both actions follow one pattern. The tapped plate's data goes into
 * TempData.selectFriendTemp, the confirm handler sends a task with that viewer_id, and the
 * callbacks close the kept popup and chain the success or error popup after it closes. _isActive
 * lets only one request run at a time. _isReload marks the list for a refetch, which the shared
 * cancel handler or an error popup starts.
 */
using Cute;
using System.Collections;

namespace Stage
{
	/// <summary>
	/// フレンド承認待ちリストシーン
	/// </summary>
	public class FriendListApproval : FriendListBase
	{
		//-------------------------------------------------------------------------------
		// 定数.

		/// <summary>タイトルバー-タイトル</summary>
		private const StaticText.TextId TITLE_BAR_TITLE = StaticText.TextId.Friend0013;
		/// <summary>タイトルバー-説明文</summary>
		private const StaticText.TextId TITLE_BAR_EXPLAIN = StaticText.TextId.Friend0012;


		//-------------------------------------------------------------------------------
		// protected メソッド.

		/// <summary>
		/// リスト取得処理
		/// </summary>
		protected override void GetList()
		{
			// The friend count is hidden before fetching.
			SetFriendCountVisible(false);
			StartCoroutine(StartFriendApprovalListApi());
		}

		/// <summary>
		/// フレンド承認待ちリスト取得API送信
		/// </summary>
		private IEnumerator StartFriendApprovalListApi()
		{
			FriendApprovalListTask task = new FriendApprovalListTask();
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendApprovalListApi, CallbackFailureFriendApprovalListApi, CallbackResultFriendApprovalListApi));
		}


		/// <summary>
		/// フレンド承認待ちリスト取得API成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendApprovalListApi(NetworkTask.ResultCode result)
		{
			// The first fetch builds the list with InitFriend; after an approval, a decline or a
			// handled error code, _isReload routes to Reload and is cleared.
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
		/// フレンド承認待ちリスト取得API失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendApprovalListApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンド承認待ちリスト取得API結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendApprovalListApi(int code)
		{
			// エラーポップアップ-フレンドトップに戻る.
			_popupManager.OpenErrorResultPopup(code, () => SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Top, false));
		}

		/// <summary>
		/// フレンド申請承認API送信
		/// </summary>
		private IEnumerator StartFriendApprovalApi(Popup popup)
		{
			// Ignored while another approve or decline is pending; both actions share _isActive
			// and _closePopupTemp.
			if (_isActive)
			{
				_isActive = false;
				_closePopupTemp = popup;    // 一時的に保持.
				FriendApprovalTask task = new FriendApprovalTask();
				// Reads the friend that OnPushApproval stored.
				int friend_id = (int)SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id;
				task.SetParameter(friend_id);
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendApprovalApi, CallbackFailureFriendApprovalApi, CallbackResultFriendApprovalApi));
			}
		}

		/// <summary>
		/// フレンド申請承認API成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendApprovalApi(NetworkTask.ResultCode result)
		{
			FriendApprovalApiComplate(_closePopupTemp);
		}

		/// <summary>
		/// フレンド申請承認API失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendApprovalApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンド申請承認API結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendApprovalApi(int code)
		{
			// All handling waits until the confirmation popup has closed; the callback is
			// registered before the Close below.
			_closePopupTemp.SetCallbackFuncAfterClosingPopup(() => {
				// 申請しているユーザーがいない場合、友達の上限の場合、
				if (code == 1462 || code == 1453)
				{
					// For these two codes the list is refetched only when the error popup's
					// callback runs; other codes just show the error.
					_popupManager.OpenErrorResultPopup(code, () => 
					{
						_isReload = true;
						StartCoroutine(StartFriendApprovalListApi());
					});
				}
				else
				{
					_popupManager.OpenErrorResultPopup(code, null);
				}
				// _isActive is restored right after the error popup is opened, not when that popup
				// is dismissed.
				_isActive = true;
			});
			_closePopupTemp.Close();
		}

		/// <summary>
		/// フレンド申請承認キャンセルAPI送信
		/// </summary>
		private IEnumerator StartFriendApprovalCancelApi(Popup popup)
		{
			if (_isActive)
			{
				_isActive = false;
				_closePopupTemp = popup;    // 一時的に保持.
				FriendApprovalCancelTask task = new FriendApprovalCancelTask();
				// Reads the friend that OnPushApprovalCancel stored.
				int friend_id = (int)SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id;
				task.SetParameter(friend_id);
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendApprovalCancelApi, CallbackFailureFriendApprovalCancelApi, CallbackResultFriendApprovalCancelApi));
			}
		}

		/// <summary>
		/// フレンド申請承認キャンセルAPI成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendApprovalCancelApi(NetworkTask.ResultCode result)
		{
			FriendApprovalCancelApiComplate(_closePopupTemp);
		}

		/// <summary>
		/// フレンド申請承認キャンセルAPI失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendApprovalCancelApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンド申請承認キャンセルAPI結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendApprovalCancelApi(int code)
		{
			// Code 1460 takes the success path: the list is marked stale and the decline-success
			// popup is chained.
			if (code == 1460)
			{
				FriendApprovalCancelApiComplate(_closePopupTemp);
				return;
			}
			// For any other code, the error popup and the re-enabling of input wait until the
			// confirmation has closed.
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
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_TITLE));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TITLE_BAR_EXPLAIN));
		}


		/// <summary>
		/// ポップアップ生成
		/// </summary>
		protected override void CreatePopup()
		{
			// Two extra popups are built after the base ones, one for approve and one for decline.
			base.CreatePopup();

			// フレンド承認ポップアップ生成
			CreateApprovalPopup();
			// フレンド承認キャンセルポップアップ生成
			CreateApprovalCancelPopup();
		}

		/// <summary>
		/// フレンドプレートのコールバック設定
		/// </summary>
		/// <param name="friendPlate"></param>
		protected override void SetCallBackFriendPlate(FriendPlate friendPlate)
		{
			// 承認ボタンタップ
			EventDelegate ed_l = new EventDelegate(this, "OnPushApproval");
			// The base plate callbacks are not set here. This override binds the left button, the
			// right button and the tap itself, each passing the plate as parameter 0.
			ed_l.parameters[0].value = friendPlate;
			friendPlate.SetCallBackFuncForLeftButton(ed_l);

			// 承認取消ボタンタップ
			EventDelegate ed_r = new EventDelegate(this, "OnPushApprovalCancel");
			ed_r.parameters[0].value = friendPlate;
			friendPlate.SetCallBackFuncForRightButton(ed_r);
			
			// プレートタップ
			EventDelegate tapPlateCallback = new EventDelegate(this, "OnTapPlate");
			// Tapping the plate body dispatches, by name, to OnTapPlate with this plate.
			tapPlateCallback.parameters[0].value = friendPlate;
			friendPlate.SetCallbackFuncForTapPlate(tapPlateCallback);
		}


		/// <summary>
		/// ポップアップコールバック-並び替え ラジオボタン決定ボタン
		/// </summary>
		/// <param name="radioButton">ラジオボタン</param>
		/// <param name="popup">対象ポップアップ</param>
		protected override void OnPushSortPopupDecisionButton(RadioButton radioButton, Popup popup)
		{
			// Same mapping as the applying list: 0 sorts by level, 1 by last login, 2 by
			// application date and 3 by PRP; any other index only closes the popup.
			switch (radioButton.selectIndex)
			{
				case 0:		// ユーザーランク
					SortFriendList(eSortType.USER_LEVEL);
					break;
				case 1:     // 最終ログイン
					SortFriendList(eSortType.LAST_LOGIN);
					break;
				case 2:     // 申請順
					SortFriendList(eSortType.APPRY_DATE);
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
		/// フレンド申請承認ボタン押下
		/// </summary>
		private void OnPushApproval(FriendPlate friendPlate)
		{
			// Stored so that StartFriendApprovalApi can read the viewer_id after the user
			// confirms.
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = friendPlate.tempFriendData;
			_popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL);
		}

		/// <summary>
		/// フレンド申請承認キャンセルボタン押下
		/// </summary>
		private void OnPushApprovalCancel(FriendPlate friendPlate)
		{
			// Decline uses the same TempData slot, so the plate tapped last is the one sent.
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = friendPlate.tempFriendData;
			_popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_CANCEL);
		}

		/// <summary>
		/// フレンド承認会ポップアップ生成
		/// </summary>
		private void CreateApprovalPopup()
		{
			EventDelegate[] eds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushApprovalPopupYesButton")
			};

			// Slot 0 is bound to the cancel handler and slot 1 to the confirm handler; both are
			// bound by method name.
			_popupManager.CreatePopupApproval(eds);
		}

		/// <summary>
		/// フレンド申請承認キャンセルポップアップ生成
		/// </summary>
		private void CreateApprovalCancelPopup()
		{
			EventDelegate[] eds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushApprovalCancelPopupYesButton")
			};

			_popupManager.CreatePopupApprovalCancel(eds);
		}

		/// <summary>
		/// フレンド申請承認ポップアップ-決定
		/// </summary>
		private void OnPushApprovalPopupYesButton(Popup popup)
		{
			StartCoroutine(StartFriendApprovalApi(popup));
		}

		/// <summary>
		/// フレンド申請承認API成功
		/// </summary>
		private void FriendApprovalApiComplate(Popup popup)
		{
			// The stale flag is set before closing; the refetch follows on the next cancel.
			_isReload = true;
			popup.SetCallbackFuncAfterClosingPopup(() => {
				_popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_SUCCESS);
				_isActive = true;
			});
			// The close is deferred by 0.15 through NGUISurpport.Timer; the after-close callback
			// then opens APPROVAL_SUCCESS and re-enables input.
			NGUISurpport.Timer(this, 0.15f, popup.Close);
		}

		/// <summary>
		/// フレンド申請承認キャンセルポップアップ-決定
		/// </summary>
		private void OnPushApprovalCancelPopupYesButton(Popup popup)
		{
			StartCoroutine(StartFriendApprovalCancelApi(popup));
		}

		/// <summary>
		/// フレンド申請承認キャンセルAPI成功
		/// </summary>
		private void FriendApprovalCancelApiComplate(Popup popup)
		{
			_isReload = true;
			popup.SetCallbackFuncAfterClosingPopup(() => {
				_popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_CANCEL_SUCCESS);
				_isActive = true;
			});
			// Same deferred close as approval, but the after-close callback opens
			// APPROVAL_CANCEL_SUCCESS.
			NGUISurpport.Timer(this, 0.15f, popup.Close);
		}


		/// <summary>
		/// フレンド申請承認キャンセルポップアップコールバック-キャンセルボタン
		/// </summary>
		/// <param name="popup"></param>
		public override void OnPushCancelButton(Popup popup)
		{
			// Cancelling a popup while the list is stale refetches it first. For example, after an
			// approval the success popup's cancel starts StartFriendApprovalListApi, whose success
			// callback then calls Reload.
			if (_isReload)
			{
				StartCoroutine(StartFriendApprovalListApi());
			}
			base.OnPushCancelButton(popup);
		}
	}
}
