/*
 * Drives the list of friend requests the user has sent: it fetches the list, hides the friend
 * count and lets the user withdraw a request through a confirmation popup. The tapped plate's data
 * goes into TempData.selectFriendTemp, and the confirm handler sends the cancel task. The
 * callbacks then close the kept popup and open the next one after it has closed. _isActive blocks
 * a second request while one is pending, and _isReload marks the list for a refetch, which the
 * shared cancel handler starts.
 */
using Cute;
using System.Collections;

namespace Stage
{
	/// <summary>
	/// フレンド申請中リストシーン
	/// </summary>
	public class FriendListApplying : FriendListBase
	{
		//-------------------------------------------------------------------------------
		// 定数.

		/// <summary>タイトルバー-タイトル</summary>
		private const StaticText.TextId TITLE_BAR_TITLE = StaticText.TextId.Friend0011;
		/// <summary>タイトルバー-説明文</summary>
		private const StaticText.TextId TITLE_BAR_EXPLAIN = StaticText.TextId.Friend0012;


		//-------------------------------------------------------------------------------
		// protected メソッド.

		/// <summary>
		/// リスト取得処理
		/// </summary>
		protected override void GetList()
		{
			// The friend count is hidden before the fetch, so it is not shown on this list.
			SetFriendCountVisible(false);
			StartCoroutine(StartFriendApplyingListApi());
		}

		/// <summary>
		/// フレンド申請中リスト取得API送信
		/// </summary>
		private IEnumerator StartFriendApplyingListApi()
		{
			FriendApplyingListTask task = new FriendApplyingListTask();
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendApplyingListApi, CallbackFailureFriendApplyingListApi, CallbackResultFriendApplyingListApi));
		}

		/// <summary>
		/// フレンド申請中リスト取得API成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendApplyingListApi(NetworkTask.ResultCode result)
		{
			// After a withdrawal or code 1453, _isReload is true and the fetch rebuilds the list
			// through Reload; otherwise it is the first build, through InitFriend.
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
		/// フレンド申請中リスト取得API失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendApplyingListApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンド申請中リスト取得API結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendApplyingListApi(int code)
		{
			// エラーポップアップ-フレンドトップに戻る.
			_popupManager.OpenErrorResultPopup(code, () => SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_Top, false));
		}

		/// <summary>
		/// フレンド申請取消API送信
		/// </summary>
		/// <param name="popup"></param>
		private IEnumerator StartFriendRequestCancelApi(Popup popup)
		{
			// A second confirm while a request is pending is ignored; _isActive returns to true
			// only in the after-close callbacks below.
			if (_isActive)
			{
				_isActive = false;
				_closePopupTemp = popup;    // 一時的に保持.
				FriendRequestCancelTask task = new FriendRequestCancelTask();
				// Reads the plate that OnPushApplyingCancel stored.
				int friend_id = (int)SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id;
				task.SetParameter(friend_id);
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessFriendRequestCancelApi, CallbackFailureFriendRequestCancelApi, CallbackResultFriendRequestCancelApi));
			}
		}

		/// <summary>
		/// フレンド申請取消API成功
		/// </summary>
		/// <param name="result"></param>
		private void CallbackSuccessFriendRequestCancelApi(NetworkTask.ResultCode result)
		{
			FriendRequestCancelApiComplate(_closePopupTemp);
		}

		/// <summary>
		/// フレンド申請取消API失敗
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFailureFriendRequestCancelApi(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// フレンド申請取消API結果
		/// </summary>
		/// <param name="code"></param>
		private void CallbackResultFriendRequestCancelApi(int code)
		{
			// Result code 1461 is handled exactly like success: the reload flag is set and the
			// success popup is chained.
			if (code == 1461)
			{
				FriendRequestCancelApiComplate(_closePopupTemp);
				return;
			}
			_closePopupTemp.SetCallbackFuncAfterClosingPopup(() => {
				// For code 1453 the list is refetched at once with _isReload set, so the success
				// callback takes the Reload path. The error popup still opens for every code, 1453
				// included.
				if (code == 1453)
				{
					_isReload = true;
					StartCoroutine(StartFriendApplyingListApi());
				}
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
			base.CreatePopup();

			// フレンド申請中取消ポップアップ生成
			CreateApplyingCancelPopup();
		}

		/// <summary>
		/// フレンド1枚目のプレートコールバックセット
		/// </summary>
		/// <param name="friendPlate"></param>
		protected override void SetCallBackFriendPlate(FriendPlate friendPlate)
		{
			base.SetCallBackFriendPlate(friendPlate);

			// 申請取消ボタン
			EventDelegate ed_r = new EventDelegate(this, "OnPushApplyingCancel");
			// Passes the plate as the only parameter of OnPushApplyingCancel, which is bound by
			// name.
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
			// Here index 2 sorts by application date, unlike the accepted-friends list; an unknown
			// index just closes the popup.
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
		/// フレンド申請中取消ボタン押下
		/// </summary>
		private void OnPushApplyingCancel(FriendPlate friendPlate)
		{
			// Stores the tapped plate's data so that StartFriendRequestCancelApi can read its
			// viewer_id after the user confirms.
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = friendPlate.tempFriendData;
			_popupManager.Open(FriendListPopupManager.ePopupType.APPLYING_CANCEL);
		}

		/// <summary>
		/// フレンド申請中取消ポップアップ生成
		/// </summary>
		private void CreateApplyingCancelPopup()
		{
			EventDelegate[] eds = new EventDelegate[]
			{
				new EventDelegate(this, "OnPushCancelButton"),
				new EventDelegate(this, "OnPushApplyingCancelPopupYesButton")
			};

			// Slot 0 is bound to the cancel handler and slot 1 to the confirm handler; both are
			// bound by method name.
			_popupManager.CreatePopupApplyingCancel(eds);
		}

		/// <summary>
		/// フレンド申請中取消ポップアップ-決定
		/// </summary>
		private void OnPushApplyingCancelPopupYesButton(Popup popup)
		{
			StartCoroutine(StartFriendRequestCancelApi(popup));
		}

		/// <summary>
		/// フレンド申請中取消API成功
		/// </summary>
		private void FriendRequestCancelApiComplate(Popup popup)
		{
			// The stale flag is set before closing; the refetch follows when the success popup is
			// cancelled.
			_isReload = true;
			popup.SetCallbackFuncAfterClosingPopup(() => {
				_popupManager.Open(FriendListPopupManager.ePopupType.APPLYING_CANCEL_SUCCESS);
				_isActive = true;
			});
			// The close is deferred by 0.15 through NGUISurpport.Timer; the callback registered
			// just before it opens the success popup once closing ends.
			NGUISurpport.Timer(this, 0.15f, popup.Close);
		}


		/// <summary>
		/// フレンド申請中ポップアップコールバック-キャンセルボタン
		/// </summary>
		/// <param name="popup"></param>
		public override void OnPushCancelButton(Popup popup)
		{
			// While _isReload is set, cancelling any popup here refetches the list before the base
			// cancel handling runs.
			if (_isReload)
			{
				StartCoroutine(StartFriendApplyingListApi());
			}
			base.OnPushCancelButton(popup);
		}
	}
}
